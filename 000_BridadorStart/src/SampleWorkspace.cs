/*
 * Creates the sample workspace on first use: a geodatabase file in Server.GdbDir built from a
 * line-based text description, plus an empty SQLite business database and an ini file naming it.
 * Build reads the text once from top to bottom as a small state machine. A spatial reference line
 * sets the id used by later classes and rasters, a table line sends data rows to SQLite inserts,
 * and a class line sends them to feature or object records. A raster header collects the following
 * space-separated rows until the next line containing '|'. The open class, the connection and any
 * pending raster are closed or written in a finally block, even when a line fails to parse.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;

namespace Bridador.Start
{
    /// <summary>
    /// 样例工作空间：由 Sample\workspace.txt 建成地理数据库文件（已有则直接用）
    /// </summary>
    public static class SampleWorkspace
    {
        /// <summary>
        /// 返回样例地理数据库文件；不存在时在地理数据库文件夹中由文本建成，旁边建业务库 data.db
        /// </summary>
        public static string Ensure()
        {
            string strFile = Path.Combine(Server.GdbDir, "样例.hdf");
            // The text is read only when the .hdf file is missing, and the business database and
            // ini file are also written only on this first-build path.
            if (File.Exists(strFile))
            {
                return strFile;
            }
            string strText = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample", "workspace.txt");
            SQLiteConnection.CreateFile(Path.Combine(Server.GdbDir, "data.db"));
            // 工作空间的设置：系统库（变更项目等表所在）即旁边的业务库，地图文档旁的程序由它找库
            File.WriteAllText(Path.Combine(Server.GdbDir, "SysSet.ini"), "[系统库]\r\n数据库=data.db\r\n");
            Build(strText, strFile);
            return strFile;
        }

        /// <summary>
        /// 由文本建库：每个类一段，首行“类|类名|几何类型|字段名:类型[=缺省值][:小数位或别名],...”，其后每行“WKT|字段值|...”（几何类型 Tab 为对象类，WKT 留空；Ann 为注记类）；
        /// “参照系|名称|中央经线|带号”给其后的类设参照系；“表|表名|字段名:Str,...”其后每行“字段值|...”写入旁边业务库 data.db 的表（行末缺的字段为空）；
        /// “栅格|名称|列数|行数|左下角X|左下角Y|像元边长|无值”其后各行为一行像元值（以空格分隔，自上而下），建成参照系同其后各类的栅格数据集
        /// </summary>
        public static void Build(string strText, string strFile)
        {
            DataBase db = new DataBase();
            db.Open(strFile);
            ClsStore cls = null;
            Fields flds = null;
            // Zero means no spatial reference has been declared yet; CreateRaster then passes
            // null, and classes are created with id 0.
            int iSrId = 0;
            // While this is set, plain data lines are rows of that SQLite table. A class line
            // clears it.
            string strTbl = null;
            List<string> lstTblFlds = null;
            string[] arrRas = null;
            List<double[]> lstRasRow = new List<double[]>();
            SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source={0};Version=3;", Path.Combine(Path.GetDirectoryName(strFile), "data.db")));
            try
            {
                conn.Open();
                foreach (string strLine in File.ReadAllLines(strText, Encoding.UTF8))
                {
                    // Only a '#' in the very first character marks a comment; an indented '#' line
                    // is parsed like any other.
                    if (strLine.Trim().Length == 0 || strLine.StartsWith("#"))
                    {
                        continue;
                    }
                    string[] arrParts = strLine.Split('|');
                    // A raster row has no '|', so a one-part line while a raster is pending is a
                    // row of cell values: "1 2.5 3" becomes {1, 2.5, 3}, parsed in the invariant
                    // culture.
                    if (arrRas != null && arrParts.Length == 1)
                    {
                        lstRasRow.Add(strLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray());
                        continue;
                    }
                    // Any other line ends the raster block, so the raster is written before that
                    // line is handled, using the spatial reference current at that point.
                    if (arrRas != null)
                    {
                        CreateRaster(db, arrRas, lstRasRow, iSrId);
                        arrRas = null;
                    }
                    if (arrParts[0] == "栅格")
                    {
                        arrRas = arrParts;
                        lstRasRow.Clear();
                        continue;
                    }
                    if (arrParts[0] == "参照系")
                    {
                        SRefData sref = new SRefData { SRSName = arrParts[1], GCSName = "中国2000坐标系", ProjName = "Gauss", Lon = double.Parse(arrParts[2]), Zone = int.Parse(arrParts[3]), ZoneType = 3 };
                        // The id returned here is used by every class and raster that follows,
                        // until the next reference line.
                        iSrId = db.SpatialRefMng.Append(sref);
                        continue;
                    }
                    if (arrParts[0] == "表")
                    {
                        strTbl = arrParts[1];
                        // Only the name before ':' is kept and every column is text. For example,
                        // "表|T|A:Str,B:Str" creates T([A] text,[B] text).
                        lstTblFlds = arrParts[2].Split(',').Select(f => f.Split(':')[0]).ToList();
                        new SQLiteCommand(string.Format("create table {0} ({1})", strTbl, string.Join(",", lstTblFlds.Select(f => "[" + f + "] text"))), conn).ExecuteNonQuery();
                        continue;
                    }
                    // While a table is current, every line except a class line is a table row, so
                    // a table block ends only at the next class line.
                    if (strTbl != null && arrParts[0] != "类")
                    {
                        // Rows shorter than the column list are padded with nulls. With three
                        // columns, "x|y" is inserted as {x, y, null}.
                        new InsertSqlite(conn).Insert(strTbl, lstTblFlds, new[] { arrParts.Concat(new string[Math.Max(0, lstTblFlds.Count - arrParts.Length)]).Cast<object>().ToArray() });
                        continue;
                    }
                    if (arrParts[0] == "类")
                    {
                        // A class line ends table mode and closes the previous class before the
                        // new one is created, so only one class is open at a time.
                        strTbl = null;
                        if (cls != null)
                        {
                            cls.Close();
                        }
                        flds = new Fields();
                        foreach (string strFld in arrParts[3].Split(','))
                        {
                            string[] arrFld = strFld.Split(':');
                            // For example, "BH:Str=0:Code" gives the name BH, the type Str, the
                            // default "0" and the alias Code, and "MJ:Str:2" sets two decimal
                            // places instead of an alias. The type must spell a FieldType member
                            // exactly, or Enum.Parse throws.
                            string[] arrType = arrFld[1].Split('=');
                            Field fld = new Field { FieldName = arrFld[0], FieldType = (FieldType)Enum.Parse(typeof(FieldType), arrType[0]) };
                            // 名称:类型:小数位，或名称:类型:别名；类型后“=缺省值”
                            int iPoint;
                            if (arrFld.Length > 2 && int.TryParse(arrFld[2], out iPoint))
                            {
                                fld.PointLength = iPoint;
                            }
                            else if (arrFld.Length > 2)
                            {
                                fld.SetExtField(new ExtField { Alias = arrFld[2] });
                            }
                            if (arrType.Length > 1)
                            {
                                // Reusing the extension field that an alias may already have set
                                // keeps both the alias and the default.
                                ExtField ext = fld.HasExtField ? fld.GetExtField() : new ExtField();
                                ext.DefVal = arrType[1];
                                fld.SetExtField(ext);
                            }
                            flds.AppendField(fld);
                        }
                        if (arrParts[2] == "Tab")
                        {
                            ObjectCls ocls = new ObjectCls(db);
                            // Object classes take no spatial reference.
                            ocls.Create(arrParts[1], 0, flds);
                            cls = ocls;
                            continue;
                        }
                        if (arrParts[2] == "Ann")
                        {
                            AnnotationCls acls = new AnnotationCls(db);
                            acls.Create(arrParts[1], 0, iSrId, flds);
                            cls = acls;
                            continue;
                        }
                        SFeatureCls sfcls = new SFeatureCls(db);
                        // The third part must name a GeomType member, with the same exact-spelling
                        // rule as field types.
                        sfcls.Create(arrParts[1], (GeomType)Enum.Parse(typeof(GeomType), arrParts[2]), 0, iSrId, flds);
                        cls = sfcls;
                        continue;
                    }
                    Record rcd = new Record();
                    rcd.Fields = cls.Fields;
                    // Column 0 is the WKT, so column i fills field i-1 of the class definition.
                    // Empty columns are left unset rather than written as empty strings.
                    for (int i = 1; i < arrParts.Length; i++)
                    {
                        if (arrParts[i].Length > 0)
                        {
                            rcd.SetFldValByName(flds.GetItem(i - 1).FieldName, arrParts[i]);
                        }
                    }
                    if (cls is ObjectCls)
                    {
                        ((ObjectCls)cls).Append(rcd);
                    }
                    else
                    {
                        ((SFeatureCls)cls).Append(GeomUtil.FromWkt(arrParts[0]), rcd, null);
                    }
                }
            }
            finally
            {
                // A raster block at the end of the file has no following line to trigger writing
                // it, so it is written here.
                if (arrRas != null)
                {
                    CreateRaster(db, arrRas, lstRasRow, iSrId);
                }
                conn.Close();
                // The class is closed before the database that holds it.
                if (cls != null)
                {
                    cls.Close();
                }
                db.Close();
            }
        }

        /// <summary>
        /// 在库db中建栅格数据集：arrHead为“栅格|名称|列数|行数|左下角X|左下角Y|像元边长|无值”，lstRow为自上而下各行的像元值，参照系为库中的iSrId
        /// </summary>
        private static void CreateRaster(DataBase db, string[] arrHead, List<double[]> lstRow, int iSrId)
        {
            // Header numbers are parsed in the invariant culture, like the cell values.
            Func<int, double> num = i => double.Parse(arrHead[i], System.Globalization.CultureInfo.InvariantCulture);
            // The header holds columns at index 2, rows at 3, the lower-left corner at 4 and 5,
            // the cell size at 6 and the no-value marker at 7.
            int nCols = (int)num(2), nRows = (int)num(3);
            double[,] arrVal = new double[nRows, nCols];
            for (int i = 0; i < nRows; i++)
            {
                for (int j = 0; j < nCols; j++)
                {
                    // Rows keep their top-to-bottom order from the text, so lstRow needs at least
                    // nRows rows of nCols values each. With 3 columns and 2 rows, the lines "1 2
                    // 3" and "4 5 6" give arrVal[1,0] = 4.
                    arrVal[i, j] = lstRow[i][j];
                }
            }
            // An id of 0 means no reference line preceded the raster, so null is passed.
            MapGIS.GeoDataBase.GeoRaster.RasterDataSet.Create(db, arrHead[1], nCols, nRows, num(4), num(5), num(6), num(7), arrVal, iSrId > 0 ? db.SpatialRefMng.Get(iSrId) : null);
        }
    }
}
