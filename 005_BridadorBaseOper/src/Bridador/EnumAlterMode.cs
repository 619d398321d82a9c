namespace Bridador
{
    /// <summary>
    /// 变更模式
    /// </summary>
    public enum EnumAlterMode
    {
        /// <summary>
        /// 全县变更
        /// </summary>
        Country,
        /// <summary>
        /// 分乡镇变更
        /// </summary>
        VillTown
    }
}
