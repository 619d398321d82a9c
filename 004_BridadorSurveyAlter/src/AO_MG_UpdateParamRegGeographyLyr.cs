/*
 * Specializes the inherited geography-layer parameter update tool for region layers; its only
 * member, SetGeoTyp, fixes the inherited geoTyp field to region geometry.
 */
using Bridador.UI;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using Bridador.UI.PropertySetForMGDB;
using Bridador.GeoSqlite3;
using MapGIS.GISControl;
using System.Windows.Forms;
using Bridador.DataCheck.AK;
using Bridador.Code;
using Bridador.SurveyAO.ImportStyle;
using Bridador.BaseAlter;
using Bridador.ItemProperty;
using Bridador.ItemProp.ZSD;
using Bridador.Repository;
using Bridador.Repository.Entities;
using Bridador.SurveyAlter.Common;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 更改区划层属性的 工具
    /// </summary>
    public sealed class AO_MG_UpdateParamRegGeographyLyr : AO_MG_UpdateParamGeographyLyr
    {
        /// <summary>
        /// Takes no input and sets the same value on every call, so repeated calls are harmless.
        /// </summary>
        public override void SetGeoTyp()
        {
            // geoTyp is declared in the base class, not in this one.
            geoTyp = MapGIS.GeoObjects.GeomType.GeomReg;
        }
    }
}
