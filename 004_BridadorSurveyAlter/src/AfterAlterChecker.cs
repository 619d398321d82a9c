/*
 * Checks a change-range layer against a current land-parcel layer and writes each finding as a row
 * of a shared result table. CheckUrl opens the range layer by URL and returns a status code, plus
 * the class name when the layer is valid. CheckAlter unions the altered features with the formal
 * layer in a temporary database, reports union pieces by their GIS_FID_Class1/GIS_FID_Class2
 * values, and compares configured fields on the pieces where both are positive. GetAlterField
 * supplies those fields and their mode from an XML file under the main configuration path.
 * CheckAlter closes or frees every object it creates before it returns.
 */
using System;
using System.Collections.Generic;
using Bridador.BaseOper;
using System.IO;
using System.Xml;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;
using System.Linq;
using System.Data;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更成果检查
    /// </summary>
    class AfterAlterChecker
    {
        /// <summary>
        /// 变更范围检查
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="strName"></param>
        /// <returns></returns>
        internal static short CheckUrl(string strUrl, ref string strName)
        {
            //检查变更范围矢量层是否存在
            if (string.IsNullOrWhiteSpace(strUrl)) return -2;   //变更范围未配置
            // strName is cleared only after the blank-URL check, so on -2 the caller's value is
            // left unchanged.
            strName = "";
            // Return codes: -2 URL blank, -3 open failed, -1 layer has no features, 0 attribute
            // structure differs from the DLTB structure, 1 valid with strName set to the class
            // name.
            short nRes = -3;    
            //菜单中的变更范围图层
            SFeatureCls sfcls = new SFeatureCls();
 
            bool bRes = sfcls.Open(strUrl);
            if (!bRes)
            {
                nRes = -3;  //变更范围矢量图层打开失败;变更范围层路径配置错误
            }
            else if (sfcls.Count == 0)
            {
                nRes = -1;  //变更范围内无变更图斑
            }
            else
            {
                // The structure check runs only on a layer that opened and has at least one
                // feature.
                MultiAlterDataCheck multiAlterCheck = new MultiAlterDataCheck();
                bRes = multiAlterCheck.CheckDataStruct(sfcls, "DLTB");
                if (!bRes)
                {
                    DebugTool.yDebugStr("数据结构不符合要求,请确认变更范围属性结构符合地类图斑属性结构标准！");
                    nRes = 0;
                }
                else
                {
                    nRes = 1;
                    strName = sfcls.ClsName;
                }
            }
            //关闭变更范围图层
            if (sfcls != null)
            {
                // Reached on every path except the blank-URL return, so the class opened above is
                // always closed before the code is returned.
                sfcls.Close();
                sfcls.Dispose();
            }
            return nRes;
        }

        


        /// <summary>
        /// 变更层与图斑图层属性比对
        /// </summary>
        /// <param name="sfclsAltered"></param>
        /// <param name="dicAlteredTBOID"></param>
        /// <param name="strName"></param>
        /// <param name="strUrlCheck"></param>
        /// <param name="dataTblRes"></param>
        internal static void CheckAlter(SFeatureCls sfclsAltered, Dictionary<long, long> dicAlteredTBOID,string strName, string strUrlCheck, ref DataTable dataTblRes)
        {
            // The table gets its seven columns on first use. Passing the same table across calls
            // collects rows from several ranges, and each Rows.Add below supplies values in this
            // column order.
            if (dataTblRes == null)
            {
                dataTblRes = new DataTable();
                dataTblRes.Columns.Add("变更范围名称", typeof(string));
                dataTblRes.Columns.Add("变更范围URL", typeof(string));
                dataTblRes.Columns.Add("变更范围OID", typeof(string));
                dataTblRes.Columns.Add("地类图斑标识码", typeof(string));
                dataTblRes.Columns.Add("地类图斑OID", typeof(string));
                dataTblRes.Columns.Add("检查结果", typeof(string));
                //问题类型 属性检查/图形检查
                dataTblRes.Columns.Add("问题类型");
            }
            // dicAlteredTBOID is not passed by ref, so a replacement here stays local. With an
            // empty map no OID is remapped, and ioid1 is reported as it is.
            if (dicAlteredTBOID == null)
            {
                dicAlteredTBOID = new Dictionary<long, long>();
            }
            // With no altered features only one graphic-check row is added, and nothing is opened,
            // so there is nothing to clean up.
            if (sfclsAltered == null || sfclsAltered.Count == 0)
            {
                dataTblRes.Rows.Add(strName, strUrlCheck, null, "", "", "地类图斑未发生变更!", "图形检查");
                return;
            }
            // The temporary database holds the overlay output and is released by FreeTempDB at the
            // end.
            DataBase dbTemp = DataBase.OpenTempDB();
            SFeatureCls sfclsTuban = null;
            SpatialAnalysis Analysis = new SpatialAnalysis();
            Analysis.Tolerance = 0.0001;
            SPOverlayOption Option = new SPOverlayOption();
            // A union overlay that writes a new result class into a temporary dataset.
            Option.AttOptType = OverlayAttOptType.OVERLAY_OPTION_NEW_RESULT;
            Option.InfoOptType = OverlayInfoOptType.OVERLAY_OPTION_TEMP_DATASET;
            Option.OverlayType = OverlayType.OVERLAY_UNION;
            SFeatureCls sfclsFormal = new SFeatureCls();
            // If the open fails, the error row is added and control still falls through to the
            // cleanup at the end.
            bool bRes = sfclsFormal.Open(strUrlCheck);
            if (!bRes)
            {
                dataTblRes.Rows.Add(strName, strUrlCheck, null, "","", "URL打开失败!", "图形检查");
            }
            else
            {
                sfclsTuban = new SFeatureCls(dbTemp);
                // A fresh GUID in the name gives each call its own class in the temporary
                // database. A result below 1 counts as failure.
                if (sfclsTuban.Create("Temp-" + Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.Reg, 0, 0, null) < 1)
                {
                    dataTblRes.Rows.Add(strName, strUrlCheck, null, "","", "无法创建叠加结果!", "图形检查");
                }
                else
                {
                    // sfclsAltered is the first input and sfclsFormal the second. A failed or
                    // empty union is reported as no change.
                    bRes = Analysis.SP_OverLay(sfclsAltered, sfclsFormal, sfclsTuban, Option);
                    if (!bRes || sfclsTuban == null || sfclsTuban.Count == 0)
                    {
                        DebugTool.yDebugStr("叠加失败:" + strUrlCheck);
                        dataTblRes.Rows.Add(strName, strUrlCheck, null, "","", "该变更范围图层未变更", "图形检查");
                    }
                    else
                    {
                        //自定义图形检查
                        DebugTool.yDebugStr("正在进行图形范围检查...");
                        bool bGraphQC = true;
                        // Pieces where both source OIDs are positive. If there are none, one row
                        // is added, but the attribute check below still runs and finds nothing.
                        List<long> lstalter = BaseClsOper.bridadorGetOidsByExp(sfclsTuban, string.Format("{0}>0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2"));
                        if (lstalter == null || lstalter.Count == 0)
                        {
                            dataTblRes.Rows.Add(strName, strUrlCheck, "", "", "", "该变更范围图层未变更!", "图形检查");
                        }
                        else
                        {
                            // Pieces with a negative GIS_FID_Class1 and a positive GIS_FID_Class2.
                            // Each distinct positive Class2 value gets one row; for example,
                            // pieces with Class2 values 5, 5 and 8 give rows for 5 and 8.
                            List<long> lstOID = BaseClsOper.bridadorGetOidsByExp(sfclsTuban, string.Format("{0}<0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2"));
                            if (lstOID != null && lstOID.Count > 0)
                            {
                                List<object> lstobj = BaseClsOper.bridadorClsBatGetValue(sfclsTuban, "GIS_FID_Class2", lstOID);
                                if (lstobj != null)
                                {
                                    var ie = lstobj.Distinct();//去重
                                    foreach (var v in ie)
                                    {
                                        long iv = -1;
                                        // Values that do not parse as a number, or are zero or
                                        // less, are skipped.
                                        if (!long.TryParse(v.ToString(), out iv) || iv <= 0)
                                        {
                                            continue;
                                        }
                                        dataTblRes.Rows.Add(strName, strUrlCheck, iv.ToString(), "", "", "该变更范围图斑未变更!", "图形检查");
                                    }
                                }
                            }
                            else
                            {
                                bGraphQC = true;
                            }
                        }
                        DebugTool.yDebugStr("图形范围检查完毕...");
                        //属性检查
                        //获取变更范围变更字段及变更字段变化类型(1-不能变更，2-自动取图斑值，3-视情况变更)
                        Dictionary<string, string> dicField = GetAlterField();
                        if (dicField != null && dicField.Count > 0)
                        {
                            //现状图斑中变更字段数据类型
                            Dictionary<string, FieldType> dicFieldType = new Dictionary<string, FieldType>();
                            MapGIS.GeoObjects.Att.Fields fields = sfclsFormal.Fields;
                            if (fields != null)
                            {
                                // Field types come from the formal layer. A configured name that
                                // is missing there gets no entry and falls back to a plain string
                                // comparison.
                                foreach (string k in dicField.Keys)
                                {
                                    var field3 = fields.GetItem(k);
                                    if (field3 == null)
                                    {
                                        continue;
                                    }
                                    dicFieldType.Add(k, field3.FieldType);
                                    field3.Dispose();
                                }
                                fields.Dispose();
                            }
                            QueryDef queryDef = new QueryDef();
                            queryDef.CursorType = SetCursorType.SET_CURSOR_DYNASET | SetCursorType.SET_CURSOR_READ_ONLY;
                            // Only the pieces where both source OIDs are positive are read,
                            // through a read-only cursor.
                            queryDef.Filter = string.Format("{0}>0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2");
                            RecordSet recordSet = sfclsTuban.Select(queryDef);
                            // The loop stops at BOF or EOF, so an empty result set ends it at
                            // once.
                            for (recordSet.MoveFirst(); !(recordSet.IsBOF || recordSet.IsEOF); recordSet.MoveNext())
                            {
                                Record attRecord = recordSet.Att;
                                if (attRecord == null)
                                {
                                    continue;
                                }
                                long ioid1 = -1;
                                object objvalue1 = attRecord.get_FldVal("GIS_FID_Class1");
                                // Pieces whose OIDs are missing, not numeric or below 1 are
                                // skipped.
                                if (objvalue1 == null || !long.TryParse(objvalue1.ToString(), out ioid1) || ioid1 < 1)
                                {
                                    continue;
                                }
                                long ioid2 = -1;
                                objvalue1 = attRecord.get_FldVal("GIS_FID_Class2");
                                if (objvalue1 == null || !long.TryParse(objvalue1.ToString(), out ioid2) || ioid2 < 1)
                                {
                                    continue;
                                }
                                var sbcode = attRecord.get_FldVal("标识码");
                                string sBiaoShiMa = sbcode == null ? "" : sbcode.ToString();
                                string sResult = "";
                                string sAlterFileds = "";
                                foreach (string key in dicField.Keys)
                                {
                                    // sValue is the field under its own name, and svalue1 is the
                                    // same name with 0 appended. The report shows svalue1 as the
                                    // range value and sValue as the parcel's current value.
                                    string sValue = attRecord.GetFldToStr(key);
                                    string sValueNew = string.Format("{0}0", key);  //如`地类编码0`
                                    string svalue1 = attRecord.GetFldToStr(sValueNew);
                                    // The -1 sentinel matches no case below, so unknown types use
                                    // the string comparison.
                                    FieldType typeValue = (FieldType)(-1);
                                    if (dicFieldType.ContainsKey(key))
                                    {
                                        typeValue = dicFieldType[key];
                                    }
                                    if (dicField[key] == "1")   //不变化
                                    {
                                        if (svalue1 == null)
                                        {
                                            svalue1 = "";
                                        }
                                        if (sValue == null)
                                        {
                                            sValue = "";
                                        }
                                        switch (typeValue)
                                        {
                                            case FieldType.FldByte:
                                            case FieldType.FldShort:
                                            case FieldType.FldLong:
                                            case FieldType.FldInt64:
                                            case FieldType.FldFloat:
                                            case FieldType.FldDouble:
                                            case FieldType.FldNumeric:
                                                // Text that will not parse counts as 0, so "" and
                                                // "0" compare equal. Only a difference above 0.0001
                                                // is reported; for example, 12.5 against 12.50005
                                                // differs by 0.00005 and is not reported.
                                                double dvalue = 0;
                                                double dvalue1 = 0;
                                                double.TryParse(sValue, out dvalue);
                                                double.TryParse(svalue1, out dvalue1);
                                                if (Math.Abs(dvalue - dvalue1) > 0.0001)
                                                {
                                                    sResult = string.Format("{0},[{1}:{2},地类图斑当前值:{3}]", sResult, key, dvalue1, dvalue);
                                                    sAlterFileds = string.Format("{0},{1}", sAlterFileds, key); 
                                                }
                                                break;
                                            case FieldType.FldDate:
                                                // Text that will not parse leaves DateTime's default
                                                // value, so two blank dates compare equal.
                                                DateTime dtvalue = new DateTime();
                                                DateTime dtvalue1 = new DateTime();
                                                DateTime.TryParse(sValue, out dtvalue);
                                                DateTime.TryParse(svalue1, out dtvalue1);
                                                if (dtvalue != dtvalue1)
                                                {
                                                    sAlterFileds = string.Format("{0},{1}", sAlterFileds, key);
                                                    sResult = string.Format("{0},[{1}:{2},地类图斑当前值:{3}]", sResult, key, svalue1, sValue);
                                                }
                                                break;
                                            default:
                                                // An exact string comparison. Blank values are shown
                                                // as 空 in the message.
                                                if (svalue1 != sValue)
                                                {
                                                    svalue1 = string.IsNullOrWhiteSpace(svalue1) ? "空" : svalue1;
                                                    sValue = string.IsNullOrWhiteSpace(sValue) ? "空" : sValue;
                                                    sResult = string.Format("{0},[{1}:{2},地类图斑当前值:{3}]", sResult, key, svalue1, sValue ?? "空");
                                                    sAlterFileds = string.Format("{0},{1}", sAlterFileds, key);
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrWhiteSpace(svalue1))  //(2)变更范围值非空,直接取变更范围中值    (3)由于多个同值图斑变更为一个多边，左右两侧范围属性可能不同，直接取变更范围值，以变更范围为准，如比对中发现不同，需在弹出的属性检查报告中附上该问题。
                                        {
                                            if (svalue1 == null)
                                            {
                                                svalue1 = "";
                                            }
                                            if (sValue == null)
                                            {
                                                sValue = "";
                                            }
                                            // These are the same three comparisons as mode 1.
                                            // Because of the guard above, a blank range value in
                                            // these modes is never reported.
                                            switch (typeValue)
                                            {
                                                case FieldType.FldByte:
                                                case FieldType.FldShort:
                                                case FieldType.FldLong:
                                                case FieldType.FldInt64:
                                                case FieldType.FldFloat:
                                                case FieldType.FldDouble:
                                                case FieldType.FldNumeric:
                                                    double dvalue = 0;
                                                    double dvalue1 = 0;
                                                    double.TryParse(sValue, out dvalue);
                                                    double.TryParse(svalue1, out dvalue1);
                                                    if (Math.Abs(dvalue - dvalue1) > 0.0001)
                                                    {
                                                        sResult = string.Format("{0},[{1}:{2},地类图斑当前值:{3}]", sResult, key, dvalue1, dvalue);
                                                        sAlterFileds = string.Format("{0},{1}", sAlterFileds, key);
                                                    }
                                                    break;
                                                case FieldType.FldDate:
                                                    DateTime dtvalue = new DateTime();
                                                    DateTime dtvalue1 = new DateTime();
                                                    DateTime.TryParse(sValue, out dtvalue);
                                                    DateTime.TryParse(svalue1, out dtvalue1);
                                                    if (dtvalue != dtvalue1)
                                                    {
                                                        sResult = string.Format("{0},[{1}:{2},地类图斑当前值:{3}]", sResult, key, svalue1, sValue);
                                                        sAlterFileds = string.Format("{0},{1}", sAlterFileds, key);
                                                    }
                                                    break;
                                                default:
                                                    if (svalue1 != sValue)
                                                    {
                                                        svalue1 = string.IsNullOrWhiteSpace(svalue1) ? "空" : svalue1;
                                                        sValue = string.IsNullOrWhiteSpace(sValue) ? "空" : sValue;
                                                        sResult = string.Format("{0},[{1}:{2},地类图斑当前值:{3}]", sResult, key, svalue1, sValue ?? "空");
                                                        sAlterFileds = string.Format("{0},{1}", sAlterFileds, key);
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                                // Each append adds a leading comma, which is stripped here; for
                                // example, ",地类编码,权属性质" becomes "地类编码,权属性质".
                                sResult = sResult.Trim(',');
                                sAlterFileds = sAlterFileds.Trim(',');
                                // A piece yields at most one row, and only when at least one field
                                // differed.
                                if (sAlterFileds!="")
                                {
                                    // The reported parcel OID is ioid1 mapped through
                                    // dicAlteredTBOID when a mapping exists, otherwise ioid1
                                    // itself.
                                    long ioid = ioid1;
                                    if (dicAlteredTBOID.ContainsKey(ioid1))
                                    {
                                        ioid = dicAlteredTBOID[ioid1];
                                    }
                                    
                                    sResult = string.Format("该范围与地类图斑OID为{0}的现状图斑属性不同:{1}", ioid, sResult);
                                    sAlterFileds = string.Format("[{0}]变更范围图元与地类图斑层存在以下属性不同:{1}", strName, sAlterFileds);
                                    // The row holds the Class2 OID in the range-OID column, the
                                    // 标识码 read from the union record, the parcel OID, and the list
                                    // of differing fields as the check result.
                                    dataTblRes.Rows.Add(strName, strUrlCheck, ioid2.ToString(), sBiaoShiMa, ioid.ToString(), sAlterFileds, "属性检查");
                                }
                            }
                            queryDef.Dispose();
                            recordSet.Detach();
                            recordSet.Dispose();
                        }
                    }
                }
            }
            // Cleanup runs on every path after the early return. sfclsTuban is still null when the
            // formal layer failed to open.
            if (sfclsTuban != null)
            {
                sfclsTuban.Close();
                sfclsTuban.Dispose();
            }
            if (sfclsFormal != null)
            {
                sfclsFormal.Close();
                sfclsFormal.Dispose();
            }
            Analysis.Dispose();
            Option.Dispose();
            DataBase.FreeTempDB(dbTemp);
        }  

        /// <summary>
        /// 获取多边合并成面配置的变更范围字段及对应操作类型
        /// </summary>
        /// <returns></returns>
        static Dictionary<string, string> GetAlterField()
        {
            // Returns an empty dictionary when the file is missing. It returns null on any load or
            // parse exception, including a Field node that lacks a Name or Mode attribute.
            Dictionary<string, string> dicRes = new Dictionary<string, string>();
            string strXmlPath = string.Format("{0}\\Alter\\IA_MultiplyAlterField.xml", BaseOperate.GetMainConfigPath());
            if (File.Exists(strXmlPath))//file文件存在
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // A null XmlResolver stops the document from resolving external resources
                    // while it loads.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(strXmlPath);   // 加载Xml文件    
                    // Only Field elements directly under a root Fields element are read.
                    XmlNodeList FieldNodeList = xmlDoc.SelectNodes("Fields/Field");   //获得根节点的所有子节点列表 
                    if (FieldNodeList != null)
                    {
                        foreach (XmlNode node in FieldNodeList)
                        {
                            string strName = node.Attributes["Name"].Value;
                            string strOM = node.Attributes["Mode"].Value;
                            // When a Name appears more than once, the first occurrence and its
                            // Mode are kept.
                            if (!dicRes.ContainsKey(strName))
                            {
                                dicRes.Add(strName, strOM);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugTool.yDebugStr(ex.Message);
                    return null;
                }
            }
            return dicRes;
        }

    }
}
