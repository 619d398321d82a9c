/*
 * Static helpers for survey editing that match, initialise, track and re-area features. Two
 * CompareFrom2ToVect overloads find a matching record in another class, by anchor position for
 * annotations or by 标识码 for objects, and both use CompareCur2TmpAtt for field-by-field equality.
 * InitCBDKAtt and SetBSMOfAreaChangSfclsReg write new codes through BaseDistributeNum.
 * GetCorrespond, GetNewSfclsOid and GetAreaChangedSfclsOid classify features by their old-OID and
 * old-area fields. BalanceJbntbhqArea clips base land-class pieces against a layer, recomputes
 * their areas and passes them to upDataJbntAreaAtt, which totals them by code prefix and calls
 * BalanceAreaByProportion so each group's features add up to the group's stored totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using Bridador.BaseOper;
using Bridador.BasePluginEngine;
using Bridador.DataCheck;

namespace Bridador.SurveyAlter
{
    public partial class AlterCommonOper
    {
        /// <summary>
        /// 两个注记图层比较FormOid对应记录属性，返回和FormOid坐标，属性都相同的findOid
        /// </summary>
        /// <param name="annFromCls">要找的注记类</param>
        /// <param name="formOid">annFromCls 比较的图层的oid</param>
        /// <param name="annToCls">目标注记类</param>
        /// <param name="findOid">带回 annToCls的oid</param>
        public static bool CompareFrom2ToVect(AnnotationCls annFromCls, long formOid, AnnotationCls annToCls,
            ref long findOid)
        {
            // Half-width of the search square around the anchor point. The square is 0.0002 map
            // units across, so only an annotation anchored at practically the same point is found.
            double dTransVector = 0.0001;
            Record fromAtt = annFromCls.GetAtt(formOid);
            IGeometry fromGeo = annFromCls.GetGeometry(formOid);
            GeoAnno fromAnno = fromGeo as GeoAnno;
            Dot fromGeoDot = fromAnno.AnchorDot;
            QueryDef qd = new QueryDef();
            qd.SetRect(
                new Rect(fromGeoDot.X - dTransVector, fromGeoDot.Y - dTransVector, fromGeoDot.X + dTransVector,
                    fromGeoDot.Y + dTransVector), SpaQueryMode.SpaQueryContain);

            // Only the first hit is examined. If several annotations sit in the square, the others
            // are never compared.
            RecordSet rcs = annToCls.Select(qd);
            if (rcs.Count > 0)
            {
                rcs.MoveFirst();
                Record toAtt = rcs.Att;
                // findOid is set to the located annotation's id whether or not its attributes
                // match. Callers can tell "found at the position but different" (false, non-zero
                // id) from "nothing there" (false, 0).
                bool bSucc = CompareCur2TmpAtt(fromAtt, toAtt);
                if (!bSucc)
                {
                    findOid = rcs.CurrentID;
                    return false;
                }
                else
                {
                    findOid = rcs.CurrentID;
                    return true;
                }
            }
            else
            {
                findOid = 0;
                return false;
            }
        }

        /// <summary>
        /// 按标识码在目标对象类中查找与FormOid记录属性都相同的记录
        /// </summary>
        /// <param name="fromOCls">源对象类</param>
        /// <param name="formOid">源对象类中比较的oid</param>
        /// <param name="toOCls">目标对象类</param>
        /// <param name="findOid">带回 toOCls的oid</param>
        public static bool CompareFrom2ToVect(ObjectCls fromOCls, long formOid, ObjectCls toOCls, ref long findOid)
        {
            Record fromAtt = fromOCls.GetAtt(formOid);
            // The source record's 标识码 is the only search key. Geometry is not compared in this
            // overload.
            string strBsm = fromAtt.GetFldToStr("标识码");
            QueryDef qd = new QueryDef();
            // Single quotes are doubled so a code containing an apostrophe stays inside the
            // literal. A null code formats as an empty literal, giving 标识码 =''.
            qd.Filter = string.Format("标识码 ='{0}'", strBsm == null ? null : strBsm.Replace("'", "''"));
            qd.CursorType = SetCursorType.CursorIsUpdateable | SetCursorType.CursorStaticAccessible;
            RecordSet rcs = toOCls.Select(qd);
            if (rcs == null || rcs.Count <= 0)
            {
                findOid = 0;
                return false;
            }

            rcs.MoveFirst();
            // Several target records may share the same 标识码. The first one whose every field
            // matches wins, and the rest are not read.
            while (!rcs.IsEOF)
            {
                Record toAtt = rcs.Att;
                if (CompareCur2TmpAtt(fromAtt, toAtt))
                {
                    findOid = rcs.CurrentID;
                    return true;
                }

                rcs.MoveNext();
            }

            findOid = 0;
            return false;
        }

        /// <summary>
        /// 判定当前记录集的当前属性和模板记录集的当前记录的属性是否相同
        /// </summary> 
        /// <param name="curRcdAtt"></param>
        /// <param name="tmpRcdAtt"></param>
        /// <returns></returns>
        public static bool CompareCur2TmpAtt(Record curRcdAtt, Record tmpRcdAtt)
        {
            // The loop runs once for each field of curRcdAtt, but it takes the field name at the
            // same index from tmpRcdAtt. Values are then read by that trimmed name from both
            // records, so the comparison assumes both records have the same field order.
            for (int i = 0; i < curRcdAtt.Fields.Count; i++)
            {
                string strName = tmpRcdAtt.Fields[i].FieldName;
                object curVal = tmpRcdAtt.get_FldVal(strName.Trim());
                object tmpVal = curRcdAtt.get_FldVal(strName.Trim());
                try
                {
                    // Values are compared through their string forms, so 1 and "1" count as equal.
                    // If either value is null, ToString throws and the catch decides the result.
                    if (curVal.ToString().CompareTo(tmpVal.ToString()) == 0)
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    DebugTool.yDebugStr(e.Message);
                    // Two nulls count as equal. One null against a non-null value falls through to
                    // return false.
                    if (curVal == null && tmpVal == null)
                    {
                        continue;
                    }
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 根据线状地类图斑初始化春拨地块，机构，坡度级，权属性质码
        /// </summary>
        /// <param name="sfclsCbdk"></param>
        /// <param name="sfclsDk"></param>
        /// <param name="operOids"></param>
        /// <returns></returns>
        public static bool InitCBDKAtt(SFeatureCls sfclsCbdk, SFeatureCls sfclsDk, List<long> operOids = null)
        {
            long[] arrZDsz = null;
            BaseDistributeNum baseDistributeNum = new BaseDistributeNum();
            // The administrative-area layer is looked up in the current map and cast to
            // SFeatureCls. A missing layer or a different data type fails here before any record
            // is touched.
            MapLayer mapXzq = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(), FN_COMM_MG.strXzq, true);
            SFeatureCls sfclsXzq = (SFeatureCls)mapXzq.GetData();
            // A null or empty list means "all features". An empty list passed by the caller is
            // filled in place, so the caller sees every OID afterwards.
            if (operOids == null || operOids.Count <= 0) //初始化全部春拨地块
            {
                if (operOids == null)
                {
                    operOids = new List<long>();
                }

                RecordSet rs = sfclsCbdk.Select(null);
                rs.MoveFirst();
                // The loop ends when the cursor has no current attribute record, which is how this
                // file walks a whole record set.
                while (rs.Att != null)
                {
                    operOids.Add(rs.CurrentID);
                    rs.MoveNext();
                }
            }
            string strClsName = sfclsCbdk.ClsName;
            foreach (long oid in operOids)
            {
                Record att = sfclsCbdk.GetAtt(oid);
                if (att == null) continue;

                // Every processed feature gets the same fixed classification code, overwriting any
                // earlier value.
                att.set_FldVal(FN_COMM_MG.strYsdm, "2002010100"); //标准分类编码
                string strBsm = baseDistributeNum.DistributeBSM(strClsName);
                // A failed code allocation aborts the run at once. Features earlier in operOids
                // have already been written, and later ones are left untouched.
                if (!CheckBsm(strBsm))
                {
                    return false;
                }

                att.set_FldVal(FN_COMM_MG.strBsm, strBsm);

                //计算一个内部点
                GeoPolygon geoPolygon = sfclsCbdk.GetGeometry(oid) as GeoPolygon;
                // The label point lies inside the polygon, so the containment query below finds
                // the plot that encloses this feature rather than one that merely touches its
                // outline.
                Dot dPnt = geoPolygon.CaculateLabel();

                QueryDef qdCbdk = new QueryDef();
                qdCbdk.SetRect(new Rect(dPnt.X - 0.0001, dPnt.Y - 0.0001, dPnt.X + 0.0001, dPnt.Y + 0.0001),
                    SpaQueryMode.SpaQueryContain);
                RecordSet rsDk = sfclsDk.Select(qdCbdk);
                // Only the first enclosing plot supplies the two codes. Null values are skipped,
                // so existing attributes survive when the plot lacks them.
                if (rsDk != null && rsDk.Count > 0)
                {
                    rsDk.MoveFirst();
                    Record rcdDk = rsDk.Att;
                    object objDkbm = rcdDk.get_FldVal(FN_CBDK_MG.strCbdkbm);
                    if (objDkbm != null)
                    {
                        att.set_FldVal(FN_CBDK_MG.strCbdkbm, objDkbm);
                    }

                    objDkbm = rcdDk.get_FldVal(FN_COMM_MG.strXzqdm);
                    if (objDkbm != null)
                    {
                        att.set_FldVal(FN_COMM_MG.strXzqdm, objDkbm);
                    }
                }

                if (att.get_FldVal(FN_COMM_MG.strMpArea) != null)
                {
                    double dArea = Convert.ToDouble(att.get_FldVal(FN_COMM_MG.strMpArea));
                    // Converts the stored area by the factor 0.0015, rounded to three decimals.
                    // For example, 1000 becomes 1.5 and 666.67 becomes 1.000.
                    double dMu = Math.Round(dArea * 0.0015, 3); //转为畝

                    att.set_FldVal(FN_ZD_MG.strScmjm, Math.Round(dMu, 3));
                }

                // The helper assembly is resolved next to the running assembly, not through the
                // working directory.
                string strPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Bridador.ToolOper.dll");
                try
                {
                    Record rcdZdsz = null;

                    // arrZDsz is passed in and read back through args[2]. The value from the
                    // previous feature is the input for the next call.
                    object[] args = new object[] { sfclsCbdk, oid, arrZDsz };
                    BridadorMethodInvoker.Excute(strPath, "SetZdszValue", "GetZdszOidsOper", ref args);
                    // The code reads back four OIDs, one for each row of objs. An OID of zero or
                    // less means that slot has no neighbour record to copy from.
                    arrZDsz = (long[])args[2];

                    string[,] objs = {{FN_CBDK_MG.strDzbm, FN_CBDK_MG.strCbdkdz},
                            {FN_CBDK_MG.strNzbm, FN_CBDK_MG.strCbdknz},
                            {FN_CBDK_MG.strXzbm, FN_CBDK_MG.strCbdkxz},
                            {FN_CBDK_MG.strBzbm, FN_CBDK_MG.strCbdkbz}};

                    // For each slot, the neighbour's 编码 value goes into the field in column 0 of
                    // objs and its name value goes into the field in column 1.
                    for (int i = 0; i < 4; i++)
                    {
                        if (arrZDsz[i] <= 0) continue;

                        rcdZdsz = sfclsCbdk.GetAtt(arrZDsz[i]);
                        if (rcdZdsz.get_FldVal(FN_CBDK_MG.strCbdkbm) != null)
                        {
                            att.set_FldVal(objs[i, 0], rcdZdsz.get_FldVal(FN_CBDK_MG.strCbdkbm));
                        }

                        if (rcdZdsz.get_FldVal(FN_CBDK_MG.strCbdkmczl) != null)
                        {
                            att.set_FldVal(objs[i, 1], rcdZdsz.get_FldVal(FN_CBDK_MG.strCbdkmczl));
                        }
                    }
                }
                catch (Exception ef)
                {
                    // Any failure here, such as a missing assembly, a null or short array, or a
                    // missing neighbour record, is only logged. The feature's earlier attribute
                    // changes are still saved below.
                    DebugTool.yDebugStr(ef.Message);
                }

                // Each feature is written separately. Changes made before an early return stay in
                // the class.
                sfclsCbdk.UpdateAtt(oid, att);
            }

            return true;
        }

        /// <summary>
        /// 获取起点要素类和终点要素类对应要素的OID列表oidsTo[i]=OidFrom[i],
        /// </summary>
        /// <param name="sfcls">源起点要素类</param>
        /// <returns>返回oid的映射存储在Dictionary里</returns>
        public static Dictionary<long, long> GetCorrespond(SFeatureCls sfcls)
        {
            //起点图层要素序号
            long oidFrom = 0;
            //终点图层要素序号
            long oidTo = 0;

            // Keys are the current OIDs, so they never repeat. The value is the OID stored in the
            // old-OID field, or 0 when that field is null. A non-numeric value makes
            // Convert.ToInt64 throw.
            Dictionary<long, long> dicOidCor = new Dictionary<long, long>();
            RecordSet rcdSet = sfcls.Select(null);
            rcdSet.MoveFirst();
            while (rcdSet.Att != null)
            {
                Record rcdColm = rcdSet.Att;
                oidTo = rcdSet.CurrentID;
                object fldVal = rcdColm.get_FldVal(FN_COMM_MG.strOldOID);
                if (fldVal != null)
                {
                    oidFrom = Convert.ToInt64(fldVal);
                    dicOidCor.Add(oidTo, oidFrom);
                }
                else
                {
                    dicOidCor.Add(oidTo, 0);
                }

                rcdSet.MoveNext();
            }

            return dicOidCor;
        }

        /// <summary>
        /// 根据选中空间点接边点设置界址点坐标
        /// </summary>
        /// <param name="curOid">界址点所在的地类图斑</param>
        /// <param name="sfclsJzd">学校图层界址点</param>
        /// <param name="pntIdx">构建界址点的索引</param>
        /// <param name="strJzdlx"></param>
        /// <returns></returns>
        public static bool SetJzdlxByNearPoint(long curOid, SFeatureCls sfclsJzd, PntIndex pntIdx, ref string strJzdlx)
        {
            // A null point layer is the only case that returns false. Every other path returns
            // true with strJzdlx set.
            if (sfclsJzd == null)
            {
                return false;
            }

            Regex rex = new Regex("[a-zA-Z]");
            // The default type "9" is kept when no nearby point is found within the tolerance.
            strJzdlx = "9";
            Dot3D dotJzd = GetDotFromSfclsByOID(sfclsJzd, curOid);
            Record rcdJzd = null;
            long oidJzd = 0;
            double dX = 0;
            double dY = 0;
            // Search radius passed to GetNearestDot, in the units of the point index.
            double dTor = 1000;

            List<long> lstFeaOID = new List<long>();
            lstFeaOID.Add(curOid);
            // curOid is passed in the list given to the index, and the position of curOid itself
            // is the search origin.
            oidJzd = pntIdx.GetNearestDot(dotJzd.X, dotJzd.Y, ref dX, ref dY, dTor, lstFeaOID);
            if (oidJzd > 0)
            {
                rcdJzd = sfclsJzd.GetAtt(oidJzd);
                object objJzdlx = rcdJzd.get_FldVal(FN_JZD_MG.strJzdlx);
                if (objJzdlx != null) strJzdlx = objJzdlx.ToString();
            }

            // Values are normalised by priority. Empty becomes "9". A value with any Latin letter
            // is kept as is. Otherwise "2" wins over "1", so "12" becomes "2", "1" stays "1", and
            // "3" is left unchanged.
            if (string.IsNullOrEmpty(strJzdlx))
            {
                strJzdlx = "9";
            }
            else if (strJzdlx.Contains("2") && !rex.IsMatch(strJzdlx))
            {
                strJzdlx = "2";
            }
            else if (strJzdlx.Contains("1") && !rex.IsMatch(strJzdlx))
            {
                strJzdlx = "1";
            }

            return true;
        }

        /// <summary>
        /// 识别目标图层里有哪些要素是新增加的
        /// </summary>
        /// <param name="sfclsTmp">目标图层</param>
        /// <returns>返回新图层要素序号列表</returns>
        public static List<long> GetNewSfclsOid(SFeatureCls sfclsTmp)
        {
            //终点图层要素序号
            long oidTo = 0;
            // A feature counts as new when its old-OID field is null. Features copied from a
            // source carry that field and are left out.
            object rcTo = new object();
            List<long> lstOidTo = new List<long>();
            Record attTo = new Record();
            RecordSet rcdSetTo = sfclsTmp.Select(new QueryDef());
            rcdSetTo.MoveFirst();
            while (rcdSetTo.Att != null)
            {
                oidTo = rcdSetTo.CurrentID;
                attTo = rcdSetTo.Att;
                rcTo = attTo.get_FldVal(FN_COMM_MG.strOldOID);
                if (rcTo == null)
                {
                    lstOidTo.Add(oidTo);
                }

                rcdSetTo.MoveNext();
            }

            return lstOidTo;
        }

        /// <summary>
        /// 根据空间面积变化要素OID
        /// </summary>
        /// <param name="sfclsTmp"></param>
        /// <returns></returns>
        public static List<long> GetAreaChangedSfclsOid(SFeatureCls sfclsTmp)
        {
            //起点图层要素序号
            long oidTo = 0;
            QueryDef pQueryDef = new QueryDef();
            // Picks features whose current area differs from the saved old area by more than 0.01
            // either way, or that have no old area at all.
            pQueryDef.Filter = "(mpArea - oldmpArea > 0.01) or (mpArea - oldmpArea < -0.01) or oldmpArea is null";
            object rcTo = new object();
            List<long> lstOidTo = new List<long>();
            Record attTo = new Record();
            RecordSet rcdSetTo = sfclsTmp.Select(pQueryDef);
            if (rcdSetTo == null)
                return null;
            rcdSetTo.MoveFirst();
            while (rcdSetTo.Att != null)
            {
                oidTo = rcdSetTo.CurrentID;
                attTo = rcdSetTo.Att;
                lstOidTo.Add(oidTo);
                rcdSetTo.MoveNext();
            }

            return lstOidTo;
        }

        /// <summary>
        /// 设置了细化面积值后，根据比例平衡面积
        /// </summary>
        /// <param name="lstdArea">平衡的面积属性值列表，第一个为长面积最大的那个</param>
        /// <param name="dOldArea">以此为准平衡面积</param>
        /// <param name="nDigits">面积保留小数位数，默认2位</param>
        /// <returns>返回0 失败，返回1，平衡成功，实际调整值，返回2 平衡成功，实际无需调整</returns>
        public static short BalanceAreaByProportion(ref List<double> lstdArea, double dOldArea, int nDigits = 2)
        {
            // Return codes are 0 for no input, 2 when the list already sums to dOldArea within
            // rounding, and 1 after adjusting. The list is changed in place.
            if (lstdArea == null || lstdArea.Count <= 0)
            {
                return 0;
            }

            double dAddArea = 0;
            double dSumArea = 0;
            int nCount = lstdArea.Count;
            // Sized one beyond the list but never read in this method.
            int[] iBal = new int[nCount + 1];
            for (int i = 0; i < nCount; i++)
            {
                dSumArea += lstdArea[i];
            }

            dAddArea = dOldArea - dSumArea;
            // The gap is rounded to nDigits first. With two digits, a difference of 0.004 rounds
            // to 0 and counts as already balanced.
            dAddArea = Math.Round(dAddArea, nDigits); //保留相应面积值小数位数
            if (Math.Abs(dAddArea) <= 0.0001) //误差小于容差
            {
                return 2;
            }

            for (int i = 0; i < nCount; i++)
            {
                // When every value is zero there is no proportion to follow. The values stay at
                // zero, and the whole gap is handled by the residual step below.
                if (dSumArea == 0)
                {
                    lstdArea[i] += 0;
                }
                else
                {
                    // Each value takes a share of the gap in proportion to its own size. For
                    // example, [6, 4] with target 10.5 gives a gap of 0.5, and the values become
                    // 6.3 and 4.2.
                    lstdArea[i] += (lstdArea[i] / dSumArea) * dAddArea;
                }

                lstdArea[i] = Math.Round(lstdArea[i], nDigits);
            }

            dSumArea = 0;
            for (int i = 0; i < nCount; i++)
            {
                dSumArea += lstdArea[i];
            }

            // Rounding each share can leave a small residue. For example, [1, 1, 1] with target 1
            // becomes 0.33 each, summing to 0.99, which leaves 0.01.
            dAddArea = dOldArea - dSumArea;
            dAddArea = Math.Round(dAddArea, nDigits); //保留相应面积值小数位数
            if (Math.Abs(dAddArea) <= 0.0001) //误差小于容差
            {
                return 1;
            }

            if (dAddArea < 0)
            {
                // A negative residue goes entirely to element 0, but only if at least one element
                // is larger than the residue's size. Otherwise nothing changes, and 1 is still
                // returned.
                for (int i = 0; i < nCount; i++)
                {
                    if (lstdArea[i] > dAddArea * (-1))
                    {
                        lstdArea[0] += dAddArea;
                        break;
                    }
                }
            }
            else
            {
                // A positive residue always goes to element 0, so the first element should be the
                // one that can best absorb it. In the example above, 0.33 becomes 0.34.
                lstdArea[0] += dAddArea;
            }

            return 1;
        }

        /// <summary>
        /// 更新界址点标注的面积属性
        /// </summary>
        /// <param name="sfclsJbnt">界址点图层</param>
        /// <param name="sfClsClipDltb">地类图斑裁剪线状地物而成的地类图斑，注意地类图斑必须是除去了冲突要素的地类图斑</param>
        /// <returns></returns>
        public static long upDataJbntAreaAtt(SFeatureCls sfclsJbnt, SFeatureCls sfClsClipDltb, string strBalGrpFld)
        {
            // Returns 0 for missing inputs and -1 when the attribute table is empty. After the
            // work is done it returns 1.
            if (!(sfclsJbnt != null && sfClsClipDltb != null) || string.IsNullOrWhiteSpace(strBalGrpFld))
            {
                return 0;
            }

            //要统计的字段必须按顺序依次排在strBalGrpFld属性之后
            //以农用地面积统计的字段列表为例，依次为：保护区面积 农用地面积 耕地面积 基本农田面积
            DataTable dt = null;
            // The last entry is the group field, and it is left out of the loops that use Length -
            // 1. Those loops cover exactly the four area fields in this order.
            string[] strCalcFlds = new string[] { "保护区面积", "农用地面积", "耕地面积", "基本农田面积", strBalGrpFld };
            dt = BaseClsOper.bridadorClsToDataTable(sfclsJbnt, strCalcFlds, null, false);
            if (dt == null || dt.Rows.Count <= 0)
            {
                return -1;
            }

            //把不满足数据的要素单独列出来,满足数据的按照编号列出来
            ObjectIDs oidsException = new ObjectIDs();
            Hashtable hsListByGrpFld = new Hashtable();
            DataRow[] drBalAreaGrpFld = new DataRow[dt.Rows.Count];
            int nCount = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dtrow = dt.Rows[i];
                // Features with a blank group value go to oidsException and get their own totals
                // with no balancing. For every other group value, only the first row met is kept
                // as the group's representative.
                if (dtrow[strBalGrpFld] != null && !string.IsNullOrWhiteSpace(dtrow[strBalGrpFld].ToString()))
                {
                    if (!(hsListByGrpFld.Contains(dtrow[strBalGrpFld])))
                    {
                        drBalAreaGrpFld[nCount++] = dtrow;
                        hsListByGrpFld.Add(dtrow[strBalGrpFld], null);
                    }
                }
                else
                {
                    ObjectID oid = new ObjectID();
                    oid.Int64Val = long.Parse(dtrow["OID"].ToString());
                    oidsException.Append(oid);
                }
            }

            bool bTextGrpFld = false;
            Hashtable hsCalcFld = new Hashtable();
            Hashtable hsCalcGrp = new Hashtable();
            for (int i = 0; i < (strCalcFlds.Length - 1); i++)
            {
                hsCalcFld.Add(strCalcFlds[i], 0.0);
                hsCalcGrp.Add(strCalcFlds[i], new List<double>());
            }

            long lOID = 0;
            int j = 0;
            double dArea = 0;
            string strFldVal = "";
            // Buffer for the containment call. The code reads element 0 as a count and elements 1
            // to count as OIDs of clipped pieces, so it is sized to the clipped class count plus
            // two.
            long[] arrIDs = new long[sfClsClipDltb.Count + 2];
            long[] arrID = new long[2];
            // arrID describes the query side as a count of 1 followed by the single feature OID
            // set before each call.
            arrID[0] = 1;
            bool bAddDkbmFld = false;
            // The land-class code field is used only when its field number is greater than zero.
            // Otherwise each piece's code is looked up from its 地类名称 through CodeOper.
            if (BaseFldOper.bridadorGetFieldNo(sfClsClipDltb, "地类编码") > 0)
            {
                bAddDkbmFld = true;
            }

            string strCurCode = BaseGlobalOper.bridadorGetCurSystemSubject();
            Bridador.Code.CodeOper codeOper = new Bridador.Code.CodeOper();
            // First pass: each ungrouped feature gets the plain sums of the pieces it contains,
            // written directly with no balancing.
            for (int i = 0; i < oidsException.Count; i++)
            {
                lOID = oidsException.GetItem(i).Int64Val;
                Record attBk = sfclsJbnt.GetAtt(lOID);
                if (attBk == null)
                {
                    continue;
                }

                for (int k = 0; k < strCalcFlds.Length - 1; k++)
                {
                    hsCalcFld[strCalcFlds[k]] = 0.0;
                }

                arrID[1] = lOID;
                arrIDs[0] = 0;
                AlterCPlusOper.BaseSpaRegContainReg(sfclsJbnt.Handle, arrID, sfClsClipDltb.Handle, arrIDs, 0.0001);
                if (arrIDs[0] > 0)
                {
                    for (j = 1; j <= arrIDs[0]; j++)
                    {
                        strFldVal = "";
                        Record attDltbr = null;
                        object objCompFldVal = null;
                        dArea = 0;
                        try
                        {
                            attDltbr = sfClsClipDltb.GetAtt(arrIDs[j]);
                            objCompFldVal = attDltbr.get_FldVal("图斑面积");
                            // A missing or non-numeric 图斑面积 throws here, and the catch below skips
                            // that piece entirely.
                            dArea = double.Parse(objCompFldVal.ToString());
                            hsCalcFld["保护区面积"] = double.Parse(hsCalcFld["保护区面积"].ToString()) + dArea;
                            if (bAddDkbmFld)
                            {
                                object objDkbm = attDltbr.get_FldVal("地类编码");
                                if (objDkbm != null)
                                {
                                    strFldVal = objDkbm.ToString();
                                }

                                if (string.IsNullOrWhiteSpace(strFldVal))
                                {
                                    object objDklb = attDltbr.get_FldVal("地类名称");
                                    if (objDklb != null)
                                    {
                                        strFldVal = objDklb.ToString();
                                    }

                                    strFldVal = codeOper.GetCodeByName(strCurCode, "规划地类编码", strFldVal);
                                }
                            }
                            else
                            {
                                object objDklb = attDltbr.get_FldVal("地类名称");
                                if (objDklb != null)
                                {
                                    strFldVal = objDklb.ToString();
                                }

                                strFldVal = codeOper.GetCodeByName(strCurCode, "规划地类编码", strFldVal);
                            }

                            // Classification is by code prefix. Every piece counts toward 保护区面积.
                            // Codes starting with 1 also count as 农用地, 11 also as 耕地, and 111 or
                            // 112 also as 基本农田. For example, a piece coded 1120 with area 5 adds 5
                            // to all four totals.
                            if (strFldVal.Substring(0, 1).CompareTo("1") == 0) //农用地
                            {
                                hsCalcFld["农用地面积"] = double.Parse(hsCalcFld["农用地面积"].ToString()) + dArea;
                                // A code shorter than the prefix being tested throws in Substring.
                                // Its area has already been added to 保护区面积 and stays there, but
                                // the deeper totals skip it.
                                if (strFldVal.Substring(0, 2).CompareTo("11") == 0) //耕地
                                {
                                    hsCalcFld["耕地面积"] = double.Parse(hsCalcFld["耕地面积"].ToString()) + dArea;
                                    if (strFldVal.Substring(0, 3).CompareTo("111") == 0 ||
                                        strFldVal.Substring(0, 3).CompareTo("112") == 0)
                                    {
                                        hsCalcFld["基本农田面积"] = double.Parse(hsCalcFld["基本农田面积"].ToString()) + dArea;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    for (int k = 0; k < strCalcFlds.Length - 1; k++)
                    {
                        attBk.set_FldVal(strCalcFlds[k], hsCalcFld[strCalcFlds[k]]);
                    }

                    // A feature with no contained pieces is not updated and keeps its old values.
                    sfclsJbnt.UpdateAtt(lOID, attBk);
                }
            }

            RecordSet rcs = null;
            string strGrpValue = "";
            int nReCount = 0;
            List<double> lstdArea = null;

            QueryDef qdQuery = new QueryDef();
            // The cursor is updateable and statically accessible, so the selected group can be
            // walked and written back.
            qdQuery.CursorType = (SetCursorType.CursorFilterAddNewRec | SetCursorType.CursorIsUpdateable |
                                  SetCursorType.CursorStaticAccessible);
            FieldType ft = sfclsJbnt.Fields.GetItem(strBalGrpFld).FieldType;
            // Text and date group values are quoted in the filter. Other types are inserted bare,
            // so a numeric group value must be a valid literal.
            if (ft == FieldType.FieldText || ft == FieldType.FieldDATETIME)
            {
                bTextGrpFld = true;
            }

            double dbHBArea = 0.0;
            double dbNYArea = 0.0;
            double dbGBArea = 0.0;
            double dbJBNT = 0.0;
            List<long> lstJbntOid = new List<long>();
            // Second pass, once per distinct group value. The representative row's four stored
            // areas become the targets that the group's features must add up to.
            for (int i = 0; i < nCount; i++)
            {
                lstJbntOid.Clear();
                for (int k = 0; k < strCalcFlds.Length - 1; k++)
                {
                    hsCalcFld[strCalcFlds[k]] = 0.0;
                    lstdArea = hsCalcGrp[strCalcFlds[k]] as List<double>;
                    lstdArea.Clear();
                }

                try
                {
                    strGrpValue = drBalAreaGrpFld[i][strBalGrpFld].ToString();
                    for (int k = 0; k < strCalcFlds.Length - 1; k++)
                    {
                        // The target values come from the table read at the start, so the group's
                        // totals are taken from before this method changed anything.
                        hsCalcFld[strCalcFlds[k]] = drBalAreaGrpFld[i][strCalcFlds[k]];
                    }

                    if (bTextGrpFld)
                    {
                        qdQuery.Filter = string.Format("{0}='{1}'", strBalGrpFld, strGrpValue.Replace("'", "''"));
                    }
                    else
                    {
                        qdQuery.Filter = string.Format("{0}={1}", strBalGrpFld, strGrpValue);
                    }

                    rcs = null;
                    rcs = sfclsJbnt.Select(qdQuery);
                    // A group with a single feature needs no sharing. The representative's values
                    // are written back to the current record unchanged.
                    if ((nReCount = rcs.Count) <= 1)
                    {
                        foreach (DictionaryEntry item in hsCalcFld)
                        {
                            rcs.Att.set_FldVal(item.Key.ToString(), item.Value);
                        }

                        sfclsJbnt.UpdateAtt(rcs.CurrentID, rcs.Att);

                        continue;
                    }

                    rcs.MoveFirst();
                    while (!rcs.IsEOF)
                    {
                        lOID = rcs.CurrentID;
                        arrID[1] = lOID;
                        arrIDs[0] = 0;
                        AlterCPlusOper.BaseSpaRegContainReg(sfclsJbnt.Handle, arrID, sfClsClipDltb.Handle, arrIDs, 0.0001);
                        // Features with no contained pieces are skipped. They get no entry in the
                        // lists or in lstJbntOid, so the two stay aligned by index.
                        if (arrIDs[0] <= 0)
                        {
                            rcs.MoveNext();
                        }
                        else
                        {
                            dbHBArea = 0.0;
                            dbNYArea = 0.0;
                            dbGBArea = 0.0;
                            dbJBNT = 0.0;
                            for (j = 1; j <= arrIDs[0]; j++)
                            {
                                Record rcd = null;
                                object objVal = null;
                                dArea = 0;
                                strFldVal = "";
                                try
                                {
                                    rcd = sfClsClipDltb.GetAtt(arrIDs[j]);
                                    objVal = rcd.get_FldVal("图斑面积");
                                    if (objVal != null)
                                    {
                                        // A value that does not parse leaves dArea at 0, so the
                                        // piece still counts but adds nothing.
                                        double.TryParse(objVal.ToString(), out dArea);
                                    }
                                    else
                                    {
                                        dArea = 0;
                                    }

                                    dbHBArea += dArea;
                                    if (bAddDkbmFld)
                                    {
                                        object objDkbm = rcd.get_FldVal("地类编码");
                                        if (objDkbm != null)
                                        {
                                            strFldVal = objDkbm.ToString();
                                        }

                                        if (string.IsNullOrWhiteSpace(strFldVal))
                                        {
                                            object objDklb = rcd.get_FldVal("地类名称");
                                            if (objDklb != null)
                                            {
                                                strFldVal = objDklb.ToString();
                                            }

                                            strFldVal = codeOper.GetCodeByName(strCurCode, "规划地类编码", strFldVal);
                                        }
                                    }
                                    else
                                    {
                                        object objDklb = rcd.get_FldVal("地类名称");
                                        if (objDklb != null)
                                        {
                                            strFldVal = objDklb.ToString();
                                        }

                                        strFldVal = codeOper.GetCodeByName(strCurCode, "规划地类编码", strFldVal);
                                    }

                                    if (strFldVal.Substring(0, 1).CompareTo("1") == 0) //农用地
                                    {
                                        dbNYArea += dArea;
                                        if (strFldVal.Substring(0, 2).CompareTo("11") == 0) //耕地
                                        {
                                            dbGBArea += dArea;
                                            if (strFldVal.Substring(0, 3).CompareTo("111") == 0 ||
                                                strFldVal.Substring(0, 3).CompareTo("112") == 0)
                                            {
                                                dbJBNT += dArea;
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }

                            // Each feature's four sums are rounded to two decimals and added at
                            // the same index of their field's list. That index matches the
                            // feature's position in lstJbntOid.
                            lstdArea = hsCalcGrp["保护区面积"] as List<double>;
                            dbHBArea = Math.Round(dbHBArea, 2);
                            lstdArea.Add(dbHBArea);

                            lstdArea = hsCalcGrp["农用地面积"] as List<double>;
                            dbNYArea = Math.Round(dbNYArea, 2);
                            lstdArea.Add(dbNYArea);

                            lstdArea = hsCalcGrp["耕地面积"] as List<double>;
                            dbGBArea = Math.Round(dbGBArea, 2);
                            lstdArea.Add(dbGBArea);

                            lstdArea = hsCalcGrp["基本农田面积"] as List<double>;
                            dbJBNT = Math.Round(dbJBNT, 2);
                            lstdArea.Add(dbJBNT);
                            lstJbntOid.Add(lOID);

                            rcs.MoveNext();
                        }
                    }

                    for (int k = 0; k < strCalcFlds.Length - 1; k++)
                    {
                        lstdArea = hsCalcGrp[strCalcFlds[k]] as List<double>;
                        strGrpValue = hsCalcFld[strCalcFlds[k]].ToString();
                        // dbHBArea is reused here as the target for field k. A blank or DBNull
                        // target parses as 0.
                        double.TryParse(strGrpValue, out dbHBArea);
                        // Scales the per-feature sums so they add up to the group's stored total
                        // for this field. For example, sums of 6 and 4 with a target of 10.5 are
                        // written as 6.3 and 4.2.
                        BalanceAreaByProportion(ref lstdArea, dbHBArea);

                        for (int m = 0; m < lstJbntOid.Count; m++)
                        {
                            lOID = lstJbntOid[m];
                            Record attJbnt = sfclsJbnt.GetAtt(lOID);
                            // lstdArea[m] belongs to lstJbntOid[m] because both were filled in the
                            // same walk of the group's features.
                            attJbnt.set_FldVal(strCalcFlds[k], lstdArea[m]);
                            sfclsJbnt.UpdateAtt(lOID, attJbnt);
                        }
                    }
                }
                catch
                {
                }
            }

            // The code lookup connection is released only on the normal path, after both passes.
            codeOper.CloseDbConnection();
            return 1;
        }

        /// <summary>
        /// 平衡行政区界址点内图斑面积，（与预处理后的地类图斑的面积比较）
        /// </summary>
        /// <param name="sfclsJbnt">行政区图斑界址点层</param>
        /// <param name="strBalGrpFld">界址点图层分组字段名</param>
        /// <param name="strBalUnit"></param>
        /// <returns></returns>
        public static long BalanceJbntbhqArea(SFeatureCls sfclsJbnt, string strBalGrpFld, string strBalUnit = "平方米")
        {
            if (sfclsJbnt == null || string.IsNullOrWhiteSpace(strBalGrpFld))
            {
                return 0;
            }

            long count = 0;
            //打开地类图斑的图层
            string strDltbClsName = "基期地类图斑";
            SFeatureCls sfclsDltb = null;
            sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls(strDltbClsName);
            if (sfclsDltb == null)
            {
                return 0;
            }

            //如果只裁剪行政区内的线状地物
            long[] lCrs = new long[sfclsDltb.Count + 2];
            // The code reads lCrs[0] as the number of base features selected against the boundary
            // layer and lCrs[1] onward as their OIDs. The buffer is sized to the class count plus
            // two, like arrIDs above.
            AlterCPlusOper.bridadorFilterCommFun(sfclsDltb.Handle, sfclsJbnt.Handle, "", "", 0, 5.0, lCrs);
            if (!(lCrs[0] > 0))
            {
                return 0;
            }

            List<long> oids = new List<long>();
            for (int n = 1; n <= lCrs[0]; n++)
            {
                oids.Add(lCrs[n]);
            }

            //打开裁剪图斑的图层
            SFeatureCls sfClsClipDltb = null;
            SFeatureCls sfClsErase = null;
            // Two temporary classes are made from the base layer: one holds copies of the selected
            // features, and the other receives the clipped result.
            sfClsClipDltb = OpenTmpCls(sfclsDltb, null, null);
            sfClsErase = OpenTmpCls(sfclsDltb, null, null);
            CopySfcls(sfclsDltb, sfClsClipDltb, oids);
            try
            {
                //直接采用空间操作裁剪地类图斑
                BaseGeometryOper.bridador_Sf_Ovly(sfclsJbnt, sfClsClipDltb, sfClsErase, 0.0001, MapGIS.Analysis.SpatialAnalysis.OverlayType.OverlayClip);

                //重新计算图斑面积
                RecordSet rRcdSet = null;
                double dbArea = 0.0;
                rRcdSet = BaseClsOper.bridadorGetRecordSetByExp(sfClsErase, null);
                rRcdSet.MoveFirst();
                Record rRcd = null;
                long lOID = 0;

                while (!rRcdSet.IsEOF)
                {
                    lOID = rRcdSet.CurrentID;
                    rRcd = rRcdSet.Att;
                    // Area is recomputed on the ellipsoid for each clipped piece, so 图斑面积 reflects
                    // the clipped shape rather than the original feature.
                    dbArea = BaseGisFun.bridadorAreaCalcEllipseArea(sfClsErase, lOID);
                    // Square metres are converted by unit name: 公顷 multiplies by 0.0001 and 亩 by
                    // 0.0015. For example, 20000 m² becomes 2 公顷 or 30 亩. Any other name keeps
                    // square metres.
                    if (strBalUnit.Equals("公顷"))
                    {
                        dbArea *= 0.0001;
                    }
                    else if (strBalUnit.Equals("亩"))
                    {
                        dbArea *= 0.0015;
                    }

                    dbArea = System.Math.Round(dbArea, 2);
                    rRcd.set_FldVal("图斑面积", dbArea);
                    sfClsErase.UpdateAtt(lOID, rRcd);
                    rRcdSet.MoveNext();
                }

                // The return value of upDataJbntAreaAtt (1, 0 or -1) becomes this method's result,
                // unless an exception turns it into 0.
                count = upDataJbntAreaAtt(sfclsJbnt, sfClsErase, strBalGrpFld);
            }
            catch
            {
                count = 0;
            }

            // Both temporary classes are closed after the try, whether or not the clip and
            // balancing succeeded.
            CloseTmpCls(sfClsClipDltb, true);
            CloseTmpCls(sfClsErase, true);
            return count;
        }

        /// <summary>
        /// 设置面积改变的要素的标识码
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="newoid">传值-1使用oldmpArea-mpArea获取要更新的OID，否则直接更新</param>
        /// <returns></returns>
        public static bool SetBSMOfAreaChangSfclsReg(SFeatureCls sfcls, long newoid, string strYSDM = "")
        {
            long[] oids = null;
            // Any positive OID updates that single feature. Zero or a negative value selects every
            // area-changed feature with the same filter as GetAreaChangedSfclsOid.
            if (newoid > 0)
            {
                oids = new long[1] { newoid };
            }
            else
            {
                oids = GetOidArray("(mpArea-oldmpArea>0.01) or (mpArea-oldmpArea<-0.01) or (oldmpArea is NULL)", sfcls);
            }

            Record att = null;
            string strBsm = "";
            // The classification code is written only when the class has that field and a
            // non-empty code is given. Otherwise only 标识码 changes.
            int nIndex = BaseFldOper.bridadorGetFieldNo(sfcls, FN_COMM_MG.strYsdm, false);
            BaseDistributeNum baseDistributeNum = new BaseDistributeNum();
            string strClsName = sfcls.ClsName;

            if (oids != null)
            {
                for (int i = 0; i < oids.Length; i++)
                {
                    att = sfcls.GetAtt(oids[i]);
                    strBsm = baseDistributeNum.DistributeBSM(strClsName);
                    // A failed code allocation returns false at once. Features handled before it
                    // keep their new codes, and the number distributor is not freed on this path.
                    if (!CheckBsm(strBsm))
                    {
                        return false;
                    }

                    att.set_FldVal(FN_COMM_MG.strBsm, strBsm);
                    if (nIndex >= 0 && !string.IsNullOrEmpty(strYSDM))
                    {
                        att.set_FldVal(FN_COMM_MG.strYsdm, strYSDM);
                    }

                    sfcls.UpdateAtt(oids[i], att);
                }
            }

            // Releases the number distributor once all selected features have new codes.
            baseDistributeNum.FreeObj();
            return true;
        }
    }
}
