/*
 * Keeps the attribute grid of one land parcel record consistent with a set of per-code rules. When
 * the grid gets new data or a cell is being edited, it finds the rule item whose value list holds
 * the layer's key value and applies that item to the name–value table behind the grid. Applying an
 * item sets per-field defaults, allowed value lists in dicCmbSel, and null/fill rules through
 * SetFldNullTypeTemp. A change of the key field resets every configured field and then replays
 * each related field, whose dependents are recomputed from where-rules. A nested table keyed by
 * region code and "slope-type" supplies the deduction coefficient, from which ModifyAreaAtt,
 * ModifyOnGDLXChange and SetTfInfo derive deducted and net areas. Every read and write goes
 * through the 属性值 column of entityObj.m_dt, one row per field, found with GetRowHandleByName, and
 * m_attCodeItem carries the active rule item from one event to the next.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GISControl;
using MapGIS.MapEditor.Plugin;
using MapGIS.PluginEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 地籍测绘的各个控件之间绑定事件。
    /// </summary>
    public class UCAttCtrl_DLTB : EntityProUserCtrl
    {
        /// <summary>
        /// Maps a region code to a second table, which maps a "slope level-farmland type" key such
        /// as "2-T" to a coefficient. Region codes are looked up as 12, 9 or 6 character prefixes.
        /// The constructor replaces a null result with an empty dictionary, so the `.Count` checks
        /// below never meet null.
        /// </summary>
        private Dictionary<string, Dictionary<string, float>> dicXzq_GdlxTkxs = null;

        /// <summary>
        /// Holds the rule item for the current key value. It is the first entry of
        /// m_attLayer.attCodeItems whose strValuelst contains that value, or null when no entry
        /// does. AttOnChanged returns at once while this is null, so no defaults or rules are
        /// applied until a match is found.
        /// </summary>
        private AttCodeItem m_attCodeItem = null;

        /// <summary>
        /// The base constructor runs first and builds the grid and entityObj. The two handlers are
        /// attached only afterwards, so a data source assigned during base construction does not
        /// reach entityProGridCtrl_DataSourceChanged.
        /// </summary>
        public UCAttCtrl_DLTB(List<LyrParm> parList, bool bJumptoRcd = true, bool bEditable = true,
                           List<long> listOid = null, bool bMod = false, List<string> listMod = null)
                     : base(parList, bJumptoRcd, bEditable, listOid, bMod, listMod)
        {
            // Uses the CellValueChanging event rather than CellValueChanged, so the handler runs
            // while the edit is still pending. At that point e.Value holds the new value and m_dt
            // still holds the old one.
            entityProGridView.CellValueChanging += entityProGridView_CellValueChanging;
            dicXzq_GdlxTkxs = SurveyDictOper.GetDicXZQ_GDLX_TKXS();
            if (dicXzq_GdlxTkxs == null)
            {
                dicXzq_GdlxTkxs = new Dictionary<string, Dictionary<string, float>>();
            }
            entityProGridCtrl.DataSourceChanged += entityProGridCtrl_DataSourceChanged;
        }

        /// <summary>
        /// 初始化管理控件的入口
        /// </summary>
        /// <param name="strTip1">第一级控件之间的属性修改所提示的信息</param>
        /// <param name="strTip2">第一级控件之间的属性修改所提示的信息</param>
        /// <param name="strTip3">第一级控件之间的属性修改所提示的信息</param>
        new public void HideLabelControl(string strTip1 = "", string strTip2 = "", string strTip3 = "")
        {
           // Only forwards the three tips to the base method. Because of the `new` modifier, a
           // call made through an EntityProUserCtrl reference goes straight to the base version
           // and skips this one.
           base.HideLabelControl(strTip1, strTip2, strTip3);
        }

        //当数据源发生改变的时候触发
        private void entityProGridCtrl_DataSourceChanged(object sender, EventArgs e)
        {
            // Runs each time the grid gets new data. It refreshes three read-only name rows from
            // their code rows and picks the rule item for the 地类编码 value. The 地类编码, 种植属性代码 and
            // 图斑细化代码 rows are indexed without a handle check, so they must exist in every table
            // shown.
            int iRow = entityObj.GetRowHandleByName("地类编码");
            string strDLBM = entityObj.m_dt.Rows[iRow]["属性值"].ToString();
            AttCodeItem attCodeItemTemp = null;
            // Everything inside needs m_attLayer. Without it the name rows are left as they are,
            // attCodeItemTemp stays null, and the rule pass further down is skipped.
            if (strDLBM != null && entityObj.m_attLayer != null)
            {
                FldInfo fldInfo = entityObj.GetRowFldInfo(iRow);
                //设置地类名称（只读）的值
                if (fldInfo != null && fldInfo.cmbInfo != null)
                {
                    // The name comes from the field's combo lookup. When the lookup gives a blank
                    // name, the 地类名称 row keeps its old text instead of being cleared.
                    string strMC = fldInfo.cmbInfo.GetNameByCode(strDLBM);
                    if (!string.IsNullOrWhiteSpace(strMC))
                    {
                        int iRow2 = entityObj.GetRowHandleByName("地类名称");
                        if (iRow2 >= 0)
                        {
                            entityObj.m_dt.Rows[iRow2]["属性值"] = strMC;
                        }
                    }
                }
                //设置种植属性名称（只读）的值
                iRow = entityObj.GetRowHandleByName("种植属性代码");
                string strZZSXDM = entityObj.m_dt.Rows[iRow]["属性值"].ToString();
                if (!string.IsNullOrWhiteSpace(strZZSXDM))
                {
                    fldInfo = entityObj.GetRowFldInfo(iRow);
                    if (fldInfo != null && fldInfo.cmbInfo != null)
                    {
                        string strMC = fldInfo.cmbInfo.GetNameByCode(strZZSXDM);
                        if (!string.IsNullOrWhiteSpace(strMC))
                        {
                            int iRow2 = entityObj.GetRowHandleByName("种植属性名称");
                            if (iRow2 >= 0)
                            {
                                entityObj.m_dt.Rows[iRow2]["属性值"] = strMC;
                            }
                        }
                    }
                }
                //设置图斑细化名称（只读）的值
                iRow = entityObj.GetRowHandleByName("图斑细化代码");
                string strXHDM = entityObj.m_dt.Rows[iRow]["属性值"].ToString();
                if (!string.IsNullOrWhiteSpace(strXHDM))
                {
                    fldInfo = entityObj.GetRowFldInfo(iRow);
                    if (fldInfo != null && fldInfo.cmbInfo != null)
                    {
                        string strMC = fldInfo.cmbInfo.GetNameByCode(strXHDM);
                        if (!string.IsNullOrWhiteSpace(strMC))
                        {
                            int iRow2 = entityObj.GetRowHandleByName("图斑细化名称");
                            if (iRow2 >= 0)
                            {
                                entityObj.m_dt.Rows[iRow2]["属性值"] = strMC;
                            }
                        }
                    }
                }
                // The first rule item whose value list contains the code wins, and later matches
                // are ignored. An empty code takes part in the search like any other value.
                List<AttCodeItem> ats = entityObj.m_attLayer.attCodeItems.Where(x => x.strValuelst.Contains(strDLBM)).ToList();
                if (ats != null && ats.Count > 0)
                {
                    attCodeItemTemp = ats[0];
                }
                else
                {
                    attCodeItemTemp = null;
                }
            }

            // The rules applied here come from the item held before this refresh, which gives an
            // empty dictionary on first load. The new item is stored only after that. When a new
            // item was found, AttOnChanged runs its key branch, rebuilds the rules from the new
            // item and applies them again, so that result is the one left in force.
            Dictionary<string, EnumProNullType> dicFlds = GetProNumEditType(m_attCodeItem);
            SetFldNullTypeTemp(dicFlds);
            m_attCodeItem = attCodeItemTemp;
            if (m_attCodeItem != null && entityObj != null && entityObj.m_attLayer != null)
            {
                // The key field name is paired with the 地类编码 value. This starts the full reset
                // path in AttOnChanged, followed by the cascade over related fields.
                AttOnChanged(entityObj.m_attLayer.strKey, strDLBM);
            }

            //修改图斑地类面积
            ModifyAreaAtt();
        }

        //当grid控件发生改变的时候发生的事件
        private void entityProGridView_CellValueChanging(object sender,CellValueChangedEventArgs e)
        {
            // Because this runs before the edit is committed, the field's new value is taken from
            // e.Value and passed on explicitly. Reading m_dt for the edited row would still give
            // the old value.
            if (sender == null || e == null) return;
   
            // The field name and FldInfo are read from the focused row. The old value of 权属性质 is
            // read further down through e.RowHandle instead.
            string strFldName =entityObj.m_dt.Rows[entityProGridView.FocusedRowHandle]["属性字段名"].ToString();

            FldInfo fldInfo = entityObj.GetRowFldInfo(entityProGridView.FocusedRowHandle);
            if (fldInfo == null) return;
            //针对“编辑下拉框”类型做检查，判断该类型是否为中文|代码
            if (fldInfo.m_EditType == EnumEditType.CMB_EDIT_TYPE || fldInfo.m_EditType == EnumEditType.CMB_TYPE)
            {
                if (e.Value != null)
                {
                    // A combo value that contains '|' stops the handler for every field except
                    // 权属性质. For example, picking "A1|X" on another combo column runs no rules and
                    // no area update.
                    if (e.Value.ToString().Contains('|'))
                    {
                        if (strFldName != "权属性质")
                        {
                            return;
                        }
                    }
                }
            }
            string strFldValChanged = "";
            //通过属性控件修改（例如：权属性质）
            if (entityObj.m_attLayer != null)
            {
                // Runs when the key field itself is edited, or a field whose strRelateFld is the
                // key. A direct edit uses the raw value. The companion field converts the shown
                // name to its code and renames strFldName to the key, so the key path of
                // AttOnChanged runs further down.
                if (fldInfo.strFldName == entityObj.m_attLayer.strKey || fldInfo.strRelateFld == entityObj.m_attLayer.strKey)
                {
                    if (fldInfo.strFldName == entityObj.m_attLayer.strKey)
                    {
                        strFldValChanged = e.Value.ToString();
                    }
                    else
                    {
                        strFldName = entityObj.m_attLayer.strKey;
                        strFldValChanged = fldInfo.cmbInfo.GetCodeByName(e.Value.ToString());
                    }

                    // Each key change unticks the 选择 column on every row, when the table has that
                    // column.
                    if (entityObj.m_dt.Columns.Contains("选择"))
                    {
                        for (int i = 0; i < entityObj.m_dt.Rows.Count; i++)
                        {
                            entityObj.m_dt.Rows[i]["选择"] = false;
                        }
                    }

                    // Picks the rule item for the new key value the same way the data-source
                    // handler does. When nothing matches, m_attCodeItem becomes null and the
                    // AttOnChanged calls below do nothing.
                    List<AttCodeItem> ats = entityObj.m_attLayer.attCodeItems.Where(x => x.strValuelst.Contains(strFldValChanged)).ToList();
                    if (ats != null && ats.Count > 0)
                    {
                        m_attCodeItem = ats[0];
                    }
                    else
                    {
                        m_attCodeItem = null;
                    }
                }
            }

            if (strFldName == "权属性质")
            {
                //修改前
                string strOld = entityObj.m_dt.Rows[e.RowHandle]["属性值"].ToString();
                // 修改后
                string strNew = e.Value.ToString();
                if (!string.IsNullOrWhiteSpace(strOld))
                {
                    // Shows the notice only when the old value starts with "1" or "2" and the new
                    // one starts with neither. For example "10" to "30" shows it, while "10" to
                    // "20" or "" to "30" does not. The edit goes ahead either way.
                    if (strOld.StartsWith("1") || strOld.StartsWith("2"))
                    {
                        if (!string.IsNullOrWhiteSpace(strOld))
                        {
                            if (!strNew.StartsWith("1") && !strNew.StartsWith("2"))
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show("权属性质将从国有变为集体!");
                            }
                        }
                    }
                }

                // Passes 权属性质 with its raw new value. The rule item was re-selected above only
                // when 权属性质 is the key or is tied to it.
                if (m_attCodeItem != null)
                {
                    AttOnChanged(strFldName, strNew);
                }
            }
            else // 通过非属性列修改，有编码的,先判断是否是编辑下拉框（编辑框没有编码）
            {
                //通过属性控件修改（例如：权属性质）
                //例如：将“开发园地”改为“果园”，顺序控制关系会用到上述的if条件。
                //1)strFldName == m_attLayer.strKey ：意味着修改了地类编码,需要重新控制修改的地类编码对应的属性。
                //strFldValChanged等于修改后的地类编码。
                //2)fldInfo.strRelateFld == m_attLayer.strKey ：增加判断条件是防止在修改某个属性值后，由于顺序控制自动给地类编码赋值，
                //而触发严格控制中地类编码对应的属性值进行修正（修正后会再修改编码进而死循环）。

                if (e.Value != null && !string.IsNullOrWhiteSpace(e.Value.ToString()))
                {
                    // A null or blank e.Value leaves strFldValChanged as it was: "" unless the key
                    // block filled it. For a NAME-type combo the rules run on the related code
                    // field, so picking name X on a name column sends strRelateFld with X's code
                    // to AttOnChanged.
                    if (fldInfo.m_EditType == EnumEditType.CMB_EDIT_TYPE || fldInfo.m_EditType == EnumEditType.CMB_TYPE)
                    {
                        if (fldInfo.m_CmbType == EnumCodeOrName.NAME)
                        {
                            strFldName = fldInfo.strRelateFld;
                            strFldValChanged = fldInfo.cmbInfo.GetCodeByName(e.Value.ToString());
                        }
                        else
                        {
                            strFldValChanged = e.Value.ToString();
                        }
                    }
                    else
                    {
                        strFldValChanged = e.Value.ToString();
                    }
                }
                //属性联动
                if (m_attCodeItem != null)
                {
                    // Sends the field and its new value through the rule pass. For the key field
                    // this is the full reset, and for any other field it recomputes that field's
                    // dependents.
                    AttOnChanged(strFldName, strFldValChanged);
                }

                //修改图斑地类面积
                if (strFldName == "图斑面积" || strFldName == "扣除地类面积")
                {
                    // The area edit is written into m_dt at once because the grid has not
                    // committed it yet. Without this, ModifyAreaAtt would compute from the old
                    // area. A null value is stored as DBNull.
                    entityObj.m_dt.Rows[e.RowHandle]["属性值"] = e.Value ?? DBNull.Value;
                }
                // Recomputes the net area after every edit that reaches this branch, not only
                // after edits to the two area fields.
                ModifyAreaAtt();
            }
        }

        /// <summary>
        /// Applies the active rule item after field strFldName takes the value strCurValue. For the
        /// key field it resets configured fields, rebuilds dicCmbSel and the null/fill rules, fills
        /// 线状地物宽度 and then replays each related field. For any other field it updates the
        /// coefficient for 座落单位代码 and recomputes every field whose strRelateFlds name the changed
        /// field. Both paths end by applying dicFlds through SetFldNullTypeTemp.
        /// </summary>
        public void AttOnChanged(string strFldName, string strCurValue)
        {
            if (m_attCodeItem == null || this.entityObj.m_attLayer == null
                || string.IsNullOrWhiteSpace(strFldName)) return;
            // A null value is treated as "", so it can be stored in dicFldVals and joined into the
            // condition key without special cases.
            if (strCurValue == null)
            {
                strCurValue = "";
            }
            Dictionary<string, EnumProNullType> dicFlds = null;
            // dicCmbSel maps a field name to its currently allowed values. The key path clears and
            // rebuilds it, while the dependent path replaces single entries.
            if (dicCmbSel == null)
            {
                dicCmbSel = new Dictionary<string, List<string>>();
            }

            //修改地类编码--控制对应的属性
            if (strFldName == entityObj.m_attLayer.strKey)
            {
                //清空下拉选择字段和列表（领取与使用的列表）
                dicCmbSel.Clear();
                //动态控制属性字段是否可编辑状态及必须空或必填状态
                dicFlds = GetProNumEditType(m_attCodeItem);
                if (dicFlds == null)
                {
                    dicFlds = new Dictionary<string, EnumProNullType>();
                }
                if (m_attCodeItem.fldNameCfgs != null && m_attCodeItem.fldNameCfgs.Count > 0)
                {
                    #region 针对属性不可编辑的进行默认值设置
                    // Pass 1 covers non-editable fields. Each is overwritten with its configured
                    // default even when it already has a value, so a key change always resets
                    // them.
                    List<AttFldNameCfg> fevs = m_attCodeItem.fldNameCfgs.Where(x => !x.editable).ToList();
                    if (fevs != null)
                    {
                        foreach (AttFldNameCfg fev in fevs)
                        {
                            //字段名
                            string name = fev.name;
                            //当编码对应的字段名为空则退出
                            if (string.IsNullOrWhiteSpace(name)) continue;
                            string def = fev.strDefVal;
                            int rowHandle = entityObj.GetRowHandleByName(name);
                            if (rowHandle >= 0)
                            {
                                entityObj.m_dt.Rows[rowHandle]["属性值"] = def;
                            }
                        }
                    }
                    #endregion

                    //针对属性可编辑，且有可选列表设置合理的值
                    List<AttFldNameCfg> faas = AttControlCfgParser.GetAreaValuesFldlst(m_attCodeItem);
                    if (faas != null && faas.Count > 0)
                    {
                        foreach (AttFldNameCfg faa in faas)
                        {
                            int rowHandle = entityObj.GetRowHandleByName(faa.name);
                            //当编码对应的字段名为空或不存在或可选值为空则退出
                            if (rowHandle < 0 || faa.strVallst == null || faa.strVallst.Count == 0) continue;

                            bool bFldVal = false;
                            FldInfo fldInfo = null;
                            string faasValue = null;
                            object obj = entityObj.m_dt.Rows[rowHandle]["属性值"];
                            if (obj != null)
                            {
                                faasValue = obj.ToString();
                                //说明：--1)当原来的属性字段值是"编辑框"就不修正要修改的字段值
                                //       --2)当原来的属性字段值是"编辑下拉框"则需要修改要修改的字段值
                                fldInfo = entityObj.GetRowFldInfo(rowHandle);
                                if (fldInfo != null)
                                {
                                    bFldVal = true;
                                    // For a two-part combo value, strSetValueTye picks the part to
                                    // compare: "0" takes the text before '|', and "1" takes the
                                    // text after it. For example "A1|X" compares as "A1" or as
                                    // "X". Any other setting compares the whole string.
                                    if (fldInfo.m_EditType == EnumEditType.CMB_EDIT_TYPE || fldInfo.m_EditType == EnumEditType.CMB_TYPE)
                                    {
                                        if (faasValue.Contains('|'))
                                        {
                                            if (fldInfo.strSetValueTye == "0")
                                            {
                                                faasValue = faasValue.Substring(0, faasValue.IndexOf('|'));
                                            }
                                            else if (fldInfo.strSetValueTye == "1")
                                            {
                                                faasValue = faasValue.Substring(faasValue.IndexOf('|') + 1);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                faasValue = "";
                            }

                            //记录所有的可选列表的选择值,为严格控制下拉选择做过滤
                            if (dicCmbSel.ContainsKey(faa.name))
                            {
                                dicCmbSel.Remove(faa.name);
                            }
                            dicCmbSel.Add(faa.name, faa.strVallst);

                            //如果原值在可选列表中或 原值等于默认值则退出;
                            if (faa.strVallst.Contains(faasValue) || faasValue == faa.strDefVal)
                            {
                                continue;
                            }

                            string strDef = faa.strDefVal;
                            if (!string.IsNullOrWhiteSpace(strDef))
                            {
                                //需求如果要修改的属性字段是 编辑下拉框，需要区分存储"编码|中文"还是"中文|编码”
                                if (bFldVal && fldInfo != null && fldInfo != null && fldInfo.m_CmbType == EnumCodeOrName.ALL)
                                {
                                    if (fldInfo.strSetValueTye == "0")
                                    {
                                        string mc = fldInfo.cmbInfo.GetNameByCode(strDef);
                                        if (!string.IsNullOrWhiteSpace(mc))
                                        {
                                            strDef = strDef + "|" + mc;
                                        }
                                    }
                                    else if (fldInfo.strSetValueTye == "1")
                                    {
                                        string bm = fldInfo.cmbInfo.GetCodeByName(strDef);
                                        if (!string.IsNullOrWhiteSpace(bm))
                                        {
                                            strDef = bm + "|" + strDef;
                                        }
                                    }
                                }
                            }
                            // The write also happens when the default is blank, which clears a
                            // value that is outside the allowed list.
                            entityObj.m_dt.Rows[rowHandle]["属性值"] = strDef;
                        }
                    }

                    // Pass 3 covers editable fields with no option list but with a default. These
                    // are filled only when the current value, after the same code/name split, is
                    // empty, so text typed by the user survives a key change.
                    List<AttFldNameCfg> fas = m_attCodeItem.fldNameCfgs.Where(x => x.editable && (x.strVallst == null || x.strVallst.Count == 0) && !string.IsNullOrWhiteSpace(x.strDefVal)).ToList();
                    if (fas != null && fas.Count > 0)
                    {
                        foreach (AttFldNameCfg fa in fas)
                        {
                            int rowHandle = entityObj.GetRowHandleByName(fa.name);
                            //当编码对应的字段名为空则退出
                            if (rowHandle < 0) continue;

                            bool bFldVal = false;
                            FldInfo fldInfo = null;
                            string faValue = null;
                            object obj = entityObj.m_dt.Rows[rowHandle]["属性值"];
                            if (obj != null)
                            {
                                faValue = obj.ToString();
                                fldInfo = entityObj.GetRowFldInfo(rowHandle);
                                if (fldInfo != null)
                                {
                                    bFldVal = true;
                                    if (fldInfo.m_EditType == EnumEditType.CMB_EDIT_TYPE || fldInfo.m_EditType == EnumEditType.CMB_TYPE)
                                    {
                                        if (faValue.Contains('|'))
                                        {
                                            if (fldInfo.strSetValueTye == "0")
                                            {
                                                faValue = faValue.Substring(0, faValue.IndexOf('|'));
                                            }
                                            else if (fldInfo.strSetValueTye == "1")
                                            {
                                                faValue = faValue.Substring(faValue.IndexOf('|') + 1);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                faValue = "";
                            }
                            //如果原值不为空，就退出；
                            if (faValue != "") continue;

                            if (!string.IsNullOrWhiteSpace(fa.strDefVal))
                            {
                                string def = fa.strDefVal;
                                if (!string.IsNullOrWhiteSpace(def))
                                {
                                    if (bFldVal && fldInfo != null && fldInfo != null && fldInfo.m_CmbType == EnumCodeOrName.ALL)
                                    {
                                        if (fldInfo.strSetValueTye == "0")
                                        {
                                            string mc = fldInfo.cmbInfo.GetNameByCode(def);
                                            if (!string.IsNullOrWhiteSpace(mc))
                                            {
                                                def = def + "|" + mc;
                                            }
                                        }
                                        else if (fldInfo.strSetValueTye == "1")
                                        {
                                            string bm = fldInfo.cmbInfo.GetCodeByName(def);
                                            if (!string.IsNullOrWhiteSpace(bm))
                                            {
                                                def = bm + "|" + def;
                                            }
                                        }
                                    }
                                }
                                entityObj.m_dt.Rows[rowHandle]["属性值"] = def;
                            }
                        }
                    }




                    //图斑地类面积由“地类图斑面积”和“扣除地类面积”计算得到
                    //第二次修改地类编码时需要修改图斑三区属性信息
                    if (!dicFlds.ContainsKey("线状地物宽度") || dicFlds["线状地物宽度"] != EnumProNullType.MUST_NULL)
                    {
                        int rowHandle1 = entityObj.GetRowHandleByName("线状地物宽度");
                        if (rowHandle1 >= 0)
                        {
                            double lineWidth = 0.0;
                            object obj1 = entityObj.m_dt.Rows[rowHandle1]["属性值"];
                            if (obj1 != null)
                            {
                                // A failed parse leaves 0 and a negative width is clamped to 0, so
                                // either case leads to the geometry computation below.
                                double.TryParse(obj1.ToString(), out lineWidth);
                                if (lineWidth < 0)
                                    lineWidth = 0;
                            }
                            if (lineWidth == 0)
                            {
                                string bm = "";
                                int rowHandle2 = entityObj.GetRowHandleByName("地类编码");
                                if (rowHandle2 >= 0)
                                {
                                    object obj2 = entityObj.m_dt.Rows[rowHandle2]["属性值"];
                                    if (obj2 != null)
                                    {
                                        bm = obj2.ToString();
                                    }
                                }
                                // A code starting with "03" leaves the width at 0. A missing 地类编码
                                // row gives "", which does not start with "03", so the width is
                                // still computed from geometry.
                                if (!bm.StartsWith("03"))
                                {
                                    //线状地物宽度为0的图斑按图斑几何计算宽度
                                    double dWidth = 0.0;
                                    long lId = 0;
                                    // The feature id is read from the first row of the table. A
                                    // value that is missing, not a number or below 1 gives width 0
                                    // without calling AttControlTool.GetWidth.
                                    object obj3 = entityObj.m_dt.Rows[0]["属性值"];
                                    if (obj3 == null || !long.TryParse(obj3.ToString(), out lId) || lId < 1)
                                    {
                                        dWidth = 0;
                                    }
                                    else
                                    {
                                        dWidth = AttControlTool.GetWidth(entityObj.m_LyrPam.m_VectCls, lId);
                                    }
                                    entityObj.m_dt.Rows[rowHandle1]["属性值"] = dWidth;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //动态控制属性字段是否可编辑状态及必须空或必填状态
                dicFlds = GetFldNullTypeTemp();
                if (dicFlds == null)
                {
                    dicFlds = new Dictionary<string, EnumProNullType>();
                }
                //要修改"座落单位代码"值
                if (strFldName == "座落单位代码")
                {
                    int iRow = entityObj.GetRowHandleByName("座落单位代码");
                    // The handle must be above 0, so a 座落单位代码 field in row 0 is never handled
                    // here. An empty coefficient table also skips the whole lookup.
                    if (iRow > 0 && dicXzq_GdlxTkxs.Count > 0)
                    {
                        Dictionary<string, float> dic_GDLX_TKXS = null;
                        // The candidate code is the new value with trailing zeros removed, or
                        // AttControlTool.GetXzqCode() used untrimmed when the new value is blank.
                        // Its length sets the level: over 12 is cut to 12, 10–12 is padded to 12,
                        // 7–9 is padded to 9, and 3–6 is padded to 6. Longer prefixes are tried
                        // first. For example "123456780000" becomes "12345678", then "123456780",
                        // then "123456". Codes of 2 characters or fewer match nothing.
                        string xzqCode = strCurValue;
                        if (string.IsNullOrWhiteSpace(xzqCode))
                        {
                            xzqCode = AttControlTool.GetXzqCode();
                        }
                        else
                        {
                            xzqCode = xzqCode.TrimEnd('0');
                        }
                        if (xzqCode.Length > 12)
                        {
                            xzqCode = xzqCode.Substring(0, 12);

                            if (dicXzq_GdlxTkxs.ContainsKey(xzqCode))
                            {
                                dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode];
                            }
                            else if (dicXzq_GdlxTkxs.ContainsKey(xzqCode.Substring(0, 9)))
                            {
                                dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode.Substring(0, 9)];
                            }
                            else if (dicXzq_GdlxTkxs.ContainsKey(xzqCode.Substring(0, 6)))
                            {
                                dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode.Substring(0, 6)];
                            }
                        }
                        else if (xzqCode.Length <= 12 && xzqCode.Length > 9)
                        {
                            xzqCode = xzqCode.PadRight(12, '0');
                            if (dicXzq_GdlxTkxs.ContainsKey(xzqCode))
                            {
                                dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode];
                            }
                            else if (dicXzq_GdlxTkxs.ContainsKey(xzqCode.Substring(0, 9)))
                            {
                                dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode.Substring(0, 9)];
                            }
                            else if (dicXzq_GdlxTkxs.ContainsKey(xzqCode.Substring(0, 6)))
                            {
                                dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode.Substring(0, 6)];
                            }
                        }
                        else if (xzqCode.Length <= 9 && xzqCode.Length > 6)
                        {
                            xzqCode = xzqCode.PadRight(9, '0');
                            if (dicXzq_GdlxTkxs.ContainsKey(xzqCode))
                            {
                                dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode];
                            }
                            else if (dicXzq_GdlxTkxs.ContainsKey(xzqCode.Substring(0, 6)))
                            {
                                dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode.Substring(0, 6)];
                            }
                        }
                        else if (xzqCode.Length <= 6 && xzqCode.Length > 2)
                        {
                            xzqCode = xzqCode.PadRight(6, '0');
                            if (dicXzq_GdlxTkxs.ContainsKey(xzqCode))
                            {
                                dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode];
                            }
                        }

                        // The key is "level-TYPE" with the type upper-cased, so slope "2" and type
                        // "t" give "2-T". A missing key writes "0". The coefficient is stored as
                        // its string form.
                        if (dic_GDLX_TKXS != null && dic_GDLX_TKXS.Count > 0)
                        {
                            int rowHandle11 = entityObj.GetRowHandleByName("耕地坡度级别");
                            string pdjb = rowHandle11 >= 0 ? entityObj.m_dt.Rows[rowHandle11]["属性值"].ToString() : "";
                            int rowHandle12 = entityObj.GetRowHandleByName("耕地类型");
                            string gdlx = rowHandle12 >= 0 ? entityObj.m_dt.Rows[rowHandle12]["属性值"].ToString() : "";

                            string pdAndLx = string.Format("{0}-{1}", pdjb, gdlx.ToUpper());

                            string xs = "";

                            if (dic_GDLX_TKXS.ContainsKey(pdAndLx))
                            {
                                xs = dic_GDLX_TKXS[pdAndLx].ToString();
                            }
                            else
                            {
                                xs = "0";
                            }

                            int rowHandle2 = entityObj.GetRowHandleByName("扣除地类系数");
                            if (rowHandle2 >= 0)
                                entityObj.m_dt.Rows[rowHandle2]["属性值"] = xs;
                        }
                    }

                }

                // Dependents are the config fields that list strFldName in strRelateFlds. Each is
                // recomputed in config order, and fields without a row are skipped.
                if (m_attCodeItem.fldNameCfgs != null && m_attCodeItem.fldNameCfgs.Count > 0)
                {
                    List<AttFldNameCfg> fs = m_attCodeItem.fldNameCfgs.Where(x => x.strRelateFlds != null && x.strRelateFlds.Contains(strFldName)).ToList();
                    if (fs != null && fs.Count > 0)
                    {
                        string def = "";
                        List<string> vals = null;
                        bool blEditable = false;
                        foreach (AttFldNameCfg f in fs)
                        {
                            if (string.IsNullOrWhiteSpace(f.name)) continue;
                            string name = f.name;
                            int rowHandle = entityObj.GetRowHandleByName(name);
                            if (rowHandle < 0) continue;

                            //记录当前的值
                            string val = entityObj.m_dt.Rows[rowHandle]["属性值"].ToString();
                            if (val == null)
                            {
                                val = "";
                            }
                            def = val;
                            vals = null;

                            string condition = "";

                            List<string> conditionFldList = f.strRelateFlds;

                            Dictionary<string, object> dicFldVals = new Dictionary<string, object>();
                            AttWhere whereTemp = null;

                            if (conditionFldList == null || conditionFldList.Count == 0)
                            {
                                whereTemp = null;
                            }
                            else
                            {
                                // Collects each related field present in the table. The changed
                                // field uses strCurValue because the table still holds its old
                                // value, and the others use the table. Values are joined in list
                                // order with '-': "2" and "T" give "-2-T", which becomes "2-T"
                                // after trimming. Missing rows shorten the key.
                                foreach (string srcR in conditionFldList)
                                {
                                    int rHand = entityObj.GetRowHandleByName(srcR);
                                    if (rHand < 0)
                                    {
                                        continue;
                                    }
                                    //修改哪个属性字段
                                    string srcVal = "";
                                    if (srcR == strFldName)
                                    {
                                        srcVal = strCurValue;
                                    }
                                    else
                                    {
                                        srcVal = entityObj.m_dt.Rows[rHand]["属性值"].ToString();
                                    }
                                    if (dicFldVals.ContainsKey(srcR))
                                    {
                                        dicFldVals.Remove(srcR);
                                    }
                                    if (srcVal == null)
                                    {
                                        srcVal = "";
                                    }
                                    condition = condition + "-" + srcVal;
                                    dicFldVals.Add(srcR, srcVal);
                                }

                                // AttWhereQuery chooses the where rule that fits these values. A
                                // null result means no rule matched and leads to the else branch
                                // further down.
                                whereTemp = AttWhereQuery.GetCorrentWhere(f.wheres, dicFldVals);
                            }
                            if (condition == null)
                            {
                                condition = "";
                            }
                            else
                            {
                                // Trim('-') trims both ends, so an empty last value also loses its
                                // dash. For example "2" followed by "" gives "2-", which becomes
                                // "2".
                                condition = condition.Trim('-');
                            }
                            // The field's previous allowed list is dropped. It is added back only
                            // if the matched where rule carries values, so a field with no match
                            // loses its list filter.
                            if (dicCmbSel.ContainsKey(name))
                            {
                                dicCmbSel.Remove(name);
                            }
                            #region   //通过where条件获取默认值和可选值
                            if (whereTemp != null)
                            {
                                // A matched rule supplies the default and the editability.
                                // blEditable is set only here and is read only inside this block.
                                def = whereTemp.defVal;
                                blEditable = whereTemp.editable;
                                //修改扣除地类编号时级联计算扣除地类系数
                                if (name == "扣除地类系数")
                                {
                                    // For 扣除地类系数 with a non-empty condition, the coefficient comes
                                    // from the region table keyed by the condition. Unlike the
                                    // 座落单位代码 path, the type is not upper-cased here. If the region
                                    // row or table is missing, or the region is not found, def
                                    // stays the rule's default.
                                    if (condition != "")
                                    {
                                        int rowHandle1 = entityObj.GetRowHandleByName("座落单位代码");

                                        if (rowHandle1 > 0 && dicXzq_GdlxTkxs.Count > 0)
                                        {
                                            Dictionary<string, float> dic_GDLX_TKXS = null;
                                            // Takes the stored 座落单位代码 value, not strCurValue, and
                                            // then runs the same length ladder as the 座落单位代码
                                            // branch above.
                                            string xzqCode = entityObj.m_dt.Rows[rowHandle1]["属性值"].ToString();
                                            if (string.IsNullOrWhiteSpace(xzqCode))
                                            {
                                                xzqCode = AttControlTool.GetXzqCode();
                                            }
                                            else
                                            {
                                                xzqCode = xzqCode.TrimEnd('0');
                                            }
                                            if (xzqCode.Length > 12)
                                            {
                                                xzqCode = xzqCode.Substring(0, 12);

                                                if (dicXzq_GdlxTkxs.ContainsKey(xzqCode))
                                                {
                                                    dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode];
                                                }
                                                else if (dicXzq_GdlxTkxs.ContainsKey(xzqCode.Substring(0, 9)))
                                                {
                                                    dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode.Substring(0, 9)];
                                                }
                                                else if (dicXzq_GdlxTkxs.ContainsKey(xzqCode.Substring(0, 6)))
                                                {
                                                    dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode.Substring(0, 6)];
                                                }
                                            }
                                            else if (xzqCode.Length <= 12 && xzqCode.Length > 9)
                                            {
                                                xzqCode = xzqCode.PadRight(12, '0');
                                                if (dicXzq_GdlxTkxs.ContainsKey(xzqCode))
                                                {
                                                    dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode];
                                                }
                                                else if (dicXzq_GdlxTkxs.ContainsKey(xzqCode.Substring(0, 9)))
                                                {
                                                    dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode.Substring(0, 9)];
                                                }
                                                else if (dicXzq_GdlxTkxs.ContainsKey(xzqCode.Substring(0, 6)))
                                                {
                                                    dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode.Substring(0, 6)];
                                                }
                                            }
                                            else if (xzqCode.Length <= 9 && xzqCode.Length > 6)
                                            {
                                                xzqCode = xzqCode.PadRight(9, '0');
                                                if (dicXzq_GdlxTkxs.ContainsKey(xzqCode))
                                                {
                                                    dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode];
                                                }
                                                else if (dicXzq_GdlxTkxs.ContainsKey(xzqCode.Substring(0, 6)))
                                                {
                                                    dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode.Substring(0, 6)];
                                                }
                                            }
                                            else if (xzqCode.Length <= 6 && xzqCode.Length > 2)
                                            {
                                                xzqCode = xzqCode.PadRight(6, '0');
                                                if (dicXzq_GdlxTkxs.ContainsKey(xzqCode))
                                                {
                                                    dic_GDLX_TKXS = dicXzq_GdlxTkxs[xzqCode];
                                                }
                                            }

                                            if (dic_GDLX_TKXS != null && dic_GDLX_TKXS.Count > 0)
                                            {
                                                if (dic_GDLX_TKXS.ContainsKey(condition))
                                                {
                                                    def = dic_GDLX_TKXS[condition].ToString();
                                                }
                                                else
                                                {
                                                    // When the condition has no coefficient and 耕地坡度级别
                                                    // is among the related values with "2" to "5", the
                                                    // current value is kept if it parses to 0 or more
                                                    // and below 1. For example "0.15" stays, while "1.2"
                                                    // becomes "0". Any other case gives "0".
                                                    if (dicFldVals != null && dicFldVals.ContainsKey("耕地坡度级别"))
                                                    {
                                                        string sg = dicFldVals["耕地坡度级别"].ToString();
                                                        if ((sg == "2" || sg == "3" || sg == "4") || sg == "5")
                                                        {
                                                            float iVal = 0;
                                                            // A failed parse leaves 0, which is inside the
                                                            // range, so text values end up as "0".
                                                            float.TryParse(val, out iVal);
                                                            if (iVal >= 0 && iVal < 1)
                                                            {
                                                                def = iVal.ToString();
                                                            }
                                                            else
                                                            {
                                                                def = "0";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            def = "0";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        def = "0";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An empty condition, meaning no related rows were found,
                                        // uses the same slope-level fallback without any region
                                        // lookup.
                                        if (dicFldVals != null && dicFldVals.ContainsKey("耕地坡度级别"))
                                        {
                                            string sg = dicFldVals["耕地坡度级别"].ToString();
                                            if ((sg == "2" || sg == "3" || sg == "4") || sg == "5")
                                            {
                                                float iVal = 0;
                                                float.TryParse(val, out iVal);
                                                if (iVal >= 0 && iVal < 1)
                                                {
                                                    def = iVal.ToString();
                                                }
                                                else
                                                {
                                                    def = "0";
                                                }
                                            }
                                            else
                                            {
                                                def = "0";
                                            }
                                        }
                                        else
                                        {
                                            def = "0";
                                        }
                                    }
                                    // A blank coefficient default is stored as "0", never as empty
                                    // text.
                                    if (string.IsNullOrWhiteSpace(def))
                                    {
                                        def = "0";
                                    }
                                }

                                //移除属性字段的空类型
                                if (dicFlds.ContainsKey(name))
                                {
                                    dicFlds.Remove(name);
                                }
                                vals = whereTemp.strValuelst;
                                if (vals != null && vals.Count > 0)
                                {
                                    dicCmbSel.Add(name, vals);
                                }

                                // A non-editable rule gives MUST_NULL. An editable rule whose list
                                // is non-empty and lacks "" gives MUST_FILL, as with ["1","2"].
                                // Otherwise no entry is added, as with ["","1"] or no list, so the
                                // field has no null rule.
                                if (!blEditable)
                                {
                                    dicFlds.Add(name, EnumProNullType.MUST_NULL);
                                }
                                else
                                {
                                    if (vals != null && vals.Count > 0 && !vals.Contains(""))
                                    {
                                        dicFlds.Add(name, EnumProNullType.MUST_FILL);
                                    }
                                }
                            }
                            #endregion
                            //根据空间关系来产生默认值(原型：由县疆域、市疆域、州疆域确定 飞入地标识原型：以图斑形成时空间关系（不含距离关系）可判断出区位关系。值包括:1县境内2市境内（含县级市）3州境内（含县级州）对多地空间关系可累加计算）
                            else
                            {
                                // With no matching where, only 飞入地标识 gets a computed default. Any
                                // other field keeps its current value as def.
                                if (name == "飞入地标识")
                                {
                                    // GetFrdbs receives the related-field values collected above,
                                    // including strCurValue for the changed field.
                                    def = AttControlTool.GetFrdbs(dicFldVals);
                                }
                            }

                            //空值重新赋值
                            if (def == null)
                            {
                                def = "";
                            }

                            // vals is empty for this pass when no where matched.
                            // The write is skipped when the value is allowed or already equal to
                            // def.
                            if ((vals != null && vals.Contains(val)) || def == val)
                            {
                                continue;
                            }
                            // The recomputed value goes straight into m_dt. It is not sent back
                            // through AttOnChanged from here.
                            entityObj.m_dt.Rows[rowHandle]["属性值"] = def;
                        }
                    }
                }
            }
            //属性字段的空类型规则
            SetFldNullTypeTemp(dicFlds);
            //级联控制
            if (strFldName == this.entityObj.m_attLayer.strKey)
            {
                // After a key reset, the distinct related-field names of all configs are gathered
                // in first-seen order. Each is replayed through AttOnChanged with its current
                // table value, so dependent fields are recomputed against the defaults just
                // written. Every replay applies its own rule update.
                if (m_attCodeItem.fldNameCfgs != null && m_attCodeItem.fldNameCfgs.Count > 0)
                {
                    List<string> strLst = new List<string>();
                    List<AttFldNameCfg> fevCfgs = m_attCodeItem.fldNameCfgs.Where(x => x.strRelateFlds != null && x.strRelateFlds.Count > 0).ToList();
                    if (fevCfgs != null)
                    {
                        foreach (AttFldNameCfg fevCfg in fevCfgs)
                        {
                            List<string> fevStrLst = fevCfg.strRelateFlds;
                            if (fevStrLst == null || fevStrLst.Count == 0)
                                continue;
                            foreach (string fevStr in fevStrLst)
                            {
                                if (string.IsNullOrWhiteSpace(fevStr) || strLst.Contains(fevStr))
                                    continue;
                                strLst.Add(fevStr);
                            }
                        }
                    }
                    //循环级联属性
                    if (strLst != null)
                    {
                        foreach (string fldNameLst in strLst)
                        {
                            int rowHandle = entityObj.GetRowHandleByName(fldNameLst);
                            if (rowHandle < 0)
                                continue;
                            string val = entityObj.m_dt.Rows[rowHandle]["属性值"].ToString();
                            AttOnChanged(fldNameLst, val);
                        }
                    }
                }
            }
        }


        //修改图斑地类面积
        public void ModifyAreaAtt()
        {
            double dDLBSMJ = 0;
            double dKCDLMJ = 0;
            int rowHandle = entityObj.GetRowHandleByName("图斑面积");
            if (rowHandle >= 0)
            {
                try
                {
                    dDLBSMJ = Convert.ToDouble(entityObj.m_dt.Rows[rowHandle]["属性值"]);
                }
                catch
                { }
            }

            //图斑面积为零时，图斑地类面积不修改
            if (dDLBSMJ > 0)
            {
                int iRowHandle1 = entityObj.GetRowHandleByName("扣除地类面积");
                if (iRowHandle1 >= 0)
                {
                    // A missing or unparsable deduction counts as 0, so the net area then equals
                    // the full area.
                    double.TryParse(entityObj.m_dt.Rows[iRowHandle1]["属性值"].ToString(), out dKCDLMJ);
                }
                // Math.Round uses banker's rounding for midpoints. For example 1000.456 minus
                // 120.1 is 880.356, which becomes 880.36.
                double dTBDLMJ = Math.Round(dDLBSMJ - dKCDLMJ, 2);

                int iRowHandle2 = entityObj.GetRowHandleByName("图斑地类面积");
                if (iRowHandle2 >= 0)
                {
                    entityObj.m_dt.Rows[iRowHandle2]["属性值"] = dTBDLMJ;
                }
            }
        }

        /// <summary>
        /// 当耕地类型属性变更时相应的修正扣除地类系数、扣除地类编码和图斑地类面积属性值
        /// </summary>
        public void ModifyOnGDLXChange()
        {
            //座落单位代码
            int iRow = entityObj.GetRowHandleByName("座落单位代码");
            // The three rows are indexed without a handle check, so 座落单位代码, 耕地类型 and 耕地坡度级别 must
            // exist in the table.
            string strXzqCode = entityObj.m_dt.Rows[iRow]["属性值"].ToString();
            //耕地类型
            int iRow1 = entityObj.GetRowHandleByName("耕地类型");
            string strGDLX = entityObj.m_dt.Rows[iRow1]["属性值"].ToString();
            //坡度级别
            int iRow2 = entityObj.GetRowHandleByName("耕地坡度级别");
            string strPDJB = entityObj.m_dt.Rows[iRow2]["属性值"].ToString();

            // An empty type or slope, or a blank region, returns before anything is written,
            // leaving the coefficient and areas as they were.
            if (string.IsNullOrEmpty(strGDLX) || string.IsNullOrEmpty(strPDJB))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(strXzqCode))
            {
                return;
            }

            Dictionary<string, float> dic_GDLX_TKXS_Temp = null;
            // Uses the same length ladder as AttOnChanged but has no GetXzqCode fallback, since a
            // blank region has already returned.
            strXzqCode = strXzqCode.TrimEnd('0');
            if (strXzqCode.Length > 12)
            {
                strXzqCode = strXzqCode.Substring(0, 12);

                if (dicXzq_GdlxTkxs.ContainsKey(strXzqCode))
                {
                    dic_GDLX_TKXS_Temp = dicXzq_GdlxTkxs[strXzqCode];
                }
                else if (dicXzq_GdlxTkxs.ContainsKey(strXzqCode.Substring(0, 9)))
                {
                    dic_GDLX_TKXS_Temp = dicXzq_GdlxTkxs[strXzqCode.Substring(0, 9)];
                }
                else if (dicXzq_GdlxTkxs.ContainsKey(strXzqCode.Substring(0, 6)))
                {
                    dic_GDLX_TKXS_Temp = dicXzq_GdlxTkxs[strXzqCode.Substring(0, 6)];
                }
            }
            else if (strXzqCode.Length <= 12 && strXzqCode.Length > 9)
            {
                strXzqCode = strXzqCode.PadRight(12, '0');
                if (dicXzq_GdlxTkxs.ContainsKey(strXzqCode))
                {
                    dic_GDLX_TKXS_Temp = dicXzq_GdlxTkxs[strXzqCode];
                }
                else if (dicXzq_GdlxTkxs.ContainsKey(strXzqCode.Substring(0, 9)))
                {
                    dic_GDLX_TKXS_Temp = dicXzq_GdlxTkxs[strXzqCode.Substring(0, 9)];
                }
                else if (dicXzq_GdlxTkxs.ContainsKey(strXzqCode.Substring(0, 6)))
                {
                    dic_GDLX_TKXS_Temp = dicXzq_GdlxTkxs[strXzqCode.Substring(0, 6)];
                }
            }
            else if (strXzqCode.Length <= 9 && strXzqCode.Length > 6)
            {
                strXzqCode = strXzqCode.PadRight(9, '0');
                if (dicXzq_GdlxTkxs.ContainsKey(strXzqCode))
                {
                    dic_GDLX_TKXS_Temp = dicXzq_GdlxTkxs[strXzqCode];
                }
                else if (dicXzq_GdlxTkxs.ContainsKey(strXzqCode.Substring(0, 6)))
                {
                    dic_GDLX_TKXS_Temp = dicXzq_GdlxTkxs[strXzqCode.Substring(0, 6)];
                }
            }
            else if (strXzqCode.Length <= 6 && strXzqCode.Length > 2)
            {
                strXzqCode = strXzqCode.PadRight(6, '0');
                if (dicXzq_GdlxTkxs.ContainsKey(strXzqCode))
                {
                    dic_GDLX_TKXS_Temp = dicXzq_GdlxTkxs[strXzqCode];
                }
            }

            if (dic_GDLX_TKXS_Temp == null || dic_GDLX_TKXS_Temp.Count == 0)
            {
                return;
            }
            float fXS=0.0f;
            // The key has the type upper-cased. When the key is missing, TryGetValue sets fXS to
            // 0, which leads to the clearing branch below.
            dic_GDLX_TKXS_Temp.TryGetValue(string.Format("{0}-{1}", strPDJB, strGDLX.ToUpper()), out fXS);
            int iRow3 = entityObj.GetRowHandleByName("扣除地类系数");
            if (iRow3 >= 0)
                entityObj.m_dt.Rows[iRow3]["属性值"] = fXS;
            if (fXS > 0)
            {
                int iRow4 = entityObj.GetRowHandleByName("扣除地类编码");
                // The handle must be above 0. Only an empty deduction code is filled with the
                // fixed literal, and an existing code is kept.
                if (iRow4 > 0)
                {
                    Object obj = entityObj.m_dt.Rows[iRow4]["属性值"];
                    if (obj == null || obj.ToString().Trim() == "")
                    {
                        entityObj.m_dt.Rows[iRow4]["属性值"] = "1203";
                    }
                }
                //移除扣除地类编码属性字段的空类型
                Dictionary<string, EnumProNullType> dicFlds = GetFldNullTypeTemp();
                dicFlds.Remove("扣除地类编码");
            }
            else
            {
                int iRow5 = entityObj.GetRowHandleByName("扣除地类编码");
                if (iRow5 > 0)
                {
                    // A zero coefficient clears the deduction code, and its rule is replaced with
                    // MUST_NULL in the returned dictionary.
                    entityObj.m_dt.Rows[iRow5]["属性值"] = "";
                }
                //变更字段空类型
                Dictionary<string, EnumProNullType> dicFlds = GetFldNullTypeTemp();
                dicFlds.Remove("扣除地类编码");
                dicFlds.Add("扣除地类编码", EnumProNullType.MUST_NULL);
            }


            double dDLBSMJ = 0;
            int iRow6 = entityObj.GetRowHandleByName("图斑面积");
            if (iRow6 >= 0)
            {
                try
                {
                    dDLBSMJ = Convert.ToDouble(entityObj.m_dt.Rows[iRow6]["属性值"]);
                }
                catch
                { }
            }

            //图斑面积为零时，不修改扣除地类面积和图斑地类面积
            if (dDLBSMJ > 0)
            {
                // Areas are recomputed only when the parcel area is positive. For example 1000 ×
                // 0.15f: the float widens to about 0.150000006, giving 150.000006, which rounds to
                // 150, and the net area is 850.
                double dKCDLMJ = Math.Round(dDLBSMJ * fXS, 2);
                int iRow7 = entityObj.GetRowHandleByName("扣除地类面积");
                if (iRow7 >= 0)
                {
                    entityObj.m_dt.Rows[iRow7]["属性值"] = dKCDLMJ;
                }
                double dTBDLMJ = Math.Round(dDLBSMJ - dKCDLMJ, 2);

                int iRow8 = entityObj.GetRowHandleByName("图斑地类面积");
                if (iRow8 >= 0)
                {
                    entityObj.m_dt.Rows[iRow8]["属性值"] = dTBDLMJ;
                }
            }
        }



        /// <summary>
        /// 使用属性窗口中选择的设置属性信息
        /// </summary>
        public void SetTfInfo()
        {
            // After the base work, recomputes the deducted and net areas for the checked OIDs
            // directly on the layer's table rows, not on the grid's name–value table.
            base.SetTfInfo();
            if (this.entityObj.m_LyrPam == null)
            {
                return;
            }

            // Outside WRITEALL mode, a focused tree node that has a parent moves the focus to that
            // parent and returns, so no areas are recomputed in that call.
            if (entityObj.CurGridMode != GridMode.WRITEALL)//不是新增模式
            {
                //属性表中，勾选修改。当用户试图通过勾选新增再次修改属性时，默认选择新增.
                TreeListNode tln = entityTree.FocusedNode;
                TreeListNode tlnParent = tln.ParentNode;
                if (tlnParent != null)
                {
                    entityTree.FocusedNode = tlnParent;
                    return;
                }
            }

            // An OID of 0 or less, a missing table or an empty table ends the whole method. Rows
            // of OIDs handled earlier keep their updated areas.
            List<long> oidPars = this.GetCheckedOidLst();
            Dictionary<string, object> pars = new Dictionary<string, object>();

            for (int i = 0; i < oidPars.Count; i++)
            {
                long oid = oidPars[i];
                if (oid <= 0 || this.entityObj.m_LyrPam.m_dt == null)
                {
                    return;
                }

                DataRow dtTemp = this.entityObj.m_LyrPam.m_dt.NewRow();
                int iRowTemp = this.entityObj.m_LyrPam.m_dt.Rows.Count;
                if (iRowTemp <= 0)
                {
                    return;
                }
                // Finds the row by a linear scan of the OID column, which is cast to long, and the
                // first match is used.
                for (int x = 0; x < iRowTemp; x++)
                {
                    long tmp_oid = (long)this.entityObj.m_LyrPam.m_dt.Rows[x]["OID"];
                    if (oid == tmp_oid)
                    {
                        dtTemp = this.entityObj.m_LyrPam.m_dt.Rows[x];
                        break;
                    }
                }
                if (dtTemp == null)
                {
                    return;
                }

                double dDLBSMJ = 0;
                // A DBNull cell turns into "" and fails to parse, so the area or coefficient is
                // taken as 0.
                double.TryParse(dtTemp["图斑面积"] == null ? "0" : dtTemp["图斑面积"].ToString(), out dDLBSMJ);
                double dKCDLXS = 0;
                double.TryParse(dtTemp["扣除地类系数"] == null ? "0" : dtTemp["扣除地类系数"].ToString(), out dKCDLXS);
                // Uses the same formula as ModifyOnGDLXChange, 扣除地类面积 = area × coefficient and net
                // = area − deduction, but through BaseMathOper.KeepPoint with 2 as its argument.
                double dKCDLMJ = BaseMathOper.KeepPoint(dDLBSMJ * dKCDLXS, 2);
                double dTBDLMJ = BaseMathOper.KeepPoint(dDLBSMJ - dKCDLMJ, 2);

                dtTemp["扣除地类面积"] = dKCDLMJ;
                dtTemp["图斑地类面积"] = dTBDLMJ;
            }
        }

        /// <summary>
        /// 通过地类编码获得属性字段和空值类型
        /// </summary>
        /// <param name="attCodeItem">地类编码对应的属性配置项</param>
        /// <returns></returns>
        public static Dictionary<string, EnumProNullType> GetProNumEditType(AttCodeItem attCodeItem)
        {
            // Builds a field-to-rule map from one rule item. A null item, or one with no configs,
            // gives an empty dictionary, never null.
            Dictionary<string, EnumProNullType> dicFld = new Dictionary<string, EnumProNullType>();
            //根据地类编码来取属性字段名和修改类型
            if (attCodeItem != null && attCodeItem.fldNameCfgs != null && attCodeItem.fldNameCfgs.Count > 0)
            {
                List<AttFldNameCfg> fs0 = attCodeItem.fldNameCfgs.Where(x => x.editable == false).ToList();
                List<AttFldNameCfg> fs1 = attCodeItem.fldNameCfgs.Where(x => x.must == false && x.editable == true).ToList();
                // Must fields are added first as MUST_FILL. Non-editable fields not already
                // present follow as MUST_NULL, and editable non-must fields are added as
                // NULL_ALLOW. A config that is both must and non-editable therefore ends as
                // MUST_FILL. Blank names are skipped.
                List<AttFldNameCfg> fs2 = attCodeItem.fldNameCfgs.Where(x => x.must == true).ToList();

                if (fs2 != null && fs2.Count > 0)
                {
                    foreach (AttFldNameCfg f2 in fs2)
                    {
                        if (string.IsNullOrWhiteSpace(f2.name))
                            continue;
                        dicFld.Add(f2.name, EnumProNullType.MUST_FILL);
                    }
                }

                if (fs0 != null && fs0.Count > 0)
                {
                    foreach (AttFldNameCfg f0 in fs0)
                    {
                        if (string.IsNullOrWhiteSpace(f0.name) || dicFld.ContainsKey(f0.name))
                            continue;
                        dicFld.Add(f0.name, EnumProNullType.MUST_NULL);
                    }
                }

                if (fs1 != null && fs1.Count > 0)
                {
                    foreach (AttFldNameCfg f1 in fs1)
                    {
                        if (string.IsNullOrWhiteSpace(f1.name))
                            continue;
                        dicFld.Add(f1.name, EnumProNullType.NULL_ALLOW);
                    }
                }
            }
            return dicFld;
        }
        //通过地类名称获取地类代码
        public static string GetBMByMC(string strDLMC)
        {


            // Looks up the code for a land-class name under the type 地类代码 in the
            // BRIDADOR_DATADICTIONARY table. It uses the connection string of the current
            // application.
            string strSubjectDir = BaseGlobalOper.bridadorGetCurSystemSubject();
            string strServerConnStr = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            CBaseDataDic attDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", strServerConnStr);
            return attDic.GetCodeByNameAndType(strDLMC, "地类代码");
        }
    }
}
