/*
 * Sets the 基本农田标识 attribute of every feature in the 地类图斑 layer of the current map to "0", then to
 * "1" for the features that overlap the 永久基本农田图斑 layer. It finds the overlaps with a clip overlay
 * whose output records carry the source patch's FID. The Load handler captures the map, and the
 * assign button confirms, runs UpdateDltbSfcls_LessMemory on a separate thread under a modal
 * FormProgress, then reads the outcome back. The worker and the button share state only through
 * the process environment variables ThreadStatus (stage text) and RtnValle ("1" once a marking
 * pass completes). The LessMemory variant splits the farmland features into rounds of 10000 and
 * falls back to label-point queries when an overlay fails.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using System.Windows.Forms;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects;

namespace Bridador.Survey
{
    public partial class FrmUpdateJbntbs : HelpBaseForm
    {
        /// <summary>
        /// Set by the Load handler and read on the worker thread; while it is null, both update
        /// methods return right after resetting the status variables.
        /// </summary>
        private Map _map = null;
        /// <summary>
        /// Name of the attribute being written; it is also used in every status and prompt string,
        /// so changing it retargets the whole form.
        /// </summary>
        private string _strFldName = "基本农田标识";

        public FrmUpdateJbntbs()
        {
            InitializeComponent();
            // Pinning both limits to the designer size makes the dialog non-resizable.
            MaximumSize = MinimumSize = this.Size;
        }

        /// <summary>
        /// Single-pass version: one clip overlay of the whole 地类图斑 layer against the whole farmland
        /// layer into one temporary class. Marks are written in two passes, so a patch ends as "1"
        /// only if it appears in the overlay output, and as "0" otherwise.
        /// </summary>
        private void UpdateDltbSfcls_NormalMemory()
        {
            // ThreadStatus carries the current stage text and is rewritten at each step below.
            Environment.SetEnvironmentVariable("ThreadStatus", string.Format("对地类图斑进行{0}赋值..", _strFldName));
            // RtnValle starts at "0" and becomes "1" only after the marking pass, so any early
            // return reports no success to the caller.
            Environment.SetEnvironmentVariable("RtnValle", "0");

            if (_map == null)
                return;

            SFeatureCls yjjbntLayer = BaseMapOper.bridadorMapGetsfcls(_map, "永久基本农田图斑", true);
            SFeatureCls dltbLayer = BaseMapOper.bridadorMapGetsfcls(_map, "地类图斑", true);

            if (yjjbntLayer == null || dltbLayer == null)
            {
                XtraMessageBox.Show("图层缺失！");
                return;
            }
            var query = new QueryDef();
            // An update cursor is needed because the loops below write back through UpdateAtt
            // while iterating the same selection.
            query.CursorType = SetCursorType.cNormalCursor | SetCursorType.cUpdateCursor;
            int nIndex = dltbLayer.Fields.IndexOf(_strFldName);

            if (nIndex > 0)
            {
                //Step1:统赋为“0”
                Environment.SetEnvironmentVariable("ThreadStatus", "Step1:统赋默认值..");
                // Step 1 runs before any overlay, so if the overlay later fails the layer is left
                // with every flag at "0".
                RecordSet record0 = dltbLayer.Select(query);
                if (record0 != null)
                {
                    // All writes between BeginBatch and EndBatch are grouped as one batch of
                    // attribute updates.
                    dltbLayer.BeginBatch(BatchType.cBatchNormal);
                    record0.MoveFirst();
                    while (!record0.IsEOF)
                    {
                        var record = record0.Att;
                        record.SetFldFromStr(_strFldName, "0");
                        dltbLayer.UpdateAtt(record0.CurrentID, record);

                        record0.MoveNext();
                    }
                    dltbLayer.EndBatch();
                }
                record0.Dispose();
            }
            else
            {
                XtraMessageBox.Show(string.Format("地类图斑缺失[{0}]字段！", _strFldName));
                return;
            }
            //创建临时库
            DataBase dbTemp = DataBase.OpenTempDB();

            SFeatureCls tempSfcls = new SFeatureCls(dbTemp);
            // A GUID name keeps each temporary class unique inside the temp database; a zero
            // result means creation failed, and the temp database is freed before returning.
            var createResult = tempSfcls.Create(Guid.NewGuid().ToString(), GeomType.cGeoPolygon, 0, 0);
            if (createResult == 0)
            {
                XtraMessageBox.Show("创建地类图斑分析表失败！");
                DataBase.FreeTempDB(dbTemp);
                return;
            }
            bool bSucceed = false;

            //Step2:图层求交
            Environment.SetEnvironmentVariable("ThreadStatus", "Step2:图层求交..");
            try
            {
                SPOverlayOption option = new SPOverlayOption();
                option.OverlayType = OverlayType.cSpClip;
                SpatialAnalysis spa = new SpatialAnalysis();
                spa.ShowBar = false;
                // With cSpClip, dltbLayer is clipped by the farmland layer and the pieces are
                // written to tempSfcls; an exception is shown and leaves bSucceed false.
                bSucceed = spa.SP_OverLay(dltbLayer, yjjbntLayer, tempSfcls, option);
                option.Dispose();
                spa.Dispose();
            }
            catch (System.Exception ex)
            {
                XtraMessageBox.Show(ex.Message);
            }

            if (bSucceed)
            {
                //Step3:取地类图斑相交图元
                Environment.SetEnvironmentVariable("ThreadStatus", "Step3:取地类图斑相交图元..");

                // Keys are 地类图斑 FIDs that produced at least one clipped piece; the value (the
                // piece's ID) is never read, only ContainsKey is used.
                Dictionary<long, long> sameRecdic = new Dictionary<long, long>();

                RecordSet record1 = tempSfcls.Select(query);
                if (record1 != null && record1.Count > 0)
                {
                    long iFID = 0;
                    string strFID = null;
                    record1.MoveFirst();
                    while (!record1.IsEOF)
                    {
                        //GIS_FID_Class1字段为地类图斑的FID
                        strFID = record1.Att.GetFldToStr("GIS_FID_Class1");
                        // Rows whose FID text does not parse as a long are skipped.
                        if (long.TryParse(strFID, out iFID))
                        {
                            try
                            {
                                // A patch cut into several pieces yields the same FID more than
                                // once; Add throws on the repeat and the empty catch ignores it.
                                // For example, FID 42 appearing in pieces 7 and 9 is stored once
                                // as 42→7.
                                sameRecdic.Add(iFID, record1.CurrentID);
                            }
                            catch
                            { }
                        }
                        record1.MoveNext();
                    }
                }
                record1.Dispose();

                //Step4:统赋为“1”
                Environment.SetEnvironmentVariable("ThreadStatus", string.Format("Step4:统赋{0}..", _strFldName));

                RecordSet record2 = dltbLayer.Select(query);
                if (record2 != null)
                {
                    dltbLayer.BeginBatch(BatchType.cBatchNormal);
                    record2.MoveFirst();
                    while (!record2.IsEOF)
                    {
                        // Only patches found in the overlay output are set to "1"; the others keep
                        // the "0" from Step 1.
                        if (sameRecdic.ContainsKey(record2.CurrentID))
                        {
                            var record = record2.Att;
                            record.SetFldFromStr(_strFldName, "1");
                            dltbLayer.UpdateAtt(record2.CurrentID, record);
                        }
                        record2.MoveNext();
                    }
                    dltbLayer.EndBatch();
                }
                record2.Dispose();

                query.Dispose();
                sameRecdic.Clear();

                Environment.SetEnvironmentVariable("RtnValle", "1");
            }
            else
            {
                // On overlay failure no patch is set to "1" and RtnValle stays "0".
                BaseOper.DebugTool.yDebugStr("SP_OverLay失败！");
            }
            tempSfcls.Close();
            tempSfcls.Dispose();
            //释放临时库
            DataBase.FreeTempDB(dbTemp);
        }

        /// <summary>
        /// The variant the form runs. The layer is zeroed once, then farmland features are
        /// processed in rounds of at most NMaxOnece IDs, each round copied to its own temporary
        /// class and overlaid separately, so an overlay only sees one round's polygons. Rounds only
        /// ever add "1" marks, so the results of all rounds accumulate on top of the single zeroing
        /// pass.
        /// </summary>
        private void UpdateDltbSfcls_LessMemory()
        {
            Environment.SetEnvironmentVariable("ThreadStatus", string.Format("对地类图斑进行{0}赋值..", _strFldName));
            Environment.SetEnvironmentVariable("RtnValle", "0");

            if (_map == null)
                return;

            SFeatureCls yjjbntLayer = BaseMapOper.bridadorMapGetsfcls(_map, "永久基本农田图斑", true);
            SFeatureCls dltbLayer = BaseMapOper.bridadorMapGetsfcls(_map, "地类图斑", true);
            if (yjjbntLayer == null || dltbLayer == null)
            {
                XtraMessageBox.Show("图层缺失！");
                return;
            }

            RecordSet record0 = null;
            var query = new QueryDef();
            query.CursorType = SetCursorType.cNormalCursor | SetCursorType.cUpdateCursor;
            int nIndex = dltbLayer.Fields.IndexOf(_strFldName);

            if (nIndex > 0)
            {
                //Step1:统赋为“0”
                Environment.SetEnvironmentVariable("ThreadStatus", "统赋默认值..");
                record0 = dltbLayer.Select(query);
                if (record0 != null)
                {
                    dltbLayer.BeginBatch(BatchType.cBatchNormal);
                    record0.MoveFirst();
                    while (!record0.IsEOF)
                    {
                        var record = record0.Att;
                        record.SetFldFromStr(_strFldName, "0");
                        dltbLayer.UpdateAtt(record0.CurrentID, record);

                        record0.MoveNext();
                    }
                    dltbLayer.EndBatch();
                }
                record0.Dispose();
            }
            else
            {
                XtraMessageBox.Show(string.Format("地类图斑缺失[{0}]字段！", _strFldName));
                return;
            }
            DebugTool.yDebugStr("统赋完成！");

            Environment.SetEnvironmentVariable("ThreadStatus", "开始分裂..");
            // All farmland IDs are gathered up front so that rounds can be cut by index.
            List<long> listID = new List<long>();
            record0 = yjjbntLayer.Select(query);
            if (record0 != null)
            {
                record0.MoveFirst();
                while (!record0.IsEOF)
                {
                    listID.Add(record0.CurrentID);
                    record0.MoveNext();
                }
            }

            DataBase dbTemp = DataBase.OpenTempDB();
            List<long> listOne = new List<long>();

            DebugTool.yDebugStr("打开临时库！");
            const int NMaxOnece = 10000;//每轮10000数量
            int iCount = listID.Count;//总量
            // Ceiling division: 25000 IDs give 25000 % 10000 = 5000 > 0, so 2 + 1 = 3 rounds;
            // 20000 IDs give exactly 2; 0 IDs give 0 and the loop is skipped.
            int iTry = iCount % NMaxOnece > 0 ? (iCount / NMaxOnece + 1) : (iCount / NMaxOnece);//总轮数
            DebugTool.yDebugStr(iCount.ToString());

            for (int i = 0; i < iTry; i++)
            {
                Environment.SetEnvironmentVariable("ThreadStatus", string.Format("第{0}/{1}次提取..", i + 1, iTry));
                listOne.Clear();
                // Round i covers indices [iBegin, iEnd). With 25000 IDs, round i = 2 covers 20000
                // to 24999, after iEnd is capped from 30000 to 25000.
                int iBegin = NMaxOnece * i;
                int iEnd = NMaxOnece * (i + 1);
                if (iCount < iEnd)
                {
                    iEnd = iCount;
                }
                for (int j = iBegin; j < iEnd; j++)
                {
                    listOne.Add(listID[j]);
                }

                //创建临时库
                SFeatureCls tempSfcls = new SFeatureCls(dbTemp);
                // A create failure breaks out of all remaining rounds; marks from earlier rounds
                // and the Step 1 zeros stay in place.
                int createYSResult = tempSfcls.Create(Guid.NewGuid().ToString(), GeomType.cGeoPolygon, 0, 0);
                if (createYSResult == 0)
                {
                    XtraMessageBox.Show("创建分裂表失败！");
                    break;
                }
                //创建后将数据进行备份
                bool succeedCopy = BaseClsOper.bridadorClsCopy(tempSfcls, yjjbntLayer, listOne, true);

                if (succeedCopy)
                {
                    SFeatureCls tempSfcls0 = new SFeatureCls(dbTemp);
                    int createSJResult = tempSfcls0.Create(Guid.NewGuid().ToString(), GeomType.cGeoPolygon, 0, 0);
                    if (createSJResult == 0)
                    {
                        XtraMessageBox.Show("创建地类图斑分析表失败！");
                        tempSfcls.Close();
                        tempSfcls.Dispose();
                        break;
                    }
                    bool bSucceed = false;
                    //Step2:图层求交
                    Environment.SetEnvironmentVariable("ThreadStatus", string.Format("{0}/{1} 图层求交..", i + 1, iTry));
                    try
                    {
                        SPOverlayOption option = new SPOverlayOption();
                        option.OverlayType = OverlayType.cSpClip;
                        SpatialAnalysis spa = new SpatialAnalysis();
                        spa.ShowBar = false;
                        // The clip input is again the whole 地类图斑 layer, but the clip layer holds
                        // only this round's copied polygons, which bounds the size of the overlay
                        // output.
                        bSucceed = spa.SP_OverLay(dltbLayer, tempSfcls, tempSfcls0, option);
                        option.Dispose();
                        spa.Dispose();
                    }
                    catch (System.Exception ex)
                    {
                        // Unlike the single-pass version, an exception here is only logged, and it
                        // leads into the fallback below.
                        DebugTool.yDebugStr(ex.Message);
                    }

                    if (bSucceed)//若叠加成功
                    {
                        //Step3:取地类图斑相交图元
                        Environment.SetEnvironmentVariable("ThreadStatus", string.Format("{0}/{1} 取地类图斑相交图元..", i + 1, iTry));

                        Dictionary<long, long> sameRecdic = new Dictionary<long, long>();

                        record0 = tempSfcls0.Select(query);
                        if (record0 != null && record0.Count > 0)
                        {
                            long iFID = 0;
                            string strFID = null;
                            record0.MoveFirst();
                            while (!record0.IsEOF)
                            {
                                //GIS_FID_Class1字段为地类图斑的FID
                                strFID = record0.Att.GetFldToStr("GIS_FID_Class1");
                                if (long.TryParse(strFID, out iFID))
                                {
                                    try
                                    {
                                        // Duplicate FIDs are dropped the same way as in the
                                        // single-pass version.
                                        sameRecdic.Add(iFID, record0.CurrentID);
                                    }
                                    catch
                                    { }
                                }
                                record0.MoveNext();
                            }
                        }

                        //Step4:统赋为“1”
                        Environment.SetEnvironmentVariable("ThreadStatus", string.Format("{0}/{1} 统赋{2}..", i + 1, iTry, _strFldName));

                        // Each round writes its marks through a fresh selection of the whole
                        // layer, so every round rescans every patch.
                        record0 = dltbLayer.Select(query);
                        if (record0 != null)
                        {
                            dltbLayer.BeginBatch(BatchType.cBatchNormal);
                            record0.MoveFirst();
                            while (!record0.IsEOF)
                            {
                                if (sameRecdic.ContainsKey(record0.CurrentID))
                                {
                                    var record = record0.Att;
                                    record.SetFldFromStr(_strFldName, "1");
                                    dltbLayer.UpdateAtt(record0.CurrentID, record);
                                }
                                record0.MoveNext();
                            }
                            dltbLayer.EndBatch();
                        }
                        sameRecdic.Clear();
                        // Set to "1" by any round whose overlay succeeds; a later fallback round
                        // does not reset it, and a run that only uses the fallback leaves it "0".
                        Environment.SetEnvironmentVariable("RtnValle", "1");
                    }
                    else
                    {
                        // Fallback: for each copied farmland polygon, its label point is looked up
                        // in the 地类图斑 layer and only the first patch hit is marked. A patch that
                        // overlaps the farmland polygon but does not contain its label point stays
                        // "0".
                        DebugTool.yDebugStr("叠加分析失败，进行单个图形查询！");
                        int iAcount = 0;
                        Dictionary<long, long> sameRecdic = new Dictionary<long, long>();
                        var queryOne = new QueryDef();
                        // Read-only cursor, because this selection is only iterated and never
                        // written.
                        queryOne.CursorType = SetCursorType.cNormalCursor;
                        RecordSet dmtbRecord = tempSfcls.Select(queryOne);
                        if (dmtbRecord != null && dmtbRecord.Count > 0)
                        {
                            dmtbRecord.MoveFirst();
                            while (!dmtbRecord.IsEOF)
                            {
                                Environment.SetEnvironmentVariable("ThreadStatus", string.Format("{0}/{1} 轮循查询{2}-{3}..", i + 1, iTry, tempSfcls.Count, ++iAcount));
                                GeoPolygon geoPolygon0 = dmtbRecord.Geometry as GeoPolygon;
                                if (geoPolygon0 != null)
                                {
                                    MapGIS.GeoObjects.Geometry.Dot pt0 = geoPolygon0.CaculateLabel();
                                    if (pt0 != null)
                                    {
                                        // The query box is the label point widened by 0.000001 in
                                        // each direction, in the layer's coordinate units. For
                                        // example, label (100.5, 30.2) gives x 100.499999 to
                                        // 100.500001 and y 30.199999 to 30.200001.
                                        double dPrecision = 0.000001;
                                        var queryRect = new QueryDef();
                                        queryRect.SetRect(new Rect(pt0.X - dPrecision, pt0.Y - dPrecision, pt0.X + dPrecision, pt0.Y + dPrecision), SpaQueryMode.cQIntersect);
                                        RecordSet record1 = dltbLayer.Select(queryRect);
                                        if (record1 != null && record1.Count > 0)
                                        {
                                            record1.MoveFirst();
                                            try
                                            {
                                                // Only the first record of the hit set is taken; key
                                                // and value are the same patch ID, and a repeat from
                                                // another farmland polygon is swallowed.
                                                sameRecdic.Add(record1.CurrentID, record1.CurrentID);
                                            }
                                            catch
                                            { }
                                        }
                                        if (record1 != null)
                                            record1.Dispose();
                                        queryRect.Dispose();
                                    }
                                }
                                dmtbRecord.MoveNext();
                            }
                        }
                        Environment.SetEnvironmentVariable("ThreadStatus", string.Format("{0}/{1} 统赋{2}..", i + 1, iTry, _strFldName));
                        // When no label point hit a patch, the selection and the batch are skipped
                        // entirely.
                        if (sameRecdic.Count > 0)
                        {
                            record0 = dltbLayer.Select(query);
                            if (record0 != null)
                            {
                                dltbLayer.BeginBatch(BatchType.cBatchNormal);
                                record0.MoveFirst();
                                while (!record0.IsEOF)
                                {
                                    if (sameRecdic.ContainsKey(record0.CurrentID))
                                    {
                                        var record = record0.Att;
                                        record.SetFldFromStr(_strFldName, "1");
                                        dltbLayer.UpdateAtt(record0.CurrentID, record);
                                    }
                                    record0.MoveNext();
                                }
                                dltbLayer.EndBatch();
                            }
                            sameRecdic.Clear();
                        }
                    }
                    // The overlay output class is closed every round; the temp database itself
                    // stays open until all rounds end.
                    tempSfcls0.Close();
                    tempSfcls0.Dispose();
                }
                else
                {
                    // A failed copy skips this round's analysis, but the loop continues with the
                    // next round.
                    XtraMessageBox.Show("拷贝表失败！");
                }
                if (tempSfcls != null)
                {
                    tempSfcls.Close();
                    tempSfcls.Dispose();
                }
                listOne.Clear();
            }

            query.Dispose();
            record0.Dispose();

            // The temp database opened before the loop is released only here, once, after all
            // rounds.
            DataBase.FreeTempDB(dbTemp);
        }

        /// <summary>
        /// Captures the current map for the worker and fills each combo box with a single fixed
        /// layer name; the worker looks layers up by these same names directly rather than reading
        /// the selections.
        /// </summary>
        private void FrmUpdateJbntbs_Load(object sender, System.EventArgs e)
        {
            _map = BaseGlobalOper.bridadorGetCurMap();
            comboBoxEdit1.Properties.Items.Add("地类图斑");
            comboBoxEdit2.Properties.Items.Add("永久基本农田图斑");
            comboBoxEdit1.SelectedIndex = 0;
            comboBoxEdit2.SelectedIndex = 0;
        }

        private void simpleButton1_Click(object sender, System.EventArgs e)
        {
            var dr = XtraMessageBox.Show(string.Format("是否对地类图斑的{0}字段进行重新赋值？",_strFldName), "提示",
                   MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            if (dr == DialogResult.OK)
            {
                // The LessMemory variant is the one run here; it executes on a separate thread
                // that is handed to FormProgress, which is shown modally.
                System.Threading.Thread threadUpdate = new System.Threading.Thread(new System.Threading.ThreadStart(UpdateDltbSfcls_LessMemory));
                FormProgress formPro = new FormProgress(string.Format("{0}赋值",_strFldName), threadUpdate, null);
                formPro.ShowDialog();
                // Read only after ShowDialog returns; "1" means at least one marking pass
                // completed, and any other value shows no message.
                string pRtnValle = Environment.GetEnvironmentVariable("RtnValle");
                if (pRtnValle == "1")
                {
                    XtraMessageBox.Show("赋值成功！");
                }
            }
        }

        private void simpleButton2_Click(object sender, System.EventArgs e)
        {
            // Assigning DialogResult closes the form when it was opened with ShowDialog.
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
