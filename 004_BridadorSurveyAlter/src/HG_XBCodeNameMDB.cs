/*
 * Generates a batch of child region codes under a parent code. Each code is the parent followed by
 * a serial number padded to the configured length of the requested level. The constructor reads
 * that length from the region-code length configuration. ExecuteXB then asks the distributor for
 * one serial per requested code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseSurveyAlter;
using Bridador.JxEdit;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 区域界线编辑 执行编码修编 mdb数据库独有的方法 例如生成下一级区划代码流水号
    /// </summary>
    public class HG_XBCodeNameMDB
    {
        /// <summary>
        /// 执行修编XB的父级编码
        /// </summary>
        private string m_strCode = null;

        /// <summary>
        /// 添加的个数
        /// </summary>
        private int m_nAddNum = 0;

        /// <summary>
        /// 最大编码长度
        /// </summary>
        private int m_nMaxLen = 0;


        /// <summary>
        /// m_nMaxLen holds the level's configured length and is used as the width of the serial
        /// part only.
        /// </summary>
        public HG_XBCodeNameMDB(string strCode,  int nAddNum, HG_REGION_LEVEL strRegionLevel)
        {
            m_nAddNum = nAddNum;
            m_strCode = strCode;
            m_nMaxLen = GetRegionLen(strRegionLevel);
        }

        /// <summary>
        /// The configuration is loaded and applied on every call. A level not matched here yields
        /// 0.
        /// </summary>
        public static int GetRegionLen(HG_REGION_LEVEL strRegionLevel)
        {
            int iRegionLen = 0;
            RegionCodeLengthXml xmlRegion = new RegionCodeLengthXml();
            xmlRegion.Load();
            xmlRegion.Apply();

            switch (strRegionLevel)
            {
                case HG_REGION_LEVEL.strGroup:
                    iRegionLen = Convert.ToInt32(xmlRegion["GroupLength"]);
                    break;
                case HG_REGION_LEVEL.strVillage:
                    iRegionLen = Convert.ToInt32(xmlRegion["VillageLength"]);
                    break;
                case HG_REGION_LEVEL.strTown:
                    iRegionLen = Convert.ToInt32(xmlRegion["CountrySideLength"]);
                    break;
            }
            return iRegionLen;
        }

        /// <summary>
        /// Returns exactly m_nAddNum codes, in the order the distributor hands out serials.
        /// </summary>
        public List<string> ExecuteXB()
        {
            List<string> lstCode = new List<string>();
            BaseDistributeNum oprdist = new BaseDistributeNum();
            int iLoop = 0;
            while (iLoop < m_nAddNum)
            {
                string val = oprdist.DistributeXzqdmLsh(this.m_strCode, this.m_nMaxLen);
                // The serial is normalized through Int64 and then re-padded. With width 3, "7"
                // becomes "007" and "0012" becomes "012". A longer value is not truncated, and a
                // non-numeric value throws FormatException.
                val = Convert.ToInt64(val).ToString().PadLeft(this.m_nMaxLen, '0');
                // With parent "4201" and serial "007", the code is "4201007".
                lstCode.Add(m_strCode + val);
                iLoop++;
            }
            return lstCode;
        }
    }
}
