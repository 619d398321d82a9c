/*
 * Hands out sequential codes for map features, such as identifiers, parcel codes, boundary point
 * numbers and patch numbers. It keeps the last number issued for each pair of group key and code
 * type in a table reached through OleDb. Each allocator first reads the stored value with
 * GetMaxNo. When none is stored, it scans the map layer, or a SQLite copy of it, for the largest
 * existing value, adds one and stores the result with InsertMaxNo; otherwise it adds one to the
 * stored value and writes it back with UpdateMaxNo. The constructor opens the shared connection
 * and makes sure the table exists, and FreeObj closes it. Static helpers find the cadastral
 * subdistrict or region under a parcel's label point to build group prefixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;

using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using System.Windows.Forms;
using Bridador.Subject;
using Bridador.BaseAlter;
using BridadorGeoSqlite3;
using System.IO;

using System.Data.SQLite;
using Bridador.BaseOper.Config;
using Bridador.BaseSurvey;
namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Every instance holds one open OleDb connection from construction until FreeObj. All counter
    /// reads and writes of one instance go through that connection, so create one instance per
    /// batch of allocations rather than one per number.
    /// </summary>
    public class BaseDistributeNum
    {
        /// <summary>
        /// Values stored in the 类型 column. Each one keeps a separate counter family, so the same
        /// group key can carry independent counters for different kinds of code.
        /// </summary>
        private const string strType_Bsm = "BSM";
        private const string strType_Djh = "DJH";
        private const string strType_Zdh = "ZDH";
        private const string strType_Zh = "ZH";
        private const string strType_Jzdh = "JZDH";
        private const string strType_Jzdbm = "JZDBM";
        private const string strType_Tbbh = "TBBH";
        private const string strType_Lxdwbh = "LXDWBH";
        private const string strType_Xzdwbh = "XZDWBH";
        private const string strType_JZXID = "JZXID";
        private const string strType_Cbdkbm = "CBDKBM";
        private const string strType_Dkbm = "DKBM";
        private const string strType_Xzqdmlsh = "XZQDMLSH";

        /// <summary>
        /// Column names of the counter table: the group key, the code type and the last issued
        /// value. All three are created as VARCHAR(30), so counters are kept as text and parsed by
        /// each caller.
        /// </summary>
        private const string strGrpFld = "分组代码";
        private const string strTypeFld = "类型";
        private const string strMaxFld = "最大值";

        /// <summary>
        /// Connection string chosen by the constructor. When it stays empty, no connection is
        /// opened and the writing methods return early.
        /// </summary>
        private string m_strConnection = "";
        /// <summary>
        /// The name of the counter table is the configured table prefix plus MaxNo_Distribute, so
        /// databases that use different prefixes keep separate counters.
        /// </summary>
        private string strTblName = "";
        /// <summary>
        /// Opened once in the constructor and shared by every query, insert and update of this
        /// instance. It stays null when no connection string was found.
        /// </summary>
        private OleDbConnection m_conn = null;
        public BaseDistributeNum()
        {
            // The running system decides where the connection string comes from. The offline urban
            // cadastral editing system uses its old-system string. Otherwise the change manager's
            // string is used when a map and the manager are present, and failing both, the current
            // application's string is used.
            string strSysName = AlterCommonOper.GetSysName();
            if (strSysName == "城镇地籍离线变更编辑系统")
            {
                m_strConnection = AlterCommonOper.GetOldSysyConnStr();
            }
            else
            {
                if (GApp.g_map != null && GApp.g_alterManageObj != null && GApp.g_alterManageObj != null)
                {
                    m_strConnection = GApp.g_alterManageObj.StrConnection;
                }
                else
                {
                    m_strConnection = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
                }
            }

            // With no connection string, m_conn stays null and the table check is skipped.
            // InsertMaxNo and UpdateMaxNo test for the null connection and do nothing.
            if (String.IsNullOrEmpty(m_strConnection))
            {
                return;
            }

            // Open is not wrapped in a try, so a bad connection string or an unreachable database
            // raises out of the constructor and no instance is produced.
            m_conn = new OleDbConnection(m_strConnection);
            m_conn.Open();
            // The table name must be set before CheckTableCada_Distribute runs, because that check
            // and all later SQL build their statements from strTblName.
            strTblName = AlterCommonOper.GetPrefixOfTable() + "MaxNo_Distribute";
            CheckTableCada_Distribute();
        }
        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        public void FreeObj()
        {
            // The connection is only closed, not released or set to null. Closing an already
            // closed connection is skipped, so calling FreeObj twice does nothing the second time.
            if (m_conn != null)
            {
                if (m_conn.State == ConnectionState.Open)
                {
                    m_conn.Close();
                }
            }
        }
        ///<summary>
        ///检查MaxCode表，不存在则创建 
        ///</summary>
        ///<returns>无</returns>
        public void CheckTableCada_Distribute()
        {
            // Without a connection there is nothing to check or create.
            if (m_conn == null) return;

            //检查表是否已存在
            if (AlterCommonOper.IsTblExist(m_conn, strTblName))
                return;//已经存在
            //创建表
            string strSQL =
                    String.Format("create table {0} (" +
                        "{1} VARCHAR(30)," +
                        "{2} VARCHAR(30)," +
                        "{3} VARCHAR(30))",
                        strTblName,
                        strGrpFld, strTypeFld, strMaxFld);

            // A failed CREATE is only logged together with its SQL. The constructor still
            // completes, and the failure shows up later when counter lookups find nothing.
            try
            {
                OleDbCommand cmd = new OleDbCommand(strSQL, m_conn);
                cmd.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                DebugTool.yDebugStrTime(ex.ToString());
                DebugTool.yDebugStr(String.Format("创建MaxNo_Distribute表失败，sql语句：{0}", strSQL));
            }
        }

        /// <summary>
        /// 根据行政区代码和编码类型获取最大编码
        /// </summary>
        /// <param name="strGrp"></param>
        /// <param name="strType"></param>
        /// <returns></returns>
        public string GetMaxNo(string strGrp, string strType)
        {
            // An empty type yields null, the same result as "no counter stored", so callers fall
            // back to scanning layers.
            if (String.IsNullOrEmpty(strType))
                return null;

            string strSql = "";
            DataTable dt = new DataTable();
            string strRetNo = "";
            // With an empty group, the lookup matches rows of that type in any group. For example,
            // GetMaxNo(null, "JZDH") can return a JZDH counter stored under some parcel's group.
            // Single quotes in the values are doubled to keep the literal intact.
            if (string.IsNullOrEmpty(strGrp))
                strSql = String.Format("select {0} from {1} where {2}='{3}'", strMaxFld, strTblName, strTypeFld, strType.Replace("'", "''"));
            else
                strSql = String.Format("select {0} from {1} where {2}='{3}' and {4} = '{5}'",
                    strMaxFld, strTblName, strTypeFld, strType.Replace("'", "''"), strGrpFld, strGrp.Replace("'", "''"));
            // A failed query and an empty result both return null, so callers cannot tell a
            // database error from a missing counter.
            if (!AlterCommFun.GetTable(m_conn, strSql, ref dt))
                return null;

            if (dt.Rows.Count == 0)
                return null;

            // Only the first returned row is read. If the same group and type were inserted more
            // than once, the query leaves open which of those rows is returned first.
            strRetNo = dt.Rows[0][0].ToString();
            return strRetNo;
        }
        /// <summary>
        /// 插入行政区的最大号
        /// </summary>
        /// <param name="strGrp"></param>
        /// <param name="strType"></param>
        /// <param name="strMaxNo"></param>
        public void InsertMaxNo(string strGrp, string strType, string strMaxNo)
        {
            // Nothing is written without a type, a value and an open connection. Allocators that
            // reach this point with a null value simply leave the table unchanged.
            if (String.IsNullOrEmpty(strType) || String.IsNullOrEmpty(strMaxNo)
                || m_conn == null)
                return;

            string strSql = "";
            // With no group, only the type and value are inserted and the group column stays
            // empty. Such rows are found later by a group-less GetMaxNo that filters on type
            // alone.
            if (string.IsNullOrEmpty(strGrp))
                strSql = String.Format("insert into {0} ({1},{2}) values (?,?)",
                    strTblName, strTypeFld, strMaxFld);
            else
                strSql = String.Format("insert into {0} ({1},{2},{3}) values (?,?,?)",
                    strTblName, strTypeFld, strMaxFld, strGrpFld);
            // Each insert runs in its own transaction on the shared connection and is committed at
            // once, so a batch of inserts is not atomic as a whole.
            using (OleDbTransaction transaction = m_conn.BeginTransaction())
            {
                try
                {
                    if (string.IsNullOrEmpty(m_strConnection))
                        return;

                    //大量修改时，需要反复执行，此处构造的命令，只初始化一次，命令的下次执行，就会导致数据库修改冲突异常
                    OleDbCommand oleCom = new OleDbCommand(strSql, m_conn);
                    // OleDb binds ? placeholders by position, not by name, so parameters must be
                    // added in the column order of the INSERT: type, then value, then group.
                    oleCom.Parameters.AddWithValue("@type", strType);
                    oleCom.Parameters.AddWithValue("@max", strMaxNo);
                    if (!string.IsNullOrEmpty(strGrp))
                        oleCom.Parameters.AddWithValue("@grp", strGrp);
                    // The command must be enlisted in the pending transaction; OleDb refuses to
                    // run a command on a connection with an open transaction unless the command
                    // carries that transaction.
                    oleCom.Transaction = transaction;
                    oleCom.ExecuteNonQuery();
                    transaction.Commit();
                }
                catch (System.Exception ex)
                {
                    DebugTool.yDebugStrTime(ex.ToString());
                    // Errors are logged and rolled back without telling the caller, who still
                    // returns the number it computed even though the counter was not stored.
                    transaction.Rollback();
                }
            }
        }
        /// <summary>
        /// 修改行政区的最大号
        /// </summary>
        /// <param name="strGrp"></param>
        /// <param name="strType"></param>
        /// <param name="strMaxNo"></param>
        public void UpdateMaxNo(string strGrp, string strType, string strMaxNo)
        {
            // Same guards as InsertMaxNo. Nothing is updated without a type, a value and an open
            // connection.
            if (String.IsNullOrEmpty(strType) || String.IsNullOrEmpty(strMaxNo) || m_conn == null)
                return;

            string strSql = "";

            // With no group, every row of that type is overwritten whatever its group, which keeps
            // group-less counters such as DisTributeJzdh's single-valued.
            if (string.IsNullOrEmpty(strGrp))
                strSql = String.Format("update {0} set {1}=? where {2}=?",
                    strTblName, strMaxFld, strTypeFld);
            else
                strSql = String.Format("update {0} set {1}=? where {2}=? and {3} = ?",
                    strTblName, strMaxFld, strTypeFld, strGrpFld);
            using (OleDbTransaction transaction = m_conn.BeginTransaction())
            {
                try
                {
                    if (string.IsNullOrEmpty(m_strConnection))
                        return;

                    //大量修改时，需要反复执行，此处构造的命令，只初始化一次，命令的下次执行，就会导致数据库修改冲突异常
                    OleDbCommand oleCom = new OleDbCommand(strSql, m_conn);
                    // Parameters follow placeholder order: the SET value first, then the type,
                    // then the optional group, matching "set max=? where type=? and grp=?".
                    oleCom.Parameters.AddWithValue("@max", strMaxNo);
                    oleCom.Parameters.AddWithValue("@type", strType);
                    if (!string.IsNullOrEmpty(strGrp))
                        oleCom.Parameters.AddWithValue("@grp", strGrp);
                    oleCom.Transaction = transaction;
                    oleCom.ExecuteNonQuery();
                    // An UPDATE that matches no row succeeds and changes nothing. A counter must
                    // therefore already exist through InsertMaxNo before updates take effect.
                    transaction.Commit();
                }
                catch (System.Exception ex)
                {
                    DebugTool.yDebugStrTime(ex.ToString());
                    transaction.Rollback();
                }
            }
        }
        /// <summary>
        /// 根据多个行政区代码获取最大编码，以获取到最大编码为准(其中包括宗地号判断最大的数字就行，其他号都判断后几位)
        /// </summary>
        /// <param name="arrStrGrp"></param>
        /// <param name="strType"></param>
        /// <returns></returns>
        public string GetMaxNoMulti(List<string> arrStrGrp, string strType)
        {
            // Reads the stored counter of each group for one type and returns the largest numeric
            // part. Groups with no counter are skipped, and null is returned when none has one.
            if (arrStrGrp == null || arrStrGrp.Count <= 0)
                return null;

            List<Int64> listMax = new List<Int64>();
            string strPrefix = "";

            for (int i = 0; i < arrStrGrp.Count; i++)
            {
                string strCurCode = "";
                Int64 tmpNum = 0;
                strCurCode = GetMaxNo(arrStrGrp[i], strType);
                if (!string.IsNullOrEmpty(strCurCode))
                {
                    // A single leading letter is treated as a prefix. For example, "J120" gives
                    // prefix "J" and number 120, while "120" has no prefix.
                    if (char.IsLetter(strCurCode[0]))
                    {
                        strPrefix = strCurCode.Substring(0, 1);
                        strCurCode = strCurCode.Substring(1);
                    }
                    // A value that does not parse after stripping counts as 0, so it takes part in
                    // the comparison but never wins against a real number.
                    Int64.TryParse(strCurCode, out tmpNum);
                    listMax.Add(tmpNum);
                }
            }

            if (listMax.Count > 0)
            {
                // Groups A="J12", B="J30" and an empty C give "J30". The prefix attached is the
                // one from the last group whose value started with a letter, which is not always
                // the group that held the maximum.
                return strPrefix + listMax.Max().ToString();
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 插入多个行政区的最大号
        /// </summary>
        /// <param name="arrStrGrp"></param>
        /// <param name="strType"></param>
        /// <param name="strMaxNo"></param>
        public void InsertMaxNoMulti(List<string> arrStrGrp, string strType, string strMaxNo)
        {
            // Writes the same value as a new row under every listed group, each in its own
            // transaction, so a failure part-way leaves the earlier groups written.
            if (String.IsNullOrEmpty(strType) || String.IsNullOrEmpty(strMaxNo)
               || m_conn == null)
                return;
            if (arrStrGrp == null || arrStrGrp.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < arrStrGrp.Count; i++)
            {
                InsertMaxNo(arrStrGrp[i], strType, strMaxNo);
            }
        }
        /// <summary>
        /// 修改行政区的最大号
        /// </summary>
        /// <param name="arrStrGrp"></param>
        /// <param name="strType"></param>
        /// <param name="strMaxNo"></param>
        public void UpdateMaxNoMulti(List<string> arrStrGrp, string strType, string strMaxNo)
        {
            if (String.IsNullOrEmpty(strType) || String.IsNullOrEmpty(strMaxNo) || m_conn == null)
                return;
            if (arrStrGrp == null || arrStrGrp.Count <= 0)
            {
                return;
            }
            // Sets every listed group's counter to the same value so that groups sharing boundary
            // points advance together. Groups with no row stay without one.
            for (int i = 0; i < arrStrGrp.Count; i++)
            {
                UpdateMaxNo(arrStrGrp[i], strType, strMaxNo);
            }
        }
        /// <summary>
        /// 分配标识码
        /// </summary>
        /// <param name="strLayerName"></param>
        /// <returns></returns>
        public string DistributeBSM(string strLayerName)
        {
            // Issues the next 18-character identifier for a layer. The counter is keyed by the
            // layer's class name with type BSM.
            if (string.IsNullOrWhiteSpace(strLayerName))
            {
                return "";
            }
            MapLayer l = null;
            // The layer is looked up in the application map when one is set; otherwise it is
            // looked up in the current map.
            if (GApp.g_map != null)
            {
                l = BaseMapOper.bridadorMapGetLayer(GApp.g_map, strLayerName, true);
            }
            else
            {
                l = BaseGlobalOper.bridadorMapCurGetLayer(strLayerName);
            }

            if (l == null)
            {
                return "";
            }
            long intBsm = 0;
            string strBsm = "";
            string strClsName = "";
            // The class name is read only from simple feature or annotation layers. For other
            // layer types it stays empty, the cache read is skipped and the counter is stored with
            // no group.
            if (l.Type == LayerType.SFclLayer)
            {
                SFeatureCls cls = l.GetData() as SFeatureCls;
                if (cls != null)
                {
                    strClsName = cls.ClsName;
                }
            }
            else if (l.Type == LayerType.AnnoLayer)
            {
                AnnotationCls cls = l.GetData() as AnnotationCls;
                if (cls != null)
                {
                    strClsName = cls.ClsName;
                }
            }
            if (!string.IsNullOrWhiteSpace(strClsName))
            {
                strBsm = GetMaxNo(strClsName, strType_Bsm);
            }
            // The layer is rescanned when no counter is stored or the stored one is not exactly 18
            // characters long. The stored counter is trusted only in the 18-character form.
            if (string.IsNullOrWhiteSpace(strBsm) || (!string.IsNullOrWhiteSpace(strBsm) && strBsm.Length != 18))
            {
                //没取到值或长度不为18位
                intBsm = AlterCommonOper.GetMaxBsmFromLyr(l, FN_COMM_MG.strBsm);
                // A layer maximum of 0 means no identifiers exist yet. The first one is built from
                // the 6-character county code, the configured layer code and the sequence
                // "00000001"; it totals 18 characters only when the layer code is 4 characters
                // long.
                if (intBsm == 0)
                {
                    //防止1个标识码都没有
                    string strcode = GetCodeNumb();
                    // The layer code is looked up with the current application's connection string
                    // rather than m_strConnection.
                    string str_ = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
                    string strcc = BaseCfgOper.GetLyrCodeBylyrName(strLayerName, str_);
                    strBsm = strcode + strcc + (intBsm + 1).ToString().PadLeft(8, '0');
                }
                else
                {
                    // Otherwise the new identifier is the layer maximum plus one. For example,
                    // 420102100100000041 becomes 420102100100000042; an 18-digit value still fits
                    // in Int64.
                    strBsm = string.Format("{0}", intBsm + 1);
                }
                // The freshly computed value is inserted, so later calls take the cached branch as
                // long as it is 18 characters long.
                InsertMaxNo(strClsName, strType_Bsm, strBsm);
            }
            else
            {
                // The cached value is parsed and incremented. It must be fully numeric, because a
                // non-digit makes Convert.ToInt64 throw out of this method.
                intBsm = Convert.ToInt64(strBsm);
                strBsm = string.Format("{0}", intBsm + 1);
                UpdateMaxNo(strClsName, strType_Bsm, strBsm);
            }
            Int64 intMaxNo = 0;
            // Ceiling for the 8-digit sequence that forms the last part of an identifier.
            Int64 MaxCount = Convert.ToInt64("99999999");
            // The length check runs after the counter was stored, so a rejected value stays in the
            // table and the user is asked to renumber the layer.
            if (strBsm.Length != 18)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("图层{0}的标识码值不为18位,请重统赋标识码", strLayerName));
                return "";
            }
            else
            {
                try
                {
                    // Characters 10 to 17 are the trailing 8-digit sequence. For example,
                    // "420102100100000042" yields "00000042", which is 42.
                    Int64.TryParse(strBsm.Substring(10, 8), out intMaxNo);
                }
                catch
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("地图中最大标识码大于{0},请重排标识码", MaxCount));
                    return MaxCount.ToString();
                }

                if (intMaxNo > MaxCount)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("地图中最大标识码大于{0},请重排标识码", MaxCount));
                    return MaxCount.ToString();
                }
            }
            // Returns the identifier whose counter has already been written, so each call consumes
            // one number even if the caller discards it.
            return strBsm;
        }
        /// <summary>
        /// 界址点号——当前县级范围内唯一，且高斯坐标相同时取已有的号，针对工作区案件地籍区要处理
        /// </summary>
        /// <returns></returns>
        public string DistributeJZDH()
        {
            // Uses the boundary point layer of the current map by its fixed name. A missing layer
            // returns an empty string and advances nothing.
            MapLayer l = BaseGlobalOper.bridadorMapCurGetLayer("界址点");
            if (l == null)
            {
                return "";
            }
            Int64 intBsm = 0;
            string strBsm = "";
            string strClsName = "";
            if (l.Type == LayerType.SFclLayer)
            {
                SFeatureCls cls = l.GetData() as SFeatureCls;
                if (cls != null)
                {
                    strClsName = cls.ClsName;
                }
            }
            if (!string.IsNullOrWhiteSpace(strClsName))
            {
                strBsm = GetMaxNo(strClsName, strType_Jzdh);
            }
            // With no stored JZDH counter for the layer's class, the largest point number in the
            // layer plus one is used and stored. Otherwise the stored value is incremented, and it
            // must be numeric for Convert.ToInt64 to succeed.
            if (string.IsNullOrWhiteSpace(strBsm))
            {
                intBsm = AlterCommonOper.GetMaxBsmFromLyr(l, FN_JZD_MG.strJzdh);
                strBsm = string.Format("{0}", intBsm + 1);
                InsertMaxNo(strClsName, strType_Jzdh, strBsm);
            }
            else
            {
                intBsm = Convert.ToInt64(strBsm);
                strBsm = string.Format("{0}", intBsm + 1);
                UpdateMaxNo(strClsName, strType_Jzdh, strBsm);
            }
            return strBsm;
        }
        /// <summary>
        /// 获取编码的行政区代码
        /// </summary>
        /// <returns></returns>
        private string GetCodeNumb()
        {
            // Takes the first non-null 行政区代码 value of the region layer as representative and
            // returns its first 6 characters as the county code. For example, "420102001" gives
            // "420102".
            SFeatureCls xzqsfcls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            object oCode = SurveyAttOper.GetFirstValueNotNull(xzqsfcls, "行政区代码");
            if (oCode == null)
            {
                DebugTool.yDebugStrTime("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
                return null;
            }
            string strXZQ = oCode.ToString();
            // Codes shorter than 6 characters cannot yield a county code and give null.
            // DistributeBSM then concatenates nothing for that part.
            if (strXZQ.Length < 6)
            {
                DebugTool.yDebugStrTime(string.Format("行政区图层取到行政区代码为[{0}],无法获取到县级代码，请查看图层属性是否正确！", strXZQ));
                return null;
            }
            return oCode.ToString().Substring(0, 6);
        }
        /// <summary>
        /// 取该图层指定字段的当前已经存在数据的最大值
        /// </summary>
        /// <param name="strLayerName">图层名称</param>
        /// <param name="sfcls">图层类</param>
        /// <param name="strFldName">字段名称</param>
        /// <returns></returns>
        public string DistributeMaxBH(string strLayerName, SFeatureCls sfcls, string strFldName, string strType)
        {
            // Same read-or-scan-then-increment pattern as the other allocators, keyed by the
            // feature class name and the caller's type string.
            if (sfcls == null)
            {
                return "";
            }
            long intBsm = 0;
            string strBsm = "";
            string strClsName = "";

            strClsName = sfcls.ClsName;

            if (!string.IsNullOrWhiteSpace(strClsName))
            {
                strBsm = GetMaxNo(strClsName, strType);
            }
            if (string.IsNullOrWhiteSpace(strBsm))
            {
                // The maximum is taken from the given field. A value that Convert.ToInt64 cannot
                // handle is swallowed and leaves 0, so the first number issued becomes 1.
                object oVal = SurveyAttOper.GetFldMaxVal(sfcls, strFldName, null);
                try
                {
                    intBsm = Convert.ToInt64(oVal);
                }
                catch { }
                strBsm = string.Format("{0}", intBsm + 1);
                InsertMaxNo(strClsName, strType, strBsm);
            }
            else
            {
                intBsm = Convert.ToInt64(strBsm);
                strBsm = string.Format("{0}", intBsm + 1);
                UpdateMaxNo(strClsName, strType, strBsm);
            }
            return strBsm;
        }
        /// <summary>
        /// 界址线ID号
        /// </summary>
        /// <returns></returns>
        public string DistributeJzxID()
        {
            // Boundary line IDs use an empty group, so the whole boundary line layer shares one
            // JZXID counter.
            return GetFieldMaxNumByZldwdm("", FN_JZX_MG.strJzxID, FN_COMM_MG.strJzx, strType_JZXID);
        }
        /// <summary>
        /// 获得给定范围内和宗地代码下的最大号：该图层无则给1
        /// </summary>
        /// <param name="sfclsJZD">界址点图层类</param>
        /// <param name="strCode">宗地代码</param>
        /// <returns></returns>
        public string GetMaxJZDH(SFeatureCls sfclsJZD, string strCode)
        {
            // Unlike the Distribute methods, a stored counter is returned as is, without adding
            // one or updating it, so repeated calls return the same value.
            string strMax = GetMaxNo(strCode, strType_Jzdh);
            if (!string.IsNullOrEmpty(strMax))
                return strMax;

            // With no parcel code, this delegates to GetFieldMaxNumByZldwdm, which does add one
            // and store the result. The empty-code case therefore returns the next number, not the
            // current maximum.
            if (string.IsNullOrEmpty(strCode))
                return GetFieldMaxNumByZldwdm("", FN_JZD_MG.strJzdh, FN_COMM_MG.strJzd, strType_Jzdh);

            Int64 curID = 0;
            // Matches any Latin letter. When one is found, only the first character is dropped, so
            // values are expected to be a single-letter prefix followed by digits, for example
            // "J105" becoming "105".
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"[a-zA-Z]");

            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            MapLayer lyr = BaseMapOper.bridadorMapGetLayer(map, FN_COMM_MG.strXzq, true);
            if (lyr == null)
            {
                DebugTool.yDebugStr("获取指定范围内最大的界址点号出错：行政区图层为空");
                return null;
            }
            SFeatureCls sfclsXzq = lyr.GetData() as SFeatureCls;
            QueryDef queryDef = new QueryDef();//创建Querydef对象
            // Selects every region whose code starts with the given code, so a short code covers
            // all regions nested under it.
            queryDef.Filter = string.Format("{0} like '{1}%'", FN_COMM_MG.strXzqdm, strCode);
            RecordSet rs = sfclsXzq.Select(queryDef);
            //检查结果集是否为null
            if (rs == null) return null;

            //移动到起始记录
            rs.MoveFirst();
            // Each region polygon is intersected with the point layer and the largest numeric
            // point number is kept. Points on shared borders are read once per region, which
            // leaves the maximum unchanged.
            while (!rs.IsEOF)  //EOF属性指示光标是否移动到结果集的末尾
            {
                // 使用CurrentID获得当前记录的系统ID，取图形的几何信息和属性
                IGeometry cGeometry;
                Record cRecord;
                GeomInfo cGeomInfo;
                sfclsXzq.Get(rs.CurrentID, out cGeometry, out cRecord, out cGeomInfo);
                if (cGeometry.IsEmpty)
                {
                    rs.MoveNext();
                    continue;
                }
                QueryDef qdef = new QueryDef();
                qdef.SetSpatial(cGeometry, SpaQueryMode.Intersect);
                RecordSet rst = sfclsJZD.Select(qdef);
                //检查结果集是否为null
                if (rst == null)
                {
                    rs.MoveNext();
                    continue;
                }

                rst.MoveFirst();
                while (!rst.IsEOF)  //EOF属性指示光标是否移动到结果集的末尾
                {
                    object obj = rst.Att.get_FldVal(FN_JZD_MG.strJzdh);
                    if (obj == null || string.IsNullOrEmpty(obj.ToString()))
                    {
                        rst.MoveNext();
                        continue;
                    }
                    string id = obj.ToString();
                    System.Text.RegularExpressions.Match m = reg.Match(id);
                    if (m.Success)
                        id = id.Substring(1, id.Length - 1);
                    // A value that still holds non-digits after stripping, such as "12A", makes
                    // Convert.ToInt64 throw out of the method.
                    curID = Math.Max(Convert.ToInt64(id), curID);
                    rst.MoveNext();
                }

                rs.MoveNext();
            }

            // Stores the maximum itself rather than maximum plus one, matching the cached branch
            // above that returns the stored value unchanged. When no numbered point is found, null
            // is returned and nothing is stored.
            if (curID > 0)
            {
                InsertMaxNo(strCode, strType_Jzdh, curID.ToString());
                return curID.ToString();
            }
            return null;
        }
        /// <summary>
        /// 分配图斑编号
        /// </summary>
        /// <returns></returns>
        public string DistributeTbbh(string strXzqdm, string strZldwdmFld = null)
        {
            // Patch numbers are counted per region code prefix. The query filters patches whose
            // location code starts with strXzqdm.
            return GetFieldMaxNumByZldwdm(strXzqdm, FN_DLTB_MG.strTbbh, FN_LNDUSE_MG.strDltb, strType_Tbbh);
        }
        /// <summary>
        /// 分配零星地物编号
        /// </summary>
        /// <returns></returns>
        public string DistributeLxdwbh(string strXzqdm)
        {
            // Scattered feature numbers use the same per-region counter scheme, with type LXDWBH.
            return GetFieldMaxNumByZldwdm(strXzqdm, FN_LXDW_MG.strLxdwbh, FN_LNDUSE_MG.strLxdw, strType_Lxdwbh);
        }
        /// <summary>
        /// 分配现状地物编号
        /// </summary>
        /// <returns></returns>
        public string DistributeXzdwbh(string strXzqdm)
        {
            // Linear feature numbers are filtered by a different location field, chosen inside
            // GetFieldMaxNumByZldwdm.
            return GetFieldMaxNumByZldwdm(strXzqdm, FN_XZDW_MG.strXzdwbh, FN_LNDUSE_MG.strXzdw, strType_Xzdwbh);
        }
        /// <summary>
        /// 分配承包地块编码
        /// </summary>
        /// <param name="strXzqdm"></param>
        /// <returns></returns>
        public string DistributeCbdkbh(string strXzqdm)
        {
            // Contract plot codes use their own layer and type, so they never share a counter with
            // plain plot numbers.
            return GetFieldMaxNumByZldwdm(strXzqdm, FN_CBDK_MG.strCbdkbm, LYR_SPE.strCbdk, strType_Cbdkbm);
        }
        /// <summary>
        /// 分配地块编号
        /// </summary>
        /// <param name="strXzqdm"></param>
        /// <returns></returns>
        public string DistributeDkbh(string strXzqdm)
        {
            // Plot numbers are filtered by 行政区代码 rather than the location code field.
            return GetFieldMaxNumByZldwdm(strXzqdm, FN_CBDK_MG.strDkbm, LYR_SPE.strDk, strType_Dkbm);
        }
        /// <summary>
        /// 根据行政区代码得到指定字段的最大值
        /// </summary>
        /// <param name="strXzqdm"></param>
        /// <param name="strFieldName"></param>
        /// <param name="strLayerName"></param>
        /// <param name="strFieldType"></param>
        /// <returns></returns>
        private string GetFieldMaxNumByZldwdm(string strXzqdm, string strFieldName, string strLayerName, string strFieldType)
        {
            // Returns the next number for a field within one region prefix. The stored counter is
            // used when present; otherwise the layer is scanned and the result stored.
            long iMax = 0;
            string strZlDwdm;
            //先取缓存中数据
            string str = GetMaxNo(strXzqdm, strFieldType);
            // The filter field depends on the target field: linear feature numbers use 扣除图斑座落代码1,
            // plot numbers use 行政区代码, and every other field uses the common location code field.
            if (string.IsNullOrEmpty(str))
            {
                if (strFieldName == FN_XZDW_MG.strXzdwbh)
                {
                    strZlDwdm = "扣除图斑座落代码1";
                }
                else if (strFieldName == FN_CBDK_MG.strDkbm)
                {
                    strZlDwdm = "行政区代码";
                }
                else
                {
                    strZlDwdm = FN_COMM_MG.strZldwdm;
                }

                Record record = new Record();
                RecordSet recordSet;
                QueryDef query = new QueryDef();
                // With an empty region code, no filter is set, the whole layer is scanned, and the
                // counter is stored with no group.
                if (!string.IsNullOrEmpty(strXzqdm))
                {
                    query.Filter = string.Format(" {0} like  '{1}%'", strZlDwdm, strXzqdm);
                }
                Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
                // The layer name is adjusted by ModifyLyrName before the lookup. A missing layer
                // returns an empty string without storing anything.
                string strLyrNameNew = AlterCommonOper.ModifyLyrName(strLayerName);
                MapLayer lyr = BaseMapOper.bridadorMapGetLayer(map, strLyrNameNew, true);
                if (lyr == null)
                {
                    return "";
                }
                IVectorCls ivec = lyr.GetData() as IVectorCls;
                SFeatureCls sfcls = new SFeatureCls();
                if (ivec is SFeatureCls)
                {
                    sfcls = ivec as SFeatureCls;
                }

                recordSet = sfcls.Select(query);
                if (recordSet == null)
                {
                    return "";
                }
                // The loop walks records until the record set yields no attribute record. Records
                // whose field is null are skipped.
                recordSet.MoveFirst();
                //用Att属性来访问属性结果集  
                while (recordSet.Att != null)
                {
                    record = recordSet.Att;
                    if (record.get_FldVal(strFieldName) == null)
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    string iCode = record.get_FldVal(strFieldName).ToString();
                    if (!string.IsNullOrEmpty(iCode))
                    {
                        long iCurNo = 0;
                        // Non-numeric values are logged and skipped, so "A12" does not count while
                        // "12" does.
                        try
                        {
                            iCurNo = Convert.ToInt64(iCode);
                        }
                        catch (Exception ex)
                        {
                            DebugTool.yDebugStr(ex.Message);
                            recordSet.MoveNext();
                            continue;
                        }
                        if (iMax < iCurNo)
                            iMax = Convert.ToInt64(iCode);
                    }
                    recordSet.MoveNext();
                }
                // For example, values 7, 12 and "x" give a maximum of 12, and "13" is returned and
                // inserted. An empty or unmatched layer gives "1".
                str = string.Format("{0}", iMax + 1);
                InsertMaxNo(strXzqdm, strFieldType, str);
            }
            else
            {
                // A stored "13" becomes "14" and is written back, so the layer is scanned only on
                // the first call per group and type.
                iMax = Convert.ToInt64(str);
                str = string.Format("{0}", iMax + 1);
                UpdateMaxNo(strXzqdm, strFieldType, str);
            }
            return str;
        }
        /// <summary>
        /// 取行政区代码流水号
        /// </summary>
        /// <param name="strXzqdm"></param>
        /// <param name="nMaxLshLen"></param>
        /// <returns></returns>
        public string DistributeXzqdmLsh(string strXzqdm, int nMaxLshLen)
        {
            //缓存中没有时从行政区代码表中计算一遍
            string curXZQM = "";
            // Suffix of the current child code with the parent code removed, and the largest
            // suffix found so far.
            string resXZQM = "";
            int maxResXZQM = 0;
            string str = null;
            // The serial-number counter is keyed by the parent code itself with type XZQDMLSH.
            string strBH = GetMaxNo(strXzqdm, strType_Xzqdmlsh);
            if (string.IsNullOrEmpty(strBH))
            {
                CBaseOleDb bcls = new CBaseOleDb("BRIDADOR_REGIONINDEX", BaseGlobalOper.bridadorGetCurConnectionStr());
                // Reads region index rows whose code starts with the parent and is exactly
                // nMaxLshLen characters longer. For example, parent "420102" with length 3 selects
                // 9-character codes.
                DataRow[] row = bcls.GetDataRow("行政区代码 like '" + strXzqdm.Replace("'", "''") + "%' and len(行政区代码) = " + (strXzqdm.Length + nMaxLshLen).ToString(), false); //非精准查询
                if (row == null)
                {
                    return null;
                }
                for (int i = 0; i < row.Length; i++)
                {
                    curXZQM = row[i]["行政区代码"].ToString();
                    // Drops the trimmed parent length from the front. For example, "420102003"
                    // minus "420102" leaves "003", which parses as 3.
                    resXZQM = curXZQM.Remove(0, strXzqdm.Trim().Length);
                    // Suffixes must be all digits and fit an int, otherwise Convert.ToInt32 throws
                    // out of the method.
                    if (maxResXZQM < Convert.ToInt32(resXZQM))
                    {
                        maxResXZQM = Convert.ToInt32(resXZQM);
                    }
                }
                // A maximum of 3 stores and returns "4". The value is not padded, so the caller
                // must pad it to nMaxLshLen.
                if (maxResXZQM != 0)
                {

                    str = (maxResXZQM + 1).ToString();
                    InsertMaxNo(strXzqdm, strType_Xzqdmlsh, str);
                }
                else
                {
                    // With no child codes, "0" is stored and returned, so the first real serial
                    // number issued on the next call is "1".
                    InsertMaxNo(strXzqdm, strType_Xzqdmlsh, "0");
                    str = "0";
                }
            }
            else
            {
                // The stored value is incremented as an int, so cached serials must stay numeric
                // and below int's maximum.
                str = string.Format("{0}", Convert.ToInt32(strBH) + 1);
                UpdateMaxNo(strXzqdm, strType_Xzqdmlsh, str);
            }
            return str;
        }
        #region 分配地籍号
        /// <summary>
        /// 分配地籍号
        /// </summary>
        /// <param name="sfclsZd">宗地图层</param>
        /// <param name="oid">操作oid</param>
        /// <param name="strActName">操作动作</param>
        /// <param name="strMinZdh">最小地籍号</param>
        /// <param name="bSel"></param>
        /// <returns></returns>
        public string DisTributeDjh(SFeatureCls sfclsZd, long oid, string strActName = "", string strMinZdh = "", bool bSel = false)
        {
            // Both a parcel class and a positive object ID are required. Otherwise null is
            // returned before any configuration is read.
            if (sfclsZd == null || oid <= 0)
            {
                return null;
            }
            DebugTool.yDebugStr("分配地籍号,变更动作=" + strActName);
            if (sfclsZd.Fields == null)
            {
                return null;
            }
            //得到统一编码的 地籍号字段
            string strUnifyNumFld = "宗地代码";
            // Both branches choose 宗地代码, so the parcel's existing code is always read from that
            // field.
            if (sfclsZd.Fields["宗地代码"] != null)
            {
                strUnifyNumFld = "宗地代码";
            }

            //宗地的所有权类型字段、特征字段
            string strOwnerTypeFld = "所有权类型";
            // Ownership type and feature code are the middle parts of a parcel code, between the
            // 12-character zone code and the sequence.
            string strFeaCodeFld = "宗地特征码";//此处为特征字段

            Int64 iMax = 0;
            string strMaxNo = "";
            string strNewDjh = "";
            //之前 是取0~100000作为临时宗地的宗地代码，现在需求改为 生成正常规则的宗地代码即可OK
            Record att = sfclsZd.GetAtt(oid);
            // The existing code supplies the zone prefix when it is long enough, so renumbering a
            // coded parcel keeps its zone.
            string strZdh = att.GetFldToStr(strUnifyNumFld);
            string strOwner = att.GetFldToStr(strOwnerTypeFld);
            string strFeaCode = att.GetFldToStr(strFeaCodeFld);

            //取统一编号规则的设置
            SimpleCfg cfgInfo = new SimpleCfg(BaseOperate.GetMainConfigPath() + "\\landtool\\ToolBox\\宗地统一编码.xml");
            // The configuration must be loaded before its keys are read. djzq names the
            // subdistrict code field, FillFld names the field scanned for existing codes, and bool
            // switches the national coding rule on.
            cfgInfo.Load();
            DebugTool.yDebugStr("地籍子区字段:" + cfgInfo["djzq"]);
            DebugTool.yDebugStr("统一编号字段:" + cfgInfo["FillFld"]);
            DebugTool.yDebugStr("是否使用全国统一编码:" + cfgInfo["bool"]);

            //是，按照新规则进行宗地号分配
            if (cfgInfo["bool"] == "是")
            {
                // Only the "是" setting allocates a code. Any other setting returns an empty string
                // and leaves the counters untouched.
                string strXZQDM = "";
                // A parcel whose code has at least 12 characters reuses its first 12 characters as
                // the zone. The ownership and feature codes are then used as read, even when
                // empty.
                if (strZdh.Length >= 12)
                {
                    strXZQDM = strZdh.Substring(0, 12);
                }
                else
                {
                    // When the zone has to be derived, ownership type and feature code are
                    // required, because the code would otherwise lack its middle parts.
                    if (string.IsNullOrWhiteSpace(strOwner) || string.IsNullOrWhiteSpace(strFeaCode))
                    {
                        DebugTool.yDebugStr("所有权类型或特征码为空,无法生成地籍号");
                        return null;
                    }
                    //因海岸线相交时会产生执零图斑，
                    //此时无法取得地籍子区代码从而生成地籍号，
                    //目前从环境变量中取传递的地籍子区代码生成地籍号
                    string strCD = Environment.GetEnvironmentVariable("CrossDjzqCode");
                    // A subdistrict code passed through the CrossDjzqCode environment variable
                    // wins over the spatial lookup. It is cleared right after reading, so it
                    // applies to one allocation only.
                    if (!string.IsNullOrEmpty(strCD))
                    {
                        strXZQDM = strCD;
                        Environment.SetEnvironmentVariable("CrossDjzqCode", "");
                        DebugTool.yDebugStr("从环境变量中获取地籍子区代码为:" + strXZQDM);
                    }
                    else
                    {
                        // Otherwise the subdistrict containing the parcel's label point supplies
                        // the zone.
                        strXZQDM = GetDjzqCode(sfclsZd, oid, cfgInfo["djzq"]);
                    }

                    if (string.IsNullOrEmpty(strXZQDM))
                    {//如果当前宗地不在地籍子区上则使用行政区代码
                        // If no subdistrict contains the parcel, the full region code under the
                        // label point is used instead.
                        strXZQDM = GetXzqCode(sfclsZd, oid, ref strXZQDM);
                        DebugTool.yDebugStr("分配DJH，行政区代码=" + strXZQDM);
                    }
                    else
                    {
                        DebugTool.yDebugStr("分配DJH，地籍子区代码=" + strXZQDM);
                    }
                    // Codes of any other length are left-padded with zeros. For example, "420102"
                    // becomes "000000420102", while PadLeft leaves a code longer than 12
                    // characters unchanged.
                    if (string.IsNullOrEmpty(strXZQDM) || (!string.IsNullOrEmpty(strXZQDM) && strXZQDM.Length != 12))
                    {
                        strXZQDM = strXZQDM.PadLeft(12, '0');//如果长度不足则填充0凑足12位因为规则固定为12位是地籍子区代码
                    }
                }

                // The group key is zone plus ownership plus feature code, so parcels that share
                // all three share one DJH sequence.
                string strCode = strXZQDM + strOwner + strFeaCode; //地籍子区代码+所有权类型名+特征码详情请见宗地代码编码规则
                strMaxNo = GetMaxNo(strCode, strType_Djh);
                //如果字典表缓存中有则取字典表中数
                if (string.IsNullOrEmpty(strMaxNo))
                {
                    // On a cache miss, existing codes starting with the group key are searched in
                    // the configured field.
                    string strExp = string.Format("{0} like '{1}%'", cfgInfo["FillFld"], strCode);
                    string strCurSubject = AlterCommonOper.GetCurSubjectCalInfo();
                    string strSubjectName = AlterCommonOper.GetTjNameByCalInfo(strCurSubject);

                    // When the current subject's name contains 林业, the forest land layer is
                    // scanned; otherwise the current parcel layer is scanned.
                    if (strSubjectName.Contains("林业"))
                    {
                        iMax = AlterCommonOper.GetMaxCodeFromSfcls(BaseMapOper.bridadorMapGetsfcls(BaseGlobalOper.bridadorGetCurMap(), "林地"), cfgInfo["FillFld"], strExp, 14, 5);
                    }
                    else
                    {
                        iMax = AlterCommonOper.GetMaxCodeFromSfcls(Bridador.Subject.BridadorQsztSubject.GetCurZdSfcls(), cfgInfo["FillFld"], strExp, 14, 5);
                    }

                    // Only the sequence part is stored as the counter, while the returned code is
                    // the group key followed by that sequence.
                    strMaxNo = AlterCommonOper.longToString(iMax + 1, 5);
                    strNewDjh = string.Format("{0}{1}", strCode, strMaxNo);
                    InsertMaxNo(strCode, strType_Djh, strMaxNo);
                }
                else
                {
                    // A stored sequence is parsed, incremented, reformatted through longToString
                    // and written back under the same key.
                    iMax = Convert.ToInt64(strMaxNo);
                    strMaxNo = AlterCommonOper.longToString(iMax + 1, 5);
                    strNewDjh = string.Format("{0}{1}", strCode, strMaxNo);
                    UpdateMaxNo(strCode, strType_Djh, strMaxNo);
                }
            }
            // An empty string means the national rule is switched off. null means a required input
            // or attribute was missing.
            return strNewDjh;
        }
        /// <summary>
        /// 分配地籍号ZH
        /// </summary>
        /// <param name="sfclsZd">宗海图层</param>
        /// <param name="oid">操作oid</param>
        /// <param name="strActName">操作动作</param>
        /// <param name="strMinZdh">最小地籍号</param>
        /// <param name="bSel"></param>
        /// <returns></returns>
        public string DisTributeDjh_ZH(SFeatureCls sfclsZd, long oid, string strActName = "", string strMinZdh = "", bool bSel = false)
        {
            // Handles sea-area parcels with the same rules as DisTributeDjh, but reads the
            // sea-area code and feature fields.
            if (sfclsZd == null || oid <= 0)
            {
                return null;
            }
            DebugTool.yDebugStr("分配地籍号,变更动作=" + strActName);
            if (sfclsZd.Fields == null)
            {
                return null;
            }
            //得到统一编码的 地籍号字段
            string strUnifyNumFld = "宗海代码";
            // Both branches choose 宗海代码, so the existing code is always read from that field.
            if (sfclsZd.Fields["宗海代码"] != null)
            {
                strUnifyNumFld = "宗海代码";
            }

            //宗海的所有权类型字段、特征字段
            string strOwnerTypeFld = "所有权类型";
            // Sea-area feature codes come from 宗海特征码 instead of the parcel feature field.
            string strFeaCodeFld = "宗海特征码";//此处为特征字段

            Int64 iMax = 0;
            string strMaxNo = "";
            string strNewDjh = "";
            Record att = sfclsZd.GetAtt(oid);
            string strZhh = att.GetFldToStr(strUnifyNumFld);
            string strOwner = att.GetFldToStr(strOwnerTypeFld);
            string strFeaCode = att.GetFldToStr(strFeaCodeFld);

            //取统一编号规则的设置
            SimpleCfg cfgInfo = new SimpleCfg(BaseOperate.GetMainConfigPath() + "\\landtool\\ToolBox\\宗地统一编码.xml");
            // FillFldZH names the field scanned for existing sea-area codes, while djzq and bool
            // are shared with land parcels.
            cfgInfo.Load();
            DebugTool.yDebugStr("地籍子区字段:" + cfgInfo["djzq"]);
            DebugTool.yDebugStr("统一编号字段:" + cfgInfo["FillFldZH"]);
            DebugTool.yDebugStr("是否使用全国统一编码:" + cfgInfo["bool"]);

            //是，按照新规则进行宗海号分配
            if (cfgInfo["bool"] == "是")
            {
                string strXZQDM = "";
                // An existing code of 12 or more characters supplies the zone directly, as for
                // land parcels.
                if (strZhh.Length >= 12)
                {
                    strXZQDM = strZhh.Substring(0, 12);
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(strOwner) || string.IsNullOrWhiteSpace(strFeaCode))
                    {
                        DebugTool.yDebugStr("所有权类型或特征码为空,无法生成地籍号");
                        return null;
                    }
                    string strCD = Environment.GetEnvironmentVariable("CrossDjzqCode");
                    // The CrossDjzqCode override is shared with DisTributeDjh and is cleared after
                    // one use by either method.
                    if (!string.IsNullOrEmpty(strCD))
                    {
                        strXZQDM = strCD;
                        Environment.SetEnvironmentVariable("CrossDjzqCode", "");
                        DebugTool.yDebugStr("从环境变量中获取地籍子区代码为:" + strXZQDM);
                    }
                    else
                    {
                        strXZQDM = GetDjzqCode(sfclsZd, oid, cfgInfo["djzq"]);
                    }

                    if (string.IsNullOrEmpty(strXZQDM))
                    {//如果当前宗海不在地籍子区上则使用行政区代码
                        // Falls back to the region code under the label point when no subdistrict
                        // contains the sea area.
                        strXZQDM = GetXzqCode(sfclsZd, oid, ref strXZQDM);
                        DebugTool.yDebugStr("分配DJH，行政区代码=" + strXZQDM);
                    }
                    else
                    {
                        DebugTool.yDebugStr("分配DJH，地籍子区代码=" + strXZQDM);
                    }
                    // Non-12-character zones are left-padded with zeros, as for land parcels.
                    if (string.IsNullOrEmpty(strXZQDM) || (!string.IsNullOrEmpty(strXZQDM) && strXZQDM.Length != 12))
                    {
                        strXZQDM = strXZQDM.PadLeft(12, '0');//如果长度不足则填充0凑足12位因为规则固定为12位是地籍子区代码
                    }
                }

                // The counter type is the same DJH used for land parcels, so a land parcel and a
                // sea area with the same group key draw from one sequence.
                string strCode = strXZQDM + strOwner + strFeaCode; //地籍子区代码+所有权类型名+特征码
                strMaxNo = GetMaxNo(strCode, strType_Djh);
                //如果字典表缓存中有则取字典表中数
                if (string.IsNullOrEmpty(strMaxNo))
                {
                    string strExp = string.Format("{0} like '{1}%'", cfgInfo["FillFldZH"], strCode);
                    // On a cache miss, existing codes are read from the 宗海 layer of the current
                    // map.
                    iMax = AlterCommonOper.GetMaxCodeFromSfcls(BaseMapOper.bridadorMapGetsfcls(BaseGlobalOper.bridadorGetCurMap(), "宗海"), cfgInfo["FillFldZH"], strExp, 14, 5);
                    strMaxNo = AlterCommonOper.longToString(iMax + 1, 5);
                    strNewDjh = string.Format("{0}{1}", strCode, strMaxNo);
                    InsertMaxNo(strCode, strType_Djh, strMaxNo);
                }
                else
                {
                    iMax = Convert.ToInt64(strMaxNo);
                    strMaxNo = AlterCommonOper.longToString(iMax + 1, 5);
                    strNewDjh = string.Format("{0}{1}", strCode, strMaxNo);
                    UpdateMaxNo(strCode, strType_Djh, strMaxNo);
                }
            }
            return strNewDjh;
        }
        /// <summary>
        /// 分配界址点号
        /// </summary>
        /// <returns></returns>
        public string DisTributeJzdh()
        {
            // Uses one group-less JZDH counter. A group-less read matches a JZDH row of any group,
            // and a group-less update rewrites every JZDH row.
            Int64 iMax = 0;
            string strMaxVal = GetMaxNo(null, strType_Jzdh);
            if (string.IsNullOrEmpty(strMaxVal))
            {
                // On a cache miss, the current boundary point layer's 界址点号 field is scanned, with
                // a single leading letter stripped. Plus one gives the first number.
                iMax = GetMaxJzdhFromSfcls("界址点号");
                iMax += 1;
                InsertMaxNo(null, strType_Jzdh, iMax.ToString());
            }
            else
            {
                iMax = Convert.ToInt64(strMaxVal);
                iMax += 1;
                UpdateMaxNo(null, strType_Jzdh, iMax.ToString());
            }
            return iMax.ToString();
        }
        /// <summary>
        /// 分配界址点编码
        /// </summary>
        /// <returns></returns>
        public string DisTributeJzdbm()
        {
            // Point codes have their own JZDBM counter but are seeded from the same point number
            // field, so both start from the same maximum.
            Int64 iMax = 0;
            string strMaxVal = GetMaxNo(null, strType_Jzdbm);
            if (string.IsNullOrEmpty(strMaxVal))
            {
                iMax = GetMaxJzdhFromSfcls(FN_JZD_MG.strJzdh);
                iMax += 1;
                InsertMaxNo(null, strType_Jzdbm, iMax.ToString());
            }
            else
            {
                iMax = Convert.ToInt64(strMaxVal);
                iMax += 1;
                UpdateMaxNo(null, strType_Jzdbm, iMax.ToString());
            }
            return iMax.ToString();
        }

        #endregion

        #region 取静态方法
        /// <summary>
        /// 获取地籍号分组前缀
        /// </summary>
        /// <param name="sfclsZd"></param>
        /// <param name="oid"></param>
        /// <param name="strDjzqCodeName"></param>
        /// <param name="strUnifyNumFld"></param>
        /// <returns></returns>
        public static string GetDjhGrpPre(SFeatureCls sfclsZd, long oid, string strDjzqCodeName, string strUnifyNumFld)
        {
            // Builds the group prefix zone + ownership + feature code for a parcel, without
            // issuing a number.
            if (sfclsZd == null || oid <= 0 || string.IsNullOrEmpty(strDjzqCodeName) || string.IsNullOrEmpty(strUnifyNumFld))
                return null;
            Int64 iRet = 0;
            Record attMti = null;
            Record tzmAtt = null;
            GeomInfo gInfoMti = null;
            IGeometry gMti = null;
            GeoPolygon gpMti = null;
            string strGrpPre = "";
            string strTzm = "";
            string strSyq = "";
            string strDJZQDM = "";
            object tzmValue = null;
            object syqValue = null;
            // The subdistrict layer is required. Without it, no zone part can be found and null is
            // returned.
            SFeatureCls sfclsJzq = BaseGlobalOper.bridadorMapCurGetSfcls("地籍子区");
            DebugTool.yDebugStr("地籍子区存在吗:" + ((sfclsJzq != null) ? "是" : "否"));
            if (sfclsJzq == null)
                return null;

            // The parcel geometry must be a single GeoPolygon here, because the label point is
            // taken from the cast result without a check.
            sfclsZd.Get(oid, out gMti, out attMti, out gInfoMti);
            gpMti = gMti as GeoPolygon;
            Dot cDot = gpMti.CaculateLabel();
            // A result of zero or less is treated as the label point lying in no subdistrict, and
            // null is returned.
            iRet = AlterCommonOper.DotAskReg(cDot, sfclsJzq, 0.001);
            if (iRet <= 0)
                return null;
            tzmAtt = sfclsJzq.GetAtt(iRet);
            //取特征码strTzm
            tzmValue = attMti.get_FldVal("特征码");
            // A missing feature code or ownership type is replaced by "8", so the prefix keeps its
            // length.
            if (tzmValue == null)
                tzmValue = "8";
            strTzm = tzmValue.ToString();
            //取所有权类型strSyq
            syqValue = attMti.get_FldVal("所有权类型");
            if (syqValue == null)
                syqValue = "8";
            strSyq = syqValue.ToString();
            //取地籍区代码strDJZQDM
            object oDJZQVal = tzmAtt.get_FldVal(strDjzqCodeName);
            // Only subdistrict codes of at least 12 characters contribute their first 12.
            // Otherwise the zone part is empty and the prefix is just ownership plus feature code.
            if (oDJZQVal != null && oDJZQVal.ToString().Length >= 12)
            {
                strDJZQDM = oDJZQVal.ToString().Substring(0, 12);
            }
            DebugTool.yDebugStr("特征码:" + strTzm);
            DebugTool.yDebugStr("所有权类型:" + strSyq);
            DebugTool.yDebugStr("地籍子区代码:" + strDJZQDM);
            strGrpPre = strDJZQDM + strSyq + strTzm;
            return strGrpPre;
        }
        /// <summary>
        /// 获得临时地籍号
        /// </summary>
        /// <returns></returns>
        public static string GetTmpDjhFun(SFeatureCls sfclsZd, long oid)
        {
            // Returns the first 16 characters of the parcel's existing code, or null when the
            // class, ID, fields, value or length requirement fails.
            if (sfclsZd == null || oid <= 0)
            {
                return null;
            }
            if (sfclsZd.Fields == null)
            {
                return null;
            }
            //得到统一编码的 地籍号字段
            string strUnifyNumFld = "地籍号";
            // Prefers 地籍号 and falls back to 宗地代码. If neither exists, 地籍号 is still read and yields
            // null.
            if (sfclsZd.Fields["地籍号"] != null)
            {
                strUnifyNumFld = "地籍号";
            }
            else if (sfclsZd.Fields["宗地代码"] != null)
            {
                strUnifyNumFld = "宗地代码";
            }
            string strMaxNo = "";
            string strZdh = "";
            object o = null;
            Record att = null;
            att = sfclsZd.GetAtt(oid);
            o = att.get_FldVal(strUnifyNumFld);
            if (o == null)
                return null;
            strZdh = o.ToString();
            // Codes shorter than 16 characters give null. For example, a 19-character code returns
            // its first 16 characters.
            if (strZdh.Length < 16)
                return null;
            strMaxNo = strZdh.Substring(0, 16);
            return strMaxNo;
        }
        /// <summary>
        /// 获取地籍子区代码
        /// </summary>
        /// <param name="sfclsZd">宗地图层</param>
        /// <param name="oid">宗地oid</param>
        /// <param name="strDjzqdmField">地籍子区字段</param>
        /// <returns>宗地所在的地籍子区代码</returns>
        public static string GetDjzqCode(SFeatureCls sfclsZd, long oid, string strDjzqdmField)
        {
            // Every failure returns an empty string rather than null and is logged, so callers
            // test with IsNullOrEmpty.
            if (sfclsZd == null || oid <= 0 || string.IsNullOrEmpty(strDjzqdmField))
                return "";

            Int64 iRet = 0;
            Record attMti = null;
            Record attZd = null;
            GeomInfo gInfoMti = null;
            IGeometry gMti = null;
            GeoPolygon gpMti = null;
            string strReturnVal = "";

            SFeatureCls sfclsGeometry = BaseGlobalOper.bridadorMapCurGetSfcls("地籍子区");
            if (sfclsGeometry == null)
            {
                DebugTool.yDebugStr("地籍子区不存在");
                return "";
            }

            sfclsZd.Get(oid, out gMti, out attMti, out gInfoMti);
            if (gMti == null)
            {
                DebugTool.yDebugStr("宗地矢量图形获取失败");
                return "";
            }
            // For a multi-polygon parcel, only the first polygon's label point is used, so its
            // location decides the subdistrict.
            if (gMti is GeoPolygon)
            {
                gpMti = gMti as GeoPolygon;
            }
            else if (gMti is GeoPolygons)
            {
                GeoPolygons gps = gMti as GeoPolygons;
                gpMti = gps[0];
            }
            if (gpMti == null)
            {
                DebugTool.yDebugStr("宗地矢量图形转GeoPolygon失败");
                return "";
            }

            // The label point lies inside the polygon, so the subdistrict test uses a point that
            // belongs to the parcel.
            Dot cDot = gpMti.CaculateLabel();
            iRet = AlterCommonOper.DotAskReg(cDot, sfclsGeometry, 0.001);
            if (iRet <= 0)
            {
                DebugTool.yDebugStr("宗地不在地籍子区上");
                return "";
            }
            attZd = sfclsGeometry.GetAtt(iRet);
            if (attZd == null)
            {
                DebugTool.yDebugStr("获取地籍子区属性记录失败");
                return "";
            }
            strReturnVal = attZd.GetFldToStr(strDjzqdmField);
            // Subdistrict codes must have at least 12 characters, and longer ones are cut to 12,
            // the fixed zone width of a parcel code.
            if (string.IsNullOrEmpty(strReturnVal) || strReturnVal.Length < 12)
            {
                DebugTool.yDebugStr("地籍子区代码为空，或长度小于12位");
                return "";
            }
            strReturnVal = strReturnVal.Substring(0, 12);
            return strReturnVal;
        }
        /// <summary>
        /// 获取行政区代码
        /// </summary>
        /// <param name="sfclsZd"></param>
        /// <param name="oid"></param>
        /// <returns></returns>
        public static string GetXzqCode(SFeatureCls sfclsZd, long oid, ref string strDjh)
        {
            // Returns the full region code of the region under the parcel's label point, or an
            // empty string when it cannot be found.
            if (sfclsZd == null || oid <= 0)
                return "";
            SFeatureCls sfclsXzq = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            if (sfclsXzq == null)
            {
                DebugTool.yDebugStr("分配地籍号，取不到行政区图层");
                return "";
            }
            Int64 iRet = 0;
            Record attMti = null;
            Record attZd = null;
            GeomInfo gInfoMti = null;
            IGeometry gMti = null;
            GeoPolygon gpMti = null;
            sfclsZd.Get(oid, out gMti, out attMti, out gInfoMti);
            // Single polygons are used directly. For multi-polygons, the first part supplies the
            // label point.
            gpMti = gMti as GeoPolygon;
            if (gMti is GeoPolygons)
            {
                gpMti = (gMti as GeoPolygons)[0];
            }
            if (gpMti == null)
            {
                DebugTool.yDebugStr("分配地籍号，宗地图形转GeoPolygon失败");
                return "";
            }
            Dot cDot = gpMti.CaculateLabel();
            iRet = AlterCommonOper.DotAskReg(cDot, sfclsXzq, 0.001);
            if (iRet <= 0)
            {
                DebugTool.yDebugStr("分配地籍号，图元不属于行政区图层");
                return "";
            }
            attZd = sfclsXzq.GetAtt(iRet);
            // The code is returned untruncated. DisTributeDjh then pads it to 12 characters when
            // it is shorter, and a longer code stays as is.
            object oCntyCode = attZd.get_FldVal("行政区代码");
            string xzqdm = "";
            if (oCntyCode != null)
            {
                xzqdm = oCntyCode.ToString();
            }
            return xzqdm;
        }
        /// <summary>
        /// 是否为新增宗地
        /// </summary>
        /// <param name="sfclsTmpZd"></param>
        /// <param name="oid"></param>
        /// <returns></returns>
        public static bool IsNewAdd(SFeatureCls sfclsTmpZd, long oid)
        {
            // Returns true only when the label point of the parcel in the given class lies inside
            // some polygon of the 宗地 layer. Every missing input or failed lookup gives false.
            if (sfclsTmpZd == null || oid <= 0)
                return false;

            SFeatureCls sfclsLvl = null;
            IGeometry gLvl = null;
            GeoPolygon gpLvl = null;
            Int64 iReg = 0;
            sfclsLvl = BaseGlobalOper.bridadorMapCurGetSfcls("宗地");
            if (sfclsLvl == null)
            {
                return false;
            }
            // Only the geometry is needed; the first polygon of a multi-polygon decides the
            // result.
            gLvl = sfclsTmpZd.GetGeometry(oid);
            gpLvl = gLvl as GeoPolygon;
            if (gLvl is GeoPolygons)
            {
                gpLvl = (gLvl as GeoPolygons)[0];
            }
            if (gpLvl == null)
            {
                return false;
            }
            Dot cDot = gpLvl.CaculateLabel();
            iReg = AlterCommonOper.DotAskReg(cDot, sfclsLvl, 0.001);
            if (iReg <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取地籍图层中的最大界址点号
        /// </summary>
        /// <param name="strJzdhFld"></param>
        /// <returns></returns>
        private Int64 GetMaxJzdhFromSfcls(string strJzdhFld)
        {
            // Returns 0 for an empty field name, a missing point layer or a layer without numeric
            // values, so callers start at 1.
            if (string.IsNullOrEmpty(strJzdhFld))
                return 0;
            Int64 iMax = 0;
            // Scans the boundary point class of the current subject, not a layer passed in.
            SFeatureCls sfclsJzd = Bridador.Subject.BridadorQsztSubject.GetCurJzdSfcls();
            if (sfclsJzd == null || string.IsNullOrEmpty(strJzdhFld))
                return 0;

            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"[a-zA-Z]");
            string curID = "";

            // An empty query selects every record of the class.
            RecordSet rs = sfclsJzd.Select(new QueryDef());
            if (rs != null)
            {
                rs.MoveFirst();
                while (rs.Att != null)
                {
                    if (rs.Att.get_FldVal(strJzdhFld) == null)
                    {
                        rs.MoveNext();
                        continue;
                    }
                    curID = rs.Att.get_FldVal(strJzdhFld).ToString();
                    if (string.IsNullOrEmpty(curID))
                    {
                        rs.MoveNext();
                        continue;
                    }
                    // A value containing a letter loses its first character, so "J15" counts as
                    // 15. A value with letters elsewhere makes Convert.ToInt64 throw.
                    System.Text.RegularExpressions.Match m = reg.Match(curID);
                    if (m.Success)
                        curID = curID.Substring(1, curID.Length - 1);
                    iMax = Math.Max(Convert.ToInt64(curID), iMax);
                    rs.MoveNext();
                }
            }
            return iMax;
        }
        #endregion

        #region 宗地植树点与宗地临界点
        /// <summary>
        /// 获得Grp下的各个字段的最大值
        /// </summary>
        /// <param name="sfcls">要素类</param>
        /// <param name="strGrpName">分组字段名</param>
        /// <param name="strFldName">要统计最大值的字段</param>
        /// <param name="strGrpVallst">符合该分组字段值的字符串集合</param>
        /// <param name="strFldNames">要创建的sqlite表的字段集合</param>
        /// <returns></returns>
        public Dictionary<string, Int64> GetMaxNoByGrp(SFeatureCls sfcls, string strGrpName, string strFldName, List<string> strGrpVallst, List<string> strFldNames)
        {
            // Returns null when the class is null, the field is empty or the group field name is
            // empty.
            if (false == (sfcls != null && !string.IsNullOrEmpty(strFldName)) || string.IsNullOrEmpty(strGrpName))
            {
                return null;
            }

            // The caller's list is extended in place with the field and group names, so the SQLite
            // copy always carries both columns.
            if (strFldNames == null)
            {
                strFldNames = new List<string>();
            }
            if (!strFldNames.Contains(strFldName))
            {
                strFldNames.Add(strFldName);
            }
            if (!strFldNames.Contains(strGrpName))
            {
                strFldNames.Add(strGrpName);
            }

            //分组条件个数大于0时取在列表中的
            bool bGrpLst = false;
            // An empty or null filter list keeps every group. Otherwise only listed group values
            // are returned.
            if (strGrpVallst != null && strGrpVallst.Count > 0)
            {
                bGrpLst = true;
            }

            //根据配置文件的路径创建db的路径
            string strPath = BaseOperate.GetMainConfigPath();
            // The SQLite file sits in the parent folder of the configuration path. For example,
            // "C:\a\cfg" gives "C:\a\MaxID.db".
            int index = strPath.LastIndexOf("\\");
            strPath = strPath.Substring(0, index);

            string strDbpath = strPath + "\\MaxID.db";
            Dictionary<string, Int64> maxValue = new Dictionary<string, Int64>();
            SQLiteConnection conn = null;
            SQLiteCommand cmd = null;
            GeoSqlite3Ex geoSqlite3 = null;
            try
            {
                if (!File.Exists(strDbpath))
                {
                    DebugTool.yDebugStr("创建获取最大值db文件");
                    SQLiteConnection.CreateFile(strDbpath);//数据库不存在时则创建一个
                }
                conn = new SQLiteConnection("data source=" + strDbpath);
                conn.Open();
                cmd = conn.CreateCommand();
                // Any earlier copy of the class is dropped so the copy below starts from the
                // current features only.
                cmd.CommandText = string.Format("drop table if exists {0}", sfcls.ClsName);
                cmd.ExecuteNonQuery();

                // The features are copied into a SQLite table named after the class, carrying the
                // listed fields.
                geoSqlite3 = new GeoSqlite3Ex(conn);
                //创建db表
                if (geoSqlite3.ToGeoSqlite2(sfcls, null, strFldNames, null, false, true))
                {
                    // One row per group with its largest value cast to INTEGER. For example, group
                    // A with "7" and "12" and group B with "3" give A=12 and B=3; SQLite casts
                    // non-numeric text to 0.
                    string strExp = string.Format("select {2},max(cast({0} as INTEGER)) as {0} from {1} group by {2}", strFldName, sfcls.ClsName, strGrpName);
                    SQLiteDataAdapter da = new SQLiteDataAdapter(strExp, conn);
                    DataTable dtRet = new DataTable();
                    da.Fill(dtRet);
                    if (dtRet != null && dtRet.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtRet.Rows)
                        {
                            object oGrpVal = dr[strGrpName];
                            object oFldVal = dr[strFldName];
                            string curGrpVal = "";
                            Int64 curFldVal = 0;
                            if (oGrpVal != null)
                            {
                                curGrpVal = oGrpVal.ToString();
                            }

                            // Rows with a blank group value are skipped, so features without a
                            // group never appear in the result.
                            if (string.IsNullOrWhiteSpace(curGrpVal))
                            {
                                continue;
                            }

                            if (bGrpLst && !strGrpVallst.Contains(curGrpVal))
                            {
                                continue;
                            }

                            if (oFldVal != null)
                            {
                                // An unparsable maximum stays 0 and negative values are raised to
                                // 0, so every returned value is non-negative.
                                Int64.TryParse(oFldVal.ToString(), out curFldVal);
                                if (curFldVal < 0)
                                {
                                    curFldVal = 0;
                                }
                            }

                            // GROUP BY yields one row per group, and the key check keeps the first
                            // if two group values compare equal as strings.
                            if (!maxValue.ContainsKey(curGrpVal))
                            {
                                maxValue.Add(curGrpVal, curFldVal);
                            }
                        }
                    }
                }
                // The temporary table is dropped after reading, so the file keeps no copy between
                // calls. The stored OleDb counters are not touched here.
                cmd.CommandText = string.Format("drop table if exists {0}", sfcls.ClsName);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any error discards partial results and returns null. The finally block still
                // closes the command, connection and copier.
                DebugTool.yDebugStrTime("获取最大编号失败:" + ex.Message);
                return null;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
                if (geoSqlite3 != null)
                {
                    geoSqlite3.Close();
                }
            }
            return maxValue;
        }
        /// <summary>
        /// 获取图层中某个分组字段的某个统计字段的最大值
        /// </summary>
        /// <param name="sfcls">要素类</param>
        /// <param name="strGrpName">分组字段名</param>
        /// <param name="strFldName">统计字段名</param>
        /// <param name="lstFldNames">添加db表的字段</param>
        /// <returns></returns>
        public string GetMaxFldValue(SFeatureCls sfcls, string strGrpName, string strFldName, List<string> lstFldNames, string strExp = "")
        {
            // The field list must be non-null, because its Count is read directly. An empty list
            // returns an empty string.
            if (false == (sfcls != null && !string.IsNullOrEmpty(strFldName)) || lstFldNames.Count <= 0)
            {
                return "";
            }

            // The field name itself serves as the counter type, so each field has its own counter
            // under the given group.
            string strMaxID = GetMaxNo(strGrpName, strFldName);
            string strNewID = "";
            Int64 lNewId = 0;
            //如果在字典表中取到最大值则直接使用
            if (!string.IsNullOrEmpty(strMaxID))
            {
                // A stored 界址点号 value containing J or T keeps its first character as the prefix.
                // For example, "J41" becomes "J42" and is written back.
                if (strFldName.Contains("界址点号") && (strMaxID.Contains("J") || strMaxID.Contains("T")))
                {//界址点的界址点号(将前缀J或T去掉再+1再加上原前缀)
                    string strPre = strMaxID.Substring(0, 1);
                    strMaxID = strMaxID.Remove(0, 1);
                    lNewId = Convert.ToInt64(strMaxID) + 1;
                    strNewID = strPre + lNewId.ToString();
                    UpdateMaxNo(strGrpName, strFldName, strNewID);
                }
                else
                {
                    // Plain numeric counters are incremented, for example from "41" to "42", and
                    // written back.
                    lNewId = Convert.ToInt64(strMaxID) + 1;
                    strNewID = Convert.ToString(lNewId);
                    UpdateMaxNo(strGrpName, strFldName, lNewId.ToString());
                }
            }
            else
            {
                try
                {
                    DebugTool.yDebugStr("获取最大值");
                    //根据配置文件的路径创建db的路径
                    string strPath = BaseOperate.GetMainConfigPath();
                    // Same file location as in GetMaxNoByGrp: MaxID.db in the parent folder of the
                    // configuration path.
                    int index = strPath.LastIndexOf("\\");
                    strPath = strPath.Substring(0, index);
                    string strDbpath = strPath + "\\MaxID.db";
                    if (!File.Exists(strDbpath))
                    {
                        DebugTool.yDebugStr("创建获取最大值db文件");
                        SQLiteConnection.CreateFile(strDbpath);//数据库不存在时则创建一个
                    }
                    DebugTool.yDebugStr("获取最大值1");
                    SQLiteConnection conn = new SQLiteConnection("data source=" + strDbpath);
                    DebugTool.yDebugStr("获取最大值2");
                    conn.Open();
                    GeoSqlite3Ex geoSqlite3 = new GeoSqlite3Ex(conn);
                    // Copies the class with the listed fields so its maximum can be computed in
                    // SQL.
                    geoSqlite3.ToGeoSqlite2(sfcls, null, lstFldNames, null, false, true);

                    //把界址点号前面字符截取后的值转为数字后求最大值
                    string strSql = "";
                    // For point numbers, a value such as "J12" casts to 0 in SQLite, so the CASE
                    // takes the substring from the second character instead and yields 12. A plain
                    // "15" casts directly to 15.
                    if (strFldName.Contains("界址点号"))
                    {
                        //避免将如J3G的界址点号识别成3
                        strSql = string.Format("select max(CASE WHEN cast({0} as INTEGER) = 0 THEN cast(substr({1},2,length({2})) as INTEGER) ELSE cast({3} as INTEGER) END) from {4}"
                            , strFldName, strFldName, strFldName, strFldName, sfcls.ClsName);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(strExp))
                        {
                            // The optional expression is appended as a WHERE clause to limit which
                            // features count.
                            strSql = string.Format("select max(cast({0} as INTEGER)) as {1} from {2} where {3}", strFldName, strFldName, sfcls.ClsName, strExp);
                        }
                        else
                        {
                            strSql = string.Format("select max(cast({0} as INTEGER)) as {1} from {2}", strFldName, strFldName, sfcls.ClsName);
                        }
                    }
                    SQLiteCommand command = conn.CreateCommand();
                    command.CommandText = strSql;
                    SQLiteDataReader reader = command.ExecuteReader();
                    // MAX returns a single row. A null maximum from an empty table reads as an
                    // empty string and is skipped, leaving the result empty.
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            strMaxID = Convert.ToString(reader.GetValue(0));
                            if (string.IsNullOrEmpty(strMaxID))
                            {
                                continue;
                            }
                            if (strFldName.Contains("界址点号"))
                            {
                                // For point numbers, GetMaxJzdh looks up the original text to
                                // recover its J or T prefix, then stores and returns the next
                                // number.
                                strNewID = GetMaxJzdh(strDbpath, strFldName, strGrpName, strMaxID);
                                break;
                            }
                            lNewId = Convert.ToInt64(strMaxID) + 1;
                            strNewID = Convert.ToString(lNewId);
                            // Other fields store maximum plus one under the group, so the next
                            // call takes the cached branch.
                            InsertMaxNo(strGrpName, strFldName, strNewID);
                            break;
                        }
                        reader.Close();
                        // The copied table is dropped once the maximum has been read, which keeps
                        // later copies of the same class from colliding.
                        strSql = string.Format("drop table {0}", sfcls.ClsName);
                        command.CommandText = strSql;
                        command.ExecuteNonQuery();
                        conn.Close();
                        conn.Dispose();
                    }
                    else
                    {
                        // With no rows, the copy is dropped and an empty string is returned
                        // without storing a counter.
                        reader.Close();
                        strSql = string.Format("drop table {0}", sfcls.ClsName);
                        command.CommandText = strSql;
                        command.ExecuteNonQuery();
                        conn.Close();
                        conn.Dispose();
                        return "";
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and return an empty string, the same result as an empty
                    // source.
                    DebugTool.yDebugStr("获得最大号失败：" + ex.Message);
                    return "";
                }
            }
            return strNewID;
        }
        /// <summary>
        /// 获得宗界址点号或宗海界址点或宗地植树点号
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="sfclsJzd"></param>
        /// <param name="sfclsTmpZd"></param>
        /// <param name="strFldName"></param>
        /// <param name="dot3D"></param>
        /// <param name="dExp"></param>
        /// <param name="bLx">是否是临界界址点或临界宗海点</param>
        /// <returns></returns>
        public string GetMaxJzdhInRegion(SFeatureCls sfcls, SFeatureCls sfclsJzd, SFeatureCls sfclsTmpZd, string strFldName
            , Dot3D dot3D, double dExp, bool bLx)
        {
            // Requires both classes, a field name, a point and the temporary parcel class,
            // otherwise returns an empty string.
            if (false == (sfcls != null && sfclsJzd != null && !string.IsNullOrEmpty(strFldName) && dot3D != null)
                || sfclsTmpZd == null)
            {
                return "";
            }

            QueryDef qdef = new QueryDef();
            // Finds features with FROM_STATEID=0 in a square of half-width dExp around the point.
            // For example, point (100,200) with dExp 0.5 searches (99.5,199.5)-(100.5,200.5).
            qdef.CursorType = SetCursorType.cNoRegs | SetCursorType.cUpdatable;
            qdef.Filter = "FROM_STATEID=0";//三调界址线
            qdef.SetRect(new Rect(dot3D.X - dExp, dot3D.Y - dExp, dot3D.X + dExp, dot3D.Y + dExp), SpaQueryMode.Intersect);
            RecordSet recordSet = sfcls.Select(qdef);
            // If no such feature is near the point, an empty string is returned and no counter
            // moves.
            if (recordSet == null || recordSet.Count == 0)
            {
                return "";
            }
            string curValue = "";
            Int64 maxVal = 0;
            bool bSucceed = false;
            string strNearMaxStr = "";
            List<string> lstZqDjzqDm = new List<string>();
            List<string> lstTmpDjzqDm = new List<string>();

            if (recordSet.Count > 0)
            {
                //取三调界限线两端的宗地（两宗地界址线临界界址点一边属于A宗地，另一边属于B宗地）
                QueryDef queryDefTmpZd = new QueryDef();
                // Temporary parcels touching the square are collected, and the 地籍子区代码 of every
                // feature intersecting each of them becomes a group key. Duplicates stay in the
                // list.
                queryDefTmpZd.CursorType = SetCursorType.cUpdatable;
                queryDefTmpZd.SetRect(new Rect(dot3D.X - dExp, dot3D.Y - dExp, dot3D.X + dExp, dot3D.Y + dExp), SpaQueryMode.Intersect);
                RecordSet recordSetTmpZd = sfclsTmpZd.Select(queryDefTmpZd);
                recordSetTmpZd.MoveFirst();
                while (!recordSetTmpZd.IsEOF)
                {
                    GeoPolygon gp = recordSetTmpZd.Geometry as GeoPolygon;
                    QueryDef queryDef1 = new QueryDef();
                    queryDef1.SetSpatial(gp, SpaQueryMode.Intersect);
                    RecordSet recordSet1 = sfcls.Select(queryDef1);
                    if (recordSet1 != null && recordSet1.Count > 0)
                    {
                        recordSet1.MoveFirst();
                        while (!recordSet1.IsEOF)
                        {
                            string djzqDm = recordSet1.Att.GetFldToStr("地籍子区代码");
                            if (!string.IsNullOrEmpty(djzqDm))
                            {
                                lstZqDjzqDm.Add(djzqDm);
                            }
                            recordSet1.MoveNext();
                        }
                    }
                    recordSetTmpZd.MoveNext();
                }
            }
            else
            {
                return "";
            }

            int i = 0;
            for (; i < lstZqDjzqDm.Count; ++i)
            {
                // Each key with "-d" appended forms a second, separate set of counters for the
                // same subdistricts.
                lstTmpDjzqDm.Add(lstZqDjzqDm[i] + "-d");
            }

            //从各个宗地的地籍子区临界界址点取最大号
            curValue = GetMaxNoMulti(lstZqDjzqDm, strFldName);
            if (!string.IsNullOrEmpty(curValue))
            {
                // A prefixed counter is used only for critical points (bLx) and a plain counter
                // only for other points. For example, a critical "T7" becomes "J8", because the
                // prefix written is always J.
                if (strFldName.Contains("界址点号") && (curValue.Contains("J") || curValue.Contains("T")))
                {
                    if (bLx)
                    {
                        curValue = curValue.Remove(0, 1);
                        maxVal = Convert.ToInt64(curValue) + 1;
                        strNearMaxStr = "J" + maxVal.ToString();
                        // All plain keys are set to the same value, so the subdistricts meeting at
                        // this point continue from a common maximum.
                        UpdateMaxNoMulti(lstZqDjzqDm, strFldName, strNearMaxStr);
                        bSucceed = true;
                    }
                }
                else
                {
                    if (!bLx)
                    {
                        maxVal = Convert.ToInt64(curValue) + 1;
                        strNearMaxStr = Convert.ToString(maxVal);
                        UpdateMaxNoMulti(lstZqDjzqDm, strFldName, maxVal.ToString());
                        bSucceed = true;
                    }
                }
            }

            //非三调界址线
            string strReCurValue = null;
            if (!bSucceed)
            {
                // Second tier: the "-d" keys, tried only when the plain keys gave no usable value
                // of the right kind.
                strReCurValue = GetMaxNoMulti(lstTmpDjzqDm, strFldName);
                if (!string.IsNullOrEmpty(strReCurValue))
                {
                    if (strFldName.Contains("界址点号") && (strReCurValue.Contains("J") || strReCurValue.Contains("T")))
                    {
                        if (bLx)
                        {
                            strReCurValue = strReCurValue.Remove(0, 1);
                            maxVal = Convert.ToInt64(strReCurValue) + 1;
                            strNearMaxStr = "J" + maxVal.ToString();
                            UpdateMaxNoMulti(lstTmpDjzqDm, strFldName, strNearMaxStr);
                            bSucceed = true;
                        }
                    }
                    else
                    {
                        if (!bLx)
                        {
                            maxVal = Convert.ToInt64(strReCurValue) + 1;
                            strNearMaxStr = Convert.ToString(maxVal);
                            UpdateMaxNoMulti(lstTmpDjzqDm, strFldName, maxVal.ToString());
                            bSucceed = true;
                        }
                    }
                }
            }
            //缓存中取不到时从界址点图层中取最大值
            if (!bSucceed)
            {
                // Third tier: the point layer is scanned around the nearby parcels and the result
                // is written back to one of the two key sets.
                string strPrefix = "";
                QueryDef queryDefTmpZd = new QueryDef();
                queryDefTmpZd.CursorType = SetCursorType.cUpdatable;
                queryDefTmpZd.SetRect(new Rect(dot3D.X - dExp, dot3D.Y - dExp, dot3D.X + dExp, dot3D.Y + dExp), SpaQueryMode.Intersect);
                RecordSet recordSetTmpZd = sfclsTmpZd.Select(queryDefTmpZd);
                recordSetTmpZd.MoveFirst();
                while (!recordSetTmpZd.IsEOF)
                {
                    GeoPolygon gp = recordSetTmpZd.Geometry as GeoPolygon;
                    QueryDef queryDef1 = new QueryDef();
                    queryDef1.SetSpatial(gp, SpaQueryMode.Intersect);
                    RecordSet recordSet1 = sfcls.Select(queryDef1);
                    if (recordSet1 != null && recordSet1.Count > 0)
                    {
                        recordSet1.MoveFirst();
                        while (!recordSet1.IsEOF)
                        {
                            GeoPolygon geop1 = recordSet1.Geometry as GeoPolygon;
                            QueryDef qhis = new QueryDef();
                            qhis.CursorType = SetCursorType.cNoRegs | SetCursorType.cUpdatable;
                            qhis.Filter = "FROM_STATEID=0";
                            qhis.SetSpatial(geop1, SpaQueryMode.Intersect);
                            RecordSet recordSeth = sfclsJzd.Select(qhis);
                            // A failed point query aborts with an empty string, even if earlier
                            // features were already scanned.
                            if (recordSeth == null)
                            {
                                return "";
                            }
                            if (recordSeth.MoveFirst())
                            {
                                while (!recordSeth.IsEOF)
                                {
                                    string strJzdValue = recordSeth.Att.GetFldToStr(strFldName);
                                    if (!string.IsNullOrEmpty(strJzdValue))
                                    {
                                        string prex = "";
                                        // Critical points count only J or T values and remember
                                        // the prefix of the last one read. Other points count only
                                        // values without J or T.
                                        if (bLx)
                                        {
                                            if (strJzdValue.Contains("J") || strJzdValue.Contains("T"))
                                            {
                                                strPrefix = strJzdValue.Substring(0, 1);
                                                prex = strJzdValue.Substring(1);
                                                Int64 xMax = 0;
                                                Int64.TryParse(prex, out xMax);
                                                if (maxVal < xMax)
                                                {
                                                    maxVal = xMax;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (!strJzdValue.Contains("J") && !strJzdValue.Contains("T"))
                                            {
                                                prex = strJzdValue;
                                                Int64 xMax = 0;
                                                Int64.TryParse(prex, out xMax);
                                                if (maxVal < xMax)
                                                {
                                                    maxVal = xMax;
                                                }
                                            }
                                        }
                                    }
                                    recordSeth.MoveNext();
                                }
                            }

                            recordSet1.MoveNext();
                        }
                    }
                    recordSetTmpZd.MoveNext();
                }

                // The result is the prefix plus maximum plus one. For example, maximum 57 with
                // prefix T gives "T58"; if nothing matched, the result is "1".
                strNearMaxStr = strPrefix + (maxVal + 1).ToString();

                // With neither tier stored, the plain keys get new rows. With only the "-d" tier
                // stored, its rows are updated when the new value's kind (prefixed or plain)
                // matches that stored value, otherwise new plain rows are inserted. Updates on
                // keys without rows write nothing.
                if (string.IsNullOrWhiteSpace(curValue))
                {
                    if (string.IsNullOrWhiteSpace(strReCurValue))
                    {
                        InsertMaxNoMulti(lstZqDjzqDm, strFldName, strNearMaxStr);
                    }
                    else
                    {
                        if (strReCurValue.Contains("J") || strReCurValue.Contains("T"))
                        {
                            if (string.IsNullOrWhiteSpace(strPrefix))
                            {
                                InsertMaxNoMulti(lstZqDjzqDm, strFldName, strNearMaxStr);
                            }
                            else
                            {
                                UpdateMaxNoMulti(lstTmpDjzqDm, strFldName, strNearMaxStr);
                            }
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(strPrefix))
                            {
                                UpdateMaxNoMulti(lstTmpDjzqDm, strFldName, strNearMaxStr);
                            }
                            else
                            {
                                InsertMaxNoMulti(lstZqDjzqDm, strFldName, strNearMaxStr);
                            }
                        }
                    }
                }
                else
                {
                    // With a plain-tier value stored, that tier is updated when the new value's
                    // kind matches it. Otherwise the "-d" tier is inserted into when it had no
                    // value, or updated when it had one.
                    if (string.IsNullOrWhiteSpace(strReCurValue))
                    {
                        if (curValue.Contains("J") || curValue.Contains("T"))
                        {
                            if (string.IsNullOrWhiteSpace(strPrefix))
                            {
                                InsertMaxNoMulti(lstTmpDjzqDm, strFldName, strNearMaxStr);
                            }
                            else
                            {
                                UpdateMaxNoMulti(lstZqDjzqDm, strFldName, strNearMaxStr);
                            }
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(strPrefix))
                            {
                                UpdateMaxNoMulti(lstZqDjzqDm, strFldName, strNearMaxStr);
                            }
                            else
                            {
                                InsertMaxNoMulti(lstTmpDjzqDm, strFldName, strNearMaxStr);
                            }
                        }
                    }
                    else
                    {
                        if (curValue.Contains("J") || curValue.Contains("T"))
                        {
                            if (string.IsNullOrWhiteSpace(strPrefix))
                            {
                                UpdateMaxNoMulti(lstTmpDjzqDm, strFldName, strNearMaxStr);
                            }
                            else
                            {
                                UpdateMaxNoMulti(lstZqDjzqDm, strFldName, strNearMaxStr);
                            }
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(strPrefix))
                            {
                                UpdateMaxNoMulti(lstZqDjzqDm, strFldName, strNearMaxStr);
                            }
                            else
                            {
                                UpdateMaxNoMulti(lstTmpDjzqDm, strFldName, strNearMaxStr);
                            }
                        }
                    }
                }
            }

            return strNearMaxStr;
        }
        /// <summary>
        /// 获取界址点最大号
        /// </summary>
        /// <param name="sfclsJzd"></param>
        /// <param name="strFldName"></param>
        /// <param name="dot3D"></param>
        /// <param name="dExp"></param>
        /// <param name="bLx">是否是临界界址点或临界宗海点</param>
        /// <returns></returns>
        public string GetMaxJzdhInRegion_zh(SFeatureCls sfclsJzd, string strFldName, Dot3D dot3D, double dExp, bool bLx)
        {
            // Same three-tier scheme as GetMaxJzdhInRegion, but with one group key taken from the
            // current subject rather than from nearby parcels.
            if (string.IsNullOrEmpty(strFldName) || dot3D == null)
            {
                return "";
            }
            string strDjzq = null;
            //根据当前图件取代码
            try
            {
                // Reads the current subject's display name from Subject.ini, takes the part before
                // the first '|' and looks up its 代码 in BRIDADOR_REGIONCODE.
                string strAppPath = BaseOperate.GetMainConfigPath() + "\\Template\\Subject.ini";
                StringBuilder sValue = new StringBuilder(255);
                BaseOperate.GetPrivateProfileString("当前图件", "图件显示名称", "", sValue, 255, strAppPath);
                string curSubject = sValue.ToString();
                if (!string.IsNullOrEmpty(curSubject))
                {
                    string subValue = curSubject.Split('|')[0];
                    CBaseOleDb osubject = new CBaseOleDb("BRIDADOR_REGIONCODE");
                    if (osubject.m_bOpen)
                    {
                        string strsql = string.Format("select 代码 from BRIDADOR_REGIONCODE where 代码名称='{0}'", subValue.Replace("'", "''"));
                        DataRow[] drs = osubject.GetDataRow(strsql);
                        if (drs != null && drs.Length > 0)
                        {
                            strDjzq = string.Format("{0}", drs[0]["代码"]);
                        }
                    }
                    osubject.Close();
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }
            // Without a subject code there is no group key, so an empty string is returned and
            // nothing is stored.
            if (string.IsNullOrEmpty(strDjzq))
            {
                return "";
            }
            string curValue = "";
            Int64 maxVal = 0;
            bool bSucceed = false;
            string strNearMaxStr = "";
            //从database1中查询
            string strReCurValue = GetMaxNo(strDjzq, strFldName);

            if (!string.IsNullOrEmpty(strReCurValue))
            {
                if (strFldName.Contains("界址点号") && (strReCurValue.Contains("J") || strReCurValue.Contains("T")))
                {
                    if (bLx)
                    {
                        strReCurValue = strReCurValue.Remove(0, 1);
                        maxVal = Convert.ToInt64(strReCurValue) + 1;
                        strNearMaxStr = "J" + maxVal.ToString();
                        UpdateMaxNo(strDjzq, strFldName, strNearMaxStr);
                        bSucceed = true;
                    }
                }
                else
                {
                    if (!bLx)
                    {
                        maxVal = Convert.ToInt64(strReCurValue) + 1;
                        strNearMaxStr = Convert.ToString(maxVal);
                        UpdateMaxNo(strDjzq, strFldName, maxVal.ToString());
                        bSucceed = true;
                    }
                }
            }
            //从database2中查询
            string strReCurValue1 = null;
            if (!bSucceed)
            {
                // Second tier: the counter under the subject code with "-d" appended.
                strReCurValue1 = GetMaxNo(strDjzq + "-d", strFldName);
                if (!string.IsNullOrEmpty(strReCurValue1))
                {
                    if (strFldName.Contains("界址点号") && (strReCurValue1.Contains("J") || strReCurValue1.Contains("T")))
                    {
                        if (bLx)
                        {
                            strReCurValue1 = strReCurValue1.Remove(0, 1);
                            maxVal = Convert.ToInt64(strReCurValue1) + 1;
                            strNearMaxStr = "J" + maxVal.ToString();
                            UpdateMaxNo(strDjzq + "-d", strFldName, strNearMaxStr);
                            bSucceed = true;
                        }
                    }
                    else
                    {
                        if (!bLx)
                        {
                            maxVal = Convert.ToInt64(strReCurValue1) + 1;
                            strNearMaxStr = Convert.ToString(maxVal);
                            UpdateMaxNo(strDjzq + "-d", strFldName, strNearMaxStr);
                            bSucceed = true;
                        }
                    }
                }
            }
            //从jzd中查询
            if (!bSucceed)
            {

                // Third tier: the whole point class is scanned with a null query instead of a
                // spatial filter around the point.
                RecordSet recordSeth = sfclsJzd.Select(null);
                if (recordSeth == null)
                {
                    return "";
                }
                string divNum = "";
                if (recordSeth.MoveFirst())
                {
                    while (!recordSeth.IsEOF)
                    {
                        curValue = recordSeth.Att.GetFldToStr(strFldName);
                        if (!string.IsNullOrEmpty(curValue))
                        {
                            string prex = "";
                            if (bLx)
                            {
                                if (curValue.Contains("J") || curValue.Contains("T"))
                                {
                                    divNum = curValue.Substring(0, 1);
                                    prex = curValue.Substring(1);
                                    Int64 xMax = 0;
                                    Int64.TryParse(prex, out xMax);
                                    if (maxVal < xMax)
                                    {
                                        maxVal = xMax;
                                    }
                                }
                            }
                            else
                            {
                                if (!curValue.Contains("J") && !curValue.Contains("T"))
                                {
                                    prex = curValue;
                                    Int64 xMax = 0;
                                    Int64.TryParse(prex, out xMax);
                                    if (maxVal < xMax)
                                    {
                                        maxVal = xMax;
                                    }
                                }
                            }
                        }
                        recordSeth.MoveNext();
                    }
                    // The prefix is the last J or T prefix seen. For example, maximum 9 with
                    // prefix J gives "J10".
                    strNearMaxStr = divNum + (maxVal + 1).ToString();

                    // Same write-back rule as the multi-key version: insert under the plain key
                    // when neither tier existed, otherwise update the tier whose stored kind
                    // matches the new value, or insert into the tier that was empty.
                    if (string.IsNullOrWhiteSpace(strReCurValue))
                    {
                        if (string.IsNullOrWhiteSpace(strReCurValue1))
                        {
                            InsertMaxNo(strDjzq, strFldName, strNearMaxStr);
                        }
                        else
                        {
                            if (strReCurValue1.Contains("J") || strReCurValue1.Contains("T"))
                            {
                                if (string.IsNullOrWhiteSpace(divNum))
                                {
                                    InsertMaxNo(strDjzq, strFldName, strNearMaxStr);
                                }
                                else
                                {
                                    UpdateMaxNo(strDjzq + "-d", strFldName, strNearMaxStr);
                                }
                            }
                            else
                            {
                                if (string.IsNullOrWhiteSpace(divNum))
                                {
                                    UpdateMaxNo(strDjzq + "-d", strFldName, strNearMaxStr);
                                }
                                else
                                {
                                    InsertMaxNo(strDjzq, strFldName, strNearMaxStr);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(strReCurValue1))
                        {
                            if (strReCurValue.Contains("J") || strReCurValue.Contains("T"))
                            {
                                if (string.IsNullOrWhiteSpace(divNum))
                                {
                                    InsertMaxNo(strDjzq + "-d", strFldName, strNearMaxStr);
                                }
                                else
                                {
                                    UpdateMaxNo(strDjzq, strFldName, strNearMaxStr);
                                }
                            }
                            else
                            {
                                if (string.IsNullOrWhiteSpace(divNum))
                                {
                                    UpdateMaxNo(strDjzq, strFldName, strNearMaxStr);
                                }
                                else
                                {
                                    InsertMaxNo(strDjzq + "-d", strFldName, strNearMaxStr);
                                }
                            }
                        }
                        else
                        {
                            if (strReCurValue.Contains("J") || strReCurValue.Contains("T"))
                            {
                                if (string.IsNullOrWhiteSpace(divNum))
                                {
                                    UpdateMaxNo(strDjzq + "-d", strFldName, strNearMaxStr);
                                }
                                else
                                {
                                    UpdateMaxNo(strDjzq, strFldName, strNearMaxStr);
                                }
                            }
                            else
                            {
                                if (string.IsNullOrWhiteSpace(divNum))
                                {
                                    UpdateMaxNo(strDjzq, strFldName, strNearMaxStr);
                                }
                                else
                                {
                                    UpdateMaxNo(strDjzq + "-d", strFldName, strNearMaxStr);
                                }
                            }
                        }
                    }
                }
            }
            return strNearMaxStr;
        }
        /// <summary>
        /// 获取sqlitedb中的最大界址点号，并对获取的最大值+1后记录到最大号表中
        /// </summary>
        /// <param name="strDbpath"></param>
        /// <param name="strFldName"></param>
        /// <param name="strTbName"></param>
        /// <param name="strMaxId"></param>
        /// <returns></returns>
        public string GetMaxJzdh(string strDbpath, string strFldName, string strTbName, string strMaxId)
        {
            // Finds the stored text behind a numeric maximum to recover its prefix, then stores
            // and returns the next value. strTbName is both the SQLite table queried and the group
            // key passed to InsertMaxNo.
            try
            {
                DebugTool.yDebugStr("获取最大值1");
                SQLiteConnection conn = new SQLiteConnection("data source=" + strDbpath);
                conn.Open();
                SQLiteCommand command = conn.CreateCommand();
                // Matches rows equal to the maximum or equal to it after dropping the first
                // character. For example, "41" finds "J41".
                string strSql = string.Format("select {0} from {1} where {2}=@maxId or substr({3},2,length({4}))=@maxId", strFldName, strTbName, strFldName, strFldName, strFldName);
                command.CommandText = strSql;
                command.Parameters.AddWithValue("@maxId", strMaxId);
                SQLiteDataReader reader = command.ExecuteReader();
                string tmp = "";
                long lg = 0; string str = "";
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        tmp = Convert.ToString(reader.GetValue(0));
                        break;
                    }
                }
                // J is tested before T. "J41" gives "J42" and "T41" gives "T42". No match leaves
                // tmp empty, so the plain branch returns "42".
                if (tmp.Contains("J"))
                {
                    strMaxId = tmp.Remove(0, 1);
                    lg = Convert.ToInt64(strMaxId) + 1;
                    str = "J" + lg.ToString();
                    InsertMaxNo(strTbName, strFldName, str);
                }
                else if (tmp.Contains("T"))
                {
                    strMaxId = tmp.Remove(0, 1);
                    lg = Convert.ToInt64(strMaxId) + 1;
                    str = "T" + lg.ToString();
                    InsertMaxNo(strTbName, strFldName, str);
                }
                else
                {
                    lg = Convert.ToInt64(strMaxId) + 1;
                    str = Convert.ToString(lg);
                    InsertMaxNo(strTbName, strFldName, str);
                }
                reader.Close();
                conn.Close();
                return str;
            }
            catch (Exception ex)
            {
                // Errors return null rather than an empty string, which GetMaxFldValue passes on
                // as its result.
                DebugTool.yDebugStr("获得最大界址点号失败：" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 当使用接边文件时，将接边中额外的表（界址线，界址点都多两个表）删除，不然entity后再拷贝到源数据库，会多出这两个字段
        /// </summary>
        /// <param name="strDbpath"></param>
        public void DelteDbTb(string strDbpath)
        {
            // Drops every object listed in sqlite_master of the given file. A missing file is
            // ignored.
            if (File.Exists(strDbpath))
            {
                SQLiteConnection conn = new SQLiteConnection("data source=" + strDbpath);
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(conn);
                List<string> lstTb = GetAllTableName(conn);
                string sql = "";
                foreach (var item in lstTb)
                {
                    sql = string.Format("drop  table {0}", item);
                    // Each drop is tried on its own and failures are logged and skipped, so one
                    // object that cannot be dropped with DROP TABLE does not stop the rest.
                    try
                    {
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStr(ex.Message);
                        continue;
                    }
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Returns every name in sqlite_master, which can include indexes and views as well as
        /// tables, in the order the reader returns them.
        /// </summary>
        public List<string> GetAllTableName(SQLiteConnection conn)
        {
            List<string> lstTb = new List<string>();
            string strSql = "SELECT name FROM sqlite_master";
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.Connection = conn;
            cmd.CommandText = strSql;
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                lstTb.Add(reader.GetString(0));
            }
            reader.Close();
            return lstTb;
        }
        #endregion
    }
}
