/*
 * A two-page wizard that builds map sheets for a chosen simple feature class and saves them. The
 * constructor presets the layer and fills the scale list. Next on the config page opens the class
 * at m_StrURL, asks before going on when its spatial reference name differs from the current
 * document's, and runs RefreshTreeList on a separate thread behind a progress dialog. That method
 * gathers standard sheets for each checked scale plus rectangular sheets, merges them, and
 * marshals the list to SetDataSource for the tree list. Finish inserts the listed sheets into a
 * table, and bClose decides whether the next close attempt is let through.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Nodes;
using MapGIS.UI.Controls;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.SpatialRef;
using Bridador.BaseOper;
using Bridador.ToolOper;
using Bridador.BaseRightManage;
using Bridador.BaseArcFileGDB;
using Bridador.BaseOneMap;
using Bridador.BaseSurvey;
using Bridador.BaseMapOut;
using Bridador.BaseGisOper;
using Bridador.BaseStat;
using Bridador.BaseDC;

using Bridador.BaseClrCls;
using Bridador.MGBaseSurvey;
using Bridador.Analysis;
using Bridador.StatEngine;
using Bridador.DcMainUI;
using Bridador.ServerDebugOper; 
using DevExpress.XtraDataLayout;  
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid;

namespace Bridador.Survey
{
    /// <summary>
    /// 图幅生成UI
    /// </summary>
    public partial class FormCreatMapSheep : XtraForm
    {
        /// <summary>
        /// Sets up the layer choice, the event wiring and the standard-scale list before the form
        /// is shown.
        /// </summary>
        public FormCreatMapSheep()
        {
            InitializeComponent();

            // 默认为当前地图文档
            MapGIS.GeoMap.Document doc = BaseGlobalOper.bridadorGetCurDocumet(null);
            layerSelectComboBox.Document = doc;

            // When the current map has a class named 行政区, it becomes the default layer and its URL
            // is kept, so Next can use it without a combo selection.
            MapGIS.GeoDataBase.SFeatureCls sfcls = BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            if (sfcls != null)
            {
                layerSelectComboBox.Text = "行政区";
                m_StrURL = sfcls.URL;
            }
            this.textDisX.TextChanged += new EventHandler(textDisX_TextChanged);
            checkSheetRect.CheckedChanged += new EventHandler(checkSheet_CheckedChanged);
            checkSheepStand.CheckedChanged += new EventHandler(checkSheet_CheckedChanged);
            radioScaleSelect.SelectedIndexChanged += new EventHandler(radioScaleSelect_SelectedIndexChanged);

            wizardControl1.FinishClick += new System.ComponentModel.CancelEventHandler(this.wizardControl_FinishClick);
            this.FormClosing += new FormClosingEventHandler(FormMapSheet_FormClosing);

            // Called before the scale list is filled, so the table checks it makes have run before
            // the form is used.
            MapSheetTool.CheckBreadthIndexTable();

            checkedComboBoxEditScale.Properties.Items.Clear();
            CScale Scal = new CScale();
            // When the scale table opens, items come from its rows and only code 'H' starts
            // checked; otherwise a fixed list from 'A' to 'K' is used with 'G' checked.
            if (Scal.m_bOpen)
            {
                DataRow[] drs = Scal.GetDataRow("1=1", false);
                if (drs != null && drs.Length > 0)
                {
                    int len = drs.Length;
                    for (int i = 0; i < len; i++)
                    {
                        // Rows with an empty 代码 or a null 代码名称 are skipped; the empty check also
                        // keeps the [0] index below from failing.
                        if (drs[i]["代码"] != null && !string.IsNullOrEmpty(drs[i]["代码"].ToString()) && drs[i]["代码名称"] != null)
                        {
                            // Only the first character of the code is used, so a code "H01" gives
                            // 'H' and the item starts checked.
                            char scaleCode = drs[i]["代码"].ToString().ToCharArray()[0];
                            if (scaleCode == 'H')
                            {
                                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo(scaleCode, drs[i]["代码名称"].ToString()), true);
                            }
                            else
                            {
                                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo(scaleCode, drs[i]["代码名称"].ToString()));
                            }
                        }
                    }
                }
            }
            else
            {
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('K', "    1:500"));
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('J', "   1:1000"));
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('I', "   1:2500"));
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('H', "   1:5000"));
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('G', "  1:10000"), true);
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('F', "  1:25000"));
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('E', "  1:50000"));
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('D', " 1:100000"));
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('C', " 1:250000"));
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('B', " 1:500000"));
                checkedComboBoxEditScale.Properties.Items.Add(new ScaleInfo('A', "1:1000000"));
            }
            // Runs on both branches, so the table is closed whether or not it opened.
            Scal.Close();
        }

        #region 属性
        /// <summary>
        /// Read and reset by FormClosing: false cancels exactly one close attempt and then goes
        /// back to true.
        /// </summary>
        private bool bClose = true;

        /// <summary>
        /// URL of the feature class that Next checks and RefreshTreeList opens; it stays null if no
        /// 行政区 class was found and the combo text is still 行政区.
        /// </summary>
        private string m_StrURL = null;
        #endregion

        #region 事件

        private void FormMapSheet_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Resetting right after use means a cancelled close only blocks once.
            e.Cancel = !bClose;
            bClose = true;
        }

        private void wizardControl_FinishClick(object sender, EventArgs e)
        {
            // On a successful insert, Close runs while bClose is still true, so the form closes;
            // in every other case bClose is set to false below and the next close attempt is
            // cancelled, keeping the wizard open.
            if (this.treeListMapSheet.DataSource != null)
            {
                if (MapSheetTool.InsertMapSheetToTbl(this.treeListMapSheet.DataSource as MapSheetObjects) > 0)
                {
                    XtraMessageBox.Show("创建成功!");
                    this.Close();
                }
            }
            else
            {
                XtraMessageBox.Show("列表为空!");
            }
            bClose = false;
        }

        private void checkSheet_CheckedChanged(object sender, EventArgs e)
        {
            // Each panel follows its own check box, so both kinds of sheet can be on at once.
            panelStand.Enabled = checkSheepStand.Checked;
            panelRect.Enabled = checkSheetRect.Checked;
        }

        private void radioScaleSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Height is width times 1.0 for the 5:5 item (index 0) or 0.8 for 5:4, e.g. 250
                // with 5:4 gives "200" and 251 gives "200.8". Empty or overflowing width text
                // throws, is logged, and leaves the height unchanged.
                this.textDisY.Text = ((int.Parse(this.textDisX.Text) * (this.radioScaleSelect.SelectedIndex == 0 ? 1.0 : 0.8)).ToString());
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }
        }

        private void textDisX_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Same rule as the radio handler, so the read-only height follows either input.
                this.textDisY.Text = ((int.Parse(this.textDisX.Text) * (this.radioScaleSelect.SelectedIndex == 0 ? 1.0 : 0.8)).ToString());
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }
        }

        private void wizardControl_NextClick(object sender, DevExpress.XtraWizard.WizardCommandButtonClickEventArgs e)
        {
            if (wizardControl1.SelectedPage == wizardPageConfig)
            {
                MapGIS.GeoDataBase.SFeatureCls tStandSfcls = new MapGIS.GeoDataBase.SFeatureCls();
                // Any layer other than 行政区 takes its URL from the combo's selected item; otherwise
                // the constructor's URL is reused.
                if (layerSelectComboBox.Text != "行政区")
                {
                    m_StrURL = layerSelectComboBox.SelectedItemUrl;
                }
                if (tStandSfcls.Open(m_StrURL))
                {
                    string strCurSrName = GetCurSrefName();
                    SRefData sref = tStandSfcls.GDataBase.SpatialRefMng.Get(tStandSfcls.SrID);
                    tStandSfcls.Close();
                    tStandSfcls.Dispose();
                    // The check is skipped when the document has no reference name or the class
                    // has none.
                    if (strCurSrName != null && sref != null)
                    {
                        if (string.Compare(sref.SRSName, strCurSrName) != 0)
                        {
                            if (XtraMessageBox.Show(string.Format("所选数据参考系【{0}】与当前地图文档参考系【{1}】不一致,是否继续?", sref.SRSName, strCurSrName), "提示",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes)
                            {
                                // Marks the click handled so the wizard stays on the config page.
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // Returns before the list is cleared and before any background build starts.
                    XtraMessageBox.Show("请选择简单要素类！");
                    return;
                }

                this.treeListMapSheet.DataSource = null;

                // The thread is not started here; it is handed to FormProgress, and ShowDialog
                // blocks until that dialog closes.
                System.Threading.Thread thMapSheet = new System.Threading.Thread(RefreshTreeList);

                FormProgress prog = new FormProgress("创建图幅", thMapSheet, null);
                Environment.SetEnvironmentVariable("ThreadStatus", "正在创建");
                prog.ShowDialog();
            }
            else if (wizardControl1.SelectedPage == wizardPageList)
            {

            }
        }

        private void SetDataSource(MapSheetObjects sheets)
        {
            this.treeListMapSheet.DataSource = sheets;
            Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Success);
        }

        /// <summary>
        /// Runs on the worker thread and opens its own handle on m_StrURL; a class with SrID of 0
        /// or less is rejected with a warning and no list is built.
        /// </summary>
        private void RefreshTreeList()
        {
            MapGIS.GeoDataBase.SFeatureCls tStandSfcls = new MapGIS.GeoDataBase.SFeatureCls();
            if (tStandSfcls.Open(m_StrURL))
            {
                if (tStandSfcls.SrID <= 0)
                {
                    XtraMessageBox.Show("选择的数据参考系错误，请更换数据或设置参考系", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                MapSheetObjects sheets = new MapSheetObjects();
                MapSheetObjects rectSheets = new MapSheetObjects();

                if (checkSheepStand.Checked)
                {
                    checkedComboBoxEditScale.Properties.GetCheckedItems();
                    foreach (CheckedListBoxItem item in checkedComboBoxEditScale.Properties.Items)
                    {
                        if (item.CheckState == CheckState.Checked)
                        {
                            ScaleInfo info = item.Value as ScaleInfo;
                            // Only codes from 'A' to 'K' are built, so a table code above 'K' is
                            // ignored even when checked.
                            if (info != null && info.ScaleCode <= 'K')
                            {
                                MapSheetTool smStan = new MapSheetStandard();
                                smStan.GetRelatedSheets(tStandSfcls, checkEdtInterset.Checked, ref sheets, info.ScaleCode);
                            }
                        }
                    }
                }
                int disX;
                if (checkSheetRect.Checked && int.TryParse(this.textDisX.Text, out disX))
                {
                    // The width comes from textDisX, whose mask allows digits only. Empty text
                    // skips the rectangular sheets.
                    MapSheetTool smRect = new MapSheetRect(this.radioScaleSelect.SelectedIndex == 0 ? RectScale.FiveFive : RectScale.FiveFour, disX);
                    // Rectangular sheets are passed '\0' as the scale code, since their size comes
                    // from disX and the ratio instead.
                    smRect.GetRelatedSheets(tStandSfcls, checkEdtInterset.Checked, ref rectSheets, '\0');
                }
                // Counts are taken before merging, e.g. 3 standard and 2 rectangular sheets give
                // totals 5, 3, 2.
                wizardPageList.DescriptionText = string.Format("当前图幅列表包含{0}项，其中标准分幅{1}项，矩形分幅{2}项！", sheets.Count + rectSheets.Count, sheets.Count, rectSheets.Count);

                foreach (var dr in rectSheets)
                {
                    sheets.Add(dr);
                }

                tStandSfcls.Close();
                tStandSfcls.Dispose();
                // Invoke runs SetDataSource on the form's thread, where the tree list is bound and
                // the flow status set to Success.
                this.Invoke(new DataHandler(SetDataSource), new object[] { sheets });
                return;
            }

        }
        
        /// <summary>
        /// Returns null when there is no current document, otherwise the document's 空间参考系 property,
        /// which Next compares by exact string.
        /// </summary>
        private static string GetCurSrefName()
        {
            MapGIS.GeoMap.Document doc = BaseGlobalOper.bridadorGetCurDocumet(null);
            if (doc == null)
            {
                return null;
            }
            return doc.GetPropertyEx("空间参考系");   
        }

        private void simpleBtnNext_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region 代理
        /// <summary>
        /// Signature matches SetDataSource so the worker thread can pass the sheet list through
        /// Invoke.
        /// </summary>
        private delegate void DataHandler(MapSheetObjects sheets);

        #endregion


    }
}
