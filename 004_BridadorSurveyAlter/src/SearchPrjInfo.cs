/*
 * Holds one project search record as plain public fields: a state code, a number, name and creator
 * strings, before and after alteration strings, and a bounding box, all set once by the
 * constructor.
 */
namespace Bridador.SurveyAlter
{
    public class SearchPrjInfo
    {
        //状态 0未校验 1校验不通过 2校验通过 3预审中 4预审通过 5预审不通过
        //6审批中 7审批通过 8审批不通过 9变更完成
        public int NSate;
        public int NNO;
        public string StrPrjName;
        public string StrPrjCreate;
        public string StrBefAlterExp;
        public string StrAftAlterExp;
        /// <summary>
        /// The four extent values are stored exactly as passed; the constructor does not check that
        /// each minimum is below its maximum.
        /// </summary>
        public double DXMin;
        public double DYMin;
        public double DXMax;
        public double DYMax;
        public SearchPrjInfo(int nState, int nNO, string strPrjName, string strPrjCreate, string strBefAlterExp, string strAftAlterExp,
            double dXmin, double dYmin, double dXmax, double dYmax)
        {
            NSate = nState;
            NNO = nNO;
            StrPrjName = strPrjName;
            StrPrjCreate = strPrjCreate;
            StrBefAlterExp = strBefAlterExp;
            StrAftAlterExp = strAftAlterExp;
            DXMin = dXmin;
            DYMin = dYmin;
            DXMax = dXmax;
            DYMax = dYmax;
        }
    }
}
