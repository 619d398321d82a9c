/*
 * Builds a dialog where the user picks land-class codes and ranks them by priority. On
 * construction, InitDLBM reads the land-class legend template into a code-to-symbol map. It then
 * loads the four-character land-class codes from the data dictionary into the left tree, adding a
 * symbol icon where the legend has one. The arrow buttons move nodes between the trees, using a
 * hidden second column on the left tree as an enabled flag so a code can sit in the right tree
 * only once, and dragging reorders the right tree. On OK, the right tree's codes are copied top to
 * bottom into m_arrDLPriority for the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Bridador.BaseOper;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Bridador.BaseGisOper;
using MapGIS.PluginEngine;
using Bridador.BaseDC;
using System.IO;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Info;
using Bridador.DcMainUI;
using System.Drawing;
using DevExpress.Utils;

namespace Bridador.Survey
{
    public class FormDLPriority : Form
    {
        /// <summary>
        /// Maps each land-class code to its name from the data dictionary; Add throws if the query
        /// returns the same code twice.
        /// </summary>
        private Dictionary<string, string> _dicDLBM = new Dictionary<string, string>();

        /// <summary>
        /// Legend theme entries keyed by their value; only the first entry per value is kept, and
        /// codes missing here get no icon.
        /// </summary>
        private Dictionary<string, UniqueThemeInfo> _dicDLBMInfo = new Dictionary<string, UniqueThemeInfo>();

        /// <summary>
        /// Symbol library GUID of the legend layer, passed along when theme symbols are rendered
        /// into icons.
        /// </summary>
        private Guid m_sysLibGUID;

        private Bridador.BaseDC.BridadorLegendLayer m_legendLyr = null;

        /// <summary>
        /// Result read by the caller after an OK close: the selected codes, highest priority first.
        /// </summary>
        public List<string> m_arrDLPriority = new List<string>();

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraTreeList.TreeList treeLeft;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraEditors.SimpleButton btnRigt;
        private DevExpress.XtraEditors.SimpleButton btnLeft;
        private DevExpress.XtraTreeList.TreeList treeRight;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnExit;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;

        public FormDLPriority()
        {
            InitializeComponent();

            InitDLBM();
        }


        private void InitDLBM()
        {
            //加载配置中地类图斑图例模板
            string layerName = "";
            string strLpkPath = "";
            // If the config lookup or the file check fails, the symbol map stays empty and the
            // trees are still filled, just without icons.
            if (LegendCfg.GetInfoFromXml("地类图斑", ref layerName, ref strLpkPath, "第三次土地调查", ""))
            {
                DebugTool.yDebugStr("图例模板路径:" + strLpkPath);
                if (System.IO.File.Exists(strLpkPath))
                {
                    this.m_legendLyr = new Bridador.BaseDC.BridadorLegendLayer(strLpkPath);
                    m_sysLibGUID = m_legendLyr.SysLib.Guid;
                    UniqueTheme otheme = this.m_legendLyr.Theme as UniqueTheme;

                    for (int i = 0; i < otheme.Count; i++)
                    {
                        UniqueThemeInfo info = otheme.GetItem(i);
                        if (info == null)
                        {
                            continue;
                        }
                        if (!_dicDLBMInfo.ContainsKey(info.Value))
                        {
                            _dicDLBMInfo.Add(info.Value, info);
                        }
                    }


                }
            }


            // One image collection serves both trees, so a state image index copied from a left
            // node shows the same icon on the right.
            DevExpress.Utils.ImageCollection images = new ImageCollection();
            treeLeft.StateImageList = images;
            treeRight.StateImageList = images;

            int key = 0;
            string dlbm = null;
            string dlmc = null;

            string cns = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            CBaseDataDic baseic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", cns);
            // Produces: 代码类型 = '地类代码' and len(代码)=4 order by 代码, so only four-character codes are
            // listed, in code order.
            string strWhere = string.Format("{0} = '{1}' and len({2})=4 order by {2}", "代码类型", "地类代码","代码");
            DataSet ds = baseic.GetDataSet(strWhere);
            if (ds == null || ds.Tables.Count <= 0)
            {
                return;
            }
            else
            {
                DataRowCollection dlbmVals = ds.Tables[0].Rows;
                int count = dlbmVals.Count;

                for (int i = 0; i < count; i++)
                {
                    dlbm = dlbmVals[i]["代码"].ToString();
                    dlmc = dlbmVals[i]["代码名称"].ToString();
                    _dicDLBM.Add(dlbm, dlmc);

                    // Column 0 holds "name(code)" for display, and column 1 is the hidden enabled
                    // flag, true while the code is not in the right tree; the Tag keeps the bare
                    // code.
                    TreeListNode node = treeLeft.AppendNode(new object[]{dlmc + "("+dlbm+")" , true}, -1);
                    node.Tag = dlbm;

                    GeomInfo geoInfo = null;
                    UniqueThemeInfo uthemInfo = null;

                    if (_dicDLBMInfo.TryGetValue(dlbm, out uthemInfo))
                    {
                        geoInfo = uthemInfo.GeoInfo;
                        Image img = LegendConvertor.GetImageByDrawSymbol(geoInfo, new Size(16, 16), 9, m_sysLibGUID);
                        images.AddImage(img,dlbm);
                        // key counts only the images added, so it matches each image's index. If
                        // rows A, B and C have legend symbols only for A and C, A gets 0, C gets
                        // 1, and B keeps its default index.
                        node.StateImageIndex = key;
                        key++;
                    }
                }
            }
        }

        private void btnRight_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selection = this.treeLeft.Selection;
            int nodeCount = selection.Count;
            TreeListNode selectNode = null;
            for (int i = 0; i < nodeCount; i++)
            {
                selectNode = selection[i];
                // Disabled nodes are skipped, so clicking again with the same selection does not
                // add a code twice.
                string isEnable = selectNode.GetValue(1).ToString();
                bool isEn = false;
                bool.TryParse(isEnable, out isEn);
                if (isEn)
                {
                    TreeListNode range = this.treeRight.AppendNode(new object[] { selectNode.GetValue(0) }, -1);
                    range.Tag = selectNode.Tag;
                    range.StateImageIndex = selectNode.StateImageIndex;
                    selectNode.SetValue(1, false);
                }
            }
            return;
        }

        private void btnLeft_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selection = this.treeRight.Selection;
            int nodeCount = selection.Count;
            TreeListNode selectNode = null;
            string dlbm = null;
            // The selection is copied first, because removing nodes from treeRight inside the loop
            // would change the live selection.
            TreeListNode[] selectNodes = new TreeListNode[nodeCount];
            for (int i = 0; i < nodeCount; i++)
            {
                selectNodes[i] = selection[i];
            }
            for (int i = 0; i < nodeCount; i++)
            {
                selectNode = selectNodes[i];
                // The lookup is by display text, which matches because the right node copied the
                // left node's column 0 text.
                dlbm = selectNode.GetValue(0).ToString();
                TreeListNode node = this.treeLeft.FindNodeByFieldValue("全部地类", dlbm);
                if (node != null)
                {
                    node.SetValue(1, true);
                    // A right node with no matching left node stays where it is.
                    this.treeRight.Nodes.Remove(selectNode);
                }
            }
            return;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            m_arrDLPriority.Clear();

            string dlbm = null;
            // Tags hold the bare code, so the result contains codes, not display text.
            int count = this.treeRight.Nodes.Count;
            for (int i = 0; i < count; i++)
            {
                dlbm = this.treeRight.Nodes[i].Tag.ToString();
                this.m_arrDLPriority.Add(dlbm);
            }
            // Setting DialogResult closes a modal dialog and tells the caller to read
            // m_arrDLPriority.
            this.DialogResult = DialogResult.OK;
            return;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Closing a modal dialog reports Cancel, so m_arrDLPriority is not rebuilt.
            this.Close();
        }

        private void treeLeft_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            bool isEnable = false;
            // Column 1 is the enabled flag; codes already moved to the right tree are drawn grey.
            string strEnable = e.Node.GetValue(1).ToString();
            bool.TryParse(strEnable, out isEnable);
            if (isEnable)
            {
                e.Appearance.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                e.Appearance.ForeColor = System.Drawing.Color.LightGray;
            }
        }

        private void treeRight_DragDrop(object sender, DragEventArgs e)
        {
            TreeList treeList = sender as TreeList;
            //拖放的位置
            System.Drawing.Point pos = treeList.PointToClient(new System.Drawing.Point(e.X, e.Y));
            //draggedNode  被拖拽的节点
            TreeListNode draggedNode = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
            //destinationNode  目标节点
            TreeListNode destinationNode = treeList.CalcHitInfo(pos).Node;


            // The dragged node takes the index of the node under the cursor and the others shift
            // around it; this order is the priority order that btnOk_Click reads.
            treeList.SetNodeIndex(draggedNode, treeList.GetNodeIndex(destinationNode));
            e.Effect = DragDropEffects.None;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.treeLeft = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.btnRigt = new DevExpress.XtraEditors.SimpleButton();
            this.btnLeft = new DevExpress.XtraEditors.SimpleButton();
            this.treeRight = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnExit = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.treeLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeRight)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(7, 252);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(432, 28);
            this.labelControl3.TabIndex = 6;
            this.labelControl3.Text = "说明：将需要考虑优先级的地类由左边拖到右边，优先级由上到下依次降低，拖拽\r\n地类节点改变优先级。";
            // 
            // treeLeft
            // 
            this.treeLeft.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn3});
            this.treeLeft.Location = new System.Drawing.Point(4, 5);
            this.treeLeft.Name = "treeLeft";
            this.treeLeft.OptionsBehavior.Editable = false;
            this.treeLeft.OptionsSelection.MultiSelect = true;
            this.treeLeft.Size = new System.Drawing.Size(174, 228);
            this.treeLeft.TabIndex = 5;
            this.treeLeft.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeLeft_CustomDrawNodeCell);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "全部地类";
            this.treeListColumn1.FieldName = "全部地类";
            this.treeListColumn1.MinWidth = 69;
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowMove = false;
            this.treeListColumn1.OptionsColumn.AllowSort = false;
            this.treeListColumn1.OptionsColumn.ReadOnly = true;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            this.treeListColumn1.Width = 98;
            // 
            // treeListColumn3
            // 
            this.treeListColumn3.Caption = "是否有效";
            this.treeListColumn3.FieldName = "是否有效";
            this.treeListColumn3.Name = "treeListColumn3";
            this.treeListColumn3.OptionsColumn.AllowMove = false;
            this.treeListColumn3.OptionsColumn.AllowSort = false;
            this.treeListColumn3.OptionsColumn.ReadOnly = true;
            this.treeListColumn3.Width = 41;
            // 
            // btnRigt
            // 
            this.btnRigt.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.btnRigt.Location = new System.Drawing.Point(184, 51);
            this.btnRigt.Name = "btnRigt";
            this.btnRigt.Size = new System.Drawing.Size(75, 23);
            this.btnRigt.TabIndex = 7;
            this.btnRigt.Text = ">>";
            this.btnRigt.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // btnLeft
            // 
            this.btnLeft.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.btnLeft.Location = new System.Drawing.Point(184, 179);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(75, 23);
            this.btnLeft.TabIndex = 8;
            this.btnLeft.Text = "<<";
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // treeRight
            // 
            this.treeRight.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn2});
            this.treeRight.DragNodesMode = DevExpress.XtraTreeList.TreeListDragNodesMode.Advanced;
            this.treeRight.Location = new System.Drawing.Point(266, 5);
            this.treeRight.Name = "treeRight";
            this.treeRight.OptionsBehavior.DragNodes = true;
            this.treeRight.OptionsBehavior.Editable = false;
            this.treeRight.OptionsSelection.MultiSelect = true;
            this.treeRight.Size = new System.Drawing.Size(174, 228);
            this.treeRight.TabIndex = 9;
            this.treeRight.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeRight_DragDrop);
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "优先级地类";
            this.treeListColumn2.FieldName = "优先级地类";
            this.treeListColumn2.MinWidth = 69;
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowMove = false;
            this.treeListColumn2.OptionsColumn.AllowSort = false;
            this.treeListColumn2.OptionsColumn.ReadOnly = true;
            this.treeListColumn2.Visible = true;
            this.treeListColumn2.VisibleIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.btnOk.Location = new System.Drawing.Point(267, 296);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnExit
            // 
            this.btnExit.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.btnExit.Location = new System.Drawing.Point(357, 295);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 11;
            this.btnExit.Text = "退出";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // FormDLPriority
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(445, 325);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.treeRight);
            this.Controls.Add(this.btnLeft);
            this.Controls.Add(this.btnRigt);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.treeLeft);
            this.Name = "FormDLPriority";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "地类优先级设置";
            ((System.ComponentModel.ISupportInitialize)(this.treeLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeRight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
