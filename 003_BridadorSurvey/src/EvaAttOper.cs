/*
 * Assigns evaluation-index values to the features of a target simple feature class, using factor
 * layers. The list form of UpdateFldValAuto overlays the target with each entry's factor class
 * into a temporary class. It then does one of two things. It can area-weight grades back onto the
 * original features through GetMaxOID, IniGDHBLst, SumPJZB and SetDesSfclsPJZB, which share one
 * OID-indexed StruPJZBEva array. Or it can replace the target's features with the split overlay
 * pieces through CalSFclsGDHBZYByBreak. The single-entry UpdateFldValAuto instead takes each
 * feature's label point and copies the factor value of the region that contains it, and
 * CheckPJYZField confirms beforehand that every factor layer and field can be found in the current
 * map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;


using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;

using MapGIS.GeoMap;

using Bridador.BaseOper;
using Bridador.BaseGisOper;
using DevExpress.XtraEditors;
using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.Survey
{
    public class EvaAttOper
    {
        /// <summary>
        /// One evaluation entry: the index field written on the target class (StrPJZB), a code, the
        /// factor layer name (StrPJYZTC), the factor field (StrPJYZTCMRZD), and an optional factor
        /// class that, when set, is used instead of looking the layer up by name.
        /// </summary>
        public class EvalTaget
        {


            private string _strPJZB      = "";
            private string _strPJZBDM    = "";
            private string _strPJYZTC    = "";
            /// <summary>
            /// Not set by the constructor; while it stays null, both UpdateFldValAuto overloads
            /// look the factor class up by StrPJYZTC.
            /// </summary>
            private SFeatureCls _sfclsPJYZ = null;
            private string _strPJYZTCMRZD = ""   ;
            private List<string> _arrStrFldNames = new List<string>();

            public EvalTaget(string strPJZB, string strPJZBDM, string strPJYZTC, string strPJYZTCMRZD, List<string> arrStrFldNames)
            {
                _strPJZB = strPJZB;
                _strPJZBDM = strPJZBDM;
                _strPJYZTC = strPJYZTC;
                _strPJYZTCMRZD = strPJYZTCMRZD;
                // The caller's list reference is stored as is, so later changes to that list are
                // seen through ArrStrFldNames.
                _arrStrFldNames = arrStrFldNames;
            }

            public string StrPJZB
            {
                get { return _strPJZB; }
                set { _strPJZB = value; }
            }

            public string StrPJZBDM
            {
                get { return _strPJZBDM; }
                set { _strPJZBDM = value; }
            }

            public string StrPJYZTC
            {
                get { return _strPJYZTC; }
                set { _strPJYZTC = value; }
            }

            public string StrPJYZTCMRZD
            {
                get { return _strPJYZTCMRZD; }
                set { _strPJYZTCMRZD = value; }
            }

            public List<string> ArrStrFldNames
            {
                get { return _arrStrFldNames; }
                set { _arrStrFldNames = value; }
            }

            public SFeatureCls SFClsPJYZ
            {
                get { return _sfclsPJYZ; }
                set { _sfclsPJYZ = value; }
            }
        }

        /// <summary>
        /// 对线或者面图层中的指定评价指标属性字段赋值
        /// </summary>
        /// <param name="sfclsCur"></param>
        /// <param name="arrEvalTagets"></param>
        /// <param name="bBreak"></param>
        public static void UpdateFldValAuto(SFeatureCls sfclsCur, List<EvalTaget> arrEvalTagets, bool bBreak = false)
        {           
            DebugTool.yDebugStr("开始评价指标自动标注");

            // Null inputs end the run silently; a missing current map is reported, since factor
            // classes may have to be looked up in it.
            if (sfclsCur == null || arrEvalTagets == null) { return; }
            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map == null) { XtraMessageBox.Show("获取当前地图失败"); return; }

            // One analyzer and one option set serve every entry; the progress bar is hidden and
            // the tolerance is fixed at 0.0001.
            SpatialAnalysis sAnalysis = new SpatialAnalysis();
            sAnalysis.Tolerance = 0.0001;
            sAnalysis.ShowBar = false;

            SPOverlayOption opt = new SPOverlayOption();
            // Intersect overlay with joined attributes, so each result piece carries fields from
            // both inputs; the later steps read GIS_FID_Class1, mpArea and the factor field from
            // these pieces.
            opt.OverlayType = OverlayType.OverlayIntersect;
            opt.AttOptType = OverlayAttOptType.OverlayAttJoin;
            opt.InfoOptType = OverlayInfoOptType.OverlayUnionInfo;

            string strPJZB       = "";
            string strPJYZTC     = "";
            string strPJYZTCMRZD = "";

            SFeatureCls sfclsPJYZ = null;
            SFeatureCls sfclsResult = null;


            // iIndex counts processed entries from 1 and iSize is the number of entries.
            int iIndex = 0;
            int iSize = arrEvalTagets.Count;
            foreach (EvalTaget evalTaget in arrEvalTagets)
            {
                
                iIndex = iIndex + 1;

                strPJZB = evalTaget.StrPJZB;
                strPJYZTC = evalTaget.StrPJYZTC;
                strPJYZTCMRZD = evalTaget.StrPJYZTCMRZD;
                string strLoopName = strPJYZTCMRZD;
                int iLoop = 0;
                // The field name read from the result is the first of name, name0, name1, ... that
                // sfclsCur does not already have. For "ZLDJ" with "ZLDJ" present, "ZLDJ0" is tried
                // next. SumPJZB treats "ZLDJ" followed only by digits as "ZLDJ", so it keeps its
                // area-weighted branch.
                while (sfclsCur.Fields.GetItem(strPJYZTCMRZD) != null)
                {
                    strPJYZTCMRZD = strLoopName + iLoop.ToString();
                    iLoop++;
                }

                DebugTool.yDebugStr(string.Format("开始自动标注字段{0}", strPJZB));
                // A factor class attached to the entry takes precedence over a lookup by layer
                // name in the current map.
                if (evalTaget.SFClsPJYZ == null)
                {
                    sfclsPJYZ = BaseMapOper.bridadorMapGetsfcls(map, strPJYZTC);
                }
                else
                {
                    sfclsPJYZ = evalTaget.SFClsPJYZ;
                }

                DataBase dataBase = null;
                // The temporary class is built from sfclsCur and receives the overlay output;
                // dataBase is filled by the call and is needed to free it. If it cannot be opened,
                // this entry is skipped.
                IVectorCls tmpCls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsCur, ref dataBase);
                if (tmpCls == null)
                {
                    continue;
                }

                sfclsResult = tmpCls as SFeatureCls;
                string strStatus = "叠加分析：" + sfclsCur.ClsName + "，" + strPJYZTC;
                // The status text is also published in the process environment variable
                // ThreadStatus.
                System.Environment.SetEnvironmentVariable("ThreadStatus", strStatus);
                DebugTool.yDebugStr(strStatus);
                sAnalysis.SP_OverLay(sfclsCur, sfclsPJYZ, sfclsResult, opt);
                // A null result ends the whole run at once, leaving the remaining entries
                // unprocessed.
                if (sfclsResult == null)
                {
                    DebugTool.yDebugStr("叠加结果为空,自动标注失败");
                    return;
                }
                DebugTool.yDebugStr(string.Format("结束叠加分析,获得临时结果层有{0}个图元", sfclsResult.Count));
               
                // Break mode rebuilds sfclsCur from the overlay pieces. Otherwise each original
                // feature keeps its geometry and gets one grade computed from its pieces.
                if (bBreak)
                {
                    if (iIndex == iSize)
                    {
                        CalSFclsGDHBZYByBreak(sfclsCur, sfclsResult, strPJZB, strPJYZTCMRZD);
                    }
                    else
                    {
                        CalSFclsGDHBZYByBreak(sfclsCur, sfclsResult, strPJZB, strPJYZTCMRZD);
                    }
                }
                else
                {
                    CalSFclsGDHBZYEx(sfclsCur, sfclsResult, strPJZB, strPJYZTCMRZD);
                }

                // The temporary class is freed after each entry, so every overlay writes into a
                // fresh one.
                if (sfclsResult != null)
                {
                    BaseClsOper.bridadorFreeTempCls(sfclsResult, dataBase);
                }

            }
            if (sAnalysis != null)
            {
                sAnalysis.Dispose();
            }

        }


       

        #region 以面积加权的方式赋值

        /// <summary>
        /// 以面积加权的方式赋值
        /// </summary>
        /// <param name="sfclsGDHBZY"></param>
        /// <param name="sfclsResult"></param>
        /// <param name="strPJZB"></param>
        /// <param name="strMRZD"></param>
        /// <returns></returns>
        static private bool CalSFclsGDHBZYEx(
            SFeatureCls sfclsGDHBZY,
            SFeatureCls sfclsResult,
            string strPJZB,
            string strMRZD)
        {
            if (sfclsGDHBZY == null || sfclsResult == null ||
                strPJZB == null || strMRZD == null)
            {
                return false;
            }
            // Accumulator slots are indexed directly by OID, so the array must reach the largest
            // OID. With max OID 5 it has 7 slots (0 to 6), and slot 0's lCount records that
            // maximum.
            long lCount = GetMaxOID(sfclsGDHBZY);
            StruPJZBEva[] arrPJZBEvaGDHB = new StruPJZBEva[lCount + 2];
            arrPJZBEvaGDHB[0].lCount = lCount;

            // Order matters: the slots start zeroed, mpArea is loaded, grades are accumulated from
            // the overlay pieces, and only then are the rounded values written back.
            IniGDHBLst(ref arrPJZBEvaGDHB, sfclsGDHBZY);

            SumPJZB(sfclsResult, ref arrPJZBEvaGDHB, strMRZD);
            SetDesSfclsPJZB(sfclsGDHBZY, arrPJZBEvaGDHB, strPJZB);
            return true;
        }
        /// <summary>
        /// Per-OID accumulator. dPJZB is the running grade, dSumArea the piece area counted so far,
        /// and dmpArea the feature's own mpArea; only slot 0's lCount is set, to the max OID.
        /// </summary>
        public struct StruPJZBEva
        {
            public long lCount;
            public double dPJZB;
            public double dSumArea;
            public double dmpArea;
        }

        #endregion
        #region 获得要素类最大OID和最小OID

        public static long GetMaxOID(SFeatureCls sfCls)
        {
            // Scans every record with a read-only cursor and keeps the largest CurrentID. It
            // returns -1 for a null class or a null or empty selection, and a record whose ID read
            // throws is skipped.
            if (sfCls == null)
            {
                return -1;
            }

            QueryDef queryDef = new QueryDef();

            queryDef.CursorType = SetCursorType.CursorReadOnly;

            RecordSet recordSet = sfCls.Select(queryDef);

            long lmaxOID = -1;
            long lOID = 0;
            if (recordSet == null || recordSet.Count == 0)
            {
                return -1;
            }

            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                try
                {
                    lOID = recordSet.CurrentID;
                    lmaxOID = Math.Max(lOID, lmaxOID);
                }
                catch
                {

                }
                recordSet.MoveNext();
            }

            return lmaxOID;

        }

        #endregion
        #region 根据目标线层的面积指标数组生成指标单元值

        /// <summary>
        /// 根据目标线层的面积指标数组生成指标单元值,
        /// </summary>
        /// <param name="sfCls"></param>
        /// <param name="arrPjzbEvaGDHB"></param>
        /// <param name="strPJZB"></param>
        /// <returns></returns>
        public static bool SetDesSfclsPJZB(SFeatureCls sfCls, StruPJZBEva[] arrPjzbEvaGDHB, string strPJZB)
        {
            // Writes each feature's accumulated grade into strPJZB as text. A feature that no
            // counted piece reached keeps dPJZB 0 and gets "0".
            if (sfCls == null || arrPjzbEvaGDHB == null || strPJZB == null)
            {
                return false;
            }

            QueryDef queryDef = new QueryDef();

            // An update cursor is requested because every visited record is rewritten through
            // UpdateAtt.
            queryDef.CursorType = SetCursorType.CursorUpdate;

            RecordSet recordSet = sfCls.Select(queryDef);

            if (recordSet == null || recordSet.Count == 0)
            {
                return false;
            }
            MapGIS.GeoObjects.Att.Record att = null;
            long lOID = 0;
            int iAreaGrade = 0;
            string strAreaGrade = "";

            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                lOID = recordSet.CurrentID;
                att = recordSet.Att;
                // Math.Round uses round-half-to-even by default, so 4.5 becomes "4" and 3.5
                // becomes "4".
                iAreaGrade = (int)Math.Round(arrPjzbEvaGDHB[lOID].dPJZB);
                strAreaGrade = iAreaGrade.ToString();
                att.set_FldVal(strPJZB, strAreaGrade);
                sfCls.UpdateAtt(lOID, att);
                recordSet.MoveNext();
            }
            return true;
        }

        #endregion

        #region 初始化MPArea

        /// <summary>
        /// Copies each feature's mpArea into dmpArea of the slot at its OID; a feature whose mpArea
        /// is null leaves that slot at 0.
        /// </summary>
        private static bool IniGDHBLst(ref StruPJZBEva[] arrPjzbEvaGDHB, SFeatureCls sfClsGDHB)
        {
            if (arrPjzbEvaGDHB == null || sfClsGDHB == null)
            {
                return false;
            }

            QueryDef queryDef = new QueryDef();

            RecordSet recordSet = null;
            MapGIS.GeoObjects.Att.Record att = null;
            long lOID = 0;

            queryDef.CursorType = SetCursorType.CursorReadOnly;

            recordSet = sfClsGDHB.Select(queryDef);
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                lOID = recordSet.CurrentID;
                att = recordSet.Att;
                object o = att.get_FldVal("mpArea");
                if (o == null)
                {
                    recordSet.MoveNext();
                    continue;
                }
                arrPjzbEvaGDHB[lOID].dmpArea = Convert.ToDouble(o);
                recordSet.MoveNext();
            }
            return true;
        }

        #endregion

        #region 计算单个目标线层的评价指标值

        private static bool SumPJZB(SFeatureCls sfClsOvly, ref StruPJZBEva[] arrPjzbEvaGDHB, string strMRZD)
        {
            if (sfClsOvly == null || arrPjzbEvaGDHB == null || strMRZD == null)
            {
                return false;
            }

            QueryDef queryDef = new QueryDef();
            RecordSet recordSet = null;
            MapGIS.GeoObjects.Att.Record att = null;
            long lOID = 0;
            long lOlapID = 0;
            double dArea = 0;
            queryDef.CursorType = SetCursorType.CursorReadOnly;
            recordSet = sfClsOvly.Select(queryDef);
            // This field on an overlay piece is used as the OID of the target feature the piece
            // belongs to, and so selects the accumulator slot.
            string strOlpaID = "GIS_FID_Class1";
            // "ZLDJ" and the suffixed names "ZLDJ0", "ZLDJ1", ... take the area-weighted branch.
            bool bAreaWeighted = strMRZD.StartsWith("ZLDJ", StringComparison.Ordinal) && strMRZD.Substring(4).All(char.IsDigit);
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                lOID = recordSet.CurrentID;

                att = recordSet.Att;
                lOlapID = 0;
                // A piece whose source ID is missing or cannot be parsed as a long adds nothing.
                try
                {
                    lOlapID = long.Parse(att.get_FldVal(strOlpaID).ToString());
                }
                catch
                {
                    recordSet.MoveNext();
                    continue;
                }

                int iGrade = 0;
                dArea = 0;
                // Both the grade and the piece's mpArea must convert, or the piece is skipped; a
                // null grade converts to 0 and is dropped by the check below.
                try
                {
                    iGrade = Convert.ToInt32(att.get_FldVal(strMRZD));
                    dArea = Convert.ToDouble(att.get_FldVal("mpArea"));
                }
                catch
                {
                    recordSet.MoveNext();
                    continue;
                }
                if (iGrade < 1)
                {
                    recordSet.MoveNext();
                    continue;
                }


                // Running area-weighted mean. A first piece of area 10 at grade 3 gives (0*0 +
                // 10*3) / 10 = 3 with sum 10. A second piece of area 30 at grade 5 gives (10*3 +
                // 30*5) / 40 = 4.5 with sum 40.
                if (bAreaWeighted)
                {
                    arrPjzbEvaGDHB[lOlapID].dPJZB = ((arrPjzbEvaGDHB[lOlapID].dSumArea * arrPjzbEvaGDHB[lOlapID].dPJZB)+ (dArea * iGrade)) /(arrPjzbEvaGDHB[lOlapID].dSumArea + dArea);
                    arrPjzbEvaGDHB[lOlapID].dSumArea += dArea;

                }
                else
                {
                    // In the other branch the grade of the largest piece wins. A later piece must
                    // be strictly larger, so on equal areas the earlier one stays, and zero-area
                    // pieces never set a grade.
                    if (arrPjzbEvaGDHB[lOlapID].dSumArea < dArea)
                    {
                        arrPjzbEvaGDHB[lOlapID].dPJZB = Convert.ToDouble(iGrade);
                        arrPjzbEvaGDHB[lOlapID].dSumArea = dArea;
                    }
                }
                recordSet.MoveNext();

            }

            return true;
        }

        #endregion

        #region 整理评价指标字段的属性值
        /// <summary>
        /// Returns the value unchanged, or null for null; strPJZB is not consulted.
        /// </summary>
        private static string PreTreatPJZB(string strOrgPjzbVal, string strPJZB)
        {
            if (strOrgPjzbVal == null)
            {
                return null;
            }

            string strRetVal = strOrgPjzbVal;


            return strRetVal;
        }

        #endregion

        #region 以面积加权的方式赋值

        /// <summary>
        /// 以面积加权的方式赋值
        /// </summary>
        /// <param name="sfclsGDHBZY"></param>
        /// <param name="sfclsResult"></param>
        /// <param name="strPJZB"></param>
        /// <param name="strMRZD"></param>
        /// <returns></returns>
        static private bool CalSFclsGDHBZY(SFeatureCls sfclsGDHBZY, SFeatureCls sfclsResult, string strPJZB, string strMRZD)
        {
            if (sfclsGDHBZY == null || sfclsResult == null ||
                string.IsNullOrEmpty(strPJZB) || string.IsNullOrEmpty(strMRZD))
            {
                return false;
            }

            DebugTool.yDebugStr("更新耕地后备资源层(面积加权)");

            // For each original feature, this sums pieceArea / originalArea * grade over the
            // overlay pieces whose OLDOID equals its ID. For example, mpArea 100 with pieces of 60
            // at grade 2 and 40 at grade 3 gives 1.2 + 1.2 = 2.4, written as "2".
            int iGrade = 0;
            long lID = 0;
            int iFinalGrade = 0;
            string strFinalGrade = "";
            double dTotalArea = 0;


            QueryDef queryDef = new QueryDef();

            queryDef.CursorType = SetCursorType.CursorUpdate;
            queryDef.Filter = null;

            RecordSet mainSet = sfclsGDHBZY.Select(queryDef);

            if (mainSet == null || mainSet.Count == 0)
            {
                return false;
            }


            MapGIS.GeoObjects.Att.Record mainAtt = null;

            double dOldArea = 0;

            QueryDef queryDef2 = new QueryDef();
            queryDef2.CursorType = SetCursorType.CursorUpdate;

            RecordSet subSet = null;
            MapGIS.GeoObjects.Att.Record att = null;

            mainSet.MoveFirst();

            while (!mainSet.IsEOF)
            {
                dTotalArea = 0;

                lID = mainSet.CurrentID;

                mainAtt = mainSet.Att;

                // The feature's own mpArea is the divisor for every piece share, so a zero value
                // makes the shares infinite or NaN.
                dOldArea = Convert.ToDouble(mainAtt.get_Item("mpArea"));

                // The ID is quoted inside the filter, comparing OLDOID to a text literal.
                queryDef2.Filter = string.Format("OLDOID = '{0}'", lID);

                subSet = sfclsResult.Select(queryDef2);
                if (subSet == null)
                {
                    mainSet.MoveNext();
                    continue;
                }

                subSet.MoveFirst();

                while (!subSet.IsEOF)
                {
                    att = subSet.Att;
                    if (att == null)
                    {
                        subSet.MoveNext();
                        continue;
                    }
                    try
                    {
                        iGrade = Convert.ToInt32(att.get_Item(strMRZD));
                        dTotalArea += Convert.ToDouble(att.get_Item("mpArea")) / dOldArea * iGrade;
                    }
                    catch
                    {
                        DebugTool.yDebugStr(string.Format("图元{0}所所在的{1}图层图元评价因子字段不为整数，存在错误", lID, strPJZB));
                        subSet.MoveNext();
                        continue;
                    }

                    subSet.MoveNext();
                }

                subSet.Dispose();

                // A negative total is logged and not written; the feature keeps its previous
                // value.
                if (dTotalArea >= 0)
                {
                    iFinalGrade = Convert.ToInt32(Math.Round(dTotalArea));
                    strFinalGrade = iFinalGrade.ToString();
                    mainAtt.set_FldVal(strPJZB, strFinalGrade);
                    sfclsGDHBZY.UpdateAtt(lID, mainAtt);
                }

                else
                {
                    DebugTool.yDebugStr(string.Format("计算图元{0}的指标值为{1},存在错误", lID, dTotalArea));
                }

                mainSet.MoveNext();

            }

            return true;
        }


        #endregion
        #region 以面积加权的方式赋值

        /// <summary>
        /// 以面积加权的方式赋值
        /// </summary>
        /// <param name="sfclsGDHBZY"></param>
        /// <param name="sfclsResult"></param>
        /// <param name="strPJZB"></param>
        /// <param name="strMRZD"></param>
        /// <returns></returns>
        static private bool CalSFclsGDHBZYByBreak(SFeatureCls sfclsGDHBZY, SFeatureCls sfclsResult,
            string strPJZB, string strMRZD)
        {
            if (sfclsGDHBZY == null || sfclsResult == null ||
                string.IsNullOrEmpty(strPJZB) || string.IsNullOrEmpty(strMRZD))
            {
                return false;
            }

            try
            {
                DebugTool.yDebugStr("更新耕地后备资源层(打断图斑)");



                // Two phases: copy the factor value into strPJZB on every overlay piece, then
                // replace all features of sfclsGDHBZY with the pieces that came from it.
                long lID = 0;
                string strFinalGrade = "";


                QueryDef queryDef = new QueryDef();

                queryDef.CursorType = SetCursorType.CursorUpdate;

                RecordSet queryResultSet = sfclsResult.Select(queryDef);

                MapGIS.GeoObjects.Att.Record att = null;

                if (queryResultSet == null || queryResultSet.Count == 0)
                {
                    return false;
                }

                queryResultSet.MoveFirst();
                DebugTool.yDebugStr(string.Format("遍历结果简单要素类,为字段{0}赋值",strPJZB));
                while (!queryResultSet.IsEOF)
                {
                    // A piece whose factor field is null is written as "0".
                    strFinalGrade = "0";
                    lID = queryResultSet.CurrentID;
                    att = queryResultSet.Att;
                    try
                    {
                        if (att.get_Item(strMRZD) != null)
                        {
                            strFinalGrade = att.get_Item(strMRZD).ToString();
                        }
                        att.set_FldVal(strPJZB, strFinalGrade);  

                        sfclsResult.UpdateAtt(lID, att);
                    }
                    catch
                    {
                        // When a piece cannot be updated, its 标识码 value is logged to identify it,
                        // and the loop moves on.
                        string strMRZB = "";

                        object o = att.get_Item("标识码");
                        if (o != null)
                        {
                            strMRZB = o.ToString();
                        }
                        DebugTool.yDebugStr(string.Format("评价指标字段{0}中有不合法值，对应耕地后备图斑图元的标识码为{1},", strMRZD, strMRZB));
                        queryResultSet.MoveNext();
                        continue;
                    }

                    queryResultSet.MoveNext();
                }
                DebugTool.yDebugStr("从叠加结果筛选耕地后备资源图斑");
                // Reuses the same query with a filter, keeping only pieces that carry a
                // GIS_FID_Class1 value.
                queryDef.Filter = "GIS_FID_Class1 IS NOT NULL";

                RecordSet desRecordSet = sfclsResult.Select(queryDef);
                // With no matching pieces this returns false before anything is cleared, so the
                // target keeps its features.
                if (desRecordSet == null || desRecordSet.Count == 0)
                {
                    return false;
                }
                DebugTool.yDebugStr("清空耕地后备资源图斑");
                // Clear and then Append. After a successful clear, the target holds only the
                // pieces that have attributes, geometry and info; pieces missing any of these are
                // dropped.
                bool bClear = sfclsGDHBZY.Clear();
                if (bClear)
                {
                    DebugTool.yDebugStr("从叠加结果添加选择集到耕地后备资源图斑");
                    MapGIS.GeoObjects.Att.Record att1              = null ;
                    MapGIS.GeoObjects.Geometry.IGeometry geometry1 = null ;
                    MapGIS.GeoObjects.Info.GeomInfo info1          = null ;


                    desRecordSet.MoveFirst();
                    while (!desRecordSet.IsEOF)
                    {
                        att1      = desRecordSet.Att;
                        geometry1 = desRecordSet.Geometry;
                        info1     = desRecordSet.Info;
                        if (att1 == null || geometry1 == null || info1 == null)
                        {
                            desRecordSet.MoveNext();
                            continue;
                        }


                        sfclsGDHBZY.Append(geometry1, att1, info1);
                        desRecordSet.MoveNext();
                    }
                    DebugTool.yDebugStr("从叠加结果添加选择集到耕地后备资源图斑完成");

                    return true;
                }
                else
                {
                    DebugTool.yDebugStr("清空耕地后备资源图斑失败");
                }

                return false;
            }
            catch(Exception e)
            {
                // Any exception is logged and reported as false; one thrown after Clear leaves the
                // target holding only the pieces appended so far.
                DebugTool.yDebugStr(e.ToString());
                return false;
            }
        }


        #endregion


        /// <summary>
        /// 检查评价指标赋值字段是否存在
        /// </summary>
        /// <param name="arrEvalTagets"></param>
        /// <returns></returns>
        static public bool CheckPJYZField(List<EvalTaget> arrEvalTagets)
        {
            // A null or empty list gives false, and so does the first entry whose layer is not
            // found in the current map or lacks the factor field, after a message to the user.
            // Otherwise the result is true.
            if (arrEvalTagets == null || arrEvalTagets.Count == 0)
            {
                return false;
            }

            Map map = BaseGlobalOper.bridadorGetCurMap();
            bool bResult = true; ;
            foreach (EvalTaget evalTaget in arrEvalTagets)
            {
                string strPJYZTC = evalTaget.StrPJYZTC;
                string strPJYZTCMRZD = evalTaget.StrPJYZTCMRZD;

                SFeatureCls sfclsPJYZ = BaseMapOper.bridadorMapGetsfcls(map, strPJYZTC);

                if (sfclsPJYZ == null)
                {
                    XtraMessageBox.Show(string.Format("未成功获取图层{0}的简单要素类", strPJYZTC, strPJYZTCMRZD));
                    return false;
                }
                if (sfclsPJYZ.Fields.GetItem(strPJYZTCMRZD) == null)
                {
                    XtraMessageBox.Show(string.Format("图层{0}缺少{1}字段", strPJYZTC, strPJYZTCMRZD));
                    return false;
                }


            }
            return bResult;
        }

        /// <summary>
        /// 自动根据字段名字给耕地后备图斑赋值
        /// </summary>
        /// <param name="sfclsDes"></param>
        /// <param name="evalTaget"></param>
        /// <returns></returns>
        static public bool UpdateFldValAuto(SFeatureCls sfclsDes, EvalTaget evalTaget)
        {

            if (sfclsDes == null || evalTaget == null)
            {
                return false;
            }

            // A factor class attached to the entry is preferred to looking the layer up by name in
            // the current map.
            SFeatureCls sfclsPJYZ = null;
            if (evalTaget.SFClsPJYZ != null)
            {
                sfclsPJYZ = evalTaget.SFClsPJYZ;
            }
            else
            {
                sfclsPJYZ = BaseGlobalOper.bridadorMapCurGetSfcls(evalTaget.StrPJYZTC);
            }

            if (sfclsPJYZ == null)
            {
                return false;
            }


            string strPJYZTCMRZD = evalTaget.StrPJYZTCMRZD;
            string strPJZB = evalTaget.StrPJZB;

            DebugTool.yDebugStr(string.Format("评价指标赋值(label点法):{0}", strPJZB));
            System.Environment.SetEnvironmentVariable("ThreadStatus", string.Format("自动标注字段:{0}", strPJZB));

            // A region index over the factor class lets each label point be matched to the factor
            // region that contains it.
            RegIndex pRegIndex = new RegIndex(sfclsPJYZ);

            QueryDef queryDef = new QueryDef();

            queryDef.CursorType = SetCursorType.CursorUpdate;

            RecordSet recordSet = sfclsDes.Select(queryDef);

            long lIDSrc = 0;            //  原图层图元ID

            long lIDRegResult = 0;

            MapGIS.GeoObjects.Att.Record attSrc = null;               // 原图层图元属性
            MapGIS.GeoObjects.Att.Record attRegResult = null;         // 评价因子区所得属性
            MapGIS.GeoObjects.Geometry.Dot geoPtSrc = null;           // 原图层图元lable点几何对象

            string strRegResult = null;                             // 评价因子区属性值

            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                lIDSrc = recordSet.CurrentID;

                // Records with an OID of zero or below are skipped.
                if (lIDSrc <= 0)
                {
                    recordSet.MoveNext();
                    continue;
                }

                // The feature's label point is returned through geoPtSrc by reference.
                BaseGeometryOper.bridadorSFClsGetLabel(sfclsDes, lIDSrc, ref geoPtSrc);

                //获取原始图元的label
                if (geoPtSrc == null)
                {
                    recordSet.MoveNext();
                    continue;
                }
                attSrc = recordSet.Att;
                // SeekReg gives the ID of the factor region containing the point; zero or below
                // means no region was found.
                lIDRegResult = pRegIndex.SeekReg(geoPtSrc);

                if (lIDRegResult <= 0)
                {
                    try
                    {
                        // A feature outside every factor region has its index field cleared to an
                        // empty string; a failure here is ignored.
                        attSrc.set_FldVal(strPJZB, "");
                        sfclsDes.UpdateAtt(lIDSrc, attSrc);
                    }
                    catch
                    {

                    }
                    recordSet.MoveNext();
                    continue;
                }


                attRegResult = sfclsPJYZ.GetAtt(lIDRegResult);


                try
                {
                    // The factor value is read as text and passed through PreTreatPJZB before it
                    // is written; if any step throws, the feature keeps its old value.
                    strRegResult = attRegResult.GetFldToStr(strPJYZTCMRZD);

                    strRegResult = PreTreatPJZB(strRegResult, strPJZB);

                    attSrc.set_FldVal(strPJZB, strRegResult);
                    sfclsDes.UpdateAtt(lIDSrc, attSrc);
                }
                catch
                {

                }
                recordSet.MoveNext();
            }
            // Returns true once the loop has ended, whatever the outcome for individual features.
            return true;
        }

    }
}
