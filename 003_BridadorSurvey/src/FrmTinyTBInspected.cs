/*
 * The form lets the user pick a polygon layer of the current map and tick check items in a grid,
 * then turns each ticked item into a check configuration name paired with a tcode and passes that
 * dictionary to the check tree control to run. Load fills the layer combo, binds the item table
 * and reads the configuration folder; the Inspect click needs those, and it stores the chosen
 * layer before AddChkItem and GetTcode read it. Grid check box events keep the select-all box in
 * step through the m_bChangeSelectAll flag. One shared instance is handed out by
 * CreateFrmTinyTBInspected, and closing raises CreateNewFrmEvent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.DataCheck;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;

namespace Bridador.Survey
{
    public partial class FrmTinyTBInspected : XtraForm
    {
        /// <summary>
        /// When User_Path is unset the work path becomes "\数据检查\" and a cached project is kept as
        /// is; the setter accepts null, which makes the next get build a fresh project.
        /// </summary>
        public CheckProject CheckProject
        {
            get
            {
                string wspath = System.Environment.GetEnvironmentVariable("User_Path");
                string sChkPath = wspath + "\\数据检查\\";

                // The project is rebuilt when User_Path is set and the cached project's work path
                // differs from "<User_Path>\数据检查\", or when none is cached yet. The null check
                // on the cached field comes first so its work path is read only once a project exists.
                if (m_CheckProject == null
                    || !(string.IsNullOrEmpty(wspath)
                    || m_CheckProject.StrWorkPath.Equals(sChkPath)))
                {
                    m_CheckProject = new CheckProject(sChkPath, "", "", "");
                }

                return m_CheckProject;
            }
            set
            {
                m_CheckProject = value;
            }
        }

        /// <summary>
        /// These strings become the grid rows, and AddChkItem maps each one to a configuration
        /// name, so a changed entry needs a matching case there or its display text is used as the
        /// name.
        /// </summary>
        private string[] m_arrStrInspectedItems = new string[] { "碎小图斑", "狭长图斑", "锐角图斑" };
        /// <summary>
        /// Bound to the grid; its Select and Item columns match the grid columns' FieldName values.
        /// Stays null until Load reaches InitInspectedItems.
        /// </summary>
        private DataTable m_dtInspectedItems = null;
        private DataChkItemUCtrl m_dataChkItemUCtrl;
        private CheckProject m_CheckProject;

        /// <summary>
        /// Cleared at the start of each pass of SetCheckSelectAllStatus and set again only by the
        /// grid check box Click handler, so a CheckedChanged with no click since the last pass
        /// leaves the select-all box alone.
        /// </summary>
        private bool m_bChangeSelectAll = true;
        /// <summary>
        /// Configuration file path without its last extension, used as the folder holding one XML
        /// file per check item.
        /// </summary>
        private string m_strCfgPathDir;
        /// <summary>
        /// Layer name captured on the Inspect click; GetTcode looks it up as a tname value in each
        /// item's XML.
        /// </summary>
        private string m_strChkMpLyr;

        private static FrmTinyTBInspected m_frmTinyTBInspected = null;

        public event CreateNewFrmEventHandler CreateNewFrmEvent;

        public FrmTinyTBInspected()
        {
            InitializeComponent();
        }

        public delegate void CreateNewFrmEventHandler();


        /// <summary>
        /// 创建FrmTinyTBInspected实例
        /// </summary>
        /// <returns>FrmTinyTBInspected实例</returns>
        public static FrmTinyTBInspected CreateFrmTinyTBInspected()
        {
            // The field is never cleared in this class, so once created every later call returns
            // the same object.
            if (m_frmTinyTBInspected == null)
            {
                m_frmTinyTBInspected = new FrmTinyTBInspected();
            }

            return m_frmTinyTBInspected;
        }

        private void FrmTinyTBInspected_Load(object sender, EventArgs e)
        {
            // Equal minimum and maximum sizes lock the form at its designed size.
            MaximumSize=MinimumSize=Size;
            MaximizeBox=false;
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap(null);
            // With no map or no layers the handler stops here, leaving the combo empty, the grid
            // unbound and the configuration folder unset; an Inspect click then only reports that
            // no layer is selected.
            if (map == null
                || map.LayerCount == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请先打开地图文档！");
                return;
            }
            LoadRegMpLyrInfo(map);
            InitInspectedItems();
            // The select-all box is hidden, though its handlers stay wired.
            checkEditSelectAll.Visible=false;
            m_dataChkItemUCtrl = DataChkItemTree.GetCheckTree();
            string strCfgPath = m_dataChkItemUCtrl.CheckProject.m_chkPara.strCfgPath;
            // The configuration path must contain a dot. Example: "cfg\rules.v2.xml" becomes
            // "cfg\rules.v2", since only the last dot is cut.
            m_strCfgPathDir = strCfgPath.Substring(0, strCfgPath.LastIndexOf("."));
        }

        private void InitInspectedItems()
        {
            // An existing table makes this a no-op, so a second Load neither duplicates rows nor
            // rebinds the grid.
            if (m_arrStrInspectedItems == null
                || m_arrStrInspectedItems.Length < 1
                || m_dtInspectedItems != null)
            {
                return;
            }
            m_dtInspectedItems = new DataTable();
            m_dtInspectedItems.Columns.Add("Select", System.Type.GetType("System.Boolean"));
            m_dtInspectedItems.Columns.Add("Item", System.Type.GetType("System.String"));
            for (int i = 0; i < m_arrStrInspectedItems.Length; i++)
            {
                // Every row starts ticked, matching the select-all box's initial value of true.
                m_dtInspectedItems.Rows.Add(true, m_arrStrInspectedItems[i]);
            }
            m_dtInspectedItems.AcceptChanges();
            gridControlInspectedContents.DataSource = m_dtInspectedItems;
        }

        private void LoadRegMpLyrInfo(Map map)
        {
            if (map == null
                || !(map.LayerCount > 0))
            {
                return;
            }
            List<MapLayer> lstMapLayer = new List<MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(map, ref lstMapLayer);
            if (!(lstMapLayer.Count > 0))
            {
                return;
            }
            MapLayer mapLayer = null;
            for (int i = 0; i < lstMapLayer.Count; i++)
            {
                mapLayer = lstMapLayer[i];
                // Only simple feature class layers with polygon geometry are offered as choices.
                if (mapLayer.ClsType == XClsType.SFCls
                    && mapLayer.GeometryType == GeomType.GeomPolygon) //只输出面图层
                {
                    this.comboBoxEditSelectedMpLyr.Properties.Items.Add(mapLayer.Name);
                }
            }
            // The layer named 地类图斑 is preferred, else the first polygon layer; with none the combo
            // stays empty.
            if (this.comboBoxEditSelectedMpLyr.Properties.Items.Contains("地类图斑"))
            {
                this.comboBoxEditSelectedMpLyr.SelectedItem = "地类图斑";
            }
            else if (comboBoxEditSelectedMpLyr.Properties.Items.Count > 0)
            {
                comboBoxEditSelectedMpLyr.SelectedIndex = 0;
            }
            lstMapLayer.Clear();
            lstMapLayer = null;
        }

        private void checkEditSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            BatchUpdateDT("Select", checkEditSelectAll.Checked);
        }

        /// <summary>
        /// Writes oValue into the named column of every row; nothing happens for a null or empty
        /// table.
        /// </summary>
        private void BatchUpdateDT(string colName, object oValue)
        {
            if (m_dtInspectedItems == null
                || !(m_dtInspectedItems.Rows.Count > 0))
            {
                return;
            }
            for (int i = 0; i < m_dtInspectedItems.Rows.Count; i++)
            {
                m_dtInspectedItems.Rows[i][colName] = oValue;
            }
        }

        private void repositoryItemCheckEditSelect_CheckedChanged(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.CheckEdit CE = sender as DevExpress.XtraEditors.CheckEdit;
            if (CE == null)
            {
                return;
            }
            // The focused row handle is used as the table row index; this holds because sorting,
            // filtering and grouping are turned off in the grid view.
            int curRowIndex = gridViewInspectedContents.FocusedRowHandle;
            SetCheckSelectAllStatus(CE.Checked, curRowIndex);
        }

        /// <summary>
        /// Sets the select-all box to the edited row's new value only when all other rows already
        /// hold that value. Example: rows [true, false, false], row 0 unticked: rows 1 and 2 are
        /// false, so the box becomes false and BatchUpdateDT writes false to all rows. Rows [false,
        /// true, false] with row 0 ticked stop at row 2.
        /// </summary>
        private void SetCheckSelectAllStatus(bool bcurRow, int rowIndex)
        {
            if (!m_bChangeSelectAll ||
                m_dtInspectedItems == null
                || !(m_dtInspectedItems.Rows.Count > 0) ||
                rowIndex < 0)
            {
                return;
            }
            m_bChangeSelectAll = false;
            for (int i = 0; i < m_dtInspectedItems.Rows.Count; i++)
            {
                if (i == rowIndex)
                {
                    // The edited row's state comes from bcurRow rather than from the table.
                    continue;
                }
                bool bcurOther = Convert.ToBoolean(m_dtInspectedItems.Rows[i]["Select"]);
                if (bcurOther != bcurRow)
                {
                    return;
                }
            }
            checkEditSelectAll.Checked = bcurRow;
        }

        private void repositoryItemCheckEditSelect_Click(object sender, EventArgs e)
        {
            // Re-arms the flag so the following CheckedChanged may update the select-all box.
            m_bChangeSelectAll = true;
        }

        private void BeforeCloseFrm()
        {
            // Raised on every close, whether from the Cancel button, a successful check or the
            // window's close box.
            CreateNewFrmEvent();
        }

        private void FrmTinyTBInspected_FormClosing(object sender, FormClosingEventArgs e)
        {
            BeforeCloseFrm();
        }

        private void simpleButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        

        private void simpleButtonInspect_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.comboBoxEditSelectedMpLyr.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("未选择图层！");
            }
            else if (m_dtInspectedItems != null
                && m_dtInspectedItems.Rows.Count > 0)
            {
                // Stored before the loop because GetTcode reads it for every ticked item.
                m_strChkMpLyr = this.comboBoxEditSelectedMpLyr.Text;
                Dictionary<string, string> dicChkItemTcode = new Dictionary<string, string>();
                bool? bSelect = null;
                string strItem = null;
                for (int i = 0; i < m_dtInspectedItems.Rows.Count; i++)
                {
                    try
                    {
                        // A DBNull cell makes Convert.ToBoolean throw, and that row is skipped.
                        bSelect = Convert.ToBoolean(m_dtInspectedItems.Rows[i]["Select"]);
                    }
                    catch
                    {
                        continue;
                    }
                    // Only rows whose Select is true go on.
                    if (bSelect == null
                        || !bSelect==true)
                    {
                        continue;
                    }
                    // A DBNull Item is not null and turns into an empty string, which falls
                    // through to the default mapping and the fallback tcode.
                    strItem =(m_dtInspectedItems.Rows[i]["Item"]==null)? null: m_dtInspectedItems.Rows[i]["Item"].ToString();
                    if (strItem==null)
                    {
                        continue;
                    }
                    AddChkItem(strItem, ref dicChkItemTcode);
                }
                // The form closes only when the check tree reports a positive count; otherwise it
                // stays open for another try.
                if (ProcessChk(dicChkItemTcode))
                {
                    this.Close();
                }
            }
            this.simpleButtonInspect.Enabled = true;
        }

        private bool ProcessChk(Dictionary<string, string> dicChkItemTcode)
        {
            // No ticked rows gives an empty dictionary, which returns false without calling the
            // check tree.
            if (dicChkItemTcode == null
                || !(dicChkItemTcode.Count > 0))
            {
                return false;
            }
            return m_dataChkItemUCtrl.ChkSelNode(dicChkItemTcode) > 0;
        }

        private void AddChkItem(string strChkItem, ref Dictionary<string, string> dicChkItemTcode)
        {
            if (dicChkItemTcode == null)
            {
                return;
            }
            string tcode = null;
            // Display text is replaced by the configuration file name; unlisted text is used
            // unchanged.
            switch (strChkItem)
            {
                case "碎小图斑":
                    {
                        strChkItem = "碎片检查";
                        break;
                    }
                case "狭长图斑":
                    {
                        strChkItem = "狭长区检查";
                        break;
                    }
                case "锐角图斑":
                    {
                        strChkItem = "狭缝区检查";
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            tcode = GetTcode(strChkItem);
            if (string.IsNullOrWhiteSpace(tcode))
            {
                // A missing XML file, a missing node or a blank attribute all give the fallback
                // tcode "1".
                tcode = "1";
            }
            // Add throws on a repeated key, so each ticked item must map to a distinct
            // configuration name.
            dicChkItemTcode.Add(strChkItem, tcode);
        }

        /// <summary>
        /// 获取检查项源数据图层对应的tcode值
        /// </summary>
        /// <param name="strChkItem">检查项配置文件名</param>
        /// <returns>tcode值</returns>
        private string GetTcode(string strChkItem)
        {
            string tcode = null;

            if (string.IsNullOrWhiteSpace(strChkItem)
                || string.IsNullOrWhiteSpace(m_strChkMpLyr))
            {
                return null;
            }
            string strxmlpath = null;
            // Example: folder "cfg\rules" and item 碎片检查 give "cfg\rules\碎片检查.xml".
            strxmlpath = m_strCfgPathDir + "\\"
                + strChkItem + ".xml";
            if (!File.Exists(strxmlpath))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(strxmlpath);
            }
            catch (Exception ex)
            {
                // A file that fails to load is logged and treated as having no tcode.
                DebugTool.yDebugStrTime(string.Format("错误信息：{0}\r加载{1}失败",
                    ex.ToString(), strxmlpath));
                return null;
            }
            XmlElement nodeFind = null;
            // Looks for an element whose tname equals the chosen layer name; nodeFind stays null
            // when there is none.
            DataCheckXml.FindNodeByName(doc.DocumentElement, "tname", m_strChkMpLyr, ref nodeFind);
            if (nodeFind == null)
            {
                return null;
            }
            if (nodeFind.HasAttribute("tcode"))
            {
                tcode = nodeFind.GetAttribute("tcode");
            }
            if (string.IsNullOrWhiteSpace(tcode))
            {
                return null;
            }
            return tcode;
        }
    }
}
