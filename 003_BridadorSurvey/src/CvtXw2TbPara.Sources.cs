/*
 * Declares the same parameter class as a partial type, so the compiler merges these members with
 * any other partial declarations of CvtXw2TbPara. Besides the integer, double, S_XWOPCFG and list
 * settings, it holds string settings whose names fall into Water, Buff, Highway and Railway
 * groups. Every member is an auto-property with no default or validation, so strings and the list
 * read as null and numbers read as zero until assigned.
 */
using Bridador.BaseSurvey;
using System.Collections.Generic;

namespace Bridador.Survey
{
    public partial class CvtXw2TbPara : CvtCfgBasePara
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

        /// <summary>
        /// The three Highway strings and the three Railway strings below follow one pattern each, a
        /// ShpPath, a GdbPath and a GdbLyrName. Like the rest of the class, they stay null unless a
        /// caller sets them.
        /// </summary>
        public string HighwayShpPath
        {
            get;
            set;
        }

        public string HighwayGdbPath
        {
            get;
            set;
        }

        public string HighwayGdbLyrName
        {
            get;
            set;
        }

        public string RailwayShpPath
        {
            get;
            set;
        }

        public string RailwayGdbPath
        {
            get;
            set;
        }

        public string RailwayGdbLyrName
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
