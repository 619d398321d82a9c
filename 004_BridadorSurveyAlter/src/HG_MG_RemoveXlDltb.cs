/*
 * Narrows the land-use parcel layer (地类图斑) to the parcels that overlap the global region class
 * GApp.g_iaTool._sfclsReg. It overlays the layer's current class with that region class into a
 * scratch class and reads back the source OID of each overlay piece. Selected OIDs that never
 * appear in the result are removed from CurIDS. Any temporary-class record whose OLDOID points to
 * a removed OID is deleted, which keeps the selection and the working copy in step.
 */
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseSurveyAlter;
using Bridador.MGBaseSurvey;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bridador.SurveyAlter
{
   public class HG_MG_RemoveXlDltb: MG_AlterOper
   {
       public override bool Oper(int iOperCode)
       {
           // Every later step reads layer information from the context, so a missing context is
           // reported straight away.
           if (this.mg_contextObj == null)
           {
               this.strErrorContent = "获取变更上下文失败!";
               return false;
           }

           MG_LayerInfo mg_layerinfo = this.mg_contextObj.GetLayerInfo("地类图斑");

           if (mg_layerinfo == null || mg_layerinfo.TmpSFCls == null)
           {
               this.strErrorContent = "获取地类图斑图层信息失败!";
               return false;
           }

           MapGIS.GeoDataBase.SFeatureCls sfclsTemp;
           // The scratch region class is created in the same database as the layer's temporary
           // class, under a unique GUID name so it cannot clash with an existing class.
           sfclsTemp = new SFeatureCls(mg_layerinfo.TmpSFCls.GDataBase);
           if (sfclsTemp.Create(Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.GeomReg, 0, 0, null) < 0)
           {
               this.strErrorContent = "获取临时地类图斑失败";
               return false;
           }

           SpatialAnalysis pSA;
           pSA = new SpatialAnalysis();
           pSA.Tolerance = 0.0001;//初始化

           SPOverlayOption opt;
           opt = new SPOverlayOption();
           // AsFirstClassRStartValue keeps the attributes of the first input, the current parcel
           // class. This is why each overlay piece carries that parcel's OID in GIS_FID_Class1.
           opt.AttOptType = OverlayAttOptType.AsFirstClassRStartValue;
           opt.InfoOptType = OverlayInfoOptType.UseMaxRecordLength;
           opt.OverlayType = OverlayType.Common;

           bool ret;
           // Both analysis objects are disposed right after the call; only the result flag and
           // sfclsTemp are used afterwards. An empty result is treated as a failure, so the method
           // returns false when no parcel overlaps the region.
           ret = pSA.SP_OverLay(mg_layerinfo.CurSFCls, GApp.g_iaTool._sfclsReg, sfclsTemp, opt);
           opt.Dispose();
           pSA.Dispose();

           if (ret == false || sfclsTemp == null || sfclsTemp.Count == 0)
           {
               this.strErrorContent = "获取地类图斑图层图元失败";
               return false;
           }

           List<long> originalOids = new List<long>();
           QueryDef queryDef1 = new QueryDef { CursorType = SetCursorType.ClientStatic };
           RecordSet tempRecordSet1 = sfclsTemp.Select(queryDef1);
           if (tempRecordSet1 != null && tempRecordSet1.Count > 0)
           {
               tempRecordSet1.MoveFirst();
               while (!tempRecordSet1.IsEOF && !tempRecordSet1.IsBOF)
               {
                   //获取属性
                   Record att = tempRecordSet1.Att;

                   if (att == null)
                   {
                       tempRecordSet1.MoveNext();
                       continue;
                   }

                   //判断属性是否正确
                   long originalXZQOID = -1;
                   // GIS_FID_Class1 holds the OID of the parcel in the first overlay input. Values
                   // that are missing, non-numeric or below 1 are skipped rather than counted as
                   // overlapping.
                   object pfldValue = att.get_FldVal("GIS_FID_Class1");
                   if (pfldValue == null || !long.TryParse(pfldValue.ToString(), out originalXZQOID) || originalXZQOID < 1)
                   {
                       tempRecordSet1.MoveNext();
                       continue;
                   }


                   // One parcel can be split into several overlay pieces, so this check keeps each
                   // source OID only once.
                   if (!originalOids.Contains(originalXZQOID))
                   {
                       originalOids.Add(originalXZQOID);
                   }
                   //记录所有相交的OID用于后续删除地类图斑
                   tempRecordSet1.MoveNext();
               }
               tempRecordSet1.Detach();
               tempRecordSet1.Dispose();
           }
           queryDef1.Dispose();

           int counttemp = mg_layerinfo.CurIDS.Count;
           List<long> deleteIdsTemp = new List<long>();

           // The OIDs to drop are gathered into a separate list first and removed afterwards, so
           // CurIDS is not changed while it is being read by index.
           for (int i = 0; i < counttemp; i++)
           {
               long originalOID = mg_layerinfo.CurIDS[i];
               if (!originalOids.Contains(originalOID))
               {
                   deleteIdsTemp.Add(originalOID);
               }
           }

           foreach (long deleteId in deleteIdsTemp)
           {
               mg_layerinfo.CurIDS.Remove(deleteId);
           }
           //从功能层的图层中将不在地类图斑范围内的图斑剔除

      
           List<long> dltbTemp_DELETEIDS = new List<long>();
           //获取地类图斑的TEMP层
           QueryDef queryDef2 = new QueryDef { CursorType = SetCursorType.ClientStatic };
           RecordSet tempRecordSet2 = mg_layerinfo.TmpSFCls.Select(queryDef2);
           if (tempRecordSet2 != null && tempRecordSet2.Count > 0)
           {
               tempRecordSet2.MoveFirst();
               while (!tempRecordSet2.IsEOF && !tempRecordSet2.IsBOF)
               {
                   //获取属性
                   Record att = tempRecordSet2.Att;

                   if (att == null)
                   {
                       tempRecordSet2.MoveNext();
                       continue;
                   }

                   //判断属性是否正确
                   long originalXLOID = -1;
                   // OLDOID links each temporary record to the selected parcel it was copied from.
                   // Records whose link is invalid or below 1 are left in place.
                   object pfldValue = att.get_FldVal("OLDOID");
                   if (pfldValue == null || !long.TryParse(pfldValue.ToString(), out originalXLOID) || originalXLOID < 1)
                   {
                       tempRecordSet2.MoveNext();
                       continue;
                   }

                   //记录所有相交的OID用于后续删除地类图斑
                   if (deleteIdsTemp.Contains(originalXLOID))
                   {
                       dltbTemp_DELETEIDS.Add(tempRecordSet2.CurrentID);
                   }
                   tempRecordSet2.MoveNext();
               }
               tempRecordSet2.Detach();
               tempRecordSet2.Dispose();
           }
           queryDef2.Dispose();
           // Deletion waits until the recordset has been detached and disposed, so the temporary
           // class is not changed under an open cursor.
           foreach (long deleteId in dltbTemp_DELETEIDS)
           {
               mg_layerinfo.TmpSFCls.Delete(deleteId);
           }

           if (sfclsTemp != null)
           {
               sfclsTemp.Close();
               sfclsTemp.Dispose();
           }
           //将不在地类图斑范围内的图斑剔除

           return true;
       }
   }
}
