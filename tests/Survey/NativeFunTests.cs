using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using Xunit;
using Record = MapGIS.GeoObjects.Att.Record;

namespace Bridador.Tests.Survey
{
    /// <summary>
    /// 本机函数库（BaseAlterFun、BaseSpaAnlyDll、BaseToolDll）经第一次提交的声明（AlterCPlusOper、CompNdChge）调用，
    /// 在测试自建的小类上
    /// </summary>
    public class NativeFunTests
    {
        static NativeFunTests()
        {
            // 同启动程序：加载变更插件与程序文件夹中的本机函数库
            JobList.LoadPlugins();
        }

        /// <summary>
        /// 临时库中的类：字段写作“名称:类型”（类型 s 字符串，d 双精度，l 长整型），图元为 WKT 与字段值；
        /// sref 不空时类带该空间参照
        /// </summary>
        private static SFeatureCls Cls(GeomType type, string strFlds, SRefData sref, params object[][] arrObj)
        {
            Fields flds = new Fields();
            string[] arrFld = strFlds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strFld in arrFld)
            {
                string[] arr = strFld.Split(':');
                flds.AppendField(new Field { FieldName = arr[0], FieldType = arr[1] == "d" ? FieldType.Double : arr[1] == "l" ? FieldType.Int64 : FieldType.Str });
            }
            DataBase db = null;
            SFeatureCls sfcls = BaseClsOper.bridadorOpenTempSFCls(type, flds, ref db);
            if (sref != null)
            {
                sfcls.SrID = db.SpatialRefMng.Append(sref);
            }
            foreach (object[] arrVal in arrObj)
            {
                Record rcd = new Record { Fields = sfcls.Fields };
                for (int i = 1; i < arrVal.Length; i++)
                {
                    rcd.set_FldVal(arrFld[i - 1].Split(':')[0], arrVal[i]);
                }
                sfcls.Append(GeomUtil.FromWkt((string)arrVal[0]), rcd);
            }
            return sfcls;
        }

        private static string Box(double x0, double y0, double x1, double y1)
        {
            return string.Format("POLYGON (({0} {1}, {2} {1}, {2} {3}, {0} {3}, {0} {1}))", x0, y0, x1, y1);
        }

        private static double Val(SFeatureCls sfcls, long lOid, string strFld)
        {
            return Convert.ToDouble(sfcls.GetAtt(lOid).GetFldValByName(strFld));
        }

        /// <summary>
        /// 图斑面积调平：中国2000坐标系的类（高斯投影，39带）经 AlterCPlusOper.BalanceEllipseArea 走 Balance2000EllipseAreaN；
        /// 同一图斑切分出的两块（带同一原面积）分得原面积，按椭球面积的比例；另一组两个图斑保持组的总面积；分组值为空的得椭球面积
        /// </summary>
        [Fact]
        public void BalanceEllipseAreaSharesTheControlTotal()
        {
            SRefData sref = new SRefData { SRSName = "高斯39", GCSName = "中国2000坐标系", ProjName = "Gauss", Lon = 1170000, Zone = 39, ZoneType = 3, X = 39000000 };
            SFeatureCls sfcls = Cls(GeomType.Reg, "图斑面积:d,OLDOID:s", sref,
                new object[] { Box(39500000, 4000000, 39500060, 4000100), 10000.0, "7" },
                new object[] { Box(39500060, 4000000, 39500100, 4000100), 10000.0, "7" },
                new object[] { Box(39500200, 4000000, 39500300, 4000100), 9000.0, "8" },
                new object[] { Box(39500300, 4000000, 39500400, 4000100), 9100.0, "8" },
                new object[] { Box(39500400, 4000000, 39500500, 4000050), 1.0, "" });
            double dEllipse = BaseGisFun.bridadorAreaCalcEllipseArea(sfcls, 5);
            Assert.True(Math.Abs(dEllipse - 5000) < 50);

            Assert.Equal(5, AlterCPlusOper.BalanceEllipseArea(sfcls, "图斑面积", "OLDOID", "", false));

            Assert.Equal(10000.0, Math.Round(Val(sfcls, 1, "图斑面积") + Val(sfcls, 2, "图斑面积"), 2));
            Assert.InRange(Val(sfcls, 1, "图斑面积"), 5999, 6001);
            Assert.Equal(18100.0, Math.Round(Val(sfcls, 3, "图斑面积") + Val(sfcls, 4, "图斑面积"), 2));
            Assert.Equal(Math.Round(dEllipse, 2), Val(sfcls, 5, "图斑面积"));
            // 公顷：组的控制面积以该单位计
            Assert.Equal(5, AlterCPlusOper.BalanceEllipseArea(sfcls, "图斑面积", "OLDOID", "HM", false));
            Assert.Equal(Math.Round(dEllipse * 0.0001, 2), Val(sfcls, 5, "图斑面积"));
            // 其他参照系名不调平
            sref.GCSName = "CGCS2000";
            Assert.Equal(0, AlterCPlusOper.BalanceEllipseArea(Cls(GeomType.Reg, "图斑面积:d,OLDOID:s", sref, new object[] { Box(0, 0, 1, 1), 5.0, "1" }), "图斑面积", "OLDOID", "", false));
        }
    }
}
