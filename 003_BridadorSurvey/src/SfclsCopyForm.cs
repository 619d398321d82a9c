/*
 * Builds a town/village land-use layer from a parcel layer in the current MapGIS map. On load, the
 * form finds a template feature class by ShortName and takes its alias as the target layer name.
 * It also collects group layers and reads field mappings from XML into _dicFldRel and _YSDM.
 * Either button hands CreateSfclsOnThread to a modal FormProgress; that thread filters, trims,
 * dissolves and imports the source features, fills codes, names and areas, unions the result,
 * assigns new 标识码 values and records holed polygons in _dataTable. Status and failure text pass
 * between the thread and the handlers through the process environment variables "ThreadStatus" and
 * "RtnValle", which each handler reads once the dialog closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using Bridador.Analysis;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.GISControlClr;
using Bridador.MGBaseSurvey;
using Bridador.ToolOper;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    /// <summary>
    /// Dialog with two generation modes over the same worker: "清空生成" rebuilds the target layer from
    /// scratch, while "继承生成" first snapshots the old target features so their 标识码, 要素代码, 城镇村名称 and
    /// 备注 can be copied onto new features that overlap them.
    /// </summary>
    public class SfclsCopyForm : HelpBaseForm
    {
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.TextEdit textEdit_name;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit2;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton btn_Create;
        private DevExpress.XtraEditors.MemoEdit memoEdit1;

        /// <summary>
        /// Current map, set in the Load handler; every layer lookup by name in the worker and the
        /// handlers goes through it.
        /// </summary>
        private Map _map = null;
        /// <summary>
        /// Table of holed features (OID, 标识码, 城镇村代码) that CheckWithoutHole fills on the worker
        /// thread and the button handlers show in FormPickError when it has rows.
        /// </summary>
        private DataTable _dataTable = null;

        /// <summary>
        /// Map control taken on load only so the handlers can refresh the view after the progress
        /// dialog closes; null is tolerated.
        /// </summary>
        private MapControl _mapControl = null;
        /// <summary>
        /// Database of the first map layer whose data is an SFeatureCls; only its non-null state is
        /// used, as the gate in the "清空生成" handler.
        /// </summary>
        private DataBase _db = null;


        /// <summary>
        /// gdbp URL of the template class, built in the Load handler from the current system
        /// database name and ShortName.
        /// </summary>
        private string _strSfclsUrl = null;
        /// <summary>
        /// Layer code read from the tCode attribute of the matching config item; while it is null
        /// or blank, the worker skips all code filling and reports "缺失标准字段！".
        /// </summary>
        private  string _YSDM = null;
        /// <summary>
        /// Backed by the read-only name box: Load sets it from the template alias, and the worker
        /// reads textEdit_name.Text directly, so both always name the same target layer.
        /// </summary>
        public string AliasName
        {
            get
            {
                return textEdit_name.Text;
            }
            set
            {
                textEdit_name.Text = value;
            }
        }
        /// <summary>
        /// 配置字段关系
        /// </summary>
        private Dictionary<string,string> _dicFldRel=new Dictionary<string, string>();

        /// <summary>
        /// 等要素简码
        /// </summary>
        public string ShortName = "CZCDYD";

        /// <summary>
        /// Designer container, disposed in Dispose only when it was created.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Fills _dicFldRel with target field to source field pairs, taken from the "to" and "from"
        /// attributes of each root/item node, and then looks up _YSDM. It needs AliasName to be set
        /// first, which is why Load calls it last. Any exception, such as an item without a "from"
        /// attribute, is only logged, and items after the failing one are not read.
        /// </summary>
        private void ReadXmlConfig()
        {
            // Both config paths hang off the main config directory; the second one sits under
            // landtool\ToolBox.
            string fromXmlPath = string.Format(@"{0}\XmlConfig\城镇村等用地提取字段.xml", BaseOperate.GetMainConfigPath());
            string toXmlPath = BaseOperate.GetMainConfigPath() + @"\landtool\ToolBox\要素代码赋值.xml";
            // Returning here also skips the _YSDM lookup, so with this file absent the mapping
            // stays empty and no codes are filled later.
            if (!File.Exists(fromXmlPath))
            {
                DebugTool.yDebugStr(string.Format("{0}不存在!",fromXmlPath));
                return;
            }

            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(fromXmlPath);
                // SelectNodes returns an empty list when nothing matches, so a file with no items
                // simply leaves the dictionary empty.
                XmlNodeList xe = xdoc.SelectNodes("root/item");
                if (xe != null)
                {
                    foreach (XmlNode node in xe)
                    {
                        string fromFld = node.Attributes["from"].Value;
                        string toFld = node.Attributes["to"].Value;

                        //默认规则
                        if (!_dicFldRel.ContainsKey(toFld))
                        {
                            // Keyed by the target field, so when two items share the same "to"
                            // value the first one read wins and later ones are ignored.
                            _dicFldRel.Add(toFld, fromFld);
                        }
                    }
                }

                //城镇村等用地要素代码相关
                //要素代码赋值配置中“标准模板配置”页签，指定图层的“图层代码”，
                if (File.Exists(toXmlPath) && !string.IsNullOrWhiteSpace(AliasName))
                {
                    // Reuses the same XmlDocument; Load replaces the earlier content, so the first
                    // file's nodes are no longer reachable here.
                    xdoc.Load(toXmlPath);
                    // The alias is placed between single quotes inside the XPath, and only the
                    // first Item whose LyrName matches is used.
                    XmlNode xnode = xdoc.SelectSingleNode(string.Format("Configuration/Config/Item[@LyrName='{0}']", AliasName));
                    if (xnode != null)
                    {
                        // A matching item without a tCode attribute throws here and ends up in the
                        // catch, leaving _YSDM null.
                        _YSDM = xnode.Attributes["tCode"].Value;
                    }
                }
             
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }
        }
        /// <summary>
        /// Setting both MaximumSize and MinimumSize to the designed size after layout stops the
        /// user from resizing the dialog.
        /// </summary>
        public SfclsCopyForm()
        {
            InitializeComponent();

            this.MaximumSize = this.MinimumSize = this.Size;
        }

        /// <summary>
        /// Load handler; the order matters because ReadXmlConfig at the end depends on AliasName,
        /// which only the template lookup sets.
        /// </summary>
        private void SfclsCopyForm_Load(object sender, EventArgs e)
        {
            var dbName = BaseGlobalOper.bridadorGetCurSystemHdfName(null);
            _strSfclsUrl = string.Format(@"gdbp://MapGisLocal/{0}/sfcls/{1}", dbName, ShortName);
            SFeatureCls inSfCls = new SFeatureCls();
            // The template class is opened only to read its alias and is closed right away. If it
            // cannot be opened, the handler returns before _map and _db are set, and "清空生成" then
            // stops at its _db check.
            if(inSfCls.Open(_strSfclsUrl))
            {
                //获取要素代码与名称
                AliasName = inSfCls.AliasName;
                inSfCls.Close();
            }
            else
            {
                XtraMessageBox.Show(string.Format("缺少[{0}]标准模板图层！","城镇村等用地"));
                return;
            }
            // The map and map control are fetched only after the template check, so both stay null
            // whenever the template is missing.
            _map = BaseGlobalOper.bridadorGetCurMap(null);
            _mapControl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            if (_map == null)
            {
                XtraMessageBox.Show("请先打开工程文件！");
                return;
            }
            //得到dataBase
            List<MapLayer> dltblyrList = new List<MapLayer>();
            // Collects every layer of the map into a flat list; the loop below takes the database
            // from the first one that holds simple feature data and stops there.
            BaseMapOper.bridadorMapGetAllLayer(_map, ref dltblyrList);
            foreach(MapLayer mapLayer in dltblyrList)
            {
                SFeatureCls sf = mapLayer.GetData() as SFeatureCls;
                if (sf!=null)
                {
                    _db = sf.GDataBase;
                    break;
                }
            }

            //获取组图层
            List<GroupLayer> gLayerList = new List<GroupLayer>();
            // Lists all group layer names for the "所属组名" combo; the handlers only check that some
            // group is selected.
            BaseMapOper.bridadorMapGetAllGroupLayer(_map, ref gLayerList);
            foreach (GroupLayer gLayer in gLayerList)
            {
                comboBoxEdit3.Properties.Items.Add(gLayer.Name);
            }
            //判断图层是否存在，如果存在默认选中
            if (!string.IsNullOrWhiteSpace(AliasName))
            {
                // When the target layer already exists in the map under a group layer, that group
                // is preselected and the combo is locked so the user cannot choose another.
                MapGIS.GeoMap.MapLayer mapLayer = BaseMapOper.bridadorMapGetLayer(_map, AliasName);
                if (mapLayer != null)
                {
                    GroupLayer groupLayer = mapLayer.Parent as GroupLayer;
                    if (groupLayer != null)
                    {
                        // The group name is looked up among the items just added; IndexOf returns
                        // -1 when it is not found, and that clears the selection.
                        int it=comboBoxEdit3.Properties.Items.IndexOf(groupLayer.Name);
                        comboBoxEdit3.SelectedIndex = it;
                        comboBoxEdit3.Enabled = false;
                    }
                }
            }
            // Runs last because the _YSDM lookup is keyed by AliasName set above.
            ReadXmlConfig();
        }
        /// <summary>
        /// 线程函数
        ///  生成新图层
        /// </summary>
        /// <param name="objBOldSave">是否需要保留原有属性</param>
        private void CreateSfclsOnThread(Object objBOldSave)
        {
            // Worker entry point. It expects an object[] holding a single bool? and treats any
            // other shape, or a null value inside it, as false, meaning no inheritance of old
            // attributes.
            bool? bOldSave=false;
            object[] objs=objBOldSave as Object[];
            if (objs!=null && objs.Length==1)
            {
                bOldSave=objs[0] as bool?;
                if (!bOldSave.HasValue)
                {
                    bOldSave = false;
                }
            }

            // RtnValle is cleared at the start of each run; any non-empty value set later is shown
            // to the user by the handler as a failure, and the run's flow status becomes Fail.
            Environment.SetEnvironmentVariable("RtnValle", null);
            Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在提取[{0}]..", textEdit_name.Text));
            
            // Missing target or source layers end the run here with a message, so EvaBsm and
            // CheckWithoutHole are not reached on these paths.
            SFeatureCls targetSfCls2 = BaseMapOper.bridadorMapGetsfcls(_map, textEdit_name.Text); //目标图层
            if (targetSfCls2==null)
            {
                Environment.SetEnvironmentVariable("RtnValle", string.Format("{0}图层不存在！",textEdit_name.Text));
                return;
            }
            SFeatureCls sourceSfCls = BaseMapOper.bridadorMapGetsfcls(_map, comboBoxEdit1.Text); //源图层
            if (sourceSfCls == null)
            {
                Environment.SetEnvironmentVariable("RtnValle", string.Format("{0}图层不存在！", comboBoxEdit1.Text));
                return;
            }

            // A separate instance is opened from the source URL so the filtered copy and field
            // deletions below work on its own handle, not on the layer object held by the map.
            SFeatureCls tempSfcls = new SFeatureCls();
            if (!tempSfcls.Open(sourceSfCls.URL))
            {
                return;
            }

            if (tempSfcls != null)
            {
                #region 查询
                // 6、空间查询
                DebugTool.yDebugStr("查询筛选");
                // Keeps only current-state features (FROM_STATEID=0) whose selected filter field
                // value starts with "20". The field name comes straight from comboBoxEdit2, which
                // offers "地类编码" and "城镇村属性码".
                IVectorCls w = BaseClsOper.bridadorGetTempClsFromCls(tempSfcls, string.Format("FROM_STATEID=0 and {0} LIKE '20%'", comboBoxEdit2.Text));

                //删除标识码字段，防止图层合并后发生归并操作
                try
                {
                    // A failure to delete either field is only logged and the run goes on with the
                    // fields still present.
                    var fldCol = w.Fields;
                    fldCol.DeleteField("标识码");

                    //v2.0新增//删除“要素代码”字段
                    fldCol.DeleteField("要素代码");

                    w.Fields = fldCol;
                }
                catch(Exception ex)
                {
                    DebugTool.yDebugStr(ex.Message);
                }

                //根据城镇村属性码 针对地类编码 的不同情况 分别截取
                bool bhandle = false;
                // Only "城镇村属性码" switches on the per-class trimming below; any other filter field
                // uses the fixed 19-character rule and keeps the full code in 备注.
                string filterstr = comboBoxEdit2.Text;
                switch (filterstr)
                {
                    case "城镇村属性码":
                        bhandle = true;
                        break;
                    default:
                        break;
                }


                // The updatable attribute cursor allows each record to be rewritten in place
                // inside one batch.
                QueryDef def = new QueryDef();
                def.CursorType = SetCursorType.Dynamic | SetCursorType.UpdatableAtt;
                RecordSet rs = w.Select(def);
                if (rs != null && rs.Count > 0)
                {
                    w.BeginBatch(BatchType.All);
                    rs.MoveFirst();
                    while (!rs.IsEOF)
                    {
                        var att = rs.Att;
                        string strLoopCode = att.GetFldToStr(comboBoxEdit2.Text);
                        string strZLDWDM = att.GetFldToStr("座落单位代码");
                        // Records with a blank 座落单位代码 are not trimmed but are still written back
                        // unchanged by UpdateAtt below.
                        if (!string.IsNullOrWhiteSpace(strZLDWDM))
                        {
                            if (bhandle)
                            {
                                // Trimming by class: 201 keeps the first 6 characters, 202 keeps
                                // 9, and 203 to 205 keep 12 but only when the code has at least 19
                                // characters. Example: class "202" with a 19-character code keeps
                                // its first 9 characters.
                                if (strLoopCode.StartsWith("201") && strZLDWDM.Length >= 6)
                                {
                                    att.SetFldFromStr("座落单位代码", strZLDWDM.Substring(0, 6));
                                }
                                else if (strLoopCode.StartsWith("202") && strZLDWDM.Length >= 9)
                                {
                                    att.SetFldFromStr("座落单位代码", strZLDWDM.Substring(0, 9));
                                }
                                else if ((strLoopCode.StartsWith("203") || strLoopCode.StartsWith("204") || strLoopCode.StartsWith("205")) && strZLDWDM.Length >= 19)
                                {
                                    att.SetFldFromStr("座落单位代码", strZLDWDM.Substring(0, 12));
                                }
                                else
                                {
                                    // Any record that fits no rule stops the whole extraction: the
                                    // cursor is released, the batch ended and the temp handle
                                    // closed before returning, so later steps such as EvaBsm do
                                    // not run.
                                    Environment.SetEnvironmentVariable("RtnValle","座落单位代码结构填写不规范，无法生成城镇村等用地!");
                                    def.Dispose();
                                    rs.Detach();
                                    rs.Dispose();
                                    w.EndBatch();
                                    tempSfcls.Close();
                                    return;
                                }
                            }
                            else
                            {
                                // In the other mode every code is cut to 19 characters, and the
                                // untrimmed value is kept in 备注 first so it survives the cut.
                                if (strZLDWDM.Length >= 19)
                                {
                                    att.SetFldFromStr("座落单位代码", strZLDWDM.Substring(0, 19));
                                }
                                else
                                {
                                    Environment.SetEnvironmentVariable("RtnValle", "座落单位代码结构填写不规范，无法生成城镇村等用地!");
                                    def.Dispose();
                                    rs.Detach();
                                    rs.Dispose();
                                    w.EndBatch();
                                    tempSfcls.Close();
                                    return;
                                }
                                att.SetFldFromStr("备注", strZLDWDM);
                            }
                        }
                        // The record is written back whether or not it changed.
                        w.UpdateAtt(rs.CurrentID, att);
                        rs.MoveNext();

                    }
                    def.Dispose();
                    rs.Detach();
                    rs.Dispose();
                    w.EndBatch();
                }

                // 7、空间合并
                Environment.SetEnvironmentVariable("ThreadStatus", "行政区空间合并处理..");
                DebugTool.yDebugStr("空间合并处理");
                // The dissolve output lives in a temporary database; its schema is copied from
                // tempSfcls, the untrimmed source, not from the filtered copy whose fields were
                // deleted.
                DataBase db = DataBase.OpenTempDB();
                SFeatureCls sf = new SFeatureCls(db);
                if (sf.Create(Guid.NewGuid().ToString(), tempSfcls.GeomType, tempSfcls.DsID, tempSfcls.SrID,
                    tempSfcls.Fields) > 0)
                {

                    try
                    {
                        SPDissolveOption option = new SPDissolveOption();
                        // Features are merged when they share the value of the field mapped to
                        // "城镇村等用地类型" and their 座落单位代码. If the config lacks that key, the indexer
                        // throws, and the catch below puts the message into RtnValle.
                        option.FldNames = new string[] { _dicFldRel["城镇村等用地类型"], "座落单位代码" };
                        // With MultiFeatureOpr false, each feature is dissolved as its own entry
                        // instead of multi-part groups being processed together.
                        option.MultiFeatureOpr = false;

                        SpatialAnalysis spAnay = new SpatialAnalysis();
                        spAnay.ShowBar = false;


                        // A false result only records a failure message; the run still goes on to
                        // the attribute step, which then finds sf empty or partial.
                        bool mergeRtn = spAnay.SP_Dissolve(w as SFeatureCls, sf, option);

                        if (!mergeRtn)
                        {
                            Environment.SetEnvironmentVariable("RtnValle", "城镇村等用地合并处理失败!");
                        }
                    }
                    catch(Exception ex)
                    {
                        Environment.SetEnvironmentVariable("RtnValle", ex.Message);
                    }
                }
                else
                {
                    Environment.SetEnvironmentVariable("RtnValle", "城镇村等用地合并处理失败!");
                }
                DataBase.FreeTempDB(db);
                #endregion

                //示例图斑ID赋值
                DebugTool.yDebugStr("更新属性");
                Environment.SetEnvironmentVariable("ThreadStatus", "城镇村等用地属性更新..");
                // An empty dissolve result skips import and code filling and reports "提取数据为空！"
                // instead.
                if (sf != null && sf.Count > 0)
                {
                    Hashtable hasExtractDlgz = new Hashtable(); //城镇村等用地图层字段对应的提取地域图层字段Hash表，字段顺序由配置文件确定，索引为城镇村等用地图层字段序号，KEY为提取地域图层字段序号
                    Fields sfFlds = sf.Fields;
                    Fields tmpFlds = targetSfCls2.Fields;
                    int icount = tmpFlds.Count;
                    for (int i = 0; i < icount; i++)
                    {
                        //遍历字段，放入Hash表
                        var tmpFld = tmpFlds.GetItem(i);
                        if (!_dicFldRel.ContainsKey(tmpFld.FieldName))
                        {
                            continue;
                        }
                        // Example: if target field 3 maps through _dicFldRel to a source field at
                        // index 5 of sf, the table gets 3 -> 5. Target fields with no mapping, or
                        // whose source field is missing from sf, are left out and get no value on
                        // import.
                        int lyrFldBridadorNo = sfFlds.IndexOf(_dicFldRel[tmpFld.FieldName]);
                        if (lyrFldBridadorNo < 0)
                            continue;

                        //添加Hash表
                        hasExtractDlgz.Add(i, lyrFldBridadorNo);
                    }

                    // Stays empty unless inheritance is on and the target already had features, so
                    // the region index built from it then finds nothing.
                    SFeatureCls oldtmpSfCls = new SFeatureCls(db); //城镇村等用地更改前图层

                    //是否保留属性
                    if (bOldSave == true && (targetSfCls2 != null && targetSfCls2.Count > 0))
                    {

                        // Snapshot of the current target features, taken before Clear below
                        // removes them; a failed copy is only logged and the run goes on without
                        // inherited values.
                        if (oldtmpSfCls.Create(Guid.NewGuid().ToString(), targetSfCls2.GeomType, targetSfCls2.DsID,
                                targetSfCls2.SrID, targetSfCls2.Fields) > 0)
                        {
                            if (!BaseClsOper.bridadorClsCopy(oldtmpSfCls, targetSfCls2))
                            {
                                DebugTool.yDebugStr("无法保留原有图层属性!");
                            }
                        }
                        else
                        {
                            DebugTool.yDebugStr("无法保留原有图层属性!");
                        }
                    }

                    // Region index over the snapshot, used later to find which old polygon
                    // contains each new feature's label point.
                    RegIndex reg = new RegIndex(oldtmpSfCls);

                    // The target is emptied in place; if any features remain afterwards the run
                    // aborts, since importing on top would mix old and new data.
                    targetSfCls2.Clear();
                    if (targetSfCls2.Count > 0)
                    {
                        Environment.SetEnvironmentVariable("RtnValle", "清空源数据失败！");
                        tempSfcls.Close();
                        return;
                    }
                    // Copies the dissolved features into the now empty target using the field
                    // index table built above; a failure is reported but the code filling still
                    // runs over whatever was imported.
                    bool bImportResult = BaseClsOper.bridadorClsMapImportEx(targetSfCls2, sf, hasExtractDlgz);
                    if (!bImportResult)
                    {
                        DebugTool.yDebugStr("bridadorClsMapImportEx失败");
                        Environment.SetEnvironmentVariable("RtnValle", "提取城镇村等用地失败!");
                    }
                    //填充要素代码及城镇村代码 v2.0由代码赋值函数计算
                    if (targetSfCls2.Fields.IndexOf("要素代码") > 0 && targetSfCls2.Fields.IndexOf("城镇村代码") > 0 && targetSfCls2.Fields.IndexOf("城镇村等用地类型") > 0 && !string.IsNullOrWhiteSpace(_YSDM))
                    {
                        // This block runs only when 要素代码, 城镇村代码 and 城镇村等用地类型 are all found at
                        // indexes above 0 and _YSDM is set; otherwise RtnValle gets "缺失标准字段！".
                        QueryDef def2 = new QueryDef();
                        def2.CursorType = SetCursorType.Dynamic | SetCursorType.UpdatableAtt;
                        RecordSet rs2 = targetSfCls2.Select(def2);
                        List<long> lstID = new List<long>();
                        if (rs2 != null)
                        {
                            targetSfCls2.BeginBatch(BatchType.All);
                            rs2.MoveFirst();
                            while (!rs2.IsEOF)
                            {
                                var att = rs2.Att;
                                // Every feature first gets the configured layer code; in inherit
                                // mode a matched old feature overrides it further down.
                                att.SetFldFromStr("要素代码", _YSDM);
                                var tmpCode = string.Empty;
                                var temp = att.GetFldToStr("城镇村代码");
                                var tempRule = att.GetFldToStr("城镇村等用地类型");

                                // The code is padded to 19 characters with zeros: 201 keeps 6
                                // characters plus 13 zeros, 202 keeps 9 plus 10, and all other
                                // classes keep 12 plus 7. Example: class "202" with code
                                // "123456789000" becomes "123456789" followed by ten zeros. A code
                                // shorter than needed leaves tmpCode empty, which clears the
                                // field.
                                if ((tempRule.StartsWith("201")))
                                {
                                    if (!string.IsNullOrWhiteSpace(temp) && temp.Length >= 6)
                                    {
                                        tmpCode =string.Format("{0}{1}", temp.Substring(0, 6), "0000000000000");
                                    }
                                   
                                }
                                else if (tempRule.StartsWith("202"))
                                {
                                    if (!string.IsNullOrWhiteSpace(temp) && temp.Length >= 9)
                                    {
                                        tmpCode = string.Format("{0}{1}", temp.Substring(0, 9), "0000000000");
                                    }
                                }
                                else if (tempRule.StartsWith("203") || tempRule.StartsWith("204") || tempRule.StartsWith("205"))
                                {
                                    if (!string.IsNullOrWhiteSpace(temp) && temp.Length >= 12)
                                    {
                                        tmpCode = string.Format("{0}{1}", temp.Substring(0,12), "0000000");
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(temp) && temp.Length >= 12)
                                    {
                                        tmpCode = string.Format("{0}{1}", temp.Substring(0,12), "0000000");
                                    }                                   
                                }
                                att.SetFldFromStr("城镇村代码", tmpCode);
                                
                                // Clears 备注, including the full code stored there in 地类编码 mode; a
                                // matched old feature sets it again below.
                                att.set_FldVal("备注", null);
                                // Inherit step: the label point of the polygon, or of the first
                                // part of a multi-polygon, is looked up in the snapshot index. A
                                // hit copies four fields from that old feature and records the new
                                // ID, so UpdateMC_flush keeps the inherited name instead of
                                // looking one up.
                                if (bOldSave == true && (oldtmpSfCls != null && oldtmpSfCls.Count > 0))
                                {
                                    IGeometry igeo = rs2.Geometry;
                                    Dot dot = null;
                                    //进行相交分析,定义标识码字段
                                    if (igeo is GeoPolygon)
                                    {
                                        dot = (igeo as GeoPolygon).CaculateLabel();
                                    }
                                    else if (igeo is GeoPolygons)
                                    {
                                        dot = (igeo as GeoPolygons)[0].CaculateLabel();
                                    }

                                    if (dot != null)
                                    {
                                        // SeekReg is given the label point; only results above 0
                                        // are treated as a hit and used as a record ID in the
                                        // snapshot.
                                        long l = reg.SeekReg(dot);
                                        if (l > 0)
                                        {
                                            Record att2 = oldtmpSfCls.GetAtt(l); //原区域图层Att

                                            //V2.0保留原始标识码和要素代码
                                            string bsm = att2.GetFldToStr("标识码");
                                            string yschs = att2.GetFldToStr("要素代码");
                                            string mc = att2.GetFldToStr("城镇村名称");
                                            string bz = att2.GetFldToStr("备注");

                                            att.SetFldFromStr("要素代码", yschs);
                                            att.SetFldFromStr("标识码", bsm);
                                            att.SetFldFromStr("城镇村名称", mc);
                                            att.SetFldFromStr("备注", bz);


                                            if (!lstID.Contains(rs2.CurrentID))
                                            {
                                                lstID.Add(rs2.CurrentID);
                                            }
                                        }
                                    }
                                }
                                // Written back for every feature, matched or not, inside the batch
                                // opened above.
                                targetSfCls2.UpdateAtt(rs2.CurrentID, att);
                                
                                rs2.MoveNext();

                            }
                            targetSfCls2.EndBatch();
                        }

                        // Applies the class's field defaults after the per-record values have been
                        // written.
                        BaseClsOper.UpdateDefValueOfCls(targetSfCls2);

                        //清空新数据默认SLR
                        Bridador.MGBaseSurvey.SurveyAttOper.AttSetBat(targetSfCls2, "FROM_STATEID", "0");
                        // The state and bookkeeping fields are set for all features at once:
                        // FROM_STATEID 0, TO_STATEID 100000000, mpLayer 0 and ID 0.
                        Bridador.MGBaseSurvey.SurveyAttOper.AttSetBat(targetSfCls2, "TO_STATEID", "100000000");
                        Bridador.MGBaseSurvey.SurveyAttOper.AttSetBat(targetSfCls2, "mpLayer", "0");
                        Bridador.MGBaseSurvey.SurveyAttOper.AttSetBat(targetSfCls2, "ID", "0");

                        Hashtable hasgbm = new Hashtable();
                        Hashtable hasRegion = new Hashtable();
                        // Both tables are filled, but only the region table is used here, as the
                        // code-to-name source for 城镇村名称.
                        GetDlmcDlbmHash(out hasgbm, out hasRegion);
                        // Looks up 城镇村名称 from the padded 城镇村代码 through the region table, skipping
                        // features whose IDs were inherited in lstID.
                        UpdateMC_flush(targetSfCls2, lstID, hasRegion, new FldInfoCls()
                        {
                            Code = "城镇村代码",
                            Name = "城镇村名称",
                        });
                        Environment.SetEnvironmentVariable("ThreadStatus", "城镇村面积计算..");
                        // Carries 图斑面积 from the filtered source copy into 城镇村面积; it has to run
                        // before the copy is closed just below.
                        CommonOprClass.CalculateFldsBetweenTwoSfcls(w as SFeatureCls, "图斑面积", targetSfCls2, "城镇村面积");

                        if (w != null)
                        {
                            w.Close();
                        }

                        //按属性对合并后的图层进一步合并，并回算城镇村面积
                        SFeatureCls beforeUnionSfcls = BaseClsOper.bridadorGetTempClsFromCls(targetSfCls2, null) as SFeatureCls;
                        UnionGeoPolyCls unionCls = new UnionGeoPolyCls();
                        // Merges adjacent features of the target layer, found by name, that share
                        // all of the listed fields, which are separated by '|', using a 0.0001
                        // tolerance. A failure only writes a time-stamped log line.
                        if (unionCls.UnionRegLyrGeom(textEdit_name.Text, "要素代码|城镇村等用地类型|城镇村代码|城镇村名称|FROM_STATEID|TO_STATEID|PRJ_LOCK", default(UnionType), 0.0001, "", "", true, '|'))
                        {
                            if (beforeUnionSfcls != null)
                            {
                                // After a successful union, 城镇村面积 is computed again from the
                                // pre-union copy, which is then released.
                                CommonOprClass.CalculateFldsBetweenTwoSfcls(beforeUnionSfcls, "城镇村面积", targetSfCls2, "城镇村面积", "", 2);
                                CommonOprClass.ReleaseSfcls(new SFeatureCls[] { beforeUnionSfcls });
                            }
                        }
                        else
                        {
                            DebugTool.yDebugStrTime("对合并后的图层进一步合并失败!");
                        }
                    }
                    else
                    {
                        Environment.SetEnvironmentVariable("RtnValle", "缺失标准字段！");
                    }
                }
                else
                {
                    DebugTool.yDebugStr("数据为空");
                    Environment.SetEnvironmentVariable("RtnValle", "提取数据为空！");
                }

                // The dissolve class is closed only when it holds features.
                if (sf != null && sf.Count > 0)
                {
                    sf.Close();
                }

                tempSfcls.Close();
            }



            //冲突统赋标识码
            Environment.SetEnvironmentVariable("ThreadStatus", "统赋标识码..");
            // Runs after the main block even when RtnValle already holds an error, except on the
            // early-return paths above.
            EvaBsm();

            //带洞区检查
            Environment.SetEnvironmentVariable("ThreadStatus", "正在检查是否存在空洞区..");

            DebugTool.yDebugStr("进入带洞区检查函数:");
            // Fills _dataTable for the handlers; it runs last so it sees the final geometry after
            // the union.
            CheckWithoutHole();
            DebugTool.yDebugStr("检查完毕");


        }

        //第二步带洞区处理
        private void CheckWithoutHole()
        {

            // Works on the layer found by the fixed name "城镇村等用地", not on AliasName, and returns
            // at once when it is missing or empty.
            SFeatureCls sf = BaseGlobalOper.bridadorMapCurGetSfcls("城镇村等用地");
            if (sf == null || sf.Count == 0)
            {
                return;
            }
            // The table and its three string columns are created once and only cleared on later
            // runs, so the handlers always read the rows of the latest run.
            if (_dataTable == null)
            {
                _dataTable = new DataTable();
                _dataTable.Columns.Add("OID");
                _dataTable.Columns.Add("标识码");
                _dataTable.Columns.Add("城镇村代码");
            }
            else
            {
                _dataTable.Rows.Clear();
            }

            DebugTool.yDebugStr("开始查询->城镇村代码:201 202 203 201A 202A 203A");
            QueryDef def = new QueryDef();
            def.CursorType = SetCursorType.Dynamic | SetCursorType.UpdatableAtt | SetCursorType.UpdatableGeom;
            // Only features whose 城镇村代码 exactly equals one of these six values are checked; other
            // codes are never reported.
            def.Filter = string.Format("{0}='201' or {0}='202' or {0}='203' or {0}='201A' or {0}='202A' or {0}='203A'", "城镇村代码");
            RecordSet rs = sf.Select(def);
            if (rs == null || rs.Count == 0)
            {
                DebugTool.yDebugStr("不存在这样的图元");
                def.Dispose();
                if (rs != null)
                {
                    rs.Detach();
                    rs.Dispose();
                }
                return;
            }
            bool bsHole = false;
            rs.MoveFirst();
            while (!rs.IsBOF && !rs.IsEOF)
            {
                Record att = rs.Att;
                IGeometry igeo = rs.Geometry;
                if (att == null)
                {
                    rs.MoveNext();
                    continue;
                }
                bsHole = false;
                if (igeo is GeoPolygon)
                {
                    GeoPolygon pg = igeo as GeoPolygon;
                    if (pg != null)
                    {
                        // Dots holds one point array per ring; more than one ring means the
                        // polygon has at least one inner ring, which is treated as a hole.
                        Dots3D[] dotArry = pg.Dots;
                        if (dotArry != null && dotArry.Length > 1)
                        {
                            bsHole = true;
                        }
                        pg.Dispose();
                    }
                }
                else if (igeo is GeoPolygons)
                {
                    GeoPolygons pgs = igeo as GeoPolygons;
                    if (pgs != null)
                    {
                        int geoLen = pgs.Length;
                        // For a multi-polygon the scan stops at the first part with a hole, since
                        // one hit is enough to list the feature.
                        for (int i = 0; i < geoLen; i++)
                        {
                            GeoPolygon pg = pgs[i];
                            if (pg != null)
                            {
                                Dots3D[] dotArry = pg.Dots;
                                if (dotArry != null && dotArry.Length > 1)
                                {
                                    bsHole = true;
                                    break;
                                }
                                pg.Dispose();
                            }
                        }
                        pgs.Dispose();
                    }
                }
                if (bsHole)
                {
                    // Null attribute strings become empty strings so each table row always has
                    // three string cells.
                    string bsm = att.GetFldToStr("标识码");
                    if (bsm == null)
                    {
                        bsm = "";
                    }
                    string code = att.GetFldToStr("城镇村代码");
                    if (code == null)
                    {
                        code = "";
                    }
                    _dataTable.Rows.Add(
                        new object[]
                        {
                            rs.CurrentID.ToString(),
                            bsm,
                            code
                        }
                    );
                }
                rs.MoveNext();
            }
            def.Dispose();
            if (rs != null)
            {
                rs.Detach();
                rs.Dispose();
            }
        }

        /// <summary>
        /// 获取县级行政区代码
        /// </summary>
        /// <returns></returns>
        private string GetCountyCode()
        {
            // Returns the first 6 characters of the first non-null 行政区代码 in the "行政区" layer, for
            // example "330102" from "330102123456", and returns "" when the layer, the value or
            // enough characters are missing.
            string countyCode = "";
            SFeatureCls regionCls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            if (regionCls == null)
            {
                DebugTool.yDebugStrTime("行政区图层不存在，无法获取县代码！");
                return "";
            }
            object xzqdm = GetFirstValueNotNull(regionCls, "行政区代码");
            if (xzqdm == null)
            {
                DebugTool.yDebugStrTime("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
                return "";
            }
            string xzqdmstr = xzqdm.ToString();
            if (xzqdmstr.Length < 6)
            {
                DebugTool.yDebugStrTime(string.Format("行政区图层取到行政区代码为[{0}],无法获取到县级代码，请查看图层属性是否正确！", xzqdmstr));
                return "";
            }
            countyCode = xzqdmstr.Substring(0, 6);

            return countyCode;
        }

        /// <summary>
        /// 获取记录集第一个有属性值的非空值
        /// </summary>
        /// <param name="iBasCls"></param>
        /// <param name="strFldName"></param>
        /// <returns></returns>
        private object GetFirstValueNotNull(IBasCls iBasCls, string strFldName)
        {
            // Supports only simple feature classes and object classes; any other class type, a
            // missing field or a failed select returns null.
            if (iBasCls == null)
            {
                return null;
            }
            XClsType type = iBasCls.ClsType;
            int fldIndex = -1;
            Record rd = null;
            //取得属性值
            object objValue = null;
            //打开记录集
            QueryDef qdf = new QueryDef();
            qdf.CursorType = SetCursorType.Forward | SetCursorType.ReadOnly;
            RecordSet rs = null;
            if (type == XClsType.XCLS_SIMPLEFEATURECLASS)
            {
                var sf = iBasCls as SFeatureCls;
                fldIndex = BaseFldOper.bridadorGetFieldNo(sf, strFldName);
                if (sf != null)
                {
                    rs = sf.Select(qdf);
                }
            }
            else if (type == XClsType.XCCLS_OBJECTCLASS)
            {
                var oj = iBasCls as ObjectCls;
                fldIndex = BaseFldOper.bridadorGetFieldNo(oj, strFldName);
                if (oj != null)
                {
                    rs = oj.Select(qdf);
                }
            }
            else
            {
                return null;
            }
            //循环记录集，获取第一个有值的地方
            if (rs == null || fldIndex < 0)
            {
                return null;
            }
            // Walks the read-only forward cursor and stops at the first record whose field value
            // is not null, so the result depends on the record order of the class.
            for (bool ret = rs.MoveFirst(); ret && !rs.IsBOF && !rs.IsEOF; ret = rs.MoveNext())
            {
                rd = rs.Att;
                if (rd != null)
                {
                    objValue = rd.get_FldVal(fldIndex);
                    if (objValue != null)
                    {
                        break;
                    }
                }
            }
            //释放记录集
            rs.Detach();
            rs.Dispose();
            return objValue;
        }
        /// <summary>
        /// 示例图斑赋新标识码
        /// </summary>
        private void EvaBsm()
        {

            // Gives every feature in "城镇村等用地" a new 标识码 made of the county code, the layer code
            // from configuration and a running number padded to 8 digits. Example: with county
            // code C and layer code T, the third record written gets C + T + "00000003".
            DebugTool.yDebugStr("正在进行标识码赋值");
            string xzqdm =GetCountyCode();
            if (string.IsNullOrWhiteSpace(xzqdm))
            {
                DebugTool.yDebugStr("赋值失败 无法获取县级行政区代码");
                return;
            }
            IApplication application = BaseGlobalOper.bridadorGetCurApplication();
            string connStr = BaseGlobalOper.bridadorGetCurConnectionStr(application);
            //图层代码
            string timeStr = BaseCfgOper.GetLyrCodeBylyrName("城镇村等用地", connStr);
            // Without a layer code the IDs cannot be built, so the method leaves the existing 标识码
            // values alone.
            if (string.IsNullOrEmpty(timeStr))
            {
                DebugTool.yDebugStrTime(string.Format("赋值失败,图层【{0}]】获取层代码失败","城镇村等用地"));
                return;
            }
            bool re = false;
            QueryDef def = new QueryDef();
            def.CursorType = SetCursorType.UpdatableAtt | SetCursorType.Dynamic;
            RecordSet rs = null; //图元记录集
            Record rd = null; //单一记录
            DataBase tempDb = null;
            var tmpSfCls = BaseGlobalOper.bridadorMapCurGetSfcls("城镇村等用地");
            if (tmpSfCls == null || tmpSfCls.Count == 0)
            {
                DebugTool.yDebugStr("获取图层失败");
                return;
            }
            else
            {
                rs = tmpSfCls.Select(def);
            }
            if (rs == null || !(rs.Count > 0))
            {
                DebugTool.yDebugStr("获取图元失败");
                return;
            }
            //取出该时点下一值
            long increment = 1;
            string bsmFldName = "标识码";
            tempDb = DataBase.OpenTempDB();
            Dictionary<long, long> dicIdInc = new Dictionary<long, long>();
            long iId = 0;
            tmpSfCls.BeginBatch(BatchType.All);
            for (bool flgM = rs.MoveFirst();
                flgM && !rs.IsBOF && !rs.IsEOF;
                flgM = rs.MoveNext())
            {
                iId = rs.CurrentID;
                // Records with a negative ID are skipped and do not use up a counter value.
                if (iId < 0)
                {
                    continue;
                }
                string strId = xzqdm + timeStr + (increment++).ToString().PadLeft(8, '0');
                rd = rs.Att;
                rd.set_FldVal(bsmFldName, strId);
                tmpSfCls.UpdateAtt(iId, rd);
            }
            // The batch result decides only which log line is written; callers never see it.
            re = tmpSfCls.EndBatch();
            if (!re)
            {
                DebugTool.yDebugStr("标识码赋值失败");
            }
            else
            {
                DebugTool.yDebugStr("标识码赋值完成");
            }

            //释放资源
            if (def != null)
            {
                def.Dispose();
            }
            if (rs != null)
            {
                rs.Detach();
                rs.Dispose();
            }
            if (tempDb != null)
            {
                DataBase.FreeTempDB(tempDb);
            }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // "清空生成" handler: it needs a database and a target name and group, asks before
            // overwriting an existing layer, and then runs the worker modally without inheritance.
            if (_db == null)
            {
                XtraMessageBox.Show("请先打开工程mapx文件！");
                return;
            }
            if (string.IsNullOrWhiteSpace(AliasName))
            {
                XtraMessageBox.Show("生成图层名称不能为空！");
                return;
            }

            if (string.IsNullOrWhiteSpace(comboBoxEdit3.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择生成图层要添加到的组图层！");
                return;
            }
            //判断图层是否存在
            MapGIS.GeoMap.MapLayer mapLayer = BaseMapOper.bridadorMapGetLayer(_map, AliasName);
            if (mapLayer != null)
            {
                var retm = DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("当前{0}已存在，是否覆盖并继续？", AliasName), "警告",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                if (retm == DialogResult.Cancel)
                {
                    return;
                }
            }

            // Makes the dissolve use the filter field the user picked; the key is only replaced
            // when the config already defined it, otherwise the worker's lookup throws.
            if (_dicFldRel.ContainsKey("城镇村等用地类型"))
            {
                _dicFldRel["城镇村等用地类型"] = comboBoxEdit2.Text;
            }
            bool? bOldSave=false;
            // The thread and its one-element argument array are handed to FormProgress, shown as a
            // modal dialog, so the code after ShowDialog runs only once that dialog closes.
            Thread thread = new Thread(CreateSfclsOnThread);
            FormProgress fp = new FormProgress("提取图层", thread, new Object[]{bOldSave});
            fp.ShowDialog();
            if (_mapControl != null)
            {
                _mapControl.Refresh();
            }

            // RtnValle is the worker's only error channel: any text there means failure, and the
            // flow status is set to match.
            var tips = Environment.GetEnvironmentVariable("RtnValle");
            if (!string.IsNullOrWhiteSpace(tips))
            {
                XtraMessageBox.Show(tips);
                //更新流程
                FlowOper.SetCurFlowStatus(FlowOper.Fail);
            }
            else
            {
                // A run with holed features is still a success, but the rows are listed for the
                // user before the flow is marked successful.
                if (_dataTable != null && _dataTable.Rows.Count > 0)
                {
                    XtraMessageBox.Show("提取成功,但部分图元存在空洞,需要修改!");
                    FormPickError fp2 = new FormPickError("城镇村提取-带洞区图元信息");
                    fp2.SetData(_dataTable, true);
                    fp2.ShowDialog();
                    fp2.Dispose();
                }
                else
                {
                    XtraMessageBox.Show("提取成功！");
                }

                //更新流程
                FlowOper.SetCurFlowStatus(FlowOper.Success);
            }
        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog with Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 获取代码DIC与行政代码DIC
        /// </summary>
        /// <param name="hasTb_dic"></param>
        /// <param name="hasTb_Region"></param>
        /// <returns></returns>
        private bool GetDlmcDlbmHash(out Hashtable hasTb_dic, out Hashtable hasTb_Region)
        {
            // Fills two lookup tables from three dictionary tables reached over the current
            // connection string. Code names are keyed as "codeType,code", and region names are
            // keyed by code, first from BRIDADOR_REGIONCODE and then from BRIDADOR_REGIONINDEX. It
            // returns false when the connection string is blank or any table cannot be read,
            // leaving the out tables null or partly filled.
            hasTb_dic = null;
            hasTb_Region = null;
            var connectionStr =  BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            if (string.IsNullOrWhiteSpace(connectionStr))
            {
                return false;
            }

            CBaseDataDic dataDic=null;
            OleDbDataAdapter adapter = null;
            DataTable dtTable = null;
            int iSum = 0;
            dataDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", connectionStr);
            adapter = new OleDbDataAdapter();
            dtTable=dataDic.GetDataTable("1=1", ref adapter);
            dataDic.Close();
            if (dtTable == null)
            {
                return false;
            }
            iSum = dtTable.Rows.Count;
            hasTb_dic = new Hashtable();
            for (int i = 0; i < iSum; i++)
            {
                // string.Format turns null and DBNull cells into empty strings, which the check
                // below then skips.
                string code = string.Format("{0}", dtTable.Rows[i]["代码"]);
                string valueStr = string.Format("{0}", dtTable.Rows[i]["代码名称"]);
                string codeType = string.Format("{0}", dtTable.Rows[i]["代码类型"]);
                string strKey = string.Format("{0},{1}", codeType,code);

                if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(valueStr) || string.IsNullOrEmpty(codeType))
                {
                    continue;
                }
                // Duplicate keys keep the first row read.
                if (!hasTb_dic.ContainsKey(strKey))
                {
                    hasTb_dic.Add(strKey, valueStr);
                }
            }

            if (hasTb_dic == null)
            {
                return false;
            }

            // Each table is read by a new CBaseDataDic and adapter, and each one is closed right
            // after GetDataTable.
            dtTable.Clear();
            dataDic = new CBaseDataDic("BRIDADOR_REGIONCODE", connectionStr);
            adapter = new OleDbDataAdapter();
            dtTable = dataDic.GetDataTable("1=1", ref adapter);
            dataDic.Close();
            if (dtTable == null)
            {
                return false;
            }
            iSum = dtTable.Rows.Count;
            hasTb_Region = new Hashtable();
            for (int i = 0; i < iSum; i++)
            {
                string code = string.Format("{0}", dtTable.Rows[i]["代码"]);
                string valueStr = string.Format("{0}", dtTable.Rows[i]["代码名称"]);
                if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(valueStr))
                {
                    continue;
                }
                // BRIDADOR_REGIONCODE is read first, so its names win over BRIDADOR_REGIONINDEX
                // for codes present in both.
                if (!hasTb_Region.ContainsKey(code))
                {
                    hasTb_Region.Add(code, valueStr);
                }
            }
            dtTable.Clear();
            dataDic = new CBaseDataDic("BRIDADOR_REGIONINDEX", connectionStr);
            adapter = new OleDbDataAdapter();
            dtTable = dataDic.GetDataTable("1=1", ref adapter);
            dataDic.Close();
            if (dtTable == null)
            {
                return false;
            }
            iSum = dtTable.Rows.Count;
            for (int i = 0; i < iSum; i++)
            {
                // The index table uses other column names, 行政区代码 and 行政区名称, but fills the same
                // region table.
                string code = string.Format("{0}", dtTable.Rows[i]["行政区代码"]);
                string valueStr = string.Format("{0}", dtTable.Rows[i]["行政区名称"]);
                if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(valueStr))
                {
                    continue;
                }
                if (!hasTb_Region.ContainsKey(code))
                {
                    hasTb_Region.Add(code, valueStr);
                }
            }
            if (hasTb_Region == null)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// 更新地类名称
        /// </summary>
        /// <param name="sfcls">简单要素类</param>
        /// <param name="lstOid">保留原名称的图元ID列表</param>
        /// <param name="hashTb">字典Hashtable</param>
        /// <param name="fldInfo">要更新的字段名、字典的代码、字典来源说明</param>
        private bool UpdateMC_flush(SFeatureCls sfcls, List<long> lstOid, Hashtable hashTb, FldInfoCls fldInfo)
        {
            // Sets the name field from the code field through hashTb for each record, writing both
            // fields with a batch update buffer. Records whose IDs are in lstOid keep the name
            // they already have. Errors inside the loop are logged and the buffer is still
            // disposed.
            bool IsUpdated = false;
            if (sfcls == null)
            {
                DebugTool.yDebugStrTime("打开简单要素类失败");
                return IsUpdated;
            }

            // Both indexes are needed; a missing field stops the update before any cursor is
            // opened.
            int indexCode = BaseFldOper.bridadorGetFieldNo(sfcls.Fields, fldInfo.Code);
            int indexName = BaseFldOper.bridadorGetFieldNo(sfcls.Fields, fldInfo.Name);

            if (indexCode < 0 || indexName < 0)
            {
                DebugTool.yDebugStrTime(string.Format("缺少{0}或{1}字段", fldInfo.Code, fldInfo.Name));
                return IsUpdated;
            }
            QueryDef qdf = new QueryDef();
            qdf.CursorType = SetCursorType.Dynamic | SetCursorType.UpdatableAtt;
            RecordSet rs = sfcls.Select(qdf);
            Record rd = null;
            object value = null;
            object new_value = null;
            string str_value = "";
            string str_name = "";
            string str_new = "";
            string str_key = "";
            if (rs == null || !(rs.Count > 0))
            {
                DebugTool.yDebugStrTime("recordSet为空");
                return IsUpdated;
            }
            DebugTool.yDebugStrTime("开始赋值字段...");
            // The buffer is set up for exactly these two fields, so each row added later must give
            // its values in the same order: code first, then name.
            var idxInt = new short[] { (short)indexCode, (short)indexName };
            UpdateBuffer updBuf = sfcls.BatUpdateAtt(idxInt);
            try
            {
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    rd = rs.Att;
                    str_name = rd.GetFldToStr(indexName);

                    // Flg 0 reads the code as a plain string and tries ever shorter prefixes.
                    if (fldInfo.Flg == 0)
                    {
                        value = rd.get_FldVal(indexCode);
                        if (value == null) continue;
                        str_value = value.ToString();
                        if (string.IsNullOrEmpty(str_value)) continue;
                        //通过代码查到对应的值
                        if (hashTb.ContainsKey(str_value))
                        {
                            new_value = hashTb[str_value];
                        }
                        else if (str_value.Length >= 12 && hashTb.ContainsKey(str_value.Substring(0, 12)))
                        {
                            new_value = hashTb[str_value.Substring(0, 12)];
                        }
                        else if (str_value.Length >= 9 && hashTb.ContainsKey(str_value.Substring(0, 9)))
                        {
                            new_value = hashTb[str_value.Substring(0, 9)];
                        }
                        else if (str_value.Length >= 6 && hashTb.ContainsKey(str_value.Substring(0, 6)))
                        {
                            new_value = hashTb[str_value.Substring(0, 6)];
                        }
                        else if (str_value.Length >= 4 && hashTb.ContainsKey(str_value.Substring(0, 4)))
                        {
                            new_value = hashTb[str_value.Substring(0, 4)];
                        }
                        else if (str_value.Length >= 2 && hashTb.ContainsKey(str_value.Substring(0, 2)))
                        {
                            new_value = hashTb[str_value.Substring(0, 2)];
                        }
                        else
                        {
                            continue;
                        }
                        if (new_value == null)
                        {
                            continue;
                        }
                        str_new = new_value.ToString();
                    }
                    // Flg 1 looks the code up as "CodeType,code", matching the keys built from
                    // BRIDADOR_DATADICTIONARY.
                    if (fldInfo.Flg == 1)
                    {
                        value = rd.get_FldVal(indexCode);
                        if (value == null) continue;
                        str_value = value.ToString();
                        str_key = string.Format("{0},{1}", fldInfo.CodeType, str_value);
                        if (!hashTb.ContainsKey(str_key)) continue;
                        new_value = hashTb[str_key];
                        if (new_value == null) continue;
                        str_new = new_value.ToString();
                    }
                    // The code is written back as the string that was read; the name is either the
                    // looked-up value or, for inherited IDs, the name already present.
                    var objUpd = new object[] { str_value, lstOid != null && lstOid.Contains(rs.CurrentID) ? str_name : str_new };
                    updBuf.AddRow(rs.CurrentID, objUpd);
                }
                // The rows collected in the buffer are written together here; a failure during the
                // flush is caught and logged like any loop error.
                updBuf.FlushBuff();
            }
            catch (SystemException ex)
            {
                DebugTool.yDebugStrTime(ex.Message);
            }
            finally
            {
                // Both the query definition and the update buffer are disposed whether the loop
                // finished or threw.
                qdf.Dispose();
                updBuf.Dispose();
            }
            return IsUpdated;
        }
        /// <summary>
        ///       继承生成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton3_Click(object sender, EventArgs e)
        {

            // "继承生成" handler, wired to btn_Create. It runs the same worker as "清空生成" but does not
            // check _db or ask before overwriting.
            if (string.IsNullOrWhiteSpace(AliasName))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("生成图层名称不能为空！");
                return;
            }

            if (string.IsNullOrWhiteSpace(comboBoxEdit3.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择生成图层要添加到的组图层！");
                return;
            }
            // Target lookup used only to decide whether there is anything to inherit.
            SFeatureCls targetSfCls = BaseGlobalOper.bridadorMapCurGetSfcls(AliasName);
         
        

            if (_dicFldRel.ContainsKey("城镇村等用地类型"))
            {
                _dicFldRel["城镇村等用地类型"] = comboBoxEdit2.Text;
            }
            
            //与“清空生成”相同,另需在CreateSfclsOnThread函数中保留图形信息生成图层的功能
            bool? bOldSave = true;
            Thread thread = new Thread(CreateSfclsOnThread);
            //判断图层是否有值
            if (targetSfCls == null||targetSfCls.Count==0)
            {
                  // With no existing features there is nothing to snapshot, so the run falls back
                  // to plain generation.
                  bOldSave = false;
            }
            FormProgress fp = new FormProgress("提取图层", thread, new Object[] { bOldSave });
            fp.ShowDialog();
            if (_mapControl != null)
            {
                _mapControl.Refresh();
            }

            var tips = Environment.GetEnvironmentVariable("RtnValle");
            if (!string.IsNullOrWhiteSpace(tips))
            {
                XtraMessageBox.Show(tips);
                //更新流程
                FlowOper.SetCurFlowStatus(FlowOper.Fail);
            }
            else
            {
                if (_dataTable != null && _dataTable.Rows.Count > 0)
                {
                    XtraMessageBox.Show("提取成功,但部分图元存在空洞,需要修改!");
                    FormPickError fp2 = new FormPickError("城镇村提取-带洞区图元信息");
                    fp2.SetData(_dataTable, true);
                    fp2.ShowDialog();
                    fp2.Dispose();
                }
                else
                {
                    XtraMessageBox.Show("提取成功！");
                }

                //更新流程
                FlowOper.SetCurFlowStatus(FlowOper.Success);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Designer dispose pattern: components exist only when the designer created them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the source combo offers only "地类图斑", the filter combo offers "地类编码" and
        /// "城镇村属性码" with the latter preselected, the name box is read-only, and btn_Create is wired
        /// to simpleButton3_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.comboBoxEdit3 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.textEdit_name = new DevExpress.XtraEditors.TextEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit2 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Create = new DevExpress.XtraEditors.SimpleButton();
            this.memoEdit1 = new DevExpress.XtraEditors.MemoEdit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_name.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.comboBoxEdit3);
            this.groupControl1.Controls.Add(this.labelControl4);
            this.groupControl1.Controls.Add(this.textEdit_name);
            this.groupControl1.Controls.Add(this.labelControl3);
            this.groupControl1.Controls.Add(this.comboBoxEdit2);
            this.groupControl1.Controls.Add(this.labelControl2);
            this.groupControl1.Controls.Add(this.comboBoxEdit1);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Location = new System.Drawing.Point(13, 13);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(453, 209);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "设置";
            // 
            // comboBoxEdit3
            // 
            this.comboBoxEdit3.Location = new System.Drawing.Point(92, 170);
            this.comboBoxEdit3.Name = "comboBoxEdit3";
            this.comboBoxEdit3.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit3.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEdit3.Size = new System.Drawing.Size(329, 21);
            this.comboBoxEdit3.TabIndex = 7;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(26, 173);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(60, 14);
            this.labelControl4.TabIndex = 6;
            this.labelControl4.Text = "所属组名：";
            // 
            // textEdit_name
            // 
            this.textEdit_name.EditValue = "";
            this.textEdit_name.Location = new System.Drawing.Point(92, 128);
            this.textEdit_name.Name = "textEdit_name";
            this.textEdit_name.Properties.ReadOnly = true;
            this.textEdit_name.Size = new System.Drawing.Size(329, 21);
            this.textEdit_name.TabIndex = 5;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(26, 131);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(60, 14);
            this.labelControl3.TabIndex = 4;
            this.labelControl3.Text = "生成图层：";
            // 
            // comboBoxEdit2
            // 
            this.comboBoxEdit2.EditValue = "城镇村属性码";
            this.comboBoxEdit2.Location = new System.Drawing.Point(92, 86);
            this.comboBoxEdit2.Name = "comboBoxEdit2";
            this.comboBoxEdit2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit2.Properties.Items.AddRange(new object[] {
            "地类编码",
            "城镇村属性码"});
            this.comboBoxEdit2.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEdit2.Size = new System.Drawing.Size(329, 21);
            this.comboBoxEdit2.TabIndex = 3;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(26, 89);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "筛选字段：";
            // 
            // comboBoxEdit1
            // 
            this.comboBoxEdit1.EditValue = "地类图斑";
            this.comboBoxEdit1.Location = new System.Drawing.Point(92, 43);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit1.Properties.Items.AddRange(new object[] {
            "地类图斑"});
            this.comboBoxEdit1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEdit1.Size = new System.Drawing.Size(329, 21);
            this.comboBoxEdit1.TabIndex = 1;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(26, 46);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "提取图层：";
            // 
            // simpleButton2
            // 
            this.simpleButton2.Location = new System.Drawing.Point(391, 231);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(75, 23);
            this.simpleButton2.TabIndex = 9;
            this.simpleButton2.Text = "取消";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click);
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(228, 231);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(75, 23);
            this.simpleButton1.TabIndex = 8;
            this.simpleButton1.Text = "清空生成";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // btn_Create
            // 
            this.btn_Create.Location = new System.Drawing.Point(309, 231);
            this.btn_Create.Name = "btn_Create";
            this.btn_Create.Size = new System.Drawing.Size(75, 23);
            this.btn_Create.TabIndex = 10;
            this.btn_Create.Text = "继承生成";
            this.btn_Create.Click += new System.EventHandler(this.simpleButton3_Click);
            // 
            // memoEdit1
            // 
            this.memoEdit1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.memoEdit1.EditValue = "功能说明：\r\n清空生成:清空原有图层所有属性图形信息,根据地类图斑图层重新生成\r\n继承生成:在原有城镇村等用地图层基础上保留标识码、要素代码、城镇村名称、备注字段属性,根据地类图斑图层生成";
            this.memoEdit1.Enabled = false;
            this.memoEdit1.Location = new System.Drawing.Point(0, 260);
            this.memoEdit1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.memoEdit1.Name = "memoEdit1";
            this.memoEdit1.Size = new System.Drawing.Size(478, 67);
            this.memoEdit1.TabIndex = 16;
            // 
            // SfclsCopyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(478, 327);
            this.Controls.Add(this.memoEdit1);
            this.Controls.Add(this.btn_Create);
            this.Controls.Add(this.simpleButton2);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.simpleButton1);
            this.MinimizeBox = false;
            this.Name = "SfclsCopyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "城镇村等用地提取";
            this.Load += new System.EventHandler(this.SfclsCopyForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_name.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
