/*
 * Shows a read-only grid of legend-update tasks and, on "执行", runs each task's legend parameter
 * copy, writing a count or "失败" into the task. The count is written into the task's StatusInfo, so
 * the grid and the final message show the outcome. The form reads its settings from fields fixed
 * at construction, and the button only works while bBatchUpdateInfo is true. The second class
 * recodes cultivated-land type values in the current map's land-parcel layer and counts the
 * recoded values.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 按图例改各图层的图形参数：列出任务，确定后逐个执行并写状态
    /// </summary>
    public class FormModifyClsInfoByLegendLyr : XtraForm
    {
        private BindingList<ClsInfoModifyTask> m_lstTask;
        private bool m_bOnlyMatched;
        private bool m_bKeepOpen;
        private bool m_bShowMsg;

        /// <param name="bOnlyMatched">无对应图例项的对象不改</param>
        /// <param name="bKeepOpen">执行后不关窗</param>
        /// <param name="bShowMsg">执行后提示</param>
        public FormModifyClsInfoByLegendLyr(BindingList<ClsInfoModifyTask> lstTask, bool bOnlyMatched, bool bKeepOpen, bool bShowMsg)
        {
            // A null list becomes an empty one, so LegendLyr can loop without a null check and the
            // grid still binds.
            m_lstTask = lstTask ?? new BindingList<ClsInfoModifyTask>();
            m_bOnlyMatched = bOnlyMatched;
            m_bKeepOpen = bKeepOpen;
            m_bShowMsg = bShowMsg;
            Text = "图例统改参数";
            Size = new Size(560, 360);
            StartPosition = FormStartPosition.CenterParent;
            DataGridView grid = new DataGridView() { Dock = DockStyle.Fill, DataSource = m_lstTask, ReadOnly = true, AutoGenerateColumns = true };
            Button btnOk = new Button() { Text = "执行", Dock = DockStyle.Bottom };
            btnOk.Click += (s, e) =>
            {
                if (bBatchUpdateInfo)
                {
                    // The form's own title is passed as the heading of the summary message.
                    LegendLyr(Text);
                    // Redraws the grid so the StatusInfo values just written by LegendLyr show up.
                    grid.Refresh();
                    if (!m_bKeepOpen)
                    {
                        // Setting DialogResult closes a modal form, so when m_bKeepOpen is false
                        // the form closes after one run.
                        DialogResult = DialogResult.OK;
                    }
                }
            };
            Controls.Add(grid);
            Controls.Add(btnOk);
        }

        /// <summary>
        /// 为真时"执行"按钮统改全部任务
        /// </summary>
        public bool bBatchUpdateInfo { get; set; } = true;

        /// <summary>
        /// 逐个任务按图例改参数，状态写入任务
        /// </summary>
        public void LegendLyr(string strTitle)
        {
            int nOk = 0;
            foreach (ClsInfoModifyTask task in m_lstTask)
            {
                // The open layer's data is used only when it is a vector class; otherwise the task
                // falls back to its ClsUrl.
                IVectorCls cls = task.MapLyr == null ? null : task.MapLyr.GetData() as IVectorCls;
                // Only the open-layer branch passes m_bOnlyMatched; the ClsUrl branch calls the
                // overload without it.
                long lCount = cls == null ? new BridadorLegendLayer(task.LegendLayerFile).CopyGeomInfoToVectorCls(task.ClsUrl, task.UniqueField, RegInfoOperType.LEGEND)
                    : new BridadorLegendLayer(task.LegendLayerFile).CopyGeomInfoToVectorCls(cls, task.UniqueField, RegInfoOperType.LEGEND, m_bOnlyMatched);
                // A negative count means failure; zero objects changed still counts as success.
                task.StatusInfo = lCount >= 0 ? string.Format("已改{0}个", lCount) : "失败";
                // Example: of 3 tasks returning 5, -1 and 0, nOk is 2 and the message reads
                // "2个图层完成，共3个".
                nOk += lCount >= 0 ? 1 : 0;
            }
            if (m_bShowMsg)
            {
                XtraMessageBox.Show(string.Format("{0}：{1}个图层完成，共{2}个", strTitle, nOk, m_lstTask.Count));
            }
        }
    }

    /// <summary>
    /// 耕地类型升级
    /// </summary>
    public class FrmUpdateGdlx
    {
        /// <summary>
        /// 当前地图地类图斑的耕地类型由旧代码升为新代码：T→TT(梯田)，P→PD(坡地)；返回耕地类型为 TT、PD 的对象数
        /// </summary>
        public static int fz_gdlx(string strTitle)
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (sfcls == null || sfcls.Fields.FindField("耕地类型") < 0)
            {
                // -1 means the layer is not in the current map or has no 耕地类型 field, which keeps
                // it apart from a real count of 0.
                return -1;
            }
            Bridador.BaseOper.DebugTool.yDebugStrTime(strTitle);
            int nCount = 0;
            // Each update matches the whole value, so the 'P' filter does not pick up the 'PD'
            // values written here.
            SurveyAttOper.AttSetBat(sfcls, "耕地类型", "TT", "耕地类型='T'");
            SurveyAttOper.AttSetBat(sfcls, "耕地类型", "PD", "耕地类型='P'");
            foreach (string strVal in new string[] { "TT", "PD" })
            {
                // The count includes parcels that already held TT or PD before this call, not only
                // the ones just changed.
                nCount += SurveyAttOper.GetOidToKeyVal(sfcls, "耕地类型", string.Format("耕地类型='{0}'", strVal)).Count;
            }
            return nCount;
        }
    }
}
