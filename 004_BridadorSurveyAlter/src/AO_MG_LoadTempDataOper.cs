/*
 * Copies the current land parcels touched by the pre-change features into the change layer. Oper
 * reads an optional tolerance from dicPar and requires GApp.g_iaTool._sfcls_temp6x to have been
 * filled by AO_MG_LoadAlterBef. GetTmpSfclsCurData overlays the current parcel layer with that
 * class into a scratch class and collects source OIDs from its GIS_FID_Class1 field. It then
 * appends the full source features to TmpSFCls and writes each source OID into OLDOID. Oper stores
 * the collected source OIDs in CurIDS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.Analysis.SpatialAnalysis;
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
    /// 加载临时数据操作
    /// </summary>
    public class AO_MG_LoadTempDataOper:MG_AlterOper
    {
        /// <summary>
        /// Parameter parsing runs first; the context and layer checks follow, and they return false
        /// with strErrorContent set.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            double dX_offset = 0.0001;
            
            if (dicPar != null)
	        {
	            // 偏移距离
                string strValue = "";
                bool bRet = dicPar.TryGetValue(OPER_PARNAME.strEsp, out strValue);
                if (bRet)
                {
                    // If the key is missing the default stays; if parsing fails TryParse sets 0,
                    // which the next check resets. For example "abc" gives 0.0001, "-1" gives
                    // 0.0001 and "0.01" is kept.
                    double.TryParse(strValue, out dX_offset);
                }  

                if(dX_offset <= 0)
                {
                    dX_offset = 0.0001;
                }     
	        }
            if (mg_contextObj == null)
            {
                strErrorContent = "获取变更上下文信息失败";
                return false;
            }

            //1.先获取地类图斑
            MG_LayerInfo curLayerInfo = mg_contextObj.GetLayerInfo("地类图斑");
            if (curLayerInfo == null || curLayerInfo.TmpSFCls == null || curLayerInfo.CurSFCls == null)
            {
                strErrorContent = string.Format("获取{0}的变更图层信息失败", "地类图斑");
                return false;
            }

            //2.查看ia临时数据
            if (GApp.g_iaTool._sfcls_temp6x == null || GApp.g_iaTool._sfcls_temp6x.Count == 0)
            {
                strErrorContent = "获取变更前图斑信息失败";
                return false;
            }


            //3.获取地类图斑到临时层
            List<long> copyIds = new List<long>();
            // copyIds is passed by ref, and the method clears and refills it; a true return with
            // an empty list still counts as failure here.
            if (!GetTmpSfclsCurData(curLayerInfo.CurSFCls, curLayerInfo.TmpSFCls, GApp.g_iaTool._sfcls_temp6x, ref copyIds, dX_offset) || copyIds == null|| copyIds.Count==0)
            {
                strErrorContent = "从地类图斑中获取当前需要变更的图斑失败!";
                return false;
            }

            // CurIDS receives OIDs from the original current layer, not the new OIDs assigned in
            // TmpSFCls.
            curLayerInfo.CurIDS = copyIds;
            
            return true;
        }

        

        /// <summary>
         /// 获取地类图斑数据,和Tmp层做相交,
         /// </summary>
         /// <param name="sfclsCur">原图层</param>
         /// <param name="sfclsTmp">目标图层</param>
         /// <param name="sfclsIaTool">交互层</param>
         /// <param name="copyIds">与交互层相关信息,查找符合要求的目标OID</param>
         /// <param name="dRadius">叠加判断半径</param>
         /// <returns></returns>
        private bool GetTmpSfclsCurData(SFeatureCls sfclsCur, SFeatureCls sfclsTmp, SFeatureCls sfclsIaTool, ref List<long> copyIds, double dRadius)
        {
            // All three layers must be non-null, and both the current layer and the pre-change
            // layer must contain features, or nothing is copied.
            if (!(sfclsCur != null && sfclsTmp != null && sfclsIaTool != null))
            {
                DebugTool.yDebugStr("获取临时层失败,正式层或临时层或交互图层为空!");
                return false;
            }
            if (sfclsCur.Count == 0 || sfclsIaTool.Count == 0)
            {
                DebugTool.yDebugStr("获取临时层数据失败:正式层或者交互图层为空!");
                return false;
            }
 

            //先确认OLDOID字段 (叠加后还会追加字段,这里先确认)
            int OLDFID = BaseFldOper.bridadorGetFieldNo(sfclsTmp, "OLDOID", false);
            // OLDOID is prepared on the target layer before the overlay. After an append the field
            // index is looked up again by name, so OLDFID always holds the index found by that
            // lookup.
            if (OLDFID < 0)
            {
                OLDFID = BaseFldOper.bridadorAppendFld(sfclsTmp, "OLDOID", FieldType.Int, 1, 12, 0, null, null);
                OLDFID = BaseFldOper.bridadorGetFieldNo(sfclsTmp, "OLDOID", false);
            }

            if (OLDFID < 0)
            {
                DebugTool.yDebugStr("获取临时层数据失败:缺少或添加OLDOID字段失败");
                return false;
            }


            DebugTool.yDebugStrTime("开始叠加");
            DataBase dataBaseTempX = null;
             // The scratch result class comes with a temporary database returned through ref. On
             // this path only the database can exist, so it alone is closed; later paths free both
             // at END.
             SFeatureCls sfclsResult = BaseClsOper.bridadorOpenTempClsFromCls(sfclsCur, ref dataBaseTempX) as SFeatureCls;
             if (sfclsResult == null)
             {
                 if (dataBaseTempX != null)
                 {
                     dataBaseTempX.Close();
                     dataBaseTempX.Dispose();
                 }
                 DebugTool.yDebugStr("获取临时层数据失败:创建叠加结果失败!");
                 return false;
             }
            
            //下面做相交
            bool bResult = false;
            SPOverlayOption spOption = new SPOverlayOption();
            // Later steps need the result to carry the attribute fields GIS_FID_Class1 and
            // FROM_STATEID; if either lookup fails, that step skips or aborts.
            spOption.AttOptType = OverlayAttOptType.Real_Att;
            spOption.OverlayType = OverlayType.Intersect;

            Bridador.BaseOper.DebugTool.yDebugStr("\r\n开始叠加");
            SpatialAnalysis sa = new SpatialAnalysis();
            // The tolerance is the value from strEsp, 0.0001 by default.
            sa.Tolerance = dRadius;
            bool bOverLay = sa.SP_OverLay(sfclsCur, sfclsIaTool, sfclsResult, spOption);
            Bridador.BaseOper.DebugTool.yDebugStrTime("叠加求原图层相交部分完成!");
            //1.判断叠加结果
            if (!bOverLay || sfclsResult == null || sfclsResult.Count == 0)
            {
                DebugTool.yDebugStr("获取临时层失败:叠加失败或叠加结果为空!");
                goto END;
            }
            DebugTool.yDebugStrTime("叠加结果个数:"+ sfclsResult.Count);

            //2.获取叠加结果GIS_FID_Clsss1,批量加入临时层
            RecordSet pRecS = sfclsResult.Select(new QueryDef() { CursorType = SetCursorType.Browse | SetCursorType.RefreshCount });
            if (pRecS == null || pRecS.Count == 0)
            {
                DebugTool.yDebugStr("获取叠加结果失败");
                goto END;
            }
            if (copyIds == null)
            {
                copyIds = new List<long>();
            }
            // Cleared so that ids from an earlier call are never mixed with this overlay's
            // results.
            copyIds.Clear();

            int iGisFidClass1 = BaseFldOper.bridadorGetFieldNo(sfclsResult, "GIS_FID_Class1", false);
            if (iGisFidClass1 < 0)
            {
                DebugTool.yDebugStr("获取临时层数据失败:叠加获取原OID失败");
                goto END;
            }
            //3.获取OID
            DebugTool.yDebugStrTime("获取OID列表");
            pRecS.MoveFirst();
            while (!pRecS.IsEOF && !pRecS.IsBOF)
            {
                Record rd= pRecS.Att;


                if (rd == null)
                {
                    goto NEXT1;
                }
                
                object objVal = rd.get_FldVal(iGisFidClass1);

                if (objVal == null)
                {
                    goto NEXT1;
                }
                long id = -1;
                // TryParse leaves 0 when the value isn't numeric, so such rows fall under the id <
                // 1 check below.
                long.TryParse(objVal.ToString(), out id);
                //只取现状图斑(FROM_STATEID为0)，已关闭的历史图斑不再变更
                if (id < 1 || copyIds.Contains(id) || Convert.ToInt64(rd.get_FldVal("FROM_STATEID")) != 0)
                {
                    goto NEXT1;
                }

                copyIds.Add(id);

            NEXT1:
                pRecS.MoveNext();
            }
            DebugTool.yDebugStrTime("获取完毕");

           //4.将copyIds加入目标层
            if (copyIds == null || copyIds.Count==0)
            {
                DebugTool.yDebugStr("获取叠加结果原图层OID列表失败");
                goto END;
            }
           
            DebugTool.yDebugStrTime("正在追加图元到临时层");
            //临时层OID和原图层OID的对应  key:临时层OID value:原图层OID
            Dictionary<long, long> dicOIdsTempX_Ori = new Dictionary<long,long>();
            int iCount = copyIds.Count;


            // The loop appends the whole source feature read from sfclsCur, with attributes and
            // graphic info, not the clipped overlay piece.
            sfclsTmp.BeginBatch(BatchType.Append);
            //批量追加
            for (int i = 0; i < iCount; i++)
            {
                long lSouceOID = copyIds[i];
                if (lSouceOID < 1)
                {
                    continue;
                }

                IGeometry pGo = null;
                GeomInfo pGroInfo = null;
                Record pAtt = null;
                bool bGetResult = sfclsCur.Get(lSouceOID, out pGo, out pAtt, out pGroInfo);
                if (!bGetResult || pGo == null || pAtt == null)
                {
                    continue;
                }

                long lNewOID = sfclsTmp.Append(pGo, pAtt, pGroInfo);
                // The append assigns new OIDs, so this map from new temp OID to source OID is the
                // only link used for the OLDOID backfill below.
                if (lNewOID > 0 && !dicOIdsTempX_Ori.ContainsKey(lNewOID))
                {
                    dicOIdsTempX_Ori.Add(lNewOID, lSouceOID);
                }
            }
            //提交批量
            bResult = sfclsTmp.EndBatch();
            if (!bResult)
            {
                goto END;
            }
            //备份原始OID
            bResult = false;
            // The scan covers every record in the target layer, but only records whose OIDs were
            // appended above are updated.
            RecordSet pRect = sfclsTmp.Select(new QueryDef() { CursorType = SetCursorType.Browse | SetCursorType.RefreshCount });
            if (pRect != null)
            {
                DebugTool.yDebugStrTime("开始备份原始OIDS");
                sfclsTmp.BeginBatch(BatchType.Update);
                pRect.MoveFirst();
                while (!pRect.IsEOF && !pRect.IsBOF)
                {
                    Record rd = pRect.Att;

                    if (rd == null || !dicOIdsTempX_Ori.ContainsKey(pRect.CurrentID))
                    {
                        goto NEXT2;
                    }

                    rd.SetFldFromStr(OLDFID, dicOIdsTempX_Ori[pRect.CurrentID].ToString());
                    sfclsTmp.UpdateAtt(pRect.CurrentID,rd);
                NEXT2:
                    pRect.MoveNext();
                }
                bResult = sfclsTmp.EndBatch();
                pRect.Detach();
                pRect.Dispose();
            }
            // A failed backup is only logged, yet bResult stays false, so Oper reports failure
            // even though the features were already appended.
            if (!bResult)
            {
                DebugTool.yDebugStrTime("备份原始OID失败");
                
            }
            else
            {
                DebugTool.yDebugStrTime("备份原始OID成功");
            }

            DebugTool.yDebugStrTime("追加完毕!");


        // Cleanup runs on every path after the scratch class exists; features appended to sfclsTmp
        // are not removed when a later step fails.
        END:
            spOption.Dispose();
            sa.Dispose();
            if (sfclsResult != null)
            {
                BaseClsOper.bridadorFreeTempCls(sfclsResult,dataBaseTempX);
            }
            
            return bResult;
        }
    }
}
