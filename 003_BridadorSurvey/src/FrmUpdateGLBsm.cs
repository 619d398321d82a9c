/*
 * Fills a chosen field on map layers with the identifier codes of the 地类图斑 features they overlap,
 * driven by an XML configuration. On load the form reads the configuration into a flat tree of
 * attribute types, each node carrying a table of map layers and target fields; focusing a node
 * shows its table and description. 统赋 rewrites the field for every ticked layer row, while 补赋
 * fills only features whose field is still empty. Both run as a thread body under a FormProgress
 * dialog, intersect each layer with the 地类图斑 class into a temporary class, group the overlapping
 * codes per source feature and write them back in one batch. The 地类图斑 class and the temporary
 * database are opened once and kept in fields until the form closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Xml;
using System.Threading;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraWizard;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using MapGIS.PluginEngine;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoDataBase;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.UI.Controls;
using MapGIS.GISControl;
using Bridador.BaseClrCls;
using Bridador.BaseClrCls.XmlOper;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.BaseStat;
using Bridador.BaseSurvey;

namespace Bridador.Survey
{
    /// <summary>
    /// Dialog whose tree nodes each own an AttClss table, so ticks made in the grid stay with that
    /// node and are read later by the thread bodies.
    /// </summary>
    public class FrmUpdateGLBsm:HelpBaseForm
    {
        private GroupBox groupBox4;
        private TextBox txtSM;
        private GroupBox groupBox3;
        private TreeList treeListAttType;
        private SimpleButton btnUpdateAll;
        private GridControl gridCtrlZRZY;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewZRZY;
        private SimpleButton btnCancle;
        private GroupBox groupBox2;
        private SimpleButton btnUpdateSingle;
        /// <summary>
        /// Feature class of the 地类图斑 layer, looked up on the first 统赋 or 补赋 click and reused as the
        /// second overlay input for every layer afterwards.
        /// </summary>
        private SFeatureCls m_sfclsDltb = null;
        /// <summary>
        /// Temporary database holding the per-layer overlay results; opened on first use by
        /// UpdateQt or UpdateQtBf and released in FrmUpdateGLBsm_FormClosed.
        /// </summary>
        private DataBase m_dataBaseTemp = null;
        private System.ComponentModel.IContainer components = null;
        public FrmUpdateGLBsm()
        {
            InitializeComponent();
            // Pins the form to its designer size by making the minimum and maximum equal.
            this.MaximumSize = this.MinimumSize = this.Size;
        }
        /// <summary>
        /// Builds the single tree column, loads the configuration and only then styles the grid,
        /// because InitGridCtrl indexes grid columns that exist only after InitializeXml binds a
        /// table.
        /// </summary>
        private void FrmUpdateGLBsm_Load(object sender, EventArgs e)
        {
            this.gridViewZRZY.OptionsView.ShowGroupPanel = false;

            // Column named Name whose caption shows the type text passed to AppendNode; it is not
            // editable, so nodes cannot be renamed.
            TreeListColumn newColumn = new TreeListColumn();
            newColumn.Name = "Name";
            newColumn.FieldName = "Name";
            newColumn.Caption = "属性";
            newColumn.Visible = true;
            newColumn.VisibleIndex = 1;
            newColumn.OptionsColumn.AllowMove = false;
            newColumn.OptionsColumn.AllowEdit = false;
            newColumn.OptionsColumn.AllowSize = true;
            newColumn.OptionsColumn.AllowSort = false;
            this.treeListAttType.Columns.AddRange(new TreeListColumn[] { newColumn });
            this.treeListAttType.OptionsMenu.EnableColumnMenu = false;

            //初始化配置文件
            if (InitializeXml() == false) 
            {
                // Closing here ends the form during Load; the return skips InitGridCtrl, which
                // would otherwise touch grid columns that were never generated.
                Close();
                return;
            }
            InitGridCtrl();
        }

        /// <summary>
        /// 初始化ＸＭＬ
        /// </summary>
        private bool InitializeXml() 
        {
            // Collects the names of all layers in the current map so that configured layers absent
            // from the map are dropped rather than shown.
            List<string> lstMapLyrName = new List<string>();//地图图层名称
            List<MapLayer> lstMapLayer = new List<MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(), ref lstMapLayer);
            foreach (MapLayer mapLayer in lstMapLayer)
            {
                lstMapLyrName.Add(mapLayer.Name);
            }

            // The configuration sits in the sub main directory; a missing file or one that fails
            // to parse returns false, which makes Load close the form.
            string strZRZYPath = BaseCfgOper.BridadorGetSubMainDirPath() + "\\关联图斑标识码赋值.xml";//配置文件路径
            if (!File.Exists(strZRZYPath))
            {
                XtraMessageBox.Show("地类图斑属性赋值配置不存在！");
                return false;
            }

            XmlDocument xmldoc = new XmlDocument();
            try
            {
                xmldoc.Load(strZRZYPath);
            }
            catch
            {
                XtraMessageBox.Show("打开地类图斑属性赋值失败！");
                return false;
            }

            // Expected shape: Root/AttType/Item elements with tType and tUpdate attributes and an
            // optional tSM, each holding layer children with tChName, tUpdate and tFldName.
            XmlNodeList xmlClsNodList = xmldoc.SelectNodes("Root/AttType/Item");
            if (xmlClsNodList == null)
            {
                return false;
            }

            string strAttType = "";//属性类型
            string strAttUpdate_Item = "false";
            string strSM = "";//功能简介
            bool boItemUpdate;
            string strAttUpdate_L = "false";
            bool boLUpdate;
            string strChName_L = "";
            string strFldName_L = "";
            int iFirstNode = 0;//是否是第一个节点
            // Each Item becomes one top-level tree node; items missing tType or tUpdate are
            // skipped, and a tUpdate that bool.TryParse rejects, such as 1, leaves the node
            // unchecked.
            foreach (XmlNode xmlItem in xmlClsNodList)
            {
                strAttUpdate_Item = "false";
                boItemUpdate = false;
                XmlElement xmlItemElement = xmlItem as XmlElement;
                if (xmlItemElement == null)
                {
                    continue;
                }
                if (xmlItemElement.Attributes["tType"] == null||xmlItemElement.Attributes["tUpdate"]==null)
                {
                    continue;
                }
                strAttType = xmlItemElement.Attributes["tType"].Value.ToString();
                strAttUpdate_Item = xmlItemElement.Attributes["tUpdate"].Value.ToString();
                bool.TryParse(strAttUpdate_Item,out boItemUpdate);

                if (xmlItemElement.Attributes["tSM"] != null)
                {
                    strSM = xmlItemElement.Attributes["tSM"].Value.ToString();
                }
                // Parent id -1 appends at the root, so the tree stays flat and the thread bodies
                // only have to walk Nodes.
                TreeListNode attNode = this.treeListAttType.AppendNode(new object[] { strAttType },-1);
                if (boItemUpdate)
                attNode.CheckState = CheckState.Checked;
                else
                    attNode.CheckState = CheckState.Unchecked;
                AttClss attclss = new AttClss();
                attclss.m_strSm = strSM;
                //图层xml节点
                XmlNodeList xmlLayerNodList = xmlItemElement.SelectNodes("layer");
                if (xmlLayerNodList != null)
                {
                    foreach (XmlNode xmlLayer in xmlLayerNodList)
                    {
                        strAttUpdate_L = "false";
                        boLUpdate = false;
                        XmlElement xmlleme = xmlLayer as XmlElement;
                        if (xmlleme == null)
                        {
                            continue;
                        }
                        strChName_L = xmlleme.GetAttribute("tChName");
                        strAttUpdate_L = xmlleme.GetAttribute("tUpdate");
                        strFldName_L = xmlleme.GetAttribute("tFldName");
                        if (string.IsNullOrEmpty(strChName_L))
                        {
                            continue;
                        }
                       
                        if (!lstMapLyrName.Contains(strChName_L))
                        {
                            continue;
                        }
                        bool.TryParse(strAttUpdate_L, out boLUpdate);
                        DataRow dr = attclss.m_dt.NewRow();
                        dr["选择"] = boLUpdate;
                        dr["图层名称"] = strChName_L;
                        dr["赋值字段"] = strFldName_L;
                        attclss.m_dt.Rows.Add(dr);
                    }
                }
                // The tag links the node to its table; the thread bodies and FocusedNodeChanged
                // all find the rows through it.
                attNode.Tag = attclss;
                // Only the first valid item is bound at load so the grid and description start
                // with something to show; later items appear when their node gets focus.
                if (iFirstNode == 0)
                {
                  
                    gridCtrlZRZY.DataSource = attclss.m_dt;
                    txtSM.Text = attclss.m_strSm;
                }

                iFirstNode++; 

            }
            // Checkboxes are switched on after all nodes exist; the check states set above become
            // visible and are what the thread bodies test.
            this.treeListAttType.OptionsView.ShowCheckBoxes = true;
            return true;
        }
        private void InitGridCtrl()
        {
            this.gridViewZRZY.Columns[0].OptionsColumn.AllowMove = false;
            this.gridViewZRZY.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewZRZY.Columns[1].OptionsColumn.AllowMove = false;
            this.gridViewZRZY.Columns[1].OptionsColumn.AllowEdit = false;
            this.gridViewZRZY.Columns[1].OptionsColumn.ReadOnly = true;
            this.gridViewZRZY.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewZRZY.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewZRZY.Columns[2].OptionsColumn.AllowMove = false;
            this.gridViewZRZY.Columns[2].OptionsColumn.AllowEdit = false;
            this.gridViewZRZY.Columns[2].OptionsColumn.ReadOnly = true;
            this.gridViewZRZY.Columns[2].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewZRZY.Columns[2].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewZRZY.OptionsCustomization.AllowSort = false;
            this.gridViewZRZY.OptionsMenu.EnableColumnMenu = false;
        }

        /// <summary>
        /// 统赋
        /// </summary>
        private void btnUpdateAll_Click(object sender, EventArgs e)
        {
            // Nothing runs without a current map; the 地类图斑 class is looked up only when not
            // already cached, and a failed lookup is just logged.
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map == null)
                return;

            if (m_sfclsDltb == null)
            {
                m_sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
                if (m_sfclsDltb == null)
                {
                    DebugTool.yDebugStrTime("打开地类图斑图层失败！");
                    return;
                } 
            }

            // The thread is handed to FormProgress; ShowDialog blocks here, so the completion
            // message and flow status follow once the dialog closes.
            Thread thr = new Thread(new ParameterizedThreadStart(go_UpdateAtt));
            FormProgress formpro = new FormProgress("关联地类图斑标识码赋值", thr, null, false);
            // Status text is published through the process environment variable ThreadStatus;
            // go_UpdateBSm overwrites it per layer.
            Environment.SetEnvironmentVariable("ThreadStatus", "属性统赋中，请稍后...");
            formpro.ShowDialog();

            XtraMessageBox.Show("属性统赋完成");
            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }
        /// <summary>
        /// 统赋
        /// </summary>
        /// <param name="param"></param>
        private void go_UpdateAtt(Object param)
        {
            // Thread body for 统赋. Progress is reported before each node as index*100/length, then
            // 100 at the end; with 4 nodes the values are 0, 25, 50, 75, 100. With no nodes the
            // loop body never runs, so the division is never reached.
            TreeListNodes treelistNodes = this.treeListAttType.Nodes;
            if (treelistNodes == null)
                return;

            int index = 0;
            int length = treelistNodes.Count;
            foreach (TreeListNode node in treelistNodes)
            {
                var _pos = index * 100 / length;
                FormProgress.SetCurPerc(_pos);
                index++;
                // Unchecked nodes and nodes without a table still advance the counter, so progress
                // stays proportional to all nodes.
                if (node.CheckState != CheckState.Checked)
                    continue;

                AttClss att = node.Tag as AttClss;
                if (att == null)
                {
                    continue;
                }
                go_UpdateBSm(att.m_dt);
            }

            FormProgress.SetCurPerc(100); 
        }
        /// <summary>
        /// 统赋
        /// </summary>
        /// <param name="dt"></param>
        private void go_UpdateBSm(System.Data.DataTable dt)
        {
            // Walks the node's rows in order; only rows whose 选择 value parses as true are
            // processed, one layer at a time, each through UpdateQt with its layer name and target
            // field.
            if (dt == null)
                return;
            int iCount = dt.Rows.Count;
            if (iCount <= 0)
                return;
            string strStatusInfo = "";//状态信息
            bool boUpdate = false;//是否更新
            string strY_LayerName = "";//原图层名
            string strFldName = "";//标识码字段名
            DebugTool.yDebugStrTime("开始更新。。。");
            DebugTool.yDebugStrTime("总个数:" + iCount.ToString());

            for (int i = 0; i < iCount; i++)
            {
                bool.TryParse(dt.Rows[i]["选择"].ToString(), out boUpdate);
                if (!boUpdate)
                    continue;
                strY_LayerName = dt.Rows[i]["图层名称"].ToString();
                strFldName = dt.Rows[i]["赋值字段"].ToString();
                strStatusInfo = string.Format("正在赋值{0}图层的关联标识码，请稍后...", strY_LayerName);
                DebugTool.yDebugStrTime("设置进度条状态信息:第" + i.ToString() + "条");
                Environment.SetEnvironmentVariable("ThreadStatus", strStatusInfo);
                DebugTool.yDebugStrTime("正在更新:第" + (i + 1).ToString() + "条");
                UpdateQt(strY_LayerName, strFldName);
                DebugTool.yDebugStrTime("结束更新:第" + (i + 1).ToString() + "条");

            }
            DebugTool.yDebugStrTime("结束更新。。。");
        }

        /// <summary>
        /// 赋值关联地类图斑标识码
        /// </summary>
        /// <param name="strLyrName">图层名称</param>
        /// <param name="strFldName">图层属性名称</param>
        private void UpdateQt(string strLyrName, string strFldName)
        {
            // Rewrites strFldName on each feature of strLyrName that overlaps 地类图斑 features with
            // the distinct codes of those parcels. Empty names, a missing layer or an empty layer
            // end the call without changes.
            if (string.IsNullOrEmpty(strLyrName) || string.IsNullOrEmpty(strFldName))
                return;

            SFeatureCls sfclsLyr = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (sfclsLyr == null)
            {
                DebugTool.yDebugStrTime(string.Format("打开{0}图层失败！", strLyrName));
                return;
            }

            if (sfclsLyr.Count <= 0)
                return;
            //======================备份ＯＩＤ
            Dictionary<string, long> dicGLoid = new Dictionary<string, long>();
            DebugTool.yDebugStrTime("开始备份标识码字段!");
            // BackupOID fills dicGLoid with 标识码 value to feature id for this layer and returns an
            // empty string on success; any other text is logged and the layer is skipped. This map
            // is how overlay pieces are traced back to the feature to update.
            string strBackupRes = BaseSurveyOper.BackupOID(sfclsLyr, "标识码", ref dicGLoid);
            if (!string.IsNullOrWhiteSpace(strBackupRes))
            {
                DebugTool.yDebugStrTime(string.Format("备份{0}图层OID失败：{1}", strLyrName, strBackupRes));
                return;
            }
            DebugTool.yDebugStrTime("备份标识码字段结束!");
            //=================开始叠加分析
            SPOverlayOption opt = new SPOverlayOption();
            // Intersection with a tolerance of 0.001; the analysis' own bar is off while the
            // FormProgress dialog shows.
            opt.OverlayType = OverlayType.intersect;
            opt.AttOptType = OverlayAttOptType.OnlyOverlayFlds1;
            opt.InfoOptType = OverlayInfoOptType.CreateNoOverlayRst;
            SpatialAnalysis spac = new SpatialAnalysis();
            spac.ShowBar = false;
            spac.Tolerance = 0.001;
            // The temporary database is opened once per form and shared by every layer in both
            // modes.
            if (m_dataBaseTemp == null)
            {
                m_dataBaseTemp = DataBase.OpenTempDB();
            }

            DebugTool.yDebugStrTime("正在创建临时叠加结果简单要素类");
            SFeatureCls sfclsResult = new SFeatureCls(m_dataBaseTemp);
            // A fresh GUID name gives each call its own polygon result class, so results from
            // earlier layers never mix in.
            int _re = sfclsResult.Create(Guid.NewGuid().ToString(), GeomType.enumGeomPOLYGON, 0, 0, null);
            DebugTool.yDebugStrTime("创建结束,类简单ID为:" + _re);

            DebugTool.yDebugStrTime("开始叠加分析" );
            // The layer is the first input and 地类图斑 the second; each result piece is read for 标识码,
            // used as the key into dicGLoid, and 标识码0, the value collected below.
            spac.SP_OverLay(sfclsLyr, m_sfclsDltb, sfclsResult, opt);
            DebugTool.yDebugStrTime("叠加分析结束");

            // An empty result skips the write entirely, so the layer's field keeps its old values.
            if (sfclsResult.Count > 0)
            {
                DebugTool.yDebugStrTime("开始赋值!");
                Record curRecord=null;
                long lCurFeatureID = 0;
                object objG = null;
                object objGQT = null;
                object objValue = null;
                long lOldFid = 0;//变更之前的oid
              
                string strG = "";//地类图斑标识码
                string strValue = "";//赋值后结果
                QueryDef qy = new QueryDef();
                qy.CursorType = SetCursorType.Dynamic | SetCursorType.ClientSideGroup;
                RecordSet selrstMem = sfclsResult.Select(qy);
                // dicMarji maps a feature id of the layer to its codes joined with a full-width
                // comma, each code once. Example: pieces of feature 7 with 标识码0 values A, B, A
                // give A, then A，B, then stay A，B.
                Dictionary<long, string> dicMarji = new Dictionary<long, string>();
                int iGLDLTBBsmFldIdx = BaseFldOper.bridadorGetFieldNo(sfclsResult, "标识码", false);
                 int iGLDLTBBsmFldIdx0 = BaseFldOper.bridadorGetFieldNo(sfclsResult, "标识码0", false);
                 try
                 {
                     // Pieces with a non-positive id, a null key, a key not in the backup map, a
                     // non-positive stored id or a null 标识码0 are skipped.
                     for (bool bo = selrstMem.MoveFirst(); bo && !selrstMem.IsBOF && !selrstMem.IsEOF; bo = selrstMem.MoveNext())
                     {
                         curRecord = selrstMem.Att;
                         lCurFeatureID = selrstMem.CurrentID;
                         if (lCurFeatureID <= 0)
                             continue;
                         objGQT = curRecord.get_FldVal(iGLDLTBBsmFldIdx);
                         if (objGQT==null)
                         {
                             continue;
                         }
                         strG = objGQT.ToString();
                         if (!dicGLoid.Keys.Contains<string>(strG))//不存在
                         {
                             continue;
                         }
                         lOldFid = dicGLoid[strG];
                         if (lOldFid <= 0)//判断是否是多
                         {
                             continue;
                         }
                         objG = curRecord.get_FldVal(iGLDLTBBsmFldIdx0);
                         if (objG==null)
                         {
                             continue;
                         }
                         strG = objG.ToString();
                         // Splitting the stored text on the full-width comma and testing
                         // membership keeps duplicates out when a feature meets the same parcel
                         // code in several pieces.
                         if (dicMarji.Keys.Contains<long>(lOldFid))
                         {
                             objValue = dicMarji[lOldFid];
                             if (objValue!=null)
                             {
                                string[] strTemp=objValue.ToString().Split(new string[]{"，"},StringSplitOptions.RemoveEmptyEntries);
                                List<string> lstTemp=new List<string>(strTemp);
                                 if (!lstTemp.Contains(strG))
                                 {
                                     strG = objValue.ToString() + "，" + strG;
                                     dicMarji[lOldFid] = strG;//修改
                                 }
                             }
                         }
                         else
                         {
                             dicMarji.Add(lOldFid, strG);
                         }
                     }
                        // One batch write per layer, inside the try so a failure is only logged;
                        // the finally block releases the cursor and query either way.
                        UpdateBatGlbsm(sfclsLyr, strFldName, dicMarji);//批量赋值
                 }
                 catch (SystemException exc)
                 {
                     DebugTool.yDebugStrTime(exc.Message);                     
                 }
                 finally
                 {
                     dicMarji.Clear();
                     dicMarji = null;
                     qy.Dispose();
                     selrstMem.Dispose();
                 }
            }
            DebugTool.yDebugStrTime("赋值结束!");
            // Cleanup after each layer; the result class is closed and disposed, while the
            // temporary database itself stays open for the next layer.
            dicGLoid.Clear();
            dicGLoid = null;
            opt.Dispose();
            spac.Dispose();
            sfclsResult.Close();
            sfclsResult.Dispose();
        }

        /// <summary>
        /// 批量赋值
        /// </summary>
        /// <param name="sfclsLyr">矢量图层</param>
        /// <param name="strFldName">字段名</param>
        /// <param name="dicOidValue">oid与值对应</param>
        private void UpdateBatGlbsm(SFeatureCls sfclsLyr, string strFldName, Dictionary<long, string> dicOidValue)
        {
            // Writes dicOidValue into field strFldName of sfclsLyr in one batch. A null or empty
            // map, an empty field name or a field the class lacks leaves the class untouched.
            if (sfclsLyr==null||string.IsNullOrEmpty(strFldName)||dicOidValue==null)
            {
                return;
            }
            if (dicOidValue.Count<=0)
            {
                return;
            }
            int iDstFldIdx = BaseFldOper.bridadorGetFieldNo(sfclsLyr, strFldName, false);
            if (iDstFldIdx<0)
            {
                return;
            }
            QueryDef qry=new QueryDef();
            qry.CursorType = SetCursorType.Dynamic | SetCursorType.ClientSideGroup;
            // Every record is visited; only ids present in the map are queued, so features without
            // an entry keep their current value.
            RecordSet rstMem = sfclsLyr.Select(qry);

            if (rstMem == null || rstMem.Count < 0)
            {
                return;
            }
            long oid = 0;
            
            // The update buffer covers only the target field, so each queued row supplies exactly
            // one value.
            UpdateBuffer upBuffer = sfclsLyr.BatUpdateAtt(new short[] { (short)iDstFldIdx });   
            for (bool b = rstMem.MoveFirst(); b && !rstMem.IsBOF && !rstMem.IsEOF; b = rstMem.MoveNext())
            {
                oid = rstMem.CurrentID;
                if (oid < 0)
                    continue;
                if (!dicOidValue.Keys.Contains<long>(oid))//不存在
                {
                    continue;
                }
                upBuffer.AddRow(oid, new object[] { dicOidValue[oid] });
            }
            // FlushBuff commits all queued rows at once; rows are only added to the buffer before
            // this call.
            bool boUpdateOK = upBuffer.FlushBuff();
            rstMem.Detach();
            rstMem.Dispose();
            upBuffer.Dispose();
            
        }

        /// <summary>
        /// Same setup as btnUpdateAll_Click, but the thread body is go_UpdateAttBf, which fills
        /// only features whose target field is empty.
        /// </summary>
        private void btnUpdateSingle_Click(object sender, EventArgs e)
        {
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map == null)
                return;

            if (m_sfclsDltb == null)
            {
                m_sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
                if (m_sfclsDltb == null)
                {
                    DebugTool.yDebugStrTime("打开地类图斑图层失败！");
                    return;
                }
            }

            Thread thr = new Thread(new ParameterizedThreadStart(go_UpdateAttBf));
            FormProgress formpro = new FormProgress("关联地类图斑标识码补赋", thr, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "属性补赋中，请稍后...");
            formpro.ShowDialog();

            XtraMessageBox.Show("属性补赋完成");
            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }

        /// <summary>
        /// Thread body for 补赋: visits checked nodes in order and hands each table to
        /// go_UpdateBSmBf; unlike go_UpdateAtt it reports no percentage.
        /// </summary>
        private void go_UpdateAttBf(Object param)
        {
            TreeListNodes treelistNodes = this.treeListAttType.Nodes;
            if (treelistNodes == null)
                return;
            foreach (TreeListNode node in treelistNodes)
            {
                if (node.CheckState != CheckState.Checked)
                    continue;

                AttClss att = node.Tag as AttClss;
                if (att == null)
                {
                    continue;
                }
                go_UpdateBSmBf(att.m_dt);
            }
        }

        private void go_UpdateBSmBf(System.Data.DataTable dt)
        {
            // Same row filter as go_UpdateBSm: only rows whose 选择 parses as true are processed,
            // each through UpdateQtBf, with the per-layer text put into ThreadStatus.
            if (dt == null)
                return;
            int iCount = dt.Rows.Count;
            if (iCount <= 0)
                return;
            string strStatusInfo = "";//状态信息
            bool boUpdate = false;//是否更新
            string strY_LayerName = "";//原图层名
            string strFldName = "";//标识码字段名
            DebugTool.yDebugStrTime("开始更新。。。");
            for (int i = 0; i < iCount; i++)
            {
                bool.TryParse(dt.Rows[i]["选择"].ToString(), out boUpdate);
                if (!boUpdate)
                    continue;
                strY_LayerName = dt.Rows[i]["图层名称"].ToString();
                strFldName = dt.Rows[i]["赋值字段"].ToString();
                strStatusInfo = string.Format("正在赋值{0}图层的关联标识码，请稍后...", strY_LayerName);
                Environment.SetEnvironmentVariable("ThreadStatus", strStatusInfo);
                UpdateQtBf(strY_LayerName, strFldName);
            }
            DebugTool.yDebugStrTime("结束更新。。。");
        }

        /// <summary>
        /// 补赋关联地类图斑标识码为空的图元
        /// </summary>
        /// <param name="strLyrName">图层名称</param>
        /// <param name="strFldName">图层属性名称</param>
        private void UpdateQtBf(string strLyrName, string strFldName)
        {
            // Same backup, overlay and batch write as UpdateQt, but a feature contributes only
            // when its target field is null or empty; filled features are left as they are.
            if (string.IsNullOrEmpty(strLyrName) || string.IsNullOrEmpty(strFldName))
                return;

            SFeatureCls sfclsLyr = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (sfclsLyr == null)
            {
                DebugTool.yDebugStrTime(string.Format("打开{0}图层失败！", strLyrName));
                return;
            }

            if (sfclsLyr.Count <= 0)
                return;
            //======================备份ＯＩＤ
            Dictionary<string, long> dicGLoid = new Dictionary<string, long>();
            string strBackupRes = BaseSurveyOper.BackupOID(sfclsLyr, "标识码", ref dicGLoid);
            if (!string.IsNullOrWhiteSpace(strBackupRes))
            {
                DebugTool.yDebugStrTime(string.Format("备份{0}图层OID失败：{1}", strLyrName, strBackupRes));
                return;
            }
            //=================开始叠加分析
            SPOverlayOption opt = new SPOverlayOption();
            opt.OverlayType = OverlayType.intersect;
            opt.AttOptType = OverlayAttOptType.OnlyOverlayFlds1;
            opt.InfoOptType = OverlayInfoOptType.CreateNoOverlayRst;
            SpatialAnalysis spac = new SpatialAnalysis();
            spac.ShowBar = false;
            spac.Tolerance = 0.001;
            if (m_dataBaseTemp == null)
            {
                m_dataBaseTemp = DataBase.OpenTempDB();
            }

            SFeatureCls sfclsResult = new SFeatureCls(m_dataBaseTemp);
            // Each call again gets its own GUID-named polygon class in the shared temporary
            // database.
            int _re = sfclsResult.Create(Guid.NewGuid().ToString(), GeomType.enumGeomPOLYGON, 0, 0, null);

            spac.SP_OverLay(sfclsLyr, m_sfclsDltb, sfclsResult, opt);

            if (sfclsResult.Count > 0)
            {
                Record curRecord = null;
                long lCurFeatureID = 0;
                object objG = null;
                object objGQT = null;
                object objValue = null;
                long lOldFid = 0;//变更之前的oid

                string strG = "";//地类图斑标识码
                string strValue = "";//赋值后结果
                QueryDef qy = new QueryDef();
                qy.CursorType = SetCursorType.Dynamic | SetCursorType.ClientSideGroup;
                RecordSet selrstMem = sfclsResult.Select(qy);
                // Three result fields are read here: strFldName, the layer's current target value;
                // 标识码, the key into dicGLoid; and 标识码0, the code collected.
                Dictionary<long, string> dicQD = new Dictionary<long, string>();
                int iGLDLTBBsmFldIdx = BaseFldOper.bridadorGetFieldNo(sfclsResult, strFldName, false);
                int iGLDLTBBsmFldIdx0 = BaseFldOper.bridadorGetFieldNo(sfclsResult, "标识码", false);
                int iQTBsmFldIdx = BaseFldOper.bridadorGetFieldNo(sfclsResult, "标识码0", false);
                try
                {
                    // Example: feature 12 with an empty target field overlapping parcels P1 and P2
                    // ends with P1，P2; feature 13 whose field already holds P3 gives no entry and
                    // is not written.
                    for (bool bo = selrstMem.MoveFirst(); bo && !selrstMem.IsBOF && !selrstMem.IsEOF; bo = selrstMem.MoveNext())
                    {
                        curRecord = selrstMem.Att;
                        lCurFeatureID = selrstMem.CurrentID;
                        if (lCurFeatureID <= 0)
                            continue;
                        objG = curRecord.get_FldVal(iGLDLTBBsmFldIdx0);
                        if (objG==null)
                        {
                            continue;
                        }
                        strG = objG.ToString();
                        if (!dicGLoid.Keys.Contains<string>(strG))//不存在
                        {
                            continue;
                        }
                        lOldFid = dicGLoid[strG];
                        if (lOldFid <= 0)//判断是否是多
                        {
                            continue;
                        }
                        objGQT = curRecord.get_FldVal(iGLDLTBBsmFldIdx);
                        // A null target value counts as empty, like an empty string; only a
                        // filled value skips the piece.
                        if (objGQT == null)
                        {
                            objGQT = "";
                        }
                        if (!string.IsNullOrEmpty(objGQT.ToString()))
                        {
                            continue;
                        }
                        objG = curRecord.get_FldVal(iQTBsmFldIdx);
                        if (objG==null)
                        {
                            continue;
                        }
                        strG = objG.ToString();
                        // Duplicate codes for one feature are merged as in UpdateQt; a null stored
                        // value is replaced by the new code.
                        if (dicQD.Keys.Contains<long>(lOldFid))
                        {
                            objValue = dicQD[lOldFid];
                            if (objValue!=null)
                            {
                                string[] strTemp = objValue.ToString().Split(new string[] { "，" }, StringSplitOptions.RemoveEmptyEntries);
                                List<string> lstTemp = new List<string>(strTemp);
                                if (!lstTemp.Contains(strG))
                                {
                                    strG = objValue.ToString() + "，" + strG;
                                    dicQD[lOldFid] = strG;//修改
                                }
                            }
                            else
                            {
                                dicQD[lOldFid] = strG;//修改
                            }
                        }
                        else
                        {
                            dicQD.Add(lOldFid, strG);
                        }
                    }
                    // The batch write only touches ids in dicQD, so features skipped above keep
                    // their field.
                    UpdateBatGlbsm(sfclsLyr, strFldName, dicQD);//批量赋值
                }
                catch (SystemException exc)
                {
                    DebugTool.yDebugStrTime(exc.Message);
                }
                finally
                {
                    dicQD.Clear();
                    dicQD = null;
                    qy.Dispose();
                    selrstMem.Dispose();
                }
            }
            dicGLoid.Clear();
            dicGLoid = null;
            opt.Dispose();
            spac.Dispose();
            sfclsResult.Close();
            sfclsResult.Dispose();
        }
        /// <summary>
        /// Closing the form raises FormClosed, which frees the temporary database.
        /// </summary>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Swaps the grid and description to the focused node's table; since each node keeps its
        /// own table, ticks made in the grid persist when switching nodes.
        /// </summary>
        private void treeListAttType_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            TreeListNode tsNode = e.Node;
            if (tsNode == null)
                return;
            AttClss attclss = tsNode.Tag as AttClss;
            if (attclss == null)
            {
                return;
            }
            gridCtrlZRZY.DataSource = attclss.m_dt;
            txtSM.Text = attclss.m_strSm;
        }

        /// <summary>
        /// Re-assigns the focused node to the node that has just received focus.
        /// </summary>
        private void treeListAttType_AfterFocusNode(object sender, NodeEventArgs e)
        {
            treeListAttType.FocusedNode = e.Node;
        }

        /// <summary>
        /// When the view's data source is not a BindingSource or has no rows, draws a red bold
        /// notice that the map has no matching layer data.
        /// </summary>
        private void gridViewZRZY_CustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
        {
            DevExpress.XtraGrid.Views.Base.ColumnView gridviewclsssingle = sender as DevExpress.XtraGrid.Views.Base.ColumnView;
            System.Windows.Forms.BindingSource bd = this.gridViewZRZY.DataSource as BindingSource;
            if (bd == null || bd.Count == 0)
            {
                string str = "地图文档中没有相关的图层数据!";
                Font f = new Font("宋体", 10, System.Drawing.FontStyle.Bold);
                Rectangle rect = new Rectangle(e.Bounds.Top + 5, e.Bounds.Left + 30, e.Bounds.Right - 5, e.Bounds.Height - 5); //窗口焦点区域，将文字信息输出到该焦点区域
                e.Graphics.DrawString(str, f, System.Drawing.Brushes.Red, rect); //在指定焦点区域输出文本
            }
        }


        /// <summary>
        /// Frees the temporary database opened by UpdateQt or UpdateQtBf; if neither ran, nothing
        /// is released.
        /// </summary>
        private void FrmUpdateGLBsm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (m_dataBaseTemp != null)
            {
                DataBase.FreeTempDB(m_dataBaseTemp);
            }
        }

        /// <summary>
        /// Disposes designer components before the base form.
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
        /// Designer layout: tree of types on the left, layer grid and read-only description on the
        /// right, and the 统赋, 补赋 and 退出 buttons wired to their handlers, along with Load,
        /// FormClosed and the tree and grid events.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtSM = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.treeListAttType = new DevExpress.XtraTreeList.TreeList();
            this.btnUpdateAll = new DevExpress.XtraEditors.SimpleButton();
            this.gridCtrlZRZY = new DevExpress.XtraGrid.GridControl();
            this.gridViewZRZY = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnUpdateSingle = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListAttType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlZRZY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewZRZY)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtSM);
            this.groupBox4.Location = new System.Drawing.Point(202, 318);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(417, 128);
            this.groupBox4.TabIndex = 22;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "功能简介";
            // 
            // txtSM
            // 
            this.txtSM.BackColor = System.Drawing.Color.White;
            this.txtSM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSM.Location = new System.Drawing.Point(3, 17);
            this.txtSM.Multiline = true;
            this.txtSM.Name = "txtSM";
            this.txtSM.ReadOnly = true;
            this.txtSM.Size = new System.Drawing.Size(411, 108);
            this.txtSM.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.treeListAttType);
            this.groupBox3.Location = new System.Drawing.Point(5, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(197, 443);
            this.groupBox3.TabIndex = 21;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "图层类型";
            // 
            // treeListAttType
            // 
            this.treeListAttType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListAttType.Location = new System.Drawing.Point(3, 18);
            this.treeListAttType.Name = "treeListAttType";
            this.treeListAttType.Size = new System.Drawing.Size(191, 422);
            this.treeListAttType.TabIndex = 0;
            this.treeListAttType.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeListAttType_AfterFocusNode);
            this.treeListAttType.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeListAttType_FocusedNodeChanged);
            // 
            // btnUpdateAll
            // 
            this.btnUpdateAll.Location = new System.Drawing.Point(370, 453);
            this.btnUpdateAll.Name = "btnUpdateAll";
            this.btnUpdateAll.Size = new System.Drawing.Size(75, 23);
            this.btnUpdateAll.TabIndex = 18;
            this.btnUpdateAll.Text = "统赋";
            this.btnUpdateAll.ToolTip = "重新赋值所有关联地类图斑标识码";
            this.btnUpdateAll.Click += new System.EventHandler(this.btnUpdateAll_Click);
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
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(539, 453);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 20;
            this.btnCancle.Text = "退出";
            this.btnCancle.ToolTip = "退出系统";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.gridCtrlZRZY);
            this.groupBox2.Location = new System.Drawing.Point(202, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(417, 315);
            this.groupBox2.TabIndex = 17;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "关联图层";
            // 
            // btnUpdateSingle
            // 
            this.btnUpdateSingle.Location = new System.Drawing.Point(455, 453);
            this.btnUpdateSingle.Name = "btnUpdateSingle";
            this.btnUpdateSingle.Size = new System.Drawing.Size(75, 23);
            this.btnUpdateSingle.TabIndex = 23;
            this.btnUpdateSingle.Text = "补赋";
            this.btnUpdateSingle.ToolTip = "关联标识码为空图元赋值";
            this.btnUpdateSingle.Click += new System.EventHandler(this.btnUpdateSingle_Click);
            // 
            // FrmUpdateGLBsm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(623, 485);
            this.Controls.Add(this.btnUpdateSingle);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnUpdateAll);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.groupBox2);
            this.MinimizeBox = false;
            this.Name = "FrmUpdateGLBsm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "关联图斑标识码赋值";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmUpdateGLBsm_FormClosed);
            this.Load += new System.EventHandler(this.FrmUpdateGLBsm_Load);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListAttType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlZRZY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewZRZY)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
