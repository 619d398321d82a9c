/*
 * AlterBoundInfo holds a change boundary's registration: its action id, OID, layer URL and undo
 * action id. AlterBoundCancel must be built before Begin is called, because its constructor
 * publishes the info in GApp.alterBoundInfo and resets GApp.lStateId. Begin stops if the boundary
 * was already undone or the environment check fails. Otherwise it runs the driver's go. When go
 * succeeds and GApp.lStateId is positive, that id is returned and linked to the boundary through
 * UpdateBgfwUndoId, after which both globals are cleared.
 */
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using Bridador.BaseAlter;
using Bridador.BaseSurveyAlter;
using Bridador.BaseOper;


namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更边界注册信息
    /// </summary>
    public class AlterBoundInfo
    {
        /// <summary>
        /// 变更动作ID
        /// </summary>
        public long ActId;
        /// <summary>
        /// 变更边界的OID号
        /// </summary>
        public long OID;

        /// <summary>
        /// 变更边界所在图层的URL
        /// </summary>
        public string strUrl;

        /// <summary>
        /// 变更边界的删除ACTID
        /// </summary>
        public long UndoActID;

       
    }

    /// <summary>
    /// 变更范围撤销
    /// </summary>
    public class AlterBoundCancel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AlterBoundCancel(AlterBoundInfo alterBoundaryInfo)
        {
            // Reset so that a value left from an earlier run cannot be read as a new action id
            // after go.
            GApp.lStateId = -1;
            GApp.alterBoundInfo = alterBoundaryInfo;
        }
        /// <summary>
        /// 执行
        /// </summary>
        public void Begin(ref long rtnUndoActId)
        {
            if (GApp.alterBoundInfo == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("注册变更范围信息失败");
                rtnUndoActId = -1;
                GApp.lStateId = -1;
                return;
            }

            //1.先判断状态
            long undoActID = GApp.alterBoundInfo.UndoActID;
            // A positive UndoActID means the boundary was already undone, so the registration is
            // cleared and nothing runs.
            if (undoActID > 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("当前变更范围已经撤销,撤销的变更动作ID为{0}",undoActID));
                rtnUndoActId = -1;
                GApp.lStateId = -1;
                GApp.alterBoundInfo = null;
                return;
            }

            //2.判断环境
            if (GApp.g_driverobj.CheckEnv("撤销变更范围") == false)
            {
                // On this path GApp.alterBoundInfo and GApp.lStateId keep their current values,
                // unlike the other exits.
                rtnUndoActId = -1;
                return;
            }
            //3.Go
            if (GApp.g_driverobj.go("", true) > 0 && GApp.lStateId > 0)
            {
                rtnUndoActId = GApp.lStateId;
                // This must run before the globals are cleared below, because UpdateBgfwUndoId
                // reads both of them.
                UpdateBgfwUndoId();
            }
            else
            {
                rtnUndoActId = -1;
            }
            GApp.lStateId = -1;
            GApp.alterBoundInfo = null;
        }

        private void UpdateBgfwUndoId()
        {
            DebugTool.yDebugStr("正在执行变更范围的关联撤销动作ID更新");
            // The same globals are checked again so that a direct call with no registration or
            // action id only logs and returns.
            if (GApp.alterBoundInfo == null || GApp.lStateId < 1)
            {
                DebugTool.yDebugStr("执行失败,变更范围信息为空或者当前提交动作ID获取失败");
                return;
            }

            if (GApp.g_alterManageObj != null)
            {
                MG_AlterManage manageObj = GApp.g_alterManageObj;
                if (manageObj.UpdateBgfwUndoId(GApp.alterBoundInfo, GApp.lStateId))
                {
                    DebugTool.yDebugStr("关联成功");
                }
                else
                {
                    DebugTool.yDebugStr("关联失败");
                }
            }
            else
            {
                DebugTool.yDebugStr("关联失败,变更管理类别获取错误");
            }
        }
    }
}
