/*
 * Balances the parcel areas of the 地类图斑 layer against the control areas of the 行政区 layer in the
 * current map. On load, InitializeArea reads both layers once. It fills per-code and per-record
 * dictionaries, split by whether 描述说明 is "01" (island) or anything else (land). The 平差 button
 * hands a thread wrapping BalanceArea to a FormProgress dialog. That work spreads each region's
 * area difference over its parcels in 0.01 steps inside m_dltbOidArea, and UpdateDltbAtt then
 * writes that map back into the 图斑面积 field. The totals shown after balancing or after a type
 * change are recomputed from the per-record dictionaries, so InitializeArea must have filled them
 * first.
 */
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    /// <summary>
    /// 行政区平差地类图斑
    /// </summary>
    public class FrmXzqToDltb : DevExpress.XtraEditors.XtraForm
    {
        #region 定义字段
        /// <summary>
        /// Smallest total btnOK_Click accepts. A parsed total below 0.000001 stops balancing before
        /// any work is done; this covers zero, a negative total and label text that does not parse.
        /// </summary>
        private const double LAND_EPSINON = 0.000001;
        #endregion

        #region 定义变量
        /// <summary>
        /// Designer controls. radioGroup1.SelectedIndex (0 all, 1 land only, 2 island only) picks
        /// which dictionaries the totals and the balancing use.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.RadioGroup radioGroup1;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.GroupBox groupBox3;
        private DevExpress.XtraEditors.LabelControl lblKzmj;
        private DevExpress.XtraEditors.LabelControl lblTbmj;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        /// <summary>
        /// Sum of all parcel-code sums in m_dltbArea, rounded to 2 decimals at the end of
        /// InitializeArea and shown in lblTbmj when loading finishes.
        /// </summary>
        private Double m_dTbArea = 0.0;
        /// <summary>
        /// Sum of all region-code sums in m_xzqArea, rounded the same way and shown in lblKzmj.
        /// </summary>
        private Double m_dKzmj = 0.0;
        //保存图层句柄
        private SFeatureCls m_sfclsXZQ = null;
        /// <summary>
        /// With m_sfclsXZQ above, these are the layer handles InitializeArea looks up by name. Both
        /// are null until it runs, and later steps read geometry and write attributes through them.
        /// </summary>
        private SFeatureCls m_sfclsDltb = null;
        //行政区属性
        private Dictionary<string, double> m_xzqArea = new Dictionary<string, double>();
        /// <summary>
        /// Region sums keyed by the first 12 characters of 行政区代码. m_xzqArea holds every record,
        /// m_xzqHdArea the records whose 描述说明 is "01" and m_xzqLdArea all others. A code carried by
        /// several records accumulates their areas.
        /// </summary>
        private Dictionary<string, double> m_xzqHdArea = new Dictionary<string, double>();
        private Dictionary<string, double> m_xzqLdArea = new Dictionary<string, double>();
        /// <summary>
        /// Control area per region record ID. The multi-piece balancing branch and the total
        /// displays read it, and balancing never changes it.
        /// </summary>
        private Dictionary<long, double> m_xzqOidArea = new Dictionary<long, double>();
        /// <summary>
        /// Region record IDs grouped by 12-character code, split island/land like the area sums. A
        /// list with more than one ID sends that code into the piece-by-piece spatial branch of the
        /// balancing methods.
        /// </summary>
        private Dictionary<string, List<long>> m_xzqHdOid = new Dictionary<string, List<long>>();
        private Dictionary<string, List<long>> m_xzqLdOid = new Dictionary<string, List<long>>();
        //地类图斑属性
        private Dictionary<string, double> m_dltbArea = new Dictionary<string, double>();
        /// <summary>
        /// Parcel sums keyed by the first 12 characters of 座落单位代码 and split island/land the same
        /// way. In the single-piece branch a parcel is matched to a region only by this code prefix
        /// and its description.
        /// </summary>
        private Dictionary<string, double> m_dltbHdArea = new Dictionary<string, double>();
        private Dictionary<string, double> m_dltbLdArea = new Dictionary<string, double>();
        /// <summary>
        /// Area per parcel record ID. It is filled from 图斑面积 on load, adjusted in place by the
        /// balancing methods and written back in full by UpdateDltbAtt.
        /// </summary>
        private Dictionary<long, double> m_dltbOidArea = new Dictionary<long, double>();
        /// <summary>
        /// Parcel record IDs grouped by code and by island/land. The single-piece balancing branch
        /// takes its parcel set from these lists.
        /// </summary>
        private Dictionary<string, List<long>> m_dltbHdOid = new Dictionary<string, List<long>>();
        private Dictionary<string, List<long>> m_dltbLdOid = new Dictionary<string, List<long>>();

        /// <summary>
        /// Parcel IDs whose area was adjusted in the current balancing run. It is cleared when the
        /// run starts and holds each ID once.
        /// </summary>
        private List<long> m_lstUpdateOid = new List<long>();

        /// <summary>
        /// Designer container released in Dispose. InitializeComponent adds nothing to it, so it
        /// stays null here.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        public FrmXzqToDltb()
        {
            // Only builds the controls; all layer reading waits for the Load event.
            InitializeComponent();
        }
        /// <summary>
        /// 窗体Load事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数 </param>
        private void FrmXzqToDltb_Load(object sender, EventArgs e)
        {
            // Empties the per-code sums, the parcel per-record maps and the update list before
            // InitializeArea fills them again.
            m_xzqArea.Clear();
            m_xzqHdArea.Clear();
            m_xzqLdArea.Clear();

            m_dltbArea.Clear();
            m_dltbHdArea.Clear();
            m_dltbLdArea.Clear();

            m_dltbOidArea.Clear();
            m_dltbHdOid.Clear();
            m_dltbLdOid.Clear();

            m_lstUpdateOid.Clear();

            // InitializeArea goes into the thread handed to FormProgress. ShowDialog blocks this
            // handler until the progress dialog closes, and only after that are the totals copied
            // into the labels.
            Thread pThread = new Thread(new ParameterizedThreadStart(InitializeArea));
            FormProgress frm = new FormProgress("初始化面积", pThread, null);
            // The progress dialog gets its status text through the process environment variable
            // ThreadStatus.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在初始化面积...");
            frm.ShowDialog();

            // InitializeArea may return before its final summing because of a missing layer, a
            // missing field or a short code. In that case both totals keep their previous values,
            // 0 on a first load, and btnOK_Click refuses to balance on a zero total.
            lblTbmj.Text = m_dTbArea.ToString();
            lblKzmj.Text = m_dKzmj.ToString();
        }

        /// <summary>
        /// Thread body that reads both layers in full and fills every area and ID dictionary; objt
        /// is not used. Each early return only writes a debug message, so the form still opens with
        /// whatever was gathered.
        /// </summary>
        private void InitializeArea(Object objt)
        {
            DebugTool.yDebugStrTime("初始化开始... ");

            // The map comes from the global current map, and the two layers are found by the
            // display names 行政区 and 地类图斑.
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap((IApplication)null);

            m_sfclsXZQ = BaseMapOper.bridadorMapGetsfcls(map, "行政区", true);
            m_sfclsDltb = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);

            if (m_sfclsXZQ == null || m_sfclsDltb == null)
            {
                DebugTool.yDebugStrTime("缺失行政区或者地类图斑图层！");
                return;
            }
            //检核行政图层中各字段是否齐全
            int nFldNo_XzqID = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "行政区代码", false);
            int nFldNo_KzArea = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "调查面积", false);
            int nFldNo_Des_Xzq = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "描述说明", false);
            //检核地类图斑图中各字段是否齐全
            int nFldNo_XzqID_ByDltb = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "座落单位代码", false);
            int nFldNo_Area_ByDltb = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "图斑面积", false);
            int nFldNo_Des_Dltb = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "描述说明", false);
            // A negative field number means the named field is absent. Any one absent field on
            // either layer stops the scan before a record is read.
            if (nFldNo_XzqID < 0 || nFldNo_KzArea < 0 || nFldNo_Des_Xzq < 0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层缺失{1}或{2}或{3}字段！", "行政区", "行政区代码", "调查面积", "描述说明"));
                return;
            }
            if (nFldNo_XzqID_ByDltb < 0 || nFldNo_Area_ByDltb < 0 || nFldNo_Des_Dltb < 0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层缺失{1}或{2}或{3}字段！", "地类图斑", "座落单位代码", "图斑面积", "描述说明"));
                return;
            }
            //行政区统计
            QueryDef pQueryDef = new QueryDef();
            // No spatial filter is set on this query before Select, so the scan below walks the
            // region layer's cursor from first to last.
            pQueryDef.CursorType = SetCursorType.SpatialQuery;

            RecordSet pRecordSet = m_sfclsXZQ.Select(pQueryDef);
            if (pRecordSet != null)
            {
                Record pRecord = null;
                long lngID = 0;
                object fldval = null;
                string strXzqID = "";
                string strDes = "";
                double dbArea = 0;
                double dbTmpArea = 0;
                // The loop ends when the move fails or the cursor is at BOF or EOF.
                for (bool bret = pRecordSet.MoveFirst(); bret && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bret = pRecordSet.MoveNext())
                {
                    // Per-record values are reset so that a missing field value yields an empty
                    // code or a zero area rather than the previous record's value.
                    strDes = "";
                    strXzqID = "";
                    dbArea = 0;
                    lngID = pRecordSet.CurrentID;
                    pRecord = pRecordSet.Att;
                    // A record without attributes is skipped and takes part in no sum.
                    if (pRecord == null)
                    {
                        continue;
                    }
                    fldval = pRecord.get_FldVal(nFldNo_XzqID);
                    if (fldval != null)
                    {
                        strXzqID = fldval.ToString();
                    }
                    // A code shorter than 12 characters aborts the whole scan. This includes a
                    // null value, which leaves the empty string. The dictionaries are left partly
                    // filled and no totals are computed.
                    if (strXzqID.Length < 12)
                    {
                        DebugTool.yDebugStrTime(string.Format("{0}图层中{1}字段值存在错误！", "行政区", "行政区代码"));
                        return;
                    }
                    // Only the first 12 characters form the key, so region codes that differ only
                    // after that point are pooled. Two records whose codes share a 12-character
                    // prefix and end in 001 and 002 both add to the same key.
                    strXzqID = strXzqID.Substring(0, 12);
                    fldval = pRecord.get_FldVal(nFldNo_KzArea);
                    // If the area does not parse, TryParse leaves 0. Rounding to 2 decimals then
                    // turns 1234.567 into 1234.57, so every stored area sits on the 0.01 grid.
                    if (fldval != null) double.TryParse(fldval.ToString(), out dbArea);
                    dbArea = System.Math.Round(dbArea, 2);
                    fldval = pRecord.get_FldVal(nFldNo_Des_Xzq);
                    if (fldval != null) strDes = fldval.ToString();
                    // Only the exact text "01" marks an island record. Any other text, including
                    // an empty value, is treated as land.
                    if (strDes == "01") //海岛
                    {
                        if (m_xzqHdArea.ContainsKey(strXzqID))
                        {
                            dbTmpArea = m_xzqHdArea[strXzqID] + dbArea;
                            m_xzqHdArea[strXzqID] = dbTmpArea;
                        }
                        else
                        {
                            m_xzqHdArea.Add(strXzqID, dbArea);
                        }
                        // The existing list is changed in place; writing it back under the same
                        // key leaves the dictionary as it was.
                        if (m_xzqHdOid.ContainsKey(strXzqID))
                        {
                            List<long> lstLngIDs = m_xzqHdOid[strXzqID];
                            lstLngIDs.Add(lngID);
                            m_xzqHdOid[strXzqID] = lstLngIDs;
                        }
                        else
                        {
                            List<long> lstLngIDs = new List<long>();
                            lstLngIDs.Add(lngID);
                            m_xzqHdOid.Add(strXzqID, lstLngIDs);
                        }
                    }
                    else
                    {
                        if (m_xzqLdArea.ContainsKey(strXzqID))
                        {
                            dbTmpArea = m_xzqLdArea[strXzqID] + dbArea;
                            m_xzqLdArea[strXzqID] = dbTmpArea;
                        }
                        else
                        {
                            m_xzqLdArea.Add(strXzqID, dbArea);
                        }
                        if (m_xzqLdOid.ContainsKey(strXzqID))
                        {
                            List<long> lstLngIDs = m_xzqLdOid[strXzqID];
                            lstLngIDs.Add(lngID);
                            m_xzqLdOid[strXzqID] = lstLngIDs;
                        }
                        else
                        {
                            List<long> lstLngIDs = new List<long>();
                            lstLngIDs.Add(lngID);
                            m_xzqLdOid.Add(strXzqID, lstLngIDs);
                        }
                    }
                    // Every record is added here whichever branch it took, so for each code
                    // m_xzqArea equals the island sum plus the land sum.
                    if (m_xzqArea.ContainsKey(strXzqID))
                    {
                        dbTmpArea = m_xzqArea[strXzqID] + dbArea;
                        m_xzqArea[strXzqID] = dbTmpArea;
                    }
                    else
                    {
                        m_xzqArea.Add(strXzqID, dbArea);
                    }
                    // Dictionary.Add throws if the same record ID comes up twice, so each region
                    // ID must appear once in the cursor.
                    m_xzqOidArea.Add(lngID, dbArea);
                }

                pRecordSet.Dispose();
            }
            //地类图斑统计
            QueryDef pQueryDef_Dltb = new QueryDef();
            // Same full scan over the parcel layer. It is keyed by the first 12 characters of
            // 座落单位代码 and split by 描述说明 exactly as the region scan.
            pQueryDef_Dltb.CursorType = SetCursorType.SpatialQuery;

            RecordSet pRecordSet_Dltb = m_sfclsDltb.Select(pQueryDef_Dltb);
            if (pRecordSet_Dltb != null)
            {
                Record pRecord = null;
                long lngID = 0;
                object fldval = null;
                string strXzqID = "";
                string strDes = "";
                double dbArea = 0;
                double dbTmpArea = 0;
                for (bool bret = pRecordSet_Dltb.MoveFirst(); bret && !pRecordSet_Dltb.IsBOF && !pRecordSet_Dltb.IsEOF; bret = pRecordSet_Dltb.MoveNext())
                {
                    strDes = "";
                    strXzqID = "";
                    dbArea = 0;
                    lngID = pRecordSet_Dltb.CurrentID;
                    pRecord = pRecordSet_Dltb.Att;
                    if (pRecord == null)
                    {
                        continue;
                    }
                    fldval = pRecord.get_FldVal(nFldNo_XzqID_ByDltb);
                    if (fldval != null)
                    {
                        strXzqID = fldval.ToString();
                    }
                    // A short location code stops the scan here too. The region dictionaries are
                    // already complete, but the parcel ones are partial and no totals are summed.
                    if (strXzqID.Length < 12)
                    {
                        DebugTool.yDebugStrTime(string.Format("{0}图层中{1}字段值存在错误！", "地类图斑", "座落单位代码"));
                        return;
                    }
                    strXzqID = strXzqID.Substring(0, 12);
                    fldval = pRecord.get_FldVal(nFldNo_Area_ByDltb);
                    if (fldval != null) double.TryParse(fldval.ToString(), out dbArea);
                    dbArea = System.Math.Round(dbArea, 2);
                    fldval = pRecord.get_FldVal(nFldNo_Des_Dltb);
                    if (fldval != null) strDes = fldval.ToString();
                    if (strDes == "01") //海岛
                    {
                        if (m_dltbHdArea.ContainsKey(strXzqID))
                        {
                            dbTmpArea = m_dltbHdArea[strXzqID] + dbArea;
                            m_dltbHdArea[strXzqID] = dbTmpArea;
                        }
                        else
                        {
                            m_dltbHdArea.Add(strXzqID, dbArea);
                        }
                        if (m_dltbHdOid.ContainsKey(strXzqID))
                        {
                            List<long> lstLngIDs = m_dltbHdOid[strXzqID];
                            lstLngIDs.Add(lngID);
                            m_dltbHdOid[strXzqID] = lstLngIDs;
                        }
                        else
                        {
                            List<long> lstLngIDs = new List<long>();
                            lstLngIDs.Add(lngID);
                            m_dltbHdOid.Add(strXzqID, lstLngIDs);
                        }
                    }
                    else
                    {
                        if (m_dltbLdArea.ContainsKey(strXzqID))
                        {
                            dbTmpArea = m_dltbLdArea[strXzqID] + dbArea;
                            m_dltbLdArea[strXzqID] = dbTmpArea;
                        }
                        else
                        {
                            m_dltbLdArea.Add(strXzqID, dbArea);
                        }
                        if (m_dltbLdOid.ContainsKey(strXzqID))
                        {
                            List<long> lstLngIDs = m_dltbLdOid[strXzqID];
                            lstLngIDs.Add(lngID);
                            m_dltbLdOid[strXzqID] = lstLngIDs;
                        }
                        else
                        {
                            List<long> lstLngIDs = new List<long>();
                            lstLngIDs.Add(lngID);
                            m_dltbLdOid.Add(strXzqID, lstLngIDs);
                        }
                    }
                    if (m_dltbArea.ContainsKey(strXzqID))
                    {
                        dbTmpArea = m_dltbArea[strXzqID] + dbArea;
                        m_dltbArea[strXzqID] = dbTmpArea;
                    }
                    else
                    {
                        m_dltbArea.Add(strXzqID, dbArea);
                    }
                    // This per-parcel value is the starting point for balancing. Because it is
                    // already rounded to 2 decimals, whole 0.01 steps keep it on the 0.01 grid.
                    m_dltbOidArea.Add(lngID, dbArea);
                }

                pRecordSet_Dltb.Dispose();
            }


            pQueryDef.Dispose();
            pQueryDef_Dltb.Dispose();
            // Totals are plain sums of the per-code sums, rounded once. For two codes at 100.25
            // and 200.10 the control total is 300.35.
            foreach (KeyValuePair<string, double> item in m_xzqArea)
            {
                m_dKzmj += item.Value;
            }
            foreach (KeyValuePair<string, double> item in m_dltbArea)
            {
                m_dTbArea += item.Value;
            }
            m_dKzmj = System.Math.Round(m_dKzmj, 2);
            m_dTbArea = System.Math.Round(m_dTbArea, 2);

            DebugTool.yDebugStrTime("初始化结束... ");
        }

        /// <summary>
        /// 平差按钮点击
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The check works from the label text, so it uses the totals the last Load or type
            // change displayed, which belong to the selected type.
            string strKzmj = lblKzmj.Text;
            string strTbmj = lblTbmj.Text;
            double dbKzmj = 0;
            double dbTbmj = 0;
            double.TryParse(strKzmj, out dbKzmj);
            double.TryParse(strTbmj, out dbTbmj);
            if (dbKzmj < LAND_EPSINON || dbTbmj < LAND_EPSINON)
            {
                XtraMessageBox.Show("数据中行政区的“控制面积”或者地类图斑的“图斑面积”值可能存在错误！", "提示");
                return;
            }
            double dbApportionNum = System.Math.Abs(dbKzmj - dbTbmj);
            // Confirmation is asked only when the two totals differ by more than 100 square
            // metres; a difference of exactly 100.00 does not ask. Answering No leaves all data
            // unchanged.
            if (dbApportionNum > 100.000001) //相差大于100平米
            {
                if (XtraMessageBox.Show("控制面积相差过大(超过100平米),是否进行平差?", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }
            }

            // The thread wrapping BalanceArea goes to FormProgress. The success message below
            // appears once the dialog closes.
            Thread pThread = new Thread(new ParameterizedThreadStart(BalanceArea));
            FormProgress frm = new FormProgress("调平控制面积", pThread, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在调平控制面积...");
            frm.ShowDialog();

            XtraMessageBox.Show("调平完成！");
            //统计数据
            if (radioGroup1.SelectedIndex == 0) //不区分陆地和海岛
            {
                // Totals are rebuilt for the selected type from the per-record dictionaries, not
                // reread from the layers. The region values are untouched by balancing, and the
                // parcel values now carry the adjustments.
                dbKzmj = 0;
                dbTbmj = 0;
                foreach (KeyValuePair<long, double> item in m_xzqOidArea)
                {
                    dbKzmj += item.Value;
                }
                foreach (KeyValuePair<long, double> item in m_dltbOidArea)
                {
                    dbTbmj += item.Value;
                }
            }
            else if (radioGroup1.SelectedIndex == 1) //仅处理陆地
            {
                dbKzmj = 0;
                dbTbmj = 0;
                foreach (KeyValuePair<string, List<long>> item in m_xzqLdOid)
                {
                    List<long> lstLngIDs = item.Value;
                    if (lstLngIDs == null) continue;
                    int nCount = lstLngIDs.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        // The indexer assumes every ID in the grouped lists has an entry in the
                        // per-record map. InitializeArea adds the two together for each record.
                        dbKzmj += m_xzqOidArea[lstLngIDs[i]];
                    }
                }
                foreach (KeyValuePair<string, List<long>> item in m_dltbLdOid)
                {
                    List<long> lstLngIDs = item.Value;
                    if (lstLngIDs == null) continue;
                    int nCount = lstLngIDs.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        dbTbmj += m_dltbOidArea[lstLngIDs[i]];
                    }
                }
            }
            else if (radioGroup1.SelectedIndex == 2) //仅处理海岛
            {
                dbKzmj = 0;
                dbTbmj = 0;
                foreach (KeyValuePair<string, List<long>> item in m_xzqHdOid)
                {
                    List<long> lstLngIDs = item.Value;
                    if (lstLngIDs == null) continue;
                    int nCount = lstLngIDs.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        dbKzmj += m_xzqOidArea[lstLngIDs[i]];
                    }
                }
                foreach (KeyValuePair<string, List<long>> item in m_dltbHdOid)
                {
                    List<long> lstLngIDs = item.Value;
                    if (lstLngIDs == null) continue;
                    int nCount = lstLngIDs.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        dbTbmj += m_dltbOidArea[lstLngIDs[i]];
                    }
                }
            }
            // For each code handled by the single-piece branch, the parcel sum now equals the
            // control area. Codes the balancing skipped, such as a region code with no parcel of
            // the same code, still show their difference in these totals.
            dbKzmj = System.Math.Round(dbKzmj, 2);
            dbTbmj = System.Math.Round(dbTbmj, 2);
            lblKzmj.Text = dbKzmj.ToString();
            lblTbmj.Text = dbTbmj.ToString();
        }

        /// <summary>
        /// 平差数据
        /// </summary>
        private void BalanceArea(Object obj)
        {
            // Thread entry for balancing. obj is not used, and the bool from ApportionCtrAreaDeal
            // is discarded.
            ApportionCtrAreaDeal();
        }
        /// <summary>
        /// 行政区控制面积平差面积
        /// </summary>
        private bool ApportionCtrAreaDeal()
        {
            // Starts each run with an empty update list.
            m_lstUpdateOid.Clear();

            // Passes the radio index straight through as the type code. Any other index does
            // nothing, and the method still returns true.
            if (radioGroup1.SelectedIndex == 0) //不区分陆地和海岛
            {
                ApportionCtrAreaDealDltb(0);
            }
            else if (radioGroup1.SelectedIndex == 1) //仅处理陆地
            {
                ApportionCtrAreaDealDltb(1);
            }
            else if (radioGroup1.SelectedIndex == 2) //仅处理海岛
            {
                ApportionCtrAreaDealDltb(2);
            }
            return true;
        }
        /// <summary>
        /// 地类图斑控制面积平差
        /// </summary>
        /// <param name="nType">0:所有 1陆地 2海岛</param>
        private bool ApportionCtrAreaDealDltb(int nType)
        {
            // For type 0 the land pass runs before the island pass, and the attributes are written
            // once after both, so the layer gets a single batch.
            if (nType == 0)  //所有
            {
                // A false result, meaning no region code of that kind, is not checked here.
                // UpdateDltbAtt still runs and rewrites the stored areas.
                ApportionCtrAreaDealDltbLd();
                ApportionCtrAreaDealDltbHd();
                //修改属性
                UpdateDltbAtt();
            }
            else if (nType == 1) //陆地
            {
                ApportionCtrAreaDealDltbLd();
                //修改属性
                UpdateDltbAtt();
            }
            else if (nType == 2) //海岛
            {
                ApportionCtrAreaDealDltbHd();
                //修改属性
                UpdateDltbAtt();
            }
            return true;
        }
        /// <summary>
        /// 陆地 地类图斑控制面积平差
        /// </summary>
        private bool ApportionCtrAreaDealDltbLd()
        {
            // Land pass. For each land region code it takes control area minus current parcel area
            // and spreads the difference over the parcels in 0.01 steps, largest parcels first. A
            // code with one land region record uses the parcels grouped under that code. A code
            // with several records is handled record by record, using the parcels contained in
            // that record's buffered outline.
            DebugTool.yDebugStrTime("调平地类图斑(陆地)开始...");
            // With no land region codes the method returns false before opening the temporary
            // database.
            long nXzqCount = m_xzqLdArea.Count;
            if (nXzqCount <= 0) return false;

            double dbStep = 0;
            double dbStepValue = 0;
            double dbExcuteNum = 0;
            // dbStep is the unit of adjustment, matching the 2-decimal areas. dbExcuteNum is the
            // tolerance below which a remaining difference counts as zero.
            dbStep = 0.01;
            dbExcuteNum = 0.001;

            string strXzqID = "";
            double dbApportionNum = 0;
            double dbKzArea = 0;
            double dbTbArea = 0;
            long lngTbID = 0;

            //临时数据库
            DataBase pTempDB = DataBase.OpenTempDB();

            // pTempDB, opened just above, holds one throw-away feature class per region piece in
            // the multi-piece branch. It is freed after all codes are done.
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.SpatialQuery;
            SpaQueryMode pSpaQueryMode = SpaQueryMode.GeoSpaIntersect;
            // Only GeoSpaContain is used, so a parcel counts for a piece only when the buffered
            // region outline contains it.
            pSpaQueryMode = SpaQueryMode.GeoSpaContain;

            // Codes are copied into a list so the loop can index them by position.
            List<string> lstXzqid = new List<string>(m_xzqLdArea.Keys);
            // Scratch map from parcel ID to area, reused and cleared for every code and every
            // piece before it is filled.
            Dictionary<long, double> dicDltbArea = new Dictionary<long, double>();
            for (int i = 0; i < nXzqCount; i++)
            {
                dicDltbArea.Clear();
                dbTbArea = 0;
                strXzqID = lstXzqid[i];

                if (m_xzqLdOid.ContainsKey(strXzqID) == false) continue;
                List<long> lstLngIDs = m_xzqLdOid[strXzqID];
                if (lstLngIDs == null) continue;
                int nLngCounts = lstLngIDs.Count;
                // One region record for this code: the control area is the code's land sum, and
                // the parcels are those grouped under the same code.
                if (nLngCounts == 1)
                {
                    dbKzArea = m_xzqLdArea[strXzqID];
                    // A region code with no land parcel of the same code is skipped, and its
                    // difference remains.
                    if (m_dltbLdArea.ContainsKey(strXzqID) == false) continue;
                    foreach (long lngDltbID in m_dltbLdOid[strXzqID])
                    {
                        dbTbArea += m_dltbOidArea[lngDltbID];
                    }
                    // The difference is rounded to the 0.01 grid. A positive value means the
                    // parcels are too small and steps are added; a negative value means they are
                    // reduced.
                    dbApportionNum = dbKzArea - dbTbArea;
                    dbApportionNum = System.Math.Round(dbApportionNum, 2);
                    // An absolute difference under 0.001 means exactly 0 once rounded, and the
                    // code is left untouched.
                    if (System.Math.Abs(dbApportionNum) < dbExcuteNum) continue;

                    if (m_dltbLdOid.ContainsKey(strXzqID) == false) continue;
                    List<long> lstDltbLngIDs = m_dltbLdOid[strXzqID];
                    if (lstDltbLngIDs == null) continue;
                    long nLngID_DltbCounts = lstDltbLngIDs.Count;
                    if (nLngID_DltbCounts <= 0) continue;
                    for (int j = 0; j < nLngID_DltbCounts; j++)
                    {
                        lngTbID = lstDltbLngIDs[j];
                        // Areas are read from m_dltbOidArea at this moment, so any value already
                        // adjusted earlier in the same run is the starting point.
                        dicDltbArea.Add(lngTbID, m_dltbOidArea[lngTbID]);
                    }
                    //排序
                    SortValue(ref dicDltbArea);
                    // After SortValue the scratch map lists parcels from largest to smallest area,
                    // so the remainder's extra steps go to the largest parcels.
                    if (dbApportionNum >= 0)
                    {
                        dbStepValue = dbStep;
                    }
                    else
                    {
                        dbStepValue = -1.0 * dbStep;
                    }
                    long lngCounts = dicDltbArea.Count;
                    if (lngCounts <= 0) continue;
                    // Worked example: a difference of 0.05 over 3 parcels gives 5 steps, 1 per
                    // parcel with a remainder of 2. The two largest parcels gain 0.02 and the
                    // third gains 0.01. The remaining difference goes 0.05, 0.03, 0.01, 0.00 and
                    // the loop ends.
                    long lngApportionCounts = (long)System.Math.Round(System.Math.Abs(dbApportionNum) / dbStep);
                    long lngApportionPer = lngApportionCounts / lngCounts;
                    long lngApportionYs = lngApportionCounts % lngCounts;
                    // Keys are copied in sorted order so that index j follows the largest-first
                    // ranking.
                    List<long> lstLngIDs_Dltb = new List<long>(dicDltbArea.Keys);
                    for (int j = 0; j < lngCounts; j++)
                    {
                        lngTbID = lstLngIDs_Dltb[j];
                        double dbArea = dicDltbArea[lngTbID];
                        // Parcels ranked before the remainder count take one extra step. With a
                        // negative step they are lowered by the same amounts.
                        if (j < lngApportionYs)
                        {
                            dbArea = dbArea + (lngApportionPer + 1) * dbStepValue;
                            dbArea = System.Math.Round(dbArea, 2);
                            // Only the in-memory area changes here; the layer is written later by
                            // UpdateDltbAtt.
                            m_dltbOidArea[lngTbID] = dbArea;
                            // The list check is a linear search and keeps each ID in the update
                            // list once.
                            if (!m_lstUpdateOid.Contains(lngTbID))
                            {
                                m_lstUpdateOid.Add(lngTbID);
                            }
                            dbApportionNum = dbApportionNum - (lngApportionPer + 1) * dbStepValue;
                            // Stops as soon as the remaining difference is within tolerance, so
                            // the parcels after that point keep their areas.
                            if (System.Math.Abs(dbApportionNum) < dbExcuteNum)
                            {
                                break;
                            }
                        }
                        else
                        {
                            // Parcels after the remainder take the base number of steps. When
                            // there are fewer steps than parcels that base is 0, and by then the
                            // remaining difference has already reached 0.
                            dbArea = dbArea + (lngApportionPer) * dbStepValue;
                            dbArea = System.Math.Round(dbArea, 2);
                            m_dltbOidArea[lngTbID] = dbArea;
                            if (!m_lstUpdateOid.Contains(lngTbID))
                            {
                                m_lstUpdateOid.Add(lngTbID);
                            }
                            dbApportionNum = dbApportionNum - (lngApportionPer) * dbStepValue;
                            if (System.Math.Abs(dbApportionNum) < dbExcuteNum)
                            {
                                break;
                            }
                        }
                    }
                }
                else if (nLngCounts > 1) //存在多块同端行政区
                {
                    // Several region records share this code. Each piece is balanced on its own,
                    // against the parcels its outline contains, using that record's own control
                    // area.
                    for (int nj = 0; nj < nLngCounts; nj++)
                    {
                        dicDltbArea.Clear();
                        dbTbArea = 0;
                        lngTbID = lstLngIDs[nj];
                        dbKzArea = m_xzqOidArea[lngTbID];
                        IGeometry pGeo = null;
                        SFeatureCls pSFCls_Buffer = new SFeatureCls(pTempDB);
                        // A new feature class with a GUID name and the region layer's geometry
                        // type is created in the temporary database for this one piece.
                        int nRet_pSFCls_Buffer = pSFCls_Buffer.Create(Guid.NewGuid().ToString(), m_sfclsXZQ.GeomType, 0, 0, null);
                        pGeo = m_sfclsXZQ.GetGeometry(lngTbID);
                        if (pGeo is IGeometryExp)
                        {
                            // The region geometry is widened by a 0.001 buffer before the contain
                            // test. A geometry that is not IGeometryExp is never appended, which
                            // leaves the class empty.
                            pGeo = (pGeo as IGeometryExp).Buffer(0.001, 0.001);
                            if (pGeo != null)
                                pSFCls_Buffer.Append(pGeo, null, null);
                        }
                        // The buffered class is merged into one polygon whose dot list chains
                        // every ring. On null the piece is logged and skipped, and the class is
                        // closed on both paths.
                        GeoPolygon pGeei_BigPolyon = CreateBigPolygon(pSFCls_Buffer);
                        if(pGeei_BigPolyon==null)
                        {
                            DebugTool.yDebugStrTime(string.Format("行政区图层OID为{0}的图元造大区失败！", lngTbID));
                            pSFCls_Buffer.Close();
                            continue;
                        }
                        pSFCls_Buffer.Close();
                        // The merged polygon becomes the spatial filter of the shared query
                        // definition, replacing the previous piece's filter.
                        pQueryDef.SetSpatial(pGeei_BigPolyon, pSpaQueryMode);
                        RecordSet pRecordSet = m_sfclsDltb.Select(pQueryDef);
                        if (pRecordSet != null)
                        {
                            for (bool bret = pRecordSet.MoveFirst(); bret && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bret = pRecordSet.MoveNext())
                            {
                                long nLngID = pRecordSet.CurrentID;
                                // A contained parcel counts whatever its description or code, as
                                // long as it has an entry in m_dltbOidArea.
                                if (m_dltbOidArea.ContainsKey(nLngID))
                                {
                                    dbTbArea = dbTbArea + m_dltbOidArea[nLngID];
                                    dicDltbArea.Add(nLngID, m_dltbOidArea[nLngID]);
                                }
                            }
                            pRecordSet.Dispose();
                        }
                        else
                        {
                            // If Select fails, the piece is skipped.
                            continue;
                        }
                        // From here the piece goes through the same rounding, largest-first
                        // ordering and 0.01-step spreading as the single-record branch.
                        dbApportionNum = dbKzArea - dbTbArea;
                        dbApportionNum = System.Math.Round(dbApportionNum, 2);
                        if (System.Math.Abs(dbApportionNum) < dbExcuteNum) continue;
                        SortValue(ref dicDltbArea);
                        if (dbApportionNum >= 0)
                        {
                            dbStepValue = dbStep;
                        }
                        else
                        {
                            dbStepValue = -1.0 * dbStep;
                        }
                        long lngCounts = dicDltbArea.Count;
                        if (lngCounts <= 0) continue;
                        long lngApportionCounts = (long)System.Math.Round(System.Math.Abs(dbApportionNum) / dbStep);
                        long lngApportionPer = lngApportionCounts / lngCounts;
                        long lngApportionYs = lngApportionCounts % lngCounts;
                        List<long> lstLngIDs_Dltb = new List<long>(dicDltbArea.Keys);
                        for (int j = 0; j < lngCounts; j++)
                        {
                            lngTbID = lstLngIDs_Dltb[j];
                            double dbArea = dicDltbArea[lngTbID];
                            if (j < lngApportionYs)
                            {
                                dbArea = dbArea + (lngApportionPer + 1) * dbStepValue;
                                dbArea = System.Math.Round(dbArea, 2);
                                m_dltbOidArea[lngTbID] = dbArea;
                                if (!m_lstUpdateOid.Contains(lngTbID))
                                {
                                    m_lstUpdateOid.Add(lngTbID);
                                }
                                dbApportionNum = dbApportionNum - (lngApportionPer + 1) * dbStepValue;
                                if (System.Math.Abs(dbApportionNum) < dbExcuteNum)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                dbArea = dbArea + (lngApportionPer) * dbStepValue;
                                dbArea = System.Math.Round(dbArea, 2);
                                m_dltbOidArea[lngTbID] = dbArea;
                                if (!m_lstUpdateOid.Contains(lngTbID))
                                {
                                    m_lstUpdateOid.Add(lngTbID);
                                }
                                dbApportionNum = dbApportionNum - (lngApportionPer) * dbStepValue;
                                if (System.Math.Abs(dbApportionNum) < dbExcuteNum)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // The shared query definition and the temporary database are released once, after all
            // codes.
            pQueryDef.Dispose();

            DataBase.FreeTempDB(pTempDB);

            DebugTool.yDebugStrTime("调平地类图斑(陆地)结束...");
            return true;
        }
        /// <summary>
        /// 海岛 地类图斑控制面积平差
        /// </summary>
        private bool ApportionCtrAreaDealDltbHd()
        {
            // Island counterpart of the land pass, with the same steps over m_xzqHdArea,
            // m_xzqHdOid, m_dltbHdArea and m_dltbHdOid. The multi-piece branch still reads
            // m_xzqOidArea and m_dltbOidArea, which it shares with the land pass.
            DebugTool.yDebugStrTime("调平地类图斑(海岛)开始...");
            // With no island region codes the method returns false and opens no temporary
            // database.
            long nXzqCount = m_xzqHdArea.Count;
            if (nXzqCount <= 0) return false;

            double dbStep = 0;
            double dbStepValue = 0;
            double dbExcuteNum = 0;
            dbStep = 0.01;
            dbExcuteNum = 0.001;

            string strXzqID = "";
            double dbApportionNum = 0;
            double dbKzArea = 0;
            double dbTbArea = 0;
            long lngTbID = 0;

            //临时数据库
            DataBase pTempDB = DataBase.OpenTempDB();

            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.SpatialQuery;
            SpaQueryMode pSpaQueryMode = SpaQueryMode.GeoSpaIntersect;
            pSpaQueryMode = SpaQueryMode.GeoSpaContain;

            List<string> lstXzqid = new List<string>(m_xzqHdArea.Keys);
            Dictionary<long, double> dicDltbArea = new Dictionary<long, double>();
            for (int i = 0; i < nXzqCount; i++)
            {
                dicDltbArea.Clear();
                dbTbArea = 0;
                strXzqID = lstXzqid[i];

                if (m_xzqHdOid.ContainsKey(strXzqID) == false) continue;
                List<long> lstLngIDs = m_xzqHdOid[strXzqID];
                if (lstLngIDs == null) continue;
                int nLngCounts = lstLngIDs.Count;
                // One island record for the code: the parcels are those grouped under the same
                // code whose description is "01".
                if (nLngCounts == 1)
                {
                    dbKzArea = m_xzqHdArea[strXzqID];
                    // A code with no island parcel of the same code keeps its difference.
                    if (m_dltbHdArea.ContainsKey(strXzqID) == false) continue;
                    foreach (long lngDltbID in m_dltbHdOid[strXzqID])
                    {
                        dbTbArea += m_dltbOidArea[lngDltbID];
                    }
                    dbApportionNum = dbKzArea - dbTbArea;
                    dbApportionNum = System.Math.Round(dbApportionNum, 2);
                    if (System.Math.Abs(dbApportionNum) < dbExcuteNum) continue;

                    if (m_dltbHdOid.ContainsKey(strXzqID) == false) continue;
                    List<long> lstDltbLngIDs = m_dltbHdOid[strXzqID];
                    if (lstDltbLngIDs == null) continue;
                    long nLngID_DltbCounts = lstDltbLngIDs.Count;
                    if (nLngID_DltbCounts <= 0) continue;
                    for (int j = 0; j < nLngID_DltbCounts; j++)
                    {
                        lngTbID = lstDltbLngIDs[j];
                        dicDltbArea.Add(lngTbID, m_dltbOidArea[lngTbID]);
                    }
                    //排序
                    SortValue(ref dicDltbArea);
                    if (dbApportionNum >= 0)
                    {
                        dbStepValue = dbStep;
                    }
                    else
                    {
                        dbStepValue = -1.0 * dbStep;
                    }
                    long lngCounts = dicDltbArea.Count;
                    if (lngCounts <= 0) continue;
                    // Same step arithmetic as land. A difference of -0.03 over 5 parcels gives 3
                    // steps of -0.01, 0 per parcel and a remainder of 3, so the three largest
                    // parcels each lose 0.01 and the loop ends.
                    long lngApportionCounts = (long)System.Math.Round(System.Math.Abs(dbApportionNum) / dbStep);
                    long lngApportionPer = lngApportionCounts / lngCounts;
                    long lngApportionYs = lngApportionCounts % lngCounts;
                    List<long> lstLngIDs_Dltb = new List<long>(dicDltbArea.Keys);
                    for (int j = 0; j < lngCounts; j++)
                    {
                        lngTbID = lstLngIDs_Dltb[j];
                        double dbArea = dicDltbArea[lngTbID];
                        if (j < lngApportionYs)
                        {
                            dbArea = dbArea + (lngApportionPer + 1) * dbStepValue;
                            dbArea = System.Math.Round(dbArea, 2);
                            m_dltbOidArea[lngTbID] = dbArea;
                            if (!m_lstUpdateOid.Contains(lngTbID))
                            {
                                m_lstUpdateOid.Add(lngTbID);
                            }
                            dbApportionNum = dbApportionNum - (lngApportionPer + 1) * dbStepValue;
                            if (System.Math.Abs(dbApportionNum) < dbExcuteNum)
                            {
                                break;
                            }
                        }
                        else
                        {
                            dbArea = dbArea + (lngApportionPer) * dbStepValue;
                            dbArea = System.Math.Round(dbArea, 2);
                            m_dltbOidArea[lngTbID] = dbArea;
                            if (!m_lstUpdateOid.Contains(lngTbID))
                            {
                                m_lstUpdateOid.Add(lngTbID);
                            }
                            dbApportionNum = dbApportionNum - (lngApportionPer) * dbStepValue;
                            if (System.Math.Abs(dbApportionNum) < dbExcuteNum)
                            {
                                break;
                            }
                        }
                    }
                }
                else if (nLngCounts > 1) //存在多块同端行政区
                {
                    // Per-piece island branch. The contain query here is not limited to island
                    // parcels.
                    for (int nj = 0; nj < nLngCounts; nj++)
                    {
                        dicDltbArea.Clear();
                        dbTbArea = 0;
                        lngTbID = lstLngIDs[nj];
                        dbKzArea = m_xzqOidArea[lngTbID];
                        IGeometry pGeo = null;
                        SFeatureCls pSFCls_Buffer = new SFeatureCls(pTempDB);
                        int nRet_pSFCls_Buffer = pSFCls_Buffer.Create(Guid.NewGuid().ToString(), m_sfclsXZQ.GeomType, 0, 0, null);
                        pGeo = m_sfclsXZQ.GetGeometry(lngTbID);
                        if (pGeo is IGeometryExp)
                        {
                            pGeo = (pGeo as IGeometryExp).Buffer(0.001, 0.001);
                            if (pGeo != null)
                                pSFCls_Buffer.Append(pGeo, null, null);
                        }
                        // A null merged outline is logged with the region ID and the piece is
                        // skipped.
                        GeoPolygon pGeei_BigPolyon = CreateBigPolygon(pSFCls_Buffer);
                        if (pGeei_BigPolyon == null)
                        {
                            DebugTool.yDebugStrTime(string.Format("行政区图层OID为{0}的图元造大区失败！", lngTbID));
                            pSFCls_Buffer.Close();
                            continue;
                        }
                        pSFCls_Buffer.Close();
                        pQueryDef.SetSpatial(pGeei_BigPolyon, pSpaQueryMode);
                        RecordSet pRecordSet = m_sfclsDltb.Select(pQueryDef);
                        if (pRecordSet != null)
                        {
                            for (bool bret = pRecordSet.MoveFirst(); bret && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bret = pRecordSet.MoveNext())
                            {
                                long nLngID = pRecordSet.CurrentID;
                                if (m_dltbOidArea.ContainsKey(nLngID))
                                {
                                    dbTbArea = dbTbArea + m_dltbOidArea[nLngID];
                                    dicDltbArea.Add(nLngID, m_dltbOidArea[nLngID]);
                                }
                            }
                            pRecordSet.Dispose();
                        }
                        else
                        {
                            continue;
                        }
                        // This piece's difference uses its own control area from m_xzqOidArea, not
                        // the code's island sum.
                        dbApportionNum = dbKzArea - dbTbArea;
                        dbApportionNum = System.Math.Round(dbApportionNum, 2);
                        if (System.Math.Abs(dbApportionNum) < dbExcuteNum) continue;
                        SortValue(ref dicDltbArea);
                        if (dbApportionNum >= 0)
                        {
                            dbStepValue = dbStep;
                        }
                        else
                        {
                            dbStepValue = -1.0 * dbStep;
                        }
                        long lngCounts = dicDltbArea.Count;
                        if (lngCounts <= 0) continue;
                        long lngApportionCounts = (long)System.Math.Round(System.Math.Abs(dbApportionNum) / dbStep);
                        long lngApportionPer = lngApportionCounts / lngCounts;
                        long lngApportionYs = lngApportionCounts % lngCounts;
                        List<long> lstLngIDs_Dltb = new List<long>(dicDltbArea.Keys);
                        for (int j = 0; j < lngCounts; j++)
                        {
                            lngTbID = lstLngIDs_Dltb[j];
                            double dbArea = dicDltbArea[lngTbID];
                            if (j < lngApportionYs)
                            {
                                dbArea = dbArea + (lngApportionPer + 1) * dbStepValue;
                                dbArea = System.Math.Round(dbArea, 2);
                                m_dltbOidArea[lngTbID] = dbArea;
                                if (!m_lstUpdateOid.Contains(lngTbID))
                                {
                                    m_lstUpdateOid.Add(lngTbID);
                                }
                                dbApportionNum = dbApportionNum - (lngApportionPer + 1) * dbStepValue;
                                if (System.Math.Abs(dbApportionNum) < dbExcuteNum)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                dbArea = dbArea + (lngApportionPer) * dbStepValue;
                                dbArea = System.Math.Round(dbArea, 2);
                                m_dltbOidArea[lngTbID] = dbArea;
                                if (!m_lstUpdateOid.Contains(lngTbID))
                                {
                                    m_lstUpdateOid.Add(lngTbID);
                                }
                                dbApportionNum = dbApportionNum - (lngApportionPer) * dbStepValue;
                                if (System.Math.Abs(dbApportionNum) < dbExcuteNum)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // The query definition and the temporary database are released after all island codes.
            pQueryDef.Dispose();

            DataBase.FreeTempDB(pTempDB);

            DebugTool.yDebugStrTime("调平地类图斑(海岛)结束...");
            return true;
        }
        /// <summary>
        /// 更新地类图斑属性
        /// </summary>
        private void UpdateDltbAtt()
        {
            // Writes every entry of m_dltbOidArea into the 图斑面积 field through a batch update
            // buffer, not only the IDs in m_lstUpdateOid. Unchanged parcels get their 2-decimal
            // area written back as well.
            if (m_sfclsDltb == null || m_dltbOidArea == null ||
                m_dltbOidArea.Count <= 0)
            {
                return;
            }
            //获取地类图斑面积字段
            int nFldNo = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "图斑面积", false);
            // Without the field nothing is written, and the in-memory adjustments stay unsaved.
            if (nFldNo < 0)
            {
                return;
            }
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.SpatialQuery;
            // All parcel records are walked; the cursor only supplies the IDs to write.
            RecordSet pRecordSet = m_sfclsDltb.Select(pQueryDef);
            if (pRecordSet == null || pRecordSet.Count < 0)
            {
                return;
            }
            long tblgno = 0;
            double dbArea = 0;
            // The buffer is set up for this single field number, so each row carries a one-element
            // value array.
            Int16[] fldnos = new Int16[1];
            fldnos[0] = (short)nFldNo;
            UpdateBuffer upbuff = m_sfclsDltb.BatUpdateAtt(fldnos);
            for (bool bret = pRecordSet.MoveFirst(); bret && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bret = pRecordSet.MoveNext())
            {
                tblgno = pRecordSet.CurrentID;
                // Negative IDs and IDs missing from the map are not written.
                if (tblgno < 0)
                {
                    continue;
                }
                if (!m_dltbOidArea.TryGetValue(tblgno, out dbArea))
                {
                    continue;
                }
                object[] values = new object[1];
                values[0] = dbArea;

                // Rows are queued in the buffer, and nothing reaches the layer until FlushBuff.
                upbuff.AddRow(tblgno, values);
            }
            // One flush writes all queued rows once the cursor walk ends.
            bool bflg_flush = upbuff.FlushBuff();

            pRecordSet.Detach();
            pRecordSet.Dispose();
            upbuff.Dispose();
        }
        /// <summary>
        /// 任意Dictionary《string,double》排序
        /// </summary>
        public static void SortValue(ref Dictionary<string, double> dic)
        {
            // Reorders a dictionary by value, largest first. Null or empty input returns
            // unchanged.
            if (dic == null) return;
            int count = dic.Count;
            if (count <= 0) return;
            // Keys and Values enumerate in the same order, so the parallel arrays pair each key
            // with its value. Array.Sort(v, ss) sorts ascending with the keys moving alongside,
            // and reversing both arrays gives descending order. {a:2, b:5, c:3} becomes b, c, a.
            // Ties have no defined order because Array.Sort is not stable.
            string[] ss = new string[count];
            Double[] v = new Double[count];
            dic.Keys.CopyTo(ss, 0);
            dic.Values.CopyTo(v, 0);

            //value从小到大排序，key跟随变化
            Array.Sort(v, ss);

            //value从大到小
            Array.Reverse(v);
            Array.Reverse(ss);

            // The same dictionary is rebuilt in place by adding pairs in descending order, and
            // callers walk its Keys expecting that order.
            dic.Clear();
            for (int i = 0; i < count; i++)
            {
                dic.Add(ss[i], v[i]);
            }
        }
        /// <summary>
        /// 任意Dictionary《long,double》排序
        /// </summary>
        public static void SortValue(ref Dictionary<long, double> dic)
        {
            // Same descending reorder for ID-to-area maps; the balancing methods call it on their
            // scratch map. {7:12.5, 9:40.0, 3:12.5} yields 9 first, then the two 12.5 entries in
            // an unspecified order.
            if (dic == null) return;
            int count = dic.Count;
            if (count <= 0) return;
            long[] ss = new long[count];
            Double[] v = new Double[count];
            dic.Keys.CopyTo(ss, 0);
            dic.Values.CopyTo(v, 0);

            //value从小到大排序，key跟随变化
            Array.Sort(v, ss);

            //value从大到小
            Array.Reverse(v);
            Array.Reverse(ss);

            // Rebuilt by adding pairs in sorted order, so the balancing loops see the largest
            // parcel at index 0.
            dic.Clear();
            for (int i = 0; i < count; i++)
            {
                dic.Add(ss[i], v[i]);
            }
        }
        /// <summary>
        /// 根据图层对象，生成有前后端点连通后的面要素对象
        /// </summary>
        private GeoPolygon CreateBigPolygon(SFeatureCls sfcls)
        {
            // Walks every record of the given class and joins the dot sequences of all its
            // polygons and multipolygon parts into one GeoPolygon's Dots. Returns null for a null
            // class or a failed Select.
            if (sfcls == null) return null;
            GeoPolygon geo = null, geoLine_Big = new GeoPolygon();
            GeoPolygons geoP2 = null;
            List<Dots3D> lst_pDot_Big = new List<Dots3D>();
            QueryDef pQueryDef = new QueryDef();
            // An entire cursor is used here, unlike the spatial cursors elsewhere in this form.
            pQueryDef.CursorType = SetCursorType.EntireCursor;
            RecordSet pRecordSet = sfcls.Select(pQueryDef);
            if (pRecordSet != null)
            {
                pRecordSet.MoveFirst();
                while (!pRecordSet.IsEOF)
                {
                    // Geometries that are neither a polygon nor a multipolygon are ignored.
                    switch (pRecordSet.Geometry.Type)
                    {
                        case GeometryType.geoPolygon:
                            geo = pRecordSet.Geometry as GeoPolygon;
                            if (geo.Dots != null)
                            {
                                for (int i = 0; i < geo.Dots.Length; i++)
                                {
                                    lst_pDot_Big.Add(geo.Dots[i]);
                                }
                            }
                            break;
                        case GeometryType.geoPolygons:
                            geoP2 = pRecordSet.Geometry as GeoPolygons;
                            if (geoP2 != null)
                            {
                                for (int i = 0; i < geoP2.Count; i++)
                                {
                                    // Parts are appended in order, so a two-part geometry gives
                                    // the first part's dot entries followed by the second part's.
                                    for (int j = 0; j < geoP2[i].Dots.Length; j++)
                                    {
                                        lst_pDot_Big.Add(geoP2[i].Dots[j]);
                                    }
                                }
                            }
                            break;
                    }
                    pRecordSet.MoveNext();
                }
                // The list is copied into an array because Dots is assigned as an array.
                Dots3D[] geiDot = new Dots3D[lst_pDot_Big.Count];
                for (int i = 0; i < lst_pDot_Big.Count; i++)
                {
                    geiDot[i] = lst_pDot_Big[i];
                }
                geoLine_Big.Dots = geiDot;
                pRecordSet.Detach();
                return geoLine_Big;
            }
            // Null here leads to the callers' failure branch, which logs the region ID and skips
            // that piece.
            return null;
        }

        /// <summary>
        /// 取消按钮点击
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Sets Cancel as the dialog result before closing. Anything already written to the
            // layer stays written.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// 平差类型改变
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void radioGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Recomputes both displayed totals for the newly chosen type from the per-record
            // dictionaries. It enables 平差 only when both layers have data of that type.
            double dbKzmj = 0;
            double dbTbmj = 0;
            if (radioGroup1.SelectedIndex == 0) //不区分陆地和海岛
            {
                foreach (KeyValuePair<long, double> item in m_xzqOidArea)
                {
                    dbKzmj += item.Value;
                }
                foreach (KeyValuePair<long, double> item in m_dltbOidArea)
                {
                    dbTbmj += item.Value;
                }
                // Type 0 always enables the button; btnOK_Click rejects zero totals on its own.
                btnOK.Enabled = true;
            }
            else if (radioGroup1.SelectedIndex == 1) //仅陆地
            {
                dbKzmj = 0;
                dbTbmj = 0;
                // Land totals add up the per-record areas of every land ID list, so they include
                // adjustments from any earlier balancing run.
                foreach (KeyValuePair<string, List<long>> item in m_xzqLdOid)
                {
                    List<long> lstLngIDs = item.Value;
                    if (lstLngIDs == null) continue;
                    int nCount = lstLngIDs.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        dbKzmj += m_xzqOidArea[lstLngIDs[i]];
                    }
                }
                foreach (KeyValuePair<string, List<long>> item in m_dltbLdOid)
                {
                    List<long> lstLngIDs = item.Value;
                    if (lstLngIDs == null) continue;
                    int nCount = lstLngIDs.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        dbTbmj += m_dltbOidArea[lstLngIDs[i]];
                    }
                }
                // With no land region code or no land parcel code there is nothing to balance, so
                // the button is disabled.
                if (m_xzqLdArea.Count == 0 || m_dltbLdArea.Count == 0)
                {
                    btnOK.Enabled = false;
                }
                else
                {
                    btnOK.Enabled = true;
                }
            }
            else if (radioGroup1.SelectedIndex == 2) //仅海岛
            {
                dbKzmj = 0;
                dbTbmj = 0;
                foreach (KeyValuePair<string, List<long>> item in m_xzqHdOid)
                {
                    List<long> lstLngIDs = item.Value;
                    if (lstLngIDs == null) continue;
                    int nCount = lstLngIDs.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        dbKzmj += m_xzqOidArea[lstLngIDs[i]];
                    }
                }
                foreach (KeyValuePair<string, List<long>> item in m_dltbHdOid)
                {
                    List<long> lstLngIDs = item.Value;
                    if (lstLngIDs == null) continue;
                    int nCount = lstLngIDs.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        dbTbmj += m_dltbOidArea[lstLngIDs[i]];
                    }
                }
                // The same rule for island data: the button is disabled unless both island maps
                // have at least one code.
                if (m_xzqHdArea.Count == 0 || m_dltbHdArea.Count == 0)
                {
                    btnOK.Enabled = false;
                }
                else
                {
                    btnOK.Enabled = true;
                }
            }
            // Rounded to two decimals before display, matching what btnOK_Click parses back from
            // the labels.
            dbKzmj = System.Math.Round(dbKzmj, 2);
            dbTbmj = System.Math.Round(dbTbmj, 2);
            lblTbmj.Text = dbTbmj.ToString();
            lblKzmj.Text = dbKzmj.ToString();
        }

        #region 组建设计器生成的代码
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing"> 如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit dispose; the base form is
            // disposed either way.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioGroup1 = new DevExpress.XtraEditors.RadioGroup();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblKzmj = new DevExpress.XtraEditors.LabelControl();
            this.lblTbmj = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(325, 421);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 15;
            this.btnOK.Text = "平差";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioGroup1);
            this.groupBox1.Location = new System.Drawing.Point(8, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(478, 58);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "类型";
            // 
            // radioGroup1
            // 
            this.radioGroup1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radioGroup1.Location = new System.Drawing.Point(3, 18);
            this.radioGroup1.Name = "radioGroup1";
            this.radioGroup1.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.radioGroup1.Properties.Appearance.Options.UseBackColor = true;
            this.radioGroup1.Properties.Columns = 3;
            this.radioGroup1.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "不区分陆地和海岛"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "仅处理陆地"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "仅处理海岛")});
            this.radioGroup1.Size = new System.Drawing.Size(472, 37);
            this.radioGroup1.TabIndex = 0;
            this.radioGroup1.SelectedIndexChanged += new System.EventHandler(this.radioGroup1_SelectedIndexChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(406, 421);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 16;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblKzmj);
            this.groupBox3.Controls.Add(this.lblTbmj);
            this.groupBox3.Controls.Add(this.labelControl8);
            this.groupBox3.Controls.Add(this.labelControl7);
            this.groupBox3.Location = new System.Drawing.Point(8, 303);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(478, 111);
            this.groupBox3.TabIndex = 14;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "面积（平方米）";
            // 
            // lblKzmj
            // 
            this.lblKzmj.Location = new System.Drawing.Point(173, 68);
            this.lblKzmj.Name = "lblKzmj";
            this.lblKzmj.Size = new System.Drawing.Size(7, 14);
            this.lblKzmj.TabIndex = 5;
            this.lblKzmj.Text = "0";
            // 
            // lblTbmj
            // 
            this.lblTbmj.Location = new System.Drawing.Point(173, 39);
            this.lblTbmj.Name = "lblTbmj";
            this.lblTbmj.Size = new System.Drawing.Size(7, 14);
            this.lblTbmj.TabIndex = 4;
            this.lblTbmj.Text = "0";
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(30, 68);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(108, 14);
            this.labelControl8.TabIndex = 1;
            this.labelControl8.Text = "行政区总控制面积：";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(30, 39);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(120, 14);
            this.labelControl7.TabIndex = 0;
            this.labelControl7.Text = "地类图斑总图斑面积：";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelControl10);
            this.groupBox2.Controls.Add(this.labelControl6);
            this.groupBox2.Controls.Add(this.labelControl5);
            this.groupBox2.Controls.Add(this.labelControl4);
            this.groupBox2.Controls.Add(this.labelControl3);
            this.groupBox2.Controls.Add(this.labelControl2);
            this.groupBox2.Controls.Add(this.labelControl1);
            this.groupBox2.Location = new System.Drawing.Point(8, 64);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(478, 226);
            this.groupBox2.TabIndex = 13;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "说明";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(30, 201);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(383, 14);
            this.labelControl10.TabIndex = 7;
            this.labelControl10.Text = "4.需保证地类图斑和行政区图层中描述说明（海岛、陆地）字段值正确。";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(30, 178);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(251, 14);
            this.labelControl6.TabIndex = 6;
            this.labelControl6.Text = "3.处理的面积均为平方米，保留小数点后两位。";
            // 
            // labelControl5
            // 
            this.labelControl5.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl5.Location = new System.Drawing.Point(47, 141);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(431, 28);
            this.labelControl5.TabIndex = 5;
            this.labelControl5.Text = "3)若选仅处理陆地项：将用行政区的海岛总控制面积平差地类图斑的海岛总图斑面积。";
            // 
            // labelControl4
            // 
            this.labelControl4.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl4.Location = new System.Drawing.Point(47, 104);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(431, 28);
            this.labelControl4.TabIndex = 4;
            this.labelControl4.Text = "2)若选仅处理陆地项：将用行政区的陆地总控制面积平差地类图斑的陆地总图斑面积。";
            // 
            // labelControl3
            // 
            this.labelControl3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl3.Location = new System.Drawing.Point(47, 67);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(431, 28);
            this.labelControl3.TabIndex = 3;
            this.labelControl3.Text = " 1)若选不区分海岛和陆地选项：将用行政区的陆地总控制面积平差地类图斑的陆地总图斑面积、行政区的海岛总控制面积平差地类图斑的海岛总图斑面积。";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(30, 44);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(123, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "2. 如果数据中包含海岛";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(30, 21);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(339, 14);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "1. 如果数据不包含海岛，上面的选择与否都不会影响处理结果。";
            // 
            // FrmXzqToDltb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(495, 451);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmXzqToDltb";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "行政区平差地类图斑";
            this.Load += new System.EventHandler(this.FrmXzqToDltb_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

    }
}
