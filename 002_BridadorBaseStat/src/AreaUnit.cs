namespace Bridador.BaseStat
{
    //面积统计的类型
    public enum AreaUnit
    {
        /// <summary>
        /// Values are stored as integers; keep the numbers fixed when adding units.
        /// </summary>
        AREA_UNITGQ = 0,
        AREA_UNITMU = 1,
        AREA_UNITM2 = 2,
    }
}
