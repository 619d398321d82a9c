/*
 * Writes objects to XML files and reads them back with XmlSerializer. Failure is reported as false
 * or null together with a DebugTool log line, not as an exception. The two-argument overloads
 * forward to the three-argument ones with nType 0.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 对象与XML文件之间的序列化
    /// </summary>
    public class SerializeOper
    {
        /// <summary>
        /// 把对象写成XML文件，成功返回true
        /// </summary>
        public static bool Serialize(object obj, string strPath)
        {
            return Serialize(obj, strPath, 0);
        }

        /// <summary>
        /// 把对象写成XML文件（nType为序列化方式，0为XML，目前只有XML）
        /// </summary>
        public static bool Serialize(object obj, string strPath, int nType)
        {
            // A null object or an empty path returns false before any directory or file is
            // created.
            if (obj == null || string.IsNullOrEmpty(strPath))
            {
                return false;
            }
            try
            {
                string strDir = Path.GetDirectoryName(strPath);
                // Missing parent directories are created. A bare file name gives an empty
                // directory, so this step is skipped.
                if (!string.IsNullOrEmpty(strDir) && !Directory.Exists(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                // Passing false overwrites any existing file, and UTF8Encoding(false) writes no
                // byte-order mark.
                using (StreamWriter writer = new StreamWriter(strPath, false, new System.Text.UTF8Encoding(false)))
                {
                    // The serializer is built from the object's runtime type, so reading the file
                    // back needs that same type.
                    new XmlSerializer(obj.GetType()).Serialize(writer, obj);
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("序列化失败:" + strPath + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 从XML文件读出对象，失败返回null
        /// </summary>
        public static object DeSerialize(Type type, string strPath)
        {
            return DeSerialize(type, strPath, 0);
        }

        /// <summary>
        /// 从XML文件读出对象（nType为序列化方式，0为XML），失败返回null
        /// </summary>
        public static object DeSerialize(Type type, string strPath, int nType)
        {
            // A missing file returns null without a log line, while parse errors below are logged.
            if (!File.Exists(strPath))
            {
                return null;
            }
            try
            {
                // The true flag detects the encoding from a byte-order mark and otherwise reads
                // UTF-8, which matches the mark-less files Serialize writes.
                using (StreamReader reader = new StreamReader(strPath, true))
                {
                    return new XmlSerializer(type).Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("反序列化失败:" + strPath + " " + ex.Message);
                return null;
            }
        }
    }
}
