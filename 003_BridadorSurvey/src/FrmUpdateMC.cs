/*
 * Fills a checkbox grid from an XML file that maps each map layer to a code field, a name field
 * and a code type, then writes looked-up names into the name field of every feature on the checked
 * layers. The Load handler must run first: it builds m_dt, binds it to the grid, styles the grid's
 * columns by index and fills the two lookup tables (hasTb_Dic and hasTb_Region) from database
 * tables. The OK button hands a worker thread running go_UpdateMC to a modal progress dialog. That
 * thread reads m_dt and the lookup tables and calls UpdateMC_flush once per checked row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Bridador.BaseSurvey;
using System.IO;
using System.Threading;
using System.Xml;


namespace Bridador.Survey
{
    public partial class FrmUpdateMC : HelpBaseForm
    {
        # region 变量
        /// <summary>
        /// 保存xml文件路径
        /// </summary>
        private string m_xmlPath = "";
        /// <summary>
        /// 保存XML文件中的内容
        /// </summary>
        private DataTable m_dt = null;

        /// <summary>
        /// 保存数据字典的代码对应关系
        /// </summary>
        private Hashtable hasTb_Dic = null;
        /// <summary>
        /// 保存行政区划的代码对应关系
        /// </summary>
        private Hashtable hasTb_Region = null;

        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmUpdateMC()
        {
            InitializeComponent();
            // Setting both size limits to the current size stops the user from resizing the form.
            this.MaximumSize = MinimumSize = this.Size;
        }
        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        private void FrmUpdateMC_Load(object sender, EventArgs e)
        {
            //读取XML文件
            if (!InitializeXml())
            {
                // The return keeps InitGridCtrl from running when no table was bound, since the
                // grid would then have no columns for it to index.
                this.Close();
                return;
            }
            // Runs after InitializeXml because the grid's columns only exist once m_dt has been
            // bound as the data source.
            InitGridCtrl();

            // The out parameters write straight into the form's fields. After a failure they can
            // stay null, and UpdateMC_flush then logs its argument error for each layer and
            // returns.
            if (!GetDlmcDlbmHash(out hasTb_Dic, out hasTb_Region))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("获取代码与名称对应关系失败！");
            }
        }

        /// <summary>
        ///给datatable赋值
        /// </summary>
        /// <returns></returns>
        private bool InitializeXml()
        {
            // Collects the names of all layers in the current map, so that configuration entries
            // for layers absent from the map can be dropped below.
            List<string> layNames = new List<string>();
            List<MapLayer> allLayers = new List<MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(), ref allLayers);
            foreach (MapLayer laye in allLayers)
            {
                layNames.Add(laye.Name);
            }
            m_dt = new DataTable();
            // The order of these five columns matters: InitGridCtrl styles them by position, with
            // column 0 as the only editable one (the checkbox).
            m_dt.Columns.Add("是否执行", System.Type.GetType("System.Boolean"));
            m_dt.Columns.Add("图层名称", System.Type.GetType("System.String"));
            m_dt.Columns.Add("依据字段", System.Type.GetType("System.String"));
            m_dt.Columns.Add("赋值字段", System.Type.GetType("System.String"));
            m_dt.Columns.Add("代码类型", System.Type.GetType("System.String"));
            //读取xml文件
            m_xmlPath = Bridador.BaseOper.BaseCfgOper.BridadorGetSubMainDirPath() + @"\根据数据字典代码赋名称.xml";
            // A missing file only shows a message here. XmlDocument.Load below then throws, and
            // the catch returns false, which closes the form.
            if (!File.Exists(m_xmlPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("配置文件不存在！");
            }
            XmlDocument doc1 = new XmlDocument();
            try
            {
                doc1.Load(m_xmlPath);
            }
            catch
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("打开扩展属性表失败！");
                return false;
            }
            int i = 0;
            string sStatus = "false";
            string sTbName = "";
            string sFldValue = "";
            string sCodeName = "";
            string sCodeType = "";
            string strPT = "";
            // The root element must be named Config. Without it, the method returns false with no
            // message and the form closes.
            XmlNode xn1 = doc1.SelectSingleNode("Config");

            if (xn1 == null)
                return false;

            // The Config root must carry a tSM attribute, which is read here into strPT.
            strPT = xn1.Attributes["tSM"].Value.ToString();

            XmlNodeList nodes = xn1.ChildNodes;

            // Each child of Config describes one layer entry. Only element nodes that carry a
            // status attribute get past the checks below.
            foreach (XmlNode xn in nodes)
            {
                if (xn == null)
                    continue;
                sStatus = "false";
                bool bStatus = false;
                // Non-element children, such as XML comments, are skipped.
                XmlElement xe1 = xn as XmlElement;
                if (xe1 == null)
                {
                    continue;
                }
                if (xe1.Attributes["status"] == null)
                    continue;
                sStatus = xe1.Attributes["status"].Value.ToString();

                // bool.TryParse ignores letter case, so "True" and "true" give true. Any text it
                // cannot parse, such as "1", leaves the row unchecked.
                bool.TryParse(sStatus, out bStatus);

                // The four attributes name the layer, the field holding the code, the field that
                // receives the name, and the code type used to choose the lookup table.
                sTbName = xe1.Attributes["tName"].Value.ToString();
                sFldValue = xe1.Attributes["fldValue"].Value.ToString();
                sCodeName = xe1.Attributes["codeName"].Value.ToString();
                sCodeType = xe1.Attributes["codeType"].Value.ToString();

                // An entry with any of the four values empty is dropped rather than shown.
                if (string.IsNullOrEmpty(sTbName) || string.IsNullOrEmpty(sFldValue) ||
                    string.IsNullOrEmpty(sCodeName) || string.IsNullOrEmpty(sCodeType))
                    continue;

                // The match is exact and case-sensitive, so an entry whose tName differs from a
                // map layer name in letter case is not listed.
                if (!layNames.Contains(sTbName))
                    continue;
                DataRow row = m_dt.NewRow();
                row["是否执行"] = bStatus;
                row["图层名称"] = sTbName;
                row["依据字段"] = sFldValue;
                row["赋值字段"] = sCodeName;
                row["代码类型"] = sCodeType;
                m_dt.Rows.Add(row);
            }
            if (i == 0)
            {
                // Binding creates one grid column per table column in the same order, and rows
                // appear in configuration file order.
                gridCtrlFldInfo.DataSource = m_dt;
            }

            i++;
            return true;
        }

        /// <summary>
        /// 初始化控件的风格
        /// </summary>
        private void InitGridCtrl()
        {
            // Column 0 stays editable so the user can tick rows. Columns 1 to 4 below are made
            // read-only so the layer and field names cannot be changed in the grid.
            this.gridView.Columns[0].OptionsColumn.AllowMove = false;
            this.gridView.Columns[0].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

            this.gridView.Columns[1].OptionsColumn.AllowMove = false;
            this.gridView.Columns[1].OptionsColumn.AllowEdit = false;
            this.gridView.Columns[1].OptionsColumn.ReadOnly = true;
            this.gridView.Columns[1].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

            this.gridView.Columns[1].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;

            this.gridView.Columns[2].OptionsColumn.AllowMove = false;
            this.gridView.Columns[2].OptionsColumn.AllowEdit = false;
            this.gridView.Columns[2].OptionsColumn.ReadOnly = true;
            this.gridView.Columns[2].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

            this.gridView.Columns[2].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;

            this.gridView.Columns[3].OptionsColumn.AllowMove = false;
            this.gridView.Columns[3].OptionsColumn.AllowEdit = false;
            this.gridView.Columns[3].OptionsColumn.ReadOnly = true;
            this.gridView.Columns[3].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

            this.gridView.Columns[3].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;

            this.gridView.Columns[4].OptionsColumn.AllowMove = false;
            this.gridView.Columns[4].OptionsColumn.AllowEdit = false;
            this.gridView.Columns[4].OptionsColumn.ReadOnly = true;
            this.gridView.Columns[4].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

            this.gridView.Columns[4].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;

            // With sorting and the column menu disabled, the grid keeps the rows in the order of
            // m_dt.
            this.gridView.OptionsCustomization.AllowSort = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 全选按钮
        /// </summary>
        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            // m_dt is created by InitializeXml before the form is shown, so Rows is reachable
            // here.
            int iCount = m_dt.Rows.Count;
            if (m_dt == null || iCount == 0)
                return;

            // Writing to the bound table updates the checkboxes shown in the grid.
            for (int i = 0; i < iCount; i++)
            {
                m_dt.Rows[i]["是否执行"] = true;
            }

        }
        /// <summary>
        /// 反选按钮
        /// </summary>
        private void btnInverse_Click(object sender, EventArgs e)
        {
            int iCount = m_dt.Rows.Count;
            if (m_dt == null || iCount == 0)
                return;

            for (int i = 0; i < iCount; i++)
            {
                // The cast holds because every row gets a bool in InitializeXml, never DBNull.
                bool bSelect = (bool)m_dt.Rows[i]["是否执行"];
                m_dt.Rows[i]["是否执行"] = !bSelect;
            }
        }

        /// <summary>
        /// 清除按钮
        /// </summary>
        private void btnClean_Click(object sender, EventArgs e)
        {
            int iCount = m_dt.Rows.Count;
            if (m_dt == null || iCount == 0)
                return;

            for (int i = 0; i < iCount; i++)
            {
                // Unticks every row, so pressing OK afterwards shows the "select a layer" message.
                m_dt.Rows[i]["是否执行"] = false;
            }
        }

        /// <summary>
        /// 赋值的方式
        /// </summary>
        private bool GetDlmcDlbmHash(out Hashtable hasTb_Dic, out Hashtable hasTb_Region)
        {
            hasTb_Dic = null;
            hasTb_Region = null;

            // The connection string of the current application is used for all three lookup tables
            // read below.
            string connectionStr = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            if (string.IsNullOrWhiteSpace(connectionStr))
                return false;

            CBaseDataDic baseDataDic = null;
            System.Data.OleDb.OleDbDataAdapter sda = null;
            DataTable dtTemp = null;
            int iCount = 0;

            // Reads the data dictionary table. The filter "1=1" selects every row, and the
            // accessor is closed as soon as its rows are in dtTemp.
            baseDataDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", connectionStr);
            sda = new System.Data.OleDb.OleDbDataAdapter();
            dtTemp = baseDataDic.GetDataTable("1=1", ref sda);
            baseDataDic.Close();
            if (dtTemp == null)
                return false;

            iCount = dtTemp.Rows.Count;

            hasTb_Dic = new Hashtable();

            for (int i = 0; i < iCount; i++)
            {
                // Formatting with "{0}" turns a DBNull cell into an empty string, so such rows are
                // caught by the empty check below.
                string strCodeValue = string.Format("{0}", dtTemp.Rows[i]["代码"]);
                string strCodeName = string.Format("{0}", dtTemp.Rows[i]["代码名称"]);
                string strCodeType = string.Format("{0}", dtTemp.Rows[i]["代码类型"]);

                // Dictionary keys join type and code with a comma. For example, type "T" and code
                // "0101" give the key "T,0101", which is the same form UpdateMC_flush builds from
                // fldInfo.CodeType and the feature's code.
                string strKey = strCodeType + "," + strCodeValue;

                if (string.IsNullOrEmpty(strCodeValue) || string.IsNullOrEmpty(strCodeName) ||
                    string.IsNullOrEmpty(strCodeType))
                    continue;

                // When two rows share a type and code, the first row's name is kept.
                if (!hasTb_Dic.ContainsKey(strKey))
                {
                    hasTb_Dic.Add(strKey, strCodeName);
                }
            }

            if (hasTb_Dic == null)
                return false;

            dtTemp.Clear();

            // Region codes come from two tables. This one is loaded first, keyed by the bare code
            // with no type prefix.
            baseDataDic = new CBaseDataDic("BRIDADOR_REGIONCODE", connectionStr);
            sda = new System.Data.OleDb.OleDbDataAdapter();
            dtTemp = baseDataDic.GetDataTable("1=1", ref sda);
            baseDataDic.Close();
            if (dtTemp == null)
                return false;

            iCount = dtTemp.Rows.Count;

            // A fresh table is created, so a second call to this method replaces the region lookup
            // instead of adding to it.
            hasTb_Region = new Hashtable();

            for (int i = 0; i < iCount; i++)
            {
                string strCodeValue = string.Format("{0}", dtTemp.Rows[i]["代码"]);
                string strCodeName = string.Format("{0}", dtTemp.Rows[i]["代码名称"]);

                if (string.IsNullOrEmpty(strCodeValue) || string.IsNullOrEmpty(strCodeName))
                    continue;

                if (!hasTb_Region.ContainsKey(strCodeValue))
                {
                    hasTb_Region.Add(strCodeValue, strCodeName);
                }
            }

            dtTemp.Clear();

            // The region index table uses different column names, 行政区代码 and 行政区名称, for the same
            // code-to-name pairs.
            baseDataDic = new CBaseDataDic("BRIDADOR_REGIONINDEX", connectionStr);
            sda = new System.Data.OleDb.OleDbDataAdapter();
            dtTemp = baseDataDic.GetDataTable("1=1", ref sda);
            baseDataDic.Close();
            if (dtTemp == null)
                return false;

            iCount = dtTemp.Rows.Count;



            for (int i = 0; i < iCount; i++)
            {
                string strCodeValue = string.Format("{0}", dtTemp.Rows[i]["行政区代码"]);
                string strCodeName = string.Format("{0}", dtTemp.Rows[i]["行政区名称"]);

                if (string.IsNullOrEmpty(strCodeValue) || string.IsNullOrEmpty(strCodeName))
                    continue;

                // Region index entries only fill codes that are still missing. A name from
                // BRIDADOR_REGIONCODE therefore wins over one from BRIDADOR_REGIONINDEX for the
                // same code.
                if (!hasTb_Region.ContainsKey(strCodeValue))
                {
                    hasTb_Region.Add(strCodeValue, strCodeName);
                }
            }

            if (hasTb_Region == null)
                return false;

            return true;




        }



        /// <summary>
        /// 赋值处理
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // No configured layers means there is nothing to update.
            if (m_dt.Rows.Count == 0)
            {
                return;
            }

            int iSelCount = 0;

            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                // The cast is safe because the checkbox column is always filled with a bool.
                bool bCheck = (bool)m_dt.Rows[i]["是否执行"];
                if (bCheck)
                    iSelCount++;
            }

            if (iSelCount == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择需要赋值的图层");
                return;
            }

            // go_UpdateMC ignores its parameter and reads everything from the form's fields.
            Thread UpdateMCThread = new Thread(new ParameterizedThreadStart(go_UpdateMC));

            FormProgress fArc = new FormProgress("根据代码赋值名称", UpdateMCThread, null, false);
            // The ThreadStatus environment variable carries the status text; go_UpdateMC
            // overwrites it per layer while it runs.
            Environment.SetEnvironmentVariable("ThreadStatus", "赋值中，请稍后...");
            // ShowDialog blocks the UI thread until the progress dialog closes, so the message
            // below comes after the work.
            fArc.ShowDialog();

            DevExpress.XtraEditors.XtraMessageBox.Show("赋值完成");
            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }



        /// <summary>
        /// 赋值流程
        /// </summary>
        private void go_UpdateMC(object param)
        {
            // m_dt is taken again from the view's underlying table, which holds the checkbox state
            // as edited by the user.
            DataView view1 = (DataView)gridView.DataSource;

            m_dt = view1.Table;
            if (m_dt == null)
                return;

            int iTCount = m_dt.Rows.Count;
            if (iTCount <= 0)
                return;
            // hasTb is pointed at one of the two form-level lookup tables for each row; fldInfo is
            // a single object reused across rows.
            Hashtable hasTb = new Hashtable();
            bool bCheck = false;
            string sLayerName = "";
            FldInfoCls fldInfo = new FldInfoCls();
            for (int i = 0; i < iTCount; i++)
            {
                // Integer arithmetic is used for the percentage. With 3 rows it reports 0, 33 and
                // 66, and 100 is set after the loop.
                FormProgress.SetCurPerc(i * 100 / iTCount);

                bCheck = (bool)m_dt.Rows[i]["是否执行"];
                if (!bCheck)
                    continue;

                sLayerName = m_dt.Rows[i]["图层名称"].ToString();

                // The layer is found by name in the current map. A layer that cannot be resolved
                // is logged and skipped.
                SFeatureCls pFtCls = BaseGlobalOper.bridadorMapCurGetSfcls(sLayerName);
                if (pFtCls == null)
                {
                    DebugTool.yDebugStrTime("获取赋值图层失败！");
                    continue;
                }
                fldInfo.Code = m_dt.Rows[i]["依据字段"].ToString();
                fldInfo.Name = m_dt.Rows[i]["赋值字段"].ToString();
                fldInfo.CodeType = m_dt.Rows[i]["代码类型"].ToString();
                // Only the code type 行政区划代码 uses the region table with prefix matching (Flg 0).
                // Every other type uses the dictionary keyed by "type,code" (Flg 1).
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

                // The tip repeats the percentage computed above and names the layer and target
                // field being written.
                string strTip = string.Format("图层:{0} 字段:{1}...整体进度：{2}%", sLayerName, fldInfo.Name, i * 100 / iTCount);
                Environment.SetEnvironmentVariable("ThreadStatus", strTip);

                // Called once per checked row, so a layer listed in two rows is updated twice,
                // once for each field pair.
                UpdateMC_flush(pFtCls, hasTb, fldInfo);

            }

            // Forces the bar to 100%, since the last value inside the loop is below 100.
            FormProgress.SetCurPerc(100);
            FormProgress.SetTipInfo("整体进度：100%");

            DebugTool.yDebugStrTime("字段赋值结束...");
        }

        /// <summary>
        /// 按图层赋值
        /// </summary>
        private bool UpdateMC(SFeatureCls sfcls, Hashtable hashTb, FldInfoCls fldInfo)
        {
            // Both UpdateMC and UpdateMC_flush read every feature of the layer, look up a name for
            // its code and queue code and name into a batch update buffer. This version reads
            // codes as strings and returns the result of the flush.
            bool bResult = false;
            if (sfcls == null || hashTb == null || fldInfo == null)
            {
                DebugTool.yDebugStrTime("入口参数错误");
                return bResult;
            }

            int iFlg = fldInfo.Flg;
            Fields fdesc = sfcls.Fields;
            if (fdesc == null || fdesc.Count <= 0)
            {
                return bResult;
            }
            // Both field names must exist in the layer. Otherwise the missing pair is logged and
            // nothing is written.
            int iCodeIdx = fdesc.IndexOf(fldInfo.Code);
            int iNameIdx = fdesc.IndexOf(fldInfo.Name);

            if (iCodeIdx < 0 || iNameIdx < 0)
            {
                DebugTool.yDebugStrTime(string.Format("缺少{0}或{1}字段", fldInfo.Code, fldInfo.Name));
                return bResult;

            }

            Record att = null;
            Int64 fid = 0;
            object oName = null;
            string strCode = "", strName = "", strCodeAll = "";
            DebugTool.yDebugStrTime("开始赋值字段...");
            // An update cursor with no filter selects every feature of the layer.
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.UpdateCursor;//设置游标类型
            RecordSet recordSet = sfcls.Select(queryDef);
            if (recordSet == null || recordSet.Count <= 0)
            {
                DebugTool.yDebugStrTime("recordSet为空");
                return bResult;
            }
            // The buffer is opened on exactly these two field indices, so each row handed to
            // AddRow must hold the code first and the name second.
            short[] sIdxs = new short[2];
            sIdxs[0] = (short)iCodeIdx;
            sIdxs[1] = (short)iNameIdx;

            UpdateBuffer pUpDataBuffer = sfcls.BatUpdateAtt(sIdxs);

            // The loop stops as soon as a move fails or the cursor leaves either end.
            for (bool flag = recordSet.MoveFirst(); flag && !recordSet.IsBOF && !recordSet.IsEOF; flag = recordSet.MoveNext())
            {
                att = recordSet.Att;
                fid = recordSet.CurrentID;
                // Records with no attributes or a non-positive ID are skipped.
                if (att == null || fid <= 0)
                    continue;
                if (iFlg == 0)
                {
                    strCode = att.GetFldToStr(iCodeIdx);
                    if (string.IsNullOrEmpty(strCode))
                        continue;
                    // Prefix matching tries the whole code, then its first 12, 9, 6, 4 and 2
                    // characters. For example, "123456789012345" with no exact entry tries
                    // "123456789012", then "123456789", "123456", "1234" and "12", and takes the
                    // first key found.
                    if (hashTb.ContainsKey(strCode))
                    {
                        oName = hashTb[strCode];
                    }
                    else if (strCode.Length >= 12 && hashTb.ContainsKey(strCode.Substring(0, 12)))
                    {
                        oName = hashTb[strCode.Substring(0, 12)];
                    }
                    else if (strCode.Length >= 9 && hashTb.ContainsKey(strCode.Substring(0, 9)))
                    {
                        oName = hashTb[strCode.Substring(0, 9)];
                    }
                    else if (strCode.Length >= 6 && hashTb.ContainsKey(strCode.Substring(0, 6)))
                    {
                        oName = hashTb[strCode.Substring(0, 6)];
                    }
                    else if (strCode.Length >= 4 && hashTb.ContainsKey(strCode.Substring(0, 4)))
                    {
                        oName = hashTb[strCode.Substring(0, 4)];
                    }
                    else if (strCode.Length >= 2 && hashTb.ContainsKey(strCode.Substring(0, 2)))
                    {
                        oName = hashTb[strCode.Substring(0, 2)];
                    }
                    else
                    {
                        continue;
                    }

                    if (oName == null)
                        continue;

                    strName = oName.ToString();

                }
                else if (iFlg == 1)
                {
                    strCode = att.GetFldToStr(iCodeIdx);
                    if (string.IsNullOrEmpty(strCode))
                        continue;
                    // Builds the same "type,code" key that GetDlmcDlbmHash used for the
                    // dictionary.
                    strCodeAll = fldInfo.CodeType + "," + strCode;
                    if (!hashTb.ContainsKey(strCodeAll))
                    {
                        continue;
                    }
                    oName = hashTb[strCodeAll];

                    if (oName == null)
                        continue;

                    strName = oName.ToString();
                }

                // The original code is written back unchanged, even when the name was found
                // through a shorter prefix.
                object[] values = new object[2];
                values[0] = strCode;
                values[1] = strName;

                pUpDataBuffer.AddRow(fid, values);
            }

            // FlushBuff writes every queued row in one batch, and its result becomes the return
            // value.
            bResult = pUpDataBuffer.FlushBuff();

            recordSet.Detach();
            recordSet.Dispose();
            pUpDataBuffer.Dispose();

            return bResult;



        }


        /// <summary>
        /// Does the same lookup and batch write as UpdateMC, but reads codes with get_FldVal and
        /// releases the record set, query and buffer on every exit path.
        /// </summary>
        private bool UpdateMC_flush(SFeatureCls sfcls, Hashtable hashTb, FldInfoCls fldInfo)
        {
            bool bResult = false;
            if (sfcls == null || hashTb == null || fldInfo == null)
            {
                DebugTool.yDebugStrTime("入口参数错误");
                return bResult;
            }

            int iFlg = fldInfo.Flg;
            Fields fdesc = sfcls.Fields;
            if (fdesc == null || fdesc.Count <= 0)
            {
                return bResult;
            }
            int iCodeIdx = fdesc.IndexOf(fldInfo.Code);
            int iNameIdx = fdesc.IndexOf(fldInfo.Name);

            if (iCodeIdx < 0 || iNameIdx < 0)
            {
                DebugTool.yDebugStrTime(string.Format("缺少{0}或{1}字段", fldInfo.Code, fldInfo.Name));
                return bResult;

            }

            Record att = null;
            // strCode and strName keep their values across records. Every branch that reaches
            // AddRow assigns both for the current record first.
            object oName = null, oCode = null;
            string strCode = "", strName = "", strCodeAll = "";
         
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.UpdateCursor;
            // When the select yields no rows, the record set and query are released before
            // returning.
            RecordSet recordSet = sfcls.Select(queryDef);
            if (recordSet == null || recordSet.Count <= 0)
            {
                DebugTool.yDebugStrTime("recordSet为空");
                if (recordSet != null)
                {
                    recordSet.Detach();
                    recordSet.Dispose();
                }
                queryDef.Dispose();
                return bResult;
            }

            DebugTool.yDebugStrTime("开始赋值字段...");
            short[] sIdxs = new short[2];
            sIdxs[0] = (short)iCodeIdx;
            sIdxs[1] = (short)iNameIdx;

            // The two indices match the order of the values array built for each record.
            UpdateBuffer pUpDataBuffer = sfcls.BatUpdateAtt(sIdxs);
            try
            {
                // Unlike UpdateMC, this loop relies on IsEOF alone and does not check the record
                // ID.
                for (recordSet.MoveFirst(); recordSet.IsEOF != true; recordSet.MoveNext())//游标下移
                {
                    att = recordSet.Att;
                    if (att == null)
                        continue;
                    if (iFlg == 0)
                    {
                        // get_FldVal returns the raw field value; a null value skips the record.
                        oCode = att.get_FldVal(iCodeIdx);
                        if (oCode == null)
                            continue;
                        strCode = oCode.ToString();
                        if (string.IsNullOrEmpty(strCode))
                            continue;
                        // Same prefix order as in UpdateMC: the whole code, then 12, 9, 6, 4 and 2
                        // leading characters.
                        if (hashTb.ContainsKey(strCode))
                        {
                            oName = hashTb[strCode];
                        }
                        else if (strCode.Length >= 12 && hashTb.ContainsKey(strCode.Substring(0, 12)))
                        {
                            oName = hashTb[strCode.Substring(0, 12)];
                        }
                        else if (strCode.Length >= 9 && hashTb.ContainsKey(strCode.Substring(0, 9)))
                        {
                            oName = hashTb[strCode.Substring(0, 9)];
                        }
                        else if (strCode.Length >= 6 && hashTb.ContainsKey(strCode.Substring(0, 6)))
                        {
                            oName = hashTb[strCode.Substring(0, 6)];
                        }
                        else if (strCode.Length >= 4 && hashTb.ContainsKey(strCode.Substring(0, 4)))
                        {
                            oName = hashTb[strCode.Substring(0, 4)];
                        }
                        else if (strCode.Length >= 2 && hashTb.ContainsKey(strCode.Substring(0, 2)))
                        {
                            oName = hashTb[strCode.Substring(0, 2)];
                        }
                        else
                        {
                            continue;
                        }

                        if (oName == null)
                            continue;

                        strName = oName.ToString();
                    }
                    else if (iFlg == 1)
                    {
                        oCode = att.get_FldVal(iCodeIdx);
                        if (oCode == null)
                            continue;
                        strCode = oCode.ToString();
                        // An empty code gives a key such as "T,", which never matches, because
                        // GetDlmcDlbmHash skipped rows with empty codes.
                        strCodeAll = fldInfo.CodeType + "," + strCode;
                        if (!hashTb.ContainsKey(strCodeAll))
                        {
                            continue;
                        }
                        oName = hashTb[strCodeAll];

                        if (oName == null)
                            continue;
                        strName = oName.ToString();
                    }

                    // Code first and name second, matching the indices the buffer was opened with.
                    object[] values = new object[2];
                    values[0] = strCode;
                    values[1] = strName;

                    // recordSet.CurrentID identifies which feature the buffered values belong to.
                    pUpDataBuffer.AddRow(recordSet.CurrentID, values);
                }
                // Rows only reach the layer here. An exception thrown earlier in the loop leaves
                // the queued rows unwritten, and the catch logs its message.
                pUpDataBuffer.FlushBuff();

            }
            catch (SystemException ex)
            {
                DebugTool.yDebugStrTime(ex.Message);

            }
            finally
            {
                // The record set, the query and the buffer are released even after a failure.
                recordSet.Detach();
                recordSet.Dispose();
                queryDef.Dispose();
                pUpDataBuffer.Dispose();
            }

            return bResult;






        }
        #endregion


    }
}
