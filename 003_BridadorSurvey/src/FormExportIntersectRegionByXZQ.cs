/*
 * Clips a chosen polygon layer of the current map against the district layer named "行政区", writes
 * the pieces into a new local geodatabase, and stamps each piece with its district code and name.
 * Init runs the precondition check, which finds the district class, checks that it has its two
 * required fields and fills the layer list with the other polygon classes. Init must run before
 * the form is used, because that check is the only place cboLayer and m_CurrentXZQFeatureCls are
 * set. Picking a layer loads its text fields into the code and name combos. OK creates the
 * database and an empty polygon class, runs a clip overlay into it, copies the district values
 * into the chosen fields and removes the fields that came from the district class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Bridador;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.Subject;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using Server = MapGIS.GeoDataBase.Server;

namespace Bridador.Survey
{
    public partial class FormExportIntersectRegionByXZQ : XtraForm
    {
        #region 数据
        /// <summary>
        /// Cache of the text field names of each feature class, keyed by the class instance, so
        /// that both field combos reuse one scan of the fields.
        /// </summary>
        readonly Dictionary<SFeatureCls, List<string>> m_SFeatureClsToFieldNamesDic = new Dictionary<SFeatureCls, List<string>>(); 
        //行政区图层名称
        private readonly string m_CurrentXZQLayerName = "行政区";
        //默认的座落单位代码字段名称
        private readonly string m_ZLDWDM = "座落单位代码";
        //默认的座落单位名称字段名称
        private readonly string m_ZLDWMC = "座落单位名称";
        //默认创建的数据库名称
        private readonly string m_CreateDatabaseName = "IntersectResult";
        //提取结果简单要素类名称
        private readonly string m_IntersectResultSFeatureClsName = "提取结果";
        //行政区图层对应的要素类
        private SFeatureCls m_CurrentXZQFeatureCls = null;
        //当前选中的图层
        private SFeatureCls m_CurrentSelectFeatureCls = null;
        #endregion
        #region 临时变量
        /// <summary>
        /// The district class must have this field; CheckPreCondition rejects it otherwise. After
        /// the overlay its value is read from each result record.
        /// </summary>
        private readonly string m_XZQCodeFieldName = "行政区代码";
        /// <summary>
        /// Paired with the code field above: required in the district class and read back from
        /// every overlay result record.
        /// </summary>
        private readonly string m_XZQNameFieldName = "行政区名称";
        #endregion

        public FormExportIntersectRegionByXZQ()
        {
            // Builds the designer controls only; the layer list stays empty until Init.
            InitializeComponent();
        }

        /// <summary>
        /// Returns false, after showing a message, when any precondition fails, so the caller can
        /// skip showing the dialog.
        /// </summary>
        public bool Init()
        {
            // Set here rather than in the designer, so it takes effect when the form is later
            // shown with an owner.
            StartPosition = FormStartPosition.CenterParent;
            return CheckPreCondition();
        }

        private bool FillCboLayer(GeomType geoType = GeomType.geomNone)
        {
            Map curBridadorMap = BaseGlobalOper.bridadorGetCurMap();
            var result = false;
            if (curBridadorMap != null)
            {
                List<MapLayer> bridadorLayers = new List<MapLayer>();
                // Collects every layer of the map into the list, which is why the list is created
                // empty first.
                BaseMapOper.bridadorMapGetAllLayer(curBridadorMap, ref bridadorLayers);
                var bridadorLayersCount = bridadorLayers.Count;
                MapLayer bridadorLay = null;
                for (var i = 0; i < bridadorLayersCount; i++)
                {
                    bridadorLay = bridadorLayers[i];
                    if (bridadorLay.ClsType != XClsType.enumSFeatureCls) continue;
                    

                    // The district layer is the clipping source, so it is kept out of the list of
                    // layers to extract from.
                    if (bridadorLay.Name == m_CurrentXZQLayerName) continue;
                    var sfCls = bridadorLay.GetData() as SFeatureCls;
                    if(sfCls == null) continue;
                    if (sfCls.GeomType == GeomType.geomNone) continue;
                    if (sfCls.GeomType != geoType) continue;
                    // Each combo item keeps the feature class itself in Value, so the selection
                    // handler gets the class without searching the map again.
                    var cmbData = new ComboBoxData {Text = bridadorLay.Name, Value = sfCls};
                    cboLayer.Properties.Items.Add(cmbData);
                    // The result only flips from false to true once; later matches just add items.
                    if(result) continue;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 检查功能执行的前置条件
        /// 存在区图层，区图层中有行政区代码、行政区名称字段
        /// </summary>
        /// <returns></returns>
        private bool CheckPreCondition()
        {
            // Finds the district layer by its fixed name in the current map. Each failed check
            // shows its own message and stops the check.
            var curMap = BaseGlobalOper.bridadorGetCurMap();
            var currentXZQMapLayer = BaseMapOper.bridadorMapGetLayer(curMap, m_CurrentXZQLayerName);
            if (currentXZQMapLayer == null)
            {
                XtraMessageBox.Show(@"当前缺少行政区图层!");
                return false;
            }

            // The cast gives null when the layer has no loaded data or its data is not a simple
            // feature class. In both cases the check fails here.
            m_CurrentXZQFeatureCls = currentXZQMapLayer.GetData() as SFeatureCls;
            if (m_CurrentXZQFeatureCls == null)
            {
                XtraMessageBox.Show(@"当前行政区图层未加载数据!");
                return false;
            }

            // Both district fields must exist, because the post-processing reads them from every
            // overlay result record.
            var xzqCls = m_CurrentXZQFeatureCls.Fields;
            var fld1 = xzqCls.GetItem(m_XZQCodeFieldName);
            var fld2 = xzqCls.GetItem(m_XZQNameFieldName);
            if (fld1 == null || fld2 == null)
            {
                XtraMessageBox.Show(@"当前行政区图层数据缺少行政区名称字段或行政区代码字段!");
                return false;
            }

            //判断当前地图中是否存在除行政区图层以外的区图层
            if (FillCboLayer(GeomType.geomRegion) == false)
            {
                // Reached when FillCboLayer found no polygon class other than the district layer.
                // The combo has then been filled as a side effect of the check.
                XtraMessageBox.Show(@"当前图层中没有除行政区图层以外的区图层!");
                return false;
            }

            return true;
        }

        private void FormExportIntersectRegionByXZQ_Load(object sender, EventArgs e)
        {
            // Sets the same placeholder text as the designer, so the empty combo shows a prompt on
            // load.
            cboLayer.Properties.NullText = "请选择提取的图层……";
        }

        private void cboLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reads the selected item's feature class, then fills both field combos from it. The
            // default names m_ZLDWDM and m_ZLDWMC are preselected when that class has them.
            var selData = cboLayer.Properties.Items[cboLayer.SelectedIndex] as ComboBoxData;
            if (selData == null) return;
            m_CurrentSelectFeatureCls = selData.Value;
            LoadFldData(m_CurrentSelectFeatureCls, cboXZQCodeField, m_ZLDWDM);
            LoadFldData(m_CurrentSelectFeatureCls, cboXZQNameField, m_ZLDWMC);
        }

       
        /// <summary>
        /// Refills cbo with the text fields (VARCHAR or LONGVARCHAR) of sfcls and selects
        /// matchValue if present, otherwise the first item. Example: for a class with text fields A
        /// and 座落单位代码, matching 座落单位代码 selects index 1, and matching a missing name selects index
        /// 0.
        /// </summary>
        private void LoadFldData(SFeatureCls sfcls, ComboBoxEdit cbo ,string matchValue)
        {
            if (sfcls == null || cbo == null)
                return;
            // Cleared on every call, because switching layers must not leave the previous layer's
            // fields in the list.
            cbo.Properties.Items.Clear();
           
            var isContain = false;
            List<string> fieldNames = null;
            var index = 0;
            // The first call for a class scans its fields and fills the cache. Later calls,
            // including the second combo for the same layer, take the branch at 383.
            if (!m_SFeatureClsToFieldNamesDic.ContainsKey(sfcls))
            {
                fieldNames = new List<string>();
                var fields = sfcls.Fields;
                var num = fields.Count;
                Field fld = null;
                var fldName = string.Empty;
                for (int i = 0; i < num; i++)
                {
                    fld = fields.GetItem(i);
                    // Only character fields are offered, since the district code and name are
                    // written as strings.
                    if ((fld.FieldType != FieldType.enumFldVARCHAR) && (fld.FieldType != FieldType.enumFldLONGVARCHAR)) continue;
                    fldName = fld.FieldName;
                    if (fldName == matchValue)
                        isContain = true; 
                    cbo.Properties.Items.Add(fldName);
                    fieldNames.Add(fldName);
                }
                m_SFeatureClsToFieldNamesDic.Add(sfcls,fieldNames);
            }
            else
            {
                fieldNames = m_SFeatureClsToFieldNamesDic[sfcls];
                cbo.Properties.Items.AddRange(fieldNames);
                if (fieldNames.Contains(matchValue))
                {
                    isContain = true;
                    index = fieldNames.IndexOf(matchValue);
                }
            }
            
            // In both branches isContain is true exactly when matchValue is among the cached
            // names, so the index is taken from that list.
            if (isContain)
            {
                cbo.SelectedIndex = fieldNames.IndexOf(matchValue);
            }
            else
            {
                // With no text fields at all the combo stays at -1, and CheckInfoCompletion then
                // blocks the run.
                if (cbo.Properties.Items.Count > 0)
                    cbo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Checks, in screen order, that a layer, both target fields and an export folder are
        /// chosen. It reports only the first gap.
        /// </summary>
        private bool CheckInfoCompletion()
        {
            if (cboLayer.SelectedIndex < 0)
            {
                XtraMessageBox.Show(@"未选择提取的图层");
                return false;
            }
            if (cboXZQCodeField.SelectedIndex < 0)
            {
                XtraMessageBox.Show(@"未选择座落单位代码字段");
                return false;
            }
            if (cboXZQNameField.SelectedIndex < 0)
            {
                XtraMessageBox.Show(@"未选择座落单位名称字段");
                return false;
            }
            // The path box has text editing disabled, so in practice it is only filled through the
            // folder browser.
            if (string.IsNullOrEmpty(btnEditExportDir.Text))
            {
                XtraMessageBox.Show(@"未设置导出路径!");
                return false;
            }
            return true;
        }

        public string CreateGDB(string strGDBName,string strHDFDir)
        {

            if (string.IsNullOrWhiteSpace(strGDBName) || string.IsNullOrWhiteSpace(strHDFDir))
            {
                return null;
            }

            string dbConnection = null;
            string szInfo = "";
            var server = new Server();
            var strServerName = "MapGISLocal";
            //1.连接本地服务
            if (!server.Connect(strServerName, "", "")) //连接数据服务
            {
                szInfo = string.Format("连接服务\"{0}\"失败!", strServerName);
                XtraMessageBox.Show(szInfo);
                return null;
            }
            //2.判断存在存在地理数据库
            int iID = server.GetDBID(strGDBName);
            // A positive id means the name is already registered with the local service. It is
            // detached so the new file can take that name; a failed detach returns null.
            if (iID > 0)
            {
                //删除已存在的
                if (!server.DetachGDB(iID))
                {
                    DebugTool.yDebugStr("删除地理数据库失败!");
                    return dbConnection;
                }
            }
            //3.创建地理数据库
            if (!System.IO.Directory.Exists(strHDFDir))
            {
                // Creates the export folder when needed, so a folder typed or removed after
                // browsing still works.
                Directory.CreateDirectory(strHDFDir);
            }
            // The HDF file is named after the database, so a rerun into the same folder reuses the
            // same file name.
            var strHdfName = strHDFDir + "\\" + strGDBName + ".hdf";
            int iRet = BaseDbOper.bridadorCreateGdb(strHdfName, strGDBName, 20, 2);
            if (iRet <= 0)
            {
                DebugTool.yDebugStr("删除地理数据库失败!");
            }
            else
            {
                // The URL is only set on success, so a failed create returns null and
                // simpleBtnOk_Click reports it.
                dbConnection = "gdbp://MapGisLocal/" + strGDBName;
            }
            return dbConnection;
        }

        /// <summary>
        /// 创建本地数据库
        /// </summary>
        /// <param name="strGDBName"></param>
        /// <param name="strHdFDir"></param>
        public string CreateLocalDGB(string strGDBName, string strHdFDir)
        {
            // Unlike CreateGDB, this keeps an existing database: a registered name returns that
            // database's URL. The folder is never created here, and every failure returns an empty
            // string.
            if (string.IsNullOrEmpty(strGDBName)) return string.Empty;
            if (!Directory.Exists(strHdFDir)) return string.Empty;
            var server = new Server();
            if (server.Connect("MapGisLocal", "", "") == false)
            {
                XtraMessageBox.Show(@"连接本地服务器失败!");
                return string.Empty;
            }
            var dbConnectionString = string.Empty;
            var dbid = server.GetDBID(strGDBName);
            if (dbid >= 0)
            {
                // When the existing database opens, its URL is read before it is closed and
                // disposed. If it does not open, the method falls through and returns empty.
                var gdbExist = server.OpenGDB(strGDBName);
                if (gdbExist != null)
                {
                    dbConnectionString = gdbExist.URL;
                    gdbExist.Close();
                    gdbExist.Dispose();
                    server.DisConnect();
                    return dbConnectionString;
                }
            }
            else if (BaseDbOper.bridadorCreateGdb(Path.Combine(strHdFDir, strGDBName + ".hdf"),strGDBName, 20, 2) > 0)
            {
                XtraMessageBox.Show(@"创建数据库完成!");
                server.DisConnect();
                return "gdbp://MapGisLocal/" + strGDBName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Runs the full export in order: validate, create the database, create the result class,
        /// overlay, post-process. Each step stops with a message on failure, and the dialog stays
        /// open so the user can retry.
        /// </summary>
        private void simpleBtnOk_Click(object sender, EventArgs e)
        {
            if(CheckInfoCompletion() == false) return;
            // The database name is fixed, so each run replaces the IntersectResult database in the
            // chosen folder.
            var strCreateGdbUrl = CreateGDB(m_CreateDatabaseName,btnEditExportDir.Text);
            if (string.IsNullOrEmpty(strCreateGdbUrl))
            {
                XtraMessageBox.Show(@"创建数据库失败!");
                return;
            }

            //创建图层
            var strCreateGdbResultFeatureCls = CreateSFeatureCls(m_CreateDatabaseName,m_IntersectResultSFeatureClsName);
            if (strCreateGdbResultFeatureCls == null)
            {
                XtraMessageBox.Show(@"创建存储提取结果的简单要素类失败!");
                return;
            }
            
            //叠置分析
            var result = ExecuteOverlayAnalysis(m_CurrentXZQFeatureCls, m_CurrentSelectFeatureCls, strCreateGdbResultFeatureCls);
            if (result == false)
            {
                XtraMessageBox.Show(@"当前叠置分析失败!");
                return;
            }

            //后续处理
            if (DealWithOverLayResultFeatureCls(strCreateGdbResultFeatureCls) == false)
            {
                // The result class is closed on both the failure path and the success path before
                // leaving.
                strCreateGdbResultFeatureCls.Close();
                XtraMessageBox.Show(@"后续处理失败!");
                return;
            }

            strCreateGdbResultFeatureCls.Close();

            // OK is only set after every step succeeded. Cancel sets DialogResult.Cancel instead.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// 后续处理
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        private bool DealWithOverLayResultFeatureCls(SFeatureCls sfcls)
        {
            // The names are taken from the source classes and compared against the result's fields
            // below.
            var xzqFldsName = GetFieldsNameOfFeatureCls(m_CurrentXZQFeatureCls);
            var childFldsName = GetFieldsNameOfFeatureCls(m_CurrentSelectFeatureCls);
           
            var editFields = sfcls.Fields;
            // A null selection returns false without changing anything.
            var rs = sfcls.Select(null);
            if (rs == null)
            {
                return false;
            }
            // b is MoveFirst or MoveNext's success flag; the loop also stops at BOF or EOF, which
            // covers an empty result set.
            for (var b = rs.MoveFirst(); b && !rs.IsBOF && !rs.IsEOF; b = rs.MoveNext())
            {
                var att = rs.Att;
                // These district values are present on each record because the overlay takes
                // attributes from either input.
                var xzqCodeValue = att.get_FldVal(m_XZQCodeFieldName).ToString();
                var xzqNameValue = att.get_FldVal(m_XZQNameFieldName).ToString(); 
                // If the exact chosen name is not in the result, the lookup retries with "0"
                // appended, e.g. 座落单位代码0. If neither exists, the method returns false.
                var code_fld = editFields.GetItem(cboXZQCodeField.Text);
                if (code_fld == null)
                {
                    code_fld = editFields.GetItem(cboXZQCodeField.Text + "0");
                }
                var name_fld = editFields.GetItem(cboXZQNameField.Text);
                if (name_fld == null)
                {
                    name_fld = editFields.GetItem(cboXZQNameField.Text + "0");
                }
                if (code_fld == null)
                {
                    DebugTool.yDebugStr("未发现分隔后待赋值的座落单位代码字段");
                    return false;
                }
                if (name_fld == null)
                {
                    DebugTool.yDebugStr("未发现分隔后待赋值的座落单位名称字段");
                    return false;
                }

                att.set_FldVal(code_fld.FieldName, xzqCodeValue);
                att.set_FldVal(name_fld.FieldName, xzqNameValue);

                // Each record's attributes are written back by its id; editing att alone does not
                // store anything.
                var b_ID = rs.CurrentID;
                sfcls.UpdateAtt(b_ID, att);
                
            }
            // The record set is released before the schema edit that follows.
            rs.Dispose();
            //对多余的字段进行删除
            var countNum = editFields.Count;
            var toBeDeleteFieldNames = new List<string>();
            for (var i = 0; i < countNum; i++)
            {
                var item = editFields.GetItem(i);
                // Fields with Editable 0 are never deleted, even when a district class field has
                // the same name.
                if (item.Editable == 0) continue;
                var fldName = item.FieldName;
                if (xzqFldsName.Contains(fldName) == false)
                    continue;
                toBeDeleteFieldNames.Add(fldName);
            }
            // Names are collected first and deleted afterwards, so the index loop above runs over
            // a field list that is not changing.
            foreach (var deleteFlds in toBeDeleteFieldNames)
            {
                editFields.DeleteField(deleteFlds);
            }
            // The edited field list is assigned back to the class, which applies the deletions.
            sfcls.Fields = editFields;
            return true;
        }

        /// <summary>
        /// Copies field1's value into field2 on every record of sfcls. Both fields must exist and
        /// have the same type; an empty class or any failed write shows a message and returns
        /// false.
        /// </summary>
        private bool CopyValueFromOneFieldToAnother(SFeatureCls sfcls ,string field1Name,string field2Name)
        {
            if (sfcls == null 
                || string.IsNullOrEmpty(field1Name)
                || string.IsNullOrEmpty(field2Name))
                return false;
            var fields = sfcls.Fields;
            var field1 = fields.GetItem(field1Name);
            if (field1 == null)
            {
                XtraMessageBox.Show($"名称为{field1Name}的字段不存在!");
                return false;
            }
            var field2 = fields.GetItem(field2Name);
            if (field2 == null)
            {
                XtraMessageBox.Show($"名称为{field2Name}的字段不存在!");
                return false;
            }
            //判断两个字段的类型是否一致
            if (field1.FieldType != field2.FieldType)
            {
                XtraMessageBox.Show($"名称为{field1Name}的字段与名称为{field2Name}的字段类型不一致");
                return false;
            }
            var rs = sfcls.Select(null);
            // Stops here with a message when the class holds no records.
            if (rs.IsEmpty)
            {
                XtraMessageBox.Show(@"当前要素类中无数据");
                return false;
            }
            rs.MoveFirst();
            while(!rs.IsEOF)
            {
                var att = rs.Att;
                try
                {
                    att.set_FldVal(field2Name, att.get_FldVal(field1Name));
                    sfcls.UpdateAtt(rs.CurrentID, att);
                }
                catch (Exception ex)
                {
                    // The first record that fails ends the copy. Records updated before it keep
                    // their new values.
                    XtraMessageBox.Show(ex.Message);
                    rs.Dispose();
                    return false;
                }
                rs.MoveNext();
            }
            rs.Dispose();
            return true;
        }

        /// <summary>
        /// 从数据库中删除简单要素类
        /// </summary>
        /// <param name="db"></param>
        /// <param name="deletedFeaClsName"></param>
        /// <returns></returns>
        private bool DeleteSFeatureClsFromDb(DataBase db ,string deletedFeaClsName)
        {
            // Removes the simple feature class with the given name from db, first opening the
            // database through its server when it is not open.
            if (db == null || string.IsNullOrEmpty(deletedFeaClsName))
                return false;
            var dbTemp = db;
            if (!dbTemp.HasOpened)
                dbTemp = db.Server.OpenGDB(db.Name);
            // A negative id means no class of that name exists in the database.
            var cid = dbTemp.XClsIsExist(XClsType.enumSFeatureCls, deletedFeaClsName);
            if (cid < 0)
            {
                XtraMessageBox.Show($"当前数据库中不存在名称为{deletedFeaClsName}的要素类");
                return false;
            }
            if (SFeatureCls.Remove(dbTemp,cid))
                return false;

            return true;
        }

        /// <summary>
        /// 修改要素类某字段的名称
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="modifyFieldIndex"></param>
        /// <param name="newFieldName"></param>
        /// <returns></returns>
        private bool ModifyFieldName(SFeatureCls sfcls ,int modifyFieldIndex, string newFieldName)
        {
            if (sfcls == null)
                return false;
            var fields = sfcls.Fields;
            var fld = fields.GetItem(modifyFieldIndex);
            if (fld == null)
                return false;
            try
            {
                fld.FieldName = newFieldName;
                fields.SetItem(modifyFieldIndex, fld);
            }
            catch
            {
                return false;
            }
            sfcls.Fields = fields;
            return true;
        }

        /// <summary>
        /// Returns every field name of sfcls in field order, or an empty list for null.
        /// </summary>
        private List<string> GetFieldsNameOfFeatureCls(SFeatureCls sfcls)
        {
            var fieldsNameList = new List<string>();
            if (sfcls == null)
                return fieldsNameList;

            var fields = sfcls.Fields;
            var num = fields.Count;
            Field fld = null;
            var fldName = string.Empty;
            for (var i = 0; i < num; i++)
            {
                fld = fields.GetItem(i);
                fieldsNameList.Add(fld.FieldName);
            }
            return fieldsNameList;
        }

        /// <summary>
        /// Opens the named local database and creates an empty polygon class named featureClsName
        /// in it. Returns null if the connection fails, the database does not open or the create
        /// returns 0 or less.
        /// </summary>
        private SFeatureCls CreateSFeatureCls(string dbName, string featureClsName)
        {
            SFeatureCls sfcls = null;
            if (string.IsNullOrEmpty(dbName) || string.IsNullOrEmpty(featureClsName))
                return null;

            var server = new Server();
            bool isConnected = server.Connect("Mapgislocal", "", "");
            if (isConnected)
            {
                DataBase db = server.OpenGDB(dbName);
                if (db != null)
                {
                    // The class object comes from the database, and Create then defines it as a
                    // new region class with the given name.
                    sfcls = db.GetXClass(XClsType.enumSFeatureCls) as SFeatureCls;
                    //创建一个简单面要素类
                    if (sfcls.Create(featureClsName,GeomType.geomRegion ,0,0) <= 0)
                        sfcls = null;
                    // The database handle is closed after creation, and the class object is
                    // returned to the caller.
                    db.Close();
                }
            }

            return sfcls;
        }

        /// <summary>
        /// 执行叠置分析
        /// </summary>
        /// <param name="sfcls1"></param>
        /// <param name="sfcls2"></param>
        /// <param name="desFeaCls"></param>
        /// <returns></returns>
        private bool ExecuteOverlayAnalysis(SFeatureCls sfcls1,SFeatureCls sfcls2,SFeatureCls desFeaCls)
        {
            if (sfcls1 == null || sfcls2 == null || desFeaCls == null)
                return false;
            SpatialAnalysis spAnalysis = new SpatialAnalysis();
            // The overlay runs with no progress bar shown.
            spAnalysis.ShowBar = false;//设置不显示进度条
            //设置叠置分析执行相关参数
            spAnalysis.Tolerance = 0.001;//这个必须设置否则叠置分析后图形线坐标不一致
            SPOverlayOption spOverlayOption = new SPOverlayOption();
            spOverlayOption.OverlayType = OverlayType.enumOverlayClip ;//裁剪
            // Attributes may come from either input, which is how the district code and name reach
            // the result records for DealWithOverLayResultFeatureCls.
            spOverlayOption.AttOptType = OverlayAttOptType.enumAttOptFromAny;//属性选项
            spOverlayOption.InfoOptType = OverlayInfoOptType.enumInfoOptImmediate;//信息选项
            var result = spAnalysis.SP_OverLay(sfcls1, sfcls2, desFeaCls, spOverlayOption);
                
            return result;
        }


        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleBtnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Wired to the Click of the whole path box, so clicking anywhere in it opens the folder
        /// browser.
        /// </summary>
        private void btnEditExportDir_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "生成的hdf的目录";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Only an OK in the browser changes the path; cancelling keeps the previous
                // folder.
                btnEditExportDir.Text = dialog.SelectedPath;
            }
        }
    }
}
