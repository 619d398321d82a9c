/*
 * Builds the history (_history) and change (_alter) annotation classes beside a formal annotation
 * class in the same database. Both go through OpenOrCreateAnnCls, which either creates the class
 * with the formal class's dataset, spatial reference and fields, or opens the existing one. In the
 * second case, unless bApplyToAll is set, it asks the user whether to overwrite, and the answer is
 * read from FrmIfExist.bCover. Each generator returns the class URL, read before the class is
 * closed, or null on failure.
 */
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 注记层的变更层(_alter)与历史层(_history)：与简单要素类的做法相同
    /// </summary>
    public partial class Alter2Formal
    {
        /// <summary>
        /// 生成注记类的历史层，返回其URL，失败返回null
        /// </summary>
        public string GenerateHistoryAnnCls(AnnotationCls annCls, string strLyrName)
        {
            if (annCls == null)
                return null;

            AnnotationCls historyAnnCls = OpenOrCreateAnnCls(annCls, annCls.ClsName + "_history", strLyrName, "历史层");
            if (historyAnnCls == null)
                return null;

            // An existing history class is emptied only when overwrite was chosen; a newly created
            // one is already empty.
            if (historyAnnCls.Count > 0 && FrmIfExist.bCover)
            {
                historyAnnCls.Clear();
            }

            string strUrl = historyAnnCls.URL;
            AlterCommonOper.ModifyFromAndToFld(historyAnnCls);
            historyAnnCls.Close();
            return strUrl;
        }

        /// <summary>
        /// 生成注记类的变更层(删除正式层的历史图元后拷贝)，返回其URL，失败返回null
        /// </summary>
        public string GenerateAlterAnnCls(AnnotationCls annCls, string strLyrName)
        {
            if (annCls == null)
                return null;

            //先删除存在的历史图元
            List<long> lstDelFid = BaseClsOper.bridadorGetOidsByExp(annCls, "FROM_STATEID > 0");
            // Features with FROM_STATEID > 0 are removed from the formal class first. The first
            // failing delete shows a message and returns null, and the deletions already made stay
            // in place.
            if (lstDelFid != null && lstDelFid.Count > 0)
            {
                DebugTool.yDebugStr("开始删除历史注记");
                foreach (long lFid in lstDelFid)
                {
                    if (!annCls.Delete(lFid))
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("图层{0}删除图元{1}失败", strLyrName, lFid));
                        return null;
                    }
                }
            }

            // Checked before OpenOrCreateAnnCls, which would create the class. A newly created
            // class shows no dialog, so FrmIfExist.bCover may still hold an earlier answer; bNew
            // is what forces the copy into a fresh class.
            bool bNew = annCls.GDataBase != null && annCls.GDataBase.XClsIsExist(XClsType.XSFT_ANNCLS, annCls.ClsName + "_alter") <= 0;
            AnnotationCls annClsChange = OpenOrCreateAnnCls(annCls, annCls.ClsName + "_alter", strLyrName, "变更层");
            if (annClsChange == null)
                return null;

            //新建的变更层是空层，已存在的层在确认覆盖时重新拷贝
            if (bNew || FrmIfExist.bCover)
            {
                // If the copy fails, the change class is closed and null is returned, after the
                // formal-class deletions above have already been made.
                if (!BaseClsOper.bridadorClsCopy(annClsChange, annCls, null, true, true))
                {
                    DebugTool.yDebugStr("拷贝图层失败");
                    annClsChange.Close();
                    return null;
                }
            }
            string strUrl = annClsChange.URL;
            AlterCommonOper.ModifyFromAndToFld(annClsChange);
            annClsChange.Close();

            //正式层删除状态字段
            List<string> lstFail = new List<string>();
            // Each state field that is present is deleted and applied with UpdateFields one at a
            // time. A failure is only logged, and the URL is still returned.
            foreach (string strFld in new string[] { "FROM_STATEID", "TO_STATEID", "PRJ_LOCK" })
            {
                Fields flds = annCls.Fields;
                int iNo = flds == null ? -1 : flds.FindField(strFld);
                if (iNo < 0)
                    continue;
                flds.DeleteField(iNo);
                if (annCls.UpdateFields(flds) <= 0)
                {
                    lstFail.Add(strFld);
                }
            }
            if (lstFail.Count > 0)
            {
                DebugTool.yDebugStr(string.Format("正式层删除字段{0}失败", string.Join(",", lstFail)));
            }
            return strUrl;
        }

        /// <summary>
        /// 打开同库中名为strName的注记类；不存在则按原注记类的结构创建。已存在时询问是否覆盖(结果在FrmIfExist.bCover)
        /// </summary>
        private AnnotationCls OpenOrCreateAnnCls(AnnotationCls annCls, string strName, string strLyrName, string strKind)
        {
            DataBase db = annCls.GDataBase;
            if (db == null)
                return null;

            AnnotationCls annClsRet = new AnnotationCls(db);
            // A positive result is the existing class's id, which is used to open it.
            int nClsType = db.XClsIsExist(XClsType.XSFT_ANNCLS, strName);
            if (nClsType <= 0)
            {
                if (annClsRet.Create(strName, annCls.DsID, annCls.SrID, annCls.Fields) <= 0)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("创建图层{0}的{1}失败", strLyrName, strKind));
                    return null;
                }
                return annClsRet;
            }

            annClsRet.Open(nClsType, 0);
            // Once the user ticks apply-to-all, later calls skip the dialog and reuse the last
            // answer left in FrmIfExist.bCover.
            if (!bApplyToAll)
            {
                FrmIfExist fr = new FrmIfExist(string.Format("图层{0}已存在{1},是否覆盖重新生成", strLyrName, strKind), bApplyToAll);
                fr.ShowDialog();
                this.bApplyToAll = fr.checkEditApplyToAll.Checked;
            }
            return annClsRet;
        }
    }
}
