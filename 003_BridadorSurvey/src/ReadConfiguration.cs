/*
 * Loads and saves configuration objects as XML files named after a ReadModel value, in the
 * Configuration folder under the main config path. Loading first creates an instance of the
 * matching class by reflection, only to learn the type for XmlSerializer. It then returns the
 * deserialized object, or null when the type or the file is missing. Saving overwrites an existing
 * file and returns false when the file is absent.
 */
using System;
using Bridador.BaseOper;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace Bridador.Survey
{
    public class ReadConfiguration
    {
        //根据枚举类型，得到当前调用的类型，反射成对象，再进行读取
        public static object GetObjectFromXmlModel(ReadModel rm)
        {
            object obj = null;
            string strObj = Enum.GetName(typeof(ReadModel), rm);
            // The enum name must match a class in Bridador.MGAlter in this assembly with a public
            // parameterless constructor, or null is returned.
            string className = string.Format("Bridador.MGAlter.{0}", strObj);
            try
            {
                // Class names match case-insensitively; a failure is logged and yields null.
                obj = Assembly.GetExecutingAssembly().CreateInstance(className,
                    true, System.Reflection.BindingFlags.Default, null, null, null, null);
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(string.Format("创建动态转换类型失败: {0}", ex.Message));
            }

            if (obj == null) return null;

            string path = string.Format("{0}\\Configuration\\{1}.xml", BaseOperate.GetMainConfigPath(), strObj);
            if (!File.Exists(path))
            {
                DebugTool.yDebugStr("文件不存在:"+path);
                return null;
            }

            using (StreamReader sr = new StreamReader(path))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // A file that contains a DTD makes reading throw instead of being processed, and
                // no external resources are resolved.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(sr, settings))
                {
                    XmlSerializer xs = new XmlSerializer(obj.GetType());
                    return xs.Deserialize(reader);
                }
            }
        }

        //设置xml文件，根据模型
        public static bool SetXmlModelToFile(ReadModel rm, Object obj)
        {
            string strObj = Enum.GetName(typeof(ReadModel), rm);
            string path = string.Format("{0}\\Configuration\\{1}.xml", BaseOperate.GetMainConfigPath(), strObj);
            if (!File.Exists(path))
            {
                DebugTool.yDebugStr("文件不存在:" + path);
                return false;
            }

            // Truncate needs an existing file, hence the check above; the old contents are
            // discarded before the new object is written.
            using (FileStream fs = new FileStream(path, FileMode.Truncate, FileAccess.ReadWrite))
            {
                XmlSerializer xs = new XmlSerializer(obj.GetType());
                xs.Serialize(fs, obj);
            }
            return true;
        }
    }
}
