// Stand-in for MapGIS: dialogs to choose classes of the geodatabases (as GDBP URLs) and the workspace tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;

namespace MapGIS.UI.Controls
{
    /// <summary>选择地理数据库中的类；FileName(s)为其URL</summary>
    public class GDBOpenFileDialog : IDisposable
    {
        /// <summary>本机服务名（映射到地理数据库文件夹）</summary>
        public const string LocalServer = "MapGISLocal";

        public GDBOpenFileDialog()
        {
            Filter = "";
            FileName = "";
            FileNames = new string[0];
        }

        public string Filter { get; set; }
        private int m_iFilterIndex;
        private bool m_bFilterIndexSet;

        /// <summary>所选的过滤项（从1起）：调用方设了的留着（窗口开在该项上），没设的为所选类的种类在过滤串中的序号</summary>
        public int FilterIndex
        {
            get { return m_iFilterIndex; }
            set { m_iFilterIndex = value; m_bFilterIndexSet = true; }
        }
        /// <summary>是否可进入表（属性表类）</summary>
        public bool EnterTable { get; set; }
        public string Title { get; set; }
        public bool Multiselect { get; set; }
        public string FileName { get; set; }
        public string[] FileNames { get; set; }

        /// <summary>过滤串"说明|sfcls|说明|acls"中的类种类（ras为栅格数据集）</summary>
        internal List<XClsType> FilterTypes()
        {
            List<XClsType> lstType = new List<XClsType>();
            string[] parts = (Filter ?? "").Split('|');
            for (int i = 1; i < parts.Length; i += 2)
            {
                string strKind = parts[i].Trim().ToLowerInvariant();
                if (strKind.StartsWith("sfcls"))
                {
                    lstType.Add(XClsType.SFCls);
                }
                else if (strKind == "acls")
                {
                    lstType.Add(XClsType.ACls);
                }
                else if (strKind == "ocls")
                {
                    lstType.Add(XClsType.OCls);
                }
                else if (strKind == "ras")
                {
                    lstType.Add(XClsType.Raster);
                }
            }
            if (lstType.Count == 0)
            {
                lstType.AddRange(new[] { XClsType.SFCls, XClsType.ACls, XClsType.OCls });
            }
            return lstType;
        }

        /// <summary>本机所有地理数据库中符合过滤的类的URL</summary>
        internal List<string> ListUrls()
        {
            List<string> lstUrl = new List<string>();
            string strDir = Server.GdbDir;
            if (!Directory.Exists(strDir))
            {
                return lstUrl;
            }
            Server svr = new Server();
            svr.Connect(LocalServer, null, null);
            foreach (string strFile in Directory.GetFiles(strDir, "*" + Server.GdbExt))
            {
                string strDb = Path.GetFileNameWithoutExtension(strFile);
                DataBase db = svr.OpenGDB(strDb);
                if (db == null)
                {
                    continue;
                }
                foreach (XClsType type in FilterTypes())
                {
                    foreach (int iClsId in db.GetXclses(type))
                    {
                        lstUrl.Add(GDBURLHelp.GetURL(LocalServer, strDb, type, db.GetXclsName(type, iClsId)));
                    }
                }
                db.Close();
            }
            return lstUrl;
        }

        public virtual DialogResult ShowDialog()
        {
            using (Form form = new Form { Text = Title ?? "选择数据", StartPosition = FormStartPosition.CenterParent })
            {
                ListBox list = new ListBox { Dock = DockStyle.Fill, SelectionMode = Multiselect ? SelectionMode.MultiExtended : SelectionMode.One };
                list.Items.AddRange(ListUrls().ToArray());
                TextBox txt = new TextBox { Dock = DockStyle.Top, Text = FileName };
                // 选中一项时框中显示其URL；此后在框中键入的名称为所选（只键入类名时放在所选项的库中）
                bool bTyped = false;
                list.SelectedIndexChanged += (s, e) => { txt.Text = list.SelectedItem as string ?? txt.Text; bTyped = false; };
                txt.TextChanged += (s, e) => bTyped = true;
                Button btnOK = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(list);
                form.Controls.Add(txt);
                form.Controls.Add(btnOK);
                form.AcceptButton = btnOK;
                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    List<string> lstSel = new List<string>();
                    foreach (object item in list.SelectedItems)
                    {
                        lstSel.Add((string)item);
                    }
                    if (bTyped && txt.Text.Length > 0)
                    {
                        // 未选项时如对话框所在的库：给定的文件名，或列出的第一项的库
                        string strIn = lstSel.Count > 0 ? lstSel[0] : !string.IsNullOrEmpty(FileName) ? FileName : list.Items.Count > 0 ? (string)list.Items[0] : "";
                        bool bName = txt.Text.IndexOfAny(new[] { '/', '\\' }) < 0 && strIn.Contains("://");
                        lstSel = new List<string> { bName ? strIn.Substring(0, strIn.LastIndexOf('/') + 1) + txt.Text : txt.Text };
                    }
                    if (lstSel.Count == 0 && txt.Text.Length > 0)
                    {
                        lstSel.Add(txt.Text);
                    }
                    FileNames = lstSel.ToArray();
                    FileName = lstSel.Count > 0 ? lstSel[0] : "";
                    if (!m_bFilterIndexSet)
                    {
                        m_iFilterIndex = FilterIndexOf(FileName);
                    }
                }
                return result;
            }
        }

        /// <summary>所选类的种类在过滤串中的序号（从1起；不在其中时为0）</summary>
        private int FilterIndexOf(string strUrl)
        {
            string[] arrUrl = GDBURLHelp.SplitUrl(strUrl);
            string[] parts = (Filter ?? "").Split('|');
            for (int i = 1; arrUrl != null && i < parts.Length; i += 2)
            {
                if (parts[i].Trim().StartsWith(arrUrl[2], StringComparison.OrdinalIgnoreCase))
                {
                    return (i + 1) / 2;
                }
            }
            return 0;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>保存到地理数据库中的类；FileName为新类的URL</summary>
    public class GDBSaveFileDialog : GDBOpenFileDialog
    {
        public bool CanOverwrite { get; set; } = true;

        /// <summary>不可覆盖时所选的已有类不被接受：提示后对话框再打开，直到给出新类或取消</summary>
        public override DialogResult ShowDialog()
        {
            DialogResult result;
            while ((result = base.ShowDialog()) == DialogResult.OK && !CanOverwrite
                && ListUrls().Exists(s => string.Equals(s, FileName, StringComparison.OrdinalIgnoreCase)))
            {
                MessageBox.Show(FileName + " 已存在", "另存为");
            }
            return result;
        }
    }

    /// <summary>属性查询对话框：编辑类上的where子句</summary>
    public class AttQueryDlg : Form
    {
        private readonly TextBox m_txt = new TextBox { Multiline = true, Dock = DockStyle.Fill };

        public AttQueryDlg(string strExp, IBasCls cls)
        {
            Cls = cls;
            Text = "属性查询";
            Controls.Add(m_txt);
            Controls.Add(new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom });
            SQLexpress = strExp;
        }

        public IBasCls Cls { get; private set; }

        public string SQLexpress
        {
            get { return m_txt.Text; }
            set { m_txt.Text = value ?? ""; }
        }
    }

    /// <summary>工作空间树：列出文档中的地图与图层</summary>
    public class MapWorkSpaceTree : UserControl
    {
        private readonly TreeView m_tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private Document m_doc;

        public MapWorkSpaceTree()
        {
            Controls.Add(m_tree);
            m_tree.AfterSelect += (s, e) => { if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty); };
            Document = new Document();
        }

        public event EventHandler SelectionChanged;

        public Document Document
        {
            get { return m_doc; }
            set
            {
                m_doc = value;
                m_tree.Nodes.Clear();
                for (int i = 0; m_doc != null && i < m_doc.GetMaps().Count; i++)
                {
                    Map map = m_doc.GetMaps().GetMap(i);
                    TreeNode mapNode = m_tree.Nodes.Add(map.Name);
                    mapNode.Tag = map;
                    foreach (MapLayer layer in map.GetAllLayers())
                    {
                        mapNode.Nodes.Add(new TreeNode(layer.Name) { Tag = layer });
                    }
                }
            }
        }

        public DocumentItem SelectedNode
        {
            get { return m_tree.SelectedNode == null ? null : m_tree.SelectedNode.Tag as DocumentItem; }
            set { m_tree.SelectedNode = Find(m_tree.Nodes, value); }
        }

        private static TreeNode Find(TreeNodeCollection nodes, DocumentItem item)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag == item)
                {
                    return node;
                }
                TreeNode child = Find(node.Nodes, item);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }

        public void ClearSelection()
        {
            m_tree.SelectedNode = null;
        }
    }
}
