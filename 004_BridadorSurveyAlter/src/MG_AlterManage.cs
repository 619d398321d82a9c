/*
 * Keeps the bookkeeping for change projects in a relational database reached through the inherited
 * m_BaseOleDb. It creates, queries and deletes the ALTERPRJ, ALTERACT, ALTERACTREL and ALTERBGFW
 * tables with SQL text built for ORACLE, SQL SERVER or ACCESS. It also drives the map: it filters
 * layers by FROM_STATEID/TO_STATEID expressions, opens comparison dialogs, jumps to and flashes
 * the extent of an action, and locks or unlocks features through the PRJ_LOCK attribute. Init or
 * InitCompoUnion has to run first, because they set m_strConn, m_strDbType and m_BaseOleDb; most
 * database methods return false, -1 or null while that connection is not valid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Data;

using DevExpress.XtraEditors;

using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.PluginEngine;

using Bridador.BaseDC;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.BaseAlter;
using Bridador.MGBaseSurvey;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更管理类
    /// </summary>
    public class MG_AlterManage : AlterManageObj
    {
        /// <summary>
        /// 是否跳转到变更动作范围
        /// </summary>
        public bool bJump = true;

        /// <summary>
        /// 变更项目和动作表删除（项目ID,项目名称,动作ID等）
        /// 这些表由变更类自己维护
        /// </summary>
        public void DelAlterTbl()
        {
            // Drops ALTERPRJ, ALTERACT and ALTERACTREL, each only if IsExitTab reports it exists.
            // ALTERBGFW and any Oracle sequences or triggers are left in place, so a later
            // CreatePrjTbl finds its trigger and sequence already present and skips them.
            string strSql = "";
            // The same variable is reused to hold each table name in turn; it never holds a
            // sequence name here.
            string strSeqName = "ALTERPRJ";
            //组织删除的表格
            if (!m_BaseOleDb.m_isConnecValid)
                return;

            //ALTERPRJ
            if (m_BaseOleDb.IsExitTab(strSeqName))
            {
                // ExecSql results are not checked, so one failed drop does not stop the drops that
                // follow.
                strSql = string.Format("drop table {0}", strSeqName);
                m_BaseOleDb.ExecSql(strSql);
            }

            //ALTERACT
            strSeqName = "ALTERACT";
            if (m_BaseOleDb.IsExitTab(strSeqName))
            {
                strSql = string.Format("drop table {0}", strSeqName);
                m_BaseOleDb.ExecSql(strSql);
            }

            //ALTERACTREL
            strSeqName = "ALTERACTREL";
            if (m_BaseOleDb.IsExitTab(strSeqName))
            {
                strSql = string.Format("drop table {0}", strSeqName);
                m_BaseOleDb.ExecSql(strSql);
            }
        }

        /// <summary>
        /// 新建变更项目表
        /// ALTERPRJ
        /// </summary>
        /// <returns></returns>
        public bool CreatePrjTbl()
        {
            // Creates ALTERPRJ when it is absent and, on Oracle, the trigger and sequence that
            // number PrjID. It returns false only when there is no valid connection. Once the
            // connection is valid it returns true even if a statement threw, so true does not mean
            // the table exists.
            DebugTool.yDebugStr("创建变更项目表");
            string strTblName = "ALTERPRJ";
            string strSeqName = "SEQ_" + strTblName;
            string strTrggerName = "TRG_" + strTblName;
          
            string strSql = "";

            // This method also checks m_BaseOleDb for null, which DelAlterTbl does not.
            if (m_BaseOleDb == null || !m_BaseOleDb.m_isConnecValid)
                return false;

            //主表语句
            if (m_strDbType == "ORACLE")
            {
                // Oracle has no auto-number column type here, so PrjID is a plain int primary key
                // and the trigger built below fills it from SEQ_ALTERPRJ on every insert.
                strSql = String.Format("create table {0}(PrjID int primary key," +
                "PrjName varchar2(100),AlterType varchar2(100)," +
                "CreateUser varchar2(100),CommitUser varchar2(100)," +
                "CreateDateTime date,CommitDateTime date," +
                "PrjDec varchar2(100),PrjState varchar2(100)," +
                "PrjType varchar2(100),SubjectVal varchar2(200))",
                strTblName);
            }

            else if (m_strDbType == "SQL SERVER")
            {
                // SQL Server numbers PrjID with identity, and Access does the same with counter,
                // so neither branch needs a trigger or sequence.
                strSql = string.Format("create table {0}(PrjID int primary key identity," +
                  "PrjName varchar(100),AlterType varchar(100)," +
                  "CreateUser varchar(100),CommitUser varchar(100)," +
                  "CreateDateTime datetime,CommitDateTime datetime," +
                  "PrjDec varchar(100),PrjState varchar(100)," +
                  "PrjType varchar(100),SubjectVal varchar(200))",
                  strTblName);
            }

            else if (m_strDbType == "ACCESS")
            {
                // Column sizes match the other two dialects, and SubjectVal is the only
                // 200-character column. UpdatePrjDlg reads SubjectVal back as the project's
                // strCalInfo.
                strSql = String.Format("create table {0}(PrjID counter primary key," +
                 "PrjName varchar(100),AlterType varchar(100)," +
                 "CreateUser varchar(100),CommitUser varchar(100)," +
                 "CreateDateTime datetime,CommitDateTime datetime," +
                 "PrjDec varchar(100),PrjState varchar(100)," +
                 "PrjType varchar(100),SubjectVal varchar(200))",
                 strTblName);
            }
            // Every exception in the creation steps is only written to the debug log. The return
            // value is unaffected.
            try
            {
                //主表
                if (!m_BaseOleDb.IsExitTab(strTblName))
                {
                    DebugTool.yDebugStr("表格" + strTblName + "不存在，程序创建。");
                    m_BaseOleDb.ExecSql(strSql);
                }
                else
                {
                    DebugTool.yDebugStr("表格" + strTblName + "已存在");
                }

                //索引辅助
                if (m_strDbType == "ORACLE")
                {
                    //触发器
                    if (!AlterCommonOper.IsTriggerExist(m_BaseOleDb, strTrggerName))
                    {
                        DebugTool.yDebugStr("不存在存储过程" + strTrggerName);
                        // The trigger runs before each insert and selects SEQ_ALTERPRJ.nextval
                        // into :new.PrjID, so any value an INSERT supplies for PrjID is replaced.
                        strSql = String.Format("create or replace trigger  {0} " +
                          " before insert on {1} for each row" +
                          " begin select {2}.nextval into:new.{3} from dual; end {4};",
                         strTrggerName, strTblName, strSeqName, "PrjID", strTrggerName);
                        m_BaseOleDb.ExecSql(strSql);
                    }

                    //序列
                    if (!AlterCommonOper.IsSequenceExist(m_BaseOleDb, strSeqName))
                    {
                        DebugTool.yDebugStr("不存在序列" + strSeqName);
                        // The sequence starts at 1, increases by 1 and caches 20 values. In
                        // Oracle, cached values lost on restart leave gaps, so PrjID values need
                        // not be consecutive.
                        strSql = string.Format("create sequence  {0} minvalue 1 maxvalue 1000000000000000000000000000" +
                          " start with 1 increment by 1 cache 20", strSeqName);
                        m_BaseOleDb.ExecSql(strSql);
                    }

                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());
            }



            // The result is always true past the connection check, whatever happened inside the
            // try block.
            return true;
        }

        /// <summary>
        /// 创建变更动作表
        /// ALTERACT
        /// </summary>
        /// <returns></returns>
        public bool CreateActTbl()
        {
            // Creates ALTERACT, one row per change action, with the same pattern as CreatePrjTbl.
            // Oracle gets a trigger filling ActID from SEQ_ALTERACT.
            DebugTool.yDebugStrTime("创建变更动作表");

            string strTblName = "ALTERACT";
            string strSeqName = "SEQ_" + strTblName;
            string strTrggerName = "TRG_" + strTblName;
            string strSql = "";

            if (m_BaseOleDb == null || !m_BaseOleDb.m_isConnecValid)
                return false;


            if (m_strDbType == "ORACLE")
            {
                // The columns are ActID (key), PrjID, ActName, AlterType, ActDateTime, ActUser and
                // ActLayerName (250 chars). GetAllActIdsByXmmc joins this table to ALTERPRJ on
                // PrjID.
                strSql = String.Format("create table {0}({1} int primary key,{2} int,{3} varchar2(100),{4} varchar2(100),{5} date,{6} varchar2(100),{7} varchar2(250))",
                strTblName, "ActID", "PrjID", "ActName", "AlterType", "ActDateTime", "ActUser", "ActLayerName");
            }

            else if (m_strDbType == "SQL SERVER")
            {
                strSql = string.Format("create table {0}({1} int primary key identity,{2} int,{3} varchar(100),{4} varchar(100),{5} datetime,{6} varchar(100),{7} varchar(250))",
                    strTblName, "ActID", "PrjID", "ActName", "AlterType", "ActDateTime", "ActUser", "ActLayerName");
            }

            else if (m_strDbType == "ACCESS")
            {
                strSql = String.Format("create table {0}({1} counter primary key,{2} int,{3} varchar(100),{4} varchar(100),{5} datetime,{6} varchar(100),{7} varchar(250))",
                strTblName, "ActID", "PrjID", "ActName", "AlterType", "ActDateTime", "ActUser", "ActLayerName");

            }

            // As in CreatePrjTbl, failures inside the try block are logged and the method still
            // returns true.
            try
            {

                DebugTool.yDebugStrTime("进入判断是否ORACLE");

                //主表
                if (!m_BaseOleDb.IsExitTab(strTblName))
                {
                    DebugTool.yDebugStrTime("表格" + strTblName + "不存在，程序创建。");
                    m_BaseOleDb.ExecSql(strSql);
                }
                else
                {
                    DebugTool.yDebugStr("表格" + strTblName + "已存在。");
                }

                //索引辅助
                if (m_strDbType == "ORACLE")
                {
                    // Trigger and sequence are each created only when AlterCommonOper reports them
                    // missing, so repeated calls of Init do not recreate them.
                    DebugTool.yDebugStr("是ORACLE");
                    //触发器
                    if (!AlterCommonOper.IsTriggerExist(m_BaseOleDb, strTrggerName))
                    {
                        DebugTool.yDebugStrTime("不存在存储过程" + strTrggerName);
                        // The trigger text differs from the ALTERPRJ one only in the table,
                        // sequence and the ActID column it fills.
                        strSql = String.Format("create or replace trigger  {0} " +
                          " before insert on {1} for each row" +
                          " begin select {2}.nextval into:new.{3} from dual; end {4};",
                         strTrggerName, strTblName, strSeqName, "ActID", strTrggerName);
                        m_BaseOleDb.ExecSql(strSql);
                    }

                    //序列
                    if (!AlterCommonOper.IsSequenceExist(m_BaseOleDb, strSeqName))
                    {
                        DebugTool.yDebugStrTime("不存在序列" + strSeqName);
                        strSql = string.Format("create sequence  {0} minvalue 1 maxvalue 1000000000000000000000000000" +
                          " start with 1 increment by 1 cache 20", strSeqName);
                        m_BaseOleDb.ExecSql(strSql);
                    }

                }

            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());
            }

            // A true result means only that the connection was valid when the method started.
            return true;
        }

        /// <summary>
        /// 创建变更动作关联表
        /// ALTERACTREL
        /// </summary>
        /// <returns></returns>
        public bool CreateActRelTbl()
        {
            // Creates ALTERACTREL with no key and no numbering. The table's existence is checked
            // before the SQL is built, so an existing table returns true at once.
            DebugTool.yDebugStrTime("创建变更动作关联表");

            string strTblName = "ALTERACTREL";

            if (m_BaseOleDb == null || !m_BaseOleDb.m_isConnecValid)
                return false;

            //已存在就退出
            if (m_BaseOleDb.IsExitTab(strTblName))
            {
                // The early return means a table with a different column layout is never altered
                // here.
                DebugTool.yDebugStrTime("表格" + strTblName + "已存在");
                return true;
            }

            DebugTool.yDebugStrTime("表格" + strTblName + "不存在，程序创建。");

            // If m_strDbType matches none of the three branches, strSql stays empty when ExecSql
            // runs.
            string strSql = "";

            if (m_strDbType == "ORACLE")
            {
                // Each row pairs an ActID with ACTRELBEFORE and ACTRELAFTER text of up to 255
                // characters. The layout is the same in all three dialects.
                strSql = String.Format("create table {0}(ActID int,ACTRELBEFORE varchar2(255),ACTRELAFTER varchar2(255))",
                strTblName);
            }

            else if (m_strDbType == "SQL SERVER")
            {
                strSql = string.Format("create table {0}(ActID int,ACTRELBEFORE varchar(255),ACTRELAFTER varchar(255))",
                strTblName);
            }

            else if (m_strDbType == "ACCESS")
            {
                strSql = String.Format("create table {0}(ActID int,ACTRELBEFORE varchar(255),ACTRELAFTER varchar(255))",
                strTblName);
            }

            try
            {
                // The exception is logged, and true is returned below either way.
                m_BaseOleDb.ExecSql(strSql);
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(ex.ToString());
            }

            return true;
        }

        /// <summary>
        /// 2015年1月15日  变更范围相关表  ALTERBGFW 
        /// </summary>
        /// <returns></returns>
        public bool CreateActBGFWTbl()
        {
            // Creates ALTERBGFW, which links an action to a drawn change boundary. Rows carry
            // ActID, DsName, OID, XMMC and UndoActID. It follows the same exists-then-return-true
            // pattern as CreateActRelTbl.
            DebugTool.yDebugStrTime("创建变更范围关联表");

            string strTblName = "ALTERBGFW";

            string strSql = "";

            if (m_BaseOleDb == null || !m_BaseOleDb.m_isConnecValid)
                return false;

            //已存在就退出
            if (m_BaseOleDb.IsExitTab(strTblName))
            {
                DebugTool.yDebugStrTime("表格" + strTblName + "已存在");
                return true;
            }

            DebugTool.yDebugStrTime("表格" + strTblName + "不存在，程序创建。");

            if (m_strDbType == "ORACLE")
            {
                // DsName is later opened as a feature class URL by DeleteBGFWHis. XMMC is matched
                // with LIKE in GetAllActIdsByXmmc. UndoActID is written by UpdateBgfwUndoId, reset
                // to -1 by ResetBGFWRelatedActId and read by LoadCancelActId.
                strSql = String.Format("create table {0}(ActID int,DsName varchar2(255),OID int,XMMC varchar2(255),UndoActID int)",
                strTblName);
            }

            else if (m_strDbType == "SQL SERVER")
            {
                strSql = string.Format("create table {0}(ActID int,DsName varchar(255),OID int,XMMC varchar(255),UndoActID int)",
                strTblName);
            }

            else if (m_strDbType == "ACCESS")
            {
                strSql = String.Format("create table {0}(ActID int,DsName varchar(255),OID int,XMMC varchar(255),UndoActID int)",
                strTblName);

            }

            try
            {
                // Errors are logged only, and the method returns true regardless.
                m_BaseOleDb.ExecSql(strSql);

            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(ex.ToString());
            }

            return true;
        }

        
        /// <summary>
        /// 2014年9月23日  变更范围相关表  ALTERBGFW 
        /// 撤销边界后，需将引用该范围的图斑做撤销图斑处理，重新统计时将以该范围追溯的变化图斑都统计一遍
        /// </summary>
        /// <param name="ActId"></param>
        /// <param name="OID"></param>
        public void AlterBoundaryCancel(long ActId, long OID,string strUrl,ref long undoActId)
        {
            // Returns without doing anything for a blank URL or for an ActId or OID below 1.
            if (string.IsNullOrWhiteSpace(strUrl) || ActId < 1 || OID < 1)
                return;

            // A positive undoActId marks the boundary as already cancelled. Callers pass -1 or 0,
            // the values LoadCancelActId returns, to allow a new cancellation.
            if (undoActId > 0) //无需重复撤销
                return;


            // The current undoActId is copied into the info object as well as passed by reference
            // below.
            AlterBoundInfo info = new AlterBoundInfo()
            {
                ActId = ActId,OID = OID,strUrl = strUrl,UndoActID = undoActId
            };

            AlterBoundCancel alterBoundCancel = new AlterBoundCancel(info);
            // Begin receives undoActId by ref, so the caller's variable ends up holding whatever
            // value Begin writes.
            alterBoundCancel.Begin(ref undoActId);
        }

        /// <summary>
        /// 获取图斑关联的变更范围撤销所用撤销动作ID
        /// </summary>
        /// <param name="ActId"></param>
        /// <param name="OID"></param>
        public long LoadCancelActId(long ActId, long OID )
        {
            // Looks up UndoActID for one ALTERBGFW row matched on both OID and ActID. It returns
            // -1 for an invalid connection, for ids below 1 or when no row matches.
            if (m_BaseOleDb == null || !m_BaseOleDb.m_isConnecValid)
                return -1;

            if (ActId < 1 || OID < 1)
                return -1;

            //取撤销动作ID
            string sqlUndo = string.Format(
                "select {0} from {1} where {2}={3} and {4}={5}", 
                "UndoActID", "ALTERBGFW", "OID", OID, "ActID", ActId
                );

            // The ids are formatted straight into the SQL, for example "select UndoActID from
            // ALTERBGFW where OID=12 and ActID=3". Only the first returned row is used.
            DataRow[] rows = m_BaseOleDb.GetDataRow(sqlUndo);
            if (rows == null || rows.Length == 0)
                return -1;

            long undoActId = -1;

            // The cell is turned into a string here, so a database null reaches the parse below as
            // an empty string.
            object vv = rows[0]["UndoActID"].ToString();
            if (!(vv is DBNull) && vv != null)
            {
                // long.TryParse sets its out value to 0 on failure, so an empty or non-numeric
                // UndoActID yields 0 rather than -1.
                long.TryParse(vv.ToString(), out undoActId);
            }

            // Callers such as AlterBoundaryCancel treat any value not above 0 as "not yet
            // cancelled".
            return undoActId;
        }

        /// <summary>
        /// 2015年3月23日  跟新变更范围表中撤销动作ID
        /// </summary>
        /// <param name="info"></param>
        /// <param name="undoActId"></param>
        public bool UpdateBgfwUndoId(AlterBoundInfo info, long undoActId)
        {
            // Writes undoActId into the ALTERBGFW row matching info.OID and info.ActId. It returns
            // false, with no SQL run, for null info, an undo id below 1, ids below 1 or an invalid
            // connection.
            if (info == null || undoActId < 1)
                return false;

            var ActId = info.ActId;
            var OID = info.OID;

            if (ActId <1 || OID < 1)
                return false;

            if (m_BaseOleDb == null || !m_BaseOleDb.m_isConnecValid)
                return false;

            // The statement is built in two parts, for example "update ALTERBGFW set UndoActID=5"
            // plus " where OID=12 and ActID=3".
            string sqlUndo = string.Format(
                "update {0} set {1}={2}","ALTERBGFW","UndoActID", undoActId
                );

            sqlUndo +=
                string.Format(" where {0}={1} and {2}={3}", "OID", OID, "ActID", ActId);

            // The result is whatever ExecSql reports. It does not check how many rows changed.
            var ok = m_BaseOleDb.ExecSql(sqlUndo);

            return ok;
        }

        /// <summary>
        /// 2015年3月24日 定位到边界
        /// </summary>
        /// <param name="strBgfwUrl"></param>
        /// <param name="oid"></param>
        public void JumpBoundaryOfBGFW(string strBgfwUrl, long oid)
        {
            // Opens the boundary class at strBgfwUrl, fetches feature oid and flashes its outline
            // on the map. It returns silently for a blank URL, an oid below 1, a failed open or a
            // missing geometry.
            if (string.IsNullOrWhiteSpace(strBgfwUrl) || oid < 1)
                return;

            // This is a separate SFeatureCls instance owned by this method, so it is closed and
            // disposed on every exit path after a successful open.
            SFeatureCls sfClsBgfw = new SFeatureCls();
            var ok = sfClsBgfw.Open(strBgfwUrl);
            if (!ok)
            {
                sfClsBgfw.Dispose();
                return;
            }

            // A failed open only disposes, but once the open succeeds every exit both closes and
            // disposes.
            IGeometry geom = sfClsBgfw.GetGeometry(oid);
            if (geom == null)
            {
                sfClsBgfw.Close();
                sfClsBgfw.Dispose();
                return;
            }

            // The map control argument is passed as null and only the geometry is supplied.
            MultiAlterOperNew.FlashWithGeometryBnd(null, geom);
            
            // Cleanup comes after the flash call, so the geometry is used while the class is still
            // open.
            sfClsBgfw.Close();
            sfClsBgfw.Dispose();
        }

        /// <summary>
        /// 初始化
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool Init()
        {
            // Reads the connection string and database type from the current application,
            // connects, then makes sure all four change tables exist.
            DebugTool.yDebugStr("进入变更管理ini");
            IApplication tempApp = BaseGlobalOper.bridadorGetCurApplication();
            //1.读取ini
            m_strConn = BaseGlobalOper.bridadorGetCurConnectionStr(tempApp);
            // m_strDbType must be exactly "ORACLE", "SQL SERVER" or "ACCESS" for the Create
            // methods to build any SQL.
            m_strDbType = BaseGlobalOper.bridadorGetCurConnectionType(tempApp);

            // This is the only point where Init reports failure. The table creation results below
            // are ignored.
            if (string.IsNullOrEmpty(m_strConn) || string.IsNullOrEmpty(m_strDbType))
                return false;

            //2.连接数据库
            m_BaseOleDb = new CBaseOleDb("", m_strConn);


            //3.创建项目表
            CreatePrjTbl();
            // The order matters only for readability: each Create method checks existence on its
            // own and does not depend on the others.
            CreateActTbl();
            CreateActRelTbl();
            CreateActBGFWTbl();

            // True means settings were found. The connection itself may still be invalid, in which
            // case each Create method returned false.
            return true;

        }

        /// <summary>
        /// 初始化
        /// 
        /// </summary>
        /// <returns></returns>
        public bool InitCompoUnion(string strCon)
        {
            //1.读取连接串
            if (string.IsNullOrWhiteSpace(strCon))
            {
                // A blank string leaves the existing connection fields untouched.
                return false;
            }
            // Unlike Init, the type is inferred from the provider text in the connection string
            // instead of being read from application settings.
            m_strConn = strCon;
            if (!string.IsNullOrEmpty(m_strConn))
            {
                // The checks run in sequence and a later match overwrites an earlier one. With no
                // match, m_strDbType keeps whatever value it already had.
                if (m_strConn.Contains("Provider=OraOLEDB.Oracle.1")) m_strDbType = "ORACLE";
                if (m_strConn.Contains("Provider=SQLOLEDB.1")) m_strDbType = "SQL SERVER";
                // Both the Jet 4.0 and ACE 12.0 providers map to ACCESS, for example
                // "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=a.accdb".
                if (m_strConn.Contains("Provider=Microsoft.Jet.OLEDB.4.0") || m_strConn.Contains("Provider=Microsoft.ACE.OLEDB.12.0"))
                    m_strDbType = "ACCESS";
            }
            //2.连接数据库
            m_BaseOleDb = new CBaseOleDb("", m_strConn);


            //3.创建项目表
            CreatePrjTbl();
            // Only ALTERPRJ, ALTERACT and ALTERACTREL are created on this path. ALTERBGFW is not
            // created here, unlike in Init.
            CreateActTbl();
            CreateActRelTbl();

            // Returns true for any non-blank input, whether or not the connection opened.
            return true;

        }

        /// <summary>
        /// Read-only view of the connection string last set by Init or InitCompoUnion.
        /// </summary>
        public string StrConnection
        {
            get { return m_strConn; }
        }

        

        /// <summary>
        /// 的基类
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // These three overrides add nothing; equality and hashing stay those of the base
            // class.
            return base.GetHashCode();
        }

        /// <summary>
        /// 的基类
        /// </summary>
        /// 

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// 的基类
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }


        #region 代码统改
        /// <summary>
        /// 加载项目面板
        /// </summary>
        public override List<string> GetCurCalInfos()
        {
            // Always null, so callers must handle a null list.
            return null;
        }

        /// <summary>
        /// Gathers the layer codes of every adjusted project document without duplicates. It
        /// returns an empty list, never null, when no document operator or project info exists.
        /// </summary>
        public override List<string> GetAllCalInfos()
        {
            // Any flashing on the current map control is stopped before the list is built.
            MapControl m_MapControl = BaseGlobalOper.bridadorGetCurMapCtrl();
            if (m_MapControl != null)
            {
                m_MapControl.EndFlash();
            }
            List<string> resLst = new List<string>();
            // Only the presence of BridadorFrame.PrjDocOperator is checked; the list itself comes
            // from the static BridadorDocOperator.AdjustedPrjInfo.
            if (BridadorFrame.PrjDocOperator != null)
            {
                var lstInfo = BridadorDocOperator.AdjustedPrjInfo;
                if (lstInfo != null && lstInfo.Count > 0)
                {
                    foreach (var prjinfo in lstInfo)
                    {
                        var lstLyr = prjinfo.LyrInfosEx();
                        // TrimStart removes every leading 'D', not just one, so "DD01" becomes
                        // "01" and "D12" becomes "12".
                        var layerCodes = lstLyr.Select(g => g.TrimStart('D'));
                        foreach (var code in layerCodes)
                        {
                            resLst.Add(code);
                        }
                    }
                }
            }
            // Distinct keeps the first occurrence of each code in the order the projects were
            // listed.
            resLst = resLst.Distinct().ToList(); 
            return resLst;
        }


        #region 地图网格控制

        /// <summary>
        /// 设置当前地图显示，显示表达式的记录
        /// </summary>
        /// <param name="strExp"></param>
        public override void SetMapExpress(string strExp)
        {
            // Passes the caller's expression unchanged to AlterCommonOper for the current
            // application's map.
            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            AlterCommonOper.SetMapExpress(map, strExp);
            return;
        }

        /// <summary>
        /// 所有的
        /// </summary>
        public override void GoAll()
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            // An empty expression is passed. DelActGraphic calls this first so that no state
            // filter remains set on the map.
            AlterCommonOper.SetMapExpress(map, "");
        }

        /// <summary>
        /// 原始的
        /// </summary>
        public override void GoCur()
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            // Shows only records whose from_stateid is 0.
            AlterCommonOper.SetMapExpress(map, "from_stateid = 0");
        }
        /// <summary>
        /// 当前的
        /// </summary>
        public override void GoOrg()
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            // Shows only records whose to_stateid equals 100000000, the value the other filters
            // treat as having no upper state.
            AlterCommonOper.SetMapExpress(map, "to_stateid = 100000000");

        }

        /// <summary>
        /// 当前的用新的对象
        /// </summary>
        public override void GoAlterCur()
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            // Combines the two conditions: from_stateid is 0 and to_stateid is below 100000000.
            AlterCommonOper.SetMapExpress(map, "from_stateid = 0 and to_stateid < 100000000 ");
        }

        /// <summary>
        /// 原始修编的
        /// </summary>
        public override void GoAlterOrg()
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            // from_stateid must be above 0 while to_stateid is still 100000000.
            AlterCommonOper.SetMapExpress(map, "from_stateid > 0 and to_stateid = 100000000 ");

        }

        /// <summary>
        /// 显示动作的变更结果
        /// </summary>
        /// <param name="ActID"></param>
        public override void ViewActCur(int ActID)
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());

            // For ActID 5 the expression is "(from_stateid > 5 or from_stateid = 0) and
            // (to_stateid <= 5 or to_stateid =100000000)". A record ending at state 5 is included,
            // and one starting at state 5 is excluded.
            string strExp = string.Format("({0} > {1} or {2} = {3}) and ({4} <= {5} or to_stateid =100000000)",
                "from_stateid", ActID, "from_stateid", 0, "to_stateid", ActID);
            AlterCommonOper.SetMapExpress(map, strExp);
            return;
        }

        /// <summary>
        /// 原始修编的
        /// </summary>
        /// <param name="ActID"></param>
        public override void ViewActOrg(int ActID)
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());

            // The mirror of ViewActCur: for ActID 5 a record with from_stateid 5 passes, and one
            // with to_stateid 5 fails because the test is < 5.
            string strExp = string.Format("({0} >= {1} or {2} = {3}) and ({4} < {5} or to_stateid =100000000)",
                "from_stateid", ActID, "from_stateid", 0, "to_stateid", ActID);
            AlterCommonOper.SetMapExpress(map, strExp);
            return;

        }

        /// <summary>
        /// 原始修编的
        /// </summary>
        /// <param name="ActID"></param>
        public override void ViewActCurPart(int ActID)
        {
            // This and the following view overrides, and UpdatePrjSubInfo, are empty and change
            // nothing on the map or in the database.
            return;
        }

        /// <summary>
        /// 原始修编的
        /// </summary>
        /// <param name="ActID"></param>
        public override void ViewActOrgPart(int ActID)
        {
            return;
        }

        /// <summary>
        /// 原始修编的
        /// </summary>
        /// <param name="ActID"></param>
        public override void ViewPrjCur(int ActID)
        {
            return;
        }

        /// <summary>
        /// 原始修编的
        /// </summary>
        /// <param name="ActID"></param>
        public override void ViewPrjOrg(int ActID)
        {
            return;
        }

        /// <summary>
        /// 原始修编的
        /// </summary>
        /// <param name="ActID"></param>
        public override void ViewPrjCurPart(int ActID)
        {
            return;
        }

        /// <summary>
        /// 原始修编的
        /// </summary>
        /// <param name="ActID"></param>
        public override void ViewPrjOrgPart(int ActID)
        {
            return;
        }

        #endregion

        /// <summary>
        /// 2014年9月25日 都是更新项目子表里的数据
        /// 包括（项目状态、分类码）
        /// </summary>
        /// <param name="prjInfo"></param>
        public override void UpdatePrjSubInfo(AlterPrj prjInfo)
        {
            return;
        }

        #endregion


        #region 变更项目操作框

        /// <summary>
        /// 单击里面的新建项目
        /// </summary>
        public override AlterPrj NewPrjDlg()
        {
            // Selection is only enforced when there is at least one adjusted project. With a null
            // or empty list the dialog opens without a selected drawing.
            if (BridadorDocOperator.AdjustedPrjInfo != null && BridadorDocOperator.AdjustedPrjInfo.Count > 0)
            {
                if (BridadorDocOperator.CurSelectPrjInfo == null  )
                {
                    XtraMessageBox.Show("当前没有选中图件,无法新建项目");
                    return null;
                }
            }
            // Passing null starts the dialog with no existing project data.
            FrmNewPrj dlg = new FrmNewPrj(null);
            dlg.ShowDialog();
            // Returns whatever the modal dialog left in m_PrjInfo when it closed.
            return dlg.m_PrjInfo;

        }

        /// <summary>
        /// 更新项目
        /// </summary>
        /// <param name="lPrjId"></param>
        public override AlterPrj UpdatePrjDlg(long lPrjId = 0)
        {
            // Loads one ALTERPRJ row through the base GetTableRecord, copies it into an AlterPrj
            // and opens the edit dialog on it. It returns null without a dialog when no row
            // matches lPrjId.
            DataTable prjTable = null;

            string strWhere = string.Format("{0} = {1}", "PrjID", lPrjId);
            // The filter is built as "PrjID = 7" for lPrjId 7. The default of 0 matches no row
            // under any of the three numbering schemes, which start at 1.
            GetTableRecord("ALTERPRJ", ref prjTable, strWhere);


            AlterPrj prjData = null;
            //获取当前数据
            if (prjTable != null && prjTable.Rows.Count > 0)
            {
                prjData = new AlterPrj();
                prjData.strName = prjTable.Rows[0]["PrjName"].ToString().Trim();
                prjData.prjState = prjTable.Rows[0]["PrjState"].ToString().Trim();
                prjData.lPrjID = lPrjId;
                prjData.prjDes = prjTable.Rows[0]["PrjDec"].ToString().Trim();
                prjData.strAlterType = prjTable.Rows[0]["AlterType"].ToString().Trim(); ;
                prjData.prjDes = prjTable.Rows[0]["PrjDec"].ToString().Trim();
                // The column is cast directly to DateTime, so it must hold a date value.
                prjData.CreateDate = (DateTime)prjTable.Rows[0]["CreateDateTime"];
                prjData.CreateUser = prjTable.Rows[0]["CreateUser"].ToString().Trim();
                prjData.strCalInfo = prjTable.Rows[0]["SubjectVal"].ToString().Trim();
                // BGJLH is not among the columns CreatePrjTbl makes, so it is read only when the
                // table has been given that column by other means.
                if (prjTable.Columns.Contains("BGJLH"))
                {
                    prjData.strBGJLH = prjTable.Rows[0]["BGJLH"].ToString().Trim();
                }
            }
            else
            {
                return null;
            }

            FrmNewPrj dlgNewPrj = new FrmNewPrj(prjData);
            dlgNewPrj.ShowDialog();
            return dlgNewPrj.m_PrjInfo;

        }

        /// <summary>
        /// 新的变更对比方法
        /// </summary>
        /// <param name="lActID"></param>
        public override bool ShowCompareAlter(AlterAct lActID)
        {
            // Builds one AlterItemParam from every layer in the action's '|'-separated layer list
            // and shows the comparison dialog. Afterwards it puts back each layer's original
            // display expression. It returns false only when the action has no layer names.
            string strLayerName = lActID.strLayerName;
            //加载变更动作参数
            AlterItemParam alterParam = new AlterItemParam();
            if (!string.IsNullOrEmpty( strLayerName))
            {
                // Each entry is either a bare layer name or "classify-info;layer-name". Entries
                // with a ';' are resolved through the classify info, the rest by name on the
                // current map.
                string[] ayaLayer = strLayerName.Split('|');
                // This array is indexed in step with ayaLayer, so the restore loop can put each
                // saved expression back on the layer it came from.
                string[] ayaOldExpress = new string[ayaLayer.Length];

                //循环获取数据层
                string str = null;
                string strTemp = null;
                //分类编码
                string[] strDSAndLyr = null;
                string strCalInfo = null;
                MapLayer mapLyr = null;
                //读取图层数据
                for (int i = 0; i < ayaLayer.Length; i++)
			    {
                    str =  ayaLayer[i];
                    strTemp = str;
                    //将地类图斑改成地类（图斑）
                    str = AlterCommonOper.ModifyLyrName(str);

                    DebugTool.yDebugStr(i + " : " + strTemp);
                    // The split uses the raw entry, while the name passed to the lookup is the
                    // ModifyLyrName result.
                    strDSAndLyr = strTemp.Split(';');
                    
                    if (strDSAndLyr.Length > 1)
                    {
                        strCalInfo = strDSAndLyr[0];
                        mapLyr = AlterCommonOper.GetLayerByCalInfo(strCalInfo , str);
                    }
                    else
                    {
                        mapLyr = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(), str, true);
                    }

                    // The dictionary key becomes "classify-info;modified-name" whenever strCalInfo
                    // is set, otherwise just the modified name.
                    if (!string.IsNullOrEmpty(strCalInfo))
                    {
                        strTemp = strCalInfo + ";" + str;
                    }
                    else
                    {
                        strTemp = str;
                    }
 

                    // Unresolved layers are skipped, leaving their slot in ayaOldExpress null.
                    if (mapLyr == null)
                        {
                            continue;
                        }

                    DebugTool.yDebugStr("URL : " + mapLyr.GetData().URL);
                            
                        IBasCls cls = mapLyr.GetData();
                        if (cls is IVectorCls)
                        {
                            // The current expression is saved and then cleared, so the comparison
                            // sees every state of the layer's features.
                            AlterCommonOper.GetLyrExpress(mapLyr, ref ayaOldExpress[i]);
                            AlterCommonOper.SetLyrExpress(mapLyr, "");
                            IVectorCls tempCls = cls as IVectorCls;
                            // Dictionary.Add throws ArgumentException if two entries produce the
                            // same key.
                            alterParam.dicVectCls.Add(strTemp, cls as IVectorCls);
                        }
			    }

                alterParam.lAlterNum = lActID.lActID;
                alterParam.strAlterName = lActID.strActName;
                // The dialog is modal, so the restore loop below runs only after the user closes
                // it.
                AlterCompareForm frm = new AlterCompareForm(alterParam);
                frm.Visible = false;
                frm.ShowDialog();

                //视图归位
                for (int i = 0; i < ayaLayer.Length; i++)
			    {
                    // Layers are resolved again rather than cached, using the same rules as the
                    // first loop.
                    str =  ayaLayer[i];
                    strTemp = str;
                    //将地类图斑改成地类（图斑）
                    str = AlterCommonOper.ModifyLyrName(str);

                    strDSAndLyr = strTemp.Split(';');
                    if (strDSAndLyr.Length > 1)
                    {
                        mapLyr = AlterCommonOper.GetLayerByCalInfo(strDSAndLyr[0], str);
                    }
                    else
                    {
                        mapLyr = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(),str,true);
                    }

                        if (mapLyr != null)
                        {
                            IBasCls cls = mapLyr.GetData();
                            if (cls is IVectorCls)
                            {
                                // Only vector layers get their expression back, matching the first
                                // loop where only vector layers had theirs cleared.
                                AlterCommonOper.SetLyrExpress(mapLyr, ayaOldExpress[i]);
                            }
                        }   
			    }
                
                // True once the dialog has been shown, even if no layer resolved and the
                // dictionary was empty.
                return true;
            }
            else
            {
                return false;
            }


        }

        /// <summary>
        /// 变更动作对比，根据变更范围查询出落在范围内的图斑
        /// </summary>
        /// <param name="actId"></param>
        /// <param name="strUrl"></param>
        /// <param name="oid"></param>
        public  bool ShowCompareAlter(long actId, string strUrl, long oid)
        {
            // Compares, inside one drawn change boundary, the parcel features tied to actId. First
            // it selects features with FROM_STATEID = actId that overlap the boundary. Then it
            // selects features with TO_STATEID = actId that overlap the combined outline of the
            // first set, copies both into a temporary class and shows it in the comparison dialog.
            if (actId < 1 || oid < 1 || string.IsNullOrWhiteSpace(strUrl))
                return false;

            SFeatureCls actionCls = null;
            SFeatureCls bgfwCls = new SFeatureCls();
            // The boundary class is opened from the URL on its own instance; each early exit
            // closes and disposes it.
            bool flag = bgfwCls.Open(strUrl);
            if (!flag)
            {
                bgfwCls.Dispose();
                return false;
            }

            IGeometry geoDrawed = bgfwCls.GetGeometry(oid);
            if (geoDrawed == null)
            {
                bgfwCls.Close();
                bgfwCls.Dispose();
                return false;
            }

            // The layer named 地类图斑 on the current map supplies only a URL. A second SFeatureCls is
            // opened on that URL so this method can close it independently.
            SFeatureCls sfClsGeoChang = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (sfClsGeoChang == null)
            {
                bgfwCls.Close();
                bgfwCls.Dispose();
                return false;
            }

            actionCls = new SFeatureCls();
            flag = actionCls.Open(sfClsGeoChang .URL);
            if (!flag)
            {
                bgfwCls.Close();
                bgfwCls.Dispose();
                actionCls.Dispose();
                return false;
            }

            //变更范围再变更后图层中查询
            IVectorCls vecChgPre = null;
            RecordSet rcd = null;
            RecordSet rcdAfter = null;
            // q1 combines a spatial test against the boundary with the attribute filter
            // "FROM_STATEID=<actId>".
            QueryDef q1 = new QueryDef();
            q1.CursorType = SetCursorType.cFORWARD;
            q1.SetSpatial(geoDrawed, SpaQueryMode.cSPATIALITEM);
            // For actId 8 the filter is "FROM_STATEID=8".
            q1.Filter = string.Format("{0}={1}", "FROM_STATEID", actId);

            // def2 gets its attribute filter now, but its spatial geometry is set only after the
            // combined polygon is built.
            QueryDef def2 = new QueryDef();
            def2.CursorType = SetCursorType.cFORWARD;
            def2.Filter = string.Format("{0}={1}", "TO_STATEID", actId);
            rcd = actionCls.Select(q1);

            // An empty first query is only logged; the method still falls through to cleanup and
            // returns true.
            if (rcd == null || rcd.Count == 0)
            {
                DebugTool.yDebugStr("查询变更前图斑失败!");
            }
            else
            {
                List<IGeometry> lstGeos1 = new List<IGeometry>();
                List<long> lstOids1 = new List<long>();

                rcd.MoveFirst();
                while (rcd.IsEOF == false)
                {
                    if (rcd.IsEOF)
                    {
                        break;
                    }

                    IGeometry geotemp = rcd.Geometry;
                    // Only single GeoPolygon records are tested, so multi-part GeoPolygons records
                    // are skipped in this loop.
                    if (geotemp is GeoPolygon)
                    {
                        // A feature is kept only when its intersection with the boundary comes
                        // back as GeoPolygon or GeoPolygons. Intersections of any other geometry
                        // type drop the feature.
                        IGeometry geo0 = (geotemp as GeoPolygon).Intersection(geoDrawed);
                        if (geo0 is GeoPolygon || geo0 is GeoPolygons)
                        {
                            lstOids1.Add(rcd.CurrentID);
                            lstGeos1.Add(geotemp);
                        }
                    }

                    rcd.MoveNext();
                }

                if (lstOids1 == null || lstOids1.Count == 0)
                {
                    DebugTool.yDebugStr("查询变更前图斑失败!");
                }
                else
                {
                    // The selected features are copied into a temporary vector class, and the
                    // after-state features are later added to that same class.
                    vecChgPre = BaseClsOper.bridadorGetTempClsFromCls(actionCls as IVectorCls, lstOids1);
                    if (vecChgPre == null || vecChgPre.Count == 0)
                    {
                        DebugTool.yDebugStr("获取变更前信息失败!");
                    }
                    else
                    {
                        // CreateBigPolygon chains the vertices of every copied feature into one
                        // polygon, which then serves as the spatial filter for the second query.
                        GeoPolygon geoBig2 = CreateBigPolygon(vecChgPre as SFeatureCls);
                        if (geoBig2 == null)
                        {
                            DebugTool.yDebugStr("查询变更后图形失败");
                        }
                        else
                        {
                            // The second query tests features against that combined polygon, not
                            // against the original boundary.
                            def2.SetSpatial(geoBig2, SpaQueryMode.cSPATIALITEM);

                            rcdAfter = actionCls.Select(def2);

                            if (rcdAfter == null || rcdAfter.Count == 0)
                            {
                                DebugTool.yDebugStr("查询变更后图斑失败");
                            }
                            else
                            {
                                List<long> lstOids2 = new List<long>();

                                rcdAfter.MoveFirst();

                                while (rcdAfter.IsEOF == false)
                                {
                                    if (rcdAfter.IsEOF)
                                    {
                                        break;
                                    }

                                    IGeometry geotemp = rcdAfter.Geometry;

                                    if (geotemp is GeoPolygon)
                                    {
                                        bool bIntersect = false;
                                        // Same area-overlap rule as the first loop, but the
                                        // combined polygon is the left operand here.
                                        IGeometry geo0 = geoBig2.Intersection(geotemp);
                                        if (geo0 is GeoPolygon || geo0 is GeoPolygons)
                                        {
                                            bIntersect = true;
                                        }

                                        if (bIntersect)
                                        {
                                            lstOids2.Add(rcdAfter.CurrentID);
                                        }
                                    }

                                    rcdAfter.MoveNext();
                                }

                                lstGeos1.Clear();
                                if (lstOids2 == null || lstOids2.Count == 0)
                                {
                                    DebugTool.yDebugStr("查询变更后图斑失败!");
                                }
                                else
                                {
                                    // The TO_STATEID features are copied into vecChgPre, so one
                                    // class holds both sets for the dialog.
                                    bool brst = BaseClsOper.bridadorClsCopy(vecChgPre, actionCls as IVectorCls, lstOids2, false, false);
                                    if (!brst)
                                    {
                                        DebugTool.yDebugStr("获取变更前后信息失败");
                                    }
                                    else
                                    {
                                        //图例参数统改
                                        MapLayer lyr = BaseGlobalOper.bridadorMapCurGetLayer("地类图斑");
                                        if (lyr != null)
                                        {
                                            // Legend parameters are applied only when the layer
                                            // exists and the task yields a legend file. The
                                            // symbols are keyed on the field 地类编码.
                                            ClsInfoModifyTask task = new ClsInfoModifyTask(lyr);
                                            task.UniqueField = "地类编码";
                                            // A legend failure is logged but does not stop the
                                            // dialog from opening.
                                            if (!string.IsNullOrEmpty(task.LegendLayerFile) && !string.IsNullOrEmpty(task.UniqueField))
                                            {
                                                DebugTool.yDebugStr("正在图例参数统改");
                                                BridadorLegendLayer legendLayer = new BridadorLegendLayer(task.LegendLayerFile);
                                                var edtsucc = legendLayer.CopyGeomInfoToVectorCls(vecChgPre, task.UniqueField, RegInfoOperType.cAll, true);
                                                if (edtsucc > 0)
                                                {
                                                    DebugTool.yDebugStr("图例参数统改完成");
                                                }
                                                else
                                                {
                                                    DebugTool.yDebugStr("图例参数统改失败");
                                                } 
                                            }
                                        }


                                        //加载变更动作参数
                                        AlterItemParam alterParam = new AlterItemParam();

                                        // The dialog gets a single entry, and 地类编码 is also used as
                                        // its label field.
                                        alterParam.dicVectCls.Add("地类图斑", vecChgPre);
                                        alterParam.dicLyrLabFld.Add("地类图斑", "地类编码");
                                        alterParam.lAlterNum = actId;
                                        alterParam.strAlterName = string.Format("变更范围({0})变更动作", oid);
                                        AlterCompareForm frm = new AlterCompareForm(alterParam);
                                        frm.Visible = false;
                                        frm.ShowDialog();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //视图归位
            def2.Dispose();
            // Query definitions, both record sets and both classes are released here on every path
            // that got past the early returns. Record sets are detached before they are disposed.
            q1.Dispose();
            if (rcd != null)
            {
                rcd.Detach();
                rcd.Dispose();
            }
            if (rcdAfter != null)
            {
                rcdAfter.Detach();
                rcdAfter.Dispose();
            }
            if (bgfwCls != null)
            {
                bgfwCls.Close();
                bgfwCls.Dispose();
            }
            if (actionCls != null)
            {
                actionCls.Close();
                actionCls.Dispose();
            }

            // True means the boundary and parcel classes opened, not that any feature was found.
            return true;
        }

        /// <summary>
        /// 创建单个大图斑
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        private GeoPolygon CreateBigPolygon(SFeatureCls sfcls)
        {
            // Concatenates the vertex arrays of every polygon in sfcls, in record order, into the
            // Dots of one new GeoPolygon. It is a vertex chain, not a geometric union.
            if (sfcls == null)
            {
                return null;
            }

            // Records that are neither GeoPolygon nor GeoPolygons add no vertices.
            GeoPolygon geoDrawed = new GeoPolygon();
            List<Dots3D> lstDots = new List<Dots3D>();
            SFeatureCls vctcls = sfcls;
            RecordSet rcdset = null;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.cFORWARD;
            rcdset = vctcls.Select(queryDef);
            if (rcdset != null)
            {
                rcdset.MoveFirst();
                while (rcdset.IsEOF == false)
                {
                    switch (rcdset.Geometry.Type)
                    {
                        // Two records with 5 and 4 dots produce a polygon of 9 dots, in that
                        // order.
                        case GeometryType.cGeoPolygon:
                            {
                                GeoPolygon tmpGeo = rcdset.Geometry as GeoPolygon;
                                if (tmpGeo.Dots != null)
                                {
                                    for (int i = 0; i < tmpGeo.Dots.Length; i++)
                                    {
                                        lstDots.Add(tmpGeo.Dots[i]);
                                    }
                                }
                            }
                            break;
                        case MapGIS.GeoObjects.GeometryType.cGeoPolygons:
                            {
                                // Each member polygon's dots are appended in turn, so the parts of
                                // a multi-polygon are also chained end to end.
                                GeoPolygons tmpGeo = rcdset.Geometry as GeoPolygons;
                                if (tmpGeo != null)
                                {
                                    for (int i = 0; i < tmpGeo.Count; i++)
                                    {
                                        for (int j = 0; j < tmpGeo[i].Dots.Length; j++)
                                        {
                                            lstDots.Add(tmpGeo[i].Dots[j]);
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    rcdset.MoveNext();
                }

                // An empty class still yields a polygon, but with a zero-length Dots array, not
                // null.
                Dots3D[] ad3D = new Dots3D[lstDots.Count];
                for (int i = 0; i < lstDots.Count; i++)
                {
                    ad3D[i] = lstDots[i];
                }
                geoDrawed.Dots = ad3D;
                rcdset.Detach();

                // The record set is detached before returning, and the query definition is left as
                // is.
                return geoDrawed;
            }

            // Null here means only that Select returned no record set.
            return null;
        }

        /// <summary>
        /// Deletes the ALTERBGFW rows of the given actions after first removing the feature classes
        /// their DsName values point to. It returns false for an empty list or invalid connection,
        /// otherwise the ExecSql result.
        /// </summary>
        public bool DeleteBGFWTblRcd(List<long> actIds)
        {
            // The DsName values must be read before the rows are deleted. That is why
            // DeleteBGFWHis runs first, and its own result is ignored.
            if (actIds == null || actIds.Count == 0 || m_BaseOleDb == null ||
                !m_BaseOleDb.m_isConnecValid)
                return false;


            //1.删除原图中历史中原有的图斑
            DeleteBGFWHis(actIds);

            //2.删除关联的变更边界
            string strIds = "";
            // For ids [3, 7] the string grows ",3" then ",3,7" and the Trim turns it into "3,7".
            foreach (var id in actIds)
            {
                strIds = string.Format("{0},{1}", strIds, id);
            }
            strIds = strIds.Trim(',');

            // The statement is "DELETE from ALTERBGFW WHERE ActID in (3,7) " for that example.
            var sql = string.Format("DELETE from {0} WHERE {1} in ({2}) ",
                                 "ALTERBGFW", "ActID", strIds);

            var ok = m_BaseOleDb.ExecSql(sql);

            return ok;
        }

        /// <summary>
        /// 撤销多次变更是，因变更范围的统一撤销需要回退“撤销ID”
        /// </summary>
        /// <param name="cancelBgfwActids"></param>
        /// <returns></returns>
        public bool ResetBGFWRelatedActId(List<long> cancelBgfwActids)
        {
            // Sets UndoActID back to -1 on every ALTERBGFW row whose UndoActID is in the list.
            // This matches on the undo id, not on ActID.
            if (cancelBgfwActids == null || cancelBgfwActids.Count == 0 || m_BaseOleDb == null || !m_BaseOleDb.m_isConnecValid)
                return false;

            string strIds = "";
            foreach (var id in cancelBgfwActids)
            {
                strIds = string.Format("{0},{1}", strIds, id);
            }

            strIds = strIds.Trim(',');


            // -1 is a value AlterBoundaryCancel accepts as "not cancelled" (only values above 0
            // block a repeat), so these boundaries can be cancelled again.
            var sql = string.Format("update {0} set {1} = -1 where {2} in ({3})",
                                 "ALTERBGFW", "UndoActID", "UndoActID", strIds);

                var ok = m_BaseOleDb.ExecSql(sql);

                return ok;
        }

        /// <summary>
        /// 1.删除变更记录前，先删除变更范围画出的图斑
        /// 2.获取范围图斑的变更ID，从原图中删除对应图斑
        /// </summary>
        /// <param name="cancelActids"></param>
        /// <returns></returns>
        private bool DeleteBGFWHis(List<long> cancelActids)
        {
            // For each distinct DsName stored for the given actions, opens that class only to
            // learn its ClsID and database, then removes the whole class from the database. It
            // returns false only for bad input or no rows.
            if (cancelActids == null || cancelActids.Count == 0 || m_BaseOleDb == null || !m_BaseOleDb.m_isConnecValid)
                return false;

            string strIds = "";
            foreach (var id in cancelActids)
            {
                strIds = string.Format("{0},{1}", strIds, id);
            }

            strIds = strIds.Trim(',');

            // distinct keeps a class shared by several actions from being processed twice.
            var sql2 = string.Format("select distinct {0} from {1} where {2} in ({3})",
                      "DsName", "ALTERBGFW", "ActID",
                    strIds);

            var rows = m_BaseOleDb.GetDataRow(sql2);
            if (rows == null || rows.Length == 0)
                return false;

            foreach (var rw in rows)
            {
                // A null or blank DsName is skipped rather than opened.
                var strDsUrl = rw["DsName"]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(strDsUrl))
                    continue;

                int clsid = -1;

                DataBase dsbase = null;
                SFeatureCls sfcls = new SFeatureCls();
                // URLs that fail to open are skipped, and the method still returns true at the
                // end.
                var success = sfcls.Open(strDsUrl);
                if (!success)
                {
                    sfcls.Dispose();
                    continue;
                }

                // ClsID and GDataBase are taken before Close, and the class is closed and disposed
                // before Remove runs on its database.
                clsid = sfcls.ClsID;
                dsbase = sfcls.GDataBase;
                sfcls.Close();
                sfcls.Dispose();
                if (dsbase != null)
                {
                    // Remove takes the whole class out of its database, not single features, and
                    // the database handle is disposed afterwards.
                    SFeatureCls.Remove(dsbase, clsid);
                    dsbase.Dispose();
                }
            }

            // True even if every URL failed to open.
            return true;
        }

        /// <summary>
        /// 根据坐标串名称模糊获取关联的图斑变更动作ID（原图数据变更范围）
        /// </summary>
        /// <param name="strXmmc"></param>
        /// <returns></returns>
        public Dictionary<string, List<long>> GetAllActIdsByXmmc(string strXmmc)
        {
            // Maps project names to the ActIDs whose ALTERBGFW rows match strXmmc. A blank strXmmc
            // selects rows whose XMMC is null or empty. It returns null for an invalid connection
            // or when either query finds nothing.
            string strSql = "";

            // Blank input does not mean "all rows"; it picks only rows with no XMMC.
            if (string.IsNullOrWhiteSpace(strXmmc))
            {
                strSql = string.Format(
                        "select distinct {0} from {1} where {2} is null or {3}=''",
                         "ActID", "ALTERBGFW", "XMMC", "XMMC");
            }
            else
            {
                // Single quotes are doubled so the text stays inside the literal. For example ab'c
                // gives "XMMC like '%ab''c%'", a substring match.
                strSql = string.Format(
                        "select distinct {0} from {1} where {2} like '%{3}%'",
                         "ActID", "ALTERBGFW", "XMMC", strXmmc.Replace("'", "''"));

            }
            // The SQL is built before this connection check, but nothing runs until after it.
            if (m_BaseOleDb == null || !m_BaseOleDb.m_isConnecValid)
                return null;

            DataRow[] rows = m_BaseOleDb.GetDataRow(strSql);

            if (rows == null || rows.Length == 0)
                return null;

            string ids = "";

            // The list keeps first-seen order and skips repeats and ids below 1. Only these ids
            // enter the comma-separated list.
            List<long> actIds = new List<long>();

            foreach (var rw in rows)
            {
                var val = rw["ActID"];

                long lid = -1;
                // Non-numeric or null cells are skipped instead of failing the whole lookup.
                if (val == null || !long.TryParse(val.ToString(), out lid))
                    continue;

                if (lid < 1)
                    continue;

                if (!actIds.Contains(lid))
                {
                    actIds.Add(lid);
                    ids = string.Format("{0},{1}", ids, lid);
                }
            }

            ids = ids.Trim(',');

            // Joins ALTERPRJ and ALTERACT on PrjID to get each action's project name, for example
            // "... where a.PrjID=b.PrjID and b.ActID in (3,7)".
            strSql = string.Format(
                      "SELECT a.{0} as {1},b.{2} as {3} from {4} a,{5} b ",
                      "PrjName", "PrjName", "ActID", "ActID", "ALTERPRJ", "ALTERACT"
                      ) +
                    string.Format("where a.{0}=b.{1} and b.{2} in ({3})", "PrjID", "PrjID", "ActID", ids);

            rows = m_BaseOleDb.GetDataRow(strSql);

            if (rows == null || rows.Length == 0)
                return null;

            // Rows with a blank project name or an invalid ActID are dropped. Each name's list
            // holds unique ids in row order.
            Dictionary<string, List<long>> resLst = new Dictionary<string, List<long>>();
            foreach (var rw in rows)
            {
                var strPrjName = rw["PrjName"]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(strPrjName))
                    continue;
                var vv = rw["ActID"];
                long llid = -1;
                if (vv == null || !long.TryParse(vv.ToString(), out llid))
                    continue;

                if (llid < 1)
                    continue;

                // Lists are always created non-null in the else branch, so the null fallback here
                // only guards the lookup.
                if (resLst.ContainsKey(strPrjName))
                {
                    var tmpLst = resLst[strPrjName] ?? new List<long>();
                    if (!tmpLst.Contains(llid))
                    {
                        tmpLst.Add(llid);
                    }
                    resLst[strPrjName] = tmpLst;
                }
                else
                {
                    resLst.Add(strPrjName, new List<long> { llid });
                }
            }

            return resLst;
        }

       
        #region 变更退回

        /// <summary>
        /// 撤销变更，同时删除撤销动作关联的局调坐标串
        /// </summary>
        /// <returns></returns>
        public override AlterAct[] SaveUndo()
        {
            // Requires an open project with a non-zero id; otherwise it returns null without
            // undoing anything.
            if (m_openPrjObj == null || m_openPrjObj.lPrjID == 0)
                return null;

            AlterAct[] undoActs = null;
            // The base class performs the undo itself. This override only adds cleanup for each
            // action it reports as undone.
            undoActs = base.SaveUndo();
            if (undoActs != null)
            {
                // For every undone action, features of the 局调坐标串 layer carrying that action number
                // are deleted.
                for (int i = 0; i < undoActs.Length; i++)
                {
                    DelJTZBC(undoActs[i].lActID);
                }
            }

            return undoActs;
        }

        private void DelJTZBC(long lActID)
        {
            // Works on the layer named 局调坐标串 in the current map and does nothing if that layer is
            // absent.
            SFeatureCls sFeatureCls = BaseGlobalOper.bridadorMapCurGetSfcls("局调坐标串");
            if (sFeatureCls != null)
            {

                RecordSet rcdSet = null;
                long lOID = 0;
                QueryDef queryDef = new QueryDef();
                // For action 12 the filter is "ActNo=12".
                queryDef.Filter = string.Format("{0}={1}","ActNo",lActID);
                rcdSet = sFeatureCls.Select(queryDef);
                if (rcdSet != null&&rcdSet.Count>0)
                {
                    
                    // Deletion happens only when DelBaseOper.CheckDelVecOIDCount accepts the
                    // number of matched records.
                    if (DelBaseOper.CheckDelVecOIDCount(rcdSet.Count))
                    {
                        rcdSet.MoveFirst();
                        // Each current record is deleted by OID before the cursor moves on.
                        while (!rcdSet.IsBOF && !rcdSet.IsEOF)
                        {
                            lOID = rcdSet.CurrentID;
                            sFeatureCls.Delete(lOID);
                            rcdSet.MoveNext();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 单击里面的删除动作
        /// 重写得到变更动作的时候
        /// 删除动作不能使用先vector方法，会出现提示不同源文件
        /// 现修改为循环比较两个串中不同的元素，安元素删除
        /// </summary>
        /// <param name="lActID"></param>
        public override bool DelActGraphic(long lActID)
        {
            // Reverts the features of one action on every layer it touched. It returns false if
            // the action or its layer list is missing, otherwise true whatever happened per layer.
            GoAll();
            AlterAct actInfo = GetActInfo(lActID);
            if (actInfo == null)
                return false;

            // Layer entries are separated by '|', and each may carry a "classify-info;short-name"
            // form.
            string[] aryLyrNames = actInfo.strLayerName.Split('|');
            if (aryLyrNames == null || aryLyrNames.Length == 0)
                return false;


            MapLayer mapLyr = null;
            IVectorCls vecCls = null;

            //循环获取图层
            foreach (string lyr in aryLyrNames)
            {
                if (string.IsNullOrEmpty(lyr))
                    continue;

                //提取动作涉及图层的数据中心图层数据表

                if (bAlterByDataCenter)
                {
                    // In data-center mode the class is found through the layer catalogue, not the
                    // map. Entries without a ';' are skipped.
                    SFeatureCls sfcls = new SFeatureCls();

                    // s[0] is the classify info and s[1] the layer short name.
                    string[] s = lyr.Split(';');
                    string sd = "";
                    string ad = null;
                    if (s.Length > 1)
                    {
                        ad = s[0];
                        sd = s[1];
                    }
                    else
                    {
                        continue;
                    }

                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    Dictionary<string, string> dicd = new Dictionary<string, string>();

                    // SplitClassifyInfo parses the classify text into key/value pairs in dic.
                    BridadorDocOperator.SplitClassifyInfo(ad, ref dic, ref dicd);
                    string sj = "";
                    Dictionary<string, List<string>> dicc = new Dictionary<string, List<string>>();

                    // Every pair becomes a single-value filter, and the value under the key 专题 is
                    // also kept as the subject passed to the lookup.
                    foreach (var vv in dic)
                    {
                        if (vv.Key == "专题")
                        {
                            sj = vv.Value;
                        }
                        List<string> lstValue = new List<string>() { vv.Value };
                        dicc.Add(vv.Key, lstValue);
                    }

                    // The short name is added as one more filter under 图层简称标注.
                    dicc.Add("图层简称标注", new List<string>() { sd });

                    // Only the first matching catalogue row is used to build the URL.
                    var rows = CDBLayer.GetLayerInfosEx(sj, dicc);


                    if (rows == null || rows.Length == 0)
                        continue;

                    var url = CDBLayer.GetUrlByDataRow(rows[0]);

                    sfcls.Open(url);


                    // The data-center class is opened, updated for the deleted action and closed
                    // within this iteration.
                    AlterCommonOper.UpdatevctClsWhenDelAct(sfcls, lActID);

                    sfcls.Close();
                }
                else
                {
                    //获取图层
                    mapLyr = AlterCommonOper.GetLayerByName(lyr);
                    // Outside data-center mode the whole entry is resolved as a map layer name,
                    // and unresolved or non-vector layers are skipped.
                    if (mapLyr == null)
                        continue;

                    vecCls = mapLyr.GetData() as IVectorCls;

                    //删除变更动作
                    if (vecCls == null)
                        continue;

                    AlterCommonOper.UpdatevctClsWhenDelAct(vecCls, lActID);
                }
            }

            // True signals only that the action's layer list was read.
            return true;
        }

        #endregion
        /// <summary>
        /// 将地理范围按参考椭球转换为当前地图的参考椭球范围
        /// 注意：若地图的参考椭球与wgs84大地椭球一致，则此这样的转换的结果会导致变小
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="srefData"></param>
        /// <param name="dRate"></param>
        /// <returns></returns>
        public static Rect LocationRect(MapGIS.GeoObjects.Geometry.Rect rect, SRefData srefData, double dRate = 1)
        {
            // Returns rect transformed into the active map's reference system when srefData
            // differs from it, then scaled about its centre by dRate. In every other case rect
            // comes back unchanged.
            if (rect == null)
                return rect;
            // Without a map control or active map the input rectangle is returned as is.
            MapControl m_MapControl = BaseGlobalOper.bridadorGetCurMapCtrl();
            if (m_MapControl != null && m_MapControl.ActiveMap != null)
            {
                MapGIS.GeoObjects.Geometry.Rect iDPRect = rect;
                // Rect is a reference type here (it can be null), so iDPRect and oDPRect are the
                // same object as rect. The edits below therefore change the caller's rectangle as
                // well as the returned one.
                MapGIS.GeoObjects.Geometry.Rect oDPRect = iDPRect;
                MapGIS.GeoObjects.Geometry.GeoRect daixiangRect = new MapGIS.GeoObjects.Geometry.GeoRect();
                daixiangRect.Set(new MapGIS.GeoObjects.Geometry.Dot(rect.XMin, rect.YMin),
                      new MapGIS.GeoObjects.Geometry.Dot(rect.XMax, rect.YMax), 0);
                // The rectangle is densified at step 1.0 before transformation, so the transformed
                // bounds follow the curved edges, not just the four corners.
                daixiangRect.DisperseToDots(1.0);

                // The map's system is the projection-transform reference when IsProjTrans is set,
                // otherwise its SRSInfo.
                SRefData mapIptSRef = m_MapControl.ActiveMap.GetProjTrans();
                SRefData mapSRef = m_MapControl.ActiveMap.IsProjTrans ? mapIptSRef : m_MapControl.ActiveMap.SRSInfo;
                if (srefData != null && mapSRef != null)
                {
                    // When BaseClip.isSameSRef says the systems match, no transformation or
                    // scaling happens.
                    if (!BaseClip.isSameSRef(srefData, mapSRef))
                    {
                        var daixiangGeo = daixiangRect.TransSRS(srefData, mapSRef);
                        var iPPRect = daixiangGeo.CalRect();
                        if (iPPRect != null)
                        {
                            // Each side moves by (1 - dRate) times half the extent. For a
                            // transformed width of 100, dRate 0.8 widens it to 120, dRate 1 leaves
                            // 100 and dRate 1.2 narrows it to 80.
                            oDPRect.XMin = iPPRect.XMin - (1 - dRate) * (iPPRect.XMax - iPPRect.XMin) * 0.5;
                            oDPRect.XMax = iPPRect.XMax + (1 - dRate) * (iPPRect.XMax - iPPRect.XMin) * 0.5;
                            oDPRect.YMin = iPPRect.YMin - (1 - dRate) * (iPPRect.YMax - iPPRect.YMin) * 0.5;
                            oDPRect.YMax = iPPRect.YMax + (1 - dRate) * (iPPRect.YMax - iPPRect.YMin) * 0.5;

                            return oDPRect;
                        }
                    }
                }
            }
            // This return covers the same-system case, a null srefData or map reference, and a
            // failed bounding-rectangle calculation.
            return rect;

        }

        /// <summary>
        /// 单击里面的项目的变更动作
        /// </summary>
        /// <param name="actID"></param>
        public override void JumpToActAndFlash(long actID, bool IsFlash = false,bool isShowHistory = false)
        {
            // Zooms the map to the features an action created or ended and, when IsFlash is true,
            // flashes them. Only one of the action's layers is used.
            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            if (map == null)
            {
                return;
            }
            MapControl m_MapControl = BaseGlobalOper.bridadorGetCurMapCtrl();
            if (m_MapControl == null)
            {
                return;
            }

            // Flashing is stopped first so the new focus set replaces the old one; StartFlash at
            // the end restarts it.
            if (IsFlash) m_MapControl.EndFlash();

            // The bounds start inverted at plus or minus this limit, so unchanged values later
            // show that no geometry was found.
            const double dLimit = 9.9999999999e+10;
            double maxx,minx, maxy, miny;
            maxx = -dLimit;
            minx = dLimit;
            maxy = -dLimit;
            miny = dLimit;

            //矩形范围
            Rect rect = null;

            SRefData sref = null;
            //1.获取图层
            MapLayer lyr = null;

            // A missing action means its row is gone from the database, and the user is told to
            // refresh.
            AlterAct actInfo = GetActInfo(actID);

            if (actInfo == null)
            {
                XtraMessageBox.Show("此项目已被其他用户删除，请刷新目录树后重新操作 !", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            //取动作所关联的图层
            string[] ayaLyrName = actInfo.strLayerName.Split('|');
            // Index defaults to 0. It ends as the last two-part entry whose layer part occurs in
            // the action name: for "X;Roads|X;Parcels" and a name containing "Parcels" it becomes
            // 1.
            int index = 0;
            if (ayaLyrName != null && ayaLyrName.Length != 0)
            {
                for (int i = 0; i < ayaLyrName.Length; i++)
                {
                    string[] lName = ayaLyrName[i].Split(';');
                    if (lName != null)
                    {
                        if (lName.Length == 2)
                        {
                            if (actInfo.strActName.Contains(lName[1]))
                            {
                                index = i;
                            }
                        }
                    }
                }
            }
            // Only the chosen entry is resolved. If it is not found the method returns before any
            // zoom or flash.
            lyr = AlterCommonOper.GetLayerByName(ayaLyrName[index]);

            if (lyr == null)
            {
                DebugTool.yDebugStr("当前变更动作：" + actInfo.strActName + "取到的关联图层为空");
                return;
            }

            //如果跳转时，需要先获取对应的地图参考椭球范围
            sref = lyr.GetSrefInfo();

            // The list is replaced with the resolved layer's own Name, so GetActRecordSets looks
            // it up by that name.
            ayaLyrName = new string[] { lyr.Name };


            DebugTool.yDebugStr("当前变更动作：" + actInfo.strActName + "取到的关联图层为：" + lyr.Name);
            //循环获取数据层
            foreach (string lyrName in ayaLyrName)
            {
                //1.根据actID以及图层名获取变更动作的图层
                RecordSet[] rst = GetActRecordSets(actID, new string[] { lyrName });

                //2.提取动作的图层和oid
                if (rst != null)
                {
                    foreach (RecordSet r in rst)
                    {

                        // Empty record sets add nothing to the bounds.
                        if (r.Count <= 0)
                            continue;

                        rect = r.Range;
                        r.MoveFirst();
                        // The loop runs until Att is null, which ends iteration after the last
                        // record. Each record's rectangle widens the running min/max bounds.
                        while (r.Att != null)
                        {
                            IGeometry geo = r.Geometry;
                            rect = geo.CalRect();
                            r.MoveNext();

                            maxx = (maxx < rect.XMax) ? rect.XMax : maxx;
                            minx = (minx > rect.XMin) ? rect.XMin : minx;
                            maxy = (maxy < rect.YMax) ? rect.YMax : maxy;
                            miny = (miny > rect.YMin) ? rect.YMin : miny;
                        }

                        //2015年4月24日，闪烁相关处理
                        if (IsFlash)
                        {
                            // The layer is resolved again by name, and the record set's OIDs are
                            // pushed as focus data for flashing.
                            List<long> lstOids = new List<long>();
                            lyr = AlterCommonOper.GetLayerByName(lyrName);

                            AlterCommonOper.GetOidsFromRcdSet(r, ref lstOids);
                            if (lyr != null)
                            {
                                AlterCommonOper.PushFocusData(m_MapControl, lyr, lstOids);
                            }
                        }
                    }
                }               
               
            }

            //变更动作的范围
            if (bJump)
            {
                // All four bounds still at their start values means nothing was found, so no jump
                // happens. This return also comes before StartFlash.
                if (Math.Abs(maxx - (-dLimit)) <= 0.00001 && Math.Abs(minx - dLimit) <= 0.00001 && Math.Abs(maxy - (-dLimit)) <= 0.00001 && Math.Abs(miny - dLimit) <= 0.00001)
                {
                    return;
                }


                // The rectangle is built from the accumulated bounds; the last per-feature rect is
                // discarded.
                rect = new Rect(minx, miny, maxx, maxy);

                //按当前跳转范围的宽度大小，上下左右各加减按指定宽度的百分比的线性宽度，来达到宽度略大于该范围的要求
                long lBufW = Convert.ToInt64(Math.Abs(maxx - minx) );  //需闪烁要素的范围较小时提取要素的范围会很细，闪烁效果也会很细，此时人眼可能会见不到
                //注意：此处会导致怎样临界值为：<0.0001的判定，原则上说，应该将“>=0.0001”的条件加上“&&BufSize>0”的条件
                if (lBufW < 0.0001)
                {
                    // Convert.ToInt64 rounds to the nearest integer, so the test is true only when
                    // the width rounds to 0. For example 0.4 or 0.5 become 0 and get a 50-unit
                    // extension, while 0.6 becomes 1 and does not.
                    lBufW = 50;
                    rect = BaseGeometryOper.ExtentRect(rect, lBufW);
                }

                // The returned value is overwritten two lines below. When the systems differ,
                // though, LocationRect has already rewritten rect itself, and that changed rect is
                // what LpToDp reads next.
                Rect rectDPS = LocationRect(rect, sref, 1);

                //以当前屏幕设备参考得到新的设备坐标范围
                double dx1 = 0, dy1 = 0, dx2 = 0, dy2 = 0;
                // Both corners are converted from logical to device coordinates with the control's
                // current transformation.
                m_MapControl.Transformation.LpToDp(rect.XMin, rect.YMin, ref dx1, ref dy1);

                m_MapControl.Transformation.LpToDp(rect.XMax, rect.YMax, ref dx2, ref dy2);
                rectDPS = new Rect(dx1, dy1, dx2, dy2);
                // The device rectangle goes through SurveyDispOper.ZoomRect with factor 3 before
                // JumpTo.
                rectDPS = MGBaseSurvey.SurveyDispOper.ZoomRect(rectDPS, 3);

                m_MapControl.JumpTo(rectDPS);
            }

            // Flashing restarts here only when a jump was attempted or bJump is false; the
            // empty-bounds return skips it.
            if (IsFlash) m_MapControl.StartFlash();
        }
 

        /// <summary>
        /// 单击里面的项目的变更动作
        /// </summary>
        /// <param name="alterPrj"></param>
        public override void JumpToPrjAndFlash(AlterPrj alterPrj, bool IsFlash = false)
        {

            // Shows the combined extent of all features locked by the project's actions and
            // optionally flashes. It returns early for a null project, missing map or control, no
            // locked layers or an unresolved first layer.
            if (alterPrj == null)
                return;
            string strCalInfo = alterPrj.strCalInfo;
            //取专题信息
            string specificInfo = AlterCommonOper.GetEnValueByCalInfo(strCalInfo, "专题");

            Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            if (map == null)
            {
                return;
            }
            MapControl m_MapControl = BaseGlobalOper.bridadorGetCurMapCtrl();
            if (m_MapControl == null)
            {
                return;
            }

            if (IsFlash) m_MapControl.EndFlash();

            //SRef
            SRefData sref = null;
            //所有动作
            List<AlterAct> lstActionID = GetActInfoList(alterPrj.lPrjID);

            Dictionary<string, List<long>> dictLayerAndOIDs = new Dictionary<string, List<long>>();
            // AlterCommonOper builds a layer-name to OID-list map from the actions, and its keys
            // drive everything below.
            dictLayerAndOIDs = AlterCommonOper.GetLockLyrAndOIDsByActs(lstActionID);

            //1.获取关联图层
            string[] aryStrLockLyr = dictLayerAndOIDs.Keys.ToArray();
            // With no locked layers there is nothing to frame.
            if (aryStrLockLyr == null || aryStrLockLyr.Length < 1)
            {
                return;
            }

            // Layer keys are prefixed with the project's classify info as "info;layer" when it is
            // present, the same form used for every later lookup.
            string strLockLyr = aryStrLockLyr[0];
            if (!string.IsNullOrEmpty(strCalInfo))
            {
                strLockLyr = strCalInfo + ";" + aryStrLockLyr[0];
            }
            MapLayer tempMapLayer = AlterCommonOper.GetLayerByName(strLockLyr);
            if (tempMapLayer == null)
            {
                return;
            }

            //如果跳转时，需要先获取对应的地图参考椭球范围
            sref = tempMapLayer.GetSrefInfo();

            List<long> lstLockOID = null;
            IVectorCls tempCls = null;
            MapLayer tempMapLayer2 = null;
            string strLockLyr2 = null;
            //用于存储图斑外接矩的范围数据
            Rect rcdRect = null;

            //循环取掉每个图斑图层里面的图斑
            foreach (string strLockLyrTemp in aryStrLockLyr)
            {
                //取到图层名
                 strLockLyr2 = strLockLyrTemp;
                // Layers that cannot be resolved are skipped, but the first layer must resolve, as
                // checked above.
                if (!string.IsNullOrEmpty(strCalInfo))
                {
                    strLockLyr2 = strCalInfo + ";" + strLockLyrTemp;
                }

                //1.2拿图层的类
                tempMapLayer2 = AlterCommonOper.GetLayerByName(strLockLyr2);
                if (tempMapLayer2 == null)
                {
                    continue;
                }
                tempCls = tempMapLayer2.GetData() as IVectorCls;

                //1.3拿OIDS图形范围
                dictLayerAndOIDs.TryGetValue(strLockLyrTemp, out lstLockOID);
                if (lstLockOID != null)
                {
                    // The first OID's rectangle seeds rcdRect, and each later one widens it with
                    // min/max on every side.
                    foreach (long lOID in lstLockOID)
                    {
                        if (null == rcdRect)
                        {
                            rcdRect = tempCls.GetRect(lOID);
                        }
                        else
                        {
                            Rect rcTemp1 = tempCls.GetRect(lOID);
                             // For bounds (0,0,10,10) and (5,-2,20,8) the union is (0,-2,20,10).
                             rcdRect = new Rect(
                                Math.Min(rcdRect.XMin, rcTemp1.XMin),
                                Math.Min(rcdRect.YMin, rcTemp1.YMin),
                                Math.Max(rcdRect.XMax, rcTemp1.XMax),
                                Math.Max(rcdRect.YMax, rcTemp1.YMax));
                        }
                    }
                }
            }

            //这里转换一下
            MGBaseSurvey.SurveyDispOper.LocationRect(rcdRect, null, 1.2);
            // The union rectangle is assigned directly as the display rectangle, without the
            // device-coordinate conversion JumpToActAndFlash uses.
            m_MapControl.DispRect = rcdRect;
            // Refresh follows, so the new display rectangle and any flash become visible.
            if (IsFlash) m_MapControl.StartFlash();
            m_MapControl.Refresh();
                    
        }


        #region 变更封装代码
        /// <summary>
        /// 创建矩形
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="lpRect"></param>
        /// <returns></returns>
        private MapGIS.GeoObjects.Geometry.Rect Lp2Dp(MapGIS.GeoMap.Transformation tran, MapGIS.GeoObjects.Geometry.Rect lpRect)
        {
            // Converts a logical rectangle to device coordinates corner by corner. It returns null
            // when either argument is null.
            MapGIS.GeoObjects.Geometry.Rect rDPSRect = null;
            if (tran != null && lpRect != null)
            {
                double dx1 = 0, dy1 = 0, dx2 = 0, dy2 = 0;
                tran.LpToDp(lpRect.XMin, lpRect.YMin, ref dx1, ref dy1);

                tran.LpToDp(lpRect.XMax, lpRect.YMax, ref dx2, ref dy2);

                rDPSRect = new MapGIS.GeoObjects.Geometry.Rect(dx1, dy1, dx2, dy2);
            }
            return rDPSRect;
        }

        /// <summary>
        /// 获取变更动作所有图层的数据
        /// 创建数据集
        /// </summary>
        /// <param name="actId"></param>
        /// <param name="aryLyrNames"></param>
        /// <returns></returns>
        public RecordSet[] GetActRecordSets(long actId, string[] aryLyrNames = null)
        {
            // Returns one record set per layer name, each holding features whose FROM_STATEID or
            // TO_STATEID equals actId. Callers own the returned sets.
            AlterAct actInfo = GetActInfo(actId);
            if (actInfo == null)
                return null;

            // With no names given, all of the action's '|'-separated layers are used.
            if (aryLyrNames == null)
            {
                aryLyrNames = actInfo.strLayerName.Split('|');
            }

            if (aryLyrNames == null || aryLyrNames.Length == 0)
                return null;

            // The array is indexed in step with aryLyrNames.
            RecordSet[] ayaRcd = new RecordSet[aryLyrNames.Length];

            //循环数据记录集
            for (int i = 0; i < aryLyrNames.Length; i++)
            {
                string lyr = aryLyrNames[i];
                //1.获取地图控件
                MapControl m_MapControl = BaseGlobalOper.bridadorGetCurMapCtrl();
                if (m_MapControl == null)
                {
                    // A missing map control or layer makes the whole call return null, discarding
                    // sets already selected.
                    return null;
                }

                Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());

                MapLayer mapLayer = AlterCommonOper.GetLayerByName(lyr);
                if (mapLayer == null)
                {
                    return null;
                }
                IVectorCls vecCls = mapLayer.GetData() as IVectorCls;

                QueryDef queryDef = new QueryDef();
                // For action 9 the filter is "FROM_STATEID = 9 or TO_STATEID = 9".
                queryDef.Filter = String.Format("{0} = {1} or {2} = {3}", 
                    "FROM_STATEID", actId, "TO_STATEID", actId);
                // An advance cursor is requested, so callers such as JumpToActAndFlash can call
                // MoveFirst on the result.
                queryDef.CursorType = SetCursorType.cADVANCE;

                ayaRcd[i] = vecCls.Select(queryDef);
            }

            // Entries may be null if a layer's Select returned null.
            return ayaRcd;
        }
        
        /// <summary>
        /// 显示变更动作
        /// </summary>
        /// <param name="lActID"></param>
        public void ShowCompareAlter(long lActID)
        {
          
        }
        #endregion

        /// <summary>
        /// 是否允许打开项目
        /// </summary>
        /// <param name="strCalInfo"></param>
        /// <returns></returns>
        public override bool IsAllowedOpenPrj(string strCalInfo)
        {
            // An empty classify string is rejected without any message.
            if (string.IsNullOrEmpty(strCalInfo))
            {
                return false;
            }

            // Only an exact string match with the current drawing allows the project to open; any
            // mismatch shows a message and returns false.
            bool bState = CurCalInfoIsIdentical(strCalInfo);
            if (bState)
            {
                return true;
            }

            XtraMessageBox.Show("当前选中图件的行政区、专题等信息与打开项目的不一致，无法变更!");
            return false;

        }

        /// <summary>
        /// 检查是否为同一套图子
        /// 若同一套，分类编码含义为各分量相等
        /// </summary>
        /// <param name="strCalInfo"></param>
        /// <returns></returns>
        private bool CurCalInfoIsIdentical(string strCalInfo)
        {
            //1.获取当前图件平台的分类信息   (现状库里面的信息）
            string curCalInfo = BridadorDocOperator.CurSelectPrjInfo?.PrjName;
            //2.拿当前现状库的信息选分类信息编码和当前打开项目的选分类信息编码是否一致
            DebugTool.yDebugStr("当前分类信息为：" + curCalInfo);
            // Compares with the selected drawing's PrjName using ordinal equality. With no drawing
            // selected curCalInfo is null, so any non-null input fails.
            if (strCalInfo == curCalInfo)
            {
                return true;
            }
            return false;
        }

        #endregion



        #region 变更项目导入相关
        /// <summary>
        /// onHomeClick导入子类实现
        /// 只支持国土三调导入
        /// </summary>
        /// <param name="strCalInfo"></param>
        public override bool LeadingInPrj(string strCalInfo, out string strArcName,
                                         out Dictionary<string, List<long>> dicToLyrAndOLDOID,
                                         out Dictionary<string, List<long>> dicToLyrAndOID)
        {
            // The out values are set before the dialog opens, so cancel and failure paths still
            // return empty dictionaries and an empty or partly filled name.
            strArcName = "";
            dicToLyrAndOLDOID = new Dictionary<string, List<long>>();
            dicToLyrAndOID = new Dictionary<string, List<long>>();
            string strFilePath = "";
            string strBeiJingDB = "";
            string strAdd = "";//增加地区
            enumImportPrjType enumPrjType = enumImportPrjType.GTSD_DB;
            FrmLendingInPrj frmLendingIn = new FrmLendingInPrj();
            if (frmLendingIn.ShowDialog() == DialogResult.OK)
            {
                strFilePath = frmLendingIn.StrFilePath;
                strBeiJingDB = frmLendingIn.StrMdbPath;
                strArcName = frmLendingIn.StrActName;
                enumPrjType = frmLendingIn.EImportPrjType;
                strAdd = frmLendingIn.StrDBUrl;
                // Both the data file and the second database path must exist on disk before the
                // import starts.
                if (!File.Exists(strFilePath) || !File.Exists(strBeiJingDB))
                {
                    return false;
                }
                // The calling project's classify info, the dialog's chosen import type and the
                // region URL are passed to the operator along with the two paths.
                LendingInPrjOperCls OperatorLI = new LendingInPrjOperCls(strFilePath, strBeiJingDB, strAdd, strCalInfo, enumPrjType);
                if (!OperatorLI.LendInOperProgress())
                {
                    return false ;
                }
                else
                {
                    // The results are taken from the operator only after LendInOperProgress
                    // succeeds.
                    dicToLyrAndOLDOID = OperatorLI.DicToLyrAndOLDOID;
                    dicToLyrAndOID = OperatorLI.DicToLyrAndOID;
                    return true;
                }


            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 关闭项目解锁
        /// </summary>
        public override bool UnLockCurPrj(long lPrjID,bool bAll = false)
        {
            // Ids of 0 or below are rejected. When no layers are locked, the method returns true,
            // since there is nothing to unlock.
            if (!(lPrjID > 0))
            {
                return false;
            }
            //4月29加了参数bAll，变更修编用到
            List<MapLayer> lstLocked = AlterCommonOper.GetAlteredLyrLstByPrjID(lPrjID, bAll);
            // bAll is passed to GetAlteredLyrLstByPrjID and can widen the set of layers found.
            if (lstLocked==null ||  lstLocked.Count <= 0)
            {
                return true;
            }

            //2014年1月22日 替换了老的方式
            AlterCommonOper.UnLockCurPrj(lPrjID, lstLocked);
            return true;
        }

        /// <summary>
        /// 任务清单变更入库
        /// </summary>
        /// <param name="alterPrj"></param>
        /// <returns></returns>
        public override bool DoAlterPrj2Formal(AlterPrj alterPrj)
        {
            //先确保非空，否则退出
            if (alterPrj == null )
            {
                // Returns true only when Alter2Formal reports no error text. This manager is
                // passed in, and the third argument is false.
                return false;
            }
            // A fresh Alter2Formal is created for each call, so no state is kept between calls
            // here.
            Alter2Formal alter2f = new Alter2Formal();
            //下面是入库代码
            string strInfo = alter2f.DoAlterPrj2Formal(alterPrj, this, false);
            //如果没有出错，退出使用

            if (string.IsNullOrEmpty(strInfo))
            {
                // A null or empty result string is the success signal.
                return true;
            }
            else//如果出错
            {
                return false;
            }
        }

        /// <summary>
        /// 锁定当前项目
        /// </summary>
        /// <param name="lPrjID"></param>
        public override bool LockCurPrj(long lPrjID)
        {
            //输入参数检查
            if (!(lPrjID > 0))
            {
                // Unlike UnLockCurPrj, finding no altered layers counts as failure here.
                return false;
            }
            //获取涉及到变更的图层
            List<MapLayer> lstMapLayers = AlterCommonOper.GetAlteredLyrLstByPrjID(lPrjID);
            //获取图层list
            if (lstMapLayers == null || lstMapLayers.Count <= 0)
            {
                // The layer list is passed on unchanged to the overload that writes the lock
                // values.
                return false;
            }

            // The overload below does the work; this one only finds the layers.
            return LockCurPrj(lPrjID, lstMapLayers);
        }

        /// <summary>
        /// 加锁
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <param name="lstMapLayers"></param>
        /// <returns></returns>
        public bool LockCurPrj(long lPrjID, List<MapLayer> lstMapLayers)
        {
            // Writes lPrjID into PRJ_LOCK on every feature touched by any of the project's actions
            // and sets each affected layer's expression to "from_stateid = 0". It returns false
            // for bad input or a project with no actions.
            if (!(lPrjID > 0 && lstMapLayers != null) || !(lstMapLayers.Count>0))
            {
                return false;
            }

            //获取涉及的项目集合   key为图层名称
            Dictionary<string, MapLayer> dictLayers = new Dictionary<string, MapLayer>();
            // Layers are keyed by Name, and Dictionary.Add throws if two layers share a name.
            foreach (MapLayer mLayer in lstMapLayers)
            {
                string strLyrName = mLayer.Name;
                dictLayers.Add(strLyrName, mLayer);
            }
            //获取该项目下所有动作
            List<AlterAct> lstAct = GetActInfoList(lPrjID);
            // A project without actions has nothing to lock.
            if (lstAct == null || lstAct.Count <= 0)
            {
                return false;
            }
            //2.获取所有动作出来的信息，添加到列表oidslist里面 key为图层
            Dictionary<string, List<long>> dicActionLyr = new Dictionary<string, List<long>>();

            MapLayer vctLayer = null;
            string strLayers = null;
            string[] ayaStrLayers = null;
            IVectorCls vctCls = null;
            MapGIS.GeoObjects.Att.Record att = null;
            string strExp = null;
            List<long> lstOIDs = null;
            List<long> lstOIDSTemp = null;
            // Each action adds the features it touched, per layer, into one OID list per layer.
            foreach (AlterAct actionTemp in lstAct)
            {
                strLayers = actionTemp.strLayerName;
                if (string.IsNullOrEmpty(strLayers))
                {
                    continue;
                }
                ayaStrLayers = strLayers.Split('|');
                if (ayaStrLayers == null || ayaStrLayers.Length == 0)
                {
                    continue;
                }
                foreach (string strTemp in ayaStrLayers)
                {
                    // The raw entry is normalised by ModifyLyrName before lookup, so the
                    // dictionary must hold the normalised names.
                    string strLyrName = AlterCommonOper.ModifyLyrName(strTemp);
                    // TryGetValue sets vctLayer to null on a miss, so the check below also stops a
                    // previous iteration's layer from being reused.
                    dictLayers.TryGetValue(strLyrName, out vctLayer);
                    if (vctLayer == null)
                    {
                        continue;
                    }
                    //1.通过图层获取类
                    vctCls = vctLayer.GetData() as IVectorCls;
                    if (vctCls == null)
                    {
                        continue;
                    }
                    //1.1获取当前动作的OIDList，根据数据库
                    strExp = string.Format("({0}={1} and {2}={3}) or {0}={3}", 
                        "FROM_STATEID", (long)0, "TO_STATEID", actionTemp.lActID);
                    // For action 7 the expression is "(FROM_STATEID=0 and TO_STATEID=7) or
                    // FROM_STATEID=7". It picks features that started at state 0 and ended at
                    // action 7, plus those the action created.
                    lstOIDSTemp = BaseClsOper.bridadorGetOidsByExp(vctCls, strExp);

                    if (lstOIDSTemp == null || lstOIDSTemp.Count <= 0)
                    {
                        continue;
                    }
                    //1.2 获取列表数据
                    dicActionLyr.TryGetValue(strLyrName, out lstOIDs);
                    if (lstOIDs == null)
                    {
                        lstOIDs = new List<long>();
                    }
                    //1.3列表添加
                    AlterCommFun.AddNoRepeat(ref lstOIDs, lstOIDSTemp);
                    // AddNoRepeat merges without duplicates, so an OID touched by several actions
                    // is locked once.
                    dicActionLyr[strLyrName] = lstOIDs;
                }
            }

            // Only layers that collected at least one OID are changed.
            foreach (KeyValuePair<string, MapLayer> item in dictLayers)
            {
                //--------1---------
                dicActionLyr.TryGetValue(item.Key, out lstOIDs);
                if (lstOIDs == null || !(lstOIDs.Count > 0))
                {
                    continue;
                }

                vctLayer = item.Value;
                vctCls = vctLayer.GetData() as IVectorCls;
                if (null == vctCls)
                {
                    //地图图层数据赋值
                    AlterCommonOper.SetLyrExpress(vctLayer, "from_stateid = 0");
                    continue;
                }
                //赋值
                foreach (long oid in lstOIDs)
                {
                    // Features whose attribute record cannot be read are skipped silently.
                    att = vctCls.GetAtt(oid);
                    if (att != null)
                    {
                        //往每个图斑里面加 项目iD的信息  project
                        att.set_FldVal("PRJ_LOCK", lPrjID);
                        vctCls.UpdateAtt(oid, att);
                    }
                }
                //地图图层数据赋值
                AlterCommonOper.SetLyrExpress(vctLayer, "from_stateid = 0");

            } //--------1---------
            

            return true;
        }

        /// <summary>
        /// 检查是否为可变更状态，在开始之前
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <returns></returns>
        public override string CheckIsAllowedReCal(long lPrjID)
        {
            // Returns an empty string for an id of 0 or below without calling Alter2Formal;
            // otherwise it returns Alter2Formal's answer unchanged.
            if (!(lPrjID > 0))
            {
                return "";
            }
            // Alter2Formal is created locally, the same as in DoAlterPrj2Formal.
            Alter2Formal AF = new Alter2Formal();
            return AF.CheckIsAllowedReCal(lPrjID);
        }

        /// <summary>
        /// 重新计算
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <returns></returns>
        public override bool ReCallFormal2AlterPrj(long lPrjID)
        {
            // Reverses formal storage back into the change project for its altered layers, then
            // locks them again. It returns false for a bad id, no layers or any error text.
            if (!(lPrjID > 0))
            {
                return false;
            }
            //获取涉及到变更的图层
            List<MapLayer> lstMapLayers = AlterCommonOper.GetAlteredLyrLstByPrjID(lPrjID);
            //获取图层list
            if (lstMapLayers == null || lstMapLayers.Count <= 0)
            {
                return false;
            }
            // A non-empty result string is shown to the user and stops the method before locking.
            Alter2Formal AF = new Alter2Formal();
            string strRes = AF.ReCallFormal2AlterPrj(lPrjID, lstMapLayers);
            //出错
            if (!string.IsNullOrEmpty(strRes))
            {
                // The message is the text Alter2Formal returned, shown as is.
                XtraMessageBox.Show(strRes);
                return false;
            }
            //加上项目锁的统一验证 项目锁通过oid保存只要属性不丢就不用单独重加
            return LockCurPrj(lPrjID, lstMapLayers);
        }

        /// <summary>
        /// 变更动作删除离线数据包
        /// </summary>
        /// <returns></returns>
        public override bool DelHisRangeForOffLin()
        {
            // Deletes the features of the offline history-range class that belong to the open
            // project. A null map or class gives false, and finding no matching features gives
            // true.
            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map == null)
            {
                return false;
            }
            // The class comes from MG_AO_OffLineDriver, not from a map layer.
            SFeatureCls sfcls = MG_AO_OffLineDriver.GetHisRange();
            if (sfcls == null)
            {
                return false;
            }
            
            // The pattern has no wildcards, so for project 12 the test is "项目ID like '12'", an
            // exact match on the text.
            List<long> lstLyrOids=BaseClsOper.bridadorGetOidsByExp(sfcls, string.Format("项目ID like '{0}'",m_openPrjObj.lPrjID));
            if (lstLyrOids == null || !(lstLyrOids.Count > 0))
            {
                return true;
            }
            else
            {
                // Deletion proceeds only when DelBaseOper.CheckDelVecOIDCount accepts the count.
                // If it refuses, nothing is deleted and the method still returns true.
                if (DelBaseOper.CheckDelVecOIDCount(lstLyrOids.Count))
                {
                    foreach (long oid in lstLyrOids)
                    {
                        sfcls.Delete(oid);
                    }
                }
            }
             // True is returned whether or not the deletion was allowed.
             return true;
            
        }

        public override bool UpdateAttAfterAlterChangeState(long lPrjID, long lVal)
        {
            // Uses the default layer set (bAll not given) and returns false when the project has
            // no altered layers; otherwise the result comes from
            // AlterCommonOper.UpdateAttAfterAlterChangeState.
            List<MapLayer> lstMapLayers = AlterCommonOper.GetAlteredLyrLstByPrjID(lPrjID);
            //获取图层list
            if (lstMapLayers == null || lstMapLayers.Count <= 0)
            {
                return false;
            }
            return AlterCommonOper.UpdateAttAfterAlterChangeState(lstMapLayers, lPrjID, lVal);
        }
    }
}
