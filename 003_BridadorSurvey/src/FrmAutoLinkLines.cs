/*
 * A dialog that joins lines in one line layer of the current map, matched on attribute fields the
 * user picks. Loading the form builds the tree columns and reads an optional XML config. That
 * config gives the description text and the default fields for each layer. It then lists the map's
 * line layers in the combo box. Choosing a layer resets the shared state (m_sfclsLin, m_fields,
 * m_strListFlds) and rebuilds the field tree. Checking tree nodes edits m_strListFlds, which the
 * link step joins with commas and passes to BaseGeometryOper.AutoLinkLines through a thread given
 * to a modal FormProgress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using System.Xml;
using DevExpress.XtraTreeList.Nodes;
using System.Data.SqlClient;
using DevExpress.XtraTreeList;
using MapGIS.PluginEngine;
using DevExpress.XtraTreeList.Columns;
using System.Data.SQLite;
using Bridador.GeoSqlite3;
using Bridador.Survey;

namespace Bridador.Survey
{
    /// <summary>
    /// Dialog for choosing a line layer and the fields used to join its lines; m_strListFlds holds
    /// the chosen field names between the tree handlers and the link step.
    /// </summary>
    public class FrmAutoLinkLines : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.SimpleButton btnLink;
        private System.Windows.Forms.TextBox txtSM;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox3;
        private DevExpress.XtraTreeList.TreeList treeListAttType;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditLyr;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.MemoEdit memoEditFld;
        /// <summary>
        /// xmaldoc配置文件
        /// </summary>
        private XmlDocument m_xmlDoc = null;
        /// <summary>
        /// 线要素类
        /// </summary>
        private SFeatureCls m_sfclsLin = null;
        /// <summary>
        /// 要素类字段
        /// </summary>
        private Fields m_fields = null;
        /// <summary>
        /// 线的字段列表
        /// </summary>
        private List<string> m_strListFlds = new List<string>();
        private System.ComponentModel.IContainer components = null;
        public FrmAutoLinkLines()
        {
            // The designer code also wires the Load, Click, SelectedValueChanged and
            // AfterCheckNode handlers.
            InitializeComponent();
        }

        //-----------------------------------------------------------------------------------------------
        private void FrmAutoLinkLines_Load(object sender, EventArgs e)
        {
            // The order matters: columns and config must exist before a layer is selected, because
            // selecting one runs InitializeTree, which reads m_xmlDoc and appends nodes to the
            // tree.
            InitializeTreeUI();
            InitializeXml();

            List<string> lstLayerName = new List<string>();

            List<MapLayer> lstLayers = new List<MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(null), ref lstLayers);
            foreach (MapLayer lyr in lstLayers)
            {
                SFeatureCls sfcls = lyr.GetData() as SFeatureCls;
                if (sfcls == null)
                {
                    continue;
                }
                // Only line feature classes are listed; layers with other geometry or non-feature
                // data are skipped.
                if (sfcls.GeomType != GeomType.enumGEOLINE)
                {
                    continue;
                }
                comboBoxEditLyr.Properties.Items.Add(lyr.Name);
                // This runs after every added layer, so the first line layer becomes selected. The
                // first assignment changes the selection from none to index 0, which raises
                // SelectedValueChanged and loads that layer's fields.
                if (comboBoxEditLyr.Properties.Items.Count > 0)
                {
                    comboBoxEditLyr.SelectedIndex = 0;
                }
            }
        }

        private void InitializeXml()
        {
            string strMainDir = BaseCfgOper.BridadorGetSubMainDirPath();
            // The config sits in the sub-main directory under a fixed file name.
            string strFile = strMainDir + "\\线自动连接.xml";

            // Without the file, m_xmlDoc stays null: txtSM stays empty and no field is
            // pre-checked.
            if (!(File.Exists(strFile)))
            {
                return;
            }

            m_xmlDoc = new XmlDocument();
            try
            {
                m_xmlDoc.Load(strFile);
                // Only the first Root/Item is read here; its tSM attribute is the description
                // shown in the read-only txtSM box.
                XmlNode node = m_xmlDoc.SelectSingleNode("Root/Item");
                if (node != null)
                {
                    XmlAttribute attr = node.Attributes["tSM"];
                    if (attr != null)
                    {
                        txtSM.Text = attr.Value;
                    }
                }
            }
            catch
            {
                // Any load or parse error is treated the same as a missing file.
                m_xmlDoc = null;
            }
        }

        /// <summary>
        /// 初始化树结构，主要设置列
        /// </summary>
        private void InitializeTreeUI()
        {
            // AppendNode fills columns in the order given, so this first column holds the field
            // name and the second the alias. The check handler relies on GetDisplayText(0)
            // returning the field name.
            DevExpress.XtraTreeList.Columns.TreeListColumn columnA = new TreeListColumn();
            columnA.Name = "FldCode";
            columnA.FieldName = "FldCode";
            columnA.Caption = "字段代码";
            columnA.Visible = true;
            columnA.VisibleIndex = 1;
            columnA.OptionsColumn.AllowMove = false;
            columnA.OptionsColumn.AllowEdit = false;
            columnA.OptionsColumn.AllowSize = true;
            columnA.OptionsColumn.AllowSort = false;
            DevExpress.XtraTreeList.Columns.TreeListColumn columnB = new TreeListColumn();
            columnB.Name = "FldName";
            columnB.FieldName = "FldName";
            columnB.Caption = "字段名称";
            columnB.Visible = true;
            columnB.VisibleIndex = 1;
            columnB.OptionsColumn.AllowMove = false;
            columnB.OptionsColumn.AllowEdit = false;
            columnB.OptionsColumn.AllowSize = true;
            columnB.OptionsColumn.AllowSort = false;
            treeListAttType.Columns.AddRange(new TreeListColumn[] { columnA, columnB });

            treeListAttType.OptionsMenu.EnableColumnMenu = false;
        }
        //-----------------------------------------------------------------------------------------------
        
        private void btnLink_Click(object sender, EventArgs e)
        {
            // The operation edits the layer in place, so the user must confirm first.
            DialogResult dr = XtraMessageBox.Show("连接后，数据不可恢复，是否继续连接", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if(!(dr == System.Windows.Forms.DialogResult.Yes))
            {
                return;
            }

            // The thread is handed to FormProgress, and ThreadStatus holds the status text in the
            // process environment. The completion message appears once the modal dialog closes.
            Thread th = new Thread(new ParameterizedThreadStart(go_AutoLinkLines));
            FormProgress frm = new FormProgress("线自动连接", th, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "线自动连接中，请稍后...");
            frm.ShowDialog();
            XtraMessageBox.Show("线自动连接完成");
        }

        private void go_AutoLinkLines(object parm)
        {
            // With no checked fields nothing is linked. Example: m_strListFlds {"Code","Name"}
            // becomes "Code,Name".
            if (m_strListFlds == null || m_strListFlds.Count <= 0)
                return;
            string strFlds = string.Join(",", m_strListFlds.ToArray());
            if (string.IsNullOrWhiteSpace(strFlds))
            {
                return;
            }

            DebugTool.yDebugStrTime(strFlds);

            DebugTool.yDebugStrTime("开始自动连接线...");
            // Passes the selected feature class, the comma list, null, a fixed 0.0001 and true.
            BaseGeometryOper.AutoLinkLines(m_sfclsLin, strFlds, null, 0.0001, true);
            DebugTool.yDebugStrTime("结束自动连接线...");
        }

        

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();

        }

        private void comboBoxEditLyr_SelectedValueChanged(object sender, EventArgs e)
        {
            // All state from the previous layer is cleared first, so fields checked there cannot
            // leak into the new layer's link list.
            this.m_strListFlds.Clear();
            m_fields = null;
            m_sfclsLin = null;
            this.treeListAttType.Nodes.Clear();
            this.memoEditFld.Text = "";

            string strName = this.comboBoxEditLyr.Text;
            if (string.IsNullOrWhiteSpace(strName))
            {
                return;
            }

            // The layer is looked up again by its display name in the current map; on failure the
            // tree stays empty and linking later returns early.
            m_sfclsLin = BaseGlobalOper.bridadorMapCurGetSfcls(strName);
            if (m_sfclsLin == null)
            {
                XtraMessageBox.Show(string.Format("获取{0}图层失败", strName));
                return;
            }
            this.m_fields = m_sfclsLin.Fields;
            this.InitializeTree();
        }

        private void InitializeTree()
        {
            if (m_fields == null)
            {
                return;
            }
            List<string> lstFlds = new List<string>();
            #region 获取配置连接字段
            if (m_xmlDoc != null)
            {
                // The config is matched by layer name: a layer element under Root/Item whose
                // tlyrName equals the combo text, with fld children naming fields in tEnName.
                XmlNode layerNode = m_xmlDoc.SelectSingleNode(string.Format("Root/Item/layer[@tlyrName='{0}']", this.comboBoxEditLyr.Text));

                if (layerNode != null)
                {
                    XmlNodeList lstFld = layerNode.SelectNodes("fld");
                    if (lstFld != null)
                    {
                        foreach (XmlNode node in lstFld)
                        {
                            XmlAttribute attrEnName = node.Attributes["tEnName"];
                            if(attrEnName!=null)
                            {
                                lstFlds.Add(attrEnName.Value);
                            }
                        }
                    }
                }

            }

            #endregion
            int flds_count = m_fields.Count;
            string strFldCode = "";
            string strFldName = "";
            string strTmpFlds = "";
            bool bNode = false;
            // Each field becomes one tree node. The second column shows the extended-field alias,
            // falling back to the field name when the alias is empty or blank. Example: field DLBM
            // with no alias shows DLBM twice.
            for (int i = 0; i < flds_count; i++)
            {
                strFldCode = "";
                Field field = m_fields.GetItem(i);
                strFldName = field.FieldName;
                ExtField extfield = field.GetExtField();
                if (extfield != null)
                {
                    strFldCode = extfield.Alias;
                }
                if (string.IsNullOrWhiteSpace(strFldCode))
                {
                    strFldCode = strFldName;
                }
                TreeListNode node = this.treeListAttType.AppendNode(new Object[] { strFldName, strFldCode }, -1);
                // Config names are compared with FieldName, case-sensitive. Matching fields start
                // checked and are added to m_strListFlds and the memo text.
                if (lstFlds.Contains(strFldName))
                {
                    node.CheckState = System.Windows.Forms.CheckState.Checked;
                    strTmpFlds = strTmpFlds + strFldName + Environment.NewLine;
                    m_strListFlds.Add(strFldName);
                    bNode = true;
                }
            }

            // Check boxes are switched on only after the nodes exist.
            this.treeListAttType.OptionsView.ShowCheckBoxes = true;
            if (bNode)
            {
                this.memoEditFld.Text = strTmpFlds;
            }
        }

        /// <summary>
        /// 以选择线字段发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeListAttType_AfterCheckNode(object sender, NodeEventArgs e)
        {
            TreeListNode node = e.Node;
            if (node == null)
            {
                return;
            }

            if (node.CheckState == CheckState.Checked)
            {
                // Column 0 holds the field name, so the list stores field names, not aliases.
                // Other check states leave the list unchanged.
                this.m_strListFlds.Add(node.GetDisplayText(0));
            }else if(node.CheckState==CheckState.Unchecked)
            {
                this.m_strListFlds.Remove(node.GetDisplayText(0));
            }

            if (m_fields == null)
                return;
            this.memoEditFld.Text = "";
            string strTmpFlds = "";
            int flds_count = m_fields.Count;
            // The memo is rebuilt in the layer's field order, not click order. Example: fields
            // A,B,C with C then A checked shows A then C.
            for (int i = 0; i < flds_count; i++)
            {
                Field field = this.m_fields.GetItem(i);
                if (field == null)
                    continue;
                if (this.m_strListFlds.Contains(field.FieldName))
                {
                    strTmpFlds = strTmpFlds + field.FieldName + Environment.NewLine;
                }
            }
            this.memoEditFld.Text = strTmpFlds;

        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container before the base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Text editing in the combo box is disabled, so its Text is always one of
        /// the listed layer names or empty.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnLink = new DevExpress.XtraEditors.SimpleButton();
            this.txtSM = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.treeListAttType = new DevExpress.XtraTreeList.TreeList();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.memoEditFld = new DevExpress.XtraEditors.MemoEdit();
            this.comboBoxEditLyr = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListAttType)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditFld.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditLyr.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnLink
            // 
            this.btnLink.Location = new System.Drawing.Point(453, 453);
            this.btnLink.Name = "btnLink";
            this.btnLink.Size = new System.Drawing.Size(75, 23);
            this.btnLink.TabIndex = 28;
            this.btnLink.Text = "连接";
            this.btnLink.Click += new System.EventHandler(this.btnLink_Click);
            // 
            // txtSM
            // 
            this.txtSM.BackColor = System.Drawing.Color.White;
            this.txtSM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSM.Location = new System.Drawing.Point(3, 18);
            this.txtSM.Multiline = true;
            this.txtSM.Name = "txtSM";
            this.txtSM.ReadOnly = true;
            this.txtSM.Size = new System.Drawing.Size(289, 107);
            this.txtSM.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtSM);
            this.groupBox4.Location = new System.Drawing.Point(319, 315);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(295, 128);
            this.groupBox4.TabIndex = 27;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "功能简介";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.treeListAttType);
            this.groupBox3.Location = new System.Drawing.Point(0, 36);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(313, 407);
            this.groupBox3.TabIndex = 26;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "线物字段列表";
            // 
            // treeListAttType
            // 
            this.treeListAttType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListAttType.Location = new System.Drawing.Point(3, 18);
            this.treeListAttType.Name = "treeListAttType";
            this.treeListAttType.Size = new System.Drawing.Size(307, 386);
            this.treeListAttType.TabIndex = 0;
            this.treeListAttType.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeListAttType_AfterCheckNode);
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(537, 453);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 25;
            this.btnCancle.Text = "退出";
            this.btnCancle.ToolTip = "退出系统";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.memoEditFld);
            this.groupBox2.Location = new System.Drawing.Point(319, 2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(292, 315);
            this.groupBox2.TabIndex = 24;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "连接字段列表";
            // 
            // memoEditFld
            // 
            this.memoEditFld.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoEditFld.Location = new System.Drawing.Point(3, 18);
            this.memoEditFld.Name = "memoEditFld";
            this.memoEditFld.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.memoEditFld.Properties.Appearance.Options.UseBackColor = true;
            this.memoEditFld.Properties.ReadOnly = true;
            this.memoEditFld.Size = new System.Drawing.Size(286, 294);
            this.memoEditFld.TabIndex = 0;
            // 
            // comboBoxEditLyr
            // 
            this.comboBoxEditLyr.Location = new System.Drawing.Point(65, 9);
            this.comboBoxEditLyr.Name = "comboBoxEditLyr";
            this.comboBoxEditLyr.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.comboBoxEditLyr.Properties.Appearance.Options.UseBackColor = true;
            this.comboBoxEditLyr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditLyr.Properties.LookAndFeel.SkinName = "Blue";
            this.comboBoxEditLyr.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditLyr.Size = new System.Drawing.Size(245, 21);
            this.comboBoxEditLyr.TabIndex = 29;
            this.comboBoxEditLyr.SelectedValueChanged += new System.EventHandler(this.comboBoxEditLyr_SelectedValueChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(11, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(48, 14);
            this.labelControl1.TabIndex = 30;
            this.labelControl1.Text = "线图层：";
            // 
            // FrmAutoLinkLines
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(623, 485);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.comboBoxEditLyr);
            this.Controls.Add(this.btnLink);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmAutoLinkLines";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "自动连接线";
            this.Load += new System.EventHandler(this.FrmAutoLinkLines_Load);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListAttType)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEditFld.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditLyr.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
