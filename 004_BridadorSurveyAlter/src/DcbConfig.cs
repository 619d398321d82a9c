/*
 * Holds the Dcb entries read under the DcbConfig XML root and finds one entry by name or by layer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Bridador.SurveyAlter
{
    [XmlRoot("DcbConfig")]
    public class DcbConfig
    {
        /// <summary>
        /// The list has no setter; XmlSerializer adds the deserialized Dcb elements to this
        /// existing instance.
        /// </summary>
        [XmlArray("Dcbs"), XmlArrayItem("Dcb")]
        public List<DcbInfo> Info
        {
            get
            {
                return _dcbInfo;
            }
        }

        /// <summary>
        /// Looks up by Name first and, only if no entry has that name, by Layer. Returns the first
        /// match or null.
        /// </summary>
        public DcbInfo this[string name]
        {
            get
            {
               var qry= _dcbInfo.Where(g => g.Name == name).ToList();
               if (qry == null || qry.Count == 0)
               {
                   qry = _dcbInfo.Where(g => g.Layer == name).ToList();
               }
                if (qry != null && qry.Count() > 0)
                {
                    return qry[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Matches on Layer only and returns the first match or null.
        /// </summary>
        public DcbInfo getItemByLayerName(string strLayerAtt)
        {
            var qry = _dcbInfo.Where(g => g.Layer == strLayerAtt).ToList();
            if (qry != null && qry.Count() > 0)
            {
                return qry[0];
            }
            return null;
        }
        private List<DcbInfo> _dcbInfo = new List<DcbInfo>();
    }
    
}
