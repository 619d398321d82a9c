/*
 * Builds a result feature class from two polygon layers of the current map. Load reads a
 * code-to-name table from the data dictionary. The create button checks the inputs, resolves both
 * classes by the combo texts and creates the output class at the chosen path; these steps fill the
 * three shared class fields that CreateDltb reads on its worker thread. CreateDltb fills the
 * output with a clip overlay, then runs an erase overlay into a temporary class, renumbers and
 * rewrites its attributes, and appends it to the output. The output is then shown as the 管理层图斑 map
 * layer, optional legend parameters are applied, and closing the form disposes the output class.
 */
using System;
using System.Data;
using System.Collections.Generic;
using MapGIS.GeoMap;
using Bridador.BaseGisOper;
using MapGIS.PluginEngine;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using Bridador.BaseOper;
using System.Threading;
using DevExpress.XtraEditors;
using Bridador.GeoSqlite3;
using MapGIS.UI.Controls;
using Bridador.ToolOper;
using Bridador.DcMainUI;
using Bridador.BaseDC;
using MapGIS.GeoDataBase;
using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.Survey
{
    public partial class FrmCreateDltbByP : HelpBaseForm
    {
        public FrmCreateDltbByP()
        {
            InitializeComponent();
        }
        private MapGIS.GeoMap.Map m_map = null;
        private MapGIS.GeoDataBase.SFeatureCls m_pSfclsP = null;
        private MapGIS.GeoDataBase.SFeatureCls m_pSfclsDltb = null;
        private MapGIS.GeoDataBase.SFeatureCls m_pSfclsResult = null;
        /// <summary>
        /// Maps a land-class code (代码) to its name (代码名称); filled once in Load and read by
        /// CreateDltb to fill 地类名称. It stays empty when no connection string or table is available,
        /// and the names are then written blank.
        /// </summary>
        private Dictionary<string, string> m_dicCodeName = new Dictionary<string,string>();
        private void FrmCreateDltbByP_Load(object sender, EventArgs e)
        {
            m_map = BaseGlobalOper.bridadorGetCurMap();
            // Each combo has a single fixed item from the designer, so index 0 selects that layer
            // name.
            cmbEditP.SelectedIndex = 0;
            cmbEditDltb.SelectedIndex = 0;
            string strCon = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            if (string.IsNullOrWhiteSpace(strCon))
                return;
            CBaseDataDic baseDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", strCon);
            System.Data.OleDb.OleDbDataAdapter odbdaInfo = new System.Data.OleDb.OleDbDataAdapter();
            // Only rows whose 代码类型 is 地类代码 are loaded; the adapter is required by the call
            // signature and is not used afterwards.
            System.Data.DataTable dt = baseDic.GetDataTable(" 代码类型='地类代码' ", ref odbdaInfo);
            baseDic.Close();
            if (dt == null)
                return;
            int cnt = dt.Rows.Count;
            for (int i = 0; i < cnt; i++)
            {
                string strCode = string.Format("{0}", dt.Rows[i]["代码"]);
                string strName = string.Format("{0}", dt.Rows[i]["代码名称"]);
                // Rows with a blank code or name are skipped, and for duplicate codes only the
                // first name is kept.
                if (string.IsNullOrEmpty(strCode) || string.IsNullOrEmpty(strName))
                {
                    continue;
                }
                if (!m_dicCodeName.ContainsKey(strCode))
                {
                    m_dicCodeName.Add(strCode, strName);
                }
            }
            
        }
       

        private void btnCreate_Click(object sender, EventArgs e)
        {
            if (m_map == null)
            {
                XtraMessageBox.Show("请打开地图！");
                return;
            }
            if (string.IsNullOrWhiteSpace(cmbEditP.Text))
            {
                XtraMessageBox.Show("请选择批准未建设土地图层！");
                return;
            }
            if (string.IsNullOrWhiteSpace(cmbEditDltb.Text))
            {
                XtraMessageBox.Show("请选择地类图斑图层！");
                return;
            }
            if (string.IsNullOrWhiteSpace(cmbEditSave.Text))
            {
                XtraMessageBox.Show("请输入保存路径！");
                return;
            }
            // The combo text is used as a layer name to look up the feature class in the open map,
            // so it must match a layer there.
            m_pSfclsDltb = BaseMapOper.bridadorMapGetsfcls(m_map, cmbEditDltb.Text);
            if (m_pSfclsDltb == null)
            {
                XtraMessageBox.Show("缺少地类图斑图层！");
                return;
            }
            m_pSfclsP = BaseMapOper.bridadorMapGetsfcls(m_map, cmbEditP.Text);
            if (m_pSfclsP == null)
            {
                XtraMessageBox.Show("缺少批准未建设土地图层！");
                return;
            }
            // The output is created in the same database as the 地类图斑 class. A return value of zero
            // or less means the path could not be used, and the worker thread is not run.
            m_pSfclsResult = new MapGIS.GeoDataBase.SFeatureCls(m_pSfclsDltb.GDataBase);
            if (m_pSfclsResult.Create(cmbEditSave.Text, GeomType.GEOMARC) <= 0)
            {
                XtraMessageBox.Show("输入的保存路径错误！");
                return;
            }

            // CreateDltb runs on this thread under a modal progress dialog; the layer update that
            // follows reads the output class it fills.
            Thread thread = new Thread(new ParameterizedThreadStart(CreateDltb));
            FormProgress frm = new FormProgress("生成管理层图斑", thread, null, false);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成管理层图斑...");
            frm.ShowDialog();

            // An existing 管理层图斑 layer is repointed at the new output and reconnected; otherwise a
            // new layer is added, but only if it connects.
            MapLayer pMapLyr = BaseMapOper.bridadorMapGetLayer(m_map, "管理层图斑");
            if (pMapLyr == null)
            {
                pMapLyr = new VectorLayer(VectorLayerType.LAYERTYPE_MAPGISCLASS);
                pMapLyr.Name = "管理层图斑";
                pMapLyr.URL = m_pSfclsResult.URL;
                if (pMapLyr.ConnectData())
                {
                    m_map.Append(pMapLyr);
                }
            }
            else
            {
                pMapLyr.URL = m_pSfclsResult.URL;
                pMapLyr.ConnectData();
            }
            // The legend step looks up the 管理层图斑 layer, so it has to run after the layer has been
            // added or reconnected.
            if (checkEditCS.Checked)
            {
                Thread threadTask = new Thread(new ParameterizedThreadStart(ThreadFunc));
                FormProgress frmTask = new FormProgress("图例统改参数", threadTask, null);
                Environment.SetEnvironmentVariable("ThreadStatus", "正在进行图例统改参数...");
                frmTask.ShowDialog();
            }

            // Closing the form raises FormClosed, which releases the output class.
            if (XtraMessageBox.Show("生成完成！") == System.Windows.Forms.DialogResult.OK)
                this.Close();
        }

        /// <summary>
        /// Worker body. It returns at once if the create button has not set all three classes. Any
        /// failing or empty step jumps to HandlerErr, which skips the rest but still frees the
        /// analysis objects and the temporary class.
        /// </summary>
        private void CreateDltb(object objt)
        {
            if (m_pSfclsDltb == null || m_pSfclsP == null || m_pSfclsResult == null)
            {
                return;
            }
            string strTempID = System.Guid.NewGuid().ToString();
            DataBase pTempDb = null;
            SFeatureCls pClipDltb = null;
            QueryDef pQueryDef = new QueryDef();
            SpatialAnalysis pSpaceAna = new SpatialAnalysis();
            pSpaceAna.ShowBar = false;
            pSpaceAna.Tolerance = 0.00100000;
            SPOverlayOption pSpOverlayOpt = new SPOverlayOption();
            pSpOverlayOpt.OverlayType = OverlayType.OverlayClip;
            pSpOverlayOpt.AttOptType = OverlayAttOptType.OverlayAttOptType_Result;
            pSpOverlayOpt.InfoOptType = OverlayInfoOptType.OverlayInfoOptType_MaxDuixiang;

            // The clip overlay writes directly into the output class, so that content stays there
            // even if a later step fails.
            if (!pSpaceAna.SP_Clip(m_pSfclsDltb, m_pSfclsP, m_pSfclsResult, pSpOverlayOpt))
            {
                goto HandlerErr;
            }
            m_pSfclsResult.SrID = m_pSfclsDltb.SrID;
            // An empty clip result ends the run, and the erase step is not attempted.
            if (m_pSfclsResult.Count <= 0)
            {
                goto HandlerErr;
            }

            // The temporary class has the same fields as the 地类图斑 class; pTempDb receives its
            // database so both can be freed together at HandlerErr.
            pClipDltb = BaseClsOper.bridadorOpenTempSFCls(GeomType.GEOMARC, m_pSfclsDltb.Fields, ref pTempDb);
            // The option object is reused, so only the overlay type changes from clip to erase;
            // the attribute and info settings stay as they were set above.
            pSpOverlayOpt.OverlayType = OverlayType.OverlayErase;
            if (!pSpaceAna.SP_OverLay(m_pSfclsDltb, m_pSfclsP, pClipDltb, pSpOverlayOpt))
            {
                goto HandlerErr;
            }
            pClipDltb.SrID = m_pSfclsDltb.SrID;
            if (pClipDltb.Count <= 0)
            {
                goto HandlerErr;
            }

            pQueryDef.CursorType = SetCursorType.CursorType_DynaSet_WithCoor;

            RecordSet pRecSet = pClipDltb.Select(pQueryDef);
            if (pRecSet == null || pRecSet.Count <= 0)
            {
                goto HandlerErr;
            }
            // Holds the highest existing 图斑编号 per 座落单位代码 in the 地类图斑 class; new numbers continue
            // from there.
            Dictionary<string, long> dicTBMaxCode = this.GetMaxTBBH();
            MapGIS.GeoObjects.Att.Record pRec = null;
            long lngFid = 0;
            Fields fields = pClipDltb.Fields;
            int nPCRQFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "批准用途");
            int nTBBHFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "图斑编号");
            int nDLBMFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "地类编码");
            int nDLMCFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "地类名称");
            int nQSXZFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "权属性质");
            int nKCDLBMFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "扣除地类编码");
            int nKCDLXSFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "扣除地类系数");
            int nGDLXFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "耕地类型");
            int nGDPDBFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "耕地坡度级别");
            int nTBXHDMFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "图斑细化代码");
            int nTBXHMCFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "图斑细化名称");
            int nZZSXDMFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "种植属性代码");
            int nZZSXMCFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "种植属性名称");
            int nGDDBFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "耕地等别");
            int nCZCSXMFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "城镇村属性码");
            int nZLDWDMFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "座落单位代码");
            string strPCRQ = "";
            string strDLMC = "";
            string strZLDWDM="";
            // The 14 field numbers must stay in the same order as the 14 values in objAtt, because
            // the batch update pairs them by position.
            short[] arrFldNo = new short[14];
            arrFldNo[0] = (short)nTBBHFieldNo;
            arrFldNo[1] = (short)nDLBMFieldNo;
            arrFldNo[2] = (short)nDLMCFieldNo;
            arrFldNo[3] = (short)nQSXZFieldNo;
            arrFldNo[4] = (short)nKCDLBMFieldNo;
            arrFldNo[5] = (short)nKCDLXSFieldNo;
            arrFldNo[6] = (short)nGDLXFieldNo;
            arrFldNo[7] = (short)nGDPDBFieldNo;
            arrFldNo[8] = (short)nTBXHDMFieldNo;
            arrFldNo[9] = (short)nTBXHMCFieldNo;
            arrFldNo[10] = (short)nZZSXDMFieldNo;
            arrFldNo[11] = (short)nZZSXMCFieldNo;
            arrFldNo[12] = (short)nGDDBFieldNo;
            arrFldNo[13] = (short)nCZCSXMFieldNo;
            UpdateBuffer pUdTool = pClipDltb.BatUpdateAtt(arrFldNo);
            for (bool blnMoveRes = pRecSet.MoveFirst();
                blnMoveRes && !pRecSet.IsBOF && !pRecSet.IsEOF;
                blnMoveRes = pRecSet.MoveNext())
            {
                strPCRQ = "";
                strDLMC = "";
                lngFid = pRecSet.CurrentID;
                pRec = pRecSet.Att;
                strPCRQ = pRec.GetFldToStr(nPCRQFieldNo);
                strZLDWDM = pRec.GetFldToStr(nZLDWDMFieldNo);
                object[] objAtt = new object[14];

                // Numbers are handed out per unit and written back so that the next feature of the
                // same unit gets the following one. Example: with a stored maximum of 12 for unit
                // A, the first feature of A gets 13 and the second 14. A unit with no entry gets
                // 0.
                if (dicTBMaxCode != null && dicTBMaxCode.ContainsKey(strZLDWDM))
                {
                    long lngMaxTBBH = dicTBMaxCode[strZLDWDM];
                    objAtt[0] = (++lngMaxTBBH).ToString();
                    dicTBMaxCode[strZLDWDM] = lngMaxTBBH;
                }
                else
                {
                    objAtt[0] = (0).ToString();
                }
                // 地类编码 takes the value read from the 批准用途 field, and 地类名称 is looked up from that
                // code; an unknown code leaves the name empty.
                objAtt[1] = strPCRQ;
                if (m_dicCodeName.ContainsKey(strPCRQ))
                {
                    strDLMC = m_dicCodeName[strPCRQ];
                }
                objAtt[2] = strDLMC;
                // 权属性质 is set to 20. 扣除地类系数 and 耕地等别 are set to null, and the other copied
                // attributes are cleared to empty strings.
                objAtt[3] = "20";
                objAtt[4] = "";
                objAtt[5] = null;
                objAtt[6] = "";
                objAtt[7] = "";
                objAtt[8] = "";
                objAtt[9] = "";
                objAtt[10] = "";
                objAtt[11] = "";
                objAtt[12] = null;
                objAtt[13] = "";
                // Rows are buffered against each feature ID; FlushBuff below writes them to the
                // temporary class in one pass.
                pUdTool.AddRow(lngFid, objAtt);
            }
            pUdTool.FlushBuff();
            pRecSet.Detach();
            pRecSet.Dispose();
            // Fields of the temporary class that the output lacks are dropped first, so that its
            // records can be appended to the output.
            this.DelFlds(pClipDltb, m_pSfclsResult);
            m_pSfclsResult.AddSet(pClipDltb.Select(pQueryDef));
            // The checkbox is read from this worker thread; when it is checked, 图斑面积 is recomputed
            // over the whole output, clipped and appended features alike.
            if (checkEditCaleMj.Checked)
            {
                ExCuteTool.BridadorCalcEllipseArea(m_pSfclsResult, "", "图斑面积", 2L);
                FrmDltbArea.RefreshArea(m_pSfclsResult);
            }
        HandlerErr:
            pQueryDef.Dispose();
            pSpOverlayOpt.Dispose();
            pSpaceAna.Dispose();
            BaseClsOper.bridadorFreeTempCls(pClipDltb, pTempDb);



        }
        /// <summary>
        /// Scans every feature of the 地类图斑 class and keeps, for each 座落单位代码 value, the largest
        /// 图斑编号. A number that does not parse counts as 0 because TryParse sets its out value to 0
        /// on failure. Example: values 5, 12 and x for unit A give A → 12. The result is empty if
        /// the class is missing, has no records, or lacks either field.
        /// </summary>
        private Dictionary<string, long> GetMaxTBBH()
        {
            Dictionary<string, long> dicMax = new Dictionary<string, long>();
            if (m_pSfclsDltb == null)
            {
                return dicMax;
            }
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.CursorType_DynaSet_WithCoor;

            RecordSet pRecSet = m_pSfclsDltb.Select(pQueryDef);
            if (pRecSet == null || pRecSet.Count <= 0)
            {
                return dicMax;
            }
            MapGIS.GeoObjects.Att.Record pRec = null;
            string strTBBH = "";
            string strZLDWDM = "";
            long lngTBBH = -1;
            Fields fields = m_pSfclsDltb.Fields;
            int nTBBHFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "图斑编号");
            int nZLDWDMFieldNo = BaseFldOper.bridadorGetFieldNo(fields, "座落单位代码");
            if (nTBBHFieldNo < 0 || nZLDWDMFieldNo < 0)
            {
                return dicMax;
            }
            for (bool blnMoveRes = pRecSet.MoveFirst();
                blnMoveRes && !pRecSet.IsBOF && !pRecSet.IsEOF;
                blnMoveRes = pRecSet.MoveNext())
            {
                lngTBBH = -1;
                strTBBH = "";
                strZLDWDM = "";
                pRec = pRecSet.Att;
                strTBBH = pRec.GetFldToStr(nTBBHFieldNo);
                strZLDWDM = pRec.GetFldToStr(nZLDWDMFieldNo);
                long.TryParse(strTBBH, out lngTBBH);
                // The first feature seen for a unit sets its starting value; later features only
                // raise it.
                if (dicMax.ContainsKey(strZLDWDM))
                {
                    long lngBMax = dicMax[strZLDWDM];
                    if (lngTBBH > lngBMax)
                    {
                        dicMax[strZLDWDM] = lngTBBH;
                    }
                }
                else
                {
                    dicMax.Add(strZLDWDM, lngTBBH);
                }
            }
            pQueryDef.Dispose();
            pRecSet.Detach();
            pRecSet.Dispose();

            return dicMax;
        }
        /// <summary>
        /// Deletes from sfclsDes every field whose name does not occur in sfclsSrc. Names are
        /// compared exactly, and the changed field list is assigned back to the class at the end.
        /// </summary>
        private void DelFlds(MapGIS.GeoDataBase.SFeatureCls sfclsDes, MapGIS.GeoDataBase.SFeatureCls sfclsSrc)
        {
            if (sfclsDes == null || sfclsSrc == null)
            {
                return;
            }
            MapGIS.GeoObjects.Att.Fields fldsDes = sfclsDes.Fields;
            MapGIS.GeoObjects.Att.Fields fldsSrc = sfclsSrc.Fields;
            int nDesCnt = fldsDes.Count;
            int nSrcCnt = fldsSrc.Count;
            bool blnSame = false;
            for (int i = 0; i < nDesCnt; i++)
            {
                blnSame = false;
                MapGIS.GeoObjects.Att.Field fldDes = fldsDes[i];
                for (int j = 0; j < nSrcCnt; j++)
                {
                    MapGIS.GeoObjects.Att.Field fldSrc = fldsSrc[j];
                    if (fldDes.FieldName == fldSrc.FieldName)
                    {
                        blnSame = true;
                        break;
                    }
                }
                if (!blnSame)
                {
                    fldsDes.DeleteField(i);
                    // Deleting shifts the later fields down, so the index steps back and the count
                    // is refreshed. Example: with fields A, B, C against a source with A and C, B
                    // is removed at index 1, then C, now at index 1, is checked next.
                    i--;
                    nDesCnt = fldsDes.Count;
                }
            }
            sfclsDes.Fields = fldsDes;
        }
        /// <summary>
        /// Applies legend parameters to the 管理层图斑 layer. It does nothing if the layer is absent.
        /// </summary>
        private void ThreadFunc(object parm)
        {
            MapLayer pLayer = BaseMapOper.bridadorMapGetLayer(m_map, "管理层图斑");
            if (pLayer == null)
            {
                return;
            }
            // The layer is named 地类图斑 while the ClsInfoModifyTask is built from it and run, and it
            // gets back the 管理层图斑 name at the end whatever the outcome.
            pLayer.Name = "地类图斑";
            ClsInfoModifyTask pInfoTask = new ClsInfoModifyTask(pLayer);
            // With no legend file or unique field configured, the task is skipped and no status is
            // set.
            if (!string.IsNullOrEmpty(pInfoTask.LegendLayerFile) && !string.IsNullOrEmpty(pInfoTask.UniqueField))
            {
                if (System.IO.File.Exists(pInfoTask.LegendLayerFile))
                {
                    BridadorLegendLayer pLegend = new BridadorLegendLayer(pInfoTask.LegendLayerFile);
                    // Legend data from the template file is copied into the layer's class, matched
                    // on the unique field; a count above zero is recorded as success.
                    if (pLegend.CopyGeomInfoToVectorCls(pInfoTask.ClsUrl, pInfoTask.UniqueField) > 0)
                    {
                        pInfoTask.StatusInfo = "已完成";
                    }
                    else
                    {
                        pInfoTask.StatusInfo = "失败";
                    }
                }
                else
                {
                    pInfoTask.StatusInfo = "失败";
                    DebugTool.yDebugStrTime(string.Format("图例图层模板{0}不存在!", pInfoTask.LegendLayerFile));
                }
            }
            pLayer.Name = "管理层图斑";
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cmbEditSave_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Only the chosen path text is stored here; the class itself is created later by the
            // create button.
            GDBSaveFileDialog pDlg = new GDBSaveFileDialog();
            pDlg.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            pDlg.Title = "请选择保存结果";
            if (pDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            cmbEditSave.Text = pDlg.FileName;
        }

        private void FrmCreateDltbByP_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            
            // Only the output class is closed here; the two input classes come from the map and
            // are left open.
            if (m_pSfclsResult != null)
            {
                m_pSfclsResult.Close();
                m_pSfclsResult.Dispose();
            }
        }
    }
}
