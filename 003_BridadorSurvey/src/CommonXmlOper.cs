/*
 * Checks an XML file against the DTD it declares and reports the result as text, where an empty
 * string means the file passed. Empty or missing paths return a message at once. Validation
 * messages from the reader's handler are concatenated without separators, while a parse error
 * thrown during reading returns only the exception text, dropping any messages gathered before it.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 用于描述类  CommonXmlOper 的逻辑实现类。
    /// 
    /// 说明：
    ///     1、不修改此文件中的类名；
    /// </summary>
    public static class CommonXmlOper
    {
        /// <summary>
        /// 检验xml文件是否符合dtd规范
        /// </summary>
        /// <param name="strXmlFilePath">xml文件路径</param>
        public static string ValidXmlByDTD(string strXmlFilePath)
        {
            string strResult;
            if (string.IsNullOrEmpty(strXmlFilePath))
            {
                strResult = "传入的文件路径为空!";
                return strResult;
            }
            if (!File.Exists(strXmlFilePath))
            {
                strResult = string.Format("传入的文件路径【{0}】不存在!",strXmlFilePath);
                return strResult;
            }
            //保存检验失败原因
            StringBuilder sb = new StringBuilder();
            //XML设置dtd文档验证 以及检验后产生的事件
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Parse;
            // With a handler attached, DTD validation errors are passed to it instead of being
            // thrown, so reading continues past them.
            settings.ValidationType = ValidationType.DTD;
            //检验后产生的事件
            settings.ValidationEventHandler += (ss,ee) => {
                sb.AppendFormat("{0}", ee.Message);
            };
            using (XmlReader reader = XmlReader.Create(strXmlFilePath, settings))
            {
                try
                {
                    //Read()方法会读取整个文档，在这个过程中如果有错误就会抛出异常
                    while (reader.Read())
                    {
                    }
                }
                catch (Exception ex)
                {
                    strResult = "异常：" + ex.Message;
                    return strResult;
                }
            }
            strResult= sb.ToString();
            return strResult;
        }
    }
}
