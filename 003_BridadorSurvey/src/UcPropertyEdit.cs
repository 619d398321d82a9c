/*
 * Shows the attributes of one feature record as a two-column grid of field name and value, lets
 * the user edit values with per-field editors described in an XML configuration file, and writes
 * the changes back to the feature class. SetGridCtrl fills the grid table from a DataRow,
 * remembers the OID and feature class, and snapshots a backup copy. Clicking a value cell picks
 * that row's editor through GetRepositoryItem. Save uses CheckIsNeedUpdate to compare the grid
 * against the backup, copies the values into the record fetched by OID, applies the name rules of
 * the selected product tree node, calls UpdateAtt, then refreshes the backup and asks the dock
 * panel to reload its tree. ClearData resets the shared OID, feature class and flags that the
 * other methods rely on.
 */
using DevExpress.XtraEditors.Repository;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoDataBase;

namespace Bridador.Survey
{
    public class UcPropertyEdit : UserControl
    {
        private DevExpress.XtraGrid.GridControl gridCtrlProperty;

        private DevExpress.XtraGrid.Views.Grid.GridView gridViewProperty;

        private DevExpress.XtraEditors.SimpleButton simpleBtnSave;

        /// <summary>
        /// 应用程序对象
        /// </summary>
        public MapGIS.PluginEngine.IApplication m_Application = null;

        /// <summary>
        /// 编辑部件中的gridctl的数据源
        /// </summary>
        private System.Data.DataTable m_DtCurrentGridCtrlSource = null;

        /// <summary>
        /// 编辑部件中的gridctl的数据源的备份
        /// </summary>
        private System.Data.DataTable m_DtCurrentGridCtrlSourceBackUp = null;

        /// <summary>
        /// 当前编辑部件的oid
        /// </summary>
        private long m_CurrentOID = -1;

        /// <summary>
        /// 当前编辑部件的要素类对象
        /// </summary>
        private MapGIS.GeoDataBase.SFeatureCls m_CurrentSfcls = null;

        /// <summary>
        /// 当前不需要显示的字段名称
        /// </summary>
        private List<string> m_LstNotShowFldName = new List<string>() { "mparea", "mpperimeter", "mplayer", "prj_lock" , "from_stateid" , "to_stateid"};

        /// <summary>
        /// Set by any cell value change in the grid; cleared by ClearData, by a Save that finds
        /// nothing changed, and by a successful update.
        /// </summary>
        private bool m_BIsNeedSave = false;

        /// <summary>
        /// Field whose stored value is "Y" but which is shown in Chinese: SetGridCtrl maps "Y" to 是
        /// and every other value to 否, and Save writes "Y" back for it.
        /// </summary>
        private string m_StrPhFldName = "是否判绘";

        /// <summary>
        /// 是否已经修改了判绘属性
        /// </summary>
        private bool m_BIsModifyPhState = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UcPropertyEdit()
        {
            // Must run first so the grid, its view and the save button exist before the data
            // source is bound.
            InitializeComponent();

            //构造数据源

            ConstructDtStructure();

            // Binding the empty table creates the grid columns "属性" and "值", which the Columns[0]
            // setting below depends on.
            gridCtrlProperty.DataSource = m_DtCurrentGridCtrlSource;

            // The backup starts with the same structure and no rows, so CheckIsNeedUpdate finds no
            // change before any data is loaded.
            m_DtCurrentGridCtrlSourceBackUp = m_DtCurrentGridCtrlSource.Copy();

            //第一列不可点击

            gridViewProperty.Columns[0].OptionsColumn.AllowEdit = false;
        }

        #region 数据源操作

        /// <summary>
        /// 构造在该部件上面显示的数据结构
        /// </summary>
        private void ConstructDtStructure()
        {
            // Column order matters: index 0 holds the field name and index 1 the value, and the
            // editor handler, UpdateRelatedFlaValue and CheckIsNeedUpdate all address the cells by
            // these indices.
            m_DtCurrentGridCtrlSource = new System.Data.DataTable();

            m_DtCurrentGridCtrlSource.Columns.Add("属性");
            m_DtCurrentGridCtrlSource.Columns.Add("值");
        }

        /// <summary>
        /// 给该面板构建数据
        /// </summary>
        /// <param name="dr">行</param>
        /// <param name="lOID">oid</param>
        /// <param name="sfcls">要素类对象</param>
        public void SetGridCtrl(System.Data.DataRow dr, long lOID, MapGIS.GeoDataBase.SFeatureCls sfcls)
        {
            // Clearing first means an invalid call leaves an empty panel with OID -1 and no
            // feature class, rather than the previous feature's data.
            ClearData();

            if (dr == null || lOID < 0 || sfcls == null)
            {
                return;
            }

            System.Data.DataTable dt = dr.Table;

            m_CurrentOID = lOID;

            m_CurrentSfcls = sfcls;

            foreach (System.Data.DataColumn dc in dt.Columns)
            {
                string columnName = dc.ColumnName;

                // The hidden-field check is case-insensitive, so a column named "MpArea" is
                // skipped just like "mparea".
                if (m_LstNotShowFldName.Contains(columnName.ToLower()))
                {
                    continue;
                }

                //属性值

                string strAttValue = GetCellValueFromRow(dr, columnName);

                // For example a stored "Y" is shown as 是, while "N", an empty value or a missing
                // one is shown as 否.
                if (columnName == m_StrPhFldName)
                {
                    strAttValue = strAttValue == "Y" ? "是" : "否";
                }

                m_DtCurrentGridCtrlSource.Rows.Add(new object[] { columnName, strAttValue });
            }

            gridCtrlProperty.DataSource = m_DtCurrentGridCtrlSource;

            // The backup is taken after filling, so a grid the user has not touched compares equal
            // to it.
            m_DtCurrentGridCtrlSourceBackUp = m_DtCurrentGridCtrlSource.Copy();
        }

        /// <summary>
        /// 清空面板显示
        /// </summary>
        public void ClearData()
        {
            // Only the rows are cleared; the table objects stay bound to the grid, so the same
            // instances are reused by the next SetGridCtrl.
            if (m_DtCurrentGridCtrlSource != null)
            {
                m_DtCurrentGridCtrlSource.Rows.Clear();
            }

            if (m_DtCurrentGridCtrlSourceBackUp != null)
            {
                m_DtCurrentGridCtrlSourceBackUp.Rows.Clear();
            }

            m_BIsNeedSave = false;
            m_BIsModifyPhState = false;

            m_CurrentSfcls = null;

            m_CurrentOID = -1;

        }

        /// <summary>
        /// 获取某一行的某一列的值
        /// </summary>
        /// <param name="row"></param>
        /// <param name="strColumnName"></param>
        /// <returns></returns>
        private string GetCellValueFromRow(DataRow row, string strColumnName)
        {
            string strRowValue = "";

            // A missing column or a failing conversion yields an empty string instead of an
            // exception; a DBNull cell also becomes an empty string.
            try
            {
                strRowValue = row[strColumnName].ToString();
            }
            catch
            {

            }

            return strRowValue;
        }

        #endregion

        #region 控件事件

        /// <summary>
        /// The value column has a single editor setting, so it is reassigned on each click to match
        /// the field of the clicked row before editing starts.
        /// </summary>
        private void gridViewProperty_MouseDown(object sender, MouseEventArgs e)
        {
            var info = gridViewProperty.CalcHitInfo(e.X, e.Y);

            if (info.Column == null || info.Column.FieldName != "值")
            {
                return;
            }

            // A negative handle means no data row was hit.
            int iRow = info.RowHandle;

            if (iRow < 0)
            {
                return;
            }

            DataRow dr = gridViewProperty.GetDataRow(iRow);

            // The field name from column 0 is the key used to look up the editor configuration.
            string strFldName = GetCellValueFromRow(dr, "属性");

            FieldInfo fi = null;
            //根据字段名称获取到编辑控件
            DevExpress.XtraEditors.Repository.RepositoryItem repositoryItem = GetRepositoryItem(strFldName, ref fi);

            if (repositoryItem != null)
            {
                // The handler writes the editor's text straight into the bound row's value cell,
                // so the change reaches the grid table without waiting for the grid to post it.
                repositoryItem.EditValueChanged += (sender2, e2) =>
                {
                    if (sender2 is DevExpress.XtraEditors.TextEdit)
                    {
                        if (repositoryItem is DevExpress.XtraEditors.Repository.RepositoryItemComboBox &&
                            fi.SubItemFillValue == "1" &&
                            (sender2 as DevExpress.XtraEditors.TextEdit).Text.Contains("_"))
                        {
                            // Example: with SubItemFillValue "1" and the text "Road_Highway", this
                            // field keeps "Road" and the row named by RelatedFldName receives
                            // "Highway"; only the first underscore splits, so "A_B_C" gives "A"
                            // and "B_C".
                            string strFldnameMatch = (sender2 as DevExpress.XtraEditors.TextEdit).Text.Substring(
                                (sender2 as DevExpress.XtraEditors.TextEdit).Text.IndexOf("_") + 1);
                            (sender2 as DevExpress.XtraEditors.TextEdit).Text = (sender2 as DevExpress.XtraEditors.TextEdit).Text.Substring(
                                0,
                                (sender2 as DevExpress.XtraEditors.TextEdit).Text.IndexOf("_"));
                            //修改当前的name_kind
                            dr[1] = (sender2 as DevExpress.XtraEditors.TextEdit).Text;

                            //修改和类型关联的值
                            UpdateRelatedFlaValue(m_DtCurrentGridCtrlSource, fi.RelatedFldName, strFldnameMatch);
                        }
                        else
                            dr[1] = (sender2 as DevExpress.XtraEditors.TextEdit).Text;
                    }
                    else if (sender2 is DevExpress.XtraEditors.ComboBoxEdit)
                    {
                        dr[1] = (sender2 as DevExpress.XtraEditors.ComboBoxEdit).SelectedItem.ToString();
                    }
                };
            }

            gridViewProperty.Columns[1].ColumnEdit = repositoryItem;

            //存在编辑控件才运行编辑
            gridViewProperty.Columns[1].OptionsColumn.AllowEdit = repositoryItem != null;
        }

        /// <summary>
        /// 根据名称类型修改指定字段的值
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strReleatedFldName"></param>
        /// <param name="strNewValue"></param>
        private void UpdateRelatedFlaValue(System.Data.DataTable dt, string strReleatedFldName, string strNewValue)
        {
            // Needs at least two columns because the value is written to index 1; only the first
            // row whose name matches is changed, and no match leaves the table as it was.
            if (dt == null || string.IsNullOrEmpty(strReleatedFldName) || dt.Columns.Count < 2)
                return;

            foreach (DataRow row in dt.Rows)
            {
                var fieldNameObj = row[0];
                if (fieldNameObj == null)
                    continue;

                var fieldName = fieldNameObj.ToString();
                if (fieldName == strReleatedFldName)
                {
                    row[1] = strNewValue;
                    break;
                }
            }
        }

        /// <summary>
        /// 根据输入的字段名称获取到编辑的控件
        /// </summary>
        /// <param name="strFldName"></param>
        /// <param name="fieldInfo"></param>
        /// <returns></returns>
        private DevExpress.XtraEditors.Repository.RepositoryItem GetRepositoryItem(string strFldName, ref FieldInfo fieldInfo)
        {
            //获取到目前查询对话框的查询类型
            string strSelectType = "";

            // The classification is read from the OID list inside the dock panel; with no
            // application, panel or list it stays empty and later falls back to 默认.
            if (m_Application != null)
            {
                MapGIS.PluginEngine.IDockWindow iDockWindow = null;

                m_Application.PluginContainer.DockWindows.TryGetValue("Bridador.Survey.AttChangeOidDockPanel", out iDockWindow);

                var attChangeOidDockPanel = iDockWindow as Bridador.Survey.AttChangeOidDockPanel;

                if (attChangeOidDockPanel != null && attChangeOidDockPanel.OidLstCtl != null)
                {
                    strSelectType = attChangeOidDockPanel.OidLstCtl.StrCurrentSelectType;
                }
            }

            if (string.IsNullOrEmpty(strFldName))
            {
                return null;
            }

            // If the configuration file is absent every field returns null, so no value becomes
            // editable and Save writes only the flag field.
            string strPath = BaseOperate.GetMainConfigPath() + @"\CommSurvey\" + "判绘查询属性编辑配置.xml";

            if (!System.IO.File.Exists(strPath))
            {
                return null;
            }

            if (string.IsNullOrEmpty(strSelectType))
            {
                strSelectType = "默认";
            }

            // The configuration is parsed from the file on each call, and Save calls this once per
            // shown field.
            var BatEditBusinessLogicModel = new BatEditBusinessLogic(strPath);

            var lstEditLayers = BatEditBusinessLogicModel.m_LstEditLayers;

            if (lstEditLayers != null)
            {
                EditLayer editLayerForTarget = null;

                foreach (EditLayer editLayer in lstEditLayers)
                {
                    // Layers are matched by the current feature class name, so SetGridCtrl must
                    // have set m_CurrentSfcls before this runs.
                    if (editLayer.ClsName == m_CurrentSfcls.ClsName)
                    {
                        editLayerForTarget = editLayer;
                        break;
                    }
                }

                List<FieldInfo> targetFieldInfoLst = null;

                if (editLayerForTarget != null)
                {
                    //获取到是那个地理分类的modle

                    List<FiledInfos> fieldInfosLst = editLayerForTarget.LstFieldInfos;

                    if (fieldInfosLst != null)
                    {
                        // The first group in list order whose classification is 默认 or equals the
                        // selected type is used; a 默认 group listed before the matching type
                        // therefore wins.
                        foreach (FiledInfos fieldInfos in fieldInfosLst)
                        {
                            if (fieldInfos.StrClassification == "默认")
                            {
                                targetFieldInfoLst = fieldInfos.FieldInfos;

                                break;
                            }
                            else if (fieldInfos.StrClassification == strSelectType)
                            {
                                targetFieldInfoLst = fieldInfos.FieldInfos;

                                break;
                            }
                           
                        }
                    }

                    //遍历获取到具体的字段的编辑控件

                    if (targetFieldInfoLst != null)
                    {
                        foreach (FieldInfo fieldInfoItem in targetFieldInfoLst)
                        {
                            if (fieldInfoItem.FieldName == strFldName)
                            {
                                // The ref argument is set only when a field matches; otherwise it
                                // keeps the value the caller passed in, which is null for both
                                // callers here.
                                fieldInfo = fieldInfoItem;

                                //获取到编辑控件
                                return BatEditBusinessLogicModel.GetRepoItemCtrl(fieldInfoItem);
                            }
                        }
                    }
                }
            }

            return null;
        }

        private void simpleBtnSave_Click(object sender, EventArgs e)
        {
            // The button passes true so that the tree reload after a successful update also moves
            // its selection.
            Save(true);
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save(bool bIsJumpTreeListNode = false)
        {
            string strMsg = "";

            //刷新一下datasouce

            gridCtrlProperty.Refresh();

            gridCtrlProperty.RefreshDataSource();

            System.Data.DataTable dt = m_DtCurrentGridCtrlSource;

            //根据oid获取到具体的图形的对象

            MapGIS.GeoObjects.Att.Record recordModel = null;

            try
            {
                // When no feature class is loaded m_CurrentSfcls is null and the call throws,
                // which shows the not-loaded message and stops the save.
                recordModel = m_CurrentSfcls.GetAtt(m_CurrentOID);
            }
            catch
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前未加载数据");
                return;
            }
            //不需要更新，提示一下用户值为做修改，无需保存
            if (CheckIsNeedUpdate() == false)
            {
                m_BIsNeedSave = false;
                DevExpress.XtraEditors.XtraMessageBox.Show("当前数据未做修改，不需要保存!");
                return;
            }

            if (dt != null)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    string strFldName = GetCellValueFromRow(dr, "属性");

                    if (string.IsNullOrEmpty(strFldName))
                    {
                        continue;
                    }

                    string strAttValue = GetCellValueFromRow(dr, "值");

                    //获取到具体的索引

                    int index = BaseFldOper.bridadorGetFieldNo(m_CurrentSfcls, strFldName);

                    //判绘目前存储的是中文，要转成英文。
                    if (strFldName == m_StrPhFldName)
                    {
                        // The flag field is written as "Y" whatever value the grid shows.
                        recordModel.set_FldVal(index, "Y");
                    }
                    else
                    {
                        FieldInfo fi = null;
                        //根据字段名称获取到编辑控件
                        DevExpress.XtraEditors.Repository.RepositoryItem repositoryItem = GetRepositoryItem(strFldName, ref fi);
                        // Fields without a configured editor are skipped, so only editable fields
                        // are copied into the record.
                        if (repositoryItem == null)
                        {
                            continue;
                        }

                        try
                        {
                            recordModel.set_FldVal(index, strAttValue);
                        }
                        catch
                        {
                            // The first field that cannot be set stops the whole save before
                            // UpdateAtt, so none of the values are stored in the feature class.
                            DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("当前字段【{0}】无法完成保存!", strFldName));
                            return;
                        }
                    }
                }

                string outCode = "";
                string strFldname = "";
                // Uses m_Application without a null check, so the application must be set before
                // Save reaches this point.
                var lyNode = (m_Application.CurrentProductTree.SelectedNode as Bridador.ToolOper.LayerFolderNode);
                if (lyNode != null)
                {
                     strFldname = lyNode.StrFldName;
                    outCode = lyNode.GetOutputCodeByFldName(strFldname); ;
                }

                // Name rule driven by the selected tree node. Example: the output code "ABC" with
                // 绘制名称2 = "B" moves "B" into 绘制名称1 if that field is empty, then clears 绘制名称2; for
                // 绘制名称1, a contained value is simply cleared.
                if (!string.IsNullOrEmpty(outCode))
                {
                    //根据名称进行修改
                    if (strFldname == "绘制名称1")
                    {
                        var strAttName = recordModel.GetFldValByName("绘制名称1").ToString();

                        if (outCode.Contains(strAttName))
                            recordModel.SetFldValByName("绘制名称1", "");
                    }
                    else if (strFldname == "绘制名称2")
                    {
                        var strAttName1 = recordModel.GetFldValByName("绘制名称1").ToString();

                        var strAttName = recordModel.GetFldValByName("绘制名称2").ToString();

                        if (outCode.Contains(strAttName))
                        {
                            if(strAttName1=="") recordModel.SetFldValByName("绘制名称1", strAttName);
                            recordModel.SetFldValByName("绘制名称2", "");
                        }
                    }
                }

                //调用修改方法

                if (m_CurrentSfcls.UpdateAtt(m_CurrentOID, recordModel))
                {
                    strMsg = "更新成功!";
                    m_BIsNeedSave = false;
                    m_BIsModifyPhState = false;

                    if (m_DtCurrentGridCtrlSource != null)
                    {
                        m_DtCurrentGridCtrlSourceBackUp = m_DtCurrentGridCtrlSource.Copy();
                    }

                    if (m_Application != null)
                    {
                        MapGIS.PluginEngine.IDockWindow iDockWindow = null;

                        m_Application.PluginContainer.DockWindows.TryGetValue("Bridador.Survey.AttChangeOidDockPanel", out iDockWindow);

                        var attChangeOidDockPanel = iDockWindow as Bridador.Survey.AttChangeOidDockPanel;

                        if (attChangeOidDockPanel != null)
                        {
                            // Reloads the dock panel's tree for the saved OID, passing the jump
                            // flag through.
                            attChangeOidDockPanel.ReloadTree(m_CurrentOID, bIsJumpTreeListNode);
                        }
                    }
                }
                else
                {
                    strMsg = "更新失败!";
                }
            }
            else
            {
                strMsg = "当前未加载数据!";
            }


            // The result text goes only to the debug output, not to a message box.
            DebugTool.yDebugStr(strMsg);
        }

        /// <summary>
        /// 判断是否需要存储
        /// </summary>
        /// <returns></returns>
        public bool CheckIsNeedUpdate()
        {
            if (m_DtCurrentGridCtrlSource != null && m_DtCurrentGridCtrlSource != null)
            {
                // Rows are compared by position, which matches the backup because both tables come
                // from the same fill.
                int iRowCount = m_DtCurrentGridCtrlSource.Rows.Count;

                //说明两个表的结构都不一样了

                if (iRowCount != m_DtCurrentGridCtrlSourceBackUp.Rows.Count)
                {
                    // A different row count is treated as a change without comparing any values.
                    return true;
                }

                //都没有数据，就表示不需要更新

                if (iRowCount == 0)
                {
                    // Two empty tables mean nothing is loaded, so there is nothing to save.
                    return false;
                }

                for (int i = 0; i <= iRowCount - 1; i++)
                {
                    object objectValue1 = m_DtCurrentGridCtrlSource.Rows[i][1];

                    object objectValue2 = m_DtCurrentGridCtrlSourceBackUp.Rows[i][1];

                    //判绘存储，需要进行对比

                    if (m_DtCurrentGridCtrlSource.Rows[i][0].ToString() == m_StrPhFldName)
                    {
                        if (objectValue1 != null && objectValue1.ToString() == "否")
                        {
                            m_BIsModifyPhState = true;
                            return true;
                        }
                    }

                    //两个值都是null
                    if (objectValue1 == null && objectValue2 == null)
                    {
                        continue;
                    }

                    //存在一个为null,则改变了
                    if ((objectValue1 != null && objectValue2 == null) || (objectValue1 == null && objectValue2 != null))
                    {
                        return true;
                    }

                    // Values are compared in string form, so "1" and the number 1 count as equal.
                    if (objectValue1.ToString() != objectValue2.ToString())
                    {
                        return true;
                    }


                }
            }

            return false;
        }

        #endregion

        #region 其他

        private void gridViewProperty_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // Any edited cell marks the panel as needing a save.
            m_BIsNeedSave = true;
        }

        #endregion

        #region 界面布局

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when it was created and disposal is
            // explicit.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the save button sits at the top and the grid is anchored on all four
        /// sides below it, so it resizes with the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridCtrlProperty = new DevExpress.XtraGrid.GridControl();
            this.gridViewProperty = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.simpleBtnSave = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlProperty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewProperty)).BeginInit();
            this.SuspendLayout();
            // 
            // gridCtrlProperty
            // 
            this.gridCtrlProperty.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridCtrlProperty.Location = new System.Drawing.Point(4, 33);
            this.gridCtrlProperty.MainView = this.gridViewProperty;
            this.gridCtrlProperty.Name = "gridCtrlProperty";
            this.gridCtrlProperty.Size = new System.Drawing.Size(346, 359);
            this.gridCtrlProperty.TabIndex = 0;
            this.gridCtrlProperty.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewProperty});
            // 
            // gridViewProperty
            // 
            this.gridViewProperty.GridControl = this.gridCtrlProperty;
            this.gridViewProperty.Name = "gridViewProperty";
            this.gridViewProperty.OptionsView.ShowGroupPanel = false;
            this.gridViewProperty.OptionsView.ShowIndicator = false;
            this.gridViewProperty.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridViewProperty_CellValueChanged);
            this.gridViewProperty.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridViewProperty_MouseDown);
            // 
            // simpleBtnSave
            // 
            this.simpleBtnSave.Location = new System.Drawing.Point(4, 5);
            this.simpleBtnSave.Name = "simpleBtnSave";
            this.simpleBtnSave.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnSave.TabIndex = 1;
            this.simpleBtnSave.Text = "保存";
            this.simpleBtnSave.Click += new System.EventHandler(this.simpleBtnSave_Click);
            // 
            // UcPropertyEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.simpleBtnSave);
            this.Controls.Add(this.gridCtrlProperty);
            this.Name = "UcPropertyEdit";
            this.Size = new System.Drawing.Size(393, 441);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlProperty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewProperty)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
