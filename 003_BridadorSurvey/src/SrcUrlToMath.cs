/*
 * Builds a caption from a source URL out of the data name from BaseUrlOper.GetDataNameByUrl plus
 * an optional prefix and postfix, and ToString then returns that caption.
 */
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    public class SrcUrlToMath
    {
        public string StrDesName
        {
            get { return m_Catption; }
            // Setting StrDesName changes only the caption field; StrShowName, which ToString
            // returns, keeps its earlier value.
            set { m_Catption = value; }
        }
        public string SrcUrl { get; set; }

        string m_Catption = "空模板图层";
        public string StrShowName = "空模板图层";
        public SrcUrlToMath()
        {
        }
        public SrcUrlToMath(string srcUrl, string desPrefix, string desPostfix)
        {
            // A null or empty URL leaves SrcUrl null and both names at their default text.
            if (!string.IsNullOrEmpty(srcUrl))
            {
                SrcUrl = srcUrl;
                m_Catption = Bridador.BaseGisOper.BaseUrlOper.GetDataNameByUrl(this.SrcUrl);
                if (!string.IsNullOrEmpty(desPrefix))
                {
                    // For example, prefix "new_", postfix "_v2" and data name "roads" give
                    // "new_roads_v2".
                    m_Catption = desPrefix + m_Catption;
                }
                if (!string.IsNullOrEmpty(desPostfix))
                {
                    m_Catption += desPostfix;
                }
                StrShowName = m_Catption;
            }
        }
        public override string ToString()
        {
            return this.StrShowName;
        }

    }
}
