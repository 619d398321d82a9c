using System.Collections.Generic;
using Bridador.BaseOper;
using System.Data.Common;


namespace Bridador.BaseStat
{

    /// <summary>
    /// 封装统计参数
    /// </summary>
    public class StatPara
    {
        /// <summary>
        /// 封装数据库类型
        /// </summary>
        public StatDbType StatDbType { get; set; }
        /// <summary>
        /// 封装平方米小数点
        /// </summary>
        public long LPointLenPM { get; set; }
        /// <summary>
        /// 封装公倾小数点
        /// </summary>
        public long LPointLenGQ { get; set; }
        /// <summary>
        /// 封装亩小数点
        /// </summary>
        public long LPointLenMU { get; set; }

        /// <summary>
        /// 获取一个扩展表的真正表名
        /// </summary>
        /// <param name="strExTableName">不包括后缀的扩展表原始表名</param>
        /// <param name="areaUnit">面积单位</param>
        /// <returns></returns>
        public string GetRealNameOfExTable(string strExTableName, AreaUnit areaUnit)
        {
            // The name joins the table prefix, the raw name, an underscore, the one-letter unit
            // and the scale, so prefix "T_", name "ZLK", mu and 3 decimals give "T_ZLKM_3".
            StatAreaUnit statAreaUnit = StatAreaUnit.Create(areaUnit, this);
            // StrblPrefix and the raw name are joined with no separator, so the prefix must carry
            // its own delimiter if one is wanted.
            return string.Format("{0}{1}_{2}{3}", StrblPrefix, strExTableName, statAreaUnit.SuffixStringOfExTblFile, statAreaUnit.Scale);
        }
        /// <summary>
        /// 获取一个扩展表的真正表名
        /// </summary>
        /// <param name="strExTableName">不包括后缀的扩展表原始表名</param>
        /// <param name="areaUnit">面积单位</param>
        /// <returns></returns>
        public string GetRealNameOfExTable1(string strExTableName, AreaUnit areaUnit)
        {
            // Same layout as GetRealNameOfExTable but with the two-letter suffix, so "T_", "ZLK",
            // mu and 3 decimals give "T_ZLKMU_3"; the two methods never produce the same name.
            StatAreaUnit statAreaUnit = StatAreaUnit.Create(areaUnit, this);
            return string.Format("{0}{1}_{2}{3}", StrblPrefix, strExTableName, statAreaUnit.SuffixStringOfTblName, statAreaUnit.Scale);
        }
        /// <summary>
        /// 获取一个扩展表的配置文件的名字
        /// </summary>
        /// <param name="strExTableName">扩展表名  比如 TB_ZLK</param>
        /// <param name="areaUnit">面积单位</param>
        /// <returns></returns>
        public string GetCfgFileNameOfExTable(string strExTableName, AreaUnit areaUnit)
        {
            // The config file name holds only the unit letter and no scale, so every decimal
            // setting of one unit shares a file, e.g. "TB_ZLK" in hectares gives "TB_ZLK_G".
            StatAreaUnit statAreaUnit = StatAreaUnit.Create(areaUnit, this);
            return strExTableName + "_" + statAreaUnit.SuffixStringOfExTblFile;
        }
        /// <summary>
        /// 封装数据前缀
        /// </summary>
        public string StrDataPrefix { get; set; }
        /// <summary>
        /// 封装扩展表名前缀
        /// </summary>
        public string StrblPrefix { get; set; }
        /// <summary>
        /// 封装主题
        /// </summary>
        public string StrSubject { get; set; }
        /// <summary>
        /// 封装假的主题(档案与非档案)
        /// </summary>
        public string StrFakeSubject { get; set; }
        /// <summary>
        /// 封装类型-名字
        /// </summary>
        public Dictionary<string, string> ClassifyInfo { get; set; }
        /// <summary>
        /// 封装满溢
        /// </summary>
        public string StrScale { get; set; }
        /// <summary>
        /// 封装主路径
        /// </summary>
        public string StrMainPath { get; set; }
        /// <summary>
        /// 封装连接字符串
        /// </summary>
        public string StrConnectionDes { get; set; }
        /// <summary>
        /// 封装连接字符串
        /// </summary>
        public string StrConnectionOther { get; set; }
        
        /// <summary>
        /// 违法用地数据源
        /// </summary>
        public string StrConnectionBsCd { get; set; }
        
        /// <summary>
        /// 封装统计类型 字母还是字符
        /// </summary>
        public StatZorQ Statzorq { get; set; }
        /// <summary>
        /// 封装二次统计函数名
        /// </summary>
        public string StatSecondFunName { get; set; }
        /// <summary>
        /// 封装连接DES
        /// </summary>
        private DbConnection m_DbConnectionDes;
        /// <summary>
        /// Each getter keeps one connection per instance and reopens it if it was closed, so
        /// callers may close it freely and the next read reopens it.
        /// </summary>
        public DbConnection DbConnectionDes
        {
            get
            {
                if (m_DbConnectionDes ==null)
                {
                    // The connection string is read only on first access; changing
                    // StrConnectionDes afterwards has no effect on the cached connection.
                    m_DbConnectionDes = CommApi.Open(StrConnectionDes);
                }
                else
                {
                    // Only the Closed state triggers a reopen; a Broken connection is returned as
                    // it is.
                    if (m_DbConnectionDes.State == System.Data.ConnectionState.Closed)
                    {
                        m_DbConnectionDes.Open();
                    }
                }
                return m_DbConnectionDes;
            }
        }
        /// <summary>
        /// 封装连接OTHER
        /// </summary>
        private DbConnection m_DbConnectionOther;
        public DbConnection DbConnectionOther
        {
            get
            {
                if (m_DbConnectionOther == null)
                {
                    // As with the DES connection, StrConnectionOther is captured at first access
                    // only.
                    m_DbConnectionOther = CommApi.Open(StrConnectionOther);
                }
                else
                {
                    if (m_DbConnectionOther.State == System.Data.ConnectionState.Closed)
                    {
                        m_DbConnectionOther.Open();
                    }
                }
                return m_DbConnectionOther;
            }
        }

        /// <summary>
        /// 封装连接 BscdConnection
        /// </summary>
        private DbConnection m_ConnectionBsCd;
        public DbConnection DbConnectionBsCd
        {
            get
            {
                if (m_ConnectionBsCd == null)
                {
                    // With no separate source configured, this opens a second connection from
                    // StrConnectionOther; it is a distinct object, not the one behind
                    // DbConnectionOther.
                    if (string.IsNullOrEmpty(StrConnectionBsCd))
                    {
                        m_ConnectionBsCd = CommApi.Open(StrConnectionOther);
                    }
                    else
                    {
                        m_ConnectionBsCd = CommApi.Open(StrConnectionBsCd);
                    }
                }
                else
                {
                    if (m_ConnectionBsCd.State == System.Data.ConnectionState.Closed)
                    {
                        m_ConnectionBsCd.Open();
                    }
                }
                return m_ConnectionBsCd;
            }
        }


        /// <summary>
        /// 判断是否写日志
        /// </summary>
        public bool m_bWriteLog;
        /// <summary>
        /// 封装日志路径
        /// </summary>
        public string m_logPath;
        /// <summary>
        /// 封装日志方法
        /// </summary>
        private LogHelper m_LogHelper=null;
        public LogHelper StatLog
        {
            get
            {
                // A logger is created only when logging is switched on and a path is set;
                // otherwise StatLog returns null, so callers must check before writing.
                if (m_LogHelper == null && !string.IsNullOrEmpty(m_logPath)&& m_bWriteLog)
                {
                    // Once created, the logger is kept even if m_bWriteLog or m_logPath change
                    // later.
                    m_LogHelper = new LogHelper(m_logPath, false, false);
                }
                return this.m_LogHelper;
            }
        }
        /// <summary>
        /// 判断是否以图斑为基础统计生成的合计统计表
        /// </summary>
        private int m_nStatType;
        /// <summary>
        /// StatType is an auto-property, independent of the m_nStatType field the constructor sets
        /// to zero.
        /// </summary>
        public int StatType { get; set; }
        /// <summary>
        /// 行政区代码字典
        /// </summary>
        public Dictionary<string, string> dicXzqdm = new Dictionary<string, string>();
        /// <summary>
        /// 构造函数
        /// </summary>
        public StatPara()
        {
            // Every string setting starts empty rather than null, so the name builders and the
            // connection getters see "" unless a caller sets them.
            StatDbType = StatDbType.DB_TYPE_UNKNOW;
            LPointLenPM = 2;
            LPointLenGQ = 2;
            LPointLenMU = 2;
            StrDataPrefix = "";
            StrblPrefix = "";
            StrSubject = "";
            StrScale = "";
            StrMainPath = "";
            StrConnectionDes = "";
            StrConnectionOther = "";
            StrConnectionBsCd="";
            m_DbConnectionDes = null;
            m_DbConnectionOther = null;
            m_ConnectionBsCd = null;
            Statzorq = StatZorQ.STAT_TYPE_ZL;
            // This default function name is kept as the second-pass statistics name until a caller
            // overrides it.
            StatSecondFunName = "_secondfun_";
            m_bWriteLog = false;
            m_logPath="";
            m_LogHelper = null;
            m_nStatType = 0;
        }
        /// <summary>
        /// 关闭数据
        /// </summary>
        public void CloseConnections()
        {
            // Any error while closing is swallowed so the remaining connections are still tried
            // only up to the failing one; later ones stay open if an earlier Close throws.
            try
            {
                // Connections are closed but kept, so the getters can reopen them later; nothing
                // here disposes them or resets the fields.
                if (m_DbConnectionDes != null)
                {
                    if (m_DbConnectionDes.State == System.Data.ConnectionState.Open)
                    {
                        m_DbConnectionDes.Close();
                    }
                }
                if (m_DbConnectionOther != null)
                {
                    if (m_DbConnectionOther.State == System.Data.ConnectionState.Open)
                    {
                        m_DbConnectionOther.Close();
                    }
                }
                if (null!=m_ConnectionBsCd)
                {
                    if (m_ConnectionBsCd.State == System.Data.ConnectionState.Open)
                    {
                        m_ConnectionBsCd.Close();
                    }
                }
            }
            catch
            { }
        }

    }
    /// <summary>
    /// 地类图斑，线状，零星字段定义
    /// </summary>
    public class FldDefine
    {
        /// 行政区
        public const string strXZQDW = "行政区代码";

        /// 行政代码名称
        public const string strXZQMC = "行政区名称";

        /// 座落单位代码
        public const string strZLDWDM = "座落单位代码";

        /// 权属单位代码
        public const string strQSDWDM = "权属单位代码";

        /// 座落单位名称
        public const string strZLDWMC = "座落单位名称";

        /// 权属单位名称
        public const string strQSDWMC = "权属单位名称";

        /// 图斑编号
        public const string strTBBH = "图斑编号";

        /// 权属性质
        public const string strQSXZ = "权属性质";

        /// 耕地坡度
        public const string strGDPDJ = "耕地坡度级";

        /// 扣除地类面积
        public const string strKCDLMJ = "扣除地类面积";

        /// 地类备注
        public const string strDLBZ = "地类备注";

        /// 扣除图斑座落代码1
        public const string strKCZLDM1 = "扣除图斑座落代码1";

        /// 扣除图斑座落代码2
        public const string strKCZLDM2 = "扣除图斑座落代码2";

        /// 扣除权属代码1
        public const string strQSDWDM1 = "扣除图斑权属代码1";

        /// 扣除权属代码2
        public const string strQSDWDM2 = "扣除图斑权属代码2";

        /// 扣除图斑编号1
        public const string strKCTBBH1 = "扣除图斑编号1";

        /// 扣除图斑编号2
        public const string strKCTBBH2 = "扣除图斑编号2";

        /// 零星地物面积
        public const string strLXDWMJ = "零星地物面积";

        /// 地类名称
        public const string strDLMC = "地类名称";

        /// 线状地物面积
        public const string strXZDWMJ = "线状地物面积";

        /// 图斑地类面积
        public const string strTBDLMJ = "图斑地类面积";

        /// 图斑面积
        public const string strTBMJ = "图斑面积";

        /// 地类编码
        public const string strDLBM = "地类编码";

        /// 扣除比例
        public const string strKCDL = "扣除比例";

        /// 座落图斑编号
        public const string strZLTBBH = "座落图斑编号";

        /// 耕地类型
        public const string strGDLX = "耕地类型";

        /// 扣除图斑地类代码
        public const string strKCDLBM = "扣除地类编码";

        /// 质量等级
        public const string strZLDJ = "质量等级代码";

        /// 划入划出类型
        public const string strTypeCode = "划入划出类型代码";

        /// 界桩点号
        public const string strJZDH = "界桩点号";

        /// X坐标
        public const string strXZB = "X坐标";

        /// Y坐标
        public const string strYZB = "Y坐标";

        #region 库里面没有
/// <summary>
        /// 基本农田地类面积
        /// </summary>
        public const string strJBNTDLMJ = "基本农田地类面积";
        /// <summary>
        /// 地籍号
        /// </summary>
        public const string strDJH = "地籍号";
        /// <summary>
        /// 权利人
        /// </summary>
        public const string strQLR = "权利人";

        /// <summary>
        /// 座落图斑编号
        /// </summary>
        public const string strZltbbh = "座落图斑编号";
          #endregion
          #region 库里面没有 差异分析中有用
        /// <summary>
        /// 供地未上报单位
        /// </summary>
        public const string strZDWZ = "ZDWZ";
        /// <summary>
        /// 供地面积
        /// </summary>
        public const string strZDMJ = "ZDZMJ";
        /// <summary>
        /// 供地年度
        /// </summary>
        public const string strZDND = "ND";

        /// <summary>
        /// 未供地
        /// </summary>
        public const string strWGD = "未供地";
        /// <summary>
        /// 未征地
        /// </summary>
        public const string strWZD = "未征地";
        /// <summary>
        /// 补偿批复摘要。批复时间
        /// </summary>
        public const string strBPNF = "QSND";
        /// <summary>
        /// 批复文号
        /// </summary>
        public const string strBPXMMC = "XMMC";
        /// <summary>
        /// 土地用途
        /// </summary>
        public const string strTDYT = "TDYT";
        /// <summary>
        /// 批复文号
        /// </summary>
        public const string strPFWH = "PFWH";
        /// <summary>
        /// 批复时间
        /// </summary>
        public const string strPFSJ = "PFSJ";
        /// <summary>
        /// 档案面积
        /// </summary>
        public const string strDAMJ = "DAMJ";
         #endregion
    }

    /// <summary>
    /// 图层定义
    /// </summary>
    public class LayDefine
    {
        /// <summary>
        /// 地类图斑
        /// </summary>
        public const string strDltb = "地类图斑";

        /// <summary>
        /// 线状地物
        /// </summary>
        public const string strXzdq = "线状地物";

        /// <summary>
        /// 零星地物
        /// </summary>
        public const string strLxdw = "零星地物";
        /// <summary>
        /// 基本农田图斑
        /// </summary>
        public const string strJbnttb = "基本农田图斑";
        /// <summary>
        /// 基本农田划入划出
        /// </summary>
        public const string strJbntTrtc = "基本农田划入划出";
        /// <summary>
        /// 宗地图层  权属单位是一种宗地
        /// </summary>
        public const string strQsdw = "宗地";

        /// <summary>
        /// 基期地类图斑
        /// </summary>
        public const string strJqdltb = "基期地类图斑";

        /// <summary>
        /// 基期线状地物
        /// </summary>
        public const string strJqxzdw = "基期线状地物";

        /// <summary>
        /// 基期零星地物
        /// </summary>
        public const string strJqlxdw = "基期零星地物";

        /// <summary>
        /// 土地规划地类
        /// </summary>
        public const string strTdghdl = "土地规划地类";
    }

    /// <summary>
    /// 打印参数
    /// </summary>
    public class PrinPara
    {
        /// <summary>
        /// 市级
        /// </summary>
        public const string strXzqCisy = "市级";
        /// <summary>
        /// 县级
        /// </summary>
        public const string strXzqCountry = "县(区)级";
        /// <summary>
        /// 乡级
        /// </summary>
        public const string strXzqTown = "乡(街道)级";
        /// <summary>
        /// 村级
        /// </summary>
        public const string strXzqCun = "村(街坊)级";
        /// <summary>
        /// 单位 公倾
        /// </summary>
        public const string strUnitGq = "公顷";
        /// <summary>
        /// 单位 亩
        /// </summary>
        public const string strUnitMu = "亩";
        /// <summary>
        /// 单位  平方米
        /// </summary>
        public const string strUnitPm = "平方米";
        /// <summary>
        /// 小数位数 1
        /// </summary>
        public const string strPoint1 = "1";
        /// <summary>
        /// 小数位数 2
        /// </summary>
        public const string strPoint2 = "2";
        /// <summary>
        /// 小数位数 3
        /// </summary>
        public const string strPoint3 = "3";
        /// <summary>
        /// 小数位数 4
        /// </summary>
        public const string strPoint4 = "4";
        /// <summary>
        /// 权属性质  按座落单位
        /// </summary>
        public const string strQs1 = "按座落单位";
        /// <summary>
        /// 以权属单位
        /// </summary>
        public const string strQs2 = "按权属单位";
    }

    /// <summary>
    /// 打印输入参数
    /// </summary>
   public  class PrintInputPara
    {
       /// <summary>
       /// 行政区
       /// </summary>
       public string StrZl { get; set; }
       /// <summary>
       /// 面积单位
       /// </summary>
       public string StrUnit { get; set; }
       /// <summary>
       /// 数据范围
       /// </summary>
       public string StrScale { get; set; }
       /// <summary>
       /// 年份
       /// </summary>
       public string StrYear { get; set; }
       /// <summary>
       /// 小数位数
       /// </summary>
       public string StrPoint { get; set; }
       /// <summary>
       /// 权属
       /// </summary>
       public string StrGrade { get; set; }
    }
    /// <summary>
    /// 三级名及相关信息
    /// </summary>
    public class RegionInfo
    {
        /// <summary>
        /// 封装结点名字
        /// </summary>
        public string strRegionName;
        /// <summary>
        /// 封装结点代码
        /// </summary>
        public string strRegionCode;
        /// <summary>
        /// 封装结点级别
        /// </summary>
        public StatDataGrade RegionGrade;
        /// <summary>
        /// 封装数据来源
        /// </summary>
        public int nDataFrom;
        /// <summary>
        /// The region name is what lists and tree controls show for this node.
        /// </summary>
        public override string ToString()
        {
            return strRegionName;
        }
    }
}
