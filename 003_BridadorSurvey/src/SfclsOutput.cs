/*
 * Exports a vector class as several files, one per group of records that share the values of
 * chosen fields, naming each file by substituting field values into a bracketed name rule. Start
 * validates the settings, collects the fields named in the rule and hands work to ThreadState on a
 * worker thread behind a modal progress dialog. ThreadState groups object ids, builds a unique
 * name for each group with GetNameFromRcd and exports each group as a Shape or MapGIS 6x file,
 * using the extension from GetExtention. Errors travel back to Start through the process
 * environment variable sfclsoutput, which Start reads once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;

using MapGIS.GeoObjects.Att;
using System.Threading;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.ToolOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 分组导出类
    /// </summary>
    public class SfclsOutput
    {
        /// <summary>
        /// 输出数据源
        /// </summary>
        public IVectorCls Cls
        {
            // The properties are write-only. Start recomputes the file extension from the
            // current type and data source.
            set { m_cls = value; }
        }

        /// <summary>
        /// 分组字段
        /// </summary>
        public List<string> StrGroupByFlds
        {
            set { m_strGroupByFldlst = value; }
        }

        /// <summary>
        /// 输出名称规则
        /// </summary>
        public string StrNameRule
        {
            set { m_strNameRule = value; }
        }

        /// <summary>
        /// 输出类型
        /// </summary>
        internal OutputType Type
        {
            set { m_type = value; }
        }

        /// <summary>
        /// 输出文件夹路径
        /// </summary>
        public string StrOutFolder
        {
            set { m_strOutFolder = value; }
        }

        /// <summary>
        /// 图层信息
        /// </summary>
        public string StrLyrName
        {
            set { m_strLyrName = value; }
        }

        /// <summary>
        /// 输出数据源
        /// </summary>
        private IVectorCls m_cls = null;
        
        /// <summary>
        /// 图层名字
        /// </summary>
        private string m_strLyrName = "";

        /// <summary>
        /// 分组字段集合
        /// </summary>
        private List<string> m_strGroupByFldlst=new List<string>();

        /// <summary>
        /// 命名规则
        /// </summary>
        private string m_strNameRule="";

        /// <summary>
        /// 输出类型
        /// </summary>
        private OutputType m_type=OutputType.SHAPE;

        /// <summary>
        /// 输出文件夹路径
        /// </summary>
        private string m_strOutFolder="";

        /// <summary>
        /// 导出文件的后缀名
        /// </summary>
        private string m_strExtention="";

        /// <summary>
        /// 记录数
        /// </summary>
        private Dictionary<string, int> m_dicRuleMax = new Dictionary<string, int>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="outCls">输出数据源</param>
        /// <param name="strGrouplst">分组字段集合</param>
        /// <param name="strNameRule">命名规则</param>
        /// <param name="strOutPath">输出文件夹路径</param>
        /// <param name="m_type">输出类型</param>
        public SfclsOutput(IVectorCls outCls, List<string> strGrouplst, string strNameRule, string strOutPath, string strLyrName = "", OutputType m_type=OutputType.SHAPE)
        {
            m_cls = outCls;

            // The list is stored by reference, not copied, so the caller's later edits to it
            // affect the export.
            m_strGroupByFldlst = strGrouplst;

            m_strNameRule = strNameRule;

            // The qualifier is needed because the parameter named m_type hides the field.
            this.m_type = m_type;

            m_strLyrName = strLyrName;

            m_strOutFolder = strOutPath;

            m_strExtention = GetExtention(outCls, this.m_type);
        }

        /// <summary>
        /// 开始导出
        /// </summary>
        public string Start()
        {
            // Each failed check returns a message instead of throwing, so the caller must treat a
            // non-empty result as an error.
            if (m_cls == null || m_cls.Count==0)
            {
                return string.Format("图层[{0}]为空图层", m_strLyrName);
            }

            if (m_strGroupByFldlst==null||m_strGroupByFldlst.Count==0)
            {
                return string.Format("图层[{0}]没有设置分组字段", m_strLyrName);
            }

            if (string.IsNullOrWhiteSpace(m_strOutFolder))
            {
                return string.Format("图层[{0}]没有设置导出文件夹", m_strLyrName);
            }

            m_strExtention = GetExtention(m_cls, m_type);

            if (string.IsNullOrWhiteSpace(m_strExtention))
            {
                return string.Format("图层[{0}]的导出类型不被支持!", m_strLyrName);
            }


            Fields outFields = m_cls.Fields;

            if (outFields == null || outFields.Count == 0)
            {
                return string.Format("图层[{0}]的字段为空 !", m_strLyrName);
            }

            foreach (string strFldName in m_strGroupByFldlst)
            {
                // Every group field must exist in the class. Each Field obtained here is disposed
                // once it has been checked.
                Field fld = outFields.GetItem(strFldName);

                if (fld == null)
                {
                    return string.Format("图层[{0}]的分组字段[{1}]为空 !", m_strLyrName, strFldName);
                }

                fld.Dispose();
            }

            if (string.IsNullOrWhiteSpace(m_strNameRule))
            {
                return string.Format("图层[{0}]没有设置输出名称规则 !", m_strLyrName);
            }

            // Uppercasing the rule lets field names match regardless of case: with rule
            // "[xzqdm]_[dlmc]", fields XZQDM and DLMC are both found.
            m_strNameRule = m_strNameRule.ToUpper();

            List<string> strLstNameFld = new List<string>();

            int nFieldCount = outFields.Count;

            for (int i = 0; i < nFieldCount; ++i)
            {

                Field fld = outFields.GetItem(i);

                if (fld == null)
                {
                    continue;
                }


                // Only field names written in square brackets count. A field name appearing
                // without brackets is not substituted.
                if (m_strNameRule.Contains(string.Format("[{0}]", fld.FieldName.ToUpper())))
                {
                    // A field bracketed more than once is collected once. Replace later
                    // substitutes every occurrence of it.
                    if (!strLstNameFld.Contains(fld.FieldName.ToUpper()))
                    {
                        strLstNameFld.Add(fld.FieldName.ToUpper());
                    }
                }
                fld.Dispose();
                
            }

            outFields.Dispose();


            // A rule with no recognised bracketed field would give every group the same name, so
            // it is refused.
            if (strLstNameFld == null || strLstNameFld.Count == 0)
            {
                return "命名规则不符合要求,请用[]将需要替换的字段括起来!";
            }

            if (!System.IO.Directory.Exists(m_strOutFolder))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(m_strOutFolder);
                }
                catch
                {
                    return string.Format("输出路径不存在且无法创建成功:{0}", m_strOutFolder);
                }
            }

            // Setting the variable to an empty string removes it. If the worker records no error,
            // Start therefore returns null rather than a message.
            Environment.SetEnvironmentVariable("sfclsoutput", "");

            // The group fields and the collected name fields are passed as a two-element object
            // array, the shape ThreadState unpacks. Start blocks on the modal dialog before
            // reading the result.
            FormProgress frmProg = new FormProgress("开始分组统计图元,请勿关闭...",
               new Thread(new System.Threading.ParameterizedThreadStart(ThreadState)), new object[] { m_strGroupByFldlst, strLstNameFld });
            frmProg.ShowDialog();

            return Environment.GetEnvironmentVariable("sfclsoutput");
        }

        private void ThreadState(object obj)
        {
            // The thread has no return value, so every failure path stores its message in the
            // environment variable instead.
            if (!(obj != null && obj is object[]) || m_cls == null)
            {
                Environment.SetEnvironmentVariable("sfclsoutput", 
                    "输出参数获取失败");
                return;
            }

            object[] objs = obj as object[];

            if (objs == null || objs.Length != 2)
            {
                Environment.SetEnvironmentVariable("sfclsoutput",
                    "输出参数获取失败");
                return;
            }

            List<string> strGrouplst = objs[0] as List<string>;

            if (strGrouplst == null || strGrouplst.Count == 0)
            {
                Environment.SetEnvironmentVariable("sfclsoutput",
                    "输出参数获取失败");
                return;
            }

            List<string> strLstNameFld = objs[1] as List<string>;

            if (strLstNameFld == null || strLstNameFld.Count == 0)
            {
                Environment.SetEnvironmentVariable("sfclsoutput",
                    "无法获取输出文件规则名");
                return;
            }

            string[] strGrouparr = strGrouplst.ToArray();

            if (strGrouparr == null || strGrouparr.Length == 0)
            {
                Environment.SetEnvironmentVariable("sfclsoutput",
                    "无法获取输出文件规则名");
                return;
            }

            string strWhere = "";

            // When the class has a from_stateid field, only records with value 0 are grouped.
            if (m_cls.Fields != null && m_cls.Fields.GetItem("from_stateid") != null)
            {
                strWhere = "from_stateid=0";
            }

            // The result maps each group key to the object ids that are exported together as one
            // file.
            Dictionary<string, List<long>> dicGroupOids = PolyState.StateSameAttOids(m_cls, strGrouparr,strWhere);

            if (dicGroupOids==null||dicGroupOids.Count==0)
            {
                // An empty grouping returns without setting a message, so Start reports no error.
                return;
            }

            string strErrorLst = "";



            FormProgress.SetTipInfo("开始导出,文件个数:" + dicGroupOids.Count);
            int i = 0;
            foreach (string strItemKey in dicGroupOids.Keys)
            {
                i++;

                List<long> lstOids = dicGroupOids[strItemKey];

                if (lstOids == null || lstOids.Count == 0)
                {
                    continue;
                }
                FormProgress.SetTipInfo(string.Format("正在导出,进度:{0}/{1}",i,dicGroupOids.Count));
                // Only the group's first record supplies the values used in the file name.
                long oid = lstOids[0];

                string strNameLst = "";

                // A non-positive id, or a rule that yields an empty name, falls back to the layer
                // name, or to a fixed default when the layer name is empty.
                if (oid > 0)
                {
                    Record rcd = m_cls.GetAtt(oid);

                    strNameLst = GetNameFromRcd(rcd, strLstNameFld);
                }
                if (strNameLst == "")
                {
                    strNameLst = m_strLyrName == "" ? "数据导出" : m_strLyrName;
                }

                // Repeated names get a counter suffix: the first group named A keeps A, the next
                // becomes A-1, then A-2. The counters live in the instance, so they carry over if
                // Start runs again on the same object.
                if (!m_dicRuleMax.ContainsKey(strNameLst))
                {
                    m_dicRuleMax.Add(strNameLst, 0);
                }
                else
                {
                    int rulenamemax = m_dicRuleMax[strNameLst];
                    rulenamemax++;
                    m_dicRuleMax[strNameLst] = rulenamemax;
                    strNameLst = string.Format("{0}-{1}", strNameLst, rulenamemax);
                }


                // The path is folder, backslash, name and extension. For example, folder D:\out,
                // name 110101_Farm and .shp give D:\out\110101_Farm.shp. Field values are used in
                // the name unchanged.
                string strOutPath = string.Format("{0}\\{1}{2}", m_strOutFolder, strNameLst, m_strExtention);

                DebugTool.yDebugStr("开始导出:" + strOutPath);
                bool bSucc = false;

                // Start only gets here with SHAPE or MAPGIS6X, since GetExtention returns an empty
                // extension for any other type.
                if (m_type == OutputType.SHAPE)
                {
                    bSucc = BaseClsOper.bridadorClsExportToShape(m_cls, lstOids, strOutPath, true,true);

                }
                else if (m_type == OutputType.MAPGIS6X)
                {
                    bSucc = BaseClsOper.bridadorClsExportTo6x(m_cls, lstOids, strOutPath, true);
                }               

                if (!bSucc)
                {
                    // Failed paths are joined with a leading comma, which is trimmed after the
                    // loop: ",a.shp,b.shp" becomes "a.shp,b.shp".
                    strErrorLst = string.Format("{0},{1}", strErrorLst, strOutPath);

                    DebugTool.yDebugStr("导出失败,文件名:" + strOutPath);
                }
                else
                {
                    DebugTool.yDebugStr("导出成功!");
                }              
            }

            if (!string.IsNullOrWhiteSpace(strErrorLst))
            {
                strErrorLst = strErrorLst.Trim(new char[] { ',' });

                Environment.SetEnvironmentVariable("sfclsoutput", string.Format("以下文件输出失败:{0}", strErrorLst));
            }
        }

        private string GetExtention(IVectorCls cls, OutputType type)
        {
            // SHAPE needs no look at the class. MAPGIS6X maps the class kind and geometry to an
            // extension. Any other type yields empty, which Start reports as unsupported.
            if (type == OutputType.SHAPE) return ".shp";
            if (type != OutputType.MAPGIS6X) return "";
            switch (cls.ClsType)
            {
                case XClsType.FeatureCls:
                    SFeatureCls fcls = cls as SFeatureCls;
                    if (fcls == null) return "";
                    if (fcls.GeomType == MapGIS.GeoObjects.GeomType.GeomLine) return ".wl";
                    if (fcls.GeomType == MapGIS.GeoObjects.GeomType.GeomPoint) return ".wt";
                    if (fcls.GeomType == MapGIS.GeoObjects.GeomType.GeomPolygon) return ".wp";
                    return "";
                case XClsType.Grid:
                    return ".wb";
                case XClsType.Image:
                    return ".wt";
            }
            return "";
        }

        private string GetNameFromRcd(Record rcd, List<string> strFlds)
        {
            // A missing record or field list gives an empty name, which makes the caller fall back
            // to the layer name.
            if (!(rcd != null && strFlds != null) || strFlds.Count==0)
            { 
                return "";
            }

            string strName = m_strNameRule;

            foreach (string strFld in strFlds)
            {
                // Null values become empty strings, so the bracketed token is removed rather than
                // left in the name.
                string strVal = rcd.GetFldToStr(strFld);

                if (strVal == null)
                {
                    strVal = "";
                }

                // The rule and the field list are both uppercase at this point, so tokens match
                // directly. For example, rule "[XZQDM]_[DLMC]" with values 110101 and Farm gives
                // "110101_Farm".
                strName = strName.Replace(string.Format("[{0}]", strFld.ToUpper()), strVal);             
            }

            return strName;
        }
    }
}
