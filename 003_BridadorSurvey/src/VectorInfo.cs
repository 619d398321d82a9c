/*
 * Carries the options for one vector output job: code, name, year, category, layer names, scale,
 * output path and several flags. Most members only store values. Two setters read other members,
 * so OutType and lstLyrName must be assigned before OutPutPDTData and IsSinglePDT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.RasAnalysis;

namespace Bridador.Survey
{
    public class VectorInfo
    {
        public OutPutVecType OutType { get; set; }
        public string XzqCode { get; set; }
        public string XzqName { get; set; }
        public string Year { get; set; }
        public string Category { get; set; }
        public List<string> lstLyrName { get; set; }
        public bool bAllFlds { get; set; }

        public bool IsAddDh { get; set; }
        
        public bool OutPutPDTData {
            get
            {
                return outPdt;
            }
            set
            {
                // Any output type other than VCT3 forces false, and changing OutType later does
                // not revisit the stored value.
                if (OutType != OutPutVecType.VCT3)
                {
                    this.outPdt = false;
                }
                else
                {
                    this.outPdt = value;
                }
            }
        }
        private bool outPdt = false;
        private bool bIsSinglePDT = false;
        //是否只输出一个坡度图
        public bool IsSinglePDT
        {
            set
            {
                // The value is kept only for a list holding exactly one entry, 坡度图. For example,
                // {"坡度图"} with true stores true, while {"坡度图", any other name} stores false.
                if (lstLyrName != null && lstLyrName.Count == 1 && lstLyrName.Contains("坡度图"))
                {
                    this.bIsSinglePDT = value;
                }
                else
                {
                    this.bIsSinglePDT = false;
                }
            }
            get
            {
                return this.bIsSinglePDT;
            }
        }

        public string strFileNameWithoutExt = "";
        public string strCfgPath = null;
        /// <summary>
        /// These defaults stay until the caller overrides them: scale 2000 with scale character I.
        /// </summary>
        public int nScaleM = 2000;
        public string strScaleChar = "I";
        public bool bNoTopoReg2Arc = false;
        public bool bUseInnerBSM = false;
        public bool bTopoDLTBandZD = false;
        public bool bWriteRepresentation = true;
        public string strOutputPath = null;

    }
}
