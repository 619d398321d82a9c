/*
 * Copies the annotations of an annotation class that match a filter expression into a temporary
 * annotation class; a null class, or a result that is not an AnnotationCls, gives null.
 */
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;

namespace Bridador.Survey
{
    public partial class OutPutVector
    {
        /// <summary>
        /// 把注记类中满足条件的注记拷入临时注记类；失败返回 null
        /// </summary>
        private static AnnotationCls GetAnnoFromAnnoCls(AnnotationCls acls, string strFilter)
        {
            if (acls == null)
            {
                return null;
            }
            return BaseClsOper.bridadorGetTempClsFromCls(acls, strFilter) as AnnotationCls;
        }
    }
}
