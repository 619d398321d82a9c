/*
 * Shows the results of a topology check for one map layer in a grid and lets the user fix selected
 * errors. ListTopoErrors stores the error manager, layer and feature class, then InitGridView
 * copies each error into m_dataTable, whose Index column keeps the error's position in the
 * manager. The right-click merge, subtract and create items first fill the shared m_splop target
 * from the focused row through SetSPLayerOIdPair, then StartTopoErrorFix runs TopoErrorFix for
 * each selected row inside one edit-history step. Fixed errors leave both the table and the
 * manager, and the remaining Index values are renumbered. CallBack passes each feature change made
 * by the fix library into that edit history so it can be undone, Refresh reruns a one-rule check,
 * and double-clicking a row highlights its error geometry.
 */
using MapGIS.Desktop.UI.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using MapGIS.PluginEngine;
using Bridador;
using MapGIS.Analysis;

namespace Bridador.Survey
{
    /// <summary>
    /// User control hosting the error grid, its toolbar and its right-click menu. ListTopoErrors
    /// must run before any fix, refresh or double-click, because those read m_sptem, m_mpLyr and
    /// m_sfcls, which stay null until then.
    /// </summary>
    public class TopoErrorResults : DevExpress.XtraEditors.XtraUserControl
    {
        #region 拓扑规则

        //本图层内的拓扑规则（合并修正）
        private const SPTopologyRuleType SelfLayerMergeRule = (SPTopologyRuleType)8;

        //本图层内的拓扑规则（裁剪修正）
        private const SPTopologyRuleType SelfLayerClipRule = (SPTopologyRuleType)42;

        //跨图层的拓扑规则（合并修正）
        private const SPTopologyRuleType CrossLayerMergeRule = (SPTopologyRuleType)23;

        //跨图层的拓扑规则（裁剪修正）
        private const SPTopologyRuleType CrossLayerClipRule = (SPTopologyRuleType)56;

        #endregion

        #region 公共字段

        //插件应用程序：用于获取插件应用程序IApplication对象等
        private IApplication m_app = null;

        //地图控件：用于获取桌面的窗口，用于其他接口等
        private MapControl m_mapControl = null;

        //视图网格数据源：IViewGrid的数据源
        private DataTable m_dataTable = null;

        //空间分析拓扑错误检查管理对像，主要是接收检查结果中的错误
        private SPTopologyErrorManager m_sptem = null;

        //拓扑检查图层：当前的要素类所在的图层
        private MapLayer m_mpLyr = null;

        //拓扑检查要素类：当前的要素类
        private SFeatureCls m_sfcls = null;

        /// <summary>
        /// Shared merge or clip target that SetSPLayerOIdPair fills and TopoErrorFix passes on. It
        /// keeps its last value between fixes; each merge or subtract click sets it for its error.
        /// </summary>
        SPLayerOIdPair m_splop = new SPLayerOIdPair();
        #endregion

        #region 界面控件

        /// <summary>
        /// Designer container for components that need disposal, such as barManager1 and
        /// popupMenu1. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        /// <summary>
        /// Grid bound to m_dataTable in the constructor. Its MouseUp event opens the fix menu and
        /// its MouseDoubleClick event highlights an error.
        /// </summary>
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        /// <summary>
        /// Context menu that holds every fix item. gridControl1_MouseUp decides on each right-click
        /// which of these items are visible.
        /// </summary>
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Explode;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Closed;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Delete;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Create;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Merge1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Subtract1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Split;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_RemoveSameDots;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_TopoRule;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_Layer;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_MS;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_MJ;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_Shape;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_Index;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_DissolveMaxArea;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_DissolveMaxPerimeter;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarStaticItem barStaticItem_Display;
        /// <summary>
        /// Rule filter combo box. The constructor gives it its initial text, but no shown code
        /// reads its value back.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barEditItem_RuleType;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        /// <summary>
        /// Error counter caption. ListTopoErrors sets it from the manager's count, and
        /// StartTopoErrorFix sets it from the number of table rows left after a fix.
        /// </summary>
        private DevExpress.XtraBars.BarStaticItem barStaticItem_ErrorCount;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Export;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Refresh;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Merge2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Subtract2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Merge;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Subtract;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_OID1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_OID2;

        #endregion

        //构造函数
        public TopoErrorResults(IApplication app)
        {
            // The designer controls have to exist before the constructor sets the combo value and
            // binds gridControl1 further down.
            this.InitializeComponent();
            //应用程序对象
            m_app = app;

            // A field is always null at this point, so the current map control is always fetched
            // here. ListTopoErrors retries the lookup if this call left it null.
            if (m_mapControl == null)
            {
                //地图控件：主要用于接口的连接等
                m_mapControl = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(app);
            }

            //实例化
            barEditItem_RuleType.EditValue = "所有规则中的错误";
            // Table columns are reached by name when rows are filled, but by position elsewhere:
            // row[5] is "Index", the sixth column added. Columns without a type default to string,
            // so MJ holds the area as text.
            m_dataTable = new DataTable();
            m_dataTable.Columns.Add("TopoRule");
            m_dataTable.Columns.Add("Layer");
            m_dataTable.Columns.Add("MS");
            m_dataTable.Columns.Add("MJ");
            m_dataTable.Columns.Add("Shape");
            // Index stores the error's position in m_sptem, not the row number. Error rows that
            // are skipped, and later renumbering, can make the two differ.
            m_dataTable.Columns.Add("Index", typeof(int));
            m_dataTable.Columns.Add("OID1", typeof(Int64));
            m_dataTable.Columns.Add("OID2", typeof(Int64));
            // Binding the table means every row added to or removed from m_dataTable shows up in
            // the grid directly.
            this.gridControl1.DataSource = m_dataTable;
        }

        /// <summary>
        /// 显示拓扑检查错误结果
        /// </summary>
        /// <param name="spTopologyErrorManager"></param>
        public void ListTopoErrors(SPTopologyErrorManager spTopologyErrorManager, MapLayer mpLyr)
        {
            // Repeats the constructor's lookup in case the map control was not available when the
            // control was created.
            if (m_mapControl == null)
            {
                //地图控件：主要用于接口的连接等
                m_mapControl = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(m_app);
            }

            // Clears the old rows before the null check, so a call with null arguments empties the
            // grid. The earlier manager and layer are kept in the fields in that case.
            m_dataTable.Rows.Clear();

            this.barStaticItem_ErrorCount.Caption = string.Format("{0}个错误", 0);

            // When either argument is null the method stops with an empty grid and a caption
            // reading 0.
            if (spTopologyErrorManager == null || mpLyr == null)
            {
                return;
            }

            // The caption uses the manager's count, which also counts entries that InitGridView
            // skips because GetTopoError returned null for them.
            this.barStaticItem_ErrorCount.Caption = string.Format("{0}个错误", spTopologyErrorManager.GetCurrentErrorNum());
            m_mpLyr = mpLyr;
            m_sptem = spTopologyErrorManager;
            // m_sfcls becomes null when the layer's data is not an SFeatureCls. InitGridView and
            // Refresh use it without checking.
            m_sfcls = this.m_mpLyr.GetData() as SFeatureCls;
            // Has to run after the three fields are set, because InitGridView reads all of them.
            InitGridView();
        }

        /// <summary>
        /// 通过 GeomType 获取 GeomType是按位表达的,这里可以筛选出来
        /// 0 null,1 点,2 线,3 面
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static GeomType GetBaseGeomType(GeometryType type)
        {
            // Maps a detailed geometry type to point, curve or region. Any type not listed, such
            // as an annotation type, gives GeomType.Null.
            GeomType geomType = GeomType.Null;

            switch (type)
            {
                case GeometryType.GeoPoint:
                case GeometryType.GeoMultiPoint:
                    geomType = GeomType.Point;
                    break;
                case GeometryType.GeoMultiCurve:
                case GeometryType.GeoCurve:
                case GeometryType.GeoArc:
                case GeometryType.GeoBezier:
                case GeometryType.GeoEllipticArc:
                case GeometryType.GeoEquidistantArc:
                case GeometryType.GeoEquidistantBand:
                case GeometryType.GeoLine:
                case GeometryType.GeoPipe:
                case GeometryType.GeoPolyline:
                case GeometryType.GeoSpline:
                    geomType = GeomType.Curve;
                    break;
                case GeometryType.GeoMultiRegion:
                case GeometryType.GeoRegion:
                    geomType = GeomType.Region;
                    break;
                default:
                    break;
            }

            return geomType;
        }

        /// <summary>
        /// Turns a geometry type into the one-character shape label shown in the grid's Shape
        /// column. It returns null for types that GetBaseGeomType maps to Null, which leaves the
        /// cell empty.
        /// </summary>
        private string GetShape(GeometryType type)
        {
            string name = null;

            switch (GetBaseGeomType(type))
            {
                case GeomType.Point:
                    name = string.Format("{0}", "点");
                    break;
                case GeomType.Curve:
                    name = string.Format("{0}", "线");
                    break;
                case GeomType.Region:
                    name = string.Format("{0}", "面");
                    break;
                default:
                    break;
            }

            return name;
        }

        /// <summary>
        /// 初始化GridView
        /// </summary>
        private void InitGridView()
        {
            // Builds one table row per error that the manager returns. It does nothing when
            // m_sptem is null or holds no errors.
            if (m_sptem != null)
            {
                int count = m_sptem.GetCurrentErrorNum();
                if (count == 0)
                {
                    return;
                }
                // BeginLoadData and EndLoadData suspend notifications and index upkeep while the
                // rows are added in bulk.
                m_dataTable.BeginLoadData();
                for (int i = 0; i < count; ++i)
                {
                    SPTopologyErrorInfo errInfo = m_sptem.GetTopoError(i);
                    if (errInfo == null)
                    {
                        // A null error adds no row, but i keeps counting, so later rows still
                        // store their true manager position in Index.
                        continue;
                    }
                    //列字段的数目（此方法较为通用）
                    int columnCount = m_dataTable.Columns.Count;

                    //创建一个DataRow实例,表格里的一行数据就采用DataRow来表示
                    DataRow dataRow = m_dataTable.NewRow();

                    //在其中添加一些数值
                    Object[] objectRow = new Object[columnCount];

                    //拓扑规则
                    SPTopologyRuleTranslator translator = new SPTopologyRuleTranslator();
                    // If the translator cannot name the rule, TopoRule stays DBNull and the cell
                    // shows blank.
                    string topoRule = null;

                    bool ok = translator.ConvertTopologyRule(errInfo.RuleType, ref topoRule);
                    if (ok)
                    {
                        dataRow["TopoRule"] = topoRule;
                    }

                    //图层
                    if (errInfo.SrcSfcls != null)
                    {
                        // The layer's display name is used whenever the error has a source feature
                        // class, whatever that class actually is.
                        dataRow["Layer"] = this.m_mpLyr.Name;
                    }

                    //空间位置

                    string ID1 = "";
                    string ID2 = "";
                    double Area = 0;
                    // The OIDs are written even when they are not positive. Only positive ones are
                    // looked up, and an ID that is not looked up stays an empty string in the
                    // description.
                    Int64 srcOID = errInfo.SrcSfclsOid;
                    Int64 referOID = errInfo.ReferSfclsOid;
                    dataRow["OID1"] = srcOID;
                    dataRow["OID2"] = referOID;
                    if (srcOID > 0)
                    {
                        // Both the source and the reference OID are read from m_sfcls and the
                        // "标识码" field of that record is taken. A reference feature from another
                        // class would therefore be looked up in this layer.
                        Record ErrorRecord1 = m_sfcls.GetAtt(srcOID);
                        ID1 = ErrorRecord1.GetFldToStr("标识码");
                    }
                    if (referOID > 0)
                    {
                        Record ErrorRecord2 = m_sfcls.GetAtt(referOID);
                        ID2 = ErrorRecord2.GetFldToStr("标识码");
                    }


                    // Only polygon error geometries get an area. For any other geometry Area stays
                    // 0 and the description reports 0.
                    GeoPolygon ErrorPolygon = errInfo.ErrorDestFeature as GeoPolygon;
                    if (ErrorPolygon != null)
                    {
                        Area = ErrorPolygon.CalArea();
                        // Rounded to two decimals, so for example 12.3456 becomes 12.35 both in MJ
                        // and in the MS text.
                        Area = Math.Round(Area, 2);
                    }


                    // Fills the description with the layer name, both feature identifiers and the
                    // overlap area.
                    dataRow["MS"] = string.Format("{0}图层中，标识码{1}与标识码{2}的要素重叠，重叠面积{3}", this.m_mpLyr.Name, ID1, ID2, Area);

                    //面积
                    dataRow["MJ"] = Area;

                    //性质
                    if (errInfo.ErrorDestFeature != null)
                    {
                        // Checked separately from the polygon test above, so line or point errors
                        // still get a shape label.
                        dataRow["Shape"] = GetShape(errInfo.ErrorDestFeature.Type);
                    }

                    //索引
                    dataRow["Index"] = i;

                    //添加数据
                    m_dataTable.Rows.Add(dataRow);
                }
                // Closes the bulk load that BeginLoadData opened, which shows the new rows.
                m_dataTable.EndLoadData();
            }
        }

        /// <summary>
        /// 刷新（重新检查）拓扑错误
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void barButtonItem_Refresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            //拓扑容差
            SPTopologyCheckParameter parameter = new SPTopologyCheckParameter();
            // This is the same tolerance that TopoErrorFix passes to the fix library.
            parameter.Tolerance = 0.0001;

            // A fresh manager is used, so the old m_sptem is replaced only when the check succeeds
            // and ListTopoErrors runs.
            SPTopologyErrorManager errMgr = new SPTopologyErrorManager();

            // Checks the current feature class against itself with a single rule,
            // SelfLayerMergeRule, whatever rules produced the list shown before.
            SPTopologyChecker checker = new SPTopologyChecker();
            //检验要素类（这里暂不设置第二个参数）
            checker.SetCheckSfcls(this.m_sfcls, null);

            SPTopologyRuleType ruleType = SelfLayerMergeRule;
            checker.AddTopologyRule(ruleType);

            // When the check returns false the grid and m_sptem keep their previous contents.
            if (checker.CheckTopology(parameter, errMgr))
            {
                //更新视图
                ListTopoErrors(errMgr, this.m_mpLyr);
            }
        }

        /// <summary>
        /// 导出错误结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void barButtonItem_Export_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Writes the grid as it is currently shown, using gridControl1's own export methods.
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "Xlsx|*.xlsx|Text(*.txt)|*.txt";
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                bool bFlag = true;
                string exportFilePath = saveFile.FileName;
                // FilterIndex counts from 1 in the order of the Filter string: 1 is Xlsx and 2 is
                // Text.
                switch (saveFile.FilterIndex)
                {
                    case 1:
                        gridControl1.ExportToXlsx(exportFilePath);
                        break;
                    case 2:
                        gridControl1.ExportToText(exportFilePath);
                        break;
                    default:
                        break;
                }

                // bFlag is set to true before the switch and never changed, so this branch is the
                // one that runs.
                if (bFlag)
                {
                    XtraMessageBox.Show("导出成功！");
                }
                else
                {
                    XtraMessageBox.Show("导出失败！");
                }
            }
        }

        /// <summary>
        /// 自定义Grid的右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridControl1_MouseUp(object sender, MouseEventArgs e)
        {
            //在gridControl1上右击
            if (e.Button == MouseButtons.Right)
            {
                //显示右键菜单
                this.barButtonItem_Create.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                // Merge1 and Merge2 keep the source or the reference feature, Subtract clips with
                // the source feature, and Create uses the library's create fix.
                this.barButtonItem_Merge1.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                this.barButtonItem_Merge2.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                this.barButtonItem_Subtract.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

                //隐藏右键菜单
                this.barButtonItem_Explode.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItem_Closed.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItem_Delete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItem_Merge.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItem_Subtract1.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItem_Subtract2.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItem_Split.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItem_RemoveSameDots.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItem_DissolveMaxArea.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItem_DissolveMaxPerimeter.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

                // e.Location is relative to the grid, so it is converted to screen coordinates
                // before the menu is shown.
                this.popupMenu1.ShowPopup(this.gridControl1.PointToScreen(e.Location));
            }
        }

        #region 错误修正只适用于单选

        /// <summary>
        /// Create does not call SetSPLayerOIdPair. TopoErrorFix gives m_splop only to merge and
        /// clip fixes, so a leftover value is not used here.
        /// </summary>
        private void barButtonItem_Create_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SPTopologyErrorFixType type = SPTopologyErrorFixType.SPTET_Create;

            //修正错误
            StartTopoErrorFix(type);
        }

        /// <summary>
        /// Flag 1 makes m_splop point at the error's source feature.
        /// </summary>
        private void barButtonItem_Merge1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SPTopologyErrorFixType type = SPTopologyErrorFixType.SPTET_Merge;

            // 要修正的要素ID，1-源要素，2-维持
            //该参数受错误编号确定
            SetSPLayerOIdPair(type, 1);

            //修正错误
            StartTopoErrorFix(type);
        }


        /// <summary>
        /// Flag 2 makes m_splop point at the reference feature. For cross-layer rules it also sets
        /// LayerID 1.
        /// </summary>
        private void barButtonItem_Merge2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SPTopologyErrorFixType type = SPTopologyErrorFixType.SPTET_Merge;

            // 要修正的要素ID，1-源要素，2-维持
            //该参数受错误编号确定
            SetSPLayerOIdPair(type, 2);

            //修正错误
            StartTopoErrorFix(type);
        }

        /// <summary>
        /// Subtract uses the clip fix with the source feature as its target.
        /// </summary>
        private void barButtonItem_Subtract_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SPTopologyErrorFixType type = SPTopologyErrorFixType.SPTET_Clip;

            // 要修正的要素ID：减去重叠的是源要素
            SetSPLayerOIdPair(type, 1);

            //修正错误
            StartTopoErrorFix(type);
        }

        /// <summary>
        /// Collects the selected rows, fixes each one inside a single edit-history transaction and
        /// then updates the grid, the manager and the map.
        /// </summary>
        private void StartTopoErrorFix(SPTopologyErrorFixType type)
        {
            //选中的错误数据集合
            List<DataRow> dataRowList = new List<DataRow>();

            //单选
            if (1 == this.gridView1.SelectedRowsCount)
            {
                //获取聚焦的行
                int focusedRowHandle = this.gridView1.FocusedRowHandle;

                // With exactly one row selected, the focused row is used rather than the selection
                // list.
                dataRowList.Add(this.gridView1.GetDataRow(focusedRowHandle));
            }
            else
            {
                //多选
                int[] rowHandles = gridView1.GetSelectedRows();
                // With no selection, rowHandles is empty, so no fix runs but the edit-history step
                // below is still opened and closed.
                if (rowHandles != null)
                {
                    foreach (int rowHandle in rowHandles)
                    {
                        dataRowList.Add(gridView1.GetDataRow(rowHandle));
                    }
                }
            }

            //编辑历史记录
            this.m_mapControl.EditHistory.Start("TopoErrorFix");
            // The history step is opened before any fix, so CallBack's Append calls during the
            // fixes all fall inside it. The map handle is recorded so undo and redo can restore
            // the map view.
            this.m_mapControl.EditHistory.AppendDevEnv(((MapGIS.GeoMap.DocumentItem)m_mapControl.ActiveMap).Handle);//添加地图有关的状态记录，用于撤销和恢复调用时地图视图初始化

            // row[5] is read at the start of each pass, so renumbering done for an earlier row
            // already applies to the rows that follow.
            foreach (DataRow row in dataRowList)
            {
                //找到该行对应的拓扑检查错误
                int index = (int)row[5];


                // Each fix uses the shared m_splop, which SetSPLayerOIdPair filled from the
                // focused row only, so every selected row gets the same target.
                bool ok = TopoErrorFix(index, type);
                if (ok)
                {
                    //移除当前拓扑检查错误
                    this.m_dataTable.Rows.Remove(row);

                    //移除拓扑检查错误集合中修改的数据
                    this.m_sptem.RemoveTopologyError(index);

                    //调整选中的行对应的拓扑检查错误集合中的Index
                    for (int i = 0; i < this.m_dataTable.Rows.Count; ++i)
                    {
                        DataRow curRow = m_dataTable.Rows[i];

                        //当前的Index
                        int curIndex = (int)curRow[5];
                        // Every stored Index above the removed one drops by one. For example, rows
                        // with Index 0, 2 and 3 become 0, 1 and 2 after error 1 is fixed, which
                        // matches the shorter list.
                        if (curIndex > index)
                        {
                            curRow[5] = curIndex - 1;
                        }
                    }
                }
            }

            //停止编辑
            this.m_mapControl.EditHistory.End();

            // The caption is set from the rows still in the table, not from the manager.
            this.barStaticItem_ErrorCount.Caption = string.Format("{0}个错误", m_dataTable.Rows.Count);

            //压显
            StressMapItem.EndStress(this.m_mapControl);

            //刷新
            this.m_mapControl.TryRefresh();
        }

        /// <summary>
        /// 拓扑错误修正
        /// </summary>
        /// <param name="index"></param>
        /// <param name="type"></param>
        /// <returns>是否修正成功</returns>
        private bool TopoErrorFix(int index, SPTopologyErrorFixType type)
        {
            bool ok = false;

            // A negative index can never be an error position, so it is reported as not fixed.
            if (index < 0)
            {
                return ok;
            }
            //拓扑检查错误信息
            SPTopologyErrorInfo spErrInfo = this.m_sptem.GetTopoError(index);
            if (spErrInfo == null)
            {
                // A missing error also counts as a failed fix, and the caller keeps the row.
                return ok;
            }
            //错误修正
            var fix = new SPTopologyErrorFix();
            var param = new SPTopologyErrorFixParameter();
            param.RuleType = type;
            // This matches the 0.0001 tolerance used by the check in Refresh.
            param.Tolerance = 0.0001;

            //事件
            fix.CallBackEvent += CallBack;

            // m_splop is attached only when the fix type fits the error's rule family. A merge on
            // a clip rule, or any create fix, passes no target.
            if ((spErrInfo.RuleType == CrossLayerMergeRule
                || spErrInfo.RuleType == SelfLayerMergeRule)
                && type == SPTopologyErrorFixType.SPTET_Merge)
            {
                param.MergeParam = m_splop;
            }
            else if ((spErrInfo.RuleType == CrossLayerClipRule
                || spErrInfo.RuleType == SelfLayerClipRule)
                && type == SPTopologyErrorFixType.SPTET_Clip)
            {
                param.ClipParam = m_splop;
            }
            // The result comes directly from the library. While it runs, CallBack records the
            // changed features.
            ok = fix.TopologyErrorFix(spErrInfo, param);

            return ok;
        }

        /// <summary>
        /// 回调
        /// </summary>
        /// <param name="sfcls">要素类</param>
        /// <param name="oid">要素OID</param>
        /// <param name="nop">撤销过程类型--索引从0计数  [in]</param>
        /// <returns></returns>
        private int CallBack(SFeatureCls sfcls, Int64 oid, short nop)
        {
            // Returns 1 after an undo request and 0 otherwise. The value goes back to the library
            // that raised the event.
            int state = 0;
            // A negative nop asks to drop the data recorded before, not to add a new entry.
            if (nop < 0)//表示 回撤
            {
                this.m_mapControl.EditHistory.RemovePreData();

                state = 1;
            }
            else
            {
                // A change is recorded only when the feature class is present, the geometry for
                // oid exists and a layer is set. Otherwise it returns 0 with nothing recorded.
                if (sfcls != null)
                {
                    IGeometry geom = sfcls.GetGeometry(oid);
                    if (geom != null && this.m_mpLyr != null)
                    {
                        VectorAtomOperData vAtomOperData = new VectorAtomOperData();
                        // nop is cast directly to OperationType, so the library's step numbers
                        // have to match that enum's values.
                        vAtomOperData.OperType = (OperationType)nop;
                        vAtomOperData.OperDataType = this.CvtClsType2UndoType(geom.Type);
                        // The entry is tied to the grid's layer and the feature's OID so that undo
                        // can act on that feature.
                        vAtomOperData.SetOperData(this.m_mpLyr, oid, true);
                        this.m_mapControl.EditHistory.Append(vAtomOperData);
                    }
                }
            }
            return state;
        }

        /// <summary>
        /// Maps geometry types to undo data types. Points and multipoints both give Odt_Point, and
        /// any unlisted type such as GeoLine falls back to Odt_Vector.
        /// </summary>
        private OperationDataType CvtClsType2UndoType(GeometryType geomType)
        {
            OperationDataType odt = OperationDataType.Odt_Vector;
            switch (geomType)
            {
                case GeometryType.GeoPoint:
                case GeometryType.GeoMultiPoint:
                    odt = OperationDataType.Odt_Point;
                    break;
                case GeometryType.GeoMultiCurve:
                    odt = OperationDataType.Odt_MultiCurve;
                    break;
                case GeometryType.GeoMultiRegion:
                    odt = OperationDataType.Odt_MultiRegion;
                    break;
                case GeometryType.GeoRegion:
                    odt = OperationDataType.Odt_Region;
                    break;
                case GeometryType.GeoCurve:
                    odt = OperationDataType.Odt_Curve;
                    break;
                default:
                    break;
            }
            return odt;
        }

        /// <summary>
        /// 设置SPLayerOIdPair结构体
        /// </summary>
        /// <param name="type"></param>
        /// <param name="flag"></param>
        private void SetSPLayerOIdPair(SPTopologyErrorFixType type, int flag)
        {
            // Reads only the focused row, even when several rows are selected. When nothing is
            // focused, m_splop keeps its previous value.
            DataRow selectRow = this.gridView1.GetFocusedDataRow();
            if (selectRow == null)
            {
                return;
            }
            // Column 5 is "Index", the error's position in m_sptem.
            int index = (int)selectRow[5];

            SPTopologyErrorInfo spErrInfo = this.m_sptem.GetTopoError(index);

            if (spErrInfo != null)
            {
                // Only merge and clip fixes use a target. Other fix types leave m_splop as it is.
                if (type == SPTopologyErrorFixType.SPTET_Merge
                    || type == SPTopologyErrorFixType.SPTET_Clip)
                {
                    // For flag 1 both rule families give the same result: LayerID 0 and the source
                    // OID.
                    if (flag == 1)
                    {
                        if (spErrInfo.RuleType == CrossLayerMergeRule
                            || spErrInfo.RuleType == CrossLayerClipRule)
                        {
                            m_splop.LayerID = 0;
                            m_splop.GeomID = spErrInfo.SrcSfclsOid;
                        }
                        else if (spErrInfo.RuleType == SelfLayerMergeRule
                            || spErrInfo.RuleType == SelfLayerClipRule)
                        {
                            m_splop.LayerID = 0;
                            m_splop.GeomID = spErrInfo.SrcSfclsOid;
                        }
                    }

                    // For flag 2 the reference OID is used. LayerID is 1 for cross-layer rules and
                    // 0 for self-layer rules, because there the reference is in the same layer.
                    if (flag == 2)
                    {
                        if (spErrInfo.RuleType == CrossLayerMergeRule
                            || spErrInfo.RuleType == CrossLayerClipRule)
                        {
                            m_splop.LayerID = 1;
                            m_splop.GeomID = spErrInfo.ReferSfclsOid;
                        }
                        else if (spErrInfo.RuleType == SelfLayerMergeRule
                            || spErrInfo.RuleType == SelfLayerClipRule)
                        {
                            m_splop.LayerID = 0;
                            m_splop.GeomID = spErrInfo.ReferSfclsOid;
                        }
                    }

                }
            }
        }
        #endregion

        /// <summary>
        /// 压显要素
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridControl1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            //双击鼠标左键
            if (e.Button == MouseButtons.Left)
            {
                //要素闪烁
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = this.gridView1.CalcHitInfo(e.Location);
                // A double-click outside any row or cell gives an invalid hit and is ignored.
                if (hitInfo == null || !hitInfo.IsValid)
                {
                    return;
                }

                object focuseValue = gridView1.GetFocusedValue();

                // The row is found from the clicked position rather than from the focus, so the
                // highlighted error matches the row under the cursor.
                DataRow dataRow = this.gridView1.GetDataRow(hitInfo.RowHandle);
                if (dataRow != null && this.m_mapControl != null)
                {
                    //找到该行对应的拓扑检查错误
                    int index = (int)dataRow[5];
                    // Uses the stored Index, which renumbering keeps aligned with m_sptem after
                    // fixes.
                    SPTopologyErrorInfo spErrInfo = this.m_sptem.GetTopoError(index);
                    if (spErrInfo != null)
                    {
                        //获取错误要素
                        IGeometry errGeom = spErrInfo.ErrorDestFeature;

                        //压显
                        //移动地图中心点
                        StressMapItem.StressGeometry(this.m_mapControl, this.m_mpLyr, errGeom, 1, true);
                    }
                }
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only on an explicit Dispose, before the
            // base class cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// Designer-built layout. It turns on multi-row selection, makes the grid read-only, loads
        /// text and icons from resources, and wires the grid mouse events and the click handlers of
        /// the active buttons. Items without handlers are never shown by the right-click code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopoErrorResults));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barStaticItem_Display = new DevExpress.XtraBars.BarStaticItem();
            this.barEditItem_RuleType = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barStaticItem_ErrorCount = new DevExpress.XtraBars.BarStaticItem();
            this.barButtonItem_Export = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Refresh = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItem_Explode = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Closed = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Delete = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Create = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Merge1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Subtract1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Split = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_RemoveSameDots = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_DissolveMaxArea = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_DissolveMaxPerimeter = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonItem_Merge = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Merge2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Subtract = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Subtract2 = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn_TopoRule = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn_Layer = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn_MS = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn_MJ = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn_Shape = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn_Index = new DevExpress.XtraGrid.Columns.GridColumn();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.gridColumn_OID1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn_OID2 = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem_Explode,
            this.barButtonItem_Closed,
            this.barButtonItem_Delete,
            this.barButtonItem_Create,
            this.barButtonItem_Merge1,
            this.barButtonItem_Subtract1,
            this.barButtonItem_Split,
            this.barButtonItem_RemoveSameDots,
            this.barButtonItem1,
            this.barButtonItem_DissolveMaxArea,
            this.barButtonItem_DissolveMaxPerimeter,
            this.barStaticItem_Display,
            this.barEditItem_RuleType,
            this.barStaticItem_ErrorCount,
            this.barButtonItem_Export,
            this.barButtonItem_Refresh,
            this.barButtonItem_Merge2,
            this.barButtonItem_Subtract2,
            this.barButtonItem_Merge,
            this.barButtonItem_Subtract});
            this.barManager1.MainMenu = this.bar1;
            this.barManager1.MaxItemId = 41;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBox1,
            this.repositoryItemCheckEdit1});
            // 
            // bar1
            // 
            this.bar1.BarName = "Custom 2";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem_Display),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItem_RuleType),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem_ErrorCount, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Export, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Refresh, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barStaticItem_Display
            // 
            resources.ApplyResources(this.barStaticItem_Display, "barStaticItem_Display");
            this.barStaticItem_Display.Id = 27;
            this.barStaticItem_Display.Name = "barStaticItem_Display";
            this.barStaticItem_Display.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barEditItem_RuleType
            // 
            resources.ApplyResources(this.barEditItem_RuleType, "barEditItem_RuleType");
            this.barEditItem_RuleType.Edit = this.repositoryItemComboBox1;
            this.barEditItem_RuleType.Id = 29;
            this.barEditItem_RuleType.Name = "barEditItem_RuleType";
            // 
            // repositoryItemComboBox1
            // 
            resources.ApplyResources(this.repositoryItemComboBox1, "repositoryItemComboBox1");
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox1.Buttons"))))});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            this.repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // barStaticItem_ErrorCount
            // 
            resources.ApplyResources(this.barStaticItem_ErrorCount, "barStaticItem_ErrorCount");
            this.barStaticItem_ErrorCount.Id = 30;
            this.barStaticItem_ErrorCount.Name = "barStaticItem_ErrorCount";
            this.barStaticItem_ErrorCount.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barButtonItem_Export
            // 
            resources.ApplyResources(this.barButtonItem_Export, "barButtonItem_Export");
            this.barButtonItem_Export.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem_Export.Glyph")));
            this.barButtonItem_Export.Id = 34;
            this.barButtonItem_Export.Name = "barButtonItem_Export";
            this.barButtonItem_Export.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Export_ItemClick);
            // 
            // barButtonItem_Refresh
            // 
            resources.ApplyResources(this.barButtonItem_Refresh, "barButtonItem_Refresh");
            this.barButtonItem_Refresh.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem_Refresh.Glyph")));
            this.barButtonItem_Refresh.Id = 35;
            this.barButtonItem_Refresh.Name = "barButtonItem_Refresh";
            this.barButtonItem_Refresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Refresh_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            // 
            // barButtonItem_Explode
            // 
            resources.ApplyResources(this.barButtonItem_Explode, "barButtonItem_Explode");
            this.barButtonItem_Explode.Id = 12;
            this.barButtonItem_Explode.Name = "barButtonItem_Explode";
            // 
            // barButtonItem_Closed
            // 
            resources.ApplyResources(this.barButtonItem_Closed, "barButtonItem_Closed");
            this.barButtonItem_Closed.Id = 13;
            this.barButtonItem_Closed.Name = "barButtonItem_Closed";
            // 
            // barButtonItem_Delete
            // 
            resources.ApplyResources(this.barButtonItem_Delete, "barButtonItem_Delete");
            this.barButtonItem_Delete.Id = 14;
            this.barButtonItem_Delete.Name = "barButtonItem_Delete";
            // 
            // barButtonItem_Create
            // 
            resources.ApplyResources(this.barButtonItem_Create, "barButtonItem_Create");
            this.barButtonItem_Create.Id = 15;
            this.barButtonItem_Create.Name = "barButtonItem_Create";
            this.barButtonItem_Create.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Create_ItemClick);
            // 
            // barButtonItem_Merge1
            // 
            resources.ApplyResources(this.barButtonItem_Merge1, "barButtonItem_Merge1");
            this.barButtonItem_Merge1.Id = 16;
            this.barButtonItem_Merge1.Name = "barButtonItem_Merge1";
            this.barButtonItem_Merge1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Merge1_ItemClick);
            // 
            // barButtonItem_Subtract1
            // 
            resources.ApplyResources(this.barButtonItem_Subtract1, "barButtonItem_Subtract1");
            this.barButtonItem_Subtract1.Id = 17;
            this.barButtonItem_Subtract1.Name = "barButtonItem_Subtract1";
            // 
            // barButtonItem_Split
            // 
            resources.ApplyResources(this.barButtonItem_Split, "barButtonItem_Split");
            this.barButtonItem_Split.Id = 22;
            this.barButtonItem_Split.Name = "barButtonItem_Split";
            // 
            // barButtonItem_RemoveSameDots
            // 
            resources.ApplyResources(this.barButtonItem_RemoveSameDots, "barButtonItem_RemoveSameDots");
            this.barButtonItem_RemoveSameDots.Id = 23;
            this.barButtonItem_RemoveSameDots.Name = "barButtonItem_RemoveSameDots";
            // 
            // barButtonItem1
            // 
            resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
            this.barButtonItem1.Id = 24;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barButtonItem_DissolveMaxArea
            // 
            resources.ApplyResources(this.barButtonItem_DissolveMaxArea, "barButtonItem_DissolveMaxArea");
            this.barButtonItem_DissolveMaxArea.Id = 25;
            this.barButtonItem_DissolveMaxArea.Name = "barButtonItem_DissolveMaxArea";
            // 
            // barButtonItem_DissolveMaxPerimeter
            // 
            resources.ApplyResources(this.barButtonItem_DissolveMaxPerimeter, "barButtonItem_DissolveMaxPerimeter");
            this.barButtonItem_DissolveMaxPerimeter.DropDownControl = this.popupMenu1;
            this.barButtonItem_DissolveMaxPerimeter.Id = 26;
            this.barButtonItem_DissolveMaxPerimeter.Name = "barButtonItem_DissolveMaxPerimeter";
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Explode, DevExpress.XtraBars.BarItemPaintStyle.Caption),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Closed, DevExpress.XtraBars.BarItemPaintStyle.Caption),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Delete, DevExpress.XtraBars.BarItemPaintStyle.Caption),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Create, DevExpress.XtraBars.BarItemPaintStyle.Caption),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Merge),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Merge1, DevExpress.XtraBars.BarItemPaintStyle.Caption),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Merge2),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Subtract),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Subtract1, DevExpress.XtraBars.BarItemPaintStyle.Caption),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Subtract2),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Split, DevExpress.XtraBars.BarItemPaintStyle.Caption),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_RemoveSameDots, DevExpress.XtraBars.BarItemPaintStyle.Caption),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_DissolveMaxArea),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_DissolveMaxPerimeter)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // barButtonItem_Merge
            // 
            resources.ApplyResources(this.barButtonItem_Merge, "barButtonItem_Merge");
            this.barButtonItem_Merge.Id = 38;
            this.barButtonItem_Merge.Name = "barButtonItem_Merge";
            // 
            // barButtonItem_Merge2
            // 
            resources.ApplyResources(this.barButtonItem_Merge2, "barButtonItem_Merge2");
            this.barButtonItem_Merge2.Id = 36;
            this.barButtonItem_Merge2.Name = "barButtonItem_Merge2";
            this.barButtonItem_Merge2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Merge2_ItemClick);
            // 
            // barButtonItem_Subtract
            // 
            resources.ApplyResources(this.barButtonItem_Subtract, "barButtonItem_Subtract");
            this.barButtonItem_Subtract.Id = 39;
            this.barButtonItem_Subtract.Name = "barButtonItem_Subtract";
            this.barButtonItem_Subtract.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Subtract_ItemClick);
            // 
            // barButtonItem_Subtract2
            // 
            resources.ApplyResources(this.barButtonItem_Subtract2, "barButtonItem_Subtract2");
            this.barButtonItem_Subtract2.Id = 37;
            this.barButtonItem_Subtract2.Name = "barButtonItem_Subtract2";
            // 
            // repositoryItemTextEdit1
            // 
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("repositoryItemCheckEdit1.Appearance.BackColor")));
            this.repositoryItemCheckEdit1.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // gridControl1
            // 
            resources.ApplyResources(this.gridControl1, "gridControl1");
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            this.gridControl1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridControl1_MouseDoubleClick);
            this.gridControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl1_MouseUp);
            // 
            // gridView1
            // 
            this.gridView1.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.gridView1.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridView1.Appearance.Row.Options.UseTextOptions = true;
            this.gridView1.Appearance.Row.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn_TopoRule,
            this.gridColumn_Layer,
            this.gridColumn_MS,
            this.gridColumn_MJ,
            this.gridColumn_Shape,
            this.gridColumn_Index,
            this.gridColumn_OID1,
            this.gridColumn_OID2});
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.IndicatorWidth = 50;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsCustomization.AllowColumnMoving = false;
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsCustomization.AllowGroup = false;
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
            this.gridView1.OptionsMenu.EnableFooterMenu = false;
            this.gridView1.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView1.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridView1.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridView1.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumn_TopoRule
            // 
            resources.ApplyResources(this.gridColumn_TopoRule, "gridColumn_TopoRule");
            this.gridColumn_TopoRule.FieldName = "TopoRule";
            this.gridColumn_TopoRule.Name = "gridColumn_TopoRule";
            // 
            // gridColumn_Layer
            // 
            resources.ApplyResources(this.gridColumn_Layer, "gridColumn_Layer");
            this.gridColumn_Layer.FieldName = "Layer";
            this.gridColumn_Layer.Name = "gridColumn_Layer";
            // 
            // gridColumn_MS
            // 
            resources.ApplyResources(this.gridColumn_MS, "gridColumn_MS");
            this.gridColumn_MS.FieldName = "MS";
            this.gridColumn_MS.Name = "gridColumn_MS";
            // 
            // gridColumn_MJ
            // 
            resources.ApplyResources(this.gridColumn_MJ, "gridColumn_MJ");
            this.gridColumn_MJ.FieldName = "MJ";
            this.gridColumn_MJ.Name = "gridColumn_MJ";
            // 
            // gridColumn_Shape
            // 
            resources.ApplyResources(this.gridColumn_Shape, "gridColumn_Shape");
            this.gridColumn_Shape.FieldName = "Shape";
            this.gridColumn_Shape.Name = "gridColumn_Shape";
            // 
            // gridColumn_Index
            // 
            resources.ApplyResources(this.gridColumn_Index, "gridColumn_Index");
            this.gridColumn_Index.FieldName = "Index";
            this.gridColumn_Index.Name = "gridColumn_Index";
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar2, "bar2");
            // 
            // bar3
            // 
            this.bar3.BarName = "Main menu";
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.MultiLine = true;
            this.bar3.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar3, "bar3");
            // 
            // gridColumn_OID1
            // 
            resources.ApplyResources(this.gridColumn_OID1, "gridColumn_OID1");
            this.gridColumn_OID1.FieldName = "OID1";
            this.gridColumn_OID1.Name = "gridColumn_OID1";
            // 
            // gridColumn_OID2
            // 
            resources.ApplyResources(this.gridColumn_OID2, "gridColumn_OID2");
            this.gridColumn_OID2.FieldName = "OID2";
            this.gridColumn_OID2.Name = "gridColumn_OID2";
            // 
            // TopoErrorResults
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "TopoErrorResults";
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
