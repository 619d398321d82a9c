/*
 * Keeps a table from administrative region code to an integer zone number, stored as a serialized
 * file below the program's main configuration folder. LoadConfig is the entry point. It reads that
 * file, or, when the file is absent, builds a built-in table, writes it out and returns it, so the
 * first run creates the file and later runs use its contents. GetZoneByCode turns m_arrItems into
 * a cached dictionary on its first call and answers lookups from it. SaveCfg writes the current
 * object back to the same path, and RegionZoneCfgItem holds one name, code and zone entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    //行政区与带号之间的映射配置类
    [Serializable]
    public class RegionZoneCfg
    {
        //配置文件目录
        public const string CFG_PATH = @"galridex\ToolBox\行政区与带号映射关系.xml";
        //配置项
        public RegionZoneCfgItem[] m_arrItems = null;
        //字典关系
        private Dictionary<string, int> m_dicCode_Zone = null;
        /// <summary>
        /// Leaves m_arrItems null. Only LoadConfig's default branch or deserialization fills it,
        /// and GetZoneByCode needs it filled before its first call.
        /// </summary>
        public RegionZoneCfg()
        {
        }

        //加载配置
        public static RegionZoneCfg LoadConfig()
        {
            // The path is the main configuration folder combined with the relative CFG_PATH.
            // SaveCfg builds it the same way, so load and save address one file.
            string strProjPath = BaseOperate.GetMainConfigPath();
            //程序主配置文件信息
            string strPath = Path.Combine(strProjPath, CFG_PATH);
            RegionZoneCfg cfg = null;
            // The built-in table is used only when no file exists. An existing file is never
            // merged with it, so a region missing from the file stays missing even if it appears
            // below.
            if (!File.Exists(strPath))
            {
                //生成默认
                cfg = new RegionZoneCfg();
                //默认行政区和带号的关系
                RegionZoneCfgItem[] defaultItems = new RegionZoneCfgItem[]
                {
                    //荔湾区    
                    new RegionZoneCfgItem("荔湾区","440103",38),
                    //越秀区    
                    new RegionZoneCfgItem("越秀区","440104",38),
                    //海珠区   
                    new RegionZoneCfgItem("海珠区","440105",38),
                    //天河区    
                    new RegionZoneCfgItem("天河区","440106",38),
                    //白云区
                    new RegionZoneCfgItem("白云区","440111",38),
                    //番禺区
                    new RegionZoneCfgItem("番禺区","440113",38),
                    //花都区
                    new RegionZoneCfgItem("花都区","440114",38),
                    //南沙区
                    new RegionZoneCfgItem("南沙区","440115",38),
                    //萝岗区
                    new RegionZoneCfgItem("萝岗区","440116",38),
                    //从化区
                    new RegionZoneCfgItem("从化区","440117",38),
                    //增城区
                    new RegionZoneCfgItem("增城区","440118",38),
                    //武江区
                    new RegionZoneCfgItem("武江区","440203",38),
                    //浈江区
                    new RegionZoneCfgItem("浈江区","440204",38),
                    //曲江区
                    new RegionZoneCfgItem("曲江区","440205",38),
                    //始兴县
                    new RegionZoneCfgItem("始兴县","440222",38),
                    //仁化县 
                    new RegionZoneCfgItem("仁化县","440224",38),
                    //翁源县
                    new RegionZoneCfgItem("翁源县","440229",38),
                    //乳源瑶族自治县
                    new RegionZoneCfgItem("乳源瑶族自治县","440232",38),
                    //新丰县
                    new RegionZoneCfgItem("新丰县","440233",38),
                    //乐昌市
                    new RegionZoneCfgItem("乐昌市","440281",38),
                    //南雄市
                    new RegionZoneCfgItem("南雄市","440282",38),
                    //罗湖区
                    new RegionZoneCfgItem("罗湖区","440303",38),
                    //福田区
                    new RegionZoneCfgItem("福田区","440304",38),
                    //南山区
                    new RegionZoneCfgItem("南山区","440305",38),
                    //宝安区
                    new RegionZoneCfgItem("宝安区","440306",38),
                    //龙岗区
                    new RegionZoneCfgItem("龙岗区","440307",38),
                    //盐田区
                    new RegionZoneCfgItem("盐田区","440308",38),
                    //香洲区
                    new RegionZoneCfgItem("香洲区","440402",38),
                    //斗门区
                    new RegionZoneCfgItem("斗门区","440403",38),
                    //金湾区
                    new RegionZoneCfgItem("金湾区","440404",38),
                    //龙湖区
                    new RegionZoneCfgItem("龙湖区","440507",39),
                    //金平区
                    new RegionZoneCfgItem("金平区","440511",39),
                    //鼎湖区
                    new RegionZoneCfgItem("鼎湖区","441203",38),
                    //广宁县
                    new RegionZoneCfgItem("广宁县","441223",37),
                    //怀集县
                    new RegionZoneCfgItem("怀集县","441224",37),
                    //封开县
                    new RegionZoneCfgItem("封开县","441225",37),
                    //德庆县
                    new RegionZoneCfgItem("德庆县","441226",37),
                    //高要市
                    new RegionZoneCfgItem("高要市","441283",38),
                    //四会市
                    new RegionZoneCfgItem("四会市","441284",38),
                    //惠城区
                    new RegionZoneCfgItem("惠城区","441302",38),
                    //惠阳区
                    new RegionZoneCfgItem("惠阳区","441303",38),
                    //博罗县
                    new RegionZoneCfgItem("博罗县","441322",38),
                    //惠东县
                    new RegionZoneCfgItem("惠东县","441323",38),
                    //龙门县
                    new RegionZoneCfgItem("龙门县","441324",38),
                    //梅江区
                    new RegionZoneCfgItem("梅江区","441402",39),
                    //梅县区
                    new RegionZoneCfgItem("梅县区","441403",39),
                    //大埔县
                    new RegionZoneCfgItem("大埔县","441422",39),
                    //丰顺县
                    new RegionZoneCfgItem("丰顺县","441423",39),
                    //五华县
                    new RegionZoneCfgItem("五华县","441424",39),
                    //平远县
                    new RegionZoneCfgItem("平远县","441426",39),
                    //蕉岭县
                    new RegionZoneCfgItem("蕉岭县","441427",39),
                    //兴宁市
                    new RegionZoneCfgItem("兴宁市","441481",39),
                    //城区
                    new RegionZoneCfgItem("城区","441502",38),
                    //海丰县
                    new RegionZoneCfgItem("海丰县","441521",38),
                    //陆河县
                    new RegionZoneCfgItem("陆河县","441523",39),
                    //陆丰市
                    new RegionZoneCfgItem("陆丰市","441581",39),
                    //源城区 
                    new RegionZoneCfgItem("源城区","441602",38),
                    //紫金县
                    new RegionZoneCfgItem("紫金县","441621",38),
                    //龙川县
                    new RegionZoneCfgItem("龙川县","441622",38),
                    //连平县
                    new RegionZoneCfgItem("连平县","441623",38),
                    //和平县 
                    new RegionZoneCfgItem("和平县","441624",38),
                    //东源县
                    new RegionZoneCfgItem("东源县","441625",38),
                    //濠江区
                    new RegionZoneCfgItem("濠江区","440512",39),
                    //潮阳区
                    new RegionZoneCfgItem("潮阳区","440513",39),
                    //潮南区
                    new RegionZoneCfgItem("潮南区","440514",39),
                    //澄海区
                    new RegionZoneCfgItem("澄海区","440515",39),
                    //南澳县
                    new RegionZoneCfgItem("南澳县","440523",39),
                    //禅城区
                    new RegionZoneCfgItem("禅城区","440604",38),
                    //南海区
                    new RegionZoneCfgItem("南海区","440605",38),
                    //顺德区
                    new RegionZoneCfgItem("顺德区","440606",38),
                    //三水区
                    new RegionZoneCfgItem("三水区","440607",38),
                    //高明区
                    new RegionZoneCfgItem("高明区","440608",38),
                    //蓬江区
                    new RegionZoneCfgItem("蓬江区","440703",38),
                    //江海区
                    new RegionZoneCfgItem("江海区","440704",38),
                    //新会区
                    new RegionZoneCfgItem("新会区","440705",38),
                    //台山市
                    new RegionZoneCfgItem("台山市","440781",38),
                    //开平市
                    new RegionZoneCfgItem("开平市","440783",38),
                    //鹤山市
                    new RegionZoneCfgItem("鹤山市","440784",38),
                    //恩平市
                    new RegionZoneCfgItem("恩平市","440785",37),
                    //赤坎区
                    new RegionZoneCfgItem("赤坎区","440802",37),
                    //霞山区
                    new RegionZoneCfgItem("霞山区","440803",37),
                    //坡头区
                    new RegionZoneCfgItem("坡头区","440804",37),
                    //麻章区
                    new RegionZoneCfgItem("麻章区","440811",37),
                    //遂溪县
                    new RegionZoneCfgItem("遂溪县","440823",37),
                    //徐闻县
                    new RegionZoneCfgItem("徐闻县","440825",37),
                    //廉江市
                    new RegionZoneCfgItem("廉江市","440881",37),
                    //雷州市
                    new RegionZoneCfgItem("雷州市","440882",37),
                    //吴川市
                    new RegionZoneCfgItem("吴川市","440883",37),
                    //茂南区
                    new RegionZoneCfgItem("茂南区","440902",37),
                    //电白县
                    new RegionZoneCfgItem("电白县","440904",37),
                    //高州市
                    new RegionZoneCfgItem("高州市","440981",37),
                    //化州市
                    new RegionZoneCfgItem("化州市","440982",37),
                    //信宜市
                    new RegionZoneCfgItem("信宜市","440983",37),
                    //端州区
                    new RegionZoneCfgItem("端州区","441202",37),
                    //江城区
                    new RegionZoneCfgItem("江城区","441702",37),
                    //阳东区
                    new RegionZoneCfgItem("阳东区","441704",37),
                    //阳西县
                    new RegionZoneCfgItem("阳西县","441721",37),
                    //阳春市
                    new RegionZoneCfgItem("阳春市","441781",37),
                    //清城区
                    new RegionZoneCfgItem("清城区","441802",38),
                    //清新区
                    new RegionZoneCfgItem("清新区","441803",38),
                    //佛冈县
                    new RegionZoneCfgItem("佛冈县","441821",38),
                    //阳山县
                    new RegionZoneCfgItem("阳山县","441823",38),
                    //连山壮族瑶族自治县
                    new RegionZoneCfgItem("连山壮族瑶族自治县","441825",37),
                    //连南瑶族自治县
                    new RegionZoneCfgItem("连南瑶族自治县","441826",37),
                    //英德市
                    new RegionZoneCfgItem("英德市","441881",38),
                    //连州市
                    new RegionZoneCfgItem("连州市","441882",37),
                    //东莞市
                    new RegionZoneCfgItem("东莞市","441900",38),
                    //中山市
                    new RegionZoneCfgItem("中山市","442000",38),
                    //湘桥区
                    new RegionZoneCfgItem("湘桥区","445102",39),
                    //潮安区
                    new RegionZoneCfgItem("潮安区","445103",39),
                    //饶平县
                    new RegionZoneCfgItem("饶平县","445122",39),
                    //榕城区:
                    new RegionZoneCfgItem("榕城区","445202",39),
                    //揭东区
                    new RegionZoneCfgItem("揭东区","445203",39),
                    //揭西县
                    new RegionZoneCfgItem("揭西县","445222",39),
                    //惠来县
                    new RegionZoneCfgItem("惠来县","445224",39),
                    //普宁市
                    new RegionZoneCfgItem("普宁市","445281",39),
                    //云城区
                    new RegionZoneCfgItem("云城区","445302",37),
                    //云安区
                    new RegionZoneCfgItem("云安区","445303",37),
                    //新兴县
                    new RegionZoneCfgItem("新兴县","445321",37),
                    //郁南县
                    new RegionZoneCfgItem("郁南县","445322",37),
                    //罗定市
                    new RegionZoneCfgItem("罗定市","445381",37),
                };
                // Each built-in item passes name, six-digit code and zone in that order. No code
                // repeats in this table, and its zones are 37, 38 and 39.
                cfg.m_arrItems = defaultItems;
                // Because the defaults are written right away, the next LoadConfig takes the file
                // branch, and later edits to the file override this table.
                SerializeOper.Serialize(cfg, strPath);
            }
            else
            {
                // Whatever the file holds becomes the configuration. The cast requires the stored
                // root to be a RegionZoneCfg, and both writers in this class store a RegionZoneCfg
                // to this path.
                cfg = (RegionZoneCfg)SerializeOper.DeSerialize(typeof(RegionZoneCfg), strPath);
            }
            // The default branch returns the object it just built, not a copy read back from the
            // file.
            return cfg;
        }

        //保存配置
        public bool SaveCfg()
        {
            // Uses the same path rule as LoadConfig, so the saved object is what the next
            // LoadConfig reads.
            string strProjPath = BaseOperate.GetMainConfigPath();
            //程序主配置文件信息
            string strPath = Path.Combine(strProjPath, CFG_PATH);
            SerializeOper.Serialize(this, strPath);
            // True only reports that Serialize returned without throwing; no other check is made.
            return true;
        }

        //通过编码ID获取带号信息
        public int GetZoneByCode(string strCode)
        {
            // The -1 start value does not survive. TryGetValue always assigns its out parameter
            // and writes default(int) on a miss, so an unknown code returns 0.
            int iZone = -1;
            // The dictionary is built once per instance and then reused, so changes to m_arrItems
            // after the first lookup are not seen by later calls.
            if (m_dicCode_Zone == null)
            {
                //进行数据初始化
                m_dicCode_Zone = new Dictionary<string, int>();
                // A null m_arrItems throws NullReferenceException here, after the empty dictionary
                // has been assigned. Later calls then find it non-null, and every lookup returns
                // 0.
                for (int i = 0; i < m_arrItems.Length; i++)
                {
                    // Dictionary.Add throws ArgumentException on a repeated code, so a file
                    // listing one code twice makes the first lookup fail. The half-filled
                    // dictionary stays cached, so later lookups see only the codes added before
                    // the repeat. Keys are matched exactly and case-sensitively, with no trimming.
                    m_dicCode_Zone.Add(m_arrItems[i].m_Code, m_arrItems[i].m_Zone);
                }
            }
            // A null strCode makes TryGetValue throw ArgumentNullException. With the built-in
            // table, "440103" yields 38.
            m_dicCode_Zone.TryGetValue(strCode, out iZone);
            return iZone;
        }
    }

    //行政区编码与带号对应关系
    [Serializable]
    public class RegionZoneCfgItem
    {
        //行政区编码
        public string m_Code;
        //行政区名称
        public string m_Name;
        //行政区所在的带号
        public int m_Zone;
        //无参构造
        public RegionZoneCfgItem()
        {
        }
       //带参构造
        public RegionZoneCfgItem(string strName, string strCode, int iZone)
        {
            // Arguments arrive as name, code, zone, while the fields are declared code first.
            // RegionZoneCfg keys its dictionary by m_Code and never reads m_Name.
            m_Code = strCode;
            m_Name = strName;
            m_Zone = iZone;
        }
    }
}
