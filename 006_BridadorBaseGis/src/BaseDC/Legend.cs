/*
 * Maps map layers to legend files and applies a legend's value-to-symbol entries to the objects of
 * a vector class. LegendCfg looks up the field and legend file for a layer name in LegendCfg.xml.
 * BridadorLegendLayer loads that file into a UniqueTheme keyed by value. It can replace items,
 * write the file back, and copy each object's matching graphic info into a class.
 * ClsInfoModifyTask and DcPublicInvoker.ModifyClsInfo chain the lookup, the load and the copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Info;
using MapGIS.UI.Controls;
using Bridador.BaseDC.FileNames;
using Bridador.MGBaseSurvey;

namespace Bridador.BaseDC
{
    /// <summary>
    /// 图层与图例文件的对应(Config/LegendCfg.xml)
    /// </summary>
    public class LegendCfg
    {
        /// <summary>
        /// 取图层的图例字段与图例文件(全路径)；专题、比例尺为空或配置中为空时不比较
        /// </summary>
        public static bool GetInfoFromXml(string strLayerName, ref string strField, ref string strLegendFile, string strSubject = "", string strScale = "")
        {
            string strCfg = DcFileName.GetConfigFile("LegendCfg.xml");
            // A missing layer name or missing config file gives false, and the ref arguments are
            // left unchanged.
            if (string.IsNullOrEmpty(strLayerName) || !File.Exists(strCfg))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(strCfg);
            // Layer elements are tried in document order and the first match wins.
            foreach (XmlElement elem in doc.DocumentElement.SelectNodes("Layer").OfType<XmlElement>())
            {
                // The name must match exactly, but subject and scale go through Match, where an
                // empty side acts as a wildcard. A Layer without Subject matches any subject, and
                // a call with subject "" matches every Layer's Subject.
                if (elem.GetAttribute("Name") != strLayerName || !Match(elem.GetAttribute("Subject"), strSubject) || !Match(elem.GetAttribute("Scale"), strScale))
                {
                    continue;
                }
                strField = elem.GetAttribute("Field");
                // Backslashes become the platform separator and the path is resolved against the
                // config folder; Path.Combine keeps a rooted File value as given.
                strLegendFile = DcFileName.GetConfigFile(elem.GetAttribute("File").Replace('\\', Path.DirectorySeparatorChar));
                return true;
            }
            return false;
        }

        private static bool Match(string strCfg, string strWant)
        {
            return string.IsNullOrEmpty(strCfg) || string.IsNullOrEmpty(strWant) || strCfg == strWant;
        }
    }

    /// <summary>
    /// 图例的一项：值与图形信息
    /// </summary>
    public class BridadorLegendItem
    {
        public BridadorLegendItem(BridadorLegendLayer legendLayer, UniqueThemeInfo info, string strValue)
        {
            LegendLayer = legendLayer;
            Value = strValue;
            // A null info leaves GeoInfo null.
            GeoInfo = info == null ? null : info.GeoInfo;
        }

        public BridadorLegendLayer LegendLayer { get; private set; }
        public string Value { get; private set; }
        public GeomInfo GeoInfo { get; private set; }
    }

    /// <summary>
    /// 图例图层：图例文件中的单值专题(值→图形信息)，可赋给类中各对象
    /// </summary>
    public class BridadorLegendLayer
    {
        private string m_strFile;
        private string m_strField = "";
        /// <summary>
        /// Type decides how items are read: "Lin" as lines, "Pnt" as points, anything else as
        /// regions. "Reg" is the default when no file is loaded.
        /// </summary>
        private string m_strType = "Reg";
        private UniqueTheme m_theme = new UniqueTheme();

        public BridadorLegendLayer(string strLegendFile)
        {
            m_strFile = strLegendFile;
            // A missing file gives an empty legend with field "" and type "Reg". The path is still
            // kept, so Save can write it.
            if (string.IsNullOrEmpty(strLegendFile) || !File.Exists(strLegendFile))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(strLegendFile);
            m_strField = doc.DocumentElement.GetAttribute("Field");
            // An absent Type attribute reads as "", which ReadInfo treats as a region.
            m_strType = doc.DocumentElement.GetAttribute("Type");
            m_theme.Expression = m_strField;
            foreach (XmlElement elem in doc.DocumentElement.SelectNodes("Item").OfType<XmlElement>())
            {
                // Items keep their file order and duplicate values are all appended;
                // CopyGeomInfoToVectorCls uses the first of them.
                m_theme.Append(new UniqueThemeInfo() { Value = elem.GetAttribute("Value"), GeoInfo = ReadInfo(elem) });
            }
        }

        /// <summary>
        /// 单值专题
        /// </summary>
        public UniqueTheme Theme
        {
            get { return m_theme; }
        }

        /// <summary>
        /// 图例所用系统库
        /// </summary>
        public SystemLibrary SysLib
        {
            // Fetched anew on every access from the default SystemLibrarys entry.
            get { return SystemLibrarys.GetSystemLibrarys().GetDefaultSystemLibrary(); }
        }

        /// <summary>
        /// 替换第 nIndex 项
        /// </summary>
        public bool SetLegendItem(int nIndex, BridadorLegendItem item)
        {
            // An out-of-range index or a null item returns false and leaves the theme untouched.
            if (item == null || nIndex < 0 || nIndex >= m_theme.Count)
            {
                return false;
            }
            // A new theme is built with every item copied and only nIndex swapped. After success,
            // Theme returns a different object, and references to the old theme do not see the
            // change.
            UniqueTheme theme = new UniqueTheme() { Expression = m_theme.Expression };
            for (int i = 0; i < m_theme.Count; i++)
            {
                theme.Append(i == nIndex ? new UniqueThemeInfo() { Value = item.Value, GeoInfo = item.GeoInfo } : m_theme.GetItem(i));
            }
            m_theme = theme;
            return true;
        }

        /// <summary>
        /// 写回图例文件
        /// </summary>
        public bool Save()
        {
            // Only an empty path blocks saving; otherwise the file is overwritten completely.
            if (string.IsNullOrEmpty(m_strFile))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Legend");
            root.SetAttribute("Field", m_strField);
            root.SetAttribute("Type", m_strType);
            doc.AppendChild(root);
            for (int i = 0; i < m_theme.Count; i++)
            {
                UniqueThemeInfo info = m_theme.GetItem(i);
                XmlElement elem = doc.CreateElement("Item");
                elem.SetAttribute("Value", info.Value);
                // Only region fill colour and line colours and widths are written; point items get
                // a bare Item element, which matches what ReadInfo reads back.
                WriteInfo(elem, info.GeoInfo);
                root.AppendChild(elem);
            }
            doc.Save(m_strFile);
            return true;
        }

        /// <summary>
        /// 按地址打开类后赋图形信息
        /// </summary>
        public long CopyGeomInfoToVectorCls(string strClsUrl, string strField, RegInfoOperType type = RegInfoOperType.cAll)
        {
            // An empty URL, a failed open, or a class that is not IVectorCls all return -1.
            IVectorCls cls = string.IsNullOrEmpty(strClsUrl) ? null : GDBURLHelp.OpenXCls(strClsUrl) as IVectorCls;
            if (cls == null)
            {
                return -1;
            }
            try
            {
                // This overload always passes bOnlyMatched false, so unmatched objects take the
                // first item. The finally block closes the class it opened even when the copy
                // throws.
                return CopyGeomInfoToVectorCls(cls, strField, type, false);
            }
            finally
            {
                cls.Close();
            }
        }

        /// <summary>
        /// 各对象按字段值取图例项的图形信息；bOnlyMatched 为假时无对应项的对象取第一项。返回改动个数，失败为 -1
        /// </summary>
        public long CopyGeomInfoToVectorCls(IVectorCls cls, string strField, RegInfoOperType type, bool bOnlyMatched = false)
        {
            if (cls == null || cls.Fields == null)
            {
                return -1;
            }
            // An empty field argument falls back to the field read from the legend file.
            string strFld = string.IsNullOrEmpty(strField) ? m_strField : strField;
            // A field absent from the class, or an empty legend, gives 0, not -1.
            if (cls.Fields.FindField(strFld) < 0 || m_theme.Count == 0)
            {
                return 0;
            }
            Dictionary<string, GeomInfo> dicInfo = new Dictionary<string, GeomInfo>();
            for (int i = 0; i < m_theme.Count; i++)
            {
                UniqueThemeInfo info = m_theme.GetItem(i);
                // Null values are skipped, and for duplicate values the first item wins.
                if (info != null && info.Value != null && !dicInfo.ContainsKey(info.Value))
                {
                    dicInfo.Add(info.Value, info.GeoInfo);
                }
            }
            // GetItem(0) is reached only because an empty theme returned earlier. Example: with
            // items "01"→A and "02"→B, an object valued "03" gets A when bOnlyMatched is false and
            // is left as it is when true.
            GeomInfo infoDefault = bOnlyMatched ? null : m_theme.GetItem(0).GeoInfo;
            List<KeyValuePair<long, GeomInfo>> lstSet = new List<KeyValuePair<long, GeomInfo>>();
            SurveyAttOper.ForEach(cls, null, (oid, rcd) =>
            {
                GeomInfo info;
                // A null field value is looked up as "", so it matches only an item whose value is
                // empty.
                if (!dicInfo.TryGetValue(rcd.GetFldToStr(strFld) ?? "", out info))
                {
                    info = infoDefault;
                }
                if (info != null)
                {
                    lstSet.Add(new KeyValuePair<long, GeomInfo>(oid, info));
                }
                return false;
            });
            long lCount = 0;
            // Updates are applied only after the scan has finished, so no object is changed while
            // records are being enumerated.
            foreach (KeyValuePair<long, GeomInfo> kv in lstSet)
            {
                // Only simple feature classes and annotation classes are updated; for any other
                // IVectorCls bOk is false and nothing is counted.
                bool bOk = cls is SFeatureCls ? ((SFeatureCls)cls).Update(kv.Key, null, null, kv.Value)
                    : cls is AnnotationCls && ((AnnotationCls)cls).Update(kv.Key, null, null, kv.Value);
                if (bOk)
                {
                    // Only objects whose Update reported success are counted.
                    lCount++;
                }
            }
            return lCount;
        }

        private GeomInfo ReadInfo(XmlElement elem)
        {
            switch (m_strType)
            {
                case "Lin":
                    LinInfo lin = new LinInfo();
                    // Both attributes are comma-separated lists; colours are truncated to int.
                    lin.OutClr = Split(elem.GetAttribute("OutClr")).Select(s => (int)s).ToArray();
                    lin.OutPenW = Split(elem.GetAttribute("OutPenW")).Select(s => (float)s).ToArray();
                    return lin;
                case "Pnt":
                    // Point items carry no parameters in the file, so a default PntInfo is made.
                    return new PntInfo();
                default:
                    RegInfo reg = new RegInfo();
                    // An empty or missing FillClr gives 0 through FirstOrDefault.
                    reg.FillClr = (int)Split(elem.GetAttribute("FillClr")).FirstOrDefault();
                    return reg;
            }
        }

        private static void WriteInfo(XmlElement elem, GeomInfo info)
        {
            if (info is RegInfo)
            {
                elem.SetAttribute("FillClr", ((RegInfo)info).FillClr.ToString());
            }
            else if (info is LinInfo)
            {
                elem.SetAttribute("OutClr", string.Join(",", ((LinInfo)info).OutClr));
                // Widths are written in invariant culture so Split parses the decimal point back.
                elem.SetAttribute("OutPenW", string.Join(",", ((LinInfo)info).OutPenW.Select(f => f.ToString(CultureInfo.InvariantCulture))));
            }
        }

        private static double[] Split(string str)
        {
            // Empty entries are dropped, so "1,,2" gives two values; a non-numeric entry makes
            // double.Parse throw, and the legend constructor throws with it.
            return (str ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }
    }

    /// <summary>
    /// 按图例改类的图形信息的任务：图层、类地址、图例文件与取值字段
    /// </summary>
    public class ClsInfoModifyTask
    {
        public ClsInfoModifyTask(MapLayer layer)
        {
            MapLyr = layer;
            // A null layer gives an empty caption and URL, and the empty name makes the legend
            // lookup fail.
            Caption = layer == null ? "" : layer.Name;
            ClsUrl = layer == null ? "" : layer.URL;
            string strField = "", strFile = "";
            // The lookup is called without subject or scale, so those config attributes never
            // restrict the match. With no match, LegendLayerFile and UniqueField stay null.
            if (LegendCfg.GetInfoFromXml(Caption, ref strField, ref strFile))
            {
                UniqueField = strField;
                LegendLayerFile = strFile;
            }
        }

        public MapLayer MapLyr { get; private set; }
        public string Caption { get; private set; }
        public string ClsUrl { get; private set; }
        /// <summary>
        /// 图例文件；图层无图例时为 null
        /// </summary>
        public string LegendLayerFile { get; private set; }
        public string UniqueField { get; set; }
        /// <summary>
        /// 处理状态(界面显示)
        /// </summary>
        public string StatusInfo { get; set; }
    }
}

namespace Bridador.BaseDC
{
    /// <summary>
    /// 数据中心的公共调用
    /// </summary>
    public class DcPublicInvoker
    {
        /// <summary>
        /// 弹出行政区划树选区划；取消为 null
        /// </summary>
        /// <param name="invoker">调用方</param>
        /// <param name="nDepth">显示的级数</param>
        /// <param name="bMulSel">是否多选</param>
        /// <param name="bHasYear">是否可选年度</param>
        public static List<Bridador.BaseOneMap.BaseRegionObject> SelectRegion(object invoker, int nDepth, bool bMulSel, bool bHasYear)
        {
            // The form is disposed after the dialog closes; the checked regions are read before
            // that.
            using (Bridador.BaseOneMap.BaseRegionTreeForm frm = new Bridador.BaseOneMap.BaseRegionTreeForm("", nDepth, bMulSel, "", invoker, bHasYear))
            {
                frm.Text = "选择行政区划";
                return frm.ShowDialog() == System.Windows.Forms.DialogResult.OK ? frm.ArrCheckedNode : null;
            }
        }

        /// <summary>
        /// 按图层名(与专题)的图例改类中对象的图形参数；bOnlyMatched 为真时无对应图例项的对象不改。返回改动个数，无图例为 -1
        /// </summary>
        public static long ModifyClsInfo(SFeatureCls sfcls, string strLayerName, string strSubject, bool bOnlyMatched)
        {
            string strField = "", strFile = "";
            // Scale is passed empty, so only layer name and subject restrict the lookup. No match,
            // or a null class, gives -1.
            if (sfcls == null || !LegendCfg.GetInfoFromXml(strLayerName, ref strField, ref strFile, strSubject, ""))
            {
                return -1;
            }
            // A config entry whose legend file is missing yields an empty legend, so the result is
            // 0 rather than -1.
            return new BridadorLegendLayer(strFile).CopyGeomInfoToVectorCls(sfcls, strField, RegInfoOperType.LEGEND, bOnlyMatched);
        }
    }
}
