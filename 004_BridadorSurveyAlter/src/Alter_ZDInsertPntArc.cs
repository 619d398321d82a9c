/*
 * Provides alteration operations on MapGIS feature classes. The layer-based operations read their
 * settings from dicPar, fetch temporary layers through mg_contextObj, and return false with
 * strErrorContent set when a required layer is missing. One splits a region layer by the line
 * class held in GApp.g_iaTool, with or without an arc layer. Another balances parcel areas and can
 * then round the balanced field, and another writes a fixed third value back to the alteration
 * config. The largest finds region codes whose parcel area total differs from the region control
 * area, then rebuilds those regions and their boundary lines from the parcels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using Att = MapGIS.GeoObjects.Att;
using MapGIS.GISControl;
using MapGIS.UI.Controls;
using MapGIS.GeoMap;

using Bridador.BaseOper;
using Bridador.BaseGisOper;

using Bridador.BaseDC;
using Bridador.BaseSurvey;
using Bridador.BaseSurveyAlter;

using Bridador.BaseArcFileGDB;

using Bridador.MGBaseSurvey;


namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Splits the named temporary region layer along the lines in GApp.g_iaTool._sfclsLin. The arc
    /// and node layers are passed on when they exist, and the regions are then re-initialised.
    /// </summary>
    public class AO_MG_SpliteReg : MG_AlterOper
    {
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null
                || dicPar == null)
            {
                return false;
            }

            string strRegName = "";
            string strArcName = "";
            string strNodName = "";
            string strEps = "";

            // Clustering tolerance passed to the native split. It keeps 0.0001 unless the strEsp
            // key is present.
            double epsCluster = 0.0001;
            if (String.IsNullOrEmpty(strRegName))
            {
                dicPar.TryGetValue(OPER_PARNAME.strReg, out strRegName);
            }

            dicPar.TryGetValue(OPER_PARNAME.strArc, out strArcName);
            dicPar.TryGetValue(OPER_PARNAME.strNod, out strNodName);
            if (dicPar.TryGetValue(OPER_PARNAME.strEsp, out strEps))
                epsCluster = Convert.ToDouble(strEps);

            MG_LayerInfo pSplitRegInfo = mg_contextObj.GetTmpLayerInfo(strRegName);
            MG_LayerInfo pBaseArcInfo = mg_contextObj.GetTmpLayerInfo(strArcName);
            MG_LayerInfo pBaseNodInfo = mg_contextObj.GetTmpLayerInfo(strNodName);

            if (pSplitRegInfo == null || pSplitRegInfo.TmpSFCls == null) 
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", strRegName));
               
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", strRegName);
                return false;
            }

            // TryGetValue leaves strArcName null when the strArc key is absent, so the arc layer
            // is checked only when that key was supplied.
            if (strArcName != null && (pBaseArcInfo == null || pBaseArcInfo.TmpSFCls == null))
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", strArcName));
                
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", strArcName);
                return false;
            }

            // The node layer is optional; without it IntPtr.Zero is handed to the native split.
            IntPtr nodPtr = pBaseNodInfo == null || pBaseNodInfo.TmpSFCls == null ? IntPtr.Zero : pBaseNodInfo.TmpSFCls.Handle;
            if (pBaseArcInfo != null)
            {
                // This branch is chosen whenever an arc layer info was found. The arc and node
                // handles go with the region handle and the tolerance.
                AlterCPlusOper.SplitRegAndArc(GApp.g_iaTool._sfclsLin.Handle, pSplitRegInfo.TmpSFCls.Handle, pBaseArcInfo.TmpSFCls.Handle, nodPtr, epsCluster, true);
            }
            else
            {
                // Without an arc layer only the region class is split.
                AlterCPlusOper.SplitRegNoArc(GApp.g_iaTool._sfclsLin.Handle, pSplitRegInfo.TmpSFCls.Handle, epsCluster, true);
            }


            // Runs after the split, so it also covers the region pieces the split produced.
            AlterCommonOper.SetRegInitVal(pSplitRegInfo.TmpSFCls, pSplitRegInfo.strLayerName);

            return true;
        }
    }

    /// <summary>
    /// Balances the parcel areas of one temporary layer within groups named by strBalGrpFld. It
    /// optionally rounds the balanced field to a number of decimals afterwards.
    /// </summary>
    public class AO_MG_BalArea : MG_AlterOper
    {
        public override bool Oper(int iOperCode)
        {
            DebugTool.yDebugStrTime("AO_MG_BalArea start");
            if (mg_contextObj == null)
            {
                return false;
            }

            if (dicPar == null)
            {
                return false;
            }

            string strFldLyrName = "";
            string strControlField = "";
            string strBalField = "";
            string strBalAreaUnit = "";
            string strPrecision = "";//精度
            // Stays 0 when no precision is given, and 0 or less disables the rounding pass below.
            int nPrecision = 0;//精度
            string strSel = "";
            bool isOpenUI = false;
            dicPar.TryGetValue(OPER_PARNAME.strLyrName, out strFldLyrName);
            dicPar.TryGetValue(OPER_PARNAME.strBalGrpFld, out strControlField);
            dicPar.TryGetValue(OPER_PARNAME.strBalFld, out strBalField);
            dicPar.TryGetValue(OPER_PARNAME.strBalAreaUnit, out strBalAreaUnit);
            dicPar.TryGetValue(OPER_PARNAME.strPrecision, out strPrecision);
            dicPar.TryGetValue(OPER_PARNAME.strSel, out strSel);

            // The unit is forwarded to the native call, so a missing key becomes an empty string
            // rather than null.
            if (strBalAreaUnit == null)
            {
                strBalAreaUnit = "";
            }

            if (!string.IsNullOrEmpty(strPrecision))
            {
                // Convert.ToInt16 throws on text that is not an integer or lies outside the short
                // range.
                nPrecision = Convert.ToInt16(strPrecision);
            }

            // The balancing UI is opened only when the selection text contains this marker. A
            // missing key leaves it closed.
            if (strSel != null && strSel.Contains("计算机"))
            {
                isOpenUI = true;
            }

            MG_LayerInfo parealyrInfo = mg_contextObj.GetTmpLayerInfo(strFldLyrName);

            if (parealyrInfo == null || parealyrInfo.TmpSFCls == null)
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", strFldLyrName));
                
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", strFldLyrName);
                return false;
            }

            if (parealyrInfo != null)
            {
                /* 均衡地块图斑面积 */
                AlterCPlusOper.BalanceEllipseArea(parealyrInfo.TmpSFCls, strBalField, strControlField, strBalAreaUnit, isOpenUI);

                // Second pass over every record, after balancing, so the rounded value is the one
                // finally stored.
                if (nPrecision > 0)
                {
                    // A null query selects all records of the class.
                    RecordSet prs = parealyrInfo.TmpSFCls.Select(null);
                    prs.MoveFirst();

                    // The loop runs until the record set yields no attribute record.
                    while (prs.Att != null)
                    {
                        Att.Record record = prs.Att;
                        long oid = prs.CurrentID;
                        if (null != record)
                        {
                            object value = record.get_FldVal(strBalField);
                            if (null != value)
                            {
                                double dvalue = Convert.ToDouble(value);
                                // Math.Round uses round-half-to-even, so with precision 2 the
                                // value 12.345 becomes 12.34, while 12.3456 becomes 12.35.
                                // Precision above 15 makes Math.Round throw.
                                dvalue = Math.Round(dvalue, nPrecision);
                                record.set_FldVal(strBalField, dvalue);
                            }
                        }
                        // Every record is written back, including those whose field was null and
                        // so stayed unchanged.
                        parealyrInfo.TmpSFCls.UpdateAtt(oid, record);
                        prs.MoveNext();
                    }
                }
               

                return true; ;
            }

            return false;
        }

    }
    /// <summary>
    /// Rewrites the alteration config, keeping the two values read first and replacing the third
    /// with a fixed marker. It always returns true.
    /// </summary>
    public class Alter_CloseAlter : MG_AlterOper
    {
        public override bool Oper(int iOperCode)
        {
            string strNodName_main = null;
            string strNodName_sec = null;
            string st4 = null;
            AlterCommonOper.getInfoToConfig(out strNodName_main, out strNodName_sec, out st4);
            // The third value read above is discarded. Only the first two are carried over.
            AlterCommonOper.writeInfoToConfig(strNodName_main, strNodName_sec, "关");

            return true;
        }
    }


    /// <summary>
    /// Updates regions from changed parcels. It sums the current parcel areas per region code and
    /// compares each sum with the region control area. Regions that differ are copied to temporary
    /// classes with their boundary lines and split by the parcel boundaries. They then receive
    /// codes and areas from the parcels by label point, are merged again by attribute, and get
    /// their boundary lines reclassified.
    /// </summary>
    public class AO_MG_LuUpdateXZQ : MG_AlterOper
    {
        /// <summary>
        /// Per location-code accumulator built by GetDltbZldwdm2Oid. It holds the summed parcel
        /// area plus the label point, region OIDs, code and control area taken from the first
        /// region the parcels' labels fall into.
        /// </summary>
        class StuXzqInfo
        {        
            public bool _Attflag = false;//图斑属性面积与行政区控制面积一样，标志位为false，不需要改
            public bool _Shapeflag = false;//图斑属性面积与行政区控制面积不一样，标志位为true，需要改
            public List<long> _oldXzqoid = new List<long>();// 图斑相应的行政区oid值

            public string _strOldXzqdm = null;
            public Dot _labelPnt = null;
            public Double _dXzqArea = 0;//控制面积
            public Double _dDltbArea = 0;//图斑面积
        }
        class TempXzqInfo//该类用于存储包含在图斑内的行政区属性面积、区号以及OID
        {
            public bool bAttflag = false;
            public bool bShapeflag = false;
            public string strXzqdm = null;
            public double dXzqArea = 0.0;
            public double dDltbArea = 0.0;
            /// <summary>
            /// OIDs of every current region carrying this code, without duplicates.
            /// </summary>
            public List<long> XZQOids = new List<long>();
        }
        /// <summary>
        /// Group and area field names from dicPar. They are set by InitializedLayerInfo and used in
        /// the comparison and in the merge by attribute.
        /// </summary>
        string strFldGrp = "";
        string strFldArea = "";

        /// <summary>
        /// Database that receives the temporary line class. It is passed by ref when the class is
        /// opened and again when temporary classes are freed.
        /// </summary>
        DataBase dbTmp = null;
        MG_LayerInfo lyrXzqInfo = null;
        MG_LayerInfo lyrDltbInfo = null;
        MG_LayerInfo lyrXzqjxInfo = null;
        /// <summary>
        /// Keyed by region code. It is rebuilt on every Oper call.
        /// </summary>
        Dictionary<string, TempXzqInfo> dicXzqdm2TbOid = null;

        public override bool Oper(int iOperCode)
        {
            if (!InitializedLayerInfo())
            {
                return false;
            }

            // The comparison reads the current classes, not the temporary ones.
            dicXzqdm2TbOid = GetDic_XZQDM_Info(lyrDltbInfo.CurSFCls, lyrXzqInfo.CurSFCls);

            List<long> xzqoids = new List<long>();          
            List<long> LineXzqOid = new List<long>();//用来存储被改变的行政区的行政区界线.


            int ncount = dicXzqdm2TbOid.Count;

            foreach (string strXzqdm in dicXzqdm2TbOid.Keys)
            {
                TempXzqInfo tempXzqInfo = dicXzqdm2TbOid[strXzqdm];
                // A code is selected only when the areas differ by more than 0.01. For example,
                // parcels totalling 150.004 against a control area of 150.00 are left alone, but
                // against 149.98 the difference of 0.024 selects the code.
                if (Math.Abs(tempXzqInfo.dDltbArea - tempXzqInfo.dXzqArea) > 0.01)
                {
                    foreach (long l in tempXzqInfo.XZQOids)
                    {
                        if (!xzqoids.Contains(l))
                        {
                            xzqoids.Add(l);
                        }
                    }

                    tempXzqInfo.bShapeflag = true;                  
                }
            }

            List<long> TotalOids = new List<long>();
            // Union removes duplicate OIDs, so TotalOids holds each selected region once.
            TotalOids = xzqoids.Union(LineXzqOid).ToList();

            DebugTool.yDebugStr(string.Format("行政区图层拷贝,拷贝个数:{0}", TotalOids.Count));
            // Only the selected regions are copied into the temporary region class, and CurIDS
            // records which current regions they came from.
            AlterCommonOper.CopySfcls(lyrXzqInfo.CurSFCls, lyrXzqInfo.TmpSFCls, TotalOids);
            lyrXzqInfo.CurIDS = TotalOids;


            // Takes the boundary lines related to the copied regions into the temporary boundary
            // class, using the 0.0001 tolerance.
            AlterCommonOper.PickCur2Tmp(lyrXzqjxInfo.CurSFCls, lyrXzqjxInfo.TmpSFCls, lyrXzqInfo.TmpSFCls, "FILTER_REG_SEL_ARC", lyrXzqjxInfo.CurIDS, 0.0001);


            SFeatureCls sfclsDltbCur = AlterCommonOper.OpenTmpCls(lyrDltbInfo.CurSFCls);

            // New temporary line class with no attribute fields. It only receives the parcel
            // boundary lines used as split lines.
            SFeatureCls sfclsRegDLJX = BaseClsOper.bridadorOpenTempSFCls(GeomType.Lin, new Att.Fields(),ref dbTmp);

            
            DebugTool.yDebugStr("通过选出的行政区，找出行政区包含的地类图斑");


            // Fills the temporary parcel class with the current parcels whose regions intersect
            // the copied regions.
            AlterCommonOper.PickCur2Tmp(lyrDltbInfo.CurSFCls, sfclsDltbCur, lyrXzqInfo.TmpSFCls, "FILTER_REG_INT_REG");

            DebugTool.yDebugStr(string.Format("行政区筛选地类图斑结束,得到地类图斑{0}个", sfclsDltbCur.Count));


            // Extracts the boundary lines of those parcels into the temporary line class.
            Bridador.MGBaseSurvey.SurveyCommonOper.PickUpDljx(sfclsDltbCur, sfclsRegDLJX, true, false);

            // Splits the copied regions and their boundary lines along the parcel boundaries, so
            // each piece can take its values from one parcel.
            AlterCPlusOper.SplitRegAndArc(sfclsRegDLJX.Handle, lyrXzqInfo.TmpSFCls.Handle, lyrXzqjxInfo.TmpSFCls.Handle, IntPtr.Zero, 0.0001, true);
            // Maps a parcel field name to the region field that receives its value.
            Dictionary<string, string> dts = new Dictionary<string, string>();
            dts.Add("座落单位代码", "行政区代码");
            dts.Add("座落单位名称", "行政区名称");
            dts.Add("图斑面积", "控制面积");

            int n1 = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(lyrXzqInfo.TmpSFCls, "控制面积");
            //二调人为事件用修改后的地类图斑作为基准层，必须先将图斑相应的控制面积置为0
            
            Bridador.MGBaseSurvey.SurveyAttOper.bridadorSFClsAttSetBat(lyrXzqInfo.TmpSFCls.Handle, (short)n1, "0");
            
            // Runs after the control area is zeroed. A piece that no parcel label falls into
            // therefore keeps 0 rather than a stale area, and each piece that does takes its
            // parcel's code, name and area.
            AttSFClsToSFClsByLabel(sfclsDltbCur, lyrXzqInfo.TmpSFCls, dts);


            Dot dotLabel = null;
            Att.Record recDLXZQ = null;
            long i2 = 0;
            string strTmp = null;
            BaseDistributeNum distb = new BaseDistributeNum();
            Bridador.BaseDC.RegionTool regTool = new BaseDC.RegionTool();

            DebugTool.yDebugStr("合并生成的行政区");
            DebugTool.yDebugStr(string.Format("行政区:{0}", lyrXzqInfo.TmpSFCls.ClsName));
            DebugTool.yDebugStr(string.Format("行政区界线:{0}", lyrXzqjxInfo.TmpSFCls.ClsName));
            // Merges the split pieces again by the group and area fields, updating the temporary
            // boundary lines with them.
            AlterCPlusOper.UnionRegAndArcByAtt(lyrXzqInfo.TmpSFCls.Handle, null, lyrXzqjxInfo.TmpSFCls.Handle, IntPtr.Zero, 0.0001, this.strFldGrp, this.strFldArea);
 

            int n2 = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(lyrXzqjxInfo.TmpSFCls, "界线性质");
            // Every line in the temporary boundary class gets the same fixed value in this field,
            // before the boundary type is classified.
            Bridador.MGBaseSurvey.SurveyAttOper.bridadorSFClsAttSetBat(lyrXzqjxInfo.TmpSFCls.Handle, (short)n2, "600001");

            // Classifies each temporary boundary line by the region codes on its two sides. No
            // filter is given, so all lines are processed.
            DataPretreatXZJXAttGet0(lyrXzqInfo.CurSFCls, lyrXzqInfo.TmpSFCls, lyrXzqjxInfo.TmpSFCls, null);

            // The temporary parcel class is released only after every step that reads it has
            // finished.
            Bridador.BaseGisOper.BaseClsOper.bridadorFreeTempCls(sfclsDltbCur, dbTmp);
            Bridador.BaseGisOper.BaseClsOper.bridadorFreeTempCls(sfclsDltbCur, dbTmp);//删除临时地类图斑层

            return true;
        }

        /// <summary>
        /// Loads the two field names and the three fixed temporary layers. It fails when any layer,
        /// its temporary class or its current class is missing, or when either field name is empty.
        /// </summary>
        protected bool InitializedLayerInfo()
        {
            dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out this.strFldGrp);
            dicPar.TryGetValue(OPER_PARNAME.strUniAreaFld, out this.strFldArea);
            
            // Cleared here so a repeated call does not reuse the previous run's entries.
            dicXzqdm2TbOid = new Dictionary<string,TempXzqInfo>();
            lyrXzqInfo = mg_contextObj.GetTmpLayerInfo("行政区");
            lyrXzqjxInfo = mg_contextObj.GetTmpLayerInfo("行政区界线");
            lyrDltbInfo = mg_contextObj.GetTmpLayerInfo("地类图斑");

            if (lyrXzqInfo == null || lyrXzqInfo.TmpSFCls == null || lyrXzqInfo.CurSFCls == null)
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", "行政区"));
                
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", "行政区");
                return false;
            }

            if (lyrXzqjxInfo == null || lyrXzqjxInfo.TmpSFCls == null || lyrXzqjxInfo.CurSFCls == null)
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", "行政区界线"));
                
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", "行政区界线");
                return false;
            }

            if (lyrDltbInfo == null || lyrDltbInfo.TmpSFCls == null || lyrDltbInfo.CurSFCls == null)
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", "地类图斑"));
               
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", "地类图斑");
                return false;
            }

            // Empty field names also return false, but without setting strErrorContent.
            if (!String.IsNullOrEmpty(this.strFldGrp) && !String.IsNullOrEmpty(this.strFldArea) && lyrXzqInfo != null && lyrXzqjxInfo != null && lyrDltbInfo != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Groups current parcels by their full location code, without truncation, and sums their
        /// area. While any of the label point, region OID, code or control area is still unset, it
        /// locates a region from each parcel's label point to fill them. Later parcels only add
        /// area.
        /// </summary>
        private Dictionary<string, StuXzqInfo> GetDltbZldwdm2Oid(SFeatureCls sfclsDltb, SFeatureCls sfclsXzq)
        {
            long oid = 0;
            long lOidTmpXZQ = 0;
            object objValue = null;
            double dTmp = 0.0;
            MapGIS.GeoObjects.Geometry.IGeometry geo = null;
            MapGIS.GeoObjects.Geometry.GeoPolygon geoplg = null;
            MapGIS.GeoObjects.Geometry.Dot dotLabel = null;
            string zldwdm = null;
            string zldwmc = null;
            Att.Record recDLXZQ = null;

            StuXzqInfo xzqinfo = null;

            List<Dot> dots = new List<Dot>();

            Dictionary<string, StuXzqInfo> dicZldwdm2OidByLabel = new Dictionary<string, StuXzqInfo>();

            RecordSet rs = sfclsDltb.Select(new QueryDef());


            // Only current features (FROM_STATEID = 0) are read. The row's oid column is used
            // below to fetch each parcel's geometry.
            System.Data.DataTable dt = Bridador.BaseGisOper.BaseClsOper.bridadorClsToDataTable(sfclsDltb, true,
               new string[] { Bridador.BaseGisOper.FN_COMM_MG.strZldwdm, Bridador.BaseGisOper.FN_COMM_MG.strZldwmc, Bridador.BaseGisOper.FN_DLTB_MG.strTbmj, "FROM_STATEID" },
               "FROM_STATEID = 0 ");

            foreach (DataRow dr in dt.Rows)
            {
                lOidTmpXZQ = 0;
                zldwdm = dr[Bridador.BaseGisOper.FN_COMM_MG.strZldwdm].ToString();
                zldwmc = dr[Bridador.BaseGisOper.FN_COMM_MG.strZldwmc].ToString();

                oid = Convert.ToInt64(dr["oid"]);

                if (!dicZldwdm2OidByLabel.ContainsKey(zldwdm))
                {
                    xzqinfo = new StuXzqInfo();
                    dicZldwdm2OidByLabel.Add(zldwdm, xzqinfo);
                }
                else if (dicZldwdm2OidByLabel.ContainsKey(zldwdm))
                {
                    xzqinfo = dicZldwdm2OidByLabel[zldwdm];
                }

                // A DBNull area adds nothing to the sum.
                if (dr[Bridador.BaseGisOper.FN_DLTB_MG.strTbmj].GetType() != typeof(System.DBNull))
                {
                    dTmp = Convert.ToDouble(dr["图斑面积"]);
                    xzqinfo._dDltbArea += dTmp;
                }

                // Once all four values are set for a code, remaining parcels with that code skip
                // the geometry lookup.
                if (Math.Abs(xzqinfo._dXzqArea - 0.0) < 0.0001 || xzqinfo._labelPnt == null || xzqinfo._oldXzqoid.Count == 0 || string.IsNullOrEmpty(xzqinfo._strOldXzqdm))
                {
                    geo = sfclsDltb.GetGeometry(oid);
                    geoplg = geo as MapGIS.GeoObjects.Geometry.GeoPolygon;

                    dotLabel = geoplg.CaculateLabel();
                    lOidTmpXZQ = Bridador.BaseGisOper.BaseGeometryOper.DotSeekReg(dotLabel, sfclsXzq);

                    // A parcel whose label lies in no region still counted toward the area sum,
                    // but adds no region data.
                    if (lOidTmpXZQ <= 0)
                    {
                        continue;
                    }

                    recDLXZQ = sfclsXzq.GetAtt(lOidTmpXZQ);

                    if (xzqinfo._labelPnt == null)
                    {
                        xzqinfo._labelPnt = dotLabel;
                    }

                    if (!xzqinfo._oldXzqoid.Contains(lOidTmpXZQ))
                    {
                        xzqinfo._oldXzqoid.Add(lOidTmpXZQ);
                    }

                    if (string.IsNullOrEmpty(xzqinfo._strOldXzqdm))
                    {
                        // Indexing dicPar throws KeyNotFoundException if the strXzqCode key is
                        // absent.
                        objValue = recDLXZQ.get_FldVal(dicPar[OPER_PARNAME.strXzqCode]);
                        if (objValue != null)
                        {
                            xzqinfo._strOldXzqdm = objValue.ToString();
                        }
                    }

                    // The control area is taken once, from the first region found with a non-zero
                    // value.
                    if (Math.Abs(xzqinfo._dXzqArea - 0.0) < 0.0001)
                    {
                        objValue = recDLXZQ.get_FldVal(strFldArea);
                        if (objValue != null)
                        {
                            xzqinfo._dXzqArea = Convert.ToDouble(objValue);
                        }
                    }
                }
            }

            return dicZldwdm2OidByLabel;
        }
        /// <summary>
        /// Builds the per-code comparison data. Parcel areas are summed under the parcel location
        /// code, and region control areas are summed under the region code, with region OIDs
        /// collected. A code found on only one side keeps 0 for the other sum.
        /// </summary>
        private Dictionary<string, TempXzqInfo> GetDic_XZQDM_Info(SFeatureCls sfclsDltb, SFeatureCls sfclsXzq)
        {
            Dictionary<string, TempXzqInfo> dic = new Dictionary<string, TempXzqInfo>();

            QueryDef def = new QueryDef();
            def.CursorType = SetCursorType.UpdateCursor;
            // Only current features (FROM_STATEID = 0) are summed and compared, for the parcels and
            // the regions alike; features closed by earlier changes stay as they are.
            def.Filter = "FROM_STATEID = 0";
            RecordSet rs = sfclsDltb.Select(def);
            rs.MoveFirst();

            while (!rs.IsEOF)
            {
                Att.Record rec = rs.Att;
                string strXzqdmRec = rec.GetFldToStr(FN_COMM_MG.strZldwdm);
                if (strXzqdmRec == null)
                {
                    rs.MoveNext();
                    continue;
                }

                // Parcel codes are cut to 12 characters, so "110101001001007" is summed under
                // "110101001001".
                if (strXzqdmRec.Length > 12)
                {
                    strXzqdmRec = strXzqdmRec.Substring(0, 12);
                }

                TempXzqInfo temp = null;
                if (dic.ContainsKey(strXzqdmRec))
                {
                    dic.TryGetValue(strXzqdmRec, out temp);
                }
                else
                {
                    temp = new TempXzqInfo();
                    temp.strXzqdm = strXzqdmRec;
                }

                object objValue = rec.get_FldVal(FN_DLTB_MG.strTbmj);
                double dValue = Convert.ToDouble(objValue);
                temp.dDltbArea += dValue;
                dic[strXzqdmRec] = temp;
                rs.MoveNext();
            }
            // The same query definition, and so the same FROM_STATEID filter, is reused for the
            // regions.
            RecordSet rsXzq = sfclsXzq.Select(def);
            rsXzq.MoveFirst();

            while (!rsXzq.IsEOF)
            {
                Att.Record rec = rsXzq.Att;
                // Region codes are not truncated. A region code longer than 12 characters
                // therefore lands under a key no parcel sum is added to.
                string strXzqdmRec = rec.GetFldToStr(FN_XZQ_MG.strXzqdm);
                if (strXzqdmRec == null)
                {
                    rsXzq.MoveNext();
                    continue;
                }
                TempXzqInfo temp = null;
                if (dic.ContainsKey(strXzqdmRec))
                {
                    dic.TryGetValue(strXzqdmRec, out temp);
                }
                else
                {
                    temp = new TempXzqInfo();
                    temp.strXzqdm = strXzqdmRec;
                }

                object objValue = rec.get_FldVal(strFldArea);
                double dValue = Convert.ToDouble(objValue);
                temp.dXzqArea += dValue;

                if (!temp.XZQOids.Contains(rsXzq.CurrentID))
                {
                    temp.XZQOids.Add(rsXzq.CurrentID);
                }
                dic[strXzqdmRec] = temp;
                rsXzq.MoveNext();
            }

            return dic;
        }
        /// <summary>
        /// 根据sfclsFrom图元标注点所在的sfClsTo区，将对应字段的属性值赋给该区
        /// </summary>
        /// <param name="sfclsFrom"></param>
        /// <param name="sfClsTo"></param>
        /// <param name="dicFld"></param>
        /// <returns></returns>
        public static bool AttSFClsToSFClsByLabel(SFeatureCls sfclsFrom, SFeatureCls sfClsTo, Dictionary<string, string> dicFld)
        {
            DebugTool.yDebugStr("AttSFClsToSFClsByLabel");
            DebugTool.yDebugStr("sfclsFrom:" + sfclsFrom.ClsName);
            DebugTool.yDebugStr("sfclsTo:" + sfClsTo.ClsName);
            if (sfclsFrom == null || sfClsTo == null)
            {
                return false;
            }
            //字段序号从 from    to
            Dictionary<int, int> dicNoType = new Dictionary<int, int>();

            MapGIS.GeoObjects.Att.Fields fldsFrom = sfclsFrom.Fields;
            MapGIS.GeoObjects.Att.Fields fldsTo = sfClsTo.Fields;
            int nCountTmp = fldsTo.Count;

            // Pairs each source field whose name is a key of dicFld with the index of its mapped
            // field in the target. Names missing from either side are skipped.
            for (int i = 0; i < fldsFrom.Count; i++)
            {
                Att.Field pFld = fldsFrom.GetItem(i);
                string strName = pFld.FieldName;

                if (!dicFld.ContainsKey(strName))
                {
                    continue;
                }

                string strNameOrt = null;
                dicFld.TryGetValue(strName, out strNameOrt);

                int nNoCurr = BaseFldOper.bridadorGetFieldNo(sfClsTo, strNameOrt);
                if (nNoCurr < 0)
                {
                    continue;
                }
                // The key is the target index, so two source fields mapped to the same target name
                // make Add throw ArgumentException.
                dicNoType.Add(nNoCurr, i);
            }

            //源图层没有相应的字段，不需要赋值了
            if (dicNoType.Count <= 0)
                return false;

            QueryDef def = new QueryDef();
            def.CursorType = (SetCursorType.UpdateCursor);
            // Every source feature is visited. No filter is set.
            RecordSet prsLyr = sfclsFrom.Select(def);
            long oidTo = 0;
            long oid = 0;
            MapGIS.GeoObjects.Att.Record recFrom = null;
            MapGIS.GeoObjects.Att.Record recTo = null;
            Dot dotLabel = null;
            IGeometry geo = null;
            prsLyr.MoveFirst();
            while (!prsLyr.IsEOF)
            {
                oid = prsLyr.CurrentID;
                recFrom = prsLyr.Att;
                geo = prsLyr.Geometry;
                // Single polygons use their computed label point. Multi-polygons are logged and
                // skipped.
                if (geo is GeoPolygon)
                {
                    dotLabel = ((GeoPolygon)geo).CaculateLabel();
                }
                else if (geo is GeoPolygons)
                {
                    DebugTool.yDebugStr("图元" + oid + "为GeoPolygons");
                    prsLyr.MoveNext();
                    continue;
                }

                // The target feature is the region containing the source label point. When none
                // contains it the source feature is skipped.
                oidTo = Bridador.BaseGisOper.BaseGeometryOper.DotSeekReg(dotLabel, sfClsTo);


                if (oidTo <= 0)
                {
                    DebugTool.yDebugStr("图元" + oid + ",lOIDTo为0");
                    prsLyr.MoveNext();
                    continue;
                }
                recTo = sfClsTo.GetAtt(oidTo);


                if (recTo == null)
                {
                    DebugTool.yDebugStr("图元" + oid + ",rcdTo为空");
                    prsLyr.MoveNext();
                    continue;
                }

                int nNoTo = 0;
                int nNoFrom = 0;
                object value = null;
                // Values are assigned, not added. When several source labels fall in one target
                // feature, the last source processed wins.
                foreach (var item in dicNoType)
                {
                    nNoTo = item.Key;
                    nNoFrom = item.Value;
                    // 直接取属性值
                    value = recFrom.get_FldVal(nNoFrom);
                    // 将取出来的属性值设置到目标图层的属性中
                    recTo.set_FldVal(nNoTo, value);
                }

                // The first failed update stops the method with false, and earlier updates stay
                // written.
                if (!sfClsTo.UpdateAtt(oidTo, recTo))
                {
                    return false;
                }


                prsLyr.MoveNext();
            }


            return true;
        }

        /// <summary>
        /// 根据界线左右两侧行政区的代码给界线类型赋值
        /// </summary>
        /// <param name="sfclsXZQ"></param>
        /// <param name="sfclsXZQTmp"></param>
        /// <param name="sfclsXZQJX"></param>
        /// <returns></returns>
        private bool DataPretreatXZJXAttGet0(SFeatureCls sfclsXZQ, SFeatureCls sfclsXZQTmp, SFeatureCls sfclsXZQJX, string strCondition = null)
        {
            // Sets the type field of each boundary line from the codes of its left and right
            // regions. It prefers the temporary region piece on each side and falls back to the
            // current region.
            if (sfclsXZQ == null || sfclsXZQJX == null || sfclsXZQTmp == null)
                return false;

            // Both the type field on the lines and the code field on the current regions must
            // exist, or nothing is changed.
            int nNoType = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfclsXZQJX, "界线类型");
            if (nNoType < 0)
                return false;

            int nNoXzqdm = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfclsXZQ, "行政区代码");
            if (nNoXzqdm < 0)
                return false;

            // Spatial indexes over both region classes, used to find the regions on each side of a
            // line.
            RegIndex indexCur = new RegIndex(sfclsXZQ);

            RegIndex indexTmp = new RegIndex(sfclsXZQTmp);

            QueryDef def = new QueryDef();
            def.CursorType = SetCursorType.UpdateCursor;
            // A null strCondition selects every line.
            def.Filter = strCondition;

            RecordSet prs = sfclsXZQJX.Select(def);
            if (prs == null)
            {
                return true;
            }
            Att.Record recCur = null;
            Att.Record recL = null;
            Att.Record recR = null;
            string str1 = null;
            string str2 = null;
            MapGIS.GeoObjects.Geometry.IGeometry geo = null;

            long oidNew = 0;
            prs.MoveFirst();//将游标移动到第一位
            while (!prs.IsEOF)
            {
                oidNew = prs.CurrentID;
                recCur = prs.Att;
                geo = prs.Geometry;
                // Only GeoVarLine features are classified. Other geometries keep their attributes.
                if (!(geo is GeoVarLine))//非弧段图元
                {
                    prs.MoveNext();
                    continue;
                }
                GeoVarLine geoArc = geo as GeoVarLine;
                Dots dots = geoArc.Get2Dots();


                long lOidL = 0, lOidR = 0;
                long tmpOidL = 0, tmpOidR = 0;
                //获得左右区OID
                indexCur.GetLinLRReg(dots, ref lOidL, ref lOidR, 0, 0.0001);
                // The temporary index is queried separately, because its pieces take precedence
                // when reading attributes below.
                indexTmp.GetLinLRReg(dots, ref tmpOidL, ref tmpOidR, 0, 0.0001);

                //图框和公里格网线
                if (lOidL <= 0 || lOidR <= 0)
                {
                    // The decision to skip comparison uses only the current regions. A line
                    // without a current region on both sides gets this fixed type even if
                    // temporary pieces are found.
                    recCur.set_FldVal(nNoType, "650200");
                    sfclsXZQJX.UpdateAtt(oidNew, recCur);
                    prs.MoveNext();
                    continue;
                }

                // A temporary piece found on a side supplies that side's attributes, and otherwise
                // the current region does.
                if (tmpOidL > 0)
                {
                    recL = sfclsXZQTmp.GetAtt(tmpOidL);
                }
                else
                {
                    recL = sfclsXZQ.GetAtt(lOidL);
                }

                if (tmpOidR > 0)
                {
                    recR = sfclsXZQTmp.GetAtt(tmpOidR);
                }
                else
                {
                    recR = sfclsXZQ.GetAtt(lOidR);
                }

                str1 = recL.GetFldToStr(FN_XZQ_MG.strXzqdm);
                str2 = recR.GetFldToStr(FN_XZQ_MG.strXzqdm);

                // Codes shorter than 12 characters cannot be compared by prefix, so the boundary
                // type is cleared rather than guessed. A null code from GetFldToStr is treated the
                // same way.
                if (str1 == null || str2 == null || str1.Length < 12 || str2.Length < 12)
                {
                    recCur.set_FldVal(nNoType, "");
                    sfclsXZQJX.UpdateAtt(oidNew, recCur);
                    prs.MoveNext();
                    continue;
                }

                // With "110101001001" and "110101002003" the first 12 and the first 9 characters
                // differ, giving "660200". With "110101001001" and "110101001002" only the
                // 12-character prefixes differ, giving "670500".
                if (str1.Substring(0, 12) != str2.Substring(0, 12))//跨区
                {
                    if (str1.Substring(0, 9) != str2.Substring(0, 9))//跨市
                    {
                        recCur.set_FldVal(nNoType, "660200");
                        sfclsXZQJX.UpdateAtt(oidNew, recCur);
                        prs.MoveNext();
                        continue;
                    }
                    else//跨区
                    {
                        recCur.set_FldVal(nNoType, "670500");
                        sfclsXZQJX.UpdateAtt(oidNew, recCur);
                        prs.MoveNext();
                        continue;
                    }
                }
                else
                {
                    // Sides sharing the 12-character prefix get an empty type, replacing any
                    // earlier value.
                    recCur.set_FldVal(nNoType, "");
                    sfclsXZQJX.UpdateAtt(oidNew, recCur);
                }

                prs.MoveNext();
            }

            return true;

        }
    }

    public class AO_MG_ClearState
    {


    }
}
