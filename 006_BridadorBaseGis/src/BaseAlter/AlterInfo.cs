/*
 * Holds the rows of the change database and reads a change-operation configuration from XML.
 * AlterPrj and AlterAct each mirror one row of the project and action tables. AO_Info_Active takes
 * one or more action names, loads the configuration root through LoadRoot and finds each Act
 * element with FindAct. It then merges the actions' interactive tool, layer and step settings into
 * arrays, which callers query by layer through GetAoInfoLyrByName. LoadRoot is also used by the
 * manager factory to read its own configuration root.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Bridador.BaseOper;

namespace Bridador.BaseAlter
{
    /// <summary>
    /// 变更项目（表ALTERPRJ的一行）
    /// </summary>
    public class AlterPrj
    {
        /// <summary>
        /// Zero until the row is inserted; NewPrj fills it with the new row's PrjID.
        /// </summary>
        public long lPrjID = 0;
        public string strName = "";
        public string strAlterType = "";
        public string CreateUser = "";
        public string CommitUser = "";
        /// <summary>
        /// CreateDate defaults to construction time and is the value NewPrj writes. CommitDate
        /// stays MinValue until the project is committed, and a row whose commit time is empty or
        /// unparsable also reads back as MinValue.
        /// </summary>
        public DateTime CreateDate = DateTime.Now;
        public DateTime CommitDate = DateTime.MinValue;
        public string prjDes = "";
        /// <summary>
        /// Set to "1" by PrjFinish and to the empty string by PrjReCall, matching a newly created
        /// project.
        /// </summary>
        public string prjState = "";
        /// <summary>
        /// Stored in the PrjType column as the enum name and read back through
        /// AlterCommFun.GetEnumFromString.
        /// </summary>
        public enumPrjType EnumPrjType = enumPrjType.ALTER;
        /// <summary>
        /// 变更记录号
        /// </summary>
        public string strBGJLH = "";
        /// <summary>
        /// 专题计算信息（表中SubjectVal）
        /// </summary>
        public string strCalInfo = "";
    }

    /// <summary>
    /// 变更动作（表ALTERACT的一行）；动作ID即图元的状态值
    /// </summary>
    public class AlterAct
    {
        /// <summary>
        /// Zero until the row is inserted; NewAct fills it with the new ActID.
        /// </summary>
        public long lActID = 0;
        public long lPrjID = 0;
        public string strActName = "";
        public string strAlterType = "";
        public DateTime ActDate = DateTime.Now;
        public string strUser = "";
        public string strLayerName = "";
    }

    /// <summary>
    /// 交互工具配置
    /// </summary>
    public class AO_Info_IATool
    {
        /// <summary>
        /// Parsed from the IATool Type attribute; stays Null when none of the requested actions has
        /// an IATool element.
        /// </summary>
        public enumIAType IAType = enumIAType.Null;
        /// <summary>
        /// 交互图层
        /// </summary>
        public List<string> strArrIALayer = new List<string>();
        /// <summary>
        /// 工具所在文件，空时为Bridador.SurveyAlter.dll
        /// </summary>
        public string strFileName = "";
        /// <summary>
        /// 工具类全名，空时为Bridador.SurveyAlter.MG_加类型名
        /// </summary>
        public string strOperCls = "";
    }

    /// <summary>
    /// 变更图层配置
    /// </summary>
    public class AO_Info_Layer
    {
        public string strLayerName = "";
        public string strAttCond1 = "";
        public string strAttCond2 = "";
        public string strSpaCond = "";
        public bool bIsTop = false;
        /// <summary>
        /// Kept at 0.0001 when the Esp attribute is missing or is not a number in invariant-culture
        /// format.
        /// </summary>
        public double dFindEsp = 0.0001;
        public string strCalInfo = "";
        /// <summary>
        /// 临时层取数方式：TEMP为按模板层过滤，其他非空为按工具结果
        /// </summary>
        public string strBaseType = "";
        public string strBaseLayer = "";
    }

    /// <summary>
    /// 变更步骤：一个变更操作类及其参数
    /// </summary>
    public class AO_Info_Step
    {
        public string strStepName = "";
        public string strLayerName = "";
        public string strOperCls = "";
        public string strFileName = "";
        /// <summary>
        /// Stays 0 when the Code attribute is missing or is not an integer.
        /// </summary>
        public int iOperCode = 0;
        /// <summary>
        /// Keyed by the Par Name; when a name repeats, the last value wins.
        /// </summary>
        public Dictionary<string, string> dicPar = new Dictionary<string, string>();
    }

    /// <summary>
    /// 当前变更动作的配置，读自变更配置文件：
    /// &lt;AlterOper Engine="类全名" EngineFile="dll"&gt;&lt;Act Name=""&gt;&lt;IATool Type="" File="" Class=""&gt;&lt;Layer Name=""/&gt;&lt;/IATool&gt;
    /// &lt;Layer Name="" AttCond1="" AttCond2="" SpaCond="" Top="" Esp="" BaseType="" BaseLayer=""/&gt;
    /// &lt;Step Name="" Layer="" Class="" File="" Code=""&gt;&lt;Par Name="" Value=""/&gt;&lt;/Step&gt;&lt;/Act&gt;&lt;/AlterOper&gt;
    /// </summary>
    public class AO_Info_Active
    {
        /// <summary>
        /// The requested names joined with semicolons, e.g. "A" and "B" give "A;B"; empty when no
        /// names are given.
        /// </summary>
        public string m_strActName = "";
        public List<string> m_lstActName = new List<string>();
        public AO_Info_IATool aoAiTool = null;
        /// <summary>
        /// Both arrays stay null when the configuration can't be read or no names are given;
        /// otherwise they are arrays that may be empty.
        /// </summary>
        public AO_Info_Layer[] aoLayers = null;
        public AO_Info_Step[] aoSteps = null;
        public string strEngineCls = "";
        public string strEngineFile = "";
        /// <summary>
        /// 配置中找到了全部动作
        /// </summary>
        public bool bValid = false;

        public AO_Info_Active(string strXmlPath, List<string> lstActName)
        {
            // A null list is treated as empty, which leads to the early return below.
            if (lstActName != null)
            {
                m_lstActName.AddRange(lstActName);
            }
            m_strActName = string.Join(";", m_lstActName);
            XmlElement root = LoadRoot(strXmlPath);
            // Returning here leaves bValid false, aoAiTool and both arrays null, and the engine
            // attributes unread.
            if (root == null || m_lstActName.Count == 0)
            {
                return;
            }
            strEngineCls = root.GetAttribute("Engine");
            strEngineFile = root.GetAttribute("EngineFile");
            List<AO_Info_Layer> lstLyr = new List<AO_Info_Layer>();
            List<AO_Info_Step> lstStep = new List<AO_Info_Step>();
            // bValid starts true and is cleared by any action that is not found. The remaining
            // actions are still merged, so a partly matching configuration still yields layers and
            // steps.
            bValid = true;
            foreach (string strAct in m_lstActName)
            {
                XmlElement act = FindAct(root, strAct);
                if (act == null)
                {
                    DebugTool.yDebugStr("变更配置中没有动作:" + strAct);
                    bValid = false;
                    continue;
                }
                XmlElement tool = act.SelectSingleNode("IATool") as XmlElement;
                // Only the first action in list order that has an IATool supplies the tool; IATool
                // elements of later actions are ignored.
                if (tool != null && aoAiTool == null)
                {
                    aoAiTool = new AO_Info_IATool();
                    aoAiTool.IAType = (enumIAType)AlterCommFun.GetEnumFromString(tool.GetAttribute("Type"), typeof(enumIAType));
                    aoAiTool.strFileName = tool.GetAttribute("File");
                    aoAiTool.strOperCls = tool.GetAttribute("Class");
                    foreach (XmlElement lyr in tool.SelectNodes("Layer"))
                    {
                        aoAiTool.strArrIALayer.Add(lyr.GetAttribute("Name"));
                    }
                }
                foreach (XmlElement lyr in act.SelectNodes("Layer"))
                {
                    string strName = lyr.GetAttribute("Name");
                    // Layers are unique by name across all actions. The first definition wins, so
                    // the order of the requested names decides which conditions apply.
                    if (lstLyr.Any(l => l.strLayerName == strName))
                    {
                        continue;
                    }
                    AO_Info_Layer info = new AO_Info_Layer();
                    info.strLayerName = strName;
                    info.strAttCond1 = lyr.GetAttribute("AttCond1");
                    info.strAttCond2 = lyr.GetAttribute("AttCond2");
                    info.strSpaCond = lyr.GetAttribute("SpaCond");
                    // Top counts as set only for "1" or "true" in any letter case; any other value
                    // gives false.
                    info.bIsTop = lyr.GetAttribute("Top") == "1" || string.Compare(lyr.GetAttribute("Top"), "true", true) == 0;
                    double dEsp;
                    if (double.TryParse(lyr.GetAttribute("Esp"), NumberStyles.Float, CultureInfo.InvariantCulture, out dEsp))
                    {
                        info.dFindEsp = dEsp;
                    }
                    info.strBaseType = lyr.GetAttribute("BaseType");
                    info.strBaseLayer = lyr.GetAttribute("BaseLayer");
                    lstLyr.Add(info);
                }
                // Steps are not deduplicated. They are appended in action order and, within an
                // action, in document order.
                foreach (XmlElement stepNode in act.SelectNodes("Step"))
                {
                    AO_Info_Step step = new AO_Info_Step();
                    step.strStepName = stepNode.GetAttribute("Name");
                    step.strLayerName = stepNode.GetAttribute("Layer");
                    step.strOperCls = stepNode.GetAttribute("Class");
                    step.strFileName = stepNode.GetAttribute("File");
                    // When parsing fails, TryParse writes 0 into iOperCode.
                    int.TryParse(stepNode.GetAttribute("Code"), out step.iOperCode);
                    foreach (XmlElement par in stepNode.SelectNodes("Par"))
                    {
                        // The Value attribute takes precedence even when empty; only when it is
                        // absent is the element's inner text used.
                        step.dicPar[par.GetAttribute("Name")] = par.HasAttribute("Value") ? par.GetAttribute("Value") : par.InnerText;
                    }
                    lstStep.Add(step);
                }
            }
            // After a successful load callers always get a tool object, with IAType Null and no
            // layers when none was configured.
            if (aoAiTool == null)
            {
                aoAiTool = new AO_Info_IATool();
            }
            aoLayers = lstLyr.ToArray();
            aoSteps = lstStep.ToArray();
        }

        /// <summary>
        /// 读配置文件的根节点，失败为null
        /// </summary>
        public static XmlElement LoadRoot(string strXmlPath)
        {
            // A missing path or file gives null without an exception, so callers test only for
            // null.
            if (string.IsNullOrEmpty(strXmlPath) || !System.IO.File.Exists(strXmlPath))
            {
                return null;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(strXmlPath);
                return doc.DocumentElement;
            }
            catch (Exception ex)
            {
                // Load and parse errors are passed to DebugTool.yDebugStr and turned into null.
                DebugTool.yDebugStr("读变更配置失败:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 按名称找动作节点
        /// </summary>
        public static XmlElement FindAct(XmlElement root, string strActName)
        {
            // Only direct Act children of the root are searched, and the first exact,
            // case-sensitive name match is returned.
            foreach (XmlElement act in root.SelectNodes("Act"))
            {
                if (act.GetAttribute("Name") == strActName)
                {
                    return act;
                }
            }
            return null;
        }

        /// <summary>
        /// 按图层名（及专题计算信息，为空时不比较）取图层配置
        /// </summary>
        public AO_Info_Layer GetAoInfoLyrByName(string strLayerName, string strCalInfo)
        {
            if (aoLayers == null)
            {
                return null;
            }
            foreach (AO_Info_Layer lyr in aoLayers)
            {
                // An empty requested strCalInfo matches any layer, and a layer with an empty
                // strCalInfo matches any request; otherwise the strings must be equal. For
                // example, a request for "X" matches a layer with "X" or "", but not one with "Y".
                // The first match in array order is returned.
                if (lyr.strLayerName == strLayerName && (string.IsNullOrEmpty(strCalInfo) || string.IsNullOrEmpty(lyr.strCalInfo) || lyr.strCalInfo == strCalInfo))
                {
                    return lyr;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 增量合并的一组更新数据：更新地类图斑与更新过程地类图斑
    /// </summary>
    public class IncreData
    {
        public MapGIS.GeoDataBase.SFeatureCls sfclsGx_dltb = null;
        public MapGIS.GeoDataBase.SFeatureCls sfclsGxgc_dltb = null;
    }
}
