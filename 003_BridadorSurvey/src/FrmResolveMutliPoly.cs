/*
 * Splits each feature of the active polygon layer whose geometry is a GeoPolygons into one feature
 * per polygon and writes the parts back to the same feature class. Load resolves the layer into
 * m_sfclsReg and shows its name. The split button hands go_ResolveMutliPoly to FormProgress as a
 * thread body and reports completion once the dialog closes. The worker first collects the
 * geometry, a cloned attribute record and the RegInfo for each matching id. It then deletes those
 * ids and appends each part inside an insert batch, with area and perimeter recalculated.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.PluginEngine;

using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    public class FrmResolveMutliPoly : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.SimpleButton btnResolve;
        private DevExpress.XtraEditors.GroupControl groupCtrlIntroduce;
        private System.Windows.Forms.TextBox textBoxFun;
        private MapGIS.GeoDataBase.SFeatureCls m_sfclsReg = null;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;

        public FrmResolveMutliPoly()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// m_sfclsReg stays null when there is no map, no active polygon layer, or data that is not
        /// a SFeatureCls. In that case the name box stays empty and the split button shows its
        /// message.
        /// </summary>
        private void FrmResolveMutliPoly_Load(object sender, EventArgs e)
        {
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap(null);
            if (map == null)
            {
                return;
            }
            MapGIS.GeoMap.MapLayer mpLyr = BaseMapOper.bridadorMapGetActiveLayer(map, GeomType.enumGeomTypePolygon);
            if (mpLyr == null)
            {
                return;
            }
            m_sfclsReg = mpLyr.GetData() as SFeatureCls;
            if (m_sfclsReg == null)
            {
                return;
            }                                    
            textBox1.Text = mpLyr.Name;
        }

        /// <summary>
        /// The completion message appears after the dialog closes in every case past the null
        /// check, including when the layer had no GeoPolygons features.
        /// </summary>
        private void btnResolve_Click(object sender, EventArgs e)
        {
            if (m_sfclsReg == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("没有当前激活图层！");
                return;
            }
            Thread thFC = new Thread(go_ResolveMutliPoly);
            FormProgress yfrm = new FormProgress("分解多区", thFC, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在分解多区...");
            yfrm.ShowDialog();
            XtraMessageBox.Show("分解完成！");
        }

        private void go_ResolveMutliPoly(object obj)
        {
            if (m_sfclsReg == null)
            {                
                return;
            }
            DebugTool.yDebugStrTime("分解多区  Select...");
            MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeInsert;
            MapGIS.GeoDataBase.RecordSet rsRet = m_sfclsReg.Select(queryDef);
            if (rsRet == null || rsRet.Count <= 0)
            {
                queryDef.Dispose();                
                return;
            }

            long lOid = 0;
            long nMutliCount = 0;
            // These three maps, keyed by feature id, hold what each new part needs after the
            // originals are deleted. Dictionary.Add throws if the same id is read twice.
            Dictionary<long, GeoPolygons> dicID2MutliPolys = new Dictionary<long, GeoPolygons>();
            Dictionary<long, Record> dicID2Att = new Dictionary<long, Record>();
            Dictionary<long, RegInfo> dicID2RegInfo = new Dictionary<long, RegInfo>();
            IGeometry geometry = null;
            DebugTool.yDebugStrTime("分解多区  MoveFirst...");
            // Loop runs from MoveFirst until MoveNext fails or the cursor is at BOF. Features
            // with an id of zero or less, or with no geometry, are skipped.
            for (bool bBOF = rsRet.MoveFirst(); bBOF && !rsRet.IsBOF; bBOF = rsRet.MoveNext())
            {
                // bBOF is always true inside the body, so this ends the walk once the cursor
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
                if (geometry is MapGIS.GeoObjects.Geometry.GeoPolygons)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygons polygons = geometry as MapGIS.GeoObjects.Geometry.GeoPolygons;
                    MapGIS.GeoObjects.Att.Record att = rsRet.Att;
                    // The attribute record is stored as a clone, while the geometry and RegInfo
                    // are stored as the cursor returned them.
                    MapGIS.GeoObjects.Att.Record att1 = att.Clone();
                    RegInfo info = rsRet.Info as RegInfo;
                    dicID2MutliPolys.Add(lOid, polygons);                    
                    dicID2RegInfo.Add(lOid, info);
                    dicID2Att.Add(lOid, att1);
                    nMutliCount++;
                }
            }
            DebugTool.yDebugStrTime("分解多区  MoveEnd...");
            if (nMutliCount > 0)
            {                
                DebugTool.yDebugStrTime(string.Format("分解多区  多区个数：{0}...", nMutliCount));

                // All originals are deleted by id before any part is appended, using only the ids
                // collected above.
                foreach (long oid in dicID2MutliPolys.Keys)
                {
                    m_sfclsReg.Delete(oid);
                }
                DebugTool.yDebugStrTime("分解多区  DeleteEnd...");

                // The appends run inside an insert batch closed by EndBatch below, and the deletes
                // above run outside it.
                m_sfclsReg.BeginBatch(BatchType.BatchTypeInsert);
                foreach (KeyValuePair<long,GeoPolygons> kv in dicID2MutliPolys)
                {
                    GeoPolygons polygons = kv.Value;
                    if (polygons == null)
                    {
                        continue;
                    }
                    // All parts of one feature share this one record and RegInfo, so every field
                    // other than mpArea and mpPerimeter is copied unchanged to each part.
                    Record att = dicID2Att[kv.Key];
                    RegInfo info = dicID2RegInfo[kv.Key];
                    int nSize = polygons.Count;
                    for (int i = 0; i < nSize; i++)
                    {
                        GeoPolygon polygon = polygons[i];
                        // The shared record is rewritten for each part before its Append, so each
                        // part gets its own values. For example, a feature of three polygons
                        // becomes three features whose mpArea values are the three polygons'
                        // areas. A field missing from the layer is left alone.
                        if (att.Fields.GetItem("mpArea") != null)
                        {
                            double dbArea = polygon.CalArea();
                            att.SetValue("mpArea", dbArea);
                        }
                        if (att.Fields.GetItem("mpPerimeter") != null)
                        {
                            double dbPeri = polygon.CalPerimeter();
                            att.SetValue("mpPerimeter", dbPeri);
                        }
                        m_sfclsReg.Append(polygon, att, info);
                    }
                }
                m_sfclsReg.EndBatch();
                DebugTool.yDebugStrTime("分解多区  AppendEnd...");
            }
            else
            {
                DebugTool.yDebugStrTime("分解多区  无多区...");
            }
            queryDef.Dispose();
            rsRet.Dispose();
            dicID2MutliPolys.Clear();
            dicID2Att.Clear();
            dicID2RegInfo.Clear();
        }
        
        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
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
        /// Builds the layout and wires Load and the two button Click events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.btnResolve = new DevExpress.XtraEditors.SimpleButton();
            this.groupCtrlIntroduce = new DevExpress.XtraEditors.GroupControl();
            this.textBoxFun = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.groupCtrlIntroduce)).BeginInit();
            this.groupCtrlIntroduce.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(289, 235);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 16;
            this.btnCancle.Text = "退出";
            this.btnCancle.ToolTip = "退出系统";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnResolve
            // 
            this.btnResolve.Location = new System.Drawing.Point(205, 235);
            this.btnResolve.Name = "btnResolve";
            this.btnResolve.Size = new System.Drawing.Size(75, 23);
            this.btnResolve.TabIndex = 15;
            this.btnResolve.Text = "分解";
            this.btnResolve.Click += new System.EventHandler(this.btnResolve_Click);
            // 
            // groupCtrlIntroduce
            // 
            this.groupCtrlIntroduce.Controls.Add(this.textBoxFun);
            this.groupCtrlIntroduce.Location = new System.Drawing.Point(2, 57);
            this.groupCtrlIntroduce.Name = "groupCtrlIntroduce";
            this.groupCtrlIntroduce.Size = new System.Drawing.Size(362, 159);
            this.groupCtrlIntroduce.TabIndex = 17;
            this.groupCtrlIntroduce.Text = "功能说明";
            // 
            // textBoxFun
            // 
            this.textBoxFun.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.textBoxFun.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxFun.Font = new System.Drawing.Font("Tahoma", 9F);
            this.textBoxFun.Location = new System.Drawing.Point(2, 23);
            this.textBoxFun.Multiline = true;
            this.textBoxFun.Name = "textBoxFun";
            this.textBoxFun.ReadOnly = true;
            this.textBoxFun.Size = new System.Drawing.Size(358, 134);
            this.textBoxFun.TabIndex = 0;
            this.textBoxFun.Text = "    将当前激活图层（区图层）包含的组合要素分解成单区要素，分解后的图元只维护默认属性，其他属性继承自原来的图元。";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 14);
            this.label1.TabIndex = 18;
            this.label1.Text = "当前激活图层：";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(103, 18);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(254, 22);
            this.textBox1.TabIndex = 19;
            // 
            // FrmResolveMutliPoly
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(372, 270);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupCtrlIntroduce);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnResolve);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmResolveMutliPoly";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "分解组合要素";
            this.Load += new System.EventHandler(this.FrmResolveMutliPoly_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupCtrlIntroduce)).EndInit();
            this.groupCtrlIntroduce.ResumeLayout(false);
            this.groupCtrlIntroduce.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
