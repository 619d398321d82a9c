/*
 * Adds parcels from the tool's edit region. Its line source is the region boundaries, converted
 * into a temporary arc class. Oper runs the base operation and then frees that temporary class and
 * its database, whatever the result.
 */
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 新增宗地(区域)
    /// </summary>
    public class AO_MG_AddZDByReg : AO_MG_AddZDBase
    {
        DataBase dbTemp = null;
        public AO_MG_AddZDByReg()
        {
            m_bShowProgress = false;
        }

        protected override bool GetJXLine()
        {
            SFeatureCls m_sfclsReg = GApp.g_iaTool._sfclsReg;
            // dbTemp receives the temporary database by reference. Oper frees it after the base
            // operation returns.
            m_JXLineSfcls = BaseClsOper.bridadorOpenTempSFCls(MapGIS.GeoObjects.GeomType.eGeoArc, new MapGIS.GeoObjects.Att.Fields(), ref dbTemp);
            if (!BaseClsOper.bridadorGetSFClsLineFromReg(m_sfclsReg, m_JXLineSfcls, null, false))
            {
                strErrorContent = "解析编辑区转弧段失败!";
                return false;
            }
            return true;
        }

        public override bool Oper(int iOperCode)
        {
            var b = base.Oper(iOperCode);
            BaseClsOper.bridadorFreeTempCls(m_JXLineSfcls, dbTemp);
            return b;
        }
    }
}
