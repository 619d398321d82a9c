/*
 * Has the same three string fields as BaseExInfor, but is a separate type.
 */
namespace Bridador.BaseStat
{
    public struct SpecialTbliInfor
    {
        public string strDllName;
        public string strClassName;
        public string strFunName;
    }
}
