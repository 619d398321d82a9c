/*
 * Edits attribute values inside one layer in bulk. The user picks a layer, either from the current
 * map or from opened simple feature class files, then a target field, one of eight processing
 * modes and an optional filter. btn_OK_Click checks the inputs for the chosen mode and hands the
 * matching worker method to a FormProgress dialog as a Thread. The workers read the control values
 * again, find the layer through m_hashLyr and the field index by name, then call SurveyAttOper or
 * the local batch routines. Some workers report results back through process environment
 * variables, which btn_OK_Click reads once the dialog closes. The two hash tables and textEdit_Fld
 * are the state that the layer, field and mode handlers share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Bridador.GisOper;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.UI.Controls;

namespace Bridador.Survey
{
    /// <summary>
    /// 图层内属性
    /// </summary>
    public partial class LayerInnerAttribute : HelpBaseForm
    {
        /// <summary>
        /// Maps each layer name shown in cmb_SelLyr to its MapLayer (or VectorLayer when files are
        /// opened). A duplicate name keeps only the first layer, but the combo still lists the name
        /// twice.
        /// </summary>
        private Hashtable m_hashLyr = new Hashtable();
        /// <summary>
        /// Maps each field name of the currently selected layer to its Field. btn_OK_Click uses it
        /// for type checks, and GetCurLyrFld rebuilds it whenever the layer changes.
        /// </summary>
        private Hashtable m_hashtFld = new Hashtable();
        public LayerInnerAttribute()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The layer list must be filled before the mode list, because DealModeSet case 0 reads the
        /// selected layer to fill cmb_UnionFld.
        /// </summary>
        private void LayerInnerAttribute_Load(object sender, EventArgs e)
        {
            GetCurMapInfor();
        }

        /// <summary>
        /// Collects the current map's usable layers into cmb_SelLyr and m_hashLyr, selects the
        /// first one, loads its fields, then fills the mode list and lays out the controls for mode
        /// 0. Only GeoSfInSqlite layers backed by an SFeatureCls and GeoAnno layers backed by an
        /// AnnotationCls are kept. Every other layer is skipped, so an all-annotation map still
        /// fills the list.
        /// </summary>
        private void GetCurMapInfor()
        {
            Map map = BaseGlobalOper.bridadorGetCurMap();
            try
            {
                if (map != null)
                {
                    // While a map is open, the file-picking button stays disabled. It is enabled
                    // again only when the map has no layers at all, or when there is no map.
                    btn_SelLyr.Enabled = false;
                    List<MapLayer> vecLyrS = new List<MapLayer>();
                    BaseMapOper.bridadorMapGetAllLayer(map, ref vecLyrS);
                    if (vecLyrS.Count == 0)
                    {
                        btn_SelLyr.Enabled = true;
                    }
                    foreach (MapLayer ly in vecLyrS)
                    {
                        string strLyrName = ly.Name;
                        MapGIS.GeoDataBase.IVectorCls vecCls;

                        // The layer type decides which concrete class GetData must return. A layer
                        // whose data fails that cast is dropped silently, not reported.
                        if (ly.Type == MapGIS.GeoMap.LayerType.GeoSfInSqlite)
                        {
                            vecCls = ly.GetData() as MapGIS.GeoDataBase.SFeatureCls;
                            if (vecCls == null)
                            {
                                continue ;
                            }
                        }
                        else if (ly.Type == MapGIS.GeoMap.LayerType.GeoAnno)
                        {
                            vecCls = ly.GetData() as MapGIS.GeoDataBase.AnnotationCls;
                            if (vecCls == null)
                                continue;
                        }
                        else
                        {
                            continue;
                        }
                        this.cmb_SelLyr.Properties.Items.Add(strLyrName);
                        // The name goes into the combo even when it is already in the table. The
                        // table keeps the first layer for a repeated name, so both combo entries
                        // resolve to that same layer.
                        if (m_hashLyr[strLyrName] == null)
                        {
                            this.m_hashLyr.Add(strLyrName, ly);
                        }
                    }
                }
                else
                {
                    btn_SelLyr.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading layers only shows its message. The steps after the
                // try block still run, so the form opens with whatever layers were added before
                // the failure.
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
            }
            
            //处理选中当前选中图层
            if (this.cmb_SelLyr.Properties.Items.Count > 0)
            {
                //选中第一个图层
                this.cmb_SelLyr.SelectedIndex = 0;
                // Layer names are the keys of m_hashLyr, so the selected combo text finds the
                // layer object again.
                string str = this.cmb_SelLyr.SelectedItem.ToString();
                //选中的图层名称
                MapGIS.GeoMap.MapLayer curLyr = (MapGIS.GeoMap.MapLayer)m_hashLyr[str];
                GetCurLyrFld(curLyr);
            }
            // DataDealMode selects mode 0 before DealModeSet runs. The explicit DealModeSet call
            // therefore lays the controls out for that first mode.
            DataDealMode();
            DealModeSet();
        }

        /// <summary>
        /// Fills listCtrl_Flds and m_hashtFld with the layer's fields in field-index order and puts
        /// the first field name into textEdit_Fld. The workers use textEdit_Fld as the target
        /// field. Any layer type other than GeoSfInSqlite is read as an AnnotationCls. If the cast
        /// fails, the method returns early and leaves the previous lists untouched.
        /// </summary>
        private void GetCurLyrFld(MapLayer mapLyr)
        {
            MapGIS.GeoMap.LayerType type = mapLyr.Type;
            Fields fds = null;
            string strFldName = "";
            if (type == MapGIS.GeoMap.LayerType.GeoSfInSqlite)
            {
                MapGIS.GeoDataBase.SFeatureCls svecCls = mapLyr.GetData() as MapGIS.GeoDataBase.SFeatureCls;
                if (svecCls == null)
                {
                    return;
                }
                fds = svecCls.Fields;
            }
            else
            {
                MapGIS.GeoDataBase.AnnotationCls aVecCls = mapLyr.GetData() as MapGIS.GeoDataBase.AnnotationCls;
                if (aVecCls == null)
                {
                    return;
                }
                fds = aVecCls.Fields;
            }
            strFldName = "";

            // Both the list and the table are cleared before refilling, so field names never carry
            // over from the previously selected layer.
            this.listCtrl_Flds.Items.Clear();
            m_hashtFld.Clear();
            for (int i = 0; i < fds.Count; i++)
            {
                MapGIS.GeoObjects.Att.Field fd = fds.GetItem(i);

                strFldName = fd.FieldName;

                this.listCtrl_Flds.Items.Add(strFldName);
                // A repeated field name keeps its first Field in the table, while the list box
                // shows every occurrence.
                if (this.m_hashtFld[strFldName] == null)
                {
                    this.m_hashtFld.Add(strFldName, fd);
                }
            }
            // textEdit_Fld is read-only and is set only here and in
            // listCtrl_Flds_SelectedIndexChanged. This makes the first field the default target
            // until the user clicks another one.
            if (listCtrl_Flds.Items.Count > 0)
            {
                textEdit_Fld.Text = listCtrl_Flds.Items[0].ToString();
            }
        }

        /// <summary>
        /// 数据处理方式
        /// </summary>
        private void DataDealMode()
        {
            // The order of these eight entries is the contract: DealModeSet and btn_OK_Click both
            // switch on SelectedIndex 0 to 7. Inserting or reordering an item moves every mode.
            cmb_SelMode.Properties.Items.Add("属性列合并");
            cmb_SelMode.Properties.Items.Add("属性值批量替换");
            cmb_SelMode.Properties.Items.Add("属性值增加前后缀");
            cmb_SelMode.Properties.Items.Add("属性值固定方式统改");
            cmb_SelMode.Properties.Items.Add("属性值递增方式统改");
            cmb_SelMode.Properties.Items.Add("属性值计算方式统改");
            cmb_SelMode.Properties.Items.Add("字段值互换");
            cmb_SelMode.Properties.Items.Add("字段间赋值");
            cmb_SelMode.SelectedItem = cmb_SelMode.Properties.Items[0];
        }

        /// <summary>
        /// 根据当前选中的处理方式，设置界面
        /// </summary>
        private void DealModeSet()
        {
            // The same two text boxes and four buttons are relabeled and shown or hidden for each
            // mode. textEdit_Prefix and textEdit_Suffix therefore carry a different meaning per
            // mode, for example old/new value in mode 1, initial value/step in mode 4, and
            // expression in mode 5. The workers read them by that meaning.
            int curSel = cmb_SelMode.SelectedIndex;
            // The truncation settings group is hidden by default and shown only by case 7.
            groupControl_Setting.Visible = false;
            switch (curSel)
            {
                case 0://属性列合并
                    simpleButton1.Text = "输入前缀";
                    simpleButton1.Visible = false;
                    simpleButton2.Text = "输入后缀";
                    simpleButton2.Visible = false;
                    textEdit_Prefix.Visible = false;
                    textEdit_Suffix.Visible = false;
                    simpleButton3.Text = "选择合并字段";
                    simpleButton3.Visible = true;
                    // Mode 0 refills cmb_UnionFld from the selected layer's fields. With no
                    // layers, it keeps whatever items it already had.
                    if (cmb_SelLyr.Properties.Items.Count != 0)
                    {
                        string strLyrName = cmb_SelLyr.SelectedItem.ToString();
                        MapLayer curlyr = (MapLayer)m_hashLyr[strLyrName];
                        MapGIS.GeoMap.LayerType lyType = curlyr.Type;
                        Fields fds = null;
                        if (lyType == MapGIS.GeoMap.LayerType.GeoSfInSqlite)
                        {
                            MapGIS.GeoDataBase.SFeatureCls svecCls = curlyr.GetData() as MapGIS.GeoDataBase.SFeatureCls;
                            fds = svecCls.Fields;
                        }
                        else
                        {
                            MapGIS.GeoDataBase.AnnotationCls avecCls = curlyr.GetData() as MapGIS.GeoDataBase.AnnotationCls;
                            fds = avecCls.Fields;
                        }

                        // The prefix and suffix boxes are hidden in mode 0 but not cleared. Text
                        // typed in another mode still reaches AttColUnionSet's expression.
                        cmb_UnionFld.Properties.Items.Clear();
                        for (int i = 0; i < fds.Count; i++)
                        {
                            string ss = fds.GetItem(i).FieldName;
                            cmb_UnionFld.Properties.Items.Add(ss);
                        }
                    }
                    cmb_UnionFld.Visible = true;
                    simpleButton4.Text = "选择合并方式";
                    simpleButton4.Visible = true;
                    // The merge way index feeds AttColUnionSet. Index 0 puts the merge field
                    // before the target field's value, and index 1 puts it after.
                    cmb_UnionWay.Properties.Items.Clear();
                    cmb_UnionWay.Properties.Items.Add("作为前缀");
                    cmb_UnionWay.Properties.Items.Add("作为后缀");
                    cmb_UnionWay.SelectedIndex = 0;
                    cmb_UnionWay.Visible = true;
                    break;
                case 1://属性值批量替换
                    simpleButton1.Text = "输入被替换的内容";
                    simpleButton1.Visible = true;
                    // Changing mode clears the text boxes it reuses, so a value typed for one mode
                    // is not read as a different kind of input by the next.
                    textEdit_Prefix.Text = "";
                    textEdit_Prefix.Visible = true;
                    simpleButton2.Text = "输入替换的内容";
                    simpleButton2.Visible = true;
                    textEdit_Suffix.Text = "";
                    textEdit_Suffix.Visible = true;
                    simpleButton3.Visible = false;
                    cmb_UnionFld.Visible = false;
                    simpleButton4.Visible = false;
                    cmb_UnionWay.Visible = false;
                    break;
                case 2://属性值增加前后缀
                    simpleButton1.Text = "输入前缀";
                    simpleButton1.Visible = true;
                    textEdit_Prefix.Text = "";
                    textEdit_Prefix.Visible = true;
                    simpleButton2.Text = "输入后缀";
                    simpleButton2.Visible = true;
                    textEdit_Suffix.Text = "";
                    textEdit_Suffix.Visible = true;
                    simpleButton3.Visible = false;
                    cmb_UnionFld.Visible = false;
                    simpleButton4.Visible = false;
                    cmb_UnionWay.Visible = false;
                    break;
                case 3://属性值固定方式统改
                    simpleButton1.Text = "输入固定值";
                    simpleButton1.Visible = true;
                    textEdit_Prefix.Text = "";
                    textEdit_Prefix.Visible = true;
                    // Mode 3 needs only one value, so the suffix box is hidden and cleared.
                    simpleButton2.Visible=false;
                    textEdit_Suffix.Text = "";
                    textEdit_Suffix.Visible = false;
                    simpleButton3.Visible = false;
                    cmb_UnionFld.Visible = false;
                    simpleButton4.Visible = false;
                    cmb_UnionWay.Visible = false;
                    break;
                case 4://属性值递增方式统改
                    simpleButton1.Text = "输入初始值";
                    simpleButton1.Visible = true;
                    textEdit_Prefix.Text = "";
                    textEdit_Prefix.Visible = true;
                    simpleButton2.Text = "输入增量";
                    simpleButton2.Visible = true;
                    textEdit_Suffix.Text = "";
                    textEdit_Suffix.Visible = true;
                    simpleButton3.Visible = false;
                    cmb_UnionFld.Visible = false;
                    simpleButton4.Visible = false;
                    cmb_UnionWay.Visible = false;
                    break;
                case 5://属性值计算方式统改
                    simpleButton1.Text = "赋值表达式...";
                    simpleButton1.Visible = true;
                    textEdit_Prefix.Text = "";
                    textEdit_Prefix.Visible = true;
                    simpleButton2.Text = "定义域出错值";
                    simpleButton2.Visible = true;
                    textEdit_Suffix.Text = "";
                    textEdit_Suffix.Visible = true;
                    simpleButton3.Visible = false;
                    cmb_UnionFld.Visible = false;
                    simpleButton4.Visible = false;
                    cmb_UnionWay.Visible = false;
                    break;
                case 6://字段值互换
                    simpleButton1.Text = "互换条件...";
                    simpleButton1.Visible = false;
                    textEdit_Prefix.Text = "";
                    textEdit_Prefix.Visible = false;
                    simpleButton2.Visible = false;
                    textEdit_Suffix.Text = "";
                    textEdit_Suffix.Visible = false;
                    simpleButton3.Text = "选择字段";
                    simpleButton3.Visible = true;
                    cmb_UnionFld.Visible = true;
                    simpleButton4.Visible = false;
                    cmb_UnionWay.Visible = false;
                    break;
                case 7://字段间赋值
                    simpleButton1.Visible = false;
                    textEdit_Prefix.Text = "";
                    textEdit_Prefix.Visible = false;
                    simpleButton2.Visible = false;
                    textEdit_Suffix.Text = "";
                    textEdit_Suffix.Visible = false;
                    simpleButton3.Text = "选择字段";
                    simpleButton3.Visible = true;
                    cmb_UnionFld.Visible = true;
                    simpleButton4.Visible = false;
                    cmb_UnionWay.Visible = false;
                    // Only mode 7 shows the left/middle/right truncation settings read by
                    // AttFldBetweenSet.
                    groupControl_Setting.Visible = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens a select-and-update cursor on the selected layer using textEdit_Condition as the
        /// filter, and hands the layer's IVectorCls back through vecCls. It returns null when the
        /// selected name has no layer.
        /// </summary>
        private RecordSet GetRecordSet(ref IVectorCls vecCls)
        {
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            string sql = this.textEdit_Condition.Text;
            MapLayer curLyr = m_hashLyr[strName] as MapLayer;
            if (curLyr != null)
            {
                MapGIS.GeoDataBase.QueryDef m_queryDef = new QueryDef();
                m_queryDef.CursorType = SetCursorType.UPDATE | SetCursorType.SELECT;
                m_queryDef.Filter = sql;
                vecCls = curLyr.GetData() as IVectorCls;
                return vecCls.Select(m_queryDef);
            }
            return null;
        }

        /// <summary>
        /// 属性列合并
        /// </summary>
        private void AttColUnionSet(object obj)
        {
            // Runs on the progress thread for mode 0. It builds a text expression that joins the
            // merge field, the target field and the two quoted literals, then writes the result
            // into the target field for the filtered records.
            DebugTool.yDebugStrTime("开始属性列合并...");

            string prefix = this.textEdit_Prefix.Text;
            string suffix = this.textEdit_Suffix.Text;
            string fldVal = this.textEdit_Fld.Text;
            string unionFld = (this.cmb_UnionFld.SelectedItem).ToString();
            int unionWay = cmb_UnionWay.SelectedIndex;
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            MapLayer curLyr = m_hashLyr[strName] as MapLayer;
            string strSql = textEdit_Condition.Text;
            string strFld = this.textEdit_Fld.Text;
            string strPrefix = textEdit_Prefix.Text;
            if (curLyr == null)
            {
                return;
            }
            string strExp = "";
            // Way 0 traced with target field A, merge field B and empty prefix and suffix: the
            // expression becomes ''+B+''+A. So B's value ends up in front of A's.
            if (unionWay == 0)
            {
                strExp = string.Format("'{0}'+{1}+'{2}'+{3}", prefix, unionFld, suffix, fldVal);
            }
            else
            {
                // Way 1 with the same inputs gives A+''+B+''. The trailing fifth argument has no
                // placeholder in the format string and does not appear in the result.
                strExp = string.Format("{0}+'{1}'+{2}+'{3}'", fldVal, prefix, unionFld, suffix, fldVal);
            }

            MapGIS.GeoDataBase.IVectorCls vecCls = curLyr.GetData() as MapGIS.GeoDataBase.IVectorCls;
            // The expression writes into the target field's index. That index comes from
            // BaseFldOper by name, not from m_hashtFld.
            short iFld = (short)BaseFldOper.bridadorGetFieldNo(vecCls, strFld);
            SurveyAttOper.AttFldBetweenSet(vecCls, iFld, strExp, strSql);
            DebugTool.yDebugStrTime("属性列合并结束...");
            // Progress is pushed to 100 only after the whole update call returns, since
            // AttFldBetweenSet reports nothing in between here.
            FormProgress.SetCurPerc(100);
            FormProgress.SetTipInfo("100%..");
        }
        /// <summary>
        /// 属性值批量替换
        /// </summary>
        private void AttValueBatRepSet(object obj)
        {
            DebugTool.yDebugStrTime("开始属性值批量替换...");
            string prefix = this.textEdit_Prefix.Text;
            string suffix = this.textEdit_Suffix.Text;
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            MapLayer curLyr = m_hashLyr[strName] as MapLayer;
            string strSql = textEdit_Condition.Text;
            string strFld = this.textEdit_Fld.Text;
            if (curLyr == null)
            {
                return;
            }
            MapGIS.GeoDataBase.IVectorCls vecCls = curLyr.GetData() as MapGIS.GeoDataBase.IVectorCls;
            short iFld = (short)BaseFldOper.bridadorGetFieldNo(vecCls, strFld);
            // In mode 1, textEdit_Prefix holds the value to look for and textEdit_Suffix holds the
            // value that replaces it, following the labels DealModeSet gives their buttons.
            SurveyAttOper.AttValueBatRepSet(vecCls, iFld, prefix, suffix, strSql);
            DebugTool.yDebugStrTime("属性值批量替换结束...");
        }
        /// <summary>
        /// 属性值增加前后缀
        /// </summary>
        private void AttValueAddFixSet(object obj)
        {
            DebugTool.yDebugStrTime("开始属性值增加前后缀...");
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            MapLayer curLyr = m_hashLyr[strName] as MapLayer;
            string strSql = textEdit_Condition.Text;
            string strFld = this.textEdit_Fld.Text;
            string prefix = this.textEdit_Prefix.Text;
            string suffix = this.textEdit_Suffix.Text;
            if (curLyr == null)
            {
                return;
            }
            // Tracing prefix X, field NAME and an empty suffix gives 'X'+NAME+''. The field is
            // then set to that expression for the filtered records.
            string strExp = string.Format("'{0}'+{1}+'{2}'", prefix, strFld, suffix);
            MapGIS.GeoDataBase.IVectorCls vecCls = curLyr.GetData() as MapGIS.GeoDataBase.IVectorCls;
            short iFld = (short)BaseFldOper.bridadorGetFieldNo(vecCls, strFld);
            SurveyAttOper.AttFldBetweenSet(vecCls, iFld, strExp, strSql);
            DebugTool.yDebugStrTime("属性值增加前后缀结束...");
        }
        /// <summary>
        /// 属性值固定方式统改
        /// </summary>
        private void AttValueBatFixSet(object obj)
        {
            DebugTool.yDebugStrTime("开始属性值固定方式统改...");
            string strFld = this.textEdit_Fld.Text;
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            MapLayer curLyr = m_hashLyr[strName] as MapLayer;
            if (curLyr == null)
            {
                return;
            }
            string sql = textEdit_Condition.Text;
            // AttSetBat takes an SFeatureCls, so this path reads the layer's data with that cast
            // and finds the field index through Fields.IndexOf.
            SFeatureCls svecCls = curLyr.GetData() as SFeatureCls;
            Fields flds = svecCls.Fields;
            int index = flds.IndexOf(strFld);
            // obj is the value chosen in btn_OK_Click case 3: null for empty or NULL input,
            // otherwise the typed text. The bool result only changes the debug message; errors
            // reach the user through the BatUpdateFieldValue variable.
            bool b = AttSetBat(svecCls, (short)index, obj, this.textEdit_Condition.Text);
            DebugTool.yDebugStrTime("属性值固定方式统改结束..." + (b ? "" : "但有错误"));
        }
        /// <summary>
        /// 固定值批量赋值
        /// </summary>
        private bool AttSetBat(SFeatureCls vecCls, short fieldIndex, object val, string sql = "") //批量量属性赋值
        {
            // Writes one fixed value into one field for every record that passes the filter, using
            // a batch update buffer that is flushed once at the end. The filter is taken from
            // textEdit_Condition, not from the sql parameter.
            if (vecCls == null || fieldIndex < 0)
            {
                return false;
            }
            Field fd = vecCls.Fields.GetItem(fieldIndex);
            if (fd == null)
            {
                return false;
            }
            // Only string values are cut to the field's MskLength. For example, with MskLength 4,
            // "ABCDEF" becomes "ABCD". A null value passes through unchanged.
            if (val is string)
            {
                string vv = val as string;
                if (vv != null)
                {
                    if (vv.Length > fd.MskLength)
                    {
                        val = vv.Substring(0, fd.MskLength);
                    }
                }
            }
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.UPDATE | SetCursorType.SELECT;
            queryDef.Filter = this.textEdit_Condition.Text;
            RecordSet pRecordSet = vecCls.Select(queryDef);
            // A null record set is treated as a bad filter. The message goes into an environment
            // variable because this runs off the UI thread and btn_OK_Click shows it after the
            // dialog closes.
            if (pRecordSet == null)
            {
                Environment.SetEnvironmentVariable("BatUpdateFieldValue", "当前过滤条件语法有错误,请重新设置!");
                return false;
            }
            short[] fieldIndexs = new short[1] { fieldIndex };
            int index = 0;
            // The percentage is based on the layer's total record count, not on the filtered
            // count. With a filter, it can stay well below 100 until the explicit 100 after the
            // flush.
            int len = vecCls.Count;
            UpdateBuffer updatebuffer = vecCls.BatUpdateAtt(fieldIndexs);
            pRecordSet.MoveFirst();
            // No matching record counts as a failure, with its own message in the same variable.
            if (pRecordSet.IsEOF)
            {
                Environment.SetEnvironmentVariable("BatUpdateFieldValue", "当前图层没有满足条件的记录!");
                return false;
            }
            while (!pRecordSet.IsEOF)
            {
                // With len 200, the 50th record gives 49*100/200 = 24. index is incremented after
                // use, so the first record reports 0.
                int perc = (index++ * 100) / len;
                FormProgress.SetCurPerc(perc);
                
                object[] vals = new object[1] { val };
                updatebuffer.AddRow(pRecordSet.CurrentID, vals);
                pRecordSet.MoveNext();
            }

            // Rows are only queued before this point. The field values change when the buffer is
            // flushed, and the flush result is returned.
            bool b = updatebuffer.FlushBuff();
            FormProgress.SetCurPerc(100);
            updatebuffer.Dispose();
            return b;
        }
        /// <summary>
        /// Replaces the field value with strNewVal in every filtered record whose current value, as
        /// text, equals strOldVal. Other records are left alone. A null or empty record set returns
        /// true without writing anything.
        /// </summary>
        public static bool AttValueBatRepSet(IVectorCls vcls, short shFld, string strOldVal, string strNewVal, string strExp = null)
        {
            if (vcls == null || shFld < 0)
            {
                return false;
            }
            Field fd = vcls.Fields.GetItem(shFld);
            if (fd == null)
            {
                return false;
            }
            QueryDef queryDef = new QueryDef()
            {
                CursorType = SetCursorType.UPDATE | SetCursorType.SELECT,
                Filter = strExp
            };
            RecordSet rsWhere = vcls.Select(queryDef);
            if (rsWhere == null || rsWhere.IsEmpty)
            {
                return true;
            }
            short[] flds = new short[1] { shFld };
            UpdateBuffer upBuf = vcls.BatUpdateAtt(flds);
            Record rd = null;
            int index = 0;
            int len = vcls.Count;
            rsWhere.MoveFirst();
            while (!rsWhere.IsEOF)
            {
                int perc = (index++ * 100) / len;
                FormProgress.SetCurPerc(perc);
                rd = rsWhere.Att;
                object[] val = new object[1];
                object sh = rd.get_FldVal(shFld);
                // A null field value matches only when strOldVal is null. Otherwise the value's
                // ToString must compare equal to strOldVal with string.Compare, which is
                // case-sensitive.
                if (sh == null && strOldVal == null || sh != null && string.Compare(sh.ToString(), strOldVal) == 0)
                {
                    // The replacement is cut to the field's MskLength, so with MskLength 3,
                    // "ABCDE" is stored as "ABC".
                    if (strNewVal.Length > fd.MskLength)
                    {
                        val[0] = strNewVal.Substring(0, fd.MskLength);
                    }
                    else
                    {
                        val[0] = strNewVal;
                    }
                    upBuf.AddRow(rsWhere.CurrentID, val);
                }
                rsWhere.MoveNext();
            }
            bool b = upBuf.FlushBuff();
            FormProgress.SetCurPerc(100);
            upBuf.Dispose();
            return b;
        }
        //属性值递增方式统改
        private void AttValueIncBatSet(object obj) 
        {
            DebugTool.yDebugStrTime("开始属性值递增方式统改...");
            // These conversions are checked in btn_OK_Click case 4 before the thread starts, so
            // here they are expected to succeed.
            double iniVal = Convert.ToDouble(this.textEdit_Prefix.Text);
            double incVal = Convert.ToDouble(this.textEdit_Suffix.Text);
            string strFld = this.textEdit_Fld.Text;
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            MapLayer curLyr = m_hashLyr[strName] as MapLayer;
            if (curLyr == null)
            {
                return;
            }
            string sql = textEdit_Condition.Text;
            MapGIS.GeoDataBase.IVectorCls vecCls = curLyr.GetData() as MapGIS.GeoDataBase.IVectorCls;
            short iFld = (short)BaseFldOper.bridadorGetFieldNo(vecCls, strFld);
            // The initial value and step from the two text boxes go to SurveyAttOper together with
            // the filter.
            SurveyAttOper.AttValueIncBatSet(vecCls, iFld, iniVal, incVal, sql);
            DebugTool.yDebugStrTime("属性值递增方式统改结束...");

        }

        /// <summary>
        /// 属性值计算方式统改 
        /// </summary>
        private void AttValueCalSet(object obj)
        {
            DebugTool.yDebugStrTime("开始属性值计算方式统改...");
            // The expression from textEdit_Prefix is used as the assignment expression for the
            // target field, restricted by the filter.
            Environment.SetEnvironmentVariable("ThreadStatus", "属性赋值进程中...");
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            MapLayer curLyr = m_hashLyr[strName] as MapLayer;
            string sql = this.textEdit_Condition.Text;
            string strFld = this.textEdit_Fld.Text;
            string strPrefix = this.textEdit_Prefix.Text;
            if (curLyr == null)
            {
                return;
            }
            MapGIS.GeoDataBase.IVectorCls vecCls = curLyr.GetData() as MapGIS.GeoDataBase.IVectorCls;
            short iFld = (short)BaseFldOper.bridadorGetFieldNo(vecCls, strFld);
            bool b = SurveyAttOper.AttFldBetweenSet(vecCls, iFld, strPrefix, sql);
            // The success flag is stored as "True" or "False" under this name. btn_OK_Click case 5
            // parses it after the progress dialog closes to decide which message to show.
            Environment.SetEnvironmentVariable("属性值计算方式统改", b.ToString());
            DebugTool.yDebugStrTime("属性值计算方式统改结束...");
        }
        /// <summary>
        /// 字段值互换
        /// </summary>
        private void AttFldExchangeSet(object obj)
        {
            DebugTool.yDebugStrTime("开始字段值互换...");
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            string strFld = this.textEdit_Fld.Text;
            string strChangeFld = this.cmb_UnionFld.SelectedItem.ToString();
            MapLayer curLyr = m_hashLyr[strName] as MapLayer;
            if (curLyr == null)
            {
                return;
            }
            string strExp = this.textEdit_Condition.Text;
            MapGIS.GeoDataBase.IVectorCls vecCls = curLyr.GetData() as MapGIS.GeoDataBase.IVectorCls;
            Fields flds = vecCls.Fields;
            // Both field indexes come from Fields.IndexOf on the names in textEdit_Fld and
            // cmb_UnionFld. Those names are the ones the selected layer supplied to the controls.
            int index1 = flds.IndexOf(strFld);
            Field fd1 = flds.GetItem(index1);
            int index2 = flds.IndexOf(strChangeFld);
            Field fd2 = flds.GetItem(index2);
            // The two indexes are narrowed to short for SurveyAttOper, which swaps the two fields
            // over the records matched by the filter.
            SurveyAttOper.AttFldExchangeSet(vecCls, (short)index1, (short)index2, strExp);
            DebugTool.yDebugStrTime("字段值互换结束...");
        }
        /// <summary>
        /// 字段间赋值
        /// </summary>
        private void AttFldBetweenSet(object obj)
        {
            DebugTool.yDebugStrTime("开始字段间赋值...");
            string strChangeFld = this.cmb_UnionFld.SelectedItem.ToString();
            string strFld = this.textEdit_Fld.Text;
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            MapLayer curLyr = m_hashLyr[strName] as MapLayer;
            if (curLyr == null)
            {
                return;
            }
            MapGIS.GeoDataBase.IVectorCls vecCls = curLyr.GetData() as MapGIS.GeoDataBase.IVectorCls;

            string strExp = this.textEdit_Condition.Text;
            Fields flds = vecCls.Fields;
            int index1 = flds.IndexOf(strFld);
            int index2 = flds.IndexOf(strChangeFld);
            short[] fieldIndexs = new short[1] { (short)index1 };
            // Without truncation, the source expression is just the source field name, so the
            // whole value is assigned.
            string fldExp = strChangeFld;
            int startIndex = 0;
            int len = 0;
            // The checks are exclusive radio buttons, tested left, middle, then right. An empty
            // length box leaves the plain field name in place.
            if (check_Fld_1_left.Checked)
            {
                if (!string.IsNullOrEmpty(text_Fld_1_left.Text))
                {
                    len = Int32.Parse(this.text_Fld_1_left.Text);
                    fldExp = string.Format("left({0},{1})", strChangeFld, len);
                }
            }
            else if (check_Fld_1_Mid.Checked)
            {
                if (!string.IsNullOrEmpty(text_Fld_1_Mid.Text))
                {
                    startIndex = Int32.Parse(text_Fld_1_Mid.Text);
                    // The start position typed by the user is reduced by one before formatting.
                    // Start 3 with length 4 on field B yields Mid(B,2,4).
                    startIndex--;
                    if (!string.IsNullOrEmpty(text_Fld_1_MidLen.Text))
                    {
                        len = Int32.Parse(this.text_Fld_1_MidLen.Text);
                        fldExp = string.Format("Mid({0},{1},{2})", strChangeFld, startIndex, len);
                    }
                }
            }
            else if (check_Fld_1_Right.Checked)
            {
                if (!string.IsNullOrEmpty(text_Fld_1_Right.Text))
                {
                    len = Int32.Parse(this.text_Fld_1_Right.Text);
                    fldExp = string.Format("Right({0},{1})", strChangeFld, len);
                }
            }
            // Only simple feature classes are written. For an annotation layer, the method just
            // logs its start and end.
            if (vecCls is SFeatureCls)
            {
                SurveyAttOper.AttFldBetweenSet(vecCls, (short)index1, fldExp, strExp);
            }
            DebugTool.yDebugStrTime("结束字段间赋值...");
        }

        /// <summary>
        /// 选择数据处理方式
        /// </summary>
        private void simpleButton1_Click_1(object sender, EventArgs e)
        {
            int curSel = cmb_SelMode.SelectedIndex;
            // Only modes 5 and 6 open the expression builder for the selected layer, and the built
            // expression lands in textEdit_Prefix. For other modes the button click does nothing.
            if (curSel == 6 || curSel == 5)//字段值互换 或 属性值设置计算方式统改
            {
                //当前选中的图层名称
                string strName = this.cmb_SelLyr.SelectedItem.ToString();
                MapLayer curLyr = m_hashLyr[strName] as MapLayer;
                FormInPutExp frm = new FormInPutExp(curLyr);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    string strExp = frm.m_strExp;
                    textEdit_Prefix.Text = strExp;
                }
            }

        }

        private void simpleButton6_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btonSelectLayer_Click(object sender, EventArgs e)
        {
        }

        private void Btn_Condition_Click(object sender, EventArgs e)
        {
            // The same expression builder supplies the filter text that every worker passes on as
            // its query filter.
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            MapLayer curLyr = m_hashLyr[strName] as MapLayer;
            FormInPutExp frm = new FormInPutExp(curLyr);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                this.textEdit_Condition.Text = frm.m_strExp;
            }
        }

        private void cmb_SelLyr_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The filter is cleared on layer change because its field names belong to the previous
            // layer.
            this.textEdit_Condition.Text = "";
            string strName = this.cmb_SelLyr.SelectedItem.ToString();
            // A name that is not in the table leaves the field lists as they were.
            if (this.m_hashLyr[strName] == null)
            {
                return;
            }
            MapLayer curlyr = (MapLayer)m_hashLyr[strName];
            MapGIS.GeoMap.LayerType lyType = curlyr.Type;
            Fields fds = null;
            if (lyType == MapGIS.GeoMap.LayerType.GeoSfInSqlite)
            {
                MapGIS.GeoDataBase.SFeatureCls svecCls = curlyr.GetData() as MapGIS.GeoDataBase.SFeatureCls;
                fds = svecCls.Fields;
            }
            else
            {
                MapGIS.GeoDataBase.AnnotationCls avecCls = curlyr.GetData() as MapGIS.GeoDataBase.AnnotationCls;
                fds = avecCls.Fields;
            }
            // The merge/exchange field combo is rebuilt from the new layer, and GetCurLyrFld then
            // refreshes the target field list and textEdit_Fld.
            cmb_UnionFld.Properties.Items.Clear();
            for (int i = 0; i < fds.Count; i++)
            {
                string ss = fds.GetItem(i).FieldName;
                cmb_UnionFld.Properties.Items.Add(ss);
            }
            GetCurLyrFld(curlyr);
        }

        private void listCtrl_Flds_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list during a layer change can raise this event with no items. That
            // case returns before SelectedItem is read.
            if (listCtrl_Flds.Items.Count == 0)
            {
                return;
            }
            string strFld = this.listCtrl_Flds.SelectedItem.ToString();
            this.textEdit_Fld.Text = strFld;
        }

        private void cmb_SelMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Relayouts the shared controls whenever the mode changes, which also clears the
            // reused text boxes.
            DealModeSet();
        }

        /// <summary>
        /// Checks the layer and the filter first. It then checks the inputs and field types the
        /// chosen mode needs, starts that mode's worker through a modal FormProgress, and reports
        /// the outcome with a message and FlowOper status. Each case returns early on bad input
        /// before any thread is created.
        /// </summary>
        private void btn_OK_Click(object sender, EventArgs e)
        {
            if (cmb_SelLyr.SelectedIndex < 0)
            {
                XtraMessageBox.Show("请选择图层");
                return;
            }
            // Annotation layers fail this check without a message, because CheckIsHasRecords
            // accepts only SFeatureCls data.
            if (!CheckIsHasRecords(m_hashLyr[cmb_SelLyr.SelectedItem.ToString()] as MapLayer, textEdit_Condition.Text))
            {
                return;
            }
            int curSel = cmb_SelMode.SelectedIndex;
            switch (curSel)
            {
                case 0://属性列合并
                    if (cmb_UnionFld.SelectedIndex < 0)
                    {
                        XtraMessageBox.Show("请选择合并字段");
                        return;
                    }
                    string fldName1 = textEdit_Fld.Text;
                    string fldName2 = cmb_UnionFld.SelectedItem.ToString();
                    Field fd1 = m_hashtFld[fldName1] as Field;
                    Field fd2 = m_hashtFld[fldName2] as Field;
                    // Mode 0 needs both the target and the merge field to be dbChar or dbString.
                    // The types come from m_hashtFld for the current layer.
                    if ((fd1.FieldType != FieldType.dbChar && fd1.FieldType != FieldType.dbString)
                        || (fd2.FieldType != FieldType.dbChar && fd2.FieldType != FieldType.dbString))
                    {
                        XtraMessageBox.Show("两个字段类型必须都为字符型！");
                        return;
                    }
                    // The worker is wrapped in a Thread and handed to FormProgress. ShowDialog
                    // blocks until the dialog closes, so the completion message follows the work.
                    Thread thread = new Thread(new ParameterizedThreadStart(this.AttColUnionSet));
                    FormProgress fpg = new FormProgress("属性列合并", thread, null);
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在进行属性列合并...");
                    fpg.ShowDialog();
                    XtraMessageBox.Show("属性列合并完毕!");
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                    break;
                case 1://属性值批量替换
                    if (cmb_SelLyr.SelectedIndex < 0 || string.IsNullOrEmpty(textEdit_Prefix.Text))
                    {
                        XtraMessageBox.Show("请选择图层，设置替换内容!");
                        return;
                    }
                    if (string.IsNullOrEmpty(textEdit_Suffix.Text))
                    {
                        if (XtraMessageBox.Show("确定被替换内容为空?", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            return;
                        }
                    }
                    string fldBatRep = textEdit_Fld.Text;
                    Field fd3 = m_hashtFld[fldBatRep] as Field;
                    // Modes 1 and 2 accept only dbChar for the target field. dbString fields are
                    // rejected here, unlike mode 0.
                    if (fd3.FieldType != FieldType.dbChar)
                    {
                        XtraMessageBox.Show("字段的数据类型必须为字符串!");
                        return;
                    }
                    Thread threadBatRep = new Thread(new ParameterizedThreadStart(AttValueBatRepSet));
                    FormProgress fpgBatRep = new FormProgress("属性值批量替换", threadBatRep, null);
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在进行属性值批量替换...");
                    fpgBatRep.ShowDialog();
                    XtraMessageBox.Show("属性值批量替换完毕!");
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                    break;
                case 2://属性值增加前后缀
                    if (cmb_SelLyr.SelectedIndex < 0)
                    {
                        XtraMessageBox.Show("请选择图层！");
                        return;
                    }
                    string strFld = textEdit_Fld.Text;
                    Field fd4 = m_hashtFld[strFld] as Field;
                    if (fd4.FieldType != FieldType.dbChar)
                    {
                        XtraMessageBox.Show("所选字段必须为字符串类型!");
                        return;
                    }
                    if (string.IsNullOrEmpty(textEdit_Prefix.Text) && string.IsNullOrEmpty(textEdit_Suffix.Text))
                    {
                        XtraMessageBox.Show("先设置待增加的前缀或后缀的值!");
                        return;
                    }
                    Thread threadAddFix = new Thread(new ParameterizedThreadStart(AttValueAddFixSet));
                    FormProgress fpgAddFix = new FormProgress("属性值增加前后缀", threadAddFix, null);
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在进行属性值增加前后缀...");
                    fpgAddFix.ShowDialog();
                    XtraMessageBox.Show("属性值增加前后缀完毕!");
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                    break;
                case 3://属性值固定方式统改
                    if (cmb_SelLyr.SelectedIndex < 0)
                    {
                        XtraMessageBox.Show("请选择图层，设置替换内容和被替换内容!");
                        return;
                    }
                    string strCurFldName = this.textEdit_Fld.Text;
                    Field fldCur = m_hashtFld[strCurFldName] as Field;
                    object curFldVal = null;
                    // An empty fixed value asks for confirmation and then writes null. Typing NULL
                    // in any letter case also writes null without asking.
                    if (string.IsNullOrEmpty(textEdit_Prefix.Text))
                    {
                        if (XtraMessageBox.Show("固定值为空,将置空当前字段,是否继续进行统改?", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (textEdit_Prefix.Text.ToUpper() == "NULL")
                        {
                            curFldVal = null;
                        }
                        else
                        {
                            string reg = "";
                            // Integer-like types must match digits only and floating types digits
                            // with an optional fraction. So "12" and "3.5" pass, while "-1" or
                            // "1e3" are refused. Other field types are not checked.
                            if (fldCur.FieldType == FieldType.dbLong ||
                                fldCur.FieldType == FieldType.dbLongbinary ||
                                fldCur.FieldType == FieldType.dbRecnum
                            )
                            {
                                reg = "^\\d+$";
                            }
                            else if (fldCur.FieldType == FieldType.dbFloat ||
                                fldCur.FieldType == FieldType.dbDouble ||
                                fldCur.FieldType == FieldType.dbSingle)
                            {
                                reg = "^\\d+(\\.\\d+)?$";
                            }
                            if (!string.IsNullOrEmpty(reg))
                            {
                                Regex rex = new Regex(reg);
                                Match ma = rex.Match(textEdit_Prefix.Text);
                                if (!ma.Success)
                                {
                                    XtraMessageBox.Show("输入的固定值格式不正确，请重新输入!");
                                    return;
                                }
                            }
                            // The value is kept as the typed text even for numeric fields.
                            // AttSetBat truncates it to MskLength because it is a string.
                            curFldVal = textEdit_Prefix.Text;
                        }
                    }
                    Thread threadSetFix = new Thread(new ParameterizedThreadStart(AttValueBatFixSet));
                    // curFldVal is given to FormProgress along with the thread. AttValueBatFixSet
                    // receives the value as its obj argument and passes it on as the value to
                    // write.
                    FormProgress fpgSetFix = new FormProgress("属性值固定方式统改", threadSetFix, curFldVal);
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在进行属性值固定方式统改...");
                    fpgSetFix.ShowDialog();
                    // A non-empty BatUpdateFieldValue means AttSetBat hit a bad filter or found no
                    // record. It is reset to an empty string below so the next run starts clean.
                    string strErr = Environment.GetEnvironmentVariable("BatUpdateFieldValue");
                    if (!string.IsNullOrEmpty(strErr))
                    {
                        XtraMessageBox.Show(strErr);
                        FlowOper.SetCurFlowStatus(FlowOper.Fail);
                    }
                    else
                    {
                        XtraMessageBox.Show("属性值固定方式统改完毕!");
                        FlowOper.SetCurFlowStatus(FlowOper.Success);
                    }
                    Environment.SetEnvironmentVariable("BatUpdateFieldValue", "");
                    break;
                case 4://属性值递增方式统改
                    if (cmb_SelLyr.SelectedIndex < 0 || string.IsNullOrEmpty(textEdit_Prefix.Text)
                        || string.IsNullOrEmpty(textEdit_Suffix.Text))
                    {
                        XtraMessageBox.Show("请选择图层，并设置初始值和增量值!");
                        return;
                    }
                    try
                    {
                        // Parsing here only validates the text. The worker parses the same two
                        // boxes again on its own thread.
                        double dbIni = Convert.ToDouble(textEdit_Prefix.Text);
                        double dbIncrement = Convert.ToDouble(textEdit_Suffix.Text);
                    }
                    catch
                    {
                        XtraMessageBox.Show("填写的初始值或增量值不是数字,请重新填写!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    string fldNameSetInc = this.textEdit_Fld.Text;
                    Thread threadSetInc = new Thread(new ParameterizedThreadStart(AttValueIncBatSet));
                    FormProgress fpgSetInc = new FormProgress("属性值递增方式统改", threadSetInc, null);
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在进行属性值递增方式统改...");
                    fpgSetInc.ShowDialog();
                    XtraMessageBox.Show("属性值递增方式统改完毕!");
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                    break;
                case 5://属性值计算方式统改
                    if (cmb_SelLyr.SelectedIndex < 0)
                    {
                        XtraMessageBox.Show("请选择图层!");
                        return;
                    }
                    Thread threadSetCal = new Thread(new ParameterizedThreadStart(AttValueCalSet));
                    FormProgress fpgSetCal = new FormProgress("属性值计算方式统改", threadSetCal, null);
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在进行属性值计算方式统改...");
                    fpgSetCal.ShowDialog();
                    // Reads the flag stored by AttValueCalSet. On False, the method returns
                    // without setting any FlowOper status.
                    bool strCal = bool.Parse(Environment.GetEnvironmentVariable("属性值计算方式统改"));
                    if (!strCal)
                    {
                        XtraMessageBox.Show("赋值表达式有误,统改失败!");
                        return;
                    }
                    XtraMessageBox.Show("属性值计算方式统改完毕!");
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                    break;
                case 6://字段值互换
                    // Modes 6 and 7 both require a second field picked in cmb_UnionFld.
                    if (cmb_SelLyr.SelectedIndex < 0 || cmb_UnionFld.SelectedIndex < 0)
                    {
                        XtraMessageBox.Show("请选择图层，设置互换的字段!");
                        return;
                    }
                    Thread threadSetExch = new Thread(new ParameterizedThreadStart(AttFldExchangeSet));
                    FormProgress fpgSetExch = new FormProgress("字段值互换", threadSetExch, null);
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在进行字段值互换...");
                    fpgSetExch.ShowDialog();
                    XtraMessageBox.Show("字段值互换完毕!");
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                    break;
                case 7://字段间赋值
                    if (cmb_SelLyr.SelectedIndex < 0 || cmb_UnionFld.SelectedIndex < 0)
                    {
                        XtraMessageBox.Show("请选择图层，设置相应的字段!");
                        return;
                    }
                    Thread threadSetBetwn = new Thread(new ParameterizedThreadStart(AttFldBetweenSet));
                    FormProgress fpgSetBetwn = new FormProgress("字段间赋值", threadSetBetwn, null);
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在进行字段间赋值...");
                    fpgSetBetwn.ShowDialog();
                    XtraMessageBox.Show("字段间赋值完毕!");
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Replaces the layer list with simple feature classes chosen from the file dialog. The
        /// table and combo are emptied before the dialog opens, so cancelling leaves no layers at
        /// all.
        /// </summary>
        private void btn_SelLyr_Click(object sender, EventArgs e)
        {
            GDBOpenFileDialog openFileDialog = new GDBOpenFileDialog();
            openFileDialog.Title = "选择数据";
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "简单要素类(sfcls)|sfcls";
            openFileDialog.FilterIndex = 0;
            m_hashLyr.Clear();
            cmb_SelLyr.Properties.Items.Clear();
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (string fileName in openFileDialog.FileNames)
                {
                    VectorLayer vl = new VectorLayer(VectorLayerType.GeoSfInSqlite);
                    vl.URL = fileName;
                    // The layer name is the text after the last slash. For example, a/b/c gives c,
                    // and a path with no slash keeps the whole string because LastIndexOf returns
                    // -1.
                    vl.Name = fileName.Substring(fileName.LastIndexOf('/') + 1);
                    // Only layers that report IsValid are added. Add on the Hashtable throws if
                    // two chosen files end in the same name.
                    if (vl.IsValid)
                    {
                        m_hashLyr.Add(vl.Name, vl);
                        cmb_SelLyr.Properties.Items.Add(vl.Name);
                    }
                }
                // Selecting the first entry triggers cmb_SelLyr_SelectedIndexChanged through the
                // designer wiring, which loads that layer's fields.
                if (this.cmb_SelLyr.Properties.Items.Count > 0)
                {
                    //选中第一个图层
                    this.cmb_SelLyr.SelectedIndex = 0;
                }
            }
        }

        private void check_Fld_1_left_CheckedChanged(object sender, EventArgs e)
        {
            // Each length box becomes editable only while its radio is checked. Because the three
            // share RadioGroupIndex 3, checking one unchecks the others and locks their boxes
            // again.
            text_Fld_1_left.Properties.ReadOnly = !check_Fld_1_left.Checked;
        }

        private void check_Fld_1_Mid_CheckedChanged(object sender, EventArgs e)
        {
            text_Fld_1_Mid.Properties.ReadOnly = !check_Fld_1_Mid.Checked;
            // The middle option has two boxes, start and length, and both follow the same check.
            text_Fld_1_MidLen.Properties.ReadOnly = !check_Fld_1_Mid.Checked;
        }

        private void check_Fld_1_Right_CheckedChanged(object sender, EventArgs e)
        {
            text_Fld_1_Right.Properties.ReadOnly = !check_Fld_1_Right.Checked;
        }

        /// <summary>
        /// 检查符合条件的记录是否为空
        /// </summary>
        /// <param name="mapLayer"></param>
        /// <param name="filterSql"></param>
        /// <returns></returns>
        private bool CheckIsHasRecords(MapLayer mapLayer, string filterSql)
        {
            // Returns true only when the layer is an SFeatureCls and at least one record passes
            // filterSql. Each failure shows its own message, except a null layer or
            // non-SFeatureCls data, which fail silently.
            if (mapLayer == null)
            {
                return false;
            }
            SFeatureCls svecCls = mapLayer.GetData() as MapGIS.GeoDataBase.SFeatureCls;
            if (svecCls == null)
            {
                return false;
            }

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.UPDATE | SetCursorType.SELECT;
            queryDef.Filter = filterSql;
            RecordSet pRecordSet = svecCls.Select(queryDef);
            // A null record set is read as a filter error.
            if (pRecordSet == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前过滤条件设置有误!");
                return false;
            }
            pRecordSet.MoveFirst();
            // With an empty record set, an empty filter means the layer itself has no data;
            // otherwise no record matches the filter.
            if (pRecordSet.IsEOF)
            {
                if (string.IsNullOrEmpty(filterSql))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("当前图层数据为空!");
                    return false;
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("当前没有满足过滤条件的记录!");
                    return false;
                }
            }
            // The query definition is disposed only on this success path.
            queryDef.Dispose();
            return true;
        }
    }
}
