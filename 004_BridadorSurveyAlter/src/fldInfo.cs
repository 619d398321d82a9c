/*
 * Stores a field's name, type text and length as public fields set by the constructor.
 */
namespace Bridador.SurveyAlter
{
    public class fldInfo
    {
        public string m_fldName;
        public string m_fldType;
        public int m_fldLen;
        public fldInfo(string fldName, string fldType, int fldLen)
        {
            m_fldName = fldName;
            m_fldType = fldType;
            m_fldLen = fldLen;
        }
    }
}
