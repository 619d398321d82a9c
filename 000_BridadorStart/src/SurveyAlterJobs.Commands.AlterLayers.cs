/*
 * Registers the alter plugin's menu commands as start jobs under one part name. Each job first
 * starts the alter module and runs its command only when that start gives null. Commands act on
 * the active map. Shared helpers read back what changed: state-field values per layer, the
 * contents of the thematic group, and new feature classes found by comparing URL lists taken
 * before and after. AlterGroupOf builds the "土地利用" group from the sample layers on first use, so
 * the alter commands find their layers inside it. ChooseData and FindControl prepare answers for
 * the dialogs the commands open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.BaseSurveyAlter;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using Timer = System.Windows.Forms.Timer;

namespace Bridador.Start
{
    /// <summary>
    /// 变更插件菜单的命令（一）：授权、图层的变更状态字段、变更层的挂接与切换、类另存、变更一致性检查。
    /// 启动程序如插件的菜单在主窗口的地图与样例变更项目上运行它们；其窗口留给用户，只在试运行（--try）时由启动程序回答；
    /// 运行后读回命令改了的数据
    /// </summary>
    public static partial class SurveyAlterJobs
    {
        /// <summary>
        /// Part name shared by every job registered here.
        /// </summary>
        private const string CommandPart = "变更操作";

        /// <summary>
        /// 变更层所在的专题组：宿主地图中载入了土地利用专题
        /// </summary>
        private const string AlterGroup = "土地利用";

        /// <summary>
        /// 土地利用专题的样例图层（各有变更层：类名加_alter）
        /// </summary>
        private static readonly string[] AlterGroupLyrs = { "行政区", "地类图斑", "行政区界线", "城镇村等用地" };

        /// <summary>
        /// Jobs are appended in this order, and the same list receives jobs from the other parts of
        /// this class.
        /// </summary>
        static partial void AddCommandsAlterLayers(List<StartJob> lstJobs)
        {
            // 系统授权：替身的授权检查拒绝
            AddCommand(lstJobs, "AlterCommonOper.BridadorSurveyAlterSysIsLicense", c =>
            {
                try
                {
                    // Refusal is reported as UnauthorizedAccessException, whose message becomes
                    // the result; any other exception passes to the caller.
                    AlterCommonOper.BridadorSurveyAlterSysIsLicense();
                    return "已授权";
                }
                catch (UnauthorizedAccessException ex)
                {
                    return ex.Message;
                }
            });
            // 给地图中每个矢量与注记图层加变更状态字段（已有的不动）：读回原缺字段的图层中各图元的值
            AddCommand(lstJobs, "AlterCommonOper.ModifyFromAndToFld", c =>
            {
                Map map = c.App.ActiveMapControl.ActiveMap;
                string[] arrFlds = { "FROM_STATEID", "TO_STATEID", "PRJ_LOCK" };
                // Layers lacking any of the three fields are recorded before the command runs, so
                // the read-back covers only those layers. Data that is not an IVectorCls gives
                // null and counts as lacking.
                List<MapLayer> lstLacking = AllLayers(map).Where(l => StateFlds(l.GetData() as IVectorCls, arrFlds) == null).ToList();
                long lRtn = AlterCommonOper.ModifyFromAndToFld(map);
                // A layer still missing a field after the command is shown as "仍缺".
                return string.Format("ModifyFromAndToFld={0}，原缺状态字段的图层{1}个，现在的{2}：\n{3}", lRtn, lstLacking.Count, string.Join("/", arrFlds),
                    string.Join(" | ", lstLacking.Select(l => l.Name + " " + (StateFlds(l.GetData() as IVectorCls, arrFlds) ?? "仍缺"))));
            });
            // 变更层：地图的组图层挂上各图层的变更层（类名加_alter），再在入库层与变更层间切换
            AddCommand(lstJobs, "AlterCommonOper.AppendAlterMapLyr", c =>
            {
                // The group is prepared before the command, so the command finds the sample layers
                // inside it.
                GroupLayer grp = AlterGroupOf(c);
                bool bOk = AlterCommonOper.AppendAlterMapLyr();
                // 如插件的命令，之后重绘地图
                c.App.ActiveMapControl.Refresh();
                return string.Format("AppendAlterMapLyr={0}\n{1}", bOk, ReadGroup(grp));
            });
            // One job is registered for each state; the state's name is part of the job name and
            // is passed to the command.
            foreach (EnumDataSate state in new[] { EnumDataSate.Alter, EnumDataSate.Formal })
            {
                AddCommand(lstJobs, "AlterCommonOper.ChangeMapByAlterState(" + state + ")", c =>
                {
                    // 地图面板在挂了变更层的地图上切换：没有挂时先如“创建原始图层”挂上；切换后重绘地图
                    GroupLayer grp = AlterGroupOf(c);
                    // Its result is ignored; only the switch that follows is reported.
                    AlterCommonOper.AppendAlterMapLyr();
                    bool bOk = AlterCommonOper.ChangeMapByAlterState(state);
                    c.App.ActiveMapControl.Refresh();
                    return string.Format("ChangeMapByAlterState({0})={1}\n{2}", state, bOk, ReadGroup(grp));
                });
            }
            // 类另存：地类图斑的类经保存对话框另存为新类（试运行时存为样例库中的“地类图斑另存”）
            AddCommand(lstJobs, "AlterCommonOper.SaveAsSfcls", c =>
            {
                // The answer is prepared before the command opens its save dialog, using a class
                // URL inside the current workspace.
                ChooseData("选择数据", c.App.WorkSpace.URL + "/sfcls/地类图斑另存");
                // URLs are captured before the command, so ReadNewCls reports only classes the
                // command created.
                List<string> lstBefore = ClsUrls();
                bool bOk = AlterCommonOper.SaveAsSfcls(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"));
                return string.Format("SaveAsSfcls={0}\n{1}", bOk, ReadNewCls(lstBefore, "标识码", "地类编码", "图斑面积"));
            });
            // 变更一致性检查：用户选范围线（试运行时选样例的范围线，带所调绘的地类编码），与其中的地类图斑不一致的范围线另存（试运行时存为“变更失败范围线”）
            AddCommand(lstJobs, "Alter_CFunc.CheckDlYzxAPI", c =>
            {
                // Two dialogs are answered: the range-line class to check, and the class that
                // receives the inconsistent lines.
                ChooseData("选择范围线简单要素类", c.App.WorkSpace.URL + "/sfcls/范围线");
                ChooseData("选择数据", c.App.WorkSpace.URL + "/sfcls/变更失败范围线");
                List<string> lstBefore = ClsUrls();
                Alter_CFunc.CheckDlYzxAPI();
                return "变更一致性检查\n" + ReadNewCls(lstBefore, "地类编码", "地类名称");
            });
        }

        /// <summary>
        /// 加一项变更操作：先按宿主的方式启动变更模块
        /// </summary>
        private static void AddCommand(List<StartJob> lstJobs, string strName, Func<StartContext, object> run)
        {
            // A non-null value from Start ends the job with that value; only null lets the command
            // itself run.
            lstJobs.Add(new StartJob(CommandPart, strName, c => Start(c) ?? run(c)));
        }

        /// <summary>
        /// 变更字段检查（MapUnitInfo）：检查地图中每个区与注记图层的变更状态字段，有错误时打开检查结果窗口（试运行时按“修改”）；
        /// 读回窗口所列的图层及其现在的FROM_STATEID/TO_STATEID
        /// </summary>
        private static object RunMapUnitInfo(StartContext c)
        {
            DataTable dtListed = null;
            // A WinForms timer ticks only while messages are pumped, for example under a modal
            // window. It can therefore copy the grid while the result window is shown.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The first visible check-result window is taken; hidden ones are ignored.
                ChkAlterFldForm frmSeen = Application.OpenForms.OfType<ChkAlterFldForm>().FirstOrDefault(f => f.Visible);
                if (frmSeen != null)
                {
                    // Disposing stops the timer, so the table is copied only once.
                    timer.Dispose();
                    // A copy is kept, because the grid's source may change or go away once the
                    // window closes.
                    dtListed = ((DataTable)FindControl<DevExpress.XtraGrid.GridControl>(frmSeen).DataSource).Copy();
                }
            };
            timer.Start();
            // The answer presses the button captioned "修改" in the result window.
            SurveyOperJobs.OnForm("变更字段检查结果：", f => FindControl<Button>(f, "修改").PerformClick());
            AlterCommonOper.MapUnitInfo();
            // Disposed again for the case where the window never appeared and the timer is still
            // running.
            timer.Dispose();
            // null means no check-result window became visible during MapUnitInfo.
            if (dtListed == null)
            {
                return "变更字段检查：没有错误，未打开检查结果窗口";
            }
            Map map = c.App.ActiveMapControl.ActiveMap;
            return "检查结果窗口所列的图层，现在的FROM_STATEID/TO_STATEID：\n" + string.Join("\n", dtListed.Rows.Cast<DataRow>().Select(r =>
            {
                // A row is matched by both layer name and URL; an unmatched row shows empty state
                // text.
                MapLayer lyr = AllLayers(map).FirstOrDefault(l => l.Name == Convert.ToString(r["图层名称"]) && l.URL == Convert.ToString(r["URL"]));
                return string.Format("{0}：{1}（{2}）→ {3}", r["图层名称"], r["检查结果"], r["错误描述"], lyr == null ? "" : StateFlds(lyr.GetData() as IVectorCls, "FROM_STATEID", "TO_STATEID") ?? "仍缺");
            }));
        }

        #region 读回

        /// <summary>
        /// 地图中的全部图层（组内的在内，组本身除外）
        /// </summary>
        private static List<MapLayer> AllLayers(Map map)
        {
            List<MapLayer> lstLyr = new List<MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(map, ref lstLyr);
            // null entries and group layers are dropped, so only leaf layers remain.
            return lstLyr.Where(l => l != null && !(l is GroupLayer)).ToList();
        }

        /// <summary>
        /// 类中各图元的字段值组合（“值/值×个数”，不重复）；类缺其中的字段时为null
        /// </summary>
        private static string StateFlds(IVectorCls vcls, params string[] arrFlds)
        {
            // null when there is no vector class or any requested field is absent, meaning its
            // field number is below 0.
            if (vcls == null || arrFlds.Any(f => BaseFldOper.bridadorGetFieldNo(vcls, f, false) < 0))
            {
                return null;
            }
            List<string> lstVals = new List<string>();
            RecordSet rs = vcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                Record rcd = rs.Att;
                lstVals.Add(string.Join("/", arrFlds.Select(f => rcd.GetFldToStr(f))));
            }
            // Equal combinations are counted in order of first appearance. Example: "0/1", "0/1",
            // "2/1" gives "0/1×2,2/1×1".
            return lstVals.Count == 0 ? "（0个图元）" : string.Join(",", lstVals.GroupBy(v => v).Select(g => g.Key + "×" + g.Count()));
        }

        /// <summary>
        /// 变更层所在的组：宿主地图中的专题组。宿主的地图中专题的图层在其组中，变更插件只切换组中的图层；样例的图层都在地图第一层，
        /// 这里如宿主载入了该专题，把样例中有变更层的图层（AlterGroupLyrs）移入组（没有该组时；组放在第一个图层原来的位置），
        /// 按名称取图层时取到的是组中的；其变更层的图层撤出地图
        /// </summary>
        private static GroupLayer AlterGroupOf(StartContext c)
        {
            Map map = c.App.ActiveMapControl.ActiveMap;
            // An existing group is returned unchanged, so the sample layers are moved only once.
            GroupLayer grp = BaseMapOper.bridadorMapGetGroupLayer(map, AlterGroup);
            if (grp != null)
            {
                return grp;
            }
            grp = new GroupLayer { Name = AlterGroup };
            foreach (string strLyr in AlterGroupLyrs)
            {
                MapLayer lyr = BaseMapOper.bridadorMapGetLayer(map, strLyr, false);
                if (lyr == null)
                {
                    continue;
                }
                if (grp.Count == 0)
                {
                    // Inserting at the first found layer's index before removing it puts the group
                    // in that layer's place.
                    map.Insert(map.IndexOf(lyr), grp);
                }
                // If no sample layer is found, the group stays empty and is never inserted into
                // the map.
                map.Remove(lyr);
                grp.Append(lyr);
                // 变更层不是宿主地图中的图层（变更插件把它挂到组中）：样例工作空间打开时每个类都成了地图第一层的图层，变更层的这里撤去，
                // 否则它在入库状态下仍显示变更层的现状，读地图中各图层的（如 JumpToPrjAndFlash）把项目的变更数两遍
                MapLayer lyrAlter = BaseMapOper.bridadorMapGetLayer(map, strLyr + "_alter", false);
                if (lyrAlter != null)
                {
                    map.Remove(lyrAlter);
                }
            }
            return grp;
        }

        /// <summary>
        /// 组中各图层：名称、所挂的类、是否显示、显示条件
        /// </summary>
        private static string ReadGroup(GroupLayer grp)
        {
            List<string> lstLyr = new List<string>();
            for (int i = 0; i < grp.Count; i++)
            {
                MapLayer lyr = grp[i];
                VectorLayer vlyr = lyr as VectorLayer;
                // Only vector layers carry a display condition; other layers show none.
                string strFilter = vlyr == null ? null : vlyr.GetDispCondition().Filter;
                // The class name is the part of the URL after its last '/'. A "visible" property
                // equal to "false" shows as hidden, and anything else as shown.
                lstLyr.Add(string.Format("{0}（类{1}，{2}{3}）", lyr.Name, lyr.URL.Substring(lyr.URL.LastIndexOf('/') + 1),
                    lyr.GetPropertyEx("visible") == "false" ? "隐藏" : "显示", string.IsNullOrEmpty(strFilter) ? "" : "，显示条件 " + strFilter));
            }
            return grp.Name + "组：" + string.Join(" | ", lstLyr);
        }

        /// <summary>
        /// 地理数据库文件夹中各库（临时库除外）的要素类的URL
        /// </summary>
        private static List<string> ClsUrls()
        {
            List<string> lstUrl = new List<string>();
            Server svr = new Server();
            svr.Connect(MapGIS.UI.Controls.GDBOpenFileDialog.LocalServer, null, null);
            // Every geodatabase file in the local server's folder is listed, by file name without
            // its extension.
            foreach (string strFile in System.IO.Directory.GetFiles(Server.GdbDir, "*" + Server.GdbExt))
            {
                string strDb = System.IO.Path.GetFileNameWithoutExtension(strFile);
                // Databases whose names start with "Temp_" are skipped, and so are ones that fail
                // to open.
                DataBase db = strDb.StartsWith("Temp_") ? null : svr.OpenGDB(strDb);
                if (db == null)
                {
                    continue;
                }
                lstUrl.AddRange(db.GetXclses(XClsType.SFCls).Select(id => MapGIS.UI.Controls.GDBURLHelp.GetURL(MapGIS.UI.Controls.GDBOpenFileDialog.LocalServer, strDb, XClsType.SFCls, db.GetXclsName(XClsType.SFCls, id))));
                // Each database is closed once its class URLs have been collected.
                db.Close();
            }
            return lstUrl;
        }

        /// <summary>
        /// 命令新建的要素类（lstBefore中没有的）：类名、图元数与各图元的字段值
        /// </summary>
        private static string ReadNewCls(List<string> lstBefore, params string[] arrFlds)
        {
            // Except gives the set difference, so repeated URLs are reported once.
            List<string> lstNew = ClsUrls().Except(lstBefore).ToList();
            if (lstNew.Count == 0)
            {
                return "没有新建的类";
            }
            return string.Join("\n", lstNew.Select(u =>
            {
                SFeatureCls sfcls = new SFeatureCls();
                // A class that cannot be opened is reported by its URL instead of its contents.
                return sfcls.Open(u) ? string.Format("新类{0}：{1}个图元：{2}", sfcls.ClsName, sfcls.Count, SurveyOperJobs.ReadFlds(sfcls, arrFlds)) : "打不开新类" + u;
            }));
        }

        #endregion

        #region 回答窗口

        /// <summary>
        /// 试运行时如用户在地理数据库的选择对话框（标题strCaption）中键入类的URL并确定；从主窗口或按名运行时由用户选择
        /// </summary>
        private static void ChooseData(string strCaption, string strUrl)
        {
            SurveyOperJobs.OnForm(strCaption, f =>
            {
                // The URL goes into the first TextBox directly among the dialog's controls.
                f.Controls.OfType<TextBox>().First().Text = strUrl;
                FindControl<Button>(f, "确定").PerformClick();
            });
        }

        /// <summary>
        /// 控件中第一个T类的子控件（给出strText时为写着它的）
        /// </summary>
        private static T FindControl<T>(Control ctrl, string strText = null) where T : Control
        {
            // Depth-first, preorder: each child is tested before its own descendants, so the first
            // match in that order wins.
            foreach (Control child in ctrl.Controls)
            {
                T found = child as T;
                if (found != null && (strText == null || found.Text == strText))
                {
                    return found;
                }
                found = FindControl<T>(child, strText);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        #endregion
    }
}
