/*
 * Carries settings for one conversion run as plain auto-properties on a class derived from
 * CvtCfgBasePara: an integer, several doubles, one S_XWOPCFG, a list of them and a set of strings.
 * No property has a default, a check or any logic behind it, so every string and the list read as
 * null and every number reads as zero until a caller assigns it.
 */
using Bridador.BaseSurvey;
using System.Collections.Generic;

namespace Bridador.Survey
{
    public class CvtXw2TbPara : CvtCfgBasePara
    {
        #region 属性

        public int XwOpMode
        {
            get;
            set;
        }

        public S_XWOPCFG LyrCfg4XwOp
        {
            get;
            set;
        }

        /// <summary>
        /// The getter returns the same list object the caller stored, so changes made through it
        /// are seen by every holder of this parameter object.
        /// </summary>
        public List<S_XWOPCFG> LstLyrCfg4XwOp
        {
            get;
            set;
        }

        public double BuffDisTol
        {
            get;
            set;
        }

        public double XwKdLimit
        {
            get;
            set;
        }

        public string ShpTool
        {
            get;
            set;
        }

        public string WaterDbPath
        {
            get;
            set;
        }

        public string WaterTbName
        {
            get;
            set;
        }

        public string WaterShpPath
        {
            get;
            set;
        }

        public string WaterGdbPath
        {
            get;
            set;
        }

        public string WaterGdbLyrName
        {
            get;
            set;
        }

        public string BuffDbPath
        {
            get;
            set;
        }

        public string BuffShpPath
        {
            get;
            set;
        }

        public string BuffDltbPath
        {
            get;
            set;
        }

        public string BuffDltbLyrName
        {
            get;
            set;
        }

        public string BuffXzdwPath
        {
            get;
            set;
        }

        public string BuffXzdwLyrName
        {
            get;
            set;
        }

        public double SpiltWidthLimit
        {
            get;
            set;
        }
        #endregion
    }
}
