/*
 * Registers four survey jobs: two install the double-line and multi-line region drawing tools on
 * the active map control, one builds the workflow-node parameter form, and one runs new-project
 * creation and reads back what it made. The tools keep their handlers and defaults non-public, so
 * Wire attaches the handlers by reflection and StaticField reads the defaults. The new-project job
 * fills the modal dialog from a timer while NewPrj has not returned, then opens the resulting
 * project to report its map, layers and reference system.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.DcMainUI;
using Bridador.Survey;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.MapEditor;

namespace Bridador.Start
{
    public static partial class SurveyOperJobs
    {
        static partial void AddDrawToolsAndNewProject(List<StartJob> lstJobs)
        {
            lstJobs.Add(new StartJob("调查地图工具", "DrawLin2RegTool", c =>
            {
                // 双线输入工具画完即由DrawLin2RegTool按双线构面写入当前编辑的区图层；宽度窗口与工具互相同步
                MapControl ctrl = c.App.ActiveMapControl;
                MapLayer lyr = EditLayer();
                DrawLin2RegTool tool = DrawLin2RegTool.GetSingleInstance();
                tool.m_app = c.App;
                // 画出的双线不作为线存入图层：由Tool_InputFinished构面
                tool.m_tool = new InputLin2(ctrl, null, LinType.LtDBLine) { isSaveNode = false };
                tool.m_tool.SetDBLineParams(DrawLin2RegTool.m_dWidth, false);
                tool.formSetLinWidth = new FormSetLinWidth();
                // Without these three links the private handlers never run: finished input would
                // not become a region, and the width form and tool would not keep each other's
                // width in step.
                Wire(tool.m_tool, "InputFinished", tool, "Tool_InputFinished");
                Wire(tool.m_tool, "doubleLinWidthChange", tool, "m_tool_doubleLinWidthChange");
                Wire(tool.formSetLinWidth.textEditWidth, "EditValueChanging", tool, "textEditWidth_EditValueChanging");
                tool.formSetLinWidth.Show();
                ctrl.SetBasTool(tool.m_tool);
                return "双线构面工具已装到地图控件上（宽度" + DrawLin2RegTool.m_dWidth + "），画出的双线构面写入" + lyr.Name;
            }));
            lstJobs.Add(new StartJob("调查地图工具", "Lines2RegsTool", c =>
            {
                // 先显示多线构面窗口（填入类中的默认值），用户填构面个数与各面宽度后按“应用”；中线画完即由Lines2RegsTool逐条构面写入当前编辑的区图层
                MapControl ctrl = c.App.ActiveMapControl;
                MapLayer lyr = EditLayer();
                Lines2RegsTool tool = Lines2RegsTool.GetSingleInstance();
                tool.m_app = c.App;
                tool.formDrawLinesSet = new FormDrawLinesSet();
                // Prefills the dialog from the tool's private static defaults, so a dialog left
                // untouched applies the widths and count the class already holds.
                tool.formDrawLinesSet.textEdit_Widths.Text = (string)StaticField(typeof(Lines2RegsTool), "lineWidths");
                tool.formDrawLinesSet.textEdit_RegCount.Text = StaticField(typeof(Lines2RegsTool), "regCount").ToString();
                // On cancel the job returns before a new input tool is created, which leaves the
                // map control's current tool in place.
                if (tool.formDrawLinesSet.ShowDialog() != DialogResult.OK)
                {
                    return "多线构面已取消";
                }
                tool.m_tool = new InputLines(ctrl, null, LinType.IALine);
                tool.m_tool.SetLinesWidth(tool.formDrawLinesSet.textEdit_Widths.Text, tool.formDrawLinesSet.textEdit_RegCount.Text);
                Wire(tool.m_tool, "InputFinished", tool, "Tool_InputFinished");
                ctrl.SetBasTool(tool.m_tool);
                return string.Format("多线构面工具已装到地图控件上（{0}个面，宽度{1}），沿中线画出的各面写入{2}", tool.formDrawLinesSet.textEdit_RegCount.Text,
                    tool.formDrawLinesSet.textEdit_Widths.Text, lyr.Name);
            }));
            lstJobs.Add(new StartJob("调查界面", "FormEditNodeParam", c =>
            {
                // 编辑作业流程节点的参数（窗体不公开，反射中不列出）：节点以样例工作空间命名，绑定外业成果附属属性检查
                NodeAttribute node = new NodeAttribute { Id = "1", Name = Path.GetFileNameWithoutExtension(c.Workspace) + "数据检查", Type = "检查",
                    LibName = "Bridador.Survey.dll", ClassName = typeof(MapAttCheck).Name, FunName = "OnClick" };
                // The form type is looked up by name in the assembly that defines NodeAttribute
                // and built with the node as its constructor argument; the job returns the form
                // object itself.
                return Activator.CreateInstance(typeof(NodeAttribute).Assembly.GetType("Bridador.Survey.FormEditNodeParam"), node);
            }));
            lstJobs.Add(new StartJob("调查操作", "CountyDocOperator_LU.NewPrj", c =>
            {
                // 试运行时如同用户在新建工程窗口中填写：临时文件夹中的工程文件、当前地图的几个成果图层、一条时间编码，统设当前地图的参考系；
                // 从主窗口或按名运行时由用户填写。读回窗口所给的工程文件
                Map map = c.App.ActiveMapControl.ActiveMap;
                // A fresh GUID folder for each run keeps the project file from colliding with
                // files from earlier runs.
                string strPrj = Path.Combine(Path.GetTempPath(), "bridador_prj_" + Guid.NewGuid().ToString("N"), "县级工程.mapx");
                FormCreateProject_LU frmPrj = null;
                Timer timer = new Timer { Interval = 300 };
                // WinForms timer ticks are delivered by any running message loop, a modal dialog's
                // included, so this handler can reach the form before NewPrj returns; it polls
                // every 300 ms until an open modal FormCreateProject_LU exists.
                timer.Tick += (s, e) =>
                {
                    FormCreateProject_LU frm = Application.OpenForms.OfType<FormCreateProject_LU>().FirstOrDefault(f => f.Modal);
                    if (frm == null)
                    {
                        return;
                    }
                    timer.Dispose();
                    frmPrj = frm;
                    // When attended, the user fills the dialog; the captured form still lets its
                    // result be read after NewPrj returns.
                    if (!Program.Unattended)
                    {
                        return;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(strPrj));
                    frm.m_strPrjPath = strPrj;
                    frm.dicNameAndURL = new[] { "行政区", "地类图斑", "线状地物" }.ToDictionary(n => n, n => BaseMapOper.bridadorMapGetsfcls(map, n).URL);
                    frm.m_DataTable.Rows.Add("2026", "2026年度");
                    frm.buttonEditSrsInfo.Tag = map.SRSInfo;
                    frm.n_bSetSref = true;
                    frm.DialogResult = DialogResult.OK;
                };
                timer.Start();
                new CountyDocOperator_LU(c.App).NewPrj();
                // A dialog that was never found or not confirmed with OK leaves strPrj null, and a
                // zero return from Open is reported as no project created.
                strPrj = frmPrj == null || frmPrj.DialogResult != DialogResult.OK ? null : frmPrj.m_strPrjPath;
                Document doc = new Document();
                if (doc.Open(strPrj) == 0)
                {
                    return "未新建工程";
                }
                Map mapPrj = doc.GetMaps().GetMap(0);
                string strRslt = string.Format("{0}：地图{1}，图层 {2}，空间参考系 {3}；时间编码.xml {4}", strPrj, mapPrj.Name,
                    string.Join("、", Enumerable.Range(0, mapPrj.LayerCount).Select(i => mapPrj.get_Layer(i).Name)), doc.GetPropertyEx("空间参考系"),
                    File.Exists(Path.Combine(Path.GetDirectoryName(strPrj), "时间编码.xml")) ? "已写" : "未写");
                doc.Close(false);
                return strRslt;
            }));
        }

        /// <summary>
        /// 用户先把地类图斑图层设为当前编辑的区图层
        /// </summary>
        private static MapLayer EditLayer()
        {
            MapLayer lyr = BaseGlobalOper.bridadorMapCurGetLayer("地类图斑");
            // Making the layer Editable is the step both drawing jobs need before their tools
            // write regions; the layer is returned so its name can be reported.
            lyr.State = LayerState.Editable;
            return lyr;
        }

        /// <summary>
        /// 把source的事件strEvent挂到target的（非公开）处理方法strMethod上：类中的处理方法只待宿主挂接
        /// </summary>
        private static void Wire(object source, string strEvent, object target, string strMethod)
        {
            EventInfo ev = source.GetType().GetEvent(strEvent);
            MethodInfo method = target.GetType().GetMethod(strMethod, BindingFlags.Instance | BindingFlags.NonPublic);
            // The event is looked up among public events and the handler among non-public instance
            // methods; a name that matches neither leaves ev or method null, and the call throws.
            ev.AddEventHandler(source, Delegate.CreateDelegate(ev.EventHandlerType, target, method));
        }

        /// <summary>
        /// 类的（非公开）静态字段的值
        /// </summary>
        private static object StaticField(Type type, string strField)
        {
            return type.GetField(strField, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }
    }
}
