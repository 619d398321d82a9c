/*
 * Opens an attribute dialog for one temporary layer's records and reports whether the user
 * confirmed it. Oper first calls IniLyrInfo, which reads the layer name, key field and jump flag
 * from dicPar and resolves the layer, and then GetEntityList, which does nothing here. It then
 * wraps the layer's point/line/area class, or else its annotation class, together with entityNum
 * and the key field in a LyrParm for AttForm_CZCDYD. When strSubjectType is set, it first collects
 * the ids of records whose field of that name is non-blank.
 */
using System;
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using System.Windows.Forms;
using Bridador.BaseAlter;
using Bridador.BaseOper;
using MapGIS.GeoObjects;
using MapGIS.GeoMap;
using Bridador.Code;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 增加测点测段用地(外业测量 -> CZCDYD)
    /// </summary>
    class AO_MG_AddCZCDYD : MG_AlterOper
    {
        /// <summary>
        /// Resolved in IniLyrInfo; Oper fails with "NONSHOW" while it is null.
        /// </summary>
        protected MG_LayerInfo lyrInfo = null;
        protected string strKeyFldName = "";
        /// <summary>
        /// Record ids handed to LyrParm; stays null unless an override of GetEntityList assigns it,
        /// and null is passed on unchanged.
        /// </summary>
        protected List<long> entityNum = null;
        /// <summary>
        /// Held as text; only the exact value "0", or no value, leaves jumping off.
        /// </summary>
        protected string bJumpToRcd = "";
        /// <summary>
        /// Field name used to pick subject ids; the scan in Oper is skipped while this is blank.
        /// </summary>
        protected string strSubjectType = "";

        public AO_MG_AddCZCDYD()
        {
            m_bShowProgress = false;
        }

        /// <summary>
        /// 配置过程变量
        /// </summary>
        public void IniLyrInfo()
        {
            // Without parameters nothing is resolved, so lyrInfo stays null and Oper then fails.
            if (dicPar == null) return;
            // A layer name that is already set takes priority over the one in dicPar.
            if (String.IsNullOrEmpty(strLyrName))
            {
                dicPar.TryGetValue(OPER_PARNAME.strLyrName, out strLyrName);
            }

            dicPar.TryGetValue(OPER_PARNAME.strKeyFldName, out strKeyFldName);
            dicPar.TryGetValue(OPER_PARNAME.strJumpToRcd, out bJumpToRcd);

            lyrInfo = mg_contextObj.GetTmpLayerInfo(strLyrName);
        }
        
        /// <summary>
        /// Hook run after IniLyrInfo so that it can read the resolved layer; the base version
        /// leaves entityNum untouched.
        /// </summary>
        public virtual void GetEntityList()
        {

        }

        /// <summary>
        /// 增加测点测段用地(外业测量 -> CZCDYD)
        /// </summary>
        /// <param name="iOperCode"></param>
        /// <returns></returns>
        public override bool Oper(int iOperCode)
        {
            // Without a context the layer cannot be resolved, so the call fails before any
            // parameters are read.
            if (mg_contextObj == null)
                return false;

            DebugTool.yDebugStr("开始IniLyrInfo...");
            IniLyrInfo();
            DebugTool.yDebugStr("结束IniLyrInfo...");

            DebugTool.yDebugStr("开始GetEntityList...");
            GetEntityList();
            DebugTool.yDebugStr("结束GetEntityList...");

            // Checked after GetEntityList so that an override still runs even when the layer is
            // missing.
            if (lyrInfo == null)
            {
                strErrorContent = "NONSHOW";
                return false;
            }
            if (entityNum == null)
            {
                DebugTool.yDebugStr("entityNum==null");
            }
            else
            {
                DebugTool.yDebugStr(string.Format("要显示的图元个数:{0}", entityNum.Count));
            }

            if ( lyrInfo.TmpSFCls == null)
            {
                DebugTool.yDebugStr("lyrInfo.TmpSFCls==null");
            }
            else
            {
                if (lyrInfo.TmpSFCls.Count <= 0)
                {
                    DebugTool.yDebugStr("lyrInfo.TmpSFCls.Count <=0");
                }
            }

            DebugTool.yDebugStr("开始GetLayerParm...");
            List<long> LstSubIds = new List<long>();
            List<LyrParm> lstLyr = new List<LyrParm>();

            LyrParm pLyrParm = null;
            DebugTool.yDebugStr("图层名:" + lyrInfo.strLayerName);
            DebugTool.yDebugStr("lyrInfo.TmpSFCls.Count:" + (lyrInfo.TmpSFCls != null ? lyrInfo.TmpSFCls.Count.ToString() : "null"));
            // The point/line/area class is preferred; the annotation class is used only when the
            // first is null or empty, and if both are unusable the call fails with "NONSHOW".
            if (lyrInfo.TmpSFCls != null && lyrInfo.TmpSFCls.Count > 0)
            {
                if (!string.IsNullOrWhiteSpace(strSubjectType))
                {
                    // Selecting with a null query walks every record of the class.
                    RecordSet pRecordSet = lyrInfo.TmpSFCls.Select(null);
                    if (pRecordSet != null && pRecordSet.Count > 0)
                    {
                        pRecordSet.MoveFirst();
                        while (!pRecordSet.IsEOF)
                        {
                            // A record counts as a subject when its value in that field is
                            // non-blank; for example values "A", "", " " yield one id.
                            string strValue = pRecordSet.Att.GetFldToStr(strSubjectType);
                            if (!string.IsNullOrWhiteSpace(strValue))
                            {
                                LstSubIds.Add(pRecordSet.CurrentID);
                            }
                            pRecordSet.MoveNext();
                        }
                    }
                }
                pLyrParm = new LyrParm(lyrInfo.strLayerName, lyrInfo.TmpSFCls, entityNum, strKeyFldName);
            }
            else if (lyrInfo.TmpAnnCls != null && lyrInfo.TmpAnnCls.Count > 0)
            {
                pLyrParm = new LyrParm(lyrInfo.strLayerName, lyrInfo.TmpAnnCls, entityNum, strKeyFldName);
            }
            else
            {
                strErrorContent = "NONSHOW";
                return false;
            }
            DebugTool.yDebugStr("结束GetLayerParm...");

            lstLyr.Add(pLyrParm);
            bool bJump = false;
            if (!string.IsNullOrEmpty(bJumpToRcd))
            {
                // Any other non-empty text turns jumping on; for example "1" or "yes" give true
                // and "0" gives false.
                bJump = bJumpToRcd.CompareTo("0") == 0 ? false : true;
            }
          
            DebugTool.yDebugStr("开始AttForm_CZCDYD...");
            AttForm_CZCDYD FRM = new AttForm_CZCDYD(lstLyr, bJump,LstSubIds);
            DebugTool.yDebugStr("结束AttForm_CZCDYD...");
            // The dialog is modal, so Oper returns only after the user closes it.
            DialogResult pResule = FRM.ShowDialog();
            // Only Cancel counts as failure, and it also turns off AO_Driver._bShowBGResult; any
            // other result returns true.
            if (pResule == DialogResult.Cancel)
            {
                strErrorContent = "操作取消";
                AO_Driver._bShowBGResult = false;
                return false;
            }

            return true;
        }
    }
}
