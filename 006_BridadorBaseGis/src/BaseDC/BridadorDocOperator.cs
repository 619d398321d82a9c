/*
 * Holds process-wide static state about which result (PrjInfo) is being viewed: the current one,
 * how it is viewed, and each named one opened in this session. SetCurSelectPrj is the only writer;
 * it records the result, infers the view type from the first layer URL and raises AfterViewData
 * for listeners. SplitClassifyInfo parses classify strings into code and name maps.
 * CreatMapLayerByURL builds an unconnected map layer of the right kind for a class URL and finds
 * that URL among the current result's layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using Bridador.BaseDC.GeoAtt;

namespace Bridador.BaseDC
{
    /// <summary>
    /// 调阅数据的方式
    /// </summary>
    public enum ViewDataType
    {
        /// <summary>
        /// MapGIS 数据库
        /// </summary>
        Library = 0,
        /// <summary>
        /// 文件夹
        /// </summary>
        Folder,
        /// <summary>
        /// ArcFileGDB takes the implicit value 2. The aliases below share the values of Library or
        /// Folder, so a switch cannot have separate cases for an alias and its base, and ToString
        /// on such a value may print either name.
        /// </summary>
        ArcFileGDB,
        /// <summary>
        /// MapGIS 数据库的另一名称（汇总成果在工程文档旁）
        /// </summary>
        ProDb3 = Library,
        /// <summary>
        /// 辖区版工作模式：MapGIS 数据库的另一名称（成果在工程文档旁）
        /// </summary>
        EnTryBaseDataMode = Library,
        /// <summary>
        /// 国家版工作模式：文件夹的另一名称（成果在成果目录中）
        /// </summary>
        EnCountryBaseDataMode = Folder,
        /// <summary>
        /// SheetLayer is fixed at 6 rather than following on from ArcFileGDB.
        /// </summary>
        SheetLayer = 6,
        /// <summary>
        /// MapGIS 数据库的另一名称（汇总成果在工程文档旁）
        /// </summary>
        XianHuaFen = Library,
    }

    /// <summary>
    /// 一次调阅的信息
    /// </summary>
    public class ViewDataInfo
    {
        public ViewDataInfo(PrjInfo prjInfo, ViewDataType viewType)
        {
            PrjInfo = prjInfo;
            ViewType = viewType;
        }

        public PrjInfo PrjInfo { get; private set; }
        public ViewDataType ViewType { get; private set; }
    }

    /// <summary>
    /// 工程文档：当前调阅的成果与本次打开过的成果
    /// </summary>
    public class BridadorDocOperator
    {
        public delegate void AfterViewDataHander(ViewDataInfo viewDataInfo);

        /// <summary>
        /// 调阅成果之后
        /// </summary>
        public static event AfterViewDataHander AfterViewData;

        /// <summary>
        /// 未调阅成果（打开工程方式）时为名称空的成果
        /// </summary>
        private static PrjInfo m_curPrjInfo = new PrjInfo();
        /// <summary>
        /// The view type starts as Library and changes only when SetCurSelectPrj sees a layer URL,
        /// so it can outlive the result it was derived from.
        /// </summary>
        private static ViewDataType m_curViewType = ViewDataType.Library;
        private static List<PrjInfo> m_lstAdjusted = new List<PrjInfo>();

        /// <summary>
        /// 当前选中的成果
        /// </summary>
        public static PrjInfo CurSelectPrjInfo
        {
            get { return m_curPrjInfo; }
        }

        public static ViewDataType CurViewDataType
        {
            get { return m_curViewType; }
        }

        /// <summary>
        /// 已调阅的成果
        /// </summary>
        public static List<PrjInfo> AdjustedPrjInfo
        {
            get { return m_lstAdjusted; }
        }

        /// <summary>
        /// 工程标识：当前成果的行政区划代码与年度
        /// </summary>
        public string PrjIdentity
        {
            get
            {
                // m_curPrjInfo is null after SetCurSelectPrj(null).
                if (m_curPrjInfo == null)
                {
                    return "";
                }
                // The codes for ClassifyKeys.Keys[0] and Keys[2] are joined with no separator.
                return m_curPrjInfo.GetCode(ClassifyKeys.Keys[0]) + m_curPrjInfo.GetCode(ClassifyKeys.Keys[2]);
            }
        }

        /// <summary>
        /// 设当前成果；调阅方式由图层地址定(GDBP 库、.gdb 文件库或文件夹)
        /// </summary>
        public static void SetCurSelectPrj(PrjInfo prjInfo)
        {
            m_curPrjInfo = prjInfo;
            if (prjInfo != null)
            {
                // Entries are unique by PrjName and empty names are never added, so a later
                // PrjInfo with a listed name leaves the older entry in place.
                if (prjInfo.PrjName.Length > 0 && !m_lstAdjusted.Any(p => p.PrjName == prjInfo.PrjName))
                {
                    m_lstAdjusted.Add(prjInfo);
                }
                // Only the first layer's URL decides the view type.
                LayerNodeInfo first = prjInfo.LyrInfos().FirstOrDefault();
                string strUrl = first == null ? "" : (first.StrUrl ?? "");
                // The GDBP: prefix is tested first, so such a URL stays Library even if it
                // contains ".gdb". For example, "C:\d\x.gdb\road" gives ArcFileGDB and "C:\d\shp"
                // gives Folder.
                if (strUrl.StartsWith("GDBP:", StringComparison.OrdinalIgnoreCase))
                {
                    m_curViewType = ViewDataType.Library;
                }
                else if (strUrl.IndexOf(".gdb", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    m_curViewType = ViewDataType.ArcFileGDB;
                }
                else if (strUrl.Length > 0)
                {
                    // An empty URL, or a result with no layers, leaves the previous view type
                    // unchanged.
                    m_curViewType = ViewDataType.Folder;
                }
            }
            // The event fires even for a null prjInfo, passing null with the previous view type.
            if (AfterViewData != null)
            {
                AfterViewData(new ViewDataInfo(prjInfo, m_curViewType));
            }
        }

        /// <summary>
        /// 拆分分类信息串"键=代码(名称);..."：dicKeys 键→代码，dicValues 键→名称
        /// </summary>
        public static void SplitClassifyInfo(string strClassifyInfo, ref Dictionary<string, string> dicKeys, ref Dictionary<string, string> dicValues)
        {
            // Null dictionaries are created; existing ones are added to, not cleared.
            if (dicKeys == null)
            {
                dicKeys = new Dictionary<string, string>();
            }
            if (dicValues == null)
            {
                dicValues = new Dictionary<string, string>();
            }
            if (string.IsNullOrEmpty(strClassifyInfo))
            {
                return;
            }
            foreach (string strItem in strClassifyInfo.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int nEq = strItem.IndexOf('=');
                // Items with no '=' or an empty key ('=' at position 0) are skipped.
                if (nEq <= 0)
                {
                    continue;
                }
                string strKey = strItem.Substring(0, nEq).Trim();
                // Only the key is trimmed. For example, "A=01(North);B=7" gives dicKeys A→01 and
                // B→7 and dicValues A→North and B→7; a value with no trailing bracketed part
                // serves as both code and name.
                string strVal = strItem.Substring(nEq + 1);
                string strCode = strVal;
                string strName = strVal;
                // The last '(' splits the value, so "x(a)(b)" gives code "x(a)" and name "b"; a
                // later item with the same key overwrites the earlier one.
                int nOpen = strVal.LastIndexOf('(');
                if (nOpen >= 0 && strVal.EndsWith(")"))
                {
                    strCode = strVal.Substring(0, nOpen);
                    strName = strVal.Substring(nOpen + 1, strVal.Length - nOpen - 2);
                }
                dicKeys[strKey] = strCode;
                dicValues[strKey] = strName;
            }
        }

        /// <summary>
        /// 按类地址建图层(不连数据)；返回类类型，nDataIndex 为该地址在当前成果图层中的序号(无则 -1)
        /// </summary>
        public static MapLayer CreatMapLayerByURL(string strUrl, ref XClsType clsType, ref int nDataIndex, ref int nGeoIndex, ref int nDirectIndex)
        {
            if (string.IsNullOrEmpty(strUrl))
            {
                return null;
            }
            // The class is opened only to learn its kind and name and is closed before returning;
            // the layer holds just the name and URL.
            IBasCls cls = MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl);
            if (cls == null)
            {
                return null;
            }
            MapLayer layer;
            // Annotation and object classes are recognised first; every other class is treated as
            // a simple feature class.
            if (cls is AnnotationCls)
            {
                clsType = XClsType.ACls;
                layer = new VectorLayer(VectorLayerType.AnnLayer);
            }
            else if (cls is ObjectCls)
            {
                clsType = XClsType.OCls;
                layer = new ObjectLayer();
            }
            else
            {
                clsType = XClsType.SFCls;
                layer = new VectorLayer(VectorLayerType.SFclsLayer);
            }
            layer.Name = cls.Name;
            layer.URL = strUrl;
            cls.Close();
            // The URL is compared exactly against each layer's StrUrl; with no current result the
            // index is -1.
            nDataIndex = m_curPrjInfo == null ? -1 : m_curPrjInfo.LyrInfos().FindIndex(g => g.StrUrl == strUrl);
            return layer;
        }
    }
}
