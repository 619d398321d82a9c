/*
 * Sets up the other-feature, attribute-maintenance and undo-by-range actions, and holds the
 * helpers that the other parts of the test class also use. Each before-action sets host state such
 * as GApp flags, OtherFeaAlterInfo statics or attribute edits, and RunBehindCheck runs it just
 * before the driver. Each check then reads the sample layers, where FROM_STATEID=0 marks current
 * features and a positive value marks records that a commit made historical. The two Fact tests
 * each swap one dictionary entry, run the action, and put the entry back in finally, so the shared
 * Theory keeps its normal setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using Record = MapGIS.GeoObjects.Att.Record;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddOtherFeaturesAndUndo()
        {
            // 临时用地盖着图斑3、4：关联图斑标识码记两者的标识码
            m_dicCheck["关联图斑标识码赋值"] = c =>
            {
                // The sample has one current temporary-land feature, so Single fails if the action
                // split or copied it. The field must hold both parcel codes, which is why Contains
                // is used rather than Equal.
                string strBsm = Current("临时用地", "").Single().GetFldToStr("关联图斑标识码");
                Assert.Contains("330102001000003", strBsm);
                Assert.Contains("330102002000004", strBsm);
            };
            // An entry in m_dicNotHere makes Acts leave the action out of the Theory data, and the
            // text is the reason that is kept.
            m_dicNotHere.Add("赋行政区", "动作不改数据（AO_MG_EvaRegion.Oper 只返回 true），提交时无增删，MG_AlterEngine.Commit 不记动作");

            // 宿主先问“是否自动更新”答“是”（FormDLTBAttOperation）；样例的地类图斑1改为标注203A、与宅基地（203）相邻且同座落的0601
            m_dicBefore["0601属性维护"] = c =>
            {
                // Auto-update has to be on before the driver starts. The attribute edit that
                // follows creates the marked 0601 parcel the action needs.
                GApp.bIsAutoUpdate = true;
                SetAtt("地类图斑", 1, new Dictionary<string, string> { { "地类编码", "0601" }, { "地类名称", "工业用地" }, { "城镇村属性码", "203A" }, { "座落单位代码", "330102001002" }, { "座落单位名称", "劳动路社区" } });
            };
            m_dicCheck["0601属性维护"] = c =>
            {
                // After the commit, the current record of parcel 1 carries 203 and the historical
                // record (FROM_STATEID>0) still carries 203A.
                Assert.Equal("203", Current("地类图斑", "标识码='330102001000001'").Single().GetFldToStr("城镇村属性码"));
                Assert.Equal("203A", Records("地类图斑", "标识码='330102001000001' and FROM_STATEID>0").Single().GetFldToStr("城镇村属性码"));
            };

            m_dicCheck["赋要素代码"] = c =>
            {
                Assert.Equal("2001010100", Current("地类图斑", "标识码='330102001000001'").Single().GetFldToStr("要素代码"));
                // There are still four current parcels, so assigning the feature code must not add
                // or remove features.
                Assert.Equal(4, Current("地类图斑", "").Count);
            };

            // 其他要素变更：宿主（其他要素检查窗口）先设好要变更的图元与范围，再执行动作
            m_dicBefore["临时用地删除"] = c => SetOtherFea(1, null);
            m_dicCheck["临时用地删除"] = c =>
            {
                Assert.Empty(Current("临时用地", ""));
                // The deleted feature stays behind as exactly one historical record.
                Assert.Single(Records("临时用地", "FROM_STATEID>0"));
            };
            // 擦除：以地类图斑3（宅基地）为范围擦去样例临时用地在其中的一半
            m_dicBefore["临时用地擦除变更范围"] = c => SetOtherFea(1, BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").bridadorGetTempClsFromCls(new List<long> { 3 }) as SFeatureCls);
            m_dicCheck["临时用地擦除变更范围"] = c =>
            {
                Record rcd = Current("临时用地", "").Single();
                // The area is compared with precision 0, that is, rounded to whole units. The
                // identifier does not change, so the part that is left keeps its code.
                Assert.Equal(10000, Convert.ToDouble(rcd.get_FldVal("面积")), 0);
                Assert.Equal("330102001300001", rcd.GetFldToStr("标识码"));
            };

            // 新增：宿主给的范围在地类图斑3（宅基地）之中，200米乘100米，成为新的推土区
            m_dicBefore["推土区新增变更范围"] = c => SetOtherFea(-1, NewRange("POLYGON((500050 3300250,500250 3300250,500250 3300350,500050 3300350,500050 3300250))"));
            m_dicCheck["推土区新增变更范围"] = c => Assert.Equal(20000, Convert.ToDouble(Current("推土区", "").Single().get_FldVal("面积")), 0);
            // {0} is filled with the name of the check class, which gives the two reasons listed
            // below.
            const string strOverlay = "新增前检查（{0}）以所给范围与整个地类图斑层做 OverlayType.DefaultOR 叠加，范围以外的图斑也带 GIS_FID_Class2，样例有非建设用地，检查总不通过";
            m_dicNotHere.Add("临时用地新增变更范围", string.Format(strOverlay, "AO_MG_LSYDCheck"));
            m_dicNotHere.Add("拆除未尽区新增变更范围", string.Format(strOverlay, "AO_MG_CCWJQCheck"));

            // 撤销变更范围：先有一次变更（图层间属性赋值把地类图斑1的座落单位名称由劳动路社区改回柳翠井社区，变更前已备份面积），
            // 宿主再按变更范围层中的范围1（盖住图斑1的四分之一）撤销它
            m_dicBefore["撤销变更范围"] = c =>
            {
                // The area is backed up before the edit. The edit is then committed as a real act
                // so its ID can be passed to AlterBoundCancel.
                BackupArea();
                SetAtt("地类图斑", 1, new Dictionary<string, string> { { "座落单位名称", "劳动路社区" } });
                long lActID = CommitAct(c, "图层间属性赋值");
                // Only the constructor is called, with the act ID and range OID 1 of the 变更范围
                // layer. The check below passes only if the undo happens inside that constructor.
                new AlterBoundCancel(new AlterBoundInfo { ActId = lActID, OID = 1, strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("变更范围").URL });
            };
            m_dicCheck["撤销变更范围"] = c =>
            {
                // 范围内的部分恢复为变更前，范围外仍为变更后，面积调平到原图斑面积；变更前的历史图斑不再关闭
                List<Record> lstCur = Current("地类图斑", "标识码='330102001000001'");
                // Parcel 1 now has two current pieces. Their areas of 10000 and 30000, each within
                // 1 unit, add up to the original 40000.
                Assert.Equal(2, lstCur.Count);
                Assert.Contains(lstCur, r => r.GetFldToStr("座落单位名称") == "劳动路社区" && Math.Abs(Convert.ToDouble(r.get_FldVal("图斑面积")) - 10000) < 1);
                Assert.Contains(lstCur, r => r.GetFldToStr("座落单位名称") == "柳翠井社区" && Math.Abs(Convert.ToDouble(r.get_FldVal("图斑面积")) - 30000) < 1);
                // The historical record with FROM_STATEID=1 still holds 劳动路社区.
                Assert.Equal("劳动路社区", Records("地类图斑", "标识码='330102001000001' and FROM_STATEID=1").Single().GetFldToStr("座落单位名称"));
            };
        }

        [Fact]
        public void Update0601WithoutMarkedParcelCommitsNothing()
        {
            // 样例中没有标注20XA的0601图斑：动作给出原因，不记变更
            string strMsg;
            StartContext c;
            // The registered before-action is saved so the finally block can put it back for the
            // Theory.
            Action<StartContext> before = m_dicBefore["0601属性维护"];
            // Only auto-update is turned on and the parcel edit is skipped, so no marked 0601
            // parcel exists and no act may be committed.
            m_dicBefore["0601属性维护"] = x => GApp.bIsAutoUpdate = true;
            try
            {
                Assert.Null(RunBehindCheck("0601属性维护", out strMsg, out c));
            }
            finally
            {
                m_dicBefore["0601属性维护"] = before;
            }
            Assert.Contains("不存在地类编码为0601且城镇村属性码为20XA的图元", strMsg);
        }

        [Fact]
        public void OtherFeatureDeleteWithoutFeatureCommitsNothing()
        {
            // 宿主没有选定要删除的临时用地：动作给出原因，不记变更，临时用地不变
            string strMsg;
            StartContext c;
            Action<StartContext> before = m_dicBefore["临时用地删除"];
            // lOid -1 means no feature was chosen, and the range stays null.
            m_dicBefore["临时用地删除"] = x => SetOtherFea(-1, null);
            try
            {
                Assert.Null(RunBehindCheck("临时用地删除", out strMsg, out c));
            }
            finally
            {
                m_dicBefore["临时用地删除"] = before;
            }
            Assert.Contains("获取临时用地数据失败!", strMsg);
            // Temporary land keeps its single current feature.
            Assert.Single(Current("临时用地", ""));
        }

        #region B组的帮助方法

        /// <summary>
        /// 其他要素变更的输入（OtherFeaAlterInfo）：要变更的图元（小于1为无）与变更范围
        /// </summary>
        private static void SetOtherFea(long lOid, SFeatureCls sfclsReg)
        {
            // Turning off the result display keeps a result window from waiting for input. The
            // three statics are the host's input and must be set before the driver is called.
            OtherFeaAlterInfo.bShowBGResult = false;
            OtherFeaAlterInfo.lCurOid = lOid;
            OtherFeaAlterInfo.sfclsInputReg = sfclsReg;
        }

        /// <summary>
        /// 样例库中新建的与地类图斑同结构的区类，只有范围strWkt一个区，属性为dicVal（可无）
        /// </summary>
        private static SFeatureCls NewRange(string strWkt, Dictionary<string, string> dicVal = null)
        {
            // The new class takes its database, SrID and fields from the parcel layer, so it lies
            // in the same space and any parcel field can be set on it.
            SFeatureCls sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            SFeatureCls sfcls = new SFeatureCls(sfclsDltb.GDataBase);
            Assert.True(sfcls.Create("新增范围", GeomType.Reg, 0, sfclsDltb.SrID, sfclsDltb.Fields) > 0);
            Record rcd = new Record { Fields = sfcls.Fields };
            // A null dicVal is treated as empty, which leaves the record with default values.
            foreach (KeyValuePair<string, string> kv in dicVal ?? new Dictionary<string, string>())
            {
                rcd.SetFldFromStr(kv.Key, kv.Value);
            }
            // Create and Append must both return a positive value, so a failure stops the test at
            // this point.
            Assert.True(sfcls.Append(GeomUtil.FromWkt(strWkt), rcd, null) > 0);
            return sfcls;
        }

        /// <summary>
        /// 改图层中图元lOid的属性
        /// </summary>
        internal static void SetAtt(string strLyr, long lOid, Dictionary<string, string> dicVal)
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strLyr);
            // The whole record is read, only the given fields are changed, and the record is
            // written back, so other fields keep their values.
            Record rcd = sfcls.GetAtt(lOid);
            foreach (KeyValuePair<string, string> kv in dicVal)
            {
                rcd.SetFldFromStr(kv.Key, kv.Value);
            }
            Assert.True(sfcls.UpdateAtt(lOid, rcd));
        }

        internal static List<Record> Records(string strLyr, string strFilter)
        {
            // strFilter is a raw attribute expression. An empty result gives an empty list.
            RecordSet rs = BaseGlobalOper.bridadorMapCurGetSfcls(strLyr).Select(new QueryDef { Filter = strFilter });
            List<Record> lst = new List<Record>();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                // Each row's attributes are cloned into the list.
                lst.Add(rs.Att.Clone());
            }
            return lst;
        }

        /// <summary>
        /// 图层的现状图元（FROM_STATEID为0）中满足条件的记录
        /// </summary>
        private static List<Record> Current(string strLyr, string strFilter)
        {
            // For example, Current("地类图斑", "标识码='X'") queries "FROM_STATEID=0 and 标识码='X'", and an
            // empty filter gives just "FROM_STATEID=0".
            return Records(strLyr, "FROM_STATEID=0" + (strFilter == "" ? "" : " and " + strFilter));
        }

        /// <summary>
        /// 图层各现状图元（可另加条件）的面积
        /// </summary>
        private static List<double> Areas(string strLyr, string strFilter = "")
        {
            RecordSet rs = BaseGlobalOper.bridadorMapCurGetSfcls(strLyr).Select(new QueryDef { Filter = "FROM_STATEID=0" + (strFilter == "" ? "" : " and " + strFilter) });
            List<double> lst = new List<double>();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                // The area comes from the geometry, not from the area field, so checks can compare
                // the shape against the stored figure.
                lst.Add(((MapGIS.GeoObjects.Geometry.GeomBase)rs.Geometry).CalArea());
            }
            return lst;
        }

        /// <summary>
        /// 执行一个（默认交互的）动作并返回其变更动作ID
        /// </summary>
        private static long CommitAct(StartContext c, string strAct)
        {
            // These are the steps of RunBehindCheck, but without its dialog timer, before-action
            // or environment restore, and the default Interact is always used.
            MG_AO_Driver driver = GApp.g_driverobj;
            Assert.True(driver.CheckEnv(strAct) && driver.InitEngine(), strAct);
            driver.StartIATool();
            Interact(c.App.ActiveMapControl, driver.m_AoInfo.aoAiTool);
            // The newest act in the open project is taken to be the one just committed, and its
            // name is checked.
            AlterAct act = GApp.g_alterManageObj.GetActInfoList(GApp.g_alterManageObj.m_openPrjObj.lPrjID).Last();
            Assert.Equal(strAct, act.strActName);
            return act.lActID;
        }

        #endregion
    }
}
