/*
 * Shared definitions for the alteration framework. They cover return codes and their display
 * texts, and enums for interactive tools, spatial selection, project types and export types. They
 * also include the helpers the drivers use: CreateObjByName builds engines by class name,
 * GetEnumFromString and GetSelType turn configuration text into enum values, and GetTable fills a
 * DataTable over OLE DB.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace Bridador.BaseAlter
{
    /// <summary>
    /// 变更返回码：大于0成功，0及负数为失败原因
    /// </summary>
    public enum enumAlter_Err
    {
        /// <summary>
        /// Only Err_Success is positive, and the drivers test results with &gt; 0, so success codes
        /// must stay above 0 and failure codes at or below it.
        /// </summary>
        Err_Success = 1,
        Err_Fail = 0,
        Err_NoManage = -1,
        Err_NoEngine = -2,
        Err_NoPrj = -3,
        Err_NoAct = -4,
        Err_CreateMdl = -5,
        Err_CopyTmp = -6,
        Err_Oper = -7,
        Err_FeatChange = -8,
        Err_Commit = -9,
        Err_NoLicense = -10
    }

    /// <summary>
    /// 错误信息的显示方式
    /// </summary>
    public enum enumErrType
    {
        ERR_TIP,
        ERR_MSG,
        ieTip,
        AE_LogType_Client
    }

    /// <summary>
    /// 交互工具类型；工具类名为 MG_ 加枚举名
    /// </summary>
    public enum enumIAType
    {
        Null,
        SELONE,
        IA_SEL,
        IA_CONT_SEL,
        IA_NONE,
        IA_DRAW,
        IA_DRAW_PNT,
        IA_DRAW_LINE,
        IA_DRAW_RECT,
        IA_DRAW_POLY,
        IA_MOVE_ITEM,
        IA_MOVE_NODE,
        IA_MOVE_LINE,
        IA_GETJXEDIT,
        IA_JXEDIT,
        IA_IMP_FILE,
        IA_IMP_FILE_GETTMP,
        IA_IMP_FILE_GD,
        IA_FROM_OTHER,
        IA_MULTIPLE,
        IA_MULTIPLE_LABEL
    }

    /// <summary>
    /// 工具类型常量：Null为不需要地图交互的变更
    /// </summary>
    public static class enumToolType
    {
        public const enumIAType Null = enumIAType.Null;
    }

    /// <summary>
    /// 空间选择方式（负数为不做空间过滤）
    /// </summary>
    public enum enumSelType
    {
        /// <summary>
        /// -1 means "no spatial filter", so GetSelType can return it for empty or unrecognised
        /// text, while the relations start at 0.
        /// </summary>
        None = -1,
        Intersect = 0,
        Contain = 1,
        Within = 2,
        Touch = 3,
        Overlap = 4
    }

    /// <summary>
    /// 项目类型
    /// </summary>
    public enum enumPrjType
    {
        ALTER,
        OffLinePrj,
        enumHistoryPrj,
        enumScalePrj
    }

    /// <summary>
    /// 项目导出/导入类型
    /// </summary>
    public enum enumImportPrjType
    {
        /// <summary>
        /// As the 0 value, this is what GetEnumFromString returns for a missing or unknown export
        /// type.
        /// </summary>
        EN_IMPTPRJ_NULL,
        EN_IMPTPRJ_CAD,
        Mapx,
        CarDwg,
        GTSD_DB
    }

    /// <summary>
    /// 变更错误信息
    /// </summary>
    public class Alter_Err
    {
        /// <summary>
        /// 返回码对应的显示文字；ERR_MSG/AE_LogType_Client带上返回码
        /// </summary>
        public static string GetShowErrString(enumAlter_Err err, enumErrType errType = enumErrType.ERR_TIP)
        {
            string strMsg;
            switch (err)
            {
                case enumAlter_Err.Err_Success: strMsg = "变更成功"; break;
                case enumAlter_Err.Err_NoManage: strMsg = "变更管理对象未初始化"; break;
                case enumAlter_Err.Err_NoEngine: strMsg = "创建变更引擎失败"; break;
                case enumAlter_Err.Err_NoPrj: strMsg = "没有打开的变更项目"; break;
                case enumAlter_Err.Err_NoAct: strMsg = "变更配置或变更动作不存在"; break;
                case enumAlter_Err.Err_CreateMdl: strMsg = "初始化变更环境失败"; break;
                case enumAlter_Err.Err_CopyTmp: strMsg = "提取变更数据失败"; break;
                case enumAlter_Err.Err_Oper: strMsg = "变更操作执行失败"; break;
                case enumAlter_Err.Err_FeatChange: strMsg = "图元已被其他变更修改"; break;
                case enumAlter_Err.Err_Commit: strMsg = "提交变更失败"; break;
                case enumAlter_Err.Err_NoLicense: strMsg = "软件未授权"; break;
                // Err_Fail and any number with no named case share the generic failure text.
                default: strMsg = "变更失败"; break;
            }
            // Only ERR_MSG and AE_LogType_Client append the numeric code; for example, Err_Commit
            // gets "-9" added in parentheses.
            if (errType == enumErrType.ERR_MSG || errType == enumErrType.AE_LogType_Client)
            {
                strMsg = string.Format("{0}(错误码:{1})", strMsg, (int)err);
            }
            return strMsg;
        }
    }

    /// <summary>
    /// 变更公共函数
    /// </summary>
    public class AlterCommFun
    {
        /// <summary>
        /// 类型或其某一基类的全名为strBaseName时返回true
        /// </summary>
        public static bool AdjustBaseTypeNameCorrect(Type type, string strBaseName)
        {
            // Walks from the type itself through each base class up to object. Comparing full
            // names instead of Type objects also matches types from separately loaded assemblies.
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.FullName == strBaseName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 空间条件文字转选择方式：相交、包含、被包含(内部)、相邻(接触)、重叠；空或不认识为-1
        /// </summary>
        public static int GetSelType(string strSpaCond)
        {
            if (string.IsNullOrWhiteSpace(strSpaCond))
            {
                return (int)enumSelType.None;
            }
            string str = strSpaCond.Trim();
            int iVal;
            // A number is returned unchanged even if it is not a defined enumSelType value; for
            // example, "7" returns 7.
            if (int.TryParse(str, out iVal))
            {
                return iVal;
            }
            enumSelType selType;
            // The English enum names match ignoring case; for example, "within" gives 2.
            if (Enum.TryParse(str, true, out selType))
            {
                return (int)selType;
            }
            // Within is tested before Contain because the Within keyword itself contains the
            // Contain keyword. Testing Contain first would turn every Within into Contain.
            if (str.Contains("被包含") || str.Contains("内部"))
            {
                return (int)enumSelType.Within;
            }
            if (str.Contains("包含"))
            {
                return (int)enumSelType.Contain;
            }
            if (str.Contains("相交"))
            {
                return (int)enumSelType.Intersect;
            }
            if (str.Contains("相邻") || str.Contains("接触"))
            {
                return (int)enumSelType.Touch;
            }
            if (str.Contains("重叠"))
            {
                return (int)enumSelType.Overlap;
            }
            return (int)enumSelType.None;
        }

        /// <summary>
        /// 名称（不分大小写）或数值转枚举值；都不是时为枚举的0值
        /// </summary>
        public static object GetEnumFromString(string strVal, Type enumType)
        {
            if (!string.IsNullOrWhiteSpace(strVal))
            {
                try
                {
                    // Enum.Parse also accepts numeric text, so "2" gives the value 2 whether or
                    // not that value is named.
                    return Enum.Parse(enumType, strVal.Trim(), true);
                }
                catch (ArgumentException)
                {
                }
            }
            // Empty text and unparseable text both end here and get the 0 value.
            return Enum.ToObject(enumType, 0);
        }

        /// <summary>
        /// 把lstAdd中lstDes还没有的值加入lstDes
        /// </summary>
        public static void AddNoRepeat(ref List<long> lstDes, List<long> lstAdd)
        {
            // The list is passed by ref so that a null list can be replaced by a new one the
            // caller can see.
            if (lstDes == null)
            {
                lstDes = new List<long>();
            }
            if (lstAdd == null)
            {
                return;
            }
            // The set gives constant-time lookups and also drops duplicates inside lstAdd, keeping
            // first-seen order. For example, [1,2] plus [2,3,3] gives [1,2,3].
            HashSet<long> setHas = new HashSet<long>(lstDes);
            foreach (long l in lstAdd)
            {
                if (setHas.Add(l))
                {
                    lstDes.Add(l);
                }
            }
        }

        /// <summary>
        /// 按类全名创建对象：先找已加载的程序集，再按文件（相对程序目录）加载
        /// </summary>
        public static object CreateObjByName(string strFile, string strCls, params object[] args)
        {
            try
            {
                Type type = null;
                // Loaded assemblies are searched first, so a class that is already loaded is used
                // without loading strFile at all.
                foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = asm.GetType(strCls);
                    if (type != null)
                    {
                        break;
                    }
                }
                if (type == null && !string.IsNullOrEmpty(strFile))
                {
                    // A relative file path is resolved against the application base directory, not
                    // the current directory.
                    string strPath = System.IO.Path.IsPathRooted(strFile) ? strFile : System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strFile);
                    if (System.IO.File.Exists(strPath))
                    {
                        type = System.Reflection.Assembly.LoadFrom(strPath).GetType(strCls);
                    }
                }
                if (type == null)
                {
                    Bridador.BaseOper.DebugTool.yDebugStr("找不到类:" + strCls);
                    return null;
                }
                // args must match a public constructor, and with no args the parameterless one is
                // used. Any failure is logged and returns null, so callers see only null.
                return Activator.CreateInstance(type, args);
            }
            catch (Exception ex)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("创建" + strCls + "失败:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 执行查询，结果放入dt
        /// </summary>
        public static bool GetTable(OleDbConnection conn, string strSql, ref DataTable dt)
        {
            if (conn == null || string.IsNullOrEmpty(strSql))
            {
                return false;
            }
            try
            {
                // An open connection is used as it is; a closed one is opened. Either way the
                // connection is left open afterwards.
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                // An existing dt is filled further and not cleared, so rows from earlier calls
                // remain.
                if (dt == null)
                {
                    dt = new DataTable();
                }
                using (OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conn))
                {
                    adapter.Fill(dt);
                }
                return true;
            }
            catch (Exception ex)
            {
                Bridador.BaseOper.DebugTool.yDebugStr(ex.Message);
                return false;
            }
        }
    }
}

namespace Bridador.BaseAlter
{
    /// <summary>
    /// 其他要素变更时在窗口与变更操作之间传递的信息
    /// </summary>
    public class OtherFeaAlterInfo
    {
        /// <summary>
        /// 是否显示变更结果
        /// </summary>
        public static bool bShowBGResult = true;
        /// <summary>
        /// 当前图元OID
        /// </summary>
        public static long lCurOid = -1;
        /// <summary>
        /// 输入的变更范围区
        /// </summary>
        public static MapGIS.GeoDataBase.SFeatureCls sfclsInputReg = null;
    }
}
