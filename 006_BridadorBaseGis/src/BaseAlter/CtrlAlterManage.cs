/*
 * Shows alter projects as root nodes of a DevExpress TreeList, with each project's activities as
 * child nodes, and keeps the tree matched to the AlterManageObj that supplies the records. Each
 * node carries its AlterPrj or AlterAct in Tag. FindPrjNode locates a project node by ID, and
 * InsPrj, RefreshAlterPrj, UpdateSelInfo and NodeOpenPrj all depend on it. Changes such as closing
 * a project or deleting an activity go to the manager first, and the affected project node is then
 * rebuilt from fresh records. A null manager is tolerated by null checks throughout.
 */
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace Bridador.BaseAlter
{
    /// <summary>
    /// 变更管理面板：变更项目及其动作的树
    /// </summary>
    public class CtrlAlterManage : UserControl
    {
        private AlterManageObj m_alterManageObj = null;
        private TreeList m_tree = new TreeList();

        public CtrlAlterManage(AlterManageObj mObj)
        {
            m_alterManageObj = mObj;
            // Only the first panel created registers itself in AO_Driver._fp; later panels leave
            // the existing value in place.
            if (AO_Driver._fp == null)
            {
                AO_Driver._fp = this;
            }
            m_tree.Dock = DockStyle.Fill;
            // RefreshAlterPrj writes to this column through its FieldName "Name", and AppendNode
            // fills columns from its value array in order, so the first value is the caption.
            m_tree.Columns.Add(new TreeListColumn { FieldName = "Name", Caption = "名称", VisibleIndex = 0 });
            Controls.Add(m_tree);
            if (mObj != null)
            {
                foreach (AlterPrj prj in mObj.GetPrjInfoList())
                {
                    InsPrj(prj);
                }
            }
        }

        /// <summary>
        /// 项目树
        /// </summary>
        public TreeList GetAlterTree()
        {
            return m_tree;
        }

        /// <summary>
        /// 当前打开项目的节点
        /// </summary>
        public TreeListNode NodeOpenPrj
        {
            get
            {
                // Null when there is no manager or no open project, or when the open project has
                // no root-level node.
                return m_alterManageObj == null || m_alterManageObj.m_openPrjObj == null ? null : FindPrjNode(m_alterManageObj.m_openPrjObj.lPrjID);
            }
        }

        private TreeListNode FindPrjNode(long lPrjID)
        {
            // Only root-level nodes are scanned, so a project node placed under a parentNode is
            // not found by ID.
            foreach (TreeListNode node in m_tree.Nodes)
            {
                AlterPrj prj = node.Tag as AlterPrj;
                if (prj != null && prj.lPrjID == lPrjID)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// 加入项目节点及其动作（iImage为节点图标，parentNode为空时在根下）
        /// </summary>
        public TreeListNode InsPrj(AlterPrj prj, int iImage = 0, TreeListNode parentNode = null)
        {
            if (prj == null)
            {
                return null;
            }
            // An existing node for this lPrjID is reused, so inserting the same project twice
            // updates its icon and activities instead of adding a second node.
            TreeListNode node = FindPrjNode(prj.lPrjID);
            if (node == null)
            {
                node = m_tree.AppendNode(new object[] { prj.strName }, parentNode);
                node.Tag = prj;
            }
            node.ImageIndex = iImage;
            FillActs(node, prj.lPrjID);
            return node;
        }

        private void FillActs(TreeListNode node, long lPrjID)
        {
            // Clearing first keeps the children matched to the current activity list. For example,
            // activity "Edit" with ID 12 is shown as Edit(12).
            node.Nodes.Clear();
            if (m_alterManageObj == null)
            {
                return;
            }
            foreach (AlterAct act in m_alterManageObj.GetActInfoList(lPrjID))
            {
                m_tree.AppendNode(new object[] { string.Format("{0}({1})", act.strActName, act.lActID) }, node).Tag = act;
            }
        }

        /// <summary>
        /// 按库中记录刷新项目节点
        /// </summary>
        public void RefreshAlterPrj(long lPrjID)
        {
            // There are three outcomes. If the record is gone, the node is removed. If the record
            // exists but has no node, a root node is created. If both exist, the tag, caption and
            // activities are refreshed in place.
            AlterPrj prj = m_alterManageObj == null ? null : m_alterManageObj.GetPrjInfo(lPrjID);
            TreeListNode node = FindPrjNode(lPrjID);
            if (prj == null)
            {
                m_tree.DeleteNode(node);
                return;
            }
            if (node == null)
            {
                InsPrj(prj);
                return;
            }
            node.Tag = prj;
            node.SetValue("Name", prj.strName);
            FillActs(node, lPrjID);
        }

        /// <summary>
        /// 选中项目
        /// </summary>
        public void UpdateSelInfo(long lPrjID)
        {
            TreeListNode node = FindPrjNode(lPrjID);
            if (node != null)
            {
                m_tree.SetFocusedNode(node);
                if (m_alterManageObj != null)
                {
                    // The cast holds because FindPrjNode only returns nodes whose Tag is an
                    // AlterPrj.
                    m_alterManageObj.m_selItemInfo = (AlterPrj)node.Tag;
                }
            }
        }

        /// <summary>
        /// 关闭项目
        /// </summary>
        public void CloseAlterLastPrj(long lPrjID)
        {
            if (m_alterManageObj != null)
            {
                // The project is closed first so the refresh reads its record as it is after
                // closing; if the manager no longer returns it, the node is removed.
                m_alterManageObj.ClosePrj(lPrjID);
            }
            RefreshAlterPrj(lPrjID);
        }

        /// <summary>
        /// 删除动作，成功返回1，失败0
        /// </summary>
        public int DeleteAct(long lActID)
        {
            if (m_alterManageObj == null)
            {
                return 0;
            }
            // The activity is read before it is deleted because its lPrjID is needed afterwards to
            // refresh the owning project node.
            AlterAct act = m_alterManageObj.GetActInfo(lActID);
            if (act == null || !m_alterManageObj.DeleteAct(lActID))
            {
                return 0;
            }
            RefreshAlterPrj(act.lPrjID);
            return 1;
        }
    }
}
