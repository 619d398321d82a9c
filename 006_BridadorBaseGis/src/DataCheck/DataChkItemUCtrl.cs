/*
 * Runs one or more data-check items from a check plan. The plan XML at the project's configured
 * path is searched for an item element, and its Assembly, Class and Method attributes name a
 * checker type. That type is loaded by reflection, constructed with the error-database connection,
 * log path, check code and error level, and invoked on the current map with the item's own
 * parameter file. The static host m_app must be set before any run, because both the map lookup
 * and the shared control's work folder come from it. DataChkItemTree hands out one shared control,
 * and UserControlChkRstListForBg shows rows read from the error database, optionally on a
 * background thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using Bridador.BaseGisOper;

namespace Bridador.DataCheck
{
    /// <summary>
    /// 检查项控件：按检查方案执行检查项。方案 XML（调查界面 FormEditNodeParam 所读的格式）为 根(tName)/专题(tName)/组(tName)/项(tName, tcode, errLevel, Assembly, Class, Method)，
    /// 检查项的参数配置为方案同名文件夹下的 项名.xml；检查类的构造为(错误库连接, 日志, 检查代码, 错误等级)，方法为(Map, 配置, 项名)
    /// </summary>
    public class DataChkItemUCtrl : XtraUserControl
    {
        /// <summary>
        /// 宿主
        /// </summary>
        public static IApplication m_app = null;

        public DataChkItemUCtrl(CheckProject project)
        {
            CheckProject = project;
        }

        public CheckProject CheckProject { get; private set; }

        /// <summary>
        /// 执行某组中的一项，返回执行的项数
        /// </summary>
        public int ChkSelNode(string strGroup, string strItem)
        {
            XmlElement elem = FindItem(strGroup, strItem);
            // A missing item and an item whose checker could not be found both count as 0;
            // exceptions thrown by the checker itself are not caught here.
            return elem != null && RunItem(elem) ? 1 : 0;
        }

        /// <summary>
        /// 执行多项：项名→检查代码(空用方案中的)
        /// </summary>
        public int ChkSelNode(Dictionary<string, string> dicItemCode)
        {
            int nCount = 0;
            // A null dictionary runs nothing and returns 0. Items are looked up in every group, so
            // when the same item name appears in different groups, the first one in plan order is
            // run.
            foreach (KeyValuePair<string, string> kv in dicItemCode ?? new Dictionary<string, string>())
            {
                XmlElement elem = FindItem(null, kv.Key);
                if (elem == null)
                {
                    continue;
                }
                // FindItem reloads the plan on every call, so the replacement code only affects
                // this run's element and is never written back to the plan file.
                if (!string.IsNullOrEmpty(kv.Value))
                {
                    elem.SetAttribute("tcode", kv.Value);
                }
                if (RunItem(elem))
                {
                    nCount++;
                }
            }
            return nCount;
        }

        private XmlElement FindItem(string strGroup, string strItem)
        {
            // Reads the plan afresh on every call; a missing plan file yields null rather than an
            // exception.
            string strCfg = CheckProject.m_chkPara.strCfgPath;
            if (!File.Exists(strCfg))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(strCfg);
            return doc.DocumentElement.SelectNodes("*/*").OfType<XmlElement>()
                .Where(g => string.IsNullOrEmpty(strGroup) || g.GetAttribute("tName") == strGroup)
                .SelectMany(g => g.SelectNodes("*").OfType<XmlElement>())
                .FirstOrDefault(i => i.GetAttribute("tName") == strItem);
        }

        private bool RunItem(XmlElement elem)
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(m_app);
            string strDll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, elem.GetAttribute("Assembly"));
            // The assembly is resolved relative to the application base folder; a missing map or
            // assembly file makes the item count as not run.
            if (map == null || !File.Exists(strDll))
            {
                return false;
            }
            Type type = Assembly.LoadFrom(strDll).GetType(elem.GetAttribute("Class"));
            // The method must take exactly (Map, string, string); a missing class or a different
            // signature returns false without running anything.
            MethodInfo method = type == null ? null : type.GetMethod(elem.GetAttribute("Method"), new Type[] { typeof(Map), typeof(string), typeof(string) });
            if (method == null)
            {
                return false;
            }
            CheckPara para = CheckProject.m_chkPara;
            // Makes sure the work folder exists before the checker starts; CreateDirectory does
            // nothing when it is already there.
            Directory.CreateDirectory(CheckProject.StrWorkPath);
            string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + para.strErrDbPath;
            // The checker type needs a public constructor taking four strings in this order;
            // Activator.CreateInstance throws if none matches.
            object objChecker = Activator.CreateInstance(type, strConn, para.strLogPath, elem.GetAttribute("tcode"), elem.GetAttribute("errLevel"));
            // The item's parameter file sits in a folder named after the plan file without its
            // extension: a plan at plans\p.xml with item X gives plans\p\X.xml.
            string strItemCfg = Path.Combine(Path.ChangeExtension(para.strCfgPath, null), elem.GetAttribute("tName") + ".xml");
            // Exceptions from the check method surface wrapped in TargetInvocationException; true
            // means the method was invoked and returned.
            method.Invoke(objChecker, new object[] { map, strItemCfg, elem.GetAttribute("tName") });
            return true;
        }
    }

    /// <summary>
    /// 检查项树
    /// </summary>
    public class DataChkItemTree
    {
        private static DataChkItemUCtrl s_ctrl = null;

        /// <summary>
        /// 检查项控件(工作目录为文档目录下的 数据检查)
        /// </summary>
        public static DataChkItemUCtrl GetCheckTree()
        {
            // Built once on the first call. Later calls return the same control even if the
            // current document has changed, so its work folder stays the one chosen then.
            if (s_ctrl == null)
            {
                string strDir = BaseGlobalOper.bridadorGetCurDocumetPath(DataChkItemUCtrl.m_app);
                // Without a current document path, the work folder falls back to the application
                // base folder.
                s_ctrl = new DataChkItemUCtrl(new CheckProject(Path.Combine(string.IsNullOrEmpty(strDir) ? AppDomain.CurrentDomain.BaseDirectory : strDir, "数据检查"), "", "", ""));
            }
            return s_ctrl;
        }
    }

    /// <summary>
    /// 检查结果列表(停靠窗)
    /// </summary>
    public class UserControlChkRstListForBg : XtraUserControl
    {
        private DataGridView m_grid = new DataGridView() { Dock = DockStyle.Fill, ReadOnly = true };

        public UserControlChkRstListForBg()
        {
            Controls.Add(m_grid);
        }

        /// <summary>
        /// 当前列表的过滤条件
        /// </summary>
        public string StrWhere { get; set; }

        /// <summary>
        /// 从错误库读表(按条件)填入列表；bAsync 为真时在后台线程读
        /// </summary>
        public void FillGridThread(string strConn, string strTable, string strWhere, bool bAsync)
        {
            // The filter is recorded at once, before the rows arrive, so StrWhere may describe
            // rows the grid does not show yet.
            StrWhere = strWhere;
            ThreadStart fill = () =>
            {
                DataTable dt = new DataTable(strTable);
                using (OleDbConnection conn = new OleDbConnection(strConn))
                using (OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT * FROM [" + strTable + "]" + (string.IsNullOrEmpty(strWhere) ? "" : " WHERE " + strWhere), conn))
                {
                    adapter.Fill(dt);
                }
                Action show = () => m_grid.DataSource = dt;
                // Once the control has a window handle, the result is handed to the UI thread with
                // BeginInvoke; otherwise it is assigned directly.
                if (IsHandleCreated)
                {
                    BeginInvoke(show);
                }
                else
                {
                    show();
                }
            };
            // With bAsync false, the read and the assignment both happen on the caller's thread
            // before this method returns.
            if (bAsync)
            {
                new Thread(fill) { IsBackground = true }.Start();
            }
            else
            {
                fill();
            }
        }
    }
}
