using System;
using System.IO;
using System.Linq;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    /// <summary>
    /// 变更插件菜单的命令（变更操作，一）：启动程序如插件的菜单运行它们（试运行时答其窗口），读回它们改了的数据
    /// </summary>
    public class AlterCommandTestsAlterLayers
    {
        /// <summary>
        /// 在新建的样例工作空间上试运行功能strJob，返回其地理数据库文件夹；strOutput为启动程序的输出
        /// </summary>
        private static string TryNew(string strJob, out string strOutput)
        {
            string strDir = Path.Combine(Path.GetTempPath(), "bridador_cmd_" + Guid.NewGuid().ToString("N"));
            Assert.True(SurveyJobTests.Try(strJob, strDir, out strOutput) == 0, strOutput);
            return strDir;
        }

        private static string ReadSample(string strDir, string strSql)
        {
            return SurveyJobTests.ReadDb(Path.Combine(strDir, "样例.hdf"), strSql);
        }

        [Fact]
        public void SystemLicenceIsRefused()
        {
            string strOutput;
            TryNew("变更操作:AlterCommonOper.BridadorSurveyAlterSysIsLicense", out strOutput);
            Assert.Contains("变更调查系统未授权", strOutput);
        }

        [Fact]
        public void FieldCheckListsLayersWithoutStateFieldsAndGivesThemTheRange()
        {
            // 村级行政区没有FROM_STATEID/TO_STATEID：检查结果窗口列出它，“修改”给它的3个图元 0/100000000
            string strOutput;
            string strDir = TryNew("变更窗口:ChkAlterFldForm", out strOutput);
            Assert.Contains("村级行政区：错误（FROM_STATEID字段缺失;TO_STATEID字段缺失;）→ 0/100000000×3", strOutput);
            Assert.Equal("0,100000000 | 0,100000000 | 0,100000000", ReadSample(strDir, "select FROM_STATEID,TO_STATEID from 村级行政区"));
            Assert.Equal("村级行政区,正确", SurveyJobTests.ReadDb(Path.Combine(strDir, "data.db"), "select 图层名称,检查结果 from ChkTable where 图层名称='村级行政区'"));
        }

        [Fact]
        public void StateFieldsAreAddedToEveryLayer()
        {
            // 区、线、点与注记图层都加上缺的状态字段（村级行政区三个，已有FROM_STATEID/TO_STATEID的行政区只加PRJ_LOCK）
            string strOutput;
            string strDir = TryNew("变更操作:AlterCommonOper.ModifyFromAndToFld", out strOutput);
            Assert.Equal("0,100000000,0 | 0,100000000,0 | 0,100000000,0", ReadSample(strDir, "select FROM_STATEID,TO_STATEID,PRJ_LOCK from 村级行政区"));
            Assert.Equal("0,100000000,0 | 0,100000000,0", ReadSample(strDir, "select FROM_STATEID,TO_STATEID,PRJ_LOCK from 行政区"));
            Assert.Equal("3", ReadSample(strDir, "select count(*) from pragma_table_info('地类图斑注记') where name in ('FROM_STATEID','TO_STATEID','PRJ_LOCK')"));
        }

        [Fact]
        public void GroupLayersGetTheirAlterLayersHidden()
        {
            string strOutput;
            // 土地利用组（其中有样例的行政区、地类图斑、行政区界线、城镇村等用地）的各图层挂上变更层，隐藏
            TryNew("变更操作:AlterCommonOper.AppendAlterMapLyr", out strOutput);
            Assert.Contains("土地利用组：行政区（类行政区，显示） | 地类图斑（类地类图斑，显示） | 行政区界线（类行政区界线，显示） | 城镇村等用地（类城镇村等用地，显示） | "
                + "行政区_alter（类行政区_alter，隐藏） | 地类图斑_alter（类地类图斑_alter，隐藏） | 行政区界线_alter（类行政区界线_alter，隐藏） | 城镇村等用地_alter（类城镇村等用地_alter，隐藏）", strOutput);
        }

        [Fact]
        public void AlterStateShowsTheAlterLayerUnderTheFormalName()
        {
            string strOutput;
            TryNew("变更操作:AlterCommonOper.ChangeMapByAlterState(Alter)", out strOutput);
            Assert.Contains("土地利用组：行政区_formal（类行政区，隐藏，显示条件 from_stateid = 0） | 地类图斑_formal（类地类图斑，隐藏", strOutput);
            Assert.Contains("| 行政区（类行政区_alter，显示，显示条件 from_stateid = 0） | 地类图斑（类地类图斑_alter，显示", strOutput);
        }

        [Fact]
        public void FormalStateSwitchesBackFromTheAlterState()
        {
            // 如用户在主窗口中先切到变更状态，再切回入库状态
            StartContext c = SurveyJobTests.NewSample();
            Func<string, string> run = s => Convert.ToString(JobList.GetAll().Single(j => j.Part == "变更操作" && j.Name == s).Run(c));
            Assert.Contains("行政区_formal（类行政区，隐藏", run("AlterCommonOper.ChangeMapByAlterState(Alter)"));
            string strFormal = run("AlterCommonOper.ChangeMapByAlterState(Formal)");
            Assert.Contains("土地利用组：行政区（类行政区，显示，显示条件 from_stateid = 0） | 地类图斑（类地类图斑，显示", strFormal);
            Assert.Contains("| 行政区_alter（类行政区_alter，隐藏，显示条件 from_stateid = 0） | 地类图斑_alter（类地类图斑_alter，隐藏", strFormal);
        }

        [Fact]
        public void MapDrawsTheAlterParcelOnlyInTheAlterState()
        {
            // 只在地类图斑_alter中的一块图斑（样例图斑以东）：切到变更状态后地图随即重绘，画出它的边线（重绘时读回所画），切回入库状态后重绘时不画
            AlterCommandTestsBatchAndUnion.OnSample(c =>
            {
                MapGIS.GeoDataBase.SFeatureCls sfcls = new MapGIS.GeoDataBase.SFeatureCls();
                Assert.True(sfcls.Open(Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL + "_alter"));
                MapGIS.GeoObjects.Att.Record rcd = new MapGIS.GeoObjects.Att.Record { Fields = sfcls.Fields };
                rcd.SetFldValByName("FROM_STATEID", 0);
                sfcls.Append(MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("POLYGON((501000 3300100,501200 3300100,501200 3300300,501000 3300300,501000 3300100))"), rcd, null);
                MapGIS.GISControl.MapControl ctrl = c.App.ActiveMapControl;
                ctrl.DispRect = new MapGIS.GeoObjects.Geometry.Rect(500000, 3300000, 501400, 3300400);
                bool bDrawn = false;
                ctrl.PostRefresh += (s, e) =>
                {
                    double dx = 0, dy = 0;
                    ctrl.Transformation.LpToDp(501000, 3300200, ref dx, ref dy);
                    using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(ctrl.Width, ctrl.Height))
                    {
                        ctrl.DrawToBitmap(bmp, ctrl.ClientRectangle);
                        bDrawn = Enumerable.Range((int)dx - 1, 3).Any(x => bmp.GetPixel(x, (int)dy).ToArgb() == System.Drawing.Color.Black.ToArgb());
                    }
                };
                AlterCommandTestsBatchAndUnion.RunJob(c, "AlterCommonOper.ChangeMapByAlterState(Alter)");
                Assert.True(bDrawn);
                AlterCommandTestsBatchAndUnion.RunJob(c, "AlterCommonOper.ChangeMapByAlterState(Formal)");
                Assert.False(bDrawn);
            });
        }

        [Fact]
        public void LayerClassIsSavedAsANewClass()
        {
            string strOutput;
            string strDir = TryNew("变更操作:AlterCommonOper.SaveAsSfcls", out strOutput);
            Assert.Equal(ReadSample(strDir, "select 标识码,地类编码,mpGeom from 地类图斑"), ReadSample(strDir, "select 标识码,地类编码,mpGeom from 地类图斑另存"));
        }

        [Fact]
        public void RangesWhoseParcelsDifferAreSavedAsFailed()
        {
            // 范围线2调绘为水浇地，其中的地类图斑2为旱地：它另存为变更失败的范围线；范围线1与地类图斑1同为水田
            string strOutput;
            string strDir = TryNew("变更操作:Alter_CFunc.CheckDlYzxAPI", out strOutput);
            Assert.Contains("存在地类变更失败的图元", strOutput);
            Assert.Equal("0102,水浇地", ReadSample(strDir, "select 地类编码,地类名称 from 变更失败范围线"));
            // 它的三个临时类同在一个临时库中，用完即删：工作空间中不留临时库
            Assert.Empty(Directory.GetFiles(strDir, "Temp_*"));
        }

        [Fact]
        public void LineLengthAndAreaAreWrittenWithTwoDecimals()
        {
            // 线状地物重算长度与面积：一条新线（无原图元）长10.004米、宽2米，线长度写为10.00，线状地物面积为宽乘该长度20.00
            MapGIS.GeoDataBase.DataBase db = null;
            MapGIS.GeoObjects.Att.Fields flds = new MapGIS.GeoObjects.Att.Fields();
            foreach (string strFld in new[] { "线长度", "宽度", "线状地物面积" })
            {
                flds.AppendField(new MapGIS.GeoObjects.Att.Field { FieldName = strFld, FieldType = MapGIS.GeoObjects.Att.FieldType.Double });
            }
            flds.AppendField(new MapGIS.GeoObjects.Att.Field { FieldName = "OLDOID", FieldType = MapGIS.GeoObjects.Att.FieldType.Int64 });
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseClsOper.bridadorOpenTempSFCls(MapGIS.GeoObjects.GeomType.Lin, flds, ref db);
            MapGIS.GeoObjects.Att.Record rcd = new MapGIS.GeoObjects.Att.Record { Fields = sfcls.Fields };
            rcd.SetFldValByName("宽度", 2.0);
            long lOid = sfcls.Append(MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("LINESTRING (0 0, 10.004 0)"), rcd, null);
            Assert.True(Bridador.SurveyAlter.AlterCommonOper.UpDataXzdwAreaAndLen(sfcls, new System.Collections.Generic.List<long> { 99 }));
            MapGIS.GeoObjects.Att.Record rcdNew = sfcls.GetAtt(lOid);
            Bridador.BaseGisOper.BaseClsOper.bridadorFreeTempCls(sfcls, db);
            Assert.Equal(new[] { 10.0, 20.0 }, new[] { Convert.ToDouble(rcdNew.GetFldValByName("线长度")), Convert.ToDouble(rcdNew.GetFldValByName("线状地物面积")) });
        }

        [Fact]
        public void PointAtAnEndOfALineIsAnEndAndANewPointThereSnapsToIt()
        {
            // 线(0 0, 10 0)：点类为空时，新界址点(10 0)正落在端点上，捕捉点就是该端点；点(10 0)是它的端点，点(5 0)在线中间不是
            MapGIS.GeoDataBase.DataBase dbLin = null, dbPnt = null;
            MapGIS.GeoDataBase.SFeatureCls sfclsLin = Bridador.BaseGisOper.BaseClsOper.bridadorOpenTempSFCls(MapGIS.GeoObjects.GeomType.Lin, new MapGIS.GeoObjects.Att.Fields(), ref dbLin);
            MapGIS.GeoDataBase.SFeatureCls sfclsPnt = Bridador.BaseGisOper.BaseClsOper.bridadorOpenTempSFCls(MapGIS.GeoObjects.GeomType.Pnt, new MapGIS.GeoObjects.Att.Fields(), ref dbPnt);
            long lLinOid = sfclsLin.Append(MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("LINESTRING (0 0, 10 0)"), new MapGIS.GeoObjects.Att.Record { Fields = sfclsLin.Fields }, null);
            MapGIS.GeoObjects.Geometry.Dot dotSnap = null;
            bool bSnapToLine = Bridador.SurveyAlter.AlterCommonOper.FindPadelPnt(new MapGIS.GeoObjects.Geometry.Dot(10, 0), sfclsPnt, sfclsLin, ref dotSnap, 0.001);
            long lEndOid = sfclsPnt.Append(MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("POINT (10 0)"), new MapGIS.GeoObjects.Att.Record { Fields = sfclsPnt.Fields }, null);
            long lMidOid = sfclsPnt.Append(MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("POINT (5 0)"), new MapGIS.GeoObjects.Att.Record { Fields = sfclsPnt.Fields }, null);
            bool[] aryIsPort = { Bridador.SurveyAlter.AlterCommonOper.PntIsPortOfLine(sfclsLin, lLinOid, sfclsPnt, lEndOid, 0.001), Bridador.SurveyAlter.AlterCommonOper.PntIsPortOfLine(sfclsLin, lLinOid, sfclsPnt, lMidOid, 0.001) };
            Bridador.BaseGisOper.BaseClsOper.bridadorFreeTempCls(sfclsLin, dbLin);
            Bridador.BaseGisOper.BaseClsOper.bridadorFreeTempCls(sfclsPnt, dbPnt);
            Assert.True(bSnapToLine);
            Assert.Equal("10,0", dotSnap == null ? "null" : dotSnap.X + "," + dotSnap.Y);
            Assert.Equal(new[] { true, false }, aryIsPort);
        }
    }
}
