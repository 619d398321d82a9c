/*
 * Lets the user pick layers from the current map and export them to a VCT 3.0 file through a
 * native converter. On load the form reads the current map and builds a layer grid from the
 * VctConv entries of a fixed XML configuration. It then checks every row and prefills the district
 * code from the 地类图斑 layer. Export writes the grid selection back into the configuration's export
 * attributes and saves the file. It then runs ExportVCT on a separate thread that is handed to a
 * progress dialog, and the worker reports success only through m_bExportOK, which the UI thread
 * reads after the dialog closes.
 */
using MapGIS.GeoMap;
using MapGIS.GeoObjects.SpatialRef;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Bridador.Survey
{
    /// <summary>
    /// 输出VCT3.0数据
    /// </summary>
    public class FormExportVCT : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.SimpleButton btnOutPut;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.GroupControl groupControl5;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton simpleButtonSelectAll;
        private DevExpress.XtraEditors.SimpleButton simpleButtonSelectOpposite;
        private DevExpress.XtraEditors.SimpleButton simpleButtonSelectNull;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.GroupControl groupControl3;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditScale;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.CheckEdit checkEditAddDh;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit textEditYear;
        private DevExpress.XtraEditors.TextEdit textEditXzqCode;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.PanelControl panelControlGroup;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit txtEditStandardTypeSavePath;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        /// <summary>
        /// Holds the full .vct output path chosen in the save dialog; the export handler checks it
        /// for blank text and the worker thread reads it for the converter call and the cleanup
        /// paths.
        /// </summary>
        private DevExpress.XtraEditors.ButtonEdit txtDataExportPath;

        string m_strVCTCfg = "";    //Vct转化配置文件
        DataTable m_dt = null;   //图层列表
        MapGIS.GeoMap.Map m_mapOut = null;

        /// <summary>
        /// Distinct names of the checked layers, rebuilt on each export click and matched against
        /// each config element's feature attribute.
        /// </summary>
        List<string> m_lstLyrName = new List<string>();
        /// <summary>
        /// Value computed by GetSFClsMeridian when the layer table is built; passed to the
        /// converter as nZone only under the condition in ExportVCT.
        /// </summary>
        int m_nDH = 0;
        /// <summary>
        /// True when CheckHasDH found the 地类图斑 extent's XMin above 1000000; set in GetLyrTable.
        /// </summary>
        bool m_bHasDH = false;
        /// <summary>
        /// Written by the worker thread and read by the UI thread after the progress dialog
        /// returns, so it is volatile; reset to false before each export.
        /// </summary>
        volatile bool m_bExportOK = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only builds the controls; map and config loading wait for the Load event, because
        /// GetLyrTable needs m_mapOut.
        /// </summary>
        public FormExportVCT()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the year box, resolves the config path and binds the layer table to the grid; must
        /// run after m_mapOut is set, otherwise GetLyrTable returns null and the grid stays empty.
        /// </summary>
        private void Init()
        {
            this.textEditYear.Text = DateTime.Now.Year.ToString();
            // The config file lives under the main configuration folder and is both read here and
            // rewritten by the export handler.
            m_strVCTCfg = Path.Combine(Bridador.BaseOper.BaseOperate.GetMainConfigPath(), @"VctConfig\VCTCONV_DEFAULT3.0.xml");

            m_dt = GetLyrTable(m_strVCTCfg);
            if (m_dt == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("获取配置文件中图层信息失败!");
                return;
            }
            this.gridControl1.DataSource = m_dt;
            // Column indexes follow the order GetLyrTable adds them: 0 选择, 1 图层名称, 2 目的名称, 3
            // 空间参照系.
            this.gridView1.Columns[0].Width = 20;
            this.gridView1.Columns[0].OptionsColumn.AllowMove = false;
            this.gridView1.Columns[1].Width = 150;
            this.gridView1.Columns[1].MaxWidth = 150;
            this.gridView1.Columns[1].OptionsColumn.AllowMove = false;
            this.gridView1.Columns[2].Width = 80;
            this.gridView1.Columns[2].MaxWidth = 100;
            this.gridView1.Columns[2].OptionsColumn.AllowMove = false;
            this.gridView1.Columns[3].OptionsColumn.AllowMove = false;

            // Starts at 1 so only the 选择 checkbox column stays editable.
            for (int i = 1; i < this.gridView1.Columns.Count; i++)
            {
                this.gridView1.Columns[i].OptionsColumn.AllowEdit = false;
            }
        }
        /// <summary>
        /// When no current map exists the handler returns before Init, leaving m_dt null, so every
        /// button handler that checks m_dt does nothing.
        /// </summary>
        private void FormOutPutVector_Load(object sender, EventArgs e)
        {
            m_mapOut = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            if(m_mapOut == null)
            {
                return;
            }
            Init();
            // Checks every row regardless of the export flags the config held, so the grid always
            // opens fully selected.
            SelectAll();

            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(m_mapOut, "地类图斑");
            // Returns the first non-blank value of the field, or null or a blank value when none
            // exists, which the next checks reject.
            string strBsmValue = GetFirstValueNotNull(sfcls, "座落单位代码");
            if(string.IsNullOrWhiteSpace(strBsmValue))
            {
                return;
            }
            if (strBsmValue.Length < 6)
            {
                return;
            }
            // Keeps the first six characters; for a value like 330102001 the box gets 330102,
            // which later becomes part of the suggested file name.
            this.textEditXzqCode.Text = strBsmValue.Substring(0,6);
        }

        private void btnOutPut_Click(object sender, EventArgs e)
        {
            if (m_dt == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(this.txtDataExportPath.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择保存路径！");
                return;
            }
            // Cleared so layers selected in an earlier click do not leak into this export.
            m_lstLyrName.Clear();
            //获取选择图层
            int nNum = 0;
            int nCount = m_dt.Rows.Count;
            for (int i = 0; i < nCount; i++)
            {
                // The 选择 column is typed bool and every row is set true or false, so the cast
                // holds for rows built by GetLyrTable.
                bool bSelect = (bool)m_dt.Rows[i]["选择"];
                string strName = m_dt.Rows[i]["图层名称"].ToString();
                if (bSelect)
                {
                    if (!m_lstLyrName.Contains(strName))
                    {
                        m_lstLyrName.Add(strName);
                    }
                    // Counts checked rows, including duplicates by name; only zero matters here.
                    nNum++;
                }
            }
            if (nNum <= 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择导出图层！");
                return;
            }
            // The config is reloaded from disk rather than reused, and each VctConv child element
            // must carry feature and export attributes, because missing ones make the indexer
            // return null and the Value access throw.
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(m_strVCTCfg);
            }
            catch 
            {
                BaseOper.DebugTool.yDebugStrTime("打开配置文件失败失败！");
                return;
            }

            XmlNodeList nodeList = doc.SelectNodes("GisDoc/VctConv");
            if (nodeList.Count == 0)
            {
                BaseOper.DebugTool.yDebugStrTime("获取VctConv节点失败...");
                return;
            }
            foreach (XmlNode node in nodeList)
            {
                if (node == null)
                {
                    continue;
                }
                if (!node.HasChildNodes)
                {
                    continue;
                }
                XmlNodeList ChildeNodeList = node.ChildNodes;
                foreach (XmlNode ChildNode in ChildeNodeList)
                {
                    if (ChildNode == null)
                    {
                        continue;
                    }
                    if (ChildNode.Attributes == null)
                    {
                        continue;
                    }
                    string strFeature = ChildNode.Attributes["feature"].Value.ToString();
                    // Maps the grid selection onto the export flag: a checked layer gets 1, any
                    // other element gets 0.
                    if (this.m_lstLyrName.Contains(strFeature))
                    {
                        ChildNode.Attributes["export"].Value = "1";
                    }
                    else
                    {
                        ChildNode.Attributes["export"].Value = "0";
                    }
                }
            }
            // Saved before the worker starts because the converter receives only the config path,
            // so it sees the selection through this file.
            doc.Save(m_strVCTCfg);
            m_bExportOK = false;
            // The thread is created but not started here; it is handed to FormProgress, and
            // ShowDialog blocks until that dialog closes, after which m_bExportOK holds the
            // worker's result.
            Thread thread = new Thread(new ParameterizedThreadStart(ExportVCT));
            BaseOper.FormProgress frm = new BaseOper.FormProgress("导出VCT3.0数据", thread, null);
            // The status text is set as a process-wide environment variable, so it is visible to
            // any thread in the process.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在导出VCT数据...");
            frm.ShowDialog();
            if (m_bExportOK)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("导出完成");
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("导出失败！");
            }
        }
        /// <summary>
        /// 检测SFeatureCls是否有带号
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        private bool CheckHasDH(MapGIS.GeoDataBase.SFeatureCls sfcls)
        {
            if(sfcls == null)
            {
                return false;
            }
            if(sfcls.Range == null)
            {
                return false;
            }
            // An extent starting at XMin 39500000 returns true, while one starting at 500000
            // returns false.
            if (sfcls.Range.XMin > 1000000)
            {
                return true;
            }
            return false;
        }

        private int GetSFClsMeridian(MapGIS.GeoDataBase.SFeatureCls sfcls)
        {
            if (sfcls == null)
            {
                return 0;
            }
            int nDH = 0;
            int nSrID = sfcls.SrID;
            SRefData data = sfcls.GDataBase.SpatialRefMng.Get(nSrID);
            // The stored Lon is divided by 3 and then by 10000; a Lon of 1170000 gives 1170000 / 3
            // / 10000 = 39.
            nDH = Convert.ToInt32(data.Lon / 3 / 10000);
            return nDH;
        }

        /// <summary>
        /// Runs on the worker thread. It reads control text from this thread, logs any exception,
        /// and sets m_bExportOK only when the conversion and cleanup succeed.
        /// </summary>
        private void ExportVCT(object obj)
        {
            try
            {
                BridadorBaseClrCls.StruMapGis2VCT stru;
                stru = new BridadorBaseClrCls.StruMapGis2VCT();
                stru.nFldConvMode = 1;
                stru.nVctType = 1;
                stru.nEmptyLayer = 1;
                stru.szVctConv = m_strVCTCfg;
                stru.szCategory = "landuse";
                stru.nWriteLog = 0;
                // Parses the part after the colon of the scale text; the default I,1:2000 gives
                // 2000.
                stru.lScaleM = GetScaleMFromScale(this.comboBoxEditScale.Text);
                stru.nOutPutPDTData = 0;
                stru.nRemainFlds = 0;
                stru.nNoTopoReg2Arc = 1;
                stru.nUseInnerBSM = 1;
                stru.nTopoDLTBandZD = 0;
                // The zone value goes to the converter only when the coordinates did not pass the
                // XMin test and the checkbox is checked; the designer leaves that checkbox hidden
                // and checked, so in practice only m_bHasDH decides.
                if (!m_bHasDH && this.checkEditAddDh.CheckState == CheckState.Checked)
                {
                    stru.nZone = m_nDH;
                }
                else
                {
                    stru.nZone = 0;
                }
                stru.nWriteRepresentation = 0;

                // The converter takes the output path, the current map's handle and the option
                // struct by reference; only a true return leads to cleanup and success.
                if (BridadorBaseClrCls.BaseFun.CLR_ConvGisToVct3_0(this.txtDataExportPath.Text, m_mapOut.Handle, ref stru))
                {
                    // Cleanup works in the output file's folder: for dir\name.vct it deletes the
                    // folder dir\文本与影像数据, the file dir\name.txt and the folder dir\name_idx when
                    // they exist.
                    string strVCTPath = Path.GetDirectoryName(this.txtDataExportPath.Text);
                    string strVCTImage = strVCTPath + "\\" + "文本与影像数据";
                    if (Directory.Exists(strVCTImage))
                    {
                        Directory.Delete(strVCTImage, true);
                    }
                    String strFileName = Path.GetFileNameWithoutExtension(this.txtDataExportPath.Text);
                    String strTxtName = strVCTPath + "\\" + strFileName + ".txt";
                    if (File.Exists(strTxtName))
                    {
                        File.Delete(strTxtName);
                    }
                    String strIdxFold = String.Format("{0}\\{1}_idx", strVCTPath, strFileName);
                    if (Directory.Exists(strIdxFold))
                    {
                        Directory.Delete(strIdxFold, true);
                    }
                    // Reached only after the conversion returned true and every delete passed; an
                    // exception from a delete goes to the catch and leaves the flag false.
                    m_bExportOK = true;
                }
            }
            catch (Exception ex)
            {
                BaseOper.DebugTool.yDebugStrTime("导出VCT数据失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取配置文件中的图层信息表
        /// </summary>
        /// <param name="strConfigPath">VCT转化配置文件</param>
        /// <returns></returns>
        public DataTable GetLyrTable(string strConfigPath)
        {
            // Needs m_mapOut set and an existing config file; returns null on any missing piece,
            // including a map without a 地类图斑 layer.
            if (m_mapOut == null || string.IsNullOrWhiteSpace(strConfigPath))
            {
                return null;
            }
            if (!File.Exists(strConfigPath))
            {
                return null;
            }
            //获取带号信息
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(m_mapOut, "地类图斑");
            if (sfcls == null)
            {
                BaseOper.DebugTool.yDebugStrTime("获取地类图斑图层失败！");
                return null;
            }
            // Side effect: both zone fields used later by ExportVCT are filled here, so the worker
            // depends on this call having run during load.
            m_bHasDH = CheckHasDH(sfcls);
            m_nDH = GetSFClsMeridian(sfcls);

            int nSrID = sfcls.SrID;
            SRefData data1 = sfcls.GDataBase.SpatialRefMng.Get(nSrID);
            // The 地类图斑 layer's spatial reference name is shown on every row, whatever the layer.
            string strSrvName = data1.SRSName;

            DataTable dtLayerName = new DataTable();
            dtLayerName.Columns.Add("选择", typeof(bool));
            dtLayerName.Columns.Add("图层名称");
            dtLayerName.Columns.Add("目的名称");
            dtLayerName.Columns.Add("空间参照系");
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(strConfigPath);
            }
            catch 
            {
                BaseOper.DebugTool.yDebugStrTime("打开配置文件失败失败！");
                return null;
            }

            string strFeature = "";  //图层名称
            string strTableName = "";  //目的图层名称
            string strExport = "";
            string strGeometry = "";  //输出的图层类型:点，线，面,空
            Dictionary<string, string> dicLyr = new Dictionary<string, string>();
            Dictionary<string, string> dicLyrGeomtery = new Dictionary<string, string>();
            List<string> lstExport = new List<string>();
            XmlNodeList nodeList = doc.SelectNodes("GisDoc/VctConv");
            foreach (XmlNode node in nodeList)
            {
                if (node == null)
                {
                    continue;
                }
                if (!node.HasChildNodes)
                {
                    continue;
                }
                XmlNodeList ChildeNodeList = node.ChildNodes;
                foreach (XmlNode ChildNode in ChildeNodeList)
                {
                    if (ChildNode == null)
                    {
                        continue;
                    }
                    if (ChildNode.Attributes == null)
                    {
                        continue;
                    }
                    // All four attributes must exist on each element with attributes; a missing
                    // one makes the indexer return null and the access throw, which the
                    // surrounding code does not catch.
                    strFeature = ChildNode.Attributes["feature"].Value.ToString();
                    strTableName = ChildNode.Attributes["tablename"].Value.ToString();
                    strExport = ChildNode.Attributes["export"].Value.ToString();
                    strGeometry = ChildNode.Attributes["geometry"].Value.ToString();

                    // Export flags are gathered before the empty-name checks, so an element
                    // flagged 1 with an empty feature still adds an empty entry here.
                    if (!string.IsNullOrEmpty(strExport))
                    {
                        if (strExport == "1")
                        {
                            if (!lstExport.Contains(strFeature))
                            {
                                lstExport.Add(strFeature);
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(strFeature))
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(strTableName))
                    {
                        continue;
                    }
                    // For a repeated feature name the first element's tablename and geometry win;
                    // later duplicates are ignored.
                    if (!dicLyr.ContainsKey(strFeature))
                    {
                        dicLyr.Add(strFeature, strTableName);
                    }
                    if (!dicLyrGeomtery.ContainsKey(strFeature))
                    {
                        dicLyrGeomtery.Add(strFeature, strGeometry);
                    }
                }
            }


            // One row per distinct feature in dictionary key order, checked when any element for
            // it had export 1.
            foreach (string key in dicLyr.Keys)
            {
                DataRow row = dtLayerName.NewRow();
                if (lstExport.Contains(key))
                {
                    row["选择"] = true;
                }
                else
                {
                    row["选择"] = false;
                }

                row["图层名称"] = key;
                row["目的名称"] = dicLyr[key];
                row["空间参照系"] = strSrvName;
                dtLayerName.Rows.Add(row);
            }
            return dtLayerName;
        }

        private void simpleButtonSelectAll_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// Does nothing when the table is null or empty; otherwise marks every row selected.
        /// </summary>
        private void SelectAll()
        {
            if (m_dt == null || (m_dt != null && m_dt.Rows.Count <= 0))
            {
                return;
            }
            int nCount = m_dt.Rows.Count;
            for (int i = 0; i < nCount; i++)
            {
                m_dt.Rows[i]["选择"] = true;
            }
        }

        /// <summary>
        /// Inverts each row's checkbox; relies on every 选择 cell holding a bool.
        /// </summary>
        private void simpleButtonSelectOpposite_Click(object sender, EventArgs e)
        {
            int nCount = m_dt == null ? 0 : m_dt.Rows.Count;
            if (m_dt == null || nCount == 0)
            {
                return;
            }
            bool bSelect;
            for (int i = 0; i < nCount; i++)
            {
                bSelect = (bool)m_dt.Rows[i]["选择"];
                m_dt.Rows[i]["选择"] = !bSelect;
            }
        }

        /// <summary>
        /// Unchecks every row; a null or empty table is a no-op.
        /// </summary>
        private void simpleButtonSelectNull_Click(object sender, EventArgs e)
        {
            int nCount = m_dt == null ? 0 : m_dt.Rows.Count;
            if (m_dt == null || nCount == 0)
            {
                return;
            }
            for (int i = 0; i < nCount; i++)
            {
                m_dt.Rows[i]["选择"] = false;
            }
        }

        /// <summary>
        /// Returns the number after the colon: A,1:1000000 gives 1000000 and I,1:2000 gives 2000;
        /// text without a colon or with a non-numeric tail gives 0.
        /// </summary>
        private int GetScaleMFromScale(string strScale)
        {
            if (strScale == null)
            {
                return 0;
            }
            string[] arr = strScale.Split(':');
            if (arr.Length < 2)
            {
                return 0;
            }
            int nScale = 0;
            int.TryParse(arr[1], out nScale);
            return nScale;
        }

        /// <summary>
        /// Returns the text before the first comma: I,1:2000 gives I; text without a comma comes
        /// back whole.
        /// </summary>
        private string GetScaleCharFromScale(string strScale)
        {
            if (strScale == null)
            {
                return null;
            }
            string[] arr = strScale.Split(',');
            if (arr.Length < 1)
            {
                return null;
            }
            return arr[0];
        }

        /// <summary>
        /// 获取图层中指定属性列的第一个非空值
        /// </summary>
        /// <param name="iBasCls">图层</param>
        /// <param name="strFldName">属性列名</param>
        /// <returns></returns>
        private static string GetFirstValueNotNull(MapGIS.GeoDataBase.IBasCls iBasCls, string strFldName)
        {
            if (iBasCls == null)
            {
                return null;
            }
            int nfldIndex = -1;
            MapGIS.GeoObjects.Att.Record rcd = null;
            string strValue = null;
            //定义query
            MapGIS.GeoDataBase.QueryDef pQry = new MapGIS.GeoDataBase.QueryDef();
            // Uses the FLTCursor cursor type; the query is disposed on every return path below.
            pQry.CursorType = MapGIS.GeoDataBase.SetCursorType.FLTCursor;

            MapGIS.GeoDataBase.RecordSet pRst = null;
            // Only feature classes and object classes are read; any other class type returns null
            // right away.
            if (iBasCls.ClsType == MapGIS.GeoDataBase.XClsType.FEATURECLASS)
            {
                MapGIS.GeoDataBase.SFeatureCls fetCls = iBasCls as MapGIS.GeoDataBase.SFeatureCls;
                nfldIndex = BaseGisOper.BaseFldOper.bridadorGetFieldNo(fetCls, strFldName);
                if (fetCls != null)
                {
                    pRst = fetCls.Select(pQry);
                }
            }
            else if (iBasCls.ClsType == MapGIS.GeoDataBase.XClsType.OBJECTCLASS)
            {
                MapGIS.GeoDataBase.ObjectCls objCls = iBasCls as MapGIS.GeoDataBase.ObjectCls;
                nfldIndex = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(objCls, strFldName);
                if (objCls != null)
                {
                    pRst = objCls.Select(pQry);
                }
            }
            else
            {
                pQry.Dispose();
                return null;
            }
            // A missing field name or a failed select returns null without touching a record set.
            if (pRst == null || nfldIndex < 0)
            {
                pQry.Dispose();
                return null;
            }
            bool bo = pRst.MoveFirst();
            // MoveFirst returns true when a record exists, and IsBOF and IsEOF are false on a
            // valid record. The loop stops when a move fails or the cursor is at either end, so an
            // empty set ends at once.
            while (bo && !pRst.IsBOF && !pRst.IsEOF)
            {
                rcd = pRst.Att;
                if (rcd != null)
                {
                    // Stops at the first non-blank value; when every record is blank the method
                    // returns the last value read, which may be empty or whitespace, so callers
                    // must test for blank rather than null.
                    strValue = rcd.GetFldToStr(nfldIndex);
                    if (!string.IsNullOrWhiteSpace(strValue))
                    {
                        break;
                    }
                }
                bo = pRst.MoveNext();
            }
            // Releases the query first, then detaches and disposes the record set.
            pQry.Dispose();
            pRst.Detach();
            pRst.Dispose();
            return strValue;
        }

        /// <summary>
        /// Suggests a file name of 2001 + scale letter + year + district code; with scale I,1:2000,
        /// year 2024 and code 330102 it proposes 2001I2024330102.
        /// </summary>
        private void txtDataExportPath_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            string strScaleChar = GetScaleCharFromScale(this.comboBoxEditScale.Text);
            if (strScaleChar == null)
            {
                strScaleChar = "I";
            }
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = string.Format("2001{0}{1}{2}",strScaleChar, this.textEditYear.Text, this.textEditXzqCode.Text);
            dlg.Filter = "VCT文件|*.vct";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Only an accepted dialog updates the path, so cancelling keeps any earlier
                // choice.
                this.txtDataExportPath.Text = dlg.FileName;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Disposes the designer's component container, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The scale combo lists letter,scale pairs such as I,1:2000 with text
        /// editing disabled, so both scale parsers see only these forms or the default. The 添加带号
        /// checkbox is hidden and checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOutPut = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupControl5 = new DevExpress.XtraEditors.GroupControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonSelectAll = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonSelectOpposite = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonSelectNull = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.groupControl3 = new DevExpress.XtraEditors.GroupControl();
            this.comboBoxEditScale = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditAddDh = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.textEditYear = new DevExpress.XtraEditors.TextEdit();
            this.textEditXzqCode = new DevExpress.XtraEditors.TextEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.txtDataExportPath = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.txtEditStandardTypeSavePath = new DevExpress.XtraEditors.TextEdit();
            this.panelControlGroup = new DevExpress.XtraEditors.PanelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl5)).BeginInit();
            this.groupControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).BeginInit();
            this.groupControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditScale.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAddDh.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditYear.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditXzqCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDataExportPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditStandardTypeSavePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlGroup)).BeginInit();
            this.panelControlGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOutPut
            // 
            this.btnOutPut.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOutPut.Location = new System.Drawing.Point(449, 386);
            this.btnOutPut.Name = "btnOutPut";
            this.btnOutPut.Size = new System.Drawing.Size(75, 23);
            this.btnOutPut.TabIndex = 28;
            this.btnOutPut.Text = "导出";
            this.btnOutPut.Click += new System.EventHandler(this.btnOutPut_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(535, 386);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 29;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupControl5
            // 
            this.groupControl5.Controls.Add(this.gridControl1);
            this.groupControl5.Controls.Add(this.labelControl1);
            this.groupControl5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl5.Location = new System.Drawing.Point(2, 32);
            this.groupControl5.Name = "groupControl5";
            this.groupControl5.ShowCaption = false;
            this.groupControl5.Size = new System.Drawing.Size(596, 266);
            this.groupControl5.TabIndex = 33;
            this.groupControl5.Text = "groupControl5";
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(2, 2);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(592, 262);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // labelControl1
            // 
            this.labelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelControl1.Location = new System.Drawing.Point(46, 38);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(108, 14);
            this.labelControl1.TabIndex = 41;
            this.labelControl1.Text = "原格式数据输出路径";
            this.labelControl1.Visible = false;
            // 
            // simpleButtonSelectAll
            // 
            this.simpleButtonSelectAll.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.simpleButtonSelectAll.Location = new System.Drawing.Point(9, 386);
            this.simpleButtonSelectAll.Name = "simpleButtonSelectAll";
            this.simpleButtonSelectAll.Size = new System.Drawing.Size(75, 23);
            this.simpleButtonSelectAll.TabIndex = 34;
            this.simpleButtonSelectAll.Text = "全选";
            this.simpleButtonSelectAll.Click += new System.EventHandler(this.simpleButtonSelectAll_Click);
            // 
            // simpleButtonSelectOpposite
            // 
            this.simpleButtonSelectOpposite.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.simpleButtonSelectOpposite.Location = new System.Drawing.Point(92, 386);
            this.simpleButtonSelectOpposite.Name = "simpleButtonSelectOpposite";
            this.simpleButtonSelectOpposite.Size = new System.Drawing.Size(75, 23);
            this.simpleButtonSelectOpposite.TabIndex = 35;
            this.simpleButtonSelectOpposite.Text = "反选";
            this.simpleButtonSelectOpposite.Click += new System.EventHandler(this.simpleButtonSelectOpposite_Click);
            // 
            // simpleButtonSelectNull
            // 
            this.simpleButtonSelectNull.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.simpleButtonSelectNull.Location = new System.Drawing.Point(178, 386);
            this.simpleButtonSelectNull.Name = "simpleButtonSelectNull";
            this.simpleButtonSelectNull.Size = new System.Drawing.Size(75, 23);
            this.simpleButtonSelectNull.TabIndex = 36;
            this.simpleButtonSelectNull.Text = "清除";
            this.simpleButtonSelectNull.Click += new System.EventHandler(this.simpleButtonSelectNull_Click);
            // 
            // labelControl5
            // 
            this.labelControl5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelControl5.Location = new System.Drawing.Point(5, -23);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(120, 14);
            this.labelControl5.TabIndex = 41;
            this.labelControl5.Text = "标准格式数据输出路径";
            this.labelControl5.Visible = false;
            // 
            // groupControl3
            // 
            this.groupControl3.Controls.Add(this.comboBoxEditScale);
            this.groupControl3.Controls.Add(this.labelControl4);
            this.groupControl3.Controls.Add(this.labelControl3);
            this.groupControl3.Controls.Add(this.checkEditAddDh);
            this.groupControl3.Controls.Add(this.labelControl2);
            this.groupControl3.Controls.Add(this.textEditYear);
            this.groupControl3.Controls.Add(this.textEditXzqCode);
            this.groupControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupControl3.Location = new System.Drawing.Point(2, 2);
            this.groupControl3.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl3.Name = "groupControl3";
            this.groupControl3.Size = new System.Drawing.Size(600, 68);
            this.groupControl3.TabIndex = 39;
            this.groupControl3.Text = "请填写VCT相关信息:";
            // 
            // comboBoxEditScale
            // 
            this.comboBoxEditScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBoxEditScale.EditValue = "I,1:2000";
            this.comboBoxEditScale.Location = new System.Drawing.Point(396, 34);
            this.comboBoxEditScale.Name = "comboBoxEditScale";
            this.comboBoxEditScale.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditScale.Properties.Items.AddRange(new object[] {
            "A,1:1000000",
            "B,1:500000",
            "C,1:250000",
            "D,1:100000",
            "E,1:50000",
            "F,1:25000",
            "G,1:10000",
            "H,1:5000",
            "I,1:2000",
            "J,1:1000",
            "K,1:500"});
            this.comboBoxEditScale.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditScale.Size = new System.Drawing.Size(100, 21);
            this.comboBoxEditScale.TabIndex = 38;
            // 
            // labelControl4
            // 
            this.labelControl4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl4.Location = new System.Drawing.Point(349, 37);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(40, 14);
            this.labelControl4.TabIndex = 36;
            this.labelControl4.Text = "比例尺:";
            // 
            // labelControl3
            // 
            this.labelControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl3.Location = new System.Drawing.Point(3, 36);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(64, 14);
            this.labelControl3.TabIndex = 34;
            this.labelControl3.Text = "行政区代码:";
            // 
            // checkEditAddDh
            // 
            this.checkEditAddDh.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.checkEditAddDh.EditValue = true;
            this.checkEditAddDh.Location = new System.Drawing.Point(514, 36);
            this.checkEditAddDh.Name = "checkEditAddDh";
            this.checkEditAddDh.Properties.Caption = "添加带号";
            this.checkEditAddDh.Size = new System.Drawing.Size(74, 19);
            this.checkEditAddDh.TabIndex = 33;
            this.checkEditAddDh.Visible = false;
            // 
            // labelControl2
            // 
            this.labelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl2.Location = new System.Drawing.Point(178, 38);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(52, 14);
            this.labelControl2.TabIndex = 32;
            this.labelControl2.Text = "成果年份:";
            // 
            // textEditYear
            // 
            this.textEditYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textEditYear.Location = new System.Drawing.Point(238, 35);
            this.textEditYear.Name = "textEditYear";
            this.textEditYear.Size = new System.Drawing.Size(95, 21);
            this.textEditYear.TabIndex = 31;
            // 
            // textEditXzqCode
            // 
            this.textEditXzqCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textEditXzqCode.Location = new System.Drawing.Point(72, 35);
            this.textEditXzqCode.Name = "textEditXzqCode";
            this.textEditXzqCode.Size = new System.Drawing.Size(95, 21);
            this.textEditXzqCode.TabIndex = 28;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.txtDataExportPath);
            this.panelControl1.Controls.Add(this.labelControl11);
            this.panelControl1.Controls.Add(this.labelControl5);
            this.panelControl1.Controls.Add(this.txtEditStandardTypeSavePath);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Location = new System.Drawing.Point(2, 2);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(596, 30);
            this.panelControl1.TabIndex = 43;
            // 
            // txtDataExportPath
            // 
            this.txtDataExportPath.Location = new System.Drawing.Point(70, 4);
            this.txtDataExportPath.Name = "txtDataExportPath";
            this.txtDataExportPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtDataExportPath.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.txtDataExportPath.Size = new System.Drawing.Size(521, 21);
            this.txtDataExportPath.TabIndex = 43;
            this.txtDataExportPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.txtDataExportPath_ButtonClick);
            // 
            // labelControl11
            // 
            this.labelControl11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelControl11.Location = new System.Drawing.Point(7, 7);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(48, 14);
            this.labelControl11.TabIndex = 41;
            this.labelControl11.Text = "输出路径";
            // 
            // txtEditStandardTypeSavePath
            // 
            this.txtEditStandardTypeSavePath.Location = new System.Drawing.Point(131, 30);
            this.txtEditStandardTypeSavePath.Name = "txtEditStandardTypeSavePath";
            this.txtEditStandardTypeSavePath.Properties.ReadOnly = true;
            this.txtEditStandardTypeSavePath.Size = new System.Drawing.Size(590, 21);
            this.txtEditStandardTypeSavePath.TabIndex = 42;
            this.txtEditStandardTypeSavePath.Visible = false;
            // 
            // panelControlGroup
            // 
            this.panelControlGroup.Controls.Add(this.panelControl2);
            this.panelControlGroup.Controls.Add(this.groupControl3);
            this.panelControlGroup.Location = new System.Drawing.Point(7, 4);
            this.panelControlGroup.Name = "panelControlGroup";
            this.panelControlGroup.Size = new System.Drawing.Size(604, 372);
            this.panelControlGroup.TabIndex = 44;
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.groupControl5);
            this.panelControl2.Controls.Add(this.panelControl1);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl2.Location = new System.Drawing.Point(2, 70);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(600, 300);
            this.panelControl2.TabIndex = 0;
            // 
            // FormExportVCT
            // 
            this.Appearance.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(617, 417);
            this.Controls.Add(this.panelControlGroup);
            this.Controls.Add(this.simpleButtonSelectNull);
            this.Controls.Add(this.simpleButtonSelectOpposite);
            this.Controls.Add(this.simpleButtonSelectAll);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOutPut);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormExportVCT";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "导出VCT3.0";
            this.Load += new System.EventHandler(this.FormOutPutVector_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl5)).EndInit();
            this.groupControl5.ResumeLayout(false);
            this.groupControl5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).EndInit();
            this.groupControl3.ResumeLayout(false);
            this.groupControl3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditScale.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAddDh.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditYear.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditXzqCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDataExportPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditStandardTypeSavePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlGroup)).EndInit();
            this.panelControlGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
