/*
 * Registers jobs for the Access/Excel-backed checks and the two image-based pick tools, driving
 * each one as a user would. Attribute checks go through AddCheck, which builds a check project
 * beside the workspace, runs one checker method and reads the error rows back. The annual-change
 * job opens a form that AnswerBgbTbl fills in. AnswerBgbTbl writes a summary workbook with
 * WriteRow and sets the form's private fields. The road and water jobs call AddImage to put a
 * blank raster into the map and make 地类图斑 editable, then start a tool and feed it mouse events
 * through ClickMap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.DataCheck;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GISControl;

namespace Bridador.Start
{
    public static partial class SurveyOperJobs
    {
        static partial void AddOleDbAndImagePick(List<StartJob> lstJobs)
        {
            AddOleDb(lstJobs);
            lstJobs.Add(new StartJob("调查操作", "PickRoadReal.StartPick", c =>
            {
                // 用户选中影像图层、把地类图斑设为当前编辑的区图层后开始拾取道路，先画一条线段给出道路宽度（两点相距50米）
                MapControl ctrl = c.App.ActiveMapControl;
                // The raster is added in Selected state. The returned class is 地类图斑, which the
                // pick adds records to.
                SFeatureCls sfcls = AddImage(c, LayerState.Selected);
                new PickRoadReal().StartPick();
                // The active tool's type name is captured right after StartPick and before any
                // click, so the text shows which tool was installed. A null tool prints '无'.
                string strTool = ctrl.ActiveTool == null ? "无" : ctrl.ActiveTool.GetType().Name;
                // The two left clicks at (500100, 3300100) and (500130, 3300140) are 30 and 40
                // units apart, so the segment is 50 long. The right click ends it.
                ClickMap(ctrl, 500100, 3300100, MouseButtons.Left);
                ClickMap(ctrl, 500130, 3300140, MouseButtons.Left);
                ClickMap(ctrl, 500130, 3300140, MouseButtons.Right);
                // The width is read from the pick form's text box only when that form exists.
                // Otherwise the width part of the text is empty.
                string strWidth = string.Format("拾取工具 {0}；画出宽度后工具 {1}，道路宽度 {2}", strTool, ctrl.ActiveTool == null ? "无" : ctrl.ActiveTool.GetType().Name,
                    PickRoadReal.form_Pick == null ? "" : PickRoadReal.form_Pick.textEdit_Width.EditValue);
                // 再沿道路点出两点（影像上跟踪不出道路时按所点的线），右键结束：道路面按宽度构成，与所在的地类图斑拓扑重建后写入
                long lCount = sfcls.Count, lMaxOid = 0;
                // The highest existing ID is recorded before the second stroke. Afterwards any
                // record with a larger ID counts as created by that stroke.
                RecordSet rsOld = sfcls.Select(new QueryDef());
                for (rsOld.MoveFirst(); !rsOld.IsEOF; rsOld.MoveNext())
                {
                    lMaxOid = Math.Max(lMaxOid, rsOld.CurrentID);
                }
                // This is a horizontal stroke of 300 units along y = 3300300, ended by a right
                // click as before.
                ClickMap(ctrl, 500050, 3300300, MouseButtons.Left);
                ClickMap(ctrl, 500350, 3300300, MouseButtons.Left);
                ClickMap(ctrl, 500350, 3300300, MouseButtons.Right);
                List<string> lstNew = new List<string>();
                RecordSet rs = sfcls.Select(new QueryDef());
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    if (rs.CurrentID > lMaxOid)
                    {
                        // Each new polygon's planar area is rounded to one decimal, so 1234.56
                        // becomes 1234.6.
                        lstNew.Add(Math.Round(rs.Geometry.CalArea(), 1).ToString());
                    }
                }
                return strWidth + "；地类图斑 " + lCount + " → " + sfcls.Count + " 个，新增的区面积 " + string.Join("、", lstNew);
            }));
            lstJobs.Add(new StartJob("调查操作", "WaterPickReal.StartOper", c =>
            {
                // 用户把影像图层设为正在编辑、地类图斑为当前编辑的区图层后提取水体：沿水边画一条线段
                MapControl ctrl = c.App.ActiveMapControl;
                // Unlike the road job, the raster is added in Editable state here.
                SFeatureCls sfcls = AddImage(c, LayerState.Editable);
                WaterPickReal.GetWaterTool(ctrl).StartOper();
                // The type combo box is taken before drawing so its lock state can be read
                // afterwards. With no form, a new ComboBox gives empty text and Enabled true, so
                // no lock marker is printed.
                ComboBox cmbType = WaterPickReal.form_MsType == null ? new ComboBox() : WaterPickReal.form_MsType.Cmb_Type;
                // This is a vertical segment of 200 units along x = 500300, ended by a right
                // click.
                ClickMap(ctrl, 500300, 3300100, MouseButtons.Left);
                ClickMap(ctrl, 500300, 3300300, MouseButtons.Left);
                ClickMap(ctrl, 500300, 3300300, MouseButtons.Right);
                // 画完即锁定影像类型并提取
                return string.Format("影像类型 {0}{1}；提取后地类图斑 {2} 个", cmbType.Text, cmbType.Enabled ? "" : "（已锁定）", sfcls.Count);
            }));
        }

        /// <summary>
        /// 要用 Access 与 Excel（OLE DB）的操作：外业成果附属属性检查（错误记录写入检查工程的错误库 检查结果.mdb）与年度变更接口
        /// （读入二调二级分类、三调现状分类面积汇总表）
        /// </summary>
        private static void AddOleDb(List<StartJob> lstJobs)
        {
            // Each line maps a job name and check item to a lambda. The lambda builds a fresh
            // checker over the error database and passes on the map, the item's config path and
            // the item name.
            AddCheck(lstJobs, "MapAttCheck.CheckFieldIsStd", "字段值标准性检查", (p, m, s, n) => NewCheck(p).CheckFieldIsStd(m, s, n));
            AddCheck(lstJobs, "MapAttCheck.CheckFieldIsStd2", "字段值标准性检查", (p, m, s, n) => NewCheck(p).CheckFieldIsStd2(m, s, n));
            AddCheck(lstJobs, "MapAttCheck.CheckBsmLegality", "标识码合法性检查", (p, m, s, n) => NewCheck(p).CheckBsmLegality(m, s, n));
            AddCheck(lstJobs, "MapAttCheck.DataCheckInnerLryPropertyConsistency", "层内属性一致性检查", (p, m, s, n) => NewCheck(p).DataCheckInnerLryPropertyConsistency(m, s, n));
            AddCheck(lstJobs, "MapAttCheck.CheckGdpdjb", "耕地坡度级别检查", (p, m, s, n) => NewCheck(p).CheckGdpdjb(m, s, n));
            // The coherence check is a different class, so it is built directly with the same
            // connection string and log path instead of through NewCheck.
            AddCheck(lstJobs, "MapAttCoherenceCheck.CheckAttCoherence", "属性一致性检查", (p, m, s, n) => new MapAttCoherenceCheck(MdbConn(p), p.strLogPath, "", "").CheckAttCoherence(m, s, n));
            // 年度变更接口：如其调用方打开二三调流量分析表，用户选二调、三调数据与汇总表，确定后做年度变更（SurveyJobs.AfterOk）
            lstJobs.Add(new StartJob("调查操作", "CompNdChgeApi.NdChgeByStep", c => SurveyJobs.Create(typeof(FrmBgbTbl2), c)) { TryAnswer = AnswerBgbTbl });
        }

        /// <summary>
        /// 试运行时如用户回答二三调流量分析表：二调地类图斑与线状地物取样例的二调图层，三调为地图上的地类图斑，
        /// 三调现状分类面积汇总表放在工作空间旁（Page1 的 C5:BS5 为合计,00,...,1207 共69列，面积同样例的地类图斑，公顷，旱地的扣除地类面积为田坎），
        /// 不选二级分类面积汇总表（确定时自动汇总），按“确定”
        /// </summary>
        private static void AnswerBgbTbl(StartContext c)
        {
            // The workbook is written beside the workspace, and the same path is typed into the
            // form below, so both steps must agree on it.
            string strXzflPath = Path.Combine(Path.GetDirectoryName(c.Workspace), "三调现状分类面积汇总表.xlsx");
            // Row 5 gets 69 cells starting at column C. Dictionary keys are offsets from C, so key
            // 0 is C and offset 68 is BS. Every offset not listed is written as 0.
            WriteRow(strXzflPath, "Page1", 5, 69, new Dictionary<int, double> { { 0, 32 }, { 10, 7.68 }, { 11, 4 }, { 13, 3.68 }, { 19, 16 }, { 20, 16 }, { 34, 8 }, { 36, 8 }, { 61, 0.32 }, { 64, 0.32 } });
            // The second-survey layers are addressed as sibling classes in the database that holds
            // 地类图斑, by appending '/sfcls/<name>' to its URL.
            string strGdbUrl = Sfcls(c, "地类图斑").GDataBase.URL;
            OnForm("二三调流量分析表", f =>
            {
                // The form keeps its inputs in private instance fields, which are reached by
                // reflection. If a field is renamed, GetField returns null and GetValue throws.
                Func<string, object> member = s => f.GetType().GetField(s, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f);
                ((DevExpress.XtraTreeList.Nodes.TreeListNode)member("m_nodeDltb")).SetValue(1, strGdbUrl + "/sfcls/二调地类图斑");
                ((DevExpress.XtraTreeList.Nodes.TreeListNode)member("m_nodeXzdw")).SetValue(1, strGdbUrl + "/sfcls/二调线状地物");
                ((Control)member("bntXzfl")).Text = strXzflPath;
                // 自动汇总的进度窗口由它自己关闭
                Program.Answering.Add("汇总二调年初表格");
                // The caption is in Program.Answering only while OK is pressed and is removed
                // right after, so it covers just the summary step started by this press.
                Press(f, "Btn_OK");
                Program.Answering.Remove("汇总二调年初表格");
            });
        }

        /// <summary>
        /// 如同检查工程：工作目录为工作空间所在的文件夹，给出方案配置、错误库（由模板建成）与日志，检查项strItem的参数配置为方案同名文件夹下的 项名.xml；
        /// 检查后读回错误库中的记录
        /// </summary>
        private static void AddCheck(List<StartJob> lstJobs, string strName, string strItem, Action<CheckPara, Map, string, string> check)
        {
            lstJobs.Add(new StartJob("调查操作", strName, c =>
            {
                // Only the check project's parameter block is kept. The project is rooted at the
                // workspace folder, so the config, error database and log paths all derive from
                // there.
                CheckPara para = new CheckProject(Path.GetDirectoryName(c.Workspace), null, null, null).m_chkPara;
                // ChangeExtension(path, null) strips the extension. A config 'cfg\\plan.xml' with
                // item 字段值标准性检查 therefore gives 'cfg\\plan\\字段值标准性检查.xml'.
                check(para, c.App.ActiveMapControl.ActiveMap, Path.Combine(Path.ChangeExtension(para.strCfgPath, null), strItem + ".xml"), strItem);
                DataTable dt = new DataTable();
                // After the check finishes, the error rows are read back through a SQLite adapter
                // from strErrDbPath, taking four columns per row.
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter("SELECT tname, oid, bsm, tdemo FROM 数据检查结果", "Data Source=" + para.strErrDbPath))
                {
                    adapter.Fill(dt);
                }
                // Each row's four values are joined by ',' and rows are joined by ' | '. Zero rows
                // give a count of 0 and an empty list.
                return strName + " 错误记录" + dt.Rows.Count + "条：" + string.Join(" | ", dt.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
            }));
        }

        /// <summary>
        /// 工作簿：表strSheet第nRow行自C列起nCols格，dicValue给出其中的面积（其余为0）
        /// </summary>
        private static void WriteRow(string strPath, string strSheet, int nRow, int nCols, Dictionary<int, double> dicValue)
        {
            // A new workbook is built on every call, so SaveAs replaces any earlier file and only
            // this one sheet and row exist.
            using (ClosedXML.Excel.XLWorkbook book = new ClosedXML.Excel.XLWorkbook())
            {
                ClosedXML.Excel.IXLWorksheet sheet = book.AddWorksheet(strSheet);
                for (int i = 0; i < nCols; i++)
                {
                    // Column 3 is C, so offset i goes to column 3 + i. Offsets missing from
                    // dicValue are written as 0.
                    sheet.Cell(nRow, 3 + i).Value = dicValue.ContainsKey(i) ? dicValue[i] : 0;
                }
                book.SaveAs(strPath);
            }
        }

        private static MapAttCheck NewCheck(CheckPara para)
        {
            // Each call builds a new checker, so no checker state carries over from one check job
            // to the next.
            return new MapAttCheck(MdbConn(para), para.strLogPath, "", "");
        }

        /// <summary>
        /// 错误库（Access）的 OLE DB 连接串
        /// </summary>
        private static string MdbConn(CheckPara para)
        {
            // The error database path comes from the check parameters; only the provider prefix is
            // added.
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + para.strErrDbPath;
        }

        /// <summary>
        /// 如同用户：在工作空间旁放一幅影像（4波段）并加为地图的栅格图层，状态为state，地图窗口显示全图；地类图斑设为当前编辑的区图层，返回其类
        /// </summary>
        private static SFeatureCls AddImage(StartContext c, LayerState state)
        {
            // The image file beside the workspace is rewritten on every call.
            string strImage = Path.Combine(Path.GetDirectoryName(c.Workspace), "影像.png");
            // A blank 80 × 40 bitmap is saved as PNG. Its default 32-bit ARGB pixels give the four
            // bands.
            using (Bitmap bmp = new Bitmap(80, 40))
            {
                bmp.Save(strImage, System.Drawing.Imaging.ImageFormat.Png);
            }
            c.App.ActiveMapControl.ActiveMap.Append(new RasterLayer { Name = "影像", URL = strImage, State = state });
            // 地图窗口的大小（试运行时窗口不显示），显示全图
            c.App.ActiveMapControl.Size = new Size(800, 600);
            c.App.ActiveMapControl.Restore();
            MapLayer lyr = BaseGlobalOper.bridadorMapCurGetLayer("地类图斑");
            lyr.State = LayerState.Editable;
            // The layer's data is cast to SFeatureCls, so 地类图斑 must be a simple feature layer or
            // the cast throws.
            return (SFeatureCls)lyr.GetData();
        }

        /// <summary>
        /// 在地图坐标(dX, dY)处按下并松开鼠标键，交给地图控件的当前工具（右键随后弹出右键菜单）
        /// </summary>
        private static void ClickMap(MapControl ctrl, double dX, double dY, MouseButtons btn)
        {
            double dx = 0, dy = 0;
            // Map coordinates are converted to device pixels with the control's current transform,
            // then rounded to whole pixels for the mouse event.
            ctrl.Transformation.LpToDp(dX, dY, ref dx, ref dy);
            MouseEventArgs e = new MouseEventArgs(btn, 1, (int)Math.Round(dx), (int)Math.Round(dy), 0);
            // Events go straight to the active tool, so StartPick or StartOper must have set one
            // before the first click.
            GISBasTool tool = ctrl.ActiveTool;
            tool.OnMouseDown(ctrl, e);
            tool.OnMouseUp(ctrl, e);
            // The context menu is raised only for right clicks, and only when the control allows
            // menus. It opens at the event's pixel position.
            if (btn == MouseButtons.Right && ctrl.ShowContextMenu)
            {
                tool.OnContextMenu(e.X, e.Y);
            }
        }
    }
}
