/*
 * Holds the area-calculation settings read from an XML file under the main config folder, reached
 * through one lazily loaded shared KZMJGlobalCfg instance. GetCfg loads the file on first use,
 * ReloadCfg rereads it, and SaveCfg writes the current instance back to the same path. When the
 * file is missing, LoadConfig builds defaults and writes them out at once, so later loads read the
 * file. The RegionAndTapeNumber.Relationship value decides where FormRegionZone reads and saves
 * its region-zone rows.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 控制面积计算的配置，从配置文件中读取
    /// </summary>
    [Serializable]
    public class KZMJAreaCfg
    {
        public int PointLen = 1;
        /// <summary>
        /// 梯形平差方式
        /// </summary>
        public EnumAreaBalMode AreaBalMode { get; set; }

        /// <summary>
        /// 平差方式代码描述
        /// </summary>
        public static string AreaBalModeToString(EnumAreaBalMode mode)
        {
            // Modes other than Step and Rate map to an empty string.
            string resDesc = "";

            switch (mode)
            {
                case EnumAreaBalMode.Step:
                    resDesc = "逐份平差";
                    break;
                case EnumAreaBalMode.Rate:
                    resDesc = "比例平差";
                    break;
                default:
                    break;
            }
            return resDesc;
        }

    }

    /// <summary>
    /// 图廓数据修饰方式
    /// </summary>
    [Serializable]
    public class JHTBStyleCfg
    {
        public string Department { get; set; }
        /// <summary>
        /// 制作时间
        /// </summary>
        public string Datetime { get; set; }
    }

    /// <summary>
    /// Carries the Relationship choice; FormRegionZone treats Second as the Access database store,
    /// First as the XML config, and any other value as an error.
    /// </summary>
    [Serializable]
    public class RegionAndTapeNumber
    {
        /// <summary>
        /// 选择行政区与带号之间的关系
        /// </summary>
        public EnumRelationBalMode Relationship { get; set; }
      
    }
    [Serializable]
    public class KZMJGlobalCfg
    {
        /// <summary>
        /// 配置文件存储路径
        /// </summary>
        public const string CFG_PATH = @"landtool\ToolBox\省级控制面积计算设置.xml";

        /// <summary>
        /// 控制面积计算的配置结果实例
        /// </summary>
        private static KZMJGlobalCfg kzmjGlobalCfgInstance;
         /// <summary>
        /// 控制面积计算的配置
        /// </summary>
        public KZMJAreaCfg kzmjAreaCfg;
        /// <summary>
        /// 图廓修饰方式
        /// </summary>
        public JHTBStyleCfg jhtbStyleCfg;
        /// <summary>
        /// 带号与行政区之间的关系
        /// </summary>
        public RegionAndTapeNumber RegionAndTapeNumber;
        /// <summary>
        /// 行政区代码
        /// </summary>
        public string XZQDM { get; set; }
        /// <summary>
        /// 行政区名称
        /// </summary>
        public string XZQMC { get; set; }
        /// <summary>
        /// 容差
        /// </summary>
        public double Tolorance = 0.000000001;
        /// <summary>
        /// 获取控制面积计算配置实例，先从文件中读取控制面积计算的配置
        /// <returns>控制面积计算设置结果数据</returns>
        /// </summary>
        public static KZMJGlobalCfg GetCfg()
        {
            // The file is read only on the first call; later calls return the same object, so
            // changes made to it are seen by every caller until ReloadCfg replaces it.
            if (kzmjGlobalCfgInstance == null)
            {
                kzmjGlobalCfgInstance = LoadConfig();
            }
            return kzmjGlobalCfgInstance;
        }
        /// <summary>
        /// 重新加载控制面积计算配置文件
        /// </summary>
        public static void ReloadCfg()
        {
            kzmjGlobalCfgInstance = LoadConfig();
        }
        /// <summary>
        /// 保存控制面积计算配置实例
        /// </summary>
        public static bool SaveCfg()
        {
            // Writes whichever instance is held, so GetCfg or ReloadCfg must have run first; the
            // result is true on every return.
            string filepath = BaseOperate.GetMainConfigPath();
            string finalCfgPath = Path.Combine(filepath, CFG_PATH);

            SerializeOper.Serialize(kzmjGlobalCfgInstance, finalCfgPath, 0);
            return true;
        }
        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <returns></returns>
        private static KZMJGlobalCfg LoadConfig()
        {
            //读取数据
            string filepath = BaseOperate.GetMainConfigPath();
            string finalCfgPath = Path.Combine(filepath, CFG_PATH);
            KZMJGlobalCfg resCfg = null;
            // A missing file gets defaults: Rate balance mode, a placeholder date and the Second
            // relationship, so a fresh setup uses the database store in FormRegionZone; the
            // defaults are saved at once.
            if (!File.Exists(finalCfgPath))
            {
                resCfg = new KZMJGlobalCfg();


                resCfg.kzmjAreaCfg = new KZMJAreaCfg();
                resCfg.kzmjAreaCfg.AreaBalMode = EnumAreaBalMode.Rate;

                resCfg.jhtbStyleCfg = new JHTBStyleCfg();
                resCfg.jhtbStyleCfg.Datetime = "0000/0/0";

                resCfg.RegionAndTapeNumber= new RegionAndTapeNumber();
                resCfg.RegionAndTapeNumber.Relationship=EnumRelationBalMode.Second;


                SerializeOper.Serialize(resCfg, finalCfgPath, 0);
            }
            else
            {
                //读取xml文件
                resCfg = (KZMJGlobalCfg)SerializeOper.DeSerialize(typeof(KZMJGlobalCfg), finalCfgPath, 0);
            }
            
            return resCfg;
        }
    }
}
