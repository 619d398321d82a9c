/*
 * Maps the seven attributes of an XML Control element to string properties through XmlSerializer.
 * Each property is a plain get and set over its private field, with no parsing or checks, so
 * values such as height stay text and an absent attribute reads as null.
 */
using System.Xml.Serialization;
namespace Bridador
{
    [XmlRoot("Control")]
    public class ControlInfo
    {
        private string _tag;

        private string _sfcls;

        private string _table;

        private string _trans;

        private string _must;

        private string _height;

        private string _tbglfld;
        /// <summary>
        /// XML attribute names are case-sensitive; a file that spells one differently leaves that
        /// property null without any error.
        /// </summary>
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
        /// The C# name differs from the attribute: XML table maps to TableFld, so stored files must
        /// match the attribute string, not the property name.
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
