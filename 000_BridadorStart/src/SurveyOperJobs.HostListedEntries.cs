/*
 * Rewrites the Run delegates of host-listed survey entries so that an unattended run behaves like
 * a user. Before an entry runs, a prepare step sets the active layer, seeds dictionary rows or
 * arms handlers for the prompts and windows the entry will open. Afterwards a report step reads
 * back the layers, files or window fields the entry changed and appends them to its result. Wrap
 * chains prepare, the previous Run and report. OnForm and Seen start WinForms timers that act on a
 * window once it is visible, so they must be called before the entry that shows that window.
 * Closure variables such as frmMeta, frmXw, frmVct, timeRun and frmView carry what prepare saw
 * over to report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Start
{
    /// <summary>
    /// 由宿主列出的调查操作入口（SurveyJobs）：如同用户先做好入口所需的准备（设当前编辑图层；提示框与窗口试运行时由启动程序回答，
    /// 从主窗口或按名运行时由用户回答），运行后读回它按窗口中的选择算出的结果
    /// </summary>
    public static partial class SurveyOperJobs
    {
        static partial void AddHostListedEntries(List<StartJob> lstJobs)
        {
            // 注记生成：确认“是否重新生成”后在进度窗中生成，读回注记类中的注记
            Wrap(lstJobs, "AnnOper.CreateDltbAnnotation", c => Answer("提示", DialogResult.OK), c => ReadAnn("地类图斑注记"));
            Wrap(lstJobs, "AnnOper.CreateXzqAnnotation", c => Answer("提示", DialogResult.OK), c => ReadAnn("行政区注记"));
            Wrap(lstJobs, "AnnOper.CreateCjdcqAnnotation", c => Answer("提示", DialogResult.OK), c => ReadAnn("村级调查区注记"));
            // No prepare is passed, so Wrap skips it and only the annotation read-back is
            // appended.
            Wrap(lstJobs, "AnnOper.CreateDltbAnnotation_thread", null, c => ReadAnn("地类图斑注记"));
            Wrap(lstJobs, "AnnOper.CreateRegionAnntation_thread", null, c => ReadAnn("行政区注记"));
            // 线程入口的参数如CreateCjdcqAnnotation所给：源类、注记类、单位代码字段、单位名称字段
            lstJobs.First(j => j.Part == "调查操作" && j.Name == "AnnOper.CreateRegionAnntation2_thread").Run = c =>
            {
                // Run is assigned directly rather than wrapped, so the entry's own result is
                // dropped and only the annotation read-back is returned.
                AnnOper.CreateRegionAnntation2_thread(new[] { "村级调查区", "村级调查区注记", "座落单位代码", "座落单位名称" });
                return ReadAnn("村级调查区注记");
            };
            // 土地权属区由地类图斑按权属单位代码、座落单位代码、权属性质融合而成（生成窗口中确定），界线由权属区的边界生成
            Wrap(lstJobs, "TdqscOper.GenTdqscByDltb", c => Answer("生成土地权属区", DialogResult.OK),
                c => "土地权属区 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("土地权属区"), "权属区代码", "座落单位代码", "权利类型", "调查面积"));
            Wrap(lstJobs, "TdqscOper.GenTdqsqjxByTdqsq", c => Answer("提示", DialogResult.Yes),
                c => ReadLines("土地权属区界线", "界线类型", "界线性质"));
            Wrap(lstJobs, "XzqjxOper.GenXzqjxByXzq", c => Answer("提示", DialogResult.Yes),
                c => ReadLines("行政区界线", "界线类型", "界线性质"));
            // 地图工具入口：把工具装到宿主的地图控件上
            foreach (string strName in new[] { "EditRegArcOper.ExcuteEditRegArc", "EditRegArcOper.ExcuteAddInReg", "EditRegArcOper.CreateGap2Poly" })
            {
                // The report names the type of the map control's active tool, which shows which
                // tool the entry installed.
                Wrap(lstJobs, strName, null, c => "地图控件当前工具：" + c.App.ActiveMapControl.ActiveTool.GetType().Name);
            }
            // 区边界转线：打开区边界转线窗口，用户选区图层与结果线图层，确定后转换（SurveyJobs.AfterOk）
            lstJobs.First(j => j.Part == "调查操作" && j.Name == "CvtXwAndLwOper.ConverRegSfcls2LinSfcls").Run = c => SurveyJobs.Create(typeof(FormReg2Line), c);
            // 三维要素：检查窗口列出三维图元，全选后修复为二维；当前编辑（激活）图层为等高线
            Wrap(lstJobs, "CheckDimensionOper.CheckAll3Dimension", c => OnForm("查看三维要素", f => { Press(f, "btnSelAll"); Press(f, "btnDeal"); }), Read3D);
            Wrap(lstJobs, "CheckDimensionOper.CheckActive3Dimension", c =>
            {
                // Activating 等高线 before the window is armed makes it the current edit layer for
                // the active-layer check; Read3D then counts on the same layer.
                BaseGlobalOper.bridadorMapCurGetLayer("等高线").State = MapGIS.GeoMap.LayerState.Active;
                // Select-all is pressed before the deal button so that every listed feature is
                // handled.
                OnForm("查看三维要素", f => { Press(f, "btnSelAll"); Press(f, "btnDeal"); });
            }, Read3D);
            // 编号的线程入口：参数如检查结果修复（AttUniqueRepair）所给，按座落单位代码的前12位编号
            foreach (string strName in new[] { "SortNumberOper.SortEx", "SortNumberOper.DltbbhSortBF" })
            {
                // The method name after the dot is looked up as a public static method of
                // SortNumberOper, so one closure shape serves both entries.
                System.Reflection.MethodInfo method = typeof(SortNumberOper).GetMethod(strName.Substring(strName.IndexOf('.') + 1));
                lstJobs.First(j => j.Part == "调查操作" && j.Name == strName).Run = c =>
                {
                    SortParamerEx sp = new SortParamerEx { strLyrName = "地类图斑", strFldName = "图斑编号", strBaseFldName = "座落单位代码", iLength = 12, Index = 1, Ins = 1, iStep = 100, bMessageBox = false };
                    // Invoked with a null target because the method is static; its return value is
                    // not used, and the report reads the sort_error environment variable instead.
                    method.Invoke(null, new object[] { sp });
                    // An unset sort_error returns null, which string concatenation prints as empty
                    // text.
                    return "sort_error=" + Environment.GetEnvironmentVariable("sort_error") + "\n地类图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "座落单位代码", "图斑编号");
                };
            }
            // 同值重编号：权属单位代码相同的图斑以“代码-序号”编号
            lstJobs.First(j => j.Part == "调查操作" && j.Name == "SortNumberOper.ReSortForRepeatVal").Run = c =>
            {
                Answer("提示", DialogResult.OK);
                SortNumberOper.ReSortForRepeatVal("地类图斑", "图斑编号", "权属单位代码", "-", 1);
                return "地类图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "权属单位代码", "图斑编号");
            };
            // 授权：系统授权挂上打开数据后的处理；数据授权在授权检查处拒绝
            Wrap(lstJobs, "SurveyToolOper.BridadorSurveySysIsLicense", null, c =>
            {
                // Reads the private static delegate field AfterViewData of BridadorDocOperator and
                // counts its invocation list; a null field counts as 0 handlers.
                Delegate handler = (Delegate)typeof(Bridador.BaseDC.BridadorDocOperator).GetField("AfterViewData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                return "打开数据后的处理：" + (handler == null ? 0 : handler.GetInvocationList().Length) + "个";
            });
            // 打开窗口的入口：如同用户按下窗口的主按钮
            Wrap(lstJobs, "SurveyToolOper.DltbAreaOper", c => OnForm("土地利用面积重算", f => Press(f, "计算")),
                c => "地类图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "图斑面积", "扣除地类面积", "图斑地类面积"));
            Wrap(lstJobs, "SurveyToolOper.CreateTbbhOper", c =>
            {
                Answer("提示", DialogResult.OK);
                OnForm("生成图斑编号", f => Press(f, "生成"));
            }, c => "地类图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "座落单位代码", "图斑编号"));
            // 扩展属性的交互查询（只读与编辑）：地类图斑（扩展属性配置中的主图层）为当前编辑图层，工具装到地图控件上
            foreach (string strName in new[] { "SurveyToolOper.ExtendAttByIA", "SurveyToolOper.ExtendAttByIA(编辑)" })
            {
                // Setting State to Active in prepare makes 地类图斑 the current edit layer before the
                // entry installs its tool.
                Wrap(lstJobs, strName, c => BaseGlobalOper.bridadorMapCurGetLayer("地类图斑").State = MapGIS.GeoMap.LayerState.Active,
                    c => "地图控件当前工具：" + c.App.ActiveMapControl.ActiveTool.GetType().Name);
            }
            // 提取永久基本农田图斑：窗口默认名称含“保护”的片块图层，对覆盖原图斑答“是”
            Wrap(lstJobs, "SurveyToolOper.PickUpJbntbhtbOper", c =>
            {
                Answer("提示", DialogResult.Yes);
                OnForm("提取永久基本农田图斑", f => Press(f, "提取"));
            }, c => "永久基本农田图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("永久基本农田图斑"), "要素代码", "地类编码", "座落单位代码", "基本农田图斑面积"));
            // 元数据：窗口取行政区的行政区代码与本年度，确定后在成果目录写METADATA.xml；读回窗口中所填的行政区代码与年度的那份
            Bridador.MGBaseSurvey.FormOutPutMedaData frmMeta = null;
            // frmMeta is shared by this prepare and report through the closure; resetting it means
            // a window from an earlier run is never read back.
            Wrap(lstJobs, "SurveyToolOper.GenerateMetaXMLOper", c =>
            {
                frmMeta = null;
                // Seen is armed before OnForm and records the window whether the test or a user
                // answers it; OnForm does nothing outside unattended runs.
                Seen<Bridador.MGBaseSurvey.FormOutPutMedaData>(f => frmMeta = f);
                OnForm("输出元数据(行政区代码、年度)", f => Press(f, "确定"));
            }, c =>
            {
                // Takes the trimmed Text of a non-public control field of the recorded window, so
                // the path is built from the code and year actually entered.
                Func<string, string> txt = s => ((Control)frmMeta.GetType().GetField(s, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(frmMeta)).Text.Trim();
                // A path is built only when the window was seen and closed with OK; otherwise
                // strFile stays null and the report says 未写元数据.
                string strFile = frmMeta == null || frmMeta.DialogResult != DialogResult.OK ? null
                    : Bridador.MGBaseSurvey.OutPutDirManager.GetFilePathbyFileName("METADATA.xml", txt("m_txtYear"), "I", txt("m_txtXzqdm"), "");
                if (strFile == null || !System.IO.File.Exists(strFile))
                {
                    return "未写元数据";
                }
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(strFile);
                // Top-level children are listed by their Name attribute, skipping 生成时间 and capped
                // at 8, with Count when present and inner text otherwise; for example, an element
                // with Name A and Count 3 prints as A=3.
                return "METADATA.xml：" + string.Join(",", doc.DocumentElement.ChildNodes.Cast<System.Xml.XmlElement>().Where(e => e.GetAttribute("Name") != "生成时间")
                    .Take(8).Select(e => e.GetAttribute("Name") + "=" + (e.HasAttribute("Count") ? e.GetAttribute("Count") : e.InnerText)));
            });
            // 线状地物转地类图斑：保存位置为工作空间中的新类，其余取窗口的默认值；读回窗口中所填的保存位置
            FormXzdw2Dltb_Beta frmXw = null;
            // Reset for the same reason as frmMeta, so that only this run's conversion window is
            // read.
            Wrap(lstJobs, "SurveyToolOper.XZDW2DLTBOper", c =>
            {
                frmXw = null;
                Seen<FormXzdw2Dltb_Beta>(f => frmXw = f);
                OnForm("线状地物转地类图斑(内测)", f =>
                {
                    // The save location becomes the workspace URL followed by /sfcls/线物图斑, and the
                    // end-angle checkbox is cleared before 转换 is pressed.
                    f.Controls.Find("buttonEditSaveURL", true)[0].Text = c.App.WorkSpace.URL + "/sfcls/线物图斑";
                    ((DevExpress.XtraEditors.CheckEdit)f.Controls.Find("checkEditSorbEndAngle", true)[0]).Checked = false;
                    Press(f, "转换");
                });
            }, c =>
            {
                SFeatureCls sfcls = new SFeatureCls();
                // Because of the && order, Open is tried only after the window returned OK; a
                // false Open or any earlier failed test gives 未生成线物图斑.
                return frmXw != null && frmXw.DialogResult == DialogResult.OK && sfcls.Open(frmXw.strURL) ? string.Format("{0} {1}个：{2}", sfcls.ClsName, sfcls.Count, ReadFlds(sfcls, "地类编码", "座落单位代码", "线状地物宽度", "mpArea")) : "未生成线物图斑";
            });
            // 细化地类编码升级：按随主程序的对照表由细化地类编码赋地类编码与名称
            Wrap(lstJobs, "SurveyToolOper.UpdateXhDlbm", c => OnForm("细化地类编码升级", f => Press(f, "赋值")),
                c => "地类图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "XHDLBM", "地类编码", "地类名称"));
            // 缓冲结果导入地类图斑（线物转换的结果，选择窗口用缺省标题）：在选择数据窗口中选外业变更范围
            lstJobs.First(j => j.Part == "调查操作" && j.Name == "SurveyToolOper.BuffLyr2DLTBOper").Run = c =>
            {
                OnForm("请选择要导入的缓冲结果", f =>
                {
                    // The first TextBox that is a direct child of the selection window is filled
                    // with the URL of 外业变更范围 before 确定 is pressed.
                    f.Controls.OfType<TextBox>().First().Text = BaseGlobalOper.bridadorMapCurGetSfcls("外业变更范围").URL;
                    Press(f, "确定");
                });
                // OnForm is armed before this call because it only starts a timer that acts on a
                // window once that window is open.
                SurveyToolOper.BuffLyr2DLTBOper(EnumImpTBType.XwConver);
                return "地类图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "地类编码", "座落单位代码", "mpArea");
            };
            // 单个图斑面积重算：按“计算”装上选择工具，再在地图上点选2号图斑（旱地）；从主窗口或按名运行时由用户在地图上点选
            Wrap(lstJobs, "SurveyToolOper.DltbSingleAreaOper", c => OnForm("单个图斑面积重算", f => Press(f, "计算")), c =>
            {
                if (!Program.Unattended)
                {
                    // With the user clicking, only the installed tool is reported, and 无 when no
                    // tool is active.
                    return "地图控件当前工具：" + (c.App.ActiveMapControl.ActiveTool == null ? "无" : c.App.ActiveMapControl.ActiveTool.GetType().Name);
                }
                // 地图窗口的大小，地图满窗显示
                MapGIS.GISControl.MapControl ctrl = c.App.ActiveMapControl;
                ctrl.Size = new System.Drawing.Size(800, 600);
                ctrl.Restore();
                double dx = 0, dy = 0;
                // LpToDp converts the logical map point into device pixels for the view set by the
                // size and Restore; rounding gives the integer mouse position.
                ctrl.Transformation.LpToDp(500300, 3300100, ref dx, ref dy);
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(dx), (int)Math.Round(dy), 0);
                // Down and up are sent to the active tool with the same arguments, which acts as
                // one left click without a real mouse event.
                ctrl.ActiveTool.OnMouseDown(ctrl, e);
                ctrl.ActiveTool.OnMouseUp(ctrl, e);
                return "地类图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "图斑面积", "扣除地类面积", "图斑地类面积");
            });
            // 评价指标自动标注：地类图斑的耕地坡度级别取坡度图中坡度级别按面积加权的值
            lstJobs.First(j => j.Part == "调查操作" && j.Name == "EvaAttOper.UpdateFldValAuto").Run = c =>
            {
                SFeatureCls sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
                // One target: 坡度级别 from 坡度图 is written into 耕地坡度级别; the empty string and empty
                // list are passed as given.
                EvaAttOper.UpdateFldValAuto(sfclsDltb, new List<EvaAttOper.EvalTaget> { new EvaAttOper.EvalTaget("耕地坡度级别", "", "坡度图", "坡度级别", new List<string>()) });
                return "地类图斑 " + ReadFlds(sfclsDltb, "图斑编号", "耕地坡度级别");
            };
            // 写保护图斑编号：编号分析单元图层为永久基本农田保护片块，网格高度等取窗口的默认值
            Wrap(lstJobs, "SurveyToolOper.WriteBHTBBHOper", c => OnForm("写保护图斑编号", f =>
            {
                // FindTextBox returns the first TextBox in depth-first order, so the unit-layer
                // name goes into whichever box comes first in the window.
                FindTextBox(f).Text = "永久基本农田保护片块";
                Press(f, "确定");
            }), c => "永久基本农田图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("永久基本农田图斑"), "图斑编号", "保护图斑编号"));
            // 生成图斑地名：地类图斑的图斑地名取与之相交的地名
            Wrap(lstJobs, "SurveyToolOper.CreateTbdmOper", c => OnForm("生成图斑地名", f => Press(f, "生成")),
                c => "地类图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "图斑编号", "图斑地名"));
            // 自动连接线：选等高线图层（连接字段按配置为高程），对“数据不可恢复”答“是”
            Wrap(lstJobs, "SurveyToolOper.AutoLinkLinesOper", c =>
            {
                Answer("提示", DialogResult.Yes);
                OnForm("自动连接线", f =>
                {
                    DevExpress.XtraEditors.ComboBoxEdit cmb = (DevExpress.XtraEditors.ComboBoxEdit)f.Controls.Find("comboBoxEditLyr", true)[0];
                    // The combo is found by name anywhere in the window and set to the index of
                    // the 等高线 item.
                    cmb.SelectedIndex = cmb.Properties.Items.IndexOf("等高线");
                    Press(f, "连接");
                });
            }, c => ReadLines("等高线", "高程"));
            // 关联图斑标识码赋值：按随主程序的配置统赋临时用地的关联图斑标识码
            Wrap(lstJobs, "SurveyToolOper.UpdateGLBsmOper", c => OnForm("关联图斑标识码赋值", f => Press(f, "统赋")),
                c => "临时用地 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("临时用地"), "标识码", "关联图斑标识码"));
            // 地类图斑属性赋值：按随主程序的配置由森林资源统赋地类图斑的自然资源类型与标识码
            Wrap(lstJobs, "SurveyToolOper.UpdateDltbAttOper", c => OnForm("地类图斑属性赋值", f => Press(f, "统赋")),
                c => "地类图斑 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "图斑编号", "自然资源类型", "自然资源标识码"));
            // 土地监管相关图层数据更新：按随主程序的对照表升级土地供应的地类编码与名称
            Wrap(lstJobs, "SurveyToolOper.UpdateDlbmOper3", c => OnForm("土地监管相关图层数据更新", f => Press(f, "赋值")),
                c => "土地供应 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("土地供应"), "项目名称", "地类编码", "地类名称"));
            // 地类编码升级（按配置的图层、按自定义的图层字段）：如用户，业务库与数据中心的数据字典中录有地类代码的历史代码（天然草地041升为天然牧草地0401），按随主程序的配置升级土地供应
            string[] arrDlbm = { "地类代码", "0401", "天然牧草地", "041", "天然草地" };
            // Both upgrade entries share the same setup and cleanup; only the window caption
            // depends on whether the name ends in 2.
            foreach (string strName in new[] { "SurveyToolOper.UpdateDlbmOper", "SurveyToolOper.UpdateDlbmOper2" })
            {
                string strCaption = strName.EndsWith("2") ? "地类编码自定义升级" : "地类编码升级";
                Wrap(lstJobs, strName, c =>
                {
                    const string strDic = "INSERT INTO BRIDADOR_DATADICTIONARY (代码类型, 代码, 代码名称, 历史代码, 历史代码名称) VALUES (@p0, @p1, @p2, @p3, @p4)";
                    // The same five values go into the business library, where the table is
                    // created if absent, and into the data-centre library, so the history code 041
                    // is present in both.
                    ExecDic(true, strDic, arrDlbm);
                    ExecDic(false, strDic, arrDlbm);
                    OnForm(strCaption, f => Press(f, "赋值"));
                }, c =>
                {
                    // 数据中心库随主程序：录入的字典行用后删去
                    ExecDic(false, "DELETE FROM BRIDADOR_DATADICTIONARY WHERE 代码类型=@p0 AND 代码=@p1 AND 代码名称=@p2 AND 历史代码=@p3 AND 历史代码名称=@p4", arrDlbm);
                    return "土地供应 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("土地供应"), "项目名称", "地类编码", "地类名称");
                });
            }
            // 标识码赋值：如用户，业务库的数据字典中录有临时用地的要素层代码，统赋为县代码+层代码+顺序号
            Wrap(lstJobs, "SurveyToolOper.SetSignCodeOper", c =>
            {
                // Three values bind to @p0 to @p2; this row goes only into the business library
                // and no report step removes it.
                ExecDic(true, "INSERT INTO BRIDADOR_DATADICTIONARY (代码类型, 代码, 代码名称) VALUES (@p0, @p1, @p2)", "要素层代码", "3000", "临时用地");
                OnForm("标识码赋值", f => Press(f, "统赋标识码"));
            }, c => "临时用地 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("临时用地"), "标识码", "项目名称"));
            // 提取扩展属性表：按随主程序的配置由有细化地类编码的地类图斑生成扩展表（结构取专题模板库），读回表中各行
            Wrap(lstJobs, "SurveyToolOper.GetExAttOper", c =>
            {
                OnForm("提取扩展属性", f => Press(f, "提取"));
            }, c =>
            {
                ObjectCls ocls = new ObjectCls(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GDataBase);
                // The extension table XHDLKZB is opened from the same geodatabase as 地类图斑; a false
                // Open is reported as 未生成扩展表.
                if (!ocls.Open("XHDLKZB", 0))
                {
                    return "未生成扩展表";
                }
                List<string> lstRows = new List<string>();
                RecordSet rs = ocls.Select(new QueryDef());
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    // Each row prints four fields, each looked up by field number on the table and
                    // converted to text.
                    lstRows.Add(string.Join(",", new[] { "标识码", "XHDLBM", "XHDLMC", "XHDLMJ" }.Select(f => f + "=" + rs.Att.GetFldToStr(BaseFldOper.bridadorGetFieldNo(ocls, f)))));
                }
                // The table is closed only after all rows are read, because rs reads from it.
                ocls.Close();
                return "扩展表XHDLKZB " + string.Join(" | ", lstRows);
            });
            // 狭缝区分割：如地图上选中的狭长图斑（狭缝区图斑中地类编码为1006的），按与之相邻的图斑在其边上的交点切分
            lstJobs.First(j => j.Part == "调查操作" && j.Name == "XcRegSplitUnitOper.XcRegSplit").Run = c =>
            {
                SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("狭缝区图斑");
                // Splits the first OID whose 地类编码 is 1006, and First throws if there is none; the
                // loop below then lists every feature's area rounded to 0.1.
                XcRegSplitUnitOper.XcRegSplit(sfcls, BaseClsOper.bridadorGetOidsByExp(sfcls, "地类编码='1006'").First(), BaseGlobalOper.bridadorMapCurGetLayer("狭缝区图斑"));
                List<string> lstArea = new List<string>();
                RecordSet rs = sfcls.Select(new QueryDef());
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    lstArea.Add(Math.Round(rs.Geometry.CalArea(), 1).ToString());
                }
                return string.Format("狭缝区图斑 {0}个，面积 {1}", lstArea.Count, string.Join(",", lstArea));
            };
            // 复合断面排序：宿主交出地图控件与复合断面线图层；分组的结果见其调试输出，平行化的结果为各线的坐标
            foreach (string strName in new[] { "FHDMOper.SortFHDM(1)", "FHDMOper.SortFHDM(2)" })
            {
                // The (2) entry calls the overload that also takes the OIDs returned by
                // bridadorGetOidsByExp without an expression, while (1) passes only the class.
                bool bParallel = strName.EndsWith("(2)");
                lstJobs.First(j => j.Part == "调查操作" && j.Name == strName).Run = c =>
                {
                    SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("复合断面线");
                    // The host's map control and the line layer are handed over through the public
                    // fields m_mapCtrl and m_mapLyrLin.
                    FHDMOper oper = new FHDMOper { m_mapCtrl = c.App.ActiveMapControl, m_mapLyrLin = BaseGlobalOper.bridadorMapCurGetLayer("复合断面线") };
                    System.IO.StringWriter sw = new System.IO.StringWriter();
                    System.Diagnostics.TextWriterTraceListener listener = new System.Diagnostics.TextWriterTraceListener(sw);
                    // The listener is added only around the call and removed after Flush, so the
                    // Trace output of this sort lands in sw, and only lines with 复合断面 or 平行化 are
                    // kept.
                    System.Diagnostics.Trace.Listeners.Add(listener);
                    if (bParallel)
                    {
                        oper.SortFHDM(sfcls, BaseClsOper.bridadorGetOidsByExp(sfcls));
                    }
                    else
                    {
                        oper.SortFHDM(sfcls);
                    }
                    listener.Flush();
                    System.Diagnostics.Trace.Listeners.Remove(listener);
                    List<string> lstLines = new List<string>();
                    RecordSet rs = sfcls.Select(new QueryDef());
                    for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                    {
                        Dots dots = ((GeoVarLine)rs.Geometry).Get2Dots();
                        // Each point is rounded to 2 decimals and printed as x,y, with points
                        // separated by spaces; for example, 1.234 and 5.678 give 1.23,5.68.
                        lstLines.Add(string.Join(" ", Enumerable.Range(0, dots.Count).Select(i => Math.Round(dots.GetItem(i).X, 2) + "," + Math.Round(dots.GetItem(i).Y, 2))));
                    }
                    return string.Join("\n", sw.ToString().Split('\n').Where(l => l.Contains("复合断面") || l.Contains("平行化")).Select(l => l.Trim()))
                        + "\n复合断面线：" + string.Join(" | ", lstLines);
                };
            }
            // 导出矢量数据成果：窗口按所选图层改写VCT配置中的导出标记，确定后按所选输出VCT；试运行时在配置文件夹的副本上进行（主程序的配置不改），
            // 取消界址点后按“输出”；从主窗口或按名运行时用户的选择记入配置文件夹。之后配置文件夹的环境变量还原为启动程序所见
            FormOutPutVector frmVct = null;
            // timeRun marks the start of this run in UTC so that ReadVectorOutput ignores output
            // written earlier; it is MinValue until prepare runs.
            DateTime timeRun = DateTime.MinValue;
            Wrap(lstJobs, "SurveyToolOper.OutPutVectorOper", c =>
            {
                // 窗口确定后输出到其所选的成果目录（行政区代码、年度、比例尺）：读回这次写出的那份
                frmVct = null;
                timeRun = DateTime.UtcNow;
                Seen<FormOutPutVector>(f => frmVct = f);
                // Unattended runs copy every file of the program's Config folder into Config under
                // Server.GdbDir, keeping subfolders and overwriting existing copies, then point
                // BRIDADOR_CONFIG at the copy.
                if (Program.Unattended)
                {
                    string strCfgCopy = System.IO.Path.Combine(Server.GdbDir, "Config");
                    string strCfgSrc = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");
                    foreach (string strFile in System.IO.Directory.GetFiles(strCfgSrc, "*", System.IO.SearchOption.AllDirectories))
                    {
                        // Substring drops the source root and its separator, so a file at
                        // <src>\VctConfig\a.xml lands at <copy>\VctConfig\a.xml.
                        string strDest = System.IO.Path.Combine(strCfgCopy, strFile.Substring(strCfgSrc.Length + 1));
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strDest));
                        System.IO.File.Copy(strFile, strDest, true);
                    }
                    Environment.SetEnvironmentVariable("BRIDADOR_CONFIG", strCfgCopy);
                }
                // An empty caption matches the first visible modal form whose Text is empty.
                OnForm("", f =>
                {
                    System.Data.DataTable dt = (System.Data.DataTable)((DevExpress.XtraGrid.GridControl)f.Controls.Find("gridControl1", true)[0]).DataSource;
                    // The 界址点 row of the grid's DataTable gets 选择 set to false before 输出 is
                    // pressed.
                    dt.Select("图层名称='界址点'")[0]["选择"] = false;
                    Press(f, "btnOutPut");
                });
            }, c =>
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // This report runs inside the outer wrapper below, before BRIDADOR_CONFIG is
                // restored, so the config path is read while the variable still has this run's
                // value.
                doc.Load(System.IO.Path.Combine(Bridador.BaseOper.BaseOperate.GetFrameConfigPath(), "VctConfig", "VCTCONV_DEFAULT.xml"));
                // A missing window or a null vecInfo gives a null path, which ReadVectorOutput
                // reports as 未输出.
                string strVct = frmVct == null || frmVct.vecInfo == null ? null : frmVct.vecInfo.strOutputPath;
                return "VCT配置的导出标记：" + string.Join(",", doc.SelectNodes("GisDoc/VctConv/*").Cast<System.Xml.XmlElement>().Select(e => e.GetAttribute("feature") + "=" + e.GetAttribute("export")))
                    + "\n" + ReadVectorOutput(strVct, timeRun);
            });
            StartJob jobVct = lstJobs.First(j => j.Part == "调查操作" && j.Name == "SurveyToolOper.OutPutVectorOper");
            Func<StartContext, object> runVct = jobVct.Run;
            // The second wrap puts the restore around prepare, run and report together; finally
            // restores the value even when one of them throws, and a null saved value removes the
            // variable.
            jobVct.Run = c =>
            {
                string strCfgFound = Environment.GetEnvironmentVariable("BRIDADOR_CONFIG");
                try
                {
                    return runVct(c);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("BRIDADOR_CONFIG", strCfgFound);
                }
            };
            // 一键数据导入：在导入窗口中选要导入的类（外业变更范围，导入地图中的同名图层），确定后按“导入”，结构升级窗口中按“升级”，
            // 地类编码升级一步如地类编码升级入口，按配置与数据字典升级土地供应
            Wrap(lstJobs, "SurveyToolOper.SurveyNewPrj", c =>
            {
                const string strDic = "INSERT INTO BRIDADOR_DATADICTIONARY (代码类型, 代码, 代码名称, 历史代码, 历史代码名称) VALUES (@p0, @p1, @p2, @p3, @p4)";
                ExecDic(true, strDic, arrDlbm);
                ExecDic(false, strDic, arrDlbm);
                // Each inner OnForm is armed inside the outer handler before the press that opens
                // its window: 数据导入 before 导入数据, and 结构升级 before btnUpdate.
                OnForm("一键数据导入", f =>
                {
                    OnForm("数据导入", g =>
                    {
                        // The class URL is added to the first ListBox of the import window as the
                        // class to import.
                        g.Controls.OfType<ListBox>().First().Items.Add(BaseGlobalOper.bridadorMapCurGetSfcls("外业变更范围").URL);
                        Press(g, "确定");
                    });
                    Press(f, "导入数据");
                    OnForm("结构升级", g => Press(g, "btnOk"));
                    Press(f, "btnUpdate");
                });
            }, c =>
            {
                // Only the data-centre row is deleted here; the five values bind positionally, so
                // the WHERE clause matches exactly the row inserted in prepare.
                ExecDic(false, "DELETE FROM BRIDADOR_DATADICTIONARY WHERE 代码类型=@p0 AND 代码=@p1 AND 代码名称=@p2 AND 历史代码=@p3 AND 历史代码名称=@p4", arrDlbm);
                return "外业变更范围 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("外业变更范围"), "项目名称", "地类编码") + "\n土地供应 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("土地供应"), "项目名称", "地类编码", "地类名称");
            });
            // 按条件查询扩展属性：条件为旱地，查询后的查看窗口列出满足条件的图斑；读回查看窗口所列的
            FormExtendAttView frmView = null;
            Wrap(lstJobs, "SurveyToolOper.ExtendAttByCondition", c =>
            {
                frmView = null;
                // Seen polls every 100 ms and acts on the first visible tick, while OnForm needs
                // two matching ticks 300 ms apart, so the view window is normally recorded before
                // OnForm closes it.
                Seen<FormExtendAttView>(f => frmView = f);
                OnForm("按条件查询扩展属性", f =>
                {
                    ((Control)f.GetType().GetField("m_txtFilter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f)).Text = "地类编码='0103'";
                    Press(f, "查询");
                });
                OnForm("图斑扩展属性扩展属性浏览", f => f.Close());
            }, c =>
            {
                // _dicOidBsm of the recorded view maps entity OID to identifier code and prints as
                // oid:code pairs; it is empty when no window was seen.
                Dictionary<long, long> dicOidBsm = frmView == null ? null : (Dictionary<long, long>)frmView.GetType().GetField("_dicOidBsm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(frmView);
                return "扩展属性查看窗口列出的图斑（实体号:标识码）：" + (dicOidBsm == null ? "" : string.Join(",", dicOidBsm.Select(kv => kv.Key + ":" + kv.Value)));
            });
        }

        /// <summary>
        /// 在业务库（bBusiness，数据字典表不在时建上）或数据中心库中以arrVals为参数@p0、@p1…执行数据字典的SQL
        /// </summary>
        public static void ExecDic(bool bBusiness, string strSql, params string[] arrVals)
        {
            // The business connection is built from the current connection string and opened
            // below, followed by creating the table if absent; the data-centre connection comes
            // from DcDataBase.Open and is not opened here.
            using (System.Data.SQLite.SQLiteConnection conn = bBusiness ? new System.Data.SQLite.SQLiteConnection(BaseGlobalOper.bridadorGetCurConnectionStr(null)) : Bridador.BaseDC.DC.DcDataBase.Open())
            using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(strSql, conn))
            {
                if (bBusiness)
                {
                    conn.Open();
                    new System.Data.SQLite.SQLiteCommand("CREATE TABLE IF NOT EXISTS BRIDADOR_DATADICTIONARY (代码类型 TEXT, 代码 TEXT, 代码名称 TEXT, 历史代码 TEXT, 历史代码名称 TEXT)", conn).ExecuteNonQuery();
                }
                for (int i = 0; i < arrVals.Length; i++)
                {
                    // Values bind by position: arrVals[0] to @p0, arrVals[1] to @p1, and so on.
                    cmd.Parameters.AddWithValue("@p" + i, arrVals[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 窗口中的第一个文本框
        /// </summary>
        private static TextBox FindTextBox(Control ctrl)
        {
            foreach (Control child in ctrl.Controls)
            {
                // Searches depth-first, so a box nested in an earlier child wins over a later
                // top-level box; null means the window has no TextBox.
                TextBox txt = child as TextBox ?? FindTextBox(child);
                if (txt != null)
                {
                    return txt;
                }
            }
            return null;
        }

        /// <summary>
        /// 等高线中的三维图元个数（检查三维要素的方法所查）
        /// </summary>
        private static string Read3D(StartContext c)
        {
            // The count comes from CheckDimensionSingle on the contour layer, so 0 means that
            // check finds no 3D feature left.
            return "等高线三维图元：" + CheckDimensionOper.CheckDimensionSingle(BaseGlobalOper.bridadorMapCurGetLayer("等高线")).Count + "个";
        }

        /// <summary>
        /// 宿主列出的入口strName运行前先做prepare，运行后把report读回的结果接在后面
        /// </summary>
        private static void Wrap(List<StartJob> lstJobs, string strName, Action<StartContext> prepare, Func<StartContext, string> report)
        {
            StartJob job = lstJobs.First(j => j.Part == "调查操作" && j.Name == strName);
            // The previous Run is captured before replacement, so wrapping one entry twice nests:
            // the later wrapper's prepare runs first and its report last.
            Func<StartContext, object> run = job.Run;
            job.Run = c =>
            {
                if (prepare != null)
                {
                    prepare(c);
                }
                object objResult = run(c);
                // A null entry result prints as empty text before the newline and the report.
                return objResult + "\n" + report(c);
            };
        }

        /// <summary>
        /// 如同用户，在随后弹出的标题为strCaption的模态窗口中做act（试运行不关闭它）：只在无人值守的试运行中；从主窗口或按名运行时窗口等用户回答
        /// </summary>
        internal static void OnForm(string strCaption, Action<Form> act)
        {
            if (!Program.Unattended)
            {
                return;
            }
            // Program.Answering holds captions being answered; the caption is added when the
            // handler is armed and removed only after act returns.
            Program.Answering.Add(strCaption);
            // A WinForms Timer ticks on the UI thread, so it keeps firing while a modal window
            // runs its own message loop.
            Timer timer = new Timer { Interval = 300 };
            Form frmSeen = null;
            timer.Tick += (s, e) =>
            {
                Form frm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && f.Text == strCaption);
                // 如用户：窗口显示出来（加载完）之后的下一刻再操作
                Form frmPrev = frmSeen;
                frmSeen = frm;
                // act runs only when the same window is found on two consecutive ticks, at least
                // 300 ms apart; a tick that finds nothing resets frmSeen.
                if (frm != null && frm == frmPrev)
                {
                    // The timer is disposed before act so that later ticks cannot re-enter while
                    // act runs, for example while a pressed button shows further windows.
                    timer.Dispose();
                    // 窗口在回答中（按钮引出的工作进行时）不由试运行关闭
                    act(frm);
                    Program.Answering.Remove(strCaption);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// 随后显示的T类窗口出现时做act（不论由用户还是试运行回答）：记下窗口，读回按它的选择算出的结果
        /// </summary>
        private static void Seen<T>(Action<T> act) where T : Form
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Only the first visible form of type T is taken, and the timer then stops, so one
                // Seen records one window.
                T frm = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (frm != null)
                {
                    timer.Dispose();
                    act(frm);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// 按下窗口中名为（或写着）strButton的按钮
        /// </summary>
        private static void Press(Form frm, string strButton)
        {
            Button btn = FindButton(frm, strButton);
            // When no button matches, nothing is clicked and no error is raised.
            if (btn != null)
            {
                btn.PerformClick();
            }
        }

        /// <summary>
        /// 窗口中名称或文字为strButton的按钮
        /// </summary>
        private static Button FindButton(Control ctrl, string strButton)
        {
            foreach (Control child in ctrl.Controls)
            {
                Button btn = child as Button;
                // Matches on Name or Text and searches depth-first, returning the first button
                // found.
                if (btn != null && (btn.Name == strButton || btn.Text == strButton))
                {
                    return btn;
                }
                btn = FindButton(child, strButton);
                if (btn != null)
                {
                    return btn;
                }
            }
            return null;
        }

        /// <summary>
        /// 导出矢量数据成果这次（timeRun之后）写出的：VCT 的要素类型，MDB（个人地理数据库）与 FileGDB（文件夹中的 gdb.sqlite）的要素类，Shape 文件夹中的各层
        /// </summary>
        private static string ReadVectorOutput(string strPath, DateTime timeRun)
        {
            bool bDir = strPath != null && System.IO.Directory.Exists(strPath);
            // A directory is read as a FileGDB when it holds gdb.sqlite and otherwise as a Shape
            // folder; any other path is read as a file.
            string strFile = bDir ? System.IO.Path.Combine(strPath, "gdb.sqlite") : strPath;
            if (bDir && !System.IO.File.Exists(strFile))
            {
                // Only .shp files written at or after timeRun are listed, by name without
                // extension and sorted.
                List<string> lstShp = System.IO.Directory.GetFiles(strPath, "*.shp").Where(f => System.IO.File.GetLastWriteTimeUtc(f) >= timeRun).Select(System.IO.Path.GetFileNameWithoutExtension).OrderBy(s => s).ToList();
                return lstShp.Count == 0 ? "未输出" : strPath + "：" + string.Join(",", lstShp);
            }
            // A missing file, or one older than timeRun, counts as not output, so a file left from
            // an earlier run is not reported.
            if (strFile == null || !System.IO.File.Exists(strFile) || System.IO.File.GetLastWriteTimeUtc(strFile) < timeRun)
            {
                return "未输出";
            }
            if (strFile.EndsWith(".vct", StringComparison.OrdinalIgnoreCase))
            {
                // Takes the lines between FeatureCodeBegin and FeatureCodeEnd and lists their
                // second comma-separated column; a line such as X,Roads,1 yields Roads.
                return strPath + "：" + string.Join(",", System.IO.File.ReadLines(strFile).SkipWhile(l => l != "FeatureCodeBegin").Skip(1).TakeWhile(l => l != "FeatureCodeEnd").Select(l => l.Split(',')[1]));
            }
            List<string> lstCls = new List<string>();
            // Backslashes are turned into forward slashes in the Data Source.
            using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + strFile.Replace('\\', '/')))
            {
                conn.Open();
                // A FileGDB lists all tables not named sqlite…, and a single file lists the
                // TableName column of GDB_GeomColumns.
                System.Data.SQLite.SQLiteDataReader reader = new System.Data.SQLite.SQLiteCommand(bDir ? "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'" : "SELECT TableName FROM GDB_GeomColumns", conn).ExecuteReader();
                while (reader.Read())
                {
                    lstCls.Add(reader.GetString(0));
                }
            }
            return strPath + "：" + string.Join(",", lstCls);
        }

        /// <summary>
        /// 当前地图中线类的线数与各线的字段值、长度
        /// </summary>
        private static string ReadLines(string strName, params string[] arrFlds)
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strName);
            List<string> lstLen = new List<string>();
            RecordSet rs = sfcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                // Lengths are rounded to one decimal in record order; for example, 123.456 gives
                // 123.5.
                lstLen.Add(Math.Round(rs.Geometry.CalLength(), 1).ToString());
            }
            return string.Format("{0} {1}条，长度 {2}：{3}", strName, lstLen.Count, string.Join(",", lstLen), ReadFlds(sfcls, arrFlds));
        }

        /// <summary>
        /// 当前地图中注记类的注记个数与各注记文本
        /// </summary>
        private static string ReadAnn(string strName)
        {
            AnnotationCls acls = BaseGlobalOper.bridadorMapCurGetAnnocls(strName);
            if (acls == null)
            {
                // A class not in the current map gives this message instead of an error.
                return strName + " 不在地图中";
            }
            List<string> lstText = new List<string>();
            RecordSet rs = acls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                TextAnno anno = rs.Geometry as TextAnno;
                // A record that is not a TextAnno still adds an empty entry, so the count includes
                // it.
                lstText.Add(anno == null ? "" : anno.Text);
            }
            return string.Format("{0} {1}个：{2}", strName, lstText.Count, string.Join(" | ", lstText));
        }
    }
}
