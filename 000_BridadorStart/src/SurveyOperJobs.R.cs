using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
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
        static partial void AddR(List<StartJob> lstJobs)
        {
            AddOleDbR(lstJobs);
            lstJobs.Add(new StartJob("调查操作", "PickRoadReal.StartPick", c =>
            {
                // 用户选中影像图层、把地类图斑设为当前编辑的区图层后开始拾取道路，先画一条线段给出道路宽度（两点相距50米）
                MapControl ctrl = c.App.ActiveMapControl;
                SFeatureCls sfcls = AddImageR(c, LayerState.Selected);
                new PickRoadReal().StartPick();
                string strTool = ctrl.ActiveTool == null ? "无" : ctrl.ActiveTool.GetType().Name;
                ClickR(ctrl, 500100, 3300100, MouseButtons.Left);
                ClickR(ctrl, 500130, 3300140, MouseButtons.Left);
                ClickR(ctrl, 500130, 3300140, MouseButtons.Right);
                string strWidth = string.Format("拾取工具 {0}；画出宽度后工具 {1}，道路宽度 {2}", strTool, ctrl.ActiveTool == null ? "无" : ctrl.ActiveTool.GetType().Name,
                    PickRoadReal.form_Pick == null ? "" : PickRoadReal.form_Pick.textEdit_Width.EditValue);
                // 再沿道路点出两点（影像上跟踪不出道路时按所点的线），右键结束：道路面按宽度构成，与所在的地类图斑拓扑重建后写入
                long lCount = sfcls.Count, lMaxOid = 0;
                RecordSet rsOld = sfcls.Select(new QueryDef());
                for (rsOld.MoveFirst(); !rsOld.IsEOF; rsOld.MoveNext())
                {
                    lMaxOid = Math.Max(lMaxOid, rsOld.CurrentID);
                }
                ClickR(ctrl, 500050, 3300300, MouseButtons.Left);
                ClickR(ctrl, 500350, 3300300, MouseButtons.Left);
                ClickR(ctrl, 500350, 3300300, MouseButtons.Right);
                List<string> lstNew = new List<string>();
                RecordSet rs = sfcls.Select(new QueryDef());
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    if (rs.CurrentID > lMaxOid)
                    {
                        lstNew.Add(Math.Round(rs.Geometry.CalArea(), 1).ToString());
                    }
                }
                return strWidth + "；地类图斑 " + lCount + " → " + sfcls.Count + " 个，新增的区面积 " + string.Join("、", lstNew);
            }));
            lstJobs.Add(new StartJob("调查操作", "WaterPickReal.StartOper", c =>
            {
                // 用户把影像图层设为正在编辑、地类图斑为当前编辑的区图层后提取水体：沿水边画一条线段
                MapControl ctrl = c.App.ActiveMapControl;
                SFeatureCls sfcls = AddImageR(c, LayerState.Editable);
                WaterPickReal.GetWaterTool(ctrl).StartOper();
                ComboBox cmbType = WaterPickReal.form_MsType == null ? new ComboBox() : WaterPickReal.form_MsType.Cmb_Type;
                ClickR(ctrl, 500300, 3300100, MouseButtons.Left);
                ClickR(ctrl, 500300, 3300300, MouseButtons.Left);
                ClickR(ctrl, 500300, 3300300, MouseButtons.Right);
                // 画完即锁定影像类型并提取
                return string.Format("影像类型 {0}{1}；提取后地类图斑 {2} 个", cmbType.Text, cmbType.Enabled ? "" : "（已锁定）", sfcls.Count);
            }));
        }

        /// <summary>
        /// 要用 Access 与 Excel（OLE DB）的操作：外业成果附属属性检查（错误记录写入检查工程的错误库 检查结果.mdb）与年度变更接口
        /// （读入二调二级分类、三调现状分类面积汇总表）；Mono 没有 OLE DB，它们运行到 OLE DB 一步为止
        /// </summary>
        private static void AddOleDbR(List<StartJob> lstJobs)
        {
            AddCheckR(lstJobs, "MapAttCheck.CheckFieldIsStd", (c, p) => NewCheckR(p).CheckFieldIsStd(c.App.ActiveMapControl.ActiveMap, p.strCfgPath, "字段值标准性检查"));
            AddCheckR(lstJobs, "MapAttCheck.CheckFieldIsStd2", (c, p) => NewCheckR(p).CheckFieldIsStd2(c.App.ActiveMapControl.ActiveMap, p.strCfgPath, "字段值标准性检查"));
            AddCheckR(lstJobs, "MapAttCheck.CheckBsmLegality", (c, p) => NewCheckR(p).CheckBsmLegality(c.App.ActiveMapControl.ActiveMap, p.strCfgPath, "标识码合法性检查"));
            AddCheckR(lstJobs, "MapAttCheck.DataCheckInnerLryPropertyConsistency", (c, p) => NewCheckR(p).DataCheckInnerLryPropertyConsistency(c.App.ActiveMapControl.ActiveMap, p.strCfgPath, "层内属性一致性检查"));
            AddCheckR(lstJobs, "MapAttCheck.CheckGdpdjb", (c, p) => NewCheckR(p).CheckGdpdjb(c.App.ActiveMapControl.ActiveMap, p.strCfgPath, "耕地坡度级别检查"));
            AddCheckR(lstJobs, "MapAttCoherenceCheck.CheckAttCoherence", (c, p) => new MapAttCoherenceCheck(MdbConnR(p), p.strLogPath, "", "")
                .CheckAttCoherence(c.App.ActiveMapControl.ActiveMap, p.strCfgPath, "属性一致性检查"));
            lstJobs.Add(new StartJob("调查操作", "CompNdChgeApi.NdChgeByStep", c =>
            {
                // 如同年度变更的调用方：二调、三调地类图斑与二调线状地物取自样例，地类编码对应关系、流量库与两份分类面积汇总表放在工作空间旁的“流量对比结果”中
                string strDir = Path.Combine(Path.GetDirectoryName(c.Workspace), "流量对比结果");
                Directory.CreateDirectory(strDir);
                DataCls dataCls = new DataCls();
                dataCls.strSecondDltbUrl = SfclsB(c, "地类图斑").URL;
                dataCls.strSecondXzdwUrl = SfclsB(c, "线状地物").URL;
                dataCls.strThirdDltbUrl = SfclsB(c, "地类图斑").URL;
                dataCls.strIniPath = Path.Combine(strDir, "Ndchange.ini");
                dataCls.dbPath = Path.Combine(strDir, "流量对比结果.db");
                System.Data.SQLite.SQLiteConnection.CreateFile(dataCls.dbPath);
                dataCls.strRelationXmlPath = Path.Combine(strDir, "二调至三调地类编码对应表.xml");
                File.WriteAllText(dataCls.strRelationXmlPath, "<Root><items><item secDLBM=\"011\" thdDLBM=\"0101\" thdName=\"水田\"/><item secDLBM=\"013\" thdDLBM=\"0103\" thdName=\"旱地\"/>"
                    + "<item secDLBM=\"203\" thdDLBM=\"0702\" thdName=\"农村宅基地\"/><item secDLBM=\"031\" thdDLBM=\"0301\" thdName=\"乔木林地\"/></items></Root>");
                // 分类面积汇总表由用户给出，其内容经 OLE DB 读取（这里只放文件）
                dataCls.strEjflPath = Path.Combine(strDir, "二调二级分类面积汇总表.xls");
                dataCls.strXzflPath = Path.Combine(strDir, "三调现状分类面积汇总表.xls");
                File.WriteAllBytes(dataCls.strEjflPath, new byte[0]);
                File.WriteAllBytes(dataCls.strXzflPath, new byte[0]);
                return "NdChgeByStep=" + CompNdChgeApi.NdChgeByStep(ref dataCls);
            }));
        }

        /// <summary>
        /// 如同检查工程：工作目录为工作空间所在的文件夹，给出方案配置、错误库与日志
        /// </summary>
        private static void AddCheckR(List<StartJob> lstJobs, string strName, Action<StartContext, CheckPara> check)
        {
            lstJobs.Add(new StartJob("调查操作", strName, c =>
            {
                check(c, new CheckProject(Path.GetDirectoryName(c.Workspace), null, null, null).m_chkPara);
                return strName + " 已运行";
            }));
        }

        private static MapAttCheck NewCheckR(CheckPara para)
        {
            return new MapAttCheck(MdbConnR(para), para.strLogPath, "", "");
        }

        /// <summary>
        /// 错误库（Access）的 OLE DB 连接串
        /// </summary>
        private static string MdbConnR(CheckPara para)
        {
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + para.strErrDbPath;
        }

        /// <summary>
        /// 如同用户：在工作空间旁放一幅影像（4波段）并加为地图的栅格图层，状态为state，地图窗口显示全图；地类图斑设为当前编辑的区图层，返回其类
        /// </summary>
        private static SFeatureCls AddImageR(StartContext c, LayerState state)
        {
            string strImage = Path.Combine(Path.GetDirectoryName(c.Workspace), "影像.png");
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
            return (SFeatureCls)lyr.GetData();
        }

        /// <summary>
        /// 在地图坐标(dX, dY)处按下并松开鼠标键，交给地图控件的当前工具（右键随后弹出右键菜单）
        /// </summary>
        private static void ClickR(MapControl ctrl, double dX, double dY, MouseButtons btn)
        {
            double dx = 0, dy = 0;
            ctrl.Transformation.LpToDp(dX, dY, ref dx, ref dy);
            MouseEventArgs e = new MouseEventArgs(btn, 1, (int)Math.Round(dx), (int)Math.Round(dy), 0);
            GISBasTool tool = ctrl.ActiveTool;
            tool.OnMouseDown(ctrl, e);
            tool.OnMouseUp(ctrl, e);
            if (btn == MouseButtons.Right && ctrl.ShowContextMenu)
            {
                tool.OnContextMenu(e.X, e.Y);
            }
        }
    }
}
