/*
 * Holds the buffer width for each land-class code used on road patches, and stores the set as an
 * XML file under the main config path. LoadConfig joins that path with CFG_PATH. If the file is
 * missing, it writes a default two-item set; otherwise it deserializes the file. SaveCfg writes
 * the current instance back to the same place. Each item pairs a land-class code and name with a
 * width in metres.
 */
using System;

namespace Bridador.Survey
{
    /// <summary>
    /// 道路图斑缓冲宽度配置
    /// </summary>
    [Serializable]
    public class RoadBufferCfg
    {
        /// <summary>
        /// Relative path joined to the main config directory by both LoadConfig and SaveCfg, so
        /// loading and saving always touch the same file.
        /// </summary>
        public const string CFG_PATH = @"landtool\ToolBox\道路图斑缓冲设置.xml";

        /// <summary>
        /// 读取配置
        /// </summary>
        /// <returns></returns>
        public static RoadBufferCfg LoadConfig()
        {
            string strMainPath = Bridador.BaseOper.BaseOperate.GetMainConfigPath();
            //配置文件的物理路径
            string strPath = System.IO.Path.Combine(strMainPath, CFG_PATH);
            RoadBufferCfg roadBufferCfg = null;
            //判断文本是否存在,不存在则创建默认的配置文件
            if (!System.IO.File.Exists(strPath))
            {
                // When no file exists, the defaults are built and written to disk at once, so
                // later calls deserialize them instead of rebuilding them.
                roadBufferCfg = new RoadBufferCfg();
                RoadBufferCfgItem[] arrItem = new RoadBufferCfgItem[] 
                {
                    new RoadBufferCfgItem("1003", "公路用地", 1.00),
                    new RoadBufferCfgItem("1006","农村道路",0.6)
                };
                roadBufferCfg.arrItem = arrItem;
                Bridador.BaseOper.SerializeOper.Serialize(roadBufferCfg, strPath);
            }
            else
            {

                //根据CFG_PATH路径的配置文件反序列化生成对象
                roadBufferCfg = (RoadBufferCfg)Bridador.BaseOper.SerializeOper.DeSerialize(typeof(RoadBufferCfg), strPath);
            }
            // The order of arrItem matters downstream: RoadBufferOper gives lower priority numbers
            // to codes listed earlier.
            return roadBufferCfg;
        }

        /// <summary>
        /// 配置项集合
        /// </summary>
        public RoadBufferCfgItem[] arrItem { get; set; }
        public RoadBufferCfg()
        {
        }

        /// <summary>
        /// 保存到配置文件
        /// </summary>
        /// <returns></returns>
        public Boolean SaveCfg()
        {
            string strMainPath = Bridador.BaseOper.BaseOperate.GetMainConfigPath();
            //配置文件的物理路径
            string strPath = System.IO.Path.Combine(strMainPath, CFG_PATH);
            //将对象序列化保存到CFG_PATH路径的配置文件
            Bridador.BaseOper.SerializeOper.Serialize(this, strPath);
            // The result is true whenever Serialize returns.
            return true;
        }
    }

    /// <summary>
    /// 道路图斑缓冲宽度配置项
    /// </summary>
    [Serializable]
    public class RoadBufferCfgItem
    {
        /// <summary>
        /// 二调地类编码
        /// </summary>
        public String  DLBM { get; set; }
        public String DLMC { get; set; }
        /// <summary>
        /// 缓冲宽度单位/米
        /// </summary>
        public double  bufferWidth { get; set; }
        public RoadBufferCfgItem()
        {
        }
        public RoadBufferCfgItem(String strDLBM, String strDLMC, double dBufferWidth)
        {
            DLBM = strDLBM;
            DLMC = strDLMC;
            bufferWidth = dBufferWidth;
        }
    }
}
