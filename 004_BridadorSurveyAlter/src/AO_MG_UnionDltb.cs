/*
 * Merges the features of the 地类图斑 temp class through one native call and then copies the
 * attributes of the first selected feature onto the result. Oper reads the tolerance, grouping
 * field, area field and non-inherited field settings, and it needs at least two selected OIDs. The
 * merge counts as failed when more than one temp feature remains afterwards. Otherwise
 * AlterCommonOper.UnionSeleRegInheritFirstAtt applies the saved record to oids[1], skipping the
 * listed fields.
 */
using System;
using System.Collections.Generic;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Analysis = MapGIS.Analysis.SpatialAnalysis;
using MapGIS.Analysis;
using Bridador.SurveyAlter;
using Bridador.BaseGisOper;
using Bridador.Subject;
using Bridador.ToolOper;
using Bridador.GisOper;
using Bridador.BaseAlter;
using Bridador.BaseOneMap;
using Bridador.MGBaseSurvey;
namespace Bridador.SurveyAlter
{
    /// <summary>
    ///  合并地类图斑，与ArcGIS的合并接口效果一致，包括了相同地类合并，和不相同地类合并（主要分析继承关系）
    /// </summary>
    public class AO_MG_UnionDltb : MG_AlterOper
    { 
        /// <summary>
        /// 构造函数
        /// </summary>
        public AO_MG_UnionDltb()
        {
            this.m_bShowProgress = false;
        }
        /// <summary>
        /// 具体的操作
        /// </summary>
        /// <param name="iOperCode"></param>
        /// <returns></returns>
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null || dicPar == null)
            {
                return false;
            }
            #region 声明中间变量
            string strEsp = "";
            string strGroupFld="";
            string strMpArea = "";
            //长文本类型的属性继承字段，对长文本类型无法在M9.5的C++代码里进行属性继承，因此需要转到C#代码实现
            string strUnInheritFld = null;
            string[] arrayUnInherFld = null;
            double esp = 0.0001;
            //arcgis 默认继承属性
            long DefaultFmID = 0;//归并地类图斑OID
            long[] oidMerge = null;
            Record strRecordFmID = new Record();
            List<string> strLst = new List<string>();
            #endregion
            #region 读取配置文件
            MG_LayerInfo tmpLayInfo = mg_contextObj.GetTmpLayerInfo(FN_LNDUSE_MG.strDltb);
            if (tmpLayInfo == null)
            {
                return false;
            }
            #region 根据合并分组字段求满足继承关系的图斑集合
            dicPar.TryGetValue(OPER_PARNAME.strEsp, out strEsp);
            dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strGroupFld);
            dicPar.TryGetValue(OPER_PARNAME.strUniAreaFld, out strMpArea);
            dicPar.TryGetValue(OPER_PARNAME.strUnInheritFld, out strUnInheritFld);
            if (!string.IsNullOrWhiteSpace(strEsp))
            {
                esp = Convert.ToDouble(strEsp);
            }
            if (strUnInheritFld != null)
            {
                // Field names are lowercased and split on commas, with empty entries dropped:
                // "A,,B" gives ["a", "b"].
                strUnInheritFld = strUnInheritFld.ToLower();
                arrayUnInherFld = strUnInheritFld.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }

            #endregion

            #endregion
            #region 操作
            #region 取当前选中的第一图元及属性
            // At least two OIDs must be selected.
            if ((GApp.g_iaTool._OperIDs == null || GApp.g_iaTool._OperIDs.Count <= 1))
            {
                strErrorContent = "不符合合并要求，至少选中两个图元";
                return false;
            }

            // The first selected OID is looked up in CurSFCls, and its record becomes the
            // attribute source for the merged feature.
            long fromOID = GApp.g_iaTool._OperIDs[0];
            strRecordFmID = tmpLayInfo.CurSFCls.GetAtt(fromOID);


            #endregion

            #region 求待合并图元集合
            //临时层图元个数
            long[] oids = new long[tmpLayInfo.TmpSFCls.Count + 1];//包含了2ID信息的结果图元
            //临时层图斑数量
            int count = tmpLayInfo.TmpSFCls.Count;

            // The array holds one slot more than the current temp feature count, and the native
            // call fills it. The call runs over the whole temp class, using the tolerance,
            // grouping field and area field.
            AlterCPlusOper.UnionRegAndArcByAtt(tmpLayInfo.TmpSFCls.Handle, null, IntPtr.Zero, IntPtr.Zero, esp, strGroupFld, strMpArea, oids);

            #endregion
            #region 继承属性
            count = tmpLayInfo.TmpSFCls.Count;
            // More than one remaining feature means the union did not reduce to a single feature.
            // The error lists the grouping fields joined with "、": "地类编码,权属单位代码" becomes
            // "地类编码、权属单位代码".
            if (count > 1)
            {
                string sFields = "";
                string[] arrayField = null;
                arrayField = strGroupFld.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string fld in arrayField)
                {
                    sFields = sFields + fld + "、";
                }
                if (sFields.EndsWith("、"))
                {
                    sFields = sFields.TrimEnd('、');
                }

                strErrorContent = string.Format("合并图斑失败！请确保要合并图斑相邻,并且下列属性值相同：{0}", sFields);
                return false;
            }
            else
            {
                // Without configured names, six fixed fields are excluded from inheritance.
                // Otherwise the configured lowercase names are excluded.
                if (arrayUnInherFld == null || arrayUnInherFld.Length == 0)
                {
                    //不需要继承的属性，需要添加更多需要继承的属性，例如：地类编码
                    strLst.AddRange(new string[] { "from_stateid", "to_stateid", "mparea", "mpperimeter", "图斑面积", "图斑地类面积" });
                }
                else
                {
                    strLst.AddRange(arrayUnInherFld);
                }
                // Copies the saved record onto the feature whose OID the native call placed at
                // index 1, leaving out the fields in strLst.
                AlterCommonOper.UnionSeleRegInheritFirstAtt(tmpLayInfo.TmpSFCls, strRecordFmID, oids[1], strLst);

            }
            #endregion
            #endregion
            return true;
        }
    }
}
