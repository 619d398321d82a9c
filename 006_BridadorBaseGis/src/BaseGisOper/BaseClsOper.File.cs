/*
 * Moves vector classes to and from external files. Export collects object ids, converts each
 * geometry to NetTopologySuite through GeomUtil and writes a UTF-8 Shape file with DBF-safe field
 * names. Import reads Shape or DBF files through NetTopologySuite readers, maps DBF fields with
 * ToFields and records with ToRecord, and fills a temporary class. URL import opens a class in its
 * database and copies it with bridadorGetTempClsFromCls. The MapGIS 6x entry points and Shape
 * annotation import only log that the format is unsupported and return false or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Features;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 类与外部文件：Shape、DBF 读写；MapGIS 6x 文件不支持
    /// </summary>
    public static partial class BaseClsOper
    {
        #region Shape 导出
        public static bool bridadorClsExportToShape(IVectorCls cls, string strExp, string strPath)
        {
            // Objects are picked by expression, an existing file is overwritten and real field
            // names are used.
            return cls != null && ExportShape(cls, bridadorGetOidsByExp(cls, strExp), strPath, true, false);
        }

        /// <param name="bAlias">字段名用别名</param>
        public static bool bridadorClsExportToShape(IVectorCls cls, List<long> lstOid, string strPath, bool bOverwrite, bool bAlias)
        {
            // A null id list means every object, fetched with an empty expression.
            return cls != null && ExportShape(cls, lstOid ?? bridadorGetOidsByExp(cls, ""), strPath, bOverwrite, bAlias);
        }

        /// <summary>
        /// 写 Shape 文件(UTF-8 属性)；DBF 字段名截为 10 字节且不重复
        /// </summary>
        private static bool ExportShape(IVectorCls cls, List<long> lstOid, string strPath, bool bOverwrite, bool bAlias)
        {
            // An empty path, or an existing file when overwriting is off, fails before any work is
            // done.
            if (string.IsNullOrEmpty(strPath) || (!bOverwrite && File.Exists(strPath)))
            {
                return false;
            }
            Fields flds = cls.Fields;
            List<string> lstName = new List<string>();
            for (int i = 0; i < flds.Count; i++)
            {
                Field fld = flds.GetItem(i);
                ExtField ext = fld.GetExtField();
                string strName = bAlias && ext != null && !string.IsNullOrEmpty(ext.Alias) ? ext.Alias : fld.FieldName;
                // Names are built in field order so lstName[i] belongs to field i, and each is
                // checked against the names already taken.
                lstName.Add(DbfName(strName, lstName));
            }
            List<IFeature> lstFeat = new List<IFeature>();
            foreach (long lOid in lstOid)
            {
                // Objects whose geometry cannot be converted are skipped and leave no record.
                NetTopologySuite.Geometries.Geometry g = GeomUtil.ToNts(cls.GetGeometry(lOid));
                if (g == null)
                {
                    continue;
                }
                Record rcd = cls.GetAtt(lOid);
                AttributesTable att = new AttributesTable();
                for (int i = 0; i < flds.Count; i++)
                {
                    object objVal = rcd == null ? null : rcd.get_FldVal(i);
                    // A missing record or NULL value is replaced by its column type's default: ""
                    // for strings, and for value types their zero value, e.g. 0.
                    att.Add(lstName[i], objVal ?? DefaultOf(ColumnType(flds.GetItem(i).FieldType)));
                }
                lstFeat.Add(new Feature(g, att));
            }
            // When no object survives, including an empty id list, nothing is written and false is
            // returned.
            if (lstFeat.Count == 0)
            {
                DebugTool.yDebugStrTime("无图元可导出:" + strPath);
                return false;
            }
            // The target folder is created first, since the writer expects it to exist.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(strPath)));
            Shapefile.WriteAllFeatures(lstFeat, strPath, null, Encoding.UTF8);
            return true;
        }

        private static object DefaultOf(Type type)
        {
            return type == typeof(string) ? "" : Activator.CreateInstance(type);
        }

        private static string DbfName(string strName, List<string> lstUsed)
        {
            string strRes = strName;
            // Characters are dropped from the end until the UTF-8 length fits in 10 bytes; a
            // Chinese character takes 3 bytes, so "地类图斑编号" (18 bytes) becomes "地类图" (9 bytes).
            while (Encoding.UTF8.GetByteCount(strRes) > 10)
            {
                strRes = strRes.Substring(0, strRes.Length - 1);
            }
            // On a clash the original name is cut again to leave room for a counter, and 1, 2, ...
            // is tried until the name is unused, e.g. a second "地类图" becomes "地类图1" (10 bytes).
            for (int i = 1; lstUsed.Contains(strRes); i++)
            {
                string strNo = i.ToString();
                strRes = strName;
                while (Encoding.UTF8.GetByteCount(strRes) + strNo.Length > 10)
                {
                    strRes = strRes.Substring(0, strRes.Length - 1);
                }
                strRes += strNo;
            }
            return strRes;
        }
        #endregion

        #region Shape、DBF 导入
        /// <summary>
        /// DBF 字段对应的类字段
        /// </summary>
        private static Fields ToFields(IEnumerable<DbfField> dbfFlds)
        {
            Fields flds = new Fields();
            foreach (DbfField dbfFld in dbfFlds)
            {
                FieldType type = FieldType.Str;
                // Numeric fields with decimals, and all float fields, become Double, so N(10,2)
                // gives Double and N(8,0) gives Long; all other DBF types become strings.
                if (dbfFld.FieldType == DbfType.Numeric || dbfFld.FieldType == DbfType.Float)
                {
                    type = dbfFld.NumericScale > 0 || dbfFld.FieldType == DbfType.Float ? FieldType.Double : FieldType.Long;
                }
                // Field length is at least 1 even if the DBF reports 0.
                BaseFldOper.bridadorAppendFld(ref flds, dbfFld.Name, type, 1, Math.Max(dbfFld.Length, 1), dbfFld.NumericScale);
            }
            return flds;
        }

        private static Record ToRecord(IEnumerable<DbfField> dbfFlds, Fields flds)
        {
            Record rcd = new Record();
            rcd.Fields = flds;
            foreach (DbfField dbfFld in dbfFlds)
            {
                // NULL DBF values are left unset; values are set by the DBF field name, which
                // matches the field names ToFields created.
                if (!dbfFld.IsNull)
                {
                    rcd.set_FldVal(dbfFld.Name, dbfFld.Value);
                }
            }
            return rcd;
        }

        /// <summary>
        /// 读 Shape 文件中指定几何类型的图元到临时简单要素类
        /// </summary>
        public static IVectorCls bridadorGetTempSfclsFromShp(string strPath, GeomType type)
        {
            if (!File.Exists(strPath))
            {
                return null;
            }
            using (ShapefileReader reader = Shapefile.OpenRead(strPath))
            {
                DataBase db = null;
                Fields flds = ToFields(reader.Fields);
                // The temporary database comes back through db, and the class stays tied to it
                // after the reader is closed.
                SFeatureCls sfcls = bridadorOpenTempSFCls(type, flds, ref db);
                if (sfcls == null)
                {
                    return null;
                }
                while (reader.Read())
                {
                    IGeometry geom = GeomUtil.FromNts(reader.Geometry);
                    // Only geometries of the requested kind are kept, so asking for regions from a
                    // line file gives an empty class.
                    if (geom != null && GeomTypeOf(geom) == type)
                    {
                        sfcls.Append(geom, ToRecord(reader.Fields, sfcls.Fields), null);
                    }
                }
                return sfcls;
            }
        }

        private static GeomType GeomTypeOf(IGeometry geom)
        {
            // Single and multi-part forms map to the same kind; anything else is Unknown and so
            // never matches an import type.
            if (geom is GeoPoint || geom is GeoPoints)
            {
                return GeomType.Pnt;
            }
            if (geom is IGeoLine || geom is GeoLines)
            {
                return GeomType.Lin;
            }
            return geom is GeoPolygon || geom is GeoPolygons ? GeomType.Reg : GeomType.Unknown;
        }

        /// <summary>
        /// 读 DBF 表到临时对象类
        /// </summary>
        public static IVectorCls bridadorGetTempOclsFromDbf(string strPath)
        {
            if (!File.Exists(strPath))
            {
                return null;
            }
            using (DbfReader reader = new DbfReader(strPath, null))
            {
                // The temporary database is freed here only when creation fails; on success it
                // stays with the returned class.
                DataBase db = DataBase.OpenTempDB();
                ObjectCls ocls = new ObjectCls(db);
                // A fresh GUID in "N" form names the class, so repeated imports into temporary
                // databases don't share a name.
                if (ocls.Create(Guid.NewGuid().ToString("N"), 0, ToFields(reader.Fields)) <= 0)
                {
                    DataBase.FreeTempDB(db);
                    return null;
                }
                bool bDeleted;
                // Records marked deleted in the DBF are skipped.
                while (reader.Read(out bDeleted))
                {
                    if (!bDeleted)
                    {
                        ocls.Append(ToRecord(reader.Fields, ocls.Fields));
                    }
                }
                return ocls;
            }
        }

        /// <summary>
        /// Shape 文件无注记：不支持
        /// </summary>
        public static IVectorCls bridadorGetTempAclsFromShp(string strPath)
        {
            NoExternalFormat("Shape注记", strPath);
            return null;
        }
        #endregion

        #region 地址与 6x
        /// <summary>
        /// 按地址(gdbp 类地址或 DBF 文件)读入临时类
        /// </summary>
        public static IVectorCls bridadorGetTempClsFromUrl(string strUrl, string strExp)
        {
            BridadorDataType type = BaseUrlOper.GetDataTypeByUrl(strUrl);
            if (type == BridadorDataType.Dbf)
            {
                return bridadorGetTempOclsFromDbf(strUrl);
            }
            string strDbUrl, strName;
            // Non-DBF URLs are split into a database URL and a class name.
            SplitUrl(strUrl, out strDbUrl, out strName);
            DataBase db = DataBase.OpenByURL(strDbUrl);
            if (db == null)
            {
                NoExternalFormat(type.ToString(), strUrl);
                return null;
            }
            // Annotation and object types pick their own class kinds; any other type opens as a
            // simple feature class.
            IVectorCls cls = type == BridadorDataType.LDT_Acls ? new AnnotationCls(db) : (type == BridadorDataType.LDT_Ocls ? (IVectorCls)new ObjectCls(db) : new SFeatureCls(db));
            if (!cls.Open(strName, 0))
            {
                return null;
            }
            // The returned class is a temporary copy filtered by strExp, so the source class can
            // be closed straight away.
            IVectorCls clsTmp = bridadorGetTempClsFromCls(cls, strExp);
            cls.Close();
            return clsTmp;
        }

        /// <summary>
        /// Returning false lets the export stubs pass the result on directly.
        /// </summary>
        private static bool NoExternalFormat(string strFormat, string strPath)
        {
            DebugTool.yDebugStrTime(string.Format("不支持{0}格式:{1}", strFormat, strPath));
            return false;
        }

        public static bool bridadorClsExportTo6x(IVectorCls cls, string strExp, string strPath)
        {
            return NoExternalFormat("MapGIS 6x", strPath);
        }

        public static bool bridadorClsExportTo6x(IVectorCls cls, List<long> lstOid, string strPath, bool bOverwrite)
        {
            return NoExternalFormat("MapGIS 6x", strPath);
        }

        public static bool bridadorClsExportTo6x(SFeatureCls sfcls, string strPath, bool bOverwrite)
        {
            return NoExternalFormat("MapGIS 6x", strPath);
        }

        public static IVectorCls bridadorGetTempSfclsFrom6x(string strPath, GeomType type)
        {
            NoExternalFormat("MapGIS 6x", strPath);
            return null;
        }

        public static IVectorCls bridadorGetTempAclsFrom6x(string strPath)
        {
            NoExternalFormat("MapGIS 6x", strPath);
            return null;
        }

        public static IVectorCls bridadorGetTempOclsFrom6x(string strPath)
        {
            NoExternalFormat("MapGIS 6x", strPath);
            return null;
        }
        #endregion
    }
}
