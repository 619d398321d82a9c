/*
 * A region-picking dialog built on a base region-tree form. The constructor reads the "名称" column,
 * shows the tree's find panel, expands every node and re-applies the remembered codes whenever the
 * year selection changes. SetIsSelectedCode stores a code list in _strCodelst, then walks each
 * root and, through SetCheckState, every descendant, checking nodes whose region object has a
 * RegionCode in the list. SelectRegion creates the form, pre-checks any given codes, shows it
 * modally and returns the checked regions on OK, otherwise null.
 */
using DevExpress.XtraTreeList.Columns;
using Bridador.BaseDC;
using Bridador.BaseOneMap;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Bridador.Survey {
    public class FormVillTownSelect : BaseRegionTreeForm {

        #region 属性与字段

        /// <summary>
        /// 用于保存选中的区划单位的字符串列表
        /// </summary>
        List<string> _strCodelst = null;

        /// <summary>
        /// "名称"列
        /// </summary>
        TreeListColumn col = null;

        #endregion 属性与字段

        #region 构造函数

        public FormVillTownSelect(string rootRegionCode, int levelDepth = 4, bool bMulSel = true, bool bolTemp = true)
            : base(rootRegionCode, levelDepth, bMulSel, "", new DcPublicInvoker(), bolTemp) {
            this.Text = "选择区域";
            //不允许最大化
            MaximizeBox = false;
            //获取"名称"列
            col = CurRegionTree.Columns["名称"];
            //树的查找面板设置
            CurRegionTree.OptionsFind.AllowFindPanel = true;
            CurRegionTree.OptionsFind.AlwaysVisible = true;

            CurRegionTree.ExpandAll();
            // On each year change the tree is expanded again and the last stored list re-applied;
            // if no non-empty list was ever passed, _strCodelst is still null and
            // SetIsSelectedCode returns at once.
            RegionTreeControl.SelectYearChanged += (year) => {
                CurRegionTree.ExpandAll();
                SetIsSelectedCode(_strCodelst);
            };
        }

        #endregion 构造函数

        #region 其他方法

        /// <summary>
        /// 根据区划单位的Code列表设置选中的区划单位
        /// </summary>
        /// <param name="strCodelst">区划单位的Code列表</param>
        public void SetIsSelectedCode(List<string> strCodelst) {
            // A null or empty list returns before _strCodelst is replaced, so an earlier list
            // stays in effect for the year-change handler.
            if (strCodelst == null || strCodelst.Count == 0) {
                return;
            }
            _strCodelst = strCodelst;
            //遍历根节点
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode root in CurRegionTree.Nodes) {
                BaseRegionObject regionObj = root.GetValue(col) as BaseRegionObject;
                // Contains is a linear scan, so cost grows with nodes times codes. A node without
                // a BaseRegionObject value is not checked, but its children are still visited.
                if (regionObj != null && strCodelst.Contains(regionObj.RegionCode)) {
                    root.Checked = true;
                }
                SetCheckState(root, strCodelst);
            }
        }
        /// <summary>
        /// Depth-first walk over all descendants; matching nodes are only ever set checked, never
        /// unchecked, so nodes checked earlier stay checked.
        /// </summary>
        private void SetCheckState(DevExpress.XtraTreeList.Nodes.TreeListNode node, List<string> strCodelst) {
            if (node == null || strCodelst == null || strCodelst.Count == 0) {
                return;
            }
            //遍历子节点
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode child in node.Nodes) {
                BaseRegionObject regionObj = child.GetValue(col) as BaseRegionObject;
                if (regionObj != null && strCodelst.Contains(regionObj.RegionCode)) {
                    child.Checked = true;
                }
                SetCheckState(child, strCodelst);
            }
        }
        #endregion
    }

    public class PublicInvokerVilltown {

        /// <summary>
        /// 打开选择区划单位窗体
        /// </summary>
        /// <param name="rootRegionCode">区划根节点的Code</param>
        /// <param name="levelDepth">需要显示的区划级别</param>
        /// <param name="bMulSel">是否为多选</param>
        /// <param name="bJump">是否跳过节点的选择直接选择下级节点</param>
        /// <param name="strSelCodes">初始选中的区划单位Code的列表</param>
        /// <returns>选中的区划单位的列表</returns>
        public static List<BaseRegionObject> SelectRegion(string rootRegionCode, int levelDepth, bool bMulSel, bool bJump, List<string> strSelCodes, bool hasYear = true) {
            var form = new FormVillTownSelect(rootRegionCode, levelDepth, bMulSel, hasYear) { };
            if (strSelCodes != null && strSelCodes.Count > 0) {
                form.SetIsSelectedCode(strSelCodes);
            }
            // Any result other than OK, such as cancelling, yields null, so callers must handle
            // null as well as a list.
            if (form.ShowDialog() == DialogResult.OK) {
                return form.ArrCheckedNode;
            }
            return null;
        }
    }
}
