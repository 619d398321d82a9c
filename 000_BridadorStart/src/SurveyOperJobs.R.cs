using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Bridador.BaseGisOper;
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
            lstJobs.Add(new StartJob("调查操作", "PickRoadReal.StartPick", c =>
            {
                // 用户选中影像图层、把地类图斑设为当前编辑的区图层后开始拾取道路，先画一条线段给出道路宽度（两点相距50米）
                MapControl ctrl = c.App.ActiveMapControl;
                AddImageR(c, LayerState.Selected);
                new PickRoadReal().StartPick();
                string strTool = ctrl.ActiveTool == null ? "无" : ctrl.ActiveTool.GetType().Name;
                ClickR(ctrl, 500100, 3300100, MouseButtons.Left);
                ClickR(ctrl, 500130, 3300140, MouseButtons.Left);
                ClickR(ctrl, 500130, 3300140, MouseButtons.Right);
                return string.Format("拾取工具 {0}；画出宽度后工具 {1}，道路宽度 {2}", strTool, ctrl.ActiveTool == null ? "无" : ctrl.ActiveTool.GetType().Name,
                    PickRoadReal.form_Pick == null ? "" : PickRoadReal.form_Pick.textEdit_Width.EditValue);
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
        /// 在地图坐标(dX, dY)处按下并松开鼠标键，交给地图控件的当前工具
        /// </summary>
        private static void ClickR(MapControl ctrl, double dX, double dY, MouseButtons btn)
        {
            double dx = 0, dy = 0;
            ctrl.Transformation.LpToDp(dX, dY, ref dx, ref dy);
            MouseEventArgs e = new MouseEventArgs(btn, 1, (int)Math.Round(dx), (int)Math.Round(dy), 0);
            GISBasTool tool = ctrl.ActiveTool;
            tool.OnMouseDown(ctrl, e);
            tool.OnMouseUp(ctrl, e);
        }
    }
}
