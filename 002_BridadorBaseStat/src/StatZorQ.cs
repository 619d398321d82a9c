/*
 * Values start at 1, so the default value 0 names no member.
 */
namespace Bridador.BaseStat
{
    //统计的类型包括：权属统计、其他专项统计、混合统计
    public enum StatZorQ
    {
        STAT_TYPE_ZL = 1, //农业统计（图斑图层统计）
        STAT_TYPE_QS = 2,  //土地统计（权属统计）
        STAT_TYPE_ALL = 3,   //混合统计（图斑和权属图层统计）
        /// <summary>
        /// Alias of STAT_TYPE_ZL, value 1.
        /// </summary>
        StatZorQ_TDLY = STAT_TYPE_ZL
    }
}
