/*
 * Area units; AREA_UNITG, AREA_UNIT_G and AREA_UNITM are all aliases of AREA_UNITGQ (0).
 */
namespace Bridador.BaseStat
{
    //面积统计的类型
    public enum AreaUnit
    {
        AREA_UNITG = AREA_UNITGQ, AREA_UNIT_G = AREA_UNITGQ,
        AREA_UNITGQ = 0,
        AREA_UNITMU = 1,
        AREA_UNITM2 = 2,
        AREA_UNITM = AREA_UNITGQ,
    }
}
