/*
 * Applies a code and name change to those land-use parcels (地类图斑) that lie inside a drawn overlay.
 * This differs from a whole-selection rename. GetChangedOids turns the global line or region
 * overlay into a line class and runs a native containment test to collect the affected parcel
 * OIDs. The same OID list then drives three steps: collecting codes in HGCommand, mapping old
 * codes to new ones in FormHG_XZQAtt, and applying the rename in HG_CodeNameChange. Only the
 * listed parcels are touched.
 */
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using Bridador.BaseOneMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseDC;
using Bridador.BaseSurveyAlter;

namespace Bridador.SurveyAlter
{
	public class HG_MG_Drfwhg : MG_AlterOper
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
        public HG_MG_Drfwhg()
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
            m_lyrDltbInfo = mg_contextObj.GetLayerInfo(FN_LNDUSE_MG.strDltb);
            List<long> listchangedOids = new List<long>();
            //这个临时变量控制需要应用的图斑的oid
            listZlcode2Name = new List<sutCodeName>();
            listQscode2Name = new List<sutCodeName>();
            // The code lists are created before this check, so they exist even when the operation
            // stops here without an error text.
            if (m_lyrDltbInfo == null || m_lyrDltbInfo.TmpSFCls.Count <= 0)
            {
                return false;
            }
            
            GetChangedOids(m_lyrDltbInfo.TmpSFCls, listchangedOids);  //获取变化图斑
			// GetChangedOids returns without adding anything when neither overlay class exists or
			// the region-to-line conversion fails. An empty list therefore covers all of those
			// cases and produces this one message.
			if(listchangedOids==null || listchangedOids.Count==0)
			{
				strErrorContent = "查找需要变化的图斑失败!";
				return false;
			}
			
			HGCommand hg_comd = new HGCommand(m_lyrDltbInfo, null, null,null,listchangedOids);
            hg_comd.GetAllZLQSCode(listZlcode2Name, listQscode2Name);
            FormHG_XZQAtt frmXZQAtt = new FormHG_XZQAtt(listZlcode2Name, listQscode2Name, null, FormHG_TypeChoose.m_ChooseGHTyp);
            if (frmXZQAtt.ShowDialog() != DialogResult.Yes)
            {
                strErrorContent = "变更操作取消";
                return false;
            }
            old2NewZlInfo = frmXZQAtt.m_old2NewZlInfo;
            old2NewQsInfo = frmXZQAtt.m_old2NewQsInfo;
            // This differs from the whole-layer variant: passing listchangedOids here limits the
            // rename to the parcels found inside the overlay.
            HG_CodeNameChange hg_CodeNameChange = new HG_CodeNameChange(m_lyrDltbInfo.TmpSFCls, listchangedOids, null, null, null, null);
            hg_CodeNameChange.Function(old2NewZlInfo, old2NewQsInfo);

			return true;
		}
		
		/// <summary>
		/// 获取变化的OIDS
		/// </summary>
		/// <param name="sfclsTmp"></param>
		/// <param name="listChangedOids"></param>
		private void GetChangedOids(SFeatureCls sfclsTmp,List<long> listChangedOids)
		{
			//覆盖层
			SFeatureCls sfclsLine = GApp.g_iaTool._sfclsLin;
			SFeatureCls sfclsReg = GApp.g_iaTool._sfclsReg;
			if(sfclsLine == null && sfclsReg == null)
				return ;
			// The region-to-line conversion needs a scratch class, so it is built in a temporary
			// in-memory database. Every exit path after the database opens is meant to free it.
			DataBase db = DataBase.OpenTempDB();  //打开内存数据库
			// A region overlay takes priority. Its boundaries are converted into a new line class
			// that replaces the global line class for the containment test. When only a line
			// overlay exists, it is used directly.
			if(sfclsReg != null)
			{
				sfclsLine = new SFeatureCls(db);
				if (sfclsLine.Create(Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.GeomLine, 0, 0, null) < 0 ||
				    BaseClsOper.bridadorGetSFClsLineFromReg(sfclsReg, sfclsLine, null, false) == false)
				{
					if(db != null)
					{
						DataBase.FreeTempDB(db);
					}
					return ;
				}
			}
			long[] ids = null;
            // The native call writes the hit count into ids[0] and the OIDs after it. That needs
            // up to Count+1 slots, and one more slot is kept spare. For example, with 5 parcels
            // the array holds 7 longs, and after 3 hits ids[0] is 3 with the OIDs in ids[1] to
            // ids[3].
            ids = new long[m_lyrDltbInfo.TmpSFCls.Count + 2];
            AlterCPlusOper.BaseSpaRegContainReg(sfclsLine.Handle, null, sfclsTmp.Handle, ids, 0.001);			
			// Starting at 1 and running to ids[0] inclusive skips the count slot and reads exactly
			// the returned OIDs.
			for (int i = 1; i <= ids[0]; i++)
			{
				listChangedOids.Add(ids[i]);
			}
			if(db != null)
			{
				DataBase.FreeTempDB(db);  //释放内存数据库。
			}
		}
	}
}
