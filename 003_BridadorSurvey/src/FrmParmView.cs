/*
 * Builds a two-column name/value table from an ini file that sits next to the current document and
 * shows it in a read-only grid. It reads the ini file's "汇总信息" section. It copies several layer
 * paths from that section and derives further layer paths from the DLTB3 value. If the document
 * path has no backslash, the method returns before binding, so the grid stays empty and has no
 * columns. If the ini file is missing, an empty two-column table is bound.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using System.IO;
using System.Runtime.InteropServices;
using Bridador.BaseGisOper;
using MapGIS.PluginEngine;
using DevExpress.XtraGrid.Views.Base;

namespace Bridador.Survey
{
    /// <summary>
    /// 参数记录查看窗口
    /// </summary>
    public partial class FrmParmView : Form
    {
        /// <summary>
        /// 读取ini文件的DllImport
        /// </summary>
        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// 查看的数据
        /// </summary>
        DataTable m_dt = null;//数据

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmParmView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        private void FrmParmView_Load(object sender, EventArgs e)
        {
            // Grouping, sorting and the column menu are switched off before any data is bound.
            gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsMenu.EnableColumnMenu = false;

            //读取当前工程目录参数表中的数据！
            string strPath1 = BaseGlobalOper.bridadorGetCurDocumetFilePath(null);
            // An empty path or one without a directory separator stops the load here, before m_dt
            // is created and before the grid is bound.
            if (strPath1.LastIndexOf('\\') < 0)
            {
                return;
            }
            m_dt = new DataTable();
            m_dt.Columns.Add("参数名称", typeof(string));
            m_dt.Columns.Add("参数值", typeof(string));
            // Keeps only the directory, so "C:\work\doc.x" becomes "C:\work".
            strPath1 = strPath1.Substring(0, strPath1.LastIndexOf('\\'));
            string tempPath = "";
            // With the directory above, this gives "C:\work\流量对比结果\Ndchange.ini".
            tempPath = string.Format("{0}\\流量对比结果\\{1}.ini", strPath1, "Ndchange");
            if ( File.Exists(tempPath))
            {
                // One 1000-character buffer is reused for every key, and each call overwrites it.
                // A missing key yields the empty default, so later values never carry over from
                // earlier reads.
                StringBuilder temp = new StringBuilder(1000);
                GetPrivateProfileString("汇总信息", "DLTB2", "", temp, 1000, tempPath);
                string strDltb1rl = temp.ToString();
                GetPrivateProfileString("汇总信息", "XZDW", "", temp, 1000, tempPath);
                string strXzdwrl = temp.ToString();
                GetPrivateProfileString("汇总信息", "LXDW", "", temp, 1000, tempPath);
                string strLxdwrl = temp.ToString();
                GetPrivateProfileString("汇总信息", "DLTB3", "", temp, 1000, tempPath);
                string strDltbrl = temp.ToString();
                GetPrivateProfileString("汇总信息", "EJFL", "", temp, 1000, tempPath);
                string strEjflHzrl = temp.ToString();
                GetPrivateProfileString("汇总信息", "XZFL", "", temp, 1000, tempPath);
                string strXzflHzrl = temp.ToString();
                // PRE is the prefix placed before every derived layer name below; if it is absent,
                // the names get no prefix.
                GetPrivateProfileString("汇总信息", "PRE", "", temp, 1000, tempPath);
                string strPre = temp.ToString();

                string strDltbLs = "";
                string strDltbGx = "";
                string strDltbGxDgj = "";
                string strXzdwLs = "";
                string strXzdwGxDgj = "";
                string strLxdwLs = "";
                string strLxdwGxDgj = "";
                string strLlbb = "";

                if (!string.IsNullOrWhiteSpace(strDltbrl))
                {
                    // Derivation needs a '/' after position 0 in DLTB3. The text up to and
                    // including the last '/' is kept, and the last segment is replaced. For
                    // example, DLTB3 "db/sfcls/DLTB" with PRE "X" gives "db/sfcls/XDltbHis",
                    // "db/sfcls/XDltbGx" and "db/sfcls/XDltbGxgc". Otherwise every derived value
                    // stays empty.
                    if (strDltbrl.LastIndexOf('/') > 0)
                    {
                        strDltbLs = strDltbrl.Substring(0, strDltbrl.LastIndexOf('/') + 1) + strPre + "DltbHis";
                        strDltbGx = strDltbrl.Substring(0, strDltbrl.LastIndexOf('/') + 1) + strPre + "DltbGx";
                        strDltbGxDgj = strDltbrl.Substring(0, strDltbrl.LastIndexOf('/') + 1) + strPre + "DltbGxgc";
                        strLlbb = strDltbrl.Substring(0, strDltbrl.LastIndexOf('/') + 1) + strPre + "Ndchange";
                        // Every "/sfcls/" becomes "/ocls/", so "db/sfcls/XNdchange" turns into
                        // "db/ocls/XNdchange"; a path without that segment is left unchanged.
                        strLlbb = strLlbb.Replace("/sfcls/", "/ocls/");
                        // Line-feature and point-feature names also reuse DLTB3's folder, but they
                        // are built only when their own key (XZDW or LXDW) is non-blank.
                        if (!string.IsNullOrWhiteSpace(strXzdwrl))
                        {
                            strXzdwLs = strDltbrl.Substring(0, strDltbrl.LastIndexOf('/') + 1) + strPre + "XzdwHis";
                            strXzdwGxDgj = strDltbrl.Substring(0, strDltbrl.LastIndexOf('/') + 1) + strPre + "XzdwGxgc";
                        }
                        if (!string.IsNullOrWhiteSpace(strLxdwrl))
                        {
                            strLxdwLs = strDltbrl.Substring(0, strDltbrl.LastIndexOf('/') + 1) + strPre + "LxdwHis";
                            strLxdwGxDgj = strDltbrl.Substring(0, strDltbrl.LastIndexOf('/') + 1) + strPre + "LxdwGxgc";
                        }
                    }
                }
                 
                // Fourteen rows are created whatever was read, so missing keys or skipped
                // derivations show as blank values.
                DataRow r1 = m_dt.NewRow();
                r1["参数名称"] = "二调地类图斑";
                r1["参数值"] = strDltb1rl;
                DataRow r2 = m_dt.NewRow();
                r2["参数名称"] = "二调线状地物";
                r2["参数值"] = strXzdwrl;
                DataRow r3 = m_dt.NewRow();
                r3["参数名称"] = "二调零星地物";
                r3["参数值"] = strLxdwrl;
                DataRow r4 = m_dt.NewRow();
                r4["参数名称"] = "三调地类图斑";
                r4["参数值"] = strDltbrl;
                DataRow r5 = m_dt.NewRow();   
                r5["参数名称"] = "地类图斑历史";
                r5["参数值"] = strDltbLs;
                DataRow r6 = m_dt.NewRow();
                r6["参数名称"] = "地类图斑更新";
                r6["参数值"] = strDltbGx;
                DataRow r7 = m_dt.NewRow();
                r7["参数名称"] = "地类图斑更新过程";
                r7["参数值"] = strDltbGxDgj;
                DataRow r8 = m_dt.NewRow();
                r8["参数名称"] = "线状地物历史";
                r8["参数值"] = strXzdwLs;
                DataRow r9 = m_dt.NewRow();
                r9["参数名称"] = "线状地物更新过程";
                r9["参数值"] = strXzdwGxDgj;
                DataRow r10 = m_dt.NewRow();
                r10["参数名称"] = "零星地物历史";
                r10["参数值"] = strLxdwLs;
                DataRow r11 = m_dt.NewRow();
                r11["参数名称"] = "零星地物更新过程";
                r11["参数值"] = strLxdwGxDgj;
                DataRow r12 = m_dt.NewRow();
                r12["参数名称"] = "流量表";
                r12["参数值"] = strLlbb;
                DataRow r13 = m_dt.NewRow();
                r13["参数名称"] = "二级分类面积汇总表";
                r13["参数值"] = strEjflHzrl;
                DataRow r14 = m_dt.NewRow();
                r14["参数名称"] = "现状分类面积汇总表";
                r14["参数值"] = strXzflHzrl;

                // Rows are added in this fixed order, which is also the display order because
                // sorting is disabled.
                m_dt.Rows.Add(r1);
                m_dt.Rows.Add(r2);
                m_dt.Rows.Add(r3);
                m_dt.Rows.Add(r4);
                m_dt.Rows.Add(r5);
                m_dt.Rows.Add(r6);
                m_dt.Rows.Add(r7);
                m_dt.Rows.Add(r8);
                m_dt.Rows.Add(r9);
                m_dt.Rows.Add(r10);
                m_dt.Rows.Add(r11);
                m_dt.Rows.Add(r12);
                m_dt.Rows.Add(r13);
                m_dt.Rows.Add(r14);

            }

            // Binding generates the grid columns from m_dt. Columns[0] (name) and Columns[1]
            // (value) exist only after this line, so the column settings must follow it.
            this.gridControl1.DataSource = m_dt;
            this.gridView1.Columns[0].MaxWidth = 120;
            this.gridView1.Columns[0].OptionsColumn.AllowMove = false;
            // AllowEdit lets the cell editor open, while ReadOnly keeps the value from being
            // changed.
            this.gridView1.Columns[0].OptionsColumn.AllowEdit = true;
            this.gridView1.Columns[0].OptionsColumn.ReadOnly = true;
            this.gridView1.Columns[1].OptionsColumn.AllowMove = false;
            this.gridView1.Columns[1].OptionsColumn.AllowEdit = true;
            this.gridView1.Columns[1].OptionsColumn.ReadOnly = true;
            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
        }
    }
}
