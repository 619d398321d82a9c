/*
 * Region selection tree that, when given a list of allowed codes, narrows itself to regions whose
 * codes lie on the path to, or under, an allowed code. The constructor removes the tree's
 * PreviewKeyDown and AfterExpand handlers by reflection, then expands everything, prunes and
 * collapses again. Pruning walks each level: every node is hidden first and shown again only when
 * its code prefix-matches an allowed code, after which its children are checked recursively.
 * Hidden nodes gather in _removeTreeLst and are detached from their parents in one pass
 * afterwards. The expand and custom-draw handlers repeat the same matching rule.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Bridador.BaseDC;
using Bridador.DcMainUI;
using Bridador.DataCheck;
using Bridador.GisOper;
using Bridador.JxEdit;
using Bridador.BaseOneMap;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{
    public class FormRegionTreeHG : BaseRegionTreeForm
    {
        private Dictionary<BaseRegionObject, List<BaseRegionObject>> _dicRemoveNodes = null;

        /// <summary>
        /// Shared by DeleteNoCurCanSel, CurRegionTree_AfterExpand and SetChildRegionVisible. Nodes
        /// left hidden are queued here during a walk, removed once it ends, and then the list is
        /// cleared.
        /// </summary>
        private List<DevExpress.XtraTreeList.Nodes.TreeListNode> _removeTreeLst = null;

        /// <summary>
        /// Codes the user may select. A null or empty list means no pruning is done.
        /// </summary>
        private List<string> strCanSelCodelst = null;

        /// <summary>
        /// The 名称 column, whose cell value holds each node's BaseRegionObject. If the column is
        /// absent it is null, which also turns pruning off.
        /// </summary>
        private TreeListColumn col = null;

        public FormRegionTreeHG(string rootRegionCode, int levelDepth, bool bMulSel,
            List<string> strCodeCanlst = null, bool bolTemp = true)
            : base(rootRegionCode, levelDepth, bMulSel, "", new DcPublicInvoker(),bolTemp)
        {
            _removeTreeLst = new List<DevExpress.XtraTreeList.Nodes.TreeListNode>();
            _dicRemoveNodes = new Dictionary<BaseRegionObject, List<BaseRegionObject>>();
            this.strCanSelCodelst = strCodeCanlst;

            col = CurRegionTree.Columns["名称"];
            ClearEvents(this.CurRegionTree, "PreviewKeyDown");

                // Pruning runs on the fully expanded tree, and collapsing afterwards shows only
                // the top level again.
                CurRegionTree.ExpandAll();
                DeleteNoCurCanSel();
                CurRegionTree.CollapseAll();

                // AfterExpand handlers are removed only after the prune, so they were still
                // attached while ExpandAll ran.
                ClearEvents(this.CurRegionTree, "AfterExpand");
        }

        /// <summary>
        /// 清除事件
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="eventName"></param>
        private void ClearEvents(object ctrl, string eventName)
        {
            if (ctrl == null || string.IsNullOrWhiteSpace(eventName)) return;
            // IgnoreCase lets the backing field be found even when its name differs from the
            // event's only in letter case.
            System.Reflection.BindingFlags bf = System.Reflection.BindingFlags.IgnoreCase
                | System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Static
                | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic;
            System.Reflection.EventInfo[] events = ctrl.GetType().GetEvents(bf);
            // The component's non-public Events list holds the handlers, keyed by the object
            // stored in the field looked up below.
            System.ComponentModel.EventHandlerList list = (ctrl.GetType().GetProperty("Events",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(ctrl, new object[0])) as System.ComponentModel.EventHandlerList;
            if (events == null || events.Length < 1) return;
            for (int i = 0; i < events.Length; i++)
            {
                // A failure on one event, such as a null chain when no handler is registered, is
                // swallowed so the loop goes on to the remaining events.
                try
                {
                    System.Reflection.EventInfo e = events[i];
                    if (e.Name != eventName) continue;
                    Bridador.BaseOper.DebugTool.yDebugStr(e.Name);
                    // The field named like the event is read as the key into Events. Every
                    // delegate in the chain under that key is then detached through the event's
                    // remove accessor.
                    System.Reflection.FieldInfo fi = e.DeclaringType.GetField(e.Name, bf);
                    if (fi != null)
                    {
                        object obj = fi.GetValue(ctrl);
                        Delegate dele = list[obj];
                        foreach (Delegate d in dele.GetInvocationList())
                        {
                            e.RemoveEventHandler(ctrl, d);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        private void DeleteNoCurCanSel()
        {
            if (col == null || strCanSelCodelst == null
                || strCanSelCodelst.Count == 0)
            {
                return;
            }

            BaseRegionObject baseReg = null;

            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in CurRegionTree.Nodes)
            {
                // Each top-level node starts hidden and becomes visible again only on a match.
                node.Visible = false;
                baseReg = node.GetValue(col) as BaseRegionObject;

                if (baseReg != null && !string.IsNullOrWhiteSpace(baseReg.RegionCode))
                {
                    int nLen = baseReg.RegionCode.Length;
                    string strTrimCode = baseReg.RegionCode;
                    // Codes of up to 6 characters lose leading and trailing zeros before matching,
                    // so "420100" becomes "4201". Longer codes are matched whole.
                    if (nLen <= 6)
                    {
                        strTrimCode = baseReg.RegionCode.Trim('0');
                    }
                    if (string.IsNullOrWhiteSpace(strTrimCode))
                    {
                        // A code made only of zeros, such as "000000", trims to empty and is
                        // skipped without being queued. The node stays hidden but is not removed.
                        continue;
                    }
                    List<string> findLst = null;
                    //如果Enumerable为null，则枚举将引发ArgumentNullException。
                    try
                    {
                        // A match in either direction keeps the node. Either an allowed code lies
                        // under this region ("420101001" starts with "4201"), or this region lies
                        // under an allowed code ("420101001001" starts with "420101001").
                        findLst = strCanSelCodelst.Where(x =>
                                    {
                                        return x.StartsWith(strTrimCode) || strTrimCode.StartsWith(x);
                                    }).ToList();
                    }
                    catch
                    {
                        continue;
                    }

                    //如果当期index在当期选择行政区范围内
                    if (findLst != null && findLst.Count > 0)
                    {
                        node.Visible = true;
                        SetChildRegionVisible(node);
                    }
                }

                if (!node.Visible)
                {
                    _removeTreeLst.Add(node);
                }
            }

            // Removal waits until the walk is over, so no Nodes collection changes while it is
            // being enumerated.
            if (_removeTreeLst != null && _removeTreeLst.Count > 0)
            {
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode item in _removeTreeLst)
                {
                    // Top-level nodes have no parent, so they stay in place but hidden. Only
                    // nested nodes queued by SetChildRegionVisible are actually removed.
                    if (item.ParentNode == null)
                    {
                        continue;
                    }

                    item.ParentNode.Nodes.Remove(item);
                }

                _removeTreeLst.Clear();
            }

        }

        /// <summary>
        /// Makes a node visible when its code matches no allowed code. A null allowed list makes
        /// Where throw, and the handler then returns without changing anything.
        /// </summary>
        void CurRegionTree_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            BaseRegionObject baseReg = e.Node.GetValue(col) as BaseRegionObject;
            if (baseReg != null && !string.IsNullOrWhiteSpace(baseReg.RegionCode))
            {
                int nLen = baseReg.RegionCode.Length;
                string strTrimCode = baseReg.RegionCode;
                if (nLen <= 6)
                {
                    strTrimCode = baseReg.RegionCode.Trim('0');
                }
                if (string.IsNullOrWhiteSpace(strTrimCode))
                {
                    return;
                }
                List<string> findLst = null;
                try
                {
                    findLst = strCanSelCodelst.Where(x =>
                            {
                                return x.StartsWith(strTrimCode) || strTrimCode.StartsWith(x);
                            }).ToList();
                }
                catch
                {
                    return;
                }

                if (findLst == null || findLst.Count == 0)
                {
                    e.Node.Visible = true;
                }
            }
        }

        /// <summary>
        /// Applies the same hide-then-match rule to the children of the node just expanded. Matched
        /// children are recursed into, and queued non-matches are removed once the loop ends.
        /// </summary>
        void CurRegionTree_AfterExpand(object sender, NodeEventArgs e)
        {
            if (col == null || strCanSelCodelst == null
                || strCanSelCodelst.Count == 0)
            {
                return;
            }
            BaseRegionObject baseReg = null;
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in e.Node.Nodes)
            {
                node.Visible = false;
                baseReg = node.GetValue(col) as BaseRegionObject;

                if (baseReg != null && !string.IsNullOrWhiteSpace(baseReg.RegionCode))
                {
                    int nLen = baseReg.RegionCode.Length;
                    string strTrimCode = baseReg.RegionCode;
                    if (nLen <= 6)
                    {
                        strTrimCode = baseReg.RegionCode.Trim('0');
                    }
                    // As in DeleteNoCurCanSel, an all-zero short code is skipped, so that child
                    // stays hidden without being removed.
                    if (string.IsNullOrWhiteSpace(strTrimCode))
                    {
                        continue;
                    }
                    List<string> findLst = null;
                    try
                    {
                        findLst = strCanSelCodelst.Where(x =>
                                {
                                    return x.StartsWith(strTrimCode) || strTrimCode.StartsWith(x);
                                }).ToList();
                    }
                    catch
                    {
                        continue;
                    }

                    //如果当期index在当期选择行政区范围内
                    if (findLst != null && findLst.Count > 0)
                    {
                        node.Visible = true;
                        SetChildRegionVisible(node);
                    }

                }
                if (!node.Visible)
                {
                    _removeTreeLst.Add(node);
                }

            }

            if (_removeTreeLst != null && _removeTreeLst.Count > 0)
            {
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode item in _removeTreeLst)
                {
                    if (item.ParentNode == null)
                    {
                        continue;
                    }

                    item.ParentNode.Nodes.Remove(item);
                }
                _removeTreeLst.Clear();
            }

        }

        /// <summary>
        /// Recursive step that hides each child, re-shows those whose codes prefix-match an allowed
        /// code, and descends into them. Non-matching children are only queued in _removeTreeLst;
        /// the caller removes them. It relies on col and strCanSelCodelst having been checked by
        /// the callers.
        /// </summary>
        private void SetChildRegionVisible(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            if (node == null)
            {
                return;
            }
            BaseRegionObject baseReg = null;
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode nodeChild in node.Nodes)
            {
                nodeChild.Visible = false;
                baseReg = nodeChild.GetValue(col) as BaseRegionObject;

                if (baseReg != null && !string.IsNullOrWhiteSpace(baseReg.RegionCode))
                {
                    int nLen = baseReg.RegionCode.Length;
                    string strTrimCode = baseReg.RegionCode;
                    if (nLen <= 6)
                    {
                        strTrimCode = baseReg.RegionCode.Trim('0');
                    }
                    if (string.IsNullOrWhiteSpace(strTrimCode))
                    {
                        // Zero-only short codes are skipped here too: the child is neither shown
                        // nor queued.
                        continue;
                    }
                    List<string> findLst = null;
                    try
                    {
                        findLst = strCanSelCodelst.Where(x =>
                                {
                                    return x.StartsWith(strTrimCode) || strTrimCode.StartsWith(x);
                                }).ToList();
                    }
                    catch
                    {
                        continue;
                    }

                    if (findLst != null && findLst.Count > 0)
                    {
                        nodeChild.Visible = true;
                        SetChildRegionVisible(nodeChild);
                    }
                }

                if (!nodeChild.Visible)
                {
                    _removeTreeLst.Add(nodeChild);
                }
            }
        }
    }
}
