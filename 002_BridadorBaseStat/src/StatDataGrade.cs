/*
 * Data levels numbered 0 to 4, rising from village to province.
 */
namespace Bridador.BaseStat
{
    public enum StatDataGrade
    {
        Village_Data = 0,
        Town_Data = 1,
        Country_Data = 2,
        City_Data = 3,
        Province_Data = 4,
        /// <summary>
        /// STAT_PRO equals 4, and STAT_VILLAGE and VillageGrade both equal 0.
        /// </summary>
        STAT_PRO = Province_Data, STAT_VILLAGE = Village_Data, VillageGrade = Village_Data
    }
}
