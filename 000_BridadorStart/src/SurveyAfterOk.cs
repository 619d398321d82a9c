/*
 * Runs the next step a dialog's caller would take once the user confirms it, and reports what that
 * step changed. AfterOk looks up the closed form's exact type in a table. Each step reads the
 * form's fields, runs the matching operation, and returns one of two things: a text summary read
 * back from the written data, or a Form that hosts a result panel. Many steps reopen classes by
 * URL, or take them from the current map by layer name, and summarize them through
 * SurveyOperJobs.ReadFlds. The current map must therefore hold the layers the dialog named.
 * Upgraded uses LayerTexts to snapshot every feature-class layer before and after an upgrade, then
 * reports the differences.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.UI.Controls;

namespace Bridador.Start
{
    /// <summary>
    /// 界面以确定关闭后其调用者做的下一步：调用者不在仓库中，由启动程序代做；两个升级界面（FormPropertyConnection、FrmUpdateXhDlbm）的调用者
    /// 新建项目（FrmNewPrj）在仓库中，界面单独打开时启动程序照它在界面之后所做的升级（DataProImport、UpdateDlbmByName）
    /// </summary>
    public static partial class SurveyJobs
    {
        /// <summary>
        /// 各界面的下一步：以界面的值运行其操作，返回要显示的结果（文字，或要打开的窗体）
        /// </summary>
        private static readonly Dictionary<Type, Func<Form, StartContext, object>> m_dicAfterOk = new Dictionary<Type, Func<Form, StartContext, object>>
        {
            { typeof(FrmGenJztbxxb), (f, c) => GenJztbxxb(((FrmGenJztbxxb)f).oper) },
            { typeof(FrmMergeGdb), (f, c) => MergeGdb(((FrmMergeGdb)f).Oper) },
            { typeof(FormDLGMerge), (f, c) => DlgMerge((FormDLGMerge)f) },
            { typeof(FormBalanceArea), (f, c) => BalanceArea((FormBalanceArea)f) },
            // 新建项目（FrmNewPrj）在这两个窗口之后所做的升级
            { typeof(FormPropertyConnection), (f, c) => Upgraded(() => ((FormPropertyConnection)f).DataProImport("第二步：数据结构升级")) },
            { typeof(FrmUpdateXhDlbm), (f, c) => Upgraded(() => ((FrmUpdateXhDlbm)f).UpdateDlbmByName("第三步：细化地类编码升级")) },
            { typeof(FormCompareGJXFJHTBData), (f, c) => SheetCompareResult((FormCompareGJXFJHTBData)f) },
            { typeof(FormRegionCompareSelYear), (f, c) => RegionCompareResult((FormRegionCompareSelYear)f) },
            { typeof(FrmBgbTbl2), (f, c) => NdChgeByStep(((FrmBgbTbl2)f).BgbDataCls) },
            { typeof(FrmFrmBgbTblByStep), (f, c) => BgbTblByStep((FrmFrmBgbTblByStep)f) },
            { typeof(FormClipForCrossRegion), (f, c) => ClipForCrossRegion((FormClipForCrossRegion)f) },
            { typeof(FormOutPutVector), (f, c) => OutPutVectorInfo((FormOutPutVector)f, c) },
            { typeof(FormOutPutVector2), OutPutVectors },
            { typeof(FormOutPutVector2_XJ), OutPutVectors },
            { typeof(FrmCreateJHTB), (f, c) => GenerateJhtb((FrmCreateJHTB)f) },
            { typeof(FrmMergeBuilding), (f, c) => MergeBuilding((FrmMergeBuilding)f) },
            { typeof(FormBuffOverlayXZQ), (f, c) => OverlayXZQ((FormBuffOverlayXZQ)f) },
            { typeof(FormReg2Line), (f, c) => Reg2Line((FormReg2Line)f) },
            // 变更窗口：选择可变更乡镇之后保存分乡镇变更设置
            { typeof(Bridador.SurveyAlter.FormVillTownSetting), (f, c) => SurveyAlterJobs.SaveVillTownSetting((Bridador.SurveyAlter.FormVillTownSetting)f) }
        };

        /// <summary>
        /// 界面关闭后：以确定关闭且其调用者有下一步时做它并返回其结果，否则返回null
        /// </summary>
        public static object AfterOk(Form frm, StartContext context)
        {
            Func<Form, StartContext, object> step;
            // Only an OK result triggers a step; cancelled forms and types absent from the table
            // give null. The lookup uses the exact runtime type, so a subclass of a registered
            // form does not match its parent's entry.
            return frm.DialogResult == DialogResult.OK && m_dicAfterOk.TryGetValue(frm.GetType(), out step) ? step(frm, context) : null;
        }

        /// <summary>
        /// 生成举证图斑信息表（窗口已初始化）：叠加举证图斑与地类图斑，写入结果库，返回其记录数
        /// </summary>
        private static string GenJztbxxb(GenJztbxxbOper oper)
        {
            string strMsg;
            // On failure the operation's message is returned at once, so the result database is
            // never opened when generation did not finish.
            if (!oper.GenJztbxxb(out strMsg))
            {
                return "生成举证图斑信息表失败：" + strMsg;
            }
            // The record count is read back from the SQLite file the operation wrote at
            // SaveFilePath, using the table name defined by the operation.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + oper.SaveFilePath))
            {
                conn.Open();
                return oper.SaveFilePath + "：" + GenJztbxxbOper.DataBaseDefine.Str_TABLE_NAME + " "
                    + new SQLiteCommand("SELECT COUNT(*) FROM " + GenJztbxxbOper.DataBaseDefine.Str_TABLE_NAME, conn).ExecuteScalar() + " 条";
            }
        }

        /// <summary>
        /// 合并数据库：按窗口初始化的合并操作把所选的各地图文档合并到目标库，返回完成或失败的原因
        /// </summary>
        private static string MergeGdb(MergeGdbOper oper)
        {
            string strMsg;
            // A fixed completion text is returned on success; strMsg is used only when Merge
            // reports false.
            return oper.Merge(out strMsg) ? "合并完成" : strMsg;
        }

        /// <summary>
        /// 数字线划图融合：按窗口选定的地类图斑与行政区图层融合，返回融合后的图斑
        /// </summary>
        private static string DlgMerge(FormDLGMerge frm)
        {
            // The operation gets only the two URLs chosen in the form. The read-back reopens the
            // land-parcel class from its URL, so it shows the data as Merge left it.
            DLGMergeOper oper = new DLGMergeOper { strDLTBUrl = frm.strDLTBUrl, strXZQUrl = frm.strXZQUrl };
            return "Merge=" + oper.Merge() + "：" + SurveyOperJobs.ReadFlds((SFeatureCls)GDBURLHelp.OpenXCls(frm.strDLTBUrl), "地类名称", "座落单位名称", "权属单位代码");
        }

        /// <summary>
        /// 控制面积平差：先在进度窗中做窗口的工作方法meth（勾选图层的椭球面积按其单位写入面积字段，进度由 ThreadStatus 报告），
        /// 再按窗口存下的设置平差，返回各平差图层的面积
        /// </summary>
        private static string BalanceArea(FormBalanceArea frm)
        {
            // ShowDialog holds this method until the progress window closes, so balancing starts
            // only after the area computation window has ended.
            new Bridador.BaseOper.FormProgress("椭球面积计算", new System.Threading.Thread(frm.meth), null).ShowDialog();
            DotNetBalanceClass balance = new DotNetBalanceClass();
            // InitConfig must run before BalanceRegion, because the balance takes its settings
            // from the stored configuration rather than from arguments.
            balance.InitConfig();
            balance.BalanceRegion();
            // Each balanced layer is fetched again from the current map by its name, and its area
            // field is read, so the text shows values after balancing.
            return "平差后：" + string.Join("；", balance.DicCompLayer.Select(l => l.LayerName + " " + SurveyOperJobs.ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls(l.LayerName), l.AreaField)));
        }

        /// <summary>
        /// 做升级act，返回地图中由它改变的图层：结构改变的列出其字段，属性改变的给出改变的记录数
        /// </summary>
        private static string Upgraded(Action act)
        {
            // Snapshot taken before the action. Each layer maps to a list: the first item is its
            // comma-joined field names, and the rest are its records in read order.
            Dictionary<string, List<string>> dicBefore = LayerTexts();
            act();
            // Unchanged layers are dropped. If the first item differs, the new field list is
            // reported. Otherwise it counts positions where the new record text differs or lies
            // past the old list's end. Example: old [F, a, b] and new [F, a, c, d] count c and d,
            // giving "2 条记录改变".
            return "已升级：" + string.Join("；", LayerTexts().Where(kv => !kv.Value.SequenceEqual(dicBefore[kv.Key])).Select(kv => kv.Key + (kv.Value[0] != dicBefore[kv.Key][0]
                ? " 字段 " + kv.Value[0] : " " + kv.Value.Where((s, i) => i >= dicBefore[kv.Key].Count || s != dicBefore[kv.Key][i]).Count() + " 条记录改变")));
        }

        /// <summary>
        /// 当前地图各要素类图层的字段（第一项）与各条记录的属性
        /// </summary>
        private static Dictionary<string, List<string>> LayerTexts()
        {
            List<MapLayer> lstLyr = new List<MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(null), ref lstLyr);
            Dictionary<string, List<string>> dicText = new Dictionary<string, List<string>>();
            // Only layers whose data is an SFeatureCls are read; every other layer is absent from
            // the dictionary.
            foreach (MapLayer lyr in lstLyr.Where(l => l.GetData() is SFeatureCls))
            {
                SFeatureCls sfcls = (SFeatureCls)lyr.GetData();
                // Field names go first so that a schema change can be told apart from a change of
                // attribute values.
                List<string> lstText = new List<string> { string.Join(",", Enumerable.Range(0, sfcls.Fields.Count).Select(i => sfcls.Fields.GetItem(i).FieldName)) };
                // An empty QueryDef selects every record of the class.
                RecordSet rs = sfcls.Select(new QueryDef());
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    // One string per record, holding all field values in field order. Records are
                    // compared by position, so they must be read in a stable order.
                    lstText.Add(string.Join(",", Enumerable.Range(0, sfcls.Fields.Count).Select(i => rs.Att.GetFldToStr(i))));
                }
                // Keyed by layer name; when two layers share a name, the last one read replaces
                // the earlier.
                dicText[lyr.Name] = lstText;
            }
            return dicText;
        }

        /// <summary>
        /// 接合图表对比的结果面板：两个年度与对比结果
        /// </summary>
        private static Form SheetCompareResult(FormCompareGJXFJHTBData frm)
        {
            UcXFSJCompareResult ctrl = new UcXFSJCompareResult();
            ctrl.InitUc(frm.CheckResultDt, frm.OldYear, frm.NewYear);
            // The panel is handed to Host, and the Form it gives back is the result AfterOk
            // returns to its caller.
            return Host(ctrl);
        }

        /// <summary>
        /// 区划对比：比较所选两个年度成果中的行政区，结果面板显示两个年度与调整的各块
        /// </summary>
        private static Form RegionCompareResult(FormRegionCompareSelYear frm)
        {
            // Each project's layer described as "行政区" is opened by its URL; First throws if a
            // project lists no such layer.
            Func<Bridador.BaseDC.PrjInfo, SFeatureCls> open = p => (SFeatureCls)GDBURLHelp.OpenXCls(p.LyrInfos().First(l => l.StrLayerDescribe == "行政区").StrUrl);
            CompareRegion compare = new CompareRegion { sfclsOld = open(frm.prjInfoOld), sfclsNew = open(frm.prjInfoNew) };
            // Compare must finish before GetResult, which supplies the table the panel shows.
            compare.Compare();
            UcRegionCompareResult ctrl = new UcRegionCompareResult();
            ctrl.SetOldYear(frm.iOldYear);
            ctrl.SetNewYear(frm.iNewYear);
            ctrl.SetDT(compare.GetResult());
            return Host(ctrl);
        }

        /// <summary>
        /// 年度变更（CompNdChgeApi.NdChgeByStep）：以流量分析表的数据取地类编码对应关系、加入年初年末数据、检查字段并生成增量各类，
        /// 其前缀（PRE）记入窗口的设置文件；返回地类图斑历史层与流量库中有面积的行
        /// </summary>
        private static string NdChgeByStep(DataCls dataCls)
        {
            // dataCls is passed by ref, so the call may replace it. The database path and history
            // layer URL below come from whatever instance it leaves.
            bool bRet = CompNdChgeApi.NdChgeByStep(ref dataCls);
            DataTable dt = new DataTable();
            // Backslashes become forward slashes in the SQLite data source. Only rows with nonzero
            // HJ are kept, with a fixed set of land-class columns.
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter("SELECT 类型, HJ, D0101, D0103, D0301, D0702 FROM BGNCLY_BALANCE_GQ_TBL WHERE HJ <> 0", "Data Source=" + dataCls.dbPath.Replace('\\', '/')))
            {
                adapter.Fill(dt);
            }
            // Each row becomes its values joined by commas, and rows are separated by " | ".
            return "NdChgeByStep=" + bRet + "，地类图斑历史层 " + dataCls.strDltbHisUrl + "：" + string.Join(" | ", dt.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
        }

        /// <summary>
        /// 分步骤生成流量表：如年度变更接口（CompNdChgeApi.NdChgeByStep）先取地类编码对应关系、加入年初年末数据，
        /// 再依次做勾选的步骤（窗口的第n行为第n个按步骤执行的接口），各步的状态由窗口记下，一步失败即停
        /// </summary>
        private static string BgbTblByStep(FrmFrmBgbTblByStep frm)
        {
            DataCls dataCls = frm.BgbDataCls;
            // Both preparations must succeed before any step runs. The || short-circuits, so
            // AddNcNmData is skipped when GetDlbmRelation fails, and it receives the instance that
            // GetDlbmRelation may have replaced.
            if (!CompNdChge.GetDlbmRelation(ref dataCls) || !CompNdChge.AddNcNmData(dataCls))
            {
                return "获取地类编码对应关系或添加年初年末数据失败";
            }
            // The index is the step number minus one. Keys 1–5 call steps 1–5, keys 6–8 call
            // 51–53, key 9 calls 6 and key 10 calls 7.
            Func<DataCls, bool>[] arrSteps = { CompNdChgeApi.NdChgeByStep1, CompNdChgeApi.NdChgeByStep2, CompNdChgeApi.NdChgeByStep3, CompNdChgeApi.NdChgeByStep4, CompNdChgeApi.NdChgeByStep5,
                CompNdChgeApi.NdChgeByStep51, CompNdChgeApi.NdChgeByStep52, CompNdChgeApi.NdChgeByStep53, CompNdChgeApi.NdChgeByStep6, CompNdChgeApi.NdChgeByStep7 };
            List<string> lstStat = new List<string>();
            // Only steps whose value is true are run, in the dictionary's enumeration order, all
            // on the same dataCls.
            foreach (int nStep in frm.DicStep.Where(kv => kv.Value).Select(kv => kv.Key))
            {
                bool bOk = arrSteps[nStep - 1](dataCls);
                // The form's row for that step gets status "1" on success and "2" on failure.
                frm.ChangeStat(nStep, bOk ? "1" : "2", true);
                lstStat.Add(nStep + (bOk ? "完成" : "失败"));
                // A failed step stops the remaining ones; its failure is already recorded in the
                // form and in the result text.
                if (!bOk)
                {
                    break;
                }
            }
            return "流量表步骤：" + string.Join("，", lstStat);
        }

        #region 各界面确定后的操作

        /// <summary>
        /// 跨区分割：按窗口给出的各项以区域图层分割被分割图层，由区域图层带入所配的字段
        /// </summary>
        private static string ClipForCrossRegion(FormClipForCrossRegion frm)
        {
            List<string> lstRslt = new List<string>();
            foreach (ClipInfoCls info in frm.clipInfoLst)
            {
                // The clipped class is fetched once and reused, so the read-back shows that same
                // class after clipping.
                SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(info.strIsClipedLyr);
                bool bOk = new ClipForCrossRegionOper().ClipForCrossRegion(BaseGlobalOper.bridadorMapCurGetSfcls(info.strRegion), sfcls, info.lstFormFld, info.lstToFld);
                // The read-back covers the target fields carried over from the region layer, plus
                // mpArea.
                lstRslt.Add(string.Format("{0}分割{1}{2}：{3}", info.strRegion, info.strIsClipedLyr, bOk ? "成功" : "失败", SurveyOperJobs.ReadFlds(sfcls, info.lstToFld.Concat(new[] { "mpArea" }).ToArray())));
            }
            // One line per clip item, in the form's order, whether or not it succeeded.
            return string.Join("\n", lstRslt);
        }

        /// <summary>
        /// 导出矢量数据成果（FormOutPutVector，如其调用者 SurveyToolOper.OutPutVectorOper）：按窗口的汇交信息与各图层路径输出
        /// </summary>
        private static string OutPutVectorInfo(FormOutPutVector frm, StartContext context)
        {
            OutPutVector oper = new OutPutVector(frm.vecInfo);
            // SetMap and SetDicSavePath must precede OutPut. Free is called before the output path
            // is checked.
            oper.SetMap(context.App.ActiveMapControl.ActiveMap);
            oper.SetDicSavePath(frm.dicLyr_SavePath);
            short nRslt = oper.OutPut();
            oper.Free();
            string strPath = frm.vecInfo.strOutputPath;
            // The path counts as written when it exists as either a file or a directory.
            return "OutPut=" + nRslt + "：" + frm.vecInfo.OutType + " " + strPath + (System.IO.File.Exists(strPath) || System.IO.Directory.Exists(strPath) ? " 已写" : " 未写");
        }

        /// <summary>
        /// 汇交矢量成果（FormOutPutVector2、FormOutPutVector2_XJ）：按窗口给出的各项成果、各图层的路径与其面板上的选择输出；
        /// 县级窗口只给出MDB、Shape与导出文件夹，走只输出这两种的 OutPut3（各图层按其名称写入成果目录的矢量数据，不取文件夹为文件）
        /// </summary>
        private static object OutPutVectors(Form frm, StartContext context)
        {
            // Both form types are read by reflection. Each must expose these names as public
            // instance properties, and dicLyr_SavePath as a public field; otherwise the lookup
            // gives null and the call throws.
            Func<string, object> val = s => frm.GetType().GetProperty(s).GetValue(frm);
            List<VectorInfo> lstVectorInfo = (List<VectorInfo>)val("LstVectorInfo");
            OutPutVector oper = new OutPutVector(lstVectorInfo) { StrXzqdm = (string)val("m_StrXZQDm"), StrYear = (string)val("m_StrYear"), StrScale = (string)val("m_StrScale"),
                IsExportMetadata = (bool)val("IsExportMetadata"), IsExportQsdwdmb = (bool)val("IsExportQsdwdmb"), IsExportBztjbb = (bool)val("IsExportBztjbb") };
            oper.SetMap(context.App.ActiveMapControl.ActiveMap);
            oper.SetDicSavePath((Dictionary<string, string>)frm.GetType().GetField("dicLyr_SavePath").GetValue(frm));
            // The county-level form takes OutPut3, and every other form takes OutPut2.
            bool bXJ = frm is FormOutPutVector2_XJ;
            short nRslt = bXJ ? oper.OutPut3() : oper.OutPut2();
            oper.Free();
            // For county level, the checked file is the first layer name plus ".mdb" for MDB
            // output, or ".shp" otherwise, resolved through OutPutDirManager. Example: layer
            // "DLTB" as MDB checks "DLTB.mdb". Other forms check strOutputPath.
            Func<VectorInfo, string> file = v => bXJ ? Bridador.MGBaseSurvey.OutPutDirManager.GetFilePathbyFileName(v.lstLyrName[0] + (v.OutType == OutPutVecType.MDB ? ".mdb" : ".shp"), null, "I", null, "") : v.strOutputPath;
            return (bXJ ? "OutPut3=" : "OutPut2=") + nRslt + "：" + string.Join("，", lstVectorInfo.Select(v => v.OutType + " " + file(v) + (System.IO.File.Exists(file(v)) || System.IO.Directory.Exists(file(v)) ? " 已写" : " 未写")));
        }

        /// <summary>
        /// 接合图表：按窗口的范围图层、比例尺、存放图层（与混合处理的各比例尺图层）生成
        /// </summary>
        private static string GenerateJhtb(FrmCreateJHTB frm)
        {
            // The point and union options are set on the operation before GenerateJhtb reads them.
            bool bOk = new MapBreathOper { BolAddPoit = frm.m_bolAddPoint, BolNoUnion = frm.m_bolNoUnion }.GenerateJhtb(frm.m_strUrlRange, frm.m_strScale, frm.m_strUrlJhtb, frm.m_dicScaleAndLayer);
            // The result class is reopened from its URL; if it cannot be opened as an SFeatureCls,
            // only the success or failure word is returned.
            SFeatureCls sfcls = GDBURLHelp.OpenXCls(frm.m_strUrlJhtb) as SFeatureCls;
            return "生成" + (bOk ? "成功：" : "失败：") + (sfcls == null ? "" : SurveyOperJobs.ReadFlds(sfcls, "图幅号", "比例尺", "图幅面积"));
        }

        /// <summary>
        /// 居民点聚合：按窗口的源与存放图层、距离与空洞面积容差、是否先合并
        /// </summary>
        private static string MergeBuilding(FrmMergeBuilding frm)
        {
            MergeBuildingOper oper = new MergeBuildingOper { sfclsSrc = GDBURLHelp.OpenXCls(frm.strSrcUrl) as SFeatureCls, sfclsDes = GDBURLHelp.OpenXCls(frm.strSaveUrl) as SFeatureCls,
                dMaxDis = frm.dis, dChipArea = frm.dHoleArea, bUnionPre = frm.bUnionPre };
            bool bOk = oper.Merge();
            // Both counts are read after Merge: the source class's records and the destination
            // class's merged records.
            return string.Format("聚合{0}：{1}个图斑合为{2}个，面积{3}", bOk ? "完成" : "失败", oper.sfclsSrc.Count, oper.sfclsDes.Count, SurveyOperJobs.ReadFlds(oper.sfclsDes, "mpArea"));
        }

        /// <summary>
        /// 行政区裁剪线物缓冲结果：缓冲结果与当前地图的行政区叠加，存到（新建的）结果类，碎小面积容差取线物转图斑参数的默认值
        /// </summary>
        private static string OverlayXZQ(FormBuffOverlayXZQ frm)
        {
            SFeatureCls sfclsBuff = GDBURLHelp.OpenXCls(frm.strBuffUrl) as SFeatureCls;
            SFeatureCls sfclsSave = null;
            // sfclsSave is filled by ref from the save URL, with the buffer class passed along for
            // the new class.
            BaseClsOper.bridadorNewCls(frm.strSaveUrl, sfclsBuff, ref sfclsSave, true);
            // The area tolerance comes from a freshly constructed CvtXw2TbPara, so it is always
            // that type's initial value.
            bool bOk = new CvtXwAndLwOper().OverlayXZQ(sfclsBuff, BaseGlobalOper.bridadorMapCurGetSfcls("行政区"), sfclsSave, new CvtXw2TbPara().dOverLayXZQAreaTolo);
            AddToMap(frm.bAdd2Map, sfclsSave);
            return "叠加" + (bOk ? "成功：" : "失败：") + SurveyOperJobs.ReadFlds(sfclsSave, "地类编码", "mpArea");
        }

        /// <summary>
        /// 区边界转线：来源区图层的各圈边界写入（新建的）结果线类；勾选“相交线自动剪断”时如FrmPickLinAndSetAtt.AutoClipArc在交点处剪断
        /// </summary>
        private static string Reg2Line(FormReg2Line frm)
        {
            SFeatureCls sfclsReg = GDBURLHelp.OpenXCls(frm.strURLReg) as SFeatureCls;
            // Forward slashes let the splits below work. Example: "D:\g\db1\sfcls\L" gives
            // database URL "D:/g/db1" and class name "L".
            string strUrl = frm.strURLLine.Replace('\\', '/');
            DataBase db = DataBase.OpenByURL(strUrl.Substring(0, strUrl.LastIndexOf("/sfcls/")));
            // An existing class with the target name is removed first, so Create always starts an
            // empty class.
            SFeatureCls.Remove(db, strUrl.Substring(strUrl.LastIndexOf('/') + 1));
            SFeatureCls sfclsLin = new SFeatureCls(db);
            // The new line class takes the region class's spatial reference ID, so the converted
            // boundaries keep its coordinates.
            sfclsLin.Create(strUrl.Substring(strUrl.LastIndexOf('/') + 1), MapGIS.GeoObjects.GeomType.Lin, 0, sfclsReg.SrID);
            new CvtXwAndLwOper().ConverRegSfcls2LinSfcls(sfclsReg, sfclsLin);
            if (frm.bClipArc)
            {
                MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis objTool = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                // Fixed tolerance used when finding intersections to clip at.
                objTool.Tolerance = 0.0001;
                objTool.ShowBar = false;
                MapGIS.GeoObjects.Geometry.ObjectIDs newIDs, delIDs;
                objTool.ClipArc(sfclsLin, null, out newIDs, out delIDs);
                objTool.Dispose();
            }
            AddToMap(frm.bAdd2Map, sfclsLin);
            // The count is taken after any clipping, so it includes the pieces ClipArc created.
            return string.Format("{0}条边界线：{1}", sfclsLin.Count, SurveyOperJobs.ReadFlds(sfclsLin, "mpLength"));
        }

        /// <summary>
        /// 窗口勾选“添加到地图”时把结果类加入当前地图
        /// </summary>
        private static void AddToMap(bool bAdd, SFeatureCls sfcls)
        {
            // A class already in the current map under the same name is not added again, which
            // avoids a duplicate layer.
            if (bAdd && BaseGlobalOper.bridadorMapCurGetSfcls(sfcls.Name) == null)
            {
                BaseMapOper.bridadorAppendSFclsLyr(BaseGlobalOper.bridadorGetCurMap(), null, sfcls.URL, sfcls.Name);
            }
        }

        #endregion
    }
}
