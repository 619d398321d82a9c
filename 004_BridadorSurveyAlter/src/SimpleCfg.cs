/*
 * Points the base XML configuration class at a file path chosen by the caller, with an empty
 * caption.
 */
namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 配置文件操作
    /// </summary>
    public class SimpleCfg : BaseOper.Config.XmlConfig
    {
        /// <summary>
        /// 地址
        /// </summary>
        public override string XmlPath
        {
            get
            {
                return _xmlPath;
            }
        }
        private string _xmlPath = null;
        /// <summary>
        /// The path is stored as given with no check, and XmlPath returns it unchanged.
        /// </summary>
        public SimpleCfg(string strXmlPath)
        {
            _xmlPath = strXmlPath;
        }
        public override string Caption
        {
            get
            {
                return "";
            }
        }

    }
}
