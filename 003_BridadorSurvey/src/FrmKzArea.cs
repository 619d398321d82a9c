/*
 * Balances the 图斑面积 of the 地类图斑 layer so that its total equals a control area typed by the user,
 * and can then rewrite the 调查面积 of each 行政区 record from the adjusted parcels. On load, a worker
 * thread reads both layers of the current map. It keys every record by the first m_nMatch_XzqdmLen
 * characters of its region code, files it as island (描述说明 "01") or land, and fills the per-code
 * and per-OID dictionaries that the rest of the form shares. The OK handler checks the input, then
 * runs BalanceArea on another worker thread. BalanceArea picks one of three parcel balancers by
 * radio index; each spreads the gap in 0.01 steps over codes and then over parcels, writes through
 * UpdateDltbAtt, and is followed by the admin step when checkEditTz is checked. The lblTbmj and
 * lblKzmj texts carry the current totals: the balancers parse lblTbmj, and both the radio handler
 * and btnOK_Click refresh the labels from the per-OID dictionaries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoDataBase;

using Bridador.BaseClrCls;
using Bridador.BaseOper;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 控制面积平差窗口
    /// 按输入的国家下发控制面积调平地类图斑面积，并可调整行政区调查面积
    /// </summary>
    public class FrmKzArea : DevExpress.XtraEditors.XtraForm
    {
        //陆地（海岛）面积计算结果保留精度
        private const double LAND_EPSINON = 0.000001;
        #region 界面控件
        /// <summary>
        /// Index 0 balances island and land together, 1 only land and 2 only island.
        /// ApportionCtrAreaDeal, btnOK_Click and radioGroup1_SelectedIndexChanged all branch on
        /// this index, and an index outside 0..2 falls through every branch.
        /// </summary>
        private DevExpress.XtraEditors.RadioGroup radioGroup1;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private LabelControl labelControl6;
        private LabelControl labelControl5;
        private LabelControl labelControl4;
        private LabelControl labelControl3;
        private LabelControl labelControl2;
        private LabelControl labelControl1;
        private GroupBox groupBox3;
        private LabelControl labelControl9;
        private LabelControl labelControl8;
        private LabelControl labelControl7;
        /// <summary>
        /// When checked, admin 调查面积 values are recomputed from the adjusted parcels after parcel
        /// balancing. It also decides whether btnOK_Click goes on when only the admin total differs
        /// from the input. It starts checked because EditValue is set to true.
        /// </summary>
        private CheckEdit checkEditTz;
        private SimpleButton btnOK;
        private SimpleButton btnCancel;
        /// <summary>
        /// Shows the admin total for the current mode. btnOK_Click parses this text back as a
        /// number, so it must hold a plain numeric string.
        /// </summary>
        private LabelControl lblKzmj;
        /// <summary>
        /// Shows the parcel total for the current mode. The three parcel balancers parse this text
        /// as the starting total, so this figure decides how much area gets spread.
        /// </summary>
        private LabelControl lblTbmj;
        /// <summary>
        /// Holds the control area typed by the user. btnOK_Click and each parcel balancer parse it
        /// again and round it to two decimals.
        /// </summary>
        private TextEdit txtGjKzmj;
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region 参数
        /// <summary>
        /// Sum of every per-code parcel total, rounded to two decimals at the end of
        /// InitializeArea. It is only used to fill lblTbmj on load.
        /// </summary>
        private double m_dTbArea = 0;//地类图斑 总面积
        /// <summary>
        /// Sum of every per-code admin 调查面积 total, rounded the same way. It is only used to fill
        /// lblKzmj on load.
        /// </summary>
        private double m_dKzmj = 0;//行政区 控制面积
        /// <summary>
        /// Layer found by name in the current map by InitializeArea. The admin read-back and the
        /// geometry lookups in the admin balancers use it.
        /// </summary>
        private SFeatureCls m_sfclsXZQ = null;//行政区
        /// <summary>
        /// Parcel layer found the same way. UpdateDltbAtt writes adjusted areas into its 图斑面积
        /// field, and the admin balancers query it spatially.
        /// </summary>
        private SFeatureCls m_sfclsDltb = null;//地类图斑
        /// <summary>
        /// Keys in all the string-keyed admin dictionaries are the first m_nMatch_XzqdmLen
        /// characters of 行政区代码, so several records sharing that prefix add into one entry. This map
        /// sums island and land records together.
        /// </summary>
        private Dictionary<string, double> m_xzqArea = new Dictionary<string, double>();//行政区代码、控制面积（全部）
        /// <summary>
        /// Per-code sum of the records whose 描述说明 is exactly "01". The island admin balancer
        /// iterates these keys.
        /// </summary>
        private Dictionary<string, double> m_xzqHdArea = new Dictionary<string, double>();//行政区代码、控制面积（海岛）
        /// <summary>
        /// Per-code sum of every record not flagged "01", including records with an empty flag. The
        /// land admin balancer iterates these keys.
        /// </summary>
        private Dictionary<string, double> m_xzqLdArea = new Dictionary<string, double>();//行政区代码、控制面积（陆地）
        /// <summary>
        /// Each admin record's 调查面积, rounded to two decimals and keyed by OID. The admin balancers
        /// overwrite entries, and UpdateXzqAtt writes every entry back to the layer.
        /// </summary>
        private Dictionary<long, double> m_xzqOidArea = new Dictionary<long, double>();//行政区OID、面积
        /// <summary>
        /// Island admin OIDs grouped by code. The list size decides the path: one record takes the
        /// code total directly, several records are matched to parcels spatially.
        /// </summary>
        private Dictionary<string, List<long>> m_xzqHdOid = new Dictionary<string, List<long>>();//行政区代码、OID列表（海岛）
        /// <summary>
        /// Land admin OIDs grouped by code, used the same way by the land admin balancer.
        /// </summary>
        private Dictionary<string, List<long>> m_xzqLdOid = new Dictionary<string, List<long>>();//行政区代码、OID列表（陆地）

        /// <summary>
        /// Per-code parcel sum across island and land, keyed by the first m_nMatch_XzqdmLen
        /// characters of 座落单位代码 so the keys line up with the admin dictionaries.
        /// ApportionCtrAreaDealhdAndLand rebuilds it from the two split sums before using it.
        /// </summary>
        private Dictionary<string, double> m_dltbArea = new Dictionary<string, double>();//地类图斑行政区代码、地类面积（全部）
        /// <summary>
        /// Per-code island parcel sum. The island balancer replaces these values with new targets,
        /// and the combined balancer recomputes them from the parcels afterwards.
        /// </summary>
        private Dictionary<string, double> m_dltbHdArea = new Dictionary<string, double>();//地类图斑行政区代码、地类面积（海岛）
        /// <summary>
        /// Per-code land parcel sum, handled the same way by the land and combined balancers.
        /// </summary>
        private Dictionary<string, double> m_dltbLdArea = new Dictionary<string, double>();//地类图斑行政区代码、地类面积（陆地）
        /// <summary>
        /// Each parcel's area, rounded to two decimals and keyed by OID. This is the working copy
        /// that the balancers adjust and UpdateDltbAtt writes back.
        /// </summary>
        private Dictionary<long, double> m_dltbOidArea = new Dictionary<long, double>();//地类图斑OID、面积
        /// <summary>
        /// Island parcel OIDs per code. A parcel sits in exactly one of this map and the land map,
        /// because the flag test at load sends it down one branch only.
        /// </summary>
        private Dictionary<string, List<long>> m_dltbHdOid = new Dictionary<string, List<long>>();//地类图斑行政区代码、OID列表（海岛）
        /// <summary>
        /// Land parcel OIDs per code.
        /// </summary>
        private Dictionary<string, List<long>> m_dltbLdOid = new Dictionary<string, List<long>>();//地类图斑行政区代码、OID列表（陆地）
        /// <summary>
        /// Parcels whose value a balancer assigned in this run, kept free of repeats. UpdateDltbAtt
        /// only checks that it is non-empty before writing.
        /// </summary>
        private List<long> m_lstUpdateOid = new List<long>();//需要更新的oid列表（地类图斑）
        /// <summary>
        /// Admin records whose area changed in this run. UpdateXzqAtt only checks that it is
        /// non-empty before writing.
        /// </summary>
        private List<long> m_lstXzqUpdateOid = new List<long>();//需要更新的oid列表（行政区）
        //行政区代码和地类图斑座落单位代码参与匹配的位数
        private int m_nMatch_XzqdmLen = 9;
        #endregion

        /// <summary>
        /// InitializeComponent also attaches FrmKzArea_Load, which is where the dictionaries get
        /// filled.
        /// </summary>
        public FrmKzArea()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗口打开
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmKzArea_Load(object sender, EventArgs e)
        {
            // Empties the listed collections before InitializeArea adds into them.
            this.m_xzqArea.Clear();
            this.m_xzqHdArea.Clear();
            this.m_xzqLdArea.Clear();
            this.m_dltbArea.Clear();
            this.m_dltbHdArea.Clear();
            this.m_dltbLdArea.Clear();
            this.m_dltbOidArea.Clear();
            this.m_dltbHdOid.Clear();
            this.m_dltbLdOid.Clear();
            this.m_lstUpdateOid.Clear();
            this.m_lstXzqUpdateOid.Clear();
            // InitializeArea runs on its own thread, which is handed to FormProgress. ShowDialog
            // is modal, so the label updates below run only after the dialog closes.
            Thread td = new System.Threading.Thread(InitializeArea);
            FormProgress frmProgress = new FormProgress("初始化面积", td, null);
            // Sets the process-level environment variable ThreadStatus to the status text before
            // the progress dialog is shown.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在初始化面积...");
            frmProgress.ShowDialog();

            // If InitializeArea returned early, these labels show 0, and btnOK_Click then refuses
            // to run.
            this.lblTbmj.Text = m_dTbArea.ToString();
            this.lblKzmj.Text = m_dKzmj.ToString();
        }

        /// <summary>
        /// 窗口加载初始化数据信息
        /// </summary>
        /// <param name="objt"></param>
        private void InitializeArea(object objt)
        {
            DebugTool.yDebugStrTime("初始化开始... ");
            // Looks up both layers by name in the current map. If either one is absent, the method
            // returns before reading anything, so the totals stay 0.
            Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
            m_sfclsXZQ = BaseMapOper.bridadorMapGetsfcls(curMap, "行政区", true);
            m_sfclsDltb = BaseMapOper.bridadorMapGetsfcls(curMap, "地类图斑", true);
            if (m_sfclsXZQ == null || m_sfclsDltb == null)
            {
                DebugTool.yDebugStrTime("缺失行政区或者地类图斑图层！");
                return;
            }
            //获取行政区行政区代码字段索引
            int nXzqXzdmFldNo = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "行政区代码", false);
            //获取行政区调查面积字段索引
            int nXzqMjFldNo = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "调查面积", false);
            //获取行政区描述说明字段索引（如果是海岛是01）
            int nXzqHdFldNo = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "描述说明", false);

            //获取地类图斑行政区代码字段索引
            int nDltbXzdmFldNo = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "座落单位代码", false);
            //获取地类图斑图斑面积字段索引
            int nDltbMjFldNo = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "图斑面积", false);
            //获取地类图斑描述说明字段索引（如果是海岛是01）
            int nDltbHdFldNo = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "描述说明", false);

            // A missing field in either layer ends initialization before the first record is read.
            if (nXzqXzdmFldNo < 0 || nXzqMjFldNo < 0 || nXzqHdFldNo < 0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层缺失{1}或{2}或{3}字段！", "行政区", "行政区代码", "调查面积", "描述说明"));
                return;
            }
            if (nDltbXzdmFldNo < 0 || nDltbMjFldNo < 0 || nDltbHdFldNo < 0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层缺失{1}或{2}或{3}字段！", "地类图斑", "座落单位代码", "图斑面积", "描述说明"));
                return;
            }
            //查询行政区记录信息
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.cCURSOR_UPDATE | SetCursorType.cCURSOR_DYNASET;
            // No attribute or spatial condition is set on queryDef here, so nothing narrows the
            // selection.
            RecordSet recordSetXZQ = m_sfclsXZQ.Select(queryDef);
            if (recordSetXZQ != null)
            {
                Record att = null;
                long curID = 0;
                object obj = null;
                string strXzqdm = "";
                string strHdFlag = "";
                double dMj = 0;
                double dAreaCount = 0;

                // MoveFirst and MoveNext report whether a record is current. The loop ends when
                // they return false or when the set is at BOF.
                for (bool recordBool = recordSetXZQ.MoveFirst(); recordBool && !recordSetXZQ.IsBOF; recordBool = recordSetXZQ.MoveNext())
                {
                    strHdFlag = "";
                    strXzqdm = "";
                    dMj = 0;
                    curID = recordSetXZQ.CurrentID;
                    att = recordSetXZQ.Att;
                    // A record with no attributes is skipped, so its OID never enters any
                    // dictionary.
                    if (att == null)
                    {
                        continue;
                    }
                    //获取行政区代码
                    obj = att.get_FldVal(nXzqXzdmFldNo);
                    if (obj != null)
                    {
                        strXzqdm = obj.ToString();
                    }
                    // A null value gives an empty string and fails this test too. A short code
                    // logs and returns from the whole method, so the parcel layer is never read
                    // and the totals at the end are never summed.
                    if (strXzqdm.Length < m_nMatch_XzqdmLen)
                    {
                        DebugTool.yDebugStrTime(string.Format("{0}图层中{1}字段值存在错误！", "行政区", "行政区代码"));
                        return;
                    }
                    // Keeps only the first m_nMatch_XzqdmLen characters. With the value 9,
                    // "123456789012" becomes "123456789", and every record under that prefix
                    // shares one key.
                    strXzqdm = strXzqdm.Substring(0, m_nMatch_XzqdmLen);
                    //获取行政区面积
                    obj = att.get_FldVal(nXzqMjFldNo);
                    if (obj != null)
                    {
                        // TryParse sets dMj to 0 when the text is not a number, so a bad value
                        // adds nothing instead of stopping the load.
                        double.TryParse(obj.ToString(), out dMj);
                    }
                    // Rounding each record to two decimals (1234.5678 becomes 1234.57) keeps every
                    // sum on the 0.01 grid that the balancers step on.
                    dMj = Math.Round(dMj, 2);
                    //获取行政区描述
                    obj = att.get_FldVal(nXzqHdFldNo);
                    if (obj != null)
                    {
                        strHdFlag = obj.ToString();
                    }
                    //海岛、陆地分别添加控制面积和OID
                    if (strHdFlag == "01")//海岛
                    {
                        // The first record of a code creates the entry, and later records add to
                        // it.
                        if (m_xzqHdArea.ContainsKey(strXzqdm))
                        {
                            dAreaCount = m_xzqHdArea[strXzqdm] + dMj;
                            m_xzqHdArea[strXzqdm] = dAreaCount;
                        }
                        else
                        {
                            m_xzqHdArea.Add(strXzqdm, dMj);
                        }
                        // The list is a reference, so adding to it already updates the stored
                        // entry; the reassignment leaves the entry unchanged.
                        if (m_xzqHdOid.ContainsKey(strXzqdm))
                        {
                            List<long> lstOid = m_xzqHdOid[strXzqdm];
                            lstOid.Add(curID);
                            m_xzqHdOid[strXzqdm] = lstOid;
                        }
                        else
                        {
                            List<long> lstOid = new List<long>();
                            lstOid.Add(curID);
                            m_xzqHdOid.Add(strXzqdm, lstOid);
                        }
                    }
                    else
                    {
                        if (m_xzqLdArea.ContainsKey(strXzqdm))
                        {
                            dAreaCount = m_xzqLdArea[strXzqdm] + dMj;
                            m_xzqLdArea[strXzqdm] = dAreaCount;
                        }
                        else
                        {
                            m_xzqLdArea.Add(strXzqdm, dMj);
                        }
                        if (m_xzqLdOid.ContainsKey(strXzqdm))
                        {
                            List<long> lstOid = m_xzqLdOid[strXzqdm];
                            lstOid.Add(curID);
                            m_xzqLdOid[strXzqdm] = lstOid;
                        }
                        else
                        {
                            List<long> lstOid = new List<long>();
                            lstOid.Add(curID);
                            m_xzqLdOid.Add(strXzqdm, lstOid);
                        }
                    }
                    //汇总行政区代码存储地物控制面积
                    if (m_xzqArea.ContainsKey(strXzqdm))
                    {
                        dAreaCount = m_xzqArea[strXzqdm] + dMj;
                        m_xzqArea[strXzqdm] = dAreaCount;
                    }
                    else
                    {
                        m_xzqArea.Add(strXzqdm, dMj);
                    }
                    // Dictionary.Add throws on a key that is already present, so this relies on
                    // each OID appearing once.
                    m_xzqOidArea.Add(curID, dMj);
                }
                recordSetXZQ.Dispose();
            }
            //查询地类图斑记录信息
            QueryDef queryDefDltb = new QueryDef();
            queryDefDltb.CursorType = SetCursorType.cCURSOR_UPDATE | SetCursorType.cCURSOR_DYNASET;
            // The parcel pass repeats the admin pass step for step, using 座落单位代码, 图斑面积 and the
            // parcel dictionaries instead.
            RecordSet recordSetDlTb = m_sfclsDltb.Select(queryDefDltb);
            if (recordSetDlTb != null)
            {
                Record att = null;
                long curID = 0;
                object obj = null;
                string strXzqdm = "";
                string strHdFlag = "";
                double dMj = 0;
                double dAreaCount = 0;

                for (bool recordBool = recordSetDlTb.MoveFirst(); recordBool && !recordSetDlTb.IsBOF; recordBool = recordSetDlTb.MoveNext())
                {
                    strHdFlag = "";
                    strXzqdm = "";
                    dMj = 0;
                    curID = recordSetDlTb.CurrentID;
                    att = recordSetDlTb.Att;
                    if (att == null)
                    {
                        continue;
                    }
                    //获取地类图斑行政区代码
                    obj = att.get_FldVal(nDltbXzdmFldNo);
                    if (obj != null)
                    {
                        strXzqdm = obj.ToString();
                    }
                    // By this point the admin dictionaries are already filled. A short parcel code
                    // stops the load with the parcel dictionaries partly filled and no totals
                    // computed.
                    if (strXzqdm.Length < m_nMatch_XzqdmLen)
                    {
                        DebugTool.yDebugStrTime(string.Format("{0}图层中{1}字段值存在错误！", "地类图斑", "座落单位代码"));
                        return;
                    }
                    // Uses the same prefix length as the admin codes, which is what lets a parcel
                    // code match an admin code key.
                    strXzqdm = strXzqdm.Substring(0, m_nMatch_XzqdmLen);
                    //获取地类图斑图斑面积
                    obj = att.get_FldVal(nDltbMjFldNo);
                    if (obj != null)
                    {
                        double.TryParse(obj.ToString(), out dMj);
                    }
                    dMj = Math.Round(dMj, 2);
                    //获取地类图斑描述说明
                    obj = att.get_FldVal(nDltbHdFldNo);
                    if (obj != null)
                    {
                        strHdFlag = obj.ToString();
                    }
                    //海岛、陆地分别添加控制面积和OID
                    if (strHdFlag == "01")//海岛
                    {
                        if (m_dltbHdArea.ContainsKey(strXzqdm))
                        {
                            dAreaCount = m_dltbHdArea[strXzqdm] + dMj;
                            m_dltbHdArea[strXzqdm] = dAreaCount;
                        }
                        else
                        {
                            m_dltbHdArea.Add(strXzqdm, dMj);
                        }
                        if (m_dltbHdOid.ContainsKey(strXzqdm))
                        {
                            List<long> lstOid = m_dltbHdOid[strXzqdm];
                            lstOid.Add(curID);
                            m_dltbHdOid[strXzqdm] = lstOid;
                        }
                        else
                        {
                            List<long> lstOid = new List<long>();
                            lstOid.Add(curID);
                            m_dltbHdOid.Add(strXzqdm, lstOid);
                        }
                    }
                    else
                    {
                        if (m_dltbLdArea.ContainsKey(strXzqdm))
                        {
                            dAreaCount = m_dltbLdArea[strXzqdm] + dMj;
                            m_dltbLdArea[strXzqdm] = dAreaCount;
                        }
                        else
                        {
                            m_dltbLdArea.Add(strXzqdm, dMj);
                        }
                        if (m_dltbLdOid.ContainsKey(strXzqdm))
                        {
                            List<long> lstOid = m_dltbLdOid[strXzqdm];
                            lstOid.Add(curID);
                            m_dltbLdOid[strXzqdm] = lstOid;
                        }
                        else
                        {
                            List<long> lstOid = new List<long>();
                            lstOid.Add(curID);
                            m_dltbLdOid.Add(strXzqdm, lstOid);
                        }
                    }
                    //汇总行政区代码存储地物控制面积
                    if (m_dltbArea.ContainsKey(strXzqdm))
                    {
                        dAreaCount = m_dltbArea[strXzqdm] + dMj;
                        m_dltbArea[strXzqdm] = dAreaCount;
                    }
                    else
                    {
                        m_dltbArea.Add(strXzqdm, dMj);
                    }
                    // Per-parcel rounded area, which the balancers later read and overwrite.
                    m_dltbOidArea.Add(curID, dMj);
                }
                recordSetDlTb.Dispose();
            }
            queryDef.Dispose();
            queryDefDltb.Dispose();

            // The totals add up the per-code sums; for example, codes holding 100.10 and 200.25
            // give 300.35. Rounding afterwards trims floating-point residue from the additions.
            foreach (KeyValuePair<string, double> kv in m_xzqArea)
            {
                m_dKzmj += kv.Value;
            }
            foreach (KeyValuePair<string, double> kv in m_dltbArea)
            {
                m_dTbArea += kv.Value;
            }
            m_dKzmj = Math.Round(m_dKzmj, 2);
            m_dTbArea = Math.Round(m_dTbArea, 2);
            DebugTool.yDebugStrTime("初始化结束... ");
        }

        /// <summary>
        /// 对一个字典按值降序排序
        /// </summary>
        /// <param name="dic">字典</param>
        public static void SortValue(ref Dictionary<string, double> dic)
        {
            // A null or empty dictionary is left as it is.
            if (dic == null)
                return;
            int count = dic.Count;
            if (count <= 0)
                return;
            // Copies keys and values into parallel arrays. Keys and Values enumerate in the same
            // order, so index i pairs them.
            string[] keyArray = new string[count];
            double[] valueArray = new double[count];
            dic.Keys.CopyTo(keyArray, 0);
            dic.Values.CopyTo(valueArray, 0);
            // Sorts the values ascending and carries each key along; reversing both arrays gives
            // descending order. For example, {A:5, B:9, C:7} gives [9,7,5] with keys [B,C,A].
            // Equal values have no defined relative order.
            Array.Sort<double, string>(valueArray, keyArray);
            Array.Reverse(valueArray);
            Array.Reverse(keyArray);
            // Rebuilds the same dictionary object in the new order. The balancers read Keys back
            // and treat the first keys as the largest, which depends on the dictionary enumerating
            // in insertion order after Clear and re-adding.
            dic.Clear();
            for (int i = 0; i < count; i++)
            {
                dic.Add(keyArray[i], valueArray[i]);
            }
        }
        /// <summary>
        /// 对一个字典按值降序排序
        /// </summary>
        /// <param name="dic">字典</param>
        public static void SortValue(ref Dictionary<long, double> dic)
        {
            // The same sort for OID-keyed maps. The balancers use it to order the parcels of one
            // code by area before handing out steps.
            if (dic == null)
                return;
            int count = dic.Count;
            if (count <= 0)
                return;
            long[] keyArray = new long[count];
            double[] valueArray = new double[count];
            dic.Keys.CopyTo(keyArray, 0);
            dic.Values.CopyTo(valueArray, 0);
            Array.Sort<double, long>(valueArray, keyArray);
            Array.Reverse(valueArray);
            Array.Reverse(keyArray);
            dic.Clear();
            for (int i = 0; i < count; i++)
            {
                dic.Add(keyArray[i], valueArray[i]);
            }
        }

        //确定处理
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The labels hold the totals for the mode currently selected, as set on load, by the
            // radio handler or by the previous run.
            string strKzmj = this.lblKzmj.Text;
            string strTbmj = this.lblTbmj.Text;
            double dKzmj = 0;
            double dTbmj = 0;
            double dDwikzmj = 0;
            double.TryParse(strKzmj, out dKzmj);
            double.TryParse(strTbmj, out dTbmj);
            // A total below LAND_EPSINON, including the 0 left by a failed load, stops here.
            if (dKzmj < LAND_EPSINON || dTbmj < LAND_EPSINON)
            {
                XtraMessageBox.Show(string.Format("数据中行政区的“{0}”或者地类图斑的“{1}”值可能存在错误！", "调查面积", "图斑面积"), "提示");
                return;
            }
            string strDwikzmj = this.txtGjKzmj.Text;
            // TryParse fails on empty or non-numeric text.
            if (double.TryParse(strDwikzmj, out dDwikzmj) == false)
            {
                XtraMessageBox.Show("您输入的国家下发控制面积可能存在错误", "提示");
                return;
            }
            dDwikzmj = Math.Round(dDwikzmj, 2);
            // The input is rounded before this check, so an input such as 0.004 becomes 0 and is
            // refused.
            if (dDwikzmj < LAND_EPSINON)
            {
                XtraMessageBox.Show("您输入的国家下发控制面积可能存在错误", "提示");
                return;
            }
            // dValue is the absolute gap to the parcel total, and dValue1 is the absolute gap to
            // the admin total.
            double dValue = Math.Abs(dDwikzmj - dTbmj);
            double dValue1 = Math.Abs(dDwikzmj - dKzmj);
            // A parcel gap above 100 asks for confirmation. For example, an input of 10000.00
            // against parcels totalling 9850.00 gives 150 and prompts.
            if (dValue > 100.000001)
            {
                DialogResult result = XtraMessageBox.Show("与控制面积相差过大(超过100平米),是否强行分摊?", "提示", MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
                {
                    return;
                }
            }
            else if (dValue >= -LAND_EPSINON && dValue <= LAND_EPSINON)
            {
                if (dValue1 >= -LAND_EPSINON && dValue1 <= LAND_EPSINON)
                {
                    DialogResult result = XtraMessageBox.Show(string.Format("输入的控制面积与行政区的{0}、地类图斑的{1}已平，是否需要维护行政区和地类图斑之间村级的平衡？", "调查面积", "图斑面积"), "提示", MessageBoxButtons.YesNo);
                    if (result == DialogResult.No)
                    {
                        return;
                    }
                }
                else
                {
                    if (checkEditTz.Checked == false)
                    {
                        return;
                    }
                }
            }
            // BalanceArea runs on a worker thread under a modal progress dialog, and the
            // completion message follows once the dialog closes.
            Thread td = new System.Threading.Thread(BalanceArea);
            FormProgress frmProgress = new FormProgress("调平控制面积", td, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在调平控制面积...");
            frmProgress.ShowDialog();
            XtraMessageBox.Show("调平完成！");
            // The totals are rebuilt from the per-OID maps, which now hold adjusted values, so the
            // labels and the next run start from the balanced figures.
            if (this.radioGroup1.SelectedIndex == 0)
            {
                dKzmj = 0;
                dTbmj = 0;
                foreach (KeyValuePair<long, double> kv in m_xzqOidArea)
                {
                    dKzmj += kv.Value;
                }
                foreach (KeyValuePair<long, double> kv in m_dltbOidArea)
                {
                    dTbmj += kv.Value;
                }
            }
            else if (this.radioGroup1.SelectedIndex == 1)
            {
                dKzmj = 0;
                dTbmj = 0;
                // Land mode sums only OIDs listed as land. Each OID in these lists was added to
                // the per-OID map in the same load pass, so the indexer finds it.
                foreach (KeyValuePair<string, List<long>> kv in m_xzqLdOid)
                {
                    List<long> lstOid = kv.Value;
                    if (lstOid != null)
                    {
                        int count = lstOid.Count;
                        for (int i = 0; i < count; i++)
                        {
                            dKzmj += m_xzqOidArea[lstOid[i]];
                        }
                    }
                }
                foreach (KeyValuePair<string, List<long>> kv in m_dltbLdOid)
                {
                    List<long> lstOid = kv.Value;
                    if (lstOid != null)
                    {
                        int count = lstOid.Count;
                        for (int i = 0; i < count; i++)
                        {
                            dTbmj += m_dltbOidArea[lstOid[i]];
                        }
                    }
                }
            }
            else if (this.radioGroup1.SelectedIndex == 2)
            {
                dKzmj = 0;
                dTbmj = 0;
                // Island mode sums only island OIDs, in the same way.
                foreach (KeyValuePair<string, List<long>> kv in m_xzqHdOid)
                {
                    List<long> lstOid = kv.Value;
                    if (lstOid != null)
                    {
                        int count = lstOid.Count;
                        for (int i = 0; i < count; i++)
                        {
                            dKzmj += m_xzqOidArea[lstOid[i]];
                        }
                    }
                }
                foreach (KeyValuePair<string, List<long>> kv in m_dltbHdOid)
                {
                    List<long> lstOid = kv.Value;
                    if (lstOid != null)
                    {
                        int count = lstOid.Count;
                        for (int i = 0; i < count; i++)
                        {
                            dTbmj += m_dltbOidArea[lstOid[i]];
                        }
                    }
                }
            }
            // Rounded to two decimals so that the texts parse back to grid values in the next run.
            dKzmj = Math.Round(dKzmj, 2);
            dTbmj = Math.Round(dTbmj, 2);
            this.lblKzmj.Text = dKzmj.ToString();
            this.lblTbmj.Text = dTbmj.ToString();
        }

        /// <summary>
        /// 调平控制面积（线程执行），并设置流程状态
        /// </summary>
        /// <param name="obj"></param>
        private void BalanceArea(object obj)
        {
            // Records the outcome through FlowOper.SetCurFlowStatus. Only a false return from a
            // parcel balancer reports Fail.
            if (ApportionCtrAreaDeal())
            {
                FlowOper.SetCurFlowStatus(FlowOper.Success);
            }
            else
            {
                FlowOper.SetCurFlowStatus(FlowOper.Fail);
            }
        }

        /// <summary>
        /// 按所选类型调平地类图斑面积，勾选时再调整行政区面积
        /// </summary>
        private bool ApportionCtrAreaDeal()
        {
            // Both update lists start empty on each run, so only this run's changes gate the
            // writes.
            this.m_lstUpdateOid.Clear();
            this.m_lstXzqUpdateOid.Clear();
            // Parcel balancing runs first because the admin step reads the adjusted parcel areas.
            // A false result skips the admin step, and with the box unchecked only the parcels
            // change.
            if (this.radioGroup1.SelectedIndex == 0)
            {
                if (ApportionCtrAreaDealhdAndLand() == false)
                {
                    return false;
                }
                if (checkEditTz.Checked)
                {
                    ApportionCtrAreaDealXzq(0);
                }
            }
            else if (this.radioGroup1.SelectedIndex == 1)
            {
                if (ApportionCtrAreaDealLand() == false)
                {
                    return false;
                }
                if (checkEditTz.Checked)
                {
                    ApportionCtrAreaDealXzq(1);
                }
            }
            else if (this.radioGroup1.SelectedIndex == 2)
            {
                if (ApportionCtrAreaDealhd() == false)
                {
                    return false;
                }
                if (checkEditTz.Checked)
                {
                    ApportionCtrAreaDealXzq(2);
                }
            }
            return true;
        }

        /// <summary>
        /// 调平地类图斑（陆地）
        /// </summary>
        private bool ApportionCtrAreaDealLand()
        {
            // Works in two phases. First, the gap between the input and the lblTbmj total is
            // shared among codes; then each code's change is shared among its parcels. Amounts
            // move in whole 0.01 steps, so every value stays on the two-decimal grid.
            DebugTool.yDebugStrTime("调平地类图斑(陆地)开始...");
            double dStep = 0;
            double dEpsion = 0;
            double dSignStep = 0; //带符号的调整步长
            double dTbmj = 0;   //临时地类图斑面积值
            // dStep is the unit moved per share, and dEpsion is the tolerance below which a
            // rounded difference counts as zero.
            dStep = 0.01;
            dEpsion = 0.001;
            string strDwikzmj = this.txtGjKzmj.Text;//控制面积
            // In land mode the label shows the land parcel total, so the gap computed here is the
            // land gap.
            string strTbmj = this.lblTbmj.Text;//图斑面积
            double dDwikzmj = 0;
            double dTbSumArea = 0;
            double dDelta = 0;  //控制面积-原始地类图斑总面积
            double.TryParse(strDwikzmj, out dDwikzmj);
            double.TryParse(strTbmj, out dTbSumArea);
            dDwikzmj = Math.Round(dDwikzmj, 2);
            dTbSumArea = Math.Round(dTbSumArea, 2);
            dDelta = dDwikzmj - dTbSumArea;
            dDelta = Math.Round(dDelta, 2);
            // No gap means no change and no write. The method still returns true, so the admin
            // step may run.
            if (Math.Abs(dDelta) < dEpsion)
            {
                return true;
            }
            //按照地类图斑陆地给出的面积排序
            SortValue(ref m_dltbLdArea);

            // The codes were sorted descending just above, so the largest codes take the remainder
            // steps. The step takes the sign of the gap: it adds when the input is larger and
            // subtracts when it is smaller.
            if (dDelta >= 0)
                dSignStep = dStep;
            else
                dSignStep = -dStep;

            int nTbmjLen = 0;//参与分摊的区域个数
            nTbmjLen = m_dltbLdArea.Count;
            // With no land codes there is nowhere to put the gap, so balancing reports failure.
            if (nTbmjLen <= 0)
                return false;
            //需要分摊的步长个数
            long tbmjCount = (long)Math.Round(Math.Abs(dDelta) / dStep);
            //每个区域平均分摊的步长个数
            long tbmjSampleCount = tbmjCount / nTbmjLen;
            // Splits the step count into an even share and a remainder. For example, a gap of 0.07
            // over 3 codes gives 7 steps, share 2 and remainder 1, so the largest code moves 0.03
            // and the other two move 0.02 each, 0.07 in all.
            long tbmjRem = tbmjCount % nTbmjLen;

            #region 各个行政区图形匹配平均面积
            // The key order comes from the sorted map, so index 0 is the largest code.
            List<string> lstXzqAreaKey = new List<string>(this.m_dltbLdArea.Keys);
            string strKey = "";
            Dictionary<long, double> dictTbmjArea = new Dictionary<long, double>();
            long derKey = 0;
            int nDngyz = 0; double dTbmjDngyz = 0; double dOidArea = 0;
            int nOidLen = 0;
            // Each code's target is its old sum plus its share, rounded, while dDelta tracks the
            // amount still unplaced.
            for (int i = 0; i < nTbmjLen; i++)
            {
                dTbmj = this.m_dltbLdArea[lstXzqAreaKey[i]];
                //需要平的图形
                if (i < tbmjRem)
                {
                    dTbmj = dTbmj + (tbmjSampleCount + 1) * dSignStep;
                    dTbmj = Math.Round(dTbmj, 2);
                    this.m_dltbLdArea[lstXzqAreaKey[i]] = dTbmj;
                    dDelta = dDelta - (tbmjSampleCount + 1) * dSignStep;
                    // Stopping once the gap is used up leaves the later codes unchanged. For
                    // example, -0.02 over 5 codes gives share 0 and remainder 2, so the first two
                    // codes each drop 0.01 and the loop ends at the second.
                    if (Math.Abs(dDelta) < dEpsion)
                    {
                        break;
                    }
                }
                else
                {
                    dTbmj = dTbmj + tbmjSampleCount * dSignStep;
                    dTbmj = Math.Round(dTbmj, 2);
                    this.m_dltbLdArea[lstXzqAreaKey[i]] = dTbmj;
                    dDelta = dDelta - tbmjSampleCount * dSignStep;

                    // With share 0, codes past the remainder move by 0. This check ends the loop
                    // once the remainder codes have absorbed the gap.
                    if (Math.Abs(dDelta) < dEpsion)
                    {
                        break;
                    }
                }
            }
            #endregion

            #region 将赋值下发到下级地类图斑中
            strKey = "";
            dictTbmjArea = new Dictionary<long, double>();
            derKey = 0;
            nDngyz = 0; dTbmjDngyz = 0; dOidArea = 0;
            // Second phase: each code's new target is compared with the sum of its parcels'
            // current areas. Codes that the first phase did not move compare equal and are
            // skipped.
            for (int i = 0; i < nTbmjLen; i++)
            {
                dictTbmjArea.Clear();
                dOidArea = 0;
                derKey = 0;
                strKey = lstXzqAreaKey[i];
                dTbmj = this.m_dltbLdArea[strKey];
                //得到该区域下属行政区代码-OID-面积的列表
                if (this.m_dltbLdOid.ContainsKey(strKey))
                {
                    List<long> lstOid = this.m_dltbLdOid[strKey];
                    if (lstOid != null)
                    {
                        nDngyz = lstOid.Count;
                        for (int j = 0; j < nDngyz; j++)
                        {
                            derKey = lstOid[j];
                            // The indexer finds every listed OID because both maps were filled
                            // together at load.
                            dOidArea += m_dltbOidArea[derKey];
                        }
                    }
                }
                // Rounded so that floating residue from the summing does not count as a
                // difference.
                dDelta = dTbmj - dOidArea;
                dDelta = Math.Round(dDelta, 2);
                if (Math.Abs(dDelta) < dEpsion)
                    continue;
                //得到该区域下属行政区代码-OID-面积的列表
                if (this.m_dltbLdOid.ContainsKey(strKey))
                {
                    List<long> lstOid = this.m_dltbLdOid[strKey];
                    if (lstOid != null)
                    {
                        nDngyz = lstOid.Count;
                        for (int j = 0; j < nDngyz; j++)
                        {
                            derKey = lstOid[j];
                            // Copies the code's parcels into a temporary OID-to-area map, so they
                            // can be sorted without reordering the shared map.
                            dictTbmjArea.Add(derKey, m_dltbOidArea[derKey]);
                        }
                    }
                }

                // Largest parcels come first, so they take the remainder steps.
                SortValue(ref dictTbmjArea);
                if (dDelta >= 0)
                    dSignStep = dStep;
                else
                    dSignStep = -dStep;
                nOidLen = dictTbmjArea.Count;
                // A code with no parcels is skipped, so its share is not applied to any parcel.
                if (nOidLen <= 0)
                    continue;
                //需要分摊的步长个数
                tbmjCount = (long)Math.Round(Math.Abs(dDelta) / dStep);
                //每个图斑平均分摊的步长个数
                tbmjSampleCount = tbmjCount / nOidLen;
                // The same split as for codes. For example, a code target of 500.03 over parcels
                // of 300.00 and 200.00 gives a gap of 0.03, 3 steps, share 1 and remainder 1, so
                // the parcels become 300.02 and 200.01.
                tbmjRem = tbmjCount % nOidLen;
                //各个图形匹配平均面积
                List<long> lstTbmjAreaKey = new List<long>(dictTbmjArea.Keys);
                for (int j = 0; j < nOidLen; j++)
                {
                    derKey = lstTbmjAreaKey[j];
                    dTbmjDngyz = dictTbmjArea[derKey];

                    //需要平的图形
                    if (j < tbmjRem)
                    {
                        dTbmjDngyz = dTbmjDngyz + (tbmjSampleCount + 1) * dSignStep;
                        dTbmjDngyz = Math.Round(dTbmjDngyz, 2);
                        // Writes the new area into the shared per-OID map, which UpdateDltbAtt and
                        // the admin balancers read.
                        this.m_dltbOidArea[derKey] = dTbmjDngyz;
                        // Contains keeps the list free of repeats, at the cost of a linear scan
                        // per parcel.
                        if (this.m_lstUpdateOid.Contains(derKey) == false)
                        {
                            m_lstUpdateOid.Add(derKey);
                        }
                        dDelta = dDelta - (tbmjSampleCount + 1) * dSignStep;
                        if (Math.Abs(dDelta) < dEpsion)
                        {
                            break;
                        }
                    }
                    else
                    {
                        dTbmjDngyz = dTbmjDngyz + tbmjSampleCount * dSignStep;
                        dTbmjDngyz = Math.Round(dTbmjDngyz, 2);
                        // Parcels past the remainder get the even share, which may be 0, and they
                        // are still recorded as updated.
                        this.m_dltbOidArea[derKey] = dTbmjDngyz;
                        if (this.m_lstUpdateOid.Contains(derKey) == false)
                        {
                            m_lstUpdateOid.Add(derKey);
                        }
                        dDelta = dDelta - tbmjSampleCount * dSignStep;

                        if (Math.Abs(dDelta) < dEpsion)
                        {
                            break;
                        }
                    }
                }
            }
            #endregion
            DebugTool.yDebugStrTime("更新地类图斑(陆地)属性...");
            // Writes the per-OID areas to the layer. The code sums in m_dltbLdArea now hold the
            // new targets, which the land admin balancer copies for single-record codes.
            UpdateDltbAtt();
            DebugTool.yDebugStrTime("调平地类图斑(陆地)结束...");
            return true;
        }

        /// <summary>
        /// 调平地类图斑（海岛）
        /// 修改由m_dltbOidArea中的面积
        /// </summary>
        private bool ApportionCtrAreaDealhd()
        {
            // Uses the same two-phase spread as the land balancer, over m_dltbHdArea and
            // m_dltbHdOid. In island mode lblTbmj shows the island parcel total, so the gap is the
            // island gap.
            DebugTool.yDebugStrTime("调平地类图斑(海岛)开始...");
            double dStep = 0;
            double dEpsion = 0;
            double dSignStep = 0; //带符号的调整步长
            double dTbmj = 0;   //临时地类图斑面积值
            dStep = 0.01;
            dEpsion = 0.001;
            string strDwikzmj = this.txtGjKzmj.Text;//控制面积
            string strTbmj = this.lblTbmj.Text;//图斑面积
            double dDwikzmj = 0;
            double dTbSumArea = 0;
            double dDelta = 0;  //控制面积-原始地类图斑总面积
            double.TryParse(strDwikzmj, out dDwikzmj);
            double.TryParse(strTbmj, out dTbSumArea);
            dDwikzmj = Math.Round(dDwikzmj, 2);
            dTbSumArea = Math.Round(dTbSumArea, 2);
            dDelta = dDwikzmj - dTbSumArea;
            dDelta = Math.Round(dDelta, 2);
            // No gap returns true without writing anything.
            if (Math.Abs(dDelta) < dEpsion)
            {
                return true;
            }
            //按照地类图斑海岛给出的面积排序
            SortValue(ref m_dltbHdArea);

            if (dDelta >= 0)
                dSignStep = dStep;
            else
                dSignStep = -dStep;

            int nTbmjLen = 0;//参与分摊的区域个数
            nTbmjLen = m_dltbHdArea.Count;
            // No island codes means failure, which also skips the admin step.
            if (nTbmjLen <= 0)
                return false;
            //需要分摊的步长个数
            long tbmjCount = (long)Math.Round(Math.Abs(dDelta) / dStep);
            //每个区域平均分摊的步长个数
            long tbmjSampleCount = tbmjCount / nTbmjLen;
            // Even share and remainder per code, as in the land balancer; the largest island codes
            // take the extra step.
            long tbmjRem = tbmjCount % nTbmjLen;

            #region 各个行政区图形匹配平均面积
            List<string> lstXzqAreaKey = new List<string>(this.m_dltbHdArea.Keys);
            string strKey = "";
            Dictionary<long, double> dictTbmjArea = new Dictionary<long, double>();
            long derKey = 0;
            int nDngyz = 0; double dTbmjDngyz = 0; double dOidArea = 0;
            int nOidLen = 0;
            for (int i = 0; i < nTbmjLen; i++)
            {
                dTbmj = this.m_dltbHdArea[lstXzqAreaKey[i]];
                //需要平的图形
                if (i < tbmjRem)
                {
                    dTbmj = dTbmj + (tbmjSampleCount + 1) * dSignStep;
                    dTbmj = Math.Round(dTbmj, 2);
                    this.m_dltbHdArea[lstXzqAreaKey[i]] = dTbmj;
                    dDelta = dDelta - (tbmjSampleCount + 1) * dSignStep;
                    if (Math.Abs(dDelta) < dEpsion)
                    {
                        break;
                    }
                }
                else
                {
                    dTbmj = dTbmj + tbmjSampleCount * dSignStep;
                    dTbmj = Math.Round(dTbmj, 2);
                    this.m_dltbHdArea[lstXzqAreaKey[i]] = dTbmj;
                    dDelta = dDelta - tbmjSampleCount * dSignStep;

                    if (Math.Abs(dDelta) < dEpsion)
                    {
                        break;
                    }
                }
            }
            #endregion

            #region 将赋值下发到下级地类图斑中
            strKey = "";
            dictTbmjArea = new Dictionary<long, double>();
            derKey = 0;
            nDngyz = 0; dTbmjDngyz = 0; dOidArea = 0;
            // Pushes each island code's target down to its island parcels, largest first.
            for (int i = 0; i < nTbmjLen; i++)
            {
                dictTbmjArea.Clear();
                dOidArea = 0;
                derKey = 0;
                strKey = lstXzqAreaKey[i];
                dTbmj = this.m_dltbHdArea[strKey];
                //得到该区域下属行政区代码-OID-面积的列表
                if (this.m_dltbHdOid.ContainsKey(strKey))
                {
                    List<long> lstOid = this.m_dltbHdOid[strKey];
                    if (lstOid != null)
                    {
                        nDngyz = lstOid.Count;
                        for (int j = 0; j < nDngyz; j++)
                        {
                            derKey = lstOid[j];
                            dOidArea += m_dltbOidArea[derKey];
                        }
                    }
                }
                dDelta = dTbmj - dOidArea;
                dDelta = Math.Round(dDelta, 2);
                if (Math.Abs(dDelta) < dEpsion)
                    continue;
                //得到该区域下属行政区代码-OID-面积的列表
                if (this.m_dltbHdOid.ContainsKey(strKey))
                {
                    List<long> lstOid = this.m_dltbHdOid[strKey];
                    if (lstOid != null)
                    {
                        nDngyz = lstOid.Count;
                        for (int j = 0; j < nDngyz; j++)
                        {
                            derKey = lstOid[j];
                            // Only the code's island parcels enter the spread.
                            dictTbmjArea.Add(derKey, m_dltbOidArea[derKey]);
                        }
                    }
                }

                SortValue(ref dictTbmjArea);
                if (dDelta >= 0)
                    dSignStep = dStep;
                else
                    dSignStep = -dStep;
                nOidLen = dictTbmjArea.Count;
                if (nOidLen <= 0)
                    continue;
                //需要分摊的步长个数
                tbmjCount = (long)Math.Round(Math.Abs(dDelta) / dStep);
                //每个图斑平均分摊的步长个数
                tbmjSampleCount = tbmjCount / nOidLen;
                tbmjRem = tbmjCount % nOidLen;
                //各个图形匹配平均面积
                List<long> lstTbmjAreaKey = new List<long>(dictTbmjArea.Keys);
                for (int j = 0; j < nOidLen; j++)
                {
                    derKey = lstTbmjAreaKey[j];
                    dTbmjDngyz = dictTbmjArea[derKey];

                    //需要平的图形
                    if (j < tbmjRem)
                    {
                        dTbmjDngyz = dTbmjDngyz + (tbmjSampleCount + 1) * dSignStep;
                        dTbmjDngyz = Math.Round(dTbmjDngyz, 2);
                        this.m_dltbOidArea[derKey] = dTbmjDngyz;
                        if (this.m_lstUpdateOid.Contains(derKey) == false)
                        {
                            m_lstUpdateOid.Add(derKey);
                        }
                        dDelta = dDelta - (tbmjSampleCount + 1) * dSignStep;
                        if (Math.Abs(dDelta) < dEpsion)
                        {
                            break;
                        }
                    }
                    else
                    {
                        dTbmjDngyz = dTbmjDngyz + tbmjSampleCount * dSignStep;
                        dTbmjDngyz = Math.Round(dTbmjDngyz, 2);
                        this.m_dltbOidArea[derKey] = dTbmjDngyz;
                        if (this.m_lstUpdateOid.Contains(derKey) == false)
                        {
                            m_lstUpdateOid.Add(derKey);
                        }
                        dDelta = dDelta - tbmjSampleCount * dSignStep;

                        if (Math.Abs(dDelta) < dEpsion)
                        {
                            break;
                        }
                    }
                }
            }
            #endregion
            DebugTool.yDebugStrTime("跟新地类图斑(海岛)属性...");
            // Writes the adjusted parcel areas back. m_dltbHdArea now holds the new targets that
            // the island admin balancer uses.
            UpdateDltbAtt();
            DebugTool.yDebugStrTime("调平地类图斑(海岛)结束...");
            return true;
        }

        /// <summary>
        /// 将地类图斑面积进行调平——陆地、海岛都平
        /// </summary>
        private bool ApportionCtrAreaDealhdAndLand()
        {
            // Balances all parcels whatever their flag. Codes come from the combined map, and each
            // code's share is spread over its island and land parcels together.
            DebugTool.yDebugStrTime("调平地类图斑开始... ");
            double dStep = 0;
            double dEpsion = 0;
            double dSignStep = 0; //带符号的调整步长
            double dTbmj = 0;   //临时地类图斑面积值
            dStep = 0.01;
            dEpsion = 0.001;
            string strDwikzmj = this.txtGjKzmj.Text;//控制面积
            // In mode 0 the label shows the total of every parcel.
            string strTbmj = this.lblTbmj.Text;//图斑面积
            double dDwikzmj = 0;
            double dTbSumArea = 0;
            double dDelta = 0;  //控制面积-原始地类图斑总面积
            double.TryParse(strDwikzmj, out dDwikzmj);
            double.TryParse(strTbmj, out dTbSumArea);
            dDwikzmj = Math.Round(dDwikzmj, 2);
            dTbSumArea = Math.Round(dTbSumArea, 2);
            dDelta = dDwikzmj - dTbSumArea;
            dDelta = Math.Round(dDelta, 2);
            if (Math.Abs(dDelta) < dEpsion)
            {
                return true;
            }
            //按照海岛、陆地面积重新汇总各区域地类图斑面积
            foreach (string strSumKey in new List<string>(m_dltbArea.Keys))
            {
                double dSum = 0;
                if (m_dltbHdArea.ContainsKey(strSumKey))
                    dSum += m_dltbHdArea[strSumKey];
                if (m_dltbLdArea.ContainsKey(strSumKey))
                    dSum += m_dltbLdArea[strSumKey];
                m_dltbArea[strSumKey] = Math.Round(dSum, 2);
            }
            //按照地类图斑给出的面积排序
            SortValue(ref m_dltbArea);

            // Codes sorted descending take the extra steps, and the step's sign follows the gap.
            if (dDelta >= 0)
                dSignStep = dStep;
            else
                dSignStep = -dStep;

            int nTbmjLen = 0;//参与分摊的区域个数
            nTbmjLen = m_dltbArea.Count;
            if (nTbmjLen <= 0)
                return false;
            //需要分摊的步长个数
            long tbmjCount = (long)Math.Round(Math.Abs(dDelta) / dStep);
            //每个区域平均分摊的步长个数
            long tbmjSampleCount = tbmjCount / nTbmjLen;
            // For example, a gap of -0.05 over 2 codes gives 5 steps, share 2 and remainder 1, so
            // the larger code drops 0.03 and the other drops 0.02.
            long tbmjRem = tbmjCount % nTbmjLen;

            #region 各个行政区图形匹配平均面积
            List<string> lstXzqAreaKey = new List<string>(this.m_dltbArea.Keys);
            string strKey = "";
            Dictionary<long, double> dictTbmjArea = new Dictionary<long, double>();
            long derKey = 0;
            int nDngyz = 0; double dTbmjDngyz = 0; double dOidArea = 0;
            int nOidLen = 0;
            for (int i = 0; i < nTbmjLen; i++)
            {
                dTbmj = this.m_dltbArea[lstXzqAreaKey[i]];
                //需要平的图形
                if (i < tbmjRem)
                {
                    dTbmj = dTbmj + (tbmjSampleCount + 1) * dSignStep;
                    dTbmj = Math.Round(dTbmj, 2);
                    this.m_dltbArea[lstXzqAreaKey[i]] = dTbmj;
                    dDelta = dDelta - (tbmjSampleCount + 1) * dSignStep;
                    if (Math.Abs(dDelta) < dEpsion)
                    {
                        break;
                    }
                }
                else
                {
                    dTbmj = dTbmj + tbmjSampleCount * dSignStep;
                    dTbmj = Math.Round(dTbmj, 2);
                    this.m_dltbArea[lstXzqAreaKey[i]] = dTbmj;
                    dDelta = dDelta - tbmjSampleCount * dSignStep;

                    if (Math.Abs(dDelta) < dEpsion)
                    {
                        break;
                    }
                }
            }
            #endregion

            #region 将赋值下发到下级地类图斑中
            strKey = "";
            dictTbmjArea = new Dictionary<long, double>();
            derKey = 0;
            nDngyz = 0; dTbmjDngyz = 0; dOidArea = 0;
            for (int i = 0; i < nTbmjLen; i++)
            {
                dictTbmjArea.Clear();
                dOidArea = 0;
                derKey = 0;
                strKey = lstXzqAreaKey[i];
                dTbmj = this.m_dltbArea[strKey];
                dOidArea = 0;
                // The old figure here is the island sum plus the land sum, not a fresh sum over
                // parcels, so the difference is this code's share from the first phase.
                if (m_dltbHdArea.ContainsKey(strKey))
                {
                    dOidArea += m_dltbHdArea[strKey];
                }
                if (m_dltbLdArea.ContainsKey(strKey))
                {
                    dOidArea += m_dltbLdArea[strKey];
                }
                dDelta = dTbmj - dOidArea;
                dDelta = Math.Round(dDelta, 2);
                if (Math.Abs(dDelta) < dEpsion)
                    continue;
                //得到该区域下属行政区代码-OID-面积的列表
                if (this.m_dltbHdOid.ContainsKey(strKey))
                {
                    List<long> lstOid = this.m_dltbHdOid[strKey];
                    if (lstOid != null)
                    {
                        nDngyz = lstOid.Count;
                        for (int j = 0; j < nDngyz; j++)
                        {
                            derKey = lstOid[j];
                            dictTbmjArea.Add(derKey, m_dltbOidArea[derKey]);
                        }
                    }
                }
                if (this.m_dltbLdOid.ContainsKey(strKey))
                {
                    List<long> lstOid = this.m_dltbLdOid[strKey];
                    if (lstOid != null)
                    {
                        nDngyz = lstOid.Count;
                        for (int j = 0; j < nDngyz; j++)
                        {
                            derKey = lstOid[j];
                            dictTbmjArea.Add(derKey, m_dltbOidArea[derKey]);
                        }
                    }
                }
                // Sorting the merged map lets island and land parcels compete for the remainder
                // steps by size alone.
                SortValue(ref dictTbmjArea);
                if (dDelta >= 0)
                    dSignStep = dStep;
                else
                    dSignStep = -dStep;
                nOidLen = dictTbmjArea.Count;
                if (nOidLen <= 0)
                    continue;
                //需要分摊的步长个数
                tbmjCount = (long)Math.Round(Math.Abs(dDelta) / dStep);
                //每个图斑平均分摊的步长个数
                tbmjSampleCount = tbmjCount / nOidLen;
                tbmjRem = tbmjCount % nOidLen;
                //各个图形匹配平均面积
                List<long> lstTbmjAreaKey = new List<long>(dictTbmjArea.Keys);
                for (int j = 0; j < nOidLen; j++)
                {
                    derKey = lstTbmjAreaKey[j];
                    dTbmjDngyz = dictTbmjArea[derKey];

                    //需要平的图形
                    if (j < tbmjRem)
                    {
                        dTbmjDngyz = dTbmjDngyz + (tbmjSampleCount + 1) * dSignStep;
                        dTbmjDngyz = Math.Round(dTbmjDngyz, 2);
                        // The new area goes into the shared per-OID map.
                        this.m_dltbOidArea[derKey] = dTbmjDngyz;
                        if (this.m_lstUpdateOid.Contains(derKey) == false)
                        {
                            m_lstUpdateOid.Add(derKey);
                        }
                        dDelta = dDelta - (tbmjSampleCount + 1) * dSignStep;
                        if (Math.Abs(dDelta) < dEpsion)
                        {
                            break;
                        }
                    }
                    else
                    {
                        dTbmjDngyz = dTbmjDngyz + tbmjSampleCount * dSignStep;
                        dTbmjDngyz = Math.Round(dTbmjDngyz, 2);
                        this.m_dltbOidArea[derKey] = dTbmjDngyz;
                        if (this.m_lstUpdateOid.Contains(derKey) == false)
                        {
                            m_lstUpdateOid.Add(derKey);
                        }
                        dDelta = dDelta - tbmjSampleCount * dSignStep;

                        if (Math.Abs(dDelta) < dEpsion)
                        {
                            break;
                        }
                    }
                }
            }
            #endregion
            DebugTool.yDebugStrTime("更新地类图斑属性值...");
            //重新汇总各区域地类图斑的海岛、陆地面积
            for (int i = 0; i < nTbmjLen; i++)
            {
                strKey = lstXzqAreaKey[i];
                if (m_dltbHdArea.ContainsKey(strKey) && m_dltbHdOid.ContainsKey(strKey))
                {
                    dTbmj = 0;
                    //得到该区域下属行政区代码-OID-面积的列表
                    List<long> lstOid = this.m_dltbHdOid[strKey];
                    if (lstOid != null)
                    {
                        nDngyz = lstOid.Count;
                        for (int j = 0; j < nDngyz; j++)
                        {
                            derKey = lstOid[j];
                            dTbmj += m_dltbOidArea[derKey];
                        }
                    }
                    m_dltbHdArea[strKey] = dTbmj;
                }
                if (m_dltbLdArea.ContainsKey(strKey) && m_dltbLdOid.ContainsKey(strKey))
                {
                    dTbmj = 0;
                    //得到该区域下属行政区代码-OID-面积的列表
                    List<long> lstOid = this.m_dltbLdOid[strKey];
                    if (lstOid != null)
                    {
                        nDngyz = lstOid.Count;
                        for (int j = 0; j < nDngyz; j++)
                        {
                            derKey = lstOid[j];
                            dTbmj += m_dltbOidArea[derKey];
                        }
                    }
                    m_dltbLdArea[strKey] = dTbmj;
                }
            }
            // Writes the adjusted per-OID areas to the parcel layer.
            UpdateDltbAtt();
            DebugTool.yDebugStrTime("调平地类图斑结束...");
            return true;
        }

        /// <summary>
        /// 更新地类图斑属性值
        /// 根据m_lstUpdateOid
        /// </summary>
        private void UpdateDltbAtt()
        {
            // Does nothing unless a balancer recorded at least one updated parcel.
            if (m_sfclsDltb != null)
            {
                int count = this.m_lstUpdateOid.Count;
                if (count > 0)
                {
                    //获取地类图斑图斑面积字段索引
                    int nFldIndex = BaseFldOper.bridadorGetFieldNo(this.m_sfclsDltb, "图斑面积", false);
                    // Without the 图斑面积 field, nothing is written.
                    if (nFldIndex < 0)
                        return;
                    QueryDef queryDef = new QueryDef();
                    queryDef.CursorType = SetCursorType.cCURSOR_UPDATE | SetCursorType.cCURSOR_DYNASET;
                    RecordSet recordSet = this.m_sfclsDltb.Select(queryDef);
                    if (recordSet == null || recordSet.Count < 0)
                        return;
                    long nOid = 0;
                    short[] shIndex = { (short)nFldIndex };
                    // Creates a batch update buffer limited to the one field index; rows queued
                    // with AddRow are committed by FlushBuff.
                    UpdateBuffer updateBuffer = this.m_sfclsDltb.BatUpdateAtt(shIndex);
                    for (bool recordBool = recordSet.MoveFirst(); recordBool && !recordSet.IsBOF && !recordSet.IsEOF; recordBool = recordSet.MoveNext())
                    {
                        nOid = recordSet.CurrentID;
                        if (nOid < 0)
                            continue;
                        // Every parcel present in m_dltbOidArea is queued, not only those in
                        // m_lstUpdateOid, so unchanged parcels are rewritten with their current
                        // value.
                        if (this.m_dltbOidArea.ContainsKey(nOid) == false)
                            continue;
                        object[] objects = { this.m_dltbOidArea[nOid] };
                        updateBuffer.AddRow(nOid, objects);
                    }
                    // Commits the queued rows, after which the cursor is detached and both objects
                    // are disposed.
                    bool pFlushState = updateBuffer.FlushBuff();
                    recordSet.Detach();
                    recordSet.Dispose();
                    updateBuffer.Dispose();
                }
            }
        }
        /// <summary>
        /// 更新行政区属性值
        /// 根据m_lstXzqUpdateOid
        /// </summary>
        private void UpdateXzqAtt()
        {
            // Mirrors UpdateDltbAtt for the admin layer's 调查面积 field, driven by m_xzqOidArea.
            DebugTool.yDebugStrTime("更新行政区属性开始...");
            if (this.m_sfclsXZQ == null)
                return;
            int count = this.m_lstXzqUpdateOid.Count;
            // With no changed admin record, nothing is written.
            if (count <= 0)
                return;
            //获取行政区调查面积字段索引
            int nFldIndex = BaseFldOper.bridadorGetFieldNo(this.m_sfclsXZQ, "调查面积", false);
            if (nFldIndex < 0)
                return;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.cCURSOR_UPDATE | SetCursorType.cCURSOR_DYNASET;
            RecordSet recordSet = this.m_sfclsXZQ.Select(queryDef);
            // An empty selection ends without writing.
            if (recordSet == null || recordSet.Count <= 0)
                return;
            long nOid = 0;
            short[] shIndex = { (short)nFldIndex };
            UpdateBuffer updateBuffer = this.m_sfclsXZQ.BatUpdateAtt(shIndex);
            for (bool recordBool = recordSet.MoveFirst(); recordBool && !recordSet.IsBOF && !recordSet.IsEOF; recordBool = recordSet.MoveNext())
            {
                nOid = recordSet.CurrentID;
                if (nOid < 0)
                    continue;
                // Every loaded admin record is queued with its current value, whether it changed
                // or not.
                if (this.m_xzqOidArea.ContainsKey(nOid) == false)
                    continue;
                object[] objects = { this.m_xzqOidArea[nOid] };
                updateBuffer.AddRow(nOid, objects);
            }
            // Commits the batch, then releases the cursor and the buffer.
            bool pFlushState = updateBuffer.FlushBuff();
            recordSet.Detach();
            recordSet.Dispose();
            updateBuffer.Dispose();
            DebugTool.yDebugStrTime("更新行政区属性结束...");
        }
        /// <summary>
        /// 处理行政区面积，将数值下发
        /// </summary>
        /// <returns></returns>
        private bool ApportionCtrAreaDealXzq(int nType)
        {
            // Mode 0 runs both admin balancers before a single write, so land and island changes
            // to m_xzqOidArea reach the layer together. Modes 1 and 2 run only their own type. The
            // method always returns true.
            if (nType == 0)
            {
                ApportionCtrAreaDealXzqLd();
                ApportionCtrAreaDealXzqHd();
                UpdateXzqAtt();
            }
            else if (nType == 1)
            {
                ApportionCtrAreaDealXzqLd();
                UpdateXzqAtt();
            }
            else if (nType == 2)
            {
                ApportionCtrAreaDealXzqHd();
                UpdateXzqAtt();
            }
            return true;
        }
        /// <summary>
        /// 处理行政区面积，将数值下发；海岛部分
        /// </summary>
        /// <returns></returns>
        private bool ApportionCtrAreaDealXzqHd()
        {
            // For each island admin code, sets the record areas to what the adjusted island
            // parcels add up to. With no island admin codes it returns false, and
            // ApportionCtrAreaDealXzq ignores that result.
            DebugTool.yDebugStrTime("调平行政区(海岛)开始...");
            int count = this.m_xzqHdArea.Count;
            if (count <= 0)
                return false;
            double dEpsion = 0;
            dEpsion = 0.001;
            string strMatchXzdm = "";
            double dDelta = 0;  //行政区控制面积-地类图斑总面积
            double dTbmj = 0;   //临时地类图斑面积值
            long tbmjOid = 0;
            // One temporary database and one query definition serve every record in the loop, and
            // the database is freed at the end.
            DataBase tmpData = DataBase.OpenTempDB();
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.cCURSOR_UPDATE | SetCursorType.cCURSOR_DYNASET;
            SpaQueryMode spaQueryMode = 0;
            // The spatial queries below use window mode against the parcel layer.
            spaQueryMode = SpaQueryMode.cSQR_WINDOW;
            List<string> lstXzqArea = new List<string>(this.m_xzqHdArea.Keys);
            for (int i = 0; i < count; i++)
            {
                dTbmj = 0;
                strMatchXzdm = lstXzqArea[i];
                if (m_xzqHdOid.ContainsKey(strMatchXzdm) == false)
                    continue;
                List<long> lstXzqOids = m_xzqHdOid[strMatchXzdm];
                if (lstXzqOids == null)
                    continue;
                int nXzqCount = lstXzqOids.Count;
                // A code with a single admin record takes the whole island parcel sum of that
                // code. For example, admin 1000.00 against parcels of 1000.05 sets the record to
                // 1000.05. dDelta first holds the admin value, then the difference.
                if (nXzqCount == 1)
                {
                    dDelta = m_xzqHdArea[strMatchXzdm];
                    // A code with no island parcels leaves its record untouched.
                    if (m_dltbHdArea.ContainsKey(strMatchXzdm) == false)
                        continue;
                    dTbmj = m_dltbHdArea[strMatchXzdm];
                    dDelta = dTbmj - dDelta;
                    dDelta = Math.Round(dDelta, 2);
                    // A difference under dEpsion after rounding leaves both the record and the
                    // update list alone.
                    if (Math.Abs(dDelta) < dEpsion)
                        continue;
                    m_xzqOidArea[lstXzqOids[0]] = dTbmj;
                    if (this.m_lstXzqUpdateOid.Contains(lstXzqOids[0]) == false)
                    {
                        m_lstXzqUpdateOid.Add(lstXzqOids[0]);
                    }
                }
                else if (nXzqCount > 1)
                {
                    // With several admin records under one code, the code sum cannot be split by
                    // totals, so each record is matched with parcels by location.
                    if (m_dltbHdOid.ContainsKey(strMatchXzdm) == false || m_dltbHdOid[strMatchXzdm] == null)
                        continue;
                    // Set of the code's island parcels, used to count only those parcels among the
                    // spatial hits.
                    HashSet<long> setCodeOid = new HashSet<long>(m_dltbHdOid[strMatchXzdm]);
                    for (int j = 0; j < nXzqCount; j++)
                    {
                        dTbmj = 0;
                        tbmjOid = lstXzqOids[j];
                        // The comparison base is each record's own area, whether loaded or
                        // adjusted by an earlier run.
                        dDelta = m_xzqOidArea[tbmjOid];
                        IGeometry limitRang = null;
                        // A fresh temporary class is made per record and named with a new GUID, so
                        // names do not clash within the temporary database.
                        SFeatureCls tmpSfcls = new SFeatureCls(tmpData);
                        int re = tmpSfcls.Create(Guid.NewGuid().ToString(), m_sfclsXZQ.GeomType, 0, 0, null);
                        limitRang = m_sfclsXZQ.GetGeometry(tbmjOid);
                        IGeometryExp gExpRang = limitRang as MapGIS.GeoObjects.Geometry.IGeometryExp;
                        if (gExpRang != null)
                        {
                            // The record's geometry is buffered by 0.001 before it goes into the
                            // temporary class. If the geometry does not expose IGeometryExp, or
                            // the buffer is null, nothing is appended.
                            limitRang = gExpRang.Buffer(0.001, 0.001);
                            if (limitRang != null)
                                tmpSfcls.Append(limitRang, null, null);
                        }
                        // CreateBigPolygon merges the points of the temporary class's polygons
                        // into one polygon for the query window. On null, the record is logged and
                        // skipped.
                        MapGIS.GeoObjects.Geometry.GeoPolygon bigPolygon = CreateBigPolygon(tmpSfcls);
                        if (bigPolygon == null)
                        {
                            DebugTool.yDebugStrTime(string.Format("行政区图层OID为{0}的图元造大区失败！", tbmjOid));
                            tmpSfcls.Close();
                            continue;
                        }
                        tmpSfcls.Close();

                        // Sets this record's polygon as the query's spatial condition, then
                        // selects parcels from the parcel layer.
                        queryDef.SetSpatial(bigPolygon, spaQueryMode);
                        RecordSet recordSet = m_sfclsDltb.Select(queryDef);
                        if (recordSet == null)
                            continue;
                        long nOid = 0;
                        for (bool recordBool = recordSet.MoveFirst(); recordBool && !recordSet.IsBOF && !recordSet.IsEOF; recordBool = recordSet.MoveNext())
                        {
                            nOid = recordSet.CurrentID;
                            // Only parcels with a loaded area count toward the total. Only island
                            // parcels of this code in the window count.
                            if (m_dltbOidArea.ContainsKey(nOid) && setCodeOid.Contains(nOid))
                            {
                                dTbmj += m_dltbOidArea[nOid];
                            }
                        }
                        recordSet.Dispose();
                        // Compares the matched parcel sum with the record's area; only a rounded
                        // difference of 0.001 or more changes the record.
                        dDelta = dTbmj - dDelta;
                        dDelta = Math.Round(dDelta, 2);
                        if (Math.Abs(dDelta) < dEpsion)
                            continue;
                        // The record's new area is the matched parcel sum, and its OID is queued
                        // once for UpdateXzqAtt.
                        m_xzqOidArea[tbmjOid] = dTbmj;
                        if (this.m_lstXzqUpdateOid.Contains(tbmjOid) == false)
                        {
                            m_lstXzqUpdateOid.Add(tbmjOid);
                        }
                    }
                }
            }
            // Releases the shared query and the temporary database after the last record.
            queryDef.Dispose();
            DataBase.FreeTempDB(tmpData);
            DebugTool.yDebugStrTime("调平行政区(海岛)结束...");
            return true;
        }
        /// <summary>
        /// 处理行政区面积，将数值下发；陆地部分
        /// </summary>
        /// <returns></returns>
        private bool ApportionCtrAreaDealXzqLd()
        {
            // Land counterpart of the island admin balancer, with the same single-record and
            // spatial paths over m_xzqLdArea, m_xzqLdOid, m_dltbLdArea and m_dltbLdOid.
            DebugTool.yDebugStrTime("调平行政区(陆地)开始...");
            int count = this.m_xzqLdArea.Count;
            if (count <= 0)
                return false;
            double dEpsion = 0;
            dEpsion = 0.001;
            string strMatchXzdm = "";
            double dDelta = 0;  //行政区控制面积-地类图斑总面积
            double dTbmj = 0;   //临时地类图斑面积值
            long tbmjOid = 0;
            DataBase tmpData = DataBase.OpenTempDB();
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.cCURSOR_UPDATE | SetCursorType.cCURSOR_DYNASET;
            SpaQueryMode spaQueryMode = 0;
            spaQueryMode = SpaQueryMode.cSQR_WINDOW;
            List<string> lstXzqArea = new List<string>(this.m_xzqLdArea.Keys);
            for (int i = 0; i < count; i++)
            {
                dTbmj = 0;
                strMatchXzdm = lstXzqArea[i];
                if (m_xzqLdOid.ContainsKey(strMatchXzdm) == false)
                    continue;
                List<long> lstXzqOids = m_xzqLdOid[strMatchXzdm];
                if (lstXzqOids == null)
                    continue;
                int nXzqCount = lstXzqOids.Count;
                // A code with one land record takes the code's land parcel sum directly.
                if (nXzqCount == 1)
                {
                    dDelta = m_xzqLdArea[strMatchXzdm];
                    if (m_dltbLdArea.ContainsKey(strMatchXzdm) == false)
                        continue;
                    dTbmj = m_dltbLdArea[strMatchXzdm];
                    dDelta = dTbmj - dDelta;
                    dDelta = Math.Round(dDelta, 2);
                    if (Math.Abs(dDelta) < dEpsion)
                        continue;
                    m_xzqOidArea[lstXzqOids[0]] = dTbmj;
                    if (this.m_lstXzqUpdateOid.Contains(lstXzqOids[0]) == false)
                    {
                        m_lstXzqUpdateOid.Add(lstXzqOids[0]);
                    }
                }
                else if (nXzqCount > 1)
                {
                    // A code with no land parcels is skipped before any geometry work.
                    if (m_dltbLdOid.ContainsKey(strMatchXzdm) == false || m_dltbLdOid[strMatchXzdm] == null)
                        continue;
                    // Land parcel OIDs of this code, used to filter the spatial hits.
                    HashSet<long> setCodeOid = new HashSet<long>(m_dltbLdOid[strMatchXzdm]);
                    for (int j = 0; j < nXzqCount; j++)
                    {
                        dTbmj = 0;
                        tbmjOid = lstXzqOids[j];
                        dDelta = m_xzqOidArea[tbmjOid];
                        IGeometry limitRang = null;
                        SFeatureCls tmpSfcls = new SFeatureCls(tmpData);
                        int re = tmpSfcls.Create(Guid.NewGuid().ToString(), m_sfclsXZQ.GeomType, 0, 0, null);
                        limitRang = m_sfclsXZQ.GetGeometry(tbmjOid);
                        IGeometryExp gExpRang = limitRang as MapGIS.GeoObjects.Geometry.IGeometryExp;
                        if (gExpRang != null)
                        {
                            limitRang = gExpRang.Buffer(0.001, 0.001);
                            if (limitRang != null)
                                tmpSfcls.Append(limitRang, null, null);
                        }
                        // The query window is built from the buffered record geometry, as in the
                        // island balancer.
                        MapGIS.GeoObjects.Geometry.GeoPolygon bigPolygon = CreateBigPolygon(tmpSfcls);
                        if (bigPolygon == null)
                        {
                            DebugTool.yDebugStrTime(string.Format("行政区图层OID为{0}的图元造大区失败！", tbmjOid));
                            tmpSfcls.Close();
                            continue;
                        }
                        tmpSfcls.Close();

                        queryDef.SetSpatial(bigPolygon, spaQueryMode);
                        RecordSet recordSet = m_sfclsDltb.Select(queryDef);
                        if (recordSet == null)
                            continue;
                        long nOid = 0;
                        for (bool recordBool = recordSet.MoveFirst(); recordBool && !recordSet.IsBOF && !recordSet.IsEOF; recordBool = recordSet.MoveNext())
                        {
                            nOid = recordSet.CurrentID;
                            // Only land parcels of this code in the window count toward the
                            // total.
                            if (m_dltbOidArea.ContainsKey(nOid) && setCodeOid.Contains(nOid))
                            {
                                dTbmj += m_dltbOidArea[nOid];
                            }
                        }
                        recordSet.Dispose();
                        dDelta = dTbmj - dDelta;
                        dDelta = Math.Round(dDelta, 2);
                        if (Math.Abs(dDelta) < dEpsion)
                            continue;
                        // The record takes the matched land parcel sum and is queued for writing.
                        m_xzqOidArea[tbmjOid] = dTbmj;
                        if (this.m_lstXzqUpdateOid.Contains(tbmjOid) == false)
                        {
                            m_lstXzqUpdateOid.Add(tbmjOid);
                        }
                    }
                }
            }
            queryDef.Dispose();
            DataBase.FreeTempDB(tmpData);
            DebugTool.yDebugStrTime("调平行政区(陆地)结束...");
            return true;
        }
        //取消
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes the form with DialogResult.Cancel; changes already written by an earlier run
            // stay in the layers.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        //关闭窗口
        private void FrmKzArea_FormClosed(object sender, FormClosedEventArgs e)
        {
            
        }

        //切换平差方式
        private void radioGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Recomputes both totals for the chosen mode from the per-OID maps and puts them in
            // the labels. The balancers and btnOK_Click then use these as the starting totals.
            double dXzqArea = 0;
            double dDltbArea = 0;
            if (this.radioGroup1.SelectedIndex == 0)
            {
                foreach (KeyValuePair<long, double> kv in this.m_xzqOidArea)
                {
                    dXzqArea += kv.Value;
                }
                foreach (KeyValuePair<long, double> kv in this.m_dltbOidArea)
                {
                    dDltbArea += kv.Value;
                }
                // Mode 0 is always allowed.
                this.btnOK.Enabled = true;
            }
            else if (this.radioGroup1.SelectedIndex == 1)
            {
                foreach (KeyValuePair<string, List<long>> kv in this.m_xzqLdOid)
                {
                    List<long> lstOid = kv.Value;
                    if (lstOid != null)
                    {
                        int count = lstOid.Count;
                        for (int i = 0; i < count; i++)
                        {
                            dXzqArea += m_xzqOidArea[lstOid[i]];
                        }
                    }
                }
                foreach (KeyValuePair<string, List<long>> kv in this.m_dltbLdOid)
                {
                    List<long> lstOid = kv.Value;
                    if (lstOid != null)
                    {
                        int count = lstOid.Count;
                        for (int i = 0; i < count; i++)
                        {
                            dDltbArea += m_dltbOidArea[lstOid[i]];
                        }
                    }
                }
                // Land mode keeps OK enabled only if both layers have land codes.
                if (this.m_xzqLdArea.Count == 0 || this.m_dltbLdArea.Count == 0)
                {
                    this.btnOK.Enabled = false;
                }
                else
                {
                    this.btnOK.Enabled = true;
                }
            }
            else if (this.radioGroup1.SelectedIndex == 2)
            {
                foreach (KeyValuePair<string, List<long>> kv in this.m_xzqHdOid)
                {
                    List<long> lstOid = kv.Value;
                    if (lstOid != null)
                    {
                        int count = lstOid.Count;
                        for (int i = 0; i < count; i++)
                        {
                            dXzqArea += m_xzqOidArea[lstOid[i]];
                        }
                    }
                }
                foreach (KeyValuePair<string, List<long>> kv in this.m_dltbHdOid)
                {
                    List<long> lstOid = kv.Value;
                    if (lstOid != null)
                    {
                        int count = lstOid.Count;
                        for (int i = 0; i < count; i++)
                        {
                            dDltbArea += m_dltbOidArea[lstOid[i]];
                        }
                    }
                }
                // Island mode keeps OK enabled only if both layers have island codes.
                if (this.m_xzqHdArea.Count == 0 || this.m_dltbHdArea.Count == 0)
                {
                    this.btnOK.Enabled = false;
                }
                else
                {
                    this.btnOK.Enabled = true;
                }
            }
            // Rounded to two decimals to match the grid the balancers step on.
            dXzqArea = Math.Round(dXzqArea, 2);
            dDltbArea = Math.Round(dDltbArea, 2);
            this.lblTbmj.Text = dDltbArea.ToString();
            this.lblKzmj.Text = dXzqArea.ToString();
        }

        /// <summary>
        /// 根据指定图层里的图元创建一个大面
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        private GeoPolygon CreateBigPolygon(SFeatureCls sfcls)
        {
            // Returns null only for a null class or a failed select; an empty class yields a
            // polygon with no points.
            if (sfcls == null)
                return null;
            GeoPolygon gPolygon = null;
            GeoPolygons gPolygonsTmp = null;
            GeoPolygon bigPolygon = new GeoPolygon();

            List<Dots3D> dotsList = new List<Dots3D>();
            QueryDef queryDef = new QueryDef();
            // A static cursor, since the class is only read here.
            queryDef.CursorType = SetCursorType.cCURSOR_STATIC;
            RecordSet recordSet = sfcls.Select(queryDef);
            if (recordSet != null)
            {
                // Walks every record until EOF. Geometry types other than the two polygon kinds
                // add nothing.
                recordSet.MoveFirst();
                while (!recordSet.IsEOF)
                {
                    switch (recordSet.Geometry.Type)
                    {
                        // A single polygon contributes its Dots array as it is.
                        case GeometryType.enumGTPolygon:
                            gPolygon = recordSet.Geometry as GeoPolygon;
                            if (gPolygon.Dots != null)
                            {
                                for (int j = 0; j < gPolygon.Dots.Length; j++)
                                {
                                    dotsList.Add(gPolygon.Dots[j]);
                                }
                            }
                            break;
                        // A multi-polygon contributes the Dots of each member polygon in turn, so
                        // all rings end up concatenated in one list.
                        case GeometryType.enumGTPolygonEx:
                            gPolygonsTmp = recordSet.Geometry as GeoPolygons;
                            if (gPolygonsTmp != null)
                            {
                                for (int i = 0; i < gPolygonsTmp.Count; i++)
                                {
                                    for (int j = 0; j < gPolygonsTmp[i].Dots.Length; j++)
                                    {
                                        dotsList.Add(gPolygonsTmp[i].Dots[j]);
                                    }
                                }
                            }
                            break;
                    }
                    recordSet.MoveNext();
                }
                // Copies the collected points into an array in collection order, which becomes the
                // new polygon's Dots.
                Dots3D[] gDots = new Dots3D[dotsList.Count];
                for (int i = 0; i < dotsList.Count; i++)
                {
                    gDots[i] = dotsList[i];
                }

                bigPolygon.Dots = gDots;
                // The cursor is detached before returning; the caller closes the temporary class.
                recordSet.Detach();
                return bigPolygon;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components when called from Dispose(), then defers to the base
            // form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// Designer setup. The radio items are added in the order that fixes indices 0 (both), 1
        /// (land) and 2 (island). checkEditTz starts checked, and txtGjKzmj gets a RegEx mask whose
        /// text btnOK_Click still re-parses. The Load, click, radio and close handlers are wired
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.radioGroup1 = new DevExpress.XtraEditors.RadioGroup();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblKzmj = new DevExpress.XtraEditors.LabelControl();
            this.lblTbmj = new DevExpress.XtraEditors.LabelControl();
            this.txtGjKzmj = new DevExpress.XtraEditors.TextEdit();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditTz = new DevExpress.XtraEditors.CheckEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtGjKzmj.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTz.Properties)).BeginInit();
            this.SuspendLayout();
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
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioGroup1);
            this.groupBox1.Location = new System.Drawing.Point(12, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(478, 58);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "类型";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelControl6);
            this.groupBox2.Controls.Add(this.labelControl5);
            this.groupBox2.Controls.Add(this.labelControl4);
            this.groupBox2.Controls.Add(this.labelControl3);
            this.groupBox2.Controls.Add(this.labelControl2);
            this.groupBox2.Controls.Add(this.labelControl1);
            this.groupBox2.Location = new System.Drawing.Point(12, 61);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(478, 226);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "说明";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(30, 200);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(251, 14);
            this.labelControl6.TabIndex = 6;
            this.labelControl6.Text = "3.处理的面积均为平方米，保留小数点后两位。";
            // 
            // labelControl5
            // 
            this.labelControl5.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl5.Location = new System.Drawing.Point(47, 153);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(431, 42);
            this.labelControl5.TabIndex = 5;
            this.labelControl5.Text = "3)若选仅处理海岛项：地类图斑的总图斑面积、行政区的总控制面积仅包含海岛面积，那么您输入的国家下发控制面积也只能是海岛面积。控制面积处理仅处理海岛。";
            // 
            // labelControl4
            // 
            this.labelControl4.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl4.Location = new System.Drawing.Point(47, 106);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(431, 42);
            this.labelControl4.TabIndex = 4;
            this.labelControl4.Text = "2)若选仅处理陆地项：地类图斑的总图斑面积、行政区的总控制面积不包含海岛面积，那么您输入的国家下发控制面积也不能包含海岛面积。控制面积处理仅处理陆地。";
            // 
            // labelControl3
            // 
            this.labelControl3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl3.Location = new System.Drawing.Point(47, 59);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(431, 42);
            this.labelControl3.TabIndex = 3;
            this.labelControl3.Text = " 1)若选不区分海岛和陆地选项：地类图斑的总图斑面积、行政区的总控制面积包含海岛面积，您输入的国家下发控制面积也应该包含海岛面积。控制面积处理海岛和陆地。";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(30, 40);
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
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblKzmj);
            this.groupBox3.Controls.Add(this.lblTbmj);
            this.groupBox3.Controls.Add(this.txtGjKzmj);
            this.groupBox3.Controls.Add(this.labelControl9);
            this.groupBox3.Controls.Add(this.labelControl8);
            this.groupBox3.Controls.Add(this.labelControl7);
            this.groupBox3.Location = new System.Drawing.Point(12, 300);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(478, 111);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "面积（平方米）";
            // 
            // lblKzmj
            // 
            this.lblKzmj.Location = new System.Drawing.Point(173, 53);
            this.lblKzmj.Name = "lblKzmj";
            this.lblKzmj.Size = new System.Drawing.Size(7, 14);
            this.lblKzmj.TabIndex = 5;
            this.lblKzmj.Text = "0";
            // 
            // lblTbmj
            // 
            this.lblTbmj.Location = new System.Drawing.Point(173, 24);
            this.lblTbmj.Name = "lblTbmj";
            this.lblTbmj.Size = new System.Drawing.Size(7, 14);
            this.lblTbmj.TabIndex = 4;
            this.lblTbmj.Text = "0";
            // 
            // txtGjKzmj
            // 
            this.txtGjKzmj.EditValue = "";
            this.txtGjKzmj.Location = new System.Drawing.Point(170, 78);
            this.txtGjKzmj.Name = "txtGjKzmj";
            this.txtGjKzmj.Properties.Mask.EditMask = "([0-9]{1,}[.][0-9]*) ";
            this.txtGjKzmj.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtGjKzmj.Size = new System.Drawing.Size(199, 21);
            this.txtGjKzmj.TabIndex = 3;
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(30, 82);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(124, 14);
            this.labelControl9.TabIndex = 2;
            this.labelControl9.Text = "输入国家下发控制面积:";
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(30, 53);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(108, 14);
            this.labelControl8.TabIndex = 1;
            this.labelControl8.Text = "行政区总控制面积：";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(30, 24);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(120, 14);
            this.labelControl7.TabIndex = 0;
            this.labelControl7.Text = "地类图斑总图斑面积：";
            // 
            // checkEditTz
            // 
            this.checkEditTz.EditValue = true;
            this.checkEditTz.Location = new System.Drawing.Point(30, 422);
            this.checkEditTz.Name = "checkEditTz";
            this.checkEditTz.Properties.Caption = "调整行政区控制面积";
            this.checkEditTz.Size = new System.Drawing.Size(141, 19);
            this.checkEditTz.TabIndex = 4;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(329, 418);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "平差";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(410, 418);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmKzArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(495, 451);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.checkEditTz);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmKzArea";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "控制面积平差";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmKzArea_FormClosed);
            this.Load += new System.EventHandler(this.FrmKzArea_Load);
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtGjKzmj.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTz.Properties)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
