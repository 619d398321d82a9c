/*
 * Holds the inputs and the outcome of one field check on a layer. Callers pass in its name, vector
 * class and XML path, and fill in the result text, error description, two error-type numbers and
 * two flags. The constructor sets only the first three; the rest start at null, 0 or false until
 * assigned.
 */
using MapGIS.GeoDataBase;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 土地整理（确权调查）字典检查单元类
    /// </summary>
    public class ChkAlterFldUnit
    {
        /// <summary>
        /// xml路径
        /// </summary>
        public string StrURL
        {
            set;
            get;
        }
        /// <summary>
        /// 图元名
        /// </summary>
        public string StrLyrName
        {
            set;
            get;
        }
        /// <summary>
        /// 图元对应的矢量类
        /// </summary>
        public IVectorCls IVectorCls
        {
            set;
            get;
        }
        /// <summary>
        /// 检查结果
        /// </summary>
        public string strRes
        {
            set;
            get;
        }
        /// <summary>
        /// 检查描述
        /// </summary>
        public string StrErrDes
        {
            set;
            get;
        }
        public short ShFromErrType
        {
            get;
            set;
        }
        public short ShToErrType
        {
            get;
            set;
        }

        public bool IsMdbLyr
        {
            get;
            set;
        }

        public short shFirst
        { 
            get;
            set;
        }

        public ChkAlterFldUnit(string strLyrName, IVectorCls iVcls, string strURL)
        {
            this.StrLyrName = strLyrName;
            this.IVectorCls = iVcls;
            this.StrURL = strURL;
        }
       
    }
}
