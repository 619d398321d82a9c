/*
 * Copies map-layer data into a target database and mirrors the layer into a target map.
 * CopyVectLayer2Map resolves the source class and gets a target class through OpenOrCreateCls. It
 * then collects the OIDs to copy, copies them with BaseClsOper.bridadorClsCopy, and finally adds a
 * layer in the matching group unless one already exists. Results are reported only through strMsg
 * and the debug log; on success strMsg keeps the value passed in.
 */
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    public partial class MergeGdbOper
    {
        /// <summary>
        /// 把矢量图层的数据拷入目标库的同名类(不存在则按源类结构新建，已存在则追加，使各源的同名图层合为一个类)，
        /// 并在目标地图中与源图层所在图层组同名的组(无组时为地图)下加一个挂该类的图层(已有同名图层则不再加)
        /// </summary>
        /// <param name="lyr">源图层</param>
        /// <param name="mapOut">目标地图</param>
        /// <param name="gdbOut">目标库</param>
        /// <param name="strMsg">失败信息</param>
        /// <param name="nSrId">新建类的参考系ID，0 时取源类的</param>
        /// <param name="bClear">是否清除空对象(几何为空的对象不拷贝)</param>
        public static void CopyVectLayer2Map(MapLayer lyr, Map mapOut, DataBase gdbOut, ref string strMsg, int nSrId = 0, bool bClear = false)
        {
            if (lyr == null || mapOut == null || gdbOut == null)
            {
                strMsg = "参数为空！";
                return;
            }
            IVectorCls clsSrc = lyr.GetData() as IVectorCls;
            if (clsSrc == null)
            {
                strMsg = string.Format("图层[{0}]的数据为空！", lyr.Name);
                DebugTool.yDebugStrTime(strMsg);
                return;
            }
            // The class name falls back to the layer name when the source class has none.
            string strClsName = string.IsNullOrEmpty(clsSrc.ClsName) ? lyr.Name : clsSrc.ClsName;
            // A positive nSrId overrides the source reference; 0 or a negative value keeps the
            // source class's own.
            IVectorCls clsDes = OpenOrCreateCls(gdbOut, clsSrc, strClsName, nSrId > 0 ? nSrId : clsSrc.SrID);
            if (clsDes == null)
            {
                strMsg = string.Format("创建类[{0}]失败！", strClsName);
                DebugTool.yDebugStrTime(strMsg);
                return;
            }

            List<long> lstOid = new List<long>();
            foreach (long lOid in BaseClsOper.bridadorGetOidsByExp(clsSrc, null))
            {
                // Object classes have no geometry, so they are never filtered by bClear.
                IGeometry geom = clsSrc is ObjectCls ? null : clsSrc.GetGeometry(lOid);
                // With bClear set, features with a null or empty geometry are left out of the OID
                // list.
                if (bClear && !(clsSrc is ObjectCls) && (geom == null || geom.IsEmpty))
                {
                    continue;
                }
                lstOid.Add(lOid);
            }
            if (!BaseClsOper.bridadorClsCopy(clsDes, clsSrc, lstOid, false, true))
            {
                strMsg = string.Format("拷贝图层[{0}]失败！", lyr.Name);
                DebugTool.yDebugStrTime(strMsg);
                return;
            }

            //目标地图中的位置：源图层所在组的同名组
            GroupLayer grpSrc = lyr.Parent as GroupLayer;
            GroupLayer grpOut = grpSrc == null ? null : BaseMapOper.bridadorMapGetGroupLayer(mapOut, grpSrc.Name);
            // When the source sits in a group but the target map has no group of that name, the
            // lookup falls back to the map as a whole, and the new layer is appended there.
            MapLayer lyrExist = grpOut != null ? BaseMapOper.bridadorMapGetLayer(grpOut, lyr.Name) : BaseMapOper.bridadorMapGetLayer(mapOut, lyr.Name, false);
            if (lyrExist != null)
            {
                // The data has already been appended to the class at this point, so only the extra
                // layer is avoided, not the copy.
                return;
            }
            // Vector layers keep their layer type; any other layer is rebuilt as an object layer.
            MapLayer lyrNew = lyr is VectorLayer ? new VectorLayer(((VectorLayer)lyr).VectorLayerType) : (MapLayer)new ObjectLayer();
            lyrNew.Name = lyr.Name;
            lyrNew.State = lyr.State;
            lyrNew.URL = clsDes.URL;
            lyrNew.AttachData(clsDes);
            if (grpOut != null)
            {
                grpOut.Append(lyrNew);
            }
            else
            {
                mapOut.Append(lyrNew);
            }
        }

        /// <summary>
        /// 打开库中同名同类型的类，没有则按源类的类型、几何类型和字段新建
        /// </summary>
        internal static IVectorCls OpenOrCreateCls(DataBase gdb, IVectorCls clsSrc, string strName, int nSrId)
        {
            IVectorCls clsDes = null;
            // The type checks pick an empty class object of the same kind; other class kinds
            // return null.
            if (clsSrc is AnnotationCls)
            {
                clsDes = new AnnotationCls(gdb);
            }
            else if (clsSrc is ObjectCls)
            {
                clsDes = new ObjectCls(gdb);
            }
            else if (clsSrc is SFeatureCls)
            {
                clsDes = new SFeatureCls(gdb);
            }
            else
            {
                return null;
            }
            // An existing class is reused and returned only if it opens; its fields are not
            // compared with the source's.
            if (gdb.XClsIsExist(clsSrc.ClsType, strName) > 0)
            {
                return clsDes.Open(strName, 0) ? clsDes : null;
            }
            int nRes = 0;
            if (clsDes is AnnotationCls)
            {
                // Annotation and simple-feature classes take nSrId, while an object class is
                // created without one. A simple-feature class also copies the source geometry
                // type.
                nRes = ((AnnotationCls)clsDes).Create(strName, 0, nSrId, clsSrc.Fields);
            }
            else if (clsDes is ObjectCls)
            {
                nRes = ((ObjectCls)clsDes).Create(strName, 0, clsSrc.Fields);
            }
            else
            {
                nRes = ((SFeatureCls)clsDes).Create(strName, ((SFeatureCls)clsSrc).GeomType, 0, nSrId, clsSrc.Fields);
            }
            // A Create result above zero counts as success.
            return nRes > 0 ? clsDes : null;
        }
    }
}
