/*
 * Builds a form that reads an XML configuration of extension-attribute types, extracts extension
 * tables from map layers, and exports them as reports. InitializeXml fills a checkable tree with
 * one root node per type, plus a DataTable of layer rows and two lookup dictionaries. The "提取"
 * button runs a worker thread that fills an object class in the parcel layer's database for each
 * checked row. Rows under the "地类图斑" node copy several parcel fields; rows under other nodes copy
 * one link field from their source layer. The "出表" button writes those object classes into a
 * SQLite file and hands the resulting tables to a FastReport printer. The parcel layer and
 * template database are opened lazily and cached across runs, and the SQLite connection is
 * reopened for each export.
 */
using BridadorGeoSqlite3;
using MapGIS.GeoDataBase;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

namespace Bridador.Survey
{
    /// <summary>
    /// Form whose tree nodes carry ExAttClss objects in their Tag; the grid always shows the table
    /// of the focused node, so grid edits land in the same table the worker threads read.
    /// </summary>
    public class FrmExTable : DevExpress.XtraEditors.XtraForm
    {
        public FrmExTable()
        {
            InitializeComponent();
        }

        string m_xmlPath = "";//扩展配置Xml路径
        /// <summary>
        /// Cached parcel feature class fetched by layer name on first use; its GDataBase also
        /// receives every generated object class, so both extraction paths need it.
        /// </summary>
        SFeatureCls m_sfclsDltb = null;//地类图斑

        DataBase m_dataBaseTemp = null;//临时库
        /// <summary>
        /// Template database opened from the current system hdf path; its feature classes supply
        /// the field layout for each output object class, and it is closed in
        /// FrmExTable_FormClosed.
        /// </summary>
        DataBase m_dataBaseSub = null;//辅助模板库
        /// <summary>
        /// Output folder set by CreateDb; btnOutTable_Click opens it in Explorer after an export.
        /// </summary>
        string m_strExPath = "";//扩展属性出表路径
        string m_strDbPath = "";//图层中心点，用来序列化的数据库路径
        /// <summary>
        /// Connection string kept after CreateDb so the report printer can open the same SQLite
        /// file.
        /// </summary>
        string m_strConnection = "";
        /// <summary>
        /// Maps a link field name to "name field,area field" or "name field,area field,extra
        /// field"; GetExAttByDltb splits the value on commas and uses the part count to choose a
        /// branch.
        /// </summary>
        Dictionary<string, string> m_dic = new Dictionary<string, string>();//关联字段
        /// <summary>
        /// Maps a code from the XHMC section to its display name; parcel extraction uses it to fill
        /// the name field from each record's link value.
        /// </summary>
        Dictionary<string, string> m_dicBM2MC = new Dictionary<string, string>();//要素类型对应编码
        SQLiteConnection m_dbConnection = null;//连接开数据库
        GeoSqlite3Ex m_geoSqlite3Ex = null;//序列化辅助类
        /// <summary>
        /// Collects one printable table per exported object class during go_OutPutTbl, then is
        /// passed to the printer in a single call.
        /// </summary>
        List<Bridador.FsReport.PrintDataTbl> m_lstPrintDt = null;//打印表格

        private System.ComponentModel.IContainer components = null;

        private void FrmExTable_Load(object sender, EventArgs e)
        {
            //xml配置信息加载
            gridViewExAttr.OptionsView.ShowGroupPanel = false;
            // The tree gets one column; AppendNode later passes a one-element array, so column 0
            // holds the type name that go_GetExAtt compares against "地类图斑".
            DevExpress.XtraTreeList.Columns.TreeListColumn tlCol = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            tlCol.Name = "Name";
            tlCol.FieldName = "Name";
            tlCol.Caption = "属性";
            tlCol.Visible = true;
            tlCol.VisibleIndex = 1;
            tlCol.OptionsColumn.AllowMove = false;//列移动时，将用到。
            tlCol.OptionsColumn.AllowEdit = false;////是否可编辑，如果设置为false，左键双击时，树型结构展开节点，不会进入单元格编辑状态。                                  
            tlCol.OptionsColumn.AllowSize = true;//是否允许改变列的Size大小，通过拖动列标题边缘。                
            tlCol.OptionsColumn.AllowSort = false;
            this.treeListAttType.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { tlCol });
            treeListAttType.OptionsMenu.EnableColumnMenu = false;
            // Closing here returns at once, so InitGridCtrl below runs only after a successful
            // load.
            if (!InitializeXml()) { this.Close(); return; }

            InitGridCtrl();
        }

        /// <summary>
        /// 加载扩展属性配置
        /// </summary>
        /// <returns></returns>
        private bool InitializeXml()
        {
            // Names of all layers in the current map; a configured layer row is shown only if its
            // source layer is in this list.
            List<string> lst = new List<string>();
            List<MapGIS.GeoMap.MapLayer> lyrs = new List<MapGIS.GeoMap.MapLayer>();
            Bridador.BaseGisOper.BaseMapOper.bridadorMapGetAllLayer(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null), ref lyrs);
            foreach (MapGIS.GeoMap.MapLayer gl in lyrs)
            {
                lst.Add(gl.Name);
            }

            // The configuration is read from a fixed file name under the sub-main directory; a
            // missing or unparsable file makes the load fail and the form closes.
            m_xmlPath = Bridador.BaseOper.BaseCfgOper.BridadorGetSubMainDirPath() + "\\扩展属性表.xml";
            if(!File.Exists(m_xmlPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("扩展属性表配置不存在！");
                return false;
            }

            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            try
            {
                xml.Load(m_xmlPath);
            }
            catch
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("打开扩展属性表失败！");
                return false;
            }
            //权属性质编码和名称对应
            System.Xml.XmlNodeList lstXh = xml.SelectNodes("Root/XHMC/Item");
            // SelectNodes returns an empty list, not null, when nothing matches, so a
            // configuration without XHMC items still loads with an empty code map.
            if (lstXh == null) return false;
            string strBm = "";
            string strMc = "";
            m_dicBM2MC.Clear();
            foreach (System.Xml.XmlNode Elnode in lstXh)
            {
                System.Xml.XmlElement Element = Elnode as System.Xml.XmlElement;
                strBm = Element.Attributes["XHBM"].Value.ToString();
                strMc = Element.Attributes["XHMC"].Value.ToString();
                // Dictionary.Add throws on a repeated XHBM code, and a missing XHBM or XHMC
                // attribute throws on .Value, so each Item needs both attributes and a unique
                // code.
                m_dicBM2MC.Add(strBm, strMc);
            }

            System.Xml.XmlNodeList lstNode = xml.SelectNodes("Root/AttType/Item");
            if (lstNode == null) return false;
            string strTypeN = "";
            string strTypeIsChk = "false";
            string strSM = "";
            bool bIsChk = false;
            string strLyrIsChk = "false";
            bool bLyrIsChk = false;
            string strChN = "";
            string strEnN = "";
            string strFrmLyr = "";
            string strGlFldC = "";
            string strNameFldC = "";
            string strAreaFldC = "";
            string strFldC = "";
            int i = 0;
            m_dic.Clear();
            // i counts the tree nodes created so far, so only the first valid type fills the grid
            // and description box at load time.
            foreach (System.Xml.XmlNode Elnode in lstNode)
            {
                strTypeIsChk = "false";
                bIsChk = false;
                System.Xml.XmlElement Element = Elnode as System.Xml.XmlElement;
                if (Element == null) continue;
                // Items without tType or tUpdate get no tree node at all.
                if (Element.Attributes["tType"] == null || Element.Attributes["tUpdate"] == null) continue;

                strTypeN = Element.Attributes["tType"].Value.ToString();
                strTypeIsChk = Element.Attributes["tUpdate"].Value.ToString();
                // TryParse leaves bIsChk false for anything other than "true"/"false"
                // (case-insensitive), so such nodes start unchecked.
                bool.TryParse(strTypeIsChk, out bIsChk);
                if (Element.Attributes["tSM"] != null)
                {
                    strSM = Element.Attributes["tSM"].Value.ToString();
                }

                DevExpress.XtraTreeList.Nodes.TreeListNode node =　treeListAttType.AppendNode(new object[] { strTypeN }, -1);
                if (bIsChk) node.CheckState = CheckState.Checked;
                else node.CheckState = CheckState.Unchecked;

                // Each type node owns its own ExAttClss, whose table m_dt gets one row per usable
                // layer element.
                ExAttClss clsEx = new ExAttClss();
                clsEx.m_strSm = strSM;
                System.Xml.XmlNodeList lstNodeLyr = Element.SelectNodes("layer");
                if (lstNodeLyr != null)
                {
                    foreach (System.Xml.XmlNode lyr in lstNodeLyr)
                    {
                        strLyrIsChk = "false";
                        bLyrIsChk = false;
                        System.Xml.XmlElement lyrElment = lyr as System.Xml.XmlElement;
                        if (lyrElment == null) continue;

                        // GetAttribute returns an empty string for a missing attribute, which the
                        // empty checks further down rely on.
                        strChN = lyrElment.GetAttribute("tChName");
                        strLyrIsChk = lyrElment.GetAttribute("tUpdate");
                        strEnN = lyrElment.GetAttribute("tEnName");
                        strFrmLyr = lyrElment.GetAttribute("tFromLyr");
                        strGlFldC = lyrElment.GetAttribute("tGlFld");
                        strAreaFldC = lyrElment.GetAttribute("tAreaFld");
                        // Layers with an extra field store three comma-separated names.
                        // A three-part entry replaces any entry already registered for the same
                        // link field.
                        if(lyrElment.HasAttribute("tFld1"))
                        {
                            strNameFldC = lyrElment.GetAttribute("tNameFld");
                            strFldC = lyrElment.GetAttribute("tFld1");
                            strFldC = strNameFldC + "," + strAreaFldC + "," + strFldC;
                            m_dic[strGlFldC] = strFldC;
                        }

                        // A two-part entry is added only when none exists yet, so the first layer
                        // to register a link field decides its name and area fields. For example,
                        // tNameFld="N" and tAreaFld="A" give "N,A", while a layer that also has
                        // tFld1="F" gives "N,A,F" and overwrites the entry.
                        if(strGlFldC != "标识码")//用来出编码，名称对应表；
                        {
                            if(!m_dic.ContainsKey(strGlFldC))
                            {
                                strNameFldC = lyrElment.GetAttribute("tNameFld");
                                strFldC = strNameFldC + "," + strAreaFldC;
                                m_dic.Add(strGlFldC, strFldC);
                            }                            
                        }

                        // The dictionary entries above are made before this check, so a layer
                        // element missing a name or source layer can still define a link field
                        // mapping even though it gets no grid row.
                        if (string.IsNullOrEmpty(strChN) ||  string.IsNullOrEmpty(strEnN) 
                            || string.IsNullOrEmpty(strFrmLyr) || string.IsNullOrEmpty(strGlFldC))
                            continue;

                        if(!lst.Contains(strFrmLyr))// 工程不存在此图层；
                        {
                            continue;
                        }

                        bool.TryParse(strLyrIsChk, out bLyrIsChk);
                        // The row's "选择" value comes from the layer's own tUpdate and is separate
                        // from the type node's check state; both must be set for extraction or
                        // export to use the row.
                        System.Data.DataRow row = clsEx.m_dt.NewRow();
                        row["选择"] = bLyrIsChk;
                        row["扩展表描述"] = strChN;
                        row["扩展表名称"] = strEnN;
                        row["来源图层"] = strFrmLyr;
                        row["关联字段"] = strGlFldC;
                        clsEx.m_dt.Rows.Add(row);
                    }
                }
                // Storing the ExAttClss in Tag is what lets the focus handler and both worker
                // threads find the table for a node.
                node.Tag = clsEx;
                if(i == 0)
                {
                    gridCtrlExAttr.DataSource = clsEx.m_dt;
                    txtSM.Text = clsEx.m_strSm;
                }
                i++;
            }
            this.treeListAttType.OptionsView.ShowCheckBoxes = true;
            
            return true;
        }

        /// <summary>
        /// Assumes the grid has already generated at least five columns from the bound table; only
        /// column 0 stays editable, and columns 1 to 4 are locked and centered.
        /// </summary>
        private void InitGridCtrl()
        {
            this.gridViewExAttr.Columns[0].OptionsColumn.AllowMove = false;
            this.gridViewExAttr.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            this.gridViewExAttr.Columns[1].OptionsColumn.AllowMove = false;
            this.gridViewExAttr.Columns[1].OptionsColumn.AllowEdit = false;
            this.gridViewExAttr.Columns[1].OptionsColumn.ReadOnly = true;
            this.gridViewExAttr.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewExAttr.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            this.gridViewExAttr.Columns[2].OptionsColumn.AllowMove = false;
            this.gridViewExAttr.Columns[2].OptionsColumn.AllowEdit = false;
            this.gridViewExAttr.Columns[2].OptionsColumn.ReadOnly = true;
            this.gridViewExAttr.Columns[2].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewExAttr.Columns[2].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            this.gridViewExAttr.Columns[3].OptionsColumn.AllowMove = false;
            this.gridViewExAttr.Columns[3].OptionsColumn.AllowEdit = false;
            this.gridViewExAttr.Columns[3].OptionsColumn.ReadOnly = true;
            this.gridViewExAttr.Columns[3].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewExAttr.Columns[3].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            this.gridViewExAttr.Columns[4].OptionsColumn.AllowMove = false;
            this.gridViewExAttr.Columns[4].OptionsColumn.AllowEdit = false;
            this.gridViewExAttr.Columns[4].OptionsColumn.ReadOnly = true;
            this.gridViewExAttr.Columns[4].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewExAttr.Columns[4].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            this.gridViewExAttr.OptionsCustomization.AllowSort = false;//禁止列排序
            this.gridViewExAttr.OptionsMenu.EnableColumnMenu = false;//是否启用菜单
        }

        private void btnGetExAtt_Click(object sender, EventArgs e)
        {
            // The worker thread is handed to FormProgress, which shows the caption and the
            // "ThreadStatus" environment variable. The worker rewrites that variable for each
            // table, and ShowDialog blocks until the dialog closes.
            System.Threading.Thread td = new System.Threading.Thread(go_GetExAtt);
            Bridador.BaseOper.FormProgress fp = new Bridador.BaseOper.FormProgress("提取扩展属性图层", td, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "提取中，请稍后...");
            fp.ShowDialog();
            // Shown after the dialog returns, whatever the individual table builds returned.
            DevExpress.XtraEditors.XtraMessageBox.Show("提取完成");
        }

        /// <summary>
        /// Walks only the root nodes of the tree and processes those checked; a node whose
        /// first-column text is "地类图斑" takes the parcel path, and every other node takes the
        /// generic path.
        /// </summary>
        private void go_GetExAtt(Object param)
        {
            DevExpress.XtraTreeList.Nodes.TreeListNodes nodes = treeListAttType.Nodes;
            if (nodes == null) return;

            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in nodes)
            {
                if (node.CheckState != CheckState.Checked) continue;
                ExAttClss clsEx = node.Tag as ExAttClss;
                if (clsEx == null) continue;
                if(node.GetDisplayText(0) == "地类图斑")//地类图斑
                {
                    GetExAttByDltb(clsEx.m_dt);
                }
                else
                {
                    GetExAttByQt(clsEx.m_dt);
                }

            }
        }

        /// <summary>
        /// Ensures the parcel layer and template database are open, then builds one extension table
        /// per checked row; if either cannot be obtained it logs and returns without building
        /// anything.
        /// </summary>
        private void GetExAttByDltb(System.Data.DataTable dt)
        {
            if (dt == null) return;
            int iCound = dt.Rows.Count;
            if (iCound <= 0) return;

            if(m_sfclsDltb == null)
            {
                m_sfclsDltb = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            }
            if(m_sfclsDltb == null)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("获取地类图斑图层失败！");
                return;
            }

            // The template database is connected once and cached, so later runs and the generic
            // path reuse it until the form closes.
            if (m_dataBaseSub == null)
            {
                string hdfPath = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurSystemHdfName();
                MapGIS.GeoDataBase.Server server = new MapGIS.GeoDataBase.Server();
                if (!server.Connect("MapGisLocal", "", ""))
                {
                    return;
                }
                m_dataBaseSub = server.OpenGDB(hdfPath);
            }
            if(m_dataBaseSub == null)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("获取模板hdf失败！");
                return;
            }

            string strTxt = "";
            bool isChk = false;
            string strDes = "";
            string strObjTblName = "";
            string strGlFld = "";

            Bridador.BaseOper.DebugTool.yDebugStrTime("开始生成地类图斑扩展表。。。");
            for (int i = 0; i < iCound; ++i)
            {
                // A row is used only when its "选择" cell converts to text "True" or "true"; any
                // other value counts as unchecked.
                bool.TryParse(dt.Rows[i]["选择"].ToString(), out isChk);
                if (!isChk) continue;
                strDes = dt.Rows[i]["扩展表描述"].ToString();
                strObjTblName = dt.Rows[i]["扩展表名称"].ToString();
                strGlFld = dt.Rows[i]["关联字段"].ToString();
                strTxt = string.Format("正在生成{0}图层，请稍后...", strDes);
                Environment.SetEnvironmentVariable("ThreadStatus", strTxt);

                // The boolean result is ignored here; failures show up only as a message box, a
                // debug log entry or a missing table.
                GetExAttByDltb(strObjTblName, strGlFld);
            }
            Bridador.BaseOper.DebugTool.yDebugStrTime("结束生成地类图斑扩展表。。。");
        }

        /// <summary>
        /// 根据地类图斑生成扩展属性表
        /// </summary>
        /// <returns></returns>
        private bool GetExAttByDltb(string strObjTblName, string strGlFld)
        {
            // Returns false without touching anything unless the link field exists on the parcel
            // layer and InitializeXml registered a mapping for it.
            if (string.IsNullOrEmpty(strObjTblName) || string.IsNullOrEmpty(strGlFld)) return false;
            if (m_dataBaseSub == null || m_sfclsDltb == null) return false;
            if (m_sfclsDltb.Fields.GetItem(strGlFld) == null) return false;
            if (!m_dic.ContainsKey(strGlFld)) return false;

            bool bIsOk = false;
            SFeatureCls sfclsTemp = new SFeatureCls(m_dataBaseSub);
            // The template feature class must exist in the template database under the same name
            // as the target table; its Fields define the output layout.
            if(!sfclsTemp.Open(strObjTblName, -1))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("缺少{0}图层的模板",strObjTblName));
                return false;
            }

            string strFldStr = "";
            string tgldDltbMj = "";//地类图斑面积
            string strOldFld = "";
            string strNewFld = "";

            m_dic.TryGetValue(strGlFld, out strFldStr);
            string[] lstFld = strFldStr.Split(new char[] { ',' });
            // A three-part mapping adds an extra field copied by name. A two-part mapping, such as
            // "N,A", sets strNewFld to "N" and tgldDltbMj to "A" and leaves strOldFld empty, which
            // skips that copy in the loop.
            if(lstFld.Length == 3)
            {
                strNewFld = lstFld[0];
                tgldDltbMj = lstFld[1];
                strOldFld = lstFld[2];
            }
            else
            {
                strNewFld = lstFld[0];
                tgldDltbMj = lstFld[1];
            }
            

            QueryDef qyFd = new QueryDef();	//查询定义类
            qyFd.CursorType = SetCursorType.FORWARD;
            // With strGlFld = "X" the filter reads "X is not null and X !=''", so only parcels
            // with a link value are copied.
            qyFd.Filter = string.Format("{0} is not null and {0} !=''", strGlFld);

            MapGIS.GeoObjects.Att.Fields fields = sfclsTemp.Fields;
            MapGIS.GeoObjects.Att.Record newAtt = new MapGIS.GeoObjects.Att.Record();
            newAtt.Fields = fields;

            // The output object class lives in the parcel layer's database, not in the template
            // database; an existing class is opened, otherwise one is created with the template's
            // fields.
            ObjectCls newOcls = new ObjectCls(m_sfclsDltb.GDataBase);
            bool bOpened = false;
            if(m_sfclsDltb.GDataBase.XClsIsExist(XClsType.OBJ, strObjTblName) > 0)
            {
                bOpened = newOcls.Open(strObjTblName, 1);
            }
            else
            {
                int iRet = newOcls.Create(strObjTblName, 0, 0, fields);
                bOpened = iRet > 0;
            }

            if (bOpened)
            {
                // Clearing before appending makes each run replace the table's previous contents
                // instead of adding to them.
                newOcls.Clear();

                RecordSet rsSet = m_sfclsDltb.Select(qyFd);		//查询满足条件的记录集
                // Field numbers are resolved once before the loop; the parcel side uses the fixed
                // names "标识码", "地类编码" and "图斑地类面积", and the area value goes to the target field
                // named by the mapping.
                int oldFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, strGlFld);
                int oldBsmFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "标识码");
                int oldDlbmFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "地类编码");
                int oldTbdlmjFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "图斑地类面积");

                int NewFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(newOcls, strGlFld);
                int newBsmFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(newOcls, "标识码");
                int newDlbmFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(newOcls, "地类编码");
                int newName = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(newOcls, tgldDltbMj);

                // With no matching parcels the table stays cleared and the method returns false.
                if (rsSet != null && rsSet.Count > 0)
                {
                    //开始事务，提高批量处理效率。
                    try
                    {
                        MapGIS.GeoObjects.Att.Record oldAtt = null;
                        object fldVal = null;
                        string strName = "";
                        // Appends run inside an APPEND batch that EndBatch closes; an exception
                        // thrown inside the batch skips EndBatch and is only logged.
                        newOcls.BeginBatch(BatchType.APPEND);

                        for (bool ok = rsSet.MoveFirst(); ok && !rsSet.IsBOF && !rsSet.IsEOF; ok = rsSet.MoveNext())
                        {
                            oldAtt = rsSet.Att;
                            fldVal = oldAtt.get_FldVal(oldFldNo);
                            newAtt.set_FldVal(NewFldNo, fldVal);

                            fldVal = oldAtt.get_FldVal(oldBsmFldNo);
                            newAtt.set_FldVal(newBsmFldNo, fldVal);

                            fldVal = oldAtt.get_FldVal(oldDlbmFldNo);
                            newAtt.set_FldVal(newDlbmFldNo, fldVal);

                            fldVal = oldAtt.get_FldVal(oldTbdlmjFldNo);
                            newAtt.set_FldVal(newName, fldVal);

                            fldVal = oldAtt.get_FldVal(strGlFld);
                            // TryGetValue sets strName to null when the code is not in the XHMC
                            // map, so such records get a null name value.
                            m_dicBM2MC.TryGetValue(fldVal.ToString(), out strName);
                            newAtt.set_FldVal(strNewFld, strName);

                            if (!string.IsNullOrEmpty(strOldFld)) // 新增字段有值就采用旧字段赋值  
                            {
                                fldVal = oldAtt.get_FldVal(strOldFld);
                                newAtt.set_FldVal(strOldFld, fldVal);
                            }

                            newOcls.Append(null, newAtt, null);
                        }
                        newOcls.EndBatch();
                        bIsOk = true;

                    }
                    catch (SystemException sysE)
                    {
                        Bridador.BaseOper.DebugTool.yDebugStrTime(sysE.Message);
                        bIsOk = false;
                    }
                    finally
                    {
                        // The record set is disposed in finally, on success and on a caught
                        // exception alike.
                        rsSet.Dispose();
                    }
                }
            }

            qyFd.Dispose();
            sfclsTemp.Close();
            sfclsTemp.Dispose();
            // ClsID is positive only when the class was opened or created, so Close is called only
            // in that case.
            if (newOcls.ClsID > 0) newOcls.Close();
            newOcls.Dispose();

            return bIsOk;
        }

        /// <summary>
        /// Generic counterpart of the parcel batch; it still needs the parcel layer because that
        /// layer's database receives the output tables.
        /// </summary>
        private void GetExAttByQt(System.Data.DataTable dt)
        {
            if (dt == null) return;
            int iCound = dt.Rows.Count;
            if (iCound <= 0) return;

            if (m_sfclsDltb == null)
            {
                m_sfclsDltb = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            }
            if (m_sfclsDltb == null)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("获取地类图斑图层失败！");
                return;
            }

            if (m_dataBaseSub == null)
            {
                string hdfPath = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurSystemHdfName();
                MapGIS.GeoDataBase.Server server = new MapGIS.GeoDataBase.Server();
                if (!server.Connect("MapGisLocal", "", ""))
                {
                    return;
                }
                m_dataBaseSub = server.OpenGDB(hdfPath);
            }
            if (m_dataBaseSub == null)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("获取模板hdf失败！");
                return;
            }

            string strTxt = "";
            bool isChk = false;
            string strDes = "";
            string strObjTblName = "";
            string strGlFld = "";
            string strFrmLyr = "";

            Bridador.BaseOper.DebugTool.yDebugStrTime("开始生成其他扩展表。。。");
            for (int i = 0; i < iCound; ++i)
            {
                bool.TryParse(dt.Rows[i]["选择"].ToString(), out isChk);
                if (!isChk) continue;
                strDes = dt.Rows[i]["扩展表描述"].ToString();
                strObjTblName = dt.Rows[i]["扩展表名称"].ToString();
                // This path also reads "来源图层", because each row copies from its own source layer
                // instead of the parcel layer.
                strFrmLyr = dt.Rows[i]["来源图层"].ToString();
                strGlFld = dt.Rows[i]["关联字段"].ToString();
                strTxt = string.Format("正在生成{0}图层，请稍后...", strDes);
                Environment.SetEnvironmentVariable("ThreadStatus", strTxt);


                GetExAttByQt(strFrmLyr, strObjTblName, strGlFld);
            }
            Bridador.BaseOper.DebugTool.yDebugStrTime("结束生成其他扩展表。。。");
        } 

        /// <summary>
        /// 根据其他路名图层生成扩展属性表
        /// </summary>
        /// <returns></returns>
        private bool GetExAttByQt(string strFrmLyr, string strObjTblName, string strGlFld)
        {
            // The link field is not checked here; an unknown field name is passed on to the
            // field-number lookups as is.
            if(string.IsNullOrEmpty(strFrmLyr) || string.IsNullOrEmpty(strObjTblName))
            {
                return false;
            }
            if (m_dataBaseSub == null || m_sfclsDltb == null) return false;
            SFeatureCls sfclsFrmLyr = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls(strFrmLyr);
            if (sfclsFrmLyr == null) return false;

            bool bIsOk = false;
            SFeatureCls sfclsTemp = new SFeatureCls(m_dataBaseSub);
            if (!sfclsTemp.Open(strObjTblName, 1))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("缺少{0}图层的模板", strObjTblName));
                return false;
            }      
            
            QueryDef qyFd = new QueryDef();	//查询定义类
            // No filter is set, so every record of the source layer produces one output record.
            qyFd.CursorType = SetCursorType.FORWARD;

            MapGIS.GeoObjects.Att.Fields fields = sfclsTemp.Fields;
            MapGIS.GeoObjects.Att.Record newAtt = new MapGIS.GeoObjects.Att.Record();
            newAtt.Fields = fields;

            ObjectCls newOcls = new ObjectCls(m_sfclsDltb.GDataBase);
            bool bOpened = false;
            if (m_sfclsDltb.GDataBase.XClsIsExist(XClsType.OBJ, strObjTblName) > 0)
            {
                bOpened = newOcls.Open(strObjTblName, 1);
            }
            else
            {
                int iRet = newOcls.Create(strObjTblName, 0, 0, fields);
                bOpened = iRet > 0;
            }

            if (bOpened)
            {
                newOcls.Clear();

                // Unlike the parcel path, only the link field is copied; all other output fields
                // keep whatever newAtt already holds.
                RecordSet rsSet = sfclsFrmLyr.Select(qyFd);		//查询满足条件的记录集
                int oldFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfclsFrmLyr, strGlFld);
                int NewFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(newOcls, strGlFld);

                if (rsSet != null && rsSet.Count > 0)
                {
                    //开始事务，提高批量处理效率。
                    try
                    {
                        MapGIS.GeoObjects.Att.Record oldAtt = null;
                        object fldVal = null;
                        newOcls.BeginBatch(BatchType.APPEND);

                        for (bool ok = rsSet.MoveFirst(); ok && !rsSet.IsBOF && !rsSet.IsEOF; ok = rsSet.MoveNext())
                        {
                            oldAtt = rsSet.Att;
                            fldVal = oldAtt.get_FldVal(oldFldNo);
                            newAtt.set_FldVal(NewFldNo, fldVal);

                            newOcls.Append(null, newAtt, null);
                        }
                        newOcls.EndBatch();
                        bIsOk = true;

                    }
                    catch (SystemException sysE)
                    {
                        Bridador.BaseOper.DebugTool.yDebugStrTime(sysE.Message);
                        bIsOk = false;
                    }
                    finally
                    {
                        rsSet.Dispose();
                    }
                }
            }

            qyFd.Dispose();
            sfclsTemp.Close();
            sfclsTemp.Dispose();
            if (newOcls.ClsID > 0) newOcls.Close();
            newOcls.Dispose();

            return bIsOk;
        }

        /// <summary>
        /// Same thread and progress-dialog pattern as extraction; a Yes answer opens the output
        /// folder set by CreateDb.
        /// </summary>
        private void btnOutTable_Click(object sender, EventArgs e)
        {
            System.Threading.Thread td = new System.Threading.Thread(go_OutPutTbl);
            Bridador.BaseOper.FormProgress fp = new Bridador.BaseOper.FormProgress("扩展属性出表", td, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "出表中，请稍后...");
            fp.ShowDialog();
            if (DevExpress.XtraEditors.XtraMessageBox.Show("出表成功,是否查看出表目录？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                System.Diagnostics.Process.Start("explorer.exe", m_strExPath);
            }
        }

        /// <summary>
        /// Creates the SQLite file, fills m_lstPrintDt from every checked row of every checked
        /// node, then prints all tables in one call through the connection string. The connection
        /// and GeoSqlite3Ex helper are closed afterwards, also when CreateDb fails after opening
        /// them.
        /// </summary>
        private void go_OutPutTbl(Object pram)
        {
            DevExpress.XtraTreeList.Nodes.TreeListNodes nodes = treeListAttType.Nodes;
            if (nodes == null) return;
            if (m_sfclsDltb == null)
            {
                m_sfclsDltb = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            }
            if (m_sfclsDltb == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("获取地类图斑图层失败！");
                return;
            }
            if (CreateDb())
            {
                // A fresh list on each export keeps tables from an earlier run out of the report.
                m_lstPrintDt = new List<Bridador.FsReport.PrintDataTbl>();
                Bridador.FsReport.PrintType PrintStyle = 0;
                PrintStyle = Bridador.FsReport.PrintType.FTR;
                Bridador.FsReport.PrintFastreport PrintRtf = new Bridador.FsReport.PrintFastreport();

                //给打印对象参数信息赋值
                IntialPrintFpParm(ref PrintRtf);
                //打印
                Bridador.FsReport.FastReportOper FRO = new Bridador.FsReport.FastReportOper(Bridador.BaseOper.BaseOperate.GetMainConfigPath(), m_strExPath);

                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in nodes)
                {
                    if (node.CheckState != CheckState.Checked) continue;
                    ExAttClss clsEx = node.Tag as ExAttClss;
                    if (clsEx == null) continue;

                    OutPutTbl(clsEx.m_dt);
                }

                FRO.PrintByDataTable(m_lstPrintDt, PrintStyle, PrintRtf, m_strConnection);
            }
            if (m_dbConnection != null)
            {
                m_dbConnection.Close();
            }
            if (m_geoSqlite3Ex != null)
            {
                m_geoSqlite3Ex.Close();
            }
        }

        /// <summary>
        /// Needs an open project document; the database goes to "扩展属性\\ExAtt.db" under the document
        /// path, and the folder is created if missing. On success the connection is open and the
        /// serialization helper is bound to it.
        /// </summary>
        private bool CreateDb()
        {
            string strPath = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurDocumetPath();
            if (string.IsNullOrWhiteSpace(strPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开工程！");
                return false;
            }

            m_strExPath = strPath + "\\扩展属性";

            if (!Directory.Exists(m_strExPath))
            {
                Directory.CreateDirectory(m_strExPath);
            }
            m_strDbPath = m_strExPath + "\\ExAtt.db";
            if (!BaseSurveyOper.CreateSqliteDb(m_strDbPath, true))
                return false;

            try
            {
                m_strConnection = "data source=" + m_strDbPath;
                m_dbConnection = new SQLiteConnection(m_strConnection);
                // Any exception while opening returns false, which makes go_OutPutTbl skip
                // printing.
                m_dbConnection.Open();
                m_geoSqlite3Ex = new GeoSqlite3Ex(m_dbConnection);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 赋值出表的相关参数
        /// </summary>
        private void IntialPrintFpParm(ref Bridador.FsReport.PrintFastreport prinFr)
        {
            DateTime nowTime = System.DateTime.Now;
            prinFr.StrWriteMan =  "ReportMaker";
            prinFr.StrCheckMan =  "ReportMaker";
            prinFr.StrWriteTime = nowTime.ToString("yyyy/MM/dd");
            prinFr.StrCheckTime = nowTime.ToString("yyyy/MM/dd");
            prinFr.StrAreaUnit =  "平方米";
            prinFr.Bsubfield = false;
            prinFr.Bview = false;
        }

        /// <summary>
        /// Exports each checked row's object class and uses the row description as the report
        /// caption.
        /// </summary>
        private void OutPutTbl(System.Data.DataTable dt)
        {
            if (dt == null) return;
            int iCound = dt.Rows.Count;
            if (iCound <= 0) return;

            string strTxt = "";
            bool isChk = false;
            string strDes = "";
            string strObjTbl = "";

            Bridador.BaseOper.DebugTool.yDebugStrTime("开始输出表格。。。");

            for (int i = 0; i < iCound; ++i)
            {
                bool.TryParse(dt.Rows[i]["选择"].ToString(), out isChk);
                if (!isChk) continue;
                strDes = dt.Rows[i]["扩展表描述"].ToString();
                strObjTbl = dt.Rows[i]["扩展表名称"].ToString();
                strTxt = string.Format("正在输出{0}，请稍后...", strDes);
                Environment.SetEnvironmentVariable("ThreadStatus", strTxt);
                OutPutTbl(strDes, strObjTbl);
            }

            Bridador.BaseOper.DebugTool.yDebugStrTime("结束输出表格。。。");
        }
        /// <summary>
        ///  strLyr = "裸地", strObjTbl = "LGB_LD"
        /// </summary>
        private void OutPutTbl(string strLyr, string strObjTbl)
        {
            // Does nothing until CreateDb has opened the connection and helper; tables that do not
            // exist in the parcel database are skipped.
            if (m_dbConnection == null || m_geoSqlite3Ex == null) return;
            ObjectCls objOcls = new ObjectCls(m_sfclsDltb.GDataBase);
            if (!objOcls.Open(strObjTbl, 1)) return;
            string strNoFld = "";
            MapGIS.GeoObjects.Att.Field pField = new MapGIS.GeoObjects.Att.Field();
            // System fields (ID, mpArea, mpPerimeter, FROM_STATEID, TO_STATEID) are left out.
            // Every kept name is followed by a comma, so fields A and B give "A,B," and Split
            // returns "A", "B" and a trailing empty string.
            for (int i = 0; i < objOcls.Fields.Count; ++i)
            {
                pField = objOcls.Fields.GetItem(i);
                if(pField.FieldName != "ID" && pField.FieldName != "mpArea"
                    && pField.FieldName != "mpPerimeter" && pField.FieldName != "FROM_STATEID"
                    && pField.FieldName != "TO_STATEID")
                {
                    strNoFld = strNoFld + pField.FieldName + ",";
                }              
            }
            string[] lstFld = strNoFld.Split(new char[] { ',' });
            Bridador.BaseOper.DebugTool.yDebugStrTime("开始ToGeoSqlite4...");

            // Writes the object class into the SQLite file as a table named strObjTbl; if this
            // fails, the method returns and the table is left out of the report.
            if(!m_geoSqlite3Ex.ToGeoSqlite4(objOcls, strObjTbl, lstFld,null, false, true))
            {
                return;
            }
            Bridador.BaseOper.DebugTool.yDebugStrTime("结束ToGeoSqlite4...");

            objOcls.Close();
            // Embedded double quotes are doubled inside the quoted identifier, so a name a"b
            // becomes "a""b".
            string strSql = string.Format("select * from \"{0}\"", strObjTbl.Replace("\"", "\"\""));
            System.Data.DataTable dtTbl = BaseSurveyOper.GetDataTable(m_dbConnection, strSql);
            if (dtTbl != null)
            {
                Bridador.FsReport.PrintDataTbl prt = new Bridador.FsReport.PrintDataTbl();
                prt.strTableNameCh = strLyr;
                prt.DataTbl = dtTbl;
                m_lstPrintDt.Add(prt);
            }
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void treeListAttType_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            DevExpress.XtraTreeList.Nodes.TreeListNode node = e.Node;
            if (node == null) return;
            ExAttClss clsEx = node.Tag as ExAttClss;
            if (clsEx == null) return;

            // Rebinding makes the grid and description box follow the focused type; the tables
            // themselves persist in the node Tags, so row choices survive switching.
            gridCtrlExAttr.DataSource = clsEx.m_dt;
            txtSM.Text = clsEx.m_strSm;
        }

        private void gridViewExAttr_CustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
        {
            DevExpress.XtraGrid.Views.Base.ColumnView view = sender as DevExpress.XtraGrid.Views.Base.ColumnView;
            // The message is drawn whenever the view's data source is not a BindingSource holding
            // at least one item.
            System.Windows.Forms.BindingSource bindSource = this.gridViewExAttr.DataSource as System.Windows.Forms.BindingSource;
            if (bindSource == null || bindSource.Count == 0)
            {
                string strMes = "地图文档中没有相关的图层数据!";
                System.Drawing.Font font = new System.Drawing.Font("宋体", 10, System.Drawing.FontStyle.Bold);
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(e.Bounds.Top + 5, e.Bounds.Left + 30, e.Bounds.Right - 5, e.Bounds.Height - 5);
                e.Graphics.DrawString(strMes, font, System.Drawing.Brushes.Red, rect);
            }
        }

        private void treeListAttType_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            // Focusing the node whose box was just toggled brings its layer rows into the grid.
            this.treeListAttType.FocusedNode = e.Node;
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer components container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗口设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtSM = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.treeListAttType = new DevExpress.XtraTreeList.TreeList();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.btnOutTable = new DevExpress.XtraEditors.SimpleButton();
            this.btnGetExAtt = new DevExpress.XtraEditors.SimpleButton();
            this.gridCtrlExAttr = new DevExpress.XtraGrid.GridControl();
            this.gridViewExAttr = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListAttType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlExAttr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewExAttr)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtSM);
            this.groupBox4.Location = new System.Drawing.Point(162, 315);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(457, 128);
            this.groupBox4.TabIndex = 22;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "功能简介";
            // 
            // txtSM
            // 
            this.txtSM.BackColor = System.Drawing.Color.White;
            this.txtSM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSM.Location = new System.Drawing.Point(3, 18);
            this.txtSM.Multiline = true;
            this.txtSM.Name = "txtSM";
            this.txtSM.ReadOnly = true;
            this.txtSM.Size = new System.Drawing.Size(451, 107);
            this.txtSM.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.treeListAttType);
            this.groupBox3.Location = new System.Drawing.Point(2, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(160, 443);
            this.groupBox3.TabIndex = 21;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "扩展属性类型";
            // 
            // treeListAttType
            // 
            this.treeListAttType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListAttType.Location = new System.Drawing.Point(3, 18);
            this.treeListAttType.Name = "treeListAttType";
            this.treeListAttType.Size = new System.Drawing.Size(154, 422);
            this.treeListAttType.TabIndex = 0;
            this.treeListAttType.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeListAttType_AfterCheckNode);
            this.treeListAttType.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeListAttType_FocusedNodeChanged);
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(538, 454);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 20;
            this.btnCancle.Text = "退出";
            this.btnCancle.ToolTip = "退出系统";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnOutTable
            // 
            this.btnOutTable.Location = new System.Drawing.Point(454, 454);
            this.btnOutTable.Name = "btnOutTable";
            this.btnOutTable.Size = new System.Drawing.Size(75, 23);
            this.btnOutTable.TabIndex = 19;
            this.btnOutTable.Text = "出表";
            this.btnOutTable.ToolTip = "输出扩展属性表";
            this.btnOutTable.Click += new System.EventHandler(this.btnOutTable_Click);
            // 
            // btnGetExAtt
            // 
            this.btnGetExAtt.Location = new System.Drawing.Point(367, 454);
            this.btnGetExAtt.Name = "btnGetExAtt";
            this.btnGetExAtt.Size = new System.Drawing.Size(75, 23);
            this.btnGetExAtt.TabIndex = 18;
            this.btnGetExAtt.Text = "提取";
            this.btnGetExAtt.ToolTip = "提取扩展属性图层";
            this.btnGetExAtt.Click += new System.EventHandler(this.btnGetExAtt_Click);
            // 
            // gridCtrlExAttr
            // 
            this.gridCtrlExAttr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridCtrlExAttr.Location = new System.Drawing.Point(3, 18);
            this.gridCtrlExAttr.MainView = this.gridViewExAttr;
            this.gridCtrlExAttr.Name = "gridCtrlExAttr";
            this.gridCtrlExAttr.Size = new System.Drawing.Size(451, 294);
            this.gridCtrlExAttr.TabIndex = 0;
            this.gridCtrlExAttr.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewExAttr});
            // 
            // gridViewExAttr
            // 
            this.gridViewExAttr.GridControl = this.gridCtrlExAttr;
            this.gridViewExAttr.Name = "gridViewExAttr";
            this.gridViewExAttr.CustomDrawEmptyForeground += new DevExpress.XtraGrid.Views.Base.CustomDrawEventHandler(this.gridViewExAttr_CustomDrawEmptyForeground);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.gridCtrlExAttr);
            this.groupBox2.Location = new System.Drawing.Point(162, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(457, 315);
            this.groupBox2.TabIndex = 17;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "关联图层";
            // 
            // FrmExTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(623, 485);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnOutTable);
            this.Controls.Add(this.btnGetExAtt);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmExTable";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提取扩展属性";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmExTable_FormClosed);
            this.Load += new System.EventHandler(this.FrmExTable_Load);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListAttType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlExAttr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewExAttr)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 窗口关闭时产生的系统事件
        /// </summary>
        private void FrmExTable_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The cached template database is closed here, so later extraction in a new form
            // instance reconnects.
            if (m_dataBaseSub != null)
            {
                m_dataBaseSub.Close();
                m_dataBaseSub.Dispose();
            }

            if (m_dataBaseTemp != null)
            {
                DataBase.FreeTempDB(m_dataBaseTemp);
            }
        }
        #endregion

        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox txtSM;
        private System.Windows.Forms.GroupBox groupBox3;
        private DevExpress.XtraTreeList.TreeList treeListAttType;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.SimpleButton btnOutTable;
        private DevExpress.XtraEditors.SimpleButton btnGetExAtt;
        private DevExpress.XtraGrid.GridControl gridCtrlExAttr;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewExAttr;
        private System.Windows.Forms.GroupBox groupBox2;
    }
}
