/*
 * Reads rules from an XML file next to the program and binds those whose layer is in the current
 * map to a grid. Each rule names a layer, a field holding names, a field to receive codes, and a
 * code type. On load, FrmUpdateCode_Load builds the rules with InitializeXml, then has
 * GetDlmcDlbmHash read lookup tables from the database: a name-to-code table for regions and a
 * "type,name"-to-code table for everything else. When the user confirms, btnOK_Click hands
 * go_UpdateCode to a progress dialog on a worker thread. The worker calls UpdateCode once for each
 * checked rule, which fills the target field of every matching record in one batch. The UI thread
 * and the worker share m_dt, both hash tables and m_updateOk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using DevExpress.XtraEditors;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

using Bridador.BaseClrCls;
using Bridador.BaseGisOper;
using Bridador.BaseSurvey;
using Bridador.BaseOper;
using Bridador.GISControlClr;

namespace Bridador.Survey
{
    /// <summary>
    /// 根据数据字典名称赋代码
    /// </summary>
    public partial class FrmUpdateCode : HelpBaseForm
    {
        #region 变量
        /// <summary>
        /// Full path of the rules file. InitializeXml builds it from the sub-main directory.
        /// </summary>
        private string m_xmlPath = "";  //扩展属性所属xml文件  
        /// <summary>
        /// Rules table with five columns in a fixed order, which InitGridCtrl addresses by index.
        /// The check buttons edit it directly; go_UpdateCode reassigns it from the grid's data
        /// source before reading it.
        /// </summary>
        private DataTable m_dt = null; //扩展属性表     
 
        /// <summary>
        /// Dictionary lookup keyed by "code type,name", for example "T,N", mapping to the code
        /// string. A rule uses it whenever its code type is not 行政区划代码.
        /// </summary>
        private Hashtable hasTb_Dic = null; //数据字典代码表     
        /// <summary>
        /// Region lookup keyed by region name alone, mapping to the code string. It is filled from
        /// two database tables.
        /// </summary>
        private Hashtable hasTb_Region = null; //行政区代码表     
        /// <summary>
        /// The worker thread clears this on any failed layer, and the UI thread reads it after the
        /// progress dialog returns. volatile makes each thread see the other's write.
        /// </summary>
        private volatile bool m_updateOk = true; //赋值结果
        #endregion 变量

        #region 初始化
        public FrmUpdateCode()
        {
            // Pinning MaximumSize and MinimumSize to Size must come after this call, because the
            // designer code sets Size; the pin fixes the form at its designed size.
            InitializeComponent();
            //禁掉最大化功能
            this.MaximumSize = this.MinimumSize = this.Size;
        }

        /// <summary>
        /// 加载
        /// </summary>
        private void FrmUpdateCode_Load(object sender, EventArgs e)
        {
            // Order matters here. InitializeXml creates and binds m_dt, InitGridCtrl then styles
            // the columns that binding produced, and only then are the lookups loaded.
            if (!InitializeXml())
            {
                this.Close();
                return;
            }
            InitGridCtrl();

            // On failure the form stays open with a lookup left null. UpdateCode then returns
            // false for every checked rule that uses it, so the user later sees the
            // partial-failure message.
            if (!GetDlmcDlbmHash(out hasTb_Dic, out hasTb_Region))
            {
                XtraMessageBox.Show("获取代码与名称对应关系失败！");
            }
            return;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private bool InitializeXml()
        {
            // Names of all layers in the current map, used to drop rules that point at layers not
            // loaded.
            List<string> layerNames = new List<string>();
            List<MapGIS.GeoMap.MapLayer> layerList = new List<MapGIS.GeoMap.MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(), ref layerList);
            foreach (MapGIS.GeoMap.MapLayer layertemp in layerList)
            {
                layerNames.Add(layertemp.Name);
            }
            // Column order here is what InitGridCtrl's Columns[0]..[4] and every row lookup by
            // name depend on.
            m_dt = new DataTable();
            m_dt.Columns.Add("是否执行", typeof(bool));
            m_dt.Columns.Add("图层名称", typeof(string));
            m_dt.Columns.Add("依据字段", typeof(string));
            m_dt.Columns.Add("赋值字段", typeof(string));
            m_dt.Columns.Add("代码类型", typeof(string));

            //获得xml的正确路径
            m_xmlPath = BaseCfgOper.BridadorGetSubMainDirPath() + "\\根据数据字典名称赋代码.xml";
            // A missing file is only reported here. xmlDoc.Load below then throws, and the catch
            // returns false, so the form closes.
            if (!System.IO.File.Exists(m_xmlPath))
            {
                XtraMessageBox.Show("配置文件不存在！");

            }
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(m_xmlPath);
            }
            catch
            {
                XtraMessageBox.Show("打开扩展属性表失败！");
                return false;
            }

            int nIndex = 0;
            string status = "false";
            string tName = "";
            string fldValue = "";
            string codeName = "";
            string codeType = "";
            string tSM = "";
            // The root element must be Config, or no rules are read and the form closes.
            XmlNode rootNode = xmlDoc.SelectSingleNode("Config");
            if (rootNode == null)
            {
                return false;
            }
            //属性
            tSM = rootNode.Attributes["tSM"].Value.ToString();

            //获取子节点
            XmlNodeList childNodeList = rootNode.ChildNodes;

            // Each child element becomes one grid row. Comments, text nodes, elements without a
            // status attribute, and elements with any of the four value attributes empty are
            // skipped.
            foreach (XmlNode nodeTemp in childNodeList)
            {
                if (nodeTemp == null)
                {
                    continue;
                }
                status = "false";
                bool isExc = false;
                XmlElement xmlElementTemp = nodeTemp as XmlElement;
                if (xmlElementTemp == null)
                {
                    continue;
                }

                if (xmlElementTemp.Attributes["status"] == null)
                {
                    continue;
                }
                status = xmlElementTemp.Attributes["status"].Value.ToString();
                // A status value that does not parse as a boolean leaves isExc false, so the row
                // starts unchecked.
                bool.TryParse(status, out isExc);
                tName = xmlElementTemp.Attributes["tName"].Value.ToString();  //需要更新的图层名称

                // fldValue names the field that receives codes, and codeName names the field read
                // for names. They fill the 赋值字段 and 依据字段 columns respectively.
                fldValue = xmlElementTemp.Attributes["fldValue"].Value.ToString(); //赋值字段
                codeName = xmlElementTemp.Attributes["codeName"].Value.ToString();  //依据字段

                codeType = xmlElementTemp.Attributes["codeType"].Value.ToString();  //代码类型
                if (string.IsNullOrEmpty(tName)
                    || string.IsNullOrEmpty(fldValue)
                    || string.IsNullOrEmpty(codeName)
                    || string.IsNullOrEmpty(codeType)
                )
                {
                    continue;
                }
                //错误处理
                if (!layerNames.Contains(tName))
                {
                    // The rule is kept only if the layer exists in the current map, so
                    // go_UpdateCode normally finds it.
                    continue;
                }

                DataRow addRow = m_dt.NewRow();
                addRow["是否执行"] = isExc;
                addRow["图层名称"] = tName;
                addRow["依据字段"] = codeName;
                addRow["赋值字段"] = fldValue;
                addRow["代码类型"] = codeType;

                m_dt.Rows.Add(addRow);
            }

            // nIndex is still 0 here, so the grid is bound to m_dt. go_UpdateCode later reads the
            // table back through the view's DataSource as a DataView.
            if (nIndex == 0)
            {
                gridCtrlFldInfo.DataSource = m_dt;
            }

            nIndex++;
            // Returns true even when no rule survived, leaving an empty grid rather than closing
            // the form.
            return true;

        }

        /// <summary>
        /// 初始化GridCtrl
        /// </summary>
        private void InitGridCtrl()
        {
            //是否执行
            gridView.Columns[0].OptionsColumn.AllowMove = false;
            gridView.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            //图层名
            gridView.Columns[1].OptionsColumn.AllowMove = false;
            // Column 0, the execute flag, stays editable so rows can be checked in the grid.
            // Columns 1 to 4 come from the rules file and are made read-only.
            gridView.Columns[1].OptionsColumn.AllowEdit = false;
            gridView.Columns[1].OptionsColumn.ReadOnly = true;
            gridView.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridView.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;


            //依据字段
            gridView.Columns[2].OptionsColumn.AllowMove = false;
            gridView.Columns[2].OptionsColumn.AllowEdit = false;
            gridView.Columns[2].OptionsColumn.ReadOnly = true;
            gridView.Columns[2].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridView.Columns[2].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            //赋值字段
            gridView.Columns[3].OptionsColumn.AllowMove = false;
            gridView.Columns[3].OptionsColumn.AllowEdit = false;
            gridView.Columns[3].OptionsColumn.ReadOnly = true;
            gridView.Columns[3].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridView.Columns[3].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            //代码类型
            gridView.Columns[4].OptionsColumn.AllowMove = false;
            gridView.Columns[4].OptionsColumn.AllowEdit = false;
            gridView.Columns[4].OptionsColumn.ReadOnly = true;
            gridView.Columns[4].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridView.Columns[4].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            //不允许外部排序
            gridView.OptionsCustomization.AllowSort = false;
            //去菜单中的头部选项
            gridView.OptionsMenu.EnableColumnMenu = false;
        }
        #endregion 初始化


        #region 事件响应
        /// <summary>
        /// 取消按钮响应
        /// </summary>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            // Closing needs no cleanup, because the lookup tables and rules live only in this
            // form.
            this.Close();
        }
        /// <summary>
        /// 全选
        /// </summary>
        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            // Sets every rule's execute flag. The grid is bound to m_dt, so the checkboxes update.
            int nRowsCount = m_dt.Rows.Count;
            if (m_dt == null || nRowsCount == 0)
            {
                return;
            }
            for (int row = 0; row < nRowsCount; row++)
            {
                m_dt.Rows[row]["是否执行"] = true;
            }
        }


        /// <summary>
        /// Flips each row's flag. The cast relies on InitializeXml having written a bool into every
        /// row.
        /// </summary>
        private void btnInverse_Click(object sender, EventArgs e)
        {
            int nRowsCount = m_dt.Rows.Count;
            if (m_dt == null || nRowsCount == 0)
            {
                return;
            }
            bool sign;
            for (int row = 0; row < nRowsCount; row++)
            {
                sign = (bool)m_dt.Rows[row]["是否执行"];
                m_dt.Rows[row]["是否执行"] = !sign;
            }
        }
        /// <summary>
        /// Clears every row's execute flag, the reverse of btnCheckAll_Click.
        /// </summary>
        private void btnClean_Click(object sender, EventArgs e)
        {
            int nRowsCount = m_dt.Rows.Count;
            if (m_dt == null || nRowsCount == 0)
            {
                return;
            }
            for (int row = 0; row < nRowsCount; row++)
            {
                m_dt.Rows[row]["是否执行"] = false;
            }
        }

        /// <summary>
        /// 获取Hash表
        /// </summary>
        /// <returns></returns>
        private bool GetDlmcDlbmHash(out Hashtable hasTb_Dic, out Hashtable hasTb_Region)
        {
            // These out parameters share the field names, and FrmUpdateCode_Load passes the fields
            // themselves, so whatever is built before a failure stays in the form.
            hasTb_Dic = null;
            hasTb_Region = null;
            // An empty connection string returns false with both tables still null.
            string strModelSource = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            if (string.IsNullOrWhiteSpace(strModelSource))
            {
                return false;
            }
            CBaseDataDic baseDic = null;
            OleDbDataAdapter oleDbDataAdapter = null;
            DataTable moveOutTable = null;
            int nCount = 0;

            baseDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", strModelSource);
            oleDbDataAdapter = new OleDbDataAdapter();
            // The filter "1=1" selects every row of the dictionary table.
            moveOutTable = baseDic.GetDataTable("1=1", ref oleDbDataAdapter);
            baseDic.Close();
            if (moveOutTable == null)
            {
                return false;
            }
            nCount = moveOutTable.Rows.Count;

            hasTb_Dic = new Hashtable();
            for (int i = 0; i < nCount; i++)
            {
                // Formatting a DBNull cell yields an empty string, so rows with a null code, name
                // or type are skipped by the check below.
                string dlbm = string.Format("{0}", moveOutTable.Rows[i]["代码"]);
                string dlmc = string.Format("{0}", moveOutTable.Rows[i]["代码名称"]);
                string strType = string.Format("{0}", moveOutTable.Rows[i]["代码类型"]);

                // Type and name are joined with a comma. UpdateCode builds the same key from the
                // rule's code type and the record's name.
                string key = strType + "," + dlmc;
                if (string.IsNullOrEmpty(dlbm) || string.IsNullOrEmpty(dlmc) || string.IsNullOrEmpty(strType))
                {
                    continue;
                }
                else
                {
                    // For a repeated type and name, the first code read is kept.
                    if (!hasTb_Dic.ContainsKey(key))
                    {
                        hasTb_Dic.Add(key, dlbm);
                    }
                }
            }
            if (hasTb_Dic == null)
            {
                return false;
            }
            // Drops the dictionary rows before the variable is reused for the region query.
            moveOutTable.Clear();
            // Region codes come from this table first, keyed only by name, because region rules
            // carry no type in the key.
            baseDic = new CBaseDataDic("BRIDADOR_REGIONCODE", strModelSource);
            oleDbDataAdapter = new OleDbDataAdapter();
            moveOutTable = baseDic.GetDataTable("1=1", ref oleDbDataAdapter);
            baseDic.Close();
            if (moveOutTable == null)
            {
                return false;
            }
            nCount = moveOutTable.Rows.Count;
            hasTb_Region = new Hashtable();
            for (int i = 0; i < nCount; i++)
            {
                string dlbm = string.Format("{0}", moveOutTable.Rows[i]["代码"]);
                string dlmc = string.Format("{0}", moveOutTable.Rows[i]["代码名称"]);

                if (string.IsNullOrEmpty(dlbm) || string.IsNullOrEmpty(dlmc))
                {
                    continue;
                }
                else
                {
                    if (!hasTb_Region.ContainsKey(dlmc))
                    {
                        hasTb_Region.Add(dlmc, dlbm);
                    }
                }
            }
            moveOutTable.Clear();
            // This table uses different column names for the same name-to-code pairs and only adds
            // names not already present.
            baseDic = new CBaseDataDic("BRIDADOR_REGIONINDEX", strModelSource);
            oleDbDataAdapter = new OleDbDataAdapter();
            moveOutTable = baseDic.GetDataTable("1=1", ref oleDbDataAdapter);
            baseDic.Close();
            if (moveOutTable == null)
            {
                return false;
            }
            nCount = moveOutTable.Rows.Count;
            for (int i = 0; i < nCount; i++)
            {
                string dlbm = string.Format("{0}", moveOutTable.Rows[i]["行政区代码"]);
                string dlmc = string.Format("{0}", moveOutTable.Rows[i]["行政区名称"]);

                if (string.IsNullOrEmpty(dlbm) || string.IsNullOrEmpty(dlmc))
                {
                    continue;
                }
                else
                {
                    // BRIDADOR_REGIONCODE is loaded first, so for a name found in both tables its
                    // code wins over the one here.
                    if (!hasTb_Region.ContainsKey(dlmc))
                    {
                        hasTb_Region.Add(dlmc, dlbm);
                    }
                }
            }
            if (hasTb_Region == null)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty rules grid makes the button do nothing.
            if (m_dt.Rows.Count == 0)
            { return; }
            int nSelectCount = 0;
            // Counts checked rows so the user is warned when none is selected, instead of running
            // an empty pass.
            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                bool sign = (bool)m_dt.Rows[i]["是否执行"];
                if (sign)
                {
                    nSelectCount++;
                }
            }
            if (nSelectCount == 0)
            {
                XtraMessageBox.Show("请选择需要赋值的图层");
                return;
            }
            // go_UpdateCode runs on this thread, which is given to FormProgress. The modal
            // ShowDialog call returns only when the progress form closes.
            System.Threading.Thread thread = new System.Threading.Thread(go_UpdateCode);
            FormProgress fp = new FormProgress("根据名称赋值代码", thread, null, false);

            // The status text is passed through the process environment variable ThreadStatus,
            // which the worker overwrites for each layer.
            Environment.SetEnvironmentVariable("ThreadStatus", "赋值中，请稍后...");
            // Reset before each run, because the worker only ever sets it to false.
            m_updateOk = true;
            fp.ShowDialog();

            // A layer that could not be found does not reach this message, because go_UpdateCode
            // only logs it.
            if (!m_updateOk)
            {
                XtraMessageBox.Show("部分图层赋值失败！");
                return;
            }
            XtraMessageBox.Show("赋值完成");
            // The flow status is marked successful only when every checked layer's update
            // succeeded.
            FlowOper.SetCurFlowStatus(FlowOper.Success);

        }
        #endregion 事件响应

        #region 内部函数

        /// <summary>
        /// 开始赋值
        /// </summary>
        private void go_UpdateCode(object param)
        {
            // Re-reads the table behind the grid view, which is the same DataTable bound in
            // InitializeXml.
            m_dt = ((DataView)(gridView.DataSource)).Table;
            if (m_dt == null)
            {
                return;
            }
            int nCount = m_dt.Rows.Count;
            if (nCount <= 0)
            {
                return;
            }            
            bool isRun = false;
            string strLayerName = "";
            FldInfoCls fldInfo = new FldInfoCls();
            Hashtable hasTb = new Hashtable();
            int nPerc = 0;
            string strShow = "";
            for (int i = 0; i < nCount; i++)
            {
                // Progress is taken before each row. With 3 rows it reports 0, 33 and 66, and 100
                // is set after the loop.
                nPerc = i * 100 / nCount;
                FormProgress.SetCurPerc(nPerc);

                // Unchecked rows still advance the progress value but do no work.
                isRun = (bool)m_dt.Rows[i]["是否执行"];
                if (!isRun)
                {
                    continue;
                }
                //获取图层
                strLayerName = m_dt.Rows[i]["图层名称"].ToString();
                // A missing layer is logged and skipped without clearing m_updateOk.
                SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strLayerName);
                if (sfcls == null)
                {
                    DebugTool.yDebugStrTime("获取赋值图层失败！");
                    continue;
                }
                fldInfo.Name = m_dt.Rows[i]["依据字段"].ToString();
                fldInfo.Code = m_dt.Rows[i]["赋值字段"].ToString();
                fldInfo.CodeType = m_dt.Rows[i]["代码类型"].ToString();

                // Only the code type 行政区划代码 uses the region table with flag 0. Every other type
                // uses the dictionary table with flag 1, which UpdateCode keys by type and name.
                if (fldInfo.CodeType == "行政区划代码")
                {
                    fldInfo.Flg = 0;
                    hasTb = hasTb_Region;
                }
                else
                {
                    fldInfo.Flg = 1;
                    hasTb = hasTb_Dic;
                }

                // For example, at row 1 of 3 the text is "图层:L 字段:F...整体进度:33%", where L is the
                // layer and F is the target field.
                strShow = string.Format("图层:{0} 字段:{1}...整体进度:{2}%", strLayerName, fldInfo.Code, nPerc);
                Environment.SetEnvironmentVariable("ThreadStatus", strShow);

                //赋值
                if (!UpdateCode(sfcls, hasTb, fldInfo))
                {
                    // One failed layer marks the whole run as partly failed, but the remaining
                    // checked rows are still processed.
                    m_updateOk = false;
                }
            }
            //结束
            Bridador.BaseOper.FormProgress.SetCurPerc(100);
            // The final status is written after the loop, even when some layers failed.
            Environment.SetEnvironmentVariable("ThreadStatus", "整体进度:100%");

            DebugTool.yDebugStrTime("字段赋值结束...");
        }

        /// <summary>
        /// 赋值  dlmc ,dlbm ,sfcls内赋值字段dlbm
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="hashTb"></param>
        /// <returns></returns>
        private bool UpdateCode(SFeatureCls sfcls, Hashtable hashTb, FldInfoCls fldInfo)
        {
            // Fills the target field of every record in sfcls from its name field via hashTb.
            // Returns the FlushBuff result, true for an empty layer, or false when arguments or
            // fields are missing.
            bool bIsTable = false;
            // A null hash table reaches this check when loading the lookups failed in
            // FrmUpdateCode_Load.
            if (sfcls == null || hashTb == null || fldInfo == null)
            {
                DebugTool.yDebugStrTime("入口参数错误");
                return bIsTable;
            }
            Fields fields = sfcls.Fields;//图层内的扩展属性字段
            if (fields == null || fields.Count <= 0)
            {
                return bIsTable;
            }

            // Both fields must exist in the layer. Their indexes are narrowed to short below for
            // the batch update.
            int updateIndex = fields.IndexOf(fldInfo.Code); //赋值字段
            int codeIndex = fields.IndexOf(fldInfo.Name); //依据字段
            if (updateIndex < 0 || codeIndex < 0)
            {
                DebugTool.yDebugStrTime(string.Format("缺少{0}或{1}字段", fldInfo.Code, fldInfo.Name));
                return bIsTable;
            }

            Record fieldsInfo = null;
            long nID = 0;
            object sign = null;
            string codeBM = "";
            string codeMC = "";
            string key = "";

            //查询所有记录
            QueryDef queryDef = new QueryDef();
            // An update cursor over all records, since no filter is set on queryDef.
            queryDef.CursorType = SetCursorType.atUpdate;
            RecordSet rs = sfcls.Select(queryDef);

            // An empty layer has nothing to assign and returns true before any update buffer is
            // opened; a failed select returns false.
            if (rs == null || rs.Count <= 0)
            {
                DebugTool.yDebugStrTime("recordSet为空");
                return rs != null;
            }

            DebugTool.yDebugStrTime("开始赋值字段...");
            int nRet = 0;
            // Buffer field order is target field then name field, and updateData below follows the
            // same order.
            short[] fldIndexs = new short[] { (short)updateIndex, (short)codeIndex };
            UpdateBuffer bat = sfcls.BatUpdateAtt(fldIndexs);

            // The loop ends when MoveFirst or MoveNext returns false or the cursor reaches either
            // end.
            for (bool isRun = rs.MoveFirst(); isRun && !rs.IsBOF && !rs.IsEOF; isRun = rs.MoveNext())
            {
                fieldsInfo = rs.Att;
                nID = rs.CurrentID;

                // Records with no attributes or a non-positive ID get no update.
                if (fieldsInfo == null || nID <= 0)
                {
                    continue;
                }

                //是字典还是行政区划代码
                nRet = fldInfo.Flg;
                // Records whose name is empty or not in the table are left out of the buffer, so
                // their target field keeps its old value.
                if (nRet == 0)
                {
                    codeMC = fieldsInfo.GetFldToStr(codeIndex);
                    if (string.IsNullOrEmpty(codeMC))
                    {
                        continue;
                    }
                    if (!hashTb.ContainsKey(codeMC))
                    {
                        continue;
                    }
                    sign = hashTb[codeMC];
                    if (sign == null)
                    {
                        continue;
                    }
                    codeBM = sign.ToString();

                    // Region codes are right-padded with '0' to 19 characters. For example,
                    // "420100" becomes "4201000000000000000"; a code already 19 or more long is
                    // unchanged.
                    codeBM = codeBM.PadRight(19, '0');

                }
                else if (nRet == 1)
                {

                    codeMC = fieldsInfo.GetFldToStr(codeIndex);
                    if (string.IsNullOrEmpty(codeMC))
                    {
                        continue;
                    }
                    // Built the same way as the keys in GetDlmcDlbmHash, for example code type "T"
                    // and name "N" give "T,N".
                    key = fldInfo.CodeType + "," + codeMC;
                    if (!hashTb.ContainsKey(key))
                    {
                        continue;
                    }
                    sign = hashTb[key];
                    if (sign == null)
                    {
                        continue;
                    }
                    codeBM = sign.ToString();

                }
                // The name is written back as read, alongside the looked-up code.
                object[] updateData = new object[] { codeBM, codeMC };
                bat.AddRow(nID, updateData);
            }
            // All buffered rows are written in one call, and its result becomes UpdateCode's
            // result.
            bIsTable = bat.FlushBuff();
            // The record set and buffer are released only on this path. The earlier returns happen
            // before the buffer exists.
            rs.Detach();
            rs.Dispose();
            bat.Dispose();
            return bIsTable;
        }

        #endregion 内部函数
    }
}
