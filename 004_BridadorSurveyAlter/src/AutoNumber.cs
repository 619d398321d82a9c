/*
 * Builds composite feature numbers from the part rules in Identifier.xml, and keeps the highest
 * sequence used for each prefix in the ZRZY_MAXINDEX table. CreateNumber and CreateNumberNew load
 * the rules and the whole table once per call. Then, for each rule whose LayerName matches, they
 * join the rule's parts in order: fixed values, padded attributes of the feature, padded values
 * queried from other layers, and sequence numbers. A sequence starts from the static GetMaxIndex,
 * which uses the stored maximum for the prefix built so far and otherwise scans the feature class.
 * SaveMaxIndex writes the advanced maxima back, and GetRect supplies the small box used by spatial
 * parts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{
    public class AutoNumber
    {
        /// <summary>
        /// Loads the current map, the numbering rules and a snapshot of ZRZY_MAXINDEX into the
        /// instance fields. On a failure it returns early and leaves the later fields null. The
        /// static methods cannot read these fields and load their own copies.
        /// </summary>
        public AutoNumber()
        {
            _map = null;
            _identifier = null;
            _dtMaxNo = null;
            _map = BaseGlobalOper.bridadorGetCurMap();
            object obj = ReadConfiguration.GetObjectFromXmlModel(ReadModel.Identifier);
            _identifier = obj as Identifier;
            if (_identifier == null)
            {
                DebugTool.yDebugStr("读取Identifier.xml失败!");
                return;
            }
            bool res = false;
            CBaseOleDb connDB = new CBaseOleDb("",BaseGlobalOper.bridadorGetCurConnectionStr());
            // When the table is absent, the CreateSql text from Identifier.xml is executed to
            // create it, and the new table is then opened for reading.
            if (!connDB.IsExitTab(_strTableName))
            {
                res = connDB.ExecSql(_identifier.SQL);
                if (!res)
                {
                    DebugTool.yDebugStr(string.Format("{0}语句执行失败!", _identifier.SQL));
                    return;
                }
                connDB.OpenTbl(_strTableName);
            }
            else
            {
                res = true;
            }
            if (!res)
            {
                return;
            }
            OleDbDataAdapter odda = null;
            // The filter 1=1 matches every row, so the whole prefix-to-maximum table is read.
            _dtMaxNo = connDB.GetDataTable("1=1", ref odda);
            connDB.Close();

        }

        /// <summary>
        /// Returns a square of half-width dEsp around one representative point: the first point of
        /// a point set, the single point, or a polygon's computed label point. Any other geometry,
        /// or a polygon without a label, gives null, and the callers then skip their spatial parts.
        /// For a point at (100, 200) with the default 1E-06, the box runs from (99.999999,
        /// 199.999999) to (100.000001, 200.000001).
        /// </summary>
        public static Rect GetRect(IGeometry geom, double dEsp = 1E-06)
        {
            Rect rect = null;
            if (geom is GeoPoints)
            {
                GeoPoints pts = geom as GeoPoints;
                Dot3D dot = pts.GetItem(0);
                rect = new Rect(dot.X - dEsp, dot.Y - dEsp, dot.X + dEsp, dot.Y + dEsp);
            }
            else if (geom is GeoPoint)
            {
                GeoPoint pt = geom as GeoPoint;
                Dot3D dot = pt.Get();
                rect = new Rect(dot.X - dEsp, dot.Y - dEsp, dot.X + dEsp, dot.Y + dEsp);
            }
            else if (geom is GeoPolygon)
            {
                GeoPolygon poly = geom as GeoPolygon;
                Dot label = poly.CaculateLabel();
                if (label != null)
                {
                    rect = new Rect(label.X - dEsp, label.Y - dEsp, label.X + dEsp, label.Y + dEsp);
                }
            }
            return rect;
        }


        private Dictionary<string, int> GetMaxIndex(SFeatureCls sfcls, string strWhere, string strFldName, int iLastLength, int iSum)
        {
            int imax = -1;
            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.DynamicCursor;
            qd.Filter = strWhere;
            Dictionary<string, int> res = new Dictionary<string, int>();
            RecordSet rcds = sfcls.Select(qd);
            if (rcds != null && rcds.Count > 0)
            {
                rcds.MoveFirst();
                while (!rcds.IsEOF)
                {
                    string strValue = rcds.Att.GetFldToStr(strFldName);
                    if (!string.IsNullOrWhiteSpace(strValue) && strValue.Length == iSum)
                    {
                        int num = 0;
                        string strPrefix = strValue.Substring(0, strValue.Length - iLastLength);
                        string strSuffix = strValue.Substring(strValue.Length - iLastLength);
                        if (int.TryParse(strSuffix, out num))
                        {
                            if (imax < num)
                            {
                                if (!res.ContainsKey(strPrefix))
                                {
                                    res.Add(strPrefix, 0);
                                }
                                res[strPrefix] = num;
                            }
                        }
                    }
                    rcds.MoveNext();
                }
            }
            return res;
        }


        /// <summary>
        /// Keeps one row per prefix in ZRZY_MAXINDEX by deleting any existing row for that prefix
        /// and then inserting PREFIX and MAXINDEX. Does nothing for a null or empty map, and writes
        /// nothing if the table cannot be opened.
        /// </summary>
        private static void SaveMaxIndex(Dictionary<string, int> dicIndex)
        {
            if (dicIndex == null || dicIndex.Count == 0)
            {
                return;
            }

            CBaseOleDb con = new CBaseOleDb("",BaseGlobalOper.bridadorGetCurConnectionStr());
            if (con.OpenTbl(_strTableName))
            {
                Dictionary<string, object> dicRecord = new Dictionary<string, object>();
                foreach (var item in dicIndex)
                {
                    dicRecord.Clear();
                    dicRecord.Add("PREFIX", item.Key);
                    dicRecord.Add("MAXINDEX", item.Value);
                    // Single quotes are doubled so that a prefix containing a quote still forms a
                    // valid literal in the delete filter.
                    con.Delete(string.Format("PREFIX='{0}'", item.Key.Replace("'", "''")));
                    con.Insert2(dicRecord);
                }
            }

            con.Close();
        }
        /// <summary>
        /// Returns the highest sequence already used after strPrefix. It looks first in the stored
        /// ZRZY_MAXINDEX snapshot dt and otherwise scans sfcls. It returns 0 when nothing is found,
        /// so the caller's first number becomes 1.
        /// </summary>
        private static int GetMaxIndex(DataTable dt, SFeatureCls sfcls, string strFldName, string strWhere, string strPrefix, int iLastLength, int iSum)
        {
            int imax = -1;
            if (dt != null)
            {
                // Rows are compared as text, and only the first row whose PREFIX equals strPrefix
                // is used.
                var qery = dt.Rows.Cast<DataRow>().Where(dr => string.Format("{0}", dr["PREFIX"]) == strPrefix).Select(dr => string.Format("{0}", dr["MAXINDEX"])).ToList();
                if (qery != null && qery.Count > 0)
                {
                    string strVal = string.Format("{0}", qery[0]);
                    int num = 0;
                    if (int.TryParse(strVal, out num))
                    {
                        // A stored maximum of 0, or a value that does not parse, counts as absent
                        // and forces the scan below.
                        if (num != 0)
                        {
                            imax = num;
                        }
                    }
                }
            }
            if (imax == -1)
            {
                QueryDef qd = new QueryDef();
                qd.CursorType = SetCursorType.DynamicCursor;
                string strSafePrefix = strPrefix == null ? null : strPrefix.Replace("'", "''");
                // Selects features that satisfy the rule's Where text and whose number field
                // starts with the prefix. For prefix 4201 the filter ends in like '4201%'.
                qd.Filter = string.Format("{0} and {1} like '{2}%'", strWhere, strFldName, strSafePrefix);
                RecordSet rcds = sfcls.Select(qd);
                if (rcds != null && rcds.Count > 0)
                {
                    rcds.MoveFirst();
                    while (!rcds.IsEOF)
                    {
                        string strValue = rcds.Att.GetFldToStr(strFldName);
                        // Only values of the full number length iSum count, and their last
                        // iLastLength characters are the sequence. With iSum 8 and iLastLength 4,
                        // the values 42010007 and 42010012 give a maximum of 12.
                        if (!string.IsNullOrWhiteSpace(strValue) && strValue.Length == iSum)
                        {
                            int num = 0;
                            string strSuffix = strValue.Substring(strValue.Length - iLastLength);
                            if (int.TryParse(strSuffix, out num))
                            {
                                if (imax < num)
                                {
                                    imax = num;
                                }
                            }
                        }
                        rcds.MoveNext();
                    }
                }
            }

            return imax == -1 ? 0 : imax;
        }


        /// <summary>
        /// Builds the number for feature oid of layer strLyrName. It returns the number keyed by
        /// the matching rule's NoFieldName, plus raw values read from other layers keyed by their
        /// field names. It returns an empty dictionary for a null class, OID 0, a blank layer name
        /// or no current map. It returns null if ZRZY_MAXINDEX can neither be opened nor created.
        /// </summary>
        public static Dictionary<string, string> CreateNumber(SFeatureCls sfcls, string strLyrName, long oid, Dictionary<int, string> dicReplace = null, string strAutoField = null)
        {
            Dictionary<string, string> dicRes = new Dictionary<string, string>();
            if (sfcls == null || oid == 0 || string.IsNullOrWhiteSpace(strLyrName))
            {
                return dicRes;
            }

            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map == null)
            {
                return dicRes;
            }

            object obj = ReadConfiguration.GetObjectFromXmlModel(ReadModel.Identifier);
            Identifier info = obj as Identifier;
            if (info != null)
            {
                CBaseOleDb connDB = new CBaseOleDb("", BaseGlobalOper.bridadorGetCurConnectionStr());
                // If the table cannot be opened, it is created with the configured CreateSql and
                // opened again. The full table is then read once and shared by all rules.
                if (!connDB.OpenTbl(_strTableName))
                {
                    bool res = connDB.ExecSql(info.SQL);
                    if (!res)
                    {
                        DebugTool.yDebugStr(string.Format("{0}语句执行失败!", info.SQL));
                        DebugTool.yDebugStr(string.Format("打开表失败：{0}", _strTableName));
                        connDB.Close();
                        return null;
                    }
                    connDB.OpenTbl(_strTableName);
                }
                OleDbDataAdapter odda = null;
                DataTable dt = connDB.GetDataTable("1=1", ref odda);
                connDB.Close();

                foreach (var res in info.IdentifierInfos)
                {
                    // A rule's number length is the sum of its parts' QueryLength values, and a
                    // number of any other length is discarded at the end.
                    int iSum = res.PartInfos.Select(pInfo => pInfo.QueryLength).Sum();
                    if (res.LayerName == strLyrName)
                    {
                        // Holds per-call counters keyed by the prefix built so far; each sequence
                        // part reserves the next value under its own prefix.
                        Dictionary<string, int> dicMaxIndex = new Dictionary<string, int>();

                        string val = "";
                        Record rcd = sfcls.GetAtt(oid);
                        if (rcd == null)
                        {
                            continue;
                        }
                        // Computed once per rule and reused by every spatial-query part of that
                        // rule.
                        Rect rect = GetRect(sfcls.GetGeometry(oid));
                        foreach (var part in res.PartInfos)
                        {
                            if (string.IsNullOrWhiteSpace(part.QueryLayerName))
                            {
                                if (part.AutoNumber)//自动编号 
                                {
                                    if (string.IsNullOrWhiteSpace(part.Value))//无固定值 
                                    {
                                        // The first sequence for a prefix comes from the stored or
                                        // scanned maximum. For example, with val 420102,
                                        // QueryLength 4 and a stored maximum of 37, the code
                                        // appends 0038 and records 38 for 420102.
                                        if (!dicMaxIndex.ContainsKey(val))
                                        {
                                            int imax = GetMaxIndex(dt, sfcls, res.NoFieldName, res.Where, val, part.QueryLength, iSum);
                                            dicMaxIndex.Add(val, imax);
                                        }
                                        string key = val;
                                        int num = dicMaxIndex[key];

                                        val += (num + 1).ToString().PadLeft(part.QueryLength, '0');
                                        dicMaxIndex[key] = num + 1;
                                    }
                                    else
                                    {
                                        // A fixed value is appended exactly as written, without
                                        // padding.
                                        val += part.Value;
                                    }
                                }
                                else
                                {
                                    // A part read from the feature's own record is left-padded
                                    // with zeros to QueryLength, so 7 with length 3 becomes 007. A
                                    // blank or too-long value skips the part, which leaves val
                                    // short so that the final length check rejects it.
                                    string strVal = rcd.GetFldToStr(part.QueryFieldName);
                                    if (string.IsNullOrWhiteSpace(strVal) || strVal.Length > part.QueryLength)
                                    {
                                        DebugTool.yDebugStr(string.Format("图层:{0} OID:{1} 字段:{2} 格式不标准！", part.QueryLayerName, oid, part.QueryLayerName));
                                        continue;
                                    }
                                    val += strVal.PadLeft(part.QueryLength, '0');
                                }
                            }
                            else
                            {
                                SFeatureCls sfclsTmp = BaseMapOper.bridadorMapGetsfcls(map, part.QueryLayerName);
                                if (sfclsTmp == null)
                                {
                                    continue;
                                }

                                QueryDef qd = new QueryDef();
                                // Spatial parts select features of the other layer inside the box
                                // from GetRect; attribute parts use the part's Filter. A continue
                                // inside this switch moves on to the next part.
                                switch (part.QueryType)
                                {
                                    case "空间查询":

                                        if (rect == null)
                                        {
                                            DebugTool.yDebugStr(string.Format("图层:{0} OID:{1}获取空间点失败！", res.LayerName, oid));
                                            continue;
                                        }
                                        qd.SetRect(rect);
                                        break;
                                    case "属性查询":
                                        qd.Filter = part.Filter;
                                        break;
                                    default:
                                        XtraMessageBox.Show(string.Format("图层{0}不支持{1}！", part.QueryLayerName, part.QueryType));
                                        continue;
                                }

                                RecordSet rcds = sfclsTmp.Select(qd);
                                if (rcds != null && rcds.Count > 0)
                                {
                                    rcds.MoveFirst();
                                    // Only the first selected record is used. Its raw value is
                                    // also returned under the field name, and the first value seen
                                    // for that name is kept.
                                    string strVal = rcds.Att.GetFldToStr(part.QueryFieldName);
                                    if (string.IsNullOrWhiteSpace(strVal) || strVal.Length > part.QueryLength)
                                    {
                                        DebugTool.yDebugStr(string.Format("图层:{0} OID:{1} 字段:{2} 格式不标准！", part.QueryLayerName, rcds.CurrentID, part.QueryLayerName));
                                        continue;
                                    }
                                    else
                                    {
                                        if (!dicRes.ContainsKey(part.QueryFieldName))
                                        {
                                            dicRes.Add(part.QueryFieldName, strVal);
                                        }
                                        val += strVal.PadLeft(part.QueryLength, '0');
                                    }
                                }
                            }
                        }
                        // Each dicReplace key is a character position. While the number is shorter
                        // than iSum, the text is inserted at that position; once it is full
                        // length, the same number of characters is overwritten instead. For
                        // 12345678 with {2: AB}, the result is 12AB5678. The edited text replaces
                        // val only if it ends at exactly iSum characters.
                        if (dicReplace != null && res.NoFieldName == strAutoField)
                        {
                            string strTmp = val;
                            strTmp = strTmp == null ? "" : strTmp;
                            foreach (var key in dicReplace.Keys)
                            {
                                if (strTmp.Length < iSum)
                                {
                                    strTmp = strTmp.Insert(key, dicReplace[key]);
                                }
                                else if (strTmp.Length >= key + dicReplace[key].Length)
                                {
                                    strTmp = strTmp.Remove(key, dicReplace[key].Length);
                                    strTmp = strTmp.Insert(key, dicReplace[key]);
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(strTmp) && strTmp.Length == iSum)
                            {
                                val = strTmp;
                            }
                        }
                        // The number is returned only when it has exactly iSum characters.
                        if (!string.IsNullOrWhiteSpace(val) && val.Length == iSum)
                        {
                            dicRes.Add(res.NoFieldName, val);
                        }
                        // Stores the counters advanced for this rule, so the next call, which
                        // rereads the table, continues after them.
                        SaveMaxIndex(dicMaxIndex);
                    }
                }
            }
            return dicRes;
        }

        /// <summary>
        /// Builds numbers the same way as CreateNumber, but the attribute record and the search box
        /// come from the caller instead of being read from sfcls by OID, so no OID is checked. A
        /// null rcd skips every matching rule.
        /// </summary>
        public static Dictionary<string, string> CreateNumberNew(SFeatureCls sfcls, string strLyrName, Record rcd, Rect rect, Dictionary<int, string> dicReplace = null, string strAutoField = null)
        {
            Dictionary<string, string> dicRes = new Dictionary<string, string>();
            if (sfcls == null || string.IsNullOrWhiteSpace(strLyrName))
            {
                return dicRes;
            }

            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map == null)
            {
                return dicRes;
            }

            object obj = ReadConfiguration.GetObjectFromXmlModel(ReadModel.Identifier);
            Identifier info = obj as Identifier;
            if (info != null)
            {
                CBaseOleDb connDB = new CBaseOleDb("", BaseGlobalOper.bridadorGetCurConnectionStr());
                if (!connDB.OpenTbl(_strTableName))
                {
                    bool res = connDB.ExecSql(info.SQL);
                    if (!res)
                    {
                        DebugTool.yDebugStr(string.Format("{0}语句执行失败!", info.SQL));
                        DebugTool.yDebugStr(string.Format("打开表失败：{0}", _strTableName));
                        connDB.Close();
                        return null;
                    }
                    connDB.OpenTbl(_strTableName);
                }
                OleDbDataAdapter odda = null;
                DataTable dt = connDB.GetDataTable("1=1", ref odda);
                connDB.Close();

                foreach (var res in info.IdentifierInfos)
                {
                    int iSum = res.PartInfos.Select(pInfo => pInfo.QueryLength).Sum();
                    if (res.LayerName == strLyrName)
                    {
                        Dictionary<string, int> dicMaxIndex = new Dictionary<string, int>();

                        string val = "";
                        if (rcd == null)
                        {
                            continue;
                        }
                        foreach (var part in res.PartInfos)
                        {
                            if (string.IsNullOrWhiteSpace(part.QueryLayerName))
                            {
                                if (part.AutoNumber)//自动编号 
                                {
                                    if (string.IsNullOrWhiteSpace(part.Value))//无固定值 
                                    {
                                        if (!dicMaxIndex.ContainsKey(val))
                                        {
                                            int imax = GetMaxIndex(dt, sfcls, res.NoFieldName, res.Where, val, part.QueryLength, iSum);
                                            dicMaxIndex.Add(val, imax);
                                        }
                                        string key = val;
                                        int num = dicMaxIndex[key];

                                        val += (num + 1).ToString().PadLeft(part.QueryLength, '0');
                                        dicMaxIndex[key] = num + 1;
                                    }
                                    else
                                    {
                                        val += part.Value;
                                    }
                                }
                                else
                                {
                                    string strVal = rcd.GetFldToStr(part.QueryFieldName);
                                    if (string.IsNullOrWhiteSpace(strVal) || strVal.Length > part.QueryLength)
                                    {
                                        DebugTool.yDebugStr(string.Format("图层:{0} 字段:{1} 格式不标准！", part.QueryLayerName, part.QueryLayerName));
                                        continue;
                                    }
                                    val += strVal.PadLeft(part.QueryLength, '0');
                                }
                            }
                            else
                            {
                                SFeatureCls sfclsTmp = BaseMapOper.bridadorMapGetsfcls(map, part.QueryLayerName);
                                if (sfclsTmp == null)
                                {
                                    continue;
                                }

                                QueryDef qd = new QueryDef();
                                switch (part.QueryType)
                                {
                                    case "空间查询":

                                        if (rect == null)
                                        {
                                            DebugTool.yDebugStr(string.Format("图层:{0} 获取空间点失败！", res.LayerName));
                                            continue;
                                        }
                                        qd.SetRect(rect);
                                        break;
                                    case "属性查询":
                                        qd.Filter = part.Filter;
                                        break;
                                    default:
                                        XtraMessageBox.Show(string.Format("图层{0}不支持{1}！", part.QueryLayerName, part.QueryType));
                                        continue;
                                }

                                RecordSet rcds = sfclsTmp.Select(qd);
                                if (rcds != null && rcds.Count > 0)
                                {
                                    rcds.MoveFirst();
                                    string strVal = rcds.Att.GetFldToStr(part.QueryFieldName);
                                    // A queried XZQDM value must have exactly 12 characters.
                                    // Otherwise a message is shown and the values collected so far
                                    // are returned, which ends all remaining rules without saving
                                    // their counters.
                                    if (part.QueryFieldName.CompareTo("XZQDM") == 0)
                                    {
                                        if (string.IsNullOrEmpty(strVal) || strVal.Length != 12)
                                        {
                                            DebugTool.yDebugStr(string.Format("请检查{0}的{1}字段的值是否正确！", sfclsTmp.AliasName, part.QueryFieldName));
                                            XtraMessageBox.Show(string.Format("请检查{0}的{1}字段的值是否正确！", sfclsTmp.AliasName, part.QueryFieldName));
                                            return dicRes;
                                        }
                                    }
                                    if (string.IsNullOrWhiteSpace(strVal) || strVal.Length > part.QueryLength || string.IsNullOrEmpty(strVal))
                                    {
                                        DebugTool.yDebugStr(string.Format("图层:{0} OID:{1} 字段:{2} 格式不标准！", part.QueryLayerName, rcds.CurrentID, part.QueryLayerName));
                                        continue;
                                    }
                                    else
                                    {
                                        if (!dicRes.ContainsKey(part.QueryFieldName))
                                        {
                                            dicRes.Add(part.QueryFieldName, strVal);
                                        }
                                        val += strVal.PadLeft(part.QueryLength, '0');
                                    }
                                }
                            }
                        }
                        if (dicReplace != null && res.NoFieldName == strAutoField)
                        {
                            string strTmp = val;
                            strTmp = strTmp == null ? "" : strTmp;
                            foreach (var key in dicReplace.Keys)
                            {
                                if (strTmp.Length < iSum)
                                {
                                    strTmp = strTmp.Insert(key, dicReplace[key]);
                                }
                                else if (strTmp.Length >= key + dicReplace[key].Length)
                                {
                                    strTmp = strTmp.Remove(key, dicReplace[key].Length);
                                    strTmp = strTmp.Insert(key, dicReplace[key]);
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(strTmp) && strTmp.Length == iSum)
                            {
                                val = strTmp;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(val) && val.Length == iSum)
                        {
                            dicRes.Add(res.NoFieldName, val);
                        }
                        SaveMaxIndex(dicMaxIndex);
                    }
                }
            }
            return dicRes;
        }
        /// <summary>
        /// Table holding one PREFIX and MAXINDEX row per number prefix; the constructor and every
        /// static method share it.
        /// </summary>
        private const string _strTableName = "ZRZY_MAXINDEX";
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        private Map _map;
        private Identifier _identifier;

        private DataTable _dtMaxNo;
    }
}
