/*
 * Survey helpers that work on feature classes and SQLite files. BackupOID maps key values to OIDs,
 * and BackUpmpArea copies mpArea into an attribute. BridadorGetLinMaybeLR samples a point on each
 * side of every line through GetSideDots and files the line under each area it crosses, as a
 * candidate left or right area. The SQLite helpers create a database file and fill a DataTable,
 * logging and returning false or null when they fail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador
{
    /// <summary>
    /// 线物(线状地物、地类界线)的一侧取样点：dotL 在线左侧，dotR 在线右侧
    /// </summary>
    public struct XwLR
    {
        public long lOid;
        public Dot dotL;
        public Dot dotR;
    }

    /// <summary>
    /// 线物一侧图斑的坐落、权属单位代码与地类编码
    /// </summary>
    public struct XwLRRegAtt
    {
        public string strRegZl;
        public string strRegQs;
        public string strDlbm;
    }

    /// <summary>
    /// 调查的公共操作：按关键字段备份OID、备份mpArea、线物左右区候选、SQLite库
    /// </summary>
    public class BaseSurveyOper
    {
        /// <summary>
        /// 以字段strKeyFld的值为键记录各图元OID(strFilter为空时全部)；成功返回空串，否则返回原因(值为空或重复时以“key值”开头)
        /// </summary>
        public static string BackupOID(SFeatureCls sfcls, string strKeyFld, ref Dictionary<string, long> dicKeyOid, string strFilter = null)
        {
            if (sfcls == null)
            {
                return "图层为空";
            }
            if (sfcls.Fields.FindField(strKeyFld) < 0)
            {
                return string.Format("缺少字段{0}", strKeyFld);
            }
            if (dicKeyOid == null)
            {
                dicKeyOid = new Dictionary<string, long>();
            }
            // Each OID is read in the order returned, and the first bad key stops the scan.
            foreach (long lOid in BaseClsOper.bridadorGetOidsByExp(sfcls, strFilter))
            {
                Record rcd = sfcls.GetAtt(lOid);
                // Keys are trimmed, so " A1" and "A1" count as the same key.
                string strKey = rcd == null ? "" : (rcd.GetFldToStr(strKeyFld) ?? "").Trim();
                if (strKey.Length == 0)
                {
                    return string.Format("key值{0}为空，OID：{1}", strKeyFld, lOid);
                }
                // The dictionary may already hold entries, which also count as duplicates. On an
                // error return, the dictionary keeps what was added before the failure.
                if (dicKeyOid.ContainsKey(strKey))
                {
                    return string.Format("key值{0}重复：{1}", strKeyFld, strKey);
                }
                dicKeyOid.Add(strKey, lOid);
            }
            return "";
        }

        /// <summary>
        /// 把各图元的mpArea存入字段strFld(没有则加双精度字段)
        /// </summary>
        public static bool BackUpmpArea(SFeatureCls sfcls, string strFld)
        {
            // A negative result from the field append counts as failure.
            if (sfcls == null || BaseFldOper.bridadorAppendFld(sfcls, strFld, FieldType.Double, 1, 15, 6) < 0)
            {
                return false;
            }
            foreach (long lOid in BaseClsOper.bridadorGetOidsByExp(sfcls, null))
            {
                Record rcd = sfcls.GetAtt(lOid);
                // The first failing record stops the run, and records already updated keep the
                // copied value.
                if (rcd == null || !rcd.set_FldVal(strFld, rcd.get_FldVal("mpArea")) || !sfcls.UpdateAtt(lOid, rcd))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 线层(strFilter为空时全部)各线在中点两侧各取一点，按与线相交的区归类：区OID -> 可能以它为左右区的线
        /// </summary>
        public static Dictionary<long, List<XwLR>> BridadorGetLinMaybeLR(SFeatureCls sfclsReg, SFeatureCls sfclsLin, string strFilter)
        {
            if (sfclsReg == null || sfclsLin == null)
            {
                return null;
            }
            Dictionary<long, List<XwLR>> dicLR = new Dictionary<long, List<XwLR>>();
            foreach (long lOid in BaseClsOper.bridadorGetOidsByExp(sfclsLin, strFilter))
            {
                IGeometry geom = sfclsLin.GetGeometry(lOid);
                // The line is converted to a NetTopologySuite geometry for the side sampling.
                // Lines that fail to convert, or that have no usable segment, are skipped.
                Geometry line = GeomUtil.ToNts(geom);
                XwLR lr;
                if (line == null || !GetSideDots(line, out lr))
                {
                    continue;
                }
                lr.lOid = lOid;
                QueryDef def = new QueryDef();
                // Areas are matched by intersection with the whole line, not with the sample dots,
                // so the lists hold candidates only.
                def.SetSpatial(geom, SpaQueryMode.Intersect);
                RecordSet rs = sfclsReg.Select(def);
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    if (!dicLR.ContainsKey(rs.CurrentID))
                    {
                        dicLR[rs.CurrentID] = new List<XwLR>();
                    }
                    // XwLR is a struct, so each area's list gets its own copy of the same OID and
                    // dots.
                    dicLR[rs.CurrentID].Add(lr);
                }
            }
            return dicLR;
        }

        /// <summary>
        /// 字符串的前nLen个字符(不足时为全部)
        /// </summary>
        public static string GetStrByLen(string str, int nLen)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            // Example: "ABCDEF" with nLen 3 gives "ABC", and "AB" with nLen 3 stays "AB".
            return str.Length > nLen ? str.Substring(0, nLen) : str;
        }

        /// <summary>
        /// 建空的SQLite库文件；已存在时bOverWrite为真则删除重建，否则沿用
        /// </summary>
        public static bool CreateSqliteDb(string strPath, bool bOverWrite)
        {
            try
            {
                if (File.Exists(strPath))
                {
                    // An existing file is reused as it is when bOverWrite is false.
                    if (!bOverWrite)
                    {
                        return true;
                    }
                    File.Delete(strPath);
                }
                string strDir = Path.GetDirectoryName(strPath);
                if (!string.IsNullOrEmpty(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                SQLiteConnection.CreateFile(strPath);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from delete, directory creation or file creation is logged here
                // and reported as false.
                DebugTool.yDebugStrTime("创建数据库失败:" + strPath + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 执行查询，失败时返回null
        /// </summary>
        public static DataTable GetDataTable(SQLiteConnection conn, string strSql)
        {
            try
            {
                DataTable dt = new DataTable();
                // The adapter fills the table from strSql. Any error is logged with the SQL and
                // returns null, never a partial table.
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSql, conn))
                {
                    adapter.Fill(dt);
                }
                return dt;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("查询失败:" + strSql + " " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 在线长一半处所在线段的中点，沿法向两侧各偏移该段长的1/10(至多0.01)取点
        /// </summary>
        private static bool GetSideDots(Geometry line, out XwLR lr)
        {
            lr = new XwLR();
            Coordinate[] coords = line.Coordinates;
            // The walk accumulates segment lengths until it reaches the segment containing half
            // the total length.
            double dHalf = line.Length / 2, dSum = 0;
            for (int i = 0; i + 1 < coords.Length; i++)
            {
                double dLen = coords[i].Distance(coords[i + 1]);
                dSum += dLen;
                // Zero-length segments are skipped. If no segment reaches half the length, for
                // example with fewer than two coordinates, the method returns false.
                if (dLen <= 0 || dSum < dHalf)
                {
                    continue;
                }
                // The offset is a tenth of the segment length, capped at 0.01, so short segments
                // keep the dots close to the line.
                double dOff = Math.Min(dLen / 10, 0.01);
                // (-dy, dx) turns the segment direction a quarter turn counterclockwise, which
                // points to its left. Example: segment (0,0)-(1,0) has an offset of 0.01 and a
                // midpoint of (0.5,0), which gives L (0.5,0.01) and R (0.5,-0.01).
                double dNx = -(coords[i + 1].Y - coords[i].Y) / dLen * dOff, dNy = (coords[i + 1].X - coords[i].X) / dLen * dOff;
                double dMx = (coords[i].X + coords[i + 1].X) / 2, dMy = (coords[i].Y + coords[i + 1].Y) / 2;
                lr.dotL = new Dot(dMx + dNx, dMy + dNy);
                lr.dotR = new Dot(dMx - dNx, dMy - dNy);
                return true;
            }
            return false;
        }
    }
}
