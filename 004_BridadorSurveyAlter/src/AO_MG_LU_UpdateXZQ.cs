/*
 * Recomputes administrative-area (or village survey area) polygons from land parcels wherever an
 * area's recorded survey area no longer matches the summed area of its parcels, then rebuilds the
 * matching boundary lines. Oper drives the chain. InitializedLayerInfo resolves the area layer,
 * the boundary layer and the parcel layer. GetDic_XZQDM_Info groups areas and parcels by a code
 * prefix and totals both, and areas whose totals differ are copied to the area layer's temporary
 * class. OverlayAndBackOID pulls the parcels lying in those areas, UpdatetTempZl2XzqCodeAndMerge
 * dissolves them by code into new area polygons, and PickPreXzqLine turns old and new areas into
 * lines and appends the ones tied to the new areas to the boundary layer's temporary class. The
 * layer info objects, the code length and the code dictionary are instance state set early and
 * read by the later steps, so the methods only work in this order.
 */
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using GeomType = MapGIS.GeoObjects.GeomType;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// The other methods read lyrXzqInfo, lyrXzqjxInfo, sfclsDltbCur and m_ilengXzqdm as
    /// InitializedLayerInfo left them, so that call has to come first.
    /// </summary>
    public class AO_MG_LU_UpdateXZQ : MG_AlterOper
    {
        //统一标识字段名
        private string strFldGrp = "";
        //面积字段名称
        private string strFldArea = "";
        /// <summary>
        /// Name of the field that holds each area's code in the area layer. GetDic_XZQDM_Info reads
        /// it, and the merge writes it on the rebuilt polygons. InitializedLayerInfo replaces it
        /// when the 行政区字段名称 parameter is present.
        /// </summary>
        private string strXzqCodeFld = "行政区代码";

        /// <summary>
        /// Number of leading characters of a code used for grouping. Area codes and parcel 座落单位代码
        /// values are both cut to this length, so a parcel belongs to an area when their prefixes
        /// are equal. InitializedLayerInfo accepts only parameter values of 9 or more. At 12 the
        /// merge writes 座落单位名称 instead of 行政区名称 and pads codes to 19 characters.
        /// </summary>
        private int m_ilengXzqdm = 9;


        //创建临时数据库
        private DataBase dbTmp = null;

        //图层信息
        private MG_LayerInfo lyrXzqInfo = null;
        private MG_LayerInfo lyrXzqjxInfo = null;

        //行政区OID与地类图斑的对应关系
        private Dictionary<string, TempXzqInfo> dicXzqdm2TbOid = null;

        //地类图斑
        private SFeatureCls sfclsDltbCur = null;

        /// <summary>
        /// 行政区信息
        /// </summary>
        private class TempXzqInfo
        {
            public bool bAttflag = false;
            /// <summary>
            /// Set by Oper when the two area totals of the code differ by more than 0.01.
            /// </summary>
            public bool bShapeflag = false;
            public string strXzqdm = null;
            /// <summary>
            /// Sum of 调查面积 over the area-layer records that carry this code.
            /// </summary>
            public double dXzqArea = 0;
            /// <summary>
            /// Sum of 图斑面积 over the parcels whose cut code equals this code.
            /// </summary>
            public double dDltbArea = 0;
            /// <summary>
            /// OIDs of the area-layer records with this code. It stays empty for a code that only
            /// appears among parcels.
            /// </summary>
            public List<long> XZQOids = new List<long>();
        };

        /// <summary>
        /// Returns false with strErrorContent set at the first step that fails. Nothing written to
        /// the temporary classes by earlier steps is undone here.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            if (GApp.g_map != null)
            {
                // The driver flag is cleared only when a map is open.
                AO_Driver._bShowBGResult = false;
            }

            //初始化参数
            if (!InitializedLayerInfo())
            {
                strErrorContent = "初始化图层失败";
                return false;
            }
            //通过图层XZQDM来取出原图层的地类图斑，获取两者之间的OID对应关系，以及面积和，
            dicXzqdm2TbOid = GetDic_XZQDM_Info(sfclsDltbCur,lyrXzqInfo.CurSFCls);
            if(dicXzqdm2TbOid==null || dicXzqdm2TbOid.Count ==0)
            {
                strErrorContent = "统计当前图层对应地类图斑信息失败!";
                return false;
            }

            //循环判断面积是否一致

            List<long> lstAttFlag = new List<long>();
            int iCount = dicXzqdm2TbOid.Count;
            foreach (var sXzqCode in dicXzqdm2TbOid.Keys)
            {
                TempXzqInfo info = dicXzqdm2TbOid[sXzqCode];
                // The tolerance is 0.01 in area units. Totals of 100.004 and 100.0 count as equal,
                // while 100.02 and 100.0 count as changed, and then every area record under that
                // code is queued once. A code known only from parcels has no OIDs, so it adds
                // nothing to the list even though its area-layer total is 0.
                if (Math.Abs(info.dDltbArea - info.dXzqArea) > 0.01)
                {
                    foreach (long id in info.XZQOids)
                    {
                        if (!lstAttFlag.Contains(id))
                        {
                            lstAttFlag.Add(id);
                        }
                    }
                    info.bShapeflag = true;
                }
            }

            List<long> lstIds = lstAttFlag;
            // When no area is mismatched there is nothing to rebuild, and that is reported as a
            // failure naming the layer.
            if (lstIds == null || lstIds.Count == 0)
            {
                strErrorContent = "没有发生变化的"+lyrXzqInfo.strLayerName+"图元!";
                return false;
            }
            DebugTool.yDebugStr(string.Format("{1}图层拷贝,拷贝个数:{0}", lstIds.Count, lyrXzqInfo.strLayerName));


            // At this point the temporary class holds the old shapes of the changed areas, which
            // OverlayAndBackOID uses as the clip boundary. CurIDS lets PickPreXzqLine leave these
            // records out when it combines current and rebuilt areas.
            AlterCommonOper.CopySfcls(lyrXzqInfo.CurSFCls, lyrXzqInfo.TmpSFCls, lstIds);
            lyrXzqInfo.CurIDS = lstIds;

            // sfclsTmp receives the parcels found inside the changed areas.
            // UpdatetTempZl2XzqCodeAndMerge removes it from its database at the end, so it must
            // not be used after that call.
            SFeatureCls sfclsTmp = AlterCommonOper.OpenTmpCls(sfclsDltbCur);

            DebugTool.yDebugStr("通过选出的行政区，找出行政区包含的地类图斑");

            // The same tolerance of 0.0001 is passed to the overlay, the dissolve and the line
            // steps.
            bool bSucc = OverlayAndBackOID(sfclsDltbCur,sfclsTmp, 0.0001);
            if(!bSucc)
            {
                strErrorContent = $"获取变更行政区范围内地类图斑失败";
                return false;
            }

            DebugTool.yDebugStr($"行政区筛选地类图斑结束,得到地类图斑{sfclsTmp.Count}个");


            // Passing null for the fields makes the merge dissolve on 座落单位代码 and 描述说明.
            bool bMergeSucc = UpdatetTempZl2XzqCodeAndMerge(sfclsTmp, null, 0.0001);
            if (!bMergeSucc)
            {
                strErrorContent = "合并范围内地类图斑生成结果行政区失败!";
                return false;
            }


            // This step must follow the merge because it reads the rebuilt polygons from the area
            // layer's temporary class.
            bool bPickLine = PickPreXzqLine(0.0001);
            if (!bPickLine)
            {
                strErrorContent = "提取历史和更新层行政区界线失败";
                return false;
            }

            //维护行政区结果属性数据
            DebugTool.yDebugStr("开始维护其他属性");

            DebugTool.yDebugStr("维护默认属性");
            // Default attributes are filled on the rebuilt areas only after every geometry step
            // has succeeded.
            BaseClsOper.UpdateDefValueOfCls(lyrXzqInfo.TmpSFCls);

            return true;
        }

		/// <summary>
		/// Copies into sfclsTmp the parcels of sfclsCur that overlap the areas held in
		/// lyrXzqInfo.TmpSFCls. A clip overlay writes the pieces to a throwaway class in a
		/// temporary database. The GIS_FID_Class1 value of each piece is read as a parcel OID, and
		/// duplicates and values below 1 are dropped. Returns true only when at least one OID was
		/// found and the copy succeeded. Once the throwaway class and database exist, they are
		/// released on every later path.
		/// </summary>
		private bool OverlayAndBackOID(SFeatureCls sfclsCur, SFeatureCls sfclsTmp, double dTolerance=0.0001)
		{
            if (sfclsCur == null || sfclsCur.Count == 0 || sfclsTmp == null)
            {
                return false;
            }

            if(lyrXzqInfo == null || lyrXzqInfo.TmpSFCls == null)
            {
                return false;
            }

            SFeatureCls scls = sfclsTmp;

            //填加字段
            int iResult = BaseFldOper.bridadorAppendFld(scls, "OLDOID", MapGIS.GeoObjects.Att.FieldType.fldStr, 1, 255, 0, null, null);
            if (iResult < 0)
            {
                return false;
            }
            iResult = BaseFldOper.bridadorGetFieldNo(scls, "OLDOID", false);

            //创建要素类
            DataBase db = DataBase.OpenTempDB();
            SFeatureCls clsResult = new SFeatureCls(db);
            int iret = clsResult.Create(Guid.NewGuid().ToString(), sfclsCur.GeomType, 0, 0);
            if (iret < 0)
            {
                DebugTool.yDebugStrTime("创建临时简单要素类失败！");
                clsResult.Dispose();
                if (db != null)
                {
                    DataBase.FreeTempDB(db);
                }
                return false;
            }

            SpatialAnalysis spatialAna = new SpatialAnalysis();
            spatialAna.Tolerance = dTolerance;


            SPOverlayOption ovlOption = new SPOverlayOption();
            // GetTmpOids uses the same three overlay options, and both methods read the
            // GIS_FID_Class fields of the overlay result.
            ovlOption.AttOptType = OverlayAttOptType.AttOpt_First;
            ovlOption.InfoOptType = OverlayInfoOptType.InfoOpt_Residual;
            ovlOption.OverlayType = OverlayType.ClipOverlay;

            List<long> lstReturnOIDs = new List<long>();

            //进行叠加
            bool bRunOver = spatialAna.SP_OverLay(sfclsCur, lyrXzqInfo.TmpSFCls, clsResult, ovlOption);

            //返回结果对象所占用的资源
            spatialAna.Dispose();
            ovlOption.Dispose();

            // A failed or empty overlay leaves the OID list empty, which makes the method return
            // false further down.
            if (bRunOver && clsResult != null && clsResult.Count > 0)
            {
                SFeatureCls pSFClss = clsResult;

                QueryDef pQueryDef1 = new QueryDef();    //查询条件类
                pQueryDef1.CursorType = SetCursorType.Static | SetCursorType.Keyset;
                RecordSet rSet = pSFClss.Select(pQueryDef1);               //结果集

                rSet.MoveFirst();
                while (!rSet.IsEOF && !rSet.IsBOF)
                {
                    // A null value is skipped. TryParse turns non-numeric text into 0, which is
                    // then skipped like any value below 1.
                    object oFileValue = rSet.Att.get_FldVal("GIS_FID_Class1");
                    if (oFileValue == null)
                    {

                    }
                    else
                    {
                        long lID = -1;
                        long.TryParse(oFileValue.ToString(), out lID);
                        if (lID < 1)
                        {

                        }
                        else
                        {
                            // A parcel cut into pieces by several areas still yields a single OID.
                            if (!lstReturnOIDs.Contains(lID))
                            {
                                lstReturnOIDs.Add(lID);
                            }
                        }
                    }
                    rSet.MoveNext();

                }
               
                rSet.Detach();
                rSet.Dispose();
            }

           
            bool bSucc = false;
            if (lstReturnOIDs.Count > 0)
            {

                DebugTool.yDebugStr("添加查找结果到简单要素类");
                // Only the collected parcels are copied from sfclsCur into sfclsTmp.
                bSucc = BaseClsOper.bridadorClsCopy(sfclsTmp, sfclsCur, lstReturnOIDs, true);
                if (!bSucc)
                {
                    DebugTool.yDebugStr("添加失败!");
                }
                else
                {
                    DebugTool.yDebugStr("添加查找结果完成");
                }
            }
          
            //关闭要素类
            if (clsResult != null)
            {
                clsResult.Close();

                //数据库中删除该要素类
                if (clsResult.GDataBase != null)
                {
                    // The throwaway class is dropped from the temporary database before that
                    // database is freed.
                    SFeatureCls.Remove(clsResult.GDataBase, clsResult.ClsName);
                }
                //释放
                clsResult.Dispose();
            }
            if (db != null)
            {
                DataBase.FreeTempDB(db);
            }
            return bSucc;
        }

        /// <summary>
        /// 界线与临时结果拿出
        /// </summary>
        /// <param name="dTolerance"></param>
        /// <returns></returns>
        private bool PickPreXzqLine(double dTolerance = 0.0001)
        {
            // Builds in a temporary class the full set of area polygons as they will look after
            // the update: the current records minus those in CurIDS, plus the rebuilt polygons in
            // lyrXzqInfo.TmpSFCls. Every ring of that set becomes a line, and the lines are cut
            // and linked. The lines that GetTmpOids ties to the rebuilt areas are appended to the
            // boundary layer's temporary class. The combined class, the line class and the
            // extracted class are removed at the end. The result is true only when that final
            // append succeeds.
            if (lyrXzqInfo == null || lyrXzqjxInfo == null)
            {
                return false;
            }
            if (lyrXzqInfo.TmpSFCls == null || lyrXzqjxInfo.TmpSFCls == null)
            {
                return false;
            }



            // This local dbTmp hides the field of the same name, and all temporary classes of this
            // method are created in it.
            DataBase dbTmp = DataBase.OpenTempDB();

            //要素OIDs
            List<long> lstIds = BaseClsOper.bridadorGetOidsByExp(lyrXzqInfo.CurSFCls, "");

            if (lstIds == null || lstIds.Count == 0)
            {
                strErrorContent = "获取行政区图元OID列表失败!";
                    
                return false;
            }

            // Removing the replaced OIDs keeps the old shape of a rebuilt area out of the combined
            // class. For example, current OIDs 1 to 5 with CurIDS {2, 4} leave 1, 3 and 5 to copy
            // beside the rebuilt polygons.
            if (lyrXzqInfo.CurIDS != null && lyrXzqInfo.CurIDS.Count > 0)
            {
                foreach (var id in lyrXzqInfo.CurIDS)
                {
                    if (lstIds.Contains(id))
                    {
                        lstIds.Remove(id);
                    }
                }
            }


            SFeatureCls clsTmpResult = new SFeatureCls(dbTmp);

            int iret = clsTmpResult.Create(Guid.NewGuid().ToString(), lyrXzqInfo.TmpSFCls.GeomType, 0, 0);
            if (iret < 1)
            {
                DebugTool.yDebugStr("创建行政区临时结果层失败!");
                strErrorContent = "创建行政区临时结果层失败!";
                DataBase.FreeTempDB(dbTmp);
                return false;
            }

            bool bSucc = false;
            // The remaining current records are copied first. The rebuilt polygons are added only
            // if that copy succeeded or there was nothing to copy, so a failed first copy leaves
            // bSucc false. When both sources are empty, clsTmpResult points at the current layer
            // but bSucc stays false, so the check below returns failure.
            if (lstIds.Count > 0 || lyrXzqInfo.TmpSFCls.Count > 0)
            {
                if (lstIds.Count > 0)
                {
                    bSucc = BaseClsOper.bridadorClsCopy(clsTmpResult, lyrXzqInfo.CurSFCls, lstIds, true, true);
                    if (!bSucc)
                    {
                        strErrorContent = "拷贝正式层数据到临时结果中失败!";
                    }
                }

                if (lyrXzqInfo.TmpSFCls.Count > 0 && (bSucc || lstIds.Count == 0))
                {
                    bSucc = BaseClsOper.bridadorClsCopy(clsTmpResult, lyrXzqInfo.TmpSFCls, "", false, false);
                    if (!bSucc)
                    {
                        strErrorContent = "拷贝新增界线到临时结果中失败!";
                    }
                }
            }
            else
            {
                clsTmpResult = lyrXzqInfo.CurSFCls;
            }

            if (clsTmpResult == null || !bSucc)
            {
                DataBase.FreeTempDB(dbTmp);
                strErrorContent = "更新行政区界线属性失败!";
                return false;
            }


            SFeatureCls lxqJxCls = null;
            SFeatureCls clsTmpResult2 = new SFeatureCls(dbTmp);

            // The line class takes the boundary layer's field set, which lets the chosen lines be
            // copied into the boundary layer's temporary class at the end.
            int iResult = clsTmpResult2.Create(Guid.NewGuid().ToString(), lyrXzqjxInfo.TmpSFCls.GeomType, 0, 0, lyrXzqjxInfo.TmpSFCls.Fields);
            if (iResult < 0)
            {
                DebugTool.yDebugStrTime("创建临时简单要素类失败！");
                clsTmpResult2.Dispose();
                if (dbTmp != null)
                {
                    DataBase.FreeTempDB(dbTmp);
                }
                return false;
            }

            bool bReturn = false;
			DebugTool.yDebugStrTime("开始弧端转为线...");
			// Each stage runs only when the previous one succeeded. A failure is only logged,
			// bReturn stays false and control falls through to the cleanup.
			if (!ArcToLin(clsTmpResult, clsTmpResult2))
			{
				DebugTool.yDebugStrTime("提取面图层中各弧段失败!");
			}
			else
			{
				DebugTool.yDebugStrTime("完成弧端转为线...");

				DebugTool.yDebugStrTime("开始自动剪断线...");
				if (AutoClipArc(clsTmpResult2, dTolerance))
				{
					if (AutoLinkLine(clsTmpResult2, dTolerance))
					{
						DebugTool.yDebugStrTime("完成自动剪断线...");

						// The returned OIDs refer to clsTmpResult2 and select the lines extracted
						// into a new class by bridadorGetTempClsFromCls.
						List<long> pickids = GetTmpOids(clsTmpResult2,dbTmp);
						if(pickids == null || pickids.Count == 0)
						{
							DebugTool.yDebugStrTime("获取新生成的界线失败1!");
						}
						else
						{
							IVectorCls retCls = BaseClsOper.bridadorGetTempClsFromCls(clsTmpResult2 as IVectorCls, pickids);
							if (retCls != null)
							{
								lxqJxCls = retCls as SFeatureCls;
							}
							if (lxqJxCls == null || lxqJxCls.Count == 0)
							{
								DebugTool.yDebugStrTime("获取新生成的界线失败2!");
							}
							else
							{
								// Only this copy can set the method's result to true.
								bReturn = BaseClsOper.bridadorClsCopy(lyrXzqjxInfo.TmpSFCls, lxqJxCls, "", true, false);
							}
						}
					}
					else
					{
						DebugTool.yDebugStrTime("自动剪断线后连接线去除伪结点失败!");
					}
				}
				else
				{
					DebugTool.yDebugStrTime("自动剪断线失败!");
				}
			}

			//删除数据
			if (clsTmpResult != null)
			{
				clsTmpResult.Close();

				//数据库中删除该要素类
				if (clsTmpResult.GDataBase != null)
				{
					SFeatureCls.Remove(clsTmpResult.GDataBase, clsTmpResult.ClsName);
				}
				//释放
				clsTmpResult.Dispose();
			}



			if (lxqJxCls != null)
			{
				lxqJxCls.Close();

				//数据库中删除该要素类
				if (lxqJxCls.GDataBase != null)
				{
					SFeatureCls.Remove(lxqJxCls.GDataBase, lxqJxCls.ClsName);
				}
				//释放
				lxqJxCls.Dispose();
			}

			if (clsTmpResult2 != null)
			{
				clsTmpResult2.Close();

				//数据库中删除该要素类
				if (clsTmpResult2.GDataBase != null)
				{
					SFeatureCls.Remove(clsTmpResult2.GDataBase, clsTmpResult2.ClsName);
				}
				//释放
				clsTmpResult2.Dispose();
			}
			if (dbTmp != null)
            {
                DataBase.FreeTempDB(dbTmp);
            }

            return bReturn;
        }

        /// <summary>
        /// 返回界线tmp结果中，与行政区相连的所有线
        /// </summary>
        /// <param name="sfclsAllLines"></param>
        /// <param name="db"></param>
        /// <param name="dTolerance"></param>
        /// <returns></returns>
        private List<long> GetTmpOids(SFeatureCls sfclsAllLines, DataBase db, double dTolerance = 0.0001)
        {
            // Overlays all lines with the rebuilt areas in lyrXzqInfo.TmpSFCls and keeps the
            // overlay pieces whose GIS_FID_Class1 and GIS_FID_Class2 are both above 0. The first
            // of these is read as the line's OID. Returns null on empty input, on a failed class
            // creation or on an empty overlay, and the caller treats null and an empty list alike.
            // PickPreXzqLine passes no tolerance, so the default of 0.0001 applies.
            if(sfclsAllLines == null || sfclsAllLines.Count == 0 || db == null)
            {
                return null;
            }

            SFeatureCls retCls = new SFeatureCls(db);

            int iret = retCls.Create(Guid.NewGuid().ToString(), lyrXzqjxInfo.TmpSFCls.GeomType, 0, 0);
            if (iret < 0)
            {
                DebugTool.yDebugStrTime("创建临时简单要素类失败！");
                retCls.Dispose();
                return null;
            }

            List<long> returnOids = null;

            SpatialAnalysis spatialAna = new SpatialAnalysis();
            spatialAna.Tolerance = dTolerance;

            SPOverlayOption ovlOption = new SPOverlayOption();
            ovlOption.AttOptType = OverlayAttOptType.AttOpt_First;
            ovlOption.InfoOptType = OverlayInfoOptType.InfoOpt_Residual;
            ovlOption.OverlayType = OverlayType.ClipOverlay;


            RecordSet rSet = null;
            QueryDef qdef = new QueryDef();
            qdef.CursorType = SetCursorType.Static | SetCursorType.Keyset;

            // The filter drops overlay pieces that lack an ID from either input class.
            qdef.Filter = string.Format("{0}>0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2");

            bool bRunOver = spatialAna.SP_OverLay(sfclsAllLines, lyrXzqInfo.TmpSFCls, retCls, ovlOption);
            if (bRunOver && retCls != null && retCls.Count > 0)
            {
                returnOids = new List<long>();
                rSet = retCls.Select(qdef); //结果集

                if (rSet != null)
                {
                    // A line cut into several pieces adds its OID only once.
                    for (rSet.MoveFirst(); !rSet.IsEOF && !rSet.IsBOF; rSet.MoveNext())
                    {
                        long oid = -1;
                        MapGIS.GeoObjects.Att.Record r = rSet.Att;
                        if (r == null)
                        {
                            continue;
                        }

                        object obj = r.get_FldVal("GIS_FID_Class1");
                        if (obj == null || !long.TryParse(obj.ToString(), out oid) || oid < 1)
                        {
                            continue;
                        }
                        if (returnOids.Contains(oid))
                        {
                            continue;
                        }
                        returnOids.Add(oid);
                    }

                }

            }

            qdef.Dispose();
            ovlOption.Dispose();
            spatialAna.Dispose();

            if (rSet != null)
            {
                rSet.Detach();
                rSet.Dispose();
            }

            return returnOids;
        }


        /// <summary>
        /// 剪断线
        /// </summary>
        /// <param name="sfclsLin"></param>
        /// <param name="dEdp"></param>
        /// <returns></returns>
        private bool AutoClipArc(SFeatureCls sfclsLin, double dEdp=0.0001)
        {
            // Cuts the lines of the class against each other in place, with the progress bar off.
            // The output ID lists are not read. After a successful cut, bridadorClsRecalcDefault
            // is run on the class. A null class returns false, and otherwise the cut's own result
            // is returned.
            if (sfclsLin == null)
            {
                return false;
            }
            //创建自动剪折线对象
            SpatialAnalysis Analysis = new SpatialAnalysis();
            //设置容差
            Analysis.Tolerance = dEdp;
            Analysis.ShowBar = false;
            ObjectIDs Arc1Out = null;
            ObjectIDs Arc2Out = null;

            bool isRun = Analysis.ClipArc(sfclsLin, null, out Arc1Out, out Arc2Out);
            if (isRun)
            {
                BaseToolOper.bridadorClsRecalcDefault(sfclsLin, false);
            }

            //释放自动剪折线对象
            Analysis.Dispose();

            return isRun;

        }


        /// <summary>
        /// 连接线
        /// </summary>
        /// <param name="sfclsLin"></param>
        /// <param name="dTolerance"></param>
        /// <returns></returns>
        private bool AutoLinkLine(SFeatureCls sfclsLin, double dTolerance = 0.0001)
        {
            // Runs the library's link-line operation on the whole class in place, with default
            // options and the given tolerance. PickPreXzqLine's log text describes this as
            // removing pseudo nodes after the cut. A null or empty class returns false.
            if (sfclsLin == null || sfclsLin.Count == 0)
            {
                return false;
            }

            SPLinkLineOption spLinkOpt = new SPLinkLineOption();
            //创建连接线的对象
            SpatialAnalysis Analysis = new SpatialAnalysis();
            Analysis.Tolerance = dTolerance;
            //进行线连接检查
            bool bret = Analysis.SP_LinkLine(sfclsLin, null, spLinkOpt, null);

            //返回对象
            Analysis.Dispose();

            spLinkOpt.Dispose();
            return bret;
        }

        /// <summary>
        /// 地类图斑面状层转线状层
        /// </summary>
        /// <param name="sfclsReg">图斑</param>
        /// <param name="sfclsLin">线状要素类</param>
        /// <returns></returns>
        private bool ArcToLin(SFeatureCls sfclsReg, SFeatureCls sfclsLin)
        {
            // Writes every ring of each polygon record in sfclsReg into sfclsLin as a line feature
            // without attributes, inside a single append batch. The source must be a region class
            // and the target an arc class, otherwise nothing is written and false is returned. An
            // empty source also returns false. Records with an ID of 0 or less are skipped, and
            // geometries other than GeoPolygon or GeoPolygons are ignored. Example: a polygon with
            // an outer ring and one hole yields two appended features.
            if (sfclsReg == null || sfclsLin == null)
            {
                return false;
            }

            //只能是面转线
            GeomType typeReg = GeomType.geomNull;
            GeomType typeLin = GeomType.geomNull;

            typeReg = sfclsReg.GeomType;
            typeLin = sfclsLin.GeomType;

            //如果几何类型不是面转线则错误
            if (typeReg != GeomType.geomRgn || typeLin != GeomType.geomArc)
            {
                return false;
            }


            //查询参数
            long lID = 0;
            IGeometry geo = null;

            QueryDef qdef = new QueryDef();
            qdef.CursorType = SetCursorType.Keyset | SetCursorType.WhereClause;
            RecordSet rSet = sfclsReg.Select(qdef);
            if (rSet == null || rSet.Count <= 0)
            {
                qdef.Dispose();
                return false;
            }

            sfclsLin.BeginBatch(BatchType.BatchAppend);

            for (bool bSucc = rSet.MoveFirst(); (!rSet.IsBOF) && (!rSet.IsEOF); bSucc = rSet.MoveNext())
            {
                lID = rSet.CurrentID;

                if (lID <= 0)
                {
                    continue;
                }

                geo = rSet.Geometry;

                if (geo is GeoPolygon)
                {
                    GeoPolygon poly = (geo as GeoPolygon);

                    int iCirCount = poly.CircleNum;
                    for (int i = 0; i < iCirCount; i++)
                    {
                        using (GeoLines lines = poly.Get(i))
                        {
                            // A ring made of one line is appended as that line, and a ring made of
                            // several is appended as one multi-line feature.
                            if (lines.Count == 1)
                            {
                                IGeoLine line = lines[0];
                                sfclsLin.Append(line, null, null);
                                if (line is IDisposable)
                                {
                                    (line as IDisposable).Dispose();
                                }
                            }
                            else
                            {
                                sfclsLin.Append(lines, null, null);
                            }

                        }
                    }

                }
                else if (geo is GeoPolygons)
                {
                    GeoPolygons polys = geo as GeoPolygons;
                    int iPolyCount = polys.Count;
                    for (int iPoly = 0; iPoly < iPolyCount; iPoly++)
                    {
                        GeoPolygon poly = polys[iPoly];
                        int iCirCount = poly.CircleNum;
                        for (int i = 0; i < iCirCount; i++)
                        {
                            using (GeoLines lines = poly.Get(i))
                            {
                                if (lines.Count == 1)
                                {
                                    IGeoLine line = lines[0];
                                    sfclsLin.Append(line, null, null);
                                    if (line is IDisposable)
                                    {
                                        (line as IDisposable).Dispose();
                                    }
                                }
                                else
                                {
                                    sfclsLin.Append(lines, null, null);
                                }
                            }
                        }
                    }
                }

            }
            sfclsLin.EndBatch();

            qdef.Dispose();
            rSet.Detach();
            rSet.Dispose();

            return true;
        }

        /// <summary>
        /// 获取行政区名称
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetXzqMcXzqCode()
        {
            // Reads code-to-name pairs from BRIDADOR_REGIONINDEX and then from BRIDADOR_REGIONCODE
            // over the current connection. Returns null when there is no connection string or the
            // index object cannot be built. An exception after that point is logged, and the pairs
            // read so far are returned.
            string sConnectionStr = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (string.IsNullOrWhiteSpace(sConnectionStr))
            {
                return null;
            }

            Dictionary<string, string> returnDic = null;

            Bridador.BaseOper.CBaseRegionIndex RegionObj = null;
            try
            {
                RegionObj = new Bridador.BaseOper.CBaseRegionIndex(sConnectionStr);
                returnDic = new Dictionary<string, string>();
                DataRow[] drs = RegionObj.GetDataRow(string.Format("select * from {0}", "BRIDADOR_REGIONINDEX"));
                if (drs != null)
                {
                    foreach (DataRow dr in drs)
                    {
                        string sCode = dr["行政区代码"].ToString();
                        string sName = dr["行政区名称"].ToString();
                        // Region index entries take precedence. A code in BRIDADOR_REGIONCODE that
                        // is already present is ignored.
                        if (returnDic.ContainsKey(sCode))
                        {
                            continue;
                        }
                        returnDic.Add(sCode, sName);
                    }
                }


                Bridador.BaseOper.CBaseDataUnit baseModelObj = new Bridador.BaseOper.CBaseDataUnit(sConnectionStr);
                drs = baseModelObj.GetDataRow(string.Format("select * from {0}", "BRIDADOR_REGIONCODE"));
                if (drs != null)
                {
                    foreach (DataRow dr in drs)
                    {
                        string sCode = dr["代码"].ToString();
                        string sName = dr["代码名称"].ToString();
                        if (returnDic.ContainsKey(sCode))
                        {
                            continue;
                        }
                        returnDic.Add(sCode, sName);

                    }
                }
            }
            catch
            {
                DebugTool.yDebugStr("获取辖区索引表失败!");
            }
            return returnDic;
        }


		/// <summary>
		/// 按照座落单位代码合并地类图斑,并且维护图层默认属性
		/// </summary>
		/// <param name="sfclsTmpDltb"></param>
		/// <param name="arrFields"></param>
		/// <returns></returns>
		private bool UpdatetTempZl2XzqCodeAndMerge(SFeatureCls sfclsTmpDltb, string[] arrFields,double desp=0.0001)
        {
            // Turns the parcels in sfclsTmpDltb into the new area polygons. In the first pass,
            // each parcel's 座落单位代码 is cut to m_ilengXzqdm characters and written back, and its
            // 图斑面积 is added to a pair of totals for that code. A dissolve on arrFields merges
            // parcels that share code and description, and the result is copied into sfclsTmpDltb.
            // lyrXzqInfo.TmpSFCls is then cleared and refilled with one polygon per dissolved
            // feature. sfclsTmpDltb is removed from its database before the final return.
            if (sfclsTmpDltb == null || sfclsTmpDltb.Count == 0)
            {
                return false;
            }

            //给行政区赋值
            if (arrFields == null)
            {
                arrFields = new string[] { "座落单位代码", "描述说明" };
            }

            DataBase dbTmp = null;
            SFeatureCls clsTmpResultOut = null;

            //获取行政区名称
            Dictionary<string, string> dicXzqMc = GetXzqMcXzqCode();


            // Index 0 sums parcels whose 描述说明 is not "01", and index 1 sums those whose 描述说明 is
            // "01". Example: under one code, a parcel of 10 marked "01" and parcels of 20 and 30
            // with other descriptions give {50, 10}.
            Dictionary<string, double[]> dicXzqcode2AreaSum = new Dictionary<string, double[]>();
            bool bUpdateSucc = false;
            bool bReturn = false;
            QueryDef qdefAll = new QueryDef();
            qdefAll.CursorType = SetCursorType.Static | SetCursorType.Keyset;
            RecordSet rSet = sfclsTmpDltb.Select(qdefAll);
            if (rSet != null && rSet.Count > 0)
            {
                sfclsTmpDltb.BeginBatch(BatchType.BatchUpdate);
                rSet.MoveFirst();
                for (; !rSet.IsEOF && !rSet.IsBOF; rSet.MoveNext())
                {
                    MapGIS.GeoObjects.Att.Record rdt = rSet.Att;
                    if (rdt == null)
                    {
                        continue;
                    }

                    string strXzqCode = rdt.GetFldToStr("座落单位代码");
                    // A parcel with a blank code, or one shorter than the prefix length, is left
                    // unchanged and adds to no total. It still takes part in the dissolve. A short
                    // code gets 0 as 调查面积 later, and a blank code is skipped when polygons are
                    // written.
                    if (string.IsNullOrWhiteSpace(strXzqCode) || strXzqCode.Length < m_ilengXzqdm)
                    {
                        continue;
                    }

                    string tbtype = rdt.GetFldToStr("描述说明");

                    // Example: with length 9, "123456789001" and "123456789002" both become
                    // "123456789", so the dissolve merges them into one area.
                    strXzqCode = strXzqCode.Substring(0, m_ilengXzqdm);


                    double dArea = 0;
                    object oTbmj = rdt.get_FldVal("图斑面积");
                    if (oTbmj != null)
                    {
                        // Unparsable text leaves the area at 0, and negative values are clamped to
                        // 0.
                        double.TryParse(oTbmj.ToString(), out dArea);
                        if (dArea < 0)
                        {
                            dArea = 0;
                        }
                    }

                    if (dicXzqcode2AreaSum.ContainsKey(strXzqCode))
                    {
                        double[] adSummj = dicXzqcode2AreaSum[strXzqCode];

                        if (tbtype == "01")
                        {
                            adSummj[1] += dArea;
                        }
                        else
                        {
                            adSummj[0] += dArea;
                        }

                        dicXzqcode2AreaSum[strXzqCode] = adSummj;
                    }
                    else
                    {
                        double[] dAreaSums = new double[2];

                        if (tbtype == "01")
                        {
                            dAreaSums[1] = dArea;
                        }
                        else
                        {
                            dAreaSums[0] = dArea;
                        }
                        dicXzqcode2AreaSum.Add(strXzqCode, dAreaSums);
                    }

                    // Writing the cut code back is what makes the dissolve group on the prefix
                    // rather than on the full code.
                    rdt.SetFldFromStr("座落单位代码", strXzqCode);
                    sfclsTmpDltb.UpdateAtt(rSet.CurrentID, rdt);

                }
                // The merge runs only when the batch update commits. An empty selection also
                // leaves bUpdateSucc false.
                bUpdateSucc = sfclsTmpDltb.EndBatch();

                rSet.Detach();
                rSet.Dispose();
            }

            //创建的是地类图斑类型的临时图层
            if (bUpdateSucc == true) //只有更新属性成功才进行图形合并
            {
                dbTmp = DataBase.OpenTempDB();
                clsTmpResultOut = new SFeatureCls(dbTmp);
                // The dissolve target copies sfclsTmpDltb's field set, so the dissolved features
                // can be copied straight back into it.
                int iRet = clsTmpResultOut.Create(Guid.NewGuid().ToString(), GeomType.geomRgn, 0, 0, sfclsTmpDltb.Fields);
                if (clsTmpResultOut == null || iRet < 1)
                {
                    strErrorContent = "创建合并结果失败!";
                    return false;
                }

                DebugTool.yDebugStrTime("正在合并临时层");

                SPDissolveOption dissOpt = new SPDissolveOption();
                SpatialAnalysis analys = new SpatialAnalysis();
                analys.Tolerance = desp;
                dissOpt.FldNames = arrFields;
                bool bSucc = analys.SP_Dissolve(sfclsTmpDltb, clsTmpResultOut, dissOpt);
                dissOpt.Dispose();
                analys.Dispose();
                DebugTool.yDebugStrTime("合并结束");

                if (bSucc)
                {
                    // After this copy, sfclsTmpDltb is read as the dissolve result, and
                    // clsTmpResultOut is only scratch.
                    bool bTmp = BaseClsOper.bridadorClsCopy(sfclsTmpDltb, clsTmpResultOut, "", true, false);
                    if (!bTmp)
                    {
                        strErrorContent = "拷贝临时结果失败!";
                    }
                    else
                    {
                        QueryDef qdef = new QueryDef();
                        qdef.CursorType = SetCursorType.Keyset | SetCursorType.WhereClause;
                        rSet = sfclsTmpDltb.Select(qdef);

                        if (rSet != null && rSet.Count > 0)
                        {
                            // Clearing removes the old copies of the changed areas placed there by
                            // Oper, so from here on the class holds only rebuilt polygons.
                            lyrXzqInfo.TmpSFCls.Clear();
                            int iCount = 0;

                            Record rd = null;
                            Fields flds = lyrXzqInfo.TmpSFCls.Fields;

                            rSet.MoveFirst();
                            while (!rSet.IsEOF && !rSet.IsBOF)
                            {
                                IGeometry geo = rSet.Geometry;
                                MapGIS.GeoObjects.Att.Record r = rSet.Att;

                                if (geo == null || r == null)
                                {

                                }
                                else
                                {
                                    string strCode = r.GetFldToStr("座落单位代码");
                                    string descText = r.GetFldToStr("描述说明");
                                    if (!string.IsNullOrWhiteSpace(strCode))
                                    {
                                        string strName = r.GetFldToStr("海岛名称");


                                        double dArea = 0;
                                        if (dicXzqcode2AreaSum.ContainsKey(strCode))
                                        {
                                            // The dissolve keeps different descriptions apart, so
                                            // each non-"01" polygon under a code receives the
                                            // whole index-0 total. In the example above, polygons
                                            // described "02" and "03" would each get 50.
                                            if (descText == "01")
                                            {
                                                dArea = dicXzqcode2AreaSum[strCode][1];
                                            }
                                            else
                                            {
                                                dArea = dicXzqcode2AreaSum[strCode][0]; 
                                            }

                                        }


                                        string strNameTmp = "";
                                        if (dicXzqMc != null && dicXzqMc.Count > 0)
                                        {

                                            // The lookup tries the exact code first. It then tries
                                            // any key that is equal after trimming zeros from both
                                            // ends of both strings, and the first match found in
                                            // enumeration wins. Example: "110100000" trims to
                                            // "1101" and matches a key "1101". Without any match,
                                            // the code itself becomes the name.
                                            if (dicXzqMc.ContainsKey(strCode))
                                            {
                                                strNameTmp = dicXzqMc[strCode];
                                            }
                                            else
                                            {
                                                List<string> strList = null;
                                                try
                                                {
                                                    strList = dicXzqMc.Where(x => x.Key.Trim(new char[] { '0' }) == strCode.Trim(new char[] { '0' })).Select(x => x.Value).ToList();
                                                }
                                                catch
                                                {

                                                }

                                                if (strList != null && strList.Count > 0)
                                                {
                                                    strNameTmp = strList[0];
                                                }
                                            }

                                        }

                                        if (string.IsNullOrWhiteSpace(strNameTmp))
                                        {
                                            strNameTmp = strCode;
                                        }

                                        string fldname = "行政区名称";
                                        // With 12-character codes, the name goes to 座落单位名称 and the
                                        // code is padded with zeros to 19 characters, so twelve
                                        // characters gain seven trailing zeros.
                                        if (m_ilengXzqdm == 12)
                                        {
                                            fldname = "座落单位名称";
                                            strCode = strCode.PadRight(19, '0');
                                        }

                                        rd = new Record();
                                        rd.Fields = flds;
                                        // A fresh record on the target's field set carries the
                                        // values. Oper then runs BaseClsOper.UpdateDefValueOfCls
                                        // on this class.
                                        r = rd;
                                        r.set_FldVal(strXzqCodeFld, strCode);
                                        r.set_FldVal("描述说明", descText);
                                        r.set_FldVal("海岛名称", strName);
                                        r.set_FldVal("调查面积", dArea);
                                        r.set_FldVal(fldname, strNameTmp);
                                        r.set_FldVal("mpLayer", 0);         //赋值类型，区别地类图斑和行政区结果图层维护属性时使用
                                
                                        long aipid = lyrXzqInfo.TmpSFCls.Append(geo, r, null);
                                        if (aipid > 0)
                                        {
                                            iCount++;
                                        }
                                    }
                                }

                                rSet.MoveNext();
                            }

                            DebugTool.yDebugStr(iCount.ToString());

                            flds.Dispose();

                            // Success requires every feature of sfclsTmpDltb to have been
                            // appended. A feature skipped for null geometry, null record or blank
                            // code, or a failed append, makes the method return false, while the
                            // polygons already appended stay in the temporary class.
                            if (sfclsTmpDltb.Count == iCount)
                            {
                                bReturn = true;
                            }

                            rSet.Detach();
                            rSet.Dispose();
                        }
                        else
                        {
                            strErrorContent = "取合并结果失败!";
                        }
                    }
                }
                else
                {
                    strErrorContent = "合并图元失败!";
                }
            }

            if (clsTmpResultOut != null)
            {
                clsTmpResultOut.Close();
                //数据库中删除该要素类
                if (clsTmpResultOut.GDataBase != null)
                {
                    // Here the classes are removed by ClsID rather than by name.
                    SFeatureCls.Remove(clsTmpResultOut.GDataBase, clsTmpResultOut.ClsID);
                }
                //释放
                clsTmpResultOut.Dispose();
            }

            // sfclsTmpDltb is the caller's class, and after this block it no longer exists in its
            // database.
            if (sfclsTmpDltb != null)
            {
                //关闭要素类
                sfclsTmpDltb.Close();

                //数据库中删除该要素类
                if (sfclsTmpDltb.GDataBase != null)
                {
                    SFeatureCls.Remove(sfclsTmpDltb.GDataBase, sfclsTmpDltb.ClsID);
                }
                //释放
                sfclsTmpDltb.Dispose();
            }
            if (dbTmp != null)
            {
                DataBase.FreeTempDB(dbTmp);
            }

            return bReturn;
        }


        /// <summary>
        /// 获取行政区编码和OID列表的对应关系
        /// </summary>
        /// <param name="sfclsDltb"></param>
        /// <param name="sfclsXzq"></param>
        /// <returns></returns>
        private Dictionary<string, TempXzqInfo> GetDic_XZQDM_Info(SFeatureCls sfclsDltb,SFeatureCls sfclsXzq)
        {
            Dictionary<string, TempXzqInfo> returnDic = new Dictionary<string, TempXzqInfo>();

            QueryDef qdef = new QueryDef();
            qdef.CursorType = SetCursorType.Static | SetCursorType.Keyset;
            RecordSet rSet =sfclsXzq.Select(qdef);
            if(rSet == null || rSet.Count == 0)
            {
                qdef.Dispose();
                return null;
            }

            rSet.MoveFirst();
            // Unlike the other cursor loops in this class, this loop tests only IsEOF.
            while(!rSet.IsEOF)
            {
                MapGIS.GeoObjects.Att.Record r =  rSet.Att;
                string strXzqdm = r.GetFldToStr(strXzqCodeFld);
                TempXzqInfo info = null;
                bool bHasKey = false;
                if(strXzqdm!=null)
                {
                    // Codes longer than m_ilengXzqdm are cut to that length so area records and
                    // parcels group under the same prefix; shorter codes keep their full text and
                    // form their own key. A record with a null code is skipped.
                    if(strXzqdm.Length> m_ilengXzqdm)
                    {
                        strXzqdm = strXzqdm.Substring(0, m_ilengXzqdm);
                    }
                }
                else
                {
                    rSet.MoveNext();
                    continue;
                }

                if (returnDic.ContainsKey(strXzqdm))
                {
                    returnDic.TryGetValue(strXzqdm,out info);
                    bHasKey = true;
                }
                else
                {
                    info = new TempXzqInfo();
                    info.strXzqdm = strXzqdm;
                }
                // Each record with a given code adds its 调查面积 once, so the stored area is the sum
                // over the records sharing the code.
                // Example: two pieces of one area with 40 and 60 give dXzqArea 100.
                if(!info.XZQOids.Contains(rSet.CurrentID))
                {
                    object obj = r.get_FldVal("调查面积");

                    double dvalue = Convert.ToDouble(obj);
                    info.dXzqArea += dvalue;
                }

                if(!info.XZQOids.Contains(rSet.CurrentID))
                {
                    info.XZQOids.Add(rSet.CurrentID);
                }
                    
                if (bHasKey)
                {
                    returnDic[strXzqdm] = info;
                }
                else
                {
                    returnDic.Add(strXzqdm,info);
                }
            
                rSet.MoveNext();
            }
            qdef.Dispose();


            QueryDef qdef1 = new QueryDef();
            qdef1.CursorType = SetCursorType.Static | SetCursorType.Keyset;
            RecordSet rSetDltb = sfclsDltb.Select(qdef1);
            if (rSetDltb == null || rSetDltb.Count == 0)
            {
                qdef1.Dispose();
                return null;
            }

            rSetDltb.MoveFirst();
            while(!rSetDltb.IsEOF)
            {
                MapGIS.GeoObjects.Att.Record r = rSetDltb.Att;
                string strXzqdm = r.GetFldToStr("座落单位代码");
                // A parcel with a null code is skipped. A code shorter than the prefix length is
                // kept whole and forms its own key.
                if (strXzqdm == null)
                {
                }
                else
                {
                    if (strXzqdm.Length > m_ilengXzqdm)
                    {
                        strXzqdm = strXzqdm.Substring(0, m_ilengXzqdm);
                    }
                    TempXzqInfo info = null;
                    bool bHasKey = false;
                    // A parcel code with no area record creates an entry whose dXzqArea stays 0
                    // and whose OID list stays empty.
                    if (returnDic.ContainsKey(strXzqdm))
                    {
                        bHasKey = true;
                        returnDic.TryGetValue(strXzqdm, out info);
                    }
                    else
                    {
                        info = new TempXzqInfo();
                        info.strXzqdm = strXzqdm;
                    }

                    object obj = r.get_FldVal("图斑面积");

                    double dvalue = Convert.ToDouble(obj);
                    info.dDltbArea += dvalue;

                    if(bHasKey)
                    {
                        returnDic[strXzqdm] = info;
                    }
                    else
                    {
                        returnDic.Add(strXzqdm, info);
                    }


                }
                rSetDltb.MoveNext();
            }
            qdef1.Dispose();
            return returnDic;
        }

        
        /// <summary>
        /// 初始化图层参数和图层中的相关参数
        /// </summary>
        /// <returns></returns>
        protected bool InitializedLayerInfo()
        {
            // Reads the operation parameters and resolves the area, boundary and parcel layers.
            // Returns false when the context is missing, when the activity name mentions neither
            // 行政区 nor 村级调查区, when a layer or one of its classes is missing, when either unified
            // field parameter is empty, or when the parcel class is not found. An empty parcel
            // class only sets an error text here, and GetDic_XZQDM_Info then fails on it.
            if (mg_contextObj == null)
            {
                return false;
            }

            //初始化参数
            dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strFldGrp);
            dicPar.TryGetValue(OPER_PARNAME.strUniAreaFld, out strFldArea);

            string str = "";
            string strCodeFldPar = null;
            if (dicPar.TryGetValue("行政区字段名称", out strCodeFldPar))
            {
                strXzqCodeFld = strCodeFldPar;
            }
            // A missing or non-numeric length parses to 0, and like any value below 9 it keeps the
            // current length.
            dicPar.TryGetValue("行政区代码长度", out str);
            int itmp = 9;
            int.TryParse(str, out itmp);
            if (itmp >= 9)
            {
                m_ilengXzqdm = itmp;
            }

            //行政区图层名称
            string strLXQ = "";
            //行政区界线名称
            string strLXQJX = "";

            dicXzqdm2TbOid = new Dictionary<string, TempXzqInfo>();

            // 行政区 is tested first, so an activity name that contains both words uses the
            // administrative-area layers.
            if (mg_contextObj.strActName.Contains("行政区"))
            {
                //行政区图层名称
                strLXQ = "行政区";
                //行政区界线名称
                strLXQJX = "行政区界线";
            }
            else if (mg_contextObj.strActName.Contains("村级调查区"))
            {
                //行政区图层名称
                strLXQ = "村级调查区";
                //行政区界线名称
                strLXQJX = "村级调查区界线";
            }
            else
            {
                return false;
            }

            lyrXzqInfo = mg_contextObj.GetTmpLayerInfo(strLXQ);
            lyrXzqjxInfo = mg_contextObj.GetTmpLayerInfo(strLXQJX);

            //原始层
            sfclsDltbCur = null;
            if (GApp.g_map != null)
            {
                // With a map open, the parcels come from that map. Otherwise they come from the
                // global current-map lookup.
                sfclsDltbCur = BaseGisOper.BaseMapOper.bridadorMapGetsfcls(GApp.g_map, "地类图斑", true);
            }
            else
            {
                sfclsDltbCur = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            }

            if (lyrXzqInfo == null || lyrXzqInfo.TmpSFCls == null || lyrXzqInfo.CurSFCls == null)
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", "行政区"));
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", "行政区");
                return false;
            }
            else if (lyrXzqjxInfo == null || lyrXzqjxInfo.TmpSFCls == null || lyrXzqjxInfo.CurSFCls == null)
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", "行政区界线"));
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", "行政区界线");
                return false;
            }
            else
            {
                if (sfclsDltbCur == null || sfclsDltbCur.Count == 0)
                {
                    strErrorContent = string.Format("当前没有 {0} 图层或图层为空，不需要进行 后续操作", "地类图斑");
                }
            }

            if (!string.IsNullOrEmpty(strFldGrp) && !string.IsNullOrEmpty(strFldArea) && lyrXzqInfo != null && lyrXzqjxInfo != null && sfclsDltbCur != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
