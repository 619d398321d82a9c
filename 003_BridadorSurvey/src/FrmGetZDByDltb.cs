/*
 * Lets the user pick a polygon layer of the current map, tick the fields whose values must be
 * equal for polygons to merge, choose an output simple feature class, and then dissolve the layer
 * into that class. The output uses the field set of the ZD template from the standard geodatabase.
 * Picking a layer refills the shared table m_dt with that layer's fields, and the select buttons
 * toggle its flag column. The extract button reads the ticked names and hands the input URL,
 * template fields, names and output path to ThreadUnionReg under a modal progress dialog. The
 * worker writes the dissolved polygons and reports through a process environment variable, which
 * the UI thread then shows after adding the output as a map layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Bridador.BaseOper;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoDataBase;
using MapGIS.UI.Controls;
using Bridador.BaseGisOper;
using System.Data;
using System.Threading;
namespace Bridador.Survey
{
    public partial class FrmGetZDByDltb : Bridador.BaseOper.HelpBaseForm
    {
        /// <summary>
        /// Set in Load; when it stays null the extract button refuses to run and the layer list is
        /// never filled.
        /// </summary>
        Map           m_map         = null;
        /// <summary>
        /// Holds one row per field of the chosen layer: a bool flag and the field name. It is bound
        /// to the grid, so checkbox edits land here, and btnOutPut reads the flags from it.
        /// </summary>
        DataTable     m_dt          = new DataTable();
        List<string>  m_lstMapLyrName = new List<string>();

        public FrmGetZDByDltb()
        {
            InitializeComponent();
        }

        private void FrmGetZDByDltb_Load(object sender, EventArgs e)
        {
            m_map = BaseGlobalOper.bridadorGetCurMap(null);
            // Returning here also skips adding the columns, so m_dt stays column-less and the grid
            // is never set up.
            if (m_map == null)
            {
                return;
            }
            // Column order matters: combLyrName_SelectedValueChanged addresses Columns[0] as the
            // checkbox and Columns[1] as the name.
            m_dt.Columns.Add("设置为相等条件", typeof(bool));
            m_dt.Columns.Add("字段名称", typeof(string));
            InitializeGrid();
        }

        private void InitializeGrid()
        {
            gridViewFld.OptionsView.ShowGroupPanel = false;
            gridViewFld.OptionsMenu.EnableColumnMenu = false;
            gridViewFld.OptionsCustomization.AllowSort = false;
            List<MapGIS.GeoMap.MapLayer> lstMapLyr = new List<MapGIS.GeoMap.MapLayer>();        
            BaseMapOper.bridadorMapGetAllLayer(m_map, MapGIS.GeoMap.LayerType.Vector, ref lstMapLyr);
            if (lstMapLyr == null)
            {
                return;
            }
            int iMapLayerCount = lstMapLyr.Count;
            if (iMapLayerCount <= 0)
            {
                return;
            }
            for (int i = 0; i < iMapLayerCount; i++)
            {
                // Only polygon layers are offered, matching the polygon temporary class the
                // dissolve writes into.
                if (lstMapLyr[i].GeometryType != GeomType.Polygon)
                {
                    continue;
                }
                string strMapLyrName = lstMapLyr[i].Name;
                combLyrName.Properties.Items.Add(strMapLyrName);
                // A layer with exactly this name is preselected; if several match, the last one in
                // map order wins.
                if (strMapLyrName == "地类图斑")
                {
                    combLyrName.Text = strMapLyrName;
                }
            }
        }

        private void btnOutPut_Click(object sender, EventArgs e)
        {
            if (m_map == null)
            {
                XtraMessageBox.Show("打开地图！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (string.IsNullOrEmpty(combLyrName.Text))
            {
                XtraMessageBox.Show("请选择图层数据！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (string.IsNullOrEmpty(btnSave.Text))
            {
                XtraMessageBox.Show("请选择保存路径！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A missing feature class ends the click silently.
            SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(m_map, combLyrName.Text, true);
            if (sfcls == null)
            {
                return;
            }
            //获取标准gdb地址
            string strStdGDBUrl = BaseDbOper.GetStdGDBUrl(null);
            // Failures from here on are only logged through DebugTool; the user sees no message
            // box.
            if (string.IsNullOrWhiteSpace(strStdGDBUrl))
            {
                DebugTool.yDebugStr("获取标准库url失败");
                return;
            }

            //获取标准宗地模板要素类
            string strZDTempPath = string.Format("{0}/sfcls/{1}", strStdGDBUrl, "ZD");
            SFeatureCls sfclsZDTemp = new SFeatureCls();
            if (!sfclsZDTemp.Open(strZDTempPath))
            {
                DebugTool.yDebugStr(string.Format("打开模板要素类【{0}】失败", "ZD"));
                return;
            }

            // The template's field set, not the input's, becomes the output schema in the worker.
            Fields zdFlds = sfclsZDTemp.Fields;//模板要素类字段集合

            sfclsZDTemp.Close();
            sfclsZDTemp.Dispose();

            List<string> fldNames = new List<string>();
            // Rows with the flag set become the dissolve's equality fields. With the defaults,
            // that means 权属性质, 座落单位代码 and 权属单位代码 when the layer has them.
            foreach (DataRow dr in m_dt.Rows)
            {
                if ((bool)dr["设置为相等条件"])
                {
                    fldNames.Add(dr["字段名称"].ToString());
                }

            }
            int iFldNamesCount = fldNames.Count;
            if (iFldNamesCount <= 0)
            {
                XtraMessageBox.Show("请选择合并字段！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The dissolve option takes a string array, so the list is copied into one.
            string[] strFlds = new string[iFldNamesCount];

            for (int i = 0; i < iFldNamesCount; i++)
            {
                strFlds[i] = fldNames[i];
            }

            string strInputUrl = sfcls.URL;


            //参数：输入图层路径，字段设置，包含条件的字段名称，输出地址
            Thread infoThreadUnionReg = new Thread(new ParameterizedThreadStart(ThreadUnionReg));
            // The array order must match the unpacking in ThreadUnionReg: [0] input URL, [1]
            // template Fields, [2] field names, [3] output path.
            FormProgress frmProgress = new FormProgress("提取宗地", infoThreadUnionReg, new object[] { strInputUrl, zdFlds, strFlds, btnSave.Text });
            Environment.SetEnvironmentVariable("ThreadStatus", "正在提取...");
            Environment.SetEnvironmentVariable("合并结果", null);
            frmProgress.ShowDialog();//阻塞

            string strOutputPath = btnSave.Text;
            // The output is added to the map whatever message the worker left.
            MapGIS.GeoMap.MapLayer mapLyr = new VectorLayer(VectorLayerType.VecFeatureLayer);
            mapLyr.URL = strOutputPath;
            // The layer name is the text after the last '/'; for "a/b/ZD1" it is "ZD1".
            mapLyr.Name = strOutputPath.Substring(btnSave.Text.LastIndexOf('/') + 1);
            mapLyr.ConnectData();
            if (m_map != null)
            {
                m_map.Append(mapLyr);
            }
            // The worker thread reports through this process-wide environment variable, cleared
            // before the run. Its early returns (input not opened, no records) never write it, so
            // the message is then empty.
            string strResult = Environment.GetEnvironmentVariable("合并结果");
            // The form closes only when the user confirms the message with OK.
            DialogResult dr1 = XtraMessageBox.Show(strResult);
            if (dr1 == DialogResult.OK)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Runs on the worker thread, so every argument comes in through the object array.
        /// </summary>
        private void ThreadUnionReg(object obj)
        {
            object[] o = obj as object[];
            string strInputPath = o[0] as string;
            Fields zdFlds = o[1] as Fields;
            string[] strSelFlds = o[2] as string[];
            string strOutPutPath = o[3] as string;
            //输入目标要素类
            SFeatureCls sfCls = new SFeatureCls();
            if (!sfCls.Open(strInputPath))
            {
                return;
            }

            // The progress bar is turned off and the tolerance is fixed at 0.0001.
            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis spatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            spatialAnalysis.ShowBar = false;
            spatialAnalysis.Tolerance = 0.0001;
            MapGIS.Analysis.SpatialAnalysis.SPDissolveOption opDissolve = new MapGIS.Analysis.SpatialAnalysis.SPDissolveOption();
            opDissolve.FldNames = strSelFlds;
            opDissolve.MultiFeatureOpr = false;
            QueryDef qd = new MapGIS.GeoDataBase.QueryDef();
            // No filter is set, so the cursor spans every record of the input class.
            qd.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorStatic | MapGIS.GeoDataBase.SetCursorType.CursorUpdate;
            RecordSet rs = sfCls.Select(qd);
            // An empty input stops here, before any output class is created.
            if (rs == null || rs.Count <= 0)
            {
                XtraMessageBox.Show("没有符合当前合并条件的图元记录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            List<long> lstLstLyrFIDsTemp = new List<long>();
            rs.MoveFirst();
            // Collects the ID of every record; the loop ends once Att is null past the last
            // record.
            while (rs.Att != null)
            {
                lstLstLyrFIDsTemp.Add(rs.CurrentID);
                rs.MoveNext();
            }
            SFeatureCls sfOutCls = null;
            // The output class is created from the input class, and its fields are then replaced
            // by the template's fields further down.
            BaseClsOper.bridadorNewCls(strOutPutPath, sfCls, ref sfOutCls, true);//新建目标类
            MapGIS.GeoObjects.Geometry.ObjectIDs objIdLstTemp = new MapGIS.GeoObjects.Geometry.ObjectIDs();
            foreach (long lMapLyrFIDsTemp in lstLstLyrFIDsTemp)
            {
                MapGIS.GeoObjects.Geometry.ObjectID lyrOID = new MapGIS.GeoObjects.Geometry.ObjectID();
                lyrOID.Int64Val = lMapLyrFIDsTemp;
                objIdLstTemp.Append(lyrOID);
            }
            sfOutCls.Fields = zdFlds;
            //新建临时类状态层
            DataBase tempStatusDB = null;
            // The dissolve result lands in a temporary polygon class that has the input's fields;
            // it is freed after both branches.
            SFeatureCls sfTempDissolvedCls = BaseClsOper.bridadorOpenTempSFCls(GeomType.Polygon,sfCls.Fields, ref tempStatusDB);//创建临时类
            // 开始工作
            if (spatialAnalysis.SP_Dissolve(sfCls, sfTempDissolvedCls, opDissolve, objIdLstTemp))
            {
                sfOutCls.BeginBatch(BatchType.InsertBatch);
                // Field indices are looked up once. 座落单位代码 is looked up in both classes, because
                // the temporary class carries the input's schema while the output carries the
                // template's.
                int iSaveCodeFldNo = BaseFldOper.bridadorGetFieldNo(sfOutCls, "ID", false);
                int iBoundaryTypeFldNo = BaseFldOper.bridadorGetFieldNo(sfOutCls, "FROM_STATEID", false);
                int iToStateIDFldNo = BaseFldOper.bridadorGetFieldNo(sfOutCls, "TO_STATEID", false);
                int iDistributionCodeFldNo = BaseFldOper.bridadorGetFieldNo(sfOutCls, "座落单位代码", false);
                int iBelongToDKBHFldNo = BaseFldOper.bridadorGetFieldNo(sfTempDissolvedCls, "座落单位代码", false);
                QueryDef qd1 = new QueryDef();
                qd1.CursorType = (SetCursorType)529;
                RecordSet rs1 = sfTempDissolvedCls.Select(qd1);
                // One Record is reused for every appended feature; all four fields are overwritten
                // on each pass, so no value carries over.
                Record recNew = new Record();
                recNew.Fields = sfOutCls.Fields;
                if (rs1 != null)
                {
                    MapGIS.GeoObjects.Geometry.IGeometry pIGeometry = null;
                    MapGIS.GeoObjects.Att.Record recordOld = null;
                    string strParcelCode = "";
                    // Stops as soon as MoveNext fails or the cursor sits at BOF or EOF.
                    for (bool moveRet = rs1.MoveFirst(); moveRet && !rs1.IsBOF && !rs1.IsEOF; moveRet = rs1.MoveNext())
                    {
                        pIGeometry = rs1.Geometry;
                        if (pIGeometry == null)
                        {
                            continue;
                        }
                        recordOld = rs1.Att;
                        if (recordOld == null)
                        {
                            continue;
                        }
                        // Only the location code is carried over from each dissolved polygon; ID,
                        // FROM_STATEID and TO_STATEID get the fixed values 0, 0 and 100000000.
                        strParcelCode = Convert.ToString(recordOld.GetFldToStr(iBelongToDKBHFldNo));
                        recNew.SetFldFromStr(iSaveCodeFldNo, "0");
                        recNew.SetFldFromStr(iBoundaryTypeFldNo, "0");
                        recNew.SetFldFromStr(iToStateIDFldNo,"100000000");
                        recNew.SetFldFromStr(iDistributionCodeFldNo, strParcelCode);                        
                        sfOutCls.Append(pIGeometry, recNew, null);
                    }
                    sfOutCls.EndBatch();
                    recNew.Dispose();
                    rs1.Dispose();
                    // Runs only after EndBatch, once all features have been appended.
                    BaseClsOper.UpdateDefValueOfCls(sfOutCls);
                }
                qd1.Dispose();
                // Success is reported whenever SP_Dissolve returns true, including when the
                // temporary class yields no cursor and nothing is written.
                Environment.SetEnvironmentVariable("合并结果", "合并成功");                
            }
            else
            {
                Environment.SetEnvironmentVariable("合并结果", "合并失败");
            }
            BaseClsOper.bridadorFreeTempCls(sfTempDissolvedCls, tempStatusDB);
            if (objIdLstTemp != null)
            {
                objIdLstTemp.Dispose();
            }
            if (opDissolve != null)
            {
                opDissolve.Dispose();
            }
            qd.Dispose();
            // The input cursor is detached before it is disposed.
            rs.Detach();
            rs.Dispose();
            if (spatialAnalysis != null)
            {
                spatialAnalysis.Dispose();
            }
            
            //关闭输入输出类
            if (sfCls != null)
            {
                sfCls.Close();
            }
            if (sfOutCls != null)
            {
                sfOutCls.Close();
            }
        }
        

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSelAll_Click(object sender, EventArgs e)
        {
            // DataRowCount counts rows in the view; GetDataRow maps each one to its DataRow, so
            // the flags change in m_dt itself.
            int iDRCount = gridViewFld.DataRowCount;
            if (iDRCount <= 0)
            {
                return;
            }
            for (int i = 0; i < iDRCount; i++)
            {
                gridViewFld.GetDataRow(i)["设置为相等条件"] = true;
            }

        }

        private void btnDisSel_Click(object sender, EventArgs e)
        {
            int iDRCount = gridViewFld.DataRowCount;
            if (iDRCount <= 0)
            {
                return;
            }
            for (int i = 0; i < iDRCount; i++)
            {
                // Inverts each row's flag.
                if (!Convert.ToBoolean(gridViewFld.GetDataRow(i)["设置为相等条件"]))
                {
                    gridViewFld.GetDataRow(i)["设置为相等条件"] = true;
                }
                else
                {
                    gridViewFld.GetDataRow(i)["设置为相等条件"] = false;
                }
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            int iDRCount = gridViewFld.DataRowCount;
            if (iDRCount <= 0)
            {
                return;
            }
            for (int i = 0; i < iDRCount; i++)
            {
                gridViewFld.GetDataRow(i)["设置为相等条件"] = false;
            }
        }

        private void combLyrName_SelectedValueChanged(object sender, EventArgs e)
        {
            //清空之前的数据
            gridCtrlFld.DataSource = null;
            // Only the rows are cleared; the two columns added in Load stay.
            m_dt.Rows.Clear();

            // With an empty selection or a missing class, the grid stays unbound and the table
            // stays empty.
            SFeatureCls sfCls = BaseMapOper.bridadorMapGetsfcls(m_map, combLyrName.Text, true);
            if (sfCls == null)
            {
                return;
            }
            Fields modifyFlds = sfCls.Fields;
            if (modifyFlds == null)
            {
                return;
            }
            int iResultFldsCount = modifyFlds.Count;
            for (int i = 0; i < iResultFldsCount; i++)
            {
                string sFldName = modifyFlds[i].FieldName;
                // These fields are skipped and never offered as equality conditions.
                if (sFldName == "mpArea" || sFldName == "mpPerimeter" || sFldName=="mpLayer")
                {
                    continue;
                }

                DataRow dr = m_dt.NewRow();
                // These three fields start out ticked; all other fields start unticked.
                if (sFldName == "权属性质" || sFldName == "座落单位代码" || sFldName == "权属单位代码")
                {
                    dr["设置为相等条件"] = true;
                }
                else
                {
                    dr["设置为相等条件"] = false;
                }
                dr["字段名称"] = modifyFlds[i].FieldName;
                m_dt.Rows.Add(dr);
            }
            gridCtrlFld.DataSource = m_dt;
            // Column options are set after binding, because rebinding makes the grid create its
            // columns from m_dt again. The name column becomes read-only.
            gridViewFld.Columns[0].OptionsColumn.AllowMove = false;
            gridViewFld.Columns[1].OptionsColumn.AllowEdit = false;
            gridViewFld.Columns[1].OptionsColumn.AllowMove = false;
            gridViewFld.Columns[0].MinWidth = 60;
            gridViewFld.BestFitColumns();
        }

        private void btnSave_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            GDBSaveFileDialog saveFile = new GDBSaveFileDialog();
            saveFile.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            saveFile.Title = "请选择结果的保存路径";
            if (DialogResult.OK == saveFile.ShowDialog())
            {
                // The output path lives only in this editor's text; the designer disables typing
                // in it, so this dialog is the only way to set it.
                this.btnSave.Text = saveFile.FileName;
            }
        }
    }
}
