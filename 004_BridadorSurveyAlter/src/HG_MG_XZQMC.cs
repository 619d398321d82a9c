/*
 * Renames one administrative area and carries the new name everywhere it is held. The code is a
 * single-source change: every location and ownership code found for the original area is mapped to
 * the same target code and name, and HG_CodeNameChange applies those maps to the land-use parcel
 * layer. Village survey areas (村级调查区) and administrative areas whose code matches the target are
 * copied to a scratch class, renamed in bulk and copied into their layers' temporary classes, and
 * their OIDs are added to CurIDS. Finally the region tool's name table is updated for the
 * normalised code and then reloaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using Bridador.BaseOneMap;
using Bridador.BaseSurveyAlter;

namespace Bridador.SurveyAlter
{
	/// <summary>
	/// 修改行政区属性
	/// </summary>
	public class HG_MG_XZQMC : MG_AlterOper
    {
        /// <summary>
        /// 行政区层
        /// </summary>
        protected MG_LayerInfo m_lyrXzqInfo;

        /// <summary>
        /// 功能层：地类图斑
        /// </summary>
        protected MG_LayerInfo m_lyrDltbInfo;

        /// <summary>
        /// 层信息：村级调查区
        /// </summary>
        protected MG_LayerInfo m_lyrCjdcqInfo;

        #region 私有成员
        private List<sutCodeName> listZlcode2Name;//记录变更后的工作分类的集合

        private List<sutCodeName> listQscode2Name;//记录变更后的权属性质的集合

        private Dictionary<sutCodeName, sutCodeName> old2NewZlInfo;//记录变更前后工作分类的字典

        private Dictionary<sutCodeName, sutCodeName> old2NewQsInfo;//记录变更前后权属性质的字典
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public HG_MG_XZQMC()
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
			m_lyrCjdcqInfo = mg_contextObj.GetLayerInfo("村级调查区");

            //申明list
            listZlcode2Name = new List<sutCodeName>();
            listQscode2Name = new List<sutCodeName>();
            old2NewZlInfo = new Dictionary<sutCodeName, sutCodeName>();
            //申明字典
            old2NewQsInfo = new Dictionary<sutCodeName, sutCodeName>();

            FormModifyXZQName frmXzqName = new FormModifyXZQName(HGOperType.TownCodeChange);
            //弹出修改界面
            if (frmXzqName.ShowDialog() != DialogResult.OK)
            {
                strErrorContent = "变更操作取消";
                return false;
            }
            // HGCommand takes a list of original codes, so the single code chosen in the dialog is
            // wrapped in a one-item list.
            List<sutCodeName> oldCode = new List<sutCodeName>();
            oldCode.Add(frmXzqName.stuOriCode2Name);

            //更新工作分类list
            HGCommand hg_comd = new HGCommand(m_lyrDltbInfo, null, null, oldCode, null);
            hg_comd.GetAllZLQSCode(listZlcode2Name, listQscode2Name);
            hg_comd.UpdataAllCurOids();

            //遍历工作分类registry下是否有需要变更的code
            sutCodeName desCode2Name = frmXzqName.stuDesCode2Name;
            // Every collected code maps to the same destination. A code that appears twice in the
            // list would make Dictionary.Add throw.
            foreach(sutCodeName strZlcode in listZlcode2Name)
            {
                old2NewZlInfo.Add(strZlcode, frmXzqName.stuDesCode2Name);
            }

            foreach (sutCodeName strQscode in listQscode2Name)
            {
                old2NewQsInfo.Add(strQscode, frmXzqName.stuDesCode2Name);
            }
            HG_CodeNameChange hg_CodeNameChange = new HG_CodeNameChange(m_lyrDltbInfo.TmpSFCls, null, null, null, null, null);
            hg_CodeNameChange.Function(old2NewZlInfo, old2NewQsInfo);



            #region 村级调查区和行政区范围修改对应的座落单位名称
            //1按代码获取村级调查区图层
            //2更新对应村级调查区的座落单位名称
            if (m_lyrCjdcqInfo != null || m_lyrXzqInfo != null)
            {
                string sCode = desCode2Name.strCode;
                string sName = desCode2Name.strName;
                //村级调查区
                if (m_lyrCjdcqInfo != null)
                {
                    // The trailing zeros are trimmed, and a 10 to 12 character result is padded
                    // back to 12 to form a village-level code. Any other length falls back to the
                    // full code. For example, 420102003001 stays 420102003001, while 420102003000
                    // trims to 9 characters and so uses the full 420102003000.
                    string sTemp = sCode.TrimEnd(new char[] { '0' });
                    if (sTemp.Length <= 12 && sTemp.Length > 9)
                    {
                        sTemp = sTemp.PadRight(12, '0');
                    }
                    else
                    {
                        sTemp = sCode;
                    }
                    // Single quotes in the code are doubled so the value stays inside the quoted
                    // string literal of the filter expression.
                    List<long> listOID_CJDCQs = BaseClsOper.bridadorGetOidsByExp(m_lyrCjdcqInfo.CurSFCls, "座落单位代码='" + sTemp.Replace("'", "''") + "'");
                    if (listOID_CJDCQs != null && listOID_CJDCQs.Count > 0)//存在的话，就负责更新
                    {
                        // The matched features are copied into a scratch class and renamed there
                        // with AttSetBat. They are then copied into TmpSFCls, so the edit lands in
                        // the working copy and not in CurSFCls.
                        MapGIS.GeoDataBase.IVectorCls sfclsCJDCQ = BaseClsOper.bridadorGetTempClsFromCls(m_lyrCjdcqInfo.CurSFCls, listOID_CJDCQs);
                        if (sfclsCJDCQ == null || sfclsCJDCQ.Count == 0)
                        {
                            strErrorContent = "更新村级调查区失败,拷贝待更新的图斑失败";
                            return false;
                        }
                        if (!SurveyAttOper.AttSetBat(sfclsCJDCQ, "座落单位名称", sName))
                        {
                            strErrorContent = "修改村级调查区对应的座落单位名称失败";
                            return false;
                        }
                        if (!BaseClsOper.bridadorClsCopy(m_lyrCjdcqInfo.TmpSFCls, sfclsCJDCQ, "", false, false))
                        {
                            strErrorContent = "更新村级调查区失败,拷贝待更新的图斑失败";
                            return false;
                        }
                        m_lyrCjdcqInfo.CurIDS.AddRange(listOID_CJDCQs);
                    }
                }

                //行政区
                if (m_lyrXzqInfo != null)
                {
                    // Same normalisation at administrative-area level: a trimmed length of 6 to 9
                    // is padded to 9, otherwise the full code is used. For example, 420102003000
                    // trims to 420102003 and matches that code.
                    string sTemp = sCode.TrimEnd(new char[] { '0' });
                    if (sTemp.Length >= 6 && sTemp.Length <= 9)
                    {
                        sTemp = sTemp.PadRight(9, '0');
                    }
                    else
                    {
                        sTemp = sCode;
                    }
                    List<long> listOID_XZQs = BaseClsOper.bridadorGetOidsByExp(m_lyrXzqInfo.CurSFCls, "行政区代码='" + sTemp.Replace("'", "''") + "'");
                    if (listOID_XZQs != null && listOID_XZQs.Count > 0)
                    {
                        MapGIS.GeoDataBase.IVectorCls sfclsXZQ = BaseClsOper.bridadorGetTempClsFromCls(m_lyrXzqInfo.CurSFCls, listOID_XZQs);
                        if (sfclsXZQ == null || sfclsXZQ.Count == 0)
                        {
                            strErrorContent = "更新行政区失败,拷贝待更新的图斑失败";
                            return false;
                        }
                        if (!SurveyAttOper.AttSetBat(sfclsXZQ, "行政区名称", sName))
                        {
                            strErrorContent = "修改行政区对应的座落单位名称失败";
                            return false;
                        }
                        if (!BaseClsOper.bridadorClsCopy(m_lyrXzqInfo.TmpSFCls, sfclsXZQ, "", false, false))
                        {
                            strErrorContent = "更新行政区失败,拷贝待更新的图斑失败";
                            return false;
                        }
                        m_lyrXzqInfo.CurIDS.AddRange(listOID_XZQs);
                    }
                }
            }
            #endregion
            // Trim removes zeros at both ends. The result is then padded to the nearest 6, 9 or 12
            // character level, and lengths that already fit are left unchanged. For example,
            // 420100000000 becomes 4201 and then 420100. The region tool's name is updated for
            // this key, and its table is reloaded afterwards so the new name takes effect.
            string xzqDM = frmXzqName.stuDesCode2Name.strCode.Trim(new char[] { '0' });
            if (xzqDM.Length < 6)
            {
                xzqDM = xzqDM.PadRight(6, '0');
            }
            else if (xzqDM.Length > 6 && xzqDM.Length < 9)
            {
                xzqDM = xzqDM.PadRight(9, '0');
            }
            else if (xzqDM.Length > 9 && xzqDM.Length < 12)
            {
                xzqDM = xzqDM.PadRight(12, '0');
            }

            ((BaseRegionTool)BridadorFrame.RegionTool).UpdateNameByCode(xzqDM, frmXzqName.stuDesCode2Name.strName);
            // 刷新缓存
            ((BaseRegionTool)BridadorFrame.RegionTool).ReloadTable();
            

			return true;
		}	
	}
}
