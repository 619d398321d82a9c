/*
 * Lets the user pick configured polygon layers and pads the string values of up to two fields per
 * layer on the right with '0' to 19 characters; a blank value becomes 19 zeros. On load,
 * SetDataTable builds and binds the table, InitGridCtrl sets up the grid columns, GetAllLayers
 * maps layer names to the current map's simple feature class layers, and GetXmlConfig adds one row
 * per configured item. The fill button wraps FillZeroThread in a Thread and hands it to a modal
 * FormProgress dialog. For each ticked row, FillZeroThread stores that row's feature class and
 * field names in m_sfcls, m_strFld1 and m_strFld2 before calling UpdateFldValue, which reads them.
 * UpdateFldValue then rewrites every record through a batch update buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Bridador.BaseGisOper;
using Bridador.BaseOper;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;

using DevExpress.XtraEditors;
namespace Bridador.Survey
{
    /// <summary>
    /// 行政区划补零
    /// </summary>

    public class FormXZQHFill : XtraForm
    {
        private DevExpress.XtraEditors.SimpleButton btnCheckAll;
        private DevExpress.XtraEditors.SimpleButton btnAntiSelect;
        private DevExpress.XtraEditors.SimpleButton btnClearAll;
        private DevExpress.XtraEditors.SimpleButton btnFillZero;
        private DevExpress.XtraEditors.SimpleButton btnQuit;
        private System.Windows.Forms.GroupBox groupBox1;
        
        //数据集
        private DataTable m_dt = new DataTable();
        //图层集合
        private Hashtable m_mapLayers = new Hashtable();
        //面状要素类
        private SFeatureCls m_sfcls = null;
        /// <summary>
        /// Field names of the row being processed. FillZeroThread sets them for each ticked row and
        /// UpdateFldValue reads them, so they must be assigned before that call.
        /// </summary>
        private string m_strFld1 = "";
        private string m_strFld2 = "";
        private System.Windows.Forms.GroupBox groupBox4;
        private DevExpress.XtraEditors.LabelControl txtSM;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        /// <summary>
        /// Designer container; Dispose releases it when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormXZQHFill()
        {
            // Builds the controls and hooks the Load handler and the button click handlers; the
            // grid gets its columns later, in FormXZQHFill_Load.
            InitializeComponent();
         }      
        /// <summary>
        /// 设置dataTable的列
        /// </summary>
        private void SetDataTable()
        {
            // The add order fixes column positions 0 to 3, which InitGridCtrl addresses by index;
            // column 0 is the only one left editable.
            m_dt.Columns.Add("是否执行");
            m_dt.Columns.Add("图层名称");
            m_dt.Columns.Add("字段1");
            m_dt.Columns.Add("字段2");

            //设置单元格的类型
            m_dt.Columns["是否执行"].DataType = Type.GetType("System.Boolean");
            //默认不选择
            m_dt.Columns["是否执行"].DefaultValue = false;

            //绑定dataTable至grid控件
            gridControl1.DataSource = m_dt;
            //禁止移动列
            for (int i = 0; i < m_dt.Columns.Count; i++)
            {
                // Assumes the bound grid view now has one column per table column at the same
                // index; otherwise this indexer and InitGridCtrl would fail.
                this.gridView1.Columns[i].OptionsColumn.AllowMove = false;
            }
        }
        /// <summary>
        /// 初初化gridViewControl 的设置
        /// </summary>
        private void InitGridCtrl()
        {
            // Only the execution flag in column 0 stays editable, and layer name and the two field
            // columns are read-only. Later loops address rows by handle 0..Count-1, which relies
            // on sorting being switched off below.
            this.gridView1.Columns[0].OptionsColumn.AllowMove = false;
            this.gridView1.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            this.gridView1.Columns[1].OptionsColumn.AllowMove = false;
            this.gridView1.Columns[1].OptionsColumn.AllowEdit = false;
            this.gridView1.Columns[1].OptionsColumn.ReadOnly = true;
            this.gridView1.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridView1.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            
            this.gridView1.Columns[2].OptionsColumn.AllowMove = false;
            this.gridView1.Columns[2].OptionsColumn.AllowEdit = false;
            this.gridView1.Columns[2].OptionsColumn.ReadOnly = true;
            this.gridView1.Columns[2].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridView1.Columns[2].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            
            this.gridView1.Columns[3].OptionsColumn.AllowMove = false;
            this.gridView1.Columns[3].OptionsColumn.AllowEdit = false;
            this.gridView1.Columns[3].OptionsColumn.ReadOnly = true;
            this.gridView1.Columns[3].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridView1.Columns[3].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            //禁用它的排序功能
            gridView1.OptionsCustomization.AllowSort = false;
            //禁用gridControl的列头菜单
            gridView1.OptionsMenu.EnableColumnMenu = false;

        }

        /// <summary>
        /// 读取xml配置文件，将其内容填写至gridControl
        /// </summary>
        /// <returns></returns>
        private bool GetXmlConfig()
        {
            // Only XmlElement.GetAttribute fills these, so none of them ends up null.
            string strState = null;
            string strLayerName = null;
            string strFld1 = null;
            string strFld2 = null;

            // The config file sits in the CommSurvey folder under the main configuration path.
            string strFileName = BaseOperate.GetMainConfigPath();
            strFileName += @"\CommSurvey\行政区划补零.xml";
            // A missing file or a failed load shows a message and returns false, and the grid
            // stays empty. The Load handler ignores the result.
            if (!File.Exists(strFileName))
            {
                XtraMessageBox.Show("配置文件不存在！");
                return false;
            }

            //将其转换为XML文档对象
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, Load does not fetch external resources such as DTDs that the file
            // refers to.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(strFileName);
            }
            catch
            {
                XtraMessageBox.Show("打开行政区划补零配置文件失败！");
                return false;
            }

            //取得根节点
            XmlElement xmlRoot = xmlDoc.SelectSingleNode("Config") as XmlElement;
            // The root must be an element named Config, and every row comes from its item
            // children.
            if (xmlRoot == null)
                return false;

            //开始取节点
            XmlNodeList nodelist = xmlRoot.SelectNodes("item");
            if (nodelist == null || nodelist.Count <= 0)
                return false;


            // Handle of the next row to fill. It only advances when a row is added, so it matches
            // the new row's position in a table that starts empty.
            int nCount = 0;
            foreach (XmlNode node in nodelist)
            {
                XmlElement xmlItem = node as XmlElement;
                // GetAttribute returns an empty string for a missing attribute, so an item lacking
                // tName or a field still adds a row with empty cells.
                strState = xmlItem.GetAttribute("state");
                strLayerName = xmlItem.GetAttribute("tName");
                strFld1 = xmlItem.GetAttribute("fldValue1");
                strFld2 = xmlItem.GetAttribute("fldValue2");

                if (strState != null && strLayerName != null && strFld1 != null && strFld2 != null)
                {
                    // The empty row takes false from the column default. Its cells are then
                    // written through the grid view by row handle, and the binding carries the
                    // values into m_dt.
                    DataRow dr = m_dt.NewRow();
                    m_dt.Rows.Add(dr);

                    // Only the exact text "1" ticks the row; "0", "true" or a missing state leaves
                    // it unticked.
                    if (strState == "1")
                        gridView1.SetRowCellValue(nCount, gridView1.Columns["是否执行"], true);
                    else
                        gridView1.SetRowCellValue(nCount, gridView1.Columns["是否执行"], false);

                    gridView1.SetRowCellValue(nCount, gridView1.Columns["图层名称"], strLayerName);
                    gridView1.SetRowCellValue(nCount, gridView1.Columns["字段1"], strFld1);
                    gridView1.SetRowCellValue(nCount, gridView1.Columns["字段2"], strFld2);
                    nCount++;
                }
            }
            return true;
        }

        /// <summary>
        /// 得到当前图层中将所有图层，放入哈希表
        /// </summary>
        private void GetAllLayers()
        {
            // Filled by reference from the current map's layers.
            List<MapLayer> listMapLayers = new List<MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(null), ref listMapLayers);
            int nlayerCount = listMapLayers.Count;
            //如果当前地图没有图层，提示用户打开，并关闭面板
            if (listMapLayers == null || nlayerCount <= 0)
            {
                // An empty map shows a message and closes the form. FormXZQHFill_Load still calls
                // GetXmlConfig after this returns.
                XtraMessageBox.Show("当前地图文档为空!");
                this.Close();
                return;
            }
            else
            {
                for (int i = 0; i < nlayerCount; i++)
                {
                    string sLayerName = listMapLayers[i].Name;
                    // Keeps only layers of class type XSFCls whose data casts to SFeatureCls.
                    // Other layers cannot be matched by name later and are logged as absent while
                    // filling.
                    if (listMapLayers[i].ClsType == XClsType.XSFCls)
                    {
                        SFeatureCls sfcls = listMapLayers[i].GetData() as SFeatureCls;
                        if (sfcls != null)
                        {
                            // With duplicate layer names, the first layer found is kept.
                            if (!(m_mapLayers.ContainsKey(sLayerName)))
                                m_mapLayers.Add(sLayerName, listMapLayers[i]);
                        }
                    }
                }//for i
            }//if == null
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void FormXZQHFill_Load(object sender, System.EventArgs e)
        {
            // SetDataTable must run first, because InitGridCtrl and GetXmlConfig index grid
            // columns that exist only once the table is bound.
            SetDataTable();
            InitGridCtrl();
            GetAllLayers();
            GetXmlConfig();
        }
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCheckAll_Click(object sender, System.EventArgs e)
        {
            // Ticks every row. An empty table returns without touching the grid.
            int nCount = m_dt.Rows.Count;

            if (m_dt == null || nCount == 0)
                return;

            for (int i = 0; i < nCount; i++)
            {
                gridView1.SetRowCellValue(i, gridView1.Columns["是否执行"], true);
            }
        }
        /// <summary>
        /// 反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAntiSelect_Click(object sender, System.EventArgs e)
        {
            // Flips each row's flag. New rows carry false from the column default, so the cell
            // converts to a bool.
            int nCount = m_dt.Rows.Count;

            bool bIsCheck;
            for (int i = 0; i < nCount; i++)
            {
                //获取是否执行的列的现状
                bIsCheck = Convert.ToBoolean(gridView1.GetRowCellValue(i, gridView1.Columns["是否执行"]));
                if (bIsCheck)
                {
                    gridView1.SetRowCellValue(i, gridView1.Columns["是否执行"], false);
                }
                else
                {
                    gridView1.SetRowCellValue(i, gridView1.Columns["是否执行"], true);
                }
            }
        }
        /// <summary>
        /// 清除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearAll_Click(object sender, System.EventArgs e)
        {
            // Unticks every row; nothing happens on an empty table.
            if (m_dt == null)
                return;

            int nCount = m_dt.Rows.Count;
            if (nCount == 0)
                return;
            for (int i = 0; i < nCount; i++)
            {
                gridView1.SetRowCellValue(i, gridView1.Columns["是否执行"], false);
            }
        }
        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 点击补零
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFillZero_Click(object sender, System.EventArgs e)
        {
            //更改相关图层的字段
            FillZero();
            // Runs after FillZero returns, which is once its modal progress dialog has closed.
            XtraMessageBox.Show("补零完毕！");
            this.Close();
        }
        /// <summary>
        /// 自动补零线程函数
        /// </summary>
        internal void FillZeroThread(object objPara)
        {
            // Walks the grid rows in order and skips unticked ones. A row whose layer is not in
            // m_mapLayers, whose data is not an SFeatureCls, or whose class has no fields is
            // logged and skipped.
            DebugTool.yDebugStrTime("开始进行补零工作.....");
            int nCount = m_dt.Rows.Count;
            for (int i = 0; i < nCount; i++)
            {
                // Cleared per row so a row never carries the previous row's field names.
                m_strFld1 = "";
                m_strFld2 = "";
                string strLayerName;
                MapLayer mapLayer;
                bool bIsCheck = Convert.ToBoolean(gridView1.GetRowCellValue(i, gridView1.Columns["是否执行"]));
                if (!bIsCheck)
                    continue;
                strLayerName = gridView1.GetRowCellValue(i, gridView1.Columns["图层名称"]) as string;
                FormProgress.SetTipInfo(string.Format("补零图层：{0}",strLayerName));
                
                // The Hashtable indexer returns null for an absent key, so a configured layer
                // missing from the current map goes to the log branch.
                mapLayer = m_mapLayers[strLayerName] as MapLayer;
                if (mapLayer == null)
                {
                    DebugTool.yDebugStr(String.Format("当前地图文档不存在图层【{0}】!",strLayerName));
                    continue;
                }
                else
                {
                    m_strFld1 = gridView1.GetRowCellValue(i, gridView1.Columns["字段1"]) as string;
                    m_strFld2 = gridView1.GetRowCellValue(i, gridView1.Columns["字段2"]) as string;
                  
                    // Shared with UpdateFldValue, which works on whatever class is stored here.
                    m_sfcls = mapLayer.GetData() as SFeatureCls;
                    if (m_sfcls == null)
                    {
                        DebugTool.yDebugStr(String.Format("图层{0}数据为空", strLayerName));
                        continue;
                    }
                    else
                    {
                        if (m_sfcls.Fields.Count == 0)
                        {
                            DebugTool.yDebugStr(String.Format("简单要素类{0}属性结构为空,赋值失败", m_sfcls.ClsName));
                            continue;
                        }
                        else
                        {
                            // Reads m_sfcls, m_strFld1 and m_strFld2 as just set for this row.
                            UpdateFldValue();
                        }
                    }
                }
            }
            DebugTool.yDebugStrTime("自动补零完毕...");
        }
        /// <summary>
        /// 更改grid表中的相关图层的字段
        /// </summary>
        private void FillZero()
        {
            // With no rows, no thread or progress dialog is created.
            if (m_dt == null)
                return;

            int nCount = m_dt.Rows.Count;
            if (nCount == 0)
                return;
            // The thread is built here and passed, with a null argument, to FormProgress, together
            // with the dialog title.
            Thread thread = new Thread(new ParameterizedThreadStart(FillZeroThread));
            FormProgress frmProgress = new FormProgress("行政区划补零", thread, null);
            // The status text goes through the process environment variable ThreadStatus, not
            // through a parameter.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在自动补零...");
            // Blocks the click handler until the progress dialog closes.
            frmProgress.ShowDialog();
        }

        /// <summary>
        /// 更改当前属性
        /// </summary>
        private void UpdateFldValue()
        {
            // Looks up both field indexes in m_sfcls. A negative index means the field is absent,
            // and a field that is found is included in the update.
            if (m_sfcls == null)
                return;
            int nFldIndex1 = BaseFldOper.bridadorGetFieldNo(m_sfcls.Fields, m_strFld1, false);
            int nFldIndex2 = BaseFldOper.bridadorGetFieldNo(m_sfcls.Fields, m_strFld2, false);
            short[] iCode = null;

            //设置字段编码数组
            if (nFldIndex1 >= 0 && nFldIndex2 >= 0)
            {
                // iCode lists the fields the buffer updates, and each record's value array below
                // follows the same order. Example: indexes 3 and 5 give iCode {3,5} and values
                // {padded field 1, padded field 2}.
                iCode = new short[2];
                iCode[0] = (short)nFldIndex1;
                iCode[1] = (short)nFldIndex2;
            }
            else if (nFldIndex1 >= 0 && nFldIndex2 < 0)
            {
                iCode = new short[1];
                iCode[0] = (short)nFldIndex1;
            }
            else if (nFldIndex1 < 0 && nFldIndex2 >= 0)
            {
                iCode = new short[1];
                iCode[0] = (short)nFldIndex2;
            }
            else
            {
                // Neither field exists, so nothing is selected and the class is left unchanged.
                DebugTool.yDebugStrTime(string.Format("缺少{0}和{1}字段", m_strFld1, m_strFld2));
                return;
            }

            // The cursor reads and updates attributes. No condition is set on the query definition
            // before Select.
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.UpdateAtt | SetCursorType.ReadAtt;
            RecordSet recordSet = m_sfcls.Select(queryDef);
            // A null record set returns after releasing the query definition, because the finally
            // block below is not yet in effect.
            if (recordSet == null)
            {
                queryDef.Dispose();
                return;
            }

            Record record = null;
            // Rows are queued in this buffer for the fields in iCode and written when FlushBuff is
            // called after the loop.
            UpdateBuffer buff = m_sfcls.BatUpdateAtt(iCode);
            bool bo = recordSet.MoveFirst();

            try
            {
                // Stops when MoveFirst or MoveNext fails, or when the cursor leaves the record
                // range.
                while (bo && !recordSet.IsBOF && !recordSet.IsEOF)
                {
                    object[] tmpObj = null;

                    record = recordSet.Att;
                    // A record with no attribute data is skipped, and no row is queued for its ID.
                    if (record == null)
                    {
                        bo = recordSet.MoveNext();
                        continue;
                    }

                     //2,处理字符串
                    if (nFldIndex1 >= 0 && nFldIndex2 >= 0)
                    {
                        string strValue1 = record.GetFldToStr(nFldIndex1);
                        string strValue2 = record.GetFldToStr(nFldIndex2);

                        // Example: "4201" becomes "4201000000000000000", 19 characters. A value of
                        // 19 or more characters passes through PadRight unchanged. Null, empty or
                        // whitespace-only text becomes 19 zeros.
                        if (string.IsNullOrEmpty(strValue1) || string.IsNullOrWhiteSpace(strValue1))
                            strValue1 = "0000000000000000000";
                        else
                            strValue1 = strValue1.PadRight(19, '0');

                        if (string.IsNullOrEmpty(strValue2) || string.IsNullOrWhiteSpace(strValue2))
                            strValue2 = "0000000000000000000";
                        else
                            strValue2 = strValue2.PadRight(19, '0');

                        tmpObj = new object[] { strValue1, strValue2 };
                    }
                    else if (nFldIndex1 >= 0 && nFldIndex2 < 0)
                    {
                        string strValue1 = record.GetFldToStr(nFldIndex1);

                        if (string.IsNullOrEmpty(strValue1) || string.IsNullOrWhiteSpace(strValue1))
                            strValue1 = "0000000000000000000";
                        else
                            strValue1 = strValue1.PadRight(19, '0');

                        tmpObj = new object[] { strValue1 };
                    }
                    else if (nFldIndex1 < 0 && nFldIndex2 >= 0)
                    {
                        string strValue2 = record.GetFldToStr(nFldIndex2);

                        if (string.IsNullOrEmpty(strValue2) || string.IsNullOrWhiteSpace(strValue2))
                            strValue2 = "0000000000000000000";
                        else
                            strValue2 = strValue2.PadRight(19, '0');

                        tmpObj = new object[] { strValue2 };
                    }
                    else
                    {
                        bo = recordSet.MoveNext();
                        continue;
                    }
                    // Queues the padded values under the current record's ID.
                    buff.AddRow(recordSet.CurrentID, tmpObj);

                    bo = recordSet.MoveNext();
                }
                // Runs only after the loop completes. An exception skips it, is written to the
                // debug log, and returns.
                buff.FlushBuff();
            }
            catch (SystemException ex)
            {
                DebugTool.yDebugStrTime(ex.Message);
                return;
            }
            finally
            {
                // Runs on every path after a non-null Select, including the return from the catch.
                // It releases the query definition, the record set (detached, then disposed) and
                // the update buffer.
                queryDef.Dispose();

                recordSet.Detach();
                recordSet.Dispose();

                buff.Dispose();
            }
        }
        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only when called with disposing true, then defers to
            // the base form.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        ///  设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.txtSM = new DevExpress.XtraEditors.LabelControl();
            this.btnCheckAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnAntiSelect = new DevExpress.XtraEditors.SimpleButton();
            this.btnClearAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnFillZero = new DevExpress.XtraEditors.SimpleButton();
            this.btnQuit = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Location = new System.Drawing.Point(0, 19);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(475, 227);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.labelControl1);
            this.groupBox4.Controls.Add(this.txtSM);
            this.groupBox4.Location = new System.Drawing.Point(0, 1);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(475, 63);
            this.groupBox4.TabIndex = 29;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "功能简介";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(6, 41);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(122, 14);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "不满19位时自动补零。";
            // 
            // txtSM
            // 
            this.txtSM.Location = new System.Drawing.Point(29, 21);
            this.txtSM.Name = "txtSM";
            this.txtSM.Size = new System.Drawing.Size(444, 14);
            this.txtSM.TabIndex = 0;
            this.txtSM.Text = "自动补零工具，针对地类图斑、村级调查区以及城镇村等用地等图层，行政区划代码";
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.Location = new System.Drawing.Point(12, 329);
            this.btnCheckAll.Name = "btnCheckAll";
            this.btnCheckAll.Size = new System.Drawing.Size(58, 23);
            this.btnCheckAll.TabIndex = 30;
            this.btnCheckAll.Text = "全选";
            this.btnCheckAll.Click += new System.EventHandler(this.btnCheckAll_Click);
            // 
            // btnAntiSelect
            // 
            this.btnAntiSelect.Location = new System.Drawing.Point(89, 329);
            this.btnAntiSelect.Name = "btnAntiSelect";
            this.btnAntiSelect.Size = new System.Drawing.Size(58, 23);
            this.btnAntiSelect.TabIndex = 31;
            this.btnAntiSelect.Text = "反选";
            this.btnAntiSelect.Click += new System.EventHandler(this.btnAntiSelect_Click);
            // 
            // btnClearAll
            // 
            this.btnClearAll.Location = new System.Drawing.Point(175, 329);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Size = new System.Drawing.Size(58, 23);
            this.btnClearAll.TabIndex = 32;
            this.btnClearAll.Text = "清除";
            this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
            // 
            // btnFillZero
            // 
            this.btnFillZero.Location = new System.Drawing.Point(302, 329);
            this.btnFillZero.Name = "btnFillZero";
            this.btnFillZero.Size = new System.Drawing.Size(75, 23);
            this.btnFillZero.TabIndex = 33;
            this.btnFillZero.Text = "补零";
            this.btnFillZero.Click += new System.EventHandler(this.btnFillZero_Click);
            // 
            // btnQuit
            // 
            this.btnQuit.Location = new System.Drawing.Point(393, 329);
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Size = new System.Drawing.Size(75, 23);
            this.btnQuit.TabIndex = 34;
            this.btnQuit.Text = "退出";
            this.btnQuit.Click += new System.EventHandler(this.btnQuit_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.gridControl1);
            this.groupBox1.Location = new System.Drawing.Point(0, 70);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(475, 246);
            this.groupBox1.TabIndex = 30;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "图层列表";
            // 
            // FormXZQHFill
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(475, 364);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnQuit);
            this.Controls.Add(this.btnFillZero);
            this.Controls.Add(this.btnClearAll);
            this.Controls.Add(this.btnAntiSelect);
            this.Controls.Add(this.btnCheckAll);
            this.Controls.Add(this.groupBox4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormXZQHFill";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "行政区划补零";
            this.Load += new System.EventHandler(this.FormXZQHFill_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
