/*
 * Oper returns true straight away, so running this step reads no parameters and changes no layer;
 * the constructor only turns off the progress display.
 */
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using Bridador.GeoSqlite3;

namespace Bridador.SurveyAlter
{
    //赋 区域代码 值类
    public class AO_MG_EvaRegion :MG_AlterOper
    {

        /// <summary>
        /// 赋 区号 码类
        /// </summary>
        public AO_MG_EvaRegion()
        {
            this.m_bShowProgress = false;
        }
        
        public override bool Oper(int iOperCode)
        {
            return true;
        }



    }
}
