/*
 * Rebuilds the pre-change state of the land parcels (地类图斑) inside the current change boundary. It
 * reads the boundary's OID and action id from GApp.alterBoundInfo, opens the boundary layer to get
 * its polygon, and queries the parcel layer for features that intersect it and have FROM_STATEID
 * equal to that action id. Matching features are copied into a temporary class kept in
 * GApp.g_iaTool._sfcls_temp6x, and each copy is clipped to the boundary. AO_MG_LoadTempDataOper
 * later reads that shared class. Failures set strErrorContent and return false, and layers opened
 * here are closed at the END label.
 */
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.BaseOper;



namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 加载变更范围前图别
    /// </summary>
    public  class AO_MG_LoadAlterBef : MG_AlterOper
    { 
       /// <summary>
       /// Returns true only when the temporary class ends up holding at least one feature;
       /// iOperCode is not read.
       /// </summary>
       public override bool Oper(int iOperCode)
       {
           // The checks up to the action id return directly because nothing has been opened yet;
           // failures after that point jump to END so the opened layers are released.
           if (mg_contextObj == null)
           {
               strErrorContent = "获取变更上下文信息失败";
               return false;
           }

           //1.先获取地类图斑
           MG_LayerInfo curLayerInfo = mg_contextObj.GetLayerInfo("地类图斑");
           if (curLayerInfo == null || curLayerInfo.TmpSFCls == null || curLayerInfo.CurSFCls == null)
           {
               strErrorContent = string.Format("获取{0}的变更图层信息失败","地类图斑");
               return false;
           }
           //2.变更边界信息是否存在
           if (GApp.alterBoundInfo == null)
           {
               strErrorContent = "获取当前变更范围信息失败";
               return false;
           }
           //2.1 判断OID
           long actBoundOid = GApp.alterBoundInfo.OID;
           // Both the OID and the action id must be at least 1; zero or a negative value means no
           // usable boundary is registered.
           if (actBoundOid < 1)
           {
               strErrorContent = "获取当前变更范围OID信息失败";
               return false;
           }
           //2.2 判断变更动作
           long actid = GApp.alterBoundInfo.ActId;
           if (actid < 1)
           {
               strErrorContent = "获取当前变更范围所属批量变更动作错误,动作ID:" + actid;
               return false;
           }

           DebugTool.yDebugStr("开始获取变更前图斑信息");

           // Declared before the first goto so END can test each for null and close only the
           // layers that were actually created.
           SFeatureCls sfcls_bound = null;
           SFeatureCls sfcls_dltb = null;
           bool bResult = false;

           //3.获取变更边界信息
           string strUrl = GApp.alterBoundInfo.strUrl;
           if (string.IsNullOrWhiteSpace(strUrl))
           {
               strErrorContent = "获取当前变更范围URL信息失败";
               goto END;
           }
           
           //4.打开变更边界所在的层
           sfcls_bound = new SFeatureCls();
           if (sfcls_bound.Open(strUrl) == false)
           {
               strErrorContent = "无法打开当前变更范围所在的图层";
               DebugTool.yDebugStr(string.Format("无法打开当前变更范围所在的图层,URL:{0}", strUrl));
               goto END;
           }

           //5.获取当前变更边界图元
           IGeometry pgBoundOri = sfcls_bound.GetGeometry(actBoundOid);
           // Only area geometry is accepted, because both intersection steps below clip against
           // this boundary as a polygon.
           if (pgBoundOri == null || (!(pgBoundOri is GeoPolygon) && !(pgBoundOri is GeoPolygons)))
           {
               strErrorContent = "获取当前变更范围图形失败";
               DebugTool.yDebugStr(string.Format("获取当前变更范围图形失败,取出的为空或者不是区图斑",strUrl));
               goto END;
           }

           //6.从地类图斑中获取数据
           sfcls_dltb = new SFeatureCls();
           // Opened as a separate SFeatureCls from the URL so the Close and Dispose at END act on
           // this instance, not on the context's CurSFCls object.
           if (sfcls_dltb.Open(curLayerInfo.CurSFCls.URL) == false)
           {
               strErrorContent = "打开地类图斑图层失败";
               goto END;
           }

           List<long> lstID = new List<long>();


           //7.获取属于该变更的相关地类图斑
           QueryDef queryDef2 = new QueryDef();
           queryDef2.CursorType = SetCursorType.AttributeIdSet;
           // 1.空间条件
           queryDef2.SetSpatial(pgBoundOri, SpaQueryMode.GeoIntersect);
           // 2.过滤条件
           string whereFilter = string.Format("{0}={1}", "FROM_STATEID", actid.ToString());
           queryDef2.Filter = whereFilter;
           RecordSet pArRecSet = sfcls_dltb.Select(queryDef2);
           if (pArRecSet != null)
           {
               pArRecSet.MoveFirst();
               while (pArRecSet.IsBOF == false && pArRecSet.IsEOF == false)
               {
                   IGeometry pDltbGeoOri = pArRecSet.Geometry as IGeometry;
                   if (pDltbGeoOri == null)
                   {
                       pArRecSet.MoveNext();
                       continue;//图形为空
                   }

                   // The spatial query also matches parcels that only touch the boundary; the
                   // explicit intersection keeps a parcel only when the shared part is itself an
                   // area, so contacts along an edge or at a point are skipped.
                   IGeometry pGeo = null;
                   if (pDltbGeoOri is GeoPolygon)
                   {
                       pGeo = (pDltbGeoOri as GeoPolygon).Intersection(pgBoundOri);
                   }
                   else if (pDltbGeoOri is GeoPolygons)
                   {
                       pGeo = (pDltbGeoOri as GeoPolygons).Intersection(pgBoundOri);
                   }

                   if (pGeo == null || (!(pGeo is GeoPolygon) && !(pGeo is GeoPolygons)))
                   {
                       pArRecSet.MoveNext();
                       continue;
                   }

                   //符合相交要求,保存
                   lstID.Add(pArRecSet.CurrentID);
                   pArRecSet.MoveNext();

               }

               // The record set is detached and disposed here, and the query definition right
               // after, before the copy step uses the layer.
               pArRecSet.Detach();
               pArRecSet.Dispose();
           }
           queryDef2.Dispose();

           if (lstID == null || lstID.Count == 0)//没找到要求图斑
           {
               strErrorContent = "获取当前变更范围的相关变更前图斑失败";
               goto END;
           }

           // Reset first so that a failed copy leaves null here, which step 9 reports, instead of
           // a class left over from an earlier run.
           GApp.g_iaTool._sfcls_temp6x = null;
           DebugTool.yDebugStr("拷贝变更前图斑到临时数据中");
           IVectorCls vectorClsTemp = BaseClsOper.bridadorGetTempClsFromCls(sfcls_dltb, lstID);
           if (vectorClsTemp != null)
           {
               GApp.g_iaTool._sfcls_temp6x = vectorClsTemp as SFeatureCls;
               //8.只留变更范围内的部分(范围内恢复为变更前)
               foreach (long lTempOid in BaseClsOper.bridadorGetOidsByExp(GApp.g_iaTool._sfcls_temp6x, ""))
               {
                   IGeometry pTempGeo = GApp.g_iaTool._sfcls_temp6x.GetGeometry(lTempOid);
                   // The copied features still carry their full parcel shapes; each geometry is
                   // replaced by its part inside the boundary.
                   IGeometry pInGeo = pTempGeo is GeoPolygons ? (pTempGeo as GeoPolygons).Intersection(pgBoundOri) : (pTempGeo as GeoPolygon).Intersection(pgBoundOri);
                   GApp.g_iaTool._sfcls_temp6x.Update(lTempOid, pInGeo);
               }
           }
          
           //9.判断
           if (GApp.g_iaTool._sfcls_temp6x == null || GApp.g_iaTool._sfcls_temp6x.Count == 0)
           {
               strErrorContent = "获取变更前图斑信息成功,但拷贝到临时数据失败!";
               DebugTool.yDebugStr(strErrorContent);
               goto END;
           }

           DebugTool.yDebugStr("拷贝完毕,执行成功");
 

           bResult = true;
           
         // Success also passes through here, so the boundary and parcel layers are closed on every
         // path after their creation; the temporary class is left open for the next operation.
         END:
           if (sfcls_bound != null)
           {
               sfcls_bound.Close();
               sfcls_bound.Dispose();
           }
           if (sfcls_dltb != null)
           {
               sfcls_dltb.Close();
               sfcls_dltb.Dispose();
           }

           return bResult;
       }
    }
}
