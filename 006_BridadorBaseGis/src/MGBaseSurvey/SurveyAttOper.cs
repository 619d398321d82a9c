/*
 * Batch attribute operations on vector classes, all built on ForEach. ForEach runs a where filter,
 * hands each record to a callback, collects the records the callback reports as changed, and
 * writes them back only after the record set is closed. Setters pass callbacks that modify fields
 * and return true, while readers pass callbacks that only gather values and return false, so
 * nothing is written. EvalExp and its helpers evaluate small + expressions over a record. They
 * serve both formula assignment and position-based copying from another class, where FindByPos
 * picks the best matching source record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseDC;

namespace Bridador.MGBaseSurvey
{
    /// <summary>
    /// 调查图层的属性批量操作；条件为 SQL where 子句，空为全部
    /// </summary>
    public class SurveyAttOper
    {
        #region 遍历与写回
        /// <summary>
        /// 对满足条件的每个对象调用 func；func 返回 true 表示记录已改，写回
        /// </summary>
        internal static int ForEach(IBasCls cls, string strWhere, Func<long, Record, bool> func)
        {
            // A class that is not vector returns -1. Callers treat any value of 0 or more as
            // success, so a filter that matches nothing still counts as success.
            IVectorCls vcls = cls as IVectorCls;
            if (vcls == null)
            {
                return -1;
            }
            QueryDef def = new QueryDef();
            def.Filter = strWhere;
            RecordSet rs = vcls.Select(def);
            if (rs == null)
            {
                return -1;
            }
            // Changed records are kept and written only after the loop, so no update happens while
            // the record set is open.
            List<KeyValuePair<long, Record>> lstChanged = new List<KeyValuePair<long, Record>>();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                Record rcd = rs.Att;
                if (rcd != null && func(rs.CurrentID, rcd))
                {
                    lstChanged.Add(new KeyValuePair<long, Record>(rs.CurrentID, rcd));
                }
            }
            rs.Close();
            int nCount = 0;
            foreach (KeyValuePair<long, Record> kv in lstChanged)
            {
                // Only successful updates are counted. A failed update lowers the count but never
                // makes the result negative.
                if (UpdateAtt(cls, kv.Key, kv.Value))
                {
                    nCount++;
                }
            }
            return nCount;
        }

        /// <summary>
        /// 类中全部对象号
        /// </summary>
        internal static List<long> ForEachOid(IBasCls cls)
        {
            List<long> lst = new List<long>();
            // The callback returns false, so IDs are gathered and nothing is written back.
            ForEach(cls, null, (oid, rcd) =>
            {
                lst.Add(oid);
                return false;
            });
            return lst;
        }

        /// <summary>
        /// Chooses the update call by the concrete class type. Any other type returns false.
        /// </summary>
        internal static bool UpdateAtt(IBasCls cls, long lOid, Record rcd)
        {
            if (cls is SFeatureCls)
            {
                return ((SFeatureCls)cls).Update(lOid, null, rcd, null);
            }
            if (cls is AnnotationCls)
            {
                return ((AnnotationCls)cls).Update(lOid, null, rcd, null);
            }
            if (cls is ObjectCls)
            {
                return ((ObjectCls)cls).Update(lOid, rcd);
            }
            return false;
        }

        private static short FieldIndex(IBasCls cls, string strFld)
        {
            // A null class or field list gives -1. Otherwise the result is whatever FindField
            // returns, and callers treat a negative index as missing.
            return cls == null || cls.Fields == null ? (short)-1 : cls.Fields.FindField(strFld);
        }
        #endregion

        #region 赋值
        /// <summary>
        /// 满足条件的对象的某字段批量赋值
        /// </summary>
        public static bool AttSetBat(IVectorCls cls, string strFld, string strVal, string strWhere = null)
        {
            short shFld = FieldIndex(cls, strFld);
            return shFld >= 0 && AttSetBat(cls, shFld, strVal, strWhere);
        }

        public static bool AttSetBat(IVectorCls cls, short shFld, string strVal, string strWhere = null)
        {
            if (cls == null || shFld < 0)
            {
                return false;
            }
            // The record is written back only when SetFldFromStr reports success.
            return ForEach(cls, strWhere, (oid, rcd) => rcd.SetFldFromStr(shFld, strVal)) >= 0;
        }

        /// <summary>
        /// 全部对象的某字段赋值
        /// </summary>
        public static bool bridadorSFClsAttSetBat(SFeatureCls sfcls, short shFld, string strVal)
        {
            return AttSetBat(sfcls, shFld, strVal, null);
        }

        /// <summary>
        /// 同上，类以句柄传入
        /// </summary>
        public static bool bridadorSFClsAttSetBat(IntPtr hCls, short shFld, string strVal)
        {
            return AttSetBat(MapGIS.HandleTable.Get(hCls) as SFeatureCls, shFld, strVal, null);
        }

        /// <summary>
        /// 按表达式由其他字段赋值：项以 + 相连，项为字段名、'文字'、数值、left(字段,n)、right(字段,n)、mid(字段,起,长)；
        /// 各项均为数值时求和，否则相接
        /// </summary>
        public static bool AttFldBetweenSet(IVectorCls cls, short shFld, string strExp, string strWhere = null)
        {
            if (cls == null || shFld < 0 || string.IsNullOrEmpty(strExp))
            {
                return false;
            }
            Fields flds = cls.Fields;
            return ForEach(cls, strWhere, (oid, rcd) => rcd.SetFldFromStr(shFld, EvalExp(strExp, rcd, flds))) >= 0;
        }

        /// <summary>
        /// 两字段的值互换
        /// </summary>
        public static bool AttFldExchangeSet(IVectorCls cls, short shFld1, short shFld2, string strWhere = null)
        {
            if (cls == null || shFld1 < 0 || shFld2 < 0)
            {
                return false;
            }
            return ForEach(cls, strWhere, (oid, rcd) =>
            {
                string str1 = rcd.GetFldToStr(shFld1);
                string str2 = rcd.GetFldToStr(shFld2);
                // The non-short-circuit & runs both assignments. The record is written only when
                // both succeed.
                return rcd.SetFldFromStr(shFld1, str2) & rcd.SetFldFromStr(shFld2, str1);
            }) >= 0;
        }

        /// <summary>
        /// 原值前后加前缀、后缀
        /// </summary>
        public static bool AttValueBatRepSet(IVectorCls cls, short shFld, string strPrefix, string strSuffix, string strWhere = null)
        {
            if (cls == null || shFld < 0)
            {
                return false;
            }
            // A null prefix or suffix counts as empty. With prefix "A", value "12" and suffix "B",
            // the result is "A12B".
            return ForEach(cls, strWhere, (oid, rcd) => rcd.SetFldFromStr(shFld, (strPrefix ?? "") + rcd.GetFldToStr(shFld) + (strSuffix ?? ""))) >= 0;
        }

        /// <summary>
        /// 按对象号顺序自初值起按增量赋值
        /// </summary>
        public static bool AttValueIncBatSet(IVectorCls cls, short shFld, double dIni, double dInc, string strWhere = null)
        {
            if (cls == null || shFld < 0)
            {
                return false;
            }
            // The lambda captures dVal and advances it once per visited record, in the order the
            // record set returns them. Start 1 with step 1 gives 1, 2, 3. The step is applied even
            // when a set fails.
            double dVal = dIni;
            return ForEach(cls, strWhere, (oid, rcd) =>
            {
                bool bSet = rcd.SetFldFromStr(shFld, dVal.ToString(CultureInfo.InvariantCulture));
                dVal += dInc;
                return bSet;
            }) >= 0;
        }

        /// <summary>
        /// 按代码字段写名称字段：行政区划代码查行政区划索引，其余按代码类型查数据字典
        /// </summary>
        public static bool UpdateMcByDm(SFeatureCls sfcls, string strCodeFld, string strNameFld, string strCodeType)
        {
            short shCode = FieldIndex(sfcls, strCodeFld);
            short shName = FieldIndex(sfcls, strNameFld);
            if (shCode < 0 || shName < 0)
            {
                return false;
            }
            Dictionary<string, string> dicName = new Dictionary<string, string>();
            RegionTool regionTool = null;
            // The code type is compared as an exact string.
            if (strCodeType == "行政区划代码")
            {
                regionTool = new RegionTool();
            }
            else
            {
                CDataDic dic = new CDataDic("BRIDADOR_DATADICTIONARY");
                // Single quotes are doubled so the code type forms a valid SQL string literal.
                foreach (DataRow row in dic.GetDataRow(string.Format("代码类型='{0}'", (strCodeType ?? "").Replace("'", "''")), false))
                {
                    // If a code appears twice, the later row's name wins.
                    dicName[Convert.ToString(row["代码"])] = Convert.ToString(row["代码名称"]);
                }
                dic.Close();
            }
            return ForEach(sfcls, null, (oid, rcd) =>
            {
                string strCode = rcd.GetFldToStr(shCode);
                string strName;
                if (regionTool != null)
                {
                    strName = regionTool.GetNameByCode(strCode);
                }
                else if (!dicName.TryGetValue(strCode ?? "", out strName))
                {
                    strName = "";
                }
                // When no name is found, the record is not written and its current name is kept.
                return !string.IsNullOrEmpty(strName) && rcd.SetFldFromStr(shName, strName);
            }) >= 0;
        }

        /// <summary>
        /// 地类图斑面积：扣除地类面积 = 图斑面积 × 扣除地类系数，图斑地类面积 = 图斑面积 - 扣除地类面积(均保留两位)
        /// </summary>
        public static bool CalBridadorUSeArea(SFeatureCls sfcls)
        {
            short shTbmj = FieldIndex(sfcls, "图斑面积");
            short shKcxs = FieldIndex(sfcls, "扣除地类系数");
            short shKcmj = FieldIndex(sfcls, "扣除地类面积");
            short shTbdlmj = FieldIndex(sfcls, "图斑地类面积");
            // The coefficient field is optional. When it is missing the coefficient is 0, so the
            // deduction is 0 and the net area equals the gross area.
            if (shTbmj < 0 || shKcmj < 0 || shTbdlmj < 0)
            {
                return false;
            }
            return ForEach(sfcls, null, (oid, rcd) =>
            {
                double dTbmj = ToDouble(rcd.get_FldVal(shTbmj));
                double dKcxs = shKcxs < 0 ? 0 : ToDouble(rcd.get_FldVal(shKcxs));
                // Example: gross 100.5 and coefficient 0.1234 give 12.4017, which rounds to 12.40.
                // The net area is 100.5 − 12.40 = 88.10.
                double dKcmj = Math.Round(dTbmj * dKcxs, 2, MidpointRounding.AwayFromZero);
                rcd.set_FldVal(shKcmj, dKcmj);
                rcd.set_FldVal(shTbdlmj, Math.Round(dTbmj - dKcmj, 2, MidpointRounding.AwayFromZero));
                return true;
            }) >= 0;
        }

        /// <summary>
        /// 按位置由源图层给目标图层赋属性：dicFld 目标字段→源字段(或表达式)；
        /// 方式 0 取相交面积最大的源对象，1 取包含目标的源对象，2 取半径内最近的源对象
        /// </summary>
        public static bool BridadorInputAccdPos(SFeatureCls sfclsDes, string strSqlDes, SFeatureCls sfclsSrc, string strSqlSrc, Dictionary<string, string> dicFld, short shMethod, double dRadius)
        {
            // Any method other than 1 or 2 queries by intersection. For method 1 and any method
            // outside 0 to 2, every score is 0, so the first returned source record is used.
            if (sfclsDes == null || sfclsSrc == null || dicFld == null || dicFld.Count == 0)
            {
                return false;
            }
            Fields fldsSrc = sfclsSrc.Fields;
            return ForEach(sfclsDes, strSqlDes, (oid, rcd) =>
            {
                IGeometry geom = sfclsDes.GetGeometry(oid);
                Record rcdSrc = FindByPos(sfclsSrc, strSqlSrc, geom, shMethod, dRadius);
                if (rcdSrc == null)
                {
                    // Returning false leaves the target untouched when no source record is found.
                    return false;
                }
                foreach (KeyValuePair<string, string> kv in dicFld)
                {
                    // Keys are target field names. Values are expressions evaluated against the
                    // source record and the source fields.
                    rcd.SetFldFromStr(kv.Key, EvalExp(kv.Value, rcdSrc, fldsSrc));
                }
                return true;
            }) >= 0;
        }

        private static Record FindByPos(SFeatureCls sfclsSrc, string strSqlSrc, IGeometry geom, short shMethod, double dRadius)
        {
            GeomBase gDes = geom as GeomBase;
            if (gDes == null)
            {
                return null;
            }
            QueryDef def = new QueryDef();
            def.Filter = strSqlSrc;
            if (shMethod == 2)
            {
                // Label提取：按图元的标注点（区内一点）找，而非整个图形（相邻的区与图形的距离都是0）
                GeoPolygon poly = geom is GeoPolygons && ((GeoPolygons)geom).Count > 0 ? ((GeoPolygons)geom)[0] : geom as GeoPolygon;
                if (poly != null)
                {
                    geom = new GeoPoint(poly.CaculateLabel());
                }
                def.SetNear(geom, dRadius);
            }
            else
            {
                def.SetSpatial(geom, shMethod == 1 ? SpaQueryMode.Contain : SpaQueryMode.Intersect);
            }
            RecordSet rs = sfclsSrc.Select(def);
            if (rs == null)
            {
                return null;
            }
            Record rcdBest = null;
            // The highest score wins. Distance is negated so the nearest record scores highest,
            // and a later record must score strictly higher to replace the earlier one.
            double dBest = double.MinValue;
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                GeomBase gSrc = rs.Geometry as GeomBase;
                double dScore = 0;
                if (gSrc != null && shMethod == 0)
                {
                    GeomBase gInter = gSrc.Intersection(geom) as GeomBase;
                    dScore = gInter == null ? 0 : gInter.CalArea();
                }
                else if (gSrc != null && shMethod == 2)
                {
                    dScore = -GeomUtil.ToNts(gSrc).Distance(GeomUtil.ToNts(geom));
                }
                if (rcdBest == null || dScore > dBest)
                {
                    dBest = dScore;
                    // Keeps a separate copy of the attributes before the record set advances and
                    // closes.
                    rcdBest = rs.Att.Clone();
                }
            }
            rs.Close();
            return rcdBest;
        }
        #endregion

        #region 取值
        /// <summary>
        /// 第一个非空值
        /// </summary>
        public static object GetFirstNotNullAttVal(IVectorCls cls, string strFld, bool bAllowEmptyStr)
        {
            short shFld = FieldIndex(cls, strFld);
            if (shFld < 0)
            {
                return null;
            }
            object objVal = null;
            ForEach(cls, null, (oid, rcd) =>
            {
                object obj = rcd.get_FldVal(shFld);
                // Null and DBNull are skipped, and so are empty strings unless they are allowed.
                // Only the first accepted value is kept, though every record is still visited.
                if (objVal == null && obj != null && obj != DBNull.Value && (bAllowEmptyStr || obj.ToString().Length > 0))
                {
                    objVal = obj;
                }
                return false;
            });
            return objVal;
        }

        public static object GetFirstValueNotNull(SFeatureCls sfcls, string strFld)
        {
            return GetFirstNotNullAttVal(sfcls, strFld, false);
        }

        /// <summary>
        /// 字段最大值(数值比数值，否则按文字)；无值为 null
        /// </summary>
        public static object GetFldMaxVal(SFeatureCls sfcls, string strFld, string strWhere)
        {
            short shFld = FieldIndex(sfcls, strFld);
            if (shFld < 0)
            {
                return null;
            }
            object objMax = null;
            ForEach(sfcls, strWhere, (oid, rcd) =>
            {
                object obj = rcd.get_FldVal(shFld);
                // Compares through IComparable. Numbers 3 and 12 give 12, but as strings "3" and
                // "12" the result is "3".
                if (obj != null && obj != DBNull.Value && (objMax == null || Comparer<object>.Default.Compare(obj, objMax) > 0))
                {
                    objMax = obj;
                }
                return false;
            });
            return objMax;
        }

        /// <summary>
        /// 对象号→字段值
        /// </summary>
        public static Dictionary<long, string> GetOidToKeyVal(SFeatureCls sfcls, string strFld, string strWhere)
        {
            Dictionary<long, string> dic = new Dictionary<long, string>();
            short shFld = FieldIndex(sfcls, strFld);
            if (shFld < 0)
            {
                return dic;
            }
            ForEach(sfcls, strWhere, (oid, rcd) =>
            {
                dic[oid] = rcd.GetFldToStr(shFld);
                return false;
            });
            return dic;
        }
        #endregion

        #region 表达式
        internal static double ToDouble(object obj)
        {
            double d;
            // Parses with the invariant culture. Null or text that does not parse gives 0.
            return obj != null && double.TryParse(Convert.ToString(obj, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>
        /// 求表达式的值(见 AttFldBetweenSet)
        /// </summary>
        internal static string EvalExp(string strExp, Record rcd, Fields flds)
        {
            List<string> lstTerm = SplitTop(strExp, '+');
            List<string> lstVal = new List<string>();
            bool bAllNum = true;
            foreach (string strTerm in lstTerm.Select(t => t.Trim()))
            {
                string strVal;
                bool bNum = false;
                // Quoted text loses its quotes and never counts as a number, so '1'+2 gives "12"
                // and not 3.
                if (strTerm.Length >= 2 && strTerm.StartsWith("'") && strTerm.EndsWith("'"))
                {
                    strVal = strTerm.Substring(1, strTerm.Length - 2);
                }
                else if (strTerm.EndsWith(")") && strTerm.IndexOf('(') > 0)
                {
                    // A function result always counts as text.
                    strVal = EvalFunc(strTerm, rcd, flds);
                }
                else if (flds != null && flds.FindField(strTerm) >= 0)
                {
                    strVal = rcd.GetFldToStr(flds.FindField(strTerm)) ?? "";
                    object obj = rcd.get_FldVal(flds.FindField(strTerm));
                    // A field counts as numeric by the type of its stored value, not by its text.
                    bNum = obj is double || obj is float || obj is int || obj is long || obj is short || obj is decimal;
                }
                else
                {
                    // A term that is neither a field nor a function is literal text. It counts as
                    // numeric when it parses as a number.
                    strVal = strTerm;
                    double d;
                    bNum = double.TryParse(strTerm, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                }
                bAllNum &= bNum;
                lstVal.Add(strVal);
            }
            // Values are summed only when there are several terms and all are numeric: "3+4.5"
            // gives "7.5". A numeric field A = 3 with 'x' gives "3x", and a single term is
            // returned as its text.
            if (bAllNum && lstVal.Count > 1)
            {
                return lstVal.Sum(v => ToDouble(v)).ToString(CultureInfo.InvariantCulture);
            }
            return string.Concat(lstVal);
        }

        private static string EvalFunc(string strTerm, Record rcd, Fields flds)
        {
            int nOpen = strTerm.IndexOf('(');
            string strFunc = strTerm.Substring(0, nOpen).Trim().ToLowerInvariant();
            // Arguments are split on top-level commas. The first argument is evaluated as an
            // expression, while counts are read as literal numbers and never as fields.
            List<string> lstArg = SplitTop(strTerm.Substring(nOpen + 1, strTerm.Length - nOpen - 2), ',');
            string strVal = EvalExp(lstArg[0], rcd, flds);
            int n1 = lstArg.Count > 1 ? (int)ToDouble(lstArg[1].Trim()) : 0;
            // Without a third argument the length defaults to the whole value.
            int n2 = lstArg.Count > 2 ? (int)ToDouble(lstArg[2].Trim()) : strVal.Length;
            switch (strFunc)
            {
                case "left":
                    // The count is clamped to the string length: left(A,10) with A = "abc" gives
                    // "abc", and a negative count gives "".
                    return strVal.Substring(0, Math.Min(Math.Max(n1, 0), strVal.Length));
                case "right":
                    n1 = Math.Min(Math.Max(n1, 0), strVal.Length);
                    return strVal.Substring(strVal.Length - n1);
                case "mid":
                    // The start position is 1-based: mid('abcdef',2,3) starts at index 1 and gives
                    // "bcd".
                    int nStart = Math.Min(Math.Max(n1 - 1, 0), strVal.Length);
                    return strVal.Substring(nStart, Math.Min(Math.Max(n2, 0), strVal.Length - nStart));
                default:
                    // An unknown function name returns the value of its first argument.
                    return strVal;
            }
        }

        /// <summary>
        /// 按分隔符拆分，引号和括号内的不拆
        /// </summary>
        private static List<string> SplitTop(string strExp, char chSep)
        {
            List<string> lst = new List<string>();
            int nDepth = 0;
            bool bQuote = false;
            int nStart = 0;
            for (int i = 0; i < strExp.Length; i++)
            {
                char ch = strExp[i];
                if (ch == '\'')
                {
                    // Each single quote toggles the quoted state, so separators and parentheses
                    // between a pair of quotes are ignored.
                    bQuote = !bQuote;
                }
                else if (!bQuote && ch == '(')
                {
                    nDepth++;
                }
                else if (!bQuote && ch == ')')
                {
                    nDepth--;
                }
                else if (!bQuote && nDepth == 0 && ch == chSep)
                {
                    // For "left(A,2)+'x,y'" split on '+', this gives "left(A,2)" and "'x,y'". The
                    // commas inside the parentheses and the quotes stay whole.
                    lst.Add(strExp.Substring(nStart, i - nStart));
                    nStart = i + 1;
                }
            }
            // The last piece is always added, so an empty input yields a single empty string.
            lst.Add(strExp.Substring(nStart));
            return lst;
        }
        #endregion
    }
}
