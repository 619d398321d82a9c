/*
 * Maps a subject name to a standard subject, which is a section name of the system subject INI
 * file. The section names are read on the first GetName call and kept until Close, so the next
 * call after Close reads the file again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Bridador.Subject;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 标准专题：系统专题配置(SysSubject.ini)的节名即标准专题名，节下为该专题各层的图层名
    /// </summary>
    public class CStdSub
    {
        private List<string> m_lstName = null;

        /// <summary>
        /// 专题的标准名：与某节同名，或补上“专题”后同名(如 权属 -> 权属专题)；没有时为空
        /// </summary>
        public string GetName(string strSubject)
        {
            if (string.IsNullOrWhiteSpace(strSubject))
            {
                return "";
            }
            if (m_lstName == null)
            {
                // A missing file gives an empty list that stays cached, so every name maps to an
                // empty string until Close.
                m_lstName = ReadSections(BridadorSysSubject.GetSysSubjectIni());
            }
            strSubject = strSubject.Trim();
            // An exact, case-insensitive match wins over the match with 专题 appended.
            return m_lstName.FirstOrDefault(s => string.Equals(s, strSubject, StringComparison.OrdinalIgnoreCase))
                ?? m_lstName.FirstOrDefault(s => string.Equals(s, strSubject + "专题", StringComparison.OrdinalIgnoreCase)) ?? "";
        }

        /// <summary>
        /// 释放读入的专题列表
        /// </summary>
        public void Close()
        {
            m_lstName = null;
        }

        private static List<string> ReadSections(string strIni)
        {
            if (!File.Exists(strIni))
            {
                return new List<string>();
            }
            // Only trimmed lines of the form [name] count, and the text between the brackets is
            // trimmed too, so [ 权属专题 ] gives 权属专题.
            return File.ReadAllLines(strIni, Encoding.Default).Select(l => l.Trim())
                .Where(l => l.StartsWith("[") && l.EndsWith("]")).Select(l => l.Substring(1, l.Length - 2).Trim()).ToList();
        }
    }
}
