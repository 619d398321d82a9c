using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GISControl;

namespace Bridador.Start
{
    /// <summary>
    /// 004变更部分的功能：变更配置中的每个动作、变更窗口与地图交互工具。每项功能先按宿主的方式启动变更模块
    /// </summary>
    public static partial class SurveyAlterJobs
    {
        /// <summary>
        /// 启动程序打开或新建的变更项目
        /// </summary>
        public const string SamplePrjName = "样例变更";

        public static void Add(List<StartJob> lstJobs)
        {
            XmlElement root = AO_Info_Active.LoadRoot(BaseOperate.GetMainConfigPath() + "\\Alter\\AlterOper.xml");
            if (root != null)
            {
                foreach (XmlElement act in root.SelectNodes("Act"))
                {
                    string strAct = act.GetAttribute("Name");
                    lstJobs.Add(new StartJob("变更", strAct, c => RunAct(c, strAct)));
                }
            }
            root = AO_Info_Active.LoadRoot(BaseOperate.GetMainConfigPath() + "\\Alter\\AlterOperOffLine.xml");
            if (root != null)
            {
                foreach (XmlElement act in root.SelectNodes("Act"))
                {
                    string strAct = act.GetAttribute("Name");
                    lstJobs.Add(new StartJob("离线变更", strAct, c => RunOffLineAct(c, strAct)));
                }
            }
            AddForm(lstJobs, "FormCheckAlter", c => new FormCheckAlter());
            AddForm(lstJobs, "FormDLTBAttOperation", c => new FormDLTBAttOperation());
            AddForm(lstJobs, "FormRecordAlterHis", c => new FormRecordAlterHis(GApp.g_alterManageObj.GetActInfoList(GApp.g_alterManageObj.m_openPrjObj.lPrjID).Select(a => a.lActID).ToList()));
            AddForm(lstJobs, "Form_OtherAltCheck", c => OtherAltCheck());
            AddForm(lstJobs, "AttForm_CZCDYD", c => Parm("城镇村等用地", p => new AttForm_CZCDYD(new List<LyrParm> { p })));
            AddForm(lstJobs, "AttForm_DLTB", c => Parm("地类图斑", p => new AttForm_DLTB(new List<LyrParm> { p })));
            AddForm(lstJobs, "AttForm_ZD", c => Parm("宗地", p => ZdForm(p)));
            AddForm(lstJobs, "FormGeoUnitFilter", c => Parm("地类图斑", p => new FormGeoUnitFilter(p)));
            AddForm(lstJobs, "ChkAlterFldForm", RunMapUnitInfo);
            AddForm(lstJobs, "FormAlterDl", c => new FormAlterDl());
            AddForm(lstJobs, "FormHG_TypeChoose", c => new FormHG_TypeChoose());
            AddForm(lstJobs, "FormHG_XZQAtt", c => new FormHG_XZQAtt(CodeNames("座落单位代码", "座落单位名称"), CodeNames("权属单位代码", "权属单位名称"), null, HG_TYPE_SEL.strTown2Town));
            AddForm(lstJobs, "FormModifyXZQName", c => new FormModifyXZQName(HG_TYPE_SEL.strTownCodeChange));
            AddForm(lstJobs, "FormRegionTreeHG", c => new FormRegionTreeHG(RootRegionCode(), 3, true));
            AddForm(lstJobs, "FormVillTownSetting", c => new FormVillTownSetting(RootRegionCode()));
            AddForm(lstJobs, "FrmIfExist", c => new FrmIfExist("变更项目已存在，是否覆盖？", false));
            AddForm(lstJobs, "FrmNewPrj", c => NewPrjJob(c));
            AddForm(lstJobs, "SubjectLayerSelForm", c => SubjectForm());
            string D = "地类图斑";
            AddTool(lstJobs, "MG_IA_SELBase", enumIAType.IA_SEL, D, (i, m) => new MG_IA_SELBase(i, m));
            AddTool(lstJobs, "MG_IA_SEL", enumIAType.IA_SEL, D, (i, m) => new MG_IA_SEL(i, m));
            AddTool(lstJobs, "MG_IA_CONT_SEL", enumIAType.IA_CONT_SEL, D, (i, m) => new MG_IA_CONT_SEL(i, m));
            AddTool(lstJobs, "MG_IA_NONE", enumIAType.IA_NONE, D, (i, m) => new MG_IA_NONE(i, m));
            AddTool(lstJobs, "MG_IA_DRAW", enumIAType.IA_DRAW, D, (i, m) => new MG_IA_DRAW(i, m));
            AddTool(lstJobs, "MG_IA_DRAW_PNT", enumIAType.IA_DRAW_PNT, D, (i, m) => new MG_IA_DRAW_PNT(i, m));
            AddTool(lstJobs, "MG_IA_DRAW_LINE", enumIAType.IA_DRAW_LINE, D, (i, m) => new MG_IA_DRAW_LINE(i, m));
            AddTool(lstJobs, "MG_IA_DRAW_RECT", enumIAType.IA_DRAW_RECT, D, (i, m) => new MG_IA_DRAW_RECT(i, m));
            AddTool(lstJobs, "MG_IA_DRAW_POLY", enumIAType.IA_DRAW_POLY, D, (i, m) => new MG_IA_DRAW_POLY(i, m));
            AddTool(lstJobs, "MG_IA_MOVE_ITEM", enumIAType.IA_MOVE_ITEM, D, (i, m) => new MG_IA_MOVE_ITEM(i, m));
            AddTool(lstJobs, "MG_IA_MOVE_NODE", enumIAType.IA_MOVE_NODE, "界址点", (i, m) => new MG_IA_MOVE_NODE(i, m));
            AddTool(lstJobs, "MG_IA_MOVE_LINE", enumIAType.IA_MOVE_LINE, D, (i, m) => new MG_IA_MOVE_LINE(i, m));
            AddTool(lstJobs, "MG_IA_GETJXEDIT", enumIAType.IA_GETJXEDIT, "JXREG", (i, m) => new MG_IA_GETJXEDIT(i, m));
            AddTool(lstJobs, "MG_IA_JXEDIT", enumIAType.IA_JXEDIT, "JXREG", (i, m) => new MG_IA_JXEDIT(i, m));
            AddTool(lstJobs, "MG_IA_IMP_FILE", enumIAType.IA_IMP_FILE, D, (i, m) => new MG_IA_IMP_FILE(i, m));
            AddTool(lstJobs, "MG_IA_IMP_FILE_GETTMP", enumIAType.IA_IMP_FILE_GETTMP, D, (i, m) => new MG_IA_IMP_FILE_GETTMP(i, m));
            AddTool(lstJobs, "MG_IA_IMP_FILE_GD", enumIAType.IA_IMP_FILE_GD, D, (i, m) => new MG_IA_IMP_FILE_GD(i, m));
            AddTool(lstJobs, "MG_IA_FROM_OTHER", enumIAType.IA_FROM_OTHER, D, (i, m) => new MG_IA_FROM_OTHER(i, m));
            AddTool(lstJobs, "MG_IA_MULTIPLE", enumIAType.IA_MULTIPLE, "JXFILE", (i, m) => new MG_IA_MULTIPLE(i, m));
            AddTool(lstJobs, "MG_IA_MULTIPLE_LABEL", enumIAType.IA_MULTIPLE_LABEL, "JXFILE", (i, m) => new MG_IA_MULTIPLE_LABEL(i, m));
            AddBasTool(lstJobs, "MoveItemIATool", m => new MoveItemIATool(m, D));
            AddBasTool(lstJobs, "MoveNodIATool", m => new MoveNodIATool(m, null, "界址线", "界址点"));
            AddBasTool(lstJobs, "DrawRectIATool", m => new DrawRectIATool(m));
            AddCommandsAlterLayers(lstJobs);
            AddCommandsTownColorsAndCheck(lstJobs);
            AddCommandsBatchAndUnion(lstJobs);
            AddPanelProjects(lstJobs);
            AddPanelViewsAndRanges(lstJobs);
        }

        /// <summary>
        /// 变更插件菜单的命令（代码中无调用者，启动程序代插件的菜单运行）
        /// </summary>
        static partial void AddCommandsAlterLayers(List<StartJob> lstJobs);

        static partial void AddCommandsTownColorsAndCheck(List<StartJob> lstJobs);

        static partial void AddCommandsBatchAndUnion(List<StartJob> lstJobs);

        /// <summary>
        /// 变更项目面板的功能（面板不在代码中，启动程序代它在打开的变更项目上运行）
        /// </summary>
        static partial void AddPanelProjects(List<StartJob> lstJobs);

        static partial void AddPanelViewsAndRanges(List<StartJob> lstJobs);

        #region 启动变更模块

        /// <summary>
        /// 按宿主的方式启动变更模块（每个宿主一次）：登记当前应用、初始化变更管理对象与驱动、设置GApp的应用与地图、
        /// 建变更管理面板，并打开（没有时新建）样例变更项目。失败时返回原因，成功为null
        /// </summary>
        public static string Start(StartContext c)
        {
            if (GApp.g_driverobj != null && GApp.g_alterManageObj != null && GApp.g_app == c.App && GApp.g_alterManageObj.m_openPrjObj != null)
            {
                return null;
            }
            BaseGlobalOper.bridadorSetCurApplication(c.App);
            GApp.IniGApp();
            if (GApp.g_alterManageObj == null || GApp.g_driverobj == null)
            {
                return "初始化变更管理对象失败：" + BaseOperate.GetMainConfigPath() + "\\Alter\\AlterManage.xml";
            }
            GApp.g_app = c.App;
            GApp.g_map = c.App.ActiveMapControl.ActiveMap;
            GApp.g_ctrlAlter = new CtrlAlterManage(GApp.g_alterManageObj);
            AlterPrj prj = GApp.g_alterManageObj.GetPrjInfoList().FirstOrDefault(p => p.strName == SamplePrjName);
            bool bOpen = prj != null ? GApp.g_alterManageObj.OpenPrj(prj.lPrjID)
                : GApp.g_alterManageObj.NewPrj(new AlterPrj { strName = SamplePrjName, strAlterType = "新测", CreateUser = Environment.UserName, prjDes = "启动程序新建" }) > 0;
            return bOpen ? null : "打开或新建变更项目失败：" + SamplePrjName;
        }

        /// <summary>
        /// 经变更驱动按名称执行动作（同GApp.RunAlter，但不弹出提示框，结果以文字返回）；授权检查未通过时返回其说明
        /// </summary>
        public static object RunAct(StartContext c, string strAct)
        {
            string strErr = Start(c);
            if (strErr != null)
            {
                return strErr;
            }
            // 撤销变更范围：如变更项目面板，经 MG_AlterManage.AlterBoundaryCancel 撤销最后一个动作的一个变更范围
            if (strAct == "撤销变更范围")
            {
                return CancelLastRange();
            }
            // 增量合并：如其调用者经 IncrementUnionAlter.StartUnionOper 转换基础数据与各乡镇增量成果包后执行
            if (strAct == IncrementDefine.ALTERNAME_ZLHB)
            {
                return StartUnion(c);
            }
            int iRtn;
            try
            {
                iRtn = GApp.g_driverobj.go(strAct, false);
            }
            catch (UnauthorizedAccessException ex)
            {
                return ex.Message;
            }
            if (iRtn <= 0)
            {
                return string.Format("{0}：{1}", strAct, AO_Driver.GetErrMsg(iRtn, enumErrType.ERR_MSG));
            }
            enumIAType iaType = GApp.g_driverobj.m_AoInfo.aoAiTool.IAType;
            if (iaType == enumToolType.Null)
            {
                return string.Format("{0}：变更成功", strAct);
            }
            MapControl ctrl = c.App.ActiveMapControl;
            return string.Format("{0}：已启动交互工具{1}（{2}），在地图上完成交互后执行变更", strAct, iaType, ctrl.ActiveTool == null ? "无" : ctrl.ActiveTool.GetType().Name);
        }

        /// <summary>
        /// 经离线变更驱动按名称开始导出（交互工具装到地图上，绘完范围后导出）。宿主中用户此前已调阅了成果（这里为样例库的
        /// 地类图斑，行政区划上城区），导出的图层所在的、与变更项目同名的地理数据库已有（这里没有时新建）
        /// </summary>
        public static object RunOffLineAct(StartContext c, string strAct)
        {
            string strErr = Start(c);
            if (strErr != null)
            {
                return strErr;
            }
            SelectSampleResult();
            Server svr = new Server();
            if (svr.OpenGDB(SamplePrjName) == null)
            {
                svr.CreateGDB(SamplePrjName);
            }
            int iRtn = GApp.g_offdriverobj.goOut(strAct);
            if (iRtn <= 0)
            {
                return string.Format("{0}：{1}", strAct, AO_Driver.GetErrMsg(iRtn, enumErrType.ERR_MSG));
            }
            MapControl ctrl = c.App.ActiveMapControl;
            enumIAType iaType = GApp.g_offdriverobj.m_AoInfo.aoAiTool.IAType;
            return string.Format("{0}：已启动交互工具{1}（{2}），{3}", strAct, iaType, ctrl.ActiveTool == null ? "无" : ctrl.ActiveTool.GetType().Name,
                iaType == enumIAType.IA_JXEDIT ? "在解析编辑窗口中输入范围的坐标，按“应用”后导出" : "在地图上绘出范围后导出");
        }

        /// <summary>
        /// 宿主中用户调阅了成果（样例库的地类图斑，行政区划上城区）：离线导出与历史导出范围按它找库；已调阅时不变
        /// </summary>
        private static void SelectSampleResult()
        {
            if (Bridador.BaseDC.BridadorDocOperator.CurSelectPrjInfo.LyrInfos().Count == 0)
            {
                DataTable dtPrj = new DataTable();
                dtPrj.Columns.Add("行政区划代码");
                dtPrj.Columns.Add("行政区划代码标注");
                dtPrj.Rows.Add("330102", "上城区");
                DataTable dtLyr = dtPrj.Clone();
                dtLyr.Columns.Add("图层简称");
                dtLyr.Columns.Add("URL");
                dtLyr.Rows.Add("330102", "上城区", "DLTB", "gdbp://MapGisLocal/样例/sfcls/地类图斑");
                Bridador.BaseDC.BridadorDocOperator.SetCurSelectPrj(new Bridador.BaseDC.PrjInfo(dtPrj.Rows[0], 1, dtLyr));
            }
        }

        #endregion

        #region 窗口与工具

        private static void AddForm(List<StartJob> lstJobs, string strName, Func<StartContext, object> open)
        {
            lstJobs.Add(new StartJob("变更窗口", strName, c => Start(c) ?? open(c)));
        }

        /// <summary>
        /// 变更交互工具：按工具配置创建，作为当前工具设到宿主的地图控件上
        /// </summary>
        private static void AddTool(List<StartJob> lstJobs, string strName, enumIAType iaType, string strLayer, Func<AO_Info_IATool, MapControl, MG_AlterIATool> create)
        {
            lstJobs.Add(new StartJob("变更工具", strName, c =>
            {
                string strErr = Start(c);
                if (strErr != null)
                {
                    return strErr;
                }
                MapControl ctrl = c.App.ActiveMapControl;
                AO_Info_IATool iaInfo = new AO_Info_IATool { IAType = iaType };
                iaInfo.strArrIALayer.Add(strLayer);
                if (GApp.g_iaTool != null)
                {
                    GApp.g_iaTool.Release();
                }
                GApp.g_iaTool = create(iaInfo, ctrl);
                GApp.g_driverobj.m_AoInfo = ToolAct(GApp.g_iaTool.GetType()) ?? GApp.g_driverobj.m_AoInfo;
                bool bSet = GApp.g_iaTool.CreateIATool() && GApp.g_iaTool.SetIATool();
                return string.Format("{0}：{1}，地图当前工具：{2}", strName, bSet ? "已启用" : "未启用", ctrl.ActiveTool == null ? "无" : ctrl.ActiveTool.GetType().Name);
            }));
        }

        /// <summary>
        /// 交互工具由变更动作启动：取配置中第一个用该工具（或其基类工具）的动作，作为驱动的当前动作信息，同驱动执行动作时的准备
        /// </summary>
        private static AO_Info_Active ToolAct(Type toolType)
        {
            string strXml = BaseOperate.GetMainConfigPath() + "\\Alter\\AlterOper.xml";
            XmlElement root = AO_Info_Active.LoadRoot(strXml);
            for (Type t = toolType; root != null && t != typeof(MG_AlterIATool); t = t.BaseType)
            {
                XmlElement act = root.SelectSingleNode(string.Format("Act[IATool/@Type='{0}']", t.Name.Substring(3))) as XmlElement;
                if (act != null)
                {
                    return new AO_Info_Active(strXml, new List<string> { act.GetAttribute("Name") });
                }
            }
            return null;
        }

        /// <summary>
        /// 地图基本工具：创建后设到宿主的地图控件上
        /// </summary>
        private static void AddBasTool(List<StartJob> lstJobs, string strName, Func<MapControl, GISBasTool> create)
        {
            lstJobs.Add(new StartJob("变更工具", strName, c =>
            {
                string strErr = Start(c);
                if (strErr != null)
                {
                    return strErr;
                }
                MapControl ctrl = c.App.ActiveMapControl;
                bool bSet = ctrl.SetBasTool(create(ctrl));
                return string.Format("{0}：{1}", strName, bSet ? "已设为地图当前工具" : "设置失败");
            }));
        }

        /// <summary>
        /// 地图中图层strLyrName的全部图元作为属性窗口的参数；没有该图层时返回说明
        /// </summary>
        private static object Parm(string strLyrName, Func<LyrParm, Form> open)
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (sfcls == null)
            {
                return "地图中没有图层：" + strLyrName;
            }
            return open(new LyrParm(strLyrName, sfcls, BaseClsOper.bridadorGetOidsByExp(sfcls), "标识码"));
        }

        /// <summary>
        /// 宗地属性窗口：同其调用方显示宗地属性（AO_MG_ShowAttDlg_ZD），交给它权利人扩展表的图层信息（同宗地参数，为地图中的类）
        /// </summary>
        private static Form ZdForm(LyrParm parm)
        {
            AttForm_ZD frm = new AttForm_ZD(new List<LyrParm> { parm });
            ObjectCls ocls = BaseGlobalOper.bridadorMapCurGetObjcls("权利人扩展表");
            frm.SetQLRLyr(new MG_LayerInfo { strLayerName = "权利人扩展表", LayerType = XClsType.OCls, CurOCls = ocls, TmpOCls = ocls });
            return frm;
        }

        /// <summary>
        /// 专题图层选择窗口列出地图中的专题图层组。宿主的地图中各专题为组；样例的图层不在组中，这里如宿主载入了权属专题，把样例的宗地类作为图层
        /// 加入权属专题组（没有该组时）
        /// </summary>
        private static object SubjectForm()
        {
            MapLayer lyr = BaseGlobalOper.bridadorMapCurGetLayer("宗地");
            if (lyr == null)
            {
                return "地图中没有图层：宗地";
            }
            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (BaseMapOper.bridadorMapGetGroupLayer(map, "权属专题") == null)
            {
                BaseMapOper.bridadorAppendSFclsLyr(map, "权属专题", lyr.URL, "宗地");
            }
            return new SubjectLayerSelForm();
        }

        /// <summary>
        /// 其他要素检查窗口：如其调用者，先以其他要素变更检查（OtherAlterChecker.Check）检查临时用地图层，窗口列出其结果（没有变更图斑时为空表）
        /// </summary>
        private static Form OtherAltCheck()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("图斑归属");
            Dictionary<string, List<long>> dicOids = new Dictionary<string, List<long>>();
            new OtherAlterChecker().Check("临时用地", ref dt, ref dicOids);
            Form_OtherAltCheck frm = new Form_OtherAltCheck();
            frm.Init("临时用地", dt, dicOids);
            return frm;
        }

        /// <summary>
        /// 地类图斑中出现的代码与名称（不重复）
        /// </summary>
        private static List<sutCodeName> CodeNames(string strCodeFld, string strNameFld)
        {
            List<sutCodeName> lst = new List<sutCodeName>();
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            foreach (long lOid in sfcls == null ? new List<long>() : BaseClsOper.bridadorGetOidsByExp(sfcls))
            {
                MapGIS.GeoObjects.Att.Record rcd = sfcls.GetAtt(lOid);
                sutCodeName codeName = new sutCodeName { strCode = rcd.GetFldToStr(strCodeFld), strName = rcd.GetFldToStr(strNameFld) };
                if (!lst.Any(x => x.strCode == codeName.strCode))
                {
                    lst.Add(codeName);
                }
            }
            return lst;
        }

        /// <summary>
        /// 行政区图层第一个行政区代码的前6位（县级代码）
        /// </summary>
        private static string RootRegionCode()
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            List<long> lstOid = sfcls == null ? new List<long>() : BaseClsOper.bridadorGetOidsByExp(sfcls);
            string strCode = lstOid.Count == 0 ? "" : sfcls.GetAtt(lstOid[0]).GetFldToStr("行政区代码") ?? "";
            return strCode.Length > 6 ? strCode.Substring(0, 6) : strCode;
        }

        #endregion
    }
}
