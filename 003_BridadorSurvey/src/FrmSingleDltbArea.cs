/*
 * Recomputes the deducted area and the net parcel area for one parcel that the user picks on the
 * map. The compute button makes the 地类图斑 layer selectable and visible, installs a selection tool
 * limited to that layer, and closes the form. The real work happens later, when the tool raises
 * SelectFinished. LeftApply accepts a selection of exactly one feature, stores its ID, and runs
 * ThreadFunc on a worker thread under a modal FormProgress dialog. ThreadFunc calls
 * RefreshSingleArea and passes a result text back through the ThreadStatus environment variable,
 * which LeftApply then shows in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.JxEdit;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using MapGIS.GISControl;
using IATool = MapGIS.GISControl.IATool;

namespace Bridador.Survey
{
    public partial class FrmSingleDltbArea : Form
    {
        /// <summary>
        /// Assigned in the button handler and still read by the selection callback after the form
        /// has closed, because the tool's event delegate keeps this instance reachable.
        /// </summary>
        private SFeatureCls m_sfclsDltb = null;
        const double LAND_EPSINON = 0.000001;
        /// <summary>
        /// Passes the picked ID from LeftApply to the worker thread, so it is set before the thread
        /// is created.
        /// </summary>
        private long m_nCurOid = 0;

        public FrmSingleDltbArea()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 计算按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton_Execute_Click(object sender, EventArgs e)
        {
            //【1】检查地图数据是否存在
            Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            //【2】地类图斑地图层存在
            MapLayer mapLayer = null;
            mapLayer = BaseGlobalOper.bridadorMapCurGetLayer("地类图斑");

            if (mapLayer == null)
            {
                XtraMessageBox.Show("地类图斑图层为空!");
                return;
            }
            m_sfclsDltb = mapLayer.GetData() as SFeatureCls;
            if (m_sfclsDltb == null)
            {
                XtraMessageBox.Show("地类图斑图层为空!");
                return;
            }

            // The layer is given this state whatever its previous state was, so its parcels can be
            // picked by the tool, which is filtered to this layer.
            mapLayer.State = MapGIS.GeoMap.LayerState.Selectable | MapGIS.GeoMap.LayerState.Visible;

            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl();
            // Any running flash is stopped and the current tool removed before the new tool is
            // installed.
            mapCtrl.EndFlash();
            mapCtrl.SetBasTool(null);

            SelectDataEx tool = new SelectDataEx(mapCtrl, null, null,
                    IATool.SelectType.EChange, SpaQueryMode.QRetainSelected, MouseButtons.Left, true);

            // The tool stays on the map control after this form closes, and each finished
            // selection leads to a recalculation through LeftApply.
            tool.SelectFinished += selTool_SelectFinished;
            tool.SetFilterLayers(new string[] { mapLayer.Name });

            mapCtrl.SetBasTool(tool);
            // Closing the form does not end the operation; the pending selection carries it on.
            Close();
        }

        void selTool_SelectFinished(SelectSet selSet)
        {
            LeftApply(selSet);
        }

        public void LeftApply(SelectSet selSet)
        {
            if (selSet == null)
            {
                return;
            }
            List<SelectSetItem> item = selSet.Get();
            if (item == null)
            {
                return;
            }
            if (item == null || item.Count == 0)
            {
                return;
            }
            // Only the first entry of the selection set is used, and it must hold exactly one ID.
            // An empty pick or a pick of several features is ignored without a message.
            SelectSetItem selitem = item[0];
            if (selitem == null)
            {
                return;
            }
            List<long> list = selitem.IDList;
            if (list == null || list.Count != 1)
            {
                return;
            }
            m_nCurOid = list[0];

            Thread tbScan = new Thread(new ParameterizedThreadStart(ThreadFunc));
            FormProgress frmProgress = new FormProgress("面积计算", tbScan, null);
            // This uses the same ThreadStatus pattern as the whole-layer form: the variable is
            // seeded here, overwritten by the worker, and read after the dialog returns.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在计算面积...");
            frmProgress.ShowDialog();

            String sRet = "";
            sRet = Environment.GetEnvironmentVariable("ThreadStatus");

            XtraMessageBox.Show(
                string.Format("{0}", sRet), "提示",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// 线程中执行
        /// </summary>
        /// <param name="obj"></param>
        internal void ThreadFunc(object obj)
        {
            DebugTool.yDebugStrTime("正在进行面积计算...");
            // Unlike the whole-layer form, no flow status is set here; only the status text
            // changes.
            if (RefreshSingleArea(m_sfclsDltb, m_nCurOid))
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "所选图斑相关字段值更新完毕!");
            }
            else
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "所选图斑相关字段值更新失败!");
            }
            DebugTool.yDebugStrTime("面积计算完毕...");
        }

        /// <summary>
        /// 判断字段是否存在
        /// </summary>
        /// <param name="flds">字段集合</param>
        /// <param name="strFldName">字段名称</param>
        /// <returns>字段是否存在</returns>
        private static bool IsFieldExist(MapGIS.GeoObjects.Att.Fields flds, string strFldName)
        {
            // Returns false for a null or empty field set. Names are matched with string.Compare's
            // default comparison, which is case-sensitive.
            if (flds == null || flds.Count < 1)
            {
                return false;
            }
            for (int i = 0; i < flds.Count; ++i)
            {
                if (string.Compare(flds.GetItem(i).FieldName, strFldName) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 重算单个地类图斑面积
        /// </summary>
        /// <param name="sfclsDltb">地类图斑要素空间</param>
        /// <param name="objId">图斑OID</param>
        /// <returns>重算面积是否成功</returns>
        public static bool RefreshSingleArea(SFeatureCls sfclsDltb,long objId)
        {
            if (sfclsDltb == null)
            {
                DebugTool.yDebugStr("地类图斑图层不存在!");
                return false;
            }
            // Only negative IDs are rejected; ID 0 passes this check.
            if (objId < 0)
            {
                DebugTool.yDebugStr("图元OID小于0!");
                return false;
            }
            MapGIS.GeoObjects.Att.Fields flds = sfclsDltb.Fields;
            // Only the two target fields are checked here. The source fields 图斑面积 and 扣除地类系数 are
            // read by name below.
            if (!IsFieldExist(flds, "扣除地类面积") 
                    || !IsFieldExist(flds, "图斑地类面积"))
            {
                DebugTool.yDebugStr("请检查地类图斑图层中扣除地类面积、图斑地类面积字段是否存在!");
                return false;
            }
            MapGIS.GeoObjects.Att.Record att = sfclsDltb.GetAtt(objId);
            if (att == null)
            {
                DebugTool.yDebugStr("获取不到OID=" + objId + "对应的记录");
                return false;
            }
            // A missing parcel area aborts with a message box instead of a debug string, and
            // nothing is written.
            if (att.get_FldVal("图斑面积") == null)
            {
                XtraMessageBox.Show("当前选中图斑的“图斑面积”为空！");
                return false;
            }
            double d1 = 0;
            // A null coefficient means no deduction. Like RefreshArea, text that is not a number
            // falls back to 0.
            if (att.get_FldVal("扣除地类系数") != null)
            {
                double.TryParse(att.get_FldVal("扣除地类系数").ToString(), out d1);
            }
            double b1;
            // Unlike the coefficient, area text that is not a number is treated as a failure
            // rather than as 0.
            if (!double.TryParse(att.get_FldVal("图斑面积").ToString(), out b1))
            {
                DebugTool.yDebugStr("当前选中图斑的“图斑面积”不是有效数值!");
                return false;
            }
            // This follows the same percentage rule as RefreshArea: 8 becomes 0.08.
            if (d1 > 1)//率
                d1 /= 100;
            double b2 = b1 * d1;
            // Tiny deductions, and negative ones that come from a negative coefficient, are
            // clamped to 0.
            if (b2 <= LAND_EPSINON)
                b2 = 0;
            double b3 = b1 - b2;
            // A net area at or near zero, such as after a coefficient of 100, is only logged. The
            // values are still written and the method still returns true.
            if (b3 <= LAND_EPSINON)
            {
                DebugTool.yDebugStr("异常错误:图斑地类面积为"+ b3 + "小于" + LAND_EPSINON);
            }
            //更新数据
            att.set_FldVal("扣除地类面积", Math.Round(b2,2));
            // Both values are rounded with Math.Round's default banker's rounding, and b3 comes
            // from the unrounded b2. Example: area 1234.56 with coefficient 8 gives 98.7648 and
            // 1135.7952, stored as 98.76 and 1135.8.
            att.set_FldVal("图斑地类面积", Math.Round(b3,2));
            // Writes the modified record back under the same ID.
            sfclsDltb.UpdateAtt(objId, att);
            return true;
        }


        /// <summary>
        /// 退出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton_Quit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
