/*
 * Sets up and serves data checking. CheckProject works out the scheme config, error database and
 * log paths, using defaults under the working directory or the frame config folder for any that
 * are empty. If the error database file does not exist yet, it copies it from a template. Repair
 * tools derive from CheckRepairTool and are built with a CheckErrorPar, which carries the error
 * database connection string and the selected error row. They query that database through
 * GetErrorDataTable. DataCheckXml finds an element in a scheme XML tree by the value of one of its
 * attributes.
 */
using System.Data;
using System.IO;
using System.Xml;
using Bridador.BaseOper;
using Bridador.Subject;

namespace Bridador.DataCheck
{
    /// <summary>
    /// 检查错误记录：错误库连接与当前选中的错误行
    /// </summary>
    public class CheckErrorPar
    {
        public CheckErrorPar(string strConn, DataRow curSelRow)
        {
            StrConn = strConn;
            CurSelRow = curSelRow;
        }

        public string StrConn { get; set; }
        public DataRow CurSelRow { get; set; }
    }

    /// <summary>
    /// 错误修复工具基类：按错误库中"数据检查结果"表的记录修复
    /// </summary>
    public abstract class CheckRepairTool
    {
        /// <summary>
        /// 错误记录表
        /// </summary>
        protected string m_strTbl = "数据检查结果";
        protected CheckErrorPar m_errorPar;

        protected CheckRepairTool(CheckErrorPar errorPar)
        {
            m_errorPar = errorPar;
        }

        public abstract void Execute();

        /// <summary>
        /// 在错误库上查询；失败为 null
        /// </summary>
        protected DataTable GetErrorDataTable(string strSql)
        {
            // A missing query or missing error record gives null before any connection object is
            // created.
            if (string.IsNullOrEmpty(strSql) || m_errorPar == null)
            {
                return null;
            }
            CBaseOleDb baseOleDb = new CBaseOleDb(m_strTbl, m_errorPar.StrConn);
            try
            {
                DataSet ds = baseOleDb.GetDataSetBySql(strSql);
                // Only the first table of the result set is returned; a result with no tables
                // gives null.
                return ds != null && ds.Tables.Count > 0 ? ds.Tables[0] : null;
            }
            finally
            {
                // Runs in finally, so the connection is closed whether the query returns or
                // throws; an exception still reaches the caller.
                baseOleDb.Close();
            }
        }
    }

    /// <summary>
    /// 检查参数
    /// </summary>
    public class CheckPara
    {
        /// <summary>
        /// 检查方案配置文件
        /// </summary>
        public string strCfgPath = "";
        /// <summary>
        /// 错误记录库
        /// </summary>
        public string strErrDbPath = "";
        public string strLogPath = "";
    }

    /// <summary>
    /// 检查工程：工作目录、方案配置、错误库与日志
    /// </summary>
    public class CheckProject
    {
        public CheckPara m_chkPara = new CheckPara();

        /// <param name="strWorkPath">工作目录</param>
        /// <param name="strCfgPath">方案配置，空为当前专题的 _datacheck_\专题\专题名.xml</param>
        /// <param name="strErrDbPath">错误库，空为工作目录下的 检查结果.mdb</param>
        /// <param name="strLogPath">日志，空为工作目录下的 检查日志.txt</param>
        public CheckProject(string strWorkPath, string strCfgPath, string strErrDbPath, string strLogPath)
        {
            // A null work path becomes "", so Path.Combine yields bare relative names, for example
            // "检查结果.mdb", resolved against the process's current directory.
            StrWorkPath = strWorkPath ?? "";
            m_chkPara.strCfgPath = string.IsNullOrEmpty(strCfgPath)
                ? BaseOperate.GetFrameConfigPath() + "\\_datacheck_\\专题\\" + BridadorSysSubject.GetCurZtmc() + ".xml" : strCfgPath;
            m_chkPara.strErrDbPath = string.IsNullOrEmpty(strErrDbPath) ? Path.Combine(StrWorkPath, "检查结果.mdb") : strErrDbPath;
            m_chkPara.strLogPath = string.IsNullOrEmpty(strLogPath) ? Path.Combine(StrWorkPath, "检查日志.txt") : strLogPath;
            // 错误库尚无时由配置中的模板（空的“数据检查结果”表）建成
            string strTemplate = BaseOperate.GetFrameConfigPath() + "\\_datacheck_\\检查结果.mdb";
            // The copy happens only when the target is missing and the template exists; with no
            // template the path is kept and nothing is created.
            if (!File.Exists(m_chkPara.strErrDbPath) && File.Exists(strTemplate))
            {
                string strDir = Path.GetDirectoryName(m_chkPara.strErrDbPath);
                // For a bare file name GetDirectoryName returns an empty string, so directory
                // creation is skipped.
                if (!string.IsNullOrEmpty(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                File.Copy(strTemplate, m_chkPara.strErrDbPath);
            }
        }

        public string StrWorkPath { get; private set; }
    }

    /// <summary>
    /// 检查配置 XML
    /// </summary>
    public class DataCheckXml
    {
        /// <summary>
        /// 深度优先找属性 strAtt 等于 strValue 的第一个元素(含自身)
        /// </summary>
        public static bool FindNodeByName(XmlElement elem, string strAtt, string strValue, ref XmlElement elemFind)
        {
            if (elem == null)
            {
                return false;
            }
            // GetAttribute returns an empty string for an absent attribute. HasAttribute stops a
            // search for "" from matching elements that lack the attribute.
            if (elem.GetAttribute(strAtt) == strValue && elem.HasAttribute(strAtt))
            {
                elemFind = elem;
                return true;
            }
            // Text, comment and other non-element children become null through the cast and end at
            // the null check with false.
            foreach (XmlNode child in elem.ChildNodes)
            {
                // The search is depth-first and pre-order and stops at the first match; when
                // nothing matches, elemFind keeps the value the caller passed in.
                if (FindNodeByName(child as XmlElement, strAtt, strValue, ref elemFind))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
