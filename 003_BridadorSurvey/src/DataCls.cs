/*
 * Plain data holders with public fields and defaults of zero, empty string or an empty collection,
 * and no methods, so nothing here checks or derives any value. Several classes keep two parallel
 * sets of fields, one plain and one with a trailing 0. Each FldValue class has a matching FldNo
 * class whose int fields use the same names with an n prefix. DataCls gathers string paths, a step
 * flag and code lookups in one object.
 */
using System.Collections.Generic;

namespace Bridador.Survey
{
    /// <summary>
    /// Two id/area pairs, one under the L prefix and one under the R prefix; an id of 0 is the
    /// unset default.
    /// </summary>
    public class EDXwAtt
    {
        public long lLOid = 0;
        public double dLArea = 0;

        public long lROid = 0;
        public double dRArea = 0;
    }

    public class EDDltbAtt
    {
        public double dTbmj = 0;			//图斑面积
        public double dXwmj = 0;			//线外面积
        public double dLwmj = 0;		//零外面积
        public double dKcmj = 0;			//扣除地类面积
        /// <summary>
        /// Not computed here: nothing updates dTbdlmj when dTbmj, dXwmj or dKcmj change, so a
        /// caller must set it, e.g. 100 - 5 - 10 = 85.
        /// </summary>
        public double dTbdlmj = 0;			//图斑地类面积  dTbmj-dXwmj-dKcmj

        /// <summary>
        /// The 0-suffixed fields form a second, separate set of the same areas and are not kept in
        /// step with the plain ones.
        /// </summary>
        public double dTbmj0 = 0;			//图斑面积
        public double dKcmj0 = 0;            //扣除地类面积
        public double dTbdlmj0 = 0;			//图斑地类面积  dTbmj-dXwmj-dKcmj
    }

    /// <summary>
    /// Doubles default to 0.0, so an unread area cannot be told apart from a real zero.
    /// </summary>
    public class DltbGxgcFldValue
    {
        public string strZldm = "";
        public string strDlbm = "";
        public string strKcdlbm = "";
        public string strTbbh = "";
        public string strQsxz = "";
        public string strGdpdj = "";
        public string strGdlx = "";
        public double dKcdlxs = 0.0;
        public double dXwmj = 0.0;
        public double dLwmj = 0.0;
        public double dDlmj = 0.0;//图斑地类面积
        public double dKcmj = 0.0;//扣除地类面积

        /// <summary>
        /// Second set of the same values, mirroring the plain fields above one for one.
        /// </summary>
        public string strZldm0 = "";
        public string strDlbm0 = "";
        public string strKcdlbm0 = "";
        public string strTbbh0 = "";
        public string strQsxz0 = "";
        public string strGdpdj0 = "";
        public string strGdlx0 = "";
        public double dKcdlxs0 = 0.0;
        public double dDlmj0 = 0.0;//图斑地类面积--------------------图斑地类面积（图斑面积-线外面积-线内面积）===线外===图斑地类面积（图斑面积-线外面积-线内面积）
        public double dKcmj0 = 0.0;//扣除地类面积---------------------扣除地类面积===线外===扣除地类面积
        
        public string strCzcsxm = "";  
    }

    /// <summary>
    /// Same pattern as DltbGxgcFldValue without the deduction and area fields; it adds two areas
    /// and two long type codes.
    /// </summary>
    public class NdChgeFldValue
    {
        public string strZldm = "";
        public string strDlbm = "";
        public string strTbbh = "";
        public string strQsxz = "";
        public string strGdpdj = "";
        public string strGdlx = "";

        public string strZldm0 = "";
        public string strDlbm0 = "";
        public string strTbbh0 = "";
        public string strQsxz0 = "";
        public string strGdpdj0 = "";
        public string strGdlx0 = "";

        public string strCzcsxm = "";

        public double dBgmjjs = 0.0;
        public double dBgmjzj = 0.0;
        /// <summary>
        /// Type codes default to 0, the same as any field left unset.
        /// </summary>
        public long lFromType = 0;
        public long lToType = 0;
    }

    /// <summary>
    /// Mirrors NdChgeFldValue field by field, except that it has no counterpart for strCzcsxm.
    /// </summary>
    public class NdChgeFldNo
    {
        public int nZldm = 0;
        public int nDlbm = 0;
        public int nTbbh = 0;
        public int nQsxz = 0;
        public int nGdpdj = 0;
        public int nGdlx = 0;

        public int nZldm0 = 0;
        public int nDlbm0 = 0;
        public int nTbbh0 = 0;
        public int nQsxz0 = 0;
        public int nGdpdj0 = 0;
        public int nGdlx0 = 0;

        public int nBgmjjs = 0;
        public int nBgmjzj = 0;
        public int nFromType = 0;
        public int nToType = 0;
    }

    /// <summary>
    /// Close to DltbGxgcFldValue but not identical: it adds nXzdw and nLxdw and has no fields for
    /// dXwmj or dLwmj.
    /// </summary>
    public class DltbGxgcFldNo
    {
        public int nZldm = 0;
        public int nDlbm = 0;
        public int nKcdlbm = 0;
        public int nTbbh = 0;
        public int nQsxz = 0;
        public int nGdpdj = 0;
        public int nGdlx = 0;
        public int nKcdlxs = 0;
        public int nXzdw = 0;
        public int nLxdw = 0;
        public int nDlmj = 0;//图斑地类面积
        public int nKcmj = 0;//扣除地类面积

        public int nZldm0 = 0;
        public int nDlbm0 = 0;
        public int nKcdlbm0 = 0;
        public int nTbbh0 = 0;
        public int nQsxz0 = 0;
        public int nGdpdj0 = 0;
        public int nGdlx0 = 0;
        public int nKcdlxs0 = 0;
        public int nDlmj0 = 0;//图斑地类面积--------------------图斑地类面积（图斑面积-线外面积-线内面积）===线外===图斑地类面积（图斑面积-线外面积-线内面积）
        public int nKcmj0 = 0;//扣除地类面积---------------------扣除地类面积===线外===扣除地类面积

        /// <summary>
        /// Note the capital S here, unlike strCzcsxm in the value class.
        /// </summary>
        public int nCzcSxm = 0;
    }

    //数据类 20180811
    public class DataCls
    {
        #region 功能链接
        /// <summary>
        /// All links start empty; nothing here checks that a link was set before use.
        /// </summary>
        public string strSecondDltbUrl = "";
        public string strSecondXzdwUrl = "";
        public string strSecondLxdwUrl = "";
        public string strThirdDltbUrl = "";
        public string strDltbHisUrl = "";
        public string strDltbGxUrl = "";
        public string strDltbGxgcUrl = "";
        public string strXzdwHisUrl = "";
        public string strXzdwGxUrl = "";
        public string strXzdwGxgcUrl = "";
        public string strLxdwHisUrl = "";
        public string strLxdwGxUrl = "";
        public string strLxdwGxgcUrl = "";
        public string strNdchangeUrl = "";
        #endregion

        #region 变化调查统计相关参数
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool bStep = true;                   // 是否逐块核实
        public string strIniPath = "";              // Ini文件Url
        public string strRelationXmlPath = "";      // 影响图斑关系开发xml文件路径 20180806

        // 变化调查统计 2019-07-11
        public string dbPath = "";                  // 数据库连接Url
        public string strEjflPath = "";             // 二级分类数据库连接Url
        public string strXzflPath = "";             // 行政分类数据库连接Url
        public string strSourceExcelPath = "";      // Excel原始转结果文件路径
        public string strExcelPath = "";            // Excel结果文件路径
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so fill it with the indexer or check the key
        /// first if codes may repeat.
        /// </summary>
        public Dictionary<string, string> dicDlbm = new Dictionary<string, string>();       // 地类编码
        /// <summary>
        /// A plain list, so it keeps duplicates and insertion order.
        /// </summary>
        public List<string> lstMsDlbm = new List<string>();  // Ms地类编码
        #endregion
    }
}
