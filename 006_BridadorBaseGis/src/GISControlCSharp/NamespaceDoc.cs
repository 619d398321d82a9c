namespace Bridador.GISControlCSharp
{
    /// <summary>
    /// 地图控件的 C# 扩展(调用方只引用命名空间，未使用其中的类型)
    /// </summary>
    public static class NamespaceDoc
    {
    }
}
