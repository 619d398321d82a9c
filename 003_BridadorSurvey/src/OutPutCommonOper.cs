/*
 * Reads a vector conversion XML file whose root holds VctConv child elements, each tagged by a
 * category attribute. One method returns the datamark attribute for a given category, and the
 * other lists the categories present. Both scan only the root's direct VctConv children, in
 * document order, and share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MapGIS.GeoDataBase;
using MapGIS.RasAnalysis;
using System.Xml.Linq;

namespace Bridador.Survey
{
    public class OutPutCommonOper
    {
        //获取矢量数据拼写标志
        public static string GetVctdatamark(string strVctCfgPath, string strCategory)
        {
            string strValue = null;
            // Load throws if the file is missing or is not valid XML, because this method does no
            // existence check.
            XElement oVctXml = XElement.Load(strVctCfgPath);
            IEnumerable<XElement> items = oVctXml.Elements("VctConv");
            foreach (XElement item in items)
            {
                // Casting a missing attribute to string gives null, so elements without a category
                // are skipped.
                object objValue = (string)item.Attribute("category");
                if (objValue == null)
                    continue;
                if (objValue.ToString() != strCategory)
                    continue;
                objValue = (string)item.Attribute("datamark");
                // A matching element without datamark does not end the search, so a later element
                // with the same category can still supply it; if none does, the result is null.
                if (objValue == null)
                    continue;
                strValue = objValue.ToString();
                break;
            }
            return strValue;
        }
        public static List<string> GetVctCategorys(string strVctCfgPath)
        {
            List<string> cats = new List<string>();
            // A missing file gives an empty list rather than an exception.
            if (!File.Exists(strVctCfgPath))
            {
                
                return cats;
            }
            XElement oVctXml = XElement.Load(strVctCfgPath);
            if (oVctXml == null)
            {
                return cats;
            }
            IEnumerable<XElement> items = oVctXml.Elements("VctConv");
            if (items == null)
            {
                return cats;
            }
            foreach (XElement item in items)
            {
                object objValue = (string)item.Attribute("category");
                if (objValue == null)
                    continue;
                // Duplicate categories are kept, once for each element.
                cats.Add(objValue.ToString());
            }
            return cats;
        }
    }
}
