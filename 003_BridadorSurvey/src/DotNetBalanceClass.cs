/*
 * Adjusts the area attribute of configured parcel layers so that, for each region, the parcel
 * areas add up to the control area stored in a base polygon layer. InitConfig reads the XML
 * settings into the base-layer properties and DicCompLayer, and must run before any balancing.
 * BalanceRegion runs meth on a worker thread. meth sums control areas per region code, groups
 * parcels by the prefix of their region code, and nudges parcel areas one least step at a time
 * until each difference is under a tenth of that step, then writes the changed areas back. The
 * two-stage path first uses BalanceRegion_DLTB, which calls meth_Dltb to fill shared fields with
 * per-region differences. WriteToSFCls_Dltb then spreads those differences over the parcels, or
 * writes parcel totals to the base layer, through Threadmeth_Write and WriteToDltb.
 */
namespace Bridador.Survey
{
    using DevExpress.XtraEditors;
    using Bridador.BaseGisOper;
    using Bridador.BaseOper;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects;
    using MapGIS.GeoObjects.Att;
    using MapGIS.GeoObjects.Geometry;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Linq;

    /// <summary>
    /// One instance carries a whole run. InitConfig fills the settings, meth_Dltb fills the region
    /// fields, and Threadmeth_Write and WriteToDltb read those fields back, so the calls must
    /// happen on the same object and in that order.
    /// </summary>
    public class DotNetBalanceClass
    {
        /// <summary>
        /// Compared layers kept by InitConfig. Each has a layer name or class name, an area field,
        /// and IsBalance true. meth and meth_Dltb walk the list in order.
        /// </summary>
        public List<CompLyaerConfig> DicCompLayer = new List<CompLyaerConfig>();
        /// <summary>
        /// Regions built by meth_Dltb and returned by BalanceRegion_DLTB. The key is the region
        /// code, or the code, an underscore and the base oid when one code is held by more than one
        /// base polygon.
        /// </summary>
        private Dictionary<string, SingleRegionInfo> m_dicRegion_info = null;
        /// <summary>
        /// Regions passed to WriteToSFCls_Dltb. Threadmeth_Write and WriteToDltb work only on
        /// these.
        /// </summary>
        private Dictionary<string, SingleRegionInfo> m_dicRegion_Choice = null;
        /// <summary>
        /// Write mode set by WriteToSFCls_Dltb. With 0, each region's difference is spread over its
        /// parcels in the compared layer. With any other value, each region's parcel total is
        /// written into the base layer's area field.
        /// </summary>
        private int m_nType = 0;
        private Dictionary<string, long> m_dic_polygons = null;
        /// <summary>
        /// Region codes held by more than one base polygon, each mapped to those polygons' oids and
        /// areas.
        /// </summary>
        private Dictionary<string, Dictionary<long, double>> m_dic_MultiXzq = null;
        /// <summary>
        /// Area of every base polygon read by meth_Dltb, keyed by oid.
        /// </summary>
        private Dictionary<long, double> m_dic_OidArea = null;
        /// <summary>
        /// Base oids per region code, in read order. A list longer than one marks a code that
        /// meth_Dltb splits into code_oid regions.
        /// </summary>
        private Dictionary<string, List<long>> m_dic_lstOid = null;

        /// <summary>
        /// When true, parcels are selected in descending order of the area field, so the
        /// round-robin steps in meth start at the largest parcels.
        /// </summary>
        public bool bOrderByArea = true;

        /// <summary>
        /// Set per compared layer by meth_Dltb from the area field's decimal count. The limit is a
        /// tenth of the least step: with 2 decimals, the limit is 0.001 and the least step is 0.01.
        /// </summary>
        private double m_dAreaLimit = 0.0;
        private double m_dAreaLeast = 0.0;
        /// <summary>
        /// Decimal count of the last compared layer's area field. meth_Dltb uses it for all
        /// rounding; it starts at 2.
        /// </summary>
        private int m_nPointLen = 2;
        /// <summary>
        /// Last compared layer handled by meth_Dltb. WriteToDltb writes parcel areas only to this
        /// layer, and Threadmeth_Write converts parcel totals out of its unit.
        /// </summary>
        private CompLyaerConfig m_clyDltb = null;

        public DotNetBalanceClass()
        {
        }

        /// <summary>
        /// Settings of one compared layer, read from a CompLayer element's attributes. An absent
        /// attribute leaves its string property null or its number at zero.
        /// </summary>
        public class CompLyaerConfig
        {
            /// <summary>
            /// Name used to find the layer in the current map. Both balancing paths look layers up
            /// by this name.
            /// </summary>
            public string LayerName { get; set; }

            /// <summary>
            /// Feature class name. InitConfig accepts a layer that has only this and no LayerName.
            /// </summary>
            public string SFClsName { get; set; }

            /// <summary>
            /// Unit code P, G or M. The control area is converted into this unit before it is
            /// compared with the layer's parcel sum.
            /// </summary>
            public string BlncUnit { get; set; }

            /// <summary>
            /// Decimal count from balancedigit; stays 0 when the attribute is absent.
            /// </summary>
            public int BlncDigit { get; set; }

            /// <summary>
            /// Ten to the minus BlncDigit, e.g. 0.01 for 2; stays 0 when balancedigit is absent.
            /// </summary>
            public double BlncValue { get; set; }

            /// <summary>
            /// Float or double field whose values are balanced. Layers without this setting are
            /// dropped by InitConfig.
            /// </summary>
            public string AreaField { get; set; }

            /// <summary>
            /// Field whose text starts with the base layer's region code. Parcels are assigned to
            /// regions by that prefix.
            /// </summary>
            public string RegionField { get; set; }

            /// <summary>
            /// InitConfig drops layers whose IsBalance is false.
            /// </summary>
            public bool IsBalance = true;

            public CompLyaerConfig(XElement XElemt, DotNetBalanceClass cls)
            {
                XAttribute xAttr1 = XElemt.Attribute("layername");
                if (xAttr1 != null)
                {
                    LayerName = xAttr1.Value;
                }
                XAttribute xAttr2 = XElemt.Attribute("sfclsname");
                if (xAttr2 != null)
                {
                    SFClsName = xAttr2.Value;
                }
                XAttribute xAttr3 = XElemt.Attribute("areafield");
                if (xAttr3 != null)
                {
                    AreaField = xAttr3.Value;
                }
                // No class is passed here, so a missing or unrecognised unit becomes P, not the
                // base layer's unit.
                XAttribute xAttr = XElemt.Attribute("balanceunit");
                BlncUnit = DotNetBalanceClass.GetBalanceUnitFromXml(xAttr);

                XAttribute XAttr7 = XElemt.Attribute("balancedigit");
                if (XAttr7 != null)
                {
                    // cls is passed, so text that is not an integer falls back to the base layer's
                    // BaseLayerDigit.
                    BlncDigit = DotNetBalanceClass.GetBalanceDigitFromXml(XAttr7, cls);
                    BlncValue = DotNetBalanceClass.GetBalanceValueFromDigit(BlncDigit);
                }
                XAttribute xAttr4 = XElemt.Attribute("regionfield");
                if (xAttr4 != null)
                {
                    RegionField = xAttr4.Value;
                }

                XAttribute xAttr5 = XElemt.Attribute("IsBalance");
                if (xAttr5 != null)
                {
                    // Convert.ToBoolean accepts only true or false, ignoring case and surrounding
                    // spaces. Any other text throws a FormatException.
                    IsBalance = Convert.ToBoolean(xAttr5.Value);
                }
            }

            /// <summary>
            /// Empty instance with every property unset.
            /// </summary>
            public CompLyaerConfig()
            {
            }
        }

        /// <summary>
        /// One parcel's oid and working area during balancing. bDirty records that the area was
        /// changed.
        /// </summary>
        public class DicLayerItem
        {
            public long Oid { get; set; }

            public double Area { get; set; }

            public bool bDirty = false;

            /// <summary>
            /// Adds balanValue to Area and rounds the result to digit decimals through KeepPoint. A
            /// positive step always applies, but a negative step applies only while Area is above
            /// zero; otherwise false means nothing moved. Example: Area 12.34 with step -0.01
            /// becomes 12.33 and returns true, while Area 0 with the same step returns false and
            /// stays 0.
            /// </summary>
            public bool BalanceArea(double balanValue, int digit)
            {
                double dArea = Area + balanValue;
                if (Area > 0.0 || balanValue > 0.0)
                {
                    Area = DotNetBalanceClass.KeepPoint(dArea, digit);
                    bDirty = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Writes the current Area into fldName of this parcel's attribute record in sfCls, one
            /// feature per call.
            /// </summary>
            public void WriteToSFCls(SFeatureCls sfCls, string fldName)
            {
                Record att = sfCls.GetAtt(Oid);
                att.SetValue(fldName, Area);
                sfCls.UpdateAtt(Oid, att);
            }
        }

        /// <summary>
        /// Per-region totals and working data shared by meth, meth_Dltb and Threadmeth_Write.
        /// </summary>
        public class SingleRegionInfo
        {
            public string strXZQMC = "";
            public double dSumKZMJ = 0.0;        //控制面积
            public double dSumTBMJ = 0.0;        //图斑面积
            /// <summary>
            /// Set to 1 by meth_Dltb when a base feature of this region is a GeoPolygons geometry.
            /// </summary>
            public int nPolygons = 0;
            /// <summary>
            /// Converted and rounded control area minus dSumTBMJ. A positive value means the
            /// parcels must grow.
            /// </summary>
            public double dAreaDiff = 0.0;
            /// <summary>
            /// Parcels assigned to the region: oid mapped to area, rounded to the field's decimals.
            /// </summary>
            public Dictionary<long, double> dic_OID_Area = new Dictionary<long, double>();
            /// <summary>
            /// Parcels changed by meth's balancing loops, keyed by oid.
            /// </summary>
            public Dictionary<long, DicLayerItem> dicChange = new Dictionary<long, DicLayerItem>();
            /// <summary>
            /// New absolute areas chosen by Threadmeth_Write in mode 0, keyed by oid.
            /// </summary>
            public Dictionary<long, double> dicChange1 = new Dictionary<long, double>();
            /// <summary>
            /// Used in modes other than 0: region key mapped to the parcel total converted into the
            /// base layer's unit.
            /// </summary>
            public Dictionary<string, double> dicChange_Xzq = new Dictionary<string, double>();
            /// <summary>
            /// Parcels built by meth_Dltb from dic_OID_Area; null until meth_Dltb sets it.
            /// </summary>
            public List<DicLayerItem> recordList = null;
        }

        #region 控制面积平差
        public string BaseLayerName { get; set; }

        public string BaseLayerSFName { get; set; }

        public string BaseLayerAreafield { get; set; }

        public string BaseLayerRegionField { get; set; }

        public string BaseLayerRegionName { get; set; }

        public string BaseLayerUnit { get; set; }

        public int BaseLayerDigit { get; set; }

        public double BaseLayerBlcValue { get; set; }

        /// <summary>
        /// Defaults used when the XML gives no value: unit P, two decimals, and step 0.01 (10
        /// divided by 1000).
        /// </summary>
        public void InitBaseLayer()
        {
            BaseLayerName = "行政区";
            BaseLayerSFName = "XZQ";
            BaseLayerUnit = "P";
            BaseLayerAreafield = "面积";
            BaseLayerRegionField = "行政区代码";
            BaseLayerDigit = 2;
            BaseLayerBlcValue = 10.0 / 1000.0;
        }

        /// <summary>
        /// Resets every setting to its default, then overrides each one with a non-blank attribute
        /// of xBaseLayer. A null element keeps all defaults.
        /// </summary>
        public void LoadBaseLayer(XElement xBaseLayer)
        {
            InitBaseLayer();
            if (xBaseLayer != null)
            {
                XAttribute xTmp = null;
                xTmp = xBaseLayer.Attribute("layername");
                if (xTmp != null && !string.IsNullOrWhiteSpace(xTmp.Value))
                {
                    BaseLayerName = xTmp.Value;
                }

                xTmp = xBaseLayer.Attribute("sfclsname");
                if (xTmp != null && !string.IsNullOrWhiteSpace(xTmp.Value))
                {
                    BaseLayerSFName = xTmp.Value;
                }

                xTmp = xBaseLayer.Attribute("areafield");
                if (xTmp != null && !string.IsNullOrWhiteSpace(xTmp.Value))
                {
                    BaseLayerAreafield = xTmp.Value;
                }

                xTmp = xBaseLayer.Attribute("regionfield");
                if (xTmp != null && !string.IsNullOrWhiteSpace(xTmp.Value))
                {
                    BaseLayerRegionField = xTmp.Value;
                }

                xTmp = xBaseLayer.Attribute("balanceunit");
                // The unit is reassigned even when the attribute is absent; it then becomes P
                // because no class is passed.
                BaseLayerUnit = GetBalanceUnitFromXml(xTmp);

                xTmp = xBaseLayer.Attribute("balancedigit");
                if (xTmp != null)
                {
                    // No class is passed, so text that is not an integer falls back to 2.
                    BaseLayerDigit = GetBalanceDigitFromXml(xTmp);
                    BaseLayerBlcValue = GetBalanceValueFromDigit(BaseLayerDigit);
                }
            }
        }

        public string ConfigFile { get; protected set; }

        /// <summary>
        /// Loads the settings XML under the main config path. The document needs a Configuration
        /// root with a CompLayers child; BaseLayer may be absent.
        /// </summary>
        public void InitConfig()
        {
            // Cleared first, so calling InitConfig again does not append the same layers twice.
            DicCompLayer.Clear();
            string exePath = BaseOperate.GetMainConfigPath();
            ConfigFile = Path.Combine(exePath, @"landtool\ToolBox\控制面积平差设置.xml");
            // A missing file leaves DicCompLayer empty, and meth and meth_Dltb then return false.
            if (!File.Exists(ConfigFile))
            {
                DebugTool.yDebugStr(string.Format("'{0}'文件不存在!", ConfigFile));
                return;
            }
            XDocument xDoc = XDocument.Load(ConfigFile);
            XElement Xelement = xDoc.Element("Configuration");
            // BaseLayer is loaded before the compared layers because a compared layer's digit
            // default reads BaseLayerDigit.
            XElement XElmtBL = Xelement.Element("BaseLayer");
            LoadBaseLayer(XElmtBL);
            XElement XElmt = Xelement.Element("CompLayers");
            IEnumerable<XElement> XCompLys = from item in XElmt.Elements("CompLayer")
                                             where item != null
                                             select item;
            foreach (XElement xCompLy in XCompLys)
            {
                // The instance is passed so that the digit default can come from the base layer.
                CompLyaerConfig IterCmLayer = new CompLyaerConfig(xCompLy, this);
                // A layer is kept only if it has a layer or class name, a non-blank area field,
                // and IsBalance true.
                if ((string.IsNullOrWhiteSpace(IterCmLayer.LayerName) &&
                    string.IsNullOrWhiteSpace(IterCmLayer.SFClsName)) ||
                    string.IsNullOrWhiteSpace(IterCmLayer.AreaField) || !IterCmLayer.IsBalance
                    )
                {
                    continue;
                }
                DicCompLayer.Add(IterCmLayer);
            }
        }

        /// <summary>
        /// Normalises a unit attribute to P, G or M after trimming and upper-casing, so " g "
        /// becomes G. The hectare and mu names map to G and M. Blank, missing or unknown text gives
        /// the class's BaseLayerUnit, or P when no class is given.
        /// </summary>
        static public string GetBalanceUnitFromXml(XAttribute xAttr, DotNetBalanceClass cls = null)
        {
            if (xAttr != null && !string.IsNullOrWhiteSpace(xAttr.Value))
            {
                string strBlcUnit = xAttr.Value.ToUpper();
                strBlcUnit = strBlcUnit.Trim();
                switch (strBlcUnit)
                {
                    case "G":
                    case "公顷":
                        strBlcUnit = "G";
                        break;
                    case "M":
                    case "亩":
                        strBlcUnit = "M";
                        break;
                    default:
                        if (cls == null)
                        {
                            strBlcUnit = "P";
                        }
                        else
                        {
                            strBlcUnit = cls.BaseLayerUnit;
                        }
                        break;
                }
                return strBlcUnit;
            }
            else
            {
                //默认为P
                if (cls == null)
                {
                    return "P";
                }
                else
                {
                    return cls.BaseLayerUnit;
                }
            }
        }

        /// <summary>
        /// Parses an integer decimal count; any integer is accepted, including negatives. Blank,
        /// missing or non-numeric text gives the class's BaseLayerDigit, or 2 when no class is
        /// given.
        /// </summary>
        static public int GetBalanceDigitFromXml(XAttribute xAttr, DotNetBalanceClass cls = null)
        {
            if (xAttr != null && !string.IsNullOrWhiteSpace(xAttr.Value))
            {
                string strBlcDst = xAttr.Value;
                int nTmpVal = 0;
                if (int.TryParse(strBlcDst, out nTmpVal))
                {
                    return nTmpVal;
                }
            }
            if (cls != null)
            {
                return cls.BaseLayerDigit;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Returns ten to the minus digit by repeated division, e.g. 3 gives 0.001. Zero or
        /// negative digits give 1.0 because the loop does not run.
        /// </summary>
        static public double GetBalanceValueFromDigit(int digit)
        {
            double dBlnValue = 1.0;
            for (int i = 0; i < digit; i++)
            {
                dBlnValue = dBlnValue / 10.0;
            }
            return dBlnValue;
        }

        /// <summary>
        /// Runs meth on a new thread that is handed to a modal progress form. The completion
        /// message appears after the dialog closes, whatever meth returned.
        /// </summary>
        public void BalanceRegion()
        {
            ParameterizedThreadStart ParStart = new ParameterizedThreadStart(Threadmeth);
            Thread trd1 = new Thread(ParStart);
            FormProgress Fp = new FormProgress("开始平差", trd1, null);
            Fp.ShowDialog();
            XtraMessageBox.Show("平差完毕！");
        }

        /// <summary>
        /// Thread entry point: obj is ignored and meth's result is dropped.
        /// </summary>
        public void Threadmeth(object obj)
        {
            meth();
        }

        /// <summary>
        /// Balances in one pass. Control areas are summed per base region code. For each compared
        /// layer, parcels are grouped by code prefix, each region's difference is worked off in
        /// least steps, and the changed areas are written back. Returns false when no layer is
        /// configured or the base layer has no name; otherwise returns true even if layers were
        /// skipped.
        /// </summary>
        public bool meth()
        {
            DebugTool.yDebugStr("开始平差");
            if (DicCompLayer.Count == 0 || string.IsNullOrWhiteSpace(BaseLayerName))
            {
                return false;
            }
            Dictionary<string, SingleRegionInfo> DicRegionInfo = new Dictionary<string, SingleRegionInfo>();
            // The base layer is found by name in the current map.
            SFeatureCls sfCls = BaseGlobalOper.bridadorMapCurGetSfcls(BaseLayerName);
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorPureRead;
            RecordSet baseRecordSet = sfCls.Select(queryDef);
            Record baseRecord = null;
            // Holds the length of the last non-blank code read. Parcel codes are cut to this
            // length, so all base codes are expected to share one length.
            int nRegionlen = 0;
            baseRecordSet.MoveFirst();
            while (!baseRecordSet.IsEOF)
            {
                baseRecord = baseRecordSet.Att;

                string strRegionName = baseRecord.GetFldToStr(BaseLayerRegionField);

                // Base features with a blank code, a null area, or an area that cannot be
                // converted to double are skipped.
                if (strRegionName == null || strRegionName.Trim() == "")
                {
                    baseRecordSet.MoveNext();
                    continue;
                }
                nRegionlen = strRegionName.Length;
                object tmp = baseRecord.get_FldVal(BaseLayerAreafield);
                if (tmp == null)
                {
                    baseRecordSet.MoveNext();
                    continue;
                }
                double dArea = 0.0;
                try
                {
                    dArea = Convert.ToDouble(tmp);
                }
                catch
                {
                    baseRecordSet.MoveNext();
                    continue;
                }
                SingleRegionInfo rInfo = null;
                // Features that share a code add into one region, so a code split over several
                // polygons gets their summed control area.
                if (DicRegionInfo.TryGetValue(strRegionName, out rInfo))
                {
                    DicRegionInfo.Remove(strRegionName);
                }
                if (rInfo == null)
                {
                    rInfo = new SingleRegionInfo();
                }
                rInfo.dSumKZMJ += dArea;
                DicRegionInfo.Add(strRegionName, rInfo);
                baseRecordSet.MoveNext();
            }

            foreach (CompLyaerConfig clyIter in DicCompLayer)
            {
                // Progress text is published through the process environment variable
                // ThreadStatus.
                Environment.SetEnvironmentVariable("ThreadStatus", string.Format("开始平差[{0}]图层", clyIter.LayerName));
                DebugTool.yDebugStr(string.Format("开始平差[{0}]图层", clyIter.LayerName));
                MapGIS.GeoMap.MapLayer comLayer = BaseGlobalOper.bridadorMapCurGetLayer(clyIter.LayerName);
                SFeatureCls comSfCls = null;
                // A layer is skipped when it is not in the current map, is not a feature class, or
                // lacks a float or double area field.
                if (comLayer != null)
                {
                    comSfCls = comLayer.GetData() as SFeatureCls;
                }
                if (comSfCls == null)
                {
                    continue;
                }
                Field tmpFld = comSfCls.Fields.GetItem(clyIter.AreaField);
                if (tmpFld == null || (tmpFld.FieldType != FieldType.FieldTypeFloat && tmpFld.FieldType != FieldType.FieldTypeDouble))
                {
                    continue;
                }

                // Precision follows the area field. With 2 decimals, each step is 0.01 and a
                // region counts as balanced once its difference is within ±0.001.
                int nPntLen = tmpFld.PointLength;
                DebugTool.yDebugStr(string.Format("小数位数为{0}", nPntLen));
                double AreaLeast = Math.Pow(0.1, nPntLen);
                double AreaLimit = Math.Pow(0.1, nPntLen + 1);

                QueryDef qdLayer = new QueryDef();
                // Only features whose from_stateid is 0 take part.
                qdLayer.Filter = string.Format("from_stateid = 0");
                if(bOrderByArea)
                {
                    qdLayer.OrderField = clyIter.AreaField;
                    qdLayer.IsAsc = false;
                }
                qdLayer.CursorType = SetCursorType.CursorPureRead;
                RecordSet rdSet = comSfCls.Select(qdLayer);
                if (rdSet == null)
                {
                    continue;
                }
                // Both field numbers must exist for the layer to be processed. The region number
                // is used for reading, while the area is read by field name.
                int nRegionFldno = BaseFldOper.bridadorGetFieldNo(comSfCls, clyIter.RegionField, false);
                int nAreaFldno = BaseFldOper.bridadorGetFieldNo(comSfCls, clyIter.AreaField, false);
                if (nRegionFldno < 0 || nAreaFldno < 0)
                {
                    continue;
                }
                // Each compared layer is balanced on its own parcels, so what the previous layer
                // left in the regions is dropped first.
                foreach (SingleRegionInfo rInfo in DicRegionInfo.Values)
                {
                    rInfo.dic_OID_Area.Clear();
                    rInfo.dicChange.Clear();
                }
                rdSet.MoveFirst();
                while (!rdSet.IsEOF)
                {
                    Record rdCur = rdSet.Att;
                    string strRegion = rdCur.GetFldToStr(nRegionFldno);
                    // A parcel is left out when its code is shorter than the base code or its
                    // prefix is not a base code. For example, base code 330102 takes parcel code
                    // 330102001.
                    if (strRegion == null || strRegion.Length < nRegionlen)
                    {
                        rdSet.MoveNext();
                        continue;
                    }
                    string strTmpRegion = strRegion.Substring(0, nRegionlen);
                    SingleRegionInfo inFo = null;
                    if (!DicRegionInfo.TryGetValue(strTmpRegion, out inFo))
                    {
                        rdSet.MoveNext();
                        continue;
                    }
                    object tmp = rdCur.get_FldVal(clyIter.AreaField);
                    if (tmp == null)
                    {
                        rdSet.MoveNext();
                        continue;
                    }
                    double dArea = Convert.ToDouble(tmp);
                    // Rounded to the field's decimals before it is stored, so the sums below work
                    // on the same grid.
                    dArea = KeepPoint(dArea, nPntLen);
                    inFo.dic_OID_Area.Add(rdSet.CurrentID, dArea);
                    DicRegionInfo.Remove(strTmpRegion);
                    DicRegionInfo.Add(strTmpRegion, inFo);
                    rdSet.MoveNext();
                }
                int i = 0;
                foreach (KeyValuePair<string, SingleRegionInfo> item in DicRegionInfo)
                {
                    Environment.SetEnvironmentVariable("ThreadStatus", string.Format("开始调平第{0}个行政区,行政区代码:{1}", ++i, item.Key));
                    DebugTool.yDebugStrTime(string.Format("开始调平第{0}个行政区,行政区代码:{1}", i, item.Key));
                    double dSumKZMJ = item.Value.dSumKZMJ;
                    // The control area is converted from the base unit into the layer's unit
                    // before rounding, e.g. 10000 in P becomes 1 in G.
                    double dConvKZMJ = ConvertAreaUnit(dSumKZMJ, BaseLayerUnit, clyIter.BlncUnit);
                    dConvKZMJ = KeepPoint(dConvKZMJ, nPntLen);
                    double dSumTBMJ = 0.0;
                    List<DicLayerItem> recordList = new List<DicLayerItem>();
                    //保证一定有了优先级排序后的列表
                    foreach (KeyValuePair<long, double> oidAreaIter in item.Value.dic_OID_Area)
                    {
                        double dArea = oidAreaIter.Value;
                        dArea = KeepPoint(dArea, nPntLen);
                        DicLayerItem lyrItem = new DicLayerItem();
                        lyrItem.Area = dArea;
                        lyrItem.Oid = oidAreaIter.Key;
                        recordList.Add(lyrItem);
                        // The running sum is rounded after each addition to keep it on the field's
                        // decimal grid.
                        dSumTBMJ = KeepPoint(dSumTBMJ + dArea, nPntLen);
                    }
                    DebugTool.yDebugStr(string.Format("结束获取基础图层的总面积,为{0}", dSumTBMJ));
                    // A positive difference means the parcels fall short of the control area.
                    double dAreaDiff = KeepPoint(dConvKZMJ, nPntLen) - KeepPoint(dSumTBMJ, nPntLen);
                    DebugTool.yDebugStr(string.Format("面积差值为:{0}", dAreaDiff));
                    // Regions within ±AreaLimit are not touched and keep the empty dicChange left
                    // by the clearing above.
                    if (dAreaDiff > -AreaLimit && dAreaDiff < AreaLimit)
                    {
                        continue;
                    }
                    Dictionary<long, DicLayerItem> dicChange = new Dictionary<long, DicLayerItem>();
                    int nDicLyrItemNum = recordList.Count;      //图斑个数

                    if (nDicLyrItemNum > 0)
                    {
                        double dBalancedValue = 0.0;
                        // For a negative difference, AreaLeast is taken from parcels in list
                        // order, wrapping round. Example with 2 decimals and a difference of -0.03
                        // over two parcels: parcel 0, parcel 1, then parcel 0 again each lose
                        // 0.01, and the loop ends once the remainder is under 0.001.
                        if (dAreaDiff < 0)
                        {
                            dBalancedValue = -dAreaDiff;
                            int nCount = 0;
                            while (dBalancedValue >= AreaLimit)
                            {
                                nCount %= nDicLyrItemNum;
                                DicLayerItem LyerItem = recordList[nCount];
                                // A parcel already at zero is passed over for the next one, so
                                // zero-area parcels are not pushed negative. BalanceArea also
                                // refuses a negative step when Area is not positive; in that case
                                // dBalancedValue does not drop and the loop goes round again.
                                if (LyerItem.Area == 0.0)
                                {
                                    nCount++;
                                    continue;
                                }
                                if (LyerItem.BalanceArea(-AreaLeast, nPntLen))
                                {
                                    dBalancedValue -= AreaLeast;
                                    if (!dicChange.ContainsKey(LyerItem.Oid))
                                    {
                                        dicChange.Add(LyerItem.Oid, LyerItem);
                                    }
                                }
                                nCount++;
                            }
                        }
                        else
                        {
                            // For a positive difference, AreaLeast is added to parcels in turn
                            // round the list. When the current parcel has zero area, the step goes
                            // to the first parcel instead.
                            dBalancedValue = dAreaDiff;
                            int nCount = 0;
                            while (dBalancedValue >= AreaLimit)
                            {
                                nCount = nCount % nDicLyrItemNum;
                                DicLayerItem LyerItem = recordList[nCount];
                                if (LyerItem.Area == 0.0)
                                {
                                    nCount = 0;
                                    LyerItem = recordList[nCount];
                                }
                                if (LyerItem.BalanceArea(AreaLeast, nPntLen))
                                {
                                    dBalancedValue -= AreaLeast;
                                    if (!dicChange.ContainsKey(LyerItem.Oid))
                                    {
                                        dicChange.Add(LyerItem.Oid, LyerItem);
                                    }
                                }
                                nCount++;
                            }
                        }
                    }
                    // Stored so that the merge below can gather every region's changes.
                    item.Value.dicChange = dicChange;
                }
                rdSet.Dispose();
                // 将改变过的记录合并，等待写入
                Dictionary<long, double> dicGlobalChange = new Dictionary<long, double>();
                foreach (KeyValuePair<string, SingleRegionInfo> item in DicRegionInfo)
                {
                    foreach (KeyValuePair<long, DicLayerItem> dicItmIter in item.Value.dicChange)
                    {
                        // The assignment sets bDirty to whether the oid is new to the merged map.
                        // Only the first region that lists an oid supplies its area.
                        if (dicItmIter.Value.bDirty = !dicGlobalChange.ContainsKey(dicItmIter.Key))
                        {
                            dicGlobalChange.Add(dicItmIter.Key, dicItmIter.Value.Area);
                        }
                    }
                }

                // Changed records are copied, with their new area, into a temporary object class,
                // and each temp oid is mapped to its source oid. They are then applied to the
                // layer with UpdateAtt inside one batch update, and the temp database is freed for
                // each layer.
                DataBase MemoryDb = DataBase.OpenTempDB();
                ObjectCls MemoryOc = new ObjectCls(MemoryDb);

                int MemorySfClsid = MemoryOc.Create(Guid.NewGuid().ToString(), 0, 0, comSfCls.Fields);
                QueryDef qdMemeory = new QueryDef();
                qdMemeory.CursorType = SetCursorType.CursorPureRead;

                // Reuses the base layer's unfiltered pure-read query, so every feature of the
                // layer is scanned and only those in dicGlobalChange are copied.
                RecordSet rd = comSfCls.Select(queryDef);
                if (rd == null)
                {
                    // Returning here ends the run, and the remaining compared layers are not
                    // processed.
                    return false;
                }
                Record rdtmp = null;
                long lMemoryOid = 0;
                Dictionary<long, long> dicOldNewOid = new Dictionary<long, long>();
                MemoryOc.BeginBatch(BatchType.BatchCreate);
                rd.MoveFirst();
                while (!rd.IsEOF)
                {
                    double dldynArea = 0.0;
                    if (!dicGlobalChange.TryGetValue(rd.CurrentID, out dldynArea))
                    {
                        rd.MoveNext();
                        continue;
                    }

                    rdtmp = rd.Att;
                    rdtmp.set_FldVal(clyIter.AreaField, dldynArea);
                    lMemoryOid = MemoryOc.Append(null, rdtmp, null);
                    // Key is the temp oid and value is the source oid; the update loop looks up
                    // the source oid by the temp one.
                    dicOldNewOid.Add(lMemoryOid, rd.CurrentID);
                    rd.MoveNext();
                }
                MemoryOc.EndBatch();

                comSfCls.BeginBatch(BatchType.BatchUpdate);
                RecordSet newRd = MemoryOc.Select(qdMemeory);
                Record newRdAtt = null;
                newRd.MoveFirst();
                while (!newRd.IsEOF)
                {
                    newRdAtt = newRd.Att;
                    long lysOid = 0;
                    if (!dicOldNewOid.TryGetValue(newRd.CurrentID, out lysOid))
                    {
                        newRd.MoveNext();
                        continue;
                    }
                    comSfCls.UpdateAtt(lysOid, newRdAtt);
                    newRd.MoveNext();
                }
                comSfCls.EndBatch();

                MemoryOc.Close();
                MemoryOc.Dispose();
                DataBase.FreeTempDB(MemoryDb);
            }
            return true;
        }

        /// <summary>
        /// Converts between P, G and M using the factors below. Codes are compared
        /// case-insensitively; equal codes return the area unchanged, and any other pair returns
        /// 0.0.
        /// </summary>
        public double ConvertAreaUnit(double area, string sourUnit, string desUnit)
        {
            if (string.Compare(sourUnit, desUnit, true) == 0)
            {
                return area;
            }
            else if (string.Compare(sourUnit, "P", true) == 0 && string.Compare(desUnit, "M", true) == 0)
            {
                return ConvertPtoM(area);
            }
            else if (string.Compare(sourUnit, "P", true) == 0 && string.Compare(desUnit, "G", true) == 0)
            {
                return ConvertPtoG(area);
            }
            else if (string.Compare(sourUnit, "M", true) == 0 && string.Compare(desUnit, "P", true) == 0)
            {
                return ConvertMtoP(area);
            }
            else if (string.Compare(sourUnit, "M", true) == 0 && string.Compare(desUnit, "G", true) == 0)
            {
                return ConvertMtoG(area);
            }
            else if (string.Compare(sourUnit, "G", true) == 0 && string.Compare(desUnit, "P", true) == 0)
            {
                return ConvertGtoP(area);
            }
            else if (string.Compare(sourUnit, "G", true) == 0 && string.Compare(desUnit, "M", true) == 0)
            {
                return ConvertGtoM(area);
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Rounds half up at iPointLen decimals by scaling, adding 0.5, flooring and scaling back.
        /// 12.3456 at 2 decimals gives 1234.56 plus 0.5, floored to 1235, then 12.35. -1.236 gives
        /// -123.1, floored to -124, then -1.24.
        /// </summary>
        private static double KeepPoint(double dArea, int iPointLen)
        {
            dArea = dArea * Math.Pow(10.0, iPointLen);
            dArea = dArea + 0.5;
            dArea = Math.Floor(dArea);
            dArea = dArea / Math.Pow(10.0, iPointLen);
            return dArea;
        }

        /// <summary>
        /// P to G divides by 10000.
        /// </summary>
        public double ConvertPtoG(double area)
        {
            return area * 0.0001;
        }

        /// <summary>
        /// Inverse of ConvertPtoG.
        /// </summary>
        public double ConvertGtoP(double area)
        {
            return area * 10000.0;
        }

        /// <summary>
        /// P to M multiplies by 0.0015, so 10000 P is 15 M.
        /// </summary>
        public double ConvertPtoM(double area)
        {
            return area * 0.0015;
        }

        /// <summary>
        /// Inverse of ConvertPtoM.
        /// </summary>
        public double ConvertMtoP(double area)
        {
            return area / 0.0015;
        }

        /// <summary>
        /// G to M multiplies by 15, which agrees with the P factors: 1 G = 10000 P = 15 M.
        /// </summary>
        public double ConvertGtoM(double area)
        {
            return (area * 150.0 / 10.0);
        }

        /// <summary>
        /// Inverse of ConvertGtoM: divides by 15.
        /// </summary>
        public double ConvertMtoG(double area)
        {
            return (area * 1.0 / ((150.0) / 10.0));
        }
        /// <summary>
        /// 计算图层与行政区的面积差值,保存到dic中
        /// </summary>
        /// <param name="dic">Dictionary(string,SingleRegionInfo>格式为key为行政区，value为每个行政区的内部数据</param>
        public void BalanceRegion_DLTB(out Dictionary<string, SingleRegionInfo> dic)
        {
            // Runs meth_Dltb on a worker thread under a modal progress form, then returns
            // m_dicRegion_info. If meth_Dltb returned early, dic holds whatever the field held
            // before, which is null on a new instance.
            ParameterizedThreadStart ParStart = new ParameterizedThreadStart(Threadmeth_Dltb);
            Thread trd1 = new Thread(ParStart);
            FormProgress Fp = new FormProgress("开始计算面积差值", trd1, null);
            Fp.ShowDialog();
            dic = m_dicRegion_info;
        }
        /// <summary>
        /// 将平差结果写入图层
        /// </summary>
        /// <param name="dic">Dictionary(string,SingleRegionInfo>格式为key为行政区，value为每个行政区的内部数据</param>
        public void WriteToSFCls_Dltb(Dictionary<string, SingleRegionInfo> dic, int nType = 0)
        {
            // Stored in fields because the thread entry point receives no usable argument.
            m_dicRegion_Choice = dic;
            m_nType = nType;

            ParameterizedThreadStart ParStart = new ParameterizedThreadStart(Threadmeth_Write);
            Thread trd1 = new Thread(ParStart);
            FormProgress Fp = new FormProgress("开始写入平差结果", trd1, null);
            Fp.ShowDialog();
            XtraMessageBox.Show("写入完毕！");
        }

        /// <summary>
        /// Thread entry point: obj and meth_Dltb's result are ignored.
        /// </summary>
        public void Threadmeth_Dltb(object obj)
        {
            meth_Dltb();
        }

        /// <summary>
        /// Builds a write plan for each chosen region according to m_nType, then calls WriteToDltb
        /// on the same thread. An empty choice returns before anything is written.
        /// </summary>
        public void Threadmeth_Write(object obj)
        {
            if (m_dicRegion_Choice.Count == 0)
            {
                DebugTool.yDebugStrTime("未找到需要调平的行政区");
                return;
            }
            foreach (var item in m_dicRegion_Choice)
            {
                List<DicLayerItem> recordList = item.Value.recordList;  //图斑：面积
                double dAreaDiff = item.Value.dAreaDiff;    //面积差值
                Dictionary<long, double> dicChange1 = new Dictionary<long, double>();   //保存 多边形OID 和 对应调整后面积
                Dictionary<string, double> dicChange_Xzq = new Dictionary<string, double>();
                if (m_nType == 0)
                {
                    int nRecordCount = recordList.Count;
                    // Sorted by descending area so that the extra steps go to the largest parcels.
                    // nRecordCount was taken before the sort, but the count is the same.
                    recordList = recordList.OrderByDescending(o => o.Area).ToList();        //按照面积降序的图斑
                    if (nRecordCount > 0)
                    {
                        double dBalancedValue = 0.0;
                        double dChgValue = 0.0;
                        double dDiffValue = 0.0;
                        // Steps are fixed at 0.01 and the stop tolerance at 0.001, whatever the
                        // field's decimals are; new areas are rounded to 2 decimals.
                        dBalancedValue = 1.0 / 100.0;
                        dDiffValue = 1.0 / 1000.0;
                        long lOID = 0;
                        if (dAreaDiff >= 0)
                        {
                            dChgValue = dBalancedValue;
                        }
                        else
                        {
                            dChgValue = -dBalancedValue;
                        }
                        long iRecordNum = recordList.Count;
                        if (iRecordNum <= 0)
                        {
                            continue;
                        }
                        // The difference becomes a count of 0.01 steps, shared evenly, with the
                        // remainder given one each to the first parcels. Example: a difference of
                        // 0.07 over three parcels gives 7 steps, 2 each with 1 left over. Parcel 0
                        // gains 0.03 and parcels 1 and 2 gain 0.02, and the remaining difference
                        // reaches 0 at the last parcel.
                        long lTmpVal = (long)Math.Round(Math.Abs(dAreaDiff) / dBalancedValue);
                        long lAverAgeNum = lTmpVal / iRecordNum;
                        long lLastNum = lTmpVal % iRecordNum;
                        for (int i = 0; i < iRecordNum; i++)
                        {
                            lOID = recordList[i].Oid;
                            double dArea = recordList[i].Area;
                            if (i < lLastNum)
                            {
                                dArea += (lAverAgeNum + 1) * dChgValue;
                                dArea = Math.Round(dArea, 2);
                                if (!dicChange1.ContainsKey(lOID))
                                {
                                    dicChange1.Add(lOID, dArea);
                                }
                                dAreaDiff -= (lAverAgeNum + 1) * dChgValue;
                                // Stops once the remainder is under 0.001. Later parcels then get
                                // no entry in dicChange1 and keep their areas.
                                if (Math.Abs(dAreaDiff) < dDiffValue)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // When the average is 0, the parcel is still recorded with its
                                // current area rounded to 2 decimals.
                                dArea += lAverAgeNum * dChgValue;
                                dArea = Math.Round(dArea, 2);
                                if (!dicChange1.ContainsKey(lOID))
                                {
                                    dicChange1.Add(lOID, dArea);
                                }
                                dAreaDiff -= lAverAgeNum * dChgValue;
                                if (Math.Abs(dAreaDiff) < dDiffValue)
                                {
                                    break;
                                }
                            }

                        }
                    }
                    item.Value.dicChange1 = dicChange1;
                }
                else
                {
                    // The region's key, either a code or code_oid, is paired with the parcel total
                    // that will be written to the base layer. The total is in the compared layer's
                    // unit and is converted back into the base layer's unit.
                    if (!dicChange_Xzq.ContainsKey(item.Key))
                    {
                        dicChange_Xzq.Add(item.Key, KeepPoint(ConvertAreaUnit(item.Value.dSumTBMJ, m_clyDltb.BlncUnit, BaseLayerUnit), BaseLayerDigit));
                    }
                    item.Value.dicChange_Xzq = dicChange_Xzq;
                }
            }
            // One call writes the plans of every chosen region.
            WriteToDltb();
        }

        /// <summary>
        /// Computes each region's control area, its parcels and the difference between them,
        /// without changing any data. All working maps are rebuilt on each call. Base polygons that
        /// share a code become separate code_oid regions, and their parcels are found by geometry
        /// instead of by code.
        /// </summary>
        public bool meth_Dltb()
        {
            DebugTool.yDebugStrTime("开始计算面积差值");
            if (DicCompLayer.Count == 0 || string.IsNullOrWhiteSpace(BaseLayerName))
            {
                return false;
            }
            m_dicRegion_info = new Dictionary<string, SingleRegionInfo>();      //key为名字后接ID
            m_dic_MultiXzq = new Dictionary<string, Dictionary<long, double>>();   //key为名字后接ID
            m_dic_polygons = new Dictionary<string, long>();                    //key为名字
            m_dic_OidArea = new Dictionary<long, double>();                     //key为ID，值为面积
            m_dic_lstOid = new Dictionary<string, List<long>>();                //key为名字，值为ID列表

            SFeatureCls sfCls = BaseGlobalOper.bridadorMapCurGetSfcls(BaseLayerName);
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorPureRead;
            RecordSet baseRecordSet = sfCls.Select(queryDef);   //行政区面层图层
            Record baseRecord = null;
            int nRegionlen = 0;
            IGeometry geom = null;
            long lOID = 0;
            baseRecordSet.MoveFirst();
            while (!baseRecordSet.IsEOF)
            {
                baseRecord = baseRecordSet.Att;
                lOID = baseRecordSet.CurrentID;
                string strRegionName = baseRecord.GetFldToStr(BaseLayerRegionField);    //获取行政区面层的行政区代码

                if (strRegionName == null || strRegionName.Trim() == "")
                {
                    baseRecordSet.MoveNext();
                    continue;
                }
                // Region name, stored with the region for display.
                string strXzqmc = baseRecord.GetFldToStr(BaseLayerRegionName);          //获取行政区面层的行政区名字
                nRegionlen = strRegionName.Length;
                object tmp = baseRecord.get_FldVal(BaseLayerAreafield);     //获取行政区面层的面积
                if (tmp == null)
                {
                    baseRecordSet.MoveNext();
                    continue;
                }
                double dArea = 0.0;
                try
                {
                    dArea = Convert.ToDouble(tmp);
                }
                catch
                {
                    baseRecordSet.MoveNext();
                    continue;
                }
                SingleRegionInfo rInfo = null;
                if (m_dicRegion_info.TryGetValue(strRegionName, out rInfo))
                {
                    m_dicRegion_info.Remove(strRegionName);
                }
                if (rInfo == null)
                {
                    rInfo = new SingleRegionInfo();
                }
                // The geometry is read only to flag multi-part base features through nPolygons.
                geom = sfCls.GetGeometry(lOID);
                if (geom is GeoPolygons)
                {
                    rInfo.nPolygons = 1;        //有包含的多边形
                    if (m_dic_polygons.ContainsKey(strRegionName))
                    {
                        m_dic_polygons.Add(strRegionName, lOID);
                    }
                }
                rInfo.strXZQMC = strXzqmc;          //行政区的名字
                rInfo.dSumKZMJ += dArea;
                // The entry was removed above, so it is added back here with the updated total.
                if (!m_dicRegion_info.ContainsKey(strRegionName))
                {
                    m_dicRegion_info.Add(strRegionName, rInfo);     //key：行政区代码，value为行政区的信息
                }
                if (!m_dic_OidArea.ContainsKey(lOID))       //行政区面层key为ID，value为面积
                {
                    m_dic_OidArea.Add(lOID, dArea);
                }

                // Groups base oids by code; the existing list is reused when the code has been
                // seen before.
                List<long> lstOID = new List<long>();
                if (m_dic_lstOid.ContainsKey(strRegionName))     //行政区的提取码，需将和该行政区相关的OID列表提取出来
                {
                    lstOID = m_dic_lstOid[strRegionName];       //将该归属一个行政区的OID列表提取
                    lstOID.Add(lOID);
                    m_dic_lstOid[strRegionName] = lstOID;
                }
                else
                {
                    lstOID.Add(lOID);
                    m_dic_lstOid.Add(strRegionName, lstOID);
                }
                baseRecordSet.MoveNext();
            }
            baseRecordSet.Dispose();
            foreach (string key in m_dic_lstOid.Keys)
            {
                List<long> lstOID = m_dic_lstOid[key];
                double dArea = 0.0;
                double dAreaSum = 0.0;
                // Codes held by several base polygons go into m_dic_MultiXzq. dSumKZMJ is set to
                // the sum of their areas, the same value the read loop accumulated.
                if (lstOID.Count > 1)//行政区面层中有1个以上相同的面多边形
                {
                    Dictionary<long, double> dicOidArea = new Dictionary<long, double>();
                    foreach (long lyid in lstOID)   //每个行政区的多个OID，为一个列表
                    {
                        dArea = m_dic_OidArea[lyid];
                        dicOidArea.Add(lyid, dArea);     //重新梳理多个行政区的列表，key：ID，value：面积
                        dAreaSum += dArea;
                    }
                    m_dic_MultiXzq.Add(key, dicOidArea);
                    m_dicRegion_info[key].dSumKZMJ = dAreaSum;

                }
            }
            // Each split code is replaced by one entry per base polygon, keyed code_oid and
            // holding that polygon's own area. The first entry reuses the original object and the
            // others are new objects; all carry the name read from the first. Example: code 330102
            // on oids 5 and 9 becomes keys 330102_5 and 330102_9.
            foreach (var item in m_dic_MultiXzq)
            {
                SingleRegionInfo singleInfo = null;
                string strXzqmc = "";
                foreach (var valueNew in item.Value)
                {
                    if (m_dicRegion_info.ContainsKey(item.Key))
                    {
                        singleInfo = m_dicRegion_info[item.Key];
                        strXzqmc = singleInfo.strXZQMC;
                    }
                    else
                    {
                        singleInfo = new SingleRegionInfo();
                    }
                    singleInfo.dSumKZMJ = valueNew.Value;
                    singleInfo.strXZQMC = strXzqmc;
                    m_dicRegion_info.Remove(item.Key);
                    m_dicRegion_info.Add(item.Key + "_" + valueNew.Key, singleInfo);
                }

            }
            foreach (CompLyaerConfig clyIter in DicCompLayer)
            {
                Environment.SetEnvironmentVariable("ThreadStatus", string.Format("开始计算【{0}】与【{1}】的面积差值", clyIter.LayerName, BaseLayerName));
                DebugTool.yDebugStr(string.Format("开始计算【{0}】与【{1}】的面积差值", clyIter.LayerName, BaseLayerName));
                MapGIS.GeoMap.MapLayer comLayer = BaseGlobalOper.bridadorMapCurGetLayer(clyIter.LayerName);
                SFeatureCls comSfCls = null;
                if (comLayer != null)
                {
                    comSfCls = comLayer.GetData() as SFeatureCls;
                }
                if (comSfCls == null)
                {
                    continue;
                }
                Field tmpFld = comSfCls.Fields.GetItem(clyIter.AreaField);
                if (tmpFld == null || (tmpFld.FieldType != FieldType.FieldTypeFloat && tmpFld.FieldType != FieldType.FieldTypeDouble))
                {
                    continue;
                }

                // Precision follows this layer's area field and is kept in fields for the later
                // passes.
                m_nPointLen = tmpFld.PointLength;
                DebugTool.yDebugStr(string.Format("小数位数为{0}", m_nPointLen));
                m_dAreaLeast = Math.Pow(0.1, m_nPointLen);
                m_dAreaLimit = Math.Pow(0.1, m_nPointLen + 1);

                QueryDef qdLayer = new QueryDef();
                qdLayer.Filter = string.Format("from_stateid = 0");
                if (bOrderByArea)
                {
                    qdLayer.OrderField = clyIter.AreaField;
                    qdLayer.IsAsc = false;
                }
                qdLayer.CursorType = SetCursorType.CursorPureRead;
                RecordSet rdSet = comSfCls.Select(qdLayer);     //图斑图层
                if (rdSet == null)
                {
                    continue;
                }
                int nRegionFldno = BaseFldOper.bridadorGetFieldNo(comSfCls, clyIter.RegionField, false);
                int nAreaFldno = BaseFldOper.bridadorGetFieldNo(comSfCls, clyIter.AreaField, false);
                if (nRegionFldno < 0 || nAreaFldno < 0)
                {
                    continue;
                }
                // Each compared layer's parcels are gathered on their own, so what the previous
                // layer left in the regions is dropped first.
                foreach (SingleRegionInfo rInfo in m_dicRegion_info.Values)
                {
                    rInfo.dic_OID_Area.Clear();
                }
                // Remembered so that Threadmeth_Write and WriteToDltb work with the layer whose
                // parcels the regions now hold.
                m_clyDltb = clyIter;
                // Split regions get their parcels by geometry. Each base polygon is buffered, made
                // into a query polygon, and the compared layer's features within it are added to
                // the matching code_oid entry.
                if (m_dic_MultiXzq.Count > 0)
                {
                    // The temporary feature class takes the base layer's geometry type, and one
                    // query definition is reused for every spatial select.
                    DataBase memoryDb = DataBase.OpenTempDB();
                    SFeatureCls memoryOc = new SFeatureCls(memoryDb);
                    int memorySfclsOid = memoryOc.Create(Guid.NewGuid().ToString(), sfCls.GeomType, 0, 0, null);
                    QueryDef qdMemeory = new QueryDef();
                    qdMemeory.CursorType = SetCursorType.CursorInsertable | SetCursorType.CursorReadOnly;

                    SpaQueryMode eMode = new SpaQueryMode();
                    eMode = SpaQueryMode.SpaQueryModeWithin;
                    foreach (KeyValuePair<string, Dictionary<long, double>> polygongs in m_dic_MultiXzq)
                    {
                        foreach (KeyValuePair<long, double> polygong in polygongs.Value)
                        {
                            // The key is cut to nRegionlen before _oid is appended, so it matches
                            // the keys built above.
                            String strOID = polygongs.Key;
                            if (strOID == null || strOID.Length < nRegionlen)
                            {
                                continue;
                            }
                            String strOIDTmp = strOID.Substring(0, nRegionlen);
                            strOIDTmp = strOIDTmp + "_" + polygong.Key;
                            long longOID = polygong.Key;
                            IGeometry geompolyg = sfCls.GetGeometry(longOID);
                            IGeometryExp geompolygExp = geompolyg as IGeometryExp;
                            if (geompolygExp != null)
                            {
                                // The within test runs against the polygon enlarged by 0.001, not
                                // against the base polygon itself.
                                geompolyg = geompolygExp.Buffer(0.001, 0.001);
                                if (geompolyg != null)
                                {
                                    //扩增0.001的多边形插入内存图层中
                                    memoryOc.Append(geompolyg, null, null);     //根据ID，插入扩大后的图层
                                    GeoPolygon bigPolyg = CreateBigPolygon(memoryOc);       //生成一大片复合多边形
                                    if (bigPolyg == null)
                                    {
                                        DebugTool.yDebugStrTime(string.Format("造大区失败！"));
                                        memoryOc.Close();
                                        continue;
                                    }
                                    // The temporary class is emptied after each build, so each
                                    // query polygon comes from a single buffered base polygon.
                                    memoryOc.Clear();
                                    qdMemeory.SetSpatial(bigPolyg, eMode);
                                    RecordSet rdSetRegion = comSfCls.Select(qdMemeory);
                                    if (rdSetRegion == null)
                                    {
                                        continue;
                                    }
                                    // The loop stops when MoveNext fails or the cursor is at BOF
                                    // or EOF.
                                    for (bool bLoop = rdSetRegion.MoveFirst(); bLoop && !rdSetRegion.IsBOF && !rdSetRegion.IsEOF; bLoop = rdSetRegion.MoveNext())
                                    {
                                        Record rdRegion = rdSetRegion.Att;
                                        SingleRegionInfo regiondata = null;
                                        // Parcels are added only when the code_oid entry exists.
                                        if (!m_dicRegion_info.TryGetValue(strOIDTmp, out regiondata))
                                        {
                                            continue;
                                        }
                                        object objTmp = rdRegion.get_FldVal(clyIter.AreaField);
                                        if (objTmp == null)
                                        {
                                            continue;
                                        }
                                        double dArea = Convert.ToDouble(objTmp);

                                        dArea = KeepPoint(dArea, m_nPointLen);

                                        regiondata.dic_OID_Area.Add(rdSetRegion.CurrentID, dArea);
                                        m_dicRegion_info.Remove(strOIDTmp);
                                        m_dicRegion_info.Add(strOIDTmp, regiondata);
                                    }
                                    rdSetRegion.Dispose();
                                }
                            }
                        }
                    }
                    // The temporary database is freed once every split polygon has been queried.
                    if (memoryDb != null)
                    {
                        DataBase.FreeTempDB(memoryDb);
                    }

                }
                //默认传入图层获取图斑数据
                rdSet.MoveFirst();
                // The attribute pass matches parcels to plain region codes by prefix. Split
                // regions no longer have a plain key, so their parcels come only from the spatial
                // pass, and a parcel that is already recorded is not added twice.
                while (!rdSet.IsEOF)
                {
                    Record rd = rdSet.Att;
                    string strRegion = rd.GetFldToStr(nRegionFldno);
                    if (strRegion == null || strRegion.Length < nRegionlen)
                    {
                        rdSet.MoveNext();
                        continue;
                    }
                    string strTmpRegion = strRegion.Substring(0, nRegionlen);
                    SingleRegionInfo inFo = null;
                    if (!m_dicRegion_info.TryGetValue(strTmpRegion, out inFo))
                    {
                        rdSet.MoveNext();
                        continue;
                    }
                    object tmp = rd.get_FldVal(clyIter.AreaField);
                    if (tmp == null)
                    {
                        rdSet.MoveNext();
                        continue;
                    }
                    double dArea = Convert.ToDouble(tmp);
                    dArea = KeepPoint(dArea, m_nPointLen);
                    if (!inFo.dic_OID_Area.ContainsKey(rdSet.CurrentID))
                    {
                        inFo.dic_OID_Area.Add(rdSet.CurrentID, dArea);
                    }
                    m_dicRegion_info.Remove(strTmpRegion);
                    m_dicRegion_info.Add(strTmpRegion, inFo);
                    rdSet.MoveNext();
                }
                // Each region gets its parcel list, parcel sum and difference, all in this layer's
                // unit and rounded to its decimals. Example at 2 decimals: a control area of 1.50
                // G against parcels of 0.70 and 0.75 gives a difference of 0.05. With several
                // layers configured, the values left belong to the last layer processed.
                foreach (KeyValuePair<string, SingleRegionInfo> item in m_dicRegion_info)       //遍历每一个行政区
                {
                    double dSumKZMJ = item.Value.dSumKZMJ;
                    double dConvKZMJ = ConvertAreaUnit(dSumKZMJ, BaseLayerUnit, clyIter.BlncUnit);
                    dConvKZMJ = KeepPoint(dConvKZMJ, m_nPointLen);
                    DebugTool.yDebugStr(string.Format("单位转换后的总面积:{0}", dConvKZMJ));

                    double dSumTBMJ = 0.0;
                    List<DicLayerItem> recordList = new List<DicLayerItem>();
                    //保证一定有了优先级排序后的列表
                    foreach (KeyValuePair<long, double> oidAreaIter in item.Value.dic_OID_Area)
                    {
                        double dArea = oidAreaIter.Value;
                        dArea = KeepPoint(dArea, m_nPointLen);
                        DicLayerItem lyrItem = new DicLayerItem();
                        lyrItem.Area = dArea;
                        lyrItem.Oid = oidAreaIter.Key;
                        recordList.Add(lyrItem);

                        dSumTBMJ = KeepPoint(dSumTBMJ + dArea, m_nPointLen);
                    }
                    item.Value.dSumTBMJ = dSumTBMJ;
                    item.Value.recordList = recordList;
                    double dAreaDiff = KeepPoint(dConvKZMJ, m_nPointLen) - KeepPoint(dSumTBMJ, m_nPointLen);
                    item.Value.dAreaDiff = dAreaDiff;
                }
                rdSet.Dispose();
            }
            DebugTool.yDebugStrTime("结束计算面积差值");
            return true;
        }

        /// <summary>
        /// Applies the plans from Threadmeth_Write. Mode 0 writes dicChange1 areas into the area
        /// field of the m_clyDltb layer; any other mode writes dicChange_Xzq totals into the base
        /// layer's area field. Returns false when the layer, field or record set is missing.
        /// </summary>
        public bool WriteToDltb()
        {
            if (m_nType == 0)
            {
                foreach (CompLyaerConfig clyIter in DicCompLayer)
                {
                    // The regions hold the parcels of the compared layer meth_Dltb read last, so
                    // only that layer is written.
                    if (clyIter != m_clyDltb)
                    {
                        continue;
                    }
                    // The layer is looked up by name in the current map, and the loop moves on if
                    // it is not a feature class.
                    MapGIS.GeoMap.MapLayer comLayer = BaseGlobalOper.bridadorMapCurGetLayer(clyIter.LayerName);
                    SFeatureCls comSfCls = null;
                    if (comLayer != null)
                    {
                        comSfCls = comLayer.GetData() as SFeatureCls;
                    }
                    if (comSfCls == null)
                    {
                        continue;
                    }
                    // All regions' changes are merged, and the first region that lists an oid
                    // supplies its area. The map is applied to that layer's features, by oid.
                    Dictionary<long, double> dicGlobalChange = new Dictionary<long, double>();
                    foreach (KeyValuePair<string, SingleRegionInfo> item in m_dicRegion_Choice)
                    {
                        foreach (KeyValuePair<long, double> dicItmIter in item.Value.dicChange1)
                        {
                            if (!dicGlobalChange.ContainsKey(dicItmIter.Key))
                            {
                                dicGlobalChange.Add(dicItmIter.Key, dicItmIter.Value);
                            }
                        }
                    }

                    // Same write as in meth: changed records are copied with their new areas into
                    // a temporary class, temp oids are mapped to source oids, and the source
                    // features are then batch-updated.
                    DataBase MemoryDb = DataBase.OpenTempDB();
                    ObjectCls MemoryOc = new ObjectCls(MemoryDb);

                    int MemorySfClsid = MemoryOc.Create(Guid.NewGuid().ToString(), 0, 0, comSfCls.Fields);
                    QueryDef qdMemeory = new QueryDef();
                    qdMemeory.CursorType = SetCursorType.CursorPureRead;
                    QueryDef qd = new QueryDef();
                    qd.CursorType = SetCursorType.CursorPureRead;

                    RecordSet rd = comSfCls.Select(qd);
                    if (rd == null)
                    {
                        return false;
                    }
                    Record rdtmp = null;
                    long lMemoryOid = 0;
                    Dictionary<long, long> dicOldNewOid = new Dictionary<long, long>();
                    MemoryOc.BeginBatch(BatchType.BatchCreate);
                    rd.MoveFirst();
                    while (!rd.IsEOF)
                    {
                        double dldynArea = 0.0;
                        if (!dicGlobalChange.TryGetValue(rd.CurrentID, out dldynArea))
                        {
                            rd.MoveNext();
                            continue;
                        }

                        rdtmp = rd.Att;
                        rdtmp.set_FldVal(clyIter.AreaField, dldynArea);
                        lMemoryOid = MemoryOc.Append(null, rdtmp, null);
                        dicOldNewOid.Add(lMemoryOid, rd.CurrentID);
                        rd.MoveNext();
                    }
                    MemoryOc.EndBatch();

                    comSfCls.BeginBatch(BatchType.BatchUpdate);
                    RecordSet newRd = MemoryOc.Select(qdMemeory);
                    Record newRdAtt = null;
                    newRd.MoveFirst();
                    while (!newRd.IsEOF)
                    {
                        newRdAtt = newRd.Att;
                        long lysOid = 0;
                        if (!dicOldNewOid.TryGetValue(newRd.CurrentID, out lysOid))
                        {
                            newRd.MoveNext();
                            continue;
                        }
                        comSfCls.UpdateAtt(lysOid, newRdAtt);
                        newRd.MoveNext();
                    }
                    comSfCls.EndBatch();

                    MemoryOc.Close();
                    MemoryOc.Dispose();
                    DataBase.FreeTempDB(MemoryDb);
                }
            }
            else
            {
                // The base layer is written directly, with the plan of every chosen region.
                MapGIS.GeoMap.MapLayer comLayer = BaseGlobalOper.bridadorMapCurGetLayer(BaseLayerName);
                SFeatureCls comSfCls = null;
                if (comLayer != null)
                {
                    comSfCls = comLayer.GetData() as SFeatureCls;
                }
                if (comSfCls == null)
                {
                    return false;
                }

                int nAreaFldno = BaseFldOper.bridadorGetFieldNo(comSfCls, BaseLayerAreafield, false);
                if (nAreaFldno < 0)
                {
                    return false;
                }
                Dictionary<string, double> dicGlobalChange1 = new Dictionary<string, double>();
                Dictionary<long, double> dicGlobalChange2 = new Dictionary<long, double>();
                foreach (KeyValuePair<string, SingleRegionInfo> item in m_dicRegion_Choice)
                {
                    foreach (KeyValuePair<string, double> dicItmIter in item.Value.dicChange_Xzq)
                    {

                        // A key with an underscore names one base polygon by the oid after the
                        // first underscore. A plain key names every base feature with that code.
                        if (dicItmIter.Key.Contains("_"))
                        {
                            string strTmp = dicItmIter.Key.Substring(dicItmIter.Key.IndexOf("_") + 1);    //利用_将双记录区域去除
                            // Convert.ToInt64 throws if the text after the first underscore is not
                            // a whole number.
                            long lTmp = Convert.ToInt64(strTmp);
                            if (!dicGlobalChange2.ContainsKey(lTmp))
                            {
                                dicGlobalChange2.Add(lTmp, dicItmIter.Value);
                            }
                        }
                        else
                        {
                            if (!dicGlobalChange1.ContainsKey(dicItmIter.Key))
                            {
                                dicGlobalChange1.Add(dicItmIter.Key, dicItmIter.Value);
                            }
                        }
                    }
                }

                QueryDef qd = new QueryDef();
                qd.CursorType = SetCursorType.CursorPureRead;

                RecordSet rd = comSfCls.Select(qd);
                // No rows means nothing can be written, and false is returned.
                if (rd == null || !(rd.Count > 0))
                {
                    return false;
                }

                Record rdtmp = null;
                long lOID = 0;
                string strRegionCode = "";
                short[] snTmpIndex = new short[] { (short)nAreaFldno };
                // Only the area field is updated, through a buffer of rows that is flushed after
                // the scan.
                UpdateBuffer pUpBuf = comSfCls.BatUpdateAtt(snTmpIndex);
                rd.MoveFirst();
                while (!rd.IsEOF)
                {
                    double dldynArea = 0.0;
                    rdtmp = rd.Att;
                    lOID = rd.CurrentID;
                    // Rows without a record or without a positive oid are skipped.
                    if (rdtmp == null || !(lOID > 0))
                    {
                        rd.MoveNext();
                        continue;
                    }
                    strRegionCode = rdtmp.GetFldToStr(BaseLayerRegionField);
                    // The oid match is tried first, so a split polygon's own total takes
                    // precedence over a plain code match.
                    if (!dicGlobalChange2.TryGetValue(lOID, out dldynArea) && !dicGlobalChange1.TryGetValue(strRegionCode, out dldynArea))
                    {
                        rd.MoveNext();
                        continue;
                    }
                    object[] aryVal = new object[1];
                    aryVal[0] = dldynArea;
                    pUpBuf.AddRow(lOID, aryVal);
                    rd.MoveNext();
                }
                // The rows queued in the loop reach the layer only at this flush.
                bool bRet = pUpBuf.FlushBuff();
                rd.Detach();
                rd.Dispose();
                pUpBuf.Dispose();
            }




            return true;
        }

        /// <summary>
        /// Collects every ring of every polygon or multi-polygon feature in sfcls, in read order,
        /// into the Dots array of one new GeoPolygon; other geometry types are ignored. Returns
        /// null for a null class or when the select gives no record set.
        /// </summary>
        private GeoPolygon CreateBigPolygon(SFeatureCls sfcls)
        {
            if (sfcls == null)
            {
                return null;
            }
            var tmpDots = new List<Dots3D>();
            GeoPolygon geoPlg = null;
            GeoPolygons geoPlgs = null;
            GeoPolygon aimGeoPlgs = new GeoPolygon();
            QueryDef qdMemeory = new QueryDef();
            qdMemeory.CursorType = SetCursorType.CursorReadOnly;
            RecordSet rdSet = sfcls.Select(qdMemeory);
            if (rdSet != null)
            {
                rdSet.MoveFirst();
                while (!rdSet.IsEOF)
                {
                    switch (rdSet.Geometry.Type)
                    {
                        case GeometryType.GeoPolygonType:
                            geoPlg = rdSet.Geometry as GeoPolygon;
                            if (geoPlg.Dots != null)
                            {
                                for (int i = 0; i < geoPlg.Dots.Length; i++)
                                {
                                    tmpDots.Add(geoPlg.Dots[i]);
                                }
                            }
                            break;
                        case GeometryType.GeoPolygonsType:
                            geoPlgs = rdSet.Geometry as GeoPolygons;
                            if (geoPlgs != null)
                            {
                                for (int i = 0; i < geoPlgs.Count; i++)
                                {
                                    for (int j = 0; j < geoPlgs[i].Dots.Length; j++)
                                    {
                                        tmpDots.Add(geoPlgs[i].Dots[j]);
                                    }
                                }
                            }
                            break;
                    }
                    rdSet.MoveNext();
                }
                // The list is copied into an array because Dots takes an array.
                Dots3D[] dots3Darray = new Dots3D[tmpDots.Count];
                for (int i = 0; i < tmpDots.Count; i++)
                {
                    dots3Darray[i] = tmpDots[i];
                }
                aimGeoPlgs.Dots = dots3Darray;
                rdSet.Detach();
                return aimGeoPlgs;
            }
            return null;
        }
        #endregion
    }
}
