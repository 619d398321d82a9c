/*
 * Edits coefficient pairs for groups of region codes in a grid and writes them to the
 * BRIDADOR_TKXS table. Each pair has a 梯田(TT) row and a 坡地(PD) row across five slope bands. On
 * load the table is created if it is missing, and each stored record is split into two grid rows
 * from the "TT,PD" text held in each slope column. An empty table is seeded with one pair for the
 * region code read from the map's 行政区 layer. Every entry is two adjacent rows sharing region code,
 * name and id; the indicator, merging, edit sync, removal and saving all expect the even handle to
 * be TT and the next odd handle its PD partner. Removed ids are queued and deleted only when the
 * save batch runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseClrCls;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.GisOper;
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Repository;

namespace Bridador.Survey
{
    /// <summary>
    /// 动态录入田坎系数
    /// </summary>
    public class FormImportKcxsMultiXzq : DevExpress.XtraEditors.XtraForm
    {
        private const string _strPdjb = "坡度级别";
        # region 变量
        /// <summary>
        /// Grid source with columns 区域名称, 区域代码, 耕地类型, the five slope headers and id, at indexes 0
        /// to 8. Rows are always added and removed in TT/PD pairs, so the row count stays even.
        /// </summary>
        DataTable _dtSource = null;
        /// <summary>
        /// 字段名和界面上人性化显示的字段名字典
        /// </summary>
        Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// Raw rows read from BRIDADOR_TKXS on load. The column order comes from the SELECT in
        /// FormImportKcxs_Load.
        /// </summary>
        DataTable _dt = null;//数据库中LND_TKXS表
        private RepositoryItemMemoEdit repositoryItemMemoEdit = new RepositoryItemMemoEdit();
        private RepositoryItemMemoEdit repositoryItemMemoEditQHDM = new RepositoryItemMemoEdit();
        private RepositoryItemTextEdit textEditNum = new RepositoryItemTextEdit();
        private string _strConn = "";
        private string strXjCode = "";//行政区代码
        private string strXzqmc = "";//行政区名称
        /// <summary>
        /// Ids of removed pairs. They are turned into DELETE statements only when saving, so
        /// cancelling leaves the database unchanged.
        /// </summary>
        List<string> idDelLst = new List<string>();//记录删除的田坎系数记录的唯一标记id
        # endregion

        # region 控件
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton btnImport;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton btnAddRegions;
        private DevExpress.XtraEditors.SimpleButton btnRemove;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private System.ComponentModel.IContainer components = null;
        # endregion

        public FormImportKcxsMultiXzq()
        {
            InitializeComponent();

            // Taken after InitializeComponent, so the form cannot shrink below its designed size.
            this.MinimumSize = this.Size;
            // Null connection string means Load builds no grid, and Save then reports that nothing
            // was entered.
            _strConn = BaseGlobalOper.bridadorGetCurConnectionStr(null);

            // Overrides the ShowIndicator = false set in InitializeComponent, because the
            // constructor runs afterwards.
            gridView1.OptionsView.ShowIndicator = true;
            gridView1.IndicatorWidth = 35;
            gridView1.CustomDrawRowIndicator += (sender, e) =>
             {
                 if (e != null && e.RowHandle>=0 && e.Info.IsRowIndicator)
                 {
                     if (e.RowHandle % 2 == 0)
                     {
                         // Numbers only the TT row of each pair, so the indicator counts pairs:
                         // handles 0 and 1 show 1, handles 2 and 3 show 2.
                         e.Info.DisplayText = string.Format("{0}", e.RowHandle / 2 + 1);
                     }
                 }
             };
             gridView1.OptionsView.AllowCellMerge = true;
             gridView1.CellMerge += GridView1_CellMerge;
            // Runs before Load so strXjCode and strXzqmc are ready when Load seeds a default pair
            // on an empty table.
            GetXzq();

            repositoryItemMemoEdit.WordWrap = true;
            repositoryItemMemoEditQHDM.WordWrap = true;
            // Slope cells accept only "0." followed by 1 to 4 digits, e.g. 0.1234. Values such as
            // 1 or 0.12345 are rejected.
            textEditNum.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            textEditNum.Mask.EditMask = "([0]{1}[.][0-9]{1,4})";
        }
        private void GridView1_CellMerge(object sender, CellMergeEventArgs e)
        {            
            // Merges only rows inside one pair. Non-adjacent handles never merge.
            if (Math.Abs(e.RowHandle1 - e.RowHandle2) != 1)
            {
                e.Merge = false;
                e.Handled = true;
                return;
            }
            int minRowHandle = e.RowHandle2 > e.RowHandle1 ? e.RowHandle1 : e.RowHandle2;
            // The smaller handle must be the even TT row. For example, handles 1 and 2 belong to
            // different pairs and stay apart even when their values match.
            if (minRowHandle%2!=0)
            {
                e.Merge = false;
                e.Handled = true;
                return;
            }
            //同一个序列,只需要合并一次
            string strValue1 = gridView1.GetRowCellValue(e.RowHandle1, e.Column) as string;
            string strValue2 = gridView1.GetRowCellValue(e.RowHandle2, e.Column) as string;
            // Compares as strings; two null values also count as equal and merge.
            if (strValue1 == strValue2)
            {
                e.Merge = true;
                e.Handled = true;
                return;
            }
            e.Merge = false;
            e.Handled = true;       
        }
        /// <summary>
        /// SQL字符串值中的单引号转义
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        private static string EscapeSql(string strValue)
        {
            return strValue?.Replace("'", "''");
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, EventArgs e)
        {
            //格式验证           
            string numErr = "";
            string repeatErr = "";
            // Row handles and _dtSource row positions coincide only because sorting and filtering
            // are disabled in InitializeComponent. Every index-based step below depends on this.
            int nRows = _dtSource?.Rows.Count ?? 0;
            if (nRows==0)
            {
                XtraMessageBox.Show("请先输入田坎系数!");
                return;
            }
            //基本验证
            List<KeyValuePair<int, List<string>>> qhdmLst = new List<KeyValuePair<int, List<string>>>();
            // Edits keep the region code identical in both rows of a pair, so the extra i++ at the
            // end moves two rows per pass and reads only the TT row.
            for (int i = 0; i < nRows; i++)
            {
                string strqhdm = _dtSource.Rows[i]["区域代码"]?.ToString();
                if (string.IsNullOrWhiteSpace(strqhdm))
                {
                    // Pair number is i/2+1. For example, an empty code in row 4 is reported as
                    // pair 3.
                    numErr = string.Format("{0},{1}", numErr, i / 2 + 1);
                    continue;
                }
                List<string> qhdmArr = strqhdm.Split(',').ToList();
                if (qhdmArr!=null&&qhdmArr.Count>0)
                {
                    // The key is i+1, the PD row. With integer division, key/2+1 still gives the
                    // pair number: i=2 gives key 3, which gives pair 2.
                    qhdmLst.Add(new KeyValuePair<int, List<string>>(i+1,qhdmArr));
                }
                i++;
            }
            numErr = numErr.Trim(',');
            if (!string.IsNullOrWhiteSpace(numErr))
            {
                XtraMessageBox.Show(string.Format("以下行的区域代码为空:{0};请修改区域或者移除后再保存!", numErr));
                return;
            }
            //检查重复
            int n = qhdmLst.Count;
            // Compares every pair of entries. Any shared code, for example "A,B" against "B,C"
            // sharing B, is reported, because each code may belong to only one entry.
            for (int i = 0; i < n-1; i++)
            {
                KeyValuePair<int, List<string>> kvp1 = qhdmLst[i];
                int iRow1 = kvp1.Key;
                List<string> strLst = kvp1.Value;
                for (int j=i+1; j < n; j++)
                {
                    KeyValuePair<int, List<string>> kvp2 = qhdmLst[j];
                    int iRow2 = kvp2.Key;
                    List<string> strLst2 = kvp2.Value;
                   var qhdmCondiction= strLst2.Where(x=> strLst.Contains(x)).Select(x=>x).ToList();
                    if (qhdmCondiction!=null&& qhdmCondiction.Count>0)
                    {
                        if (repeatErr == "")
                        {
                            repeatErr = string.Format("第{0}行和第{1}行存在相同区域代码",iRow1/2+1,iRow2/2+1);
                        }
                        else
                        {
                            repeatErr = string.Format("{0}\r\n第{1}行和第{2}行存在相同区域代码",repeatErr, iRow1/2 + 1, iRow2/2 + 1);
                        }
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(repeatErr))
            {
                XtraMessageBox.Show(string.Format("存在重复值:\r\n{0}",repeatErr));
                return;
            }
            
            //保存
            var sqlLst = new List<string>();
            string strTabName = "BRIDADOR_TKXS";
            CBaseOleDb pOleBase = new CBaseOleDb(strTabName, _strConn);
            // When the connection does not open, the handler ends without a message.
            if (pOleBase.m_bOpen == true)
            {
                //删除数据
                if (idDelLst!=null)
                {
                    // Deletes are queued before inserts and updates, so all three kinds run in one
                    // batch.
                    foreach (var rowId in idDelLst)
                    {
                        string strSql = string.Format("DELETE FROM BRIDADOR_TKXS WHERE id={0}",rowId);
                        sqlLst.Add(strSql);
                    }                   
                }
                //修改或添加数据
                for (int i = 0; i < nRows; i = i + 2)
                {
                    //第一行为梯田系数                                      
                    string strqhdm = EscapeSql(_dtSource.Rows[i]["区域代码"]?.ToString());                  
                    string strqhmc = EscapeSql(_dtSource.Rows[i]["区域名称"]?.ToString());
                    // Indexes 3 to 7 are the slope columns in the order fixed by SetOrdinal in
                    // Load.
                    string strlte = _dtSource.Rows[i][3]?.ToString();//小于等于二度
                    string strlte6 = _dtSource.Rows[i][4]?.ToString();
                    string strlt15 = _dtSource.Rows[i][5]?.ToString();
                    string strlt25 = _dtSource.Rows[i][6]?.ToString();
                    string strgt25 = _dtSource.Rows[i][7]?.ToString();
                    //第二行为坡地系数
                    string strlpe = _dtSource.Rows[i+1][3]?.ToString();
                    string strlpe6 = _dtSource.Rows[i+1][4]?.ToString();
                    string strlp15 = _dtSource.Rows[i+1][5]?.ToString();
                    string strlp25 = _dtSource.Rows[i+1][6]?.ToString();
                    string strgp25 = _dtSource.Rows[i+1][7]?.ToString();
                    // Both rows of a pair hold the same id. It is empty for pairs added in the
                    // form, because those rows leave column 8 as DBNull.
                    string strId = _dtSource.Rows[i+1][8].ToString();//该行数据库中对应的记录主键   
                                                                   //判断是否该地区是否已存在该行数据,存在则更新,不存在添加                     
                    if (string.IsNullOrWhiteSpace(strId))
                    {
                        // Each slope column stores "TT,PD", e.g. TT 0.05 and PD 0.1 become
                        // "0.05,0.1". The ≤2° band is always "0,0" because both rows hold the
                        // fixed "0".
                        string strSql = string.Format(@"insert into BRIDADOR_TKXS(区域代码,区域名称,小于等于二度,二度到六度,六度到十五度,十五度到二十五度,大于二十五度) 
                                values('{0}','{1}','{2}','{3}','{4}','{5}','{6}')"
                           , strqhdm, strqhmc, string.Format("{0},{1}", strlte, strlpe),
                           string.Format("{0},{1}", strlte6, strlpe6),
                           string.Format("{0},{1}", strlt15, strlp15),
                           string.Format("{0},{1}", strlt25, strlp25),
                           string.Format("{0},{1}", strgt25, strgp25));
                        sqlLst.Add(strSql);
                    }
                    else
                    {
                        string strSql = string.Format(@"update BRIDADOR_TKXS set 区域代码='{0}',区域名称='{1}',小于等于二度='{2}',二度到六度='{3}',六度到十五度='{4}',十五度到二十五度='{5}',大于二十五度='{6}'
                                where id={7}", strqhdm, strqhmc, string.Format("{0},{1}", strlte, strlpe),
                           string.Format("{0},{1}", strlte6, strlpe6),
                           string.Format("{0},{1}", strlt15, strlp15),
                           string.Format("{0},{1}", strlt25, strlp25),
                           string.Format("{0},{1}", strgt25, strgp25), strId);
                        sqlLst.Add(strSql);
                    }
                }
                bool ean = false;
                if (sqlLst.Count>0)
                {
                    // All deletes, inserts and updates are handed over as one list on the same
                    // connection. The form closes only when that call reports success.
                    ean = ExecuteSqlList.ExecuteMultiSql(sqlLst, pOleBase.m_objConnection);
                    if (ean)
                    {
                        XtraMessageBox.Show("保存成功");
                        this.Close();
                    }
                    else
                    {
                        XtraMessageBox.Show("保存失败");
                    }
                }
                else
                {
                    // Reached only when there are no removed ids and no pairs. An earlier check in
                    // this handler already returns when the grid is empty.
                    XtraMessageBox.Show("请先在界面上录入相关系数!");
                }
                
                // Closes the connection on every path once it has opened, whatever the outcome.
                pOleBase.Close();
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a form shown modally; nothing is written.
            this.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// 框窗装载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
      
        private void FormImportKcxs_Load(object sender, EventArgs e)
        {
            // Without a connection, _dtSource stays null and the grid stays empty.
            if (string.IsNullOrWhiteSpace(_strConn))
            {
                return;
            }
            string strTabName = "BRIDADOR_TKXS";
            CBaseOleDb pOleBase = new CBaseOleDb(strTabName, _strConn);
            if (pOleBase.m_bOpen == true)
            {
                //若不存在表则新建
                if (pOleBase.IsExitTab(strTabName) == false)
                {
                    //数据类型
                    BaseDbType dyType = pOleBase.GetDBType();

                    string strBuild = string.Format("create table BRIDADOR_TKXS(id counter primary key,区域代码 varchar(255),区域名称 varchar(255),小于等于二度 varchar(20),二度到六度 varchar(20),六度到十五度 varchar(20),十五度到二十五度 varchar(20),大于二十五度 varchar(20))"); ;
                    if (dyType == BaseDbType.SQLSERVER)
                    {
                        strBuild = string.Format(@"create table BRIDADOR_TKXS(id int primary key identity,区域代码 varchar(255),区域名称 varchar(255),小于等于二度 varchar(20),二度到六度 varchar(20),六度到十五度 varchar(20),十五度到二十五度 varchar(20),大于二十五度 varchar(20))"); ;
                    }
                    else if (dyType == BaseDbType.SQLITE)
                    {
                        strBuild = string.Format("create table BRIDADOR_TKXS(id integer primary key autoincrement,区域代码 varchar(255),区域名称 varchar(255),小于等于二度 varchar(20),二度到六度 varchar(20),六度到十五度 varchar(20),十五度到二十五度 varchar(20),大于二十五度 varchar(20))"); 
                    }
                    else if (dyType == BaseDbType.ORACLE)
                    {
                        strBuild = string.Format("create table BRIDADOR_TKXS(id int primary key,区域代码 varchar(255),区域名称 varchar(255),小于等于二度 varchar(20),二度到六度 varchar(20),六度到十五度 varchar(20),十五度到二十五度 varchar(20),大于二十五度 varchar(20))"); ;
                    }
                    // A failure is only logged, and loading goes on to the SELECT.
                    bool b = pOleBase.ExecSql(strBuild);
                    if (!b)
                    {
                        DebugTool.yDebugStr("创建田坎系数表格失败:" + strBuild);
                    }
                }
                // This column order fixes the order of _dt and so of _dtSource. The save code
                // reads slope values by position 3 to 7 and id by position 8.
                string strSql = "select 区域名称,区域代码,小于等于二度,二度到六度,六度到十五度,十五度到二十五度,大于二十五度,id from " + strTabName;
                var dataSet = pOleBase.GetDataSetBySql(strSql);
                if (dataSet != null && dataSet.Tables.Count > 0)
                    _dt = dataSet.Tables[0];
                pOleBase.Close();
            }
            if (_dt != null)
            {
                try
                {
                    // Maps stored column names to the grid headers. The _dtSource columns get
                    // these display names, so save must use indexes, not the stored names.
                    dic = new Dictionary<string, string>();
                    dic.Add("小于等于二度", "≤2°");
                    dic.Add("二度到六度", "（2°～6°]");
                    dic.Add("六度到十五度", "（6°～15°]");
                    dic.Add("十五度到二十五度", "（15°～25°]");
                    dic.Add("大于二十五度", ">=25°");
                    _dtSource = new DataTable();
                    _dtSource.Columns.Add("耕地类型");
                    int colCount = _dt.Columns.Count;
                    for (int i = 0; i < colCount; i++)
                    {
                        string strColumnName = _dt.Columns[i].ColumnName;
                        if (dic != null && dic.ContainsKey(strColumnName))
                        {
                            strColumnName = dic[strColumnName];
                        }
                        var dataColumn = _dtSource.Columns.Add(strColumnName);                       
                    }
                    // The loop yields [耕地类型, 区域名称, 区域代码, five slopes, id]. Moving 耕地类型 to ordinal
                    // 2 gives the 0 to 8 layout the rest of the form relies on.
                    _dtSource.Columns["耕地类型"].SetOrdinal(2);
                    gridControl1.DataSource = _dtSource;
                    // Grid columns are generated in _dtSource order, so gridView1.Columns[i]
                    // matches _dtSource column i.
                    gridView1.PopulateColumns();
                    gridView1.RefreshData();

                    int count = gridView1.Columns.Count;
                    for (int i = 0; i < count; i++)
                    {
                        //设置所有列标题居中 
                        gridView1.Columns[i].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                        gridView1.Columns[i].AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
                        //设置单行列值居中 
                        gridView1.Columns[i].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                        gridView1.Columns[i].AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
                    }
                    gridView1.OptionsView.RowAutoHeight = true;
                    gridView1.RowHeight = 23;
                    gridView1.GroupRowHeight = 23;
                    //设定区域代码列为只读列 
                    gridView1.Columns[1].OptionsColumn.ReadOnly = true;
                    gridView1.Columns[1].OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.True;
                    gridView1.Columns[0].OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.True;
                    //区域名称打开编辑
                    gridView1.Columns[0].OptionsColumn.AllowEdit = true;
                    // Column 2 is the row type and column 3 is the ≤2° band fixed at "0". Neither
                    // can be edited.
                    gridView1.Columns[2].OptionsColumn.AllowEdit = false;
                    gridView1.Columns[3].OptionsColumn.AllowEdit = false;
                    gridView1.Columns[4].ColumnEdit = textEditNum;
                    gridView1.Columns[5].ColumnEdit = textEditNum;
                    gridView1.Columns[6].ColumnEdit = textEditNum;
                    gridView1.Columns[7].ColumnEdit = textEditNum;
                    for (int i = 2; i <=7; i++)
                    {
                        // Only name and code merge across a pair. The type and slope cells stay
                        // separate per row.
                        gridView1.Columns[i].OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
                    }
                    
                    // id travels with the rows but is hidden. It decides between UPDATE and INSERT
                    // when saving.
                    gridView1.Columns["id"].Visible = false;
                    gridView1.Columns["区域代码"].ColumnEdit = repositoryItemMemoEdit;
                    gridView1.Columns["区域名称"].ColumnEdit = repositoryItemMemoEditQHDM;
                    //数据库中已存在田坎系数
                    if (_dt.Rows.Count>0)
                    {
                        //dataTable原有行                       
                        foreach (DataRow dr in _dt.Rows)
                        {
                            string strXZQDM = dr["区域代码"]?.ToString()??"";
                            string strXZQMC = dr["区域名称"]?.ToString() ?? "";
                            // The stored ≤2° column is not read; both rows get "0" for that band.
                            string strLt2 = dr["二度到六度"]?.ToString() ?? "";
                            string strLt15 = dr["六度到十五度"]?.ToString() ?? "";
                            string strLt25 = dr["十五度到二十五度"]?.ToString() ?? "";
                            string strGt25 = dr["大于二十五度"]?.ToString() ?? "";
                            string[] strLt2Arr =strLt2.Split(',');
                            string[] strLt15Arr = strLt15.Split(',');
                            string[] strLt25Arr = strLt25.Split(',');
                            string[] strGt25Arr = strGt25.Split(',');

                            string tclt2 = strLt2Arr[0];
                            string tclt15 = strLt15Arr[0];
                            string tclt25 = strLt25Arr[0];
                            string tcgt25 = strGt25Arr[0];
                            // A value without a comma leaves the PD cell empty, e.g. "0.05" gives
                            // TT 0.05 and an empty PD.
                            string pdlt2 = strLt2Arr.Length == 2 ? strLt2Arr[1] : "";
                            string pdlt15 = strLt15Arr.Length == 2 ? strLt15Arr[1] : "";
                            string pdlt25 = strLt25Arr.Length == 2 ? strLt25Arr[1] : "";
                            string pdgt25 = strGt25Arr.Length == 2 ? strGt25Arr[1] : "";
                            string strTKID = dr["id"]?.ToString() ?? "";
                            // Both rows carry the record id, so removal and saving can take it
                            // from either row.
                            _dtSource.Rows.Add(strXZQMC, strXZQDM, "梯田(TT)", "0",
                                tclt2, tclt15, tclt25, tcgt25, strTKID);
                            _dtSource.Rows.Add(strXZQMC, strXZQDM, "坡地(PD)", "0", pdlt2, pdlt15, pdlt25, pdgt25, strTKID);
                        }
                        
                    }
                    else
                    {
                        // An empty table is seeded with one pair for the map's region, with empty
                        // slope cells.
                        btnAddRegions_Click(null, null);
                    }
                   
                }
                catch (Exception ex)
                {
                    XtraMessageBox.Show(ex.Message);
                }            
            }
        }
        /// <summary>
        /// 界面文本变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridView1_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            if (e == null || e.Value == null||e.RowHandle<0)
            {
                return;
            }
            string strCurColName = e.Column.FieldName;
            //区域代码或区域名称修改（两行均修改）
            if (strCurColName.Equals("区域名称") || strCurColName.Equals(@"区域代码"))
            {
                // Partner handle: an even handle pairs with +1 and an odd handle with -1. For
                // example, 3 pairs with 2.
                int diffrenceRowHandle = e.RowHandle + 1;
                if (e.RowHandle % 2 == 1)
                {
                    diffrenceRowHandle = e.RowHandle - 1;
                }
                //获取另一行
                DataRow dataRow = gridView1.GetDataRow(diffrenceRowHandle);
                //比较值
                if (dataRow[strCurColName] == e.Value)
                {
                    return;
                }
                dataRow[strCurColName] = e.Value;
            }

        }

        /// <summary>
        /// 获取行政区代码
        /// </summary>
        private void GetXzq()
        {
            //获取分区图层的行政区值
            SFeatureCls mFeaturePquCls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            // With no 行政区 layer or no features, the code and name stay empty, and default pairs
            // get an empty region.
            if (mFeaturePquCls == null || mFeaturePquCls.Count == 0)
            {
                return;
            }
            strXjCode = GetXCode(mFeaturePquCls);
            if (string.IsNullOrWhiteSpace(this.strXjCode))
            {
                return;
            }
            CBaseDataUnit pBaseQueryData = null;
            strXzqmc = "";
            try
            {
                pBaseQueryData = new CBaseDataUnit(_strConn);
                // Looks up the region name for the code through the database connection.
                strXzqmc = pBaseQueryData.GetNameByCode(strXjCode);
            }
            catch
            {
                // Falls back to the code itself, so the name column is never left empty when a
                // code was found.
                strXzqmc = strXjCode;
            }

        }
        /// <summary>
        /// 快速默认添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddRegions_Click(object sender, EventArgs e)
        {
            if (_dtSource == null)
            {
                return;
            }
            // Eight values for nine columns leave id as DBNull, so a pair added here is inserted
            // on save.
            _dtSource.Rows.Add(strXzqmc, strXjCode, "梯田(TT)", "0", "", "", "", "");
            _dtSource.Rows.Add(strXzqmc, strXjCode, "坡地(PD)", "0", "", "", "", "");
        }
        /// <summary>
        /// 获取最新分区图层行政区代码土地利用行政区代码
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        private string GetXCode(SFeatureCls sfcls)
        {
            if (sfcls == null || sfcls.Count == 0)
            {
                return "";
            }
            string strValue = "";
            //查询区
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.CursorNone;
            // Iterates the class with a default QueryDef and stops at the first usable code.
            RecordSet pSRecordSet = sfcls.Select(pQueryDef);
            //判空
            if (pSRecordSet != null)
            {
                //遍历
                pSRecordSet.MoveFirst();
                while (pSRecordSet.IsBOF == false && pSRecordSet.IsEOF == false)
                {
                    Record pRecord = pSRecordSet.Att;
                    string str = pRecord.GetFldToStr("行政区代码");
                    // Needs more than 6 characters and keeps the first 6. For example, "123456789"
                    // becomes "123456", while a code of exactly 6 characters is skipped.
                    if (str != null && str.Length > 6)
                    {
                        strValue = str.Substring(0, 6);
                        break;
                    }
                    pSRecordSet.MoveNext();
                }
                // Releases the record set before returning, both when a code was found and when
                // the loop ends.
                pSRecordSet.Detach();
                pSRecordSet.Dispose();
            }
            pQueryDef.Dispose();
            return strValue;
        }

        /// <summary>
        /// 快速移除命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            int currentRowHandle = gridView1.FocusedRowHandle;
            if (currentRowHandle<0)
            {
                return;
            }
            int diffRowHandle = 0;
            int deactiveRow = 0;
            int removeRow = -1;
            // Finds the partner row of the focused one. Focus on TT 4 removes PD 5; focus on PD 5
            // removes TT 4.
            if (currentRowHandle % 2 == 0)
            {
                removeRow = currentRowHandle + 1;
                deactiveRow = removeRow + 1;
                diffRowHandle = removeRow;
            }
            else
            {
                removeRow = currentRowHandle - 1;
                deactiveRow = currentRowHandle + 1;
                diffRowHandle = currentRowHandle;
            }
            // Both branches give the same pair number: focus 4 or 5 shows pair 3.
            if (XtraMessageBox.Show(string.Format("确定要移除第{0}行的(梯田/坡地)系数设置么?", diffRowHandle / 2 + 1), "询问", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }            
            DataRow drVisible = gridView1.GetDataRow(removeRow);
            DataRow drInvisible = gridView1.GetDataRow(currentRowHandle);
            // The id is queued only once and only for stored records. Pairs never saved need no
            // DELETE.
            string strId = drVisible["id"]?.ToString();
            if (!string.IsNullOrWhiteSpace(strId) && !idDelLst.Contains(strId))
            {
                idDelLst.Add(strId);
            }
            // Both rows go together, so later pairs shift down by two and keep their even/odd
            // alignment.
            _dtSource.Rows.Remove(drVisible);
            _dtSource.Rows.Remove(drInvisible);
        }
        /// <summary>
        /// 修改区域代码命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            int currentRowHandle = gridView1.FocusedRowHandle;
            DataRow dataRowSelectd = gridView1.GetFocusedDataRow();
            if (dataRowSelectd == null)
            {
                return;
            }
            // Maps the focused handle to its partner row, as in btnRemove_Click.
            if (currentRowHandle % 2 == 0)
            {
                currentRowHandle += 1;
            }
            else
            {
                currentRowHandle -= 1;
            }
            DataRow dataRowAnother = gridView1.GetDataRow(currentRowHandle);
            List<string> qhdmLst2 = null;
            string strqhdm = dataRowSelectd["区域代码"]?.ToString();
            if (!string.IsNullOrWhiteSpace(strqhdm))
            {
                qhdmLst2 = strqhdm.Split(',').ToList();
            }
            // Passes the pair's current codes, or null when none, to the region picker, which
            // returns the chosen regions.
            var regionSelectd = PublicInvokerVilltown.SelectRegion(strXjCode,3, true, false, qhdmLst2, true);
            if (regionSelectd == null || regionSelectd.Count == 0)
            {
                return;
            }

            // Codes are joined with commas, matching the Split(',') used by the duplicate check
            // when saving.
            string strCode = string.Join(",", regionSelectd.Select(x=>x.RegionCode).ToArray());

            string strName = string.Join(",", regionSelectd.Select(x => x.RegionName).ToArray());

            dataRowSelectd[@"区域代码"] = strCode;
            // A name only fills an empty cell, so a name typed or set through simpleButton2 is
            // kept when codes change.
            if (string.IsNullOrWhiteSpace(dataRowSelectd["区域名称"]?.ToString()) )
            {
                dataRowSelectd["区域名称"] = strName;
            }           
            if (dataRowAnother != null)
            {
                dataRowAnother["区域代码"] = strCode;
                if (string.IsNullOrWhiteSpace(dataRowAnother["区域名称"]?.ToString()))
                {
                    dataRowAnother["区域名称"] = strName;
                }
            }                       
        }
        /// <summary>
        /// 修改区域名称命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton2_Click(object sender, EventArgs e)
        {
            int currentRowHandle = gridView1.FocusedRowHandle;
            DataRow dataRowSelectd = gridView1.GetFocusedDataRow();
            if (dataRowSelectd == null)
            {
                return;
            }
            // The new name is applied only when the dialog returns OK, and it goes to both rows of
            // the pair.
            FormEditName fm = new FormEditName(dataRowSelectd["区域名称"]?.ToString());
            if (fm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            if (currentRowHandle % 2 == 0)
            {
                currentRowHandle += 1;
            }
            else
            {
                currentRowHandle -= 1;
            }
            DataRow dataRowAnother = gridView1.GetDataRow(currentRowHandle);
            dataRowSelectd["区域名称"] = fm.StrNewName;
            if (dataRowAnother != null)
            {
                dataRowAnother["区域名称"] = fm.StrNewName;
            }
                      
        }

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only when called through Dispose, not from the
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        private void InitializeComponent()
        {
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnImport = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.label1 = new System.Windows.Forms.Label();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.btnAddRegions = new DevExpress.XtraEditors.SimpleButton();
            this.btnRemove = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl1.Location = new System.Drawing.Point(12, 12);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(915, 163);
            this.gridControl1.TabIndex = 1;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.ColumnPanelRowHeight = 30;
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.RowHeight = 30;
            this.gridView1.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView1_CellValueChanged);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImport.Location = new System.Drawing.Point(771, 182);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 23);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "保存";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(852, 182);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 185);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(355, 14);
            this.label1.TabIndex = 4;
            this.label1.Text = "值域区间:>=0并且<1,一级坡度系数为0不能改,所有系数必须填写";
            // 
            // simpleButton1
            // 
            this.simpleButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton1.Location = new System.Drawing.Point(422, 182);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(88, 23);
            this.simpleButton1.TabIndex = 6;
            this.simpleButton1.Text = "修改区域代码";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // btnAddRegions
            // 
            this.btnAddRegions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddRegions.Location = new System.Drawing.Point(610, 182);
            this.btnAddRegions.Name = "btnAddRegions";
            this.btnAddRegions.Size = new System.Drawing.Size(75, 23);
            this.btnAddRegions.TabIndex = 7;
            this.btnAddRegions.Text = "添加";
            this.btnAddRegions.Click += new System.EventHandler(this.btnAddRegions_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.Location = new System.Drawing.Point(690, 182);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 8;
            this.btnRemove.Text = "移除";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // simpleButton2
            // 
            this.simpleButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton2.Location = new System.Drawing.Point(516, 182);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(88, 23);
            this.simpleButton2.TabIndex = 9;
            this.simpleButton2.Text = "修改区域名称";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click);
            // 
            // FormImportKcxsMultiXzq
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(938, 214);
            this.Controls.Add(this.simpleButton2);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAddRegions);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.gridControl1);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MinimizeBox = false;
            this.Name = "FormImportKcxsMultiXzq";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "录入田坎系数";
            this.Load += new System.EventHandler(this.FormImportKcxs_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
