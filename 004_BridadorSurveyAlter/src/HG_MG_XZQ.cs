/*
 * Carries out a town-to-town (Town2Town) administrative-area change on the land-use parcel layer
 * through two dialogs. FormSelChangeXzqEdit gathers the original area codes and the target code.
 * HGCommand uses the original codes to collect the affected location and ownership codes and to
 * refresh the layer's current OIDs. FormHG_XZQAtt then lets the user map each old code to a new
 * one, and HG_CodeNameChange writes those maps into the layer's temporary class.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using Bridador.BaseDC;
using Bridador.BaseSurveyAlter;
using MapGIS.GeoObjects;

namespace Bridador.SurveyAlter
{
	/// <summary>
	/// 行政区变更操作
	/// </summary>
	public class HG_MG_XZQ : MG_AlterOper
    {
        /// <summary>
        /// 行政区层
        /// </summary>
        protected MG_LayerInfo m_lyrXzqInfo;

        /// <summary>
        /// 功能层：地类图斑
        /// </summary>
        protected MG_LayerInfo m_lyrDltbInfo;

        #region 私有成员
        private List<sutCodeName> listZlcode2Name;//记录变更后的工作分类的集合

        private List<sutCodeName> listQscode2Name;//记录变更后的权属性质的集合

        private Dictionary<sutCodeName, sutCodeName> old2NewZlInfo;//记录变更前后工作分类的字典

        private Dictionary<sutCodeName, sutCodeName> old2NewQsInfo;//记录变更前后权属性质的字典
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public HG_MG_XZQ()
            : base()
        {
            m_bShowProgress = false; //执行过程显示进度窗体
        }
	
		/// <summary>
		/// 子类重载操作函数
		/// </summary>
		/// <param name="iOperCode">操作代码</param>
		/// <returns>是则成功否则失败</returns>
		public override bool Oper(int iOperCode)
		{
            //获取相关图层
			m_lyrXzqInfo = mg_contextObj.GetLayerInfo(FN_COMM_MG.strXzq);
			m_lyrDltbInfo = mg_contextObj.GetLayerInfo(FN_LNDUSE_MG.strDltb);

            //申明list
            listZlcode2Name = new List<sutCodeName>();
            listQscode2Name = new List<sutCodeName>();
            // These dictionaries are filled here but replaced by the dialog's maps once
            // FormHG_XZQAtt is confirmed. Until then they serve only as empty starting values.
            old2NewZlInfo = new Dictionary<sutCodeName, sutCodeName>();
            //申明字典
            old2NewQsInfo = new Dictionary<sutCodeName, sutCodeName>();

            FormSelChangeXzqEdit frmXzqEdit = new FormSelChangeXzqEdit(HGOperType.Town2Town.ToString(),null);
            //弹出属性修改界面
            if ((!(frmXzqEdit.ShowDialog()==DialogResult.OK))||( null== frmXzqEdit.listStuOriCode2Name )||(!(frmXzqEdit.listStuOriCode2Name.Count>0)))
            {
                strErrorContent = "变更操作取消";
                return false;
            }
            
            //更新工作分类list
            HGCommand hg_comd = new HGCommand(m_lyrDltbInfo, null, null, frmXzqEdit.listStuOriCode2Name, null);
            
            hg_comd.GetAllZLQSCode(listZlcode2Name, listQscode2Name);
           // The current OIDs are refreshed here, after the codes have been collected from the
           // chosen original areas and before the rename.
           hg_comd.UpdataAllCurOids(); 

            //遍历工作分类registry下是否有需要变更的code
            FormHG_XZQAtt frmXZQAtt = new FormHG_XZQAtt(listZlcode2Name, listQscode2Name, frmXzqEdit.stuDesCode2Name, HGOperType.Town2Town.ToString());
            // The first dialog is accepted with OK, while this one must return Yes. Any other
            // result cancels the change.
            if (frmXZQAtt.ShowDialog() != DialogResult.Yes)
            {
                strErrorContent = "变更操作取消";
                return false;
            }
            old2NewZlInfo = frmXZQAtt.m_old2NewZlInfo;
            old2NewQsInfo = frmXZQAtt.m_old2NewQsInfo;
            // The rename runs over the whole temporary parcel class, with no OID list to limit it.
            HG_CodeNameChange hg_CodeNameChange = new HG_CodeNameChange(m_lyrDltbInfo.TmpSFCls, null, null, null, null, null);
            hg_CodeNameChange.Function(old2NewZlInfo, old2NewQsInfo);

			return true;
		}	
	}
}
