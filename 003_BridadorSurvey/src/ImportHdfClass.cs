/*
 * Imports chosen tables from a SQLite file into a MapGIS spatial database as region (polygon)
 * simple feature classes. DealWithLogicOfFrm calls AnalysisObj, which opens both databases, reads
 * each requested table's CREATE TABLE text from sqlite_master and hands the work to a worker
 * thread behind a modal progress form. The thread parses each DDL into platform Field objects,
 * selects the rows, creates, replaces or opens the feature class, and appends one feature per row
 * using the WKT in the TBFW column as its geometry. The two database handles and the result flag
 * live in fields shared by these steps, and the worker thread's result is read only after the
 * dialog returns.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    /// <summary>
    /// 导入Db文件到空间数据库操作逻辑处理操作类
    /// </summary>
    public class ImportHdfClass : BaseCommonDealWithLogicOfFrm
    {
        /// <summary>
        /// Private so the only way to get an instance is through Singleton.
        /// </summary>
        private ImportHdfClass()
        {
        }

        /// <summary>
        /// Creates the instance on first read and returns that same instance on every later read.
        /// </summary>
        public static ICommonDealWithLogicOfFrm Singleton
        {
            get
            {
                if (m_Singleton == null)
                {
                    m_Singleton = new ImportHdfClass();
                }

                return m_Singleton;
            }
        }

        /// <summary>
        /// Entry point: it runs AnalysisObj and then always closes the SQLite connection and
        /// releases the spatial database, even when AnalysisObj failed early. Its result is
        /// AnalysisObj's result.
        /// </summary>
        public override bool DealWithLogicOfFrm(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            bool bResult = AnalysisObj(obj);

            // m_DbOpr stays null when the SQLite file was missing or would not open, so there is
            // nothing to close.
            if (m_DbOpr != null)
            {
                m_DbOpr.Close();
            }

            CommonOprClass.ReleaseDataBase(new DataBase[] { m_SpatialDbMap });
            CheckHasMistakes(false);
            Dispose();
            return bResult;
        }

        /// <summary>
        /// 具体做各类逻辑处理的方法
        /// </summary>
        /// <param name="obj">用于逻辑处理的数据的对象</param>
        /// <returns>对此obj做逻辑处理的情况，成功还是失败</returns>
        public override bool AnalysisObj(object obj)
	    {
            if (obj == null)
            {
                return false;
            }

            // Any argument that is not an ImportHdfFrmInfo is rejected with false.
            ImportHdfFrmInfo importHdfFrmInfo = obj as ImportHdfFrmInfo;
            if (importHdfFrmInfo == null)
            {
                return false;
            }

            // Reset first so that a failed open below returns false rather than the result of an
            // earlier run.
            m_bThreadResultFlag = false;
            // SQLite is opened first because GetDicTblNameToTblDdl reads through m_DbOpr. The
            // field itself is passed by ref, so it receives the connection.
            if (!GetSQLiteDbOpr(importHdfFrmInfo.StrDbPath, ref m_DbOpr))
            {
                WriteErrorLog("当前打开SQLite数据库失败!");
            }
            else if (!GetMapDb(importHdfFrmInfo.StrDbUrl, ref m_SpatialDbMap))
            {
                WriteErrorLog(string.Format("当前打开URL=【{0}】的数据库失败!", importHdfFrmInfo.StrDbUrl));
            }
            else
            {
                // Filled by GetDicTblNameToTblDdl with a cover flag for each table found in the
                // file.
                Dictionary<string, bool> dicTblNameToIsCover = null;   
                Dictionary<string, string> dicTblNameToTblDdl = GetDicTblNameToTblDdl(importHdfFrmInfo.LstImportTblInfos, ref dicTblNameToIsCover);
                if (dicTblNameToTblDdl == null || dicTblNameToTblDdl.Count == 0)
                {
                    WriteErrorLog("当前Db文件中未获取到任何表信息!");
                }
                else
                {
                    // The thread runs ThreadMethod, and its argument must be this two-element
                    // array in this order: the DDL dictionary, then the cover flags. ShowDialog
                    // blocks, so m_bThreadResultFlag is read only after the progress form closes.
                    FormProgress formProgress = new FormProgress("正在将Db导入到空间数据库中", new Thread(ThreadMethod), new object[] { dicTblNameToTblDdl, dicTblNameToIsCover });
                    formProgress.ShowDialog();
                }
            }

            // Returns false for any open or lookup failure; otherwise it returns whatever the
            // worker thread stored.
            return m_bThreadResultFlag;
	    }

        /// <summary>
        /// 通过Db文件的路径获取SQLiteDbOpr
        /// </summary>
        /// <param name="strDbPath">SQlite文件的路径</param>
        /// <param name="dbOpr">用于接收输出的SQLiteDbOpr</param>
        /// <returns>true表示处理成功，否则失败</returns>
        private bool GetSQLiteDbOpr(string strDbPath, ref DbOpr dbOpr)
        {
            // A missing file returns false before any DbOpr is created, so the caller's reference
            // is left unchanged.
            if (string.IsNullOrEmpty(strDbPath) || !System.IO.File.Exists(strDbPath))
            {
                return false;
            }

            dbOpr = new DbOpr(strDbPath);
            bool bResult = dbOpr.Open();
            if (!bResult)
            {
                // When called from AnalysisObj, dbOpr is m_DbOpr itself, so this leaves the field
                // null and DealWithLogicOfFrm skips Close.
                m_DbOpr = null;
            }

            return bResult;
        }

        /// <summary>
        /// 通过url获取数据库对象
        /// </summary>
        /// <param name="strUrl">数据库URL</param>
        /// <param name="dbMap">用于接收输出的地图数据库对象</param>
        /// <returns>true表示处理成功，否则失败</returns>
        private bool GetMapDb(string strUrl, ref DataBase dbMap)
        {
            if (string.IsNullOrEmpty(strUrl))
            {
                return false;
            }

            bool bResult = true;
            // A null from OpenByURL is the only failure signal checked here.
            dbMap = DataBase.OpenByURL(strUrl);
            if (dbMap == null)
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// 获取每个表名对应的DDL
        /// </summary>
        /// <param name="lstImportTblInfos">是所有导入的表的列表</param>
        /// <param name="dicTblNameToIsCover">输出的表名到各个表名是否覆盖对应关系</param>
        /// <returns>表名到DDL对应关系的字典，失败时为空</returns>
        private Dictionary<string, string> GetDicTblNameToTblDdl(List<ImportTblInfo> lstImportTblInfos, ref Dictionary<string, bool> dicTblNameToIsCover)
        {
            // Requires the SQLite connection opened by GetSQLiteDbOpr.
            if (m_DbOpr == null || lstImportTblInfos == null || lstImportTblInfos.Count == 0)
            {
                return null;
            }

            // The caller's dictionary is reused if given, and it is cleared so it holds only the
            // tables found by this call.
            dicTblNameToIsCover = dicTblNameToIsCover == null ? new Dictionary<string, bool>() : dicTblNameToIsCover;
            dicTblNameToIsCover.Clear();
            // Holds requested names with their cover flags. Null entries are skipped, and for a
            // repeated name the first entry's flag wins.
            Dictionary<string, bool> dicStrTblNameToIsCover = new Dictionary<string, bool>();
            List<string> lstStrTblName = new List<string>();
            foreach(ImportTblInfo importTblInfo in lstImportTblInfos)
            {
                if(importTblInfo == null || dicStrTblNameToIsCover.ContainsKey(importTblInfo.StrTblName))
                {
                    continue;
                }

                dicStrTblNameToIsCover.Add(importTblInfo.StrTblName, importTblInfo.BIsCover);
                // Each name becomes a SQL string literal with embedded quotes doubled, so a name
                // like a'b is written as 'a''b'.
                lstStrTblName.Add(string.Format("'{0}'", importTblInfo.StrTblName.Replace("'", "''")));
            }

            string strColTblName = "name";
            string strColTblDdl = "sql";
            // For requested tables A and B this builds: select name,sql from sqlite_master where
            // type='table' and name in ('A','B'). Requested names with no such table simply return
            // no row.
            string strSQL = string.Format("select {0},{1} from sqlite_master where type='table' and {0} in ({2})", strColTblName, strColTblDdl, string.Join(",", lstStrTblName));
            DataTable dt = m_DbOpr.GetDt(strSQL);
            if(dt == null)
            {
                return null;
            }

            string strTblName = "";
            string strTblDdl = "";
            Dictionary<string, string> dicTblNameToTblDdl = new Dictionary<string, string>();
            foreach (DataRow dr in dt.Rows)
            {
                strTblName = CommonOprClass.GetColStrValueOfDr(dr, strColTblName);
                // The cover entry is added before the empty-DDL check below, so a row with an
                // empty sql value gets a cover flag but no DDL entry. DealWithDicTblNameToTblDdl
                // requires both dictionaries to have equal counts.
                if(!dicTblNameToIsCover.ContainsKey(strTblName) && dicStrTblNameToIsCover.ContainsKey(strTblName))
                {
                    dicTblNameToIsCover.Add(strTblName, dicStrTblNameToIsCover[strTblName]);
                }

                strTblDdl = CommonOprClass.GetColStrValueOfDr(dr, strColTblDdl);
                if (string.IsNullOrEmpty(strTblName) || string.IsNullOrEmpty(strTblDdl))
                {
                    continue;
                }

                // Only the first row for a name is kept.
                if (dicTblNameToTblDdl.ContainsKey(strTblName))
                {
                    continue;
                }

                dicTblNameToTblDdl.Add(strTblName, strTblDdl);
            }

            return dicTblNameToTblDdl;
        }

        /// <summary>
        /// 对从数据库中查询获取到的表名到DDL对应关系的字典进行处理
        /// </summary>
        /// <param name="dicTblNameToTblDdl">表名到DDL对应关系的字典</param>
        /// <param name="dicTblNameToIsCover">表名到DDL和输入的输入的是否覆盖对应关系对象进行对应的处理</param>
        /// <returns>true表示处理成功，false表示处理失败</returns>
        private bool DealWithDicTblNameToTblDdl(Dictionary<string, string> dicTblNameToTblDdl, Dictionary<string, bool> dicTblNameToIsCover)
        {
            // Both dictionaries must be non-empty and the same size. GetDicTblNameToTblDdl builds
            // them to match key for key.
            if (m_DbOpr == null || dicTblNameToTblDdl == null || dicTblNameToIsCover == null || dicTblNameToTblDdl.Count != dicTblNameToIsCover.Count || dicTblNameToTblDdl.Count == 0)
            {
                return false;
            }

            Dictionary<string, Field> dicFldNameToFld = null;
            string[] strFldNames = null;
            SFeatureCls sfcls = null;
            bool bFlag = false;
            DataTable dt = null;
            string strTmpInfo = "";
            // Each table is handled on its own. A failure is logged and the loop moves on to the
            // next table.
            foreach (string strTblName in dicTblNameToTblDdl.Keys)
            {
                if (!dicTblNameToIsCover.ContainsKey(strTblName))
                {
                    continue;
                }
                // dicFldNameToFld is reused across tables; AnalysisEveryTblStructure clears it
                // before filling it again.
                if (!AnalysisEveryTblStructure(strTblName, dicTblNameToTblDdl[strTblName], ref dicFldNameToFld))
                {
                    WriteErrorLog(string.Format("依据表【{0}】的DDL获取各字段对应的平台的Field对象的字典失败!", strTblName));
                    continue;
                }

                strTmpInfo = string.Format("正在准备导出表【{0}】到空间数据库", strTblName);
                FormProgress.SetTipInfo(strTmpInfo);
                WriteOperLog(strTmpInfo);
                Fields fields = GetFields(dicFldNameToFld);
                if (fields == null)
                {
                    WriteErrorLog(string.Format("依据表【{0}】的DDL获取平台的Fields对象失败!", strTblName));
                    continue;
                }

                WriteOperLog("字段构建完成");
                // The column list comes from the parsed fields only, so OID and any definition
                // that failed to parse are not selected. With fields ID and TBFW the query is:
                // select ID,TBFW from T. Names are inserted unquoted.
                strFldNames = new string[dicFldNameToFld.Count];
                dicFldNameToFld.Keys.CopyTo(strFldNames, 0);
                dt = m_DbOpr.GetDt(string.Format("select {0} from {1}", string.Join(",", strFldNames), strTblName));

                WriteOperLog("准备创建或追加Db中的数据");
                // The table's own cover flag decides whether an existing class is replaced or
                // appended to. If the select above returned null, this call returns null and the
                // table is logged as failed.
                sfcls = CreateOrInsertSfcls(m_SpatialDbMap, strTblName, fields, dt, strFldNames.ToList(), dicTblNameToIsCover[strTblName]);
                if (sfcls != null)
                {
                    // Set once any table imports successfully.
                    if (!bFlag)
                    {
                        bFlag = true;
                    }

                    sfcls.bridadorClsRecalcDefault(false);
                    CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfcls });
                    WriteOperLog("数据导入简单要素类完成!");
                }
                else
                {
                    strTmpInfo = string.Format("将表【{0}】转化为简单要素类失败!", strTblName);
                    WriteErrorLog(strTmpInfo);
                    WriteOperLog(strTmpInfo);
                }
                // The Field objects and the Fields collection built for this table are released
                // whether or not the import succeeded.
                foreach (string strFldName in dicFldNameToFld.Keys)
                {
                    CommonOprClass.ReleaseIDisposableObjs(new IDisposable[] { dicFldNameToFld[strFldName] });
                }

                CommonOprClass.ReleaseIDisposableObjs(new IDisposable[] { fields });
            }

            // True when at least one table was imported, even if others failed.
            return bFlag;
        }

        /// <summary>
        /// 分析每个表的结构
        /// </summary>
        /// <param name="strTblName">表名</param>
        /// <param name="strTblDdl">表的结构信息</param>
        /// <param name="dicFldNameToFld">输出的字段名称与字段对象对应的字典</param>
        /// <returns>true表示处理成功，否则失败</returns>
        private bool AnalysisEveryTblStructure(string strTblName, string strTblDdl, ref Dictionary<string, Field> dicFldNameToFld)
        {
            if (string.IsNullOrEmpty(strTblName) || string.IsNullOrEmpty(strTblDdl))
            {
                return false;
            }

            // The DDL is upper-cased before searching, so TBFW is found in any letter case. Any
            // occurrence in the text is enough; it need not be a column name.
            if (!strTblDdl.ToUpper().Contains(m_strFldNameTBFW))
            {
                WriteErrorLog(string.Format("当前表【{0}】中不包含【{1}】字段，转化失败!", strTblName, m_strFldNameTBFW));
                return false;
            }

            dicFldNameToFld = dicFldNameToFld == null ? new Dictionary<string, Field>() : dicFldNameToFld;
            dicFldNameToFld.Clear();
            // Each precision/scale pair of one or two digits each is replaced by @, so its comma
            // does not split a column. For example, "z REAL(11,6) NOT NULL" becomes "z REAL@ NOT
            // NULL".
            string strTmp = Regex.Replace(strTblDdl, "[(]\\d{1,2}\\s*,\\s*\\d{1,2}[)]", "@");
            if (string.IsNullOrEmpty(strTmp) || !strTmp.Trim().EndsWith(")"))
            {
                return false;
            }

            // Takes the text after the first '(' and drops the final ')'. For "t(a INT64)" the
            // length is 10, '(' is at 1, nSize = 10 - 1 - 2 = 7, and the result is "a INT64".
            int nStartIdx = strTmp.IndexOf('(');
            int nSize = strTmp.Length - nStartIdx - 2;
            if (nStartIdx < 0 || nSize < 1)
            {
                return false;
            }

            strTmp = CommonOprClass.GetSubstring(strTmp, nStartIdx + 1, nSize);
            // Each comma-separated piece is treated as one column definition.
            string[] strTmpArrs = strTmp.Split(',');
            if (strTmpArrs == null || strTmpArrs.Length == 0)
            {
                return false;
            }

            string strFldName = "";
            Field fld = null;
            foreach (string strTmpArr in strTmpArrs)
            {
                // A piece that fails to parse is logged and skipped. The method still returns true
                // even when no field was parsed; GetFields then reports the empty result.
                fld = GetFieldFromEveryFldDefPart(strTblDdl, strTmpArr, ref strFldName);
                if (fld == null)
                {
                    WriteErrorLog(string.Format("解析表【{0}】中字段定义部分【{1}】失败", strTblName, strTmpArr));
                    continue;
                }

                // For a repeated column name the first definition wins.
                if (dicFldNameToFld.ContainsKey(strFldName))
                {
                    continue;
                }

                dicFldNameToFld.Add(strFldName, fld);
            }

            return true;
        }

        /// <summary>
        /// 从表结构的定义的每个字段的SQL中获取字段名称和字段对象
        /// </summary>
        /// <param name="strTblDdl">表结构DDl</param>
        /// <param name="strEveryFldPart">表结构DDL中每个字段定义部分</param>
        /// <param name="strFldName">用于输出的字段名称</param>
        /// <returns>用于输出的字段对象</returns>
        private Field GetFieldFromEveryFldDefPart(string strTblDdl, string strEveryFldPart, ref string strFldName)
        {
            if (string.IsNullOrEmpty(strTblDdl) || string.IsNullOrEmpty(strEveryFldPart))
            {
                return null;
            }

            // Line breaks are removed so that a definition split across lines still tokenizes on
            // spaces. At least a name and a type token are required.
            strEveryFldPart = strEveryFldPart.Trim().Replace("\r\n", "");
            string[] strArrTmp = strEveryFldPart.Split(' ');
            if(strArrTmp == null || strArrTmp.Length < 2)
            {
                return null;
            }

            strFldName = strArrTmp[0];
            // Bracket quoting is removed, so [ele_z] becomes ele_z.
            strFldName = strFldName.Replace("[", "").Replace("]", "");
            strFldName = strFldName.Trim();
            if (string.IsNullOrEmpty(strFldName))
            {
                return null;
            }

            int nPointLength = -1;
            string strTmp = "";
            int nMskLength = -1;
            int nFldLength = -1;
            FieldType enumFieldType;
            // Everything after the first space, for example " REAL@ NOT NULL". DealWithFldTypePart
            // then reduces it to the upper-cased first token.
            string strFldTypePart = strEveryFldPart.Contains(' ') ? strEveryFldPart.Substring(strEveryFldPart.IndexOf(' ')) : strArrTmp[1];
            // Only the ref result is used. The returned NOT NULL flag is ignored here.
            DealWithFldTypePart(ref strFldTypePart);
            if (string.IsNullOrEmpty(strFldTypePart))
            {
                return null;
            }

            // Mapping: TEXT becomes String (length 10, mask 5); INT64 becomes Long (8, 20); a
            // token containing @ becomes Double (mask 15, scale read from the DDL); TEXT(n)
            // becomes Char with mask n. Any other type is rejected.
            if(strFldTypePart == "TEXT")
            {
                enumFieldType = FieldType.String;
                nFldLength = 10;
                nMskLength = 5;
                nPointLength = 0;
            }
            else if(strFldTypePart == "INT64")
            {
                enumFieldType = FieldType.Long;
                nFldLength = 8;
                nMskLength = 20;
                nPointLength = 0;
            }
            else if(strFldTypePart.Contains('@'))
            {
                enumFieldType = FieldType.Double;
                nFldLength = 8;
                nMskLength = 15;
                if (!DealWithRealWithAt(strTblDdl, strEveryFldPart, ref nFldLength, ref nPointLength))
                {
                    return null;
                }
            }
            else if(strFldTypePart.StartsWith("TEXT(") && strFldTypePart.EndsWith(")"))
            {
                enumFieldType = FieldType.Char;
                nPointLength = 0;
                // For TEXT(20) this extracts "20", so the mask length is 20. A non-numeric length
                // rejects the column.
                strTmp = strFldTypePart.Substring(strFldTypePart.IndexOf('(') + 1).TrimEnd(')');
                if(!int.TryParse(strTmp, out nMskLength))
                {
                    return null;
                }

                nFldLength = 10;
            }
            else
            {
                WriteErrorLog(string.Format("当前对字段定义部分【{0}】不支持解析", strEveryFldPart));
                return null;
            }

            return GetFieldFromEveryFldInfo(strFldName, enumFieldType, nFldLength, nMskLength, nPointLength);
        }

        /// <summary>
        /// 处理字段类型定义部分
        /// </summary>
        /// <param name="strFldTypePart">要去除空格的字段类型定义部分</param>
        /// <returns>true表示字段定义中带有NOT NULL约束，否则不带有</returns>
        private bool DealWithFldTypePart(ref string strFldTypePart)
        {
            if (string.IsNullOrEmpty(strFldTypePart))
            {
                return false;
            }

            // The first space-separated token of the upper-cased text becomes the type. It is
            // written back before any early return, so callers get it even when this method
            // returns false.
            strFldTypePart = strFldTypePart.Trim().ToUpper();
            string strLeftPart = strFldTypePart;
            string[] strArrTmps = strFldTypePart.Split(' ');
            if (strArrTmps == null || strArrTmps.Length == 0)
            {
                return false;
            }

            strFldTypePart = strArrTmps[0];
            // With no space after the type there are no constraints, so the method reports no NOT
            // NULL.
            int nIdx = strLeftPart.IndexOf(' ');
            if (nIdx < 0)
            {
                return false;
            }

            try
            {
                strLeftPart = strLeftPart.Substring(nIdx);
            }
            catch
            {
                return false;
            }

            strArrTmps = strLeftPart.Split(' ');
            // NOT and NULL only need to appear as separate tokens somewhere after the type.
            if (strArrTmps != null && strArrTmps.Contains("NOT") && strArrTmps.Contains("NULL"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///  处理对应于@的类型，从本表结构定义字符串中查找类型定义(11,6)类似这样的信息后截取11和6
        /// 此种情况说明字段类型定义的类型REAL带有@情况
        /// </summary>
        /// <param name="strTblDdl">表结构定义</param>
        /// <param name="strEveryFldPart">类似于ele_z REAL @ NOT NULL,中的一部分{ele_z REAL @ NOT NULL}</param>
        /// <param name="nFldLength">用于输出的字段长度</param>
        /// <param name="nPointLength">用于输出的浮点型的点长度</param>
        /// <returns>true处理成功，否则失败</returns>
        private bool DealWithRealWithAt(string strTblDdl, string strEveryFldPart, ref int nFldLength, ref int nPointLength)
        {
            if (string.IsNullOrEmpty(strTblDdl) || !strEveryFldPart.Contains('@'))
            {
                return false;
            }
            // The text before @ (for example "ele_z REAL") is searched in the original DDL, which
            // still contains "(11,6)". LastIndexOf uses the last match if that text occurs more
            // than once.
            int nStartIdx = strTblDdl.LastIndexOf(strEveryFldPart.Substring(0, strEveryFldPart.IndexOf('@')));
            if(nStartIdx < 0)
            {
                return false;
            }

            // The first parentheses after that match give "11,6". Only the second number, 6, is
            // kept as the point length.
            string strTmp = strTblDdl.Substring(nStartIdx);
            nStartIdx = strTmp.IndexOf('(');
            int nEndIdx = strTmp.IndexOf(')');
            if (nStartIdx < 0 || nEndIdx < 0)
            {
                return false;
            }

            strTmp = CommonOprClass.GetSubstring(strTmp, nStartIdx + 1, nEndIdx - nStartIdx - 1);
            if(!strTmp.Contains(','))
            {
                return false;
            }

            string[] stArrTmps = strTmp.Split(',');
            if(stArrTmps == null || stArrTmps.Length != 2)
            {
                return false;
            }

            string strInfo = stArrTmps[1];
            if(strInfo == null)
            {
                return false;
            }

            // On a parse failure TryParse leaves 0, but the method returns false, so the caller
            // drops the field.
            nPointLength = -1;
            if (!int.TryParse(strInfo.Trim(), out nPointLength))
            {
                return false;
            }

            // The length is fixed at 8 whatever precision the DDL declared.
            nFldLength = 8;             // 对应C#中的double
            return true;
        }

        /// <summary>
        /// 从每个字段定义的部分中获取字段对象
        /// </summary>
        /// <param name="strFldName">字段名称</param>
        /// <param name="enumFieldType">字段类型枚举值</param>
        /// <param name="nFldLength">字段长度</param>
        /// <param name="nMskLength">字段掩码长度</param>
        /// <param name="nPointLength">字段的浮点长度</param>
        /// <returns>字段对象</returns>
        private Field GetFieldFromEveryFldInfo(string strFldName, FieldType enumFieldType, int nFldLength, int nMskLength, int nPointLength)
        {
            // OID is compared upper-cased and always rejected, so an OID column is logged as an
            // unparsed part and never copied. Negative sizes and types other than the four built
            // in GetFieldFromEveryFldDefPart are also rejected.
            if(string.IsNullOrEmpty(strFldName) || strFldName.ToUpper() == m_strFldNameOID || nFldLength < 0 || nMskLength < 0 || nPointLength < 0
                || (enumFieldType != FieldType.String && enumFieldType != FieldType.Char && enumFieldType != FieldType.Double && enumFieldType != FieldType.Long))
            {
                return null;
            }

            Field field = new Field();
            field.FieldName = strFldName;
            field.FieldType = enumFieldType;
            field.FieldLength = nFldLength;
            field.MskLength = nMskLength;
            field.PointLength = nPointLength;
            return field;
        }

        /// <summary>
        /// 获取Fields
        /// </summary>
        /// <param name="dicFldNameToFld">字段名称到字段对象对应关系的字典</param>
        /// <returns>用于各个字段对应到地图数据库字段的Fields对象</returns>
        private Fields GetFields(Dictionary<string, Field> dicFldNameToFld)
        {
            if(dicFldNameToFld == null || dicFldNameToFld.Count == 0)
            {
                return null;
            }

            // Fields are appended in the dictionary's enumeration order.
            Fields fields = new Fields();
            foreach(string strFldName in dicFldNameToFld.Keys)
            {
                fields.AppendField(dicFldNameToFld[strFldName]);
            }

            return fields;
        }

        /// <summary>
        /// 往数据库中创建和插入存在数据对应的简单要素类
        /// </summary>
        /// <param name="dbMap">地图数据库</param>
        /// <param name="strTblName">图层名称</param>
        /// <param name="fields">待插入的字段信息</param>
        /// <param name="dt">待插入的表数据</param>
        /// <param name="lstFldName">字段名称列表</param>
        /// <param name="bIsCover">图层如果存在是否覆盖，为true是覆盖，false时为追加</param>
        /// <returns>简单要素类对象，不成功则为空</returns>
        private SFeatureCls CreateOrInsertSfcls(DataBase dbMap, string strTblName, Fields fields, DataTable dt, List<string> lstFldName, bool bIsCover)
        {            
            // The database must be open, and the table needs a non-null DataTable and at least one
            // field name.
            if(dbMap == null || !dbMap.HasOpened || string.IsNullOrEmpty(strTblName) || fields == null || dt == null || lstFldName == null || lstFldName.Count == 0)
            {
                return null;
            }

            SFeatureCls sfcls = null;
            // A positive id is treated as an existing feature class with this name.
            int nClsID = dbMap.XClsIsExist(XClsType.FeatureCls, strTblName);
            if (nClsID > 0)     // 存在，要看是否需要覆盖
            {
                // With cover on, the existing class is removed and nClsID is set to -1 so a new
                // one is created below. With cover off, the class is opened and rows are appended
                // to it.
                if (bIsCover)
                {
                    if(!SFeatureCls.Remove(dbMap, nClsID))
                    {
                        WriteErrorLog(string.Format("对简单要素类【{0}】删除失败!", strTblName));
                        return null;
                    }

                    nClsID = -1;
                }
            }

            // Built on m_SpatialDbMap, which is the same database DealWithDicTblNameToTblDdl
            // passes in as dbMap.
            sfcls = new SFeatureCls(m_SpatialDbMap);
            bool bIsReady = true;
            if (nClsID > 0)
            {
                // An existing class keeps its own schema; InsertDataTableToSfcls checks which
                // selected columns it has.
                bIsReady = sfcls.Open(nClsID, 0);
            }
            else if(sfcls.Create(strTblName, GeomType.Reg, 0, 0, fields) < 0)
            {
                WriteErrorLog(string.Format("创建简单要素类【{0}】失败!", strTblName));
                bIsReady = false;
            }

            if (bIsReady)
            {
                // Naming the table lets the log messages in InsertDataTableToSfcls identify it.
                dt.TableName = strTblName;
                if (InsertDataTableToSfcls(sfcls, dt, lstFldName))
                {
                    return sfcls;
                }
            }

            // On any failure the class is released here. On success the caller owns the returned
            // class and releases it.
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfcls });
            return null;
        }

        /// <summary>
        /// 从WKT中获取IGeometry
        /// </summary>
        /// <param name="strWKT">WKT字符串</param>
        /// <returns>成功时为IGeometry对象，否则为空</returns>
        private IGeometry GetGeomFromWKT(string strWKT)
        {
            if (string.IsNullOrEmpty(strWKT))
            {
                return null;
            }

            // Loads Bridador.SurveyMobile.dll by reflection and calls WKTFormat.Parse_(string).
            // Anything that is not an IGeometry comes back as null.
            return CommonOprClass.ExecuteMethodByReflection("Bridador.SurveyMobile.dll", "Bridador.SurveyMobile.WKTFormat", "Parse_", new Type[] { typeof(string) }, new object[] { strWKT }) as IGeometry;
        }

        /// <summary>
        /// 插入DataTable数据到简单要素类对象
        /// </summary>
        /// <param name="sfcls">简单要素类</param>
        /// <param name="dt">待插入的数据</param>
        /// <param name="lstFldName">表的字段名称和简单要素类字段名称要相同，才能追加</param>
        /// <returns>true表示处理成功，否则失败</returns>
        private bool InsertDataTableToSfcls(SFeatureCls sfcls, DataTable dt, List<string> lstFldName)
        {
            if(sfcls == null || dt == null || lstFldName == null || lstFldName.Count == 0)
            {
                return false;
            }

            // The target class's own Fields are used, so appended rows follow an existing class's
            // schema rather than the parsed DDL.
            Fields fields = sfcls.Fields;
            Dictionary<string, Field> dicFldNameToFld = new Dictionary<string, Field>();
            Field fldTmp = null;
            string strTmpInfo = "";
            // Selected columns the class lacks are logged and skipped. The insert fails only when
            // none of them match.
            foreach (string strFld in lstFldName)
            {
                fldTmp = fields.GetItem(strFld);
                if (fldTmp == null)
                {
                    strTmpInfo = string.Format("往简单要素类【{0}】中插入数据时简单要素类缺少【{1}】字段", sfcls.ClsName, strFld);
                    WriteErrorLog(strTmpInfo);
                    WriteOperLog(strTmpInfo);
                    continue;
                }

                if (!dicFldNameToFld.ContainsKey(strFld))
                {
                    dicFldNameToFld.Add(strFld, fldTmp);
                }
            }

            if (dicFldNameToFld.Count == 0)
            {
                WriteErrorLog(string.Format("简单要素类【{0}】中插入DataTable对象时不包含DataTable中的所有字段，插入失败!", dt.TableName));
                return false;
            }

            string strWkt = "";
            IGeometry geom = null;
            bool bAllRowsOk = true;
            try
            {
                int nIndex = 0;
                // Every append happens inside one insert batch, closed by EndBatch after the loop.
                // A break still reaches EndBatch.
                sfcls.BeginBatch(BatchType.Insert);
                foreach (DataRow dr in dt.Rows)
                {
                    ++nIndex;
                    // The TBFW column holds the row's boundary as WKT, and it must parse to a
                    // single GeoPolygon.
                    strWkt = CommonOprClass.GetColStrValueOfDr(dr, m_strFldNameTBFW);
                    geom = GetGeomFromWKT(strWkt);
                    // One bad boundary stops the rest of the table; rows already appended stay
                    // and the method reports failure.
                    if (geom == null || !(geom is GeoPolygon))
                    {
                        WriteErrorLog(string.Format("当前表【{0}】中第{1}行中WKT转化为IGeometry为空或不为【非组合区】类型，转化失败!", dt.TableName, nIndex));
                        bAllRowsOk = false;
                        break;
                    }

                    // Each record shares the class's Fields, so attribute names resolve against
                    // the target schema.
                    Record record = new Record();
                    record.Fields = fields;
                    foreach (string strFld in dicFldNameToFld.Keys)
                    {
                        // The WKT text is blanked rather than copied, because it is stored as the
                        // feature's geometry. The comparison is exact and case-sensitive.
                        if (strFld == m_strFldNameTBFW)
                        {
                            CommonOprClass.SetObjValueOfRecord(record, strFld, "");
                        }
                        else
                            CommonOprClass.SetObjValueOfRecord(record, strFld, CommonOprClass.GetColObjValueOfDr(dr, strFld));

                    }

                    // The record and geometry are released right after each append.
                    sfcls.Append(geom, record, null);
                    CommonOprClass.ReleaseIDisposableObjs(new IDisposable[] { record });
                    CommonOprClass.ReleaseIDisposableObjs(new IDisposable[] { geom as IDisposable });
                }

                sfcls.EndBatch();
            }
            catch(Exception ex)
            {
                WriteErrorLog(string.Format("往简单要素类【{0}】中插入数据时失败.失败信息:【{1}】", dt.TableName, ex.Message));
                return false;
            }

            // True only when every row was appended.
            return bAllRowsOk;
        }

        /// <summary>
        /// 线程调用函数
        /// </summary>
        /// <param name="obj">线程参数</param>
        private void ThreadMethod(object obj)
        {
            // Reset first so that every early return below reports failure.
            m_bThreadResultFlag = false;
            if(obj == null)
            {
                return;
            }

            object[] objs = obj as object[];
            // Expects the array built in AnalysisObj: the DDL dictionary, then the cover flags.
            if (objs == null || objs.Length != 2)
            {
                return;
            }

            Dictionary<string, string> dicTblNameToTblDdl = objs[0] as Dictionary<string, string>;
            Dictionary<string, bool> dicTblNameToIsCover = objs[1] as Dictionary<string, bool>;
            // Stored in the field because a thread method cannot return a value; AnalysisObj reads
            // it after the dialog closes.
            m_bThreadResultFlag = DealWithDicTblNameToTblDdl(dicTblNameToTblDdl, dicTblNameToIsCover);
        }

        /// <summary>
        /// SQLite connection set by GetSQLiteDbOpr and closed in DealWithLogicOfFrm.
        /// </summary>
        private DbOpr m_DbOpr = null;
        /// <summary>
        /// Target spatial database opened in AnalysisObj and released in DealWithLogicOfFrm.
        /// </summary>
        private DataBase m_SpatialDbMap = null;
        private static ICommonDealWithLogicOfFrm m_Singleton = null;
        /// <summary>
        /// Kept upper-case because AnalysisEveryTblStructure matches it against upper-cased DDL.
        /// </summary>
        private string m_strFldNameTBFW = "TBFW";
        /// <summary>
        /// Compared with upper-cased field names, so an OID column is excluded in any letter case.
        /// </summary>
        private string m_strFldNameOID = "OID";
        /// <summary>
        /// Written on the worker thread and read on the calling thread after ShowDialog returns.
        /// </summary>
        private bool m_bThreadResultFlag = false;
    }
}
