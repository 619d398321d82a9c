/*
 * Dialog that gathers the inputs for building a map-sheet index table and hands them back through
 * public fields rather than doing the work itself. On load it fills a scale combo and a scale tree
 * with the same eleven entries, A to K, and preselects range and destination layers by name from
 * the current map. Changing the range layer opens its feature class to show its extent and spatial
 * reference. The OK handler validates both layer URLs and the range data's spatial reference and,
 * in mixed mode, collects one layer per finer scale. It then closes with DialogResult.OK, after
 * which the caller reads m_strUrlRange, m_strUrlJhtb, m_strScale, m_dicScaleAndLayer,
 * m_bolAddPoint and m_bolNoUnion.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.SpatialRef;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.PluginEngine;
using MapGIS.GeoMap;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.UI.Controls;
namespace Bridador.Survey
{
    public partial class FrmCreateJHTB : HelpBaseForm
    {
        /// <summary>
        /// Scale letter to feature class URL for the finer scales; filled only in mixed mode, and
        /// the first URL for a letter wins.
        /// </summary>
        public Dictionary<string, string> m_dicScaleAndLayer = new Dictionary<string, string>();
        public string m_strUrlRange;
        public string m_strUrlJhtb;
        /// <summary>
        /// Single scale letter taken from the combo text, e.g. "H(1:5000)" gives "H".
        /// </summary>
        public string m_strScale;
        /// <summary>
        /// Only ever set to true by stbOK_Click; an unchecked box leaves whatever value the field
        /// already held.
        /// </summary>
        public bool m_bolAddPoint = false;
        /// <summary>
        /// Read on load to set the checkbox, so a caller can preset it before showing the form;
        /// like m_bolAddPoint, the OK handler only sets it to true.
        /// </summary>
        public bool m_bolNoUnion = false;

        /// <summary>
        /// 简单要素类
        /// </summary>
        private SFeatureCls m_sfcls = null;//选择图幅范围的简单要素类

        public FrmCreateJHTB()
        {
            InitializeComponent();
            // Pinning both limits to the designed size keeps the dialog from being resized, on top
            // of its fixed border.
            this.MaximumSize = this.MinimumSize = base.Size;       
        }

        /// <summary>
        /// Tree rows are appended in the same order as the combo items, so a node's Id lines up
        /// with the combo index that comboBoxEdit1_SelectedIndexChanged compares it against.
        /// </summary>
        private void FrmCreateJHTB_Load(object sender, EventArgs e)
        {
            this.treeListScale.AppendNode(new object[] { "A(1:1000000)", "" }, -1);
            this.treeListScale.AppendNode(new object[] { "B(1:500000)", "" }, -1);
            this.treeListScale.AppendNode(new object[] { "C(1:250000)", "" }, -1);
            this.treeListScale.AppendNode(new object[] { "D(1:100000)", "" }, -1);
            this.treeListScale.AppendNode(new object[] { "E(1:50000)", "" }, -1);
            this.treeListScale.AppendNode(new object[] { "F(1:25000)", "" }, -1);
            this.treeListScale.AppendNode(new object[] { "G(1:10000)", "" }, -1);
            this.treeListScale.AppendNode(new object[] { "H(1:5000)", "" }, -1);
            this.treeListScale.AppendNode(new object[] { "I(1:2000)", "" }, -1);
            this.treeListScale.AppendNode(new object[] { "J(1:1000)", "" }, -1);
            this.treeListScale.AppendNode(new object[] { "K(1:500)", "" }, -1);

            this.comboBoxEdit1.Properties.Items.Add("A(1:1000000)");
            this.comboBoxEdit1.Properties.Items.Add("B(1:500000)");
            this.comboBoxEdit1.Properties.Items.Add("C(1:250000)");
            this.comboBoxEdit1.Properties.Items.Add("D(1:100000)");
            this.comboBoxEdit1.Properties.Items.Add("E(1:50000)");
            this.comboBoxEdit1.Properties.Items.Add("F(1:25000)");
            this.comboBoxEdit1.Properties.Items.Add("G(1:10000)");
            this.comboBoxEdit1.Properties.Items.Add("H(1:5000)");
            this.comboBoxEdit1.Properties.Items.Add("I(1:2000)");
            this.comboBoxEdit1.Properties.Items.Add("J(1:1000)");
            this.comboBoxEdit1.Properties.Items.Add("K(1:500)");
            // Index 7 is "H(1:5000)"; setting it raises SelectedIndexChanged, and because the tree
            // is already filled, only the I, J and K rows stay visible.
            this.comboBoxEdit1.SelectedIndex = 7;

            Document pDocument = BaseGlobalOper.bridadorGetCurDocumet();
            Map pMap = BaseGlobalOper.bridadorGetCurMap();
            this.layerSelectComboBoxFirstLayer.Document = pDocument;
            layerSelectComboBoxDesLayer.Document = pDocument;
            // Layers are found by name in the current map; when none matches, the combo keeps no
            // preselection and the user must pick one before OK succeeds.
            MapGIS.GeoMap.MapLayer pMapLayer = BaseMapOper.bridadorMapGetLayer(pMap, "行政区", true);
            MapGIS.GeoMap.MapLayer pMapLayer2 = BaseMapOper.bridadorMapGetLayer(pMap, "接合图表", true);
            if (pMapLayer != null)
            {
                this.layerSelectComboBoxFirstLayer.SelectItemByHandle(pMapLayer.Handle);
            }
            if (pMapLayer2 != null)
            {
                this.layerSelectComboBoxDesLayer.SelectItemByHandle(pMapLayer2.Handle);
            }
            this.checkEditNoUnion.Checked = this.m_bolNoUnion;

        }

        #region 控件响应刷新事件

        /// <summary>
        /// 完成按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stbOK_Click(object sender, EventArgs e)
        {
            // The range URL is checked before the destination URL, so with both missing only the
            // first message shows.
            if (string.IsNullOrWhiteSpace(this.layerSelectComboBoxFirstLayer.SelectedItemUrl))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择空间数据");
                return;
            }
            m_strUrlRange = this.layerSelectComboBoxFirstLayer.SelectedItemUrl;
            if (string.IsNullOrWhiteSpace(this.layerSelectComboBoxDesLayer.SelectedItemUrl))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择存放位置");
                return;
            }
            m_strUrlJhtb = this.layerSelectComboBoxDesLayer.SelectedItemUrl;
            m_strScale = this.comboBoxEdit1.Text.Substring(0, 1);
            // The range class is opened only to read its spatial reference and is closed straight
            // away; pRefData stays null when the open fails or the class has no reference, and
            // both cases give the same message.
            SFeatureCls pSFeatureCls = GDBURLHelp.OpenXCls(m_strUrlRange) as SFeatureCls;
            SRefData pRefData = null;
            if (pSFeatureCls != null)
            {
                pRefData = pSFeatureCls.GDataBase.SpatialRefMng.Get(pSFeatureCls.SrID);
                pSFeatureCls.Close();
            }
            if (pRefData == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("选择的空间数据没有参考系");
                return;
            }

            #region 混合处理

            if (checkEditMul.Checked)//混合处理
            {
                // A fresh dictionary per click keeps picks from an earlier, rejected attempt out
                // of the result, though a failure part way through the loop still leaves the
                // entries added so far.
                this.m_dicScaleAndLayer = new Dictionary<string, string>();
                foreach (TreeListNode node in this.treeListScale.Nodes)
                {
                    // Only visible rows are read, i.e. the scales finer than the main scale chosen
                    // in comboBoxEdit1.
                    if (node.Visible)
                    {
                        string strScale = node.GetValue(0).ToString().Substring(0, 1);
                        string strSpatialSqrl = node.GetValue(1).ToString();

                        // Rows left without a layer are skipped, so mixed mode may end up with an
                        // empty dictionary.
                        if (string.IsNullOrEmpty(strSpatialSqrl.Trim()))
                        {
                            continue;
                        }

                        SFeatureCls pSFeatureCls1 = GDBURLHelp.OpenXCls(strSpatialSqrl) as SFeatureCls;
                        SRefData pRefData1 = null;
                        if (pSFeatureCls1 != null)
                        {
                            pRefData1 = pSFeatureCls1.GDataBase.SpatialRefMng.Get(pSFeatureCls1.SrID);
                            pSFeatureCls1.Close();
                        }
                        if (pRefData1 == null)
                        {
                            DevExpress.XtraEditors.XtraMessageBox.Show("比例尺:'" + strScale + "'选择的空间数据没有参考系");
                            return;
                        }
                        else
                        {
                            // Spatial references are compared by SRSName text only; any mismatch
                            // aborts the whole OK without closing the dialog.
                            if (pRefData1.SRSName != pRefData.SRSName)
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show("比例尺:'" + strScale + "'选择的空间数据参考系与范围图层的参考系不一致");
                                return;
                            }
                        }
                        // A repeated scale letter keeps its first URL.
                        if (!this.m_dicScaleAndLayer.ContainsKey(strScale))
                        {
                            this.m_dicScaleAndLayer.Add(strScale, strSpatialSqrl);
                        }
                    }
                }
            }

            #endregion

            if (checkEditAddPoint.Checked)
            {
                this.m_bolAddPoint = true;
            }

            if (this.checkEditNoUnion.Checked)
            {
                m_bolNoUnion = true;
            }
            // Setting DialogResult before Close is what tells a ShowDialog caller that the public
            // fields are filled.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// 选择图幅范围的空间数据更改属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void layerSelectComboBoxFirstLayer_EditValueChanged(object sender, EventArgs e)
        {
            // Opens a new feature class on every change of the range layer to fill the read-only
            // extent and reference boxes.
            m_sfcls = new SFeatureCls();
            if (!m_sfcls.Open(this.layerSelectComboBoxFirstLayer.SelectedItemUrl))
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("打开要素类失败！");
                return;
            }
            if (m_sfcls == null || m_sfcls.Count == 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("简单要素类为空！");
                return;
            }
            // XMin/YMin fill the first pair of boxes and XMax/YMax the second.
            this.txt_x1.Text = m_sfcls.Range.XMin.ToString();
            this.txt_y1.Text = m_sfcls.Range.YMin.ToString();
            this.txt_x2.Text = m_sfcls.Range.XMax.ToString();
            this.txt_y2.Text = m_sfcls.Range.YMax.ToString();
            string configPath = Bridador.BaseOper.BaseOperate.GetMainConfigPath();
            // The main config path is split on backslashes so that its fifth segment, strArr[4],
            // can be compared; e.g. "C:\a\b\c\ccsys_KZMJ\x" splits into "C:", "a", "b", "c",
            // "ccsys_KZMJ", ... and takes the special branch below.
            string[] strArr = configPath.Split('\\');
            SRefData sref = m_sfcls.GDataBase.SpatialRefMng.Get(m_sfcls.SrID);
            if (sref != null)
            {
                this.comboBoxEdit2.Text = sref.SRSName;
            }
            // With no spatial reference the class is closed and the central longitude and zone
            // boxes keep their previous text.
            if (sref == null)
            {
                m_sfcls.Close();
                return;
            }

            // Fewer than five path segments means strArr[4] does not exist, so the standard
            // display is used.
            if (strArr.Length < 5)
            {
                this.textEdit1.Text = sref.Lon.ToString();
                // Only ZoneType values -1 to 2 have a label; any other value leaves textEdit2
                // showing its previous text.
                switch ((int)sref.ZoneType)
                {
                    case -1:
                        this.textEdit2.Text = "未知分带";
                        break;
                    case 0:
                        this.textEdit2.Text = "6度分带";
                        break;
                    case 1:
                        this.textEdit2.Text = "3度分带";
                        break;
                    case 2:
                        this.textEdit2.Text = "1.5度分带";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (strArr[4] != "ccsys_KZMJ")
                {
                    this.textEdit1.Text = sref.Lon.ToString();
                    switch ((int)sref.ZoneType)
                    {
                        case -1:
                            this.textEdit2.Text = "未知分带";
                            break;
                        case 0:
                            this.textEdit2.Text = "6度分带";
                            break;
                        case 1:
                            this.textEdit2.Text = "3度分带";
                            break;
                        case 2:
                            this.textEdit2.Text = "1.5度分带";
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // In the ccsys_KZMJ case, AngUnit values 3, 4, 5 and 7 blank the longitude and
                    // zone boxes, while 6 and any unlisted value fall through to the standard
                    // display.
                    bool isJudge = false;
                    switch ((int)sref.AngUnit)
                    {
                        case 3:
                            isJudge = true;
                            this.textEdit1.Text = "";
                            this.textEdit2.Text = "";
                            break;
                        case 4:
                            isJudge = true;
                            this.textEdit1.Text = "";
                            this.textEdit2.Text = "";
                            break;
                        case 5:
                            isJudge = true;
                            this.textEdit1.Text = "";
                            this.textEdit2.Text = "";
                            break;
                        case 6:
                            break;
                        case 7:
                            isJudge = true;
                            this.textEdit1.Text = "";
                            this.textEdit2.Text = "";
                            break;

                    }
                    this.comboBoxEdit2.Text = sref.GCSName.ToString();
                    if (!isJudge)
                    {
                        this.textEdit1.Text = sref.Lon.ToString();
                        switch ((int)sref.ZoneType)
                        {
                            case -1:
                                this.textEdit2.Text = "未知分带";
                                break;
                            case 0:
                                this.textEdit2.Text = "6度分带";
                                break;
                            case 1:
                                this.textEdit2.Text = "3度分带";
                                break;
                            case 2:
                                this.textEdit2.Text = "1.5度分带";
                                break;
                            default:
                                break;
                        }

                    }
                }
            }

            // The feature class is closed and the reference object disposed only on this full
            // path; the early returns above handle their own cleanup.
            if (m_sfcls != null)
            {
                m_sfcls.Close();
            }
            if (sref != null)
            {
                sref.Dispose();
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sbtCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// 混合处理属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkEditMul_CheckedChanged(object sender, EventArgs e)
        {
            // The per-scale layer table can be edited only while mixed mode is checked; its rows
            // keep their values when it is disabled.
            if (checkEditMul.Checked)
            {
                this.groupBox3.Enabled = true;
            }
            else
            {
                this.groupBox3.Enabled = false;
            }
        }

        /// <summary>
        /// 弹出选择空间数据的文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repositoryItemButtonEditSelLayer_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Lets the user pick a simple feature class for one row of the scale table.
            GDBOpenFileDialog pGdbOpenFileDialog = new GDBOpenFileDialog();
            pGdbOpenFileDialog.Filter = "简单要素类|sfcls";
            if (pGdbOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                TreeListNode pNode = this.treeListScale.FocusedNode;
                if (pNode != null)
                {
                    // The URL goes into column 1, the layer column that stbOK_Click reads, on
                    // whichever row has focus.
                    pNode.SetValue(1, pGdbOpenFileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// 控制比例尺的显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxEdit1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Example: index 7 (H) shows nodes 8 to 10 (I, J, K); index 10 (K) hides every row, so
            // mixed mode then has nothing to collect.
            foreach (TreeListNode node in this.treeListScale.Nodes)
            {
                if (node.Id > this.comboBoxEdit1.SelectedIndex)
                {
                    node.Visible = true;
                }
                else
                {
                    node.Visible = false;
                }

            }
        }

        /// <summary>
        /// 存储位置新建功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void layerSelectComboBoxDesLayer_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Only the ellipsis button carries the "save" caption set in the designer, so the
            // plain dropdown button is ignored here.
            if (e.Button.Caption == "save")
            {
                GDBSaveFileDialog pGdbSaveFileDialog = new GDBSaveFileDialog();

                // Overwriting is allowed, so an existing class can be chosen as the destination.
                pGdbSaveFileDialog.CanOverwrite = true;
                pGdbSaveFileDialog.Filter = "简单要素类|sfclsr";
                if (DialogResult.OK == pGdbSaveFileDialog.ShowDialog())
                {
                    // The chosen URL is added to the combo so that stbOK_Click can read it back
                    // through SelectedItemUrl.
                    this.layerSelectComboBoxDesLayer.AddItemByUrl(pGdbSaveFileDialog.FileName);
                    this.layerSelectComboBoxDesLayer.SelectFirstItem();
                }
            }
        }


        #endregion



    }
}
