/*
 * Attribute-editing grid control for parcel records that keeps dependent fields consistent while
 * the user edits. When the land code or name changes, GetProNumEditType decides which fields must
 * be filled or must stay empty. That result becomes the control's temporary null-type map, and the
 * must-be-empty fields are blanked and flagged in the 选择 column. Area edits and changes to 耕地类型 or
 * 耕地坡度级别 recompute 扣除地类面积 and 图斑地类面积 from 图斑面积, using a per-region coefficient table loaded once
 * in the constructor. CustomDrawCell reads the same temporary map to colour rows, and SetTfInfo
 * applies the area arithmetic to the checked records of the layer table. Edited values are read
 * from and written to the 属性值 column of entityObj.m_dt, one row per attribute, located by name
 * through GetRowHandleByName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors.Repository;
using Bridador.BaseSurvey;

using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;

using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using System.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using MapGIS.GeoMap;

using Bridador.BaseOneMap;

namespace Bridador.Survey
{
    /// <summary>
    /// 地类图斑编辑控件类
    /// </summary>
    public class UCAttCtrl_DLTB : EntityProUserCtrl
    {
        /// <summary>
        /// 根据耕地类型和地类获取图斑坡度级别的系数
        /// </summary>
        private Dictionary<string, Dictionary<string, float>> dicXzq_GdlxTkxs = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parList"></param>
        public UCAttCtrl_DLTB(List<LyrParm> parList, bool bJumptoRcd = true, bool bEditable = true, List<long> listOid = null,
            bool bMod = false, List<string> listMod = null)
            : base(parList, bJumptoRcd, bEditable, listOid, bMod, listMod)
        {
            // CellValueChanging is used rather than CellValueChanged, so the handler runs while
            // the new value is still only in the editor; the area write-back inside the handler
            // depends on this.
            entityProGridView.CellValueChanging += entityProGridView_CellValueChanging;

            // Outer keys are region-code prefixes of 6, 9 or 12 characters, as probed by
            // ModifyOnGDLXChange; inner keys have the form 坡度级别-耕地类型 and map to the deduction
            // coefficient. A null result is replaced by an empty table so later ContainsKey calls
            // need no null check.
            dicXzq_GdlxTkxs = SurveyDictOper.GetDicXZQ_GDLX_TKXS();
            if (dicXzq_GdlxTkxs == null)
            {
                dicXzq_GdlxTkxs = new Dictionary<string, Dictionary<string, float>>();
            }

            // Whenever the grid is rebound, the temporary null-type map is rebuilt for the newly
            // loaded record's land code.
            entityProGridCtrl.DataSourceChanged += new EventHandler(entityProGridCtrl_DataSourceChanged);

            entityProGridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(entityProGridView_CustomDrawCell);
        }

        /// <summary>
        /// Rebuilds the temporary null-type map from the stored 地类编码 and the current 扣除地类系数. Unlike
        /// the edit handler, it only replaces the map and does not blank or flag any value.
        /// </summary>
        private void entityProGridCtrl_DataSourceChanged(object sender, EventArgs e)
        {
            int RCD = this.entityObj.GetRowHandleByName("地类编码");
            string val = this.entityObj.m_dt.Rows[RCD]["属性值"].ToString();
            object objTKXS = GetCurAtt("扣除地类系数");
            // A value Convert.ToSingle rejects, such as an empty string or DBNull, leaves the
            // coefficient at 0, which GetProNumEditType treats as no deduction and so forces
            // 扣除地类编码 empty.
            float fTKXs = 0f;
            try
            {
                fTKXs = Convert.ToSingle(objTKXS);
            }
            catch
            {
            }
            Dictionary<string, EnumProNullType> dicNull = GetProNumEditType(val, fTKXs);
            this.SetFldNullTypeTemp(dicNull);
        }

        /// <summary>
        /// 根据地类名称或编码改变属性窗口编辑属性字段
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void entityProGridView_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // The coefficient is read before branching because both the 地类编码 and 地类名称 paths pass
            // it to GetProNumEditType.
            object objTKXS = GetCurAtt("扣除地类系数");
            float fTKXs = 0f;
            try
            {
                fTKXs = Convert.ToSingle(objTKXS);
            }
            catch
            {
            }

            // The grid shows one attribute per row, so the edited field is identified by the
            // focused row's field name.
            string strFldName = this.entityObj.m_dt.Rows[this.entityProGridView.FocusedRowHandle]["属性字段名"].ToString();
            if (strFldName == "地类编码")
            {
                string val = e.Value.ToString();
                // Every 选择 flag is cleared first, so after the loop only the fields forced empty
                // by the new code remain flagged.
                if (this.entityObj.m_dt.Columns.Contains("选择"))
                {
                    for (int i = 0; i < this.entityObj.m_dt.Rows.Count; i++)
                    {
                        this.entityObj.m_dt.Rows[i]["选择"] = false;
                    }
                }
                Dictionary<string, EnumProNullType> dicNull = GetProNumEditType(val, fTKXs);
                this.SetFldNullTypeTemp(dicNull);

                foreach (KeyValuePair<string, EnumProNullType> kvp in dicNull)
                {
                    //掩码类型
                    if (kvp.Value == EnumProNullType.MUST_NULL)
                    {
                        // A field that must stay empty for the new land type is blanked at once.
                        // If GetRowHandleByName finds no row for the name, only the flagging step
                        // is skipped.
                        SetCurAtt(kvp.Key, "");

                        int indx = this.entityObj.GetRowHandleByName(kvp.Key);
                        if (indx < 0)
                        {
                            continue;
                        }
                        if (this.entityObj.m_dt.Columns.Contains("选择"))
                        {
                            this.entityObj.m_dt.Rows[indx]["选择"] = true;
                        }
                    }
                }
            }
            else if (strFldName == "地类名称")
            {
                // A name edit is converted to its code through the data dictionary and then
                // handled like a code edit, so the same field rules apply whichever of the two the
                // user changes.
                string strDLBM = GetBMByMC(e.Value.ToString());
                if (this.entityObj.m_dt.Columns.Contains("选择"))
                {
                    for (int i = 0; i < this.entityObj.m_dt.Rows.Count; i++)
                    {
                        this.entityObj.m_dt.Rows[i]["选择"] = false;
                    }
                }
                Dictionary<string, EnumProNullType> dicNull = GetProNumEditType(strDLBM, fTKXs);

                this.SetFldNullTypeTemp(dicNull);
                foreach (KeyValuePair<string, EnumProNullType> kvp in dicNull)
                {
                    //掩码类型
                    if (kvp.Value == EnumProNullType.MUST_NULL)
                    {
                        SetCurAtt(kvp.Key, "");

                        int indx = this.entityObj.GetRowHandleByName(kvp.Key);
                        if (indx < 0)
                        {
                            continue;
                        }
                        if (this.entityObj.m_dt.Columns.Contains("选择"))
                        {
                            this.entityObj.m_dt.Rows[indx]["选择"] = true;
                        }
                    }
                }
            }

            if (strFldName == "图斑面积" || strFldName == "扣除地类面积" || strFldName == "耕地类型" || strFldName == "耕地坡度级别")
            {
                // During CellValueChanging the new value is not yet in the row, so it is copied
                // into 属性值 here; otherwise ModifyAreaAtt and ModifyOnGDLXChange below would
                // compute from the old value. A null editor value is stored as DBNull.
                this.entityObj.m_dt.Rows[this.entityProGridView.FocusedRowHandle]["属性值"] = e.Value ?? DBNull.Value;
            }

            // Runs for every edited field, recomputing 图斑地类面积 from the current 图斑面积 and 扣除地类面积.
            ModifyAreaAtt();

            if (strFldName == "耕地类型" || strFldName == "耕地坡度级别")
            {
                // For these two fields the coefficient lookup runs afterwards and rewrites 扣除地类面积
                // and 图斑地类面积, so its result replaces what ModifyAreaAtt just wrote.
                ModifyOnGDLXChange();
            }

            //飞入地标识
            if (strFldName == "权属单位代码")
            {
                string useCode = e.Value.ToString();
                int RCD_rzdwdm = this.entityObj.GetRowHandleByName("座落单位代码");
                string zldwdm = this.entityObj.m_dt.Rows[RCD_rzdwdm]["属性值"].ToString();
                // 飞入地标识 becomes 0 when both codes are equal after BaseRegionTool.AdjustCode with
                // length 19, and 1 otherwise. Nothing changes when either code is empty or there
                // is no 飞入地标识 row.
                if (!string.IsNullOrEmpty(useCode) && !string.IsNullOrEmpty(zldwdm))
                {
                    //飞入地标识  ryd
                    int RCD_ryd = this.entityObj.GetRowHandleByName("飞入地标识");
                    if (RCD_ryd < 0) return;
                    //19位
                    useCode = BaseRegionTool.AdjustCode(useCode, 19);
                    zldwdm = BaseRegionTool.AdjustCode(zldwdm, 19);
                    //如果权属单位代码与座落单位代码相等，则不是飞入地
                    if (useCode.Equals(zldwdm))
                    {
                        this.entityObj.m_dt.Rows[RCD_ryd]["属性值"] = 0;
                    }
                    else
                    {
                        this.entityObj.m_dt.Rows[RCD_ryd]["属性值"] = 1;
                    }
                }
            }
        }

        private void entityProGridView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            // Text is drawn into the 属性字段名 column by default, or into 属性字段中文名 when the entity type
            // is listed in _listStrLayer. The required-field drawing below applies only to cells
            // of that column.
            string strFld = "属性字段名";
            if (entityObj._listStrLayer.Contains(entityObj.strType))
            {
                strFld = "属性字段中文名";
            }

            // Static grids, and controls without layer parameters, keep the grid's default
            // painting.
            if ((entityObj.CurGridMode == GridMode.STATIC || entityObj.m_LyrPam == null))
            {
                return;
            }
            FldInfo fld = entityObj.GetRowFldInfo(e.RowHandle);

            if (fld == null) return;

            // This first pass uses the temporary map built from the land code. A MUST_FILL entry
            // draws the text itself, red for 地类编码 and 地类名称 and black otherwise, and sets Handled
            // so the grid's own text drawing is skipped. A MUST_NULL entry only fills the cell
            // dark gray without setting Handled.
            if (m_dicNullTypeTmp != null)
            {
                EnumProNullType eptNullType = EnumProNullType.CONDITON_FILL;
                if (m_dicNullTypeTmp.TryGetValue(fld.strFldName, out eptNullType))
                {
                    if (eptNullType == EnumProNullType.MUST_FILL && e.Column.FieldName == strFld)
                    {
                        if (fld.strFldName == "地类编码" || fld.strFldName == "地类名称")
                        {
                            e.Graphics.DrawString(e.DisplayText, this.entityProGridCtrl.Font, Brushes.Red, e.Bounds);
                            e.Handled = true;
                        }
                        else
                        {
                            e.Graphics.DrawString(e.DisplayText, this.entityProGridCtrl.Font, Brushes.Black, e.Bounds);
                            e.Handled = true;
                        }
                    }
                    else if (eptNullType == EnumProNullType.MUST_NULL)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(Color.DarkGray), e.Bounds);
                    }
                }
            }

            //掩码类型
            if (e.RowHandle == 0 || (fld != null && fld.m_EditType == EnumEditType.NULL_TYPE))
                e.Graphics.FillRectangle(new SolidBrush(Color.LightGray), e.Bounds);
            //必填类型
            else if (fld != null && fld.m_NullType == EnumProNullType.MUST_FILL && e.Column.FieldName == strFld)
            {
                // This second pass uses the field's own m_NullType, runs after the first, and can
                // paint the same cell again. The first grid row and fields with edit type
                // NULL_TYPE are filled light gray instead of reaching this branch.
                if (fld.strFldName == "地类编码" || fld.strFldName == "地类名称")
                {
                    e.Graphics.DrawString(e.DisplayText, this.entityProGridCtrl.Font, Brushes.Red, e.Bounds);
                    e.Handled = true;
                }
                else
                {
                    e.Graphics.DrawString(e.DisplayText, this.entityProGridCtrl.Font, Brushes.Black, e.Bounds);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 面积改变
        /// </summary>
        public void ModifyAreaAtt()
        {
            // 图斑地类面积 is round(图斑面积 − 扣除地类面积, 2), computed only when 图斑面积 converts to a positive
            // number. Example: 1000.456 and 35.1 give 965.356, stored as 965.36. A missing or
            // unparsable 扣除地类面积 counts as 0, so the whole 图斑面积 becomes 图斑地类面积.
            double dTBMJ = 0;
            double dTKDLMJ = 0;

            //统计图斑面积
            int TBMJ = this.entityObj.GetRowHandleByName("图斑面积");
            if (TBMJ >= 0)
            {
                try
                {
                    dTBMJ = Convert.ToDouble(this.entityObj.m_dt.Rows[TBMJ]["属性值"]);
                }
                catch
                {
                }
            }

            // A zero, negative or unreadable 图斑面积 leaves 图斑地类面积 unchanged instead of writing 0 or
            // a negative area.
            if (dTBMJ > 0)
            {
                int rowTKDLMJ = this.entityObj.GetRowHandleByName("扣除地类面积");

                if (rowTKDLMJ >= 0)
                {
                    double.TryParse(this.entityObj.m_dt.Rows[rowTKDLMJ]["属性值"].ToString(), out dTKDLMJ);
                }

                double dDLMJ = Math.Round(dTBMJ - dTKDLMJ, 2);
                int rowDLMJ = this.entityObj.GetRowHandleByName("图斑地类面积");
                if (rowDLMJ >= 0)
                {
                    this.entityObj.m_dt.Rows[rowDLMJ]["属性值"] = dDLMJ;
                }
            }
        }

        public void ModifyOnGDLXChange()
        {
            //座落单位代码
            int RCD_ZLDWDM = this.entityObj.GetRowHandleByName("座落单位代码");
            // Looks up the deduction coefficient for the current 座落单位代码, 耕地类型 and 耕地坡度级别 and
            // writes it to 扣除地类系数. It then sets 扣除地类编码 and its null rule according to whether the
            // coefficient is positive, and recomputes both derived areas. The rows for these three
            // fields must exist, since their handles are used without a range check.
            string strXzqdm = this.entityObj.m_dt.Rows[RCD_ZLDWDM]["属性值"].ToString();
            //耕地类性
            int RCD_GDLX = this.entityObj.GetRowHandleByName("耕地类型");
            string strGDLX = this.entityObj.m_dt.Rows[RCD_GDLX]["属性值"].ToString();
            //图斑耕地坡度级别
            int RCD_GDPDJB = this.entityObj.GetRowHandleByName("耕地坡度级别");
            string strGDPDJB = this.entityObj.m_dt.Rows[RCD_GDPDJB]["属性值"].ToString();

            // Any empty input ends the method before the coefficient or areas change, so the
            // previous values stay.
            if (string.IsNullOrEmpty(strGDLX) || string.IsNullOrEmpty(strGDPDJB) || string.IsNullOrWhiteSpace(strXzqdm))
            {
                return;
            }

            Dictionary<string, float> dicLx_Tkxs = null;
            // Trailing zeros are stripped so the remaining length shows how specific the code is.
            // The branches then pad back to 12, 9 or 6 characters and try the most specific key
            // first, falling back to shorter prefixes. Example: 123400500000 trims to 1234005
            // (length 7), is padded to 123400500, and is tried as that key and then as 123400.
            strXzqdm = strXzqdm.TrimEnd('0');
            // Lengths of 2 or less after trimming match none of these branches. In those cases no
            // table is found and the method returns without changing any value.
            if (strXzqdm.Length > 12)
            {
                // Codes longer than 12 characters after trimming are cut to 12, so anything past
                // the twelfth character is ignored.
                strXzqdm = strXzqdm.Substring(0, 12);
                if (dicXzq_GdlxTkxs.ContainsKey(strXzqdm))
                {
                    dicLx_Tkxs = dicXzq_GdlxTkxs[strXzqdm];
                }
                else if (dicXzq_GdlxTkxs.ContainsKey(strXzqdm.Substring(0, 9)))
                {
                    dicLx_Tkxs = dicXzq_GdlxTkxs[strXzqdm.Substring(0, 9)];
                }
                else if (dicXzq_GdlxTkxs.ContainsKey(strXzqdm.Substring(0, 6)))
                {
                    dicLx_Tkxs = dicXzq_GdlxTkxs[strXzqdm.Substring(0, 6)];
                }
            }
            else if (strXzqdm.Length <= 12 && strXzqdm.Length > 9)
            {
                strXzqdm = strXzqdm.PadRight(12, '0');
                if (dicXzq_GdlxTkxs.ContainsKey(strXzqdm))
                {
                    dicLx_Tkxs = dicXzq_GdlxTkxs[strXzqdm];
                }
                else if (dicXzq_GdlxTkxs.ContainsKey(strXzqdm.Substring(0, 9)))
                {
                    dicLx_Tkxs = dicXzq_GdlxTkxs[strXzqdm.Substring(0, 9)];
                }
                else if (dicXzq_GdlxTkxs.ContainsKey(strXzqdm.Substring(0, 6)))
                {
                    dicLx_Tkxs = dicXzq_GdlxTkxs[strXzqdm.Substring(0, 6)];
                }
            }
            else if (strXzqdm.Length <= 9 && strXzqdm.Length > 6)
            {
                strXzqdm = strXzqdm.PadRight(9, '0');
                if (dicXzq_GdlxTkxs.ContainsKey(strXzqdm))
                {
                    dicLx_Tkxs = dicXzq_GdlxTkxs[strXzqdm];
                }
                else if (dicXzq_GdlxTkxs.ContainsKey(strXzqdm.Substring(0, 6)))
                {
                    dicLx_Tkxs = dicXzq_GdlxTkxs[strXzqdm.Substring(0, 6)];
                }
            }
            else if (strXzqdm.Length <= 6 && strXzqdm.Length > 2)
            {
                strXzqdm = strXzqdm.PadRight(6, '0');

                if (dicXzq_GdlxTkxs.ContainsKey(strXzqdm))
                {
                    dicLx_Tkxs = dicXzq_GdlxTkxs[strXzqdm];
                }
            }

            // When the region has no table, or an empty one, every value is left as it was.
            if (dicLx_Tkxs == null || dicLx_Tkxs.Count == 0)
            {
                return;
            }

            float fTKXS = 0;
            // The key is 坡度级别, a hyphen and the upper-cased 耕地类型; for example, 3 and ab give 3-AB.
            // A missing key leaves fTKXS at 0, which then counts as no deduction.
            dicLx_Tkxs.TryGetValue(string.Format("{0}-{1}", strGDPDJB, strGDLX.ToUpper()), out fTKXS);

            int RCD_TKDLXS = this.entityObj.GetRowHandleByName("扣除地类系数");
            if (RCD_TKDLXS >= 0)
            {
                this.entityObj.m_dt.Rows[RCD_TKDLXS]["属性值"] = fTKXS;
            }

            // A positive coefficient fills an empty 扣除地类编码 with the fixed code 1203. It also drops
            // 扣除地类编码 from the map returned by GetFldNullTypeTemp, removing any must-be-empty rule
            // for it.
            if (fTKXS > 0)
            {
                int RCD_TKDLBM = this.entityObj.GetRowHandleByName("扣除地类编码");
                if (RCD_TKDLBM > 0)
                {
                    object objTKDLBM = this.entityObj.m_dt.Rows[RCD_TKDLBM]["属性值"];
                    if (objTKDLBM == null || objTKDLBM.ToString().Trim() == "")
                    {
                        this.entityObj.m_dt.Rows[RCD_TKDLBM]["属性值"] = "1203";
                    }
                }

                Dictionary<string, EnumProNullType> dicFldNullType = this.GetFldNullTypeTemp();
                dicFldNullType.Remove("扣除地类编码");
            }
            else
            {
                // With a zero coefficient, 扣除地类编码 is cleared and set to MUST_NULL. Removing the
                // key before Add keeps Dictionary.Add from throwing when the key is already
                // present.
                int RCD_TKDLBM = this.entityObj.GetRowHandleByName("扣除地类编码");
                if (RCD_TKDLBM > 0)
                {
                    this.entityObj.m_dt.Rows[RCD_TKDLBM]["属性值"] = "";
                }

                Dictionary<string, EnumProNullType> dicFldNullType = this.GetFldNullTypeTemp();
                dicFldNullType.Remove("扣除地类编码");
                dicFldNullType.Add("扣除地类编码", EnumProNullType.MUST_NULL);
            }

            double dTBMJ = 0;
            //统计图斑面积
            int TBMJ = this.entityObj.GetRowHandleByName("图斑面积");
            if (TBMJ >= 0)
            {
                try
                {
                    dTBMJ = Convert.ToDouble(this.entityObj.m_dt.Rows[TBMJ]["属性值"]);
                }
                catch
                {
                }
            }

            if (dTBMJ > 0)
            {
                // 扣除地类面积 is round(图斑面积 × coefficient, 2), and 图斑地类面积 is round(图斑面积 − 扣除地类面积, 2).
                // Example: 1000 with coefficient 0.08 gives 80 and 920. Math.Round here uses its
                // default midpoint-to-even rounding.
                double dDKDLMJ =Math.Round( dTBMJ * fTKXS, 2);

                int rowDKDLMJ = this.entityObj.GetRowHandleByName("扣除地类面积");
                if (rowDKDLMJ >= 0)
                {
                    this.entityObj.m_dt.Rows[rowDKDLMJ]["属性值"] = dDKDLMJ;
                }

                double dDLMJ =Math.Round( dTBMJ - dDKDLMJ, 2);
                int rowDLMJ = this.entityObj.GetRowHandleByName("图斑地类面积");
                if (rowDLMJ >= 0)
                {
                    this.entityObj.m_dt.Rows[rowDLMJ]["属性值"] = dDLMJ;
                }
            }
        }

        public override void SetTfInfo()
        {
            // Runs the base behaviour first. It then recalculates 扣除地类面积 and 图斑地类面积 in the layer
            // table m_LyrPam.m_dt for each checked object id, using 图斑面积 and 扣除地类系数 from the same
            // row.
            base.SetTfInfo();
            if (entityObj.m_LyrPam == null)
            {
                return;
            }

            // Outside WRITEALL mode, a focused child node moves focus to its parent, and the
            // method stops without touching any area.
            if (entityObj.CurGridMode != GridMode.WRITEALL)
            {
                TreeListNode curNode = entityTree.FocusedNode;
                if (curNode.ParentNode != null)
                {
                    entityTree.FocusedNode = curNode.ParentNode;
                    return;
                }
            }

            List<long> listChecOid = GetCheckedOidLst();
            for (int k = 0; k < listChecOid.Count; k++)
            {
                long curSelId = listChecOid[k];
                // An invalid id or a missing table ends the whole loop, so ids after it are not
                // processed either.
                if (curSelId <= 0 || entityObj.m_LyrPam.m_dt == null)
                {
                    return;
                }

                // If no row has a matching OID, the calculations below write into this row from
                // NewRow. That row is not added to the table, so the table stays unchanged for
                // that id.
                DataRow curRow = entityObj.m_LyrPam.m_dt.NewRow();
                int count = entityObj.m_LyrPam.m_dt.Rows.Count;
                if (count <= 0)
                {
                    return;
                }
                for (int index = 0; index < count; index++)
                {
                    long oid = (long)entityObj.m_LyrPam.m_dt.Rows[index]["OID"];
                    if (curSelId == oid)
                    {
                        curRow = entityObj.m_LyrPam.m_dt.Rows[index];
                        break;
                    }
                }

                //修正扣除地类面积和图斑地类面积
                double dTBMJ = 0;
                // A DBNull cell is not null, but its ToString is empty, so the parse fails and the
                // value becomes 0; a missing coefficient therefore counts as 0.
                double.TryParse(curRow["图斑面积"] == null ? "0" : curRow["图斑面积"].ToString(), out dTBMJ);
                double dTKXS = 0;
                double.TryParse(curRow["扣除地类系数"] == null ? "0" : curRow["扣除地类系数"].ToString(), out dTKXS);
                double dKCDLMJ = BaseMathOper.KeepPoint(dTBMJ * dTKXS, 2);
                double dDLMJ = BaseMathOper.KeepPoint(dTBMJ - dKCDLMJ, 2);
                curRow["扣除地类面积"] = dKCDLMJ;
                curRow["图斑地类面积"] = dDLMJ;
            }
        }

        /// <summary>
        /// 根据地类编码和地类名称获取必填字段
        /// </summary>
        /// <param name="strDLBM"></param>
        /// <returns></returns>
        public static Dictionary<string, EnumProNullType> GetProNumEditType(string strDLBM, float fTKXS)
        {
            // Builds a map from field name to rule for a land code: MUST_FILL fields must be
            // entered and MUST_NULL fields must stay empty. Each block adds its own group of field
            // names, so Dictionary.Add meets no duplicate. The one exception is 扣除地类编码, which the
            // final block guards with ContainsKey.
            Dictionary<string, EnumProNullType> dic = new Dictionary<string, EnumProNullType>();
            //耕地
            if (BaseDLBMOper.JudgeIsGD(strDLBM))
            {
                dic.Add("耕地类型", EnumProNullType.MUST_FILL);
                //农用地等级
                dic.Add("农用地等级", EnumProNullType.MUST_FILL);
            }
            else if (BaseDLBMOper.JudgeIsJSYD(strDLBM))
            {
                dic.Add("耕地类型", EnumProNullType.MUST_NULL);
                dic.Add("耕地坡度级别", EnumProNullType.MUST_NULL);
                dic.Add("扣除地类编码", EnumProNullType.MUST_NULL);
                dic.Add("扣除地类面积", EnumProNullType.MUST_NULL);
                dic.Add("扣除地类系数", EnumProNullType.MUST_NULL);
                dic.Add("种植属性代码", EnumProNullType.MUST_NULL);
                dic.Add("种植属性名称", EnumProNullType.MUST_NULL);

                // Within this branch, the code 06H1 is the only one that leaves the two 图斑细化
                // fields out of the map.
                if (strDLBM != "06H1")
                {
                    dic.Add("图斑细化代码", EnumProNullType.MUST_NULL);
                    dic.Add("图斑细化名称", EnumProNullType.MUST_NULL);
                }
            }
            else//其他
            {
                // Codes accepted by neither JudgeIsGD nor JudgeIsJSYD get the same seven empty
                // fields as the JudgeIsJSYD branch, but without the 图斑细化 pair.
                dic.Add("耕地类型", EnumProNullType.MUST_NULL);
                dic.Add("耕地坡度级别", EnumProNullType.MUST_NULL);
                dic.Add("扣除地类编码", EnumProNullType.MUST_NULL);
                dic.Add("扣除地类面积", EnumProNullType.MUST_NULL);
                dic.Add("扣除地类系数", EnumProNullType.MUST_NULL);
                dic.Add("种植属性代码", EnumProNullType.MUST_NULL);
                dic.Add("种植属性名称", EnumProNullType.MUST_NULL);
            }

            //非农用地
            if (BaseDLBMOper.JudgeIsNYD(strDLBM))
            {
            }
            else
            {
                // Codes not accepted by JudgeIsNYD force 农用地级别 and 农用地等别 empty; accepted codes add
                // nothing here.
                dic.Add("农用地级别", EnumProNullType.MUST_NULL);
                dic.Add("农用地等别", EnumProNullType.MUST_NULL);
            }

            //线状地物
            if (BaseDLBMOper.JudgeIsXXTB(strDLBM))
            {
                dic.Add("线状地物宽度", EnumProNullType.MUST_FILL);
            }
            else
            {
                dic.Add("线状地物宽度", EnumProNullType.MUST_NULL);
            }

            //掩码
            if (fTKXS <= 0)
            {
                // Only a code accepted by JudgeIsGD reaches this check without 扣除地类编码 already in
                // the map, so for those codes a coefficient of 0 or less is what forces it empty.
                if (!dic.ContainsKey("扣除地类编码"))
                {
                    dic.Add("扣除地类编码", EnumProNullType.MUST_NULL);
                }
            }

            return dic;
        }

        /// <summary>
        /// 根据名称获取编码
        /// </summary>
        /// <param name="strDLMC"></param>
        /// <returns></returns>
        public static string GetBMByMC(string strDLMC)
        {
            // Uses the connection string of the current application to ask the
            // BRIDADOR_DATADICTIONARY dictionary for the code matching this name under type 地类代码.
            // The caller passes the result straight to GetProNumEditType.
            string curSys = BaseGlobalOper.bridadorGetCurSystemSubject();
            string conn = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            CBaseDataDic myDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", conn);
            return myDic.GetCodeByNameAndType(strDLMC, "地类代码");
        }
    }
}
