/*
 * Describes a stat routine by DLL, class and function strings, with field name, type and length
 * lists and per-layer data.
 */
using System.Collections.Generic;
using System.Collections;

namespace Bridador.BaseStat
{
    public struct StatInfor
    {
        public string strDllName;
        public string strClassName;
        public string strFunName;

        public List<string> listFldName;
        public List<string> listFldType;
        /// <summary>
        /// Field lengths and point lengths are kept as strings, not integers.
        /// </summary>
        public List<string> listnFldLen;
        public List<string> listnPointLen;

        public List<string> listLays; //图层的名称
        public List<Hashtable> listhts;
        public Dictionary<string, string> dicLay2Sql; //图层对应的sql语句
    }
}
