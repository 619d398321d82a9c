/*
 * A fixed-size dialog lets the user reassign lists of location-unit and ownership-unit codes to
 * destination regions, each shown in its own tab as a grid of original code and name, a spacer
 * column, and destination code and name. The constructor builds two DataTables from the given code
 * lists and binds them to the grids. Double-clicking a row, the right-click menu and the two
 * assign buttons all pick a region and route into SetNewCodeValToGridAndDic, which writes it into
 * the selected rows of the current tab and then, depending on the linkage combo, copies the change
 * into the other tab's table. On OK the selected changed rows are collected into the two public
 * old-to-new dictionaries, destination location regions are inserted into a region index, and the
 * form closes.
 */
using Bridador.BaseGisOper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTab;
using Bridador.SurveyAlter;
using Bridador.NewBridadorAPI;

namespace Bridador.SurveyAlter
{
    /// <summary> 
    /// 清理用的划归界面（利用DevExpress控件）
    /// </summary>
    public partial class FormHG_XZQAtt :DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Written by the region-pick handlers, which clear it to an empty string before each pick
        /// so a cancelled pick leaves it empty.
        /// </summary>
        private string m_strCode = "";   //保存选中的有编码的行政区代码
        private string m_strName = "";   //保存高亮的有编码的行政区名称

        /// <summary>
        /// Set only by a right-click that lands on a row; it holds a grid row handle, not a
        /// DataTable index.
        /// </summary>
        private int m_CurRowIndex = 0 ; //当前选中行索引

        /// <summary>
        /// Filled only when OK is clicked, keyed by original code and name, so a caller should read
        /// it after the dialog closes; it stays null if the parameterless constructor was used.
        /// </summary>
        public Dictionary<sutCodeName, sutCodeName> m_old2NewZlInfo = null;       //表里的编码映射关系
        /// <summary>
        /// Same shape as the location map but built from the ownership table; rows whose trimmed
        /// new code equals the old code are not entered.
        /// </summary>
        public Dictionary<sutCodeName, sutCodeName> m_old2NewQsInfo = null;       //表里的编码映射关系
        /// <summary>
        /// A value type copied from the constructor argument; when no destination is given its code
        /// and name remain at their defaults.
        /// </summary>
        private sutCodeName m_DestinationCodeName = new sutCodeName();
        /// <summary>
        /// Replaced in InitTbl, so the grids and the linkage updates always work on the tables
        /// built there.
        /// </summary>
        DataTable m_datTblZl = new DataTable();
        DataTable m_datTblQs = new DataTable();
        /// <summary>
        /// Used as a suffix to find a type by name, and compared with several fixed strings in
        /// ManualInit.
        /// </summary>
        private string m_ChooseGHTyp = null;

        /// <summary>
        /// Only builds the controls, so both tables stay empty and the two mapping dictionaries
        /// stay null.
        /// </summary>
        public FormHG_XZQAtt()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The nullable destination fills the destination columns of every location row and of any
        /// ownership row that overlaps a location code.
        /// </summary>
        public FormHG_XZQAtt(List<sutCodeName> ZlCode2Name, List<sutCodeName> QsCode2Name, sutCodeName? destinationCodeName,string chooseGHTyp)
        {
            // Copying the destination before InitializeComponent keeps it available to any later
            // handler regardless of control setup.
            if (destinationCodeName != null)
            {
                m_DestinationCodeName.strCode = destinationCodeName.Value.strCode;
                m_DestinationCodeName.strName = destinationCodeName.Value.strName;
            }
            m_ChooseGHTyp = chooseGHTyp;
            InitializeComponent();
            // Must follow InitializeComponent because it sizes the form and attaches handlers to
            // controls created there.
            InitGridApparent();

            // InitTbl creates the tables that InitGridSource binds, so these two calls have to
            // stay in this order.
            InitTbl(ZlCode2Name, QsCode2Name, destinationCodeName);
            InitGridSource(m_datTblZl, m_datTblQs);

            ManualInit();
        }

        private void ManualInit()
        {
            if (m_ChooseGHTyp == "Group2Village" || m_ChooseGHTyp == "Village2Village" || m_ChooseGHTyp == "Village2Town" || m_ChooseGHTyp == "Town2Town" || m_ChooseGHTyp=="Town2Village")
            {
                
            }
            else
            {
               
            }
        }
        /// <summary>
        /// 初始化显示界面
        /// </summary>
        private void InitGridApparent()
        {
            // Setting both bounds to the current size stops the user from resizing the form.
            MaximumSize=MinimumSize=this.Size;
            // Both grids share one click handler and one double-click handler; each handler finds
            // its grid through the sender.
            this.zlGridControl.MouseClick += new System.Windows.Forms.MouseEventHandler(GridControl_MouseClick);
            this.qsGridControl.MouseClick +=new System.Windows.Forms.MouseEventHandler(GridControl_MouseClick);
            // Both views use the same drawing handler, which only shades the spacer column.
            this.gridViewQs.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(gridView_CustomDrawCell);
            this.gridViewZl.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(gridView_CustomDrawCell);
            this.zlGridControl.DoubleClick += new EventHandler(GridControl_DoubleClick);
            this.qsGridControl.DoubleClick += new EventHandler(GridControl_DoubleClick);
        }

        /// <summary>
        /// 刷新界面网格数据源源
        /// </summary>
        /// <param name="daTblZl"></param>
        /// <param name="daTblQs"></param>
        private void InitGridSource(DataTable daTblZl, DataTable daTblQs)
        {
            // Binding first lets the grids create their columns from the tables, which the caption
            // loop then renames by position.
            zlGridControl.DataSource = daTblZl;
            qsGridControl.DataSource = daTblQs;
            Dictionary<DevExpress.XtraGrid.Views.Grid.GridView, string[]> dicNames = new Dictionary<DevExpress.XtraGrid.Views.Grid.GridView, string[]>();
            // The six captions match the six table columns in order: select flag, original code,
            // original name, spacer, destination code, destination name.
            string[] strsZLNames = { "选择", "原始座落单位代码", "原始座落单位名称", " ", "目的座落单位代码", "目的座落单位名称" };
            string[] strsQSNames = { "选择", "原始权属单位代码", "原始权属单位名称", " ", "目的权属单位代码", "目的权属单位名称" };

            dicNames.Add(this.gridViewZl, strsZLNames);
            dicNames.Add(this.gridViewQs, strsQSNames);

            foreach (var gridView in dicNames.Keys)
            {
                string[] strsTmp = dicNames[gridView];
                // Captions are assigned by index, so the table columns and this array must stay in
                // the same order and count.
                for (int i = 0, j = gridView.Columns.Count; i < j; i++)
                {
                    gridView.Columns[i].Caption = strsTmp[i];
                    // Columns 1 to 5 become read-only; column 0, the select flag, is left editable
                    // but is hidden below.
                    if (i > 0 && i < 6)
                        gridView.Columns[i].OptionsColumn.AllowEdit = false;
                    else
                        continue;
                }
                gridView.Columns[0].MaxWidth = gridViewQs.Columns[0].MinWidth = 40;
                // The select column is hidden, so the flag read on OK comes only from the table
                // values, not from a visible checkbox.
                gridView.Columns[0].Visible = false;
                // Row multi-select lets Ctrl+click choose several rows, and every assignment path
                // works on all selected rows.
                gridView.OptionsSelection.MultiSelect = true;
                gridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
            }
        }

        /// <summary>
        /// 初始化table
        /// </summary>
        /// <param name="ZlCode2Name">座落 oldCode2OldName</param>
        /// <param name="QsCode2Name">权属oldCode2OldName</param>
        private void InitTbl(List<sutCodeName> ZlCode2Name, List<sutCodeName> QsCode2Name, sutCodeName? destinationCodeName)
        {
            string oldCode = "", oldName = "";
            string destinationCode = "";
            string destinationName = "";
            // With no destination, both destination strings stay empty, so location rows start
            // with empty destination columns.
            if (destinationCodeName != null)
            {
                destinationCode = destinationCodeName.Value.strCode;
                destinationName = destinationCodeName.Value.strName;
            }

            int itemIndex = 1;  //材料序号

            DataColumn dataColZlCheck = new DataColumn();
            // Both tables use the same column names, which lets SetTbl2Dic and UpdateAssociatedTbl
            // treat them alike.
            dataColZlCheck.ColumnName = HG_FN_DEF.strSelect;
            dataColZlCheck.DataType = typeof(bool);

            m_datTblZl = new DataTable();
            m_datTblZl.Columns.Add(dataColZlCheck);
            // The spacer column is given an empty name and exists only to separate old and new
            // values in the grid.
            m_datTblZl.Columns.AddRange(
                new DataColumn[]{
                    new DataColumn(HG_FN_DEF.strOldCode),
                    new DataColumn(HG_FN_DEF.strOldName),
                    new DataColumn(""),
                    new DataColumn(HG_FN_DEF.strNewCode),
                    new DataColumn(HG_FN_DEF.strNewName)});

            // Every location row starts with the same destination, since the whole location list
            // is being moved to it.
            foreach (sutCodeName _sutCodeName in ZlCode2Name)
            {
                oldCode = _sutCodeName.strCode;
                oldName = _sutCodeName.strName;
                DataRow dr = m_datTblZl.NewRow();
                dr.ItemArray = new object[] 
                { 
                    itemIndex,
                    oldCode,
                    oldName,
                    "",
                    destinationCode,
                    destinationName
                };
                m_datTblZl.Rows.Add(dr);
            }

            DataColumn dataColQsCheck = new DataColumn();
            dataColQsCheck.ColumnName = HG_FN_DEF.strSelect;
            dataColQsCheck.DataType = typeof(bool);

            m_datTblQs = new DataTable();
            m_datTblQs.Columns.Add(dataColQsCheck);
            m_datTblQs.Columns.AddRange(
                new DataColumn[]{
                    new DataColumn(HG_FN_DEF.strOldCode), 
                    new DataColumn(HG_FN_DEF.strOldName),
                    new DataColumn(""),
                    new DataColumn(HG_FN_DEF.strNewCode),
                    new DataColumn(HG_FN_DEF.strNewName)
                });

            // An ownership row takes the destination only if its code overlaps a location code;
            // otherwise its destination columns repeat its own code and name.
            foreach (sutCodeName _sutCodeName in QsCode2Name)
            {
                oldCode = _sutCodeName.strCode;
                oldName = _sutCodeName.strName;
                DataRow dr = m_datTblQs.NewRow();
                bool IsInConflict = false;
                // A location code that is a strict prefix of the ownership code, or equal to it,
                // marks a conflict. Example: location 3301 with ownership 33010200 matches by
                // prefix; location 3302 does not, and a location code longer than the ownership
                // code can only match by equality.
                foreach (sutCodeName tmpZlMatch in ZlCode2Name)
                {
                    if (tmpZlMatch.strCode.Length < oldCode.Length)
                    {
                        if (oldCode.Substring(0, tmpZlMatch.strCode.Length) == tmpZlMatch.strCode)
                        {
                            IsInConflict = true;
                        }
                    }
                    else
                    {
                        if (oldCode == tmpZlMatch.strCode)
                        {
                            IsInConflict = true;
                            break;
                        }
                        else
                            continue;

                    }
                }
                // Rows that keep their own code as destination are later skipped by SetTbl2Dic,
                // because old and new codes are equal after trimming.
                if (IsInConflict)
                {
                    dr.ItemArray = new object[] 
                    { 
                        itemIndex,
                        oldCode,
                        oldName,
                        "",
                        destinationCode,
                        destinationName
                    };
                }
                else
                {
                    dr.ItemArray = new object[] 
                    { 
                        itemIndex,
                        oldCode,
                        oldName,
                        "",
                        oldCode,
                        oldName
                    };
                }
                m_datTblQs.Rows.Add(dr);
            }

            // The maps are created empty here and only filled when OK is clicked.
            m_old2NewZlInfo = new Dictionary<sutCodeName, sutCodeName>();
            m_old2NewQsInfo = new Dictionary<sutCodeName, sutCodeName>();
        }

        /// <summary>
        /// 双击修改新的编码定义
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridControl_DoubleClick(object sender, EventArgs e)
        {
            //0)装载數據
            DevExpress.XtraGrid.GridControl gridControl = sender as DevExpress.XtraGrid.GridControl;
            // The hit test uses the current mouse position instead of event arguments, because
            // DoubleClick carries only plain EventArgs.
            DevExpress.XtraGrid.Views.Grid.GridView gridView = gridControl.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
            DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Control.MousePosition));

            //1）檢查有效性
            if (hitInfo == null || !hitInfo.InRow)
            {
                // Double-clicks on headers, the empty area or other non-row parts are ignored.
                return;
            }

            //2) 修改地物屬性
            int rowIndex = hitInfo.RowHandle;
       
            // The row handle is mapped to its data row, so sorting and filtering do not matter.
            // Column 1 holds the original code.
            DataRow selRow = gridView.GetDataRow(rowIndex);
            if (selRow == null)
                return;
            // The original code is passed on so EditRegion can give it to the region picker and,
            // on the ownership tab, use its length as the padding width.
            string strSelRegionCode = selRow[1].ToString();
            EditRegion(strSelRegionCode);
        }

        /// <summary>
        /// 右键选中当前行并弹出快捷菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridControl_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Left clicks are left to the grid's own selection handling.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                DevExpress.XtraGrid.GridControl gridControl = sender as DevExpress.XtraGrid.GridControl;
                DevExpress.XtraGrid.Views.Grid.GridView gridView = gridControl.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Control.MousePosition));
         
                //1）检查有效性
                if (hitInfo == null || !hitInfo.InRow)
                {
                    return;
                }  
                //2) 修改地物属性
                gridView.FocusedRowHandle = hitInfo.RowHandle;
                // SelectRow adds to the existing multi-selection rather than replacing it, so
                // earlier Ctrl-selected rows stay included.
                gridView.SelectRow(hitInfo.RowHandle);

                m_CurRowIndex = hitInfo.RowHandle;

                // The menu commands then act on all selected rows of the current tab, not only
                // this row.
                XQSPopupMenu.ShowPopup(Control.MousePosition);
            }
        }

        /// <summary>
        /// 菜单新增
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The region tree is opened for editing before selection, so a newly added region can
            // be picked in the next call.
            Bridador.DcMainUI.DcPublicUIInvoker.EditRegionTree();
            List<Bridador.BaseOneMap.BaseRegionObject> selectedRegions = Bridador.BaseDC.DcPublicInvoker.SelectRegion(null, 5, false, false);
            // Each picked region is written into the same selected rows, so when several are
            // picked the last one is what stays in the grid.
            if (selectedRegions != null && selectedRegions.Count > 0)
            {
                foreach (var tmpRegion in selectedRegions)
                {
                    SetNewCodeValToGridAndDic(tmpRegion.RegionCode, tmpRegion.RegionName);
                }
            }
        }

        /// <summary>
        /// 菜单选中并入辖区
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void joinBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Clearing first means a cancelled or empty pick leaves both fields empty and changes
            // nothing.
            this.m_strCode = "";
            this.m_strName = "";

            List<Bridador.BaseOneMap.BaseRegionObject> parentRegions = Bridador.BaseDC.DcPublicInvoker.SelectRegion(null, 5, false, false);
            // Only the first picked region is used.
            if (parentRegions != null && parentRegions.Count > 0 && parentRegions[0] != null)
            {
                this.m_strCode = parentRegions[0].RegionCode;
                this.m_strName = parentRegions[0].RegionName;
                // Both tabs pad to 19 characters. Example: 330102 becomes 330102 followed by
                // thirteen zeros; a code already 19 or more characters long is left as it is.
                if (XtraTabControl.SelectedTabPageIndex == 1)
                {
                    this.m_strCode = this.m_strCode.PadRight(19, '0');   //权属单位代码
                }
                else
                {
                    this.m_strCode = this.m_strCode.PadRight(19, '0');//座落单位代码
                }
               
                // Also the path used by both assign buttons, which only change which rows are
                // selected before this runs.
                SetNewCodeValToGridAndDic(m_strCode, m_strName);
            }
        }

        /// <summary>
        /// 修改行政区
        /// </summary>
        /// <param name="strSelRegionCode">选择区域</param>
        private void EditRegion(string strSelRegionCode)
        {
            //1）获取系统树
            int nXzq;
            switch (XtraTabControl.SelectedTabPageIndex)
            {
                case 0:
                    nXzq = 5;
                    break;

                case 1:
                    nXzq = 5;
                    break;
                default:
                    nXzq = 5;
                    break;
            }
            m_strCode = "";
            m_strName = "";   
            //2）显示并选择辖制区树形结构
            List<Bridador.BaseOneMap.BaseRegionObject> parentRegions = PublicInvokerHG.SelectRegion(null, nXzq, false, null, false, strSelRegionCode);
            if (parentRegions != null && parentRegions.Count > 0 && parentRegions[0] != null)
            {         
                //3）编辑到Table
                this.m_strCode = parentRegions[0].RegionCode;
                this.m_strName = parentRegions[0].RegionName;
                // On the ownership tab the code is padded to the original code's length, so 3301
                // against a 12-character original becomes 330100000000; the location tab always
                // pads to 19.
                if (XtraTabControl.SelectedTabPageIndex == 1)
                {
                    if(strSelRegionCode!=null)
                        this.m_strCode = this.m_strCode.PadRight(strSelRegionCode.Length, '0');
                }
                else
                {
                    this.m_strCode = this.m_strCode.PadRight(19, '0');//座落单位代码
                }
                SetNewCodeValToGridAndDic(m_strCode, m_strName);
            }
        }

        /// <summary>
        /// 新加列设置背景色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            // Column 3 is the unnamed spacer column created in InitTbl.
            if (e.Column.AbsoluteIndex == 3)//操作列
            {
                e.Appearance.BackColor = Color.Silver;
            }
        }

        /// <summary>
        /// 设置到界面与字典
        /// </summary>
        /// <param name="strParenCode"></param>
        /// <param name="strParenName"></param>
        private void SetNewCodeValToGridAndDic(string strParenCode, string strParenName)
        {
            // Collects the original code of each changed row as a key for the linkage step.
            Dictionary<string, sutCodeName> dicChangedCode = new Dictionary<string, sutCodeName>();
            //获取当前gridControl与  index 
            XtraTabPage curXtraTabPage = this.XtraTabControl.SelectedTabPage;
            // Only the grid in the selected tab is changed, so the result depends on which tab is
            // showing.
            foreach (Control c in curXtraTabPage.Controls)
            {
                if (c is DevExpress.XtraGrid.GridControl)
                {
                    DevExpress.XtraGrid.GridControl gridControl = c as DevExpress.XtraGrid.GridControl;
                    DevExpress.XtraGrid.Views.Grid.GridView gridView = gridControl.MainView as DevExpress.XtraGrid.Views.Grid.GridView;


                    // Selection is read through row handles, which GetDataRow maps to table rows,
                    // so grid sorting does not matter.
                    int[] selRowHandle = (gridControl.MainView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();

                    foreach (int item in selRowHandle)
                    {
                        DataRow selDataRow = gridView.GetDataRow(item);
                        if (selDataRow == null)
                            continue;
                        //将本次更名操作的所有记录存储到字典
                        System.Object oldCode = selDataRow[HG_FN_DEF.strOldCode];  //订正的Code
                        if (oldCode != null)
                        {
                            string strOldCode = oldCode.ToString();

                            //界面表格更新 
                            selDataRow[HG_FN_DEF.strNewCode] = strParenCode;
                            selDataRow[HG_FN_DEF.strNewName] = strParenName;

                            //old2new码桌 添加  元素
                            sutCodeName sutCode;//存储隶属单位代码与名称
                            sutCode.strCode = strParenCode;
                            sutCode.strName = strParenName;


                            // Dictionary.Add throws if two selected rows have the same original
                            // code.
                            dicChangedCode.Add(strOldCode, sutCode);
                        }
                    }
                }
            }
            // Linkage runs only when at least one row was changed.
            if (dicChangedCode.Count > 0)
            {
                Asscoiated(dicChangedCode);
            }              
        }
        /// <summary>
        /// 选择关联对象，刷新座落单位和权属单位表
        /// </summary>
        /// <param name="dicChangedCode"></param>
        private void Asscoiated(Dictionary<string, sutCodeName> dicChangedCode)
        {
            // Tab 0 is the location tab and tab 1 the ownership tab, as ordered in the designer.
            int selAssociatedIndex = XtraTabControl.SelectedTabPageIndex;
            // Combo index 0 copies location changes into the ownership table, 1 copies ownership
            // changes into the location table, 2 copies in whichever direction matches the current
            // tab, and 3 does nothing.
            if (CmbAssociatedType.SelectedIndex == 0 && selAssociatedIndex == 0)
            {
                // A change made on the tab that does not match a one-way setting is not passed on.
                UpdateAssociatedTbl(m_datTblQs, dicChangedCode, true);
                return;
            }
            if (CmbAssociatedType.SelectedIndex == 1 && selAssociatedIndex == 1)
            {
                UpdateAssociatedTbl(m_datTblZl, dicChangedCode, false);
                return;
            }
            if (CmbAssociatedType.SelectedIndex == 2)
            {
                if (selAssociatedIndex == 0)
                {
                    UpdateAssociatedTbl(m_datTblQs, dicChangedCode, true);
                }
                else
                {
                    UpdateAssociatedTbl(m_datTblZl, dicChangedCode, false);
                }
                return;  
            }
            return; 
        }

        private void UpdateAssociatedTbl(DataTable table, Dictionary<string, sutCodeName> dicChangedCode, bool bUpdateQs = false)
        {
            // Every row of the other table is checked, not just selected rows, so all rows with a
            // changed code are updated.
            foreach (DataRow dr in table.Rows)
            {
                //将本次更名操作的所有记录存储到字典
                System.Object oldCode = dr[HG_FN_DEF.strOldCode];  //订正的Code
                if (oldCode != null)
                {
                    // The stored code is trimmed before lookup, but dictionary keys come untrimmed
                    // from the source rows, so a key carrying spaces will not match.
                    string strOldCode = oldCode.ToString().Trim();
                    if (dicChangedCode.ContainsKey(strOldCode))
                    {
                        sutCodeName sutCodeNameNew = dicChangedCode[strOldCode];
                        // Both branches pad the destination code to 19 characters, so the flag
                        // does not change the value written.
                        if (bUpdateQs)
                        {
                            dr[HG_FN_DEF.strNewCode] = sutCodeNameNew.strCode.PadRight(19,'0');
                        }
                        else
                        {
                            dr[HG_FN_DEF.strNewCode] = sutCodeNameNew.strCode.PadRight(19, '0');
                        }
                        //界面表格更新 
                        dr[HG_FN_DEF.strNewName] = sutCodeNameNew.strName;  
                    }
                }
            }
        }


        /// <summary>
        /// 点击 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SBYes_Click(object sender, EventArgs e)
        {
            // Both maps are built before the insert because InsertIntoMDB reads the location map.
            SetTbl2Dic(m_datTblZl, this.m_old2NewZlInfo);
            SetTbl2Dic(m_datTblQs, this.m_old2NewQsInfo);
            // Runs before Close; the button's DialogResult is Yes, so a caller using ShowDialog
            // can tell OK from Cancel.
            InsertIntoMDB();  
            this.Close();
        }

        /// <summary>
        /// 点击取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SBno_Click(object sender, EventArgs e)
        {
            // The maps stay empty, so a caller gets no mappings after cancel.
            this.Close();
        }

        /// <summary>
        /// 设置到字典
        /// </summary>
        /// <param name="dtTmp"></param>
        /// <param name="old2NewInfoTmp"></param>
        private void SetTbl2Dic(DataTable dtTmp, Dictionary<sutCodeName, sutCodeName> old2NewInfoTmp)
        {
            string oldQsCode = null;
            string oldQsName = null;
            string newQsCode = null;
            string newQsName = null;
            for (int i = 0; i < dtTmp.Rows.Count; i++)
            {
                // Only rows whose select flag is true are collected; the flag is read as a bool,
                // so the cell must hold a bool value.
                if ((bool)dtTmp.Rows[i]["select"] == false)
                    continue;
                oldQsCode = dtTmp.Rows[i][HG_FN_DEF.strOldCode].ToString();  //原始代码
                oldQsName = dtTmp.Rows[i][HG_FN_DEF.strOldName].ToString();  //原始名称
                newQsCode = dtTmp.Rows[i][HG_FN_DEF.strNewCode].ToString();  //目的代码
                newQsName = dtTmp.Rows[i][HG_FN_DEF.strNewName].ToString();  //目的名称

                // Rows with any empty or null code or name are skipped; DBNull converts to an
                // empty string here.
                if (String.IsNullOrEmpty(oldQsCode) || String.IsNullOrEmpty(oldQsName) || String.IsNullOrEmpty(newQsCode) || String.IsNullOrEmpty(newQsName))
                {
                    continue;
                }
                // Unchanged rows are left out, and a repeated original code-and-name pair would
                // make Add throw.
                if (oldQsCode.Trim() != newQsCode.Trim())
                    old2NewInfoTmp.Add(new sutCodeName() { strCode = oldQsCode, strName = oldQsName }, new sutCodeName() { strCode = newQsCode, strName = newQsName });
            }
        }

        /// <summary>
        /// 统赋按钮绑定方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            //界面选择合适的XtraTabControl
            if (!this.XtraTabControl.SelectedTabPage.Text.Contains(FN_COMM_MG.strZldwdm))
            {
                XtraTabControl.SelectedTabPage = this.ZlXtraTabPage;
            }
            System.Reflection.Assembly ass = System.Reflection.Assembly.GetExecutingAssembly(); 
            Type[] tps = ass.GetTypes();
            foreach (var tp in tps)
            {
                if (tp.Name == "HG_XBCode_" + m_ChooseGHTyp)
                {
                    HG_XBCodeNameBase rst = System.Activator.CreateInstance(tp, new object[] { m_datTblZl, m_datTblQs, m_DestinationCodeName }) as HG_XBCodeNameBase;
                    if (rst != null)
                    {
                        rst.XBFunction();
                    }
                    break;
                }
            }
        }

        private void InsertIntoMDB()
        {
            // One index object is used for all inserts.
            Bridador.BaseDC.CRegionIndex rgIndex = new Bridador.BaseDC.CRegionIndex();
            Dictionary<string, string> dicFields = new Dictionary<string, string>();
            // Only destination regions of the location map are inserted, one record per mapped
            // row, so a destination shared by several rows is inserted once per row.
            foreach (sutCodeName item in this.m_old2NewZlInfo.Values)
            {
                // The same dictionary is cleared and refilled for each insert, so each record
                // carries only code, name and the current year.
                dicFields.Clear();
                dicFields.Add(FN_COMM_MG.strXzqdm, item.strCode);
                dicFields.Add(FN_COMM_MG.strXzqmc, item.strName);
                dicFields.Add("年度", DateTime.Today.Year.ToString());//添加年度
                rgIndex.Insert(dicFields);
            }
            
        }

        private void simpleButton1_Click_1(object sender, EventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView gridView = null;
            DevExpress.XtraGrid.GridControl gridControl=null;
            if (this.XtraTabControl.SelectedTabPage.Controls == null)
                return;
            // Every grid on the current tab has all its rows selected, so the join handler changes
            // every row of that tab.
            foreach (Control c in this.XtraTabControl.SelectedTabPage.Controls)
            {
                if (c is DevExpress.XtraGrid.GridControl)
                {
                    
                    gridControl = c as DevExpress.XtraGrid.GridControl;
                    gridView = gridControl.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
                    gridView.SelectAll();
                }
            }
            // Reuses the join flow with a null event argument, which that handler never reads.
            joinBarButtonItem_ItemClick(sender, null);
            // Clearing afterwards keeps a later command from acting on every row by accident.
            gridView.ClearSelection();
        }

        private void simpleButton3_Click(object sender, EventArgs e)
        {
            // Assigns only to rows the user has already selected on the current tab.
            XtraTabPage curXtraTabPage = this.XtraTabControl.SelectedTabPage;
            foreach (Control c in curXtraTabPage.Controls)
            {
                if (c is DevExpress.XtraGrid.GridControl)
                {
                    DevExpress.XtraGrid.GridControl gridControl = c as DevExpress.XtraGrid.GridControl;
                    DataTable dataTable = gridControl.DataSource as DataTable;
                    // With nothing selected the button does nothing, so no region picker is shown.
                    if ((gridControl.MainView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows().Length == 0)//count数量为零时
                    {
                        return;
                    }
                }
            }
            // Selected rows get the picked region, padded to 19 characters like a right-click
            // join.
            joinBarButtonItem_ItemClick(sender, null);
        }

        private void gridViewZl_DoubleClick(object sender, EventArgs e)
        {
            
        }

        private void btnEditRegion_Click(object sender, EventArgs e)
        {
            // Opens the region tree for editing without changing any grid row; the comment says
            // the second flag removes constraints.
            Bridador.DcMainUI.DcPublicUIInvoker.EditRegionTree(false, true);//true不受约束
        }

        private void CmbAssociatedType_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
