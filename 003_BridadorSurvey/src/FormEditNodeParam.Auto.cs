/*
 * Holds the state that the node-parameter dialog's handlers share. This includes the node
 * attribute being edited, the command table and its two selected-row indexes, and four
 * dictionaries that hold one DataTable per check-item tree level, keyed by tree caption.
 * Fourth-level keys have the form "type caption:layer name". The check-item tables stay empty
 * until the second tab is first opened, which the first-open flag records. Saving reads the
 * third-level tables back into the node attribute.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes;

namespace Bridador.Survey
{
    partial class FormEditNodeParam
    {
        /// <summary>
        /// Returns the NodeAttribute passed to the constructor. The Save button writes the chosen
        /// library, class, function name and check codes straight into it, so the caller reads the
        /// results through this property after an OK result.
        /// </summary>
        public NodeAttribute NodeAttribute { get { return m_CurrentFlowNodeAttribute; } }
        // 流程节点属性, 含有流程节点前一节点传递的检查项和当前要绑定的命令信息
        private NodeAttribute m_CurrentFlowNodeAttribute = null;
        // 绑定命令gridControl的dataTable
        private DataTable m_DtBindCommandGridControlDataSource = null;
        // 设定检查项的treeList是否第一次弹出
        private bool m_SetCheckItemFlag = false;
        // 存储检查项的详细信息的xml文件路径
        private readonly string m_CheckItemEntireInfoXmlPath = string.Empty;
        // 存储各级检查项节点的xml文件所在目录
        private readonly string m_CheckItemDetailInfoXmlDir = string.Empty;
        // 检查界面的treeList的主节点下的字子节点,存储第一级树节点的信息
        private Dictionary<string, DataTable> m_FirTreeListNodeDic = new Dictionary<string, DataTable>();
        // 检查界面的treeList的主节点下的字子节点的下面所有子节点,存储第二级树节点的信息,该DataTable存储第二级节点下面包含的检查项类型(电，拓扑，标准……)
        private Dictionary<string, DataTable> m_SecTreeListNodeDic = new Dictionary<string, DataTable>();
        // 存储第三级树节点的信息,第三级树节点存储检查项的类型，存储属性列为：选择	序号	OID(ID)	检查代码	图层名称	层名	缺陷级别	检查命令	执行程序
        private Dictionary<string, DataTable> m_TrdTreeListNodeDic = new Dictionary<string, DataTable>();
        // 存储第四级树节点的信息,第四级树节点存储检查项类型对应的图层名称，存储属性列为：选择	序号	OID(ID)	检查代码	图层名称	层名	缺陷级别	检查命令	执行程序
        private Dictionary<string, DataTable> m_ForthTreeListNodeDic = new Dictionary<string, DataTable>();

        /// <summary>
        /// Key of the DataTable currently bound to the right-hand grid. GvCheckItemDetailRebind
        /// compares the clicked node's key with it, ignoring case, and skips rebinding when they
        /// are equal.
        /// </summary>
        private string m_CurrentTreeListNodeName = string.Empty;

        /// <summary>
        /// Application base directory. AnalysisSolutionInfoXml appends the process name and
        /// ".exe.Config" directly, relying on the trailing separator this path carries.
        /// </summary>
        private string m_CurrentSystemExeDir = System.AppDomain.CurrentDomain.BaseDirectory;
        // 记录作业流程界面窗口当前选中节点的检查项类型，存储的是检查项类型与类型对应的检查项编码List，类型之间以","分隔
        private Dictionary<string, string> m_CurrentFlowNodeCheckItemDic = new Dictionary<string, string>();
        // 作业流程界面窗口当前选择的流程节点，绑定的动态库名称.dll
        private string m_CurrentFlowNodeLinkLibName = string.Empty;
        // 作业流程界面窗口当前选择的流程节点，绑定的动态库下的类名名称
        private string m_CurrentFlowNodeLinkClassName = string.Empty;
        // 第一个TabControlPage绑定命令窗口当前选择的命令所在的行索引
        int m_CurrentSelectCommandRowIndex = -1;
        // 第一个TabControlPage绑定命令窗口上一次选择的命令所在的行索引
        int m_PreviousSelectCommandRowIndex = -1;
        // 存储检查项的详细信息列表
        private DataTable m_DtGvCheckItemDataSource = null;
        // 存储当前treeList中选择的节点
        private TreeListNode m_CurrentFocusTreeListNode = null;
        // 检查项列表中选择列的checkbox编辑器
        RepositoryItemCheckEdit m_GvCheckItemSelectColumnEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
    }
}
