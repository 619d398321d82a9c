/*
 * Lets the user pick map layers that carry a "标识码" field and write codes into them, built from the
 * 6-character county code, the layer code and an 8-digit serial number. On load the form reads the
 * county code from the "行政区" layer and makes sure a per-project table of maximum numbers exists. A
 * worker thread then lists the layers into m_dtItems, which the grid shows. The two assignment
 * buttons each run a worker thread under a modal FormProgress: the full run renumbers every record
 * from 1, and the partial run fills only empty or repeated codes, starting from the highest known
 * number. Workers report through the process environment variable "ThreadStatus", which the click
 * handlers read after the dialog returns, and they push grid changes to the UI thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using System.Data;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using System.Threading;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using MapGIS.GeoObjects.Att;
using System.Data.SQLite;
using Bridador.BaseDC;
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    public partial class FrmBsmSet : HelpBaseForm
    {
        #region 变量

        /// <summary>
        /// Column captions of m_dtItems. UpdateGrid also uses them as the column names passed to
        /// SetRowCellValue, so InitGridCtrl, the workers and UpdateGrid must agree on them.
        /// </summary>
        private const string m_strColLyrName = "图层名称";
        private const string m_strColCount = "图元个数";
        private const string m_strColMaxValue = "标识码最大顺序号";
        private const string m_strColLyrCode = "层代码";
        /// <summary>
        /// Column names of the maximum-number table: the group column holds the layer's class name,
        /// the type column the fixed "BSM", and the maximum column the full last used code.
        /// </summary>
        private const string m_strGrpFld = "分组代码";
        private const string m_strTypeFld = "类型";
        private const string m_strMaxFld = "最大值";
        /// <summary>
        /// One row per listed layer. InitWork fills it and both workers read and write it; it stays
        /// null when loading fails, which is what every button handler tests for.
        /// </summary>
        DataTable m_dtItems = null;
        /// <summary>
        /// 从行政区获取的县级代码
        /// </summary>
        private string m_strXzqCode = "";
        /// <summary>
        /// Taken once in the constructor and used by every database step and every layer-code
        /// lookup; both workers return at once when it is empty.
        /// </summary>
        private string m_strCurConn = null;
        /// <summary>
        /// Set by CheckTableCada_Distribute before any SQL is built with it.
        /// </summary>
        private string m_strTblName = "";

        /// <summary>
        /// 失败回滚时里要重置的行索引与最大顺序号的对应关系
        /// </summary>
        Dictionary<int, string> m_dicIndexBSM = new Dictionary<int, string>();

        /// <summary>
        /// Only InitWork passes this application to the map lookup; the two assignment workers pass
        /// null.
        /// </summary>
        MapGIS.PluginEngine.IApplication _app = null;

        /// <summary>
        /// Created in CheckTableCada_Distribute and closed when the form closes; the SQL helpers do
        /// nothing while it is null or not open.
        /// </summary>
        CBaseOleDb _baseOleDb = null;

        /// <summary>
        /// 管理用户权限之外控制的图层限制
        /// </summary>
        List<string> _filterLayerlst = null;
        #endregion

        #region 构造

        /// <summary>
        /// With isManage true, five fixed layer names are kept out of the list that InitWork
        /// builds; otherwise every qualifying vector layer is listed.
        /// </summary>
        public FrmBsmSet(bool isManage = false)
        {
            InitializeComponent();

            this._app = BaseGlobalOper.bridadorGetCurApplication();
            this.m_strCurConn = BaseGlobalOper.bridadorGetCurConnectionStr(_app);
            if (isManage)
            {
                this._filterLayerlst = new List<string>() { "地类图斑", "村级调查区", "村级调查区界线", "行政区界线", "行政区" };
            }
        }
        #endregion

        #region 事件区
        private void FrmBsmSet_Load(object sender, EventArgs e)
        {
            // Setting minimum and maximum to the current size fixes the form at its designed size.
            this.MaximumSize = this.MinimumSize = this.Size;

            // The county code must be known before the grid is built, because InitWork stores
            // codes that contain it. If either check fails the grid is never built and m_dtItems
            // stays null, so every button does nothing.
            if (!this.GetCountyCode())
            {
                DebugTool.yDebugStr("获取县行政区代码失败");
                return;
            }

            if (!this.CheckTableCada_Distribute())
            {
                DebugTool.yDebugStr(string.Format("打开{0}表失败", this.m_strTblName));
                return;
            }

            this.InitGridCtrl();
        }

        private void Btn_SetAll_Click(object sender, EventArgs e)
        {
            if (null == this.m_dtItems) return;

            // The worker is handed to FormProgress and the dialog is shown modally; the lines
            // after ShowDialog read what the worker left in m_dicIndexBSM and in "ThreadStatus".
            Thread myThread = new Thread(new ParameterizedThreadStart(SetAllWork_flush));
            FormProgress formProgress = new FormProgress("统赋标识码", myThread, null, false);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在统赋标识码...");
            formProgress.ShowDialog();

            // Copies each stored 8-digit maximum back into the table by row index, so rows of
            // skipped layers keep their old value.
            int nCount = this.m_dtItems.Rows.Count;
            for (int i = 0; i < nCount; i++)
            {
                string strMax = "";
                if (this.m_dicIndexBSM.TryGetValue(i, out strMax))
                    this.m_dtItems.Rows[i][m_strColMaxValue] = strMax;

            }
            // Shows whatever the worker wrote last: the completion text after a full pass, or the
            // starting text set above if the worker returned before looping.
            string strMessage = "";
            strMessage = Environment.GetEnvironmentVariable("ThreadStatus");

            XtraMessageBox.Show(string.Format("{0}", strMessage), "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }
        /// <summary>
        /// 统赋标识码
        /// </summary>
        /// <param name="obj"></param>
        private void SetAllWork_flush(object obj)
        {
            // Rewrites the "标识码" of every record in each selected layer, numbering from 1 in
            // record-set order whatever codes were there before.
            if (null == this.m_dtItems || string.IsNullOrEmpty(this.m_strCurConn)) return;

            DebugTool.yDebugStrTime("正在统赋标识码...");

            //当前地图
            MapGIS.GeoMap.Map pMap = BaseGlobalOper.bridadorGetCurMap(null);
            if (null == pMap) return;

            #region 变量声明
            bool bChecked = false;
            long nStartNo = 1;
            string strBSM = "";
            int nUsedNo = 1;
            int nCurIndex = 0;
            object curValue = null;
            object curValue2 = null;
            Field iField = null;
            // Cleared on each run, so the click handler copies back only values from this run.
            this.m_dicIndexBSM.Clear();
            #endregion
            int nRowCount = m_dtItems.Rows.Count;
            for (int i = 0; i < nRowCount; i++)
            {
                // Progress is the share of rows handled before this one. For example, the fourth
                // of 8 rows (nCurIndex 3) gives 3 * 100 / 8 = 37 by integer division.
                int nPerc = nCurIndex * 100 / nRowCount;
                //设置总体进度
                FormProgress.SetCurPerc(nPerc);

                DataRow myDR = this.m_dtItems.Rows[i];
                //选择
                curValue = myDR["选择"];
                // Every skip path advances nCurIndex, so it stays equal to i and serves as the row
                // handle passed to UpdateGrid.
                if (null == curValue) { nCurIndex++; continue; }
                // A value that does not parse leaves bChecked false, so the row is skipped.
                bool.TryParse(curValue.ToString(), out bChecked);
                if (!bChecked) { nCurIndex++; continue; }

                curValue2 = myDR[m_strColLyrName];
                if (null == curValue2) { nCurIndex++; continue; }
                string strLyrName = curValue2.ToString();

                //设置单个图层进度
                Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在统赋{0}图层... 整体进度：{1}%", strLyrName, nPerc));

                var curLyr = BaseMapOper.bridadorMapGetLayer(pMap, strLyrName, true);

                if (null == curLyr) { nCurIndex++; continue; }

                IBasCls pIbasCls = curLyr.GetData();
                if (null == pIbasCls) { nCurIndex++; continue; }
                var pVectCls = pIbasCls as IVectorCls;
                if (null == pVectCls) { nCurIndex++; continue; }
                MapGIS.GeoObjects.Att.Fields fields = pVectCls.Fields;
                if (null == fields || fields.Count < 1) { nCurIndex++; continue; }
                // Both are needed: the index for the batch buffer, the field object for the type
                // and width checks.
                var nFldNo = fields.IndexOf("标识码");

                iField = fields.GetItem("标识码");
                if (nFldNo < 0 || null == iField)
                {
                    DebugTool.yDebugStrTime("缺少标识码字段");
                    nCurIndex++;
                    continue;
                }
                // The field must be a character field at least 18 wide, the combined length of
                // county code, layer code and serial.
                if (iField.FieldType != FieldType.FldChar || iField.MskLength < 18)
                {
                    DebugTool.yDebugStrTime(string.Format("【{0}】图层的标识码字段不为标准的18位字符串结构...", curLyr.Name));
                    nCurIndex++;
                    continue;
                }

                QueryDef pQry = new QueryDef();
                pQry.CursorType = SetCursorType.WriteCursor;
                // A write cursor over all records; a layer with no records is skipped and no
                // maximum is stored for it.
                RecordSet pRcdSet = pVectCls.Select(pQry);
                if (null == pRcdSet || pRcdSet.Count < 1)
                {
                    nCurIndex++;
                    pQry.Dispose();
                    continue;
                }
                
                //层代码
                var strLyrCode = BaseCfgOper.GetLyrCodeBylyrName(strLyrName, this.m_strCurConn);
                // A missing layer code is only logged. The run goes on, and the codes written are
                // then 14 characters: county code plus serial.
                if (string.IsNullOrEmpty(strLyrCode))
                {
                    DebugTool.yDebugStrTime(string.Format("图层【{0}]】获取要素代码失败", strLyrName));
                }
                // Serials restart at 1 for each layer.
                nUsedNo = 1; //重置为1，表示当前要素没有被使用的顺序号

                //批量更新，标识码要素属性表索引
                short[] szafirlds = new short[] { (short)nFldNo };
                // The buffer covers only the "标识码" column. Rows are queued by object ID and
                // written together by FlushBuff.
                UpdateBuffer updateBuf = pVectCls.BatUpdateAtt(szafirlds);
                try
                {
                    bool bMoveFirst = pRcdSet.MoveFirst();
                    // After a successful move the loop keeps going only while the cursor is on a
                    // record, neither at EOF nor at BOF.
                    while (bMoveFirst && !pRcdSet.IsEOF && !pRcdSet.IsBOF)
                    {
                        // Example: county "123456", layer code "1001" and nUsedNo 7 give "123456"
                        // + "1001" + "00000007" = "123456100100000007".
                        strBSM = m_strXzqCode + strLyrCode + nUsedNo.ToString().PadLeft(8, '0');
                        object[] myValue = { strBSM };
                        updateBuf.AddRow(pRcdSet.CurrentID, myValue);
                        nUsedNo++;
                        bMoveFirst = pRcdSet.MoveNext();
                    }
                    updateBuf.FlushBuff();
                }
                catch (SystemException ex)
                {
                    // Only SystemException is caught here; the finally block releases the cursor,
                    // buffer and query either way.
                    DebugTool.yDebugStrTime(ex.Message);
                }
                finally//无论如何都要执行的语句
                {
                    pRcdSet.Detach();
                    pRcdSet.Dispose();
                    updateBuf.Dispose();
                    pQry.Dispose();
                }
                // nUsedNo ends one past the last serial written. A layer of 5 records ends with
                // nUsedNo 6 and stores "00000005".
                nStartNo = nUsedNo - 1;
                string strMaxSerialNo = nStartNo.ToString().PadLeft(8, '0');
                // Writes the full code into the table row keyed by class name and "BSM"; only an
                // existing row changes.
                this.UpdateMaxNo(pVectCls.ClsName, "BSM", this.m_strXzqCode + strLyrCode + strMaxSerialNo);
                // Keyed by row index so the click handler can copy the value into m_dtItems after
                // the thread ends.
                this.m_dicIndexBSM.Add(nCurIndex, strMaxSerialNo);

                // Invoke runs UpdateGrid on the UI thread and waits for it to finish, since the
                // grid belongs to that thread.
                Invoke(new UpdateGridViewRow(UpdateGrid), new object[] { nCurIndex, strMaxSerialNo, strLyrCode });

                nCurIndex++;
            }//for-end

            // The second assignment replaces the first, so the click handler shows the completion
            // text.
            FormProgress.SetCurPerc(100);
            Environment.SetEnvironmentVariable("ThreadStatus", "整体进度：100%");
            Environment.SetEnvironmentVariable("ThreadStatus", "统赋标识码完毕!");
            DebugTool.yDebugStrTime("统赋标识码完毕!");
            FlowOper.SetCurFlowStatus(FlowOper.Success);

        }

        /// <summary>
        /// 更新界面控件
        /// </summary>
        /// <param name="nRowHandle"></param>
        /// <param name="strMax"></param>
        /// <param name="strLyrCode"></param>
        private void UpdateGrid(int nRowHandle, string strMax, string strLyrCode)
        {
            // Writes go through the view into the bound m_dtItems cells, with each column found by
            // its caption.
            this.gridView_BSM.SetRowCellValue(nRowHandle, m_strColMaxValue, strMax);
            this.gridView_BSM.SetRowCellValue(nRowHandle, m_strColLyrCode, strLyrCode);
        }

        /// <summary>
        /// Matches UpdateGrid so the workers can pass it to Invoke.
        /// </summary>
        private delegate void UpdateGridViewRow(int nRowHandle, string strMax, string strLyrCode);

        private void Btn_SetParts_Click(object sender, EventArgs e)
        { 
            if(null == this.m_dtItems) return;

            #region 刷新界面数据
            // Rebinds and refreshes so the grid shows the current rows and maximums before the run
            // starts.
            this.gridCtrl_BSM.DataSource = this.m_dtItems;
            this.gridCtrl_BSM.RefreshDataSource();
            #endregion

            // Unlike the full run, nothing is copied back after the dialog; the worker's own
            // Invoke calls update the grid.
            Thread myThread = new Thread(new ParameterizedThreadStart(SetPartWork));
            FormProgress formProgress = new FormProgress("补赋标识码", myThread);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在补赋标识码...");
            formProgress.ShowDialog();

            string strMessage = "";
            strMessage = Environment.GetEnvironmentVariable("ThreadStatus");

            XtraMessageBox.Show(string.Format("{0}", strMessage), "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }

        /// <summary>
        /// Gives new codes only to records whose "标识码" is empty, or repeats one seen earlier in the
        /// record set; the first record holding each code keeps it.
        /// </summary>
        private void SetPartWork(object obj)
        {
            #region 变量声明
            DebugTool.yDebugStrTime("正在补赋标识码...");
            bool bChecked = false;
            long nUsedNo = 0;//顺序号
            string strBSM = null;//新的标识码
            string strLyrCode = "";//层代码
            int nSucceed = 0;//成功行的索引
            bool bIsSucceed = false;//成功标记
            object curValue = null;
            object curValue2 = null;
            object curValue3 = null;
            long nStartNo = 0;//起始顺序号
            #endregion
            // Returns with the status text still at the starting message.
            if (string.IsNullOrEmpty(this.m_strCurConn)) 
            {
                DebugTool.yDebugStrTime("连接字符串为空");
                return;
            }

            //当前地图
            MapGIS.GeoMap.Map pMap = BaseGlobalOper.bridadorGetCurMap(null);
            if (null == pMap) return;

            int nCount = m_dtItems.Rows.Count;
            for (int i = 0; i < nCount; i++)
            {
                DataRow myDR = this.m_dtItems.Rows[i];
                //选择
                curValue = myDR["选择"];
                if (null == curValue) { nSucceed++; continue; }
                bool.TryParse(curValue.ToString(), out bChecked);
                if (!bChecked) { nSucceed++; continue; }

                curValue2 = myDR[m_strColMaxValue];
                if (null == curValue2) { nSucceed++; continue; }

                // The partial run continues from the maximum shown in the grid, or from the largest
                // sequence number of the layer's codes with this county and layer code when that is
                // higher.
                long.TryParse(curValue2.ToString(), out nStartNo);
                // Example: a grid value of "00000040" starts nUsedNo at 41. A cell reading
                // "标识码不合法" fails to parse, which leaves nStartNo at 0 and a start of 1.
                nUsedNo = nStartNo + 1;

                // Reset for each row, so a layer with nothing to fill does not reuse the previous
                // row's result.
                bIsSucceed = false;//成功标记


                curValue3 = myDR[m_strColLyrName];
                if (null == curValue3) { nSucceed++; continue; }
                string strLyrName = curValue3.ToString();

                var curLyr = BaseMapOper.bridadorMapGetLayer(pMap, strLyrName, true);
                if (null == curLyr) { nSucceed++; continue; }

                IBasCls pIbasCls = curLyr.GetData();
                if (null == pIbasCls) { nSucceed++; continue; }
                var pVectCls = pIbasCls as IVectorCls;
                if (null == pVectCls) { nSucceed++; continue; }

                // A negative field number means the layer lacks the field; the row is skipped.
                int nFldNo = BaseFldOper.bridadorGetFieldNo(pVectCls, "标识码");
                if (nFldNo < 0) { nSucceed++; continue; }
                
                //层代码
                strLyrCode = BaseCfgOper.GetLyrCodeBylyrName(strLyrName, this.m_strCurConn);
                if (string.IsNullOrEmpty(strLyrCode))
                {
                    DebugTool.yDebugStrTime(string.Format("图层【{0}]】获取要素代码失败", strLyrName));
                }
                // The modulo keeps the last 8 digits. A highest matching code of
                // 123456100100000042 gives 42 + 1 = 43, which beats 41 from the grid. With no
                // matching code the helper returns 0, giving 1, so the grid's start is kept.
                nUsedNo = Math.Max(nUsedNo, GetCharFldIntValueMaxValueFromSFCls(pVectCls, "标识码", this.m_strXzqCode + strLyrCode) % 100000000 + 1);

                QueryDef pQry = new QueryDef();
                pQry.CursorType = SetCursorType.WriteCursor;
                RecordSet pRcdSet = pVectCls.Select(pQry);
                if (null == pRcdSet || pRcdSet.Count < 1)
                {
                    nSucceed++;
                    continue;
                }
                // lstBSM holds the codes seen so far, and dicOID_BSM the new code for each object
                // ID. Nothing is written during the scan.
                List<string> lstBSM = new List<string>();
                Dictionary<long, string> dicOID_BSM = new Dictionary<long, string>();
                MapGIS.GeoObjects.Att.Record curRec = null;
                Int64 curOID = 0;
                pRcdSet.MoveFirst();
                while (!pRcdSet.IsEOF && !pRcdSet.IsBOF)
                {
                    curOID = pRcdSet.CurrentID;
                    curRec = pRcdSet.Att;
                    // Records with a non-positive ID or no attributes are passed over unchanged.
                    if (curOID <= 0)
                    {
                        pRcdSet.MoveNext();
                        continue;
                    }
                    if (null == curRec)
                    {
                        pRcdSet.MoveNext();
                        continue;
                    }
                    strBSM = curRec.GetFldToStr(nFldNo);
                    if (string.IsNullOrEmpty(strBSM))
                    {
                        strBSM = this.m_strXzqCode + strLyrCode + nUsedNo.ToString().PadLeft(8, '0');
                        nUsedNo++;
                        dicOID_BSM.Add(curOID, strBSM);
                    }
                    else
                    {
                        // If two records both hold the same code, the first keeps it and the
                        // second gets the next serial.
                        if (lstBSM.Contains(strBSM))
                        {
                            strBSM = this.m_strXzqCode + strLyrCode + nUsedNo.ToString().PadLeft(8, '0');
                            nUsedNo++;
                            dicOID_BSM.Add(curOID, strBSM);
                        }
                        else
                        {
                            lstBSM.Add(strBSM);
                        }
                    }

                    pRcdSet.MoveNext();
                }
                // The scanning cursor is released before the batch update opens its buffer on the
                // same class.
                pRcdSet.Detach();
                pRcdSet.Dispose();
                pQry.Dispose(); 

                // When no record needed a code, nothing is written and bIsSucceed stays false, so
                // the stored maximum and the grid row are left as they were.
                if (dicOID_BSM.Count > 0)
                {
                    short[] szafirlds = new short[] { (short)nFldNo };
                    UpdateBuffer updateBuf = pVectCls.BatUpdateAtt(szafirlds);
                    foreach (var curKVP in dicOID_BSM)
                    {
                        object[] myValue = { curKVP.Value };
                        updateBuf.AddRow(curKVP.Key, myValue);
                    }
                    
                    // The result of FlushBuff decides whether the new maximum is recorded.
                    bIsSucceed = updateBuf.FlushBuff();
                    updateBuf.Dispose();

                }
                if (bIsSucceed)
                {
                    //批量更新完之后再更新记录文件表
                    string strMaxSerialNo = (nUsedNo - 1).ToString().PadLeft(8, '0');
                    // Example: three codes given from 43 leave nUsedNo at 46, so "00000045" is
                    // stored as the last used serial.
                    this.UpdateMaxNo(pVectCls.ClsName, "BSM", this.m_strXzqCode + strLyrCode + strMaxSerialNo);

                    // Like nCurIndex in the full run, nSucceed is advanced on every path and
                    // equals the row index.
                    Invoke(new UpdateGridViewRow(UpdateGrid), new object[] { nSucceed, strMaxSerialNo, strLyrCode });
                }

                nSucceed++;

            }
            // This text is shown by the click handler; an early return leaves the starting text
            // instead.
            Environment.SetEnvironmentVariable("ThreadStatus", "补赋标识码完毕!");
            DebugTool.yDebugStrTime("补赋标识码完毕!");
            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }

        private void Btn_Exit_Click(object sender, EventArgs e)
        {
            // With the Cancel result set, closing runs FrmBsmSet_FormClosing, which closes the
            // database connection.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion 事件区

        #region 操作区

        /// <summary>
        /// Takes the first non-null "行政区代码" value of the "行政区" layer and keeps its first 6
        /// characters, so "123456789" gives "123456". A missing layer, no value, or a value shorter
        /// than 6 characters fails the load.
        /// </summary>
        private bool GetCountyCode()
        {
            SFeatureCls pSFCls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            if (null == pSFCls)
            {
                DebugTool.yDebugStrTime("行政区图层不存在，无法获取县代码！");
                return false;
            }

            object val = this.GetFirstValueNotNull(pSFCls, "行政区代码");
            if (null == val)
            {
                DebugTool.yDebugStrTime("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
                return false;
            }
            string strAdCode = val.ToString();
            if (strAdCode.Length < 6)
            {
                DebugTool.yDebugStrTime(string.Format("行政区图层取到行政区代码为[{0}],无法获取到县级代码，请查看图层属性是否正确！", strAdCode));
                return false;
            }

            this.m_strXzqCode = strAdCode.Substring(0, 6);
            return true;
        }

        //check表是否存在，不存在则创建
        private bool CheckTableCada_Distribute()
        {
            // Builds the table name from the project identity, opens the connection, and creates
            // the table if it is missing. Returns false when the connection string is empty, the
            // connection cannot be set, or creation fails.
            if (string.IsNullOrEmpty(this.m_strCurConn)) return false;

            string strPrjIdentity = "";
            if (null != BridadorFrame.PrjDocOperator)
            {
                strPrjIdentity = ((BridadorDocOperator)(BridadorFrame.PrjDocOperator)).PrjIdentity;
                if (!string.IsNullOrEmpty(strPrjIdentity))   //项目号不能以数字开头
                {
                    char[] charArray = strPrjIdentity.ToCharArray();
                    // A leading digit gets a "D" in front, so "12AB" gives
                    // "D12ABMaxNo_Distribute". With no project the name is just
                    // "MaxNo_Distribute".
                    if (char.IsNumber(charArray[0]))
                    {
                        strPrjIdentity = "D" + strPrjIdentity;
                    }
                }

            }

            this.m_strTblName = strPrjIdentity + "MaxNo_Distribute";

            // Kept in the field for all later reads and writes until the form closes.
            _baseOleDb = new CBaseOleDb();

            if (!_baseOleDb.SetConnection(this.m_strCurConn))
            {
                return false;
            }

            if (_baseOleDb.IsExitTab(m_strTblName))
            {
                return true;
            }

            bool bSucceed = false;
            // Three VARCHAR(30) columns: group, type and maximum, with table and column names
            // placed straight into the SQL text.
            string strCreateSql = string.Format("create table {0} ({1} VARCHAR(30),{2} VARCHAR(30),{3} VARCHAR(30))", m_strTblName, m_strGrpFld, m_strTypeFld, m_strMaxFld);
            try
            {
                bSucceed = _baseOleDb.ExecSql(strCreateSql);
            }
            catch (System.Exception myEx)
            {
                DebugTool.yDebugStrTime(myEx.ToString());
                DebugTool.yDebugStr(string.Format("创建MaxNo_Distribute表失败，sql语句：{0}", strCreateSql));
            }
            return bSucceed;

        }


        /// <summary>
        /// Builds the five-column table, fills it on a worker under a modal progress dialog, then
        /// binds it. The column indexes below follow the order of the Add calls.
        /// </summary>
        private void InitGridCtrl()
        {

            this.m_dtItems = new DataTable();
            this.m_dtItems.Columns.Add("选择", typeof(bool));
            this.m_dtItems.Columns.Add(m_strColLyrName);
            this.m_dtItems.Columns.Add(m_strColCount);
            this.m_dtItems.Columns.Add(m_strColLyrCode);
            this.m_dtItems.Columns.Add(m_strColMaxValue);

            Thread myThread = new Thread(new ParameterizedThreadStart(InitWork));
            FormProgress formProgress = new FormProgress("获取标识码信息", myThread);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在获取标识码信息...");
            formProgress.ShowDialog();

            this.gridCtrl_BSM.DataSource = m_dtItems;
            this.gridView_BSM.Columns[0].MaxWidth = 50;
            this.gridView_BSM.Columns[1].Width = 200;
            this.gridView_BSM.Columns[3].Width = 80;
            // Only "选择" stays editable: users can toggle rows but not change names, counts, layer
            // codes or maximums.
            this.gridView_BSM.Columns[1].OptionsColumn.AllowEdit = false;
            this.gridView_BSM.Columns[2].OptionsColumn.AllowEdit = false;
            this.gridView_BSM.Columns[3].OptionsColumn.AllowEdit = false;
            this.gridView_BSM.Columns[4].OptionsColumn.AllowEdit = false;
        }

        /// <summary>
        /// Lists each feature or annotation layer that has a "标识码" field and a layer code, together
        /// with the maximum serial to show for it. Layers without a layer code are logged and left
        /// out of the grid.
        /// </summary>
        private void InitWork(object obj)
        {
            
            //当前地图
            MapGIS.GeoMap.Map pMap = BaseGlobalOper.bridadorGetCurMap(this._app);
            if (null == pMap) return;

            //图层类型
            LayerType pLyrType = LayerType.N_Layer;
            IBasCls pBasCls = null;
            Fields pFds = null;
            //图层集
            List<MapGIS.GeoMap.MapLayer> listLyr = new List<MapGIS.GeoMap.MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(pMap, ref listLyr);

            if (null != listLyr)
            {
                foreach (MapGIS.GeoMap.MapLayer curLyr in listLyr)
                {
                    pLyrType = curLyr.Type;
                    // A null filter lets every layer through.
                    if (null == this._filterLayerlst || !this._filterLayerlst.Contains(curLyr.Name))
                    {

                        if (pLyrType == LayerType.FeatureLayer || pLyrType == LayerType.AnnoSuperLayer) //矢量图层
                        {
                            pBasCls = curLyr.GetData();
                            if (null == pBasCls) continue;
                            var pVectCls = pBasCls as IVectorCls;
                            if (null == pVectCls) continue;

                            //如果属性结构中存在标识码则列出
                            pFds = pVectCls.Fields;
                            if (null == pFds || pFds.Count < 1) continue;

                            int nBSMIndex = pFds.IndexOf("标识码");
                            if (nBSMIndex >= 0)
                            {
                                DataRow dr = m_dtItems.NewRow();
                                // Rows start out selected.
                                dr["选择"] = true;
                                dr[m_strColLyrName] = curLyr.Name;
                                dr[m_strColCount] = pVectCls.Count;

                                long maxNo = 0;
                                string strMaxNo = "";
                                //获取图层代码
                                string strLyrCode = BaseCfgOper.GetLyrCodeBylyrName(curLyr.Name, this.m_strCurConn);
                                if (string.IsNullOrEmpty(strLyrCode))
                                {
                                    DebugTool.yDebugStrTime(string.Format("图层【{0}]】获取层代码失败", curLyr.Name));
                                }
                                else
                                {
                                    //获取图层名获取数据库中配置的标识码最大值
                                    strMaxNo = GetMaxNo(pVectCls.ClsName, "BSM");
                                    //如果表中没有记录则获取图层属性表中的最大值作为标识码最大值组入到表里面
                                    string maxSerialNo = "";
                                    if (string.IsNullOrEmpty(strMaxNo))
                                    {

                                        // Without a prefix the whole field is compared, so the
                                        // highest code of any county or layer code wins.
                                        maxNo = GetCharFldIntValueMaxValueFromSFCls(pVectCls, "标识码");
                                        //这起用是获取顺序号的后8位
                                        strMaxNo = maxNo.ToString();
                                        // Keeps the last 8 digits as the serial, so
                                        // 123456100100000042 gives "00000042"; a short number such
                                        // as 42 is padded to "00000042".
                                        if (strMaxNo.Length > 8)
                                        {
                                            maxSerialNo = strMaxNo.Substring(strMaxNo.Length - 8, 8);
                                        }
                                        else
                                        {

                                            maxSerialNo = strMaxNo.PadLeft(8, '0');
                                        }
                                        InsertMaxNo(pVectCls.ClsName, "BSM", m_strXzqCode + strLyrCode + maxSerialNo);
                                    }
                                    //更新界面显示的数据列表
                                    if (strMaxNo.Length == 18)
                                    {
                                        // Only an 18-character value is shown as a serial. A code
                                        // with a leading zero parses to 17 digits and is shown as
                                        // "标识码不合法", as is a fallback of 0 when the layer has
                                        // records; a layer with no records shows "00000000".
                                        maxSerialNo = strMaxNo.Substring(strMaxNo.Length - 8, 8);

                                        dr[m_strColMaxValue] = maxSerialNo;
                                    }
                                    else if (pVectCls.Count == 0)
                                    {
                                        dr[m_strColMaxValue] = "00000000";
                                    }
                                    else
                                    {
                                        dr[m_strColMaxValue] = "标识码不合法";
                                    }
                                    dr[m_strColLyrCode] = strLyrCode;
                                    m_dtItems.Rows.Add(dr);
                                }//结束获取图层代码获取标识码最大值
                            }

                        }
                    }
                }
            }

        }

        /// <summary>
        /// The whole field value is parsed as Int64, and an 18-digit code fits. Values that do not
        /// parse are ignored. The method returns 0 when no value parses or there are no records.
        /// With strPrefix, only values of that prefix followed by 8 digits count.
        /// </summary>
        private Int64 GetCharFldIntValueMaxValueFromSFCls(IVectorCls vectCls, string strFldName = "ID", string strPrefix = null)
        {

            if (null == vectCls || string.IsNullOrEmpty(strFldName)) return 0;
            // Starting at 0 means negative values never raise the result.
            Int64 maxValue = 0;
            Int64 orghaveValue = 0;
            string strOrgHaveValue = null;
            QueryDef pQry = new QueryDef();
            pQry.CursorType = SetCursorType.WriteCursor;
            RecordSet pRcdSet = vectCls.Select(pQry);
            if (null == pRcdSet || pRcdSet.Count < 1) return maxValue;

            MapGIS.GeoObjects.Att.Record pRec = null;

            pRcdSet.MoveFirst();
            while (!pRcdSet.IsEOF && !pRcdSet.IsBOF)
            {
                pRec = pRcdSet.Att;
                if (null == pRec) { pRcdSet.MoveNext(); continue; }

                strOrgHaveValue = pRec.GetFldToStr(strFldName);
                if (string.IsNullOrEmpty(strOrgHaveValue)) { pRcdSet.MoveNext(); continue; }
                // With a prefix such as "1234561001", only 18-character values starting with it
                // count.
                if (strPrefix != null && !(strOrgHaveValue.Length == strPrefix.Length + 8 && strOrgHaveValue.StartsWith(strPrefix))) { pRcdSet.MoveNext(); continue; }

                if (Int64.TryParse(strOrgHaveValue, out orghaveValue))
                {
                    if (maxValue < orghaveValue)
                    {
                        maxValue = orghaveValue;
                    }
                }

                pRcdSet.MoveNext();
            }
            pRcdSet.Detach();
            pRcdSet.Dispose();
            return maxValue;
        }

        /// <summary>
        /// Returns the first non-null value of the named field in record-set order. Returns null
        /// when the class is neither a feature class nor an object class, the field is absent, or
        /// no record holds a value.
        /// </summary>
        private object GetFirstValueNotNull(IBasCls iBasCls, string strFldName)
        {
            if (null == iBasCls) return null;

            XClsType pClsType = iBasCls.ClsType;
            int nFldno = -1;
            MapGIS.GeoObjects.Att.Record pRec = null;
            object val = null;

            QueryDef pQry = new QueryDef();
            // A read cursor, since values are only read here.
            pQry.CursorType = SetCursorType.ReadCursor;
            RecordSet pRcdSet = null;
            if (XClsType.FeatureCls == pClsType)
            {
                var pSFcls = iBasCls as SFeatureCls;
                nFldno = BaseFldOper.bridadorGetFieldNo(pSFcls, strFldName);
                if (null != pSFcls)
                    pRcdSet = pSFcls.Select(pQry);
            }
            else if (XClsType.ObjectCls == pClsType)
            {
                var pTabCls = iBasCls as ObjectCls;
                nFldno = BaseFldOper.bridadorGetFieldNo(pTabCls, strFldName);
                if (null != pTabCls)
                    pRcdSet = pTabCls.Select(pQry);
            }
            else
            {
                return null;
            }

            if (null == pRcdSet || nFldno < 0) return null;

            bool bMoveFirst = pRcdSet.MoveFirst();
            while (bMoveFirst && !pRcdSet.IsEOF && !pRcdSet.IsBOF)
            {
                pRec = pRcdSet.Att;
                if (null != pRec)
                {
                    val = pRec.get_FldVal(nFldno);
                    if (null != val)
                    {
                        break;
                    }
                }
                bMoveFirst = pRcdSet.MoveNext();
            }
            pRcdSet.Detach();
            pRcdSet.Dispose();

            return val;


        }

        #endregion 操作区

        private void btnSelALL_Click(object sender, EventArgs e)
        {
            if (null == m_dtItems) return;
            DataRowCollection dtRows = m_dtItems.Rows;
            foreach (DataRow drRow in dtRows)
            {
                // Sets every row to selected, including rows that were never set.
                drRow["选择"] = true;
            }
        }

        /// <summary>
        /// Flips each row's "选择". An empty cell parses as false and so becomes selected.
        /// </summary>
        private void btnDisSel_Click(object sender, EventArgs e)
        {
            if (null == m_dtItems) return;
            bool bSelect = false;
            object curVal = null;


            DataRowCollection dtRows = m_dtItems.Rows;
            foreach (DataRow drRow in dtRows)
            {
                curVal = drRow["选择"];
                if (null == curVal) continue;

                bool.TryParse(curVal.ToString(), out bSelect);

                drRow["选择"] = !bSelect;
            }
        }

        private void btnClearALL_Click(object sender, EventArgs e)
        {
            if (null == m_dtItems) return;
            DataRowCollection dtRows = m_dtItems.Rows;
            foreach (DataRow drRow in dtRows)
            {
                // Clears the selection, so neither assignment run touches any layer until rows are
                // selected again.
                drRow["选择"] = false;
            }
        }

        #region 数据库操作


        /// <summary>
        /// 数据库操作：该方法功能用于获取数据库里面图层当前的标识标识用到的最大的顺序号
        /// </summary>
        /// <param name="strGrp"></param>
        /// <param name="strType"></param>
        /// <returns></returns>
        private string GetMaxNo(string strGrp, string strType)
        {
            // Returns null when the connection is missing or closed, the type is empty, or no row
            // matches. With several matching rows, the first row's value is used.
            if (null == _baseOleDb || false == _baseOleDb.m_bOpen || string.IsNullOrEmpty(strType))
            {
                return null;
            }
            string strMaxNo = "";
            string strCurrentMaxNo = "";
            if (string.IsNullOrEmpty(strGrp))
            {
                // Quotes inside values are doubled for the SQL literal, so "a'b" becomes 'a''b'.
                // Without a group the query matches on type alone.
                strMaxNo = string.Format("select {0} from {1} where {2}='{3}'", m_strMaxFld, m_strTblName, m_strTypeFld, strType.Replace("'", "''"));
            }
            else
            {
                strMaxNo = string.Format("select {0} from {1} where {2}='{3}' and {4} = '{5}'", m_strMaxFld, m_strTblName, m_strTypeFld, strType.Replace("'", "''"), m_strGrpFld, strGrp.Replace("'", "''"));

            }
            DataRow[] drs = this._baseOleDb.GetDataRow(strMaxNo);
            if (null == drs || 0 == drs.Length)
            {
                return null;
            }

            object curValue = drs[0][0];
            if (null == curValue) return null;

            strCurrentMaxNo = curValue.ToString();
            return strCurrentMaxNo;

        }

        /// <summary>
        /// Adds a row without looking for an existing one; InitWork calls it only after GetMaxNo
        /// found nothing.
        /// </summary>
        private void InsertMaxNo(string strGrp, string strType, string strMaxNo)
        {
            if (null == _baseOleDb || false == _baseOleDb.m_bOpen || string.IsNullOrEmpty(strType) || string.IsNullOrEmpty(strMaxNo))
            {
                return;
            }
            string strSql = "";
            if (string.IsNullOrEmpty(strGrp))
            {
                strSql = string.Format("insert into {0} ({1},{2}) values ('{3}','{4}')", m_strTblName, m_strTypeFld, m_strMaxFld, strType.Replace("'", "''"), strMaxNo.Replace("'", "''"));
            }
            else
            {
                // The values follow the column order: type, maximum, group.
                strSql = string.Format("insert into {0} ({1},{2},{3}) values ('{4}','{5}','{6}')", m_strTblName, m_strTypeFld, m_strMaxFld, m_strGrpFld, strType.Replace("'", "''"), strMaxNo.Replace("'", "''"), strGrp.Replace("'", "''"));

            }

            this._baseOleDb.ExecSql(strSql);
        }

        /// <summary>
        /// An UPDATE that matches no row changes nothing, so a layer whose row was never inserted
        /// keeps no stored maximum.
        /// </summary>
        private void UpdateMaxNo(string strGrp, string strType, string strMaxNo)
        {
            if (null == _baseOleDb || false == _baseOleDb.m_bOpen || string.IsNullOrEmpty(strType) || string.IsNullOrEmpty(strMaxNo))
            {
                return;
            }

            string strSql = "";
            if (string.IsNullOrEmpty(strGrp))
            {
                strSql = string.Format("update {0} set {1}='{2}' where {3}='{4}'", m_strTblName,m_strMaxFld,strMaxNo.Replace("'", "''") ,m_strTypeFld,strType.Replace("'", "''"));
            }
            else
            {
                strSql = string.Format("update {0} set {1}='{2}' where {3}='{4}' and {5} = '{6}'", m_strTblName, m_strMaxFld, strMaxNo.Replace("'", "''"), m_strTypeFld, strType.Replace("'", "''"), m_strGrpFld, strGrp.Replace("'", "''"));
                
            }
            this._baseOleDb.ExecSql(strSql);
        }

        #endregion

        private void FrmBsmSet_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (null != _baseOleDb)
            {
                // Closes the connection opened in CheckTableCada_Distribute, however the form is
                // closed.
                _baseOleDb.Close();
            }
        }

    }
}
