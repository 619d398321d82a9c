/*
 * Holds DLL, class and function names as three plain public strings.
 */
namespace Bridador.BaseStat
{
    public struct BaseExInfor
    {
        public string strDllName;
        public string strClassName;
        public string strFunName;
    }
}
