/*
 * Prepares and shows the full attribute dialog for a parcel layer. The dialog holds the filtered
 * temporary records and their "权利人扩展表" rows, plus pages for boundary points and lines. InitPara
 * must run first because it supplies the layer name (default "宗地"), the optional filter and the
 * jump flag. Oper collects the OIDs and distinct 标识码 values of the temporary records that pass the
 * filter, then copies the matching "权利人扩展表" rows between the temporary and current tables. It adds
 * point and line pages from the OIDs that the default-value helpers return. Cancelling sets an
 * error message, clears AO_Driver._bShowBGResult and returns false.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseAlter;
    using Bridador.BaseGisOper;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects.Att;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class AO_MG_ShowAttDlg_ZD : MG_AlterOper
    {
        /// <summary>
        /// Record filter taken from the "过滤条件" parameter by InitPara.
        /// </summary>
        protected string m_strCondition = null;
        protected string m_strLayerName = null;
        /// <summary>
        /// A value of "1" makes the dialog jump to the record; InitPara sets "1" when the parameter
        /// is absent.
        /// </summary>
        protected string m_bJumpToRcd = "";
        protected MG_LayerInfo m_lyrInfo = null;
        /// <summary>
        /// Layer info of the "权利人扩展表" table; it is handed to the dialog through SetQLRLyr.
        /// </summary>
        protected MG_LayerInfo m_lyrInfoQLR = null;

        public AO_MG_ShowAttDlg_ZD()
        {
            base.m_bShowProgress = false;
        }

        public override bool Oper(int iOperCode)
        {
            if (base.mg_contextObj == null)
            {
                return false;
            }
            // The parameters must be loaded before the layer lookup below, which uses
            // m_strLayerName.
            if (!this.InitPara())
            {
                return false;
            }
            this.m_lyrInfo = base.mg_contextObj.GetTmpLayerInfo(this.m_strLayerName);
            if (this.m_lyrInfo == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", base.strStepName, this.m_strLayerName);
                return false;
            }
            this.m_lyrInfoQLR = base.mg_contextObj.GetTmpLayerInfo("权利人扩展表");
            if (this.m_lyrInfoQLR == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", base.strStepName, "权利人扩展表");
                return false;
            }
            List<long> list = new List<long>();
            List<string> list2 = new List<string>();
            List<string> list3 = new List<string>();
            // The configured filter limits which temporary records reach both the owner-table
            // expression and the dialog page.
            QueryDef queryDef = new QueryDef {
                CursorType = SetCursorType.UpdateCursor,
                Filter = this.m_strCondition
            };
            RecordSet set = this.m_lyrInfo.TmpSFCls.Select(queryDef);
            if (set == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】查询图层【{1}】失败!", base.strStepName, this.m_strLayerName);
                return false;
            }
            set.MoveFirst();
            while (!set.IsEOF)
            {
                Record att = set.Att;
                string fldToStr = att.GetFldToStr("标识码");
                // A record with a null 标识码 is left out of the dialog page as well as out of the
                // expression.
                if (fldToStr != null)
                {
                    if (!list2.Contains(fldToStr))
                    {
                        list2.Add(fldToStr);
                    }
                    string str2 = att.GetFldToStr("OLD标识码");
                    if ((str2 != null) && (str2 != ""))
                    {
                        if (!list3.Contains(str2))
                        {
                            list3.Add(str2);
                        }
                    }
                    list.Add(set.CurrentID);
                }
                set.MoveNext();
            }
            string str3 = "";
            foreach (string str4 in list2)
            {
                if (str3.Length > 0)
                {
                    str3 = str3 + " or ";
                }
                // Example: identifiers A and O'B give "(宗地标识码='A') or (宗地标识码='O''B')", with the
                // quote doubled so it stays inside its literal.
                str3 = str3 + string.Format("({0}='{1}')", "宗地标识码", str4.Replace("'", "''"));
            }
            string exp = string.Format("(FROM_STATEID=0) AND ({0})", str3);
            // bridadorClsCopy gets the temporary table first and the current table second, with
            // the expression selecting current-state rows for the collected identifiers, and both
            // flags set to true.
            BaseClsOper.bridadorClsCopy(this.m_lyrInfoQLR.TmpOCls, this.m_lyrInfoQLR.CurOCls, exp,true, true);
            LyrParm parm = new LyrParm(this.m_lyrInfo.strLayerName, this.m_lyrInfo.TmpSFCls, list, null, "", "", "");
            List<LyrParm> list4 = new List<LyrParm>();
            list4.Add(parm);
            AttForm_ZD fzd = new AttForm_ZD(list4, this.m_bJumpToRcd == "1", null);
            fzd.SetQLRLyr(this.m_lyrInfoQLR);
            MG_LayerInfo tmpLayerInfo = base.mg_contextObj.GetTmpLayerInfo("界址点");
            if ((tmpLayerInfo != null) && (tmpLayerInfo.TmpSFCls != null))
            {
                List<long> ids = null;
                // SetJzdDefaultValue returns the point OIDs through its out list; the point page
                // is added only when that list is not empty.
                AlterCommonOper.SetJzdDefaultValue(tmpLayerInfo.TmpSFCls, out ids, false);
                if ((ids != null) && (ids.Count > 0))
                {
                    List<LyrParm> parms = new List<LyrParm>();
                    LyrParm item = new LyrParm(tmpLayerInfo.strLayerName, tmpLayerInfo.TmpSFCls, ids, "", "", "", "");
                    parms.Add(item);
                    fzd.SetJzdPage(parms, null);
                }
            }
            MG_LayerInfo info3 = base.mg_contextObj.GetTmpLayerInfo("界址线");
            if ((info3 != null) && (info3.TmpSFCls != null))
            {
                List<long> list7 = null;
                // Lines are handled the same way: a line page is added only when
                // SetJzxDefaultValue returns OIDs.
                AlterCommonOper.SetJzxDefaultValue(info3.TmpSFCls, out list7);
                if ((list7 != null) && (list7.Count > 0))
                {
                    List<LyrParm> list8 = new List<LyrParm>();
                    LyrParm parm2 = new LyrParm(info3.strLayerName, info3.TmpSFCls, list7, "", "", "", "");
                    list8.Add(parm2);
                    fzd.SetJzxPage(list8, null);
                }
            }
            // The dialog opens only after the parcel, owner, point and line pages have all been
            // set.
            if (fzd.ShowDialog() == DialogResult.Cancel)
            {
                base.strErrorContent = "操作取消";
                BaseAlter.AO_Driver._bShowBGResult = false;
                return false;
            }
            return true;
        }

        private bool InitPara()
        {
            // When the layer name parameter is not found, the parcel layer "宗地" is used.
            if (!base.GetPara(OPER_PARNAME.strLyrName, out this.m_strLayerName,false))
            {
                this.m_strLayerName = "宗地";
            }
            // The return value is ignored, so m_strCondition keeps whatever GetPara leaves in the
            // out parameter.
            base.GetPara("过滤条件", out this.m_strCondition,false);
            if (!base.GetPara(OPER_PARNAME.strJumpToRcd, out this.m_bJumpToRcd,false))
            {
                this.m_bJumpToRcd = "1";
            }
            // Always succeeds, because every missing parameter either has a default or is
            // optional.
            return true;
        }
    }
}
