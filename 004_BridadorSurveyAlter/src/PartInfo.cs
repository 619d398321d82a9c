/*
 * Holds the settings of one Part element for XmlSerializer, with no other logic or shared state.
 * Each of the seven public properties reads and writes its own private field and maps to an XML
 * attribute of the same name.
 */
namespace Bridador.SurveyAlter
{
    /// <summary>
    /// The root element is named Part, not after the class.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("Part")]
    public class PartInfo
    {
        

        #region 字段

        /// <summary>
        /// When an attribute is missing on read, its field keeps this default: false here, 0 for
        /// the length, null for the strings.
        /// </summary>
        bool _bAutoNumber = false;

        int _iQueryLength = 0;

        /// <summary>
        /// A string field left null is written with no attribute at all.
        /// </summary>
        string _strQueryLayerName;

        string _strQueryType;

        string _strFilter;

        string _strQueryFieldName;

        string _value;

       

        #endregion

        #region 属性

        [System.Xml.Serialization.XmlAttribute("AutoNumber")]
        public bool AutoNumber
        {
            get { return _bAutoNumber; }
            set { _bAutoNumber = value; }
        }

        /// <summary>
        /// A non-numeric QueryLength in the XML makes deserialization throw rather than fall back
        /// to 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("QueryLength")]
        public int QueryLength
        {
            get { return _iQueryLength; }
            set { _iQueryLength = value; }
        }

        [System.Xml.Serialization.XmlAttribute("QueryLayerName")]
        public string QueryLayerName
        {
            get { return _strQueryLayerName; }
            set { _strQueryLayerName = value; }
        }

        [System.Xml.Serialization.XmlAttribute("QueryType")]
        public string QueryType
        {
            get { return _strQueryType; }
            set { _strQueryType = value; }
        }

        [System.Xml.Serialization.XmlAttribute("Filter")]
        public string Filter
        {
            get { return _strFilter; }
            set { _strFilter = value; }
        }

        [System.Xml.Serialization.XmlAttribute("QueryFieldName")]
        public string QueryFieldName
        {
            get { return _strQueryFieldName; }
            set { _strQueryFieldName = value; }
        }

        [System.Xml.Serialization.XmlAttribute("Value")]
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        #endregion
    }
}
