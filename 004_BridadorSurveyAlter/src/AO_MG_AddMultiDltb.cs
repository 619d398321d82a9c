/*
 * Splits land-parcel polygons along the boundary of one edit area, copies the edit area's
 * attributes onto the pieces, then merges and prunes them, all inside the temporary "地类图斑" layer
 * of the change context. Oper reads the edit-area feature and its land-class code, turns the
 * regions of GApp.g_iaTool._sfcls_temp6x into boundary lines in a temporary line class, and splits
 * the parcels with those lines. Labels taken before the split track which pieces held the original
 * interiors. InhrietSrcAtt then fills the pieces from the edit-area record and a village overlay
 * built by GetZldwmcAndZldwdm. GetGrpFld supplies the merge grouping fields. The temporary line
 * class is freed on every exit after it is opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.BaseSurveyAlter;
using Bridador.JxEdit;
using Bridador.ToolOper;
using Bridador.ToolOper.Xzqsxg;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 批量新增地类图斑变更
    /// </summary>
    public class AO_MG_AddMultiDltb : MG_AlterOper
    {
        #region 变量
        /// <summary>
        /// Set by Oper from the edit-area record and trimmed. GetGrpFld reads it, so GetGrpFld
        /// gives a meaningful field list only after Oper has reached that point.
        /// </summary>
        protected string _strDlbm = null;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public AO_MG_AddMultiDltb()
        {
            m_bShowProgress = false;
        }

        /// <summary>
        /// 变更处理
        /// </summary>
        /// <param name="iOperCode">变更处理码（-1为撤销处理，0为正常处理）</param>
        public override bool Oper(int iOperCode)
        {
            bool bresult = false;
            // Every failure is reported by filling strErrorContent and returning false; no
            // exception is raised for missing context or parameters.
            if (mg_contextObj == null || dicPar == null)
            {
                strErrorContent = "获取变更上下文对象以及变更参数失败!";
                return false;
            }

            Map map_6x = BaseGlobalOper.bridadorGetCurMap(null);
            if (map_6x == null)
            {
                strErrorContent = "获取地图文档MAP失败!";
                return false;
            }
            //获取用来作为打断范围的图层sfcls
            GroupLayer layerSrc = BaseGlobalOper.bridadorMapCurGetGroupLayer("批量变更范围");
            if (layerSrc == null)
            {
                strErrorContent = string.Format("获取变更图层【{0}】失败!", "变更范围");
                return false;
            }
            SFeatureCls sfclsSrc = BaseMapOper.bridadorMapGetsfcls(layerSrc, "变更范围");
            if (sfclsSrc == null)
            {
                strErrorContent = string.Format("获取变更图层【{0}】失败!", "变更范围");
                return false;
            }
            //获取变更范围的几何图形
            IGeometry geo = sfclsSrc.GetGeometry(GApp.g_iaTool._curOid_6x);
            if (geo == null)
            {
                strErrorContent = string.Format("从图层【{0}】中获取OID为{1}的图元几何图形失败!", "变更范围", GApp.g_iaTool._curOid_6x);
                return false;
            }

            //获取变更范围属性
            Record recordSrc = sfclsSrc.GetAtt(GApp.g_iaTool._curOid_6x);
            if (recordSrc == null)
            {
                strErrorContent = string.Format("从图层【{0}】中获取OID为{1}的图元属性失败!", "变更范围", GApp.g_iaTool._curOid_6x);
                return false;
            }

            // The land-class code must be non-blank, because GetGrpFld picks its grouping fields
            // from it.
            _strDlbm = recordSrc.GetFldToStr(FN_COMM_MG.strDlbm);

            if (string.IsNullOrWhiteSpace(_strDlbm))
            {
                strErrorContent = string.Format("OID:{0} 新增失败, 地类编码缺失！", GApp.g_iaTool._curOid_6x);
                return false;
            }
            _strDlbm = _strDlbm.Trim();

            //获取参数
            string strUniFld = "";
            string strAttFld = "";
            string strEsp = "";
            // Used as the tolerance for both the split and the merge unless the strEsp parameter
            // parses as a double.
            double dTolerance = 0.0001;
            int j = 0;
            GeoPolygon polygon3 = null;
            Dot[] createLabels = null;
            long[] oidsTemp = null;
            long[] oidReg = null;
            List<long> deleteOids = new List<long>();
            List<LyrParm> deleteItems = new List<LyrParm>();
            // The boundary lines come from the regions of GApp.g_iaTool._sfcls_temp6x, not from
            // sfclsSrc read above.
            SFeatureCls sfclsSrc1 = GApp.g_iaTool._sfcls_temp6x;
            DataBase spatialDb = null;
            // Temporary line layer that receives the boundary arcs of the edit area; every early
            // return after this point must free it with bridadorFreeTempCls.
            SFeatureCls sfclsDest = BaseClsOper.bridadorOpenTempSFCls(GeomType.Lin, new Fields(), ref spatialDb);
            //********对包含变更范围线的图斑进行打断操作********
            //将编辑区图元转为弧段输出到临时图层中
            if (!BaseClsOper.bridadorGetSFClsLineFromReg(sfclsSrc1, sfclsDest, null, false))
            {
                strErrorContent = "解析编辑区转弧段失败!";
                BaseClsOper.bridadorFreeTempCls(sfclsDest, spatialDb);
                return false;
            }

            //获取字段名
            dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strUniFld);
            dicPar.TryGetValue(OPER_PARNAME.strBalFld, out strAttFld);
            dicPar.TryGetValue(OPER_PARNAME.strEsp, out strEsp);
            // A missing or unreadable strEsp keeps the default tolerance above.
            double dEsp;
            if (double.TryParse(strEsp, out dEsp))
            {
                dTolerance = dEsp;
            }

            //获取地类图斑图层
            MG_LayerInfo layerInfo = mg_contextObj.GetTmpLayerInfo("地类图斑");
            if (layerInfo == null)
            {
                strErrorContent = string.Format("获取图层【{0}】失败!", "地类图斑");
                BaseClsOper.bridadorFreeTempCls(sfclsDest, spatialDb);
                return false;
            }


            //基于范围线打断图斑
            oidReg = new long[layerInfo.TmpSFCls.Count + 2];
            AlterCPlusOper.BaseSpaRegContainReg(sfclsDest.Handle, null, layerInfo.TmpSFCls.Handle, oidReg, 0.001);
            if (oidReg[0] > 0)
            {
                // One label point per hit polygon, taken before the split and indexed like oidReg.
                // Each point later finds whichever piece ends up covering that spot.
                createLabels = new Dot[oidReg[0] + 2];
                for (j = 1; j <= oidReg[0]; j++)
                {
                    polygon3 = layerInfo.TmpSFCls.GetGeometry(oidReg[j]) as GeoPolygon;
                    createLabels[j] = polygon3.CaculateLabel();
                }
            }
            //基于范围图斑打断面线
            AlterCPlusOper.SplitRegNoArc(sfclsDest.Handle, layerInfo.TmpSFCls.Handle, dTolerance, true);
            //获取被打断的新产生的地类图斑（可能多个）
            bool bResult = false;
            // A near query with a 0.001 box around each saved label replaces oidReg[j] with the ID
            // of the first feature found. A null selection stores 0.
            for (j = 1; j <= oidReg[0]; j++)
            {
                QueryDef queryDefNear = new QueryDef();
                queryDefNear.SetNear(createLabels[j], 0.001, 0.001);
                RecordSet recordSet = layerInfo.TmpSFCls.Select(queryDefNear);
                if (recordSet != null)
                {
                    recordSet.MoveFirst();
                    oidReg[j] = recordSet.CurrentID;
                }
                else
                {
                    oidReg[j] = 0;
                }
            }

            // These are the pieces that now hold the pre-split label points; the merge-candidate
            // scan below leaves them out.
            for (j = 1; j <= oidReg[0]; j++)
            {
                deleteOids.Add(oidReg[j]);
            }

            if (oidReg[0] > 0)
            {
                // With GApp.g_bUnion set, every entry becomes 0, so the exclusion test below can
                // only match an OID of 0 and the labelled pieces may join the merge.
                if (GApp.g_bUnion)
                {
                    for (int i = deleteOids.Count, j2 = 0; j2 < i; j2++)
                    {
                        deleteOids[j2] = 0;
                    }
                }

            }


            // A second containment pass after the split collects the pieces that now lie inside
            // the boundary lines. It replaces the pre-split array and drives inheritance,
            // candidate selection and the flag loop below.
            oidReg = new long[layerInfo.TmpSFCls.Count + 2];
            AlterCPlusOper.BaseSpaRegContainReg(sfclsDest.Handle, null, layerInfo.TmpSFCls.Handle, oidReg, 0.001);
            //继承被打断图斑属性（属性可选“继承原图元”、“不继承”）
            List<long> temgInhreitOids = new List<long>();
            // Duplicates are dropped so that each piece is updated only once by InhrietSrcAtt.
            for (int i = 1; i <= oidReg[0]; i++)
            {
                long oidTemp = oidReg[i];
                if (temgInhreitOids.Contains(oidTemp))
                {
                    continue;
                }
                temgInhreitOids.Add(oidTemp);
            }
            // This also fails when the field configuration names no field that the layer has,
            // because InhrietSrcAtt then has nothing to copy.
            bResult = InhrietSrcAtt(layerInfo.TmpSFCls, recordSrc, temgInhreitOids);
            if (!bResult)
            {
                strErrorContent = "分割后图元继承原变更范围线相关图元属性失败!";
                BaseClsOper.bridadorFreeTempCls(sfclsDest, spatialDb);
                return false;
            }
            DebugTool.yDebugStr("BaseSpaRegContainReg");
            //收集需要合并的图元
            QueryDef queryDef3 = new QueryDef();
            queryDef3.Filter = "";
            // An empty filter selects every feature in the temporary parcel layer.
            RecordSet recordSet3 = layerInfo.TmpSFCls.Select(queryDef3);
            if (recordSet3 == null)
            {
                strErrorContent = string.Format("查询当前图元所在结果集失败!");
                DebugTool.yDebugStr("临时层查询结果为空!");
                BaseClsOper.bridadorFreeTempCls(sfclsDest, spatialDb);
                return false;
            }

            // Same count-at-index-0 layout as oidReg, sized so that every feature could qualify.
            oidsTemp = new long[layerInfo.TmpSFCls.Count + 2];
            oidsTemp[0] = 0;

            recordSet3.MoveFirst();
            // The loop stops when the cursor no longer yields an attribute record; IsEOF is not
            // consulted.
            while (recordSet3.Att != null)
            {
                short n = 0;
                short n2 = 0;
                for (j = 1; j <= oidReg[0]; j++)
                {
                    if (recordSet3.CurrentID == oidReg[j])
                    {
                        n = 1;
                    }
                }

                int num = deleteOids.Count;
                for (j = 0; j < num; j++)
                {
                    if (recordSet3.CurrentID == deleteOids[j])
                    {
                        n2 = 1;
                    }
                }

                // A feature qualifies only if it is inside the boundary after the split (n) and is
                // not in the exclusion list (n2). Both tests are linear scans of their arrays.
                if (n == 1 && n2 == 0)
                {
                    // The count is incremented first and the new count is used as the index.
                    // Example: the first match sets oidsTemp[0] to 1 and writes oidsTemp[1]; the
                    // second sets 2 and writes oidsTemp[2].
                    oidsTemp[oidsTemp[0] += 1] = recordSet3.CurrentID;
                }

                recordSet3.MoveNext();
            }

            //为图元赋是否耕地、是否建设用地、地类备注
            string str = "";
            string text = "";
            List<fldInfo> flds = new List<fldInfo>
                {
                   new fldInfo(FN_DLTB_MG.strDlbzEx, "string", 50),
                   new fldInfo(FN_DLTB_MG.strSfgd, "string", 5),
                   new fldInfo(FN_DLTB_MG.strSfjsyd, "string", 5)
                };
            // The remark, cultivated-land and construction-land fields are ensured on the layer
            // before the loop writes them.
            AlterCommonOper.AddFieldToSfcls(layerInfo.TmpSFCls, flds);
            // Each contained piece gets the flags "1" or "0", derived from the land-class code it
            // carries after inheritance. A piece listed twice in oidReg simply receives the same
            // values again.
            for (int k = 1; k <= oidReg[0]; k++)
            {
                long recordSetCurrentId = oidReg[k];
                int isGd = 0;
                int isSj = 0;
                Record record = layerInfo.TmpSFCls.GetAtt(recordSetCurrentId);
                object oDlbm = record.get_FldVal(FN_COMM_MG.strDlbm);
                // A piece with no land-class value keeps its flag and remark fields untouched.
                if (oDlbm == null)
                {
                    continue;
                }
                str = oDlbm.ToString().Trim();
                if (BaseDLBMOper.JudgeIsGD(str))
                {
                    isGd = 1;
                }
                if (BaseDLBMOper.JudgeIsJSYD(str))
                {
                    isSj = 1;
                }
                record.set_FldVal(FN_DLTB_MG.strSfgd, isGd.ToString());
                record.set_FldVal(FN_DLTB_MG.strSfjsyd, isSj.ToString());
                // The remark field receives text as declared above; nothing in this method changes
                // it.
                record.set_FldVal(FN_DLTB_MG.strDlbzEx, text);
                layerInfo.TmpSFCls.UpdateAtt(recordSetCurrentId, record);
            }

            //设置属性分组字段
            if (strUniFld == null || strUniFld == "")
            {
                strUniFld = GetGrpFld(layerInfo.TmpSFCls.Fields);
                if (strUniFld == null)
                {
                    strErrorContent = string.Format("获取图元合并字段失败!");
                    BaseClsOper.bridadorFreeTempCls(sfclsDest, spatialDb);
                    return false;
                }
            }
            // This runs on the whole temporary layer before the merge, whether or not any piece
            // qualified.
            AlterCPlusOper.BalanceEllipseArea(layerInfo.TmpSFCls, strAttFld, FN_COMM_MG.strOldOID, "", false);
            //基于图斑进行合并（伴有属性的合并）
            long[] unionout = new long[oidsTemp.Length];
            // The merge only runs when at least one piece qualified; otherwise the operation
            // reports an empty result below but still finishes the deletion.
            if (oidsTemp[0] > 0)
            {
                // Merges the listed pieces using the comma-separated grouping fields in strUniFld,
                // the strAttFld field and the same tolerance as the split.
                AlterCPlusOper.UnionRegAndArcByAtt(layerInfo.TmpSFCls.Handle, oidsTemp, IntPtr.Zero, IntPtr.Zero, dTolerance, strUniFld, strAttFld, unionout);
            }

            //如果没有座落单位，就删掉，不处理
            string whereClause = string.Format("{0}='{1}'", "座落单位代码", "");
            List<long> deleteList = BaseClsOper.bridadorGetOidsByExp(layerInfo.TmpSFCls, whereClause);
            if (deleteList != null && deleteList.Count > 0)
            {
                foreach (long oid1 in deleteList)
                {
                    layerInfo.TmpSFCls.Delete(oid1);
                }
            }

            // Success depends only on whether any piece qualified for the merge. The split,
            // attribute writes and deletions have already changed the layer either way.
            if (oidsTemp[0] <= 0)
            {
                strErrorContent = "合并结果个数为空!";
            }
            else
            {
                bresult = true;
            }

            //释放临时图层
            BaseClsOper.bridadorFreeTempCls(sfclsDest, spatialDb);
            return bresult;
        }

        /// <summary>
        /// 继承范围线打断的图斑属性信息
        /// </summary>
        /// <param name="sfcls">图层</param>
        /// <param name="recordSrc">继承数据源图元属性</param>
        /// <param name="inhreitOids">被打断的图斑列表</param>
        /// <returns></returns>
        private bool InhrietSrcAtt(SFeatureCls sfcls, Record recordSrc, List<long> inhreitOids)
        {
            // An empty layer or an empty piece list is treated as failure rather than as nothing
            // to do.
            if (sfcls == null || sfcls.Count == 0 || recordSrc == null || inhreitOids == null || inhreitOids.Count == 0)
            {
                strErrorContent = "继承原范围线图元属性失败";
                return false;
            }

            //获取行政区
            string[] arrStr = new string[] { "座落单位代码", "座落单位名称" };
            Dictionary<long, string[]> zldwmcAndZldwdm = null;
            // Without the "村级调查区" layer, or without overlay matches, every piece gets a blank
            // code-and-name pair.
            SFeatureCls sfclsXzq = BaseGlobalOper.bridadorMapCurGetSfcls("村级调查区");
            if (sfclsXzq != null)
            {
                zldwmcAndZldwdm = GetZldwmcAndZldwdm(sfcls, sfclsXzq, arrStr);
            }

            List<string> srcFldStrLst = new List<string>();
            // A null configuration (unreadable XML) becomes an empty map. Nothing is then copied,
            // and the method fails at the end.
            Dictionary<string, string> dicAlterField = GetAlterField();
            if (dicAlterField == null)
            {
                dicAlterField = new Dictionary<string, string>();
            }
            Dictionary<string, string> srcFldStrAttDic = new Dictionary<string, string>();
            Fields fields = sfcls.Fields;
            if (fields == null || fields.Count == 0)
            {
                strErrorContent = string.Format("获取变更图层【{0}】字段列表失败!", "变更范围");
                return false;
            }
            int count = fields.Count;
            // The target layer's field names decide what is read from the edit-area record. Only
            // names listed in the configuration are kept, and the first occurrence of a name wins.
            for (int i = 0; i < count; i++)
            {
                Field field = fields.GetItem(i);
                if (field != null)
                {
                    string fieldName = field.FieldName;
                    // A missing source value is stored as an empty string, so the blank test below
                    // treats absent and empty values alike.
                    string fieldValue = recordSrc.GetFldToStr(fieldName);
                    if (fieldValue == null)
                    {
                        fieldValue = "";
                    }
                    if (dicAlterField.ContainsKey(fieldName) && !srcFldStrAttDic.ContainsKey(fieldName))
                    {
                        srcFldStrAttDic.Add(fieldName, string.Format("{0}", fieldValue));
                    }
                    field.Dispose();
                }
            }
            fields.Dispose();
            if (srcFldStrAttDic.Count > 0)
            {
                // The batch wraps all attribute updates. EndBatch is reached only through this
                // branch, which is the only one that opens a batch.
                sfcls.BeginBatch(BatchType.Add);//加快继承读取效率
                foreach (long oid in inhreitOids)
                {
                    string[] arrZldwStr = null;
                    if (zldwmcAndZldwdm != null && zldwmcAndZldwdm.ContainsKey(oid))
                    {
                        arrZldwStr = zldwmcAndZldwdm[oid];
                    }
                    else
                    {
                        arrZldwStr = new string[]
                        {
                            "", ""
                        };
                    }
                    Record recordInhreit = sfcls.GetAtt(oid);
                    if (recordInhreit != null)
                    {
                        foreach (string key in srcFldStrAttDic.Keys)
                        {
                            if (dicAlterField.ContainsKey(key))
                            {
                                // Mode "1" always overwrites, even with a blank value. Any other
                                // mode writes only non-blank values. Example: with mode "0" and a
                                // blank source value, the piece keeps its own value.
                                if (dicAlterField[key] == "1")
                                {
                                    recordInhreit.SetFldFromStr(key, srcFldStrAttDic[key]);
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(srcFldStrAttDic[key]))
                                    {
                                        recordInhreit.SetFldFromStr(key, srcFldStrAttDic[key]);
                                    }
                                }
                            }
                        }

                        //通用
                        recordInhreit.SetFldFromStr("FROM_STATEID", "0");
                        recordInhreit.SetFldFromStr("TO_STATEID", "100000000");

                        //特殊需求
                        if (arrZldwStr != null && arrZldwStr.Length == 2)
                        {
                            recordInhreit.SetFldFromStr(arrStr[0], arrZldwStr[0]);
                            recordInhreit.SetFldFromStr(arrStr[1], arrZldwStr[1]);
                        }
                        sfcls.UpdateAtt(oid, recordInhreit);
                    }
                }
               
                sfcls.EndBatch();
                return true;
            }
            // Reached when no configured field exists on the layer; no piece is touched.
            strErrorContent = "当前图元属性值获取失败!";
            return false;
        }


        /// <summary>
        /// 创建包络多边形
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        private GeoPolygon CreateBigPolygon(SFeatureCls sfcls)
        {
            // Concatenates the vertices of every single- and multi-region feature, in cursor
            // order, into one polygon's vertex array. No hull is computed, and other geometry
            // types are skipped. It returns null when the layer is null or the selection fails.
            if (sfcls == null)
            {
                return null;
            }

            GeoPolygon geoPolygon = new GeoPolygon();
            List<Dots3D> dots = new List<Dots3D>();
            //获取一个要素集的包络闭合图元
            SFeatureCls sfCls = sfcls;
            RecordSet pRecordSet;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.RecordSet;
            pRecordSet = sfCls.Select(queryDef);
            if (pRecordSet != null)
            {
                pRecordSet.MoveFirst();
                while (!pRecordSet.IsEOF)
                {
                    switch (pRecordSet.Geometry.Type)
                    {
                        case GeometryType.enumGeomRegion:
                            {
                                GeoPolygon gp = pRecordSet.Geometry as GeoPolygon;
                                if (gp.Dots != null)
                                {
                                    for (int i = 0; i < gp.Dots.Length; i++)
                                    {
                                        dots.Add(gp.Dots[i]);
                                    }
                                }
                                break;
                            }
                        case GeometryType.enumGeomRegions:
                            {
                                GeoPolygons gps = pRecordSet.Geometry as GeoPolygons;
                                if (gps != null)
                                {
                                    for (int i = 0; i < gps.Count; i++)
                                    {
                                        for (int j = 0; j < gps[i].Dots.Length; j++)
                                        {
                                            dots.Add(gps[i].Dots[j]);
                                        }
                                    }
                                }
                                break;
                            }
                    }
                    pRecordSet.MoveNext();
                }
                Dots3D[] outDots = new Dots3D[dots.Count];
                for (int i = 0; i < dots.Count; i++)
                {
                    outDots[i] = dots[i];
                }
                geoPolygon.Dots = outDots;
                pRecordSet.Detach();
                return geoPolygon;
            }

            return null;
        }


        /// <summary>
        /// 获取图斑对应的座落单位代码和名称
        /// </summary>
        /// <param name="sfclsDltbtmp">地类图斑临时图层</param>
        /// <param name="sfclsXzqOrCjdcq">行政区或村级调查区图层</param>
        /// <param name="arrStr">座落单位代码和名称字段名</param>
        /// <returns></returns>
        private Dictionary<long, string[]> GetZldwmcAndZldwdm(SFeatureCls sfclsDltbtmp, SFeatureCls sfclsXzqOrCjdcq, string[] arrStr)
        {
            // Returns null for missing or empty layers, or when arrStr does not hold exactly a
            // code field name and a name field name.
            if (sfclsXzqOrCjdcq == null || sfclsXzqOrCjdcq.Count == 0 ||
                sfclsDltbtmp == null || sfclsDltbtmp.Count == 0 ||
                arrStr == null || arrStr.Length != 2)
            {
                return null;
            }
            Dictionary<long, string[]> dicRes = null;
            SpatialAnalysis sp = new SpatialAnalysis();
            SPOverlayOption option = new SPOverlayOption();
            option.AttOptType = OverlayAttOptType.OnlySrcAtt;
            // An identity overlay keeps each parcel piece and cuts it along village boundaries.
            // The output goes to a fresh class in a temporary database, named by a new GUID.
            option.OverlayType = OverlayType.Identity;
            DataBase db = DataBase.OpenTempDB();
            SFeatureCls sfclsResult = new SFeatureCls(db);
            if (sfclsResult.Create(Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, null) > 0)
            {
                bool bRes = sp.SP_OverLay(sfclsDltbtmp, sfclsXzqOrCjdcq, sfclsResult, option);
                if (bRes && sfclsResult != null && sfclsResult.Count > 0)
                {

                    QueryDef qDef = new QueryDef();
                    qDef.CursorType = SetCursorType.FeatureIDGet | SetCursorType.RecordSetForward;

                    RecordSet rSet = sfclsResult.Select(qDef);
                    if (rSet != null && rSet.Count > 0)
                    {
                        dicRes = new Dictionary<long, string[]>();
                        //获取oldFid对应行政区名称字符串和代码
                        string oldFid = "GIS_FID_Class1";//xzq图层
                        string zldwdmFldConut = string.Format("{0}{1}", arrStr[0], "0");//dltb用
                        string zldwmcFldConut = string.Format("{0}{1}", arrStr[1], "0");//dltb用

                        rSet.MoveFirst();
                        while (!rSet.IsBOF && !rSet.IsEOF)
                        {
                            Record rSerRecord = rSet.Att;
                            if (rSerRecord == null)
                            {
                                rSet.MoveNext();
                                continue;
                            }
                            object objFid = rSerRecord.get_FldVal(oldFid);
                            if (objFid == null)
                            {
                                rSet.MoveNext();
                                continue;
                            }
                            long fid = -1;
                            // Unparsable or non-positive OIDs are skipped, and the first result
                            // record for an OID wins. A piece spanning two villages therefore
                            // takes whichever record the cursor reaches first.
                            if (!long.TryParse(objFid.ToString(), out fid) || fid < 1 || dicRes.ContainsKey(fid))
                            {
                                rSet.MoveNext();
                                continue;
                            }

                            string zldwdmValue = rSerRecord.GetFldToStr(zldwdmFldConut);
                            string zldwmcValue = rSerRecord.GetFldToStr(zldwmcFldConut);
                            if (zldwdmValue == null)
                            {
                                zldwdmValue = "";
                            }
                            if (zldwmcValue == null)
                            {
                                zldwmcValue = "";
                            }
                            string[] arrZldw = new string[] { zldwdmValue, zldwmcValue };
                            dicRes.Add(fid, arrZldw);
                            rSet.MoveNext();
                        }
                    }
                    // The overlay objects and the temporary database are released whether or not
                    // the overlay succeeded. The dictionary stays null when the overlay produced
                    // no records.
                    qDef.Dispose();

                    if (rSet != null)
                    {
                        rSet.Detach();
                        rSet.Dispose();
                    }
                }
            }

            option.Dispose();
            sp.Dispose();
            DataBase.FreeTempDB(db);
            return dicRes;
        }

        /// <summary>
        /// 获取范围线目标图层的字符串类型的字段名称
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        private List<string> GetFldStrLst(Fields fields)
        {
            if (fields == null)
            {
                return null;
            }

            // Names are compared in lower case on both sides, so "OLDOID" or "oldoid" is excluded
            // too. Every other non-blank field name is returned, regardless of field type.
            List<string> excluedLst = new List<string>()
            {
                "mpArea".ToLower(),
                "mPPerimeter".ToLower(),
                "ID".ToLower(),
                "From_StateID".ToLower(),
                "To_StateID".ToLower(),
                "Prj_Lock".ToLower(),
                "OldOID".ToLower(),
                "old图斑面积".ToLower()
            };
            List<string> fldLst1 = new List<string>();
            int count = fields.Count;
            for (int i = 0; i < count; i++)
            {
                Field field = fields.GetItem(i);
                if (field != null)
                {
                    string fieldName = field.FieldName;
                    if (string.IsNullOrWhiteSpace(fieldName) || excluedLst.Contains(fieldName.ToLower()))
                    {
                        continue;
                    }
                    fldLst1.Add(fieldName);
                    field.Dispose();
                }
            }
            return fldLst1;
        }

        public virtual string GetGrpFld(Fields flds)
        {
            // Builds a comma-separated field list. The location and ownership unit codes come
            // first, then the two optional new-land fields if GetItem finds them, then fields
            // chosen by _strDlbm. The cultivated-land test runs before the construction-land test.
            // Example: a code that is neither type, on a layer without the optional fields, gives
            // strZldwdm,strQsdwdm,strQsxz.
            string extra = FN_COMM_MG.strZldwdm + "," + FN_COMM_MG.strQsdwdm;
            if (flds.GetItem("新增建设用地类型") != null)
            {
                extra += ",新增建设用地类型";
            }
            if (flds.GetItem("新增耕地类型") != null)
            {
                extra += ",新增耕地类型";
            }
            if (BaseDLBMOper.JudgeIsGD(_strDlbm))
            {
                extra += "," + FN_DLTB_MG.strDlbzEx + "," + FN_DLTB_MG.strSfgd + ",城镇村属性码";
            }
            else if (BaseDLBMOper.JudgeIsJSYD(_strDlbm))
            {
                extra += "," + FN_DLTB_MG.strDlbzEx + "," + FN_DLTB_MG.strSfjsyd + ",城镇村属性码";
            }
            else
            {
                extra += "," + FN_COMM_MG.strQsxz;
            }
            return extra;
        }

        /// <summary>
        /// 获取自动赋值字段配置表
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetAlterField()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // A missing file yields an empty map. Malformed XML, or a Field node lacking a Name or
            // Mode attribute, is caught and yields null. For duplicate names the first Mode is
            // kept.
            string configPath = string.Format(@"{0}\Alter\IA_MultiplyAlterField.xml", BaseOperate.GetMainConfigPath());
            if (System.IO.File.Exists(configPath))
            {
                #region
                try
                {
                    System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                    xml.Load(configPath);
                    System.Xml.XmlNodeList listNode = xml.SelectNodes(@"Fields/Field");
                    if (listNode != null)
                    {
                        foreach (System.Xml.XmlNode item in listNode)
                        {
                            string name = item.Attributes["Name"].Value;
                            string mode = item.Attributes["Mode"].Value;
                            if (!dic.ContainsKey(name))
                            {
                                dic.Add(name, mode);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugTool.yDebugStr(ex.Message);
                    return null;
                }
                #endregion
            }
            return dic;

        }

        /// <summary>
        /// 从矢量数据库中把范围线的属性提取给图斑
        /// </summary>
        /// <param name="sfclsTo">编辑区图层</param>
        /// <param name="oids">变更图斑OID</param>
        private bool SetSrcFldValue(SFeatureCls sfclsTo, long[] oids)
        {
            // oids uses the count-at-index-0 layout, so only oids[1..oids[0]] are updated below.
            if (oids.Length == 0)
            {
                return false;
            }


            List<string> srcFldStrLst = new List<string>();
            // The edit area's attributes are read from the SQLite file at GApp.g_helpFullSqlite.
            // The method fails when that file is missing or the field configuration is empty.
            string path = GApp.g_helpFullSqlite;
            Dictionary<string, string> dic = GetAlterField();
            if (!System.IO.File.Exists(path))
            {
                DebugTool.yDebugStr("属性赋值：Sqlite数据库加载失败！");
                return false;
            }
            if (dic == null || dic.Count == 0)
            {
                DebugTool.yDebugStr("属性赋值：IA_MultiplyAlterField.xml未正确配置！");
                return false;
            }
            Dictionary<string, string> srcFldStrAttDic = new Dictionary<string, string>();
            try
            {
                DataTable dataTable = new DataTable();
                using (SQLiteConnection con = new SQLiteConnection(string.Format("Data Source={0};Version=3;", path)))
                {
                    con.Open();
                    SQLiteCommand cmd = new SQLiteCommand(con);
                    // Only the first row returned for the current edit-area OID is used.
                    cmd.CommandText = string.Format("select * from {0} where OID={1}", "变更范围", GApp.g_iaTool._curOid_6x);
                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(dataTable);

                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        int count = dataTable.Columns.Count;
                        for (int i = 0; i < count; i++)
                        {
                            string fieldName = dataTable.Columns[i].ColumnName;
                            if (dic.ContainsKey(fieldName) && !srcFldStrAttDic.ContainsKey(fieldName))
                            {
                                // string.Format turns DBNull into an empty string, so a null
                                // column is skipped unless its mode is "1".
                                srcFldStrAttDic.Add(fieldName, string.Format("{0}", dataTable.Rows[0][i]));
                            }
                        }
                    }
                    con.Close();
                }


            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
                return false;
            }

            if (srcFldStrAttDic.Count > 0)
            {
                Fields toflds = sfclsTo.Fields;
                sfclsTo.BeginBatch(BatchType.Add);//加快继承读取效率
                // Uses the same mode rules as InhrietSrcAtt and sets the same state fields, but
                // writes no location-unit fields.
                for (int i = 1; i <= oids[0]; i++)
                {
                    Record recordTo = sfclsTo.GetAtt(oids[i]);
                    if (recordTo != null)
                    {
                        foreach (string key in srcFldStrAttDic.Keys)
                        {
                            Field field = toflds.GetItem(key);
                            if (dic.ContainsKey(key))
                            {
                                if (dic[key] == "1")
                                {
                                    recordTo.SetFldFromStr(key, srcFldStrAttDic[key]);
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(srcFldStrAttDic[key]))
                                    {
                                        recordTo.SetFldFromStr(key, srcFldStrAttDic[key]);
                                    }
                                }
                            }
                        }
                        recordTo.SetFldFromStr("FROM_STATEID", "0");
                        recordTo.SetFldFromStr("TO_STATEID", "100000000");
                        sfclsTo.UpdateAtt(oids[i], recordTo);
                    }
                }
                sfclsTo.EndBatch();
                return true;
            }
            else
            {
                // False when none of the configured names matches a column of the fetched row.
                return false;
            }
        }
    }
}
