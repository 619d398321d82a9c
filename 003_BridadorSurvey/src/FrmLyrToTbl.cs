/*
 * Lets the user pick feature layers from the current map and export each one to an Excel file
 * through a FastReport template. On load, the form reads the current map and chooses the output
 * folder by work mode. It takes the first non-null 行政区代码 value from the 行政区 layer and then fills
 * the grid with one checkbox row per feature layer. The select buttons only flip the boolean 选择
 * column. Export gathers the checked names into m_lstMapLyrName and hands CreateTbl, as a thread,
 * to a FormProgress dialog; CreateTbl then reads that list together with m_map and
 * m_strDocDirPath.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoMap;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    public partial class FrmLyrToTbl : HelpBaseForm
    {
        public FrmLyrToTbl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当前地图
        /// </summary>
        private Map m_map = null;
        /// <summary>
        /// 单元目录结构
        /// </summary>
        private string m_strDocDirPath = "";
        /// <summary>
        /// 行政区代码
        /// </summary>
        private string m_strCode = "";
        /// <summary>
        /// 行政区名称
        /// </summary>
        private string m_strName = "";
        /// <summary>
        /// 数据表
        /// </summary>
        private DataTable m_dt = new DataTable();
        /// <summary>
        /// 图层名称列表
        /// </summary>
        private List<string> m_lstMapLyrName = new List<string>();

        /// <summary>
        /// If no map is open, this returns before the two columns are created, so the grid stays
        /// empty and the select buttons have no rows to act on.
        /// </summary>
        private void FrmLyrToTbl_Load(object sender, EventArgs e)
        {
            m_map = (Map)BaseGlobalOper.bridadorGetCurMap(null);
            if (null == m_map)
            { return; }

            this.gridViewLyr.OptionsView.ShowGroupPanel = false;//不显示分组面板 

            //加载路径
            if (BridadorDocOperator.CurViewDataType == ViewDataType.EnTryBaseDataMode) //辖区版工作模式
            {
                // If the work mode matches neither branch, m_strDocDirPath stays empty, and export
                // will ask for a folder until the user picks one.
                m_strDocDirPath = BaseGlobalOper.bridadorGetCurDocumetPath(null);
            }
            else if (BridadorDocOperator.CurViewDataType == ViewDataType.EnCountryBaseDataMode) //国家版工作模式
            {
                m_strDocDirPath = Bridador.BaseSurvey.AchieveCatalog.CurAchieveCatalogPath;
            }
            this.btnDirPath.Text = m_strDocDirPath;

            //创建表结构：“选择”、“图层名”
            this.m_dt.Columns.Add("选择", typeof(System.Boolean));
            // The column order matters: InitializeGrid configures Columns[0] as the checkbox and
            // Columns[1] as the read-only name by index.
            this.m_dt.Columns.Add("图层", typeof(System.String));

            // Each failure below returns before InitializeGrid, so a bad 行政区 layer leaves the
            // layer list empty and nothing can be exported.
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            object objXZContent = GetFirstValueNotNull(sfcls, "行政区代码");
            if (null == objXZContent)
            {
                XtraMessageBox.Show("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
                return;
            }
            string XzContent = objXZContent.ToString();
            // A code such as "420102001" passes this check, and only its first six characters,
            // "420102", are kept.
            if (XzContent.Length < 6)
            {
                XtraMessageBox.Show("行政区图层包含有行政区代码长度小于6的属性值，请检查！");
                return;
            }
            this.m_strCode = XzContent.Substring(0, 6);
            CBaseRegionIndex index = new CBaseRegionIndex(BaseGlobalOper.bridadorGetCurConnectionStr(null));
            this.m_strName = index.GetNameByCode(this.m_strCode);
            //生成信息
            InitializeGrid();
        }

        /// <summary>
        /// 加载Grid数据
        /// </summary>
        private void InitializeGrid()
        {
            // Adds one row per feature layer, in the order the map returns them, and binds the
            // table to the grid afterwards so the columns exist for the settings below.
            List<MapLayer> mapLyrList = new List<MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(this.m_map, LayerType.EnFeatureLayerType, ref mapLyrList);
            if (null == mapLyrList) return;
            int count = mapLyrList.Count;
            if (count <= 0) return;
            for (int i = 0; i < count; i++)
            {
                DataRow dr = this.m_dt.NewRow();
                // Only the two record-table layers start checked; every other layer starts
                // unchecked.
                if (mapLyrList[i].Name != "国土调查记录表" && mapLyrList[i].Name != "国家内业提取图斑信息记录表")
                {
                    dr["选择"] = false;
                }
                else
                {
                    dr["选择"] = true;
                }
                dr["图层"] = mapLyrList[i].Name;
                this.m_dt.Rows.Add(dr);
            }

            //处理数据
            this.gridViewLyr.OptionsMenu.EnableColumnMenu = false;
            this.gridViewLyr.OptionsCustomization.AllowSort = false;
            this.gridCtrlLyr.DataSource = this.m_dt;
            // Indexes 0 and 1 refer to 选择 and 图层 because of the order in which the columns were
            // added during Load.
            this.gridViewLyr.Columns[0].OptionsColumn.AllowMove = false;
            this.gridViewLyr.Columns[1].OptionsColumn.AllowEdit = false;
            this.gridViewLyr.Columns[1].OptionsColumn.AllowMove = false;
            this.gridViewLyr.Columns[0].MinWidth = 40;
            this.gridViewLyr.Columns[0].MaxWidth = 40;
            this.gridViewLyr.BestFitColumns();
            
        }

        #region 空间数据操作

        /// <summary>
        /// 选择文件夹
        /// </summary>
        private void btnDirPath_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // On cancel, both the shown path and m_strDocDirPath keep their old values. On OK,
            // they are updated together, so the export and the explorer window use the chosen
            // folder.
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.btnDirPath.Text = folderDlg.SelectedPath;
                this.m_strDocDirPath = this.btnDirPath.Text;
            }
        }

        /// <summary>
        /// 获取某字段第一个不为空值的属性值
        /// </summary>
        /// <param name="iBasCls"></param>
        /// <param name="strFldName"></param>
        /// <returns></returns>
        private object GetFirstValueNotNull(IBasCls iBasCls, string strFldName)
        {
            // Returns null when the class is null, has an unsupported type, lacks the field,
            // cannot be queried, or holds only null values in that field.
            if (null == iBasCls)
            {
                return null;
            }
            int iFldNo = -1;
            MapGIS.GeoObjects.Att.Record pAttRcd = null;
            object varValue = null;
            //设置查询条件
            QueryDef pQryDef = new QueryDef();
            pQryDef.CursorType = SetCursorType.EnWriteCursor;
            RecordSet pRcdSet = null;

            if (iBasCls.ClsType == XClsType.EnSFeatureCls)//矢量数据集
            {
                SFeatureCls sfcls = iBasCls as SFeatureCls;
                iFldNo = BaseFldOper.bridadorGetFieldNo(sfcls, strFldName, false);
                if (null != sfcls)
                {
                    pRcdSet = sfcls.Select(pQryDef);
                }
            }
            else if (iBasCls.ClsType == XClsType.EnObjectCls)//属性表
            {
                ObjectCls ocls = iBasCls as ObjectCls;
                iFldNo = BaseFldOper.bridadorGetFieldNo(ocls, strFldName, false);
                if (null != ocls)
                {
                    pRcdSet = ocls.Select(pQryDef);
                }
            }
            else //不支持其他数据集类型
            {
                return null;
            }
            if (null == pRcdSet || iFldNo < 0) return null;

            //读取所有属性
            for (bool bMore = pRcdSet.MoveFirst(); bMore && !pRcdSet.IsBOF && !pRcdSet.IsEOF; bMore = pRcdSet.MoveNext())
            {
                pAttRcd = pRcdSet.Att;
                if (null != pAttRcd)
                {
                    varValue = pAttRcd.get_FldVal(iFldNo);
                    // Breaking here keeps the first non-null value. If every value is null,
                    // varValue is null after the last record.
                    if (null != varValue)
                    {
                        break ;
                    }
                }
            }

            return varValue;
        }

        #endregion

        private void btnSelAll_Click(object sender, EventArgs e)
        {
            // DataRowCount and GetDataRow work on the grid's rows, and each change writes straight
            // into m_dt.
            int rowCount = this.gridViewLyr.DataRowCount;
            for (int i = 0; i < rowCount; i++)
            {
                this.gridViewLyr.GetDataRow(i)["选择"] = true;
            }
        }

        private void btnDisSel_Click(object sender, EventArgs e)
        {
            int rowCount = this.gridViewLyr.DataRowCount;
            for (int i = 0; i < rowCount; i++)
            {
                // Each row's 选择 value was set to true or false when the grid was built, so
                // Convert.ToBoolean always receives a boolean here.
                if (!Convert.ToBoolean(this.gridViewLyr.GetDataRow(i)["选择"]))
                {
                    this.gridViewLyr.GetDataRow(i)["选择"] = true;
                }
                else
                {
                    this.gridViewLyr.GetDataRow(i)["选择"] = false;
                }
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            int rowCount = this.gridViewLyr.DataRowCount;
            for (int i = 0; i < rowCount; i++)
            {
                this.gridViewLyr.GetDataRow(i)["选择"] = false;
            }
        }

        private void btnOutPut_Click(object sender, EventArgs e)
        {
            // Clearing the list first stops a second export from repeating layers chosen in an
            // earlier one.
            this.m_lstMapLyrName.Clear();
            //判断输出路径是否为空
            if (string.IsNullOrWhiteSpace(this.btnDirPath.Text))
            {
                XtraMessageBox.Show("请选择保存路径！");
                return;
            }
            //获取已选择图层的图层名
            int rowCount = this.gridViewLyr.DataRowCount;
            for (int i = 0; i < rowCount; i++)
            {
                if (Convert.ToBoolean(this.gridViewLyr.GetDataRow(i)["选择"]))
                {
                    this.m_lstMapLyrName.Add(this.gridViewLyr.GetDataRow(i)["图层"].ToString());
                }
            }
            //判断是都有输出图层
            if (this.m_lstMapLyrName.Count <= 0)
            {
                XtraMessageBox.Show("请选择图层！");
                return;
            }

            // ShowDialog blocks until the progress form closes. The completion prompt appears
            // afterwards even when some layers were skipped or failed and only left a debug log
            // entry.
            Thread threadLyrFldName = new Thread(new ParameterizedThreadStart(CreateTbl));
            FormProgress f = new FormProgress("生成属性表格", threadLyrFldName, null, false);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成属性表格...");
            f.ShowDialog();
            if (XtraMessageBox.Show("生成完成，是否浏览目录？", "提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                System.Diagnostics.Process.Start("explorer.exe", this.m_strDocDirPath);
            }
        }

        /// <summary>
        /// Runs on the worker thread. The objt argument is not used; everything comes from
        /// m_lstMapLyrName, m_map and m_strDocDirPath.
        /// </summary>
        private void CreateTbl(object objt)
        {
            int iLyrCount = this.m_lstMapLyrName.Count;
            if (iLyrCount <= 0) return;

            // For the layer 国土调查记录表, the template read is
            // <config>\_secondfun_\Template\国土调查记录表.frx and the output written is
            // <folder>\国土调查记录表.xlsx.
            string strTempFilePath = BaseOperate.GetMainConfigPath() + "\\_secondfun_\\Template";
            string strFilePath = "";
            for (int i = 0; i < iLyrCount; i++)
            {
                string strMapLyrName = this.m_lstMapLyrName[i];
                MapGIS.GeoMap.MapLayer pLayer = BaseMapOper.bridadorMapGetLayer(this.m_map, strMapLyrName, true);
                // Layers that cannot be found, are not simple feature classes, or give no data are
                // skipped silently.
                if (null == pLayer) continue;
                if (pLayer.ClsType != MapGIS.GeoDataBase.XClsType.EnSFeatureCls) continue;
                SFeatureCls sfc = pLayer.GetData() as SFeatureCls;
                if (null == sfc) continue;

                DataTable pTable = BaseClsOper.bridadorClsToDataTable(sfc, null, null, true);
                // A layer with no rows produces no file.
                if (null != pTable && pTable.Rows.Count > 0)
                {
                    //克隆表
                    DataTable pTempDTable = new DataTable();
                    int iFieldCount = pTable.Columns.Count;
                    int iRowCount = pTable.Rows.Count;
                    for (int r = 0; r < iFieldCount; r++)
                    { pTempDTable.Columns.Add(pTable.Columns[r].ColumnName, pTable.Columns[r].DataType); }
                    
                    for (int r = 0; r < iRowCount; r++)
                    {
                        DataRow srcDr = pTempDTable.NewRow();
                        for (int c = 0; c < iFieldCount; c++)
                        { srcDr[c] = pTable.Rows[r][c]; }
                        pTempDTable.Rows.Add(srcDr);
                    }
                    //导出表格
                    FastReport.EnvironmentSettings fastSettings = new FastReport.EnvironmentSettings();
                    // The Chinese locale is loaded again for every exported layer, from the
                    // Localization folder under the main config path.
                    FastReport.Utils.Res.LocaleFolder = BaseOperate.GetMainConfigPath() + "\\Localization";
                    FastReport.Utils.Res.LoadLocale(FastReport.Utils.Res.LocaleFolder + "\\Chinese (Simplified).frl");
                    FastReport.Report report = new FastReport.Report();
                    fastSettings.ReportSettings.ShowProgress = false;
                    report.PrintSettings.ShowDialog = false;
                    try
                    {
                        // The report sees the registered data source under this table name, so
                        // every template has to bind to "table".
                        pTempDTable.TableName = "table";
                        string strTempFile = string.Format("{0}\\{1}.frx", strTempFilePath, strMapLyrName);
                        // When a layer has no template of its own, it gets only a debug message
                        // and no Excel file.
                        if (System.IO.File.Exists(strTempFile))
                        {
                            strFilePath = string.Format("{0}\\{1}.xlsx", m_strDocDirPath, strMapLyrName);
                            report.Load(strTempFile);
                            DataSet ds = new DataSet();
                            ds.Tables.Add(pTempDTable);
                            report.RegisterData(ds);
                            report.Prepare();
                            FastReport.Export.ExportBase plugin = new FastReport.Export.OoXML.Excel2007Export();
                            report.Export(plugin, strFilePath);
                        }
                        else
                        {
                            DebugTool.yDebugStr(string.Format("缺少模板：{0}", strTempFile));
                        }
                    }
                    catch (SystemException ex)
                    {
                        DebugTool.yDebugStrTime(ex.Message);
                    }
                    finally
                    {
                        report.Dispose();
                    }
                }
            }
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

    }
}
