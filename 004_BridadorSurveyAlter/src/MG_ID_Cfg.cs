/*
 * Reads the settings of one subject from EIDOper.xml under the main configuration folder: named
 * helper classes, layer configurations and processing steps. The constructor stores the subject
 * name and runs GetCfgInfo, which loads the document and then fills clsCfg, lyrs and steps from
 * the Subject element whose name attribute matches. The small classes above are plain holders.
 * Each EIDLyrCfg carries history, update, update-project and change-judgement parts, which
 * GxsbLyrInfo uses to name and build temporary classes. Missing sections leave lyrs and steps
 * null, while clsCfg is created even when the file is missing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data.SQLite;
using System.IO;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseAlter;


namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 类型配置
    /// </summary>
    public class EIDLyrCfgLsPart
    {
        /// <summary>
        /// 历史库英文名字段
        /// </summary>
        public string strEnName = "";


        /// <summary>
        /// 历史库添加的附加字段
        /// </summary>
        public MapGIS.GeoObjects.Att.Field[] fldsAdd = null;
    }
    //==============

    public class EIDLyrCfgGxPart
    {

        /// <summary>
        /// 要素代码
        /// </summary>
        public string strYsdm = "";

        /// <summary>
        /// 中文名称
        /// </summary>
        public string strChName = "";

        /// <summary>
        /// 英文名称
        /// </summary>
        public string strEnName = "";

        /// <summary>
        /// 更新库添加的附加字段
        /// </summary>
        public MapGIS.GeoObjects.Att.Field[] fldsAdd = null;
    }
    //==============
    public class EIDLyrCfgGxgcPart
    {

        /// <summary>
        /// 要素代码
        /// </summary>
        public string strYsdm = "";

        /// <summary>
        /// 中文名称
        /// </summary>
        public string strChName = "";

        /// <summary>
        /// 英文名称
        /// </summary>
        public string strEnName = "";

        /// <summary>
        /// 更新工程库添加的附加字段
        /// </summary>
        public MapGIS.GeoObjects.Att.Field[] fldsAdd = null;
    }
    //==============
    public class EIDLyrBgxwCfg
    {
        /// <summary>
        /// 图形判定字段
        /// </summary>
        public string[] strsGraFld = null;
        /// <summary>
        /// 图形判定容差
        /// </summary>
        public double[] dTolLst = null;

        /// <summary>
        /// 属性判定字段
        /// </summary>
        public string[] strsAttFld = null;

    }
    //===============
    public class EIDLyrCfg
    {
        /// <summary>
        /// Display name of the layer; GxsbLyrInfo uses it to find the feature class in the current
        /// map.
        /// </summary>
        public string strLyr = "";

        /// <summary>
        /// 类型英文名
        /// </summary>
        public string strEnName = "";


        /// <summary>
        /// 类型
        /// </summary>
        public string strType = "";

        /// <summary>
        /// 更新图层类型
        /// </summary>
        public EnumGxsbLyrType gxType = EnumGxsbLyrType.GX_GXGC;

        /// <summary>
        /// 入历史库图层配置
        /// </summary>
        public EIDLyrCfgLsPart cfgOfHis = new EIDLyrCfgLsPart();

        /// <summary>
        /// 入更新库的图层配置
        /// </summary>
        public EIDLyrCfgGxPart cfgOfGx = new EIDLyrCfgGxPart();

        /// <summary>
        /// 入更新工程库的图层配置
        /// </summary>
        public EIDLyrCfgGxgcPart cfgOfGxgc = new EIDLyrCfgGxgcPart();

        /// <summary>
        /// 变更现状判定配置
        /// </summary>
        public EIDLyrBgxwCfg cfgOfBgxw = new EIDLyrBgxwCfg();

        /// <summary>
        /// 最新库需要回写属性
        /// </summary>
        public string strsReWrite = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public EIDLyrCfg()
        {

        }
    }
    //================
    /// <summary>
    /// 步骤配置
    /// </summary>
    public class EIDStepCfg
    {
        /// <summary>
        /// 步骤名字
        /// </summary>
        public string strName = "";

        /// <summary>
        /// 步骤工具所在的dll
        /// </summary>
        public string strDllFile = "";

        /// <summary>
        /// 步骤工具类名
        /// </summary>
        public string strClsName = "";

        /// <summary>
        /// 参数
        /// </summary>
        public Dictionary<string, string> parLst = null;

    }
    //===============
    /// <summary>
    /// 单库类信息
    /// </summary>
    public class MG_ID_ClsCfg
    {
        /// <summary>
        /// 导出信息驱动类
        /// </summary>
        public StruClsInfo clsEptDriver;
        /// <summary>
        /// 一体化数据交换交互信息类
        /// </summary>
        public StruClsInfo clsEptIAInfo;
        /// <summary>
        /// 基础数据信息类
        /// </summary>
        public StruClsInfo clsEptBDInfo;
        /// <summary>
        /// 导出信息类
        /// </summary>
        public StruClsInfo clsEptIDInfo;
        /// <summary>
        /// 导入信息驱动类
        /// </summary>
        public StruClsInfo clsIptDriver;
        /// <summary>
        /// 导入数据信息类
        /// </summary>
        public StruClsInfo clsIptDtUnit;
    }
    //============

    /// <summary>
    /// 导出信息配置
    /// </summary>
    public class MG_ID_Cfg
    {

        /// <summary>
        /// 专题名称
        /// </summary>
        public string strBusName = "";


        /// <summary>
        /// 图层配置
        /// </summary>
        public EIDLyrCfg[] lyrs = null;

        /// <summary>
        /// 步骤配置
        /// </summary>
        public EIDStepCfg[] steps = null;

        /// <summary>
        /// 类信息
        /// </summary>
        public MG_ID_ClsCfg clsCfg = null;


        /// <summary>
        /// Full path of the configuration file, set by GetXmlDoc.
        /// </summary>
        private string strCfgPath = "";

        /// <summary>
        /// Stays null when the file does not exist, and every reader below returns early on null.
        /// </summary>
        private XmlDocument xmldoc = null;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strSubject"></param>
        public MG_ID_Cfg(string strSubject)
        {

            // The subject name must be stored before GetCfgInfo runs. Each reader puts it into its
            // XPath and returns early when it is empty.
            strBusName = strSubject;

            // GetLyrCfg and GetStepsCfg are virtual and are called from here. An override in a
            // derived class therefore runs before that class's own constructor body.
            GetCfgInfo();
        }

        private void GetXmlDoc()
        {
            // The path is the main configuration folder followed by DiuConfig\EIDOper.xml, joined
            // with backslashes.
            strCfgPath = string.Format("{0}\\DiuConfig\\EIDOper.xml",
            BaseOperate.GetMainConfigPath());

            if (!System.IO.File.Exists(strCfgPath))
            {
                // A missing file is only logged; the object is still built, with empty
                // configuration.
                BaseOper.DebugTool.yDebugStr("配置文件不存在：" + strCfgPath);
                return;
            }

            BaseOper.DebugTool.yDebugStr(strCfgPath);

            try
            {
                // xmldoc is assigned before Load, so it stays non-null even when Load throws. The
                // readers then pass their xmldoc check and depend on their own node lookups.
                xmldoc = new XmlDocument();

                xmldoc.Load(strCfgPath);
            }
            catch (Exception ex)
            {
                BaseOper.DebugTool.yDebugStr(ex.Message);
                return;
            }
            BaseOper.DebugTool.yDebugStr("Load配置文件完成");
        }
        //=============

        private void GetFldInfo(XmlNode nodeFldAdd, ref Field[] flds)
        {
            // Builds the extra-field list of one library part from the children of a FldAdd node,
            // reading the name, type, masklen and ptlen attributes.
            int i = 0;
            XmlNode nodecur = null;
            XmlNodeList nodelst = null;
            string strname = "";
            string strtype = "";
            string strlen = "";
            string strpt = "";

            int nmsk = 0;
            int npt = 0;
            // Without a FldAdd node, flds is left as it was, which is null for a freshly built
            // layer configuration.
            if (nodeFldAdd == null)
                return;


            nodelst = nodeFldAdd.ChildNodes;
            if (nodelst == null)
                return;

            // The array gets one slot per child node. A child without a name attribute leaves its
            // slot null, and GxsbLyrInfo.CreateTmpSfcls skips such slots.
            flds = new Field[nodelst.Count];

            for (i = 0; i < nodelst.Count; i++)
            {
                nodecur = nodelst.Item(i);
                strname = MG_ID_Cfg.GetNodeValStr(nodecur, "name");
                strtype = MG_ID_Cfg.GetNodeValStr(nodecur, "type");

                strlen = MG_ID_Cfg.GetNodeValStr(nodecur, "masklen");

                strpt = MG_ID_Cfg.GetNodeValStr(nodecur, "ptlen");

                // An empty or missing length reads as 0, while non-numeric text makes
                // Convert.ToInt32 throw FormatException. Lengths are converted before the name
                // check, so this also holds for unnamed children. A child with masklen="50" and no
                // ptlen gives MskLength 50 and PointLength 0.
                nmsk = string.IsNullOrEmpty(strlen) ? 0 : Convert.ToInt32(strlen);

                npt = string.IsNullOrEmpty(strpt) ? 0 : Convert.ToInt32(strpt);

                if (string.IsNullOrEmpty(strname))
                    continue;

                flds[i] = new Field();

                flds[i].FieldName = strname;

                flds[i].FieldType = (FieldType)AlterCommFun.GetEnumFromString(strtype, typeof(FieldType));

                flds[i].MskLength = nmsk;

                flds[i].PointLength = npt;



            }

        }

        /// <summary>
        /// 获取专题图层配置中的历史库配置
        /// </summary>
        /// <param name="nodeLyr"></param>
        /// <param name="lyrcfg"></param>
        private void GetLyrCfgOfHisPart(XmlNode nodeLyr, ref EIDLyrCfg lyrcfg)
        {

            // XPaths here are relative to the layer node, and a missing Item yields an empty
            // English name through GetNodeValStr.
            XmlNode nodeEnName = nodeLyr.SelectSingleNode("LsInfo/Item[@name='英文名称']");

            lyrcfg.cfgOfHis.strEnName = GetNodeValStr(nodeEnName, "value");

            XmlNode nodeFldAdd = nodeLyr.SelectSingleNode("LsInfo/FldAdd");

            GetFldInfo(nodeFldAdd, ref lyrcfg.cfgOfHis.fldsAdd);

        }

        /// <summary>
        /// 获取更新库配置
        /// </summary>
        /// <param name="nodeLyr"></param>
        /// <param name="lyrcfg"></param>
        private void GetLyrCfgOfGxPart(XmlNode nodeLyr, ref EIDLyrCfg lyrcfg)
        {
            // The update part reads its English name, Chinese name and element code from Item
            // children of GxInfo, each picked by its name attribute. A missing item leaves its
            // value empty.
            XmlNode nodeEnName = nodeLyr.SelectSingleNode("GxInfo/Item[@name='英文名称']");

            lyrcfg.cfgOfGx.strEnName = GetNodeValStr(nodeEnName, "value");

            nodeEnName = nodeLyr.SelectSingleNode("GxInfo/Item[@name='中文名称']");

            lyrcfg.cfgOfGx.strChName = GetNodeValStr(nodeEnName, "value");

            nodeEnName = nodeLyr.SelectSingleNode("GxInfo/Item[@name='要素代码']");
            lyrcfg.cfgOfGx.strYsdm = GetNodeValStr(nodeEnName, "value");


            XmlNode nodeFldAdd = nodeLyr.SelectSingleNode("GxInfo/FldAdd");

            GetFldInfo(nodeFldAdd, ref lyrcfg.cfgOfGx.fldsAdd);
        }
        //=================
        /// <summary>
        /// 获取更新工程库配置
        /// </summary>
        /// <param name="nodeLyr"></param>
        /// <param name="lyrcfg"></param>
        private void GetLyrCfgOfGxgcPart(XmlNode nodeLyr, ref EIDLyrCfg lyrcfg)
        {
            // Names come from GxgcInfo items in the same way as the update part, and the field
            // list comes from GxgcInfo/FldAdd.
            XmlNode nodeEnName = nodeLyr.SelectSingleNode("GxgcInfo/Item[@name='英文名称']");

            lyrcfg.cfgOfGxgc.strEnName = GetNodeValStr(nodeEnName, "value");

            nodeEnName = nodeLyr.SelectSingleNode("GxgcInfo/Item[@name='中文名称']");

            lyrcfg.cfgOfGxgc.strChName = GetNodeValStr(nodeEnName, "value");

            nodeEnName = nodeLyr.SelectSingleNode("GxInfo/Item[@name='要素代码']");
            lyrcfg.cfgOfGxgc.strYsdm = GetNodeValStr(nodeEnName, "value");


            XmlNode nodeFldAdd = nodeLyr.SelectSingleNode("GxgcInfo/FldAdd");

            GetFldInfo(nodeFldAdd, ref lyrcfg.cfgOfGxgc.fldsAdd);
        }
        //=================
        /// <summary>
        /// 获取变更判定配置
        /// </summary>
        /// <param name="nodeLyr"></param>
        /// <param name="lyrcfg"></param>
        private void GetLyrCfgOfBgxwPart(XmlNode nodeLyr, ref EIDLyrCfg lyrcfg)
        {
            string strval = "";
            string[] strsVal = null;
            XmlNode nodeCfgbg = nodeLyr.SelectSingleNode("Bgxw/Item[@name='图形变化判断字段']");

            strval = GetNodeValStr(nodeCfgbg, "value");

            // Split on an empty value returns one empty element. A layer without this item
            // therefore gets a single empty field name and, below, a one-element tolerance array
            // holding 0.
            lyrcfg.cfgOfBgxw.strsGraFld = strval.Split('|');


            nodeCfgbg = nodeLyr.SelectSingleNode("Bgxw/Item[@name='属性变化判断字段']");

            strval = GetNodeValStr(nodeCfgbg, "value");

            // Attribute-change fields are split the same way but get no tolerances.
            lyrcfg.cfgOfBgxw.strsAttFld = strval.Split('|');


            nodeCfgbg = nodeLyr.SelectSingleNode("Bgxw/Item[@name='图形变化判断容差']");

            strval = GetNodeValStr(nodeCfgbg, "value");

            strsVal = strval.Split('|');

            // Tolerances are sized to the geometry fields, one per field in order; fields without
            // a tolerance value keep 0, extras are ignored.
            lyrcfg.cfgOfBgxw.dTolLst = new double[lyrcfg.cfgOfBgxw.strsGraFld.Length];

            for (int i = 0; i < lyrcfg.cfgOfBgxw.dTolLst.Length; i++)
            {
                // An empty or absent tolerance string leaves the tolerance at 0.
                if (i < strsVal.Length && !string.IsNullOrEmpty(strsVal[i]))
                    lyrcfg.cfgOfBgxw.dTolLst[i] = Convert.ToDouble(strsVal[i]);
            }
        }

        /// <summary>
        /// 从配置xml文件中获取图层信息
        /// </summary>
        protected virtual void GetLyrCfg()
        {
            // Each child of the subject's EIDMap element becomes one layer configuration, in
            // document order.
            if (xmldoc == null || string.IsNullOrEmpty(strBusName))
                return;



            string strPath = string.Format("EIDCfg/Subject[@name='{0}']",
                                strBusName);

            XmlNode nodeSystem = xmldoc.SelectSingleNode(strPath);

            strPath = string.Format("EIDCfg/Subject[@name='{0}']/EIDMap", strBusName);

            XmlNode nodeLyrs = xmldoc.SelectSingleNode(strPath);
            if (nodeLyrs == null)
                return;

            int i = 0;
            long nCount = 0;
            string strInfo = "";
            string strValue = "";
            XmlNode nodeLyr = null;
            XmlNodeList nodelst = null;

            //图层列表
            nodelst = nodeLyrs.ChildNodes;
            if (nodelst == null)
                return;

            nCount = nodelst.Count;
            // The array is sized to all child nodes, so an XML comment inside EIDMap also gets an
            // entry. That entry is read with empty names because a comment has no attributes.
            lyrs = new EIDLyrCfg[nCount];

            for (i = 0; i < nCount; i++)
            {
                nodeLyr = nodelst.Item(i);

                if (nodeLyr == null)
                    continue;

                lyrs[i] = new EIDLyrCfg();

                lyrs[i].strLyr = GetNodeValStr(nodeLyr, "name");
                lyrs[i].strEnName = GetNodeValStr(nodeLyr, "enname");

                lyrs[i].strType = GetNodeValStr(nodeLyr, "type");

                // gxtype replaces the GX_GXGC default set in EIDLyrCfg. Only GX_GXGC makes
                // GxsbLyrInfo.CreateSfCls build the update-project class.
                strInfo = GetNodeValStr(nodeLyr, "gxtype");
                lyrs[i].gxType = (EnumGxsbLyrType)AlterCommFun.GetEnumFromString(
                    strInfo, typeof(EnumGxsbLyrType));


                //历史库
                GetLyrCfgOfHisPart(nodeLyr, ref lyrs[i]);

                //更新库
                GetLyrCfgOfGxPart(nodeLyr, ref lyrs[i]);

                //工程库
                GetLyrCfgOfGxgcPart(nodeLyr, ref lyrs[i]);

                //变更判定
                GetLyrCfgOfBgxwPart(nodeLyr, ref lyrs[i]);

                // The write-back field list is kept as the raw attribute text and is not split
                // like the change-judgement lists.
                XmlNode nodeRw = nodeLyr.SelectSingleNode("ReWrite/Item[@name='回写字段']");
                strValue = GetNodeValStr(nodeRw, "value");
                lyrs[i].strsReWrite = strValue;

            }
        }
        //===================

        private void GetParInfo(XmlNode nodeStep, ref EIDStepCfg stepcfg)
        {
            if (nodeStep == null || stepcfg == null)
                return;

            int i = 0;
            XmlNode nodecur = null;
            XmlNodeList nodelst = null;
            string strname = "";
            string strval = "";

            nodelst = nodeStep.ChildNodes;
            if (nodelst == null)
                return;


            // Each call replaces parLst, so a step's parameters come only from its own child
            // nodes.
            stepcfg.parLst = new Dictionary<string, string>();

            for (i = 0; i < nodelst.Count; i++)
            {
                nodecur = nodelst.Item(i);

                strname = MG_ID_Cfg.GetNodeValStr(nodecur, "name");
                strval = MG_ID_Cfg.GetNodeValStr(nodecur, "val");
                // Dictionary.Add throws ArgumentException on a repeated key, so parameter names
                // must be unique within a step. Children without a name attribute all use the
                // empty key and collide the same way.
                stepcfg.parLst.Add(strname, strval);
            }
        }

        /// <summary>
        /// 从配置xml文件中获取操作信息
        /// </summary>
        protected virtual void GetStepsCfg()
        {
            if (xmldoc == null || string.IsNullOrEmpty(strBusName))
                return;



            // Steps come from the children of the subject's EIDOper element, and steps[i] matches
            // the i-th child.
            string strPath = string.Format("EIDCfg/Subject[@name='{0}']/EIDOper",
                                strBusName);

            XmlNode nodeOpers = xmldoc.SelectSingleNode(strPath);
            if (nodeOpers == null)
                return;

            int i = 0;
            long nCount = 0;

            XmlNode nodeStep = null;
            XmlNodeList nodelst = null;


            nodelst = nodeOpers.ChildNodes;
            if (nodelst == null)
                return;

            nCount = nodelst.Count;
            steps = new EIDStepCfg[nCount];

            for (i = 0; i < nCount; i++)
            {
                nodeStep = nodelst.Item(i);

                if (nodeStep == null)
                    continue;

                steps[i] = new EIDStepCfg();

                steps[i].strName = MG_ID_Cfg.GetNodeValStr(nodeStep, "name");
                // XML attribute names are case-sensitive. Steps read fileName and Opercls, while
                // class entries in GetClsCfg read filename and clsname.
                steps[i].strDllFile = MG_ID_Cfg.GetNodeValStr(nodeStep, "fileName");
                steps[i].strClsName = MG_ID_Cfg.GetNodeValStr(nodeStep, "Opercls");

                GetParInfo(nodeStep, ref steps[i]);


            }
        }
        //===================
        //================
        /// <summary>
        /// 获取节点属性值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strPro"></param>
        /// <returns></returns>
        public static string GetNodeValStr(XmlNode node, string strPro)
        {
            // Any missing piece, whether node, attribute name, attribute collection or the
            // attribute itself, gives the empty string. Callers can therefore Split or compare the
            // result without a null check.
            if (node == null || string.IsNullOrEmpty(strPro))
            {
                return "";
            }

            if (node.Attributes == null)
                return "";

            if (node.Attributes[strPro] == null)
                return "";

            return node.Attributes[strPro].Value;
        }



        private void GetClsCfg()
        {
            // clsCfg is created before the checks, so callers get an object with unset members
            // rather than null when the file or the subject node is missing.
            clsCfg = new MG_ID_ClsCfg();

            if (xmldoc == null || string.IsNullOrEmpty(strBusName))
            {
                BaseOper.DebugTool.yDebugStr("配置文件为空或者专题名为空");
                return;
            }

            string strPath = string.Format("EIDCfg/Subject[@name='{0}']/ClsInfo",
                                strBusName);

            BaseOper.DebugTool.yDebugStr(strPath);
            XmlNode nodeCls = xmldoc.SelectSingleNode(strPath);

            if (nodeCls == null)
            {
                // A missing ClsInfo node is logged with a timestamp and leaves every member of
                // clsCfg unset.
                Bridador.BaseOper.DebugTool.yDebugStrTime(("专题：[" + strBusName + "]配置节点不存在！"));
                return;
            }

            long nCount = 0;
            int i = 0;
            string strInfo = "";
            XmlNode nodeClsCur = null;
            XmlNodeList nodeClslst = null;



            //类列表
            nodeClslst = nodeCls.ChildNodes;
            if (nodeClslst == null)
                return;

            nCount = nodeClslst.Count;

            // Each child fills the slot chosen by its name attribute. An unrecognised name is
            // ignored, and a repeated name overwrites the earlier entry.
            for (i = 0; i < nCount; i++)
            {
                nodeClsCur = nodeClslst.Item(i);

                if (nodeClsCur == null)
                    continue;

                StruClsInfo strOne = new StruClsInfo();

                strInfo = MG_ID_Cfg.GetNodeValStr(nodeClsCur, "name");

                strOne.strDllName = MG_ID_Cfg.GetNodeValStr(nodeClsCur, "filename");
                strOne.strClsName = MG_ID_Cfg.GetNodeValStr(nodeClsCur, "clsname");
                strOne.strBaseClsName = MG_ID_Cfg.GetNodeValStr(nodeClsCur, "baseclsname");

                if (strInfo == "导出驱动类")
                {
                    clsCfg.clsEptDriver = strOne;
                }
                else if (strInfo == "交互信息类")
                {
                    clsCfg.clsEptIAInfo = strOne;
                }
                else if (strInfo == "基础数据信息类")
                {
                    clsCfg.clsEptBDInfo = strOne;
                }
                else if (strInfo == "导出数据信息类")
                {
                    clsCfg.clsEptIDInfo = strOne;
                }
                else if (strInfo == "接收驱动类")
                {
                    clsCfg.clsIptDriver = strOne;
                }
                else if (strInfo == "接收单元类")
                {
                    clsCfg.clsIptDtUnit = strOne;
                }
                else
                { }

            }


        }

        private void GetCfgInfo()
        {
            // The document must be loaded first. The three readers that follow use only xmldoc and
            // strBusName and do not depend on each other's results.
            GetXmlDoc();

            GetClsCfg();

            GetLyrCfg();

            GetStepsCfg();
        }
    }
}
