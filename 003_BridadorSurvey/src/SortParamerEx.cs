/*
 * Holds settings like SortParamer's, but with one name pair plus strBaseFldName and a bMessageBox
 * flag; its constructor gives every property a starting value.
 */
namespace Bridador.Survey
{
    public class SortParamerEx
    {
        public string strLyrName { get; set; }
        public string strFldName { get; set; }
        public string strBaseFldName { get; set; }
        public string strPrefix { get; set; }
        public string strPostfix { get; set; }
        public int iStep { get; set; }
        public int iLength { get; set; }
        public int iStartPos { get; set; }
        public int iBHLength { get; set; }
        public int Index { get; set; }
        public int Ins { get; set; }
        public bool bMessageBox { get; set; }
        /// <summary>
        /// Strings start empty rather than null, so string methods on them need no null check; the
        /// integer lines restate the default zero, and bMessageBox alone starts true.
        /// </summary>
        public SortParamerEx()
        {
            strLyrName = "";
            strFldName = "";
            strBaseFldName = "";
            strPrefix = "";
            strPostfix = "";
            iStartPos = 0;
            iLength = 0;
            iBHLength = 0;
            Index = 0;
            Ins = 0;
            iStep = 0;
            bMessageBox = true;
        }
    }
}
