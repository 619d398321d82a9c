/*
 * Holds a dialog for ticking which features take part in a merge, plus map operations that
 * maintain or show attributes of a layer's temporary feature class. FormGeoUnitFilter adds a
 * boolean 选择 column to the caller's LyrParm table and edits that same table, so the caller reads
 * the ticks from it after the form closes. AO_MG_SetBGJLHAndBGRQ checks its context and passes the
 * layer to SJNFMaintain. SJNFMaintain writes one 数据年份 value into the records whose area differs
 * from their stored old area by more than 0.01. The two attribute-dialog operations build a single
 * LyrParm from the temporary feature or annotation class and show AttForm_DLTB; the second one
 * also switches that form into modify mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.BaseSurveyAlter;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.SurveyOper;
using MapGIS.GISControl;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using Bridador.SurveyAlter;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using MapGIS.GeoObjects.SpatialRef;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 选择参与合并的图元
    /// </summary>
    public partial class FormGeoUnitFilter : XtraForm
    {
        /// <summary>
        /// With a null layer the grid stays empty and each button handler returns at once.
        /// Otherwise the table must not already hold a 选择 column, because DataTable rejects a
        /// duplicate column name.
        /// </summary>
        public FormGeoUnitFilter(LyrParm layerParm)
        {
            InitializeComponent();
            if (layerParm == null)
                return;

            m_lyrParm = layerParm;
            // 增加勾选列
            DataColumn colSel = new DataColumn();
            colSel.ColumnName = "选择";
            colSel.Caption = "";
            colSel.DataType = typeof(bool);
            colSel.DefaultValue = 0;
            // The column goes into the caller's own table object, so ticks set in this form remain
            // visible to whoever passed layerParm in.
            m_lyrParm.m_dt.Columns.Add(colSel);
            gridctrlUnit.DataSource = m_lyrParm.m_dt;
            // Moves the tick column to the far left and narrows it to checkbox width.
            gridViewUnit.Columns["选择"].VisibleIndex = 0;
            gridViewUnit.Columns["选择"].Width = 20;
        }

        private void btnSelAll_Click(object sender, EventArgs e)
        {
            if (m_lyrParm == null)
                return;
            for (int i = 0; i < m_lyrParm.m_dt.Rows.Count; i++)
            {
                m_lyrParm.m_dt.Rows[i]["选择"] = true;
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            if (m_lyrParm == null)
                return;
            for (int i = 0; i < m_lyrParm.m_dt.Rows.Count; i++)
            {
                m_lyrParm.m_dt.Rows[i]["选择"] = false;
            }
        }

        private void btnRevSel_Click(object sender, EventArgs e)
        {
            if (m_lyrParm == null)
                return;
            for (int i = 0; i < m_lyrParm.m_dt.Rows.Count; i++)
            {
                // Walks the DataTable itself rather than the grid view, so rows hidden by a grid
                // filter are inverted too.
                m_lyrParm.m_dt.Rows[i]["选择"] = !Convert.ToBoolean(m_lyrParm.m_dt.Rows[i]["选择"]);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only closes the form; the chosen rows are already recorded in m_lyrParm.m_dt for the
            // caller.
            Close();
        }

        // 焦点行变化时跳转到对应图元
        private void gridViewUnit_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            int rowHandle = e.FocusedRowHandle;
            // Negative handles do not point at a data row (DevExpress uses them for group and
            // special rows), so there is no record to jump to.
            if (rowHandle < 0)
                return;

            GridView view = sender as GridView;
            DataTable dt = view.GridControl.DataSource as DataTable;
            // The handle follows the view's sort and filter order, and GetDataSourceRowIndex maps
            // it back to the table row. For example, handle 0 after a descending sort can be table
            // row 5.
            int rowIndex = view.GetDataSourceRowIndex(rowHandle);
            if (rowIndex < 0)
                return;
            string strOid = dt.Rows[rowIndex]["OID"].ToString();
            IVectorCls vectCls = null;
            vectCls = m_lyrParm.m_VectCls;
            // Blank OID cells are skipped. A non-numeric OID would make Convert.ToInt64 throw.
            if (vectCls != null && !string.IsNullOrEmpty(strOid.Trim()))
            {
                long oid = Convert.ToInt64(strOid);
                AlterCommonOper.JumpToRecord(vectCls, oid, null, true, true);
            }
        }
    }

    // 地图界面操作模块——属性操作                                               
    #region 属性操作模块 

    public class AO_MG_SetBGJLHAndBGRQ : MG_AlterOper
    {
        public AO_MG_SetBGJLHAndBGRQ()
        {
            m_bShowProgress = false;
        }

        /// <summary>
        /// Returns false when there is no context, the named layer or its temporary class is
        /// missing, or no project is open. Otherwise it returns true, whether or not the layer has
        /// a 数据年份 field to update.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            //初始化
            if (mg_contextObj == null)
            {
                return false;
            }

            MG_LayerInfo lyrInfo = mg_contextObj.GetLayerInfo(strLyrName);
            if (lyrInfo == null || lyrInfo.TmpSFCls == null)
            {
                return false;
            }

            if (GApp.g_alterManageObj.m_openPrjObj == null)
            {
                return false;
            }

            // A negative index means the field was not found, and then the year update is skipped.
            short blrqFieldIndex = (short)BaseFldOper.bridadorGetFieldNo(lyrInfo.TmpSFCls, "数据年份", false);
            if (blrqFieldIndex >= 0)
            {
                SJNFMaintain.begin(lyrInfo);
            }

            return true;
        }

        /// <summary>
        /// Takes the text before the first comma and, if it is at least 12 characters long, returns
        /// the four characters at positions 8–11 when they parse as an integer, else null. For
        /// example, "ABCDEFGH1234XYZ,..." gives "1234" and "ABCDEFGHxy12" gives null.
        /// </summary>
        private string GetBGRQFromClassifyInfo(string strClassifyInfo)
        {
            if (strClassifyInfo == null)
            {
                return null;
            }
            string[] info = strClassifyInfo.Split(new char[] { ',' });
            if (info.Length == 0 || info[0].Length < 12)
            {
                return null;
            }
            string sbgrq = info[0].Substring(8, 4);
            int bgrq;
            try
            {
                bgrq = Convert.ToInt32(sbgrq);
                return sbgrq;
            }
            catch
            {
                return null;
            }
        }

    }

    #endregion


    /// <summary>
    /// Stateless helper: begin finds the records whose area changed and writes one shared 数据年份
    /// value into each of them.
    /// </summary>
    public class SJNFMaintain
    {
        // 流程入口
        public static void begin(MG_LayerInfo _LayerInfo)
        {
            // Nothing to do for a missing layer or an empty temporary class.
            if (_LayerInfo == null || _LayerInfo.TmpSFCls == null || _LayerInfo.TmpSFCls.Count == 0)
                return;

            // 1.获取 数据年份字段的索引 dsIndex
            short dsIndex = (short)BaseFldOper.bridadorGetFieldNo(_LayerInfo.TmpSFCls, "数据年份", false);
            if (dsIndex < 0)
                return;

            // 2.获取 图形发生变化的地类图斑 的OID集合
            List<long> changedRcd = new List<long>();
            SFeatureCls tmpSFCls = _LayerInfo.TmpSFCls;

            // 创建记录的Query
            RecordSet rcdSet;
            QueryDef query = new QueryDef();
            query.CursorType = SetCursorType.PerCall | SetCursorType.DynamicCursor;

            rcdSet = tmpSFCls.Select(query);       // 检索记录集

            // 0.01 is the tolerance; only area differences strictly above it count as a change.
            GetAreaChangeddLTB(rcdSet, ref changedRcd, 0.01);


            // 3.设定被修改的 地类图斑 "数据年份"的赋值为默认值，无默认值时取当前年份
            if (changedRcd != null && changedRcd.Count > 0)
            {
                // A configured default takes priority. The current year is used when the lookup
                // finds none (GetDefauleVal then returns "").
                string dsSetValue = AttControlCfgParser.GetDefauleVal(_LayerInfo.strLayerName, "数据年份");
                if (string.IsNullOrEmpty(dsSetValue))
                {
                    dsSetValue = DateTime.Now.Year.ToString();
                }

                // All attribute updates go into one modify batch, closed by EndBatch after the
                // loop. Records whose attributes GetAtt cannot return are skipped without leaving
                // the batch.
                _LayerInfo.TmpSFCls.BeginBatch(BatchType.Modify);
                foreach (long oid in changedRcd)
                {
                    MapGIS.GeoObjects.Att.Record recTmp = _LayerInfo.TmpSFCls.GetAtt(oid);
                    if (recTmp == null)
                        continue;

                    // Every changed record receives the same string, written into the field found
                    // at dsIndex.
                    recTmp.set_FldVal(dsIndex, dsSetValue);
                    _LayerInfo.TmpSFCls.UpdateAtt(oid, recTmp);
                }
                _LayerInfo.TmpSFCls.EndBatch();
            }

        }

        // 获取 被变更的地类图斑的oid集合
        private static void GetAreaChangeddLTB(RecordSet rcdSetIn, 
            ref List<long> oidList, double precision)
        {
            // The method only appends to oidList, so entries already in it are kept; a null record
            // set or list leaves it unchanged.
            if (rcdSetIn == null || oidList == null)
                return;

            double oldValue;
            double tbValue;
            long tbOid;

            MapGIS.GeoObjects.Att.Record recTmp = new MapGIS.GeoObjects.Att.Record();

            // Starts at the first record; the loop treats a null Att as the end of the data.
            rcdSetIn.MoveFirst();
            // 循环读取数据集中的每一记录
            while (rcdSetIn.Att != null)
            {
                // 获取关联属性和对应图形的信息
                recTmp = rcdSetIn.Att;
                tbOid = rcdSetIn.CurrentID;
                // The previous area is read from a field whose name is the area field name
                // prefixed with "old".
                oldValue = Convert.ToDouble(recTmp.get_FldVal("old" + FN_DLTB_MG.strTbmj));
                // 获得 外业矢量层的 地类图斑面积
                tbValue = Convert.ToDouble(recTmp.get_FldVal(FN_DLTB_MG.strTbmj));

                // Worked example: old 100.00 and new 100.02 differ by 0.02, which exceeds 0.01, so
                // the OID is kept; 100.00 against 100.005 is not kept.
                if (Math.Abs(oldValue - tbValue) > precision)
                {
                    oidList.Add(tbOid);
                }

                rcdSetIn.MoveNext();
            }

        }
    }

    /// <summary>
    /// Shows the attribute dialog for one layer's features.
    /// </summary>
    public class AO_MG_ShowAttDlg_DLTB : AO_MG_ShowAttDlg
    {
        public AO_MG_ShowAttDlg_DLTB()
        {
            m_bShowProgress = false;
        }
        /// <summary>
        /// lyrInfo is tested only after IniLyrInfo and GetEntityList have run. The checks on
        /// entityNum and the temporary class only write debug output and never stop the operation.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
                return false;

            DebugTool.yDebugStr("开始IniLyrInfo...");
            IniLyrInfo();
            DebugTool.yDebugStr("结束IniLyrInfo...");
            DebugTool.yDebugStr("开始GetEntityList...");
            GetEntityList();
            DebugTool.yDebugStr("结束GetEntityList...");
            if (lyrInfo == null)
            {
                strErrorContent = "NONSHOW";
                return false;
            }

            if (entityNum == null)
            {
                DebugTool.yDebugStr("entityNum==null");
            }
            else
            {
                DebugTool.yDebugStr(string.Format("要显示的图元个数:{0}", entityNum.Count));
            }

            if (lyrInfo.TmpSFCls == null)
            {
                DebugTool.yDebugStr("lyrInfo.TmpSFCls==null");
            }
            else
            {
                if (lyrInfo.TmpSFCls.Count <= 0)
                {
                    DebugTool.yDebugStr("lyrInfo.TmpSFCls.Count <=0");
                }
            }
              
            DebugTool.yDebugStr("开始GetLayerParm...");

            List<long> levelPatentList = new List<long>();  //一张图地类图斑高层地类
            List<LyrParm> lyrParms = new List<LyrParm>();
            LyrParm lyrParm = null;
            // The temporary feature class is used when it has records. The annotation class is
            // used only if the feature class is missing or empty, and with neither the operation
            // ends with NONSHOW.
            if (lyrInfo.TmpSFCls != null && lyrInfo.TmpSFCls.Count > 0)
            {
                // When a subject field name is set, this collects the OID of each record whose
                // value in that field is non-blank. With no name the list stays empty but is still
                // passed to the form.
                if (!string.IsNullOrWhiteSpace(strSubjectType))
                {
                    RecordSet rs = lyrInfo.TmpSFCls.Select(null);
                    if (rs != null && rs.Count > 0)
                    {
                        rs.MoveFirst();
                        while (!rs.IsEOF)
                        {
                            string strlevelLand = rs.Att.GetFldToStr(strSubjectType);
                            if (!string.IsNullOrWhiteSpace(strlevelLand))
                            {
                                levelPatentList.Add(rs.CurrentID);
                            }
                            rs.MoveNext();
                        }
                    }
                }
                lyrParm = new LyrParm(lyrInfo.strLayerName, lyrInfo.TmpSFCls, entityNum,
                    strKeyFldName, "", "", "");
            }
            else if (lyrInfo.TmpAnnCls != null && lyrInfo.TmpAnnCls.Count > 0)
            {
                lyrParm = new LyrParm(lyrInfo.strLayerName, lyrInfo.TmpAnnCls, entityNum,
                    strKeyFldName, "", "", "");
            }
            else
            {
                strErrorContent = "NONSHOW";
                return false;
            }

            DebugTool.yDebugStr("结束GetLayerParm...");
            // lyrParms holds exactly one entry, the LyrParm built above.
            lyrParms.Add(lyrParm);

            bool bJumpTo = false;
            // A null or empty bJumpToRcd leaves jumping off, and "0" also means off. Any other
            // text, such as "1", turns it on.
            if (!string.IsNullOrEmpty(bJumpToRcd))
            {
                bJumpTo = bJumpToRcd.CompareTo("0") == 0 ? false : true;
            }
            DebugTool.yDebugStr("开始AttForm_DLTB...");
            AttForm_DLTB attForm = new AttForm_DLTB(lyrParms, bJumpTo, levelPatentList);
            DialogResult dr = attForm.ShowDialog();
            // Only Cancel counts as failure; any other dialog result returns true.
            if (dr == DialogResult.Cancel)
            {
                strErrorContent = "操作取消";
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Runs the same flow as AO_MG_ShowAttDlg_DLTB, but puts the form into modify mode before
    /// showing it.
    /// </summary>
    public class AO_MG_ShowModifyAttDlg_DLTB : AO_MG_ShowAttDlg
    {
        public AO_MG_ShowModifyAttDlg_DLTB()
        {
            m_bShowProgress = false;
        }

        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
                return false;

            DebugTool.yDebugStr("开始IniLyrInfo...");
            IniLyrInfo();
            DebugTool.yDebugStr("结束IniLyrInfo...");
            DebugTool.yDebugStr("开始GetEntityList...");
            GetEntityList();
            DebugTool.yDebugStr("结束GetEntityList...");
            if (lyrInfo == null)
            {
                strErrorContent = "NONSHOW";
                return false;
            }
            if (entityNum == null)
            {
                DebugTool.yDebugStr("entityNum==null");
            }
            else
            {
                DebugTool.yDebugStr(string.Format("要显示的图元个数:{0}", entityNum.Count));
            }

            if (lyrInfo.TmpSFCls == null)
            {
                DebugTool.yDebugStr("lyrInfo.TmpSFCls==null");
            }
            else
            {
                if (lyrInfo.TmpSFCls.Count <= 0)
                {
                    DebugTool.yDebugStr("lyrInfo.TmpSFCls.Count <=0");
                }
            }

            DebugTool.yDebugStr("开始GetLayerParm...");

            List<long> levelPatentList = new List<long>();  //一张图地类图斑高层地类
            List<LyrParm> lyrParms = new List<LyrParm>();
            LyrParm lyrParm = null;
            if (lyrInfo.TmpSFCls != null && lyrInfo.TmpSFCls.Count > 0)
            {
                // Same subject-field scan as the view operation: OIDs with a non-blank value are
                // passed on to the form.
                if (!string.IsNullOrWhiteSpace(strSubjectType))
                {
                    RecordSet rs = lyrInfo.TmpSFCls.Select(null);
                    if (rs != null && rs.Count > 0)
                    {
                        rs.MoveFirst();
                        while (!rs.IsEOF)
                        {
                            string strlevelLand = rs.Att.GetFldToStr(strSubjectType);
                            if (!string.IsNullOrWhiteSpace(strlevelLand))
                            {
                                levelPatentList.Add(rs.CurrentID);
                            }
                            rs.MoveNext();
                        }
                    }
                }
                lyrParm = new LyrParm(lyrInfo.strLayerName, lyrInfo.TmpSFCls, entityNum,
                    strKeyFldName, "", "", "");
            }
            else if (lyrInfo.TmpAnnCls != null && lyrInfo.TmpAnnCls.Count > 0)
            {
                lyrParm = new LyrParm(lyrInfo.strLayerName, lyrInfo.TmpAnnCls, entityNum,
                    strKeyFldName, "", "", "");
            }
            else
            {
                strErrorContent = "NONSHOW";
                return false;
            }

            DebugTool.yDebugStr("结束GetLayerParm...");
            lyrParms.Add(lyrParm);

            bool bJumpTo = false;
            if (!string.IsNullOrEmpty(bJumpToRcd))
            {
                bJumpTo = bJumpToRcd.CompareTo("0") == 0 ? false : true;
            }
            DebugTool.yDebugStr("开始AttForm_DLTB...");
            AttForm_DLTB attForm = new AttForm_DLTB(lyrParms, bJumpTo, levelPatentList);
            // Must be set before ShowDialog, which blocks until the form is closed.
            attForm.SetIsModifyPro(true);
            DialogResult dr = attForm.ShowDialog();
            if (dr == DialogResult.Cancel)
            {
                strErrorContent = "操作取消";
                return false;
            }
            return true;
        }
    }
}
