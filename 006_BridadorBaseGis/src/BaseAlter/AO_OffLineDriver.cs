/*
 * Adds an offline export path to the alteration driver. goOut prepares an action from the offline
 * configuration and starts the interactive tool; after interaction ends, the subclass calls
 * RunOperOut. RunOperOut requires the current range not to overlap earlier exports, copies the
 * data to temp, runs the steps, has the engine write the project files, and then records the
 * range. The three abstract range methods keep that history and must be supplied by a subclass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Bridador.BaseAlter
{
    /// <summary>
    /// 离线变更驱动：按动作把范围内的数据导出为离线项目，并记下历史导出范围
    /// </summary>
    public abstract class AO_OffLineDriver : AO_Driver
    {
        /// <summary>
        /// 离线变更配置文件
        /// </summary>
        public string m_xmlOffLinePath = "";

        public AO_OffLineDriver()
        {
        }

        public AO_OffLineDriver(string strFilePath)
            : base(strFilePath)
        {
            // The same file path serves as both the base configuration and the offline
            // configuration.
            m_xmlOffLinePath = strFilePath ?? "";
        }

        /// <summary>
        /// 当前范围与历史导出范围不相交时为真
        /// </summary>
        public abstract bool CheckHisRange();
        /// <summary>
        /// 把当前范围加入历史导出范围
        /// </summary>
        public abstract bool AppendHisRange();
        /// <summary>
        /// 解除当前项目的历史导出范围
        /// </summary>
        public abstract bool UnLockHisRange();

        /// <summary>
        /// 开始导出动作strActName：读配置、建引擎、启动交互工具
        /// </summary>
        public virtual int goOut(string strActName)
        {
            // Unlike go, this always requires an open project, does not clear an earlier engine
            // context and never shows a message. For example, with no project open it returns -3.
            m_strErrorContent = "";
            if (string.IsNullOrEmpty(strActName) || !File.Exists(m_xmlOffLinePath))
            {
                return (int)enumAlter_Err.Err_NoAct;
            }
            if (m_alterManangeObj == null)
            {
                return (int)enumAlter_Err.Err_NoManage;
            }
            if (m_alterManangeObj.m_openPrjObj == null)
            {
                return (int)enumAlter_Err.Err_NoPrj;
            }
            m_lstActName = new List<string> { strActName };
            m_AoInfo = new AO_Info_Active(m_xmlOffLinePath, m_lstActName);
            if (!m_AoInfo.bValid)
            {
                return (int)enumAlter_Err.Err_NoAct;
            }
            if (!InitEngine())
            {
                return (int)enumAlter_Err.Err_NoEngine;
            }
            // Returns success as soon as the tool starts; the export's own result comes later from
            // RunOperOut.
            StartIATool();
            return (int)enumAlter_Err.Err_Success;
        }

        /// <summary>
        /// 导出一次（引擎环境已初始化）：查历史范围、取临时数据、执行步骤、导出到项目文件、记历史范围
        /// 导出到配置根节点OutPath文件夹（相对配置文件）下以项目名命名的文件夹（引擎在其中写data.mdb与OutType格式的文件）
        /// </summary>
        public int RunOperOut()
        {
            m_strErrorContent = "";
            if (m_EngineObj == null || m_AoInfo == null)
            {
                return (int)enumAlter_Err.Err_NoEngine;
            }
            if (!CheckHisRange())
            {
                // An overlapping range returns Err_Fail marked NONSHOW, so ShowErr stays silent
                // and GetErrMsg falls back to the generic text for code 0.
                m_strErrorContent = "NONSHOW";
                return (int)enumAlter_Err.Err_Fail;
            }
            if (!m_EngineObj.CopyToTmp())
            {
                return (int)enumAlter_Err.Err_CopyTmp;
            }
            string strErr = "";
            int iRtn = m_EngineObj.RunSteps(m_AoInfo, ref strErr);
            if (iRtn <= 0)
            {
                m_strErrorContent = strErr ?? "";
                return iRtn;
            }
            // The configuration is read again for its root attributes. With no root, files go into
            // the configuration file's own folder and the type is EN_IMPTPRJ_NULL.
            XmlElement root = AO_Info_Active.LoadRoot(m_xmlOffLinePath);
            // Relative OutPath values resolve against the configuration file's folder, while an
            // absolute one replaces it. For example, config C:\cfg\off.xml with OutPath "out" and
            // project P1 exports into C:\cfg\out\P1.
            string strDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_xmlOffLinePath)), root == null ? "" : root.GetAttribute("OutPath"));
            // A missing or unknown OutType falls back to the enum's 0 value, EN_IMPTPRJ_NULL.
            enumImportPrjType outType = root == null ? enumImportPrjType.EN_IMPTPRJ_NULL : (enumImportPrjType)AlterCommFun.GetEnumFromString(root.GetAttribute("OutType"), typeof(enumImportPrjType));
            string strPrjPath = Path.Combine(strDir, m_alterManangeObj.m_openPrjObj.strName);
            // CreateDirectory also succeeds when the folder exists, so a repeated export writes
            // into the same project folder.
            Directory.CreateDirectory(strPrjPath);
            if (!m_EngineObj.LeadingOut(strPrjPath, outType))
            {
                return (int)enumAlter_Err.Err_Commit;
            }
            // The range is recorded only after the files are written, so a failed export leaves
            // the history unchanged.
            if (!AppendHisRange())
            {
                return (int)enumAlter_Err.Err_Commit;
            }
            return (int)enumAlter_Err.Err_Success;
        }
    }
}
