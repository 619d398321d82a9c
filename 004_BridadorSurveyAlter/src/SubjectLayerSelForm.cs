/*
 * Shows a dialog tree of the map's group layers, except the current subject named in Subject.ini,
 * each with the region layers it contains. The user picks one region layer. On load the stored
 * selection is cleared through writeInfoToConfig with 关. On OK the chosen layer name and its
 * subject name are set on LayerName and SubjectName and written with 开. The focus and check
 * handlers together keep only the focused leaf checked.
 */
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    public partial class SubjectLayerSelForm : DevExpress.XtraEditors.XtraForm
    {
        #region 公开变量
        /// <summary>
        /// Set only when OK accepts a region layer; both stay null after Cancel.
        /// </summary>
        public string SubjectName { get; private set; }
        public string LayerName { get; private set; }
        #endregion

        #region 内部变量
        private MapGIS.GeoMap.Map m_map = null;
        private DevExpress.XtraTreeList.Nodes.TreeListNode m_curNode = null;
        #endregion

        public SubjectLayerSelForm()
        {
            m_map = BaseGlobalOper.bridadorGetCurMap(null);

            InitializeComponent();
        }

        private void SubjectLayerSelForm_Load(object sender, EventArgs e)
        {
            string strMainLayerName = null;
            // If Subject.ini is missing, strMainLayerName stays null and no group layer is
            // excluded.
            string tempFile = AlterCommonOper.GetMainConfigPath() + "\\Template\\Subject.ini";

            if (System.IO.File.Exists(tempFile))
            {
                StringBuilder strTemp = new StringBuilder(255);

                BaseOper.BaseOperate.GetPrivateProfileString("当前图件", "图件显示名称", "", strTemp, 255, tempFile);

                strMainLayerName = strTemp.ToString();
            }

            //先清空已经选择的变更图层的配置信息
            AlterCommonOper.writeInfoToConfig("", "", "关");

            // The root node has parent -1 and image 0. Groups use image 1 and region layers image
            // 4, which simpleButton2_Click checks.
            DevExpress.XtraTreeList.Nodes.TreeListNode rootNode = appendNodeIntoTreeList("可选图层", null, -1, 0);

            if (null != m_map)
            {
                int nLayerCount = m_map.LayerCount;

                for (int i = 0; i < nLayerCount; i++)
                {
                    MapLayer mapLayer = m_map.get_Layer(i);

                    if (mapLayer.Type == LayerType.LayerGroup && mapLayer.Name != strMainLayerName)
                    {
                        // The top-level group name becomes the subject name for every layer
                        // beneath it, including layers in nested groups.
                        insertGroupLayer(mapLayer as GroupLayer, mapLayer.Name, rootNode.Id);
                    }
                }
            }

            treeList1.ExpandAll();
        }

        private void insertGroupLayer(GroupLayer groupLayer, string strSubjectName, int iParentId)
        {
            if (null != groupLayer)
            {
                DevExpress.XtraTreeList.Nodes.TreeListNode groupLayerNode = appendNodeIntoTreeList(groupLayer.Name, null, iParentId, 1);

                int nLayerCount = groupLayer.Count;

                for (int i = 0; i < nLayerCount; i++)
                {
                    MapLayer mapLayer = groupLayer[i];
                    if (mapLayer.Type == LayerType.LayerGroup)
                    {
                        insertGroupLayer(mapLayer as GroupLayer, strSubjectName, groupLayerNode.Id);
                    }
                    else
                    {
                        // Layers whose names end in _alter or _formal are not offered.
                        if ((mapLayer.Name.EndsWith("_alter")) || (mapLayer.Name.EndsWith("_formal"))) continue;

                        MapGIS.GeoDataBase.SFeatureCls pLayerSfcls = mapLayer.GetData() as MapGIS.GeoDataBase.SFeatureCls;

                        // Only region feature classes become selectable leaves. A group with none
                        // still shows as a childless node with image 1.
                        if (null != pLayerSfcls && pLayerSfcls.GeomType == MapGIS.GeoObjects.GeomType.Region)
                        {
                            appendNodeIntoTreeList(mapLayer.Name, strSubjectName, groupLayerNode.Id, 4);
                        }
                    }
                }
            }
        }

        private DevExpress.XtraTreeList.Nodes.TreeListNode appendNodeIntoTreeList(string strText, string strSubjectName, int iParentId, int iImageId)
        {
            DevExpress.XtraTreeList.Nodes.TreeListNode node = treeList1.AppendNode(strText, iParentId, iImageId, iImageId, iImageId);
            // Column 0 holds the display name and column 1 the subject name; the OK handler reads
            // both back with GetDisplayText.
            node.SetValue(0, strText);
            node.SetValue(1, strSubjectName);

            return node;
        }

        private void treeList1_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            //需要设置整行的选择状态
            if (null != e.OldNode)
            {
                // Unchecking the previously focused node keeps at most one node checked.
                e.OldNode.Checked = false;
            }

            if (null != e.Node)
            {
                // Nodes with children get a plain highlight and stay unchecked; leaves are
                // highlighted and checked when focused.
                if (e.Node.HasChildren)
                {
                    treeList1.Appearance.FocusedCell.BackColor = Color.White;
                    treeList1.Appearance.FocusedCell.ForeColor = Color.Black;
                }
                else
                {
                    treeList1.Appearance.FocusedCell.BackColor = Color.Blue;
                    treeList1.Appearance.FocusedCell.ForeColor = Color.White;
                    e.Node.Checked = true;
                }
            }
        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            // With no focused node, the click does nothing.
            if (null != treeList1.FocusedNode)
            {
                // Any node that is not a region layer leaf is refused as a selection.
                if (treeList1.FocusedNode.HasChildren || treeList1.FocusedNode.ImageIndex != 4)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("未选择相关图层图层 !", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    LayerName = treeList1.FocusedNode.GetDisplayText(0);
                    SubjectName = treeList1.FocusedNode.GetDisplayText(1);

                    // Saving with 开 replaces the selection cleared on load. Setting DialogResult
                    // closes the dialog when it is shown modally.
                    AlterCommonOper.writeInfoToConfig(SubjectName, LayerName, "开");

                    DialogResult = DialogResult.OK;
                }
            }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void treeList1_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            if (null != e.Node)
            {
                if (null != m_curNode)
                {
                    m_curNode.Checked = false;
                }

                if (e.Node.HasChildren)
                {
                    // A parent node cannot stay checked.
                    e.Node.Checked = false;
                }

                // Moving focus runs treeList1_FocusedNodeChanged, which unchecks the old node and
                // checks the new one if it is a leaf.
                treeList1.FocusedNode = e.Node;
            }
        }
    }
}
