/*
 * Runs a user-defined area summary into a new SQLite file. The constructor picks an output folder
 * from the current view type. Stat shows a progress dialog around a worker thread, and ThreadStat
 * creates the database, loads source rows into it and calls ExecuteSQL to build the grouped result
 * table ZDYHZB. Source rows come either from a feature class filtered by StatInfo.strSql or, when
 * the layer name contains "基础表", from a LU…STATDATANEW table in a SQLite file in the summary
 * folder. GetResultTab reads ZDYHZB back later, and the worker reports success only through
 * m_bStat.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraTreeList.Nodes;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using BridadorGeoSqlite3;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GISControl;
using MapGIS.PluginEngine;
using MapGIS.UI.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    /// <summary>
    /// Parameters for one summary run; ExecuteSQL walks both field lists, so neither may be null,
    /// and each name is used directly as a column of the source table.
    /// </summary>
    public class StatInfo
    {
        /// <summary>
        /// Columns to group by; in the result table they come first, in this order, before the area
        /// columns.
        /// </summary>
        public List<string> lstFldsName { get; set; }

        /// <summary>
        /// Columns summed per group, converted by AreaUnit and rounded to two decimals.
        /// </summary>
        public List<string> lstAreaFlds { get; set; }

        /// <summary>
        /// Matched against "平方米", "公顷" and "亩"; any other value leaves the sums unconverted.
        /// </summary>
        public string AreaUnit { get; set; }

        /// <summary>
        /// Name of the loaded table; a value containing "基础表" switches ThreadStat to the SQLite
        /// base-table path, which then replaces this with "STATDATANEW".
        /// </summary>
        public string LyrName { get; set; }
        //图层要素裁切选区字符串
        public string strSql { get; set; }

        /// <summary>
        /// When null, ExecuteSQL picks column types from field names instead of from this class's
        /// field types.
        /// </summary>
        public MapGIS.GeoDataBase.SFeatureCls sfCls { get; set; }

        /// <summary>
        /// Used as the last folder name of the output path, so it must be valid as a folder name.
        /// </summary>
        public string strResultName { get; set; }
    }
    public class UserDefinedStatOper
    {
        /// <summary>
        /// Stays null with the parameterless constructor or a null argument, which makes Stat
        /// return false at once.
        /// </summary>
        private StatInfo m_statInfo = null;
        //汇总结果输出路径
        private string m_ResultPath = "";
        /// <summary>
        /// Set by CreateSQLiteDB; ThreadStat connects to it, so CreateSQLiteDB has to run first.
        /// </summary>
        private string m_strSQLitePath = "";
        /// <summary>
        /// Folder for summary data, also searched for the base-table SQLite file; left empty when
        /// neither view-type branch sets it.
        /// </summary>
        private string m_strDocDirPath = "";

        //统计是否成功
        private bool m_bStat = false;

        public UserDefinedStatOper()
        { 

        }

        /// <summary>
        /// ProDb3 uses the current document's History folder, ArcFileGDB uses the achievement
        /// catalog plus a code read from the "行政区" layer, and otherwise a path under the main
        /// config folder is used.
        /// </summary>
        public UserDefinedStatOper(StatInfo statInfo)
        {
            if (statInfo == null)
                return;
            m_statInfo = statInfo;
            if (BridadorDocOperator.CurViewDataType == ViewDataType.ProDb3)
            {
                m_strDocDirPath = BaseGlobalOper.bridadorGetCurDocumetPath(null) + "\\History\\汇总数据";
                //结果保存位置  m_ResultPath + SQLite库名例如：SQLite库\\自定义汇总\\xx汇总成果
                m_ResultPath = m_strDocDirPath + string.Format("\\自定义汇总\\{0}", m_statInfo.strResultName);
            }
            else if (BridadorDocOperator.CurViewDataType == ViewDataType.ArcFileGDB)
            {
                MapGIS.GeoDataBase.SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
                // A missing or empty layer leaves both paths unset, so the config-folder fallback
                // below applies.
                if (sfcls != null && sfcls.Count != 0)
                {
                    // Takes the first six characters of a 行政区代码 value to name the folder under the
                    // catalog path.
                    string strXjXzqdm = GetXjXzqdmFromSfcls(sfcls, "行政区代码", 6);
                    m_strDocDirPath = BaseSurvey.AchieveCatalog.CurAchieveCatalogPath + "\\" + strXjXzqdm + "\\汇总数据";
                    m_ResultPath = m_strDocDirPath + string.Format("\\自定义汇总\\{0}", m_statInfo.strResultName);
                }
            }
            // Only m_ResultPath is set in this fallback; m_strDocDirPath stays empty.
            if (string.IsNullOrEmpty(m_strDocDirPath))
            {
                m_ResultPath = BaseOperate.GetMainConfigPath() + string.Format("\\User\\History\\汇总数据\\自定义汇总\\{0}", m_statInfo.strResultName);
            }
        }
        /// <summary>
        /// Returns true only if the worker reached its last step; the flag is read once the modal
        /// dialog returns.
        /// </summary>
        public bool Stat()
        {
            bool bResult = false;
            if (m_statInfo == null)
            {
                DebugTool.yDebugStrTime("汇总参数为空");
                return bResult;
            }
            // The thread is handed to FormProgress rather than started here.
            Thread threadstat = new Thread(new ParameterizedThreadStart(ThreadStat));
            FormProgress form = new BaseOper.FormProgress("自定义汇总", threadstat, null);

            // The progress form's status text is passed through this process environment variable.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在进行数据汇总...");
            form.ShowDialog();
            bResult = m_bStat;
            return bResult;
        }
        /// <summary>
        /// Worker body; every failure logs and returns early, leaving m_bStat false.
        /// </summary>
        private void ThreadStat(object para)
        {
            if (string.IsNullOrEmpty(m_ResultPath))
            {
                DebugTool.yDebugStrTime("获取汇总结果储存路径失败...");
                return;
            }
            // Also fixes m_strSQLitePath, which the connection string below is built from.
            if (!CreateSQLiteDB(m_ResultPath))
            {
                DebugTool.yDebugStrTime("创建汇总结果数据库失败！");
                return;
            }
            DebugTool.yDebugStrTime(string.Format("导入{0}到db数据库...", m_statInfo.LyrName));

            // Connection to the new result database, shared by the load step and ExecuteSQL.
            SQLiteConnectionStringBuilder stringBuilder = new SQLiteConnectionStringBuilder();
            stringBuilder.DataSource = m_strSQLitePath;
            string ConnectionString = stringBuilder.ToString();
            SQLiteConnection SqLiteConn = new SQLiteConnection(ConnectionString);
            SqLiteConn.Open();

            //执行sql
            if (m_statInfo.LyrName.Contains("基础表"))
            {
                //基础表的情况
                string strDbName = m_statInfo.LyrName.Substring(m_statInfo.LyrName.IndexOf("-") + 1);

                SQLiteConnectionStringBuilder stringBuilder1 = new SQLiteConnectionStringBuilder();
                stringBuilder.DataSource = m_strDocDirPath + "\\" + strDbName;
                string ConnectionString1 = stringBuilder.ToString();
                SQLiteConnection SqLiteConn1 = new SQLiteConnection(ConnectionString1);
                try
                {
                    // The base-table source is the SQLite file named by the text after the first
                    // "-" in LyrName, inside m_strDocDirPath.
                    SqLiteConn1.Open();

                    SQLiteCommand command = new SQLiteCommand(SqLiteConn);
                    // Fixed columns for base-table rows; InsertIntoSqliteDb inserts by column
                    // name, so the source table's columns must carry these names.
                    command.CommandText = string.Format("create table STATDATANEW(\r\n'座落单位代码' char(255),\r\n'图斑编号' char(255),\r\n'权属单位代码' char(50),\r\n'权属性质' char(255),\r\n'地类编码' char(255),\r\n'耕地类型' char(255),\r\n'图斑细化代码' char(255),\r\n'种植属性代码' char(255),\r\n'城镇村标识' char(255),\r\n'基本农田标识' char(255),\r\n'土地总面积' number(18,2) default 0.0000,\r\n'来源' char(255)\r\n);");
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStrTime(ex.ToString());
                        if (SqLiteConn != null)
                        {
                            SqLiteConn.Close();
                            SqLiteConn.Dispose();
                        }
                        return;
                    }

                    DataTable dtData = new DataTable();

                    // The source table name uses the first four characters of the file name, e.g.
                    // "ABCD.db" gives LUABCDSTATDATANEW; a shorter name throws and lands in the
                    // outer catch.
                    string strSql = string.Format("select * from LU{0}STATDATANEW", strDbName.Substring(0, 4));
                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSql, SqLiteConn1);
                    adapter.Fill(dtData);
                    // An empty source table still goes on, giving an empty STATDATANEW and an
                    // empty result.
                    if (dtData != null && dtData.Rows.Count != 0)
                    {
                        if (!InsertIntoSqliteDb(SqLiteConn, dtData, "STATDATANEW"))
                        {
                            DebugTool.yDebugStrTime("基础表数据导入失败");
                            SqLiteConn.Close();
                            SqLiteConn.Dispose();
                            return;
                        }
                    }
                    // The new name makes ExecuteSQL copy from STATDATANEW without the from_stateid
                    // filter it applies to imported layers.
                    m_statInfo.LyrName = "STATDATANEW";
                }
                catch (Exception ex)
                {
                    DebugTool.yDebugStrTime(ex.ToString());
                    return;
                }
                finally
                {
                    if (SqLiteConn1 != null)
                    {
                        SqLiteConn1.Close();
                        SqLiteConn1.Dispose();
                    }

                }
            }
            else
            {
                //从gdb中导入到db中使用到的类

                GeoSqlite3Ex sqlite3Ex = new GeoSqlite3Ex(SqLiteConn);
                // Imports the feature class rows matching strSql into a table named LyrName in the
                // new database.
                if (!sqlite3Ex.ToGeoSqlite4(m_statInfo.sfCls, m_statInfo.LyrName, null, m_statInfo.strSql, false, true))
                {
                    if (SqLiteConn != null)
                    {
                        SqLiteConn.Close();
                        SqLiteConn.Dispose();
                    }
                    sqlite3Ex.Close();
                    DebugTool.yDebugStrTime(string.Format("{0}导入到db数据库失败...", m_statInfo.LyrName));
                    return;
                }
                sqlite3Ex.Close();
            }

            // Builds STATDATA and the grouped result ZDYHZB from the table loaded above.
            if (!ExecuteSQL(SqLiteConn, m_statInfo))
            {
                if (SqLiteConn != null)
                {
                    SqLiteConn.Close();
                    SqLiteConn.Dispose();
                }
                DebugTool.yDebugStrTime("执行基表相关SQL语句失败");
                return;
            }
            if (SqLiteConn != null)
            {
                SqLiteConn.Close();
                SqLiteConn.Dispose();
            }
            // Success is flagged only here, after the connection is closed.
            m_bStat = true;
        }

        /// <summary>
        /// Needs a non-empty connection string from the current application before touching the
        /// disk; an existing database file at the target is deleted, so the later create table
        /// statements start from an empty file.
        /// </summary>
        public bool CreateSQLiteDB(string strPath)
        {
            if (string.IsNullOrEmpty(strPath))
            {
                DebugTool.yDebugStrTime("SQLite数据储存路径为空...");
                return false;
            }
            //获取SQLite库路径
            m_strSQLitePath = Path.Combine(strPath, "自定义汇总数据库.db");
            IApplication mapApp = BaseGlobalOper.bridadorGetCurApplication();
            string strResult = BaseGlobalOper.bridadorGetCurConnectionStr(mapApp);
            if (string.IsNullOrWhiteSpace(strResult))
            {
                return false;
            }
            try
            {
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }

                if (File.Exists(m_strSQLitePath)) File.Delete(m_strSQLitePath);
                SQLiteConnection.CreateFile(m_strSQLitePath);//新建空Sqlite
                DebugTool.yDebugStrTime(string.Format("汇总结果数据库路径：{0}", m_strSQLitePath));
                return true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 新建SQLite信息;Excute相关SQLite语句
        /// </summary>
        public bool ExecuteSQL(SQLiteConnection sqLiteConn, StatInfo statInfo)
        {
            // Builds three statements as text and runs them in order: create STATDATA, copy the
            // chosen columns into it, then create ZDYHZB grouped by lstFldsName. Example with
            // sfCls null, fields {A}, area {面积}, unit 公顷: "create table STATDATA('A'
            // char(255),'面积' number(18,2) default 0.0000)", "insert into STATDATA select A,面积 from
            // T where from_stateid=0", "create table ZDYHZB as select A,round(sum(面积)/10000,2) as
            // 面积 from STATDATA group by A".
            string strSql_CreateStatdata = "create table STATDATA(";
            string strSql_InsertStatdata = "insert into STATDATA select ";
            string strSql_CreateStatResult = "create table ZDYHZB as select ";
            string strfield = "";
            List<string> lstAllFlds = new List<string>();
            // Group columns first and area columns last, so STATDATA's column order matches the
            // insert's select list.
            statInfo.lstFldsName.ForEach(t =>
            {
                lstAllFlds.Add(t);
            });
            lstAllFlds.AddRange(statInfo.lstAreaFlds);
            if (statInfo.sfCls != null)//图层
            {
                Fields flds = statInfo.sfCls.Fields;
                foreach (string fldStr in lstAllFlds)
                {
                    // Short, Int and Long become int, Float a two-decimal number, and every other
                    // type char(255).
                    if (flds[fldStr].FieldType == FieldType.Short ||
                        flds[fldStr].FieldType == FieldType.Int ||
                        flds[fldStr].FieldType == FieldType.Long)
                    {
                        strfield = string.Format("'{0}' int,", fldStr);
                        strSql_CreateStatdata += strfield;
                    }
                    else if (flds[fldStr].FieldType == FieldType.Float)
                    {
                        strfield = string.Format("'{0}' number(18,2) default 0.0000,", fldStr);
                        strSql_CreateStatdata += strfield;
                    }
                    else
                    {
                        strfield = string.Format("'{0}' char(255),", fldStr);
                        strSql_CreateStatdata += strfield;
                    }
                    strfield = string.Format("{0},", fldStr);
                    strSql_InsertStatdata += strfield;
                }
            }
            else//数据库内的属性表
            {
                foreach (string strfldName in lstAllFlds)
                {
                    // Without field types, only names containing "面积" get a numeric column; every
                    // other column, including an area field without that text, is char(255).
                    if (strfldName.Contains("面积"))
                    {
                        strfield = string.Format("'{0}' number(18,2) default 0.0000,", strfldName);
                        strSql_CreateStatdata += strfield;
                    }
                    else
                    {
                        strfield = string.Format("'{0}' char(255),", strfldName);
                        strSql_CreateStatdata += strfield;
                    }
                    strfield = string.Format("{0},", strfldName);
                    strSql_InsertStatdata += strfield;
                }
            }
            // The trailing comma each loop leaves is cut off by the Substring calls that follow.
            foreach (string strfldName in statInfo.lstFldsName)
            {
                strfield = string.Format("{0},", strfldName);
                strSql_CreateStatResult += strfield;
            }
            string strCoefficient = "";
            switch (statInfo.AreaUnit)
            {
                case "平方米":
                    strCoefficient = "";
                    break;
                case "公顷":
                    // Square metres to hectares: a sum of 25000 becomes 2.5.
                    strCoefficient = "/10000";
                    break;
                case "亩":
                    // Square metres to mu: a sum of 2000 becomes 2000*3/2000 = 3.
                    strCoefficient = "*3/2000";
                    break;
            }
            foreach (string fldAreaName in statInfo.lstAreaFlds)
            {
                strfield = string.Format("round(sum({0}){1},2) as {2},", fldAreaName, strCoefficient, fldAreaName);
                strSql_CreateStatResult += strfield;
            }
            // Drops the comma after the last select item; with an empty lstFldsName the group by
            // list stays empty, SQLite rejects the final statement and the method returns false.
            strSql_CreateStatResult = strSql_CreateStatResult.Substring(0, strSql_CreateStatResult.Length - 1) + " from STATDATA group by ";
            foreach (string strfldName in statInfo.lstFldsName)
            {
                strfield = string.Format("{0},", strfldName);
                strSql_CreateStatResult += strfield;
            }
            strSql_CreateStatResult = strSql_CreateStatResult.Substring(0, strSql_CreateStatResult.Length - 1);
            SQLiteCommand command = new SQLiteCommand(sqLiteConn);
            command.CommandText = strSql_CreateStatdata.Substring(0, strSql_CreateStatdata.Length - 1) + ")";
            try
            {
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(ex.Message);
                return false;
            }
            // Base-table rows are copied whole; rows of an imported layer are limited to
            // from_stateid=0.
            if (statInfo.LyrName == "STATDATANEW")
                command.CommandText = strSql_InsertStatdata.Substring(0, strSql_InsertStatdata.Length - 1) + string.Format(" from {0}", statInfo.LyrName);
            else
                command.CommandText = strSql_InsertStatdata.Substring(0, strSql_InsertStatdata.Length - 1) + string.Format(" from {0} where from_stateid=0", statInfo.LyrName);
            try
            {
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(ex.Message);
                return false;
            }

            command.CommandText = strSql_CreateStatResult;
            try
            {
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(ex.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns an empty table when the file is missing or the read fails; the adapter opens and
        /// closes the connection itself during Fill.
        /// </summary>
        public DataTable GetResultTab(string strDbPath)
        {
            DataTable dtResult = new DataTable();
            if (!File.Exists(strDbPath))
            {
                DebugTool.yDebugStrTime("汇总结果数据库不存在");
                return dtResult;
            }

            SQLiteConnectionStringBuilder stringBuilder = new SQLiteConnectionStringBuilder();
            stringBuilder.DataSource = strDbPath;
            string ConnectionString = stringBuilder.ToString();
            SQLiteConnection SqLiteConn = new SQLiteConnection(ConnectionString);
            SQLiteCommand command = new SQLiteCommand(SqLiteConn);
            command.CommandText = string.Format("select * from ZDYHZB");
            SQLiteDataAdapter adapter = new SQLiteDataAdapter();
            adapter.SelectCommand = command;
            try
            {
                adapter.Fill(dtResult);
            }
            catch
            {
                DebugTool.yDebugStrTime("获取结果dt失败");
            }

            if (SqLiteConn != null)
            {
                SqLiteConn.Close();
                SqLiteConn.Dispose();
            }

            return dtResult;
        }
        /// <summary>
        /// Returns the first nLeft characters of the first value of strFldName that has at least
        /// nLeft characters, e.g. "440106123" with nLeft 6 gives "440106".
        /// </summary>
        public static string GetXjXzqdmFromSfcls(MapGIS.GeoDataBase.SFeatureCls sfcls, string strFldName, int nLeft = 6)
        {
            string strRecord;
            if (sfcls == null || string.IsNullOrWhiteSpace(strFldName))
            {
                return null;
            }

            strRecord = "";
            Fields pFields = sfcls.Fields;
            Record pRec;
            pRec = null;

            int index = BaseFldOper.bridadorGetFieldNo(pFields, strFldName, false);//获取字段索引
            if (index < 0) return null;
            pRec = null;
            string strVal = "";
            // Records 1 and 2 are checked first, so a cursor is opened only when neither has a
            // long enough value.
            for (int i = 1; i <= 2; i++)	//1,2 fid
            {
                pRec = sfcls.GetAtt(i);	//获取属性记录
                if (pRec == null)
                {
                    continue;
                }
                strVal = pRec.GetFldToStr(index);
                if (strVal.Length >= nLeft)	//1,2记录取值
                {
                    strRecord = strVal.Substring(0, nLeft);
                    return strRecord;
                }
            }
            // Opens a bidirectional cursor with a default query definition for the full scan
            // below.
            QueryDef def = new QueryDef();
            def.CursorType = MapGIS.GeoDataBase.SetCursorType.SetBidir;
            MapGIS.GeoDataBase.RecordSet pRecSet = sfcls.Select(def);
            if (pRecSet == null)
            {
                def.Dispose();
                return null;
            }

            // The loop stops when MoveFirst or MoveNext fails or the cursor is at BOF or EOF.
            // If no record qualifies, an empty string is returned; null is returned only for bad
            // input or a missing field.
            for (bool Reso = pRecSet.MoveFirst(); Reso && !pRecSet.IsBOF && !pRecSet.IsEOF; Reso = pRecSet.MoveNext())
            {
                pRec = pRecSet.Att;	//获取属性记录
                if (pRec == null)
                {
                    continue;
                }
                strVal = pRec.GetFldToStr(index);
                if (strVal.Length >= nLeft)
                {
                    strRecord = strVal.Substring(0, nLeft);
                    def.Dispose();
                    pRecSet.Dispose();
                    return strRecord;
                }
            }
            def.Dispose();
            pRecSet.Dispose();
            return strRecord;
        }
        /// <summary>
        /// 获取时间戳
        /// </summary>
        public static string GetTimeString()
        {
            // Every part is zero-padded except milliseconds, so the length varies: 7 ms adds one
            // digit and 123 ms adds three.
            DateTime _DateTime = System.DateTime.Now;
            string result =
                _DateTime.Year.ToString().PadLeft(4, '0') +
                _DateTime.Month.ToString().PadLeft(2, '0') +
                _DateTime.Day.ToString().PadLeft(2, '0') +
                _DateTime.Hour.ToString().PadLeft(2, '0') +
                _DateTime.Minute.ToString().PadLeft(2, '0') +
                _DateTime.Second.ToString().PadLeft(2, '0') +
                _DateTime.Millisecond.ToString();
            return result;
        }

        /// <summary>
        /// Inserts each row of dt with a parameterized statement naming all of dt's columns, so
        /// every one must exist in strDesTableName; values go in as strings, and DBNull becomes an
        /// empty string.
        /// </summary>
        public static bool InsertIntoSqliteDb(SQLiteConnection sqliteConn, DataTable dt, string strDesTableName)
        {
            if (sqliteConn == null || sqliteConn.State == ConnectionState.Closed || dt == null || string.IsNullOrWhiteSpace(strDesTableName))
            {
                return false;
            }

            SQLiteTransaction tran = null;
            try
            {
                StringBuilder Builder = new StringBuilder();
                if (dt != null)
                {
                    string[] fileds = new string[dt.Columns.Count];
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        fileds[i] = dt.Columns[i].ColumnName;
                    }
                    List<string> liststr = new List<string>();
                    SQLiteCommand comm = new SQLiteCommand();
                    comm.Connection = sqliteConn;
                    // Inserts run in transactions; on an exception the open one is rolled back,
                    // but batches already committed stay in the table.
                    tran = sqliteConn.BeginTransaction();
                    comm.Transaction = tran;
                    int count = 0;
                    foreach (DataRow r in dt.Rows)
                    {
                        Builder.AppendFormat("INSERT INTO {0} (", strDesTableName);
                        Builder.Append(string.Join(",", fileds));
                        Builder.Append(") VALUES (");
                        comm.Parameters.Clear();
                        int nParam = 0;
                        foreach (var filed in fileds)
                        {
                            Builder.AppendFormat("@p{0},", nParam);
                            comm.Parameters.AddWithValue("@p" + nParam, r[filed].ToString());
                            nParam++;
                        }
                        Builder.Remove(Builder.Length - 1, 1);
                        Builder.Append(") ");
                        if (Builder.ToString().Trim().Length > 1)
                        {
                            comm.CommandText = Builder.ToString();
                            comm.ExecuteNonQuery();
                            count++;
                        }
                        // The commit comes after the 5001st insert of a batch, then a new
                        // transaction starts with the counter reset to zero.
                        if (count > 5000)
                        {
                            tran.Commit();
                            tran = sqliteConn.BeginTransaction();
                            comm.Transaction = tran;
                            count = 0;
                        }
                        Builder.Clear();
                    }
                    // Commits the last, possibly partial, batch; an empty dt commits an empty
                    // transaction and still returns true.
                    tran.Commit();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(ex.ToString());
                if (tran != null)
                {
                    try
                    {
                        tran.Rollback();
                    }
                    catch
                    {
                    }
                    tran.Dispose();
                }
                return false;
            }
        }
    }
}
