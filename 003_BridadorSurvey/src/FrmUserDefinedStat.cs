/*
 * Lets the user summarize areas either from a vector feature layer of the current map or from a
 * base statistics table found in SQLite .db files, grouped by chosen classification fields. Load
 * collects the map layers and calls InitializeControl, which fills the layer, unit and
 * saved-result lists and sets the two folder fields. Each change of the layer text rebuilds the
 * classification and area field lists, and m_dt is shared with the base-table scan. btnOk_Click
 * checks the choices, packs them into a StatInfo for UserDefinedStatOper.Stat, and then relists
 * the result folders. Saved results are subfolders of m_strResultPath, and the view and delete
 * buttons resolve the selected name against that folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Data.SQLite;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraLayout;
using MapGIS.PluginEngine;
using MapGIS.GeoMap;
using Bridador.BaseGisOper;
using DevExpress.XtraLayout.Customization;
using Bridador.BaseDC;
using Bridador.BaseOper;
using MapGIS.GeoObjects.Att;
using DevExpress.XtraVerticalGrid.Rows;
using Bridador.BaseSurvey;
using DevExpress.XtraVerticalGrid.Events;
using Bridador.DataCheck;
using Bridador.BaseClrCls.Edit;
using System.Drawing.Printing;
using FastReport;
using System.Drawing.Drawing2D;
using System.IO;
using Bridador.BaseArcFileGDB;

namespace Bridador.Survey
{
    //******************其它分类统计
    //*******自定义分类统计，可选择任意字段对任意矢量图层进行分类统计 
    public partial class FrmUserDefinedStat : HelpBaseForm
    {

        #region 字段和变量

        /// <summary>
        /// Every layer of the current map, filled once on load; InitializeControl takes the layer
        /// choices from it.
        /// </summary>
        List<MapGIS.GeoMap.MapLayer> m_listMapLayer = null;

        /// <summary>
        /// Parent folder of all saved summaries, one subfolder per result name. It stays empty when
        /// InitializeControl returns before a base folder is found.
        /// </summary>
        string m_strResultPath = "";//按此方法汇总的成果目录

        /// <summary>
        /// Folder scanned for base .db files; the layer text handler rebuilds a file path from this
        /// folder plus the chosen file name.
        /// </summary>
        string m_strBaseStatPath = "";//自定义汇总的加载基础数据的基础数据地址

        /// <summary>
        /// Reused. The base-table scan clears and refills it for each file to test for rows, and
        /// the layer text handler replaces it with a fresh one-row table whose columns become field
        /// choices.
        /// </summary>
        DataTable m_dt = new DataTable();//带汇总的基础数据
        #endregion

        #region 窗体

        public FrmUserDefinedStat()
        {
            InitializeComponent();
            // Setting the minimum and maximum to the designer size keeps the form from being
            // resized.
            this.MaximumSize = this.MinimumSize = this.Size;
        }


        #endregion

        #region 方法
        private void FrmUserDefinedStat_Load(object sender, EventArgs e)
        {

            try
            {
                // The list is rebuilt from the current map on each load; with no layers, a message
                // is shown and no controls are filled.
                m_listMapLayer = new List<MapLayer>();
                BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(null), ref m_listMapLayer);
                if (m_listMapLayer.Count == 0)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("获取地图文档失败，请确认您已打开地图文档！");
                    return;
                }
                InitializeControl();

            }
            catch (Exception ex)
            {
                // Any exception from filling the controls, including file or SQLite errors in
                // InitializeControl, is only logged, and the form stays partly filled.
                DebugTool.yDebugStrTime(ex.Message);
            }
        }

        /// <summary>
        /// 初始化图层下拉框和汇总结果选择框
        /// </summary>
        private void InitializeControl()
        {
            //初始化图层下拉框
            foreach (MapGIS.GeoMap.MapLayer layer in m_listMapLayer)
            {
                // Model layers are skipped, whether the layer itself or its parent item is of
                // model type.
                if (layer.Parent.DocItemType == DocItemType.Model
                    || layer.Type == LayerType.Model)
                { continue; }
                // Only layers whose data is a non-empty feature class are offered; a layer whose
                // data is not an IVectorCls gives null and is skipped.
                MapGIS.GeoDataBase.IVectorCls vectorCls = layer.GetData() as MapGIS.GeoDataBase.IVectorCls;
                if (vectorCls == null || vectorCls.Count == 0 || vectorCls.ClsType != MapGIS.GeoDataBase.XClsType.FeatureCls)
                    continue;
                if (vectorCls.ClsType == MapGIS.GeoDataBase.XClsType.Text)
                { continue; }
                comboBoxEdit_LyrName.Properties.Items.Add(layer.Name);

            }

            //默认为地类图班
            if (comboBoxEdit_LyrName.Properties.Items.Contains("地类图斑"))
            {
                // Setting the selection changes the combo text, which runs
                // comboBoxEdit_LyrName_TextChanged and fills both field lists for the chosen
                // layer.
                comboBoxEdit_LyrName.SelectedItem = "地类图斑";
            }
            else
            {
                comboBoxEdit_LyrName.SelectedIndex = 0;
            }
            //初始化单位
            comboBoxEdit_Unit.Properties.Items.Add("平方米");
            comboBoxEdit_Unit.Properties.Items.Add("亩");
            comboBoxEdit_Unit.Properties.Items.Add("公顷");
            // The unit combo's text, not its index, becomes StatInfo.AreaUnit, so these exact
            // strings reach the statistics code. Square metres is the default.
            comboBoxEdit_Unit.SelectedIndex = 0;


            // basePath stays empty unless the view is XianHuaFen, or SheetLayer with a non-empty
            // 行政区 class. When it stays empty, the method stops with a message, and the result list
            // and m_strResultPath stay empty.
            string basePath = "";

            //加载业务库数据
            if (BridadorDocOperator.CurViewDataType == ViewDataType.XianHuaFen)
            {
                //加载分析汇总
                basePath = BaseGlobalOper.bridadorGetCurDocumetPath(null) + "\\History\\汇总数据";
                //成果路径
                this.m_strResultPath = basePath + "\\自定义汇总";

            }
            else if (BridadorDocOperator.CurViewDataType == ViewDataType.SheetLayer)
            {
                #region 通过二级地图库来加载
                // In sheet-layer view the folder is built from the six-character county code read
                // from the 行政区 class, giving catalog\code\汇总数据.
                SFeatureCls sfcsl = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
                if (sfcsl != null && sfcsl.Count != 0)
                {
                    //获取行政区代码字段索引（6位）
                    string strXzqdm = "";
                    strXzqdm = UserDefinedStatOper.GetXjXzqdmFromSfcls(sfcsl, "行政区代码", 6);
                    basePath = AchieveCatalog.CurAchieveCatalogPath + "\\" + strXzqdm + "\\汇总数据";
                    //成果路径 
                    this.m_strResultPath = basePath + "\\自定义汇总";
                }
                #endregion
            }
            // Stored before the empty check, so the layer text handler always reads the same value
            // that was used here.
            this.m_strBaseStatPath = basePath;
            if (string.IsNullOrEmpty(basePath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("未找到汇总数据目录！");
                return;
            }
            DirectoryInfo statInfo = new DirectoryInfo(m_strBaseStatPath);
            // A missing base folder only skips the base-table scan; the result folder is still
            // created and listed below.
            if (statInfo.Exists)
            {
                //循环查找可加载数据库
                foreach (FileInfo file in statInfo.GetFiles())
                {
                    // The test is "contains", so any file name with ".db" anywhere in it is tried.
                    // The table name comes from the first four characters: for "abcd.db" the table
                    // is LUabcdSTATDATANEW. A name shorter than four characters throws outside the
                    // try, and the exception ends up in the Load handler's catch.
                    if (!file.Name.Contains(".db")) continue;
                    string strPath = file.Name.Substring(0, 4);
                    // Any double quote is doubled so it stays part of the identifier inside the
                    // double-quoted table name.
                    string strTableName = ("LU" + strPath + "STATDATANEW").Replace("\"", "\"\"");

                    #region 加载数据库
                    SQLiteConnectionStringBuilder conn_str = new SQLiteConnectionStringBuilder()
                    {
                        DataSource = file.FullName,
                    };
                    string strBase = conn_str.ToString();
                    SQLiteConnection conn = new SQLiteConnection(strBase);
                    // Open sits outside the try, so a file that cannot be opened ends the whole
                    // scan through the Load handler's catch.
                    conn.Open();
                    SQLiteCommand queryCommand = new SQLiteCommand(conn);
                    string query_sql = string.Format("select count(*) from \"{0}\"", strTableName);
                    queryCommand.CommandText = query_sql;
                    try
                    {
                        // Serves as an existence probe: if the table is missing, SQLite throws,
                        // and the file goes to the catch and is not listed.
                        queryCommand.ExecuteNonQuery();
                        // Clearing first stops rows from an earlier file from making this file
                        // look non-empty.
                        m_dt.Clear();
                        string strSQL = string.Format("select * from \"{0}\" limit 1", strTableName);
                        SQLiteDataAdapter adpFlds = new SQLiteDataAdapter(strSQL, conn);
                        adpFlds.Fill(m_dt);
                        // Only a table with at least one row is offered, under the label "基础表-"
                        // plus the file name; the layer text handler strips that prefix to find
                        // the file again.
                        if (m_dt != null && m_dt.Rows.Count != 0)
                        {
                            string lyrName = "基础表-" + file.Name;
                            comboBoxEdit_LyrName.Properties.Items.Add(lyrName);
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStrTime("未加入基础汇总的基础表：" + ex.Message);
                    }
                    finally
                    {
                        // Command and connection are released for each file whether or not the
                        // probe threw.
                        if (queryCommand != null)
                        {
                            queryCommand.Dispose();
                        }
                        if (conn != null)
                        {
                            conn.Close();
                            conn.Dispose();
                        }
                    }
                    #endregion
                }

            }

            //加载汇总数据
            //检索并创建汇总数据保存目录
            if (!Directory.Exists(m_strResultPath))
            {
                // Created when missing so the folder listing below cannot fail on a new document.
                Directory.CreateDirectory(m_strResultPath);
            }
            DirectoryInfo dirInfo = new DirectoryInfo(m_strResultPath);
            // Each subfolder is one saved result, named by the save name given in btnOk_Click; the
            // first is selected by default.
            DirectoryInfo[] fileList = dirInfo.GetDirectories();
            if (fileList.Length != 0)
            {
                foreach (DirectoryInfo file in fileList)
                {
                    if (!comboBoxEdit_Result.Properties.Items.Contains(file.Name))
                    {
                        comboBoxEdit_Result.Properties.Items.Add(file.Name);
                    }
                }
                comboBoxEdit_Result.SelectedIndex = 0;//默认为第一个
            }

        }

        #endregion

        #region 事件
        //***********选择统计图层字段动态改变时******************
        private void comboBoxEdit_LyrName_TextChanged(object sender, EventArgs e)
        {
            //清空数据
            checkedList_ShowFlds.Items.Clear();
            // Both lists are emptied first so no field of the previously chosen layer remains
            // checkable.
            checkedList_AreaFlds.Items.Clear();



            // Any text containing "基础表" takes this branch, including a map layer whose name
            // contains it.
            if (this.comboBoxEdit_LyrName.Text.Contains("基础表"))//此图层选择为加载的基础表
            {
                // The four-character prefix "基础表-" is removed. For "基础表-abcd.db" this gives file
                // "abcd.db" and table LUabcdSTATDATANEW, the same derivation as in
                // InitializeControl.
                string tempLyrName = this.comboBoxEdit_LyrName.Text.Substring(4);//去掉基础表-
                string strPath = tempLyrName.Substring(0, 4);//缩小范围

                string tmpBase = m_strBaseStatPath + "\\" + tempLyrName;
                SQLiteConnectionStringBuilder conn_str = new SQLiteConnectionStringBuilder()
                {
                    DataSource = tmpBase,
                };
                string strBase = conn_str.ToString();
                SQLiteConnection conn = new SQLiteConnection(strBase);
                conn.Open();
                // A new table replaces the shared one, so the columns listed always belong to this
                // file only.
                m_dt = new DataTable();
                string strTableName = ("LU" + strPath + "STATDATANEW").Replace("\"", "\"\"");
                string strSQL = string.Format("select * from \"{0}\" limit 1", strTableName);
                using (SQLiteDataAdapter adpFlds = new SQLiteDataAdapter(strSQL, conn))
                {
                    adpFlds.Fill(m_dt);
                }

                // Fields are listed only when the table has at least one row; an empty table
                // leaves both lists blank.
                if (m_dt != null && m_dt.Rows.Count != 0)
                {
                    for (int i = 0; i < m_dt.Columns.Count; i++)
                    {
                        // Columns whose names contain 来源 are offered in neither list; the others
                        // go to the area list when the name contains 面积 and to the classification
                        // list otherwise.
                        if (m_dt.Columns[i].ColumnName.Contains("来源"))
                        {
                            continue;
                        }
                        if (!m_dt.Columns[i].ColumnName.Contains("面积"))
                        {
                            checkedList_ShowFlds.Items.Add(m_dt.Columns[i].ColumnName);
                        }
                        else
                        {
                            checkedList_AreaFlds.Items.Add(m_dt.Columns[i].ColumnName);
                        }
                    }
                }
            }
            else//此图层选择是图形
            {
                // A map layer is looked up by the displayed layer name.
                SFeatureCls sFeatureCls = BaseGlobalOper.bridadorMapCurGetSfcls(this.comboBoxEdit_LyrName.Text);
                MapGIS.GeoObjects.Att.Fields attFldStru = sFeatureCls.Fields;
                if (attFldStru == null)
                {
                    DebugTool.yDebugStrTime(string.Format("{0}属性结构为空", this.comboBoxEdit_LyrName.Text));
                    return;
                }
                for (int i = 0; i < attFldStru.Count; i++)
                {
                    // Every non-Double field can be used for classification. A Double field is
                    // offered as an area only when it is mpArea or its name contains 面积, so other
                    // Double fields appear in neither list.
                    if (attFldStru[i].FieldType != MapGIS.GeoObjects.Att.FieldType.Double)
                    {
                        checkedList_ShowFlds.Items.Add(attFldStru[i].FieldName);
                    }
                    else
                    {
                        if (attFldStru[i].FieldName == "mpArea" || attFldStru[i].FieldName.Contains("面积"))
                        {
                            checkedList_AreaFlds.Items.Add(attFldStru[i].FieldName);
                        }
                    }
                }
               
            }
        }
    
         //****************取消****************
        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        //*********************点击自定义统计********************
        private void btnOk_Click(object sender, EventArgs e)
        {
            DebugTool.yDebugStrTime("整理汇总参数...");
            DebugTool.yDebugStrTime(string.Format("汇总图层：{0}", comboBoxEdit_LyrName.Text));
            //***获取汇总的分类字段***
            var lstItemFlds = checkedList_ShowFlds.CheckedItems;
            //***获取汇总的面积字段***
            var lstItemAreaFlds = checkedList_AreaFlds.CheckedItems;

            // Checked in order: classification fields, area fields, then save name. The first one
            // missing shows a message and stops.
            if (lstItemFlds == null || lstItemFlds.Count == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择分类依据字段！");
                return;
            }
            if (lstItemAreaFlds == null || lstItemAreaFlds.Count == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择汇总的面积字段！");
                return;
            }
            if (string.IsNullOrWhiteSpace(this.textEditSave.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请输入将要保存的汇总数据名称！");
                return;
            }

            //验证该名称是否存在   
            string strResult = this.m_strResultPath + "\\" + this.textEditSave.Text;
            // The save name must not match an existing result folder, so a run never writes into
            // an earlier result.
            if (Directory.Exists(strResult))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("【{0}】该名称已存在，请重新输入！",
                    this.textEditSave.Text));
                return;
            }

            //获取Layer对应的矢量数据操作类
            SFeatureCls sfCls = null;
            // A base table has no feature class, so sfCls stays null and the SQL check below is
            // skipped for it.
            if (this.comboBoxEdit_LyrName.Text.Contains("基础表"))
            {
                sfCls = null;
            }
            else
            {
                sfCls = BaseGlobalOper.bridadorMapCurGetSfcls(comboBoxEdit_LyrName.Text);
            }

            //***获取SQL查询语句***
            if (!string.IsNullOrEmpty(memoEdit_SQL.Text) && sfCls != null)
            {
                SQLClauseParser clauseparser = new SQLClauseParser(memoEdit_SQL.Text, sfCls.Fields);
                // The filter is checked against the layer's fields; any parser result other than 1
                // rejects it before the statistics run.
                if (clauseparser.Check() != 1)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("SQL查询语句有误，请检查。");
                    return;
                }
            }



            //统计对象的展示字段名，如地类名称
            List<string> lstShowFlds = new List<string>();
            DebugTool.yDebugStrTime("汇总展示字段：");
            foreach (var item in lstItemFlds)
            {
                // Null items are skipped and repeated names are added once, keeping the order in
                // which they were checked.
                if (item == null)
                    continue;
                string fldName = item.ToString();
                if (!lstShowFlds.Contains(fldName))
                {
                    lstShowFlds.Add(fldName);
                    DebugTool.yDebugStrTime(fldName);
                }
            }
            //统计对象的面积字段名，如mpArea，xsmj，mj等
            List<string> lstAreaFlds = new List<string>();

            DebugTool.yDebugStrTime("汇总面积字段：");
            foreach (var item in lstItemAreaFlds)
            {
                if (item == null)
                    continue;
                string fldName = item.ToString();
                if (!lstAreaFlds.Contains(fldName))
                {
                    lstAreaFlds.Add(fldName);
                    DebugTool.yDebugStrTime(fldName);
                }
            }
            string strSql = "";
            // Text made only of whitespace is passed as no filter. Because of the IsNullOrEmpty
            // test above, such text still went through the parser for a map layer.
            if (!string.IsNullOrWhiteSpace(this.memoEdit_SQL.Text))
            {
                strSql = memoEdit_SQL.Text;
            }

            DebugTool.yDebugStrTime(string.Format("汇总面积单位：{0}", comboBoxEdit_Unit.Text));
            StatInfo info = new StatInfo();
            info.lstAreaFlds = lstAreaFlds;
            info.AreaUnit = comboBoxEdit_Unit.Text;
            info.lstFldsName = lstShowFlds;
            info.sfCls = sfCls;
            info.LyrName = comboBoxEdit_LyrName.Text;
            info.strSql = strSql;
            info.strResultName = this.textEditSave.Text;
            UserDefinedStatOper stat = new UserDefinedStatOper(info);
            // Stat reports success as a bool. The result list below is refreshed either way.
            if (stat.Stat())
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("自定义汇总完成");
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("汇总失败");
            }
            //刷新已汇总文件
            DirectoryInfo dirInfo = new DirectoryInfo(this.m_strResultPath);
            DirectoryInfo[] fileList = dirInfo.GetDirectories();
            if (fileList.Length != 0)
            {
                foreach (DirectoryInfo file in fileList)
                {
                    // Only names not yet listed are added, so earlier entries keep their place.
                    if (!comboBoxEdit_Result.Properties.Items.Contains(file.Name))
                    {
                        comboBoxEdit_Result.Properties.Items.Add(file.Name);
                    }
                }
                // The new result is selected when its folder exists; otherwise the first listed
                // result is selected.
                if (comboBoxEdit_Result.Properties.Items.Contains(info.strResultName))
                {
                    comboBoxEdit_Result.SelectedItem = info.strResultName;

                }
                else
                {
                    comboBoxEdit_Result.SelectedIndex = 0;
                }

            }
        }

        //*********************全选分类统计字段单选框*************************
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            //全选选项
            checkedList_ShowFlds.CheckAll();
        }
        //*********************反选分类统计字段单选框*************************
        private void simpleButton2_Click(object sender, EventArgs e)
        {
            // Inverts the checks: a Checked item becomes Unchecked, and any other state, including
            // Indeterminate, becomes Checked.
            foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in checkedList_ShowFlds.Items)
            {
                if (item.CheckState == CheckState.Checked)
                {
                    item.CheckState = CheckState.Unchecked;
                }
                else
                {
                    item.CheckState = CheckState.Checked;
                }
            }
        }
        //*********************取消分类统计字段单选框*************************
        private void simpleButton3_Click(object sender, EventArgs e)
        {
            // Clears every check in the classification list.
            checkedList_ShowFlds.UnCheckAll();
        }

        //*********************全选分类统计面积字段单选框*************************
        private void simpleButton9_Click(object sender, EventArgs e)
        {
            //全选选项
            checkedList_AreaFlds.CheckAll();
        }
        //*********************反选分类统计面积字段单选框*************************
        private void simpleButton8_Click(object sender, EventArgs e)
        {
            // Same inversion as for the classification list, applied to the area fields.
            foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in checkedList_AreaFlds.Items)
            {
                if (item.CheckState == CheckState.Checked)
                {
                    item.CheckState = CheckState.Unchecked;
                }
                else
                {
                    item.CheckState = CheckState.Checked;
                }
            }
        }
        //*********************取消分类统计面积字段单选框*************************
        private void simpleButton7_Click(object sender, EventArgs e)
        {
            // Clears every check in the area list.
            checkedList_AreaFlds.UnCheckAll();
        }

        //*********************查看分析结果*************************
        private void Btn_checkResult_Click(object sender, EventArgs e)
        {
            // The viewer opens <result folder>\<selected name>\自定义汇总数据库.db as a modal dialog; the
            // path is not checked for existence here.
            string resultPath = this.m_strResultPath + "\\" + this.comboBoxEdit_Result.Text + "\\自定义汇总数据库.db";
            FrmStatResult frmStat = new FrmStatResult(resultPath);
            frmStat.ShowDialog();
        }

        //*********************设置SQL*************************
        private void Btn_SQL_Click(object sender, EventArgs e)
        {
            // The query dialog starts from the current filter text and the chosen layer's feature
            // class, and replaces the text only when closed with OK.
            SFeatureCls sFeatureCls = BaseGlobalOper.bridadorMapCurGetSfcls(this.comboBoxEdit_LyrName.Text);
            MapGIS.UI.Controls.AttQueryDlg attQuery = new MapGIS.UI.Controls.AttQueryDlg(this.memoEdit_SQL.Text, sFeatureCls);
            if (attQuery.ShowDialog() == DialogResult.OK)
            {
                this.memoEdit_SQL.Text = attQuery.SQLexpress;
            }
        }

        //*********************清空SQL*************************
        private void simpleButton2_Click_1(object sender, EventArgs e)
        {
            // Resets the editor to its NullText value instead of an empty string literal.
            this.memoEdit_SQL.Text = this.memoEdit_SQL.Properties.NullText;
        }
        /// <summary>
        /// 删除汇总结果
        /// </summary>
        private void Btn_DelResult_Click(object sender, EventArgs e)
        {
            // Confirmation is asked before checking that a result is selected, so a Yes with
            // nothing selected does nothing.
            if (DevExpress.XtraEditors.XtraMessageBox.Show("确定删除该汇总结果？", "提示",
                 MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (string.IsNullOrWhiteSpace(this.comboBoxEdit_Result.Text))
                {
                    return;
                }
                // Only a folder that still exists under the result path is deleted.
                string DelPath = m_strResultPath + "\\" + this.comboBoxEdit_Result.Text;
                if (!Directory.Exists(DelPath))
                {
                    return;
                }
                try
                {
                    // Deletes the folder and everything in it. Any failure, such as files still
                    // open, shows a message and leaves the list unchanged.
                    Directory.Delete(DelPath, true);
                }
                catch
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("正在被占用，请关闭软件后手动删除！");
                    return;
                }

                // The entry is removed and the text cleared so the deleted name cannot be viewed
                // or deleted again.
                this.comboBoxEdit_Result.Properties.Items.Remove
                     (this.comboBoxEdit_Result.Text);
                this.comboBoxEdit_Result.Text = "";

                DevExpress.XtraEditors.XtraMessageBox.Show("删除成功！");
            }
        }
        #endregion


    }
}
