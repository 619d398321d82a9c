/*
 * Fills attribute fields of the 地类图斑 layer by intersecting it with other layers of the current map
 * and writing values from the overlapping features back onto each patch. On load, a configuration
 * XML supplies attribute types as checkable tree nodes; each node carries a table of linked layers
 * that are open in the map, and the grid edits that table in place. The 统赋 button rewrites values
 * and the 补赋 button fills blank ones; both pass a worker thread to FormProgress. The worker walks
 * the checked nodes and sends the 自然资源 node to a type-and-code path and every other node to a
 * single-field path. Each layer is overlaid into a temporary class, overlap rows are traced back
 * to patch OIDs through a 标识码-to-OID map built once by BackupOID, merged per patch and
 * batch-written, and the shared state (the 地类图斑 class, that map, the written-OID set and the
 * temporary database) is released when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Color = System.Drawing.Color;
using Field = MapGIS.GeoObjects.Att.Field;
using Fields = MapGIS.GeoObjects.Att.Fields;
using Font = System.Drawing.Font;
using Rectangle = System.Drawing.Rectangle;

namespace Bridador.Survey
{
    /// <summary>
    /// Dialog whose worker methods run on a thread handed to FormProgress while the dialog itself
    /// waits in ShowDialog; the workers read the tree nodes and the tables bound to the grid that
    /// the user edited beforehand.
    /// </summary>
    public class FrmUpdateDltbAtt : DevExpress.XtraEditors.XtraForm
    {
        public FrmUpdateDltbAtt()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 地类图斑 feature class, opened by the first button click that finds it null and kept for the
        /// dialog's lifetime; every overlay uses it as class A and every batch update writes into
        /// it.
        /// </summary>
        private SFeatureCls m_sfclsDltb = null;
        /// <summary>
        /// Set once BackupOID has filled m_dicKeyOid and never reset, so the 标识码-to-OID map is
        /// built only once per dialog and reused by all later runs and nodes.
        /// </summary>
        private bool m_bCopy = false;
        /// <summary>
        /// OIDs of patches written by UpdateBatZrzy in the current full run, with the OID as both
        /// key and value. Without multi-type mode UpdateZrzy skips any OID in here, so the first
        /// layer in table order that reaches a patch wins. Cleared at each button click and at the
        /// end of go_UpdateZRZY.
        /// </summary>
        private Dictionary<long, long> m_dicOidZrzy = new Dictionary<long, long>();
        /// <summary>
        /// Temporary database that holds the per-layer overlay results; opened by the first overlay
        /// and freed in FrmUpdateZRZY_FormClosed.
        /// </summary>
        private DataBase m_dataBaseTemp = null;
        /// <summary>
        /// Maps a patch's 标识码 text to its OID, filled by BackupOID. Overlay result rows carry 标识码
        /// but not the patch's OID, so this map is how each row is traced back to the patch to
        /// update; rows whose code is absent or maps to a non-positive OID are skipped.
        /// </summary>
        private Dictionary<string, long> m_dicKeyOid = new Dictionary<string, long>();
        /// <summary>
        /// Copy of the checkbox taken on the UI thread before each run starts; the worker reads
        /// this field instead of the control.
        /// </summary>
        private bool m_AllowMutiZRZY = true;

        /// <summary>
        /// Builds the single tree column, reads the configuration and closes the dialog if it can't
        /// be read. InitGridCtrl must come after InitializeXml because it styles grid columns by
        /// index, and those columns only exist once a table has been bound as the grid's data
        /// source.
        /// </summary>
        private void FrmUpdateZRZY_Load(object sender, EventArgs e)
        {
            gridViewZRZY.OptionsView.ShowGroupPanel = false;

            // Create columns.
            DevExpress.XtraTreeList.Columns.TreeListColumn colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            // The tree has one column bound to the Name field; the object array given to
            // AppendNode fills it with the Item's tType.
            colName.Name = "Name";
            colName.FieldName = "Name";
            colName.Caption = "属性";
            colName.Visible = true;           // Sets the column's visibility.
            colName.VisibleIndex = 1;
            colName.OptionsColumn.AllowMove = false;
            colName.OptionsColumn.AllowEdit = false;
            colName.OptionsColumn.AllowSize = true;
            colName.OptionsColumn.AllowSort = false;

            treeListAttType.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { colName });
            treeListAttType.OptionsMenu.EnableColumnMenu = false;

            // On failure InitializeXml has already shown its message, so the dialog just closes.
            if (!InitializeXml())
            {
                this.Close();
                return;
            }

            InitGridCtrl();
        }

        /// <summary>
        /// Turns each usable Root/AttType/Item element into a checkable top-level tree node whose
        /// Tag holds its description and a table of linked layers. Returns false, after a message,
        /// when the file is missing or fails to parse; an Item with no usable layers still gets a
        /// node with an empty table.
        /// </summary>
        private bool InitializeXml()
        {
            //获取已打开的图层名称
            var listLyr = new List<string>();
            // Names of the layers in the current map; configured layers that aren't loaded are
            // left out of the tables, so no run can refer to them.
            var list = new List<MapLayer>();
            BaseGisOper.BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(null), ref list); //获取地图中包含的所有地图图层
            foreach (var lyr in list)
            {
                listLyr.Add(lyr.Name);
            }

            // The configuration is a fixed file name under the directory returned by
            // BaseCfgOper.BridadorGetSubMainDirPath.
            var strXml = BaseCfgOper.BridadorGetSubMainDirPath() + @"\地类图斑属性赋值.xml";
            if (!File.Exists(strXml))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("地类图斑属性赋值配置不存在！");
                return false;
            }
            var doc = new XmlDocument();
            try
            {
                doc.Load(strXml);
            }
            catch
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("打开地类图斑属性赋值失败！");
                return false;
            }

            var nodes = doc.SelectNodes(@"Root/AttType/Item");
            if (nodes == null)
            {
                return false;
            }
            // These locals are reused across iterations. bUpdate and bSelect are reset per Item
            // but sm is not, so an Item without tSM keeps the description read for an earlier
            // Item.
            string attType = "";
            string bUpdate = "false";
            string sm = "";
            bool bSelect = false;
            //中间参数
            string bUpdateLyr = "false";
            bool bSelectLyr = false;
            string lyrName = "";
            string fldName = "";
            int iFirst = 0;
            foreach (XmlNode node in nodes)
            {
                bUpdate = "false";
                bSelect = false;
                var element = node as XmlElement;
                if (element == null)
                    continue;

                // Items lacking either tType or tUpdate are skipped entirely and get no tree node.
                if (element.Attributes["tType"] == null || element.Attributes["tUpdate"] == null)
                    continue;
                attType = element.Attributes["tType"].Value;
                bUpdate = element.Attributes["tUpdate"].Value;
                // TryParse accepts only true or false text, ignoring case; an empty or other
                // tUpdate leaves bSelect false, so the node starts unchecked.
                Boolean.TryParse(bUpdate, out bSelect);

                if (element.Attributes["tSM"] != null)
                    sm = element.Attributes["tSM"].Value;

                // A parent of -1 makes a top-level node; go_UpdateAtt and go_UpdateAttBf only walk
                // top-level nodes.
                var item = treeListAttType.AppendNode(new object[] { attType }, -1);
                if (bSelect)
                    item.CheckState = CheckState.Checked;
                else
                    item.CheckState = CheckState.Unchecked;

                //考虑到一级节点下可能有多个二级节点,这里使用DataTable保存不同的二级节点数据,数据格式为(选择,图层名称,赋值字段)
                AttClss clsAtt = new AttClss();
                clsAtt.m_strSm = sm;
                // Layer children are selected relative to the current Item, so each type lists
                // only its own layers.
                var nodesLyr = element.SelectNodes(@"layer");
                if (nodesLyr != null)
                {
                    foreach (XmlNode nodeLyr in nodesLyr)
                    {
                        bUpdateLyr = "false";
                        bSelectLyr = false;
                        var elementLyr = nodeLyr as XmlElement;
                        if (elementLyr == null)
                            continue;

                        // GetAttribute returns an empty string for an absent attribute, so a layer
                        // without tChName is dropped, while a missing tFldName gives an empty
                        // target field that UpdateQt and UpdateQtBf later ignore.
                        lyrName = elementLyr.GetAttribute("tChName");
                        bUpdateLyr = elementLyr.GetAttribute("tUpdate");
                        fldName = elementLyr.GetAttribute("tFldName");
                        if (string.IsNullOrEmpty(lyrName))
                            continue;

                        if (!listLyr.Contains(lyrName))
                            continue;

                        Boolean.TryParse(bUpdateLyr, out bSelectLyr);

                        // Each kept layer becomes one row of selection, layer name and target
                        // field; the grid edits these rows in place and the workers read the
                        // selection flag back from the same table.
                        DataRow row = clsAtt.m_dt.NewRow();
                        row["选择"] = bSelectLyr;
                        row["图层名称"] = lyrName;
                        row["赋值字段"] = fldName;
                        clsAtt.m_dt.Rows.Add(row);
                    }
                }

                //将DataTable作为节点的tag值
                item.Tag = clsAtt;

                // Only the first Item's table and description are shown at first; the others
                // appear when their node gets focus.
                if (iFirst == 0) //加载第一条记录
                {
                    gridCtrlZRZY.DataSource = clsAtt.m_dt;
                    txtSM.Text = clsAtt.m_strSm;
                }
                iFirst++;
            }

            // Check boxes are shown with the states set per node above; the workers act only on
            // nodes left in the Checked state.
            treeListAttType.OptionsView.ShowCheckBoxes = true;
            return true;
        }

        /// <summary>
        /// Styles the three grid columns by position: the first stays editable, the second and
        /// third are read-only with centered header and cell text. Column sorting and the column
        /// menu are turned off so the displayed rows keep the table order, which is the order the
        /// workers process them in.
        /// </summary>
        private void InitGridCtrl()
        {
            #region gridview

            gridViewZRZY.Columns[0].OptionsColumn.AllowMove = false;
            //选择的内容居中显示
            gridViewZRZY.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            gridViewZRZY.Columns[1].OptionsColumn.AllowMove = false;
            gridViewZRZY.Columns[1].OptionsColumn.AllowEdit = false;
            gridViewZRZY.Columns[1].OptionsColumn.ReadOnly = true;
            //选择的内容居中显示
            //说明Appearance.TextOptions.HAlignment这种方式设置水平居中无效
            gridViewZRZY.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridViewZRZY.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            gridViewZRZY.Columns[2].OptionsColumn.AllowMove = false;
            gridViewZRZY.Columns[2].OptionsColumn.AllowEdit = false;
            gridViewZRZY.Columns[2].OptionsColumn.ReadOnly = true;
            //选择的内容居中显示
            //说明Appearance.TextOptions.HAlignment这种方式设置水平居中无效
            gridViewZRZY.Columns[2].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridViewZRZY.Columns[2].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            gridViewZRZY.OptionsCustomization.AllowSort = false;
            gridViewZRZY.OptionsMenu.EnableColumnMenu = false;

            #endregion
        }

        /// <summary>
        /// Full assignment (统赋). Copies the checkbox, clears the per-run OID set, opens the 地类图斑
        /// class if needed, then passes a thread running go_UpdateAtt to FormProgress and shows
        /// that form modally; the completion message appears only after the progress dialog closes.
        /// </summary>
        private void btnUpdateAll_Click(object sender, EventArgs e)
        {
            //当选择赋值多个自然资源类型时，是否允许多个相同的也覆盖
            m_AllowMutiZRZY = checkEditAllowMutiZRZY.Checked;
            DebugTool.yDebugStrTime("开始地类图斑属性赋值。。。");

            m_dicOidZrzy.Clear();//属性赋值前清空

            // Without a current map nothing happens and the dialog stays open.
            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map == null)
                return;

            if (m_sfclsDltb == null)
            {
                //重新打开图层对象    一定要这样做，否则会把操作的图层关闭，重打开后，数据是重新加载的
                m_sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
                if (m_sfclsDltb == null)
                {
                    DebugTool.yDebugStrTime("打开地类图斑图层失败！");
                    return;
                }
            }

            Thread thread = new Thread(go_UpdateAtt);
            var frmProgress = new FormProgress("地类图斑属性统赋", thread);
            // Status text travels through the process environment variable ThreadStatus; the
            // workers overwrite it with the layer being processed.
            Environment.SetEnvironmentVariable("ThreadStatus", "属性统赋中，请稍候...");
            frmProgress.ShowDialog();

            DebugTool.yDebugStrTime("结束地类图斑属性赋值。。。");
            DevExpress.XtraEditors.XtraMessageBox.Show("属性统赋完成");
        }

        /// <summary>
        /// Worker for the full run: walks the top-level nodes in tree order and, for each checked
        /// node whose Tag is an AttClss, dispatches on its display text.
        /// </summary>
        private void go_UpdateAtt(object param)
        {
            var nodes = treeListAttType.Nodes;
            if (nodes == null)
                return;
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in nodes)
            {
                if (node.CheckState != CheckState.Checked) //只有选择属性种类的才赋值
                    continue;

                AttClss clsAtt = node.Tag as AttClss; //右边Gridview绑定的内容
                if (clsAtt == null)
                    continue;

                // The match is on the node's visible text, so only an Item whose tType is exactly
                // 自然资源 takes the type-and-code path; every other checked type writes into the
                // per-layer target fields.
                if (node.GetDisplayText(0) == "自然资源") //自然资源赋一次值
                {
                    go_UpdateZRZY(clsAtt.m_dt, m_AllowMutiZRZY);
                }
                else //其他类型赋多次值
                {
                    go_UpdateQt(clsAtt.m_dt);
                }
            }
        }

        //自然资源赋值
        private void go_UpdateZRZY(DataTable dt, bool bAllowMuti = false)
        {
            // Handles one node's layer table for the 自然资源类型 and 自然资源标识码 fields. Returns quietly
            // for a null or empty table.
            if (dt == null)
                return;

            int count = dt.Rows.Count;
            if (count <= 0)
                return;

            String strRow = "";
            Boolean bSelect = false;
            String strLyrName = "";//图层名称
            String strZrzyName = "";//自然资源类型  用于暂存相关类型

            //赋值自然资源类型  自然资源标识码  这两个字段必须存在，且外部必须预先判断字段长度
            var fldIndex1 = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "自然资源类型");
            var fldIndex3 = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "自然资源标识码");

            // In multi-type mode values are appended, so both target fields must exist and are
            // widened to a mask length of 255 when either is shorter; putting the changed
            // definitions back into Fields writes them to the class. Without multi-type mode no
            // field check is made here.
            if (bAllowMuti)
            {
                if (fldIndex1 < 0)
                {
                    DebugTool.yDebugStrTime(string.Format("缺少字段：{0}", "自然资源类型"));
                    return;
                }
                if (fldIndex3 < 0)
                {
                    DebugTool.yDebugStrTime(string.Format("缺少字段：{0}", "自然资源标识码"));
                    return;
                }

                var flds = m_sfclsDltb.Fields;
                var fld1 = flds.GetItem(fldIndex1);
                var fld3 = flds.GetItem(fldIndex3);
                if (fld1.MskLength < 255 || fld3.MskLength < 255)
                {
                    fld1.MskLength = 255;
                    fld3.MskLength = 255;
                    flds[fldIndex1] = fld1;
                    flds[fldIndex3] = fld3;
                    m_sfclsDltb.Fields = flds;
                }
            }

            // BackupOID runs once per dialog and fills m_dicKeyOid; a non-blank message means
            // failure and the whole node is abandoned before any field is touched.
            if (!m_bCopy)
            {
                var message = BaseSurveyOper.BackupOID(m_sfclsDltb, "标识码", ref m_dicKeyOid);
                if (!string.IsNullOrWhiteSpace(message))
                {
                    DebugTool.yDebugStrTime(string.Format("备份OID字段失败：{0}", message));
                    return;
                }
                m_bCopy = true;
            }

            // Both target fields are batch-set to an empty string through the class handle before
            // any layer is processed; go_UpdateZRZYBf has no such step, which is how the full run
            // differs from the fill run for these fields.
            CPlusOper.bridadorSFClsAttSetBat(m_sfclsDltb.Handle, (short) fldIndex1, "");
            CPlusOper.bridadorSFClsAttSetBat(m_sfclsDltb.Handle, (short) fldIndex3, "");

            DebugTool.yDebugStrTime("开始更新。。。");

            // Rows are handled in table order; without multi-type mode this order decides which
            // layer claims a patch first.
            for (int i = 0; i < count; i++)
            {
                Boolean.TryParse(dt.Rows[i]["选择"].ToString(), out bSelect);
                if (!bSelect)
                    continue;

                strLyrName = dt.Rows[i]["图层名称"].ToString();
                strZrzyName = "";
                // Maps the layer name to a two-letter type code, for example 森林资源 gives SE. A name
                // outside these eight cases leaves the code empty, and UpdateZrzy then returns
                // without doing anything for that row.
                switch (strLyrName)
                {
                    case "水流资源":
                        strZrzyName = "SL";
                        break;
                    case "森林资源":
                        strZrzyName = "SE";
                        break;
                    case "山岭资源":
                        strZrzyName = "SH";
                        break;
                    case "草原资源":
                        strZrzyName = "CY";
                        break;
                    case "荒地资源":
                        strZrzyName = "HD";
                        break;
                    case "滩涂资源":
                        strZrzyName = "TT";
                        break;
                    case "矿产资源":
                        strZrzyName = "KC";
                        break;
                    case "其他自然资源":
                        strZrzyName = "QT";
                        break;
                }
                strRow = string.Format("正在通过{0}图层赋值，请稍后...", strLyrName);
                Environment.SetEnvironmentVariable("ThreadStatus", strRow);
                UpdateZrzy(strLyrName, strZrzyName, bAllowMuti);
            }
            // Clearing here keeps the OIDs claimed by this node from blocking nodes processed
            // after it.
            m_dicOidZrzy.Clear();

            DebugTool.yDebugStrTime("结束更新。。。");
        }

        /// <summary>
        /// Overlays 地类图斑 with one natural-resource layer and writes the merged codes plus the type
        /// code into the matching patches. Returns without effect for an empty layer name or type
        /// code, a layer that won't open or has no features, or an overlay with no result.
        /// </summary>
        private void UpdateZrzy(string strLyrName, string strZrzllx, bool bAllowMuti = false)
        {
            if (string.IsNullOrEmpty(strLyrName) || string.IsNullOrEmpty(strZrzllx))
                return;

            var pFeatCls = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (pFeatCls == null)
            {
                DebugTool.yDebugStrTime(string.Format("打开{0}图层失败！", strLyrName));
                return;
            }
            if (pFeatCls.Count <= 0)
                return;

            //相交分析
            var spop = new SPOverlayOption();
            spop.OverlayType = OverlayType.Intersect;
            spop.AttOptType = OverlayAttOptType.UseClsA;
            spop.InfoOptType = OverlayInfoOptType.OnlyClsA;

            var spatial = new SpatialAnalysis();
            spatial.ShowBar = false;
            spatial.Tolerance = 0.001;

            //创建临时要素类
            if (m_dataBaseTemp == null)
                m_dataBaseTemp = DataBase.OpenTempDB();
            // Each overlay writes into a new region class named by a fresh GUID inside the shared
            // temporary database, so successive layers never collide; the class is closed and
            // disposed once the update ends.
            var result = new SFeatureCls(m_dataBaseTemp);
            result.Create(Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, null);

            //相交
            spatial.SP_OverLay(m_sfclsDltb, pFeatCls, result, spop);

            if (result.Count > 0)
            {
                Record att = null;
                long oid = 0;
                object objBSM = null;
                object objZrzy = null;
                long tBsm0 = 0;
                string str_zrzyValue = "";
                string str_Bsm = "";

                //实例化查询性条件
                var qdStat = new QueryDef();
                qdStat.CursorType = SetCursorType.enumStatic | SetCursorType.enumReadOnly;
                var rstStat = result.Select(qdStat);

                var dicOidValue = new Dictionary<long, string>(); //存储批量更新的数据
                var fldIndexDLTB = BaseGisOper.BaseFldOper.bridadorGetFieldNo(result, "标识码", false);
                // From each overlap row, 标识码 is the code looked up in m_dicKeyOid and 标识码0 is the
                // value written onto the patch.
                var fldIndexZRZY0 = BaseGisOper.BaseFldOper.bridadorGetFieldNo(result, "标识码0", false);

                try
                {
                    // A patch crossing several features of the layer yields several rows here, and
                    // their values are merged per patch OID below.
                    for (var bc = rstStat.MoveFirst(); bc && !rstStat.IsBOF && !rstStat.IsEOF; bc = rstStat.MoveNext())
                    {
                        att = rstStat.Att;

                        oid = rstStat.CurrentID;
                        if (oid <= 0)
                            continue;

                        objBSM = att.get_FldVal(fldIndexDLTB);
                        if (objBSM == null)
                            continue;
                        str_Bsm = objBSM.ToString();
                        if (!m_dicKeyOid.ContainsKey(str_Bsm))
                            continue;
                        tBsm0 = m_dicKeyOid[str_Bsm]; //上一种节点对应的图斑要素oid
                        if (tBsm0 <= 0)
                            continue;

                        // Without multi-type mode a patch already written by an earlier layer in
                        // this run is left alone.
                        if (!bAllowMuti && m_dicOidZrzy.ContainsKey(tBsm0))
                            continue;

                        objZrzy = att.get_FldVal(fldIndexZRZY0);
                        if (objZrzy == null)
                            continue;
                        str_zrzyValue = objZrzy.ToString();

                        //排除重复赋值
                        if (dicOidValue.ContainsKey(tBsm0))
                        {
                            // A further piece of a patch already collected: the stored string is
                            // split on the fullwidth comma, and the new value is appended when it
                            // is not among those entries. For example stored A1 plus new A2 gives
                            // A1，A2.
                            objZrzy = dicOidValue[tBsm0];
                            if (objZrzy != null)
                            {
                                var str_Zrzy1 = objZrzy.ToString();
                                var lstZrzy = new List<string>(str_Zrzy1.Split(new[] {"，"}, StringSplitOptions.RemoveEmptyEntries));
                                if (!lstZrzy.Contains(str_zrzyValue))
                                    str_zrzyValue = objZrzy.ToString() + @"，" + str_zrzyValue;
                            }

                            dicOidValue[tBsm0] = str_zrzyValue;
                        }
                        else
                            dicOidValue.Add(tBsm0, str_zrzyValue);
                    }

                    //批量修改地类图斑对应的自然资源标识码属性
                    var rect = pFeatCls.Range;
                    // The layer's extent is passed as the query rectangle, so the batch update
                    // only visits 地类图斑 patches in that area; of those, only OIDs present in
                    // dicOidValue are written.
                    UpdateBatZrzy(rect, strZrzllx, "自然资源标识码", dicOidValue, bAllowMuti);
                }
                catch (SystemException ex)
                {
                    // An exception while collecting or writing is logged and this layer is
                    // abandoned; the finally block still disposes the query and cursor.
                    DebugTool.yDebugStrTime(ex.Message);
                }
                finally
                {
                    dicOidValue.Clear();
                    dicOidValue = null;
                    qdStat.Dispose();
                    rstStat.Dispose();
                }
            }

            // These are released whether or not the overlay produced rows.
            spop.Dispose();
            spatial.Dispose();
            result.Close();
            result.Dispose();
        }

        /// <summary>
        /// Writes the collected codes and the type code into 地类图斑 in one buffered batch. For each
        /// patch in the rectangle with an entry in dicOidValue, 自然资源标识码 gets the merged code string
        /// and 自然资源类型 gets strZrzylx.
        /// </summary>
        private void UpdateBatZrzy(Rect rect, string strZrzylx, string strFldName, Dictionary<long, string> dicOidValue, bool bAllowMuti = false)
        {
            if (m_sfclsDltb == null || string.IsNullOrEmpty(strFldName) || string.IsNullOrEmpty(strZrzylx) || dicOidValue == null)
                return;
            if (dicOidValue.Count <= 0)
                return;

            //实例化查询性条件
            var qb = new QueryDef();
            qb.CursorType = SetCursorType.enumStatic | SetCursorType.enumReadOnly;
            if (rect != null)
                qb.SetRect(rect);

            var rst = m_sfclsDltb.Select(qb);
            if (rst == null || rst.Count < 0)
                return;

            //更新内容
            long oid = 0;
            Record att = null;
            string tag = null;
            var fldIndex = BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, strFldName);
            var fldIndex1 = BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "自然资源类型");
            //生成批量更新要素实例
            var flds = new short[2];
            flds[0] = (short) fldIndex;
            flds[1] = (short) fldIndex1; //多类型情况

            var ub = m_sfclsDltb.BatUpdateAtt(flds);
            //遍历需要更新的地类图斑
            for (var bc = rst.MoveFirst(); bc && !rst.IsBOF && !rst.IsEOF; bc = rst.MoveNext())
            {
                oid = rst.CurrentID;
                att = rst.Att;
                if (oid < 0 || att == null)
                    continue;
                if (!dicOidValue.TryGetValue(oid, out tag))
                    continue;

                string strLx = strZrzylx;
                // In multi-type mode non-blank current values are kept and the new ones appended
                // after a fullwidth semicolon. For example type SL with new SE becomes SL；SE, and
                // code X1 with new X2，X3 becomes X1；X2，X3, so semicolons separate layers and
                // commas separate pieces from one layer.
                if (bAllowMuti)
                {
                    string tmpStr1 = att.GetFldToStr(fldIndex1);//自然资源类型
                    string tmpStr = att.GetFldToStr(fldIndex);//自然资源标识码
                    if (tmpStr1 != null && tmpStr1.Trim() != "")
                        strLx = tmpStr1 + "；" + strZrzylx;
                    if (tmpStr != null && tmpStr.Trim() != "")
                        tag = tmpStr + "；" + tag;
                }

                object[] arrNewValue = new object[2];
                arrNewValue[0] = tag;
                arrNewValue[1] = strLx;
                // Rows are only buffered in ub; the class is written by FlushBuff after the loop.
                ub.AddRow(oid, arrNewValue);
                // Recording the OID is what lets UpdateZrzy skip this patch for later layers when
                // multi-type mode is off.
                m_dicOidZrzy[oid] = oid;
            }

            var blResult = ub.FlushBuff();

            rst.Detach();
            rst.Dispose();
            ub.Dispose();
            qb.Dispose();

            rst.Dispose();
        }

        /// <summary>
        /// Full run for a non-resource node: for each selected row, copies values from that layer
        /// into the row's target field of 地类图斑. It shares the one-time backup with the
        /// natural-resource path and blanks no field first.
        /// </summary>
        private void go_UpdateQt(DataTable dt)
        {
            if (dt == null)
                return;

            int count = dt.Rows.Count;
            if (count <= 0)
                return;

            String strRow = "";
            Boolean bSelect = false;
            String strLyrName = "";//图层名称
            String strFldName = "";//赋值

            // m_bCopy is shared with the natural-resource path, so whichever node runs first
            // builds the map.
            if (!m_bCopy)
            {
                var message = BaseSurveyOper.BackupOID(m_sfclsDltb, "标识码", ref m_dicKeyOid);
                if (!string.IsNullOrWhiteSpace(message))
                {
                    DebugTool.yDebugStrTime(string.Format("备份OID字段失败：{0}", message));
                    return;
                }
                m_bCopy = true;
            }

            DebugTool.yDebugStrTime("开始更新。。。");

            for (int i = 0; i < count; i++)
            {
                Boolean.TryParse(dt.Rows[i]["选择"].ToString(), out bSelect);
                if (!bSelect)
                    continue;

                strLyrName = dt.Rows[i]["图层名称"].ToString();
                // An empty 赋值字段 makes UpdateQt return without overlaying that layer.
                strFldName = dt.Rows[i]["赋值字段"].ToString();

                strRow = string.Format("正在通过{0}图层赋值，请稍后...", strLyrName);
                Environment.SetEnvironmentVariable("ThreadStatus", strRow);
                UpdateQt(strLyrName, strFldName);
            }

            DebugTool.yDebugStrTime("结束更新。。。");
        }

        /// <summary>
        /// Same overlay, OID lookup and comma merge as UpdateZrzy, but the merged 标识码0 values go
        /// into strFldName and no type code is involved. Patches recorded in m_dicOidZrzy are
        /// skipped whatever the checkbox says.
        /// </summary>
        private void UpdateQt(string strLyrName, string strFldName)
        {
            if (string.IsNullOrEmpty(strLyrName) || string.IsNullOrEmpty(strFldName))
                return;

            var pFeatCls = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (pFeatCls == null)
            {
                DebugTool.yDebugStrTime(string.Format("打开{0}图层失败！", strLyrName));
                return;
            }
            if (pFeatCls.Count <= 0)
                return;

            //相交分析
            var spop = new SPOverlayOption();
            spop.OverlayType = OverlayType.Intersect;
            spop.AttOptType = OverlayAttOptType.UseClsA;
            spop.InfoOptType = OverlayInfoOptType.OnlyClsA;

            var spatial = new SpatialAnalysis();
            spatial.ShowBar = false;
            spatial.Tolerance = 0.001;

            //创建临时要素类
            if (m_dataBaseTemp == null)
                m_dataBaseTemp = DataBase.OpenTempDB();
            var result = new SFeatureCls(m_dataBaseTemp);
            result.Create(Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, null);

            //相交
            spatial.SP_OverLay(m_sfclsDltb, pFeatCls, result, spop);

            if (result.Count > 0)
            {
                Record att = null;
                long oid = 0;
                object objBSM = null;
                object objFld = null;
                long tBsm0 = 0;
                string str_zrzyValue = "";
                string str_Bsm = "";

                //实例化查询性条件
                var qdStat = new QueryDef();
                qdStat.CursorType = SetCursorType.enumStatic | SetCursorType.enumReadOnly;
                var rstStat = result.Select(qdStat);

                var dicOidValue = new Dictionary<long, string>(); //存储批量更新的数据
                var fldIndexDLTB = BaseGisOper.BaseFldOper.bridadorGetFieldNo(result, "标识码", false);
                var fldIndexZRZY0 = BaseGisOper.BaseFldOper.bridadorGetFieldNo(result, "标识码0", false);

                try
                {
                    for (var bc = rstStat.MoveFirst(); bc && !rstStat.IsBOF && !rstStat.IsEOF; bc = rstStat.MoveNext())
                    {
                        att = rstStat.Att;

                        oid = rstStat.CurrentID;
                        if (oid <= 0)
                            continue;

                        objBSM = att.get_FldVal(fldIndexDLTB);
                        if (objBSM == null)
                            continue;
                        str_Bsm = objBSM.ToString();
                        if (!m_dicKeyOid.ContainsKey(str_Bsm))
                            continue;
                        tBsm0 = m_dicKeyOid[str_Bsm]; //上一种节点对应的图斑要素oid
                        if (tBsm0 <= 0)
                            continue;

                        if (m_dicOidZrzy.ContainsKey(tBsm0))
                            continue;

                        objFld = att.get_FldVal(fldIndexZRZY0);
                        if (objFld == null)
                            continue;
                        str_zrzyValue = objFld.ToString();

                        //排除重复赋值
                        if (dicOidValue.ContainsKey(tBsm0))
                        {
                            objFld = dicOidValue[tBsm0];
                            if (objFld != null)
                            {
                                var str_Fld = objFld.ToString();
                                var lstZrzy = new List<string>(str_Fld.Split(new[] {"，"}, StringSplitOptions.RemoveEmptyEntries));
                                if (!lstZrzy.Contains(str_zrzyValue))
                                    str_zrzyValue = objFld.ToString() + @"，" + str_zrzyValue;
                            }

                            dicOidValue[tBsm0] = str_zrzyValue;
                        }
                        else
                            dicOidValue.Add(tBsm0, str_zrzyValue);
                    }

                    //批量修改地类图斑对应的属性
                    var rect = pFeatCls.Range;
                    UpdateBatQt(rect, strFldName, dicOidValue);
                }
                catch (SystemException ex)
                {
                    DebugTool.yDebugStrTime(ex.Message);
                }
                finally
                {
                    dicOidValue.Clear();
                    dicOidValue = null;
                    qdStat.Dispose();
                    rstStat.Dispose();
                }
            }

            spop.Dispose();
            spatial.Dispose();
            result.Close();
            result.Dispose();
        }

        /// <summary>
        /// Batch-writes the merged strings into the single field strFldName for each patch in the
        /// rectangle that has an entry; unlike UpdateBatZrzy it replaces the current value and
        /// records nothing in m_dicOidZrzy.
        /// </summary>
        private void UpdateBatQt(Rect rect, string strFldName, Dictionary<long, string> dicOidValue)
        {
            if (m_sfclsDltb == null || string.IsNullOrEmpty(strFldName) || dicOidValue == null)
                return;
            if (dicOidValue.Count <= 0)
                return;

            //实例化查询性条件
            var qb = new QueryDef();
            qb.CursorType = SetCursorType.enumStatic | SetCursorType.enumReadOnly;
            if (rect != null)
                qb.SetRect(rect);

            var rst = m_sfclsDltb.Select(qb);
            if (rst == null || rst.Count < 0)
                return;

            long oid = 0;
            string tag = null;
            //更新内容
            var fldIndex = BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, strFldName);
            //生成批量更新要素实例
            var flds = new short[1];
            flds[0] = (short) fldIndex;

            var ub = m_sfclsDltb.BatUpdateAtt(flds);
            //遍历需要更新的地类图斑
            for (var bc = rst.MoveFirst(); bc && !rst.IsBOF && !rst.IsEOF; bc = rst.MoveNext())
            {
                oid = rst.CurrentID;

                if (oid < 0)
                    continue;

                if (!dicOidValue.TryGetValue(oid, out tag))
                    continue;

                object[] arrNewValue = new object[1];
                arrNewValue[0] = tag;
                ub.AddRow(oid, arrNewValue);
            }

            var blResult = ub.FlushBuff();

            rst.Detach();
            rst.Dispose();
            ub.Dispose();
        }

        /// <summary>
        /// Fill run (补赋). Same setup as btnUpdateAll_Click, but its worker does not blank fields
        /// first and leaves patches that already hold a value, except that in multi-type mode
        /// natural-resource values are appended to.
        /// </summary>
        private void btnUpdateSingle_Click(object sender, EventArgs e)
        {
            //当选择赋值多个自然资源类型时，是否允许多个相同的也覆盖
            m_AllowMutiZRZY = checkEditAllowMutiZRZY.Checked;

            m_dicOidZrzy.Clear();//属性赋值前清空

            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map == null)
                return;

            if (m_sfclsDltb == null)
            {
                //重新打开图层对象    一定要这样做，否则会把操作的图层关闭，重打开后，数据是重新加载的
                m_sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
                if (m_sfclsDltb == null)
                {
                    DebugTool.yDebugStrTime("打开地类图斑图层失败！");
                    return;
                }
            }

            Thread thread = new Thread(go_UpdateAttBf);
            var frmProgress = new FormProgress("地类图斑属性补赋", thread);
            Environment.SetEnvironmentVariable("ThreadStatus", "属性补赋中，请稍后...");
            frmProgress.ShowDialog();

            DevExpress.XtraEditors.XtraMessageBox.Show("属性补赋完成");
        }

        /// <summary>
        /// Worker for the fill run; dispatches checked nodes exactly like go_UpdateAtt but to the
        /// fill-mode methods.
        /// </summary>
        private void go_UpdateAttBf(object param)
        {
            var nodes = treeListAttType.Nodes;
            if (nodes == null)
                return;
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in nodes)
            {
                if (node.CheckState != CheckState.Checked) //只有选择属性种类的才赋值
                    continue;

                AttClss clsAtt = node.Tag as AttClss; //右边Gridview绑定的内容
                if (clsAtt == null)
                    continue;

                if (node.GetDisplayText(0) == "自然资源") //自然资源赋一次值
                {
                    go_UpdateZRZYBf(clsAtt.m_dt, m_AllowMutiZRZY);
                }
                else //其他类型赋多次值
                {
                    go_UpdateQtBf(clsAtt.m_dt);
                }
            }
        }


        //自然资源赋值
        private void go_UpdateZRZYBf(DataTable dt, bool bAllowMuti = false)
        {
            // Fill-mode counterpart of go_UpdateZRZY with the same field checks, widening and
            // one-time backup, but without batch-blanking the two fields, so existing values stay
            // in place, and without clearing m_dicOidZrzy at the end.
            if (dt == null)
                return;

            int count = dt.Rows.Count;
            if (count <= 0)
                return;

            String strRow = "";
            Boolean bSelect = false;
            String strLyrName = "";//图层名称
            String strZrzyName = "";//自然资源类型  用于暂存相关类型

            //赋值自然资源类型  自然资源标识码  这两个字段必须存在，且外部必须预先判断字段长度
            var fldIndex1 = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "自然资源类型");
            var fldIndex3 = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "自然资源标识码");

            if (bAllowMuti)
            {
                if (fldIndex1 < 0)
                {
                    DebugTool.yDebugStrTime(string.Format("缺少字段：{0}", "自然资源类型"));
                    return;
                }
                if (fldIndex3 < 0)
                {
                    DebugTool.yDebugStrTime(string.Format("缺少字段：{0}", "自然资源标识码"));
                    return;
                }

                var flds = m_sfclsDltb.Fields;
                var fld1 = flds.GetItem(fldIndex1);
                var fld3 = flds.GetItem(fldIndex3);
                if (fld1.MskLength < 255 || fld3.MskLength < 255)
                {
                    fld1.MskLength = 255;
                    fld3.MskLength = 255;
                    flds[fldIndex1] = fld1;
                    flds[fldIndex3] = fld3;
                    m_sfclsDltb.Fields = flds;
                }
            }

            if (!m_bCopy)
            {
                var message = BaseSurveyOper.BackupOID(m_sfclsDltb, "标识码", ref m_dicKeyOid);
                if (!string.IsNullOrWhiteSpace(message))
                {
                    DebugTool.yDebugStrTime(string.Format("备份OID字段失败：{0}", message));
                    return;
                }
                m_bCopy = true;
            }

            DebugTool.yDebugStrTime("开始更新。。。");

            for (int i = 0; i < count; i++)
            {
                Boolean.TryParse(dt.Rows[i]["选择"].ToString(), out bSelect);
                if (!bSelect)
                    continue;

                strLyrName = dt.Rows[i]["图层名称"].ToString();
                strZrzyName = "";
                // Same eight layer names and codes as in go_UpdateZRZY; a layer outside them gets
                // an empty code and is skipped by UpdateZrzyBf.
                switch (strLyrName)
                {
                    case "水流资源":
                        strZrzyName = "SL";
                        break;
                    case "森林资源":
                        strZrzyName = "SE";
                        break;
                    case "山岭资源":
                        strZrzyName = "SH";
                        break;
                    case "草原资源":
                        strZrzyName = "CY";
                        break;
                    case "荒地资源":
                        strZrzyName = "HD";
                        break;
                    case "滩涂资源":
                        strZrzyName = "TT";
                        break;
                    case "矿产资源":
                        strZrzyName = "KC";
                        break;
                    case "其他自然资源":
                        strZrzyName = "QT";
                        break;
                }
                strRow = string.Format("正在通过{0}图层赋值，请稍后...", strLyrName);
                Environment.SetEnvironmentVariable("ThreadStatus", strRow);
                UpdateZrzyBf(strLyrName, strZrzyName, bAllowMuti);
            }

            DebugTool.yDebugStrTime("结束更新。。。");
        }

        /// <summary>
        /// Fill-mode overlay for one natural-resource layer. Besides 标识码 and 标识码0 it reads each
        /// overlap row's 自然资源类型 to tell whether the patch already has a type.
        /// </summary>
        private void UpdateZrzyBf(string strLyrName, string strZrzllx, bool bAllowMuti = false)
        {
            if (string.IsNullOrEmpty(strLyrName) || string.IsNullOrEmpty(strZrzllx))
                return;

            var pFeatCls = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (pFeatCls == null)
            {
                DebugTool.yDebugStrTime(string.Format("打开{0}图层失败！", strLyrName));
                return;
            }
            if (pFeatCls.Count <= 0)
                return;

            //相交分析
            var spop = new SPOverlayOption();
            spop.OverlayType = OverlayType.Intersect;
            spop.AttOptType = OverlayAttOptType.UseClsA;
            spop.InfoOptType = OverlayInfoOptType.OnlyClsA;

            var spatial = new SpatialAnalysis();
            spatial.ShowBar = false;
            spatial.Tolerance = 0.001;

            //创建临时要素类
            if (m_dataBaseTemp == null)
                m_dataBaseTemp = DataBase.OpenTempDB();
            var result = new SFeatureCls(m_dataBaseTemp);
            result.Create(Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, null);

            //相交
            spatial.SP_OverLay(m_sfclsDltb, pFeatCls, result, spop);

            if (result.Count > 0)
            {
                Record att = null;
                long oid = 0;
                object objBSM = null;
                object objZrz = null;
                object objZrzy = null;
                long tBsm0 = 0;
                string str_zrzyValue = "";
                string str_Bsm = "";

                //实例化查询性条件
                var qdStat = new QueryDef();
                qdStat.CursorType = SetCursorType.enumStatic | SetCursorType.enumReadOnly;
                var rstStat = result.Select(qdStat);

                var dicOidValue = new Dictionary<long, string>(); //存储批量更新的数据
                var fldIndexDLTB = BaseGisOper.BaseFldOper.bridadorGetFieldNo(result, "标识码", false);
                var fldIndexZRZY0 = BaseGisOper.BaseFldOper.bridadorGetFieldNo(result, "标识码0", false);
                var fldIndexZRZY1 = BaseGisOper.BaseFldOper.bridadorGetFieldNo(result, "自然资源类型", false);

                try
                {
                    for (var bc = rstStat.MoveFirst(); bc && !rstStat.IsBOF && !rstStat.IsEOF; bc = rstStat.MoveNext())
                    {
                        att = rstStat.Att;

                        oid = rstStat.CurrentID;
                        if (oid <= 0)
                            continue;

                        objBSM = att.get_FldVal(fldIndexDLTB);
                        if (objBSM == null)
                            continue;
                        str_Bsm = objBSM.ToString();
                        if (!m_dicKeyOid.ContainsKey(str_Bsm))
                            continue;
                        tBsm0 = m_dicKeyOid[str_Bsm]; //上一种节点对应的图斑要素oid
                        if (tBsm0 <= 0)
                            continue;

                        // A null type counts as empty. Without multi-type mode a patch that
                        // already has a type is skipped, so only blank patches are filled; in
                        // multi-type mode such patches still go through and UpdateBatZrzyBf
                        // appends to them.
                        objZrzy = att.get_FldVal(fldIndexZRZY1);
                        if (objZrzy == null)
                            objZrzy = "";
                        if (!string.IsNullOrEmpty(objZrzy.ToString()) && !m_dicOidZrzy.ContainsKey(tBsm0) && !bAllowMuti)
                            continue;

                        if (!bAllowMuti && m_dicOidZrzy.ContainsKey(tBsm0))
                            continue;

                        objZrz = att.get_FldVal(fldIndexZRZY0);
                        if (objZrz == null)
                            continue;
                        str_zrzyValue = objZrz.ToString();

                        //排除重复赋值
                        if (dicOidValue.ContainsKey(tBsm0))
                        {
                            // Same comma merge as in UpdateZrzy for a further piece of the same
                            // patch.
                            objZrzy = dicOidValue[tBsm0];
                            if (objZrzy != null)
                            {
                                var str_Zrzy1 = objZrzy.ToString();
                                var lstZrzy = new List<string>(str_Zrzy1.Split(new[] { "，" }, StringSplitOptions.RemoveEmptyEntries));
                                if (!lstZrzy.Contains(str_zrzyValue))
                                    str_zrzyValue = objZrzy.ToString() + "，" + str_zrzyValue;
                            }

                            dicOidValue[tBsm0] = str_zrzyValue;
                        }
                        else
                            dicOidValue.Add(tBsm0, str_zrzyValue);
                    }

                    //批量修改地类图斑对应的自然资源标识码属性
                    var rect = pFeatCls.Range;
                    // As in the full run, the layer's extent bounds the query over 地类图斑.
                    UpdateBatZrzyBf(rect, strZrzllx, "自然资源标识码", dicOidValue, bAllowMuti);
                }
                catch (SystemException ex)
                {
                    DebugTool.yDebugStrTime(ex.Message);
                }
                finally
                {
                    dicOidValue.Clear();
                    dicOidValue = null;
                    qdStat.Dispose();
                    rstStat.Dispose();
                }
            }

            spop.Dispose();
            spatial.Dispose();
            result.Close();
            result.Dispose();
        }

        /// <summary>
        /// Fill-mode counterpart of UpdateBatZrzy with the same field order and semicolon appending
        /// in multi-type mode, but it records no written OIDs.
        /// </summary>
        private void UpdateBatZrzyBf(Rect rect, string strZrzylx, string strFldName, Dictionary<long, string> dicOidValue, bool bAllowMuti = false)
        {
            if (m_sfclsDltb == null || string.IsNullOrEmpty(strFldName) || string.IsNullOrEmpty(strZrzylx) || dicOidValue == null)
                return;
            if (dicOidValue.Count <= 0)
                return;

            //实例化查询性条件
            var qb = new QueryDef();
            qb.CursorType = SetCursorType.enumStatic | SetCursorType.enumReadOnly;
            if (rect != null)
                qb.SetRect(rect);

            var rst = m_sfclsDltb.Select(qb);
            if (rst == null || rst.Count < 0)
                return;

            //更新内容
            long oid = 0;
            Record att = null;
            string tag = null;
            var fldIndex = BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, strFldName);//自然资源标识码
            var fldIndex1 = BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "自然资源类型");//自然资源类型

            //生成批量更新要素实例
            var flds = new short[2];
            flds[0] = (short)fldIndex;
            flds[1] = (short)fldIndex1;

            var ub = m_sfclsDltb.BatUpdateAtt(flds);
            //遍历需要更新的地类图斑
            for (var bc = rst.MoveFirst(); bc && !rst.IsBOF && !rst.IsEOF; bc = rst.MoveNext())
            {
                oid = rst.CurrentID;
                att = rst.Att;
                if (oid < 0 || att == null)
                    continue;
                if (!dicOidValue.TryGetValue(oid, out tag))
                    continue;

                string strLx = strZrzylx;
                if (bAllowMuti)
                {
                    string tmpStr1 = att.GetFldToStr(fldIndex1);//自然资源类型
                    string tmpStr = att.GetFldToStr(fldIndex);//自然资源标识码
                    if (tmpStr1 != null && tmpStr1.Trim() != "")
                        strLx = tmpStr1 + "；" + strZrzylx;
                    if (tmpStr != null && tmpStr.Trim() != "")
                        tag = tmpStr + "；" + tag;
                }

                object[] arrNewValue = new object[2];
                arrNewValue[0] = tag;
                arrNewValue[1] = strLx;
                ub.AddRow(oid, arrNewValue);
            }

            var blResult = ub.FlushBuff();

            rst.Detach();
            rst.Dispose();
            ub.Dispose();
        }

        /// <summary>
        /// Fill-mode counterpart of go_UpdateQt: the same one-time backup and per-row loop, each
        /// selected row going to UpdateQtBf.
        /// </summary>
        private void go_UpdateQtBf(DataTable dt)
        {
            if (dt == null)
                return;

            int count = dt.Rows.Count;
            if (count <= 0)
                return;

            String strRow = "";
            Boolean bSelect = false;
            String strLyrName = "";//图层名称
            String strFldName = "";//赋值

            if (!m_bCopy)
            {
                var message = BaseSurveyOper.BackupOID(m_sfclsDltb, "标识码", ref m_dicKeyOid);
                if (!string.IsNullOrWhiteSpace(message))
                {
                    DebugTool.yDebugStrTime(string.Format("备份OID字段失败：{0}", message));
                    return;
                }
                m_bCopy = true;
            }

            DebugTool.yDebugStrTime("开始更新。。。");

            for (int i = 0; i < count; i++)
            {
                Boolean.TryParse(dt.Rows[i]["选择"].ToString(), out bSelect);
                if (!bSelect)
                    continue;

                strLyrName = dt.Rows[i]["图层名称"].ToString();
                strFldName = dt.Rows[i]["赋值字段"].ToString();

                strRow = string.Format("正在通过{0}图层赋值，请稍后...", strLyrName);
                Environment.SetEnvironmentVariable("ThreadStatus", strRow);
                UpdateQtBf(strLyrName, strFldName);
            }

            DebugTool.yDebugStrTime("结束更新。。。");
        }

        /// <summary>
        /// Overlays one layer and fills strFldName only on patches where that field is still empty;
        /// the overlay, OID lookup and merge match UpdateQt.
        /// </summary>
        private void UpdateQtBf(string strLyrName, string strFldName)
        {
            if (string.IsNullOrEmpty(strLyrName) || string.IsNullOrEmpty(strFldName))
                return;

            var pFeatCls = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (pFeatCls == null)
            {
                DebugTool.yDebugStrTime(string.Format("打开{0}图层失败！", strLyrName));
                return;
            }
            if (pFeatCls.Count <= 0)
                return;

            //相交分析
            var spop = new SPOverlayOption();
            spop.OverlayType = OverlayType.Intersect;
            spop.AttOptType = OverlayAttOptType.UseClsA;
            spop.InfoOptType = OverlayInfoOptType.OnlyClsA;

            var spatial = new SpatialAnalysis();
            spatial.ShowBar = false;
            spatial.Tolerance = 0.001;

            //创建临时要素类
            if (m_dataBaseTemp == null)
                m_dataBaseTemp = DataBase.OpenTempDB();
            var result = new SFeatureCls(m_dataBaseTemp);
            result.Create(Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, null);

            //相交
            spatial.SP_OverLay(m_sfclsDltb, pFeatCls, result, spop);

            if (result.Count > 0)
            {
                Record att = null;
                long oid = 0;
                object objBSM = null;
                object objFld = null;
                object objZrzy = null;
                long tBsm0 = 0;
                string str_zrzyValue = "";
                string str_Bsm = "";

                //实例化查询性条件
                var qdStat = new QueryDef();
                qdStat.CursorType = SetCursorType.enumStatic | SetCursorType.enumReadOnly;
                var rstStat = result.Select(qdStat);

                var dicOidValue = new Dictionary<long, string>(); //存储批量更新的数据
                // strFldName is read from the overlay result to check the patch's current value in
                // that field.
                var fldIndexFld = BaseGisOper.BaseFldOper.bridadorGetFieldNo(result, strFldName, false);
                var fldIndexDLTB = BaseGisOper.BaseFldOper.bridadorGetFieldNo(result, "标识码", false);
                var fldIndexZRZY0 = BaseGisOper.BaseFldOper.bridadorGetFieldNo(result, "标识码0", false);

                try
                {
                    for (var bc = rstStat.MoveFirst(); bc && !rstStat.IsBOF && !rstStat.IsEOF; bc = rstStat.MoveNext())
                    {
                        att = rstStat.Att;

                        oid = rstStat.CurrentID;
                        if (oid <= 0)
                            continue;

                        objBSM = att.get_FldVal(fldIndexDLTB);
                        if (objBSM == null)
                            continue;
                        str_Bsm = objBSM.ToString();
                        if (!m_dicKeyOid.ContainsKey(str_Bsm))
                            continue;
                        tBsm0 = m_dicKeyOid[str_Bsm]; //上一种节点对应的图斑要素oid
                        if (tBsm0 <= 0)
                            continue;

                        objFld = att.get_FldVal(fldIndexFld);
                        if (objFld == null)
                            objFld = "";
                        // Only a null or empty current value gets filled; a row whose target field
                        // already holds text is skipped. For example a patch with an empty field
                        // and pieces P1 and P2 ends up with P1，P2.
                        if (!string.IsNullOrEmpty(objFld.ToString()))
                            continue;

                        if (m_dicOidZrzy.ContainsKey(tBsm0))
                            continue;

                        objZrzy = att.get_FldVal(fldIndexZRZY0);
                        if (objZrzy == null)
                            continue;
                        str_zrzyValue = objZrzy.ToString();

                        //排除重复赋值
                        if (dicOidValue.ContainsKey(tBsm0))
                        {
                            objZrzy = dicOidValue[tBsm0];
                            if (objZrzy != null)
                            {
                                var str_Zrzy1 = objZrzy.ToString();
                                var lstZrzy = new List<string>(str_Zrzy1.Split(new[] { "，" }, StringSplitOptions.RemoveEmptyEntries));
                                if (!lstZrzy.Contains(str_zrzyValue))
                                    str_zrzyValue = objZrzy.ToString() + "，" + str_zrzyValue;
                            }

                            dicOidValue[tBsm0] = str_zrzyValue;
                        }
                        else
                            dicOidValue.Add(tBsm0, str_zrzyValue);
                    }

                    //批量修改地类图斑对应的属性
                    var rect = pFeatCls.Range;
                    UpdateBatQtBf(rect, strFldName, dicOidValue);
                }
                catch (SystemException ex)
                {
                    DebugTool.yDebugStrTime(ex.Message);
                }
                finally
                {
                    dicOidValue.Clear();
                    dicOidValue = null;
                    qdStat.Dispose();
                    rstStat.Dispose();
                }
            }

            spop.Dispose();
            spatial.Dispose();
            result.Close();
            result.Dispose();
        }

        /// <summary>
        /// Writes the merged values into strFldName for patches in the rectangle that have an
        /// entry, replacing the empty value found during collection.
        /// </summary>
        private void UpdateBatQtBf(Rect rect, string strFldName, Dictionary<long, string> dicOidValue)
        {
            if (m_sfclsDltb == null || string.IsNullOrEmpty(strFldName) || dicOidValue == null)
                return;
            if (dicOidValue.Count <= 0)
                return;

            //实例化查询性条件
            var qb = new QueryDef();
            qb.CursorType = SetCursorType.enumStatic | SetCursorType.enumReadOnly;
            if (rect != null)
                qb.SetRect(rect);

            var rst = m_sfclsDltb.Select(qb);
            if (rst == null || rst.Count < 0)
                return;

            //更新内容
            long oid = 0;
            var fldIndex = BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, strFldName);

            //生成批量更新要素实例
            var flds = new short[1];
            flds[0] = (short)fldIndex;

            var ub = m_sfclsDltb.BatUpdateAtt(flds);
            //遍历需要更新的地类图斑
            for (var bc = rst.MoveFirst(); bc && !rst.IsBOF && !rst.IsEOF; bc = rst.MoveNext())
            {
                oid = rst.CurrentID;

                if (oid < 0)
                    continue;
                if (!dicOidValue.ContainsKey(oid))
                    continue;

                object[] arrNewValue = new object[1];
                arrNewValue[0] = dicOidValue[oid];
                ub.AddRow(oid, arrNewValue);
            }

            var blResult = ub.FlushBuff();

            rst.Detach();
            rst.Dispose();
            ub.Dispose();
        }

        /// <summary>
        /// Closing raises FormClosed, whose handler releases the shared state.
        /// </summary>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clears and drops both dictionaries and frees the temporary database if an overlay ever
        /// opened it.
        /// </summary>
        private void FrmUpdateZRZY_FormClosed(object sender, FormClosedEventArgs e)
        {

            this.m_dicKeyOid.Clear();
            this.m_dicOidZrzy.Clear();
            m_dicKeyOid = null;
            m_dicOidZrzy = null;
            if (this.m_dataBaseTemp != null)
                DataBase.FreeTempDB(m_dataBaseTemp);
        }


        /// <summary>
        /// Shows the focused node's layer table and description; a node without an AttClss tag
        /// leaves the display as it was. Grid edits go straight into that node's table, which the
        /// workers read later.
        /// </summary>
        private void treeListAttType_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            var node = e.Node;
            if (node == null)
                return;

            AttClss clsAtt = node.Tag as AttClss;
            if (clsAtt == null)
                return;

            gridCtrlZRZY.DataSource = clsAtt.m_dt;
            txtSM.Text = clsAtt.m_strSm;
        }

        /// <summary>
        /// Checking or unchecking a node also focuses it, so the grid shows the table of the node
        /// just toggled.
        /// </summary>
        private void treeListAttType_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            treeListAttType.FocusedNode = e.Node;
        }

        /// <summary>
        /// Draws a bold red notice in the grid's empty area whenever the view's data source is not
        /// a BindingSource holding rows.
        /// </summary>
        private void gridViewZRZY_CustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
        {

            var bs = gridViewZRZY.DataSource as BindingSource;
            if (bs == null || bs.Count == 0)
            {
                string str = "地图文档中没有相关的图层数据!";
                Font f = new Font("宋体", 10, FontStyle.Bold);
                Rectangle r = new Rectangle(e.Bounds.Top + 5, e.Bounds.Left + 30, e.Bounds.Right - 5, e.Bounds.Height - 5);
                e.Graphics.DrawString(str, f, Brushes.Red, r);
            }
        }

        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraGrid.GridControl gridCtrlZRZY;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewZRZY;
        private DevExpress.XtraEditors.SimpleButton btnUpdateAll;
        private DevExpress.XtraEditors.SimpleButton btnUpdateSingle;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private System.Windows.Forms.GroupBox groupBox3;
        /// <summary>
        /// Top-level nodes are the attribute types; each node's Tag holds its description and layer
        /// table.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList treeListAttType;
        private System.Windows.Forms.GroupBox groupBox4;
        /// <summary>
        /// Read-only multi-line box showing the focused type's description.
        /// </summary>
        private System.Windows.Forms.TextBox txtSM;
        /// <summary>
        /// Starts checked; its value is copied into m_AllowMutiZRZY at each button click.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit checkEditAllowMutiZRZY;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer components; the temporary database is released separately in the
        /// FormClosed handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the type tree on the left, the linked-layer grid and description on the right,
        /// and the multi-type checkbox with the 统赋, 补赋 and 退出 buttons along the bottom. It also
        /// wires the Load, FormClosed, tree and grid events used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.gridCtrlZRZY = new DevExpress.XtraGrid.GridControl();
            this.gridViewZRZY = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnUpdateAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnUpdateSingle = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.treeListAttType = new DevExpress.XtraTreeList.TreeList();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtSM = new System.Windows.Forms.TextBox();
            this.checkEditAllowMutiZRZY = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlZRZY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewZRZY)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListAttType)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAllowMutiZRZY.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.gridCtrlZRZY);
            this.groupBox2.Location = new System.Drawing.Point(203, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(417, 315);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "关联图层";
            // 
            // gridCtrlZRZY
            // 
            this.gridCtrlZRZY.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridCtrlZRZY.Location = new System.Drawing.Point(3, 18);
            this.gridCtrlZRZY.MainView = this.gridViewZRZY;
            this.gridCtrlZRZY.Name = "gridCtrlZRZY";
            this.gridCtrlZRZY.Size = new System.Drawing.Size(411, 294);
            this.gridCtrlZRZY.TabIndex = 0;
            this.gridCtrlZRZY.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewZRZY});
            // 
            // gridViewZRZY
            // 
            this.gridViewZRZY.GridControl = this.gridCtrlZRZY;
            this.gridViewZRZY.Name = "gridViewZRZY";
            this.gridViewZRZY.CustomDrawEmptyForeground += new DevExpress.XtraGrid.Views.Base.CustomDrawEventHandler(this.gridViewZRZY_CustomDrawEmptyForeground);
            // 
            // btnUpdateAll
            // 
            this.btnUpdateAll.Location = new System.Drawing.Point(372, 454);
            this.btnUpdateAll.Name = "btnUpdateAll";
            this.btnUpdateAll.Size = new System.Drawing.Size(75, 23);
            this.btnUpdateAll.TabIndex = 12;
            this.btnUpdateAll.Text = "统赋";
            this.btnUpdateAll.ToolTip = "重新赋值所有地类图斑";
            this.btnUpdateAll.Click += new System.EventHandler(this.btnUpdateAll_Click);
            // 
            // btnUpdateSingle
            // 
            this.btnUpdateSingle.Location = new System.Drawing.Point(456, 454);
            this.btnUpdateSingle.Name = "btnUpdateSingle";
            this.btnUpdateSingle.Size = new System.Drawing.Size(75, 23);
            this.btnUpdateSingle.TabIndex = 13;
            this.btnUpdateSingle.Text = "补赋";
            this.btnUpdateSingle.ToolTip = "对相关属性为空的赋值";
            this.btnUpdateSingle.Click += new System.EventHandler(this.btnUpdateSingle_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(540, 454);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 14;
            this.btnCancle.Text = "退出";
            this.btnCancle.ToolTip = "退出系统";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.treeListAttType);
            this.groupBox3.Location = new System.Drawing.Point(6, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(197, 443);
            this.groupBox3.TabIndex = 15;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "属性类型";
            // 
            // treeListAttType
            // 
            this.treeListAttType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListAttType.Location = new System.Drawing.Point(3, 18);
            this.treeListAttType.Name = "treeListAttType";
            this.treeListAttType.Size = new System.Drawing.Size(191, 422);
            this.treeListAttType.TabIndex = 0;
            this.treeListAttType.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeListAttType_AfterCheckNode);
            this.treeListAttType.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeListAttType_FocusedNodeChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtSM);
            this.groupBox4.Location = new System.Drawing.Point(203, 318);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(417, 128);
            this.groupBox4.TabIndex = 16;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "功能简介";
            // 
            // txtSM
            // 
            this.txtSM.BackColor = Color.White;
            this.txtSM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSM.Location = new System.Drawing.Point(3, 18);
            this.txtSM.Multiline = true;
            this.txtSM.Name = "txtSM";
            this.txtSM.ReadOnly = true;
            this.txtSM.Size = new System.Drawing.Size(411, 107);
            this.txtSM.TabIndex = 0;
            // 
            // checkEditAllowMutiZRZY
            // 
            this.checkEditAllowMutiZRZY.EditValue = true;
            this.checkEditAllowMutiZRZY.Location = new System.Drawing.Point(7, 452);
            this.checkEditAllowMutiZRZY.Name = "checkEditAllowMutiZRZY";
            this.checkEditAllowMutiZRZY.Properties.Caption = "图斑允许多个自然资源类型";
            this.checkEditAllowMutiZRZY.Size = new System.Drawing.Size(193, 19);
            this.checkEditAllowMutiZRZY.TabIndex = 17;
            // 
            // FrmUpdateDltbAtt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(623, 485);
            this.Controls.Add(this.checkEditAllowMutiZRZY);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnUpdateSingle);
            this.Controls.Add(this.btnUpdateAll);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmUpdateDltbAtt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "地类图斑属性赋值";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmUpdateZRZY_FormClosed);
            this.Load += new System.EventHandler(this.FrmUpdateZRZY_Load);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlZRZY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewZRZY)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListAttType)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAllowMutiZRZY.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
