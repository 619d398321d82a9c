/*
 * Builds new land parcels in the temporary "地类图斑" layer from the line layer, lets the user pick
 * and attribute them, then merges neighbours with equal attributes. Oper finds the polygons formed
 * by the lines and keeps a label point for each. It then splits arcs, balances areas and finds the
 * polygons again by those points. A filter dialog marks which polygons count as added; these are
 * flagged, unioned by a group field list and opened in the attribute form. After OK, UnionByAtt
 * cleans blank values with ResetFldValNullZero and merges again. GetGrpFld gives the group list
 * when no parameter does, and its dialog sets the static add type the attribute form reads.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.BaseSurveyAlter;
using Bridador.GeoSqlite3;
using Bridador.JxEdit;
using Bridador.ToolOper;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    public class AO_MG_AddDltb : MG_AlterOper
    {
        public AO_MG_AddDltb()
        {
            // Turns off the base class progress display for this operation.
            m_bShowProgress = false;
        }

        public override bool Oper(int iOperCode)
        {
            // Both the layer context and the parameter dictionary are needed for every later step,
            // so the operation fails early without them.
            if (this.mg_contextObj == null || this.dicPar == null)
                return false;

            string strGrpField = "";//融合属性字符串
            string strBLField = "";//平差字段
            string strEsp = "";//精度
            double dbEsp = 0.0001;

            int iRet = 0;
            GeoPolygon poly = null;
            Dot[] anchor = null;
            long[] tmpPolyIDS = null;
            long[] altPolyIDs = null;
            List<long> sel = new List<long>();
            List<LyrParm> pLyrList = new List<LyrParm>();

            SFeatureCls pSFCLSLin = GApp.g_iaTool._sfclsLin;//线层

            dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strGrpField);
            dicPar.TryGetValue(OPER_PARNAME.strBalFld, out strBLField);
            if (dicPar.TryGetValue(OPER_PARNAME.strEsp, out strEsp))
                dbEsp = Convert.ToDouble(strEsp);

            // Every step below works on the temporary class of this named layer, not on the line
            // class.
            MG_LayerInfo tSFCLSLayerInfo = this.mg_contextObj.GetTmpLayerInfo("地类图斑");
            if (null == tSFCLSLayerInfo)
                return false;
            // The ID arrays are read with element 0 as a count and elements 1..count as polygon
            // IDs. Count + 2 leaves room for the count slot.
            tmpPolyIDS = new long[tSFCLSLayerInfo.TmpSFCls.Count + 2];


            // Fills tmpPolyIDS with the polygons found against the line class, using a 0.001
            // tolerance.
            AlterCPlusOper.BaseSpaRegContainReg(pSFCLSLin.Handle, null, tSFCLSLayerInfo.TmpSFCls.Handle, tmpPolyIDS,
               0.001);

            //加锚点
            if (tmpPolyIDS[0] > 0)
            {
                // The array is indexed from 1 to match tmpPolyIDS, so slot 0 stays unused.
                anchor = new Dot[tmpPolyIDS[0] + 2];
                for (iRet = 1; iRet <= tmpPolyIDS[0]; iRet++)
                {
                    poly = tSFCLSLayerInfo.TmpSFCls.GetGeometry(tmpPolyIDS[iRet]) as GeoPolygon;
                    // A label point is kept for each found polygon so that it can be found again
                    // later, even if splitting or balancing changes its ID.
                    anchor[iRet] = poly.CaculateLabel();
                }
            }

            //分割弧段
            AlterCPlusOper.SplitRegNoArc(pSFCLSLin.Handle, tSFCLSLayerInfo.TmpSFCls.Handle, dbEsp, true);


            // Balances the temporary polygons' areas into the strBLField field, keyed by the old
            // OID field.
            AlterCPlusOper.BalanceEllipseArea(tSFCLSLayerInfo.TmpSFCls, strBLField, FN_COMM_MG.strOldOID, "", false);

            //恢复锚点
            for (iRet = 1; iRet <= tmpPolyIDS[0]; iRet++)
            {
                QueryDef query = new QueryDef();
                // A near query of 0.001 by 0.001 around each saved label point finds the polygon
                // that now covers it.
                query.SetNear(anchor[iRet], 0.001, 0.001);
                RecordSet pSet = tSFCLSLayerInfo.TmpSFCls.Select(query);
                if (pSet != null)
                {
                    pSet.MoveFirst();
                    // Only the first hit is taken, and it overwrites the old ID in tmpPolyIDS.
                    tmpPolyIDS[iRet] = pSet.CurrentID;
                }
                else
                {
                    // With no record set the slot becomes 0, and 0 never matches a real polygon in
                    // the later ID comparisons.
                    tmpPolyIDS[iRet] = 0;
                }
            }

            //映射添加要素
            for (iRet = 1; iRet <= tmpPolyIDS[0]; iRet++)
            {
                // sel starts as a 0-based copy of the re-found IDs, so the first polygon sits in
                // sel[0].
                sel.Add(tmpPolyIDS[iRet]);
            }

            if (tmpPolyIDS[0] > 0)
            {
                LyrParm pLyrParm = new LyrParm(tSFCLSLayerInfo.strLayerName, tSFCLSLayerInfo.TmpSFCls, sel, "", "", "", "");
                FormGeoUnitFilter aForm = new FormGeoUnitFilter(pLyrParm);
                // The dialog is modal, and its result is read only through the "选择" column it
                // leaves in m_dt.
                aForm.ShowDialog();
                // Without a "选择" column the operation stops and returns false.
                if (pLyrParm.m_dt.Columns.IndexOf("选择") >= 0)
                {
                    int iCount = pLyrParm.m_dt.Rows.Count;
                    for (iRet = 0; iRet < iCount; iRet++)
                    {
                        // Rows are matched to sel by position. A ticked row sets its sel entry to
                        // 0, which takes that polygon out of the excluded set below.
                        if (System.Convert.ToBoolean(pLyrParm.m_dt.Rows[iRet]["选择"]) == true)
                        {
                            sel[iRet] = 0;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            // The polygon search is run again after the user's choice, and this second list is
            // what the later steps treat as new polygons.
            altPolyIDs = new long[tSFCLSLayerInfo.TmpSFCls.Count + 2];
            AlterCPlusOper.BaseSpaRegContainReg(pSFCLSLin.Handle, null, tSFCLSLayerInfo.TmpSFCls.Handle, altPolyIDs,
               0.001);
            DebugTool.yDebugStr("BaseSpaRegContainReg");

            QueryDef pQueryDef1 = new QueryDef();
            pQueryDef1.Filter = "";
            RecordSet pSet2 = tSFCLSLayerInfo.TmpSFCls.Select(pQueryDef1);
            if (pSet2 != null)
            {
                long[] areaTmpPolyIDS = new long[tSFCLSLayerInfo.TmpSFCls.Count + 2];
                areaTmpPolyIDS[0] = 0;

                pSet2.MoveFirst();
                // Walks every record of the temporary class and keeps only IDs that are in
                // altPolyIDs and not left in sel. For example, if altPolyIDs holds 5 and 7, sel
                // holds 5 and 0, then only 7 is collected.
                while (pSet2.Att != null)
                {
                    //加载出合并后临时要素的id
                    short shornew = 0;
                    short shorold = 0;
                    for (iRet = 1; iRet <= altPolyIDs[0]; iRet++)
                    {
                        if (pSet2.CurrentID == altPolyIDs[iRet])
                        {
                            shornew = 1;
                        }
                    }

                    int len = sel.Count;
                    for (iRet = 0; iRet < len; iRet++)
                    {
                        if (pSet2.CurrentID == sel[iRet])
                        {
                            shorold = 1;
                        }
                    }

                    if (shornew == 1 && shorold == 0)
                    {
                        // Element 0 is raised first and then used as the write index, so the IDs
                        // fill slots 1..n.
                        areaTmpPolyIDS[++areaTmpPolyIDS[0]] = pSet2.CurrentID;
                    }
                    pSet2.MoveNext();
                }

                string keshu = "";
                string lxmc = "";

                //建立新增字段数据表
                List<fldInfo> sflds = new List<fldInfo>(new[] { 
                    new fldInfo(FN_DLTB_MG.strDlbzEx, "string", 50), 
                    new fldInfo(FN_DLTB_MG.strSfgd,  "string", 5),
                    new fldInfo(FN_DLTB_MG.strSfjsyd, "string", 5)});

                //往数据字表中添加字段
                AlterCommonOper.AddFieldToSfcls(tSFCLSLayerInfo.TmpSFCls, sflds);

                // Goes through each polygon in altPolyIDs and writes its two flag fields from its
                // land-class code.
                for (int c3 = 1; c3 <= altPolyIDs[0]; ++c3)
                {
                    long aa = altPolyIDs[c3];

                    int indexgd = 0;//是否耕地
                    int indexjs = 0;//是否建设用地

                    Record aRecord = tSFCLSLayerInfo.TmpSFCls.GetAtt(aa);
                    var val = aRecord.get_FldVal(FN_COMM_MG.strDlbm);
                    // Polygons with no strDlbm value are skipped and keep the new fields as
                    // AddFieldToSfcls left them.
                    if (val == null)
                        continue;
                    keshu = val.ToString().Trim();
                    if (BaseDLBMOper.JudgeIsGD(keshu))
                        indexgd = 1;
                    if (BaseDLBMOper.JudgeIsJSYD(keshu))
                        indexjs = 1;
                    // The flags are stored as the text "1" or "0". A code can set both flags when
                    // both checks accept it.
                    aRecord.set_FldVal(FN_DLTB_MG.strSfgd, indexgd.ToString());
                    aRecord.set_FldVal(FN_DLTB_MG.strSfjsyd, indexjs.ToString());
                    // lxmc is still empty here, so strDlbzEx is written as an empty string.
                    aRecord.set_FldVal(FN_DLTB_MG.strDlbzEx, lxmc);
                    tSFCLSLayerInfo.TmpSFCls.UpdateAtt(aa, aRecord);
                }

                // With no group field parameter, GetGrpFld builds the list. It returns null when
                // the dialog is cancelled or the type is not known, and then the whole operation
                // fails.
                if (strGrpField == null || strGrpField == "")
                {
                    strGrpField = GetGrpFld(tSFCLSLayerInfo.TmpSFCls.Fields);
                    if (strGrpField == null)
                    {
                        return false;
                    }
                }

                // 属性融合
                long[] pOut = new long[areaTmpPolyIDS.Length];
                // The union is run only on the collected added polygons. pOut is read back with
                // the same layout: count in slot 0.
                if (areaTmpPolyIDS[0] > 0)
                {
                    AlterCPlusOper.UnionRegAndArcByAtt(tSFCLSLayerInfo.TmpSFCls.Handle, areaTmpPolyIDS, IntPtr.Zero, IntPtr.Zero, dbEsp, strGrpField, strBLField, pOut);
                }

                // If no polygon counts as added, the operation ends here with false.
                if (areaTmpPolyIDS[0] <= 0)
                {
                    return false;
                }

                List<long> cbEntityNums = new List<long>();
                // cbEntityNums joins the added IDs with the union's output IDs and leaves out
                // duplicates, so the form shows every polygon that may have changed.
                for (int kk = 1; kk <= areaTmpPolyIDS[0]; ++kk)
                {
                    cbEntityNums.Add(areaTmpPolyIDS[kk]);
                }
                for (int kk = 1; kk <= pOut[0]; ++kk)
                {
                    if (!cbEntityNums.Contains(pOut[kk]))
                    {
                        cbEntityNums.Add(pOut[kk]);
                    }
                }
                SJNFMaintain.begin(tSFCLSLayerInfo);
                LyrParm pLayParm = new LyrParm(tSFCLSLayerInfo.strLayerName, tSFCLSLayerInfo.TmpSFCls, cbEntityNums, "", "", "", "");
                pLyrList.Add(pLayParm);
                AttForm_DLTB ttt = new AttForm_DLTB(pLyrList, true, null);
                // Passes on the add type that GetGrpFld's dialog stored. When a parameter supplied
                // the group fields, the stored type is whatever an earlier dialog left.
                ttt.SetAddDLTBType(FormAlterDl.m_AlterType);
                DialogResult ff = ttt.ShowDialog();

                if (ff == DialogResult.OK)
                {
                    List<long> cbEntityNumAfterUpdate = new List<long>();
                        // Keeps only form IDs that still exist in the class after editing, taken
                        // as the IDs returned for an empty expression.
                        List<long> tempoids = BaseClsOper.bridadorGetOidsByExp(tSFCLSLayerInfo.TmpSFCls, "");
                    if (tempoids != null && tempoids.Count != 0) {
                        cbEntityNumAfterUpdate =  tempoids.Intersect(cbEntityNums).ToList();
                    }

                    bool b = true;
                    // If no IDs remain, b stays true and the operation succeeds without a second
                    // merge.
                    if (cbEntityNumAfterUpdate != null && cbEntityNumAfterUpdate.Count > 0) {
                        b = UnionByAtt(tSFCLSLayerInfo.TmpSFCls, cbEntityNumAfterUpdate, 0.0001);
                    }
                    if (!b) {
                        strErrorContent = "新增图斑存在属性相同且相邻,但合并失败";
                    }
                    return b;
                }
                else
                {
                    strErrorContent = "操作取消！";
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

    /// <summary>
    /// This merges adjacent parcels whose listed attributes are equal. Each merged parcel's 图斑面积 is
    /// the sum of the recorded areas of its parts, not its geometric area. Bad input or nothing to
    /// merge still returns true. A failed merge or a failed batch attribute write returns false.
    /// </summary>
    private bool UnionByAtt(SFeatureCls sfclsTemp, List<long> entityNums, double dTol = 0.0001)
        {
            // Starts as true, so the early exits below report success when there is nothing to
            // merge.
            bool blnret = true;            
            DebugTool.yDebugStr("正在检查新增图斑是否可合并");
            if (sfclsTemp == null || sfclsTemp.Count == 0 || entityNums == null || entityNums.Count == 0)
            {
                DebugTool.yDebugStr("传入参数有误:不合并");
                return true;
            }

            string strZLDWDM = "";
            string strFldList = "要素代码|地类编码|地类名称|权属性质|权属单位代码|权属单位名称|座落单位代码|座落单位名称|扣除地类编码|扣除地类系数|耕地类型|耕地坡度级别|图斑细化代码|图斑细化名称|种植属性代码|种植属性名称|耕地等别|飞入地标识|城镇村属性码|描述说明|海岛名称";
            // A non-blank strUniGrpFld parameter is used as the field list just as it is, in place
            // of the default list separated by "|".
            if (dicPar != null && dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strZLDWDM) && !string.IsNullOrWhiteSpace(strZLDWDM))
            {
                strFldList = strZLDWDM;
            }
            // Opens the class again by its URL and normalizes blank values before grouping, so
            // blank text and null compare the same way.
            ResetFldValNullZero(sfclsTemp.URL);


            // Each inner list is a group of IDs from entityNums that are candidates to merge into
            // one parcel.
            List<List<long>> srcOidsOK = Bridador.ToolOper.PolyState.StateNeedUnionOids(sfclsTemp, strFldList, entityNums);
            if (srcOidsOK == null || srcOidsOK.Count == 0)
            {
                DebugTool.yDebugStr("没有找到需要合并的图元");
                return true;
            }

            // The groups are copied into a dictionary keyed by their position, and the merge loop
            // below walks those keys.
            Dictionary<int, List<long>> dic = new Dictionary<int, List<long>>();
            int cnt = srcOidsOK.Count;
            for (int i = 0; i < cnt; i++)
            {
                dic.Add(i, srcOidsOK[i]);
            }

            //这个字典存储的 图元OID 和对应的 图斑面积字段的值
            Dictionary<long, double> sflaval = new Dictionary<long, double>();
            // The record set is built only from the IDs in the groups, not from the whole class.
            RecordSet rst = new RecordSet(sfclsTemp);
            //批量赋值给RecordSet，避免全类RecordSet 消耗本来就不多的内存
            using (MapGIS.GeoObjects.Geometry.ObjectIDs ids = new MapGIS.GeoObjects.Geometry.ObjectIDs())
            {
                srcOidsOK.ForEach((oidlst) =>
                {
                    oidlst.ForEach((oid) =>
                    {
                        ids.Append(new MapGIS.GeoObjects.Geometry.ObjectID() { Int64Val = oid });
                    });
                });
                rst.AddSet(ids);
            }

            if (rst == null || rst.Count == 0)
            {
                DebugTool.yDebugStr("合并失败,统计OID列表RECORDSET失败");
                return true;
            }

            rst.MoveFirst();
            Record rd;
            object fldval;
            double fldval2;
            //遍历统计图斑面积字段
            while (!rst.IsEOF && !rst.IsBOF)
            {
                rd = rst.Att;
                fldval = rd.get_FldVal("图斑面积");
                fldval2 = 0.0;
                // An area that is missing, cannot be parsed or is negative counts as 0.
                if (fldval != null && double.TryParse(fldval.ToString(), out fldval2))
                {
                    if (fldval2 < 0)
                    {
                        fldval2 = 0.0;
                    }
                }

                // Dictionary.Add throws if the same ID is read twice.
                sflaval.Add(rst.CurrentID, fldval2);
                rst.MoveNext();
            }
            rst.Detach();
            rst.Dispose();

            Dictionary<long, double> sflaOKval = new Dictionary<long, double>();

            SPTopologyEditor pEditor = new SPTopologyEditor(sfclsTemp);
            // The topology editor merges with the caller's tolerance, 0.0001 by default.
            pEditor.Tolerance = dTol;

            List<long> oidlst;
            double fldfinalval = 0;
            ObjectIDs ids2 = null;
            bool bMergeFailed = false;
            foreach (int key in dic.Keys)
            {
                
                oidlst = dic[key];            
                // A group with fewer than two IDs has nothing to merge and is skipped.
                if (oidlst == null || oidlst.Count < 2)
                {
                    continue;
                }
                fldfinalval = 0;
                ObjectIDs ids = new ObjectIDs();
                foreach (long id in oidlst)
                {
                    ids.Append(new ObjectID() { Int64Val = id });
                    // Sums the recorded areas of the group's parts. Example: parts of 120.5 and
                    // 79.5 give 200.0. IDs missing from sflaval add nothing.
                    if (sflaval.ContainsKey(id)) fldfinalval += sflaval[id];                
                }
                ids2 = null;
                int res = pEditor.Merge(ids, ref ids2);
                ids.Dispose();
                // A merge counts as done only if it returns a positive result and exactly one
                // output ID. The summed area is then stored under that new ID.
                if (res > 0 && ids2 != null && ids2.Count == 1)
                {
                    sflaOKval[ids2.GetItem(0).Int64Val] = fldfinalval;
                    ids2.Dispose();                    
                }
                else
                {
                    DebugTool.yDebugStr("临时层中合并失败");
                    bMergeFailed = true;
                    // The first failed merge stops all further merging; groups already merged
                    // still get their summed areas, and false is returned.
                    break;
                }
            }

            if (sflaOKval != null && sflaOKval.Count > 0)
            {
                //批量计算面积字段的值
                ObjectIDs ids = new ObjectIDs();
                foreach (long id in sflaOKval.Keys)
                {
                    ids.Append(new ObjectID() { Int64Val = id });
                }
                // Loads only the merged output IDs so that their "图斑面积" can be rewritten in one
                // attribute batch.
                RecordSet rs = new RecordSet(sfclsTemp);
                rs.AddSet(ids);
                //属性批量更新
                sfclsTemp.BeginBatch(BatchType.TYPE_ATT);
                rs.MoveFirst();
                while (!rs.IsBOF && !rs.IsEOF)
                {
                    Record rd1 = rs.Att;
                    long curid = rs.CurrentID;
                    if (sflaOKval.ContainsKey(curid))
                    {
                        double area = sflaOKval[curid];
                        // Replaces the area field with the summed recorded area, not the geometric
                        // area of the merged shape.
                        rd1.set_FldVal("图斑面积", area);
                        sfclsTemp.UpdateAtt(curid, rd1);
                    }


                    rs.MoveNext();
                }
                // Succeeds only if the batch commits and no merge failed.
                blnret = sfclsTemp.EndBatch() && !bMergeFailed;
                rs.Detach();
                rs.Dispose();
            }
            else
            {
                // With no successful merges, the result depends only on whether a merge failed.
                blnret = !bMergeFailed;
            }

            pEditor.Close();
            pEditor.Dispose();

            return blnret;
        }

        private void ResetFldValNullZero(string strUrl)
        {
            Bridador.BaseOper.DebugTool.yDebugStr("开始重置部分属性值");
            if (string.IsNullOrWhiteSpace(strUrl))
            {
                return;
            }
            // The class is opened on its own from the URL and closed at the end. A blank URL or a
            // failed open just returns.
            SFeatureCls sfcls = new SFeatureCls();
            if (!sfcls.Open(strUrl))
            {
                Bridador.BaseOper.DebugTool.yDebugStr("打开地类图斑失败!");
                return;
            }

            List<string> fldsstr = new List<string>();
            fldsstr.Add("图斑预编号");
            fldsstr.Add("扣除地类编码");
            fldsstr.Add("耕地类型");
            fldsstr.Add("耕地坡度级别");
            fldsstr.Add("图斑细化代码");
            fldsstr.Add("图斑细化名称");
            fldsstr.Add("种植属性代码");
            fldsstr.Add("种植属性名称");
            fldsstr.Add("城镇村属性码");
            fldsstr.Add("海岛名称");
            fldsstr.Add("备注");

            QueryDef queryDef = new QueryDef();
            // A static cursor is asked for because records are updated while the set is being
            // walked.
            queryDef.CursorType = SetCursorType.STATIC;
            RecordSet rst = sfcls.Select(queryDef);
            if (rst != null)
            {
                sfcls.BeginBatch(BatchType.TYPE_ATT);

                rst.MoveFirst();
                while (!rst.IsEOF && !rst.IsBOF)
                {
                    bool modified = false;
                    long curid = rst.CurrentID;
                    Record rd = rst.Att;
                    if (rd == null)
                    {
                        rst.MoveNext();
                        continue;
                    }

                    //必须确保“扣除地类系数”字段值为小数
                    object fldval = rd.get_FldVal("扣除地类系数");
                    if (fldval == null)
                    {
                        // A null "扣除地类系数" becomes 0, so the field always holds a number.
                        rd.set_FldVal("扣除地类系数", 0);
                        modified = true;
                    }
                    fldval = rd.get_FldVal("线状地物宽度");
                    if (fldval == null)
                    {
						//No11：必须确保“线状地物宽度”字段值为小数,----> 即使只剩地类图斑。这样处理没有任何影响
                        rd.set_FldVal("线状地物宽度", 0);
                        modified = true;
                    }
                    fldval = rd.get_FldVal("耕地等别");
                    if (fldval != null)
                    {
						//检查图斑属性后，必须确保“耕地等别”字段值为空
                        string strval = fldval.ToString();
                        // An empty, blank or "0" value of "耕地等别" is cleared to null.
                        if (string.IsNullOrWhiteSpace(strval) || strval == "0")
                        {
                            rd.set_FldVal("耕地等别", null);
                            modified = true;
                        }
                    }

					//No11：必须确保“这些字段保持为null” ----> 即使只剩地类图斑。这样处理没有任何影响 
                    foreach (string str in fldsstr)
                    {
                        fldval = rd.get_FldVal(str);
                        if (fldval != null)
                        {
                            string strval = fldval.ToString();
                            if (string.IsNullOrWhiteSpace(strval))
                            {
                                rd.set_FldVal(str, null);
                            }
                            modified = true;
                        }
                    }

                    // Only flagged records are written, all inside one attribute batch that
                    // EndBatch commits.
                    if (modified)
                    {
                        sfcls.UpdateAtt(curid, rd);
                    }
                    rst.MoveNext();
                }

                sfcls.EndBatch();
                rst.Detach();
                rst.Dispose();
            }

            queryDef.Dispose();
            sfcls.Close();
            sfcls.Dispose();

            Bridador.BaseOper.DebugTool.yDebugStr("执行完毕!");

            return;
        }

        public virtual string GetGrpFld(MapGIS.GeoObjects.Att.Fields flds)
        {
            string strGrp = null;
            // The list always starts with strZldwdm and strQsdwdm, separated by commas.
            strGrp = FN_COMM_MG.strZldwdm + "," + FN_COMM_MG.strQsdwdm;
            FormAlterDl fd = new FormAlterDl();
            // The dialog sets the static FormAlterDl.m_AlterType read below and later by Oper. If
            // it is cancelled, null is returned with an error message.
            if (DialogResult.OK != fd.ShowDialog())
            {
                this.strErrorContent = "未选目的地类类型！";
                return null;
            }

            // The two optional fields are added only if the class has them.
            if (flds.GetItem("新增建设用地类型") != null)
            {
                strGrp += ",新增建设用地类型";
            }
            if (flds.GetItem("新增耕地类型") != null)
            {
                strGrp += ",新增耕地类型";
            }

            // Example for GD when neither optional field exists:
            // strZldwdm,strQsdwdm,strDlbzEx,strSfgd,城镇村属性码. QT adds only strQsxz.
            switch (FormAlterDl.m_AlterType)
            {
                case EnumAddDLTBType.GD:
                    strGrp += "," + FN_DLTB_MG.strDlbzEx + "," + FN_DLTB_MG.strSfgd + ",城镇村属性码";
                    break;
                case EnumAddDLTBType.JSYD:
                    strGrp += "," + FN_DLTB_MG.strDlbzEx + "," + FN_DLTB_MG.strSfjsyd + ",城镇村属性码";
                    break;
                case EnumAddDLTBType.QT:
                    strGrp += "," + FN_COMM_MG.strQsxz;
                    break;
                default:
                    // An unknown type returns null without setting an error message.
                    return null;
            }
            return strGrp;
        }
    }

}
