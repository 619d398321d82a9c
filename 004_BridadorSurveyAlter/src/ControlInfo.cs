/*
 * Maps one XML element onto seven string properties for XmlSerializer. Each property only stores
 * or returns its private field, so every value stays as raw attribute text with no parsing or
 * checking.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// When serialized as the document root, the element is named Control rather than after the
    /// class.
    /// </summary>
    [XmlRoot("Control")]
    public class ControlInfo
    {
        /// <summary>
        /// Backing fields start as null, and any attribute absent from the XML leaves its field
        /// null.
        /// </summary>
        private string _tag;
        private string _sfcls;
        private string _table;
        private string _trans;
        private string _must;
        private string _height;
        private string _tbglfld;

        [XmlAttribute("tag")]
        public string Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        [XmlAttribute("sfcls")]
        public string Sfcls
        {
            get
            {
                return _sfcls;
            }
            set
            {
                _sfcls = value;
            }
        }

        /// <summary>
        /// The property name differs from the XML attribute name, so code and markup spell this
        /// value differently.
        /// </summary>
        [XmlAttribute("table")]
        public string TableFld
        {
            get
            {
                return _table;
            }
            set
            {
                _table = value;
            }
        }

        [XmlAttribute("trans")]
        public string Trans
        {
            get
            {
                return _trans;
            }
            set
            {
                _trans = value;
            }
        }

        [XmlAttribute("must")]
        public string Must
        {
            get
            {
                return _must;
            }
            set
            {
                _must = value;
            }
        }

        /// <summary>
        /// Height is kept as text like the others, so callers that need a number must convert it
        /// themselves.
        /// </summary>
        [XmlAttribute("height")]
        public string Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        [XmlAttribute("tbglfld")]
        public string Tbglfld
        {
            get
            {
                return _tbglfld;
            }
            set
            {
                _tbglfld = value;
            }
        }
    }
}
