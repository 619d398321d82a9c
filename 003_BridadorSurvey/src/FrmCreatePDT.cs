/*
 * Builds a polygon slope map from either an elevation raster or a contour line class, then aligns
 * its fields with a template slope class. The radio group picks the mode and switches which input
 * controls are enabled. The OK handler checks the inputs and then dispatches. In mode 0,
 * CreatePDTbyDem computes a terrain raster, reclassifies it into five codes and vectorizes it into
 * a new region class. In mode 1, a function in another assembly is loaded by name. Afterwards
 * ResetFields reshapes the output's fields and the current flow step is marked successful.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects;
using MapGIS.Desktop.UI.Controls;
using MapGIS.UI.Controls;
using System.IO;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using Bridador.BaseOper;
using Bridador.BaseClrCls;
using Bridador.ToolOper;
using Bridador.ServerDebugOper;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseStat;

namespace Bridador.Survey
{
    public partial class FrmCreatePDT : XtraForm
    {
        public FrmCreatePDT()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Index 0 enables the elevation raster and cell-count inputs, and index 1 enables the
        /// contour class and its field combo. Any other index leaves the enabled states as they
        /// are.
        /// </summary>
        private void radioGroup1_Properties_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (radioGroup.SelectedIndex)
                {
                    case 0:
                        buttonEditGCSJ.Enabled = true;
                        spinEditXYS.Enabled = true;
                        buttonEditDGX.Enabled = false;
                        buttonEditGCFld.Enabled = false;
                        break;
                    case 1:
                        buttonEditGCSJ.Enabled = false;
                        spinEditXYS.Enabled = false;
                        buttonEditDGX.Enabled = true;
                        buttonEditGCFld.Enabled = true;
                        break;
                    default:
                        break;
                }
        }
        /// <summary>
        /// The output path is checked first, then each mode's inputs. A missing value shows an
        /// error and returns before anything is written. If the index is neither 0 nor 1, the
        /// switch does nothing, but ResetFields and the completion message still run.
        /// </summary>
        private void simpleButtonOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(buttonEditPDT.Text))
            {
                XtraMessageBox.Show("请选择坡度图", "提示",MessageBoxButtons.OK,MessageBoxIcon.Error);
                return;
            }

            switch (radioGroup.SelectedIndex)
            {
                case 0:
                    if (string.IsNullOrEmpty(buttonEditGCSJ.Text))
                    {
                        XtraMessageBox.Show("请选择高程数据", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    CreatePDTbyDem(buttonEditGCSJ.Text,buttonEditPDT.Text);
                    // CreatePDTbyDem returns no status, so mode 0 judges success only by whether
                    // the output class can be opened afterwards.
                    SFeatureCls pdtCls = GDBURLHelp.OpenXCls(buttonEditPDT.Text) as SFeatureCls;
                    if (pdtCls == null)
                    {
                        XtraMessageBox.Show("生成坡度图失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // The class is closed right after the check so that ResetFields can open it
                    // again.
                    pdtCls.Close();
                    break;
                case 1:
                    if (string.IsNullOrEmpty(buttonEditDGX.Text))
                    {
                        XtraMessageBox.Show("请选择等高线数据", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    if (string.IsNullOrEmpty(buttonEditGCFld.Text))
                    {
                        XtraMessageBox.Show("请选择等高线数据的高程字段", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // The value 5 goes into the argument array typed as short. Its meaning is
                    // decided by the loaded GetPdt method.
                    short n = 5;
                   object[] args = new object[4]{buttonEditDGX.Text,buttonEditGCFld.Text,n,buttonEditPDT.Text};
                    // The method is found at run time from the assembly, class and method names.
                    // Its result is not inspected here.
                    CommApi.ExcuteFun("Bridador.RasterOper.dll", "CreatePdt", "GetPdt", args);
                    break;
             }
            // ResetFields reads radioGroup.SelectedIndex again, so the field changes follow the
            // same mode that produced the output.
            ResetFields(buttonEditPDT.Text);
            XtraMessageBox.Show("完成", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }

        /// <summary>
        /// Reshapes the new class's fields to match the PDT template class in the current theme. It
        /// returns without changes if the URL is empty or the template cannot be opened. In mode 0
        /// the ID field is redefined as the template's grade field. In mode 1 the rows with ID 0
        /// are removed, the grade field is redefined, and the ID and range fields are dropped.
        /// Finally, every template field that is missing by name is appended.
        /// </summary>
        private void ResetFields(string strPDTUrl)
        {
            if (string.IsNullOrEmpty(strPDTUrl))
            {
                return;
            }
            string strTheme = BaseGlobalOper.bridadorGetCurSystemHdfName(null);
            string strBasePDTUrl = string.Format("gdbp://MapGisLocal/{0}/sfcls/PDT",strTheme);
            SFeatureCls basePDTCls = GDBURLHelp.OpenXCls(strBasePDTUrl) as SFeatureCls;
            if (basePDTCls == null)
            {
                return;
            }
            Fields baseFld = basePDTCls.Fields;
            Field sortFld = baseFld.GetItem("坡度级别");
            //获取新库中坡度图
            SFeatureCls newPDTCls = GDBURLHelp.OpenXCls(strPDTUrl) as SFeatureCls;
            if (newPDTCls != null)
            {
                Fields newFlds = newPDTCls.Fields;

                switch (radioGroup.SelectedIndex)
                {
                    case 0:
                        Field idFlds = newFlds.GetItem("ID");
                        // The template definition takes over the ID field's position, so
                        // SetItem("ID", ...) redefines that field in place rather than moving it.
                        sortFld.PtcPosition = idFlds.PtcPosition;
                        newFlds.SetItem("ID", sortFld);
                        break;
                    case 1:
                        //删除临时的ID值
                        MapGIS.GeoDataBase.QueryDef tmpQueue = new MapGIS.GeoDataBase.QueryDef();
                        tmpQueue.Filter = "ID = 0";
                        tmpQueue.CursorType = MapGIS.GeoDataBase.SetCursorType.STATICCURSOR;
                        MapGIS.GeoDataBase.RecordSet rtSet = newPDTCls.Select(tmpQueue);
                        if (rtSet != null)
                        {
                            // IDs are collected and the recordset is detached before deleting, so
                            // no record is removed while the cursor is still walking the
                            // selection.
                            List<long> idList = new List<long>();
                            rtSet.MoveFirst();
                            while (!rtSet.IsEOF)
                            {
                                idList.Add(rtSet.CurrentID);
                                rtSet.MoveNext();
                            }
                            rtSet.Detach();
                            foreach (long id in idList)
                            {
                                newPDTCls.Delete(id);
                            }
                        }

                        ///读入等高线设置的坡度
                        Field gis = newFlds.GetItem("坡度级别");
                        sortFld.PtcPosition = gis.PtcPosition;
                        newFlds.SetItem("坡度级别", sortFld);
                        ///删除多余的字段
                        newFlds.DeleteField("ID");
                        newFlds.DeleteField("起始值");
                        newFlds.DeleteField("终止值");
                        break;
                    default:
                        break;
                }


                // Fields are matched by name only. Any template field deleted just above in mode
                // 1, such as ID, is appended again here if the template has it.
                int cnt = baseFld.Count;
                for (int i = 0; i < cnt; i++)
                {
                    Field fld = baseFld.GetItem(i);
                    if (newFlds.IndexOf(fld.FieldName) < 0)
                    {
                        newFlds.AppendField(fld);
                    }
                }
                // The edited field set is written back to the class by this assignment, before the
                // class is closed.
                newPDTCls.Fields = newFlds;
                newPDTCls.Close();
            }
            basePDTCls.Close();
        }

        /// <summary>
        /// Opens the elevation raster read-only and computes a terrain raster into a temporary
        /// dataset. It then reclassifies band 1 into five codes in a second temporary dataset and
        /// vectorizes that into a new region class at strPDTUrl. demRds is reused: it is closed
        /// after the analysis and reopened on the temporary raster. Every failure ends silently,
        /// and the caller only learns of it when the output will not open.
        /// </summary>
        private void CreatePDTbyDem(string strDemUrl, string strPDTUrl)
        {
            //打开从存储组织获取的高程图
            MapGIS.GeoDataBase.GeoRaster.RasterDataSet demRds = new MapGIS.GeoDataBase.GeoRaster.RasterDataSet();
            if (demRds.Open(strDemUrl, MapGIS.GeoDataBase.GeoRaster.RasAccessType.OpenOnly))
            {
                string strTempUrl = demRds.URL;
                // Cuts the URL at the last "/ras/" so both temporary rasters go into the same
                // database as the elevation raster. A URL without "/ras/" is not processed.
                int nRasPos = strTempUrl.LastIndexOf("/ras/");
                if (nRasPos < 0)
                {
                    demRds.Close();
                    return;
                }
                strTempUrl = strTempUrl.Substring(0, nRasPos);
                //临时数据库
                MapGIS.GeoDataBase.DataBase tmpDB = MapGIS.GeoDataBase.DataBase.OpenTempDB();
                //临时坡度图，临时文件
                string hillslopeUrl = strTempUrl + "/ras/" + System.Guid.NewGuid().ToString();
                //临时重分类图，临时文件
                string reProRasUrl = strTempUrl + "/ras/" + System.Guid.NewGuid().ToString();
                //创建坡度图
                MapGIS.RasAnalysis.RasSurfaceAnalysis rsSurAna = new MapGIS.RasAnalysis.RasSurfaceAnalysis(demRds, 1);
                // nret is not inspected. Whether hillslopeUrl opens below decides if processing
                // goes on.
                int nret = rsSurAna.RsCalTerrainFacter(hillslopeUrl, 0, Convert.ToDouble(1));
                demRds.Close();
                //重分类:临时重分类图，临时文件
                if (demRds.Open(hillslopeUrl, MapGIS.GeoDataBase.GeoRaster.RasAccessType.OpenOnly))
                {
                    // These are the five ranges with codes 1 to 5: 0–2, 2–6, 6–15, 15–25 and
                    // 25–90. For example, a cell value of 10 falls in 6–15 and gets code 3.
                    MapGIS.RasCommonObj.TraceInfo_Stru[] scopeValue = new MapGIS.RasCommonObj.TraceInfo_Stru[5];
                    scopeValue[0] = new MapGIS.RasCommonObj.TraceInfo_Stru();
                    scopeValue[0].MinValue = 0;
                    scopeValue[0].MaxValue = 2;
                    scopeValue[0].Code = 1;
                    scopeValue[1] = new MapGIS.RasCommonObj.TraceInfo_Stru();
                    scopeValue[1].MinValue = 2;
                    scopeValue[1].MaxValue = 6;
                    scopeValue[1].Code = 2;
                    scopeValue[2] = new MapGIS.RasCommonObj.TraceInfo_Stru();
                    scopeValue[2].MinValue = 6;
                    scopeValue[2].MaxValue = 15;
                    scopeValue[2].Code = 3;
                    scopeValue[3] = new MapGIS.RasCommonObj.TraceInfo_Stru();
                    scopeValue[3].MinValue = 15; ;
                    scopeValue[3].MaxValue = 25;
                    scopeValue[3].Code = 4;
                    scopeValue[4] = new MapGIS.RasCommonObj.TraceInfo_Stru();
                    scopeValue[4].MinValue = 25;
                    scopeValue[4].MaxValue = 90;
                    scopeValue[4].Code = 5;
                    MapGIS.RasStatistic.RasReClass rsReClass = new MapGIS.RasStatistic.RasReClass(demRds, 1);
                    nret = rsReClass.RsReClassDemToNewLayer("DemValue", scopeValue, reProRasUrl, 1);
                    //矢量化
                    MapGIS.GeoDataBase.GeoRaster.RasterDataSet newClassRds = new MapGIS.GeoDataBase.GeoRaster.RasterDataSet();
                    if (newClassRds.Open(reProRasUrl, MapGIS.GeoDataBase.GeoRaster.RasAccessType.OpenOnly))
                    {
                        MapGIS.GeoDataBase.SFeatureCls pDesSfcls = CreateSfcls(strPDTUrl);
                        if (pDesSfcls != null)
                        {
                            MapGIS.RasAnalysis.RasTrans tmpTrans = new MapGIS.RasAnalysis.RasTrans();
                            // The third argument is the spin value, 10 by default, whose labels
                            // read as a cell-count limit with small-area merging. The result is
                            // written into pDesSfcls, which is closed right after.
                            nret = tmpTrans.ConvertRasDataSetToVector(newClassRds, 1, Convert.ToInt32(spinEditXYS.Value), true, 0.001, pDesSfcls, null);
                            pDesSfcls.Close();
                        }
                        newClassRds.Close();
                    }
                    demRds.Close();
                }
                // Both temporary rasters are deleted whether or not the later steps succeeded.
                // This is reached only when the elevation raster opened and its URL contained
                // /ras/.
                GDBURLHelp.DeleteXCls(hillslopeUrl);
                GDBURLHelp.DeleteXCls(reProRasUrl);
            }
        }

        /// <summary>
        /// Returns null for a null or blank URL, or when Create returns zero or less. Otherwise it
        /// returns the open region class, which the caller must close.
        /// </summary>
        private MapGIS.GeoDataBase.SFeatureCls CreateSfcls(string url)
        {
            if (url == null || url.Trim() == string.Empty)
                return null;
            MapGIS.GeoDataBase.SFeatureCls sfclsEmpty = new MapGIS.GeoDataBase.SFeatureCls();

            int nCreateRst = sfclsEmpty.Create(url, MapGIS.GeoObjects.GeomType.Reg);
            if (nCreateRst > 0)
            {
                return sfclsEmpty;
            }
            return null;
        }
        private void simpleButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// The text box is filled only when the dialog returns OK. The filter allows either a
        /// raster dataset or an .msi file.
        /// </summary>
        private void buttonEditGCSJ_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            MapGIS.UI.Controls.GDBOpenFileDialog openDlg = new MapGIS.UI.Controls.GDBOpenFileDialog();
            openDlg.Filter = "栅格数据集|ras|栅格文件(*.msi)|*.msi";
            openDlg.Multiselect = false;
            if (openDlg.ShowDialog() == DialogResult.OK)
                buttonEditGCSJ.Text = openDlg.FileName;
            openDlg.Dispose();
        }
        /// <summary>
        /// After a contour class is picked, the field combo is cleared and refilled with that
        /// class's field names. This way names left from an earlier choice do not linger.
        /// </summary>
        private void buttonEditDGX_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            MapGIS.UI.Controls.GDBOpenFileDialog openDlg = new MapGIS.UI.Controls.GDBOpenFileDialog();
            openDlg.Filter = "线简单要素类|sfclsl";
            openDlg.Multiselect = false;
            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                buttonEditDGX.Text = openDlg.FileName;
                //提取等高线数据集合字段
                IVectorCls vecCls = GDBURLHelp.OpenXCls(buttonEditDGX.Text) as IVectorCls;
                Fields flds = vecCls.Fields;
                int cnt = flds.Count;
                buttonEditGCFld.Properties.Items.Clear();
                for (int i = 0; i < cnt; ++i)
                {
                    Field fld = flds.GetItem(i);
                    buttonEditGCFld.Properties.Items.Add(fld.FieldName);
                }
                flds.Dispose();
            }
            openDlg.Dispose();
        }
        /// <summary>
        /// With CanOverwrite set to false, the dialog is set not to accept an existing class as the
        /// output. Only region simple feature classes are offered.
        /// </summary>
        private void buttonEditPDT_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            MapGIS.UI.Controls.GDBSaveFileDialog openDlg = new MapGIS.UI.Controls.GDBSaveFileDialog();
            openDlg.CanOverwrite = false;
            openDlg.Filter = "区简单要素类|sfclsr";
            if (openDlg.ShowDialog() == DialogResult.OK)
                buttonEditPDT.Text = openDlg.FileName;
            openDlg.Dispose();
        }
    }
}
