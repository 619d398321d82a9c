/*
 * Reads annotation settings from the XmlConfig annotation XML under the main configuration path
 * and turns them into MapGIS text and record objects. getTextInfoFromCfg builds an AnnParamerInfo
 * from one named textInfo node by matching child element names to property names.
 * transTextAnnInfoByCfg and getAnnRecordInfoFromAnnParamerInfo then convert such a parameter
 * object into a TextAnnInfo or an AnnRecordInfo. getDltbAnnText and IsRegionAnnContainsZhen read
 * item nodes of the same file. Each reader reloads the file on every call and keeps no shared
 * state, and XML load errors are shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using Bridador.BaseOper;
using Bridador.ToolOper;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoMap;
using System.IO;
using DevExpress.XtraEditors;
namespace Bridador.Survey
{
    public class AnnotationHelp
    {

        /// <summary>
        /// Copies size, spacing, angle, colour number and font into a new TextAnnInfo, with the
        /// single fntID feeding both Ifnt and Chnt. Each of the ten shape names selects an
        /// ItalicType, and the five names ending in 阴影 also set Shadow.
        /// </summary>
        public static TextAnnInfo transTextAnnInfoByCfg(Bridador.ToolOper.AnnParamerInfo info)
        {
            TextAnnInfo ti = new TextAnnInfo();
            ti.Height=info.height;
            ti.Width=info.wdith;
            ti.Space=info.Space;
            ti.Angle=info.Angle;
            ti.Ifnt=info.fntID;
            ti.Chnt=info.fntID;
            // A shape name outside the ten listed cases sets neither ItalicType nor Shadow, so
            // both keep whatever the TextAnnInfo constructor gave them.
            switch (info.strFntShape)
            {
                case "正体":
                    ti.ItalicType=TextItalicType.NoItalic;
                    break;
                case "左斜":
                    ti.ItalicType=TextItalicType.LeftSlant;
                    break;
                case "右斜":
                    ti.ItalicType=TextItalicType.RightSlant;
                    break;
                case "左耸":
                    ti.ItalicType=TextItalicType.LeftTilt;
                    break;
                case "右耸":
                    ti.ItalicType=TextItalicType.RightTilt;
                    break;
                case "正体阴影":
                    ti.ItalicType=TextItalicType.NoItalic;
                    ti.Shadow=true;
                    break;
                case "左斜阴影":
                    ti.ItalicType=TextItalicType.LeftSlant;
                    ti.Shadow=true;
                    break;
                case "右斜阴影":
                    ti.ItalicType=TextItalicType.RightSlant;
                    ti.Shadow=true;
                    break;
                case "左耸阴影":
                    ti.ItalicType=TextItalicType.LeftTilt;
                    ti.Shadow=true;
                    break;
                case "右耸阴影":
                    ti.ItalicType=TextItalicType.RightTilt;
                    ti.Shadow=true;
                    break;

            }
            // For these five flags a stored value of 0 turns the option on and any other number
            // turns it off; e.g. Bold = 0 gives Bold = true, while Bold = 1 gives false.
            ti.IsHzpl=info.IsHzpl==0?true:false;
            ti.Color=info.Color;
            ti.Bold=info.Bold==0?true:false;
            ti.Hollow=info.Hollow==0?true:false;
            ti.StrikeOut=info.StrikeOut==0?true:false;
            ti.UnderLine=info.UnderLine==0?true:false;
            ti.Back=false;
            return ti;
        }

        /// <summary>
        /// Builds an AnnRecordInfo from the angle, font name and colour number; rgb is filled only
        /// when the colour number can be looked up in the default system library's colour table.
        /// </summary>
        public static AnnRecordInfo getAnnRecordInfoFromAnnParamerInfo(Bridador.ToolOper.AnnParamerInfo info)
        {
            AnnRecordInfo t = new AnnRecordInfo();
            t.angle = info.Angle;
            t.font_name = info.fnt;
            // Only a NullReferenceException from the library lookup is caught and logged; rgb then
            // keeps its empty default and the record is still returned, while any other exception
            // reaches the caller.
            try
            {
                SystemLibrarys sls = SystemLibrarys.GetSystemLibrarys();
                SystemLibrary sl = sls.GetDefaultSystemLibrary();
                ColorLibrary cl = sl.GetColorLibrary();
                Color color = cl.GetColorByNo(info.Color);
                // Packs the colour as RRGGBB hex and reads it back as one integer, e.g. R=255,
                // G=128, B=0 gives "FF8000" = 16744448, stored in rgb as the decimal string
                // "16744448".
                int nColor = Convert.ToInt32(string.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B), 16);
                t.rgb = string.Format("{0}", nColor);
            }
            catch (NullReferenceException nre)
            {
                DebugTool.yDebugStr(nre.Message);
            }
            return t;
        }

        /// <summary>
        /// Returns null when the file is missing, the node is absent, the node has no child
        /// elements or the XML fails to load; otherwise returns a parameter object with every
        /// matching property set.
        /// </summary>
        public static Bridador.ToolOper.AnnParamerInfo getTextInfoFromCfg(string strName)
        {
            string xmlPath = string.Format(@"{0}\XmlConfig\注记设置.xml", BaseOperate.GetMainConfigPath());
            Dictionary<string, string> dicItems = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(xmlPath))
            {
                if (System.IO.File.Exists(xmlPath))
                {
                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(xmlPath);
                        // The node name is strName with 注记 appended, so strName is the bare name
                        // without that suffix.
                        XmlNode nTarget = doc.SelectSingleNode(string.Format("root/textInfo[@name='{0}注记']", strName));
                        if (nTarget == null)
                        {
                            return null;
                        }
                        foreach (XmlNode n in nTarget.ChildNodes)
                        {
                            // When child element names repeat, only the first value is kept.
                            if (!dicItems.ContainsKey(n.Name))
                            {
                                dicItems.Add(n.Name, n.InnerText);
                            }
                        }
                    }
                    catch (Exception er)
                    {
                        XtraMessageBox.Show(er.Message);
                        return null;
                    }
                }
            }
            if (dicItems.Count > 0)
            {
                Bridador.ToolOper.AnnParamerInfo info = new Bridador.ToolOper.AnnParamerInfo();
                // Each public property of AnnParamerInfo is matched by exact, case-sensitive name
                // to a child element, and properties with no matching element keep their defaults.
                var pis = info.GetType().GetProperties();
                foreach (var pi in pis)
                {
                    if (dicItems.ContainsKey(pi.Name))
                    {
                        if (pi.PropertyType == typeof(float))
                        {
                            float fVal = 0;
                            // A value that fails to parse leaves the property at its default
                            // instead of raising an error; parsing uses the current culture.
                            if (float.TryParse(dicItems[pi.Name], out fVal))
                            {
                                pi.SetValue(info, fVal, null);
                            }
                        }
                        else if (pi.PropertyType == typeof(int))
                        {
                            int nVal = 0;
                            if (int.TryParse(dicItems[pi.Name], out nVal))
                            {
                                pi.SetValue(info, nVal, null);
                            }
                        }
                        else
                        {
                            // Any other property type receives the raw text, so it must accept a
                            // string; this assignment is outside the try, so an exception here
                            // reaches the caller.
                            pi.SetValue(info, dicItems[pi.Name], null);
                        }
                    }
                }
                return info;
            }
            return null;
        }
        /// <summary>
        /// Returns, for the 地类图斑 item, a map from each child element name to the entries listed
        /// under it, with one AnnParamer per grandchild element.
        /// </summary>
        public static Dictionary<string, List< AnnParamer>> getDltbAnnText()
        {
            string xmlPath = string.Format(@"{0}\XmlConfig\注记设置.xml", BaseOperate.GetMainConfigPath());
            //设置项名称，字段名称，起始位置，长度
            Dictionary<string, List< AnnParamer>> dicRes = new Dictionary<string, List<AnnParamer>>();
            try
            {
                if (System.IO.File.Exists(xmlPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(xmlPath);
                    XmlNode nTarget = doc.SelectSingleNode(string.Format("root/item[@name='{0}']", "地类图斑"));
                    if (nTarget != null)
                    {
                        foreach (XmlNode n in nTarget.ChildNodes)
                        {
                            // Child elements sharing a name append into one list instead of
                            // replacing it.
                            if (!dicRes.ContainsKey(n.Name))
                            {
                                dicRes.Add(n.Name, new List< AnnParamer >());
                            }
                            foreach (XmlNode item in n.ChildNodes)
                            {
                                AnnParamer sItem = new AnnParamer();
                               // Unknown tags are skipped and missing ones leave the property
                               // null; values stay raw text and are not checked as numbers.
                               foreach (XmlNode cItem in item.ChildNodes)
                               {
                                   switch (cItem.Name)
                                   {
                                       case "name":
                                           sItem.OptionName = cItem.InnerText;
                                           break;
                                       case "position":
                                           sItem.OptionStartPos = cItem.InnerText;
                                           break;
                                       case "length":
                                           sItem.OptionLength = cItem.InnerText;
                                           break;
                                       case "filter":
                                           sItem.OptionFilter = cItem.InnerText;
                                           break;
                                       default:
                                           break;
                                   }
                               }
                               dicRes[n.Name].Add(sItem);
                            }
                        }
                    }
                }
            }
            catch (Exception er)
            {
                // After a load or read error the message is shown and the groups already collected
                // are returned, so the result can be partial or empty.
                XtraMessageBox.Show(er.Message);
            }
            return dicRes;
        }
        /// <summary>
        /// Returns true as soon as any option child of the named item reads TRUE in any letter case
        /// or exactly 1; a missing file, a missing item, any other value or an error gives false.
        /// </summary>
        public static bool IsRegionAnnContainsZhen(string strName = "行政区")
        {
            string xmlPath = string.Format(@"{0}\XmlConfig\注记设置.xml", BaseOperate.GetMainConfigPath());
            try
            {
                if (System.IO.File.Exists(xmlPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(xmlPath);
                    XmlNode nTarget = doc.SelectSingleNode(string.Format("root/item[@name='{0}']", strName));
                    if (nTarget != null)
                    {
                        foreach (XmlNode n in nTarget.ChildNodes)
                        {
                            if (n.Name == "option")
                            {
                                if (n.InnerText.ToUpper() == "TRUE" || n.InnerText == "1")
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception er)
            {
                XtraMessageBox.Show(er.Message);
            }
            return false;
        }
       
    }
    /// <summary>
    /// Angle, colour and font name as produced by getAnnRecordInfoFromAnnParamerInfo.
    /// </summary>
    public class AnnRecordInfo
    {
        public float angle
        {
            get;
            set;
        }

        public string rgb
        {
            get;
            set;
        }

        public string font_name
        {
            get;
            set;
        }
        /// <summary>
        /// rgb starts empty and stays so when no colour is resolved, and the font name has a fixed
        /// default.
        /// </summary>
        public AnnRecordInfo()
        {
            angle = 0f;
            rgb = "";
            font_name = "宋体";
        }
    }

    /// <summary>
    /// One entry read by getDltbAnnText; all four values are kept as the raw XML text, so
    /// OptionStartPos and OptionLength still need parsing wherever they are used.
    /// </summary>
    public class AnnParamer
    {
        public string OptionName
        {
            get;
            set;
        }
        public string OptionStartPos
        {
            get;
            set;
        }
        public string OptionLength
        {
            get;
            set;
        }
        public string OptionFilter
        {
            get;
            set;
        }
    }
}
