/*
 * Carries one set of settings as plain auto-properties with no logic; nothing assigns defaults, so
 * strings start null and integers zero until a caller sets them.
 */
namespace Bridador.Survey
{
    public class SortParamer
    {
        public string strSrcLyrName { get; set; }
        public string strSrcFldName { get; set; }
        public string strSpaLyrName { get; set; }
        public string strSpaFldName { get; set; }
        public string strPrefix { get; set; }
        public string strPostfix { get; set; }
        public int iStep { get; set; }
        public int iLength { get; set; }
        public int iStartPos { get; set; }
        public int iBHLength { get; set; }
        public int Index { get; set; }
        public int Ins { get; set; }
    }
}
