/*
 * Exports a list of simple feature classes into one database file, where each class becomes a
 * table whose columns mirror its supported attribute fields plus a TBFW column holding each
 * feature's geometry as WKT text. DealWithLogicOfFrm is the entry point and calls AnalysisObj.
 * AnalysisObj validates the ExportDbFrmInfo, prepares the file through InitDb, then hands
 * ThreadMethod, wrapped in a new Thread, to a modal progress dialog together with the class list.
 * ThreadMethod exports one class at a time through DealWithEverySfclsInfo, which builds a
 * create-table statement from AnalysisFields and AnalysisField and bulk-inserts rows gathered by
 * GetLstDicFldNameToFldValue. The database handle m_DbOpr and the result flag m_bThreadResultFlag
 * are shared by these steps.
 */
using Bridador.ToolOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace Bridador.Survey
{
    public class ExportDbClass : BaseCommonDealWithLogicOfFrm
    {
        /// <summary>
        /// Creates the single instance on first access; the private constructor keeps other code
        /// from making more, so every export runs through the same instance and its fields.
        /// </summary>
        public static ICommonDealWithLogicOfFrm Singleton
        {
            get
            {
                if (null == m_Singleton)
                {
                    m_Singleton = new ExportDbClass();
                }
                return m_Singleton;
            }
        }

        private static ICommonDealWithLogicOfFrm m_Singleton = null;
        private ExportDbClass() : base() { }

        #region 变量

        /// <summary>
        /// Request being handled; set by AnalysisObj and read by InitDb and for the progress list.
        /// </summary>
        private ExportDbFrmInfo m_ExportDbFrmInfo = null;

        private Bridador.BaseOper.DbOpr m_DbOpr = null;

        /// <summary>
        /// Name of the column that receives each feature's geometry as WKT; a source field with
        /// this name in any letter case is mapped onto it.
        /// </summary>
        private string m_strFldName = "TBFW";

        /// <summary>
        /// Holds InitDb's result first, then is reset by the worker; it ends true only if InitDb
        /// succeeded and at least one feature class was exported.
        /// </summary>
        private bool m_bThreadResultFlag = false;

        #endregion ///  变量

        #region 对象方法

        /// <summary>
        /// For non-null input the database is closed and cleanup runs whatever AnalysisObj
        /// returned, so the caller gets the result only after the file is released.
        /// </summary>
        public override bool DealWithLogicOfFrm(object obj)
        {
            if (null == obj)
            {
                return false;
            }

            bool bResult = AnalysisObj(obj);

            if (null != m_DbOpr)
            {
                m_DbOpr.Close();
            }

            CheckHasMistakes(false);

            Dispose();

            return bResult;
        }

        public override bool AnalysisObj(object obj)
        {
            if (null == obj)
            {
                return false;
            }

            m_ExportDbFrmInfo = obj as ExportDbFrmInfo;

            // A missing path or an empty class list is rejected before any file is touched.
            if (null == m_ExportDbFrmInfo || string.IsNullOrEmpty(m_ExportDbFrmInfo.StrSaveDbPath) || null == m_ExportDbFrmInfo.LstSfclsInfo || m_ExportDbFrmInfo.LstSfclsInfo.Count == 0)
            {
                WriteErrorLog("方法传入参数非法!", true);
                return false;
            }

            m_bThreadResultFlag = InitDb();

            if (!m_bThreadResultFlag)
            {
                WriteOperLog("初始化Db数据库失败!", true);
                return false;
            }

            // ShowDialog blocks until the dialog closes, so the flag returned below is the value
            // the worker left.
            Bridador.BaseOper.FormProgress formprogress = new Bridador.BaseOper.FormProgress("正在导出Db", new Thread(new ParameterizedThreadStart(ThreadMethod)), m_ExportDbFrmInfo.LstSfclsInfo);
            formprogress.ShowDialog();

            return m_bThreadResultFlag;
        }

        private void ThreadMethod(object obj)
        {
            // Reset first so a null or wrongly typed argument reports failure.
            m_bThreadResultFlag = false;

            if (null == obj)
            {
                return;
            }

            List<SfclsInfo> lstSfclsInfo = obj as List<SfclsInfo>;

            if (null == lstSfclsInfo)
            {
                return;
            }

            string strMsg = "";
            Bridador.BaseOper.FormProgress.SetTipInfo("开始导出简单要素类到Db中");

            foreach (var everyInfo in lstSfclsInfo)
            {
                if (null == everyInfo)
                {
                    continue;
                }

                strMsg = string.Format("开始导出简单要素类【{0}】",everyInfo.StrSfclsName);
                Bridador.BaseOper.FormProgress.SetTipInfo(strMsg);
                WriteOperLog(strMsg,true);

                // A failed class is logged and skipped; the remaining classes are still exported.
                if (!DealWithEverySfclsInfo(everyInfo))
                {
                    WriteErrorLog(string.Format("导出简单要素类【{0}】失败", everyInfo.StrSfclsName), true);
                    continue;
                }

                WriteOperLog(string.Format("导出简单要素类【{0}】完成", everyInfo.StrSfclsName), true);

                // One successful class is enough: with three classes of which two fail, the flag
                // still ends true.
                if (!m_bThreadResultFlag)
                {
                    m_bThreadResultFlag = true;
                }
            }
        }

        /// <summary>
        /// An existing file is emptied of all its tables so a repeated export never meets earlier
        /// tables; a file that cannot be opened is created and then opened again.
        /// </summary>
        private bool InitDb()
        {
            m_DbOpr = new Bridador.BaseOper.DbOpr(m_ExportDbFrmInfo.StrSaveDbPath);

            if (!m_DbOpr.Open())
            {
                if (!m_DbOpr.CreateDB())
                {
                    return false;
                }

                if (!m_DbOpr.Open())
                {
                    return false;
                }
            }
            else
            {
                if (!m_DbOpr.DeleteAllTables())
                {
                    WriteErrorLog(string.Format("删除数据库中的所有表失败—【{0}】", m_ExportDbFrmInfo.StrSaveDbPath), true);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens one feature class, creates its table and inserts its rows; any failed step makes
        /// the result false.
        /// </summary>
        private bool DealWithEverySfclsInfo(SfclsInfo sfclsInfo)
        {
            if (null == sfclsInfo || null == m_DbOpr)
            {
                return false;
            }

            bool bResult = true;

            SFeatureCls sfcls = new SFeatureCls();

            if (!sfcls.Open(sfclsInfo.StrSfclsUrl))
            {
                bResult = false;
            }
            else
            {
                Dictionary<string, string> dicFldNameToCreateTblPart = null;
                Dictionary<string, DbType> dicFldNameToDbType = null;

                if (!AnalysisFields(sfcls.Fields, ref dicFldNameToCreateTblPart, ref dicFldNameToDbType) || null == dicFldNameToCreateTblPart || null == dicFldNameToDbType)
                {
                    bResult = false;
                }
                else
                {
                    int nFldCount = dicFldNameToCreateTblPart.Count;

                    if (nFldCount == 0)
                    {
                        bResult = false;
                    }
                    else
                    {
                        // Keys and Values of the same unchanged dictionary enumerate in matching
                        // order, so the column definitions here and the field names copied below
                        // stay paired.
                        string[] ArrCreateTblPart = new string[nFldCount];
                        dicFldNameToCreateTblPart.Values.CopyTo(ArrCreateTblPart, 0);

                        // Double quotes inside the table name are doubled so it stays one quoted
                        // identifier, e.g. a"b gives create table "a""b"(...).
                        string strTblName = (null == sfclsInfo.StrDbTblName) ? "" : sfclsInfo.StrDbTblName.Replace("\"", "\"\"");
                        string strCreateTblSQL = string.Format("create table \"{0}\"({1}) ", strTblName, string.Join(",", ArrCreateTblPart));

                        if (!m_DbOpr.ExecuteNonQuery(strCreateTblSQL))
                        {
                            WriteErrorLog(string.Format("创建表【{0}】失败!创建语句:【{1}】", sfclsInfo.StrDbTblName,strCreateTblSQL), true);
                            bResult = false;
                        }
                        else
                        {
                            string[] arrFldNames = new string[nFldCount];
                            dicFldNameToCreateTblPart.Keys.CopyTo(arrFldNames, 0);

                            // The field names include TBFW, whose read value is then replaced by
                            // the WKT text.
                            List<Dictionary<string, object>> lstDicFldNameToFldValue = GetLstDicFldNameToFldValue(sfcls, arrFldNames.ToList());

                            // A class with no exportable records keeps its empty table and still
                            // counts as success.
                            if (null != lstDicFldNameToFldValue && lstDicFldNameToFldValue.Count > 0)
                            {
                                if (!m_DbOpr.ExecuteBatInsert(sfclsInfo.StrDbTblName, lstDicFldNameToFldValue, dicFldNameToDbType))
                                {
                                    WriteErrorLog(string.Format("往表【{0}】插入数据时失败!", sfclsInfo.StrDbTblName), true);
                                    bResult = false;
                                }
                            }
                        }
                    }
                }
            }

            // Release runs on every path, including when Open failed.
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfcls });

            return bResult;
        }

        /// <summary>
        /// Fills two maps keyed by field name, one with column definition text for the create
        /// statement and one with the DbType used when inserting; maps passed in are reused after
        /// clearing.
        /// </summary>
        private bool AnalysisFields(Fields fields, ref Dictionary<string, string> dicFldNameToCreateTblPart, ref Dictionary<string, DbType> dicFldNameToDbType)
        {
            if (null == fields)
            {
                return false;
            }

            dicFldNameToCreateTblPart = (null == dicFldNameToCreateTblPart) ? new Dictionary<string, string>() : dicFldNameToCreateTblPart;
            dicFldNameToDbType = (null == dicFldNameToDbType) ? new Dictionary<string, DbType>() : dicFldNameToDbType;

            dicFldNameToCreateTblPart.Clear();
            dicFldNameToDbType.Clear();

            int nFldCount = fields.Count;
            Field everyField = null;
            string strFldName = "";
            string strCreateTblPart = "";
            DbType dbType = DbType.String;

            for (int i = 0; i < nFldCount; i++)
            {
                everyField = fields.GetItem(i);

                // Unnamed or unsupported fields are dropped, and for a repeated name the first
                // definition wins.
                if (null == everyField || !AnalysisField(everyField, ref strFldName, ref strCreateTblPart, ref dbType))
                {
                    continue;
                }

                if (!dicFldNameToCreateTblPart.ContainsKey(strFldName))
                {
                    dicFldNameToCreateTblPart.Add(strFldName, strCreateTblPart);
                }

                if (!dicFldNameToDbType.ContainsKey(strFldName))
                {
                    dicFldNameToDbType.Add(strFldName, dbType);
                }

            }

            // TBFW is always added, so every table gets a geometry column even when the source has
            // no such field.
            if (!dicFldNameToCreateTblPart.ContainsKey(m_strFldName))
            {
                dicFldNameToCreateTblPart.Add(m_strFldName, string.Format("{0} TEXT", m_strFldName));
            }

            if (!dicFldNameToDbType.ContainsKey(m_strFldName))
            {
                dicFldNameToDbType.Add(m_strFldName, DbType.String);
            }

            return true;
        }

        /// <summary>
        /// Produces one column definition and insert type; returns false for a missing name or
        /// unhandled type so AnalysisFields skips that field.
        /// </summary>
        private bool AnalysisField(Field field, ref string strFldName, ref string strCreateTblPart, ref DbType dbType)
        {
            if (null == field)
            {
                return false;
            }

            strFldName = field.FieldName;

            if (string.IsNullOrEmpty(strFldName))
            {
                return false;
            }

            // A case-insensitive match is renamed to the exact TBFW spelling so it shares the key
            // later filled with WKT.
            if (string.Compare(strFldName, m_strFldName, true) == 0)
            {
                strFldName = m_strFldName;
                strCreateTblPart = string.Format("{0} TEXT", strFldName);
                dbType = DbType.String;
                return true;
            }

            int nFldLength = field.FieldLength;
            int nMskLength = field.MskLength;
            int nPointLength = field.PointLength;

            FieldType fldType = field.FieldType;

            switch (fldType)
            {
                case FieldType.FloatType:        //4字节浮点数
                case FieldType.DoubleType:       //8字节浮点数
                case FieldType.ComplexType:      //16字节副点数
                    // The scale comes from PointLength, e.g. a double field ELEV with PointLength
                    // 3 gives ELEV REAL(0,3).
                    strCreateTblPart = string.Format("{0} REAL(0,{1})", strFldName, nPointLength);
                    dbType = DbType.Double;
                    break;
                case FieldType.BlobType:        //二进制长整数
                    strCreateTblPart = string.Format("{0} TEXT", strFldName);
                    dbType = DbType.String;
                    break;
                case FieldType.CharType:         //字符型
                    // The length comes from MskLength, e.g. NAME with MskLength 20 gives NAME
                    // TEXT(20).
                    strCreateTblPart = string.Format("{0} TEXT({1})", strFldName, nMskLength);
                    dbType = DbType.String;
                    break;
                case FieldType.ByteType:         //1字节有符号整数
                case FieldType.UByteType:        ///1字节无符号整数
                case FieldType.ShortType:        //2字节有符号整数
                    // These integer types get an INT64 column while their values are inserted as
                    // DbType.String.
                    strCreateTblPart = string.Format("{0} INT64", strFldName);
                    dbType = DbType.String;
                    break;
                default:
                    // Every other field type is logged and left out of the table.
                    WriteOperLog(string.Format("字段【{0}】暂时未做处理!字段类型【{1}】", strFldName, fldType.ToString()), true);
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads all records through a static cursor and returns one map per feature from field
        /// name to value, with TBFW set to the WKT; returns null for empty input or when Select
        /// returns null.
        /// </summary>
        private List<Dictionary<string, object>> GetLstDicFldNameToFldValue(SFeatureCls sfcls, List<string> lstFldNameStr)
        {
            if (null == sfcls || null == lstFldNameStr || lstFldNameStr.Count == 0)
            {
                return null;
            }

            List<Dictionary<string, object>> lstReturn = null;

            QueryDef queryDef = new QueryDef() { CursorType = SetCursorType.Static };

            RecordSet rcdSet = sfcls.Select(queryDef);

            if (null != rcdSet)
            {
                lstReturn = new List<Dictionary<string, object>>();
                Dictionary<string, object> dicFldNameToValueOfRcd = new Dictionary<string, object>();
                long lOID = 0;
                string strWKT = "";

                // MoveFirst's result guards an empty set, and IsEOF ends the loop after the last
                // record.
                for (bool bo = rcdSet.MoveFirst(); bo && !rcdSet.IsEOF; rcdSet.MoveNext())
                {
                    Record everyRcd = rcdSet.Att;
                    lOID = rcdSet.CurrentID;
                    IGeometry everyGeom = rcdSet.Geometry;

                    // Only a null attribute record yields null here, and such a feature is skipped
                    // without a log entry.
                    dicFldNameToValueOfRcd = GetDicFldNameToValueOfRecord(everyRcd, lstFldNameStr);

                    if (null == dicFldNameToValueOfRcd)
                    {
                        continue;
                    }

                    strWKT = GetWKTFromGeom(everyGeom);

                    // Features whose geometry is null or fails to convert are logged with their
                    // OID and left out, so the table can hold fewer rows than the class.
                    if (string.IsNullOrEmpty(strWKT))
                    {
                        WriteErrorLog(string.Format("简单要素类【{0}】中OID=【{1}】的几何转WKT失败!",sfcls.ClsName, lOID.ToString()), true);
                        continue;
                    }

                    if (dicFldNameToValueOfRcd.ContainsKey(m_strFldName))
                    {
                        dicFldNameToValueOfRcd[m_strFldName] = strWKT;
                    }
                    else
                    {
                        dicFldNameToValueOfRcd.Add(m_strFldName, strWKT);
                    }

                    lstReturn.Add(dicFldNameToValueOfRcd);
                }
            }

            // Both objects are released even when Select returned null.
            CommonOprClass.ReleaseRecordSet(new RecordSet[] { rcdSet });

            CommonOprClass.ReleaseIDisposableObjs(new System.IDisposable[] { queryDef });

            return lstReturn;
        }

        /// <summary>
        /// Builds one row from the record, reading each name once even if the list repeats it.
        /// </summary>
        private Dictionary<string, object> GetDicFldNameToValueOfRecord(Record rcd, List<string> lstFldNameStr)
        {
            if (null == rcd || null == lstFldNameStr || lstFldNameStr.Count == 0)
            {
                return null;
            }

            Dictionary<string, object> dicReturn = new Dictionary<string, object>();

            foreach (var everyFld in lstFldNameStr)
            {
                if (dicReturn.ContainsKey(everyFld))
                {
                    continue;
                }

                dicReturn.Add(everyFld, CommonOprClass.GetObjValueOfRecord(rcd, everyFld));
            }

            return dicReturn;
        }

        /// <summary>
        /// A null geometry yields an empty string, which the caller treats as a conversion failure.
        /// </summary>
        private string GetWKTFromGeom(IGeometry geom)
        {
            if (null == geom)
            {
                return "";
            }

            // Calls Encode_ of WKTFormat in Bridador.SurveyMobile.dll by reflection; the as cast
            // turns any non-string result into null, which the caller also treats as failure.
            return CommonOprClass.ExecuteMethodByReflection(@"Bridador.SurveyMobile.dll", @"Bridador.SurveyMobile.WKTFormat", @"Encode_", new Type[] { typeof(IGeometry) }, new object[] { geom }) as string;
        }

        #endregion ///  对象方法
    }

    /// <summary>
    /// Input to AnalysisObj: the classes to export and the target database path.
    /// </summary>
    public class ExportDbFrmInfo
    {
        public List<SfclsInfo> LstSfclsInfo { get; set; }

        public string StrSaveDbPath { get; set; }
    }

    public class SfclsInfo
    {
        /// <summary>
        /// Location passed to SFeatureCls.Open.
        /// </summary>
        public string StrSfclsUrl { get; set; }

        /// <summary>
        /// Used only in progress text and log messages.
        /// </summary>
        public string StrSfclsName { get; set; }

        /// <summary>
        /// Name of the table created and filled for this class.
        /// </summary>
        public string StrDbTblName { get; set; }
    }
}
