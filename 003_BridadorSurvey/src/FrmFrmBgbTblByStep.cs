/*
 * Shows a ten-step checklist, loads saved step statuses and layer paths from an ini file next to
 * the current project, and returns the user's choice of steps to the caller. On load,
 * InitializeGrid builds the bound DataTable, then InitializeParm reads the ini, builds the URLs of
 * the intermediate layers and fills the DataCls exposed by BgbDataCls. Clicking execute runs
 * CheckData, which opens each configured layer to prove it can be reached, then records each row's
 * checkbox in DicStep and closes the dialog with OK. ChangeStat lets the caller set a step's
 * status in both the grid and the ini file, and can reset all later steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraGrid.Views.Base;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.PluginEngine;
using Bridador.Survey.Properties;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    /// <summary>
    /// 分步骤生成二三调流量表
    /// </summary>
    public partial class FrmFrmBgbTblByStep : HelpBaseForm
    {
        #region 初始化Ini相关API函数

        /// <summary>
        /// Reads a key from an ini section into retVal, or def if the key is missing; every call
        /// here passes a 1000-character buffer, so longer values come back cut short.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(String section,
            String key, String def, StringBuilder retVal,
            int size, String filePath);

        /// <summary>
        /// Writes or creates a key in the ini file; only ChangeStat uses it, to save step statuses.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
            string key, string val, string filePath);

        #endregion

        /// <summary>
        /// Backs the grid with one row per step: checkbox, step name and status code. Row i is step
        /// i+1 and ini key STEP{i+1}.
        /// </summary>
        private DataTable m_dtStep = null;
        /// <summary>
        /// Stays null when the project path or the ini file cannot be found; CheckData then refuses
        /// to run.
        /// </summary>
        private DataCls m_dataCls = null;
        /// <summary>
        /// Stays empty when the document path has no backslash, but is set even when the ini file
        /// itself does not exist.
        /// </summary>
        private string m_strIniPath = "";
        /// <summary>
        /// Maps each 1-based step number to whether its row was ticked; btnUpdate_Click rebuilds
        /// it.
        /// </summary>
        private Dictionary<int, bool> m_dicStep = new Dictionary<int, bool>();

        // 汇总参数
        public DataCls BgbDataCls
        {
            // Null until InitializeParm has found and read the ini file.
            get { return m_dataCls; }
        }

        // 执行步骤选择
        public Dictionary<int, bool> DicStep
        {
            // Empty until the first execute click that passes CheckData.
            get { return m_dicStep; }
        }

        public FrmFrmBgbTblByStep()
        {
            InitializeComponent();
        }

        private void FrmFrmBgbTblByStep_Load(object sender, EventArgs e)
        {
            gridViewLyr.OptionsView.ShowGroupPanel = false;

            // Order matters: InitializeParm writes status values into rows 0 to 9, so the table
            // must exist and hold its rows first.
            InitializeGrid();
            InitializeParm();
        }

        /// <summary>
        /// 初始化GridControl和数据
        /// </summary>
        private void InitializeGrid()
        {
            // Columns[0] and Columns[1] below refer to these columns by position, so the add order
            // is relied on; the status column is looked up by name.
            m_dtStep = new DataTable();
            m_dtStep.Columns.Add("选择", typeof(bool));
            m_dtStep.Columns.Add("步骤名称", typeof(string));
            m_dtStep.Columns.Add("状态", typeof(string));

            // Binding the table makes the view generate its columns, so the column settings below
            // work only after this line.
            gridCtrlLyr.DataSource = m_dtStep;

            // The checkbox column stays narrow and fixed in place; it is the only column left
            // editable.
            gridViewLyr.Columns[0].MaxWidth = 50;
            gridViewLyr.Columns[0].OptionsColumn.AllowMove = false;

            gridViewLyr.Columns[1].OptionsColumn.AllowMove = false;
            gridViewLyr.Columns[1].OptionsColumn.AllowEdit = false;
            gridViewLyr.Columns[1].OptionsColumn.ReadOnly = true;

            // The status cell shows an icon drawn in gridViewLyr_CustomDrawCell, so it is
            // read-only, cannot take focus, is pinned right and held at 38 pixels.
            gridViewLyr.Columns["状态"].OptionsColumn.AllowEdit = false;
            gridViewLyr.Columns["状态"].OptionsColumn.AllowFocus = false;
            gridViewLyr.Columns["状态"].MinWidth = 38;
            gridViewLyr.Columns["状态"].MaxWidth = 38;
            gridViewLyr.Columns["状态"].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Right;
            // With sorting and the column menu turned off, the rows stay shown in step order,
            // matching the row-to-step mapping.
            gridViewLyr.OptionsCustomization.AllowSort = false;
            gridViewLyr.OptionsMenu.EnableColumnMenu = false;

            // 添加行数据
            DataRow dr1 = m_dtStep.NewRow();
            // Every row starts unticked; its status cell stays DBNull until InitializeParm finds
            // the ini file.
            dr1["选择"] = false;
            // The number in the text is for display only; the step number comes from the row's
            // position.
            dr1["步骤名称"] = "1.获取地类图斑更新层、历史层";

            DataRow dr2 = m_dtStep.NewRow();
            dr2["选择"] = false;
            dr2["步骤名称"] = "2.获取地类图斑更新过程层";

            DataRow dr3 = m_dtStep.NewRow();
            dr3["选择"] = false;
            dr3["步骤名称"] = "3.获取线物、零物历史层";

            DataRow dr4 = m_dtStep.NewRow();
            dr4["选择"] = false;
            dr4["步骤名称"] = "4.调平地类图斑";

            DataRow dr5 = m_dtStep.NewRow();
            dr5["选择"] = false;
            dr5["步骤名称"] = "5.获取线状、零物物更新过程层";

            DataRow dr6 = m_dtStep.NewRow();
            dr6["选择"] = false;
            dr6["步骤名称"] = "6.调平线状地物";

            DataRow dr7 = m_dtStep.NewRow();
            dr7["选择"] = false;
            dr7["步骤名称"] = "7.更新线状地物属性";

            DataRow dr8 = m_dtStep.NewRow();
            dr8["选择"] = false;
            dr8["步骤名称"] = "8.重算地类图斑更新过程层面积";

            DataRow dr9 = m_dtStep.NewRow();
            dr9["选择"] = false;
            dr9["步骤名称"] = "9.计算流量";

            DataRow dr10 = m_dtStep.NewRow();
            dr10["选择"] = false;
            dr10["步骤名称"] = "10.汇总出表";

            // The add order fixes each row index, and so the step number used in DicStep and in
            // the STEPn ini keys.
            m_dtStep.Rows.Add(dr1);
            m_dtStep.Rows.Add(dr2);
            m_dtStep.Rows.Add(dr3);
            m_dtStep.Rows.Add(dr4);
            m_dtStep.Rows.Add(dr5);
            m_dtStep.Rows.Add(dr6);
            m_dtStep.Rows.Add(dr7);
            m_dtStep.Rows.Add(dr8);
            m_dtStep.Rows.Add(dr9);
            m_dtStep.Rows.Add(dr10);
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitializeParm()
        {
            string strProPath = BaseGlobalOper.bridadorGetCurDocumetFilePath(null);

            // Without a backslash no directory can be taken, so the form keeps m_dataCls null and
            // the status cells empty.
            if(strProPath.LastIndexOf('\\') < 0)
                return;

            // (当前打开的地图)工程目录的上一级目录
            strProPath = strProPath.Substring(0, strProPath.LastIndexOf('\\'));

            // 初始化Ini配置文件
            m_strIniPath = string.Format("{0}\\流量对比结果\\{1}.ini", strProPath, "Ndchange");
            // Example: a document at C:\proj\map.mpj gives C:\proj\流量对比结果\Ndchange.ini. If that
            // file is missing, the method only logs and returns.
            if (!File.Exists(m_strIniPath))
            {
                DebugTool.yDebugStrTime(string.Format("文件不存在{0}", m_strIniPath));
                return;
            }

            // Created only after the ini file is known to exist, so a non-null BgbDataCls means
            // the file was found.
            m_dataCls = new DataCls();

            // One buffer serves every read; each call overwrites it, so its value is copied out
            // with ToString right after each call.
            StringBuilder buf = new StringBuilder(1000);

            // 加载图层路径
            GetPrivateProfileString("汇总信息", "DLTB2", "", buf, 1000, m_strIniPath);
            // A missing key gives the empty default, which later checks with IsNullOrWhiteSpace
            // treat as not configured.
            string strSecondDltb = buf.ToString();
            GetPrivateProfileString("汇总信息", "XZDW", "", buf, 1000, m_strIniPath);
            string strSecondXzdw = buf.ToString();
            GetPrivateProfileString("汇总信息", "LXDW", "", buf, 1000, m_strIniPath);
            string strSecondLxdw = buf.ToString();
            GetPrivateProfileString("汇总信息", "DLTB3", "", buf, 1000, m_strIniPath);
            // DLTB3 is the base from which every derived intermediate layer URL below is built.
            string strThirdDltbUrl = buf.ToString();

            // 加载分类
            GetPrivateProfileString("汇总信息", "EJFL", "", buf, 1000, m_strIniPath);
            string strEjflPath = buf.ToString();
            GetPrivateProfileString("汇总信息", "XZFL", "", buf, 1000, m_strIniPath);
            string strXzflPath = buf.ToString();

            // 加载前缀符
            GetPrivateProfileString("汇总信息", "PRE", "", buf, 1000, m_strIniPath);
            // PRE is put in front of every derived layer name.
            string strPrePath = buf.ToString();

            // 加载路径
            GetPrivateProfileString("汇总信息", "DB", "", buf, 1000, m_strIniPath);
            string strDbPath = buf.ToString();
            GetPrivateProfileString("汇总信息", "EXCELT", "", buf, 1000, m_strIniPath);
            string strSourceExcelPath = buf.ToString();
            GetPrivateProfileString("汇总信息", "EXCEL", "", buf, 1000, m_strIniPath);
            string strExcelPath = buf.ToString();
            GetPrivateProfileString("汇总信息", "RELATION", "", buf, 1000, m_strIniPath);
            string strRelationXmlPath = buf.ToString();

            // 加载步骤状态
            GetPrivateProfileString("汇总信息", "STEP1", "", buf, 1000, m_strIniPath);
            // gridViewLyr_CustomDrawCell draws an icon for the status codes "0", "1" and "2"; any
            // other text is shown as it is.
            string strStep1 = buf.ToString();
            GetPrivateProfileString("汇总信息", "STEP2", "", buf, 1000, m_strIniPath);
            string strStep2 = buf.ToString();
            GetPrivateProfileString("汇总信息", "STEP3", "", buf, 1000, m_strIniPath);
            string strStep3 = buf.ToString();
            GetPrivateProfileString("汇总信息", "STEP4", "", buf, 1000, m_strIniPath);
            string strStep4 = buf.ToString();
            GetPrivateProfileString("汇总信息", "STEP5", "", buf, 1000, m_strIniPath);
            string strStep5 = buf.ToString();
            GetPrivateProfileString("汇总信息", "STEP6", "", buf, 1000, m_strIniPath);
            string strStep6 = buf.ToString();
            GetPrivateProfileString("汇总信息", "STEP7", "", buf, 1000, m_strIniPath);
            string strStep7 = buf.ToString();
            GetPrivateProfileString("汇总信息", "STEP8", "", buf, 1000, m_strIniPath);
            string strStep8 = buf.ToString();
            GetPrivateProfileString("汇总信息", "STEP9", "", buf, 1000, m_strIniPath);
            string strStep9 = buf.ToString();
            GetPrivateProfileString("汇总信息", "STEP10", "", buf, 1000, m_strIniPath);
            string strStep10 = buf.ToString();

            // 设置状态
            m_dtStep.Rows[0]["状态"] = strStep1;
            m_dtStep.Rows[1]["状态"] = strStep2;
            m_dtStep.Rows[2]["状态"] = strStep3;
            m_dtStep.Rows[3]["状态"] = strStep4;
            m_dtStep.Rows[4]["状态"] = strStep5;
            m_dtStep.Rows[5]["状态"] = strStep6;
            m_dtStep.Rows[6]["状态"] = strStep7;
            m_dtStep.Rows[7]["状态"] = strStep8;
            m_dtStep.Rows[8]["状态"] = strStep9;
            m_dtStep.Rows[9]["状态"] = strStep10;

            // These stay empty unless DLTB3 holds a '/' after its first character; CheckData skips
            // empty URLs.
            string strDltbHisUrl = "";
            string strDltbGxUrl = "";
            string strDltbGxgcUrl = "";
            string strXzdwHisUrl = "";
            string strXzdwGxgcUrl = "";
            string strLxdwHisUrl = "";
            string strLxdwGxgcUrl = "";
            string strNdchangeUrl = "";

            // 以上的路径存在才有意义
            if (!string.IsNullOrWhiteSpace(strThirdDltbUrl) && strThirdDltbUrl.LastIndexOf('/') > 0)
            {
                // Keeps DLTB3 up to and including its last '/' and swaps the final segment.
                // Example: ".../sfcls/DLTB" with PRE "A_" gives ".../sfcls/A_DltbHis".
                strDltbHisUrl = strThirdDltbUrl.Substring(0, strThirdDltbUrl.LastIndexOf('/') + 1) + strPrePath + "DltbHis";
                strDltbGxUrl = strThirdDltbUrl.Substring(0, strThirdDltbUrl.LastIndexOf('/') + 1) + strPrePath + "DltbGx";
                strDltbGxgcUrl = strThirdDltbUrl.Substring(0, strThirdDltbUrl.LastIndexOf('/') + 1) + strPrePath + "DltbGxgc";
                // The Ndchange URL then has every "/sfcls/" turned into "/ocls/", because
                // CheckData opens it as an ObjectCls, not an SFeatureCls.
                strNdchangeUrl = strThirdDltbUrl.Substring(0, strThirdDltbUrl.LastIndexOf('/') + 1) + strPrePath + "Ndchange";
                // 对象存储
                strNdchangeUrl = strNdchangeUrl.Replace("/sfcls/", "/ocls/");

                // The XZDW intermediate layers are built only when an XZDW layer is configured;
                // otherwise they stay empty and are not checked.
                if (!string.IsNullOrWhiteSpace(strSecondXzdw))
                {
                    strXzdwHisUrl = strThirdDltbUrl.Substring(0, strThirdDltbUrl.LastIndexOf('/') + 1) + strPrePath + "XzdwHis";
                    strXzdwGxgcUrl = strThirdDltbUrl.Substring(0, strThirdDltbUrl.LastIndexOf('/') + 1) + strPrePath + "XzdwGxgc";
                }

                // The same rule applies to the LXDW intermediate layers and the LXDW key.
                if (!string.IsNullOrWhiteSpace(strSecondLxdw))
                {
                    strLxdwHisUrl = strThirdDltbUrl.Substring(0, strThirdDltbUrl.LastIndexOf('/') + 1) + strPrePath + "LxdwHis";
                    strLxdwGxgcUrl = strThirdDltbUrl.Substring(0, strThirdDltbUrl.LastIndexOf('/') + 1) + strPrePath + "LxdwGxgc";
                }
            }

            // 已知条件和请求
            m_dataCls.bStep = false;
            // Values are stored as read, empty or not; CheckData skips every blank URL.
            m_dataCls.strSecondDltbUrl = strSecondDltb;
            m_dataCls.strSecondXzdwUrl = strSecondXzdw;
            m_dataCls.strSecondLxdwUrl = strSecondLxdw;
            m_dataCls.strThirdDltbUrl = strThirdDltbUrl;
            m_dataCls.strDltbHisUrl = strDltbHisUrl;
            m_dataCls.strDltbGxUrl = strDltbGxUrl;
            m_dataCls.strDltbGxgcUrl = strDltbGxgcUrl;
            m_dataCls.strXzdwHisUrl = strXzdwHisUrl;
            m_dataCls.strXzdwGxgcUrl = strXzdwGxgcUrl;
            m_dataCls.strLxdwHisUrl = strLxdwHisUrl;
            m_dataCls.strLxdwGxgcUrl = strLxdwGxgcUrl;
            m_dataCls.strNdchangeUrl = strNdchangeUrl;
            m_dataCls.strEjflPath = strEjflPath;
            m_dataCls.strXzflPath = strXzflPath;
            m_dataCls.strSourceExcelPath = strSourceExcelPath;
            m_dataCls.strExcelPath = strExcelPath;
            m_dataCls.dbPath = strDbPath;
            m_dataCls.strRelationXmlPath = strRelationXmlPath;
            // The ini path is stored so holders of BgbDataCls can find the same file. The relation
            // lookup that follows fills dicDlbm and lstMsDlbm in place, and does nothing if the
            // relation XML is missing.
            m_dataCls.strIniPath = m_strIniPath;

            // 获取地类与非地类的缺失地类对应信息
            GetDlbmRelation(m_dataCls.strRelationXmlPath, ref m_dataCls.dicDlbm, ref m_dataCls.lstMsDlbm);
        }

        /// <summary>
        /// 执行
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // Checking comes first, so a missing ini file or a layer that fails to open keeps the
            // dialog open and leaves DicStep as the last click left it.
            if (!CheckData())
                return;

            // 获取选择的步骤列表
            m_dicStep.Clear();

            // DicStep has been cleared by this point, so these early returns leave it empty and
            // DialogResult unset.
            if (m_dtStep == null)
                return;

            int iCount = m_dtStep.Rows.Count;
            if (iCount == 0)
                return;

            bool bSelect = false;

            for (int i = 0; i < iCount; i++)
            {
                bSelect = false;
                // Every row is created with false in this column, and the grid edits it as a bool.
                bSelect = (bool)m_dtStep.Rows[i]["选择"];

                // Keys are 1-based to match the STEPn keys: row 0 becomes key 1 and row 9 becomes
                // key 10. Unticked steps are stored as false, so DicStep gets one entry per row.
                m_dicStep.Add(i + 1, bSelect);
            }

            // Setting DialogResult on a modal form closes it, and ShowDialog returns OK, so the
            // caller can then read DicStep and BgbDataCls.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 数据有效性检查
        /// </summary>
        /// <returns></returns>
        private bool CheckData()
        {
            // Null when the project path or the ini file was not found during load.
            if (m_dataCls == null)
            {
                XtraMessageBox.Show("汇总参数为空！");
                return false;
            }

            // Stays false unless every configured open succeeds; an exception from any Open
            // propagates once the finally block has closed everything.
            bool bTrue = false;

            // 检查文件是否存在
            SFeatureCls fsDlbtSecond = new SFeatureCls();
            // The four base objects are created up front and closed in finally on every path. The
            // derived ones are created only when their URL is set, so finally checks them for
            // null.
            SFeatureCls fsXzdwSecond = new SFeatureCls();
            SFeatureCls fsLxdwSecond = new SFeatureCls();
            SFeatureCls fsDltbThird = new SFeatureCls();

            SFeatureCls fsDltbHis = null;
            SFeatureCls fsDltbGx = null;
            SFeatureCls fsDltbGxgc = null;
            SFeatureCls fsXzdwHis = null;
            SFeatureCls fsXzdwGxgc = null;
            SFeatureCls fsLxdwHis = null;
            SFeatureCls fsLxdwGxgc = null;
            ObjectCls ndChange = null;

            /**********判断打开文件是否成功**********/
            try
            {
                // Each layer is checked only when its URL is non-blank. The first failure shows a
                // message naming that layer and returns false, and finally still releases whatever
                // was created.
                if (!string.IsNullOrWhiteSpace(m_dataCls.strSecondDltbUrl))
                {
                    if (!fsDlbtSecond.Open(m_dataCls.strSecondDltbUrl))
                    {
                        XtraMessageBox.Show("二调地类图斑打开失败！");
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_dataCls.strSecondXzdwUrl))
                {
                    if (!fsXzdwSecond.Open(m_dataCls.strSecondXzdwUrl))
                    {
                        XtraMessageBox.Show("二调线状地物打开失败！");
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_dataCls.strSecondLxdwUrl))
                {
                    if (!fsLxdwSecond.Open(m_dataCls.strSecondLxdwUrl))
                    {
                        XtraMessageBox.Show("二调零星地物打开失败！");
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_dataCls.strThirdDltbUrl))
                {
                    if (!fsDltbThird.Open(m_dataCls.strThirdDltbUrl))
                    {
                        XtraMessageBox.Show("三调地类图斑打开失败！");
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_dataCls.strDltbHisUrl))
                {
                    fsDltbHis = new SFeatureCls();

                    if (!fsDltbHis.Open(m_dataCls.strDltbHisUrl))
                    {
                        XtraMessageBox.Show("地类图斑历史打开失败！");
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_dataCls.strDltbGxUrl))
                {
                    fsDltbGx = new SFeatureCls();

                    if (!fsDltbGx.Open(m_dataCls.strDltbGxUrl))
                    {
                        XtraMessageBox.Show("地类图斑更新打开失败！");
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_dataCls.strDltbGxgcUrl))
                {
                    fsDltbGxgc = new SFeatureCls();

                    if (!fsDltbGxgc.Open(m_dataCls.strDltbGxgcUrl))
                    {
                        XtraMessageBox.Show("地类图斑更新过程打开失败！");
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_dataCls.strXzdwHisUrl))
                {
                    fsXzdwHis = new SFeatureCls();

                    if (!fsXzdwHis.Open(m_dataCls.strXzdwHisUrl))
                    {
                        XtraMessageBox.Show("线状地物历史打开失败！");
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_dataCls.strXzdwGxgcUrl))
                {
                    fsXzdwGxgc = new SFeatureCls();

                    if (!fsXzdwGxgc.Open(m_dataCls.strXzdwGxgcUrl))
                    {
                        XtraMessageBox.Show("线状地物更新过程打开失败！");
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_dataCls.strLxdwHisUrl))
                {
                    fsLxdwHis = new SFeatureCls();

                    if (!fsLxdwHis.Open(m_dataCls.strLxdwHisUrl))
                    {
                        XtraMessageBox.Show("零星地物历史打开失败！");
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_dataCls.strLxdwGxgcUrl))
                {
                    fsLxdwGxgc = new SFeatureCls();

                    if (!fsLxdwGxgc.Open(m_dataCls.strLxdwGxgcUrl))
                    {
                        XtraMessageBox.Show("零星地物更新过程打开失败！");
                        return false;
                    }
                }
                // The flow table is opened as an object class, matching the "/ocls/" URL built in
                // InitializeParm.
                if (!string.IsNullOrWhiteSpace(m_dataCls.strNdchangeUrl))
                {
                    ndChange = new ObjectCls();

                    if (!ndChange.Open(m_dataCls.strNdchangeUrl))
                    {
                        XtraMessageBox.Show("流量表打开失败！");
                        return false;
                    }
                }

                bTrue = true;
            }
            finally
            {
                // The objects are opened only to prove they can be reached; all are closed and
                // disposed here, including after early returns and exceptions.
                fsDlbtSecond.Close();
                fsDlbtSecond.Dispose();

                fsXzdwSecond.Close();
                fsXzdwSecond.Dispose();

                fsLxdwSecond.Close();
                fsLxdwSecond.Dispose();

                fsDltbThird.Close();
                fsDltbThird.Dispose();

                if (fsDltbHis != null)
                {
                    fsDltbHis.Close();
                    fsDltbHis.Dispose();
                }

                if (fsDltbGx != null)
                {
                    fsDltbGx.Close();
                    fsDltbGx.Dispose();
                }

                if (fsDltbGxgc != null)
                {
                    fsDltbGxgc.Close();
                    fsDltbGxgc.Dispose();
                }

                if (fsXzdwHis != null)
                {
                    fsXzdwHis.Close();
                    fsXzdwHis.Dispose();
                }

                if (fsXzdwGxgc != null)
                {
                    fsXzdwGxgc.Close();
                    fsXzdwGxgc.Dispose();
                }

                if (fsLxdwHis != null)
                {
                    fsLxdwHis.Close();
                    fsLxdwHis.Dispose();
                }

                if (fsLxdwGxgc != null)
                {
                    fsLxdwGxgc.Close();
                    fsLxdwGxgc.Dispose();
                }

                if (ndChange != null)
                {
                    ndChange.Close();
                    ndChange.Dispose();
                }
            }

            return bTrue;
        }

        /// <summary>
        /// Closes without setting DialogResult, so a modal ShowDialog returns Cancel.
        /// </summary>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void labelControl1_MouseDown(object sender, MouseEventArgs e)
        {
            // The label works as a link: pressing any mouse button over it opens the parameter
            // preview as a modal dialog.
            FrmParmView frmParmView = new FrmParmView();
            frmParmView.ShowDialog();
        }

        private void labelControl1_MouseEnter(object sender, EventArgs e)
        {
            // Hover look for the label link; MouseLeave puts back the default cursor and black
            // text.
            this.Cursor = Cursors.Hand;
            labelControl1.ForeColor = Color.Red;
        }

        private void labelControl1_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            labelControl1.ForeColor = Color.Black;
        }

        /// <summary>
        /// 获取地类与非地类的缺失地类对应信息
        /// </summary>
        /// <param name="strRelationXmlPath"></param>
        /// <param name="dicDlbm"></param>
        /// <param name="lstMsDlbm"></param>
        private void GetDlbmRelation(string strRelationXmlPath, ref Dictionary<string, string> dicDlbm, ref List<string> lstMsDlbm)
        {
            // Returns without changes when the XML file is missing or either collection is null.
            if (!File.Exists(strRelationXmlPath) || dicDlbm == null || lstMsDlbm == null)
            {
                return;
            }

            XmlDocument xd = new XmlDocument();
            xd.Load(strRelationXmlPath);
            // Only item elements under Root/items are read. Each needs secDLBM, thdDLBM and
            // thdName attributes, because .Value is read on all three.
            XmlNodeList xnList = xd.SelectNodes("Root/items/item");

            if (xnList == null)
                return;

            string sec = "";
            string thd = "";
            string name = "";

            foreach (XmlNode xn in xnList)
            {
                sec = xn.Attributes["secDLBM"].Value;
                thd = xn.Attributes["thdDLBM"].Value;
                name = xn.Attributes["thdName"].Value;

                // The first mapping for a secDLBM code wins; later items with the same code do not
                // change the dictionary but are still tested for the marker below.
                if (!dicDlbm.ContainsKey(sec))
                {
                    dicDlbm.Add(sec, thd);
                }

                // An item with thdDLBM "0000" and thdName "__灭失地类__" adds its secDLBM to
                // lstMsDlbm, at most once. Example: secDLBM "X" with that marker maps X to "0000"
                // and lists X.
                if (thd == "0000" && name == "__灭失地类__")
                {
                    if (!lstMsDlbm.Contains(sec))
                    {
                        lstMsDlbm.Add(sec);
                    }
                }
            }
        }

        private void gridViewLyr_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // Only the status column is custom-drawn; every other cell uses the default painting.
            if (e.Column == gridViewLyr.Columns["状态"])
            {
                Rectangle rect = e.Bounds;

                // "0", "1" and "2" draw the empty, right and error images 5 px right of and 1 px
                // below the cell's top-left corner. Handled stops the text from being drawn. Any
                // other value, including an empty status, falls through to normal drawing.
                if ("0".Equals(e.DisplayText))
                {
                    e.Graphics.DrawImage(Resources.empty, new Point(rect.X + 5, rect.Y + 1));
                    e.Handled = true;
                }
                if ("1".Equals(e.DisplayText))
                {
                    e.Graphics.DrawImage(Resources.right, new Point(rect.X + 5, rect.Y + 1));
                    e.Handled = true;
                }
                if ("2".Equals(e.DisplayText))
                {
                    e.Graphics.DrawImage(Resources.error, new Point(rect.X + 5, rect.Y + 1));
                    e.Handled = true;
                }
            }
        }
        #region 更新汇总工具界面信息

        /// <summary>
        /// 更新汇总工具界面信息
        /// </summary>
        /// <param name="nStep"></param>
        /// <param name="strStat"></param>
        /// <param name="bClear"></param>
        /// <returns></returns>
        public bool ChangeStat(int nStep, string strStat, bool bClear)
        {
            // Returns false and changes nothing when the grid is not built or nStep is outside 1
            // to the row count.
            if (m_dtStep == null)
                return false;

            if (nStep < 1)
                return false;

            int iCount = m_dtStep.Rows.Count;
            if (nStep > iCount)
                return false;

            // 界面更新
            m_dtStep.Rows[nStep - 1]["状态"] = strStat;

            // 写入ini文件
            string strStep = string.Format("STEP{0}", nStep);
            // Saves STEPn so InitializeParm shows the same status the next time the form loads.
            WritePrivateProfileString("汇总信息", strStep, strStat, m_strIniPath);

            // 清除之后的状态
            if (bClear)
            {
                // With bClear, every later step is reset to "0" in the grid and in the ini file.
                // Example: ChangeStat(4, "1", true) sets STEP4 to "1" and STEP5 to STEP10 to "0";
                // with nStep 10 the loop does not run.
                for (int i = nStep + 1; i <= iCount; i++)
                {
                    // 界面更新
                    m_dtStep.Rows[i - 1]["状态"] = "0";

                    // 写入ini文件
                    strStep = string.Format("STEP{0}", i);
                    WritePrivateProfileString("汇总信息", strStep, "0", m_strIniPath);
                }
            }

            // True reports only that the grid was built and nStep was in range; it says nothing
            // about whether the ini write succeeded.
            return true;
        }

        #endregion
    }
}
