/*
 * Runs a six-step data import: a grid lists each step's name, a hidden parameter cell and a
 * status, and the run button executes the steps in order. Each row goes to 进行中 before its step
 * runs and to 完成 after it. On Load the step table is built, and the third step's name can be
 * replaced from an XML file; that name then decides which code-upgrade form the third step uses. A
 * button editor in the grid opens the dialog for the focused step. The form instances shown as
 * dialogs are the same ones called during the run, and the import dialog's result must be OK
 * before the run starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Bridador.BaseOper;
using DevExpress.XtraEditors;
using Bridador.ToolOper;
using Bridador.BaseGisOper;
using Bridador.DcMainUI;
using Bridador.BaseDC;
using System.IO;
using System.Xml;
using Bridador.BaseSurvey;

namespace Bridador.Survey
{
    public partial class FrmNewPrj : HelpBaseForm
    {
        /// <summary>
        /// Backs the grid with one row per step and columns for name, parameter and status; the
        /// handlers address each step by its row index, 0 to 5.
        /// </summary>
        DataTable m_dtStep = null;


        /// <summary>
        /// Created once with the form and reused: this same instance is shown as the import dialog
        /// and later called by btnUpdate_Click to do the import.
        /// </summary>
        FrmImportData2 _frmImportData = new FrmImportData2(false, null);
        /// <summary>
        /// Result of the last import dialog. It starts as Cancel, so the run is refused until that
        /// dialog has closed with OK, and each new showing overwrites it.
        /// </summary>
        DialogResult _dlgResultImport = DialogResult.Cancel;

        /// <summary>
        /// Two alternative third-step forms; the text of the third row's name decides which one is
        /// shown or run.
        /// </summary>
        FrmUpdateXhDlbm _frmUpdateXhDlbm = new FrmUpdateXhDlbm(false, false);
        FrmUpdateDlbm _frmUpdateDlbm = new FrmUpdateDlbm(false);

        /// <summary>
        /// 选择按钮
        /// </summary>
        DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit m_repositoryItemButtonEditParm = null;

        /// <summary>
        /// Path of the configuration file read in InitializeGrid; it stays empty until then.
        /// </summary>
        string m_xmlPath = "";

        /// <summary>
        /// Sixth-step legend form. Either the grid button or the run builds it when it is still
        /// null, then both reuse it, so its layer list is gathered only once.
        /// </summary>
        FormModifyClsInfoByLegendLyr _form = null;

        public FrmNewPrj()
        {
            InitializeComponent();
        }

        /// <summary>
        /// form的Load函数，初始化步骤列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmNewPrj_Load(object sender, EventArgs e)
        {
            gridViewLyr.OptionsView.ShowGroupPanel = false;

            InitializeGrid();
         }

        /// <summary>
        /// Builds and binds the step table, configures the generated grid columns and adds the six
        /// step rows, each starting at 未开始.
        /// </summary>
        void InitializeGrid()
        {
            m_dtStep = new DataTable();

            m_dtStep.Columns.Add("步骤名称", typeof(string));
            // No type is given, so DataTable makes this a string column too.
            m_dtStep.Columns.Add("参数");
            m_dtStep.Columns.Add("状态", typeof(string));

            // Binding generates the grid columns in the order they were added above, which lets
            // the code below address them as Columns[0] to Columns[2].
            gridCtrlLyr.DataSource = m_dtStep;

            gridViewLyr.Columns[0].OptionsColumn.AllowMove = false;
            gridViewLyr.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridViewLyr.Columns[0].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;

            // Button editor for the parameter column; its text part is disabled, so the cell can
            // only be used through its button.
            m_repositoryItemButtonEditParm = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            m_repositoryItemButtonEditParm.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            m_repositoryItemButtonEditParm.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(repositoryItemButtonEdit_ButtonClick);
            gridViewLyr.Columns[1].OptionsColumn.AllowMove = false;
            gridViewLyr.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridViewLyr.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            // The parameter column is hidden in the grid, although the button editor is still
            // attached to it when focus changes.
            gridViewLyr.Columns[1].Visible = false;

            gridViewLyr.Columns[2].OptionsColumn.AllowMove = false;
            gridViewLyr.Columns[2].OptionsColumn.AllowEdit = false;
            gridViewLyr.Columns[2].OptionsColumn.ReadOnly = true;
            gridViewLyr.Columns[2].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridViewLyr.Columns[2].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            // Sorting is turned off so grid row handles keep the table's row order, which the
            // switch in repositoryItemButtonEdit_ButtonClick depends on.
            gridViewLyr.OptionsCustomization.AllowSort = false;
            gridViewLyr.OptionsMenu.EnableColumnMenu = false;

            DataRow dr1 = m_dtStep.NewRow();
            dr1["步骤名称"] = "第一步：数据导入";
            dr1["参数"] = "";
            dr1["状态"] = "未开始";

            DataRow dr2 = m_dtStep.NewRow();
            dr2["步骤名称"] = "第二步：数据结构升级";
            dr2["参数"] = "";
            dr2["状态"] = "未开始";

            DataRow dr3 = m_dtStep.NewRow();
            dr3["步骤名称"] = "第三步：地类编码升级";
            dr3["参数"] = "";
            dr3["状态"] = "未开始";

            //读取配置文件确认编码升级方式，备选方式：地类编码升级、细化地类编码升级
            m_xmlPath = Bridador.BaseOper.BaseCfgOper.BridadorGetSubMainDirPath() + "\\一键数据导入.xml";
            // If the file is missing or fails to load, the default name stays. For example, a step
            // node with tStepID 3 and tStepName 第三步：细化地类编码升级 switches the third step to the
            // detailed code-upgrade form.
            if (System.IO.File.Exists(m_xmlPath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                try
                {
                    xmlDoc.Load(m_xmlPath);
                    XmlNode node = xmlDoc.SelectSingleNode("Root/step[@tStepID='3']");
                    if (node != null)
                    {
                        // A missing tStepName attribute throws here; the empty catch swallows it
                        // and the default name is kept.
                        dr3["步骤名称"] = node.Attributes["tStepName"].Value;
                    }
                }
                catch
                { }
            }

            DataRow dr4 = m_dtStep.NewRow();
            dr4["步骤名称"] = "第四步：扣除地类系数升级";
            dr4["参数"] = "";
            dr4["状态"] = "未开始";

            DataRow dr5 = m_dtStep.NewRow();
            dr5["步骤名称"] = "第五步：耕地类型升级";
            dr5["参数"] = "";
            dr5["状态"] = "未开始";

            DataRow dr6 = m_dtStep.NewRow();
            dr6["步骤名称"] = "第六步：图例统改参数";
            dr6["参数"] = "";
            dr6["状态"] = "未开始";

            // The order rows are added in sets the indices 0 to 5 that btnUpdate_Click uses for
            // its status updates.
            m_dtStep.Rows.Add(dr1);
            m_dtStep.Rows.Add(dr2);
            m_dtStep.Rows.Add(dr3);
            m_dtStep.Rows.Add(dr4);
            m_dtStep.Rows.Add(dr5);
            m_dtStep.Rows.Add(dr6);
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // Only the result is kept; btnUpdate_Click checks it before it starts.
            _dlgResultImport = _frmImportData.ShowDialog();
        }

        /// <summary>
        /// 打开步骤参数设置窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void repositoryItemButtonEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Turns the focused data-source index into a row handle; with sorting off these match,
            // so case 0 is the first step and case 5 the sixth.
            int insetRow = gridViewLyr.GetRowHandle(gridViewLyr.GetFocusedDataSourceRowIndex());

            switch (insetRow)
            {
                case 0:
                    _dlgResultImport = _frmImportData.ShowDialog();
                    break;
                case 1:
                    break;
                case 2:
                    {

                        // Exact text match: a name from the XML that matches neither string opens
                        // no dialog.
                        string sName = m_dtStep.Rows[2]["步骤名称"].ToString();

                        //地类编码升级
                        if (sName == "第三步：地类编码升级")
                        {
                            _frmUpdateDlbm.ShowDialog();
                        }
                        //细化地类编码升级
                        else if (sName == "第三步：细化地类编码升级")
                        {
                            _frmUpdateXhDlbm.ShowDialog();
                        }
                    }
                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 5:

                    // Without a current map, or with no point, line or region layers, _form stays
                    // null and nothing opens. If layers exist but none has both a legend layer
                    // file and a unique field, the form is still built with an empty list.
                    if (_form == null)
                    {
                        MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
                        if (map != null)
                        {
                            List<MapGIS.GeoMap.MapLayer> lyrs = BaseMapOper.bridadorMapGetPntLinRegMapLayer(map);
                            if (lyrs != null && lyrs.Count > 0)
                            {
                                BindingList<ClsInfoModifyTask> bindlayers = new BindingList<ClsInfoModifyTask>();
                                foreach (var item in lyrs)
                                {
                                    ClsInfoModifyTask layer = new ClsInfoModifyTask(item);
                                    if (!string.IsNullOrEmpty(layer.LegendLayerFile) && !string.IsNullOrEmpty(layer.UniqueField))
                                    {
                                        bindlayers.Add(layer);
                                    }
                                }
                                _form = new FormModifyClsInfoByLegendLyr(bindlayers,false,false,false);
                                // This flag is set only on this path. If btnUpdate_Click builds
                                // the form first, the flag is left unset.
                                _form.bBatchUpdateInfo = true;
                            }
                        }
                    }
                    if (_form != null)
                    {
                        _form.ShowDialog();
                    }
                    break;
                default:
                    break;
            }
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // Stops the run unless the last import dialog closed with OK.
            if (_dlgResultImport != DialogResult.OK)
            {
                XtraMessageBox.Show("请先选择需要导入的数据！", "提示");
                return;
            }

            DebugTool.yDebugStrTime("第一步：数据导入...");
            // Steps run one after another on the UI thread, and no step's outcome is checked, so
            // 完成 follows any call that returns without throwing.
            m_dtStep.Rows[0]["状态"] = "进行中";
            _frmImportData.ImportDate(true, "第一步：数据导入");
            m_dtStep.Rows[0]["状态"] = "完成";

            DebugTool.yDebugStrTime("第二步：数据结构升级...");
            m_dtStep.Rows[1]["状态"] = "进行中";
            FormPropertyConnection frm = new FormPropertyConnection(null,false);            
            // The connection dialog is modal, and DataProImport runs after it whatever the dialog
            // returns.
            frm.ShowDialog();
            frm.DataProImport("第二步：数据结构升级");
            m_dtStep.Rows[1]["状态"] = "完成";

            m_dtStep.Rows[2]["状态"] = "进行中";
            // Same name test as the grid button. If the name matches neither branch, no upgrade
            // runs, but the row is still marked 完成.
            string sName = m_dtStep.Rows[2]["步骤名称"].ToString();

            //地类编码升级
            if (sName == "第三步：地类编码升级")
            {
                DebugTool.yDebugStrTime("第三步：地类编码升级...");
                _frmUpdateDlbm.UpdateDlbmByName("第三步：地类编码升级");
            }
            //细化地类编码升级
            else if (sName == "第三步：细化地类编码升级")
            {
                DebugTool.yDebugStrTime("第三步：细化地类编码升级...");
                _frmUpdateXhDlbm.UpdateDlbmByName("第三步：细化地类编码升级");
            }
            m_dtStep.Rows[2]["状态"] = "完成";

            DebugTool.yDebugStrTime("第四步：扣除地类系数升级...");
            m_dtStep.Rows[3]["状态"] = "进行中";
            DLTBFactorCalcForm.fz_kcdlxs("第四步：扣除地类系数升级...");
            m_dtStep.Rows[3]["状态"] = "完成";

            DebugTool.yDebugStrTime("第五步：耕地类型升级...");
            m_dtStep.Rows[4]["状态"] = "进行中";
            FrmUpdateGdlx.fz_gdlx("第五步：耕地类型升级...");
            m_dtStep.Rows[4]["状态"] = "完成";

            m_dtStep.Rows[5]["状态"] = "进行中";
            // Builds the legend form the same way as the grid button, but only if it has not
            // already been built there.
            if (_form == null)
            {
                MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
                if (map != null)
                {
                    List<MapGIS.GeoMap.MapLayer> lyrs = BaseMapOper.bridadorMapGetPntLinRegMapLayer(map);
                    if (lyrs != null && lyrs.Count > 0)
                    {
                        BindingList<ClsInfoModifyTask> bindlayers = new BindingList<ClsInfoModifyTask>();
                        foreach (var item in lyrs)
                        {
                            ClsInfoModifyTask layer = new ClsInfoModifyTask(item);
                            if (!string.IsNullOrEmpty(layer.LegendLayerFile) && !string.IsNullOrEmpty(layer.UniqueField))
                            {
                                bindlayers.Add(layer);
                            }
                        }

                        _form = new FormModifyClsInfoByLegendLyr(bindlayers,false,false,false);
                    }
                }
            }
            // If no form could be built, the sixth row stays at 进行中 and the completion message is
            // still shown.
            if (_form != null)
            {
                m_dtStep.Rows[5]["状态"] = "进行中";
                DebugTool.yDebugStrTime("第六步：图例统改参数");
                _form.LegendLyr("第六步：图例统改参数");
                m_dtStep.Rows[5]["状态"] = "完成";
            }
            XtraMessageBox.Show("数据导入完成！");
        }

        private void gridViewLyr_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            int iRow = gridViewLyr.FocusedRowHandle;

            gridViewLyr.Columns[0].OptionsColumn.AllowEdit = false;
            gridViewLyr.Columns[0].ColumnEdit = null;

            // Column 1 gets the button editor on every row; editing is turned off only on handle
            // 1, the second step, whose case does nothing.
            if (iRow == 1)
            {
                gridViewLyr.Columns[1].OptionsColumn.AllowEdit = false;
                gridViewLyr.Columns[1].ColumnEdit = m_repositoryItemButtonEditParm;
            }
            else
            {
                gridViewLyr.Columns[1].OptionsColumn.AllowEdit = true;
                gridViewLyr.Columns[1].ColumnEdit = m_repositoryItemButtonEditParm;
            }
        }
    }
}
