/*
 * Maps each ReadModel value to Configuration\<name>.xml under the main configuration path, and
 * reads or writes that file with XmlSerializer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    public class ReadConfiguration
    {
        /// <summary>
        /// Returns null when the model type cannot be created or the file is missing, and the
        /// caller casts the result, for example to Identifier. Deserialization errors are not
        /// caught here.
        /// </summary>
        public static object GetObjectFromXmlModel(ReadModel rm)
        {
            object retObj = null;
            string modalName = Enum.GetName(typeof(ReadModel), rm);
            string strModel = string.Format("Bridador.MGAlter.{0}", modalName);
            try
            {
                // The type name Bridador.MGAlter.<enum name> is resolved in the executing
                // assembly, ignoring case. The instance only supplies the type for XmlSerializer.
                retObj = Assembly.GetExecutingAssembly().CreateInstance(strModel, true, BindingFlags.Default, null, null, null, null);
            }
            catch (System.Exception e)
            {
                DebugTool.yDebugStr(string.Format("创建动态转换类型失败: {0}",e.Message));
            }
            
            if (retObj == null)
            {
                return null;
            }
            // For ReadModel.Identifier the path ends in Configuration\Identifier.xml.
            string strXmlPath = string.Format("{0}\\Configuration\\{1}.xml", BaseOperate.GetMainConfigPath(), modalName);
            if (!File.Exists(strXmlPath))
            {
                DebugTool.yDebugStr("文件不存在:" + strXmlPath);
                return null;
            }
            using (StreamReader sr = new StreamReader(strXmlPath))
            {
                XmlSerializer xmlSer = new XmlSerializer(retObj.GetType());
                return xmlSer.Deserialize(sr);
            }
        }
        /// <summary>
        /// Overwrites an existing file only. FileMode.Truncate needs the file to exist, so a
        /// missing file returns false before anything is opened.
        /// </summary>
        public static bool SetXmlModelToFile(ReadModel rm, object obj)
        {
            string modalName = Enum.GetName(typeof(ReadModel), rm);
            string strXmlPath = string.Format("{0}\\Configuration\\{1}.xml", BaseOperate.GetMainConfigPath(), modalName);
            if (!File.Exists(strXmlPath))
            {
                DebugTool.yDebugStr("文件不存在:" + strXmlPath);
                return false;
            }
            using (FileStream fs = new FileStream(strXmlPath, FileMode.Truncate, FileAccess.ReadWrite))
            {
                XmlSerializer xmlSer = new XmlSerializer(obj.GetType());
                xmlSer.Serialize(fs, obj);
            }
            return true;

        }
    }
}
