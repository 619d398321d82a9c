/*
 * Calls the native function libraries through the AlterCPlusOper and CompNdChge declarations, on
 * small feature classes that each test builds in temporary databases. Cls turns a field spec and
 * rows of WKT plus values into such a class. Box and Line write rectangle and polyline WKT, and
 * Val reads a field back as a double. The static constructor loads plugins and native libraries
 * before any test runs. Each test then checks the counts, OIDs and areas that the native calls
 * return or write back into the classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.Survey;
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
        /// <summary>
        /// Runs once, before the first member of the class is used, so every test finds the
        /// libraries loaded.
        /// </summary>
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
            // Empty entries are removed, so "" gives a class with no user fields; each entry must
            // contain ':' or arr[1] throws.
            string[] arrFld = strFlds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strFld in arrFld)
            {
                string[] arr = strFld.Split(':');
                // Any type letter other than d or l makes a string field.
                flds.AppendField(new Field { FieldName = arr[0], FieldType = arr[1] == "d" ? FieldType.Double : arr[1] == "l" ? FieldType.Int64 : FieldType.Str });
            }
            DataBase db = null;
            // db comes back through ref and is needed to register the spatial reference below.
            SFeatureCls sfcls = BaseClsOper.bridadorOpenTempSFCls(type, flds, ref db);
            if (sref != null)
            {
                // The ID returned when sref is appended to the database's reference manager
                // becomes the class's SrID.
                sfcls.SrID = db.SpatialRefMng.Append(sref);
            }
            foreach (object[] arrVal in arrObj)
            {
                Record rcd = new Record { Fields = sfcls.Fields };
                // Index 0 of a row is the WKT, and value i goes to field i-1; { Box(...), 10000.0,
                // "A", "7" } sets 图斑面积, 座落单位代码 and OLDOID.
                for (int i = 1; i < arrVal.Length; i++)
                {
                    rcd.set_FldVal(arrFld[i - 1].Split(':')[0], arrVal[i]);
                }
                // The tests read features back as OIDs 1, 2, … in the order of the rows.
                sfcls.Append(GeomUtil.FromWkt((string)arrVal[0]), rcd);
            }
            return sfcls;
        }

        private static string Box(double x0, double y0, double x1, double y1)
        {
            // Corners run counter-clockwise from (x0,y0), and the ring closes on its first point;
            // Box(0,0,100,100) has area 10000.
            return string.Format("POLYGON (({0} {1}, {2} {1}, {2} {3}, {0} {3}, {0} {1}))", x0, y0, x1, y1);
        }

        private static double Val(SFeatureCls sfcls, long lOid, string strFld)
        {
            return Convert.ToDouble(sfcls.GetAtt(lOid).GetFldValByName(strFld));
        }

        /// <summary>
        /// 图斑面积调平：中国2000坐标系的类（高斯投影，39带）经 AlterCPlusOper.BalanceEllipseArea 走 Balance2000EllipseAreaN；
        /// 组内同一图斑切分出的两块（同一OLDOID、带同一原面积）分得原面积：各得椭球面积加组差的一半（按0.01逐块调）；另一组两个面积相同的图斑保持组的总面积；
        /// 分组值为空的得椭球面积；其他参照系名不调平。各图斑在中央经线以东约300千米（东偏移少300千米），椭球面积比平面面积小约0.22%
        /// </summary>
        [Fact]
        public void BalanceEllipseAreaSharesTheControlTotal()
        {
            SRefData sref = new SRefData { SRSName = "高斯39", GCSName = "中国2000坐标系", ProjName = "Gauss", Lon = 1170000, Zone = 39, ZoneType = 3, X = 38700000 };
            // Rows 1 and 2 are 60- and 40-wide pieces of OLDOID 7, both carrying 10000; rows 3 and
            // 4 are separate 9000 parcels in group B; row 5 is a 100×50 box, 5000 in plan, with an
            // empty group.
            SFeatureCls sfcls = Cls(GeomType.Reg, "图斑面积:d,座落单位代码:s,OLDOID:s", sref,
                new object[] { Box(39500000, 4000000, 39500060, 4000100), 10000.0, "A", "7" },
                new object[] { Box(39500060, 4000000, 39500100, 4000100), 10000.0, "A", "7" },
                new object[] { Box(39500200, 4000000, 39500300, 4000100), 9000.0, "B", "8" },
                new object[] { Box(39500300, 4000000, 39500400, 4000100), 9000.0, "B", "9" },
                new object[] { Box(39500400, 4000000, 39500500, 4000050), 1.0, "", "" });
            // 另行手算：平面面积5000除以高斯投影的面积比k²，k = 1 + y²/2MN + y⁴/24(MN)²，y为离中央经线300450米，底点纬度36.13°
            const double dExpect = 4988.90;
            // Computed for feature 5, the 5000 box with an empty group value.
            double dEllipse = BaseGisFun.bridadorAreaCalcEllipseArea(sfcls, 5);
            Assert.InRange(dEllipse, dExpect - 0.1, dExpect + 0.1);

            // All five features are counted here, where the unsupported reference name at the end
            // of the test gives 0.
            Assert.Equal(5, AlterCPlusOper.BalanceEllipseArea(sfcls, "图斑面积", "座落单位代码", "", false));

            // The two pieces of OLDOID 7 together keep the original 10000 to two decimals.
            Assert.Equal(10000.0, Math.Round(Val(sfcls, 1, "图斑面积") + Val(sfcls, 2, "图斑面积"), 2));
            // 手算的椭球面积5986.72加上组差（10000-5986.72-3991.14）的一半
            Assert.InRange(Val(sfcls, 1, "图斑面积"), 5997.7, 5997.9);
            // Group B's parcels have different OLDOIDs but still keep the group total 9000 + 9000.
            Assert.Equal(18000.0, Math.Round(Val(sfcls, 3, "图斑面积") + Val(sfcls, 4, "图斑面积"), 2));
            Assert.InRange(Val(sfcls, 5, "图斑面积"), dExpect - 0.1, dExpect + 0.1);
            // 公顷
            Assert.Equal(5, AlterCPlusOper.BalanceEllipseArea(sfcls, "图斑面积", "座落单位代码", "HM", false));
            // With "HM" the stored value is the ellipsoid area times 0.0001, rounded to two
            // decimals: 4988.90 becomes 0.50.
            Assert.Equal(Math.Round(dEllipse * 0.0001, 2), Val(sfcls, 5, "图斑面积"));
            sref.GCSName = "CGCS2000";
            Assert.Equal(0, AlterCPlusOper.BalanceEllipseArea(Cls(GeomType.Reg, "图斑面积:d,OLDOID:s", sref, new object[] { Box(0, 0, 1, 1), 5.0, "1" }), "图斑面积", "OLDOID", "", false));
        }

        private static string Line(params double[] arrXY)
        {
            // Values are paired as "x y"; an odd last value is dropped because Length / 2 rounds
            // down.
            return "LINESTRING (" + string.Join(", ", Enumerable.Range(0, arrXY.Length / 2).Select(i => arrXY[2 * i] + " " + arrXY[2 * i + 1])) + ")";
        }

        /// <summary>
        /// 切分与包含：一条线把区切成两块（属性随块），切分线在区内的部分成弧段、端点成节点；
        /// 线所围的范围包含左块；线的左、右区；由闭合线构区；线没有围出范围时什么也不包含
        /// </summary>
        [Fact]
        public void SplitRegionByLineAndFindContainedRegions()
        {
            SFeatureCls sfclsReg = Cls(GeomType.Reg, "DLBM:s,OLDOID:s", null, new object[] { Box(0, 0, 100, 100), "011", "5" });
            // The line runs 0.00005 past the box at both ends so it crosses the region fully; a
            // cut at x=40 leaves pieces of 4000 and 6000.
            SFeatureCls sfclsLin = Cls(GeomType.Lin, "", null, new object[] { Line(40, -0.00005, 40, 100.00005) });
            SFeatureCls sfclsArc = Cls(GeomType.Lin, "", null);
            SFeatureCls sfclsNod = Cls(GeomType.Pnt, "", null);
            // Arcs and nodes are written into the empty line and point classes passed by handle.
            Assert.Equal(2, AlterCPlusOper.SplitRegAndArc(sfclsLin.Handle, sfclsReg.Handle, sfclsArc.Handle, sfclsNod.Handle));
            List<long> lstReg = BaseClsOper.bridadorGetOidsByExp(sfclsReg, "");
            Assert.Equal(2, lstReg.Count);
            Assert.All(lstReg, l => Assert.Equal("5", sfclsReg.GetAtt(l).GetFldToStr("OLDOID")));
            Assert.Equal(new[] { 4000.0, 6000.0 }, lstReg.Select(l => Math.Round(((GeomBase)sfclsReg.GetGeometry(l)).CalArea())).OrderBy(d => d));
            Assert.Equal(1, sfclsArc.Count);
            // Only the part of the line inside the region, 100 long, becomes the arc, and its two
            // ends become the two nodes.
            Assert.Equal(100, Math.Round(((GeomBase)sfclsArc.GetGeometry(BaseClsOper.bridadorGetOidsByExp(sfclsArc, "")[0])).CalLength(), 3));
            Assert.Equal(2, sfclsNod.Count);
            // The west piece is the one under 5000, the 40×100 part.
            long lWest = lstReg.First(l => ((GeomBase)sfclsReg.GetGeometry(l)).CalArea() < 5000);

            long[] arrLR = new long[2];
            // For line OID 1, drawn from south to north, arrLR[0] receives the west piece and
            // arrLR[1] the east piece.
            Assert.True(AlterCPlusOper.BridadorGetLinLRRegExport(sfclsReg.Handle, sfclsLin.Handle, 1, arrLR, 0.001));
            Assert.Equal(lWest, arrLR[0]);
            Assert.Equal(lstReg.Single(l => l != lWest), arrLR[1]);

            // 闭合线围住西块
            SFeatureCls sfclsRing = Cls(GeomType.Lin, "", null, new object[] { Line(-1, -1, 41, -1, 41, 101) }, new object[] { Line(41, 101, -1, 101, -1, -1) });
            // arrOut holds the count in [0] and OIDs from [1]; it is sized to every region plus
            // two.
            long[] arrOut = new long[sfclsReg.Count + 2];
            Assert.Equal(1, AlterCPlusOper.BaseSpaRegContainReg(sfclsRing.Handle, null, sfclsReg.Handle, arrOut, 0.001));
            Assert.Equal(lWest, arrOut[1]);
            SFeatureCls sfclsTopo = Cls(GeomType.Reg, "", null);
            // The ring becomes one region of 42 by 102, area 4284.
            Assert.Equal(1, AlterCPlusOper.BaseSpaLinTopo2RegCls(sfclsRing.Handle, sfclsTopo.Handle, 0));
            Assert.Equal(42 * 102, Math.Round(((GeomBase)sfclsTopo.GetGeometry(1)).CalArea()));
            // 不闭合的线围不出范围
            Assert.Equal(0, AlterCPlusOper.BaseSpaRegContainReg(sfclsLin.Handle, null, sfclsReg.Handle, arrOut, 0.001));
            Assert.Equal(0, arrOut[0]);
            // 只用线切分
            Assert.Equal(4, AlterCPlusOper.SplitRegNoArc(Cls(GeomType.Lin, "", null, new object[] { Line(-1, 50, 101, 50) }).Handle, sfclsReg.Handle));
            Assert.Equal(4, sfclsReg.Count);
        }

        /// <summary>
        /// 按属性条件与空间条件筛选（相交、包含、边界上）并拷贝（记原ID）；基底没有图元时什么也筛不出
        /// </summary>
        [Fact]
        public void FilterByAttributeAndSpatialCondition()
        {
            // Four 10×10 boxes lie along x; the base 0..25 covers boxes 1 and 2, half of box 3,
            // and none of box 4.
            SFeatureCls sfclsCur = Cls(GeomType.Reg, "DLBM:s", null,
                new object[] { Box(0, 0, 10, 10), "011" },
                new object[] { Box(10, 0, 20, 10), "011" },
                new object[] { Box(20, 0, 30, 10), "031" },
                new object[] { Box(30, 0, 40, 10), "011" });
            SFeatureCls sfclsBase = Cls(GeomType.Reg, "", null, new object[] { Box(0, 0, 25, 10) });
            long[] arrID = new long[sfclsCur.Count + 2];
            Assert.True(AlterCPlusOper.bridadorFilterCommFun(sfclsCur.Handle, sfclsBase.Handle, "DLBM='011'", "", 0, 0.0001, arrID));
            // arrID holds the count first and then the OIDs: {2, 1, 2} is two features, 1 and 2,
            // the 011 boxes meeting the base.
            Assert.Equal(new long[] { 2, 1, 2 }, arrID.Take(3));
            Assert.True(AlterCPlusOper.bridadorFilterCommFun(sfclsCur.Handle, sfclsBase.Handle, "", "", 1, 0.0001, arrID));
            // With mode 1 and no attribute filter, only boxes 1 and 2, which lie wholly inside the
            // base, are listed; box 3 sticks out.
            Assert.Equal(new long[] { 2, 1, 2 }, arrID.Take(3));
            Assert.True(AlterCPlusOper.bridadorFilterCommFun(sfclsCur.Handle, sfclsBase.Handle, "", "", 4, 0.0001, arrID));
            // Mode 4 lists only box 3, the box the base covers in part.
            Assert.Equal(new long[] { 1, 3 }, arrID.Take(2));
            SFeatureCls sfclsLin = Cls(GeomType.Lin, "", null, new object[] { Line(0, 0, 0, 10) }, new object[] { Line(5, 0, 5, 10) });
            Assert.True(AlterCPlusOper.bridadorFilterCommFun(sfclsLin.Handle, sfclsBase.Handle, "", "", 16, 0.00001, arrID));
            Assert.Equal(new long[] { 1, 1 }, arrID.Take(2));

            // 临时层（同当前层的字段）没有 OLDOID：拷贝时追加，记原ID
            SFeatureCls sfclsTmp = Cls(GeomType.Reg, "DLBM:s", null);
            // Only box 3 has a DLBM other than 011; it becomes feature 1 of the empty class, and
            // its source OID 3 goes into OLDOID.
            Assert.True(AlterCPlusOper.bridadorFilterAndCopy(sfclsCur.Handle, sfclsTmp.Handle, sfclsBase.Handle, "DLBM<>'011'", "", 0, 0.0001, arrID));
            Assert.Equal(new long[] { 1, 3 }, arrID.Take(2));
            Assert.Equal("031", sfclsTmp.GetAtt(1).GetFldToStr("DLBM"));
            Assert.Equal("3", sfclsTmp.GetAtt(1).GetFldToStr("OLDOID"));
            ObjectIDs oidsFrom = new ObjectIDs();
            oidsFrom.Append(4);
            ObjectIDs oidsNew = new ObjectIDs();
            // OID 4 is copied by ID list; the new OID comes back in oidsNew, and the named field
            // OLDOID receives 4.
            Assert.True(AlterCPlusOper.bridadorAlterCopyObj(sfclsCur.Handle, sfclsTmp.Handle, oidsFrom.Handle, oidsNew.Handle, "OLDOID"));
            Assert.Equal("4", sfclsTmp.GetAtt(oidsNew.GetItem(0).Int64Val).GetFldToStr("OLDOID"));

            // 基底为空：筛不出（调用方按[0]判断）
            Assert.True(AlterCPlusOper.bridadorFilterCommFun(sfclsCur.Handle, Cls(GeomType.Reg, "", null).Handle, "", "", 0, 0.0001, arrID));
            Assert.Equal(0, arrID[0]);
        }

        /// <summary>
        /// 年度变更的流量分析（CompNdChge 经 BaseToolDll）：两次调查的小图斑类，按对照表地类未变、图形相同的图斑不进历史层与更新层；
        /// 历史图斑的线状地物与零星地物按图斑属性取出；叠加后的各块面积调平到历史、更新图斑的面积；两次调查相同时分析失败
        /// </summary>
        [Fact]
        public void FlowAnalysisOfTwoParcelClasses()
        {
            string strFlds = "地类编码:s,图斑面积:d,座落单位代码:s,图斑编号:s";
            // The second survey has two 100×100 parcels; the third keeps parcel 1 unchanged under
            // the mapping and splits parcel 2 at x=160 into 0301 and 0602.
            SFeatureCls sfclsSecond = Cls(GeomType.Reg, strFlds, null,
                new object[] { Box(0, 0, 100, 100), "011", 10000.0, "D1", "1" },
                new object[] { Box(100, 0, 200, 100), "031", 10000.4, "D1", "2" });
            SFeatureCls sfclsThird = Cls(GeomType.Reg, strFlds, null,
                new object[] { Box(0, 0, 100, 100), "0101", 10000.0, "D1", "1" },
                new object[] { Box(100, 0, 160, 100), "0301", 6000.2, "D1", "2" },
                new object[] { Box(160, 0, 200, 100), "0602", 4000.3, "D1", "3" });
            SFeatureCls sfclsXzdw = Cls(GeomType.Lin, "扣除图斑座落代码1:s,扣除图斑编号1:s,扣除图斑座落代码2:s,扣除图斑编号2:s", null,
                new object[] { Line(120, 0, 120, 100), "D1", "2", "", "" },
                new object[] { Line(50, 0, 50, 100), "D1", "1", "", "" });
            SFeatureCls sfclsLxdw = Cls(GeomType.Pnt, "座落单位代码:s,座落图斑编号:s", null, new object[] { "POINT (150 50)", "D1", "2" });
            string strXml = System.IO.Path.GetTempFileName();
            // The mapping file pairs 011 with 0101 and 031 with 0301; 0602 has no pair.
            System.IO.File.WriteAllText(strXml, "<Root><items><item secDLBM=\"011\" thdDLBM=\"0101\" thdName=\"水田\"/><item secDLBM=\"031\" thdDLBM=\"0301\" thdName=\"乔木林地\"/></items></Root>");
            // 结果类（随测试存在，调用方按URL打开）
            SFeatureCls[] arrDes = { Cls(GeomType.Reg, strFlds, null), Cls(GeomType.Reg, strFlds, null), Cls(GeomType.Reg, "", null),
                Cls(GeomType.Lin, "扣除图斑座落代码1:s,扣除图斑编号1:s", null), Cls(GeomType.Pnt, "座落单位代码:s,座落图斑编号:s", null) };
            DataCls dataCls = new DataCls
            {
                strSecondDltbUrl = sfclsSecond.URL,
                strThirdDltbUrl = sfclsThird.URL,
                strSecondXzdwUrl = sfclsXzdw.URL,
                strSecondLxdwUrl = sfclsLxdw.URL,
                strRelationXmlPath = strXml,
                strDltbHisUrl = arrDes[0].URL,
                strDltbGxUrl = arrDes[1].URL,
                strDltbGxgcUrl = arrDes[2].URL,
                strXzdwHisUrl = arrDes[3].URL,
                strLxdwHisUrl = arrDes[4].URL,
            };
            Assert.True(CompNdChge.GetDltbHis(dataCls));
            Assert.True(CompNdChge.GetDltbGx(dataCls));
            // Opens a result class from its URL and fails the test when it cannot be opened.
            Func<string, SFeatureCls> open = strUrl =>
            {
                SFeatureCls sfcls = new SFeatureCls();
                Assert.True(sfcls.Open(strUrl));
                return sfcls;
            };
            SFeatureCls sfclsHis = open(dataCls.strDltbHisUrl);
            // Only parcel 2 enters history, because parcel 1 has the same shape and a mapped land
            // class in both surveys.
            Assert.Equal(new[] { "2" }, BaseClsOper.bridadorGetOidsByExp(sfclsHis, "").Select(l => sfclsHis.GetAtt(l).GetFldToStr("图斑编号")));
            // The update layer receives the two changed third-survey parcels, 0301 and 0602.
            Assert.Equal(2, open(dataCls.strDltbGxUrl).Count);

            Assert.True(CompNdChge.GetXwLwHis(dataCls));
            SFeatureCls sfclsXzdwHis = open(dataCls.strXzdwHisUrl);
            // Only the line deducted from parcel 2 is carried over, because parcel 1 is not in
            // history.
            Assert.Equal(new[] { "2" }, BaseClsOper.bridadorGetOidsByExp(sfclsXzdwHis, "").Select(l => sfclsXzdwHis.GetAtt(l).GetFldToStr("扣除图斑编号1")));
            Assert.Equal(1, open(dataCls.strLxdwHisUrl).Count);

            Assert.True(CompNdChge.GetDltbGxgc(dataCls));
            Assert.True(CompNdChge.BridadorBalanceDltb(dataCls));
            SFeatureCls sfclsGxgc = open(dataCls.strDltbGxgcUrl);
            List<long> lstGxgc = BaseClsOper.bridadorGetOidsByExp(sfclsGxgc, "");
            Assert.Equal(2, lstGxgc.Count);
            // The overlay pieces of history parcel 2 are balanced so they sum to its 10000.4,
            // while 图斑面积0 keeps the update parcels' 6000.2 and 4000.3.
            Assert.Equal(10000.4, Math.Round(lstGxgc.Sum(l => Val(sfclsGxgc, l, "图斑面积")), 2));
            Assert.Equal(new[] { 4000.3, 6000.2 }, lstGxgc.Select(l => Val(sfclsGxgc, l, "图斑面积0")).OrderBy(d => d));

            // 本次与前一次图形相同、地类按对照表相同：没有变化的图斑，分析失败
            SFeatureCls sfclsSame = Cls(GeomType.Reg, strFlds, null,
                new object[] { Box(0, 0, 100, 100), "0101", 10000.0, "D1", "1" },
                new object[] { Box(100, 0, 200, 100), "0301", 10000.4, "D1", "2" });
            dataCls.strThirdDltbUrl = sfclsSame.URL;
            Assert.False(CompNdChge.GetDltbHis(dataCls));
            // Keeps the result classes referenced to the end of the test, so they cannot be
            // collected while the native steps open them by URL.
            GC.KeepAlive(arrDes);
        }
    }
}
