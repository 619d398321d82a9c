/*
 * Applies a code and name change to the land-use parcel layer (地类图斑) that the user chooses in a
 * dialog, covering every parcel in the layer's current selection. Oper first reads the distinct
 * location and ownership codes from the parcels. It then shows them in FormHG_XZQAtt so the user
 * can map each old code to a new one. Finally it passes both old-to-new maps to HG_CodeNameChange,
 * which runs against the layer's temporary feature class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using Bridador.BaseOneMap;
using MapGIS.GeoObjects;
using Bridador.BaseSurveyAlter;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 地类图斑工作分类变更
    /// </summary>
	public class HG_MG_Dltbhg : MG_AlterOper
	{
        ///<summary>层信息:地类图斑</summary>
        protected MG_LayerInfo m_lyrDltbInfo = null;

        private List<sutCodeName> listZlcode2Name = null;
        private List<sutCodeName> listQscode2Name = null;
        private Dictionary<sutCodeName, sutCodeName> old2NewZlInfo = null;
        private Dictionary<sutCodeName, sutCodeName> old2NewQsInfo = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public HG_MG_Dltbhg()
            : base()
        {
            m_bShowProgress = false; //执行过程显示进度窗体
        }
        /// <summary>
        /// 重载基类的虚函数
        /// </summary>
        /// <param name="iOperCode">操作代码</param>
        /// <returns>是则成功否则失败</returns>
		public override bool Oper(int iOperCode)
		{
            // The operation needs copied parcels to work on, so a missing layer or an empty
            // temporary class ends it with false. No error text is set in that case.
            m_lyrDltbInfo = mg_contextObj.GetLayerInfo(FN_LNDUSE_MG.strDltb);
            if (m_lyrDltbInfo == null || m_lyrDltbInfo.TmpSFCls.Count <= 0)
            {
                return false;
            }

            listZlcode2Name = new List<sutCodeName>();
            listQscode2Name = new List<sutCodeName>();
            // Passing the layer's CurIDS as the last argument limits the code collection to the
            // currently selected parcel OIDs.
            HGCommand hg_comd = new HGCommand(m_lyrDltbInfo, null, null, null, m_lyrDltbInfo.CurIDS);
            // Fills the two empty lists that were just created. They become the old-code choices
            // offered by the dialog.
            hg_comd.GetAllZLQSCode(listZlcode2Name, listQscode2Name);
            FormHG_XZQAtt frmXZQAtt = new FormHG_XZQAtt(listZlcode2Name, listQscode2Name, null, FormHG_TypeChoose.m_ChooseGHTyp);
            // Only DialogResult.Yes counts as confirmation. Any other result, including closing
            // the window, cancels the change.
            if (frmXZQAtt.ShowDialog() != DialogResult.Yes)
            {
                strErrorContent = "变更操作取消";
                return false;
            }
            old2NewZlInfo = frmXZQAtt.m_old2NewZlInfo;
            old2NewQsInfo = frmXZQAtt.m_old2NewQsInfo;
            // Null is passed where an OID list could go, so the rename is applied to the temporary
            // class as a whole rather than to a chosen subset.
            HG_CodeNameChange hg_CodeNameChange = new HG_CodeNameChange(m_lyrDltbInfo.TmpSFCls, null, null, null, null, null);
            hg_CodeNameChange.Function(old2NewZlInfo, old2NewQsInfo);

			return true;
		}
		
	}
}
