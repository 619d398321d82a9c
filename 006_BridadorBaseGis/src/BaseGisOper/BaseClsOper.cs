/*
 * Wraps the vector class API for querying, temporary classes, copying and creating classes.
 * Queries turn a where-clause into a list of OIDs, and most other methods go through that list.
 * Temporary classes are built in a temporary database with the same structure as a source class,
 * then filled by bridadorClsCopy. Copying matches attributes to the target structure by field
 * name. The same create-then-copy path backs bridadorNewCls and bridadorClsSaveAs, and the
 * region-to-line conversion writes region boundaries into a line class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Linemerge;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 类操作：查询、临时类、拷贝、新建
    /// </summary>
    public static partial class BaseClsOper
    {
        #region 查询
        private static QueryDef NewQuery(string strExp)
        {
            QueryDef qd = new QueryDef();
            // A null expression becomes an empty filter, so bridadorGetOidsByExp(cls) and
            // bridadorGetOidsByExp(cls, "") select the same records.
            qd.Filter = strExp ?? "";
            return qd;
        }

        /// <summary>
        /// Reads the OIDs in record-set order and disposes the set itself, so callers of the OID
        /// methods never hold an open record set. A null set gives an empty list.
        /// </summary>
        private static List<long> ReadOids(RecordSet rs)
        {
            List<long> lstOid = new List<long>();
            if (rs == null)
            {
                return lstOid;
            }
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lstOid.Add(rs.CurrentID);
            }
            rs.Dispose();
            return lstOid;
        }

        /// <summary>
        /// 满足条件(SQL where，空为全部)的 OID
        /// </summary>
        public static List<long> bridadorGetOidsByExp(IVectorCls cls, string strExp = null)
        {
            return cls == null ? new List<long>() : ReadOids(cls.Select(NewQuery(strExp)));
        }

        public static RecordSet bridadorGetRecordSetByExp(SFeatureCls sfcls, string strExp)
        {
            // Unlike the OID queries, the record set is returned open and is not disposed here. A
            // null class gives null rather than an empty set.
            return sfcls == null ? null : sfcls.Select(NewQuery(strExp));
        }

        /// <summary>
        /// 过滤条件：字符串为 SQL 条件，List&lt;long&gt; 为 OID 列表，null 为全部
        /// </summary>
        private static List<long> FilterOids(IVectorCls cls, object objFilter)
        {
            // A List<long> is returned as the same list object, not copied. Any other type, such
            // as a long[], fails both casts and becomes a null expression, which selects every
            // record.
            List<long> lstOid = objFilter as List<long>;
            if (lstOid != null)
            {
                return lstOid;
            }
            return bridadorGetOidsByExp(cls, objFilter as string);
        }

        /// <summary>
        /// 批量取字段值，与 OID 一一对应
        /// </summary>
        public static List<object> bridadorClsBatGetValue(SFeatureCls sfcls, string strFldName, List<long> lstOid)
        {
            List<object> lstVal = new List<object>();
            if (sfcls == null || lstOid == null)
            {
                return lstVal;
            }
            // The result has one entry per OID in the same order. An OID with no record gives
            // null, so positions stay aligned with lstOid.
            foreach (long lOid in lstOid)
            {
                Record rcd = sfcls.GetAtt(lOid);
                lstVal.Add(rcd == null ? null : rcd.get_FldVal(strFldName));
            }
            return lstVal;
        }

        /// <summary>
        /// 属性转为表；bOid 时加 oid 列；aryFld 为空取全部字段
        /// </summary>
        public static DataTable bridadorClsToDataTable(IVectorCls cls, bool bOid, string[] aryFld, string strExp)
        {
            if (cls == null)
            {
                return null;
            }
            Fields flds = cls.Fields;
            List<string> lstFld = new List<string>();
            // With no field list, every field of the class is taken, system fields included, in
            // class order.
            if (aryFld == null || aryFld.Length == 0)
            {
                for (int i = 0; i < flds.Count; i++)
                {
                    lstFld.Add(flds.GetItem(i).FieldName);
                }
            }
            else
            {
                lstFld.AddRange(aryFld);
            }
            DataTable dt = new DataTable(cls.ClsName);
            if (bOid)
            {
                // Added first so it is the first column. A class field also named oid is then
                // skipped by the Contains check below, which ignores case.
                dt.Columns.Add("oid", typeof(long));
            }
            foreach (string strFld in lstFld)
            {
                // Requested names that are not in the class are dropped silently. Duplicates keep
                // only their first column.
                Field fld = flds.GetItem(strFld);
                if (fld != null && !dt.Columns.Contains(strFld))
                {
                    dt.Columns.Add(strFld, ColumnType(fld.FieldType));
                }
            }
            foreach (long lOid in bridadorGetOidsByExp(cls, strExp))
            {
                Record rcd = cls.GetAtt(lOid);
                DataRow dr = dt.NewRow();
                foreach (DataColumn col in dt.Columns)
                {
                    // The oid column is filled from the loop's OID only when bOid is set. Without
                    // it, a class field named oid is read from the record like any other field.
                    object objVal = col.ColumnName == "oid" && bOid ? lOid : rcd.get_FldVal(col.ColumnName);
                    // Null field values are stored as DBNull, because DataRow does not accept a
                    // CLR null.
                    dr[col] = objVal ?? DBNull.Value;
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Same as the overload above, with the parameters reordered so that a call with only the
        /// class converts every field of every record without an oid column.
        /// </summary>
        public static DataTable bridadorClsToDataTable(IVectorCls cls, string[] aryFld = null, string strExp = null, bool bOid = false)
        {
            return bridadorClsToDataTable(cls, bOid, aryFld, strExp);
        }

        /// <summary>
        /// 字段类型对应的列类型：取该类型存储数值时的 .NET 类型，非数值为字符串
        /// </summary>
        private static Type ColumnType(FieldType type)
        {
            // Builds a one-field record of the given type, stores the text "0" in it and reads it
            // back. The .NET type of the value read back becomes the column type. A null read-back
            // falls back to string.
            Field fld = new Field();
            fld.FieldName = "v";
            fld.FieldType = type;
            Fields flds = new Fields();
            flds.AppendField(fld);
            Record rcd = new Record();
            rcd.Fields = flds;
            rcd.set_FldVal(0, "0");
            object objVal = rcd.get_FldVal(0);
            return objVal == null ? typeof(string) : objVal.GetType();
        }
        #endregion

        #region 临时类
        /// <summary>
        /// 在临时库中建空的简单要素类
        /// </summary>
        public static SFeatureCls bridadorOpenTempSFCls(GeomType type, Fields flds, ref DataBase db)
        {
            // The ref parameter is always overwritten with a new temporary database, even when the
            // caller passed one in.
            db = DataBase.OpenTempDB();
            if (db == null)
            {
                return null;
            }
            SFeatureCls sfcls = new SFeatureCls(db);
            // The name is a new GUID in "N" format (32 hex digits without dashes), so repeated
            // calls never collide. Dataset ID 0 and spatial reference ID 0 are passed.
            if (sfcls.Create(Guid.NewGuid().ToString("N"), type, 0, 0, flds) <= 0)
            {
                // On failure the temporary database opened just above is freed and db is reset to
                // null, so the caller has nothing to release.
                DataBase.FreeTempDB(db);
                db = null;
                return null;
            }
            return sfcls;
        }

        /// <summary>
        /// 在临时库中建与源类同结构(同类型、几何类型、空间参照、字段)的空类：db 为开着的临时库时建在其中（调用者以同一个库建几个临时类，
        /// 最后释放它一次），否则新开一个临时库交给db
        /// </summary>
        public static IVectorCls bridadorOpenTempClsFromCls(IVectorCls cls, ref DataBase db)
        {
            if (cls == null)
            {
                return null;
            }
            // An open database passed by the caller is reused. On failure it is left open, because
            // only a database opened here is freed.
            bool bNewDb = db == null || !db.HasOpened;
            if (bNewDb)
            {
                db = DataBase.OpenTempDB();
            }
            if (db == null)
            {
                return null;
            }
            IVectorCls clsTmp = NewClsLike(cls, db, Guid.NewGuid().ToString("N"), 0);
            if (clsTmp == null && bNewDb)
            {
                DataBase.FreeTempDB(db);
                db = null;
            }
            return clsTmp;
        }

        /// <summary>
        /// 同上，调用方以 out 接收临时库
        /// </summary>
        public static IVectorCls bridadorOpenTempClsFromCls(SFeatureCls sfcls, out DataBase db)
        {
            db = null;
            return bridadorOpenTempClsFromCls((IVectorCls)sfcls, ref db);
        }

        /// <summary>
        /// 按源类建同结构的类
        /// </summary>
        private static IVectorCls NewClsLike(IVectorCls cls, DataBase db, string strName, int iDsID)
        {
            // The annotation check comes before the simple feature check. A class that is none of
            // the three kinds gives null.
            AnnotationCls acls = cls as AnnotationCls;
            if (acls != null)
            {
                AnnotationCls aclsNew = new AnnotationCls(db);
                // The new class is returned only when Create reports a positive result, otherwise
                // null. The same rule holds for the other two kinds.
                return aclsNew.Create(strName, iDsID, SrIDIn(acls, db), acls.Fields) > 0 ? aclsNew : null;
            }
            SFeatureCls sfcls = cls as SFeatureCls;
            if (sfcls != null)
            {
                SFeatureCls sfclsNew = new SFeatureCls(db);
                return sfclsNew.Create(strName, sfcls.GeomType, iDsID, SrIDIn(sfcls, db), sfcls.Fields) > 0 ? sfclsNew : null;
            }
            ObjectCls ocls = cls as ObjectCls;
            if (ocls != null)
            {
                ObjectCls oclsNew = new ObjectCls(db);
                return oclsNew.Create(strName, iDsID, ocls.Fields) > 0 ? oclsNew : null;
            }
            return null;
        }

        /// <summary>
        /// 源类的参照系在库db中的ID：另一个库的参照系先加入db
        /// </summary>
        private static int SrIDIn(IVectorCls cls, DataBase db)
        {
            // When the source has no database, or shares the target's, its spatial reference ID is
            // valid as it is.
            if (cls.GDataBase == null || cls.GDataBase == db)
            {
                return cls.SrID;
            }
            MapGIS.GeoObjects.SpatialRef.SRefData sref = cls.GDataBase.SpatialRefMng.Get(cls.SrID);
            // A spatial reference from another database is appended to the target database, and
            // the ID returned by AppendEx is used. A reference that cannot be found gives 0.
            return sref == null ? 0 : db.SpatialRefMng.AppendEx(sref);
        }

        /// <summary>
        /// 把源类中满足条件的图元拷入临时类
        /// </summary>
        /// <param name="objFilter">SQL 条件、OID 列表或 null(全部)</param>
        public static IVectorCls bridadorGetTempClsFromCls(this IVectorCls cls, object objFilter = null)
        {
            DataBase db = null;
            IVectorCls clsTmp = bridadorOpenTempClsFromCls(cls, ref db);
            if (clsTmp == null)
            {
                return null;
            }
            // Copies without clearing and without logging. On failure both the class and its
            // database are released, so nothing temporary is left behind.
            if (!bridadorClsCopy(clsTmp, cls, objFilter, false, false))
            {
                bridadorFreeTempCls(clsTmp, db);
                return null;
            }
            // 临时库不交给调用方：先释放，待临时类关闭（或程序退出）时删去
            DataBase.FreeTempDB(db);
            return clsTmp;
        }

        /// <summary>
        /// 关闭临时类并释放临时库
        /// </summary>
        public static void bridadorFreeTempCls(IVectorCls cls, DataBase db)
        {
            // Either argument may be null. Only the non-null ones are closed or freed.
            if (cls != null)
            {
                cls.Close();
            }
            if (db != null)
            {
                DataBase.FreeTempDB(db);
            }
        }
        #endregion

        #region 拷贝与新建
        /// <summary>
        /// 有无系统字段(mp*)以外的字段
        /// </summary>
        private static bool HasUserFld(Fields flds)
        {
            // A field set with no fields, or with only mp-prefixed ones, returns false. The prefix
            // test is case-sensitive, so a field named "MPX" counts as a user field.
            for (int i = 0; i < flds.Count; i++)
            {
                if (!flds.GetItem(i).FieldName.StartsWith("mp", StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 按字段名把源记录的值写入目标结构的新记录
        /// </summary>
        private static Record MapRecord(Record rcdFrom, Fields fldsTo)
        {
            // Target fields with no same-named source field keep whatever value a new Record
            // holds. A null source record gives such a record for every field.
            Record rcd = new Record();
            rcd.Fields = fldsTo;
            if (rcdFrom == null)
            {
                return rcd;
            }
            for (int i = 0; i < fldsTo.Count; i++)
            {
                string strName = fldsTo.GetItem(i).FieldName;
                if (rcdFrom.Fields.FindField(strName) >= 0)
                {
                    rcd.set_FldVal(i, rcdFrom.get_FldVal(strName));
                }
            }
            return rcd;
        }

        /// <summary>
        /// 按类的种类追加图元
        /// </summary>
        private static long AppendTo(IVectorCls cls, IGeometry geom, Record rcd, GeomInfo info)
        {
            // ObjectCls has no geometry, so geom and info are dropped for it. Any other kind
            // returns 0, which bridadorClsCopy treats as a failed append.
            if (cls is SFeatureCls)
            {
                return ((SFeatureCls)cls).Append(geom, rcd, info);
            }
            if (cls is AnnotationCls)
            {
                return ((AnnotationCls)cls).Append(geom, rcd, info);
            }
            if (cls is ObjectCls)
            {
                return ((ObjectCls)cls).Append(rcd);
            }
            return 0;
        }

        /// <summary>
        /// 把源类中满足条件的图元(几何、同名字段属性、图形参数)追加到目标类
        /// </summary>
        /// <param name="objFilter">SQL 条件、OID 列表或 null(全部)</param>
        /// <param name="bClear">拷贝前是否清空目标类</param>
        /// <param name="bLog">是否记录日志</param>
        public static bool bridadorClsCopy(IVectorCls clsTo, IVectorCls clsFrom, object objFilter = null, bool bClear = false, bool bLog = true)
        {
            if (clsTo == null || clsFrom == null)
            {
                return false;
            }
            if (bClear)
            {
                // Clearing happens before the structure check below, so a cleared target with
                // count 0 may have its fields rebuilt.
                clsTo.Clear();
            }
            Fields fldsTo = clsTo.Fields;
            // 只有系统字段(mp*)的空目标类(新建的临时类)先取源类的属性结构
            Fields fldsFrom = clsFrom.Fields;
            if (clsTo.Count == 0 && fldsTo != null && fldsFrom != null && !HasUserFld(fldsTo) && HasUserFld(fldsFrom))
            {
                Fields fldsNew = new Fields();
                for (int i = 0; i < fldsTo.Count; i++)
                {
                    // The target's own mp fields are cloned first, then the source's user fields
                    // in source order, so the new structure keeps the system fields at the front.
                    fldsNew.AppendField(fldsTo.GetItem(i).Clone());
                }
                for (int i = 0; i < fldsFrom.Count; i++)
                {
                    if (!fldsFrom.GetItem(i).FieldName.StartsWith("mp", StringComparison.Ordinal))
                    {
                        fldsNew.AppendField(fldsFrom.GetItem(i).Clone());
                    }
                }
                clsTo.Fields = fldsNew;
                // Re-read after assignment so MapRecord maps against the structure the class now
                // holds.
                fldsTo = clsTo.Fields;
            }
            int iCount = 0;
            List<long> lstOid = FilterOids(clsFrom, objFilter);
            foreach (long lOid in lstOid)
            {
                Record rcd = MapRecord(clsFrom.GetAtt(lOid), fldsTo);
                if (AppendTo(clsTo, clsFrom.GetGeometry(lOid), rcd, clsFrom.GetInfo(lOid)) <= 0)
                {
                    if (bLog)
                    {
                        DebugTool.yDebugStrTime(string.Format("拷贝图元失败:{0} OID={1}", clsFrom.ClsName, lOid));
                    }
                    // Copying stops at the first failed append. Features appended before it stay
                    // in the target, so a false result can leave a partial copy.
                    return false;
                }
                iCount++;
            }
            if (bLog)
            {
                DebugTool.yDebugStrTime(string.Format("拷贝{0}个图元:{1}->{2}", iCount, clsFrom.ClsName, clsTo.ClsName));
            }
            // A filter that matches nothing still returns true, with zero features copied.
            return true;
        }

        /// <summary>
        /// 按字段对照表(目标字段序号 -> 源字段序号)导入源类全部图元
        /// </summary>
        public static bool bridadorClsMapImportEx(SFeatureCls sfclsTo, SFeatureCls sfclsFrom, Hashtable htbFld)
        {
            if (sfclsTo == null || sfclsFrom == null || htbFld == null)
            {
                return false;
            }
            Fields fldsTo = sfclsTo.Fields;
            // Every source feature is imported, because "" selects all records.
            foreach (long lOid in bridadorGetOidsByExp(sfclsFrom, ""))
            {
                Record rcdFrom = sfclsFrom.GetAtt(lOid);
                Record rcd = new Record();
                rcd.Fields = fldsTo;
                foreach (DictionaryEntry de in htbFld)
                {
                    // Keys are target field indexes and values are source field indexes. Both pass
                    // through Convert.ToInt32, so a Hashtable from BaseFldOper.GetRelation fits.
                    // For example, {0:2} copies source field 2 into target field 0. Unmapped
                    // target fields keep their new-record values.
                    rcd.set_FldVal(Convert.ToInt32(de.Key), rcdFrom.get_FldVal(Convert.ToInt32(de.Value)));
                }
                // The first failed append stops the import and leaves the earlier features in
                // place.
                if (sfclsTo.Append(sfclsFrom.GetGeometry(lOid), rcd, sfclsFrom.GetInfo(lOid)) <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 拆分类地址：库地址与类名(gdbp://服务器/库/sfcls/类名)
        /// </summary>
        private static bool SplitUrl(string strUrl, out string strDbUrl, out string strName)
        {
            strDbUrl = "";
            strName = "";
            if (string.IsNullOrEmpty(strUrl))
            {
                return false;
            }
            // Backslashes are normalised first. For example, "x/db/sfcls/roads" splits at its last
            // '/' into name "roads" and "x/db/sfcls".
            string strTmp = strUrl.Replace('\\', '/');
            int iPos = strTmp.LastIndexOf('/');
            if (iPos <= 0)
            {
                return false;
            }
            strName = strTmp.Substring(iPos + 1);
            strDbUrl = strTmp.Substring(0, iPos);
            int iType = strDbUrl.LastIndexOf('/');
            if (iType > 0)
            {
                string strType = strDbUrl.Substring(iType + 1).ToLower();
                // A trailing sfcls, acls or ocls segment is a type folder and is dropped, so the
                // example above gives the database path "x/db". Any other last segment stays part
                // of the database path.
                if (strType == "sfcls" || strType == "acls" || strType == "ocls")
                {
                    strDbUrl = strDbUrl.Substring(0, iType);
                }
            }
            return strName.Length > 0;
        }

        /// <summary>
        /// 按模板类在 strUrl 处新建类；已存在时 bOverwrite 为真则先删除，否则直接打开；成功返回 1
        /// </summary>
        public static int bridadorNewCls(string strUrl, SFeatureCls sfclsModel, ref SFeatureCls sfclsNew, bool bOverwrite = false)
        {
            IVectorCls vcls = null;
            // Goes through the IVectorCls overload, so sfclsNew is null whenever that result is
            // not a simple feature class.
            int iRes = bridadorNewCls(strUrl, sfclsModel, ref vcls, bOverwrite);
            sfclsNew = vcls as SFeatureCls;
            return iRes;
        }

        public static int bridadorNewCls(string strUrl, SFeatureCls sfclsModel, ref IVectorCls vclsNew, bool bOverwrite = false)
        {
            string strDbUrl, strName;
            if (sfclsModel == null || !SplitUrl(strUrl, out strDbUrl, out strName))
            {
                return 0;
            }
            // The database opened here is not closed by this method, because the new class stays
            // open in it.
            DataBase db = DataBase.OpenByURL(strDbUrl);
            if (db == null)
            {
                DebugTool.yDebugStrTime("打开数据库失败:" + strDbUrl);
                return 0;
            }
            return bridadorNewCls(sfclsModel, strName, db, 0, ref vclsNew, bOverwrite);
        }

        public static int bridadorNewCls(SFeatureCls sfclsModel, string strName, DataBase db, int iDsID, ref IVectorCls vclsNew, bool bOverwrite = false)
        {
            if (sfclsModel == null || db == null || string.IsNullOrEmpty(strName))
            {
                return 0;
            }
            // Only existing simple feature classes are looked for. The new class is always built
            // from a SFeatureCls model through NewClsLike.
            int iClsID = db.XClsIsExist(XClsType.SFCls, strName);
            if (iClsID > 0)
            {
                if (!bOverwrite)
                {
                    // An existing class is opened as it is when not overwriting. Its structure is
                    // not compared with the model, and 1 is still returned.
                    SFeatureCls sfclsOld = new SFeatureCls(db);
                    if (!sfclsOld.Open(strName, 0))
                    {
                        return 0;
                    }
                    vclsNew = sfclsOld;
                    return 1;
                }
                // With overwrite, the old class is removed before the new one is created under the
                // same name.
                SFeatureCls.Remove(db, iClsID);
            }
            vclsNew = NewClsLike(sfclsModel, db, strName, iDsID);
            return vclsNew == null ? 0 : 1;
        }

        /// <summary>
        /// 另存类到 strUrl
        /// </summary>
        public static bool bridadorClsSaveAs(SFeatureCls sfcls, string strUrl, bool bOverwrite = true)
        {
            // 另存到类自身(如再次合并到同一结果)：类已在该处，不删去后再从删去的类复制
            if (sfcls != null && strUrl != null && string.Equals(sfcls.URL, strUrl.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            SFeatureCls sfclsNew = null;
            if (bridadorNewCls(strUrl, sfcls, ref sfclsNew, bOverwrite) <= 0)
            {
                return false;
            }
            // bClear is true, so even with bOverwrite false, an existing class that was opened
            // rather than recreated keeps its structure but loses its old features before the
            // copy.
            bool bRes = bridadorClsCopy(sfclsNew, sfcls, null, true, false);
            sfclsNew.Close();
            return bRes;
        }
        #endregion

        #region 区转线、缺省值
        /// <summary>
        /// 区的边界写成线；bMerge 时公共边只留一条(边界合并后按结点打断)
        /// </summary>
        /// <param name="objFilter">SQL 条件、OID 列表或 null(全部)</param>
        public static bool bridadorGetSFClsLineFromReg(SFeatureCls sfclsReg, SFeatureCls sfclsLin, object objFilter = null, bool bMerge = true)
        {
            if (sfclsReg == null || sfclsLin == null)
            {
                return false;
            }
            // Each non-empty region contributes its boundary, converted through GeomUtil. Null or
            // empty geometries are skipped.
            List<Geometry> lstBound = new List<Geometry>();
            foreach (long lOid in FilterOids(sfclsReg, objFilter))
            {
                Geometry g = GeomUtil.ToNts(sfclsReg.GetGeometry(lOid));
                if (g != null && !g.IsEmpty)
                {
                    lstBound.Add(g.Boundary);
                }
            }
            if (lstBound.Count == 0)
            {
                // A filter that selects no usable region is a success with nothing written.
                return true;
            }
            List<Geometry> lstLin = new List<Geometry>();
            if (bMerge)
            {
                LineMerger merger = new LineMerger();
                // The union nodes all boundaries against each other, so an edge shared by two
                // regions becomes a single segment. LineMerger then joins segments into the
                // longest lines that pass through no node where more than two segments meet.
                merger.Add(new GeometryFactory().BuildGeometry(lstBound).Union());
                foreach (Geometry g in merger.GetMergedLineStrings())
                {
                    lstLin.Add(g);
                }
            }
            else
            {
                foreach (Geometry g in lstBound)
                {
                    // Without merging, each ring of each boundary is written separately, so an
                    // edge shared by two regions is written twice.
                    for (int i = 0; i < g.NumGeometries; i++)
                    {
                        lstLin.Add(g.GetGeometryN(i));
                    }
                }
            }
            foreach (Geometry g in lstLin)
            {
                Record rcd = new Record();
                // Each line gets a new record over the line class's fields, with no values set and
                // no graphic info.
                rcd.Fields = sfclsLin.Fields;
                if (sfclsLin.Append(GeomUtil.FromNts(g), rcd, null) <= 0)
                {
                    // Stops at the first failed append. Lines written before it remain.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 给空值字段填缺省值
        /// </summary>
        public static int UpdateDefValueOfCls(SFeatureCls sfcls)
        {
            // Processes every feature of the class, without logging.
            return BaseFldOper.CalFldDefaultVal(sfcls, null, false);
        }
        #endregion

    }
}
