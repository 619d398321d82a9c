namespace Bridador.BaseOper
{
    /// <summary>
    /// 属性检查结果的类别
    /// </summary>
    public enum ATTCHECKTYPE
    {
        /// <summary>错误：检查不通过</summary>
        Error,
        /// <summary>提示：可通过</summary>
        Tip
    }

    /// <summary>
    /// 调平时地块面积的来源
    /// </summary>
    public enum EnumAreaCalcType
    {
        /// <summary>取属性 mpArea</summary>
        mpArea_Type,
        /// <summary>按椭球面计算</summary>
        EllipseA_Type
    }

    /// <summary>
    /// 面积调平方法
    /// </summary>
    public enum EnumBalanceType
    {
        /// <summary>按面积比例分摊</summary>
        Bal_AreaScale,
        /// <summary>按最小单位逐步调整</summary>
        Bal_DtolStep
    }

    /// <summary>
    /// 字段名转换方向(按配置的 srcfield / stdfield)
    /// </summary>
    public enum EnumFldCovertType
    {
        /// <summary>中文名改为标准(英文)名</summary>
        ChToEn,
        /// <summary>标准(英文)名改为中文名</summary>
        EnToCh
    }
}
