/*
 * Holds the list of DcbInfo entries read from a DcbConfig XML root and finds entries in it by name
 * or by layer. Each lookup scans the list in order and returns the first match, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    [XmlRoot("DcbConfig")]
    public class DcbConfig
    {
        /// <summary>
        /// XmlSerializer fills this get-only list through its Add method, so the list must already
        /// exist, which the field initializer ensures; each Dcb element becomes one entry.
        /// </summary>
        [XmlArray("Dcbs")]
        [XmlArrayItem("Dcb")]
        public List<DcbInfo> Info
        {
            get
            {
                return _dcbInfo;
            }
        }
        List<DcbInfo> _dcbInfo = new List<DcbInfo>();
        /// <summary>
        /// Name takes priority: Layer is searched only when no entry has the given Name.
        /// </summary>
        public DcbInfo this[string name]
        {
            get
            {
                List<DcbInfo> tempDcbInfo = _dcbInfo.Where(g => g.Name == name).ToList();
                if (tempDcbInfo == null || tempDcbInfo.Count == 0)
                {
                    tempDcbInfo = _dcbInfo.Where(g => g.Layer == name).ToList();
                }
                if (tempDcbInfo != null && tempDcbInfo.Count() > 0)
                {
                    return tempDcbInfo[0];
                }
                return null;
            }
        }
        public DcbInfo getItemByLayerName(string strLayerAtt)
        {
            List<DcbInfo> tempDcbInfo = _dcbInfo.Where(g => g.Layer == strLayerAtt).ToList();
            if (tempDcbInfo != null && tempDcbInfo.Count() > 0)
            {
                return tempDcbInfo[0];
            }
            return null;
        }
    }
}
