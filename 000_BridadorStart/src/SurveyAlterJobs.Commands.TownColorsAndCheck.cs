/*
 * Registers three alter-menu commands and holds the helpers behind them: detaching the town
 * boundary, false-colour rendering by registration state, and running the property-consistency
 * check item. Each command reports state before and after rather than just a success flag. That
 * means boundary-layer presence in the map, per-feature fill colours with registration in
 * BDC_DJZB, or the error-table rows written by this run. SaveVillTownSetting is called with a
 * FormVillTownSetting and reports what was saved through TownModeText. GiveColorByState may set a
 * selected project, add missing layers to a group layer and register a government data source,
 * removing only that data source afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Bridador.BaseGisOper;
using Bridador.BaseOneMap;
using Bridador.BaseOper;
using Bridador.DataCheck;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Info;

namespace Bridador.Start
{
    public static partial class SurveyAlterJobs
    {
        /// <summary>
        /// 分乡镇变更边界层的名称（AlterTownHelper 存界线的类与地图中的图层同名）
        /// </summary>
        private const string m_strTownLines = "分乡镇变更_界线";

        /// <summary>
        /// 数据检查方案中由 CheckProperty.CheckPropertyConsistance 检查的项及其所在的组
        /// </summary>
        private const string m_strPropertyGroup = "属性检查";
        /// <summary>
        /// The group and item names select the node in ChkSelNode, and the item name also filters
        /// the error table by checkfun.
        /// </summary>
        private const string m_strPropertyItem = "变更属性一致性检查";

        /// <summary>
        /// 变更插件菜单的命令：卸载分乡镇变更边界、根据登记状态假色渲染、变更属性一致性检查（经检查项控件）
        /// </summary>
        static partial void AddCommandsTownColorsAndCheck(List<StartJob> lstJobs)
        {
            // Same Start(c) ?? pattern as the other command lists: the body runs only when Start
            // returns null.
            lstJobs.Add(new StartJob("变更操作", "AlterTownHelper.DetachBoundary", c => Start(c) ?? DetachTownBoundary()));
            lstJobs.Add(new StartJob("变更操作", "ColorByState.StartGiveColor", c => Start(c) ?? GiveColorByState(c)));
            lstJobs.Add(new StartJob("变更操作", "CheckProperty.CheckPropertyConsistance", c => Start(c) ?? CheckPropertyItem()));
        }

        #region 分乡镇变更

        /// <summary>
        /// 选择可变更乡镇（FormVillTownSetting）以确定关闭后其调用者的下一步：以勾选的乡镇代码（以,分隔）保存分乡镇变更设置
        /// （AlterModeCfg.Save 写文档旁的 SysSet.ini，保存并挂载分乡镇变更边界），返回读回的设置、边界线与地图中的图层
        /// </summary>
        public static string SaveVillTownSetting(FormVillTownSetting frm)
        {
            // A null checked-node list gives an empty code string, so the setting is saved with no
            // towns rather than failing.
            string strCodes = string.Join(",", (frm.ArrCheckedNode ?? new List<BaseRegionObject>()).Select(r => r.RegionCode));
            bool bSaved = AlterModeCfg.Save(strCodes);
            return string.Format("保存分乡镇变更设置{0}：{1}", bSaved ? "成功" : "失败", TownModeText());
        }

        /// <summary>
        /// 卸载分乡镇变更边界（AlterTownHelper.DetachBoundary），返回卸载前后地图中是否有该图层
        /// </summary>
        private static string DetachTownBoundary()
        {
            // Presence is checked before and after DetachBoundary so the result shows whether the
            // layer actually left the map.
            bool bBefore = TownLinesInMap();
            AlterTownHelper.DetachBoundary();
            return string.Format("卸载分乡镇变更边界：变更模式{0}，{1}卸载前{2}地图中，卸载后{3}地图中", AlterModeCfg.GetAlterMode(), m_strTownLines,
                bBefore ? "在" : "不在", TownLinesInMap() ? "在" : "不在");
        }

        /// <summary>
        /// 文档旁 SysSet.ini 中的变更模式、分乡镇变更边界类中的线与地图中是否有该图层
        /// </summary>
        private static string TownModeText()
        {
            // Both values come from the SysSet.ini beside the current document, read into
            // 255-character buffers.
            string strIni = Path.Combine(BaseGlobalOper.bridadorGetCurDocumetPath(null), "SysSet.ini");
            StringBuilder sbMode = new StringBuilder(255);
            StringBuilder sbCodes = new StringBuilder(255);
            BaseOperate.GetPrivateProfileString("变更模式", "分乡镇变更", "", sbMode, 255, strIni);
            BaseOperate.GetPrivateProfileString("变更模式", "变更乡镇代码", "", sbCodes, 255, strIni);
            SFeatureCls sfclsXzq = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            // The boundary class is looked up in the geodatabase of the 行政区 layer; without that
            // layer, or if Open fails, "无" is shown.
            SFeatureCls sfclsLines = sfclsXzq == null ? null : new SFeatureCls(sfclsXzq.GDataBase);
            string strLines = sfclsLines != null && sfclsLines.Open(m_strTownLines, -1) ? sfclsLines.Count + "条线" : "无";
            return string.Format("SysSet.ini 分乡镇变更={0}，变更乡镇代码={1}；{2}{3}，{4}地图中", sbMode, sbCodes, m_strTownLines, strLines, TownLinesInMap() ? "在" : "不在");
        }

        private static bool TownLinesInMap()
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(null);
            // A null map means no layer, so false is returned without searching.
            return map != null && BaseMapOper.bridadorMapGetLayer(map, m_strTownLines, true) != null;
        }

        #endregion

        #region 根据登记状态假色渲染

        /// <summary>
        /// 根据登记状态假色渲染（ColorByState）：宿主中用户已调阅成果（没有时为样例的上城区），地图中有以成果命名的组图层，其中有 Flag.ini [赋色图层]
        /// 所列的图层；数据中心登记了政务数据源（没有时启动程序登记业务库，它有不动产登记主表 BDC_DJZB，做完后去掉）。返回各图层图元的关键字段、
        /// 在 BDC_DJZB 中的登记状态与填充色的变化
        /// </summary>
        private static string GiveColorByState(StartContext c)
        {
            // When no project is selected, a one-row project with the sample region code and an
            // empty layer table is set; it stays selected after the command.
            if (string.IsNullOrEmpty(Bridador.BaseDC.BridadorDocOperator.CurSelectPrjInfo.PrjName))
            {
                DataTable dtPrj = new DataTable();
                dtPrj.Columns.Add("行政区划代码");
                dtPrj.Columns.Add("行政区划代码标注");
                dtPrj.Rows.Add("330102", "上城区");
                // Clone copies the columns only, so the layer table starts empty before the two
                // extra columns are added.
                DataTable dtLyr = dtPrj.Clone();
                dtLyr.Columns.Add("图层简称");
                dtLyr.Columns.Add("URL");
                Bridador.BaseDC.BridadorDocOperator.SetCurSelectPrj(new Bridador.BaseDC.PrjInfo(dtPrj.Rows[0], 1, dtLyr));
            }
            StringBuilder sbLayers = new StringBuilder(256);
            StringBuilder sbKeys = new StringBuilder(256);
            string strFlag = BaseOperate.GetMainConfigPath() + "\\template\\Flag.ini";
            BaseOperate.GetPrivateProfileString("赋色图层", "图层名称", "", sbLayers, 256, strFlag);
            BaseOperate.GetPrivateProfileString("赋色图层", "关键字段", "", sbKeys, 256, strFlag);
            // Layer names and key fields are paired by index: the i-th key field belongs to the
            // i-th layer. An empty setting yields a single empty name.
            string[] arrLayers = sbLayers.ToString().Split(',');
            string[] arrKeys = sbKeys.ToString().Split(',');
            Map map = c.App.ActiveMapControl.ActiveMap;
            string strGroup = AlterCommonOper.GetTjNameByCalInfo(AlterCommonOper.GetCurSubjectCalInfo());
            foreach (string strLayer in arrLayers)
            {
                // The group layer is named from the current subject's calculation info and looked
                // up again for each layer, so a group created by an earlier append is found.
                GroupLayer grpLyr = BaseMapOper.bridadorMapGetGroupLayer(map, strGroup);
                MapLayer lyr = BaseMapOper.bridadorMapGetLayer(map, strLayer, false);
                // A configured layer found in the map but absent from the group is appended to the
                // group from its URL, so the group holds every configured layer before rendering.
                if (lyr != null && (grpLyr == null || BaseMapOper.bridadorMapGetLayer(grpLyr, strLayer) == null))
                {
                    BaseMapOper.bridadorAppendSFclsLyr(map, strGroup, lyr.URL, strLayer);
                }
            }
            string strOfficeConn = AlterCommonOper.GetOfficeConnStr();
            string strAdded = null;
            if (string.IsNullOrEmpty(strOfficeConn))
            {
                // With no government connection configured, the current connection string is
                // registered as an ACCESS source and kept in strAdded so finally deletes exactly
                // that row.
                strOfficeConn = strAdded = BaseGlobalOper.bridadorGetCurConnectionStr(null);
                ExecDc("INSERT INTO DC_OTHERDS ([类型], [连接串]) VALUES (@p0, @p1)", "ACCESS", strAdded);
            }
            try
            {
                // Fill colours are captured before rendering so each feature can be shown as
                // before→after.
                Dictionary<string, Dictionary<long, int>> dicBefore = arrLayers.ToDictionary(s => s, s => FillColors(s));
                ColorByState colorByState = new ColorByState();
                string strErr;
                if (!colorByState.ReadConfigInfo(out strErr))
                {
                    // This early return still passes through finally, so the temporary data source
                    // is removed.
                    return "读取赋色配置失败：" + strErr;
                }
                bool bOk = colorByState.StartGiveColor();
                List<string> lstLayers = new List<string>();
                for (int i = 0; i < arrLayers.Length; i++)
                {
                    SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(arrLayers[i]);
                    Dictionary<long, int> dicAfter = FillColors(arrLayers[i]);
                    lstLayers.Add(arrLayers[i] + " " + string.Join(" | ", dicAfter.Select(kv =>
                    {
                        // When there are fewer key fields than layers, the key shown is empty.
                        string strKey = i < arrKeys.Length ? sfcls.GetAtt(kv.Key).GetFldToStr(arrKeys[i]) : "";
                        // Each feature's registration is checked with its own query on the
                        // government connection.
                        return string.Format("{0}（{1}）填充色 {2}→{3}", strKey, IsRegistered(strOfficeConn, arrKeys[i], strKey) ? "已登记" : "未登记", dicBefore[arrLayers[i]][kv.Key], kv.Value);
                    })));
                }
                return string.Format("假色渲染{0}：{1}", bOk ? "完成" : "失败", string.Join("；", lstLayers));
            }
            finally
            {
                if (strAdded != null)
                {
                    ExecDc("DELETE FROM DC_OTHERDS WHERE [连接串] = @p0", strAdded);
                }
            }
        }

        /// <summary>
        /// 地图中图层strLayer各图元（对象号）的填充色号
        /// </summary>
        private static Dictionary<long, int> FillColors(string strLayer)
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strLayer);
            // A layer missing from the map gives an empty dictionary; otherwise each object ID
            // maps to the FillClr of its RegInfo.
            return sfcls == null ? new Dictionary<long, int>() : BaseClsOper.bridadorGetOidsByExp(sfcls).ToDictionary(l => l, l => ((RegInfo)sfcls.GetInfo(l)).FillClr);
        }

        /// <summary>
        /// 政务库的不动产登记主表 BDC_DJZB 中是否有字段strKeyFld为strKey的登记
        /// </summary>
        private static bool IsRegistered(string strConn, string strKeyFld, string strKey)
        {
            using (DbConnection conn = CBaseOleDb.CreateConnection(strConn))
            using (DbCommand cmd = conn.CreateCommand())
            {
                conn.Open();
                // The field name is placed in brackets in the SQL text while the key value is
                // bound as a positional ? parameter.
                cmd.CommandText = string.Format("SELECT COUNT(*) FROM BDC_DJZB WHERE [{0}] = ?", strKeyFld);
                DbParameter param = cmd.CreateParameter();
                param.Value = strKey;
                cmd.Parameters.Add(param);
                // Any count above zero means registered; the number of matching rows is not
                // reported.
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// 在数据中心库中以arrVals为参数@p0、@p1…执行SQL
        /// </summary>
        private static void ExecDc(string strSql, params string[] arrVals)
        {
            // The connection from DcDataBase.Open is used without calling Open here.
            using (SQLiteConnection conn = Bridador.BaseDC.DC.DcDataBase.Open())
            using (SQLiteCommand cmd = new SQLiteCommand(strSql, conn))
            {
                for (int i = 0; i < arrVals.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, arrVals[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }

        #endregion

        #region 变更属性一致性检查

        /// <summary>
        /// 如数据检查的检查项控件（DataChkItemUCtrl）执行检查方案中的变更属性一致性检查（CheckProperty.CheckPropertyConsistance），
        /// 返回检查工程的错误库中该项这次写下的记录（错误库留着此前各次检查的记录）
        /// </summary>
        private static string CheckPropertyItem()
        {
            DataChkItemUCtrl ctrl = DataChkItemTree.GetCheckTree();
            // The error database path comes from the check project's parameters of the current
            // check tree.
            string strErrDb = "Data Source=" + ctrl.CheckProject.m_chkPara.strErrDbPath;
            // The highest rowid before the run, 0 when the table is empty, marks where this run's
            // rows begin. With 120 rows before and 3 written, rowids 121–123 are returned.
            long lLastRow;
            using (SQLiteConnection conn = new SQLiteConnection(strErrDb))
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT IFNULL(MAX(rowid), 0) FROM 数据检查结果", conn))
            {
                conn.Open();
                lLastRow = Convert.ToInt64(cmd.ExecuteScalar());
            }
            // nRun is the count of executed items as returned by ChkSelNode; it is reported, not
            // checked.
            int nRun = ctrl.ChkSelNode(m_strPropertyGroup, m_strPropertyItem);
            DataTable dt = new DataTable();
            // Filtering by checkfun as well keeps rows of other items written during the same run
            // out of the result.
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter("SELECT tname, oid, tdemo FROM 数据检查结果 WHERE checkfun = @p0 AND rowid > @p1", strErrDb))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@p0", m_strPropertyItem);
                adapter.SelectCommand.Parameters.AddWithValue("@p1", lLastRow);
                adapter.Fill(dt);
            }
            return string.Format("{0}：执行{1}项，检查结果库中的记录{2}条：{3}", m_strPropertyItem, nRun, dt.Rows.Count,
                string.Join(" | ", dt.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray))));
        }

        #endregion
    }
}
