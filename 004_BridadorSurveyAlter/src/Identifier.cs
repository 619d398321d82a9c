/*
 * Defines the XML models for the numbering rules read from Identifier.xml. The root holds the
 * CREATE statement for the max-index table and a list of per-layer rules, and each rule has an
 * ordered list of parts.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 编号规则
    /// </summary>
    [XmlRoot("Identifier")]
    public class Identifier
    {
        private string _sql;
        /// <summary>
        /// CreateSql holds the SQL that AutoNumber runs when ZRZY_MAXINDEX cannot be opened.
        /// </summary>
        [XmlAttribute("CreateSql")]
        public string SQL
        {
            get
            {
                return _sql;
            }
            set
            {
                _sql = value;
            }
        }

        /// <summary>
        /// Get-only: XmlSerializer fills this existing list, and AddIdentifierInfo appends to the
        /// same list.
        /// </summary>
        [XmlArray("IdentifierInfos"), XmlArrayItem("IdentifierInfo")]
        public List<IdentifierInfo> IdentifierInfos
        {
            get
            {
                return _listIdentifierInfo;
            }
        }

        public void AddIdentifierInfo(IdentifierInfo info)
        {
            _listIdentifierInfo.Add(info);
        }

        private List<IdentifierInfo> _listIdentifierInfo = new List<IdentifierInfo>();
    }

    [XmlRoot("IdentifierInfo")]
    public class IdentifierInfo
    {
        private bool _bEnabled;
        private string _strCategory;
        private string _strLayerName;
        private string _strNoFieldName;
        private string _strWhere;
        private int _iBHLen;
        [XmlAttribute("Enabled")]
        public bool Enabled
        {
            get
            {
                return _bEnabled;
            }
            set
            {
                _bEnabled = value;
            }
        }
        [XmlAttribute("Category")]
        public string Category
        {
            get
            {
                return _strCategory;
            }
            set
            {
                _strCategory = value;
            }
        }
        /// <summary>
        /// AutoNumber applies a rule only when this value equals the layer name it is given.
        /// </summary>
        [XmlAttribute("LayerName")]
        public string LayerName
        {
            get
            {
                return _strLayerName;
            }
            set
            {
                _strLayerName = value;
            }
        }
        /// <summary>
        /// Field that receives the finished number. AutoNumber also scans this field for existing
        /// maxima and uses it as the returned key.
        /// </summary>
        [XmlAttribute("NoFieldName")]
        public string NoFieldName
        {
            get
            {
                return _strNoFieldName;
            }
            set
            {
                _strNoFieldName = value;
            }
        }
        /// <summary>
        /// SQL condition that is joined with and to the prefix match when existing numbers are
        /// scanned.
        /// </summary>
        [XmlAttribute("Where")]
        public string Where
        {
            get
            {
                return _strWhere;
            }
            set
            {
                _strWhere = value;
            }
        }
        [XmlAttribute("BHLen")]
        public int BHLen
        {
            get
            {
                return _iBHLen;
            }
            set
            {
                _iBHLen = value;
            }
        }
        /// <summary>
        /// Parts are joined in list order, and the sum of their QueryLength values is the required
        /// length of a number.
        /// </summary>
        [XmlArray("Parts"), XmlArrayItem("Part")]
        public List<PartInfo> PartInfos
        {
            get
            {
                return _listPartInfo;
            }
        }

        public void AddPartInfo(PartInfo info)
        {
            _listPartInfo.Add(info);
        }

        private List<PartInfo> _listPartInfo = new List<PartInfo>();
    }
}
