/*
 * Recomputes the boundary-type and boundary-nature attributes of edited boundary lines
 * (administrative or village survey area) from the codes of the regions on either side of each
 * line. It then trims the edited boundary class to the lines that differ from the formal layer.
 * Oper merges the formal regions that are not superseded with the edited regions into a temporary
 * class. GetTdqsqjxInfoDic classifies each edited line by the code prefixes of its left and right
 * regions, and BatUpdateAtt writes the resulting pair. ComparePickhisAndUpdateGeo overlays the
 * formal lines, which OverlayAndBackOID supplies tagged with their OIDs, against the edited lines
 * to choose which edited lines to keep and which formal lines to record in CurIDS. Oper sets both
 * layer-info fields and the code settings, and the helpers rely on them being set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using Bridador.BaseOper;
using MapGIS.GeoObjects;
using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 为行政区界线图层修改属性界线类型(670500村界,660200镇界,650200县界)
    /// </summary>
    public class AO_MG_LU_UpdateXZQJXATT : MG_AlterOper
    {

        public AO_MG_LU_UpdateXZQJXATT()
            : base()
        {

        }

        #region  界限类型
        /// <summary>
        /// 界线类型 codes written by GetTdqsqjxInfoDic. Which one is chosen depends on the neighbouring
        /// regions: a missing side, or how many leading code characters the two regions share.
        /// </summary>
        public class XZQJX_JXLXDMDef
        {
            public const string STR_JXLX_VILLAGE = "670500";          //村级
            public const string STR_JXLX_TOWN = "660200";             //镇级
            public const string STR_JXLX_COUNTY = "650200";           //县级
        }
        #endregion

        #region 界限限制
        /// <summary>
        /// 界线性质 codes. Of these, only STR_JXXZ_YDJ is written by this class, and every non-empty
        /// result pairs it with a 界线类型 value.
        /// </summary>
        public class XZQJX_JXXZDMDef
        {
            public const string STR_JXXZ_YDJ = "600001";          //已调界
            public const string STR_JXXZ_WDJ = "600002";          //未调界
            public const string STR_JXXZ_ZYJ = "600003";          //争议界
            public const string STR_JXXZ_ZZJ = "600004";          //自设界
            public const string STR_JXXZ_QTJ = "600009";          //其他界
        }
        #endregion

        /// <summary>
        /// 界线类型和界线性质
        /// </summary>
        public struct XzqjxInfo
        {
            /// <summary>
            /// Both members are the strings written into the line's 界线类型 and 界线性质 fields. Both are
            /// empty when no boundary kind could be decided.
            /// </summary>
            public string JXLX;
            public string JXXZ;
        }

        /// <summary>
        /// Region layer pair for the current action, set in Oper. OverlayAndBackOID reads its
        /// edited class (TmpSFCls) as the set of changed regions.
        /// </summary>
        private MG_LayerInfo lyrXzqInfo;
        /// <summary>
        /// Boundary line layer pair, set in Oper. ComparePickhisAndUpdateGeo deletes edited
        /// features from its TmpSFCls and replaces its CurIDS.
        /// </summary>
        private MG_LayerInfo lyrXzqjxInfo;

        /// <summary>
        /// 按权属范围线自动赋值土地权属界限表中界线性质相关的字段值
        /// </summary>
        /// <param name="sfclsXzq">行政区要素类</param>
        /// <param name="sfclsXzqjx">行政区界线要素类</param>
        /// <returns>线段OID和界线类型、界线性质的 映射字典</returns>
        Dictionary<long, XzqjxInfo> GetTdqsqjxInfoDic(SFeatureCls sfclsXzq, SFeatureCls sfclsXzqjx)
        {
            // Every failed precondition returns this empty dictionary rather than null, and Oper
            // treats an empty result as failure.
            Dictionary<long, XzqjxInfo> retDic = new Dictionary<long, XzqjxInfo>();
            // Left/right lookup below needs a polygon class for the regions and a line class for
            // the boundaries.
            if (sfclsXzq == null || sfclsXzqjx == null || sfclsXzq.GeomType != GeomType.enumGeomTypeRegion ||
                sfclsXzqjx.GeomType != GeomType.enumGeomTypeLine)
            {
                return retDic;
            }
            // The field name comes from strXzqdmFldName, which Oper may replace from its
            // parameters. A missing field ends with an empty result.
            int Fld_indexXzqdm = BaseFldOper.bridadorGetFieldNo(sfclsXzq, strXzqdmFldName);
            if (Fld_indexXzqdm < 0)
            {
                return retDic;
            }
            // Maps each region OID to its code text. A null field value is stored as an empty
            // string, so the later blank check rejects it.
            Dictionary<long, string> dicXzqdm = new Dictionary<long, string>();
            QueryDef qdef = new QueryDef();
            qdef.CursorType = SetCursorType.PredefinedCursor;//是否支持回滚
            RecordSet rcdset = sfclsXzq.Select(qdef);
            if (rcdset == null || rcdset.Count <= 0)
            {
                return retDic;
            }
            long nid = 0;
            Record rcdAtt = null;
            string strXzqDm = "";
            object objTdDm = null;
            // The loop continues while MoveFirst/MoveNext succeed and the cursor stays inside the
            // set. Records with a non-positive OID are skipped.
            for (bool rMv = rcdset.MoveFirst(); rMv && !rcdset.IsBOF && !rcdset.IsEOF; rMv = rcdset.MoveNext())
            {
                strXzqDm = "";
                //每个权属区对象（里面包含着地类编码和权属代码；就不用前面那样再当成图层处理了。每个权属区拿出来就能获取）
                nid = rcdset.CurrentID;
                if (nid <= 0)
                {
                    continue;
                }
                rcdAtt = rcdset.Att;
                objTdDm = rcdAtt.get_FldVal(strXzqdmFldName);
                if (objTdDm != null)
                {
                    strXzqDm = objTdDm.ToString();
                }
                dicXzqdm.Add(nid, strXzqDm);
            }

            qdef.Dispose();
            rcdset.Dispose();
            // A null expression lists every OID of the line class. Each OID ends up with exactly
            // one entry in the result, empty or not.
            List<long> oidLst = BaseClsOper.bridadorGetOidsByExp(sfclsXzqjx as IVectorCls, null);
            if (oidLst == null || oidLst.Count == 0)
            {
                DebugTool.yDebugStr("存储自动剪断线的简单要素类数据为空!");
                return retDic;
            }
            DebugTool.yDebugStrTime("拓扑重建前数据创建空间索引");
            // Spatial index over the merged regions, used to find the region on each side of a
            // line.
            RegIndex simpleRegIndex = new RegIndex(sfclsXzq);
            DebugTool.yDebugStrTime("结束拓扑重建前数据创建空间索引");
            long leftRegOID = 0;
            long rightRegOID = 0;
            foreach (long lineOid in oidLst)
            {
                ////获取线的左右区OID
                leftRegOID = 0;
                rightRegOID = 0;
                // Called with tolerance 0.0001. A side OID left at 0 means no region was found on
                // that side.
                simpleRegIndex.GetLinLRReg(sfclsXzqjx, lineOid, ref leftRegOID, ref rightRegOID, 0, 0.0001);
                // The product is zero when either side has no region. Such a line is given the
                // county-level type with 已调界; for example left 15 and right 0 give 0.
                if (leftRegOID * rightRegOID == 0)
                {
                    // This guard keeps the first entry if the same line OID is listed twice.
                    if (!retDic.ContainsKey(lineOid))
                    {
                        retDic[lineOid] = new XzqjxInfo()
                        {
                            JXLX = XZQJX_JXLXDMDef.STR_JXLX_COUNTY,
                            JXXZ = XZQJX_JXXZDMDef.STR_JXXZ_YDJ
                        };
                    }
                    continue;
                }
                // A side whose region OID was not read from the region records gets empty type and
                // nature, and BatUpdateAtt writes those blanks.
                if (!(dicXzqdm.ContainsKey(leftRegOID) && dicXzqdm.ContainsKey(rightRegOID)))
                {
                    if (!retDic.ContainsKey(lineOid))
                    {
                        retDic[lineOid] = new XzqjxInfo()
                        {
                            JXLX = "",
                            JXXZ = ""
                        };
                    }
                    continue;
                }
                string strLeftXzqdm = dicXzqdm[leftRegOID];
                string strRightXzqdm = dicXzqdm[rightRegOID];
                // Codes that are blank or shorter than iXzqCodeLen (9 or more) also give blanks.
                // With iXzqCodeLen 12, a region coded "110101001" is rejected here.
                if (string.IsNullOrWhiteSpace(strLeftXzqdm) || string.IsNullOrWhiteSpace(strRightXzqdm) ||
                    strLeftXzqdm.Length < iXzqCodeLen || strRightXzqdm.Length < iXzqCodeLen)
                {
                    if (!retDic.ContainsKey(lineOid))
                    {
                        retDic[lineOid] = new XzqjxInfo()
                        {
                            JXLX = "",
                            JXXZ = ""
                        };
                    }
                    continue;
                }
                //判断 
                if (strLeftXzqdm.Length >= 9 && strRightXzqdm.Length >= 9)
                {
                    string leftXz9 = strLeftXzqdm.Substring(0, 9);
                    string rightXz9 = strRightXzqdm.Substring(0, 9);
                    if (leftXz9 != rightXz9)
                    {
                        //镇界                           
                        retDic[lineOid] = new XzqjxInfo()
                        {
                            JXLX = XZQJX_JXLXDMDef.STR_JXLX_TOWN,
                            JXXZ = XZQJX_JXXZDMDef.STR_JXXZ_YDJ
                        };
                        continue;
                    }
                    // With an equal nine-character prefix, twelve characters are compared when
                    // both codes have them. "110101001001" against "110101001002" differ there and
                    // give STR_JXLX_VILLAGE. An equal twelve-character prefix, or a code shorter
                    // than twelve, gives blanks.
                    if (strLeftXzqdm.Length >= 12 && strRightXzqdm.Length >= 12)
                    {
                        // leftXz9 and rightXz9 are reused here to hold the twelve-character
                        // prefixes.
                        leftXz9 = strLeftXzqdm.Substring(0, 12);
                        rightXz9 = strRightXzqdm.Substring(0, 12);
                        if (leftXz9 != rightXz9)
                        {
                            retDic[lineOid] = new XzqjxInfo()
                            {
                                JXLX = XZQJX_JXLXDMDef.STR_JXLX_VILLAGE,
                                JXXZ = XZQJX_JXXZDMDef.STR_JXXZ_YDJ
                            };
                        }
                        else
                        {
                            retDic[lineOid] = new XzqjxInfo()
                            {
                                JXLX = "",
                                JXXZ = ""
                            };
                        }
                    }
                    else
                    {
                        retDic[lineOid] = new XzqjxInfo()
                        {
                            JXLX = "",
                            JXXZ = ""
                        };
                    }
                    continue;
                }
                // Codes shorter than nine characters end here with blank type and nature.
                retDic[lineOid] = new XzqjxInfo()
                {
                    JXLX = "",
                    JXXZ = ""
                };
            }
            return retDic;
        }
        /// <summary>
        /// 行政区界限属性赋值
        /// </summary>
        /// <param name="sfclsLine">行政区界限要素类</param>
        /// <param name="dic">线OID和自动计算的属性的映射字典</param>
        /// <returns>赋值是否成功</returns>
        bool BatUpdateAtt(SFeatureCls sfclsLine, Dictionary<long, XzqjxInfo> dic)
        {
            // An empty line class or an empty dictionary counts as failure and sets
            // strErrorContent. The two field names used below are fixed, not taken from
            // parameters.
            if (sfclsLine == null || sfclsLine.Count == 0 || dic==null || dic.Count == 0)
            {
                strErrorContent = "行政区界线属性赋值失败:图层可能为空";
                return false;
            }

            int indexFldJXLX = BaseFldOper.bridadorGetFieldNo(sfclsLine, "界线类型");
            int indexFldJXXZ = BaseFldOper.bridadorGetFieldNo(sfclsLine, "界线性质");
            if (indexFldJXLX < 0 || indexFldJXXZ < 0)
            {
                strErrorContent = "行政区界线属性赋值失败:" + string.Format("缺少{0}或{1}字段", "界线类型", "界线性质");
                return false;
            }

            // Field numbers are narrowed to short for BatUpdateAtt. Their order fixes the order of
            // values in every AddRow below: type first, nature second.
            short[] fldNos = new short[2] { (short)indexFldJXLX, (short)indexFldJXXZ };
            UpdateBuffer updBuf = sfclsLine.BatUpdateAtt(fldNos);

            QueryDef qdef = new QueryDef();
            qdef.CursorType = SetCursorType.PredefinedCursor;
            RecordSet rstSet = sfclsLine.Select(qdef);
            if (rstSet == null)
            {
                qdef.Dispose();
                DebugTool.yDebugStrTime("获取属性记录失败！");
                return false;
            }
            long nOID = 0;
            // Every record is visited. OIDs absent from the dictionary keep their attributes, and
            // OIDs present are overwritten, empty strings included.
            for (bool blMo = rstSet.MoveFirst(); blMo && (!rstSet.IsBOF) && (!rstSet.IsEOF); blMo = rstSet.MoveNext())
            {
                nOID = rstSet.CurrentID;
                if (!dic.ContainsKey(nOID))
                {
                    continue;
                }

                // The OID is looked up once per record. The values array must match fldNos order.
                XzqjxInfo xzqjxInfo = dic[rstSet.CurrentID];
                updBuf.AddRow(rstSet.CurrentID, new object[] { xzqjxInfo.JXLX, xzqjxInfo.JXXZ });
            }
            // Rows are buffered during the loop and flushed once afterwards. The record set is
            // detached before it is disposed.
            updBuf.FlushBuff();
            rstSet.Detach();
            rstSet.Dispose();
            qdef.Dispose();
            updBuf.Dispose();
            BaseFldOper.CalFldDefaultVal(sfclsLine, null, false);//重新计算每个字段的默认值,包括样条符号长度、点串大小等
            return true;
        }
        /// <summary>
        /// Region code field name. It defaults to 行政区代码 and is replaced in Oper when the 行政区字段名称
        /// parameter holds a non-null value.
        /// </summary>
        string strXzqdmFldName = "行政区代码";
        /// <summary>
        /// Minimum region code length used by GetTdqsqjxInfoDic. Oper only assigns parameter values
        /// of 9 or more, so it never drops below 9.
        /// </summary>
        int iXzqCodeLen = 9;
        /// <summary>
        /// 按行政区代码更新行政区界线的界线类型和界线性质
        /// </summary>
        /// <param name="iOperCode"></param>
        /// <returns></returns>
        public override bool Oper(int iOperCode)
        {
            // Without a context neither layer can be looked up.
            if (this.mg_contextObj == null)
            {
                strErrorContent = "取行政区界线失败!";
                return false;
            }
            string strTmpXzqdmFldName = null;
            // A missing or null parameter keeps the current field name.
            if (dicPar.TryGetValue("行政区字段名称", out strTmpXzqdmFldName) && strTmpXzqdmFldName != null)
            {
                strXzqdmFldName = strTmpXzqdmFldName;
            }
            // A missing or non-numeric 行政区代码长度 parses to 0 and leaves iXzqCodeLen as it is. "12"
            // sets it to 12, while "6" is ignored.
            int tmpXzqCodeLen = 9;
            string strTmpXzqCodeLen = "";
            dicPar.TryGetValue("行政区代码长度", out strTmpXzqCodeLen);
            int.TryParse(strTmpXzqCodeLen, out tmpXzqCodeLen);
            if (tmpXzqCodeLen >= 9)
            {
                iXzqCodeLen = tmpXzqCodeLen;
            }

            string strLayerName = "";
            string strXzqjxLayerName = "";
            // The action name selects the layer pair. Any name containing 行政区 is checked first;
            // otherwise 村级调查区 selects the village survey layers, and any other name fails.
            if (mg_contextObj.strActName.Contains("行政区"))
            {
                strLayerName = "行政区";
                strXzqjxLayerName = "行政区界线";
            }
            else if (mg_contextObj.strActName.Contains("村级调查区"))
            {
                strLayerName = "村级调查区";
                strXzqjxLayerName = "村级调查区界线";
            }
            else
            {
                strErrorContent = "取行政区界线失败!";
                return false;
            }
            // Each layer info supplies the formal class (CurSFCls), the edited class (TmpSFCls)
            // and CurIDS.
            lyrXzqInfo = mg_contextObj.GetTmpLayerInfo(strLayerName);
            lyrXzqjxInfo = mg_contextObj.GetTmpLayerInfo(strXzqjxLayerName);
            if (lyrXzqjxInfo == null || lyrXzqjxInfo.TmpSFCls == null)
            {
                strErrorContent = "取行政区界线失败!";
                return false;
            }
            if (lyrXzqjxInfo.TmpSFCls.Count == 0) //界线层无本层编辑, 不修改
            {
                return true;
            }
            // Boundary edits with no region edits cannot be classified here, so the method fails.
            if (lyrXzqInfo == null || lyrXzqInfo.TmpSFCls == null || lyrXzqInfo.TmpSFCls.Count == 0) //行政区层无本层编辑
            {
                strErrorContent = "取行政区失败";
                return false;
            }
            // The empty expression returns every formal region OID. Those listed in the region
            // layer's CurIDS are removed next.
            List<long> oidXzqs = BaseClsOper.bridadorGetOidsByExp(lyrXzqInfo.CurSFCls as IVectorCls, "");
            if (oidXzqs == null || oidXzqs.Count == 0)
            {
                strErrorContent = "获取行政区图元OID列表失败!";
                return false;
            }
            //把与更新层图斑相交的背景层图斑的OID从XOID集合中删除.
            if (lyrXzqInfo.CurIDS != null && lyrXzqInfo.CurIDS.Count > 0)
            {
                // For example, formal OIDs 1 to 5 with CurIDS {2,4} leave 1, 3 and 5 to be copied.
                foreach (long sub in lyrXzqInfo.CurIDS)
                {
                    if (oidXzqs.Contains(sub))
                    {
                        oidXzqs.Remove(sub);
                    }
                }
            }
            //创建临时结果层,拷贝非背景区数据到结果中,再将前期备份的背景层落人临时结果
            DataBase dbTmp = DataBase.OpenTempDB();
            // Temporary region class with a GUID name and the edited class's geometry type. It
            // holds the merged regions so neither layer is altered by the classification.
            SFeatureCls sfclsTmp = new SFeatureCls(dbTmp);
            int nRes = sfclsTmp.Create(Guid.NewGuid().ToString(), lyrXzqInfo.TmpSFCls.GeomType, 0, 0);
            bool isSucc = false;
            bool Tf = false;
            if (nRes < 1)
            {
                DebugTool.yDebugStr("创建" + strLayerName + "临时结果层失败!");
                strErrorContent = "创建" + strLayerName + "临时结果层失败!";
                return false;
            }
            // Untouched formal regions are copied first, then the edited ones. firstOpen is passed
            // to the second copy and is true only when the first copy did not run.
            if (oidXzqs.Count > 0 || lyrXzqInfo.TmpSFCls.Count > 0)
            {
                #region 拷贝层
                bool firstOpen = true;
                if (oidXzqs.Count > 0)
                {
                    Tf = BaseClsOper.bridadorClsCopy(sfclsTmp as IVectorCls, lyrXzqInfo.CurSFCls as IVectorCls, oidXzqs, true, true);
                    if (!Tf)
                    {
                        strErrorContent = "拷贝正式层数据到临时结果中失败!";
                        isSucc = false;
                        // Copy failures jump to EndLine so the temporary class is still closed and
                        // removed.
                        goto EndLine;
                    }
                    firstOpen = false;
                }
                if (lyrXzqInfo.TmpSFCls.Count > 0)
                {
                    Tf = BaseClsOper.bridadorClsCopy(sfclsTmp as IVectorCls, lyrXzqInfo.TmpSFCls as IVectorCls, "", false, firstOpen);
                    if (!Tf)
                    {
                        strErrorContent = "拷贝新增界线到临时结果中失败!";
                        isSucc = false;
                        goto EndLine;
                    }
                }
                #endregion 拷贝层
            }
            else
            {
                // When there is nothing to copy, sfclsTmp is pointed at the formal region class
                // itself.
                sfclsTmp = lyrXzqInfo.CurSFCls;//直接指向需要操作的源层   
            }
            if (sfclsTmp == null)
            {
                strErrorContent = "更新界线属性失败!";
                return false;
            }
            // Edited lines are classified against the merged regions: the formal regions not
            // superseded plus all edited regions.
            Dictionary<long, XzqjxInfo> dic = GetTdqsqjxInfoDic(sfclsTmp, lyrXzqjxInfo.TmpSFCls);
            // The else-if chain stops at the first failure, and each failure sets its own message.
            if (dic == null || dic.Count == 0)
            {
                DebugTool.yDebugStr("统计行政区界线属性失败,列表为空");
                strErrorContent = "更新界线属性失败!";
                isSucc = false;
            }
            else if (!BatUpdateAtt(lyrXzqjxInfo.TmpSFCls, dic))
            {
                strErrorContent = "更新界线属性失败!";
                isSucc = false;
            }
            else if (!ComparePickhisAndUpdateGeo(0.0001))
            {
                strErrorContent = "筛选历史层界线和更新层界线失败!";
                isSucc = false;
            }
            else
            {
                isSucc = true;
            }

        // Every path that reaches here closes the temporary class, removes it from its database by
        // ClsID and disposes it.
        EndLine:
            //关闭，释放资源
            if (sfclsTmp != null)
            {
                sfclsTmp.Close();
                if (sfclsTmp.GDataBase != null)
                {
                    SFeatureCls.Remove(sfclsTmp.GDataBase, sfclsTmp.ClsID);
                }
                sfclsTmp.Dispose();
            }
            return isSucc;
        }
        /// <summary>
        /// 对比更新层界线和历史层界线，通过空间数据，决定历史层界线过滤和更新层界线更新方法
        /// </summary>
        /// <param name="dTolerance">对比容差</param>
        /// <returns></returns>
        bool ComparePickhisAndUpdateGeo(double dTolerance = 0.0001)
        {
            // Two temporary line classes share one temp database. R receives the formal lines near
            // the edited regions, and O receives the intersection of R with the edited lines.
            DataBase dbTemp = DataBase.OpenTempDB();
            SFeatureCls sfclsTmpR = new SFeatureCls(dbTemp);
            int nRes1 = sfclsTmpR.Create(Guid.NewGuid().ToString(), lyrXzqjxInfo.TmpSFCls.GeomType, 0, 0);
            if (nRes1 < 0) //创建临时简单要素类失败！
            {
                DebugTool.yDebugStrTime("创建临时简单要素类失败！");
                sfclsTmpR.Dispose();
                if (dbTemp != null)
                {
                    DataBase.FreeTempDB(dbTemp);
                }
                return false;
            }
            SFeatureCls sfclsTmpO = new SFeatureCls(dbTemp);
            int nRes2 = sfclsTmpO.Create(Guid.NewGuid().ToString(), lyrXzqjxInfo.TmpSFCls.GeomType, 0, 0);
            if (nRes2 < 0) //创建临时简单要素类失败！
            {
                DebugTool.yDebugStrTime("创建临时简单要素类失败！");
                sfclsTmpO.Dispose();
                if (dbTemp != null)
                {
                    DataBase.FreeTempDB(dbTemp);
                }
                return false;
            }
            bool isSucc = false;
            bool Tf = false;
            // Intersection overlay that keeps the left attributes and joins the right ones.
            // Records in O are later read through GIS_FID_Class1, GIS_FID_Class2 and the OLDOID
            // carried from R.
            SpatialAnalysis spatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            spatialAnalysis.Tolerance = dTolerance;
            SPOverlayOption spOverlayOption = new SPOverlayOption()
            {
                AttOptType = OverlayAttOptType.enumOverlayAttOptTypeLeftKeepRightJoin,
                InfoOptType = OverlayInfoOptType.enumOverlayInfoOptTypeDelMid,
                OverlayType = OverlayType.enumOverlayTypeInter,

            };
            // The overlay runs only when OverlayAndBackOID filled R. Otherwise Tf stays false,
            // nothing is filtered and the method returns false.
            if (OverlayAndBackOID(lyrXzqjxInfo, sfclsTmpR, 0.0001))
            {
                Tf = spatialAnalysis.SP_OverLay(sfclsTmpR, lyrXzqjxInfo.TmpSFCls,
                        sfclsTmpO, spOverlayOption);
            }
            // All keep decisions are made only when the overlay produced records. hisKeepLst
            // collects formal OIDs taken from OLDOID, and curKeepLst collects edited OIDs taken
            // from GIS_FID_Class2.
            if (Tf && sfclsTmpO != null && sfclsTmpO.Count > 0)
            {
                List<long> hisKeepLst = new List<long>();
                List<long> curKeepLst = new List<long>();

                SFeatureCls sfClsOverLayR = sfclsTmpO;
                #region 保存当前层,在生成层中保留的OID  对应GIS_FID_Class1<0 and GIS_FID_Class2>0

                QueryDef query = new QueryDef();
                query.CursorType = SetCursorType.PredefinedCursor;
                // A negative Class1 with a positive Class2 selects pieces that come from an edited
                // line alone, and that edited line is kept.
                query.Filter = string.Format("{0}<0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2");

                RecordSet rcdSetOverlayFID = sfClsOverLayR.Select(query);
                if (rcdSetOverlayFID != null && rcdSetOverlayFID.Count > 0)
                {
                    rcdSetOverlayFID.MoveFirst();
                    while (!rcdSetOverlayFID.IsEOF && !rcdSetOverlayFID.IsBOF)
                    {
                        long FID_CUR = -1;
                        Record rcd = rcdSetOverlayFID.Att;
                        if (rcd == null)
                        {
                            rcdSetOverlayFID.MoveNext();
                            continue;
                        }
                        object tmpVal1 = rcd.get_FldVal("GIS_FID_Class2");
                        // The value must parse as a long of at least 1, and duplicates are not
                        // added.
                        if (tmpVal1 != null && long.TryParse(tmpVal1.ToString(), out FID_CUR) && FID_CUR >= 1 && !curKeepLst.Contains(FID_CUR))
                        {
                            curKeepLst.Add(FID_CUR);
                        }
                        rcdSetOverlayFID.MoveNext();
                    }
                }
                #endregion 保存当前层,在生成层中保留的OID

                #region 保存历史层,在生成层中保留的OID GIS_FID_Class1>0 and GIS_FID_Class2<0
                SFeatureCls sfClsOverLayO = sfclsTmpO;

                query = new QueryDef();
                query.CursorType = SetCursorType.PredefinedCursor;
                // A positive Class1 with a negative Class2 selects pieces from formal lines alone.
                // OLDOID is read because R's own OIDs are new, while OLDOID holds the formal OID.
                query.Filter = string.Format("{0}>0 and {1}<0", "GIS_FID_Class1", "GIS_FID_Class2");

                RecordSet rcdSetOverlayOldFID = sfClsOverLayO.Select(query);
                if (rcdSetOverlayOldFID != null && rcdSetOverlayOldFID.Count > 0)
                {
                    rcdSetOverlayOldFID.MoveFirst();
                    while (!rcdSetOverlayOldFID.IsEOF && !rcdSetOverlayOldFID.IsBOF)
                    {
                        long FID_OLD = -1;
                        Record rcd = rcdSetOverlayOldFID.Att;
                        if (rcd == null)
                        {
                            rcdSetOverlayOldFID.MoveNext();
                            continue;
                        }
                        object tmpVal1 = rcd.get_FldVal("OLDOID");
                        if (tmpVal1 != null && long.TryParse(tmpVal1.ToString(), out FID_OLD) && FID_OLD >= 1 && !hisKeepLst.Contains(FID_OLD))
                        {
                            hisKeepLst.Add(FID_OLD);
                        }
                        rcdSetOverlayOldFID.MoveNext();
                    }
                }

                #endregion 保存历史层,在生成层中保留的OID

                Dictionary<long, List<long>> dOldRefNewOverlay = new Dictionary<long, List<long>>();
                Dictionary<long, List<long>> dNewRefOldOverlay = new Dictionary<long, List<long>>();

                #region 建立新旧OID关系
                SFeatureCls sfClsOverLay = sfclsTmpO;
                query = new QueryDef();
                query.CursorType = SetCursorType.PredefinedCursor;
                // Pieces with both classes positive pair a formal OID with an edited OID.
                query.Filter = string.Format("{0}>0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2");

                RecordSet rcdSetOverlayRCD = sfClsOverLay.Select(query);
                if (rcdSetOverlayRCD != null && rcdSetOverlayRCD.Count > 0)
                {
                    rcdSetOverlayRCD.MoveFirst();
                    while (!rcdSetOverlayRCD.IsEOF && !rcdSetOverlayRCD.IsBOF)
                    {
                        long FID_CUR = -1;
                        long FID_OLD = -1;
                        Record rcd = rcdSetOverlayRCD.Att;
                        if (rcd == null)
                        {
                            rcdSetOverlayRCD.MoveNext();
                            continue;
                        }
                        // Both OIDs must be positive longs, or the piece is skipped.
                        object tmpVal1 = rcd.get_FldVal("OLDOID");
                        if (tmpVal1 == null || !long.TryParse(tmpVal1.ToString(), out FID_OLD) || FID_OLD < 1)
                        {
                            rcdSetOverlayRCD.MoveNext();
                            continue;
                        }
                        tmpVal1 = rcd.get_FldVal("GIS_FID_Class2");
                        if (tmpVal1 == null || !long.TryParse(tmpVal1.ToString(), out FID_CUR) || FID_CUR < 1)
                        {
                            rcdSetOverlayRCD.MoveNext();
                            continue;
                        }
                        // Keep status spreads across the pair: if either side is already kept, the
                        // other side is added.
                        if (hisKeepLst.Contains(FID_OLD))
                        {
                            if (!curKeepLst.Contains(FID_CUR))
                            {
                                curKeepLst.Add(FID_CUR);
                            }
                        }
                        if (curKeepLst.Contains(FID_CUR))
                        {
                            if (!hisKeepLst.Contains(FID_OLD))
                            {
                                hisKeepLst.Add(FID_OLD);
                            }
                        }
                        #region dOldRefNewOverlay--键:FID_OLD,值一个或多个FID_CUR
                        // For example, pieces (7,3), (7,4) and (8,4) give old-to-new 7→[3,4] and
                        // 8→[4], and new-to-old 3→[7] and 4→[7,8]. Duplicate pairs add nothing.
                        if (!dOldRefNewOverlay.ContainsKey(FID_OLD))
                        {
                            dOldRefNewOverlay.Add(FID_OLD, new List<long>()
                            {
                                FID_CUR
                            });
                        }
                        else
                        {
                            List<long> tCRefNotOver = dOldRefNewOverlay[FID_OLD];
                            if (tCRefNotOver == null)
                            {
                                tCRefNotOver = new List<long>();
                            }
                            if (!tCRefNotOver.Contains(FID_CUR))
                            {
                                tCRefNotOver.Add(FID_CUR);
                            }
                            dOldRefNewOverlay[FID_OLD] = tCRefNotOver;
                        }
                        #endregion dOldRefNewOverlay--键:FID_OLD,值一个或多个FID_CUR

                        #region dNewRefOldOverlay--键:FID_CUR,值一个或多个FID_OLD
                        if (!dNewRefOldOverlay.ContainsKey(FID_CUR))
                        {
                            dNewRefOldOverlay.Add(FID_CUR, new List<long>()
                            {
                                FID_OLD
                            });
                        }
                        else
                        {
                            List<long> tCRefNotOver = dNewRefOldOverlay[FID_CUR];
                            if (tCRefNotOver == null)
                            {
                                tCRefNotOver = new List<long>();
                            }
                            if (!tCRefNotOver.Contains(FID_OLD))
                            {
                                tCRefNotOver.Add(FID_OLD);
                            }
                            dNewRefOldOverlay[FID_CUR] = tCRefNotOver;
                        }
                        #endregion dNewRefOldOverlay--键:FID_CUR,值一个或多个FID_OLD

                        rcdSetOverlayRCD.MoveNext();
                    }
                }
                #endregion 建立新旧OID关系

                #region 建立不一致的正式层，历史层OID关系
                Dictionary<long, long> dOldRefNewOverlayFilt = null;
                try
                {
                    // Keeps only the formal OIDs shared with exactly one edited line. If the
                    // conversion throws, the result is null and the attribute comparison is
                    // skipped.
                    dOldRefNewOverlayFilt = dOldRefNewOverlay.Where
                        (x => x.Value != null && x.Value.Count == 1).ToDictionary(x => x.Key, x => x.Value[0]);
                }
                catch
                {
                    dOldRefNewOverlayFilt = null;
                }
                if (dOldRefNewOverlayFilt != null && dOldRefNewOverlayFilt.Count > 0)
                {
                    Record rcdTmpCur = null;
                    Record rcdTmpOld = null;
                    foreach (long OldFt in dOldRefNewOverlayFilt.Keys)
                    {
                        long NewFtVal = dOldRefNewOverlayFilt[OldFt];
                        // Pairs already kept on both sides need no attribute comparison.
                        if (OldFt < 1 || NewFtVal < 1 || (hisKeepLst.Contains(OldFt) && curKeepLst.Contains(NewFtVal)))
                        {
                            continue;
                        }

                        // rcdTmpCur holds the formal record (OldFt in CurSFCls), and rcdTmpOld
                        // holds the edited record (NewFtVal in TmpSFCls).
                        rcdTmpCur = lyrXzqjxInfo.CurSFCls.GetAtt(OldFt);
                        rcdTmpOld = lyrXzqjxInfo.TmpSFCls.GetAtt(NewFtVal);
                        if (rcdTmpOld == null || rcdTmpCur == null)
                        {
                            continue;
                        }
                        // A null string becomes empty, so a missing value compares equal to a
                        // blank one.
                        string strCurJXLX = rcdTmpCur.GetFldToStr("界线类型");
                        if (strCurJXLX == null)
                        {
                            strCurJXLX = "";
                        }
                        string strCurJXXZ = rcdTmpCur.GetFldToStr("界线性质");
                        if (strCurJXXZ == null)
                        {
                            strCurJXXZ = "";
                        }
                        string strOldJXLX = rcdTmpOld.GetFldToStr("界线类型");
                        if (strOldJXLX == null)
                        {
                            strOldJXLX = "";
                        }
                        string strOldJXXZ = rcdTmpOld.GetFldToStr("界线性质");
                        if (strOldJXXZ == null)
                        {
                            strOldJXXZ = "";
                        }
                        // A differing type or nature keeps both lines, for example formal
                        // STR_JXLX_TOWN against edited STR_JXLX_VILLAGE. An equal pair stays
                        // dropped unless one side is already kept, in which case the checks below
                        // add the other side.
                        if (strOldJXXZ != strCurJXXZ || strOldJXLX != strCurJXLX)
                        {
                            if (!hisKeepLst.Contains(OldFt))
                            {
                                hisKeepLst.Add(OldFt);
                            }
                            if (!curKeepLst.Contains(NewFtVal))
                            {
                                curKeepLst.Add(NewFtVal);
                            }
                        }
                        if (hisKeepLst.Contains(OldFt) && !curKeepLst.Contains(NewFtVal))
                        {
                            curKeepLst.Add(NewFtVal);
                        }
                        if (!hisKeepLst.Contains(OldFt) && curKeepLst.Contains(NewFtVal))
                        {
                            hisKeepLst.Add(OldFt);
                        }
                    }
                }
                #endregion  建立不一致的正式层，历史层OID关系

                #region 处理老的一变多的情况

                // A formal line shared with two or more edited lines is kept, together with all of
                // those edited lines.
                foreach (long OldKeyT in dOldRefNewOverlay.Keys)
                {
                    List<long> curLineOids = dOldRefNewOverlay[OldKeyT];
                    if (curLineOids == null || curLineOids.Count < 2)
                    {
                        continue;
                    }
                    if (!hisKeepLst.Contains(OldKeyT))
                    {
                        hisKeepLst.Add(OldKeyT);
                    }
                    foreach (long subOid in curLineOids)
                    {
                        if (!curKeepLst.Contains(subOid))
                        {
                            curKeepLst.Add(subOid);
                        }

                    }
                }
                #endregion 处理老的一变多的情况

                #region 处理现在编辑的线段一分多的情况
                // An edited line shared with two or more formal lines is kept, together with every
                // one of those formal lines.
                foreach (long curKeyT in dNewRefOldOverlay.Keys)
                {
                    List<long> hisLineOids = dNewRefOldOverlay[curKeyT];
                    if (hisLineOids == null || hisLineOids.Count < 2)
                    {
                        continue;
                    }
                    if (!curKeepLst.Contains(curKeyT))
                    {
                        curKeepLst.Add(curKeyT);
                    }
                    foreach (long subOid in hisLineOids)
                    {
                        if (!hisKeepLst.Contains(subOid))
                        {
                            hisKeepLst.Add(subOid);
                        }
                    }
                }
                #endregion 处理现在编辑的线段一分多的情况


                dOldRefNewOverlay.Clear();
                dNewRefOldOverlay.Clear();
                // The line layer's CurIDS is replaced by the formal OIDs marked kept.
                lyrXzqjxInfo.CurIDS = hisKeepLst;
                isSucc = true;
                if (lyrXzqjxInfo.CurIDS != null && lyrXzqjxInfo.CurIDS.Count > 0)
                {
                    DebugTool.yDebugStr("界线层发生了变化");
                }
                else
                {
                    DebugTool.yDebugStr("界线层并没有产生变化");
                }

                // Every edited line not in curKeepLst is deleted from TmpSFCls. The loop stops at
                // the first failed delete and the method then returns false. When no edited line
                // is kept, the whole class is cleared.
                if (curKeepLst != null && curKeepLst.Count > 0)
                {
                    DebugTool.yDebugStr("过滤更新层图元");
                    List<long> oidCurTmp = BaseClsOper.bridadorGetOidsByExp(lyrXzqjxInfo.TmpSFCls as IVectorCls, "");
                    if (oidCurTmp != null && oidCurTmp.Count > 0)
                    {
                        foreach (long sub in oidCurTmp)
                        {
                            if (curKeepLst.Contains(sub))
                            {
                                continue;
                            }
                            isSucc = lyrXzqjxInfo.TmpSFCls.Delete(sub);
                            if (!isSucc)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    lyrXzqjxInfo.TmpSFCls.Clear();
                }
            }
            #region 释放资源
            // Cleanup runs on every path after both classes were created. Each temp class is
            // closed and removed by name, then the temp database is freed.
            spOverlayOption.Dispose();
            spatialAnalysis.Dispose();
            if (sfclsTmpR != null)
            {
                sfclsTmpR.Close();
                if (sfclsTmpR.GDataBase != null)
                {
                    SFeatureCls.Remove(sfclsTmpR.GDataBase, sfclsTmpR.ClsName);
                }
                sfclsTmpR.Dispose();
            }
            if (sfclsTmpO != null)
            {
                sfclsTmpO.Close();
                if (sfclsTmpO.GDataBase != null)
                {
                    SFeatureCls.Remove(sfclsTmpO.GDataBase, sfclsTmpO.ClsName);
                }
                sfclsTmpO.Dispose();
            }
            if (dbTemp != null)
            {
                DataBase.FreeTempDB(dbTemp);
            }
            return isSucc;
            #endregion

        }
           /// <summary>
        /// 将图元和背景层相交获取对应的OID集合数据赋值到临时结果属性中(OLDOID)
        /// </summary>
        /// <param name="mg_lyrInfo">当前图层信息</param>
        /// <param name="sfclsTmp">临时结果矢量图层，为空的话，用当前图层的临时结果矢量图层</param>
        /// <param name="dTolerance">容差，避免2层相交时界线贴合情况，建议为当前层的 比例尺DM和背景层的比例尺之间的 较大者 的0.01</param>
        /// <returns>成功返回true,失败返回false</returns>
        bool OverlayAndBackOID(MG_LayerInfo mg_lyrInfo, SFeatureCls sfclsTmp, double dTolerance = 0.0001)
        {
            // Requires the given layer's formal and edited classes and the region layer's edited
            // class from lyrXzqInfo, which Oper sets.
            if (mg_lyrInfo == null)
            {
                return false;
            }
            if (mg_lyrInfo.CurSFCls == null || mg_lyrInfo.TmpSFCls == null)
            {
                return false;
            }
            if (lyrXzqInfo == null || lyrXzqInfo.TmpSFCls == null)
            {
                return false;
            }
            // Output goes to sfclsTmp when it is given, otherwise to the layer's own edited class.
            SFeatureCls sfclsOvr = (sfclsTmp != null) ? sfclsTmp : mg_lyrInfo.TmpSFCls;
            // Appends a character field OLDOID to hold each copied line's formal OID as text. Its
            // field number is looked up again afterwards.
            int indxFld = BaseFldOper.bridadorAppendFld(sfclsOvr, "OLDOID", FieldType.enumFldTypeChar, 1, 255);
            if (indxFld < 0)
            {
                return false;
            }
            indxFld = BaseFldOper.bridadorGetFieldNo(sfclsOvr, "OLDOID");
            //创建临时结果层
            DataBase dbTemp = DataBase.OpenTempDB();
            // Scratch class for the overlay of formal lines with edited regions. It lives in its
            // own temp database, which is freed at EndMax.
            SFeatureCls sfclsTmpR = new SFeatureCls(dbTemp);
            int nRes = sfclsTmpR.Create(Guid.NewGuid().ToString(), mg_lyrInfo.TmpSFCls.GeomType, 0, 0);
            if (nRes < 0) //创建临时简单要素类失败！
            {
                DebugTool.yDebugStrTime("创建临时简单要素类失败！");
                sfclsTmpR.Dispose();
                if (dbTemp != null)
                {
                    DataBase.FreeTempDB(dbTemp);
                }
                return false;
            }
            SpatialAnalysis spatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            spatialAnalysis.Tolerance = dTolerance;
            SPOverlayOption spOverlayOption = new SPOverlayOption()
            {
                AttOptType = OverlayAttOptType.enumOverlayAttOptTypeLeftKeepRightJoin,
                InfoOptType = OverlayInfoOptType.enumOverlayInfoOptTypeDelMid,
                OverlayType = OverlayType.enumOverlayTypeInter,
            };

            // Gathers, once each, the formal line OIDs (GIS_FID_Class1, from the overlay's first
            // input) that intersect any edited region.
            List<long> curKeepLst = new List<long>();
            //相交
            bool isSucc = spatialAnalysis.SP_OverLay(mg_lyrInfo.CurSFCls, lyrXzqInfo.TmpSFCls,
                        sfclsTmpR, spOverlayOption);

            spatialAnalysis.Dispose();
            spOverlayOption.Dispose();

            //提取不同之处
            if (isSucc && sfclsTmpR != null && sfclsTmpR.Count > 0)
            {
                SFeatureCls sfClsOverLay = sfclsTmpR;

                #region 保存当前层,在生成层中保留的OID
                QueryDef query = new QueryDef();
                query.CursorType = SetCursorType.PredefinedCursor;

                RecordSet rcdSetOverlayFID = sfClsOverLay.Select(query);
                rcdSetOverlayFID.MoveFirst();
                while (!rcdSetOverlayFID.IsEOF && !rcdSetOverlayFID.IsBOF)
                {
                    long FID_CUR = -1;
                    Record rcd = rcdSetOverlayFID.Att;
                    if (rcd == null)
                    {
                        rcdSetOverlayFID.MoveNext();
                        continue;
                    }
                    object tmpVal1 = rcd.get_FldVal("GIS_FID_Class1");
                    if (tmpVal1 == null || !long.TryParse(tmpVal1.ToString(), out FID_CUR) || FID_CUR < 1)
                    {
                        rcdSetOverlayFID.MoveNext();
                        continue;
                    }
                    if (curKeepLst.Contains(FID_CUR))
                    {
                        rcdSetOverlayFID.MoveNext();
                        continue;
                    }
                    curKeepLst.Add(FID_CUR);
                    rcdSetOverlayFID.MoveNext();
                }
                rcdSetOverlayFID.Detach();
                rcdSetOverlayFID.Dispose();
                #endregion 保存当前层,在生成层中保留的OID


            }
            bool tf = false;
            // Each gathered formal line is copied whole into sfclsOvr in an append batch, using
            // its geometry, attributes and geometry info rather than the clipped piece. newRef
            // maps each new OID to its formal OID.
            if (curKeepLst.Count > 0)
            {
                Dictionary<long, long> newRef = new Dictionary<long, long>();
                int nCount2 = curKeepLst.Count;
                sfclsOvr.BeginBatch(BatchType.enumBatchAppend);
                for (int i = 0; i < nCount2; i++)
                {
                    long kFt = curKeepLst[i];
                    if (kFt < 1)
                    {
                        continue;
                    }
                    IGeometry geometry = null;
                    GeomInfo geomInfo = null;
                    Record rcd = null;
                    bool tf1 = mg_lyrInfo.CurSFCls.Get(kFt, out geometry, out rcd, out geomInfo);
                    if (!tf1 || geometry == null || rcd == null)
                    {
                        continue;
                    }

                    long gTmp = sfclsOvr.Append(geometry, rcd, geomInfo);
                    if (gTmp > 0)
                    {
                        if (!newRef.ContainsKey(gTmp))
                        {
                            newRef.Add(gTmp, kFt);
                        }
                    }
                }
                // A failed append batch skips the OLDOID pass and leaves the result false.
                tf = sfclsOvr.EndBatch();
                if (!tf)
                {
                    goto EndMax;
                }
                // tf is reset so that only a successful update batch makes the method succeed.
                tf = false;
                QueryDef queryOvr = new QueryDef();
                queryOvr.CursorType = SetCursorType.PredefinedCursor;
                RecordSet recordSetClsOne = sfclsOvr.Select(queryOvr);
                if (recordSetClsOne != null)
                {
                    DebugTool.yDebugStrTime("开始备份原始OIDS");
                    // Second pass: each record whose OID came from the append gets OLDOID set to
                    // its formal OID as text. For example, new OID 1 copied from formal 57 gets
                    // "57". Records already in sfclsOvr before the call are not changed.
                    sfclsOvr.BeginBatch(BatchType.enumBatchUpdate);
                    recordSetClsOne.MoveFirst();
                    while (!recordSetClsOne.IsEOF && !recordSetClsOne.IsBOF)
                    {
                        Record rcdT = recordSetClsOne.Att;
                        if (rcdT == null || !newRef.ContainsKey(recordSetClsOne.CurrentID))
                        {
                            recordSetClsOne.MoveNext();
                            continue;
                        }
                        rcdT.SetFldFromStr("OLDOID", newRef[recordSetClsOne.CurrentID] + "");
                        sfclsOvr.UpdateAtt(recordSetClsOne.CurrentID, rcdT);
                        recordSetClsOne.MoveNext();
                    }
                    tf = sfclsOvr.EndBatch();

                    recordSetClsOne.Detach();
                    recordSetClsOne.Dispose();
                }
                if (tf)
                {
                    DebugTool.yDebugStrTime("备份原始OID成功");
                }
                else
                {
                    DebugTool.yDebugStrTime("备份原始OID失败");
                }
            }


        // The result stays false when no formal line intersects an edited region, because
        // curKeepLst stays empty and no batch runs.
        EndMax:
            #region 释放资源
            if (dbTemp != null)
            {
                DataBase.FreeTempDB(dbTemp);
            }
            #endregion
            return tf;
        }
    }
}
