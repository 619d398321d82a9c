/*
 * Creates parcel polygons in a configured temporary layer from a set of lines, and builds their
 * "界址点" points and "界址线" lines. If the layer already has polygons, Oper splits them by the lines
 * and lets the user exclude some of the affected polygons. It then unions the remaining pieces by
 * attribute and rebuilds points and lines for them. If the layer is empty, it builds polygons from
 * the tool's region or line class, checks each one against the "行政区" layer, and appends them. Both
 * paths then give every polygon a newly distributed identifier and open an AttForm_ZD dialog. The
 * dialog's result decides success. GetJXLine supplies the line class and can be overridden by
 * subclasses.
 */
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.PluginEngine;
using Bridador.BaseOper;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 新增宗地基类
    /// </summary>
    public class AO_MG_AddZDBase : MG_AlterOper
    {
        protected const string PARANAME_CAL_AREA_FIELD = "重算面积字段";
        /// <summary>
        /// Temporary layers resolved at the start of Oper. They are shared by both branches and
        /// used when building points, lines and the dialog.
        /// </summary>
        protected MG_LayerInfo m_lyrRegInfo = null;
        protected MG_LayerInfo m_lyrInfoQLR = null;
        protected MG_LayerInfo m_lyrInfoJZD = null;
        protected MG_LayerInfo m_lyrInfoJZX = null;
        protected string m_strLayerName = null;
        protected string m_strUniGrpFld = null;
        protected string m_strUniAreaFld = null;
        protected string m_strBalFld = null;
        /// <summary>
        /// Tolerance used for splitting and union. InitPara resets it to 0.0001 when the parameter
        /// is missing or unparsable.
        /// </summary>
        protected double m_dEsp = 0.0001;
        /// <summary>
        /// Angle passed to geo_ctor_jzdjzx when points and lines are built. InitPara leaves it
        /// unchanged when the angle parameter is blank.
        /// </summary>
        protected int m_iAngle = 0;
        /// <summary>
        /// Line class used to split and test polygons. Oper calls GetJXLine to set it before either
        /// branch runs.
        /// </summary>
        protected SFeatureCls m_JXLineSfcls = null;
        public AO_MG_AddZDBase()
        {
            m_bShowProgress = false;
        }
        //子类实现
        protected virtual bool GetJXLine()
        {
            // The default source is the tool's shared line class. A missing class fails with an
            // empty error message.
            m_JXLineSfcls = GApp.g_iaTool._sfclsLin;
            if (m_JXLineSfcls == null)
            {
                strErrorContent = "";
                return false;
            }
            return true;
        }


        public override bool Oper(int iOperCode)
        {
            // InitPara must succeed before layers are resolved, because m_strLayerName comes from
            // it.
            if (mg_contextObj == null || dicPar == null) return false;

            if (!InitPara())
                return false;
            m_lyrRegInfo = mg_contextObj.GetTmpLayerInfo(m_strLayerName);
            if (m_lyrRegInfo == null)
            {
                strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", strStepName, m_strLayerName);
                return false;
            }
            m_lyrInfoJZD = mg_contextObj.GetTmpLayerInfo("界址点");
            if (m_lyrInfoJZD == null)
            {
                strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", strStepName, "界址点");
                return false;
            }
            m_lyrInfoJZX = mg_contextObj.GetTmpLayerInfo("界址线");
            if (m_lyrInfoJZX == null)
            {
                strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", strStepName, "界址线");
                return false;
            }
            m_lyrInfoQLR = mg_contextObj.GetTmpLayerInfo("权利人扩展表");
            if (m_lyrInfoQLR == null)
            {
                strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", strStepName, "权利人扩展表");
                return false;
            }

            // GetJXLine runs after all layers are resolved, so an override can rely on them but
            // not on any polygon edits.
            if (!GetJXLine())
                return false;
            // A non-empty target layer takes the split-and-union path. An empty layer takes the
            // path that creates polygons from the tool classes.
            if (m_lyrRegInfo.TmpSFCls.Count > 0)
            {
                GeoPolygon geoPolygon = null;
                Dot[] dots = null;
                long[] nRegionIDs = null;
                long[] nRegionIDs0 = null;
                List<long> nRegNoSelected = new List<long>();
                // BaseSpaRegContainReg writes a count into element 0 and IDs into elements
                // 1..count. The two spare slots keep a full result of Count IDs inside the array.
                nRegionIDs0 = new long[m_lyrRegInfo.TmpSFCls.Count + 2];
                AlterCPlusOper.BaseSpaRegContainReg(m_JXLineSfcls.Handle, null, m_lyrRegInfo.TmpSFCls.Handle, nRegionIDs0, 0.001);
                if (nRegionIDs0[0] > 0)
                {
                    // Label points are recorded before splitting because splitting can change
                    // polygon IDs. The labels are later used to find the same places again.
                    dots = new Dot[nRegionIDs0[0] + 2];
                    for (int i = 1; i <= nRegionIDs0[0]; i++)
                    {
                        geoPolygon = m_lyrRegInfo.TmpSFCls.GetGeometry(nRegionIDs0[i]) as GeoPolygon;
                        dots[i] = geoPolygon.CaculateLabel();
                    }
                }

                //正确性 
                AlterCPlusOper.SplitRegNoArc(m_JXLineSfcls.Handle, m_lyrRegInfo.TmpSFCls.Handle, m_dEsp, true);
                if (m_strBalFld != null)
                {
                    AlterCPlusOper.BalanceEllipseArea(m_lyrRegInfo.TmpSFCls, m_strBalFld, FN_COMM_MG.strOldOID, "", false);
                }

                // Each label is used to re-query the polygon now covering it, and that polygon's
                // ID replaces the old ID in its slot.
                for (int i = 1; i <= nRegionIDs0[0]; i++)
                {
                    QueryDef queryDefTem = new QueryDef();
                    queryDefTem.SetNear(dots[i], 0.001, 0.001);
                    RecordSet recSetRegTem = m_lyrRegInfo.TmpSFCls.Select(queryDefTem);
                    if (recSetRegTem != null)
                    {
                        recSetRegTem.MoveFirst();
                        nRegionIDs0[i] = recSetRegTem.CurrentID;
                    }
                    else
                    {
                        nRegionIDs0[i] = 0;
                    }
                }

                for (int i = 1; i <= nRegionIDs0[0]; i++)
                {
                    nRegNoSelected.Add(nRegionIDs0[i]);
                }

                // The filter dialog lists the re-found polygons. A row whose "选择" value is true
                // has its list entry set to 0. This relies on row i matching entry i of
                // nRegNoSelected.
                if (nRegionIDs0[0] > 0)
                {
                    LyrParm lyrParmfilter = new LyrParm(m_lyrRegInfo.strLayerName, m_lyrRegInfo.TmpSFCls, nRegNoSelected, "", "", "", "");
                    FormGeoUnitFilter formGeoUnitFilter = new FormGeoUnitFilter(lyrParmfilter);
                    formGeoUnitFilter.ShowDialog();
                    // A table without a "选择" column ends the operation with no error text.
                    if (lyrParmfilter.m_dt.Columns.IndexOf("选择") >= 0)
                    {
                        int iCount = lyrParmfilter.m_dt.Rows.Count;
                        for (int i = 0; i < iCount; i++)
                        {
                            if (Convert.ToBoolean(lyrParmfilter.m_dt.Rows[i]["选择"]))
                            {
                                nRegNoSelected[i] = 0;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }

                }

                // Containment is computed again on the split layer, so the list reflects the
                // polygons as they are now.
                nRegionIDs0 = new long[m_lyrRegInfo.TmpSFCls.Count + 2];
                AlterCPlusOper.BaseSpaRegContainReg(m_JXLineSfcls.Handle, null, m_lyrRegInfo.TmpSFCls.Handle, nRegionIDs0, 0.001);
                DebugTool.yDebugStr("BaseSpaRegContainReg");
                QueryDef queryDef = new QueryDef();
                queryDef.Filter = "";
                RecordSet recordSet = m_lyrRegInfo.TmpSFCls.Select(queryDef);
                if (recordSet != null)
                {
                    nRegionIDs = new long[m_lyrRegInfo.TmpSFCls.Count + 2];
                    nRegionIDs[0] = 0;
                    recordSet.MoveFirst();
                    while (recordSet.Att != null)
                    {
                        //过滤掉有公用界址线的宗地
                        short nFlag = 0;
                        // nFlag marks a polygon that is in the current containment list.
                        for (int i = 1; i <= nRegionIDs0[0]; i++)
                        {
                            if (recordSet.CurrentID == nRegionIDs0[i])
                            {
                                nFlag = 1;
                            }
                        }

                        //过滤掉自动选择的界址线
                        short nFlag1 = 0;
                        // nFlag1 marks a polygon still listed in nRegNoSelected, meaning it was
                        // not checked in the dialog. Checked entries were zeroed, so they never
                        // match a real ID.
                        int iCounTem = nRegNoSelected.Count;
                        for (int i = 0; i < iCounTem; i++)
                        {
                            if (recordSet.CurrentID == nRegNoSelected[i])
                            {
                                nFlag1 = 1;
                            }
                        }


                        if (nFlag == 1 && nFlag1 == 0)
                        {
                            // nRegionIDs uses the same layout as nRegionIDs0: element 0 holds the
                            // count and elements 1..count hold the IDs to union.
                            nRegionIDs[++nRegionIDs[0]] = recordSet.CurrentID;
                        }
                        recordSet.MoveNext();
                    }

                    long[] nRegionOIDss = new long[nRegionIDs.Length];
                    if (nRegionIDs[0] > 0)
                    {
                        // Unions the selected polygons and their arcs by the group field, using
                        // the area field and m_dEsp. The union is skipped when no polygon was
                        // selected.
                        AlterCPlusOper.UnionRegAndArcByAtt(m_lyrRegInfo.TmpSFCls.Handle, nRegionIDs, IntPtr.Zero, IntPtr.Zero, m_dEsp, m_strUniGrpFld, m_strUniAreaFld, nRegionOIDss);
                    }

                    SFeatureCls tmpclsPnt = null;
                    DataBase dB = null;
                    try
                    {
                        // Containment is recomputed a third time because the union changes IDs
                        // again. Points and lines are then built for every polygon in the new
                        // list.
                        nRegionIDs0 = new long[m_lyrRegInfo.TmpSFCls.Count + 2];
                        AlterCPlusOper.BaseSpaRegContainReg(m_JXLineSfcls.Handle, null, m_lyrRegInfo.TmpSFCls.Handle, nRegionIDs0, 0.001);
                        for (int i = 1; i <= nRegionIDs0[0]; i++)
                        {
                            GeoPolygon tmpRegion = m_lyrRegInfo.TmpSFCls.GetGeometry(nRegionIDs0[i]) as GeoPolygon;
                            if (tmpRegion != null)
                            {
                                try
                                {
                                    // A failure on one polygon is logged and the loop continues
                                    // with the next one.
                                    AO_MG_GEOOPER.geo_ctor_jzdjzx(m_lyrInfoJZX.TmpSFCls, m_lyrInfoJZD.TmpSFCls, tmpRegion, m_iAngle);
                                }
                                catch (Exception exx)
                                {
                                    DebugTool.yDebugStr(exx.Message);
                                }
                            }
                        }
                    }
                    catch (Exception exx)
                    {
                        DebugTool.yDebugStr(exx.Message);
                    }
                    finally
                    {
                        if (dB != null)
                        {
                            if (tmpclsPnt != null)
                            {
                                SFeatureCls.Remove(dB, tmpclsPnt.ClsID);
                            }
                            DataBase.FreeTempDB(dB);
                        }
                    }

                    Record recAtt = null;
                    //分配宗地唯一标识码
                    List<long> newlyrParms = new List<long>();
                    // Every record in the layer, not only new ones, gets a newly distributed
                    // identifier. The IDs of all records are collected for the dialog.
                    var bDis = new BaseDistributeNum();
                    var recSetAtt = m_lyrRegInfo.TmpSFCls.Select(null);
                    recSetAtt.MoveFirst();
                    while (!recSetAtt.IsEOF)
                    {
                        recAtt = recSetAtt.Att;
                        newlyrParms.Add(recSetAtt.CurrentID);
                        string oldBSM = recAtt.GetFldToStr("宗地标识码");
                        string newBSM = bDis.DistributeBSM(m_lyrRegInfo.strLayerName);
                        // A blank identifier, or one whose length is not 18, aborts the operation.
                        // The layer is left with whatever identifiers were written before that
                        // record.
                        if (string.IsNullOrWhiteSpace(newBSM))
                        {
                            strErrorContent = "获取最大标识码失败，请统赋标识码！";
                            return false;
                        }
                        if (newBSM.Length != 18)
                        {
                            strErrorContent = string.Format("最大标识码{0}不为18位，请统赋标识码！", newBSM);
                            return false;
                        }
                        long i = 0;
                        try
                        {
                            // For an 18-character identifier, the characters from index 10 on,
                            // eight in total, are parsed into i. A parse failure leaves i at 0.
                            long.TryParse(newBSM.Substring(10), out i);
                        }
                        catch
                        {

                        }
                        long iMaxID = 99999999;
                        if (i > iMaxID)
                        {
                            strErrorContent = string.Format("最大标识码大于{0},新增图元失败", iMaxID);
                            return false;
                        }
                        recAtt.set_FldVal(FN_COMM_MG.strBsm, newBSM);
                        m_lyrRegInfo.TmpSFCls.UpdateAtt(recSetAtt.CurrentID, recAtt);
                        recSetAtt.MoveNext();
                    }

                    List<LyrParm> lyrparms = new List<LyrParm>();
                    LyrParm lyrparm = new LyrParm(m_lyrRegInfo.strLayerName, m_lyrRegInfo.TmpSFCls, newlyrParms, "", "", "", "");
                    lyrparms.Add(lyrparm);

                    // The dialog shows the parcel records, the owner layer, and, when defaults
                    // produced any IDs, pages for points and lines.
                    AttForm_ZD fmZd = new AttForm_ZD(lyrparms, true, null);
                    fmZd.SetQLRLyr(m_lyrInfoQLR);

                    //界址点
                    List<long> nJzds;
                    // The third argument is false on this path and true on the empty-layer path.
                    // This is the only difference between their point-default calls.
                    AlterCommonOper.SetJzdDefaultValue(m_lyrInfoJZD.TmpSFCls, out nJzds, false);
                    if (nJzds != null && nJzds.Count > 0)
                    {
                        List<LyrParm> lyrParmJzds = new List<LyrParm>();
                        LyrParm lyrParmJzd = new LyrParm(m_lyrInfoJZD.strLayerName, m_lyrInfoJZD.TmpSFCls, nJzds, "", "", "", "");
                        lyrParmJzds.Add(lyrParmJzd);
                        fmZd.SetJzdPage(lyrParmJzds, null);
                    }

                    //界址线
                    List<long> nJzxs;
                    AlterCommonOper.SetJzxDefaultValue(m_lyrInfoJZX.TmpSFCls, out nJzxs);
                    if (nJzxs != null && nJzxs.Count > 0)
                    {
                        List<LyrParm> lyrParmJzxs = new List<LyrParm>();
                        LyrParm lyrParmJzx = new LyrParm(m_lyrInfoJZX.strLayerName, m_lyrInfoJZX.TmpSFCls, nJzxs, "", "", "", "");
                        lyrParmJzxs.Add(lyrParmJzx);
                        fmZd.SetJzxPage(lyrParmJzxs, null);
                    }

                    // Only an OK result counts as success. Any other result sets the cancel
                    // message and returns false.
                    var ret = fmZd.ShowDialog();
                    if (ret == DialogResult.OK) return true;
                    else
                    {
                        strErrorContent = "操作取消！";
                        return false;
                    }
                }
            }
            else
            {
                // The "行政区" layer of the current map is used to check that each new polygon's
                // label point lies inside an administrative area.
                SFeatureCls m_sfclsReg = BaseMapOper.bridadorMapGetsfcls(BaseGlobalOper.bridadorGetCurMap(), "行政区", true);
                DataBase tmpB = null;
                double dTol = 0.000001;
                SFeatureCls tmpclsReg = null;
                try
                {
                    // An existing region class is used directly. Otherwise, polygons are built by
                    // topology from the line class into a temporary class, in a temporary database
                    // created here.
                    if (GApp.g_iaTool._sfclsReg != null)
                    {
                        tmpclsReg = GApp.g_iaTool._sfclsReg;
                    }
                    else if (GApp.g_iaTool._sfclsLin != null) //构造面
                    {
                        tmpB = DataBase.OpenTempDB();
                        tmpclsReg = new SFeatureCls(tmpB);
                        // The temporary class gets a GUID name, and topology is built only if
                        // Create returns a positive value.
                        if (tmpclsReg.Create(Guid.NewGuid().ToString(), GeomType.eGeoPolygon, 0, 0, null) > 0)
                        {
                            AlterCPlusOper.BaseSpaLinTopo2RegCls(GApp.g_iaTool._sfclsLin.Handle, tmpclsReg.Handle, 0);
                        }
                    }
                    if (tmpclsReg != null)
                    {
                        //碎线生成宗地
                        QueryDef queryDef0 = new QueryDef();
                        queryDef0.CursorType = CursorTypeConst.CURSOR_SEL_NONE;
                        RecordSet recordSet0 = tmpclsReg.Select(queryDef0);
                        if (recordSet0 != null && recordSet0.Count > 0)
                        {
                            recordSet0.MoveFirst();
                            while (!recordSet0.IsEOF)
                            {
                                GeoPolygon tmpRegion = recordSet0.Geometry as GeoPolygon;
                                if (tmpRegion != null)
                                {
                                    // Polygons without a label point are skipped.
                                    Dot tempLable = tmpRegion.CaculateLabel();
                                    if (tempLable == null)
                                    {
                                        recordSet0.MoveNext();
                                        continue;
                                    }
                                    // exp：判断地块是否在行政区里
                                    if (BaseGeometryOper.DotSeekReg(tempLable, m_sfclsReg) == 0) //地块不在行政区里
                                    {
                                        strErrorContent = "添加宗地不在行政区内！";
                                        return false;
                                    }
                                    //增加新的记录
                                    m_lyrRegInfo.TmpSFCls.Append(tmpRegion, null, null);
                                    QueryDef queryDefTem = new QueryDef();
                                    queryDefTem.SetRect(new Rect(tempLable.X - dTol, tempLable.Y - dTol, tempLable.X + dTol, tempLable.Y + dTol), SpaQueryMode.SPA_AREANEAR);
                                    RecordSet recSetRegTem = m_lyrRegInfo.TmpSFCls.Select(queryDefTem);
                                    if (recSetRegTem != null && recSetRegTem.Count > 0)
                                    {
                                        recSetRegTem.MoveFirst();
                                        try
                                        {
                                            AO_MG_GEOOPER.geo_ctor_jzdjzx(m_lyrInfoJZX.TmpSFCls, m_lyrInfoJZD.TmpSFCls, recSetRegTem.Geometry as GeoPolygon, m_iAngle);
                                        }
                                        catch (Exception exx)
                                        {
                                            DebugTool.yDebugStr(exx.Message);
                                        }
                                    }
                                }
                                recordSet0.MoveNext();
                            }
                        }
                    }
                }
                catch (Exception exx)
                {
                    DebugTool.yDebugStr(exx.Message);
                }
                finally
                {
                    // Only a temporary database created in this branch is cleaned up. A region
                    // class taken from GApp.g_iaTool is left alone.
                    if (tmpB != null)
                    {
                        if (tmpclsReg != null)
                        {
                            SFeatureCls.Remove(tmpB, tmpclsReg.ClsID);
                        }
                        DataBase.FreeTempDB(tmpB);
                    }
                }

                Record recAtt = null;
                //分配宗地唯一标识码
                List<long> newlyrParms = new List<long>();
                var bDis = new BaseDistributeNum();
                var recSetAtt = m_lyrRegInfo.TmpSFCls.Select(null);
                recSetAtt.MoveFirst();
                while (!recSetAtt.IsEOF)
                {
                    recAtt = recSetAtt.Att;
                    newlyrParms.Add(recSetAtt.CurrentID);
                    string oldBSM = recAtt.GetFldToStr("宗地标识码");
                    string newBSM = bDis.DistributeBSM(m_lyrRegInfo.strLayerName);
                    if (string.IsNullOrWhiteSpace(newBSM))
                    {
                        strErrorContent = "获取最大标识码失败，请统赋标识码！";
                        return false;
                    }
                    if (newBSM.Length != 18)
                    {
                        strErrorContent = string.Format("最大标识码{0}不为18位，请统赋标识码！", newBSM);
                        return false;
                    }
                    long i = 0;
                    try
                    {
                        long.TryParse(newBSM.Substring(10), out i);
                    }
                    catch
                    {

                    }
                    long iMaxID = 99999999;
                    if (i > iMaxID)
                    {
                        strErrorContent = string.Format("最大标识码大于{0},新增图元失败", iMaxID);
                        return false;
                    }
                    recAtt.set_FldVal(FN_COMM_MG.strBsm, newBSM);
                    m_lyrRegInfo.TmpSFCls.UpdateAtt(recSetAtt.CurrentID, recAtt);
                    recSetAtt.MoveNext();
                }

                List<LyrParm> lyrparms = new List<LyrParm>();
                LyrParm lyrparm = new LyrParm(m_lyrRegInfo.strLayerName, m_lyrRegInfo.TmpSFCls, newlyrParms, "", "", "", "");
                lyrparms.Add(lyrparm);

                AttForm_ZD fmZd = new AttForm_ZD(lyrparms, true, null);
                fmZd.SetQLRLyr(m_lyrInfoQLR);

                //界址点
                List<long> nJzds;
                AlterCommonOper.SetJzdDefaultValue(m_lyrInfoJZD.TmpSFCls, out nJzds, true);
                if (nJzds != null && nJzds.Count > 0)
                {
                    List<LyrParm> lyrParmJzds = new List<LyrParm>();
                    LyrParm lyrParmJzd = new LyrParm(m_lyrInfoJZD.strLayerName, m_lyrInfoJZD.TmpSFCls, nJzds, "", "", "", "");
                    lyrParmJzds.Add(lyrParmJzd);
                    fmZd.SetJzdPage(lyrParmJzds, null);
                }

                //界址线
                List<long> nJzxs;
                AlterCommonOper.SetJzxDefaultValue(m_lyrInfoJZX.TmpSFCls, out nJzxs);
                if (nJzxs != null && nJzxs.Count > 0)
                {
                    List<LyrParm> lyrParmJzxs = new List<LyrParm>();
                    LyrParm lyrParmJzx = new LyrParm(m_lyrInfoJZX.strLayerName, m_lyrInfoJZX.TmpSFCls, nJzxs, "", "", "", "");
                    lyrParmJzxs.Add(lyrParmJzx);
                    fmZd.SetJzxPage(lyrParmJzxs, null);
                }

                var ret = fmZd.ShowDialog();
                if (ret == DialogResult.OK) return true;
                else
                {
                    strErrorContent = "操作取消！";
                    return false;
                }
            }
            return true;
        }

        private bool InitPara()
        {
            // Only the layer name is required. The union, area and balance fields are optional and
            // stay null when absent.
            if (!GetPara(OPER_PARNAME.strLyrName, out m_strLayerName, true))
            {
                return false;
            }
            else
            {
                GetPara(OPER_PARNAME.strUniGrpFld, out m_strUniGrpFld, false);
                GetPara(OPER_PARNAME.strUniAreaFld, out m_strUniAreaFld, false);
                GetPara(OPER_PARNAME.strBalFld, out m_strBalFld, false);
                string strEspTem = null;
                GetPara(OPER_PARNAME.strEsp, out strEspTem, false);
                // A missing or unparsable tolerance falls back to 0.0001. A value of "abc" gives
                // 0.0001, and "0.01" gives 0.01.
                if (strEspTem == null) m_dEsp = 0.0001;
                else
                {
                    if (!double.TryParse(strEspTem, out m_dEsp))
                    {
                        m_dEsp = 0.0001;
                    }
                }

                string strAngle = null;
                GetPara(OPER_PARNAME.ANGLE, out strAngle, false);
                // An unparsable angle becomes 0. A blank angle leaves the field as it was.
                if (!string.IsNullOrWhiteSpace(strAngle))
                {
                    if (!int.TryParse(strAngle, out m_iAngle))
                    {
                        m_iAngle = 0;
                    }
                }
            }
            return true;
        }


    }
}
