/*
 * Builds an Access .mdb table that links each Dltb identifier to the Jztb pre-numbers of the Jztb
 * polygons lying on it. Each row also carries a region code and the province, city and county
 * names looked up in a code-to-name hashtable. Callers construct the class, call Init, which
 * checks the inputs, resolves the output path and checks both layers' attributes and extents, and
 * only after Init succeeds call GenJztbxxb. GenJztbxxb copies the layers into a temporary
 * database, renames the key fields, overlays the Jztb polygons the topology check did not flag and
 * intersects the flagged ones one by one. It then merges both results and inserts one row per Dltb
 * identifier with SQL. During generation the field m_sfclsDltb is replaced by its temporary copy,
 * and so is m_sfclsJztb unless the constructor was told that layer is already temporary.
 */
using System.Collections.Generic;

using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoDataBase;

using MapGIS.Analysis.SpatialAnalysis;

using Bridador.BaseOper;
using Bridador.BaseOneMap;
using Bridador.MGBaseSurvey;
using Bridador.ToolOper;
using MapGIS.PluginEngine;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 生成举证图斑信息表
    /// </summary>
    public class GenJztbxxbOper
    {
        #region 公开定义
        /// <summary>
        /// 举证图斑信息表相关定义
        /// </summary>
        public class DataBaseDefine
        {
            /// <summary>
            /// These constants feed both the DDL in CreateTbl and the INSERT statements in
            /// GenJztbxxb, and Str_TABLE_NAME also names the template .mdb looked up under the
            /// config directory, so a change here changes the file lookup, the schema and the
            /// inserts together.
            /// </summary>
            public const string Str_TABLE_NAME = "举证图斑信息表";
            /// <summary>
            /// Only CreateTbl uses this column, declaring it autoincrement; the INSERT statements
            /// leave it out so that the database numbers the rows itself.
            /// </summary>
            public const string Str_COL_ID = "序号";
            public const string Str_COL_XZQDM = "行政区划代码";
            public const string Str_COL_PROV_NAME = "省名";
            public const string Str_COL_CITY_NAME = "地市名";
            public const string Str_COL_COUN_NAME = "县名";
            /// <summary>
            /// Holds the same text as m_strClhDltbBsmFld, the name the Dltb identifier field is
            /// renamed to before the overlay, so the overlay column and the output column share one
            /// name.
            /// </summary>
            public const string Str_COL_DLTB_BSM = "对应三调图斑标识码";
            /// <summary>
            /// Holds the same text as m_strClhJztbybhFld, the name the Jztb pre-number field is
            /// given before the overlay; in the output table this column receives the
            /// slash-separated list of pre-numbers.
            /// </summary>
            public const string Str_COL_JZTB_YBH = "举证图斑预编号";
            /// <summary>
            /// The generator looks up an overlay field spelled the same as this column; its values
            /// are gathered per pre-number and written here when bXJ is false.
            /// </summary>
            public const string Str_COL_LJBZ = "类举标注";
        }

        /// <summary>
        /// 举证图斑信息表记录
        /// </summary>
        public class DataBaseResult
        {
            /// <summary>
            /// 行政区划代码
            /// </summary>
            public string StrXzqdm { get; set; }
            /// <summary>
            /// 省名称
            /// </summary>
            public string StrProvName { get; set; }
            /// <summary>
            /// 市名称
            /// </summary>
            public string StrCityName { get; set; }
            /// <summary>
            /// 县名称
            /// </summary>
            public string StrCounName { get; set; }
            /// <summary>
            /// 地类图斑标识码
            /// </summary>
            public string StrDltbBsm { get; set; }
            /// <summary>
            /// 举证图斑预编号
            /// </summary>
            public List<string> LstJztbYbh { get; set; }
        }

        //未举证类型信息
        public class JZLXInfo
        {
            /// <summary>
            /// Value read from the m_strFldNameWJZLX field; GenJztbxxb compares it
            /// case-insensitively with "LXJZ" to decide how StrBZ is merged into the output row.
            /// </summary>
            public string StrWJZLX { get; set; }
            /// <summary>
            /// Taken from the overlay's "备注0" field for polygons that went through the overlay, or
            /// from the Jztb "备注" field for polygons handled by direct intersection.
            /// </summary>
            public string StrBZ { get; set; }
        }


        /// <summary>
        /// 保存结果文件路径
        /// </summary>
        public string SaveFilePath
        {
            // Computed lazily: GetFilePath returns null on any failure, so the path is recomputed
            // on every read until one attempt succeeds, after which the cached value is reused.
            get
            {
                if (string.IsNullOrWhiteSpace(m_strSaveFilePath))
                {
                    m_strSaveFilePath = GetFilePath();
                }
                return m_strSaveFilePath;
            }
        }

        /// <summary>
        /// Only Init sets the flag and it never clears it, so it stays true after the first fully
        /// successful Init; GenJztbxxb refuses to run while it is false.
        /// </summary>
        public bool BIsInit
        {
            get { return m_bIsInit; }
        }
        #endregion 公开定义

        #region 变量定义
        /// <summary>
        /// 举证图斑要素类
        /// </summary>
        private SFeatureCls m_sfclsJztb = null;
        /// <summary>
        /// 地类图斑要素类
        /// </summary>
        private SFeatureCls m_sfclsDltb = null;

        /// <summary>
        /// 保存目录
        /// </summary>
        private string m_strSaveDir;
        /// <summary>
        /// 保存结果文件路径
        /// </summary>
        private string m_strSaveFilePath;

        //行政区代码字段
        private string m_strXzqdmFld = "座落单位代码";
        //举证图斑字段名称
        private string m_strClqDltbBsmFld = "标识码";
        //对应字段名称
        private string m_strClhDltbBsmFld = "对应三调图斑标识码";
        //举证图斑预编号字段
        private string m_strClqJztbybhFld = null;
        //对应字段名称
        private string m_strClhJztbybhFld = "举证图斑预编号";
        //未举证类型
        private string m_strFldNameWJZLX = "未举证类型";

        //行政区长度
        private int m_xzqdmLen = 6;

        /// <summary>
        /// 行政区划代码和名称的字典
        /// </summary>
        private System.Collections.Hashtable ht_Xzqdm2Xzqmc = BaseRegionTool.
     GetHashTable(0, "", BaseGlobalOper.bridadorGetCurConnectionStr(null));

        /// <summary>
        /// 参与叠加分析的最小面积比例
        /// </summary>
        private double m_dMinAreadRatio = 0;

        //标记举证图斑要素类是否为临时对象
        private bool m_bJztbIsTemp = false;

        //标识是否初始化成功的标记
        private bool m_bIsInit = false;

        private string m_strLyrName = "";

        #endregion 变量定义

        #region 类初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sfclsJztb">举证图斑要素类</param>
        /// <param name="sfclsDltb">地类图斑要素类</param>
        /// <param name="strClqJztbybhFld">秋季举证图斑预编号自动编号字段</param>
        /// <param name="strSaveDir">保存目录</param>
        public GenJztbxxbOper(SFeatureCls sfclsJztb, SFeatureCls sfclsDltb, 
            string strClqJztbybhFld,string strSaveDir, string strLyrName,
            double dMinAreadRatio = 0.0, bool bJztbIsTemp = false)
        {
            // The constructor only stores its arguments; Init performs the null and blank checks
            // and clamps the area ratio, so nothing here fails on bad input.
            m_sfclsJztb = sfclsJztb;
            m_sfclsDltb = sfclsDltb;
            m_strClqJztbybhFld = strClqJztbybhFld;
            m_strSaveDir = strSaveDir;
            m_dMinAreadRatio = dMinAreadRatio;
            // When true, Jztb is used in place instead of being copied into the temporary
            // database, and several failure paths in GenJztbxxb call Close on it.
            m_bJztbIsTemp = bJztbIsTemp;
            m_strLyrName = strLyrName;
        }

        /// <summary>
        /// Names the result file "(code)name" followed by the table-name suffix and ".mdb" inside
        /// m_strSaveDir. The code is the first m_xzqdmLen characters of the first non-null
        /// m_strXzqdmFld value in Dltb, so "123456789" becomes "123456"; the name comes from the
        /// hashtable and falls back to the code itself when missing or blank.
        /// </summary>
        private string GetFilePath()
        {
            if (string.IsNullOrWhiteSpace(m_strSaveDir))
            {
                DebugTool.yDebugStrTime("目录参数为空！");
                return null;
            }
            // The hashtable is loaded once, at field initialization, from the current connection;
            // an empty table leaves no way to name the file, so the path stays null.
            if (ht_Xzqdm2Xzqmc == null || ht_Xzqdm2Xzqmc.Count <= 0)
            {
                DebugTool.yDebugStrTime("获取行政区代码和名称的字典失败！");
                return null;
            }
            // Only one record decides the file name, so the code of the first non-null value
            // stands for the whole Dltb layer.
            object oDltbXzqdm = SurveyAttOper.
                GetFirstNotNullAttVal(m_sfclsDltb as IVectorCls, m_strXzqdmFld, false);
            if (oDltbXzqdm == null)
            {
                DebugTool.yDebugStrTime("获取地类图斑的座落单位代码失败！");
                return null;
            }
            string strDltbXzqdm = oDltbXzqdm.ToString();
            // A value shorter than m_xzqdmLen (6) cannot supply the prefix that Substring below
            // needs, so it is rejected here instead of throwing.
            if (string.IsNullOrWhiteSpace(strDltbXzqdm) || strDltbXzqdm.Length < m_xzqdmLen)
            {
                DebugTool.yDebugStrTime(string.Format("座落单位代码长度小于{0}！", m_xzqdmLen));
                return null;
            }
            string strXzqdm = strDltbXzqdm.Substring(0, m_xzqdmLen);
            if (!ht_Xzqdm2Xzqmc.Contains(strXzqdm))
            {
                DebugTool.yDebugStrTime(string.Format("索引表中不存在行政区代码[{0}]！", strXzqdm));
                return null;
            }
            // A key present with a null value is treated the same as a blank name and falls
            // through to the code fallback.
            string strXzqmc = ht_Xzqdm2Xzqmc[strXzqdm] == null ? null : ht_Xzqdm2Xzqmc[strXzqdm].ToString();
            if (string.IsNullOrWhiteSpace(strXzqmc))
            {
                strXzqmc = strXzqdm;
            }
            string strFileName = string.Format("({0}){1}举证图斑信息表.mdb", strXzqdm, strXzqmc);
            string strFilePath = System.IO.Path.Combine(m_strSaveDir, strFileName);
            DebugTool.yDebugStrTime(strFilePath);
            return strFilePath;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="strMsg">异常信息</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool Init(out string strMsg, bool IsThread = false)
        {
            // Steps run in a fixed order: argument check, ratio clamp, output path and directory,
            // Dltb attributes, Jztb attributes, then extents; the first failure returns with
            // strMsg set and m_bIsInit stays false.
            strMsg = "";
            if (m_sfclsJztb == null || m_sfclsDltb == null ||
                string.IsNullOrWhiteSpace(m_strClqJztbybhFld) || 
                string.IsNullOrWhiteSpace(m_strSaveDir))
            {
                strMsg = "参数为空！";
                return false;
            }
            DebugTool.yDebugStrTime("开始Init...");

            // Progress is reported through the process-wide ThreadStatus environment variable,
            // written only when IsThread is set; any reader of that variable sees the latest stage
            // text.
            if (IsThread)
            {
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                    Format("正在初始化..."));
            }

            // Clamps the ratio into [0, 1]: -0.2 becomes 0 and 1.5 becomes 1.0. At 0 the later
            // "both ratios below the threshold" tests never skip a piece whose areas are
            // non-negative.
            m_dMinAreadRatio = m_dMinAreadRatio < 0 ? 0 : m_dMinAreadRatio;
            m_dMinAreadRatio = m_dMinAreadRatio > 1.0 ? 1.0 : m_dMinAreadRatio;
            // Reading SaveFilePath here triggers GetFilePath for the first time, so the
            // region-code lookup runs inside Init.
            if (string.IsNullOrWhiteSpace(SaveFilePath))
            {
                strMsg = "获取结果文件路径失败！";
                return false;
            }
            // The path was built with Path.Combine on m_strSaveDir, so this directory is the save
            // directory itself; it is created if missing and any exception text becomes strMsg.
            string strSaveFileDir = System.IO.Path.GetDirectoryName(SaveFilePath);
            if (!System.IO.Directory.Exists(strSaveFileDir))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(strSaveFileDir);
                }
                catch (System.Exception ex)
                {
                    strMsg = ex.Message;
                    return false;
                }
            }
            if (IsThread)
            {
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                    Format("正在检查地类图斑属性..."));
            }
            if (!CheckDltbFldVal(out strMsg))
            {
                return false;
            }
            if (IsThread)
            {
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                    Format("正在检查举证图斑属性..."));
            }
            if (!CheckJztbFldVal(out strMsg))
            {
                return false;
            }
            if (IsThread)
            {
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                    Format("正在检查数据的空间范围..."));
            }
            if (!CheckSpatialRange(m_sfclsDltb, m_sfclsJztb, out strMsg))
            {
                return false;
            }
            m_bIsInit = true;
            return true;
        }

        /// <summary>
        /// 生成举证图斑信息表
        /// </summary>
        /// <param name="strMsg">异常信息</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool GenJztbxxb(out string strMsg, bool IsThread = false, bool bXJ = false)
        {
            //生成数据库文件
            strMsg = "";
            // Guards against running on inputs that were never validated, because the steps below
            // index fields and substring codes that Init has checked.
            if (!BIsInit)
            {
                strMsg = "未进行初始化或初始化失败！";
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            if (IsThread)
            {
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                    Format("正在创建数据库文件和表结构..."));
            }
            // If a template .mdb named after the table exists under the config path's CommSurvey
            // folder it is copied over SaveFilePath, overwriting any earlier result; otherwise an
            // empty .mdb is created. In both cases CreateTbl then drops and recreates the table,
            // so only the file, not the template's table layout, is reused.
            string strAppDir = BaseOperate.GetMainConfigPath();
            string strOutTemplateMdb = strAppDir + "\\CommSurvey\\" + DataBaseDefine.Str_TABLE_NAME + ".mdb";
            if (System.IO.File.Exists(strOutTemplateMdb))
            {
                try
                {
                    System.IO.File.Copy(strOutTemplateMdb, SaveFilePath, true);
                }
                catch (System.Exception ex)
                {
                    strMsg = "拷贝举证图斑信息表MDB模板失败！";
                    DebugTool.yDebugStr("拷贝MDB模板失败:" + ex.Message);
                    return false;
                }
            }
            else
            {
                DebugTool.yDebugStrTime("开始创建数据库文件...");
                if (!CreatDataBase.CreateMDBDataBase(SaveFilePath, false))
                {
                    strMsg = string.Format("创建数据库[{0}]失败！", SaveFilePath);
                    DebugTool.yDebugStrTime(strMsg);
                    if (m_bJztbIsTemp)
                    {
                        m_sfclsJztb.Close();
                    }
                    return false;
                }
            }
            DebugTool.yDebugStrTime("完成创建数据库文件...");
            if (!CreateTbl(out strMsg))
            {
                if (m_bJztbIsTemp)
                {
                    m_sfclsJztb.Close();
                }
                return false;
            }
            //备份矢量文件
            if (IsThread)
            {
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                    Format("正在备份矢量数据..."));
            }
            // The temporary database holds the working copies below and is released when they are
            // no longer needed.
            DataBase db = DataBase.OpenTempDB();
            if (db == null)
            {
                strMsg = "创建临时库失败！";
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            SFeatureCls sfcls = null;

            DebugTool.yDebugStrTime("开始备份矢量数据！");
            int n = 0;
            // Copying Jztb into a GUID-named class of the temporary database, with the same
            // geometry type and fields, means the field renames, deletions and area backups below
            // touch only the copy and not the caller's layer.
            if (!m_bJztbIsTemp)
            {
                sfcls = new SFeatureCls(db);
                n = sfcls.Create(System.Guid.NewGuid().ToString(), m_sfclsJztb.GeomType, 0, 0,
                    m_sfclsJztb.Fields);
                if (n <= 0)
                {
                    strMsg = "创建临时举证图斑失败！";
                    DebugTool.yDebugStrTime(strMsg);
                    return false;
                }
                if (!BaseClsOper.bridadorClsCopy(sfcls, m_sfclsJztb, (string)null, true, true))
                {
                    strMsg = "创建临时举证图斑失败！";
                    DebugTool.yDebugStrTime(strMsg);
                    return false;
                }
                m_sfclsJztb = sfcls;
                if (m_sfclsJztb == null)
                {
                    strMsg = "创建临时举证图斑失败！";
                    DebugTool.yDebugStrTime(strMsg);
                    return false;
                }
            }
            //备份地类图斑要素类
            sfcls = new SFeatureCls(db);
            n = sfcls.Create(System.Guid.NewGuid().ToString(), m_sfclsDltb.GeomType, 0, 0, m_sfclsDltb.Fields);
            if (n <= 0)
            {
                strMsg = "创建临时地类图斑失败！";
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            // The copy is given the condition "From_StateID=0", so only Dltb records matching it
            // take part in the rest of the run.
            string strForose = string.Format("{0}=0", "From_StateID");
            if (!BaseClsOper.bridadorClsCopy(sfcls, m_sfclsDltb, strForose, true, true))
            {
                strMsg = "创建临时地类图斑失败！";
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            m_sfclsDltb = sfcls;
            if (m_sfclsDltb == null)
            {
                strMsg = "创建临时地类图斑失败！";
                DebugTool.yDebugStrTime(strMsg);
                m_sfclsJztb.Close();
                return false;
            }
            DebugTool.yDebugStrTime("完成备份矢量数据！");

            if (IsThread)
            {
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                    Format("开始处理字段..."));
            }

            DebugTool.yDebugStrTime("开始处理字段！");
            // Both target names are deleted from both layers before renaming, so after the
            // identity overlay m_strClhDltbBsmFld comes only from Dltb and m_strClhJztbybhFld only
            // from Jztb, and neither picks up a suffix.
            Fields fldsDltb = m_sfclsDltb.Fields;
            Fields fldsJztb = m_sfclsJztb.Fields;
            fldsDltb.DeleteField(m_strClhDltbBsmFld);
            fldsDltb.DeleteField(m_strClhJztbybhFld);
            // GetItem, rename and SetItem under the old name rename the field in place; the
            // follow-up GetItem under the new name confirms the rename before UpdateFields writes
            // it to the class.
            Field pField1 = fldsDltb.GetItem(m_strClqDltbBsmFld);
            pField1.FieldName = m_strClhDltbBsmFld;
            fldsDltb.SetItem(m_strClqDltbBsmFld, pField1);
            if (fldsDltb.GetItem(m_strClhDltbBsmFld) == null ||
                m_sfclsDltb.UpdateFields(fldsDltb) <= 0)
            {
                strMsg = "更新地类图斑字段失败！";
                DebugTool.yDebugStrTime(strMsg);
                m_sfclsJztb.Close();
                m_sfclsDltb.Close();
                return false;
            }
            fldsJztb.DeleteField(m_strClhDltbBsmFld);
            fldsJztb.DeleteField(m_strClhJztbybhFld);
            // Jztb's own mpArea field is removed before the default attributes are maintained
            // below; failure to delete it aborts the run.
            if (fldsJztb.GetItem("mpArea") != null)
            {
                if (!fldsJztb.DeleteField("mpArea"))
                {
                    strMsg = "删除mpArea字段失败！";
                    DebugTool.yDebugStrTime(strMsg);
                    m_sfclsJztb.Close();
                    m_sfclsDltb.Close();
                    return false;
                }
            }
            Field pField2 = fldsJztb.GetItem(m_strClqJztbybhFld);
            pField2.FieldName = m_strClhJztbybhFld;
            fldsJztb.SetItem(m_strClqJztbybhFld, pField2);
            if (fldsJztb.GetItem(m_strClhJztbybhFld) == null ||
                m_sfclsJztb.UpdateFields(fldsJztb) <= 0)
            {
                strMsg = "更新举证图斑字段失败！";
                DebugTool.yDebugStrTime(strMsg);
                m_sfclsJztb.Close();
                m_sfclsDltb.Close();
                return false;
            }
            DebugTool.yDebugStrTime("完成处理字段！");

            if (IsThread)
            {
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                    Format("开始备份面积..."));
            }

            DebugTool.yDebugStrTime("开始备份面积！");
            // Default attributes of Jztb are maintained before its mpArea is backed up, so the
            // backup reads the values left by this step.
            bool bResult = BaseToolOper.bridadorClsRecalcDefault(m_sfclsJztb, false);
            if (!bResult)
            {
                strMsg = "维护默认属性失败！";
                DebugTool.yDebugStrTime(strMsg);
                m_sfclsJztb.Close();
                m_sfclsDltb.Close();
                return false;
            }
            // Each layer keeps a copy of its pre-overlay mpArea in OLDmpArea. The overlay loop
            // later compares each piece's mpArea against these copies, the same piece-to-whole
            // ratio that the direct-intersection branch computes from geometry.
            bResult = BaseSurveyOper.BackUpmpArea(m_sfclsDltb, "OLDmpArea");
            if (!bResult)
            {
                DebugTool.yDebugStrTime("备份地类图斑mpArea失败！");
                m_sfclsJztb.Close();
                m_sfclsDltb.Close();
                return false;
            }
            bResult = BaseSurveyOper.BackUpmpArea(m_sfclsJztb, "OLDmpArea");
            if (!bResult)
            {
                DebugTool.yDebugStrTime("备份举证图斑mpArea失败！");
                m_sfclsJztb.Close();
                m_sfclsDltb.Close();
                return false;
            }
            DebugTool.yDebugStrTime("完成备份面积！");

            //根据值获取行政区代码长度
            List<int> LstRegriolLeneh = null;
            try
            {
                // Any exception from the region-length lookup is turned into a failure message;
                // fewer than three levels also fails, because province, city and county lengths
                // are all needed.
                LstRegriolLeneh = BaseRegionTool.GetRegionLength();
            }
            catch
            {
                strMsg = "获取行政区代码长度失败！";
                DebugTool.yDebugStrTime(strMsg);
                m_sfclsJztb.Close();
                m_sfclsDltb.Close();
                return false;
            }
            if (LstRegriolLeneh == null || LstRegriolLeneh.Count < 3)
            {
                strMsg = "获取行政区代码长度失败！";
                DebugTool.yDebugStrTime(strMsg);
                m_sfclsJztb.Close();
                m_sfclsDltb.Close();
                return false;
            }
            // The level lengths are cumulative prefixes: for levels [2, 2, 2] the province, city
            // and county codes are the first 2, 4 and 6 characters.
            int iShengLen = LstRegriolLeneh[0];
            int iShiLen = LstRegriolLeneh[1] + LstRegriolLeneh[0];
            int iXianLen = LstRegriolLeneh[2] + LstRegriolLeneh[1] + LstRegriolLeneh[0];
            DebugTool.yDebugStrTime(string.Format("省、市、县的行政区代码长度分别为：{0}、{1}、{2}！",
                iShengLen, iShiLen, iXianLen));

            // Collects the OIDs of Jztb polygons named by the overlap check; these are handled
            // later by direct intersection instead of the overlay.
            List<long> lstN122 = new List<long>();
            //1.进行topo检查，查询出重叠的FID
            SPTopologyChecker checker = new SPTopologyChecker();
            SPTopologyCheckParameter pParm = new SPTopologyCheckParameter();
            SPTopologyErrorManager pErrorMager = null;
            // The error cap of one million and the tolerance of 0.0001 are passed straight to the
            // topology checker together with the rule converted from its text name.
            pParm.MaxErrorCount = 1000000;
            pParm.Tolerance = 0.0001;
            SPTopologyRuleType pRuleType = Bridador.ToolOper.RuleConvertCls.ConvertTopoRuleType("(区)不能相互重叠");
            //执行topo
            DebugTool.yDebugStr("进入topo方法...");
            // The check runs on the Jztb copy alone with no second class, so it reports overlaps
            // among Jztb polygons only.
            pErrorMager = MapGisTopoChecker.GetTopoError(checker, pParm, pRuleType, m_sfclsJztb, null);
            DebugTool.yDebugStr("topo方法结束...");
            if (pErrorMager == null)
            {
                DebugTool.yDebugStr("检查失败");
                m_sfclsDltb.Dispose();
                m_sfclsJztb.Dispose();
                return false;
            }
            int iCurError = pErrorMager.GetCurrentErrorNum();
            for (int i = 0; i < iCurError; i++)
            {
                SPTopologyErrorInfo errorInfor = pErrorMager.GetTopoError(i);
                if (errorInfor == null)
                {
                    continue;
                }
                // Only OIDs that resolve to an attribute record in the error's source class are
                // kept, and each is stored once even if it appears in many errors.
                long oidResult = errorInfor.ReferSfclsOid;
                Record attResult = null;
                SFeatureCls srcSfclsResult = errorInfor.SrcSfcls;
                if (srcSfclsResult != null && oidResult > 0)
                {
                    attResult = srcSfclsResult.GetAtt(oidResult);
                }
                if (attResult == null)
                {
                    continue;
                }
                if (!lstN122.Contains(oidResult))
                {
                    lstN122.Add(oidResult);
                }
            }
            //2.查询出未重叠的FID
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CUR_READONLY_MULTI_FORWARD;
            RecordSet recSet = m_sfclsJztb.Select(queryDef);
            if (recSet == null) { queryDef.Dispose(); }
            List<long> PARRID = new List<long>();
            recSet.MoveFirst();
            while (!recSet.IsEOF)
            {
                PARRID.Add(recSet.CurrentID);
                recSet.MoveNext();
            }
            queryDef.Dispose();
            recSet.Detach();
            recSet.Dispose();
            if (PARRID != null && PARRID.Count > 0)
            {
                foreach (long lngRemoveItem in lstN122)
                {
                    if (PARRID.Contains(lngRemoveItem))
                    {
                        // OIDs in PARRID are unique, so removing the first match removes the
                        // flagged polygon completely.
                        PARRID.Remove(lngRemoveItem);
                    }
                }
            }
            // This class receives the Jztb polygons the topology check did not flag, copied by OID
            // list; they form the overlay side of the identity operation.
            SFeatureCls sfManyOverlaps = new SFeatureCls(db);
            if (sfManyOverlaps.Create(System.Guid.NewGuid().ToString(), GeomType.eGeomTypePolygon, 0, 0, null) <= 0)
            {
                m_sfclsJztb.Dispose();
                m_sfclsDltb.Dispose();
                return false;
            }
            if (!BaseClsOper.bridadorClsCopy(sfManyOverlaps, m_sfclsJztb, PARRID, true, true))
            {
                DebugTool.yDebugStrTime("提取举证图斑未重叠图元信息失败！");
                m_sfclsJztb.Dispose();
                m_sfclsDltb.Dispose();
                sfManyOverlaps.Dispose();
                return false;
            }

            DebugTool.yDebugStrTime("开始求交...");
            if (IsThread)
            {
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                    Format("开始求交..."));
            }
            SFeatureCls sfclsSingleOverlaped = new SFeatureCls(db);
            if (sfclsSingleOverlaped.Create(System.Guid.NewGuid().ToString(), GeomType.
                eGeomTypePolygon, 0, 0, null) <= 0)
            {
                strMsg = "创建临时简单要素类失败！";
                DebugTool.yDebugStrTime(strMsg);
                m_sfclsJztb.Dispose();
                m_sfclsDltb.Dispose();
                sfManyOverlaps.Dispose();
                return false;
            }
            // An identity overlay of Dltb with the unflagged Jztb polygons, keeping all attributes
            // and using a tolerance of 1E-03, splits Dltb into pieces that carry the attributes of
            // both layers; the result goes into sfclsSingleOverlaped.
            SPOverlayOption overlayOption = new SPOverlayOption();
            overlayOption.OverlayType = OverlayType.eOverIdentity;
            overlayOption.AttOptType = OverlayAttOptType.eAllAtt;
            overlayOption.InfoOptType = OverlayInfoOptType.eNoRight;
            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis sptool = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            sptool.ShowBar = false;
            sptool.Tolerance = 1E-03;
            sptool.SP_OverLay(m_sfclsDltb, sfManyOverlaps, sfclsSingleOverlaped, overlayOption);
            overlayOption.Dispose();
            sptool.Dispose();
            DebugTool.yDebugStrTime("完成求交...");
            // An empty overlay result ends the run with a message, even when the flagged polygons
            // could still have produced rows.
            if (sfclsSingleOverlaped == null || !(sfclsSingleOverlaped.Count > 0))
            {
                strMsg = "求交结果为空！";
                DebugTool.yDebugStrTime(strMsg);
                m_sfclsJztb.Dispose();
                m_sfclsDltb.Dispose();
                sfManyOverlaps.Dispose();
                return false;
            }

            DebugTool.yDebugStrTime("开始获取输出的数据...");
            if (IsThread)
            {
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                    Format("开始处理输出结果..."));
            }
            Fields fds32 = sfclsSingleOverlaped.Fields;
            if (fds32 == null || !(fds32.Count > 0))
            {
                DebugTool.yDebugStrTime("求交结果字段为空");
                m_sfclsJztb.Dispose();
                m_sfclsDltb.Dispose();
                sfManyOverlaps.Dispose();
                return false;
            }
            // Both inputs carry OLDmpArea and a remark field, so the overlay output has one plain
            // and one "0"-suffixed copy of each; the ratio test below uses both OLDmpArea copies
            // symmetrically.
            int MPArea = fds32.IndexOf("mpArea");
            int OLDArea = fds32.IndexOf("OLDmpArea");
            int OLDArea1 = fds32.IndexOf("OLDmpArea" + "0");
            int DLTBBSM0 = fds32.IndexOf(m_strClhDltbBsmFld);
            int JZTBYBH0 = fds32.IndexOf(m_strClhJztbybhFld);
            int XZQDM = fds32.IndexOf(m_strXzqdmFld);
            int fldIdxWJZLX = fds32.IndexOf(m_strFldNameWJZLX);

            int fldIdxOldBeiZhu = fds32.IndexOf("备注" + "0");
            int fldIdxLJBZ = fds32.IndexOf("类举标注");
            // Only these six fields are required; the type, suffixed remark and LJBZ fields are
            // optional and are read only when their index is found.
            if (!(MPArea >= 0 && OLDArea >= 0 && OLDArea1 >= 0 &&
                DLTBBSM0 >= 0 && JZTBYBH0 >= 0 && XZQDM >= 0))
            {
                strMsg = string.Format("求交结果缺少必要字段:{0}、{1}、{2}、{3}、{4}",
                    "mpArea", "OLDmpArea", "OLDmpArea" +
                    "1", m_strClhDltbBsmFld, m_strClhJztbybhFld, m_strXzqdmFld);

                DebugTool.yDebugStrTime(strMsg);
                m_sfclsJztb.Dispose();
                m_sfclsDltb.Dispose();
                sfclsSingleOverlaped.Dispose();
                sfManyOverlaps.Dispose();
                return false;
            }
            // Keyed by Dltb identifier; each value collects the pre-numbers of the Jztb polygons
            // whose overlay pieces passed the area test on that Dltb feature.
            Dictionary<string, DataBaseResult> dic32 = new Dictionary<string, DataBaseResult>();
            QueryDef queryDef33 = new QueryDef();
            queryDef33.CursorType = SetCursorType.CUR_READONLY_MULTI_FORWARD | SetCursorType.
                CUR_OPTION_AUTOSHARED;
            RecordSet pRecordSet = sfclsSingleOverlaped.Select(queryDef33);
            queryDef33.Dispose();
            if (pRecordSet == null || !(pRecordSet.Count > 0))
            {
                strMsg = "获取RecordSet失败！";
                DebugTool.yDebugStrTime(strMsg);
                m_sfclsJztb.Dispose();
                m_sfclsDltb.Dispose();
                sfclsSingleOverlaped.Dispose();
                sfManyOverlaps.Dispose();
                return false;
            }
            Record pAtt = null;
            string _MPArea = "";
            double _MPArea0 = 0;
            string _OLDArea = "";
            double _OLDArea0 = 0;
            string _OLDArea1 = "";
            double _OLDArea10 = 0;
            string _DLTBBSM0 = string.Empty;
            string _JZTBYBH0 = string.Empty;
            string _XZQDM = string.Empty;
            string _bz = string.Empty;
            string _lxbz = string.Empty;
            string fldValWJZLX = null;
            DataBaseResult result = null;
            // Keyed by Jztb pre-number; the first record seen for a pre-number wins and later
            // records never overwrite it, in this dictionary and in dicJzbz.
            Dictionary<string, JZLXInfo> dicJzInfo = new Dictionary<string, JZLXInfo>();
            Dictionary<string, string> dicJzbz = new Dictionary<string, string>();
            for (bool bMove = pRecordSet.MoveFirst(); bMove && !pRecordSet.IsBOF &&
                !pRecordSet.IsEOF; bMove = pRecordSet.MoveNext())
            {
                result = null;
                pAtt = pRecordSet.Att;
                if (pAtt == null)
                {
                    continue;
                }

                _MPArea = pAtt.GetFldToStr(MPArea);
                _OLDArea1 = pAtt.GetFldToStr(OLDArea1);
                _OLDArea = pAtt.GetFldToStr(OLDArea);
                _DLTBBSM0 = pAtt.GetFldToStr(DLTBBSM0);
                _JZTBYBH0 = pAtt.GetFldToStr(JZTBYBH0);
                _XZQDM = pAtt.GetFldToStr(XZQDM);
                // A piece is skipped if any required value is blank, an area does not parse as a
                // double, or the region code is shorter than m_xzqdmLen or than the county length.
                if (string.IsNullOrWhiteSpace(_MPArea) || string.IsNullOrWhiteSpace(_OLDArea) ||
                    string.IsNullOrWhiteSpace(_OLDArea1) || string.IsNullOrWhiteSpace(_DLTBBSM0) ||
                    string.IsNullOrWhiteSpace(_JZTBYBH0) || string.IsNullOrWhiteSpace(_XZQDM))
                {
                    continue;
                }
                if (!double.TryParse(_MPArea, out _MPArea0) ||
                    !double.TryParse(_OLDArea, out _OLDArea0) ||
                    !double.TryParse(_OLDArea1, out _OLDArea10) || _XZQDM.Length < m_xzqdmLen)
                {
                    continue;
                }
                if (_XZQDM.Length < iXianLen)
                {
                    continue;
                }

                // Type and remark info is recorded before the area test, so a pre-number whose
                // pieces are all filtered out still has an entry here.
                if (fldIdxWJZLX >= 0)
                {
                    string fldValWJZLX1 = null;
                    if (!dicJzInfo.ContainsKey(_JZTBYBH0))
                    {
                        fldValWJZLX1 = pAtt.GetFldToStr(fldIdxWJZLX);
                        _bz = pAtt.GetFldToStr(fldIdxOldBeiZhu);
                        dicJzInfo.Add(_JZTBYBH0, new JZLXInfo() { StrWJZLX = fldValWJZLX1, StrBZ = _bz });
                    }
                }
                if (fldIdxLJBZ >= 0 && !dicJzbz.ContainsKey(_JZTBYBH0))
                {
                    string fldValLJBZ = pAtt.GetFldToStr(fldIdxLJBZ);
                    dicJzbz.Add(_JZTBYBH0, fldValLJBZ);
                }

                // A piece is dropped only when both piece-to-whole ratios are below the threshold:
                // with threshold 0.1, mpArea 5, one OLD area 100 (0.05) and the other 20 (0.25),
                // the piece is kept.
                if (_MPArea0 / _OLDArea10 < m_dMinAreadRatio &&
                    _MPArea0 / _OLDArea0 < m_dMinAreadRatio)
                {
                    continue;
                }
                // A later piece for a known Dltb identifier only adds its pre-number if it is new;
                // the names and code stay those of the first piece.
                if (dic32.ContainsKey(_DLTBBSM0))
                {
                    result = dic32[_DLTBBSM0];
                    if (!result.LstJztbYbh.Contains(_JZTBYBH0))
                    {
                        result.LstJztbYbh.Add(_JZTBYBH0);
                    }
                    dic32[_DLTBBSM0] = result;
                }
                else
                {
                    result = new DataBaseResult();
                    result.StrDltbBsm = _DLTBBSM0;
                    result.LstJztbYbh = new List<string>();
                    result.LstJztbYbh.Add(_JZTBYBH0);
                    // Name lookups use prefixes of the region code: with lengths 2, 4, 6 and code
                    // "12345678", county key "123456", city key "1234" or else "123400", province
                    // key "12" or else "120000". A missing key leaves that name null.
                    result.StrXzqdm = _XZQDM.Substring(0, m_xzqdmLen);
                    string strXian = _XZQDM.Substring(0, iXianLen);
                    if (ht_Xzqdm2Xzqmc.ContainsKey(strXian))
                    {
                        result.StrCounName = ht_Xzqdm2Xzqmc[strXian] == null ? "" : ht_Xzqdm2Xzqmc[strXian].ToString();
                    }
                    string strShi = _XZQDM.Substring(0, iShiLen);
                    if (ht_Xzqdm2Xzqmc.ContainsKey(strShi))
                    {
                        result.StrCityName = ht_Xzqdm2Xzqmc[strShi] == null ? "" : ht_Xzqdm2Xzqmc[strShi].ToString();
                    }
                    else
                    {
                        // The fallback pads the shorter prefix with zeros to the county length, so
                        // a city or province can also be found under a full-length key.
                        strShi = (_XZQDM.Substring(0, iShiLen)).PadRight(iXianLen, '0');
                        if (ht_Xzqdm2Xzqmc.ContainsKey(strShi))
                        {
                            result.StrCityName = ht_Xzqdm2Xzqmc[strShi] == null ? "" : ht_Xzqdm2Xzqmc[strShi].ToString();
                        }
                    }
                    string strSheng = (_XZQDM.Substring(0, iShengLen));
                    if (ht_Xzqdm2Xzqmc.ContainsKey(strSheng))
                    {
                        result.StrProvName = ht_Xzqdm2Xzqmc[strSheng] == null ? "" : ht_Xzqdm2Xzqmc[strSheng].ToString();
                    }
                    else
                    {
                        strSheng = (_XZQDM.Substring(0, iShengLen)).PadRight(iXianLen, '0');
                        if (ht_Xzqdm2Xzqmc.ContainsKey(strSheng))
                        {
                            result.StrProvName = ht_Xzqdm2Xzqmc[strSheng] == null ? "" : ht_Xzqdm2Xzqmc[strSheng].ToString();
                        }
                    }
                    dic32.Add(_DLTBBSM0, result);
                }
            }
            // The overlay results are released as soon as their values are in the dictionaries;
            // the remaining work uses only the Jztb and Dltb copies.
            pRecordSet.Detach();
            pRecordSet.Dispose();
            sfclsSingleOverlaped.Dispose();
            sfManyOverlaps.Dispose();
            DebugTool.yDebugStrTime("完成获取输出的数据...");

            DebugTool.yDebugStrTime("开始提取属性字段值...");
            //给未套合到地类面的图斑分配属性
            Dictionary<string, Dictionary<string, string>> dicJztb = new Dictionary<string, Dictionary<string, string>>();
            double dblEntityJztbArea = 0;
            double dblOverlayArea = 0;
            double dblOverlayToJztbRat = 0;
            double dblOverlayToDltbRat = 0;
            IGeometry entity = null;
            Record att = null;
            GeomInfo gi = null;
            string _strOLDDLTBBSM = null;
            Record pDltbAtt = null;
            SpaQueryMode pSpaQueryMode = default(SpaQueryMode);
            // A CROSS spatial query finds the Dltb candidates for each flagged polygon; each
            // candidate is then checked by explicit intersection and area ratio.
            pSpaQueryMode = SpaQueryMode.CROSS;
            foreach (long lng in lstN122)
            {
                // Reads each flagged polygon from the Jztb copy by OID; non-polygon geometry and
                // records without attributes are skipped.
                m_sfclsJztb.Get(lng, out entity, out att, out gi);
                if (entity == null || att == null)
                {
                    continue;
                }
                GeoPolygon geoPolygon = entity as GeoPolygon;
                if (geoPolygon == null)
                {
                    continue;
                }
                dblEntityJztbArea = geoPolygon.CalArea();
                // The pre-number is read under its renamed field name because the copy's field was
                // renamed before the overlay.
                _strOLDDLTBBSM = att.GetFldToStr(m_strClhJztbybhFld);
                if (string.IsNullOrEmpty(_strOLDDLTBBSM))
                {
                    continue;
                }
                // Flagged polygons never went through the overlay, so their type and remark come
                // straight from the Jztb fields, whose names carry no suffix here.
                if (!dicJzInfo.ContainsKey(_strOLDDLTBBSM))
                {
                    fldValWJZLX = att.GetFldToStr(m_strFldNameWJZLX);
                    _lxbz = att.GetFldToStr("备注");
                    dicJzInfo.Add(_strOLDDLTBBSM, new JZLXInfo() { StrWJZLX = fldValWJZLX, StrBZ = _lxbz });
                }
                QueryDef queryDefDltb = new QueryDef();
                queryDefDltb.CursorType = SetCursorType.CUR_RW_MULTI_FORWARD;
                queryDefDltb.SetSpatial(entity, pSpaQueryMode);
                RecordSet recSetDltb = m_sfclsDltb.Select(queryDefDltb);
                if (recSetDltb == null || !(recSetDltb.Count > 0)) { queryDefDltb.Dispose(); continue; }

                Dictionary<string, string> dicData = null;
                for (bool bMove = recSetDltb.MoveFirst(); bMove && !recSetDltb.IsBOF &&
                    !recSetDltb.IsEOF; bMove = recSetDltb.MoveNext())
                {
                    IGeometry entityDltb = recSetDltb.Geometry;
                    pDltbAtt = recSetDltb.Att;
                    if (entityDltb == null || pDltbAtt == null)
                    {
                        continue;
                    }
                    double dblAreaDltb = 0;
                    if (entityDltb as GeoPolygon != null)
                    {
                        GeoPolygon geoPolygon0 = entityDltb as GeoPolygon;
                        if (geoPolygon0 == null)
                        {
                            continue;
                        }
                        // dblOverlayArea holds the whole Dltb polygon's area, while dblAreaDltb
                        // holds the area of its intersection with the flagged Jztb polygon.
                        dblOverlayArea = geoPolygon0.CalArea();
                        IGeometry geo = geoPolygon.Intersection(geoPolygon0);
                        if (geo == null)
                        {
                            continue;
                        }
                        GeoPolygon geoPolygon1 = geo as GeoPolygon;
                        if (geoPolygon1 == null)
                        {
                            continue;
                        }
                        dblAreaDltb = geoPolygon1.CalArea();
                        geoPolygon0.Dispose();
                        geoPolygon1.Dispose();
                    }
                    else
                    {
                        continue;
                    }
                    // Same rule as the overlay loop, with areas from geometry: intersection 3,
                    // Jztb 100 (0.03) and Dltb 10 (0.3) against a threshold of 0.1 keeps the pair.
                    dblOverlayToJztbRat = dblAreaDltb / dblEntityJztbArea;
                    dblOverlayToDltbRat = dblAreaDltb / dblOverlayArea;
                    if (dblOverlayToJztbRat < m_dMinAreadRatio &&
                        dblOverlayToDltbRat < m_dMinAreadRatio)
                    {
                        continue;
                    }
                    _DLTBBSM0 = pDltbAtt.GetFldToStr(m_strClhDltbBsmFld);
                    _XZQDM = pDltbAtt.GetFldToStr(m_strXzqdmFld);
                    if (!string.IsNullOrEmpty(_XZQDM) && _XZQDM.Length >= m_xzqdmLen)
                    {
                        _XZQDM = _XZQDM.Substring(0, m_xzqdmLen);
                    }
                    // Each Dltb identifier is stored once per pre-number; a second candidate with
                    // the same identifier is ignored.
                    if (dicJztb.TryGetValue(_strOLDDLTBBSM, out dicData))
                    {
                        if (!dicData.ContainsKey(_DLTBBSM0))
                        {
                            dicData.Add(_DLTBBSM0, _XZQDM);
                            dicJztb[_strOLDDLTBBSM] = dicData;
                        }
                    }
                    else
                    {
                        dicData = new Dictionary<string, string>();
                        dicData.Add(_DLTBBSM0, _XZQDM);
                        dicJztb.Add(_strOLDDLTBBSM, dicData);
                    }
                }
                queryDefDltb.Dispose();
                recSetDltb.Detach();
                recSetDltb.Dispose();
            }
            DebugTool.yDebugStrTime("完成提取属性字段值...");
            // Holds rows built only from flagged polygons, for Dltb identifiers that the overlay
            // did not produce.
            Dictionary<string, DataBaseResult> dicTotal = new Dictionary<string, DataBaseResult>();
            if (dicJztb.Count > 0)
            {
                Dictionary<string, string> dicData = null;
                string key1 = null;
                string value = null;
                DataBaseResult pResult = null;
                DataBaseResult result1 = null;
                List<string> lstStr = null;

                foreach (KeyValuePair<string, Dictionary<string, string>> kv in dicJztb)
                {
                    _strOLDDLTBBSM = kv.Key;
                    dicData = kv.Value;
                    if (dicData == null || !(dicData.Count > 0))
                    {
                        continue;
                    }
                    foreach (KeyValuePair<string, string> kv1 in dicData)
                    {
                        key1 = kv1.Key;
                        value = kv1.Value;

                        // When the overlay already produced this Dltb identifier, the flagged
                        // pre-number joins that entry; otherwise a new entry is built with the
                        // same naming rules as the overlay loop.
                        if (dic32.TryGetValue(key1, out pResult))
                        {
                            lstStr = pResult.LstJztbYbh;
                            if (lstStr == null)
                            {
                                lstStr = new List<string>();
                            }
                            if (!lstStr.Contains(_strOLDDLTBBSM))
                            {
                                lstStr.Add(_strOLDDLTBBSM);
                            }
                            pResult.LstJztbYbh = lstStr;
                        }
                        else
                        {
                            if (dicTotal.TryGetValue(key1, out result1))
                            {
                                lstStr = result1.LstJztbYbh;
                                if (lstStr == null)
                                {
                                    lstStr = new List<string>();
                                }
                                if (!lstStr.Contains(_strOLDDLTBBSM))
                                {
                                    lstStr.Add(_strOLDDLTBBSM);
                                }
                            }
                            else
                            {
                                result1 = new DataBaseResult();

                                result1.StrDltbBsm = key1;
                                result1.LstJztbYbh = new List<string>();
                                result1.LstJztbYbh.Add(_strOLDDLTBBSM);
                                result1.StrXzqdm = value.Substring(0, m_xzqdmLen);

                                string strXian = value.Substring(0, iXianLen);
                                if (ht_Xzqdm2Xzqmc.ContainsKey(strXian))
                                {
                                    result1.StrCounName = ht_Xzqdm2Xzqmc[strXian] == null ? "" : ht_Xzqdm2Xzqmc[strXian].ToString();
                                }
                                string strShi = value.Substring(0, iShiLen);
                                if (ht_Xzqdm2Xzqmc.ContainsKey(strShi))
                                {
                                    result1.StrCityName = ht_Xzqdm2Xzqmc[strShi] == null ? "" : ht_Xzqdm2Xzqmc[strShi].ToString();
                                }
                                else
                                {
                                    strShi = (value.Substring(0, iShiLen)).PadRight(iXianLen, '0');
                                    if (ht_Xzqdm2Xzqmc.ContainsKey(strShi))
                                    {
                                        result1.StrCityName = ht_Xzqdm2Xzqmc[strShi] == null ? "" : ht_Xzqdm2Xzqmc[strShi].ToString();
                                    }
                                }
                                string strSheng = (value.Substring(0, iShengLen));
                                if (ht_Xzqdm2Xzqmc.ContainsKey(strSheng))
                                {
                                    result1.StrProvName = ht_Xzqdm2Xzqmc[strSheng] == null ? "" : ht_Xzqdm2Xzqmc[strSheng].ToString();
                                }
                                else
                                {
                                    strSheng = (value.Substring(0, iShengLen)).PadRight(iXianLen, '0');
                                    if (ht_Xzqdm2Xzqmc.ContainsKey(strSheng))
                                    {
                                        result1.StrProvName = ht_Xzqdm2Xzqmc[strSheng] == null ? "" : ht_Xzqdm2Xzqmc[strSheng].ToString();
                                    }
                                }


                                dicTotal.Add(key1, result1);
                            }
                        }
                    }
                }
            }

            // Adds every overlay entry after the flagged-only ones, so each Dltb identifier
            // appears in exactly one output row.
            foreach (KeyValuePair<string, DataBaseResult> kv in dic32)
            {
                _DLTBBSM0 = kv.Key;
                result = kv.Value;
                if (!dicTotal.ContainsKey(_DLTBBSM0))
                {
                    dicTotal.Add(_DLTBBSM0, result);
                }
            }

            // With bXJ false the type info is cleared and only LJBZ values reach the remark
            // column; with bXJ true only the type and remark rules apply, so the two sources never
            // mix in one run.
            if (!bXJ)
            {
                dicJzInfo.Clear();
            }

            if (dicTotal.Count > 0)
            {
                if (IsThread)
                {
                    System.Environment.SetEnvironmentVariable("ThreadStatus", string.
                        Format("开始导出结果..."));
                }

                DebugTool.yDebugStrTime("开始构建SQL...");
                List<string> gls = new List<string>();
                string strSQL = string.Empty;
                string strJzbhBase = string.Empty;
                string strBz = string.Empty;
                JZLXInfo pJzLxInfo = null;
                string strInfo = string.Empty;
                _lxbz = string.Empty;
                // Marker appended once to the remark when any pre-number of the row has type
                // "LXJZ".
                string strhh = "L/";
                foreach (KeyValuePair<string, DataBaseResult> kv in dicTotal)
                {
                    result = kv.Value;
                    if (result == null)
                    {
                        continue;
                    }
                    strJzbhBase = string.Empty;
                    strBz = string.Empty;
                    List<string> lstJzbh = result.LstJztbYbh;
                    lstJzbh = lstJzbh == null ? new List<string>() : lstJzbh;
                    foreach (string strJzbh in lstJzbh)
                    {
                        strInfo = string.Empty;
                        // The pre-number list is built as "A/B/" and checked with a leading slash
                        // so that partial matches do not count: base "12/" with next "2" tests
                        // "/12/" for "/2/" and adds it.
                        if (!("/" + strJzbhBase).Contains("/" + strJzbh + "/"))
                        {
                            strJzbhBase = strJzbhBase + strJzbh + "/";
                        }
                        if (dicJzInfo.TryGetValue(strJzbh, out pJzLxInfo))
                        {
                            _lxbz = pJzLxInfo.StrWJZLX;
                            strInfo = pJzLxInfo.StrBZ;
                            if (string.IsNullOrEmpty(_lxbz))
                            {
                                // An empty type skips the rest of this pre-number's handling,
                                // which includes the LJBZ step; that step never runs with type
                                // info present, because the info is cleared whenever bXJ is false.
                                continue;
                            }
                            // For "LXJZ": if StrBZ already sits in the list it is removed;
                            // otherwise every occurrence of the current pre-number is replaced by
                            // StrBZ, so "A/B/" with B and StrBZ "C" becomes "A/C/".
                            if (string.Compare(_lxbz, "LXJZ", true) == 0)
                            {
                                if (!strBz.Contains(strhh))
                                {
                                    strBz += strhh;
                                }
                                if (!string.IsNullOrEmpty(strInfo))
                                {
                                    if (strJzbhBase.Contains(strInfo + "/"))
                                    {
                                        string strtempV = strInfo + "/";
                                        int intIndexV = strJzbhBase.IndexOf(strtempV);
                                        strJzbhBase = strJzbhBase.Remove(intIndexV, strtempV.Length);
                                    }
                                    else
                                    {
                                        strJzbhBase = strJzbhBase.Replace(strJzbh, strInfo);
                                    }
                                }
                            }
                            else
                            {
                                // For any other type a non-empty StrBZ is appended with a trailing
                                // slash, with no duplicate check.
                                if (!string.IsNullOrEmpty(strInfo))
                                {
                                    strBz = strBz + strInfo + "/";
                                }
                            }
                        }
                        if (!bXJ)
                        {
                            if (dicJzbz.ContainsKey(strJzbh))
                            {
                                string strTmp = dicJzbz[strJzbh];
                                if (!strBz.Contains(strTmp + "/"))
                                {
                                    strBz = strBz + strTmp + "/";
                                }
                            }
                        }
                    }
                    // The remark loses slashes at both ends and the list loses them at the end, so
                    // "L/X/" becomes "L/X" and "A/C/" becomes "A/C".
                    strBz = strBz.Trim(new char[] { '/' });
                    strJzbhBase = strJzbhBase.TrimEnd(new char[] { '/' });
                    // Values pass through EscapeSqlVal, which doubles single quotes; a null value
                    // formats as an empty string between the quotes, so missing names are stored
                    // as empty text.
                    strSQL = string.Format("INSERT INTO {0} ({1},{2},{3},{4},{5},{6}," +
                        "{13}) VALUES('{7}','{8}','{9}','{10}','{11}','{12}','{14}')",
                        DataBaseDefine.Str_TABLE_NAME, DataBaseDefine.Str_COL_XZQDM, 
                        DataBaseDefine.Str_COL_PROV_NAME, DataBaseDefine.Str_COL_CITY_NAME,
                        DataBaseDefine.Str_COL_COUN_NAME, DataBaseDefine.Str_COL_DLTB_BSM, 
                        DataBaseDefine.Str_COL_JZTB_YBH, EscapeSqlVal(result.StrXzqdm),
                        EscapeSqlVal(result.StrProvName), EscapeSqlVal(result.StrCityName), EscapeSqlVal(result.StrCounName), 
                        EscapeSqlVal(result.StrDltbBsm), EscapeSqlVal(strJzbhBase),DataBaseDefine.Str_COL_LJBZ, EscapeSqlVal(strBz));
                        
                    gls.Add(strSQL);
                }
                DebugTool.yDebugStrTime("完成构建SQL...");
                if (gls.Count > 0)
                {
                    CBaseOleDb db33;
                    // Passing the table name makes GetOleDb also require the table to open before
                    // the inserts run.
                    db33 = GetOleDb(out strMsg, DataBaseDefine.Str_TABLE_NAME);
                    if (db33 == null)
                    {
                        m_sfclsJztb.Close();
                        m_sfclsDltb.Close();
                        DataBase.FreeTempDB(db);
                        return false;
                    }
                    DebugTool.yDebugStrTime("开始批量插入数据...");
                    // All statements run through the one connection, and the batch result becomes
                    // the method's return value; a failure only sets strMsg before the same
                    // cleanup runs.
                    bool bRet34 = ExecuteSqlList.ExecuteMultiSql(gls, db33.m_objConnection);
                    DebugTool.yDebugStrTime("完成批量插入数据...");
                    if (!bRet34)
                    {
                        strMsg = "批量插入数据失败！";
                        DebugTool.yDebugStrTime(strMsg);
                    }
                    db33.Close();
                    m_sfclsJztb.Close();
                    m_sfclsDltb.Close();
                    DataBase.FreeTempDB(db);
                    return bRet34;
                }
            }
            // Reached when there were no rows to write: the table created earlier stays empty and
            // the method reports success.
            if (db.HasOpened)
            {
                db.Close();
            }
            m_sfclsJztb.Dispose();
            m_sfclsDltb.Dispose();
            DataBase.FreeTempDB(db);

            return true;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal: "a'b" becomes
        /// "a''b"; null stays null.
        /// </summary>
        private string EscapeSqlVal(string strVal)
        {
            return strVal == null ? null : strVal.Replace("'", "''");
        }

        /// <summary>
        /// Drops any existing result table, then creates it with an autoincrement id, varchar(255)
        /// text columns and a memo column for the pre-number list, which can grow past 255
        /// characters.
        /// </summary>
        private bool CreateTbl(out string strMsg)
        {
            DebugTool.yDebugStrTime("开始创建结果表结构...");
            strMsg = "";
            CBaseOleDb db;
            //连接数据库
            db = GetOleDb(out strMsg);
            if (db == null)
            {
                return false;
            }
            if (db.IsExitTab(DataBaseDefine.Str_TABLE_NAME))
            {
                if (!db.DeleteTab(DataBaseDefine.Str_TABLE_NAME))
                {
                    db.Close();
                    strMsg = string.Format("删除表[{0}]失败！", DataBaseDefine.Str_TABLE_NAME);
                    DebugTool.yDebugStrTime(strMsg);
                    return false;
                }
            }
            string strDdl = null;
            string col_strDdl = null;
            col_strDdl = string.Format("{0} autoincrement,{1} varchar(255),{2} varchar(255),{3} varchar(255),{4} varchar(255),{5} varchar(255),{6} memo,{7} varchar(255)",
                DataBaseDefine.Str_COL_ID, DataBaseDefine.Str_COL_XZQDM, DataBaseDefine.Str_COL_PROV_NAME, DataBaseDefine.Str_COL_CITY_NAME,
                DataBaseDefine.Str_COL_COUN_NAME, DataBaseDefine.Str_COL_DLTB_BSM, DataBaseDefine.Str_COL_JZTB_YBH,DataBaseDefine.Str_COL_LJBZ);
            strDdl = string.Format("Create Table {0}({1})", DataBaseDefine.Str_TABLE_NAME, col_strDdl
                );
            DebugTool.yDebugStrTime(strDdl);
            if (!db.ExecSql(strDdl))
            {
                db.Close();
                strMsg = string.Format("创建表[{0}]失败！", DataBaseDefine.Str_TABLE_NAME);
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            db.Close();
            DebugTool.yDebugStrTime("完成创建结果表结构...");
            return true;

        }

        /// <summary>
        /// With an empty TableName only the connection must open; with a name the table must open
        /// too. Every failure path closes the connection, sets strMsg and returns null.
        /// </summary>
        private CBaseOleDb GetOleDb(out string strMsg, string TableName = "")
        {
            strMsg = "";
            string strConn = GetConnection(SaveFilePath);
            if (string.IsNullOrWhiteSpace(strConn))
            {
                strMsg = "获取连接字符串失败！";
                DebugTool.yDebugStrTime(strMsg);
                return null;
            }
            DebugTool.yDebugStrTime(strConn);
            CBaseOleDb db = new CBaseOleDb(TableName, strConn);
            if (!db.m_bOpen)
            {
                strMsg = string.Format("连接数据库[{0}]失败！", strConn);
                DebugTool.yDebugStrTime(strMsg);
                return null;
            }
            if (!string.IsNullOrWhiteSpace(TableName) && !db.m_bTblOpen)
            {
                db.Close();
                strMsg = string.Format("表[{0}]打开失败！", TableName);
                DebugTool.yDebugStrTime(strMsg);
                return null;
            }
            return db;
        }

        /// <summary>
        /// Chooses the OLE DB provider by process bitness, ACE 12.0 for 64-bit and Jet 4.0 for
        /// 32-bit, because Jet 4.0 has no 64-bit provider; a blank path yields an empty string.
        /// </summary>
        private string GetConnection(string dataBase)
        {
            if (string.IsNullOrWhiteSpace(dataBase))
            {
                return "";
            }
            string str = "";
            if (System.Environment.Is64BitProcess)
            {
                str = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Persist Security Info=False"
                , dataBase);
            }
            else
            {
                str = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False"
                , dataBase);
            }
            return str;
        }
        /// <summary>
        /// 验证图层的空间范围是否一致
        /// </summary>
        /// <param name="sfcls1">要素类1</param>
        /// <param name="sfcls2">要素类2</param>
        /// <param name="strMsg">异常信息</param>
        /// <returns>成功返回true,失败返回false</returns>
        private bool CheckSpatialRange(SFeatureCls sfcls1, SFeatureCls sfcls2, out string strMsg)
        {
            DebugTool.yDebugStrTime("开始检查空间范围...");
            strMsg = "";
            if (sfcls1 == null || sfcls2 == null)
            {
                strMsg = "参数为空！";
                return false;
            }
            if (!(sfcls1.Count > 0 && sfcls2.Count > 0))
            {
                strMsg = "存在图层无数据！";
                return false;
            }
            if (sfcls1.Range == null)
            {
                sfcls1.CalRange();
            }
            if (sfcls2.Range == null)
            {
                sfcls2.CalRange();
            }
            if (sfcls1.Range == null || sfcls2.Range == null)
            {
                strMsg = "空间范围为空！";
                return false;
            }
            Rect rect1 = sfcls1.Range;
            Rect rect2 = sfcls2.Range;
            GeoPolygon poly1 = GetPolyFromRect(rect1);
            GeoPolygon poly2 = GetPolyFromRect(rect2);
            IGeometry tempPoly = poly1.Intersection(poly2);
            bool bRet = tempPoly != null;
            if (!bRet)
            {
                strMsg = "图层空间范围不一致！";
                return false;
            }
            DebugTool.yDebugStrTime("完成检查空间范围...");
            return bRet;
        }

        /// <summary>
        /// Builds a closed ring from the rectangle's corners, repeating the first corner at the
        /// end, with z set to 0.
        /// </summary>
        private GeoPolygon GetPolyFromRect(Rect rect)
        {
            GeoPolygon poly = new GeoPolygon();
            Dots3D dts = new Dots3D();
            dts.Append(new Dot3D(rect.XMin, rect.YMin, 0));
            dts.Append(new Dot3D(rect.XMax, rect.YMin, 0));
            dts.Append(new Dot3D(rect.XMax, rect.YMax, 0));
            dts.Append(new Dot3D(rect.XMin, rect.YMax, 0));
            dts.Append(new Dot3D(rect.XMin, rect.YMin, 0));
            poly.Dots = new Dots3D[] { dts };
            return poly;
        }

        /// <summary>
        /// 检查地类图斑属性字段是否符合赋值条件
        /// </summary>
        /// <param name="strMsg">异常信息</param>
        /// <returns>通过检查返回true,未通过返回false</returns>
        private bool CheckDltbFldVal(out string strMsg
            )
        {
            DebugTool.yDebugStrTime("开始检查地类图斑...");
            bool bRet = false;
            strMsg = "";
            if (m_sfclsDltb == null || !(m_sfclsDltb.Count > 0))
            {
                strMsg = "参数为空！";
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            Fields flds = m_sfclsDltb.Fields;
            if (flds == null)
            {
                return false;
            }
            List<string> lst = new List<string>();
            int XzqdmFldNo = flds.IndexOf(m_strXzqdmFld);
            if (XzqdmFldNo < 0)
            {
                strMsg = string.Format("地类图斑中：字段【{0}】不存在！", m_strXzqdmFld);
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            int DltbBsmFldNo = flds.IndexOf(m_strClqDltbBsmFld);
            if (DltbBsmFldNo < 0)
            {
                strMsg = string.Format("地类图斑中：字段【{0}】不存在！", m_strClqDltbBsmFld);
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CUR_READONLY_MULTI_FORWARD | SetCursorType.
                CUR_OPTION_AUTOSHARED;
            RecordSet recSet = m_sfclsDltb.Select(queryDef);
            queryDef.Dispose();
            if (recSet == null)
            {
                strMsg = "地类图斑中：查询recordSet为空！";
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            string _DLTBBSM0 = null;
            string _XZQDM = null;
            Record recAtt = null;
            bool bKong = false;
            bool bXzqdmErr = false;
            long iOid = 0;
            for (bool bMove = recSet.MoveFirst(); bMove && !recSet.IsBOF &&
                !recSet.IsEOF; bMove = recSet.MoveNext())
            {
                // strMsg is reset for each record so that only that record's problems are logged;
                // when both fields are bad, the region-code message overwrites the identifier
                // message.
                strMsg = "";
                recAtt = recSet.Att;
                if (recAtt == null)
                {
                    continue;
                }
                //判断值是否为空
                iOid = recSet.CurrentID;
                _DLTBBSM0 = recAtt.GetFldToStr(DltbBsmFldNo);
                if (string.IsNullOrWhiteSpace(_DLTBBSM0))
                {
                    bKong = true;
                    strMsg = string.Format("OID为{0}的{1}的值为空！", iOid, m_strClqDltbBsmFld);
                }
                //判断值是否重复
                else if (lst.Contains(_DLTBBSM0))
                {
                    bKong = true;
                    strMsg = string.Format("OID为{0}的{1}的值重复，重复值：{2}！", iOid, m_strClqDltbBsmFld,
                        _DLTBBSM0);
                }
                else
                {
                    lst.Add(_DLTBBSM0);
                }
                _XZQDM = recAtt.GetFldToStr(XzqdmFldNo);
                if (string.IsNullOrWhiteSpace(_XZQDM))
                {
                    bXzqdmErr = true;
                    strMsg = string.Format("OID为{0}的{1}的值为空！", iOid, m_strXzqdmFld);
                }
                else if (_XZQDM.Length < m_xzqdmLen)
                {
                    bXzqdmErr = true;
                    strMsg = string.Format("OID为{0}的{1}的长度小于{2}！", iOid, m_strXzqdmFld, m_xzqdmLen);
                }
                if (!string.IsNullOrWhiteSpace(strMsg))
                {
                    BaseOper.DebugTool.yDebugStrTime(strMsg);
                }
            }
            // The returned message reports identifier problems ahead of region-code problems; the
            // method returns true only when neither kind occurred.
            strMsg = "";
            if (bKong)
            {
                strMsg = string.Format("地类图斑中：{0}存在空值或重复值！", m_strClqDltbBsmFld);
            }
            else if (bXzqdmErr)
            {
                strMsg = string.Format("地类图斑中：{0}存在空值或长度小于{1}！", m_strXzqdmFld, m_xzqdmLen);
            }
            if (!bKong && !bXzqdmErr)
            {
                bRet = true;
                DebugTool.yDebugStrTime("完成检查地类图斑...");
            }
            recSet.Detach();
            recSet.Dispose();
            return bRet;
        }
        /// <summary>
        /// 检查举证图斑属性字段是否符合赋值条件
        /// </summary>
        /// <param name="strMsg">异常信息</param>
        /// <returns>通过检查返回true,未通过返回false</returns>
        private bool CheckJztbFldVal(out string strMsg)
        {
            DebugTool.yDebugStrTime("开始检查举证图斑...");
            bool bRet = false;
            strMsg = "";
            if (m_sfclsJztb == null || !(m_sfclsJztb.Count > 0) || m_sfclsJztb.Fields == null)
            {
                strMsg = "参数为空！";
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            Fields flds = m_sfclsJztb.Fields;
            List<string> lst = new List<string>();
            int ClqJztbybhFld = BaseFldOper.bridadorGetFieldNo(flds, m_strClqJztbybhFld, false);
            if (ClqJztbybhFld < 0)
            {
                strMsg = string.Format("举证图斑中：字段【{0}】不存在！", m_strClqJztbybhFld);
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CUR_READONLY_MULTI_FORWARD |
                SetCursorType.CUR_OPTION_AUTOSHARED;
            RecordSet recSet = m_sfclsJztb.Select(queryDef);
            queryDef.Dispose();
            if (recSet == null)
            {
                strMsg = "举证图斑中：查询recordSet为空！";
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            string strJztbYbh = null;
            Record recAtt = null;
            bool bKong = false;
            long iOid = 0;
            for (bool bMove = recSet.MoveFirst(); bMove && !recSet.IsBOF &&
                !recSet.IsEOF; bMove = recSet.MoveNext())
            {
                strMsg = "";
                recAtt = recSet.Att;
                if (recAtt == null)
                {
                    continue;
                }
                //判断值是否为空
                iOid = recSet.CurrentID;
                strJztbYbh = recAtt.GetFldToStr(ClqJztbybhFld);
                if (string.IsNullOrWhiteSpace(strJztbYbh))
                {
                    bKong = true;
                    strMsg = string.Format("OID为{0}的{1}的值为空！", iOid, m_strClqJztbybhFld);
                }
                //判断值是否重复
                else if (lst.Contains(strJztbYbh))
                {
                    bKong = true;
                    strMsg = string.Format("OID为{0}的{1}的值重复，重复值：{2}！", iOid, m_strClqJztbybhFld,
                        strJztbYbh);
                }
                else
                {
                    lst.Add(strJztbYbh);
                }

                if (!string.IsNullOrWhiteSpace(strMsg))
                {
                    BaseOper.DebugTool.yDebugStrTime(strMsg);
                }
            }
            // Only the summary survives in strMsg; per-record details went to the debug log during
            // the scan.
            strMsg = "";
            if (bKong)
            {
                strMsg = string.Format("举证图斑中：{0}存在空值或重复值！", m_strClqJztbybhFld);
            }
            if (!bKong)
            {
                bRet = true;
                DebugTool.yDebugStrTime("完成检查举证图斑...");
            }
            recSet.Detach();
            recSet.Dispose();
            return bRet;
        }
        #endregion 类初始化
    }
}
