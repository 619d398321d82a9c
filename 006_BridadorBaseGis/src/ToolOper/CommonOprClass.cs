/*
 * Static helpers shared by the tools: reads and writes of DataRow and Record values, string and
 * XML utilities, bulk closing and disposal of MapGIS objects, and opening, querying and tabulating
 * feature classes. The value readers return null or an empty string instead of throwing when the
 * row, record or column is missing. The string readers build on the object readers. The release
 * helpers take any number of objects and skip nulls.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.UI.Controls;
using Bridador.MGBaseSurvey;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 工具的公共操作：取值、释放、打开、查询
    /// </summary>
    public partial class CommonOprClass
    {
        #region 取值
        public static object GetColObjValueOfDr(DataRow dr, string strCol)
        {
            // A missing row, an empty name, an unknown column and DBNull all give null, and the
            // caller cannot tell them apart.
            if (dr == null || string.IsNullOrEmpty(strCol) || !dr.Table.Columns.Contains(strCol) || dr[strCol] == DBNull.Value)
            {
                return null;
            }
            return dr[strCol];
        }

        /// <summary>
        /// 行中列的文字；无列或空值为空串
        /// </summary>
        public static string GetColStrValueOfDr(DataRow dr, string strCol)
        {
            object obj = GetColObjValueOfDr(dr, strCol);
            // The text is trimmed; for example, " 12 " gives "12".
            return obj == null ? "" : obj.ToString().Trim();
        }

        public static object GetObjValueOfRecord(Record rcd, string strFld)
        {
            if (rcd == null || rcd.Fields == null || rcd.Fields.FindField(strFld) < 0)
            {
                return null;
            }
            return rcd.GetFldValByName(strFld);
        }

        public static string GetStrValueOfRecord(Record rcd, string strFld)
        {
            object obj = GetObjValueOfRecord(rcd, strFld);
            // A DBNull read from the record also gives the empty string.
            return obj == null || obj == DBNull.Value ? "" : obj.ToString().Trim();
        }

        public static bool SetObjValueOfRecord(Record rcd, string strFld, object objVal)
        {
            if (rcd == null || rcd.Fields == null || rcd.Fields.FindField(strFld) < 0)
            {
                return false;
            }
            // A null value is stored as DBNull, and a missing field returns false without writing
            // anything.
            return rcd.SetFldValByName(strFld, objVal ?? DBNull.Value);
        }

        /// <summary>
        /// 记录的 mpArea(要素面积)保留 nDigit 位
        /// </summary>
        public static double GetMpArea(Record rcd, int nDigit)
        {
            // nDigit must be between 0 and 15, as Math.Round requires.
            return Math.Round(SurveyAttOper.ToDouble(GetObjValueOfRecord(rcd, "mpArea")), nDigit, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 当前时间串 yyyyMMddHHmmss
        /// </summary>
        public static string GetStrByDateTime()
        {
            // Uses the local clock in 24-hour form with zero padding, always 14 characters, so
            // these strings sort in time order.
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// 越界时截到串尾，起点越界为空串
        /// </summary>
        public static string GetSubstring(string str, int nStart, int nLen)
        {
            // For example, "ABCDE" with start 3 and length 10 gives "DE", while start 5 gives "".
            if (string.IsNullOrEmpty(str) || nStart < 0 || nStart >= str.Length || nLen <= 0)
            {
                return "";
            }
            return str.Substring(nStart, Math.Min(nLen, str.Length - nStart));
        }

        /// <summary>
        /// 读 XML 文件；不存在或格式不对为 null
        /// </summary>
        public static XmlDocument GetXmlDoc(string strPath)
        {
            // A missing file returns null without an exception. Only XML format errors are caught
            // while loading, so I/O errors such as an unreadable file still propagate.
            if (!File.Exists(strPath))
            {
                return null;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(strPath);
                return doc;
            }
            catch (XmlException)
            {
                return null;
            }
        }
        #endregion

        #region 释放
        public static void ReleaseIDisposableObjs(params IDisposable[] arrObj)
        {
            // A null array counts as empty, and so it does in each release helper below.
            foreach (IDisposable obj in arrObj ?? new IDisposable[0])
            {
                if (obj != null)
                {
                    obj.Dispose();
                }
            }
        }

        public static void ReleaseRecordSet(params RecordSet[] arrRs)
        {
            foreach (RecordSet rs in arrRs ?? new RecordSet[0])
            {
                if (rs != null)
                {
                    rs.Close();
                }
            }
        }

        public static void ReleaseSfcls(params SFeatureCls[] arrCls)
        {
            foreach (SFeatureCls cls in arrCls ?? new SFeatureCls[0])
            {
                if (cls != null)
                {
                    // Each class is closed and then disposed, so it must not be used after this
                    // call.
                    cls.Close();
                    cls.Dispose();
                }
            }
        }

        public static void ReleaseDataBase(params DataBase[] arrDb)
        {
            foreach (DataBase db in arrDb ?? new DataBase[0])
            {
                if (db != null)
                {
                    db.Close();
                    db.Dispose();
                }
            }
        }
        #endregion

        #region 打开与查询
        /// <summary>
        /// 按地址打开简单要素类；失败为 null
        /// </summary>
        public static SFeatureCls OpenSfclsByUrl(string strUrl)
        {
            // The as cast also gives null when the address opens something other than a simple
            // feature class.
            return string.IsNullOrEmpty(strUrl) ? null : GDBURLHelp.OpenXCls(strUrl) as SFeatureCls;
        }

        /// <summary>
        /// 类地址所在库的地址(去掉 /ds/、/sfcls/ 等之后的部分)
        /// </summary>
        public static string GetGdbUrlBySfclUrl(string strUrl)
        {
            if (string.IsNullOrEmpty(strUrl))
            {
                return "";
            }
            foreach (string strKind in new string[] { "/ds/", "/sfcls/", "/acls/", "/ocls/" })
            {
                int nIdx = strUrl.IndexOf(strKind, StringComparison.OrdinalIgnoreCase);
                if (nIdx > 0)
                {
                    return strUrl.Substring(0, nIdx);
                }
            }
            return strUrl;
        }

        /// <summary>
        /// 按属性条件与空间条件查询；geom 为空或方式为 None 时只按属性
        /// </summary>
        public static RecordSet GetRecoreSetByFilterAndSpa(SFeatureCls sfcls, string strFilter = "", IGeometry geom = null, SpaQueryMode mode = SpaQueryMode.None, SetCursorType cursorType = SetCursorType.CursorForwardOnly)
        {
            if (sfcls == null)
            {
                return null;
            }
            QueryDef def = new QueryDef();
            // An empty filter is passed as null rather than as an empty string.
            def.Filter = string.IsNullOrEmpty(strFilter) ? null : strFilter;
            if (geom != null && mode != SpaQueryMode.None)
            {
                def.SetSpatial(geom, mode);
            }
            return sfcls.Select(def);
        }

        /// <summary>
        /// 要素类的属性表：OID 列与各属性字段
        /// </summary>
        public static DataTable ConvertSfclsToDt(SFeatureCls sfcls)
        {
            DataTable dt = new DataTable(sfcls == null ? "" : sfcls.Name);
            if (sfcls == null || sfcls.Fields == null)
            {
                return dt;
            }
            Fields flds = sfcls.Fields;
            // OID occupies column 0, so field i goes to column i + 1. The columns are typed object
            // so any field value fits.
            dt.Columns.Add("OID", typeof(long));
            for (int i = 0; i < flds.Count; i++)
            {
                dt.Columns.Add(flds[i].FieldName, typeof(object));
            }
            SurveyAttOper.ForEach(sfcls, null, (oid, rcd) =>
            {
                DataRow dr = dt.NewRow();
                dr["OID"] = oid;
                for (int i = 0; i < flds.Count; i++)
                {
                    // Null field values are stored as DBNull, which DataRow uses for missing
                    // values.
                    dr[i + 1] = rcd.get_FldVal(i) ?? DBNull.Value;
                }
                dt.Rows.Add(dr);
                return false;
            });
            return dt;
        }

        /// <summary>
        /// 调程序目录下程序集中类的静态方法；找不到为 null
        /// </summary>
        public static object ExecuteMethodByReflection(string strDll, string strType, string strMethod, Type[] arrArgType, object[] arrArg)
        {
            // The DLL path is taken relative to the application's base directory, not the current
            // directory; a missing file gives null instead of an exception.
            string strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strDll);
            if (!File.Exists(strPath))
            {
                return null;
            }
            Type type = Assembly.LoadFrom(strPath).GetType(strType);
            // Public and non-public static methods both match and are chosen by exact parameter
            // types; a null type list looks for a method with no parameters.
            MethodInfo method = type == null ? null : type.GetMethod(strMethod, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, arrArgType ?? Type.EmptyTypes, null);
            // A void method also gives null here, and an exception thrown by the called method
            // arrives wrapped in TargetInvocationException.
            return method == null ? null : method.Invoke(null, arrArg);
        }

        /// <summary>
        /// 两区有公共边(交集含线)，只在点上相接不算
        /// </summary>
        public static bool HasCommonEdgeBetweenTwoGeopolygons(GeoPolygon poly1, GeoPolygon poly2)
        {
            if (poly1 == null || poly2 == null)
            {
                return false;
            }
            NetTopologySuite.Geometries.Geometry g1 = GeomUtil.ToNts(poly1);
            NetTopologySuite.Geometries.Geometry g2 = GeomUtil.ToNts(poly2);
            // The boundaries must meet in something of dimension Curve or higher. Two squares
            // sharing a side meet in a line and count, while squares touching only at a corner
            // meet in a point and do not.
            return g1 != null && g2 != null && g1.Intersects(g2) && g1.Boundary.Intersection(g2.Boundary).Dimension >= NetTopologySuite.Geometries.Dimension.Curve;
        }
        #endregion
    }
}
