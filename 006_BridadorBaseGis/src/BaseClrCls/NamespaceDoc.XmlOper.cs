namespace Bridador.BaseClrCls.XmlOper
{
    /// <summary>
    /// XML操作命名空间(调用方只引用命名空间，未使用其中的类型)
    /// </summary>
    public static class NamespaceDoc
    {
    }
}
