/*
 * Adds an unattended test step to the two extend-attribute query entries. After the entry installs
 * its map tool, the step arms a handler for the extend-attribute view window and simulates a left
 * click on the map. It then appends what the window recorded for the first listed feature.
 * EditExtendAtt reads the window's private tree, grid and record dictionary by reflection, and
 * AllControls walks the control tree to reach the grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridador.Survey;
using MapGIS.GISControl;

namespace Bridador.Start
{
    /// <summary>
    /// 扩展属性的交互查询（只读与编辑）：试运行时如用户用装到地图上的工具点选图斑，在弹出的扩展属性窗口中做修改，读回窗口记下的
    /// </summary>
    public static partial class SurveyOperJobs
    {
        static partial void AddExtendAttQuery(List<StartJob> lstJobs)
        {
            // 工具装到地图上之后（SurveyOperJobs.HostListedEntries），试运行时点选图斑2（旱地），在窗口中选中它，把种植属性名称改为“水稻”：
            // 编辑方式记下待更新的记录，只读方式的表格不受修改；从主窗口或按名运行时由用户点选
            foreach (string strName in new[] { "SurveyToolOper.ExtendAttByIA", "SurveyToolOper.ExtendAttByIA(编辑)" })
            {
                // First throws when no entry matches, so an entry the host did not list stops
                // registration here.
                StartJob job = lstJobs.First(j => j.Part == "调查操作" && j.Name == strName);
                Func<StartContext, object> run = job.Run;
                job.Run = c =>
                {
                    // The previously registered Run goes first, so the tool it installs is active
                    // before the simulated click; outside unattended runs nothing more is
                    // simulated.
                    object objResult = run(c);
                    if (!Program.Unattended)
                    {
                        return objResult;
                    }
                    string strView = "未打开扩展属性窗口";
                    // OnForm only arms a timer and the handler runs once the click has opened the
                    // window, so strView keeps its default text if no window appears.
                    OnForm("图斑扩展属性扩展属性浏览", f =>
                    {
                        strView = EditExtendAtt((FormExtendAttView)f, "种植属性名称", "水稻");
                        f.Close();
                    });
                    // 地图窗口的大小（试运行时窗口不显示），显示全图
                    MapControl ctrl = c.App.ActiveMapControl;
                    // The size and Restore come before the click so that the fixed logical point
                    // lands inside the control's pixels.
                    ctrl.Size = new Size(800, 600);
                    ctrl.Restore();
                    ClickMap(ctrl, 500300, 3300100, MouseButtons.Left);
                    return objResult + "\n" + strView;
                };
            }
        }

        /// <summary>
        /// 如用户在扩展属性窗口中选中所列的第一个图元，在属性表格中把字段strFld的值改为strVal（单元格不可编辑时改不了）；
        /// 返回窗口为该图元记下的记录：字段值与保存时的动作（待更新、待追加、未改）
        /// </summary>
        private static string EditExtendAtt(FormExtendAttView frm, string strFld, string strVal)
        {
            // Reads a non-public instance field of this window by name; GetField yields null for
            // an unknown name, and GetValue then throws.
            Func<string, object> member = s => typeof(FormExtendAttView).GetField(s, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
            DevExpress.XtraTreeList.TreeList tree = (DevExpress.XtraTreeList.TreeList)member("treeListAttType");
            if (tree.Nodes.Count == 0)
            {
                return "扩展属性窗口未列出图元";
            }
            tree.FocusedNode = tree.Nodes[0];
            // The first DataGridView found depth-first inside any ucExtendAttGridControl of the
            // window.
            DataGridView dgv = AllControls(frm).OfType<ucExtendAttGridControl>().SelectMany(g => AllControls(g)).OfType<DataGridView>().First();
            // Column 0 holds field names and column 1 the values; First throws if no row names
            // strFld.
            DataGridViewRow row = dgv.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells[0].Value) == strFld);
            dgv.CurrentCell = row.Cells[1];
            // BeginEdit returns false for a read-only cell, so in read-only mode the value stays
            // as it was.
            if (dgv.BeginEdit(true))
            {
                dgv.EditingControl.Text = strVal;
                dgv.EndEdit();
            }
            // Column 0 of the first node is parsed as the OID that keys the record dictionary, and
            // column 1 is shown as the identifier; only that OID's first record is reported.
            long lOid = Convert.ToInt64(tree.Nodes[0].GetDisplayText(0));
            Bridador.Survey.ExtendAttRecord rcd = ((Dictionary<long, List<Bridador.Survey.ExtendAttRecord>>)member("_dicOIDToObjRecord"))[lOid][0];
            string strAct = rcd.enumAttAppendOrUpdate == EnumAttAppendOrUpdate.Update ? "待更新" : rcd.enumAttAppendOrUpdate == EnumAttAppendOrUpdate.Append ? "待追加" : "未改";
            return string.Format("扩展属性窗口：图元{0}（标识码{1}）{2}={3}，{4}", lOid, tree.Nodes[0].GetDisplayText(1), strFld, rcd.record.GetFldToStr(strFld), strAct);
        }

        /// <summary>
        /// 控件及其各层子控件
        /// </summary>
        private static IEnumerable<Control> AllControls(Control ctrl)
        {
            foreach (Control child in ctrl.Controls)
            {
                yield return child;
                // Each child is yielded before its own descendants, giving depth-first pre-order.
                foreach (Control grand in AllControls(child))
                {
                    yield return grand;
                }
            }
        }
    }
}
