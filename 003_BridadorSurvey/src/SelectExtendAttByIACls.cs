/*
 * A map selection tool opens an extended-attribute form for the features a user clicks on.
 * StartTool swaps a SelectDataEx tool in as the map control's base tool. When a selection
 * finishes, its handler takes the first selected layer and maps each feature ID to the number
 * parsed from that feature's "标识码" field. It then picks the attribute type whose condition names
 * this layer and opens FormExtendAttView modally. The root definition and the edit flag are fixed
 * at construction and shared by both steps.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;

using Bridador.ToolOper;
using Bridador.BaseClrCls;
using Bridador.JxEdit;


namespace Bridador.Survey
{
    /// <summary>
    /// 根据图形扩展属性IA定义信息，选中IA，弹出扩展属性子窗体
    /// </summary>
    public class SelectExtendAttByIACls
    {
        /// <summary>
        /// server解析生成的yamlContent扩展属性ROOT定义
        /// </summary>
        private ExtendAttRoot _extendAttRoot = null;
        /// <summary>
        /// 属性子窗体是否可编辑
        /// true-编辑
        /// false-只读查询
        /// </summary>
        private bool _bEdit = false;

        /// <summary>
        /// Both values are only read later: the root in StartTool's guard and in the selection
        /// handler, the flag when choosing edit or search menus and when building the form.
        /// </summary>
        public SelectExtendAttByIACls(ExtendAttRoot extendAttRoot, bool bEdit)
        {
            _extendAttRoot = extendAttRoot;
            _bEdit = bEdit;
        }

        /// <summary>
        /// 选中图形IA对象（目前图形中一个对象只有一个IA，所以以IA选中用于查询统计）
        /// </summary>
        /// <param name="mapCtrl"></param>
        public void StartTool(MapGIS.GISControl.MapControl mapCtrl)
        {
            // Without a root definition, a control or an active map, no tool is installed and the
            // control keeps its current base tool.
            if (_extendAttRoot == null || mapCtrl == null || mapCtrl.ActiveMap == null)
            {
             
                return;
            }
            mapCtrl.EndFlash();

            // The current base tool is detached before the new selection tool is built and set at
            // the end of this method.
            mapCtrl.SetBasTool(null);

            // SelectOption：选中图层对象的类型
            SelectOption selOption = new SelectOption();
            //选择第几个图层;(0,1为系统保留,作DTM用,2为第一个用户图层,3为第2个…)
            selOption.LayerCtrl = SelectLayerControl.slcUser;

            //选择文本(图形)类型，如果既选择图形又选择文本组成选择类型(文本和图形)；选择文本和图形类型代码为3
            selOption.DataType = SelectDataType.sdtLabel | SelectDataType.sdtObj;

            //设置快速选择的默认类型.单值快速 (slmSingleQuick) 或多边形快速(slmPolygonQuick)；目前只有多面(sdtObj)类型支持单值快速功能
            selOption.SelMode = SelectMode.slmSingleQuick;//先按这个方式看看速度。

            // Selection runs on the left mouse button with touch-all matching and the sqmIn
            // spatial mode. The handler is attached before SetBasTool, so the first finished
            // selection already reaches it.
            SelectDataEx selTool = new SelectDataEx(mapCtrl, mapCtrl.Transformation,
                selOption, MapGIS.GISControl.IATool.SelectType.stTouchAll,
                //SpaQueryMode：空间参考关系
                MapGIS.GeoDataBase.SpaQueryMode.sqmIn, System.Windows.Forms.MouseButtons.Left, true);

            //声明SelectFinished方法
            selTool.SelectFinished += new SelectDataEx.SelectFinishedEventHandler(selTool_SelectFinished);

            //设置基本工具
            mapCtrl.SetBasTool(selTool);
        }

        /// <summary>
        /// 选中对象后弹出扩展属性子窗体
        /// </summary>
        /// <param name="selSet"></param>
        private void selTool_SelectFinished(SelectSet selSet)
        {
            if (selSet == null)
            {
                return;
            }
            // Only the first item of this list is used below, so features picked on other layers
            // are ignored.
            List<SelectSetItem> selSetItemLst = selSet.Get();

            if (selSetItemLst == null)
            {
                return;
            }
            if (selSetItemLst != null && selSetItemLst.Count!=0)
            {
                //用户只选择了一个图层
                SelectSetItem selSetItem = selSetItemLst[0];
                if (selSetItem == null)
                {
                    return;
                }
                //用户只选择了多面一种类型地物
                List<long> lstFID = selSetItem.IDList;
                if (lstFID == null || lstFID.Count < 0)
                {
                    return;
                }

                string strIALyrName = null;
                MapGIS.GeoMap.MapLayer ialyr = selSetItem.Layer;
                // The layer name is the key later matched against each condition's StrFromLyr.
                strIALyrName = ialyr.Name;
                var featCls = ialyr.GetData() as MapGIS.GeoDataBase.SFeatureCls;
                if (featCls == null)
                {
                    return;
                }

                // Maps feature ID to the identifier parsed from its attribute record. Features
                // with no record, a blank value or a non-numeric value are skipped: "12345"
                // becomes 12345, while "12A" is dropped.
                Dictionary<long, long> fidIaDic = new Dictionary<long, long>();
                foreach (var fid in lstFID)
                {
                    MapGIS.GeoObjects.Att.Record att = featCls.GetAtt(fid);
                    if (att == null)
                    {
                        continue;
                    }
                    string strBSM = att.GetFldToStr("标识码");
                    if (string.IsNullOrWhiteSpace(strBSM))
                    {
                        continue;
                    }
                    long gisid = 0;
                    if (long.TryParse(strBSM, out gisid))
                    {
                        fidIaDic.Add(fid, gisid);
                    }
                }

                // If no feature yields a numeric identifier, no form is shown.
                if(fidIaDic.Count<=0)
                {
                    return;
                }
                AttTypeItem attTypeItem = null;
                List< MenuItem> menuItemLst = null;
                List<string> readOnlyStrLst = new List<string>();

                // The first condition whose source layer equals this layer supplies StrType. The
                // first AttTypeItem with that same StrType becomes the type shown; for example, a
                // layer whose condition has type X shows the first item typed X.
                CondItem[] condItemArr = _extendAttRoot.ShowControlClsInfo.ConditionInfo.CondItemLst.Where(d => d.StrFromLyr == strIALyrName).ToArray();
                if (condItemArr == null || condItemArr.Length == 0)
                {
                    return;
                }
                AttTypeItem[] attArr = _extendAttRoot.AttTypeClsInfo.AttTypeItemLst.Where(d => d.StrType == condItemArr[0].StrType).ToArray();
                if (attArr == null || attArr.Length == 0)
                {
                    return;
                }
                attTypeItem = attArr[0];

                //构建界面上菜单菜单
                if (_bEdit)
                {
                    // Edit mode takes the edit page's menus; otherwise the search page's menus are
                    // used.
                    menuItemLst = _extendAttRoot.ShowControlClsInfo.EditPageInfo.MenuItemLst;
                }
                else
                {
                    menuItemLst = _extendAttRoot.ShowControlClsInfo.SearchPageInfo.MenuItemLst;
                }

                //增加只读属性，注意通过yaml，只能设置可编辑编辑字段
                string strFlds = _extendAttRoot.ShowControlClsInfo.ReadOnlyInfo.StrFlds;
                if (!string.IsNullOrWhiteSpace(strFlds))
                {

                    // A value such as "A|B" gives the read-only fields A and B. A blank value
                    // keeps the empty list created earlier.
                    string[] fildArr = strFlds.Split('|');
                    readOnlyStrLst = fildArr.ToList();
                }

                var frm = new FormExtendAttView(ialyr, fidIaDic, attTypeItem,
           menuItemLst, _bEdit, readOnlyStrLst);
                // ShowDialog blocks this handler until the user closes the form.
                frm.ShowDialog();
            }
        }
    }
}
