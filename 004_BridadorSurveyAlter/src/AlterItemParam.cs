/*
 * Carries the settings for one change comparison: a change number, named vector classes, a
 * label-field map, a display name and a filter expression, passed from the view controls to their
 * panes.
 */
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GISControl;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.SurveyAlter
{
    public class AlterItemParam
    {
        public long lAlterNum;
        public Dictionary<string, IVectorCls> dicVectCls = null;
        public Dictionary<string, string> dicLyrLabFld = null;
        public string strAlterName = null;
        public string strFilterExpress = null;
        /// <summary>
        /// Starts with empty dictionaries so callers can add entries without null checks.
        /// </summary>
        public AlterItemParam()
        {
            dicVectCls = new Dictionary<string, IVectorCls>();
            dicLyrLabFld = new Dictionary<string, string>();
        }
        /// <summary>
        /// Stores the references as given, so caller and receiver share the same dictionaries;
        /// dicLyrLabFld stays null unless passed.
        /// </summary>
        public AlterItemParam(long lAlterNumIn, Dictionary<string, IVectorCls> dicVectClsIn, string strAlterNameIn, string strFilterExpressIn, Dictionary<string, string> dicLyrLabFldIn = null)
        {
            lAlterNum = lAlterNumIn;
            dicVectCls = dicVectClsIn;
            strAlterName = strAlterNameIn;

            strFilterExpress = strFilterExpressIn;
            dicLyrLabFld = dicLyrLabFldIn;
        }
    }
}
