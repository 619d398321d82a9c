/*
 * Lists the features of the active polygon layer whose geometry is a GeoPolygons and lets the user
 * inspect them without changing anything. On load the form finds the current map and its active
 * polygon layer. It scans the layer's feature class in a thread body handed to FormProgress. It
 * then fills a tree whose root is the layer name and whose children carry feature ids in their
 * Tag. Focusing a child fills a two-column name/value grid from that feature's attribute record,
 * and double-clicking a child moves the map control to the feature. The id list m_lstlOid is
 * written by the scan and is read by the UI only after the progress dialog closes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;

using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.Survey
{        
    public class FrmCmdSearchMutliPoly : DevExpress.XtraEditors.XtraForm
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraTreeList.TreeList treeList1;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private System.Windows.Forms.GroupBox groupBox3;
        private DevExpress.XtraEditors.LabelControl labelControl1;

        /// <summary>
        /// Holds the field name/value rows for the focused feature; its two string columns are
        /// added in InitializeBox, and its rows are cleared and refilled for each feature.
        /// </summary>
        private System.Data.DataTable m_dt = new System.Data.DataTable();
        
        private MapGIS.GeoMap.Map m_map = null;
        private MapGIS.GISControl.MapControl m_mapControl = null;
        private MapGIS.GeoMap.MapLayer m_mpLyr = null; //当前激活图层
        /// <summary>
        /// Set only when the layer's data is a SFeatureCls; the scan and the attribute lookup both
        /// read it.
        /// </summary>
        private MapGIS.GeoDataBase.SFeatureCls m_sfclsReg = null; //当前激活图层
                
        private MapGIS.GeoObjects.Att.Fields m_Fields = null; //属性列头
        private int m_nFldCount = 0;  //属性列总数

        private List<long> m_lstlOid = null; //属性表对应图元id

        private DevExpress.XtraTreeList.Nodes.TreeListNode m_rootNode = null;

        private System.ComponentModel.IContainer components = null;
                
        public FrmCmdSearchMutliPoly()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeBox must run first, because InitializeData binds m_dt and indexes the grid's
        /// columns, which only exist once m_dt has its two columns.
        /// </summary>
        private void FrmCmdSearchMutliPoly_Load(object sender, EventArgs e)
        {
            InitializeBox();            
            
            InitializeData();
        }
        
        private void InitializeBox()
        {
            gridView1.OptionsView.ShowGroupPanel = false;
            
            // One tree column with FieldName Name shows the value passed to AppendNode: the layer
            // name for the root and the feature id for each child.
            DevExpress.XtraTreeList.Columns.TreeListColumn colLinkId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            colLinkId.Name = "Name";
            colLinkId.FieldName = "Name";
            colLinkId.Caption = "图元";
            colLinkId.Visible = true;
            colLinkId.VisibleIndex = 1;            
            colLinkId.OptionsColumn.AllowMove = false;
            colLinkId.OptionsColumn.AllowEdit = false;
            colLinkId.OptionsColumn.AllowSize = true;
            colLinkId.OptionsColumn.AllowSort = false;
            treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { colLinkId });
            treeList1.OptionsMenu.EnableColumnMenu = false;

            m_dt.Columns.Add("字段名称", typeof(string));
            m_dt.Columns.Add("字段值", typeof(string));
            gridView1.OptionsCustomization.AllowSort = false;
            gridView1.OptionsMenu.EnableColumnMenu = false;
        }
        
        /// <summary>
        /// Each failure returns early. With no map or no active polygon layer, no tree is built; a
        /// layer whose data is not a SFeatureCls gets only the root node, with no scan and no
        /// message.
        /// </summary>
        private void InitializeData()
        {
            m_map = BaseGlobalOper.bridadorGetCurMap(null);
            if (m_map == null)
            {
                XtraMessageBox.Show("获取地图失败！");
                return;
            }
            m_mapControl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            m_mpLyr = BaseMapOper.bridadorMapGetActiveLayer(m_map, MapGIS.GeoObjects.GeomType.enumGeomTypePolygon);
            if (m_mpLyr == null)
            {
                XtraMessageBox.Show("没有当前激活图层！");
                return;
            }            
            string sRootName = m_mpLyr.Name;
            
            m_rootNode = treeList1.AppendNode(
                 new object[] { sRootName }, null);

            m_sfclsReg = m_mpLyr.GetData() as SFeatureCls;
            if (m_sfclsReg == null)
            {
                return;
            }

            m_Fields = m_sfclsReg.Fields; //属性列头
            m_nFldCount = m_Fields.Count; //属性列总数                        

            // InitWork becomes the thread body given to FormProgress, and the status text goes
            // through the process environment variable ThreadStatus. ShowDialog blocks this method
            // until the dialog closes.
            System.Threading.Thread Thread = new System.Threading.Thread(InitWork);
            FormProgress yfrm = new FormProgress("获取多区信息", Thread, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在获取多区信息...");
            yfrm.ShowDialog();
            
            // The scan leaves m_lstlOid null when it returns early, so it is replaced by an empty
            // list for the loop and count below.
            if (m_lstlOid == null)
            {
                m_lstlOid = new List<long>();
            }
            // Each id becomes a child node whose Tag holds the id. The focus and double-click
            // handlers parse it back, and the root's null Tag tells them apart.
            foreach (long lId in m_lstlOid)
            {
                DevExpress.XtraTreeList.Nodes.TreeListNode node =
                treeList1.AppendNode(
                new object[] { lId }, m_rootNode);
                node.Tag = lId;
            }
            // The grid is bound and its columns are set only when at least one id exists, since
            // indexes 0 and 1 refer to the columns built from m_dt on binding. With none, the grid
            // stays unbound and the empty-foreground handler draws its notice.
            if (m_lstlOid.Count > 0)
            {
                gridControl1.DataSource = m_dt;
                gridView1.Columns[0].OptionsColumn.AllowMove = false;
                gridView1.Columns[0].OptionsColumn.AllowEdit = false;
                gridView1.Columns[0].OptionsColumn.ReadOnly = true;
                gridView1.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
                gridView1.Columns[0].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;

                gridView1.Columns[1].OptionsColumn.AllowMove = false;
                gridView1.Columns[1].OptionsColumn.AllowEdit = true;
                gridView1.Columns[1].OptionsColumn.ReadOnly = true;
                gridView1.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
                gridView1.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            }            
            m_rootNode.Expanded = true;
            // Example: three ids give the caption 图元(3个), and zero gives 图元(0个).
            treeList1.Columns[0].Caption = string.Format("图元({0}个)", m_lstlOid.Count);
        }

        //获取地区多区        
        private void InitWork(object obj)
        {         
            // Runs as the thread body handed to FormProgress; it reads fields set before the
            // dialog opened and assigns m_lstlOid a fresh list before walking the cursor.
            if (m_mpLyr == null || m_sfclsReg == null)
            {
                return;
            }
            DebugTool.yDebugStrTime("获取多区  Select...");
            // Select gets a QueryDef with only its cursor type set. A null or empty result returns
            // with m_lstlOid left as it was.
            MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeInsert;
            MapGIS.GeoDataBase.RecordSet rsRet = m_sfclsReg.Select(queryDef);
            if (rsRet == null || rsRet.Count <= 0)
            {
                queryDef.Dispose();
                return;
            }
            long lOid = 0;            
            m_lstlOid = new List<long>();
            IGeometry geometry = null;
            DebugTool.yDebugStrTime("获取多区  MoveFirst...");
            // Same cursor walk as the split window: stop when MoveNext fails or the cursor is at
            // BOF, and skip ids of zero or less and null geometry.
            for (bool bBOF = rsRet.MoveFirst(); bBOF && !rsRet.IsBOF; bBOF = rsRet.MoveNext())
            {
                // bBOF is always true inside the body, so this ends the walk as soon as the cursor
                // reports EOF.
                if (bBOF == rsRet.IsEOF)
                {
                    break;
                }
                lOid = rsRet.CurrentID;
                if (lOid <= 0)
                {
                    continue;
                }
                geometry = rsRet.Geometry;
                if (geometry == null)
                {
                    continue;
                }                
                // Only GeoPolygons geometry is recorded; any other geometry type on the layer is
                // passed over.
                if (geometry is MapGIS.GeoObjects.Geometry.GeoPolygons)
                {
                    m_lstlOid.Add(lOid);                    
                }
            }
            DebugTool.yDebugStrTime("获取多区  End...");
            queryDef.Dispose();
            rsRet.Dispose();
        }

        /// <summary>
        /// Draws the red notice in the grid's empty area only when the scan found no ids. When ids
        /// exist but the grid has no rows, the area stays blank.
        /// </summary>
        private void gridView1_CustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
        {
            DevExpress.XtraGrid.Views.Base.ColumnView colium = sender as DevExpress.XtraGrid.Views.Base.ColumnView;
                        
            if (m_lstlOid == null || m_lstlOid.Count <= 0)
            {
                string s = "当前激活图层无多区图元！";
                System.Drawing.Font f = new System.Drawing.Font("宋体", 10, FontStyle.Bold);
                System.Drawing.Rectangle r = new Rectangle(e.Bounds.Top + 5, e.Bounds.Left + 30, e.Bounds.Right - 5, e.Bounds.Height - 5);
                e.Graphics.DrawString(s, f, System.Drawing.Brushes.Red, r);
            }            
        }

        /// <summary>
        /// The root's null Tag unbinds the grid. A child's Tag is turned back into an id, so Tag 57
        /// gives "57" and then 57. Text that does not parse gives 0 and leaves the grid as it was.
        /// </summary>
        private void treeList1_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            DevExpress.XtraTreeList.Nodes.TreeListNode node = e.Node;
            if (node == null)
            {
                return;
            }
            object oVal = node.Tag;
            if (oVal == null)
            {
                gridControl1.DataSource = null;
                return;
            }
            string sOid = oVal.ToString();
            long lOid = 0;
            long.TryParse(sOid, out lOid);
            if (lOid <= 0)
            {
                return;
            }
            if (m_Fields != null)
            {
                // Rows are cleared before the record is read, so a null record leaves an empty
                // table rather than the previous feature's values.
                m_dt.Rows.Clear();
                MapGIS.GeoObjects.Att.Record cAtt = m_sfclsReg.GetAtt(lOid); //获取属性信息               
                if (cAtt == null)
                {
                    return;
                }
                string sVal = "";
                // One row per field index, pairing m_Fields[i].FieldName with the same index's
                // value as text from GetFldToStr. m_nFldCount was counted once at load.
                for (int i = 0; i < m_nFldCount; i++)
                {
                    DataRow row = m_dt.NewRow();
                    row["字段名称"] = m_Fields[i].FieldName;
                    sVal = cAtt.GetFldToStr(i);
                    row["字段值"] = sVal;
                    m_dt.Rows.Add(row);
                }                
                
            }
            gridControl1.DataSource = m_dt;
            return;
        }

        /// <summary>
        /// Works on the node under the mouse pointer found by CalcHitInfo, not on the focused node,
        /// and only for the left button. The root and tags that do not parse to a positive id are
        /// ignored, as in the focus handler.
        /// </summary>
        private void treeList1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_mapControl == null || m_mpLyr == null)
            {
                return;
            }
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            DevExpress.XtraTreeList.TreeListHitInfo hitInfo = treeList1.CalcHitInfo(e.Location);
            if (hitInfo == null)
            {
                return;
            }
            DevExpress.XtraTreeList.Nodes.TreeListNode node = hitInfo.Node;
            if (node != null)
            {
                object oVal = node.Tag;
                if (oVal == null)
                {
                    return;
                }
                string sOid = oVal.ToString();
                long lOid = 0;
                long.TryParse(sOid, out lOid);
                if (lOid <= 0)
                {
                    return;
                }
                //定位到具体的图元
                BaseMapOper.bridadorJumpTo(this.m_mapControl, this.m_mpLyr as MapGIS.GeoMap.VectorLayer, lOid, true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the Load, FocusedNodeChanged, MouseDoubleClick and
        /// CustomDrawEmptyForeground events, which is how the handlers above get called.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.treeList1 = new DevExpress.XtraTreeList.TreeList();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.treeList1);
            this.groupBox1.Location = new System.Drawing.Point(4, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(150, 456);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "图层";
            // 
            // treeList1
            // 
            this.treeList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList1.Location = new System.Drawing.Point(3, 18);
            this.treeList1.Name = "treeList1";
            this.treeList1.Size = new System.Drawing.Size(144, 435);
            this.treeList1.TabIndex = 0;
            this.treeList1.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList1_FocusedNodeChanged);
            this.treeList1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeList1_MouseDoubleClick);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.gridControl1);
            this.groupBox2.Location = new System.Drawing.Point(153, 5);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(458, 388);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "属性列表";
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(3, 18);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(452, 367);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.CustomDrawEmptyForeground += new DevExpress.XtraGrid.Views.Base.CustomDrawEventHandler(this.gridView1_CustomDrawEmptyForeground);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.labelControl1);
            this.groupBox3.Location = new System.Drawing.Point(156, 396);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(455, 65);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "说明";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 25);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(384, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "查看当前编辑的区图层是否存在组合要素的情况，该功能不做任何处理。";
            // 
            // FrmCmdSearchMutliPoly
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(623, 485);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmCmdSearchMutliPoly";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "查看组合要素";
            this.Load += new System.EventHandler(this.FrmCmdSearchMutliPoly_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
