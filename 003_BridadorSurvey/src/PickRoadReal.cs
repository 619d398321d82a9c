/*
 * Runs an interactive road pick on the map. StartPick checks for a selected raster layer and an
 * active region layer, opens the raster for update and prepares the road extraction environment.
 * It then installs a smooth-line tool that writes into a temporary line feature class. The first
 * line the user finishes is read as the road's width across, and its two ends and midpoint seed a
 * second, dedicated line tool; that tool's width is kept in step with the floating tip form in
 * both directions. When the second tool finishes, its node sets and distance are turned into
 * polygons in the current map, and the tool-change handlers call Clear to release every opened
 * resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GISControl;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoDataBase.GeoRaster;
using Bridador.JxEdit;
using MapGIS.GeoObjects.Geometry;
using MapGIS.PluginEngine;
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using System.Drawing;
using MapGIS.InterExtraction;


namespace Bridador.Survey
{
    /// <summary> 直接拾取道路 
    /// </summary>
    public partial class PickRoadReal
    {
        #region 字段
        IApplication m_app = null;//系统指针
        InputLineEx m_LineTool = null;//绘制线的类
        InputPntEx m_PntTool = null;//绘制
        SFeatureCls m_tmpSfcls = null;//临时要素类
        DataBase m_tmpDatabase = null;//临时数据库

        MapControl m_MapCtl = null;// 地图控件
        MapLayer maplyrReg = null;//当前编辑图层(矢量图层)
        MapLayer curRdsLyr = null;//当前影像图层
        SFeatureCls desResSfcls = null;//目标结果图层
        RasterDataSet rasData = null;//栅格数据集

        InputLineExtract2 inputLinForEx = null;//专用于道路提取的绘线工具（道路宽度的绘制，处理）
        RsRoadExtract roadExt = null;//提取中道路的定义
        /// <summary>
        /// Static, so the tip form is shared by every instance; StartPick creates, wires and shows
        /// it only while the field is null.
        /// </summary>
        public static Form_PickTip form_Pick = null;//窗口盖板
        /// <summary>
        /// True while the first width line is being drawn, so any other tool taking over ends the
        /// session in MapcontrolToolChanged2; tool_InputFinishedEvent sets it false before it swaps
        /// in the extraction tool itself.
        /// </summary>
        private static bool bFlgClose = true;//选择宽度后 控制选择退出的标识
        /// <summary>
        /// Clear sets this to 2 just before it closes the tip form.
        /// </summary>
        private int formCloseType = 1;// 是否进入了 closed 事件 1错误 2无错误 处理切换工具的情况
        private MapLayer layer = null;//输入工具绑定的要素图层
        private static PickRoadReal pickRoadtool = null;// 工具下所有方法通用

        #endregion
        #region 开始执行
        /// <summary>
        /// 开始进行道路拾取
        /// </summary>
        public void StartPick()
        {
            // Every failure path below calls Clear, which checks each member for null, so whatever
            // earlier steps opened is released no matter where the checks stop.
            m_MapCtl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            if (m_MapCtl == null)
            {
                this.Clear();
                return;
            }
            //以下先检查执行必需的条件信息

            //步骤1：检查正在编辑的影像是否存在
            curRdsLyr = GetRdsMapLayer();
            if (curRdsLyr == null)
            {
                //弹出提示窗口
                DevExpress.XtraEditors.XtraMessageBox.Show("提示:无正在编辑的栅格影像数据!");
                this.Clear();
                return;
            }
            //步骤2：检查正在编辑的结果图层是否存在
            maplyrReg = BaseGlobalOper.bridadorMapGetCurActiveLayer(MapGIS.GeoObjects.GeomType.enumGTRegion);
            if (maplyrReg == null)
            {
                //弹出提示窗口
                DevExpress.XtraEditors.XtraMessageBox.Show("提示:无正在编辑的区图层!");
                this.Clear();
                return;
            }
            //步骤3:打开栅格数据集
            this.rasData = new RasterDataSet();
            // Update access is requested on the raster at the selected layer's URL; a false result
            // stops the pick.
            bool br = this.rasData.OpenByURL(this.curRdsLyr.URL, RasAccessType.enumRasDatasetUpdate);
            //如果返回失败 则进行提示
            if (br == false)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("打开当前栅格数据失败!");
                this.Clear();
                return;
            }
            //步骤4：初始化道路的解译参数
            this.roadExt = new RsRoadExtract();
            // InitEnv is given the raster just opened, so this step must follow step 3.
            bool flag = this.roadExt.InitEnv(this.rasData);
            if (flag == false)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("初始化解译参数失败");
                this.Clear();
                return;
            }

            //步骤5：打开结果图层对应的结果要素类
            desResSfcls = maplyrReg.GetData() as SFeatureCls;
            // The region layer's data must be a feature class that is already open; results are
            // written to it later.
            if (desResSfcls == null || desResSfcls.HasOpen() == false)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("打开正在编辑图层失败!");
                this.Clear();
                return;
            }


            //步骤6：创建存储用于绘制的线的要素类
            m_tmpDatabase = DataBase.OpenTempDB();
            m_tmpSfcls = new SFeatureCls(m_tmpDatabase);
            // The temporary class is named with a fresh GUID so repeated picks do not collide,
            // holds lines, and uses the region layer's spatial reference ID so drawn width lines
            // share its coordinates; a return below 1 counts as failure.
            int ires = m_tmpSfcls.Create(System.Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.enumGTLine, 0, maplyrReg.GetSrefInfo().SRSID, null);
            if (ires < 1)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("创建用于绘制宽度的要素类失败!");
                this.Clear();
                return;
            }
            //步骤7： 构建图层 绑定道路宽度绘制的要素类
            layer = new VectorLayer(VectorLayerType.enumVLTFromData);
            // This layer only hosts the width line the user draws; Clear detaches and disposes it.
            layer.AttachData(m_tmpSfcls);

            //步骤8 ：创建绘制工具
            m_app = BaseGlobalOper.bridadorGetCurApplication();
            m_MapCtl.SetBasTool(null);
            m_LineTool = new InputLineEx(m_MapCtl, layer, null, MapGIS.MapEditor.LinType.enumSmoothLine, -1L);//设置无捕捉
            // The handler is attached before the tool is made active, so the first finished line
            // reaches tool_InputFinishedEvent.
            m_LineTool.InputFinishedEvent += new InputFinishedHandler(tool_InputFinishedEvent);
            m_MapCtl.SetBasTool(m_LineTool);

            #region 控制盖板
            //步骤8  绘制提示窗口
            if (form_Pick == null)
            {
                form_Pick = new Form_PickTip();
                int wid = Screen.PrimaryScreen.Bounds.Width;
                // Places the form 300 pixels left of the primary screen's right edge and 150 down;
                // on a 1920-pixel-wide screen that is (1620, 150).
                form_Pick.Location = new Point(wid - 300, 150);
                // The width box stays disabled until tool_InputFinishedEvent has a measured width
                // to show.
                form_Pick.textEdit_Width.Enabled = false;//开始先关闭该窗口
                // The handlers are attached only when the form is created, and they are bound to
                // the instance that created it.
                form_Pick.textEdit_Width.EditValueChanging += textEdit_Width_EditValueChanging;
                form_Pick.FormClosed += widthForm_Closed;
                form_Pick.TopMost = true;
                form_Pick.Show();
            }
            //步骤9: 控制工具切换后撤销绘制工具
            bFlgClose = true;
            // Reset to true here so that, until a width line is accepted, any tool switch tears
            // the session down through MapcontrolToolChanged2.
            m_MapCtl.BasToolChanged += new MapControl.BasToolChangedEventHandle(MapcontrolToolChanged2);
            m_MapCtl.Focus();
            #endregion
        }

        /// <summary>
        /// 通用工具绘制完第一条线后（道路宽度）结束
        /// </summary>
        /// <param name="saveLayer">绑定的道路宽度绘制要素类构成的图层</param>
        /// <param name="oids">绘制宽度要素id</param>
        void tool_InputFinishedEvent(MapGIS.GeoMap.MapLayer saveLayer, List<long> oids)
        {
            // An empty id list means nothing was saved; the user is asked to draw again and the
            // width tool stays active.
            if (oids == null || oids.Count < 1)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("无效操作,请绘制一条线作为道路宽度!");
                return;
            }

            Dot3D fixdot2 = null;//基础绘制点 包括道路中心点 宽度调整后的角点
            Dot3D indot2 = null;//自由绘制小的不会变化的角点
            Dot3D outdot2 = null;//自由绘制大的不会变化的角点
            //步骤1：获取道路宽度绘制线段
            GeoVarLine baseline = m_tmpSfcls.GetGeometry(oids[oids.Count - 1]) as GeoVarLine;
            if (baseline == null || baseline.DotNum == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("道路宽度设置失败!");
                return;
            }
            // A stroke with more than two vertices is ignored without a message, leaving the width
            // tool active; the width comes from a two-point stroke.
            if (baseline.DotNum > 2)
            {
                return;
            }
            //步骤2：获取初始道路相关
            Dot3D p1 = baseline.Get3D(baseline.DotNum - 2);//根据Y值判断
            Dot3D p2 = baseline.Get3D(baseline.DotNum - 1);//根据Y值判断
            // The end with the larger Y becomes indot2 and the other outdot2, and fixdot2 is their
            // midpoint; ends (10,20) and (14,12) give indot2 (10,20), outdot2 (14,12) and fixdot2
            // (12,16).
            if (p1.Y > p2.Y)
            {
                indot2 = new Dot3D(p1.X, p1.Y, 0);
                outdot2 = new Dot3D(p2.X, p2.Y, 0);
            }
            else
            {
                outdot2 = new Dot3D(p1.X, p1.Y, 0);
                indot2 = new Dot3D(p2.X, p2.Y, 0);
            }
            fixdot2 = new Dot3D((outdot2.X + indot2.X) / 2, (outdot2.Y + indot2.Y) / 2, 0);

           // The width is the straight-line distance between the ends, rounded to one decimal; for
           // the example above sqrt(16+64) = 8.94, giving 8.9.
           double width= GetDistance2Pnt(indot2, outdot2);

            if (indot2 == null || fixdot2 == null || outdot2 == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("获取初始点集失败!");
                return;
            }
            // The width-stage handler is detached and bFlgClose cleared before the tool swap
            // below, so replacing the tool here does not end the session.
            m_MapCtl.BasToolChanged -= this.MapcontrolToolChanged2;
            bFlgClose = false;

            //step3 控制专用工具绘制的同时 动态显示道路符号
            width = Math.Round(width, 1);
            m_MapCtl.SetBasTool(null);
            inputLinForEx = new InputLineExtract2(m_MapCtl,null,  MapGIS.MapEditor.LinType.enumSmoothLine);
            
            m_MapCtl.SetBasTool(inputLinForEx);
            // The extraction tool is made active first and then given the extraction environment,
            // the width and the three seed points.
            inputLinForEx.SetParam(roadExt, width, outdot2, indot2, fixdot2);            


            //绑定专用工具绘制完 时事件
            form_Pick.textEdit_Width.Enabled = true;
            // Enabling the box and showing the measured width lets the user adjust it by typing
            // from here on.
            form_Pick.textEdit_Width.EditValue = width;
            // From this point a finished line builds polygons, width changes inside the tool
            // update the form, and MapcontrolToolChanged ends the session when another tool takes
            // over.
            inputLinForEx.InputFinished += new MapGIS.MapEditor.InputFinishedEventHandler(Lin4ExtractRoad_InputFinishedEvent);
            inputLinForEx.WidthChanged += new InputLineExtract2.WidthChangeHandle(roadPick_WidthChange);
            m_MapCtl.BasToolChanged += new MapControl.BasToolChangedEventHandle(MapcontrolToolChanged);
            m_MapCtl.Focus();


        }

        /// <summary>
        /// 道路宽度变化后同步到窗口
        /// </summary>
        /// <param name="d"></param>
        private void roadPick_WidthChange(double d)
        {
            if (form_Pick != null)
            {
                // Writing EditValue keeps the text box in step with width changes made inside the
                // extraction tool; nothing happens if the form is absent.
                form_Pick.textEdit_Width.EditValue = d;
            }
           

        }
        #endregion
        #region 窗体
        /// <summary>
        ///编辑 窗体 道路宽度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void textEdit_Width_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            // Runs while the user types. Input that is null, not a number or not positive is
            // ignored, so the tool keeps its previous width.
            if (e.NewValue == null)
            {
                return;
            }
            // The roadExt.Width seed is overwritten by TryParse, which writes 0 on failure; the
            // failure branch returns before that value is used.
            double ddwidth = roadExt.Width;
            //判断是否是数据
            if (!double.TryParse(e.NewValue.ToString(), out ddwidth))
            {
                return;
            }

            //判断是否有效
            if (ddwidth <= 0)
            {
                return;
            }
            // Typing 7.46 becomes 7.5 before SetWidth redraws the road with the new width.
            ddwidth = Math.Round(ddwidth, 1);
            //动态切换参数和绘图
            inputLinForEx.SetWidth(ddwidth);

        }
        #endregion
        #region 切换工具
        /// <summary>
        /// 切换主工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MapcontrolToolChanged2(object sender, BasToolChangedEventArgs e)
        {
            //控制主工具绘制端线
            if (!(m_MapCtl.ActiveTool is InputLineExtract2) && m_MapCtl.ActiveTool != null)
            {
                // Any newly active tool that is neither null nor an InputLineExtract2 marks the
                // switch as leaving the pick.
                bFlgClose = true;
            }

            //如果不是正常結束切換工具的(順序保證.先switch\ 然後關窗體(切換工具的B事件后關閉窗体))
            //切換工具據有主動權
            if (bFlgClose && m_MapCtl != null)
            {
                // Clears the session and unsubscribes itself, so later tool changes no longer
                // reach this handler.
                Clear();
                m_MapCtl.BasToolChanged -= this.MapcontrolToolChanged2;
            }
        }
        /// <summary>
        /// 切换工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MapcontrolToolChanged(object sender, BasToolChangedEventArgs e)
        {
            // The width-stage handler is removed here because this handler takes over once the
            // extraction tool is installed.
            m_MapCtl.BasToolChanged -= this.MapcontrolToolChanged2;
            //控制专用工具切换主工具                        
            if (m_MapCtl != null && m_MapCtl.ActiveTool != inputLinForEx)
            {
                // Any active tool other than inputLinForEx, including none at all, ends the
                // session and detaches this handler.
                Clear();
                m_MapCtl.BasToolChanged -= this.MapcontrolToolChanged;
            }
        }
        #endregion
        #region 清空
        /// <summary>
        /// 清空工具
        /// </summary>
        private void Clear()
        {
            //步骤0：关闭窗口
            formCloseType = 2;
            // formCloseType already holds 2 when this Close raises FormClosed, whose handler was
            // attached in StartPick.
            if (form_Pick != null)
            {
                form_Pick.Close();
            }

            //关闭环境
            if (roadExt != null)
            {
                // The extraction environment is closed and disposed before the raster it was
                // initialised on is closed.
                roadExt.CloseEnv();
                roadExt.Dispose();
                roadExt = null;
            }
            //关闭栅格数据集
            if (rasData != null)
            {
                rasData.Close();
                rasData = null;
            }

            //关闭绘制数据的图层
            if (layer != null)
            {
                // The temporary class is detached from its layer before the layer is disposed; the
                // class itself is closed further down.
                layer.DetachData();
                layer.Dispose();
                layer = null;
            }
            //关闭绘线工具
            if (m_LineTool != null)
            {
                m_LineTool.Dispose();
                m_LineTool = null;
            }
            //关闭绘图工具
            if (m_PntTool != null)
            {
                m_PntTool.Dispose();
                m_LineTool = null;
            }
            //关闭要素类
            if (m_tmpSfcls != null)
            {
                // The temporary class is emptied, closed and disposed before the database that
                // holds it is freed.
                m_tmpSfcls.Clear();
                m_tmpSfcls.Close();
                m_tmpSfcls.Dispose();
                m_tmpSfcls = null;
            }
            //关闭数据库
            if (m_tmpDatabase != null)
            {
                // The temporary database is freed last, after the feature class created inside it.
                DataBase.FreeTempDB(m_tmpDatabase);
                m_tmpDatabase = null;
            }
        }
        #endregion
        #region 解译
        /// <summary>
        /// 道路绘制完成后执行的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lin4ExtractRoad_InputFinishedEvent(object sender, MapGIS.MapEditor.InputFinishedEventArgs e)
        {
            // Nothing is built unless the result class is open and has a URL, and the map control
            // and region layer are both present.
            if (this.desResSfcls == null || string.IsNullOrWhiteSpace(this.desResSfcls.URL) ||
               this.desResSfcls.HasOpen() == false || m_MapCtl == null || this.maplyrReg == null)
            {
                return;
            }
            //处理绘线结束后的多边形构面
            PolyGenOper polyGen = new PolyGenOper(m_MapCtl, BaseGlobalOper.bridadorGetCurMap(null));
            // Both node sets and the distance held by the extraction tool go to PolyGenOper on the
            // current map; it is closed straight after, and the control is refreshed to show the
            // new polygons.
            polyGen.AppendPolygen(inputLinForEx.skNodes2, inputLinForEx.skNodes3, inputLinForEx.Distance);
            polyGen.Close();
            if (m_MapCtl != null)
            {
                m_MapCtl.TryRefresh();
            }
        }

        /// <summary>
        /// 计算两点距离
        /// </summary>
        /// <param name="dot1"></param>
        /// <param name="dot2"></param>
        /// <returns></returns>
        private double GetDistance2Pnt(Dot3D dot1, Dot3D dot2)
        {
            // Plain 2D Euclidean distance with Z ignored, rounded to one decimal; (0,0) to (3,4)
            // gives 5.0.
            double di = (dot1.X - dot2.X) * (dot1.X - dot2.X) + (dot1.Y - dot2.Y) * (dot1.Y - dot2.Y);
            return Math.Round(Math.Sqrt(di), 1);
        }
        /// <summary>
        /// 获取地图控件中当前待编辑的影像图层对象       
        /// </summary>
        /// <returns></returns>
        private MapLayer GetRdsMapLayer()
        {
            // Walks the active map's top-level layers in order and returns the first raster
            // dataset layer whose state is Selected. Group layers are searched through the
            // overload, and a hit inside a group stops the walk; null comes back when the control
            // is missing or nothing matches.
            MapLayer layerRet = null;
            if (m_MapCtl == null)
            {
                return null;
            }

            MapLayer maplyr = null;
            for (int i = 0; i < m_MapCtl.ActiveMap.LayerCount; i++)
            {
                maplyr = m_MapCtl.ActiveMap.get_Layer(i);
                if (maplyr == null)
                {
                    continue;
                }

                if (maplyr is GroupLayer)
                {
                    var gl = m_MapCtl.ActiveMap.get_Layer(i) as GroupLayer;
                    if (gl != null)
                    {
                        layerRet = GetRdsMapLayer(gl);
                        if (layerRet != null)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    maplyr = m_MapCtl.ActiveMap.get_Layer(i);
                    if (maplyr.ClsType == XClsType.CLS_GEORASTERDATASET && maplyr.State == LayerState.Selected)
                    {
                        layerRet = maplyr;
                        if (layerRet != null)
                        {
                            break;
                        }
                    }
                }
            }

            return layerRet;
        }
        /// <summary>
        /// 从组图层中获取明细图层对象
        /// </summary>
        /// <param name="gl"></param>
        /// <returns></returns>
        private MapLayer GetRdsMapLayer(GroupLayer gl)
        {
            // Depth-first search of a group: a nested group is fully searched before later
            // siblings, and the first Selected raster dataset layer found is returned, or null.
            if (gl == null)
            {
                return null;
            }
            MapLayer mapRet = null;
            for (int i = 0; i < gl.Count; i++)
            {
                MapLayer imaplayer = gl[i];
                if (imaplayer is GroupLayer)
                {
                    mapRet = GetRdsMapLayer(imaplayer as GroupLayer);
                    if (mapRet != null)
                    {
                        break;
                    }
                }
                else
                {
                    string url = imaplayer.URL;
                    if (imaplayer.ClsType == XClsType.CLS_GEORASTERDATASET && imaplayer.State == LayerState.Selected)
                    {
                        mapRet = imaplayer;
                        break;
                    }
                }
            }
            return mapRet;
        }

        #endregion


    }


}
