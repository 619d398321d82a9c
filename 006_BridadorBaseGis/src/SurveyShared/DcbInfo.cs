/*
 * Describes, for XML serialization, how a dialog ties a configured map layer and its key to an
 * entry table and its key, and lists the dialog's controls. The root element is "Dcb", the scalar
 * values are attributes, and the controls sit as "Control" items under "Controls". Callers look up
 * a single control either by its Tag or by its Sfcls value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Bridador {
    /// <summary>
    /// 数据表对应布局
    /// </summary>
    [XmlRoot("Dcb")]
    public class DcbInfo {
        #region Ziduan
        private string _name;
        /// <summary>
        /// 对话框名称
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("name")]
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        private string _layer;
        /// <summary>
        /// 配置图层
        /// </summary>
        [XmlAttribute("layer")]
        public string Layer {
            get { return _layer; }
            set { _layer = value; }
        }

        private string _lyrkey;
        /// <summary>
        /// 配置图层关键字
        /// </summary>
        [XmlAttribute("lyrkey")]
        public string LayerKey {
            get { return _lyrkey; }
            set { _lyrkey = value; }
        }

        private string _tbl;
        /// <summary>
        /// 录入表
        /// </summary>
        [XmlAttribute("tbl")]
        public string Tbl {
            get { return _tbl; }
            set { _tbl = value; }
        }

        private string _tblkey;
        /// <summary>
        /// 录入表关键字
        /// </summary>
        [XmlAttribute("tblkey")]
        public string TblKey {
            get { return _tblkey; }
            set { _tblkey = value; }
        }

        /// <summary>
        /// Both lookups below enumerate this list, so it must be set, by deserialization or by
        /// assignment, before either is called.
        /// </summary>
        private List<ControlInfo> _info;
        /// <summary>
        /// 数据列表
        /// </summary>
        [XmlArray("Controls"), XmlArrayItem("Control")]
        public List<ControlInfo> Info {
            get { return _info; }
            set { _info = value; }
        }

        /// <summary>
        /// Compares Tag with string equality and returns the first match in list order, so later
        /// duplicates are never returned; yields null when nothing matches.
        /// </summary>
        public ControlInfo this[string name] {
            get {
                List<ControlInfo> infos = _info.Where(g => g.Tag == name).ToList();
                if (infos != null && infos.Count() > 0) {
                    return infos[0];
                }
                return null;
            }
        }
        /// <summary>
        /// Follows the same first-match-or-null rule as the indexer, but compares each control's
        /// Sfcls with the given field name.
        /// </summary>
        public ControlInfo getControlInfoBySfclsField(string strSfclsFld)
        {
            List<ControlInfo> infos = _info.Where(g => g.Sfcls == strSfclsFld).ToList();
            if (infos != null && infos.Count() > 0)
            {
                return infos[0];
            }
            return null;
        }
        #endregion
    }
}
