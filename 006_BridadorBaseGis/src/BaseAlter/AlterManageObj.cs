/*
 * Manages the change database's project, action and action-relation tables and the undo position
 * for one open project. Map display, dialogs, locking and committing to formal layers are left
 * abstract for a subclass. Every database call goes through CreateCmd, which binds positional ?
 * parameters on the connection held by m_BaseOleDb, and through ExecParSql and QueryParSql, which
 * turn any failure into false or null. Deleting actions always removes their map result through
 * DelActGraphic before the records, newest action first. AlterManageInit builds the concrete
 * subclass from an XML file, sets its flags and then calls its Init.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Xml;
using Bridador.BaseOper;

namespace Bridador.BaseAlter
{
    /// <summary>
    /// 变更管理：变更项目（ALTERPRJ）、变更动作（ALTERACT）、动作关联（ALTERACTREL）与撤销；
    /// 地图显示与对话框由子类实现
    /// </summary>
    public abstract class AlterManageObj
    {
        #region 成员
        /// <summary>
        /// 变更库连接串与类型
        /// </summary>
        public string m_strConn = "";
        public string m_strDbType = "";
        /// <summary>
        /// 变更库
        /// </summary>
        public CBaseOleDb m_BaseOleDb = null;
        /// <summary>
        /// 当前打开的项目
        /// </summary>
        public AlterPrj m_openPrjObj = null;
        /// <summary>
        /// 变更管理窗口中选中的项目
        /// </summary>
        public AlterPrj m_selItemInfo = new AlterPrj();
        /// <summary>
        /// 是否启用项目锁（业务层加PRJ_LOCK字段）
        /// </summary>
        public bool bUsePrjLock = false;
        /// <summary>
        /// 是否校验变更层有对应的入库层
        /// </summary>
        public bool bUseAlterVerify = false;
        /// <summary>
        /// 是否从数据中心调取的数据上变更
        /// </summary>
        public bool bAlterByDataCenter = false;
        /// <summary>
        /// 撤销到的动作ID，0为未撤销
        /// </summary>
        public long m_lUndoActID = 0;
        #endregion

        #region 由子类实现
        /// <summary>
        /// Called by AlterManageInit.Init after the flags are set; returning false makes the
        /// factory return null.
        /// </summary>
        public abstract bool Init();
        public abstract List<string> GetCurCalInfos();
        public abstract List<string> GetAllCalInfos();
        public abstract void SetMapExpress(string strExp);
        public abstract void GoAll();
        public abstract void GoCur();
        public abstract void GoOrg();
        public abstract void GoAlterCur();
        public abstract void GoAlterOrg();
        public abstract void ViewActCur(int ActID);
        public abstract void ViewActOrg(int ActID);
        public abstract void ViewActCurPart(int ActID);
        public abstract void ViewActOrgPart(int ActID);
        public abstract void ViewPrjCur(int ActID);
        public abstract void ViewPrjOrg(int ActID);
        public abstract void ViewPrjCurPart(int ActID);
        public abstract void ViewPrjOrgPart(int ActID);
        public abstract void UpdatePrjSubInfo(AlterPrj prjInfo);
        public abstract AlterPrj NewPrjDlg();
        public abstract AlterPrj UpdatePrjDlg(long lPrjId = 0);
        public abstract bool ShowCompareAlter(AlterAct lActID);
        /// <summary>
        /// 删除动作在图上的结果（恢复动作前的图元）
        /// </summary>
        public abstract bool DelActGraphic(long lActID);
        public abstract void JumpToActAndFlash(long actID, bool IsFlash = false, bool isShowHistory = false);
        public abstract void JumpToPrjAndFlash(AlterPrj alterPrj, bool IsFlash = false);
        public abstract bool IsAllowedOpenPrj(string strCalInfo);
        public abstract bool LeadingInPrj(string strCalInfo, out string strArcName, out Dictionary<string, List<long>> dicToLyrAndOLDOID, out Dictionary<string, List<long>> dicToLyrAndOID);
        public abstract bool UnLockCurPrj(long lPrjID, bool bAll = false);
        public abstract bool DoAlterPrj2Formal(AlterPrj alterPrj);
        public abstract bool LockCurPrj(long lPrjID);
        public abstract string CheckIsAllowedReCal(long lPrjID);
        public abstract bool ReCallFormal2AlterPrj(long lPrjID);
        public abstract bool DelHisRangeForOffLin();
        public abstract bool UpdateAttAfterAlterChangeState(long lPrjID, long lVal);
        #endregion

        #region 库操作
        /// <summary>
        /// 执行带参数（按顺序对应?）的SQL
        /// </summary>
        protected bool ExecParSql(string strSql, params object[] pars)
        {
            try
            {
                using (DbCommand cmd = CreateCmd(strSql, pars))
                {
                    if (cmd == null)
                    {
                        return false;
                    }
                    // Any exception, including a lost connection, is caught below, reported
                    // together with the SQL text and returned as false.
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr("变更库执行失败:" + strSql + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 带参数查询
        /// </summary>
        protected DataTable QueryParSql(string strSql, params object[] pars)
        {
            try
            {
                using (DbCommand cmd = CreateCmd(strSql, pars))
                {
                    if (cmd == null)
                    {
                        return null;
                    }
                    // An empty table means no rows matched, while null means the command could not
                    // be built or the query failed; the public readers rely on this difference.
                    DataTable dt = new DataTable();
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        dt.Load(reader);
                    }
                    return dt;
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr("变更库查询失败:" + strSql + " " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns null when there is no usable connection, and both callers treat that as failure.
        /// </summary>
        private DbCommand CreateCmd(string strSql, object[] pars)
        {
            if (m_BaseOleDb == null || !m_BaseOleDb.m_isConnecValid || m_BaseOleDb.m_objConnection == null)
            {
                return null;
            }
            DbCommand cmd = m_BaseOleDb.m_objConnection.CreateCommand();
            cmd.CommandText = strSql;
            // Parameters are unnamed and added in argument order, so each ? in the SQL binds by
            // position. A null argument is sent as DBNull, which is how PrjReCall clears columns.
            foreach (object par in pars)
            {
                DbParameter dbPar = cmd.CreateParameter();
                dbPar.Value = par ?? DBNull.Value;
                cmd.Parameters.Add(dbPar);
            }
            return cmd;
        }

        /// <summary>
        /// 取表strTblName中满足条件strWhere（空为全部）的记录
        /// </summary>
        public bool GetTableRecord(string strTblName, ref DataTable dt, string strWhere)
        {
            // The table name and condition are inserted into the SQL text as given. The incoming
            // dt is replaced, and it is null on failure.
            string strSql = "select * from " + strTblName;
            if (!string.IsNullOrWhiteSpace(strWhere))
            {
                strSql += " where " + strWhere;
            }
            dt = QueryParSql(strSql);
            return dt != null;
        }

        /// <summary>
        /// 插入一行并返回其编号；库未自动编号时（如SQLite中counter列为空）按最大号加1补上
        /// </summary>
        private long InsertWithID(string strTbl, string strIdFld, string strSql, params object[] pars)
        {
            // A failed insert gives 0, which NewPrj and NewAct treat as failure.
            if (!ExecParSql(strSql, pars))
            {
                return 0;
            }
            // When no row has a null ID, the database numbered the new row and the largest ID is
            // taken as its number. Otherwise every row with a null ID gets max+1. For example,
            // with IDs up to 7 and one null row, that row becomes 8 and 8 is returned.
            DataTable dtMax = QueryParSql(string.Format("select max({0}) from {1}", strIdFld, strTbl));
            DataTable dtNull = QueryParSql(string.Format("select count(*) from {1} where {0} is null", strIdFld, strTbl));
            if (dtMax == null || dtNull == null)
            {
                return 0;
            }
            // An empty table gives a maximum of 0, so the first row numbered here gets 1.
            long lMax = dtMax.Rows[0][0] == DBNull.Value ? 0 : Convert.ToInt64(dtMax.Rows[0][0]);
            if (Convert.ToInt64(dtNull.Rows[0][0]) == 0)
            {
                return lMax;
            }
            return ExecParSql(string.Format("update {1} set {0} = ? where {0} is null", strIdFld, strTbl), lMax + 1) ? lMax + 1 : 0;
        }

        private static string RowStr(DataRow row, string strFld)
        {
            // A missing column or a null value gives "", and other values are trimmed.
            return row.Table.Columns.Contains(strFld) && row[strFld] != DBNull.Value ? row[strFld].ToString().Trim() : "";
        }

        private static DateTime RowDate(DataRow row, string strFld)
        {
            DateTime dt;
            // Gives MinValue for a missing column, a null value or an unparsable value; parsing
            // uses the current culture.
            return row.Table.Columns.Contains(strFld) && row[strFld] != DBNull.Value && DateTime.TryParse(row[strFld].ToString(), out dt) ? dt : DateTime.MinValue;
        }

        private static AlterPrj RowToPrj(DataRow row)
        {
            AlterPrj prj = new AlterPrj();
            // PrjID is read without a null check, so the column must be present and non-null; all
            // other columns are optional.
            prj.lPrjID = Convert.ToInt64(row["PrjID"]);
            prj.strName = RowStr(row, "PrjName");
            prj.strAlterType = RowStr(row, "AlterType");
            prj.CreateUser = RowStr(row, "CreateUser");
            prj.CommitUser = RowStr(row, "CommitUser");
            prj.CreateDate = RowDate(row, "CreateDateTime");
            prj.CommitDate = RowDate(row, "CommitDateTime");
            prj.prjDes = RowStr(row, "PrjDec");
            prj.prjState = RowStr(row, "PrjState");
            prj.EnumPrjType = (enumPrjType)AlterCommFun.GetEnumFromString(RowStr(row, "PrjType"), typeof(enumPrjType));
            prj.strCalInfo = RowStr(row, "SubjectVal");
            prj.strBGJLH = RowStr(row, "BGJLH");
            return prj;
        }

        private static AlterAct RowToAct(DataRow row)
        {
            AlterAct act = new AlterAct();
            act.lActID = Convert.ToInt64(row["ActID"]);
            // A null PrjID reads as 0, unlike the ActID above.
            act.lPrjID = row["PrjID"] == DBNull.Value ? 0 : Convert.ToInt64(row["PrjID"]);
            act.strActName = RowStr(row, "ActName");
            act.strAlterType = RowStr(row, "AlterType");
            act.ActDate = RowDate(row, "ActDateTime");
            act.strUser = RowStr(row, "ActUser");
            act.strLayerName = RowStr(row, "ActLayerName");
            return act;
        }
        #endregion

        #region 项目
        /// <summary>
        /// 取项目，没有时为null
        /// </summary>
        public AlterPrj GetPrjInfo(long lPrjID)
        {
            // Returns null both when the project does not exist and when the query fails.
            DataTable dt = QueryParSql("select * from ALTERPRJ where PrjID = ?", lPrjID);
            return dt != null && dt.Rows.Count > 0 ? RowToPrj(dt.Rows[0]) : null;
        }

        /// <summary>
        /// 全部项目
        /// </summary>
        public List<AlterPrj> GetPrjInfoList()
        {
            List<AlterPrj> lstPrj = new List<AlterPrj>();
            // A failed query gives an empty list, the same as a table with no projects.
            DataTable dt = QueryParSql("select * from ALTERPRJ order by PrjID");
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lstPrj.Add(RowToPrj(row));
                }
            }
            return lstPrj;
        }

        /// <summary>
        /// 新建项目并打开，返回项目ID，失败为0
        /// </summary>
        public long NewPrj(AlterPrj prj)
        {
            // A blank name is rejected before the database is touched.
            if (prj == null || string.IsNullOrWhiteSpace(prj.strName))
            {
                return 0;
            }
            // Commit user, commit time and BGJLH are not written, so a new row has them empty;
            // PrjState takes the caller's value.
            prj.lPrjID = InsertWithID("ALTERPRJ", "PrjID", "insert into ALTERPRJ (PrjName,AlterType,CreateUser,CreateDateTime,PrjDec,PrjState,PrjType,SubjectVal) values (?,?,?,?,?,?,?,?)",
                prj.strName, prj.strAlterType, prj.CreateUser, prj.CreateDate, prj.prjDes, prj.prjState, prj.EnumPrjType.ToString(), prj.strCalInfo);
            if (prj.lPrjID <= 0)
            {
                return 0;
            }
            // The new project becomes the open one, and any undo position is dropped.
            m_openPrjObj = prj;
            m_lUndoActID = 0;
            return prj.lPrjID;
        }

        /// <summary>
        /// 修改项目信息（名称、变更类型、描述），是当前打开的项目时一并更新；成功为true
        /// </summary>
        public bool UpdatePrj(AlterPrj prj)
        {
            if (prj == null || prj.lPrjID <= 0 || string.IsNullOrWhiteSpace(prj.strName))
            {
                return false;
            }
            // Only name, change type and description are written; all other fields of prj are
            // ignored.
            if (!ExecParSql("update ALTERPRJ set PrjName = ?, AlterType = ?, PrjDec = ? where PrjID = ?", prj.strName, prj.strAlterType, prj.prjDes, prj.lPrjID))
            {
                return false;
            }
            if (m_openPrjObj != null && m_openPrjObj.lPrjID == prj.lPrjID)
            {
                // Re-read from the table so the open copy matches the stored row rather than the
                // caller's object.
                m_openPrjObj = GetPrjInfo(prj.lPrjID);
            }
            return true;
        }

        /// <summary>
        /// 打开项目
        /// </summary>
        public bool OpenPrj(long lPrjID)
        {
            AlterPrj prj = GetPrjInfo(lPrjID);
            if (prj == null)
            {
                return false;
            }
            m_openPrjObj = prj;
            // Opening always drops the undo position, even when the same project is reopened.
            m_lUndoActID = 0;
            return true;
        }

        /// <summary>
        /// 关闭项目（是当前打开的项目时）
        /// </summary>
        public void ClosePrj(long lPrjID)
        {
            if (m_openPrjObj != null && m_openPrjObj.lPrjID == lPrjID)
            {
                CloseDoc();
            }
        }

        /// <summary>
        /// 关闭当前项目
        /// </summary>
        public void CloseDoc()
        {
            m_openPrjObj = null;
            m_lUndoActID = 0;
        }

        /// <summary>
        /// 项目完成（入库）：状态记为1（已提交，变更插件的 bs_AlterToFormal 同样记、bs_CommitProject 按它认出提交过的项目），记提交人与时间
        /// </summary>
        public bool PrjFinish(long lPrjID)
        {
            // Writes "1" as committed, the current OS user name and the local time.
            return ExecParSql("update ALTERPRJ set PrjState = ?, CommitUser = ?, CommitDateTime = ? where PrjID = ?", "1", Environment.UserName, DateTime.Now, lPrjID);
        }

        /// <summary>
        /// 项目撤回（入库的变更撤出入库层之后）：状态记回未提交（空，同新建的项目），清去提交人与时间，项目可再改、再入库
        /// </summary>
        public bool PrjReCall(long lPrjID)
        {
            // The null arguments are bound as DBNull, so the commit fields become empty like those
            // of a new project.
            return ExecParSql("update ALTERPRJ set PrjState = ?, CommitUser = ?, CommitDateTime = ? where PrjID = ?", "", null, null, lPrjID);
        }

        /// <summary>
        /// 删除项目：先删各动作在图上的结果，再删记录
        /// </summary>
        public bool DeletePrj(long lPrjID, enumPrjType prjType)
        {
            List<AlterAct> lstAct = GetActInfoList(lPrjID);
            // Actions are removed newest first, in reverse order of creation.
            lstAct.Sort((a, b) => b.lActID.CompareTo(a.lActID));
            foreach (AlterAct act in lstAct)
            {
                // For ALTER projects a failed graphic removal stops here, leaving that action, all
                // earlier actions and the project row in place. Other project types skip the
                // graphics and delete only the records.
                if (prjType == enumPrjType.ALTER && !DelActGraphic(act.lActID))
                {
                    return false;
                }
                // The result of deleting the record is not checked.
                DeleteActRecord(act.lActID);
            }
            ClosePrj(lPrjID);
            // The project is closed first if it is open, so m_openPrjObj never points at a deleted
            // row.
            return ExecParSql("delete from ALTERPRJ where PrjID = ?", lPrjID);
        }
        #endregion

        #region 动作
        /// <summary>
        /// 记一个新动作，返回动作ID（图元状态值），失败为0
        /// </summary>
        public long NewAct(AlterAct act)
        {
            // The returned ID is also the state value of the action's features; 0 means the insert
            // failed.
            act.lActID = InsertWithID("ALTERACT", "ActID", "insert into ALTERACT (PrjID,ActName,AlterType,ActDateTime,ActUser,ActLayerName) values (?,?,?,?,?,?)",
                act.lPrjID, act.strActName, act.strAlterType, act.ActDate, act.strUser, act.strLayerName);
            return act.lActID;
        }

        /// <summary>
        /// 记动作与其关联的历史动作
        /// </summary>
        public bool InsActRel(long lActID, List<long> lstRelActID)
        {
            bool bRet = true;
            foreach (long lRel in lstRelActID)
            {
                // With &=, every insert is still attempted after a failure, and the result is
                // false if any insert failed; an empty list gives true. Both IDs are stored as
                // text, and the "after" side is always the new action itself.
                bRet &= ExecParSql("insert into ALTERACTREL (ActID,ACTRELBEFORE,ACTRELAFTER) values (?,?,?)", lActID, lRel.ToString(), lActID.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// 取动作，没有时为null
        /// </summary>
        public AlterAct GetActInfo(long lActID)
        {
            DataTable dt = QueryParSql("select * from ALTERACT where ActID = ?", lActID);
            return dt != null && dt.Rows.Count > 0 ? RowToAct(dt.Rows[0]) : null;
        }

        /// <summary>
        /// 项目的全部动作（按动作ID）
        /// </summary>
        public List<AlterAct> GetActInfoList(long lPrjID)
        {
            List<AlterAct> lstAct = new List<AlterAct>();
            DataTable dt = QueryParSql("select * from ALTERACT where PrjID = ? order by ActID", lPrjID);
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lstAct.Add(RowToAct(row));
                }
            }
            return lstAct;
        }

        /// <summary>
        /// 删除动作：删图上结果与记录
        /// </summary>
        public bool DeleteAct(long lActID)
        {
            // The graphic is removed first; if that fails, the record is kept so the action is
            // still listed.
            if (!DelActGraphic(lActID))
            {
                return false;
            }
            return DeleteActRecord(lActID);
        }

        private bool DeleteActRecord(long lActID)
        {
            // Relation rows go first and their result is ignored; the return value reflects only
            // the action row.
            ExecParSql("delete from ALTERACTREL where ActID = ?", lActID);
            return ExecParSql("delete from ALTERACT where ActID = ?", lActID);
        }
        #endregion

        #region 撤销
        /// <summary>
        /// 撤销到的动作ID，0为没有撤销
        /// </summary>
        public long GetUndoActID()
        {
            return m_lUndoActID;
        }

        /// <summary>
        /// 撤销状态下图上应显示的记录：撤销动作之前产生且当时未被结束的图元
        /// </summary>
        public void GetReUndoStr(ref string strExp)
        {
            // With no undo position only features not yet ended are shown. For undo ID 5 the
            // expression is "to_stateid < 5 and (from_stateid = 0 or from_stateid >= 5)": features
            // made before action 5 that are still current or were ended by action 5 or later.
            strExp = m_lUndoActID == 0 ? "from_stateid = 0" :
                string.Format("to_stateid < {0} and (from_stateid = 0 or from_stateid >= {0})", m_lUndoActID);
        }

        /// <summary>
        /// 保存撤销：删除当前项目中撤销到的动作及其后的动作，返回被删除的动作
        /// </summary>
        public virtual AlterAct[] SaveUndo()
        {
            List<AlterAct> lstUndo = new List<AlterAct>();
            if (m_openPrjObj == null || m_lUndoActID == 0)
            {
                return lstUndo.ToArray();
            }
            List<AlterAct> lstAct = GetActInfoList(m_openPrjObj.lPrjID);
            // Actions are deleted in reverse order, newest first.
            lstAct.Sort((a, b) => b.lActID.CompareTo(a.lActID));
            foreach (AlterAct act in lstAct)
            {
                // For example, with undo ID 5 and actions 3 to 7, actions 7, 6 and 5 are deleted.
                // Only successful deletions are returned; failed ones stay in the database, yet
                // the undo position is still reset below.
                if (act.lActID >= m_lUndoActID && DeleteAct(act.lActID))
                {
                    lstUndo.Add(act);
                }
            }
            m_lUndoActID = 0;
            return lstUndo.ToArray();
        }
        #endregion
    }

    /// <summary>
    /// 按配置创建变更管理对象：
    /// &lt;AlterManage Class="类全名" File="dll" UsePrjLock="0/1" UseAlterVerify="0/1"/&gt;
    /// </summary>
    public class AlterManageInit
    {
        public static AlterManageObj Init(string strXmlPath)
        {
            XmlElement root = AO_Info_Active.LoadRoot(strXmlPath);
            if (root == null)
            {
                return null;
            }
            // Null when the created object is not an AlterManageObj.
            AlterManageObj mObj = AlterCommFun.CreateObjByName(root.GetAttribute("File"), root.GetAttribute("Class")) as AlterManageObj;
            if (mObj == null)
            {
                return null;
            }
            // The flags are set before Init runs, so the subclass's Init can already read them.
            mObj.bUsePrjLock = IsTrue(root.GetAttribute("UsePrjLock"));
            mObj.bUseAlterVerify = IsTrue(root.GetAttribute("UseAlterVerify"));
            return mObj.Init() ? mObj : null;
        }

        private static bool IsTrue(string strVal)
        {
            // Counts "1" or "true" in any letter case as true; anything else, including an empty
            // value, is false.
            return strVal == "1" || string.Compare(strVal, "true", true) == 0;
        }
    }
}
