/*
 * Holds the list of double-line code pairs that drives DoubleLin2RegOper, and loads it from or
 * saves it to an XML file under the main configuration folder. Each item pairs two line codes with
 * a tolerance and a DLBM. LoadConfig writes a default list the first time the file is missing, so
 * later loads read that file.
 */
using Bridador.BaseOper;
using System;
using System.Collections.Generic;
using System.IO;

namespace Bridador.Survey
{
    /// <summary>
    /// 双线配置项
    /// </summary>
    [Serializable]
    public class DoubleLineCodeCfg
    {
        /// <summary>
        /// 路径
        /// </summary>
        public const string CFG_PATH = @"landtool\ToolBox\双线构面设置.xml";

        /// <summary>
        /// 具体项
        /// </summary>
        public DoubleLineCodeCfgItem[] arrItem { get; set; }
        /// <summary>
        /// 加载配置
        /// </summary>
        /// <returns></returns>
        public static DoubleLineCodeCfg LoadConfig()
        {
            // The file path is the main configuration path joined with the relative CFG_PATH.
            string strCommPath = BaseOperate.GetMainConfigPath();
            string strXmlPath = Path.Combine(strCommPath, CFG_PATH);
            DoubleLineCodeCfg result = null;

            // A missing file is replaced by nine built-in pairs, and they are written out at once,
            // so later edits go to the file.
            if (!File.Exists(strXmlPath))
            {
                result = new DoubleLineCodeCfg();
                DoubleLineCodeCfgItem[] arritemTmp = new DoubleLineCodeCfgItem[]{
                    new DoubleLineCodeCfgItem(true,"4208014","4208024",50,"1003"),
                    new DoubleLineCodeCfgItem(true,"4201014","4201024",50,"1003"),
                    new DoubleLineCodeCfgItem(true,"4202014","4202024",40,"1003"),
                    new DoubleLineCodeCfgItem(true,"4203014","4203024",30,"1003"),
                    new DoubleLineCodeCfgItem(true,"4204014","4204024",30,"1003"),
                    new DoubleLineCodeCfgItem(true,"4205014","4205024",30,"1003"),
                    new DoubleLineCodeCfgItem(true,"4209014","4209024",30,"1003"),
                    //4401/4402暂时加30
                    new DoubleLineCodeCfgItem(true,"4401024","4401034",30,"1006"),
                    new DoubleLineCodeCfgItem(true,"4402024","4402034",30,"1006"),
                };
                result.arrItem = arritemTmp;                
                SerializeOper.Serialize(result, strXmlPath);
            }
            else
            {
                // The `as` cast gives null if the file does not deserialize to this type. The
                // callers in DoubleLin2RegOper then use the result without checking it.
                result = SerializeOper.DeSerialize(typeof(DoubleLineCodeCfg), strXmlPath) as DoubleLineCodeCfg;
            }
            return result;
        }

        /// <summary>
        /// 保存配置信息
        /// </summary>
        /// <returns></returns>
        public bool SaveCfg()
        {
            // SaveCfg writes to the same path that LoadConfig reads, and always returns true.
            string strCommPath = BaseOperate.GetMainConfigPath();
            string strXmlPath = Path.Combine(strCommPath, CFG_PATH);
            SerializeOper.Serialize(this, strXmlPath);
            return true;
        }

        /// <summary>
        /// 返回使用的线编码，用于提取所需要编制的内容
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllLinCode()
        {
            List<string> lstCodes = new List<string>();
            // When arrItem is null the method returns null, not an empty list.
            if (arrItem == null)
                return null;
            foreach (DoubleLineCodeCfgItem item in arrItem)
            {
                // Codes are kept once each, in order of first appearance. For example, pairs (A,B)
                // and (B,C) give [A,B,C].
                if (!lstCodes.Contains(item.lincode1))
                    lstCodes.Add(item.lincode1);
                if (!lstCodes.Contains(item.lincode2))
                    lstCodes.Add(item.lincode2);
            }
            return lstCodes;
        }
    }


    /// <summary>
    /// 双线配置单个项
    /// </summary>
    [Serializable]
    public class DoubleLineCodeCfgItem
    {
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool bSel { get; set; }

        /// <summary>
        /// 线编码1
        /// </summary>
        public string lincode1 { get; set; }

        /// <summary>
        /// 线编码2
        /// </summary>
        public string lincode2 { get; set; }

        /// <summary>
        /// 增加容忍值
        /// </summary>
        public double tolorance { get; set; }

        /// <summary>
        /// 地类编码
        /// </summary>
        public string DLBM { get; set; }

        public DoubleLineCodeCfgItem() { }

        /// <summary>
        /// StartCvt2 uses tolorance three ways: as the length below which short lines are copied,
        /// as the welding search radius, and as the largest road width kept by SfclsDelNotRoad.
        /// </summary>
        public DoubleLineCodeCfgItem(bool bSelect, string strLinCode1, string strLinCode2, double dTolo, string strDLBM)
        {
            bSel = bSelect;
            lincode1 = strLinCode1;
            lincode2 = strLinCode2;
            tolorance = dTolo;
            DLBM = strDLBM;
        }

    }
}
