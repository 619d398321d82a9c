/*
 * Rewrites administrative codes and their paired name fields on features in a region layer, a line
 * layer and a third layer. The constructor records, for each layer given, which object IDs to
 * process. Function builds code-to-name lookups from the keys of two old-to-new maps, one for the
 * ZL code fields and one for the QS code fields. It then walks each layer's features. Where a code
 * field holds a known old code, it writes the new code and the new name, and writes each record
 * back. Which fields are examined depends on the layer's geometry type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.MapEditor.Plugin;
using MapGIS.GeoObjects.Att;
using Bridador.BaseSurveyAlter;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 外业修编 行政区划代码名称变更
    /// </summary>
    public class HG_CodeNameChange
    {
        //key：待处理的图层 value：所有待处理的OID
        private Dictionary<SFeatureCls, List<Int64>> m_DicSfcls = new Dictionary<SFeatureCls, List<Int64>>();

        //赋值名称用的字典，暂行方案！！！
        Dictionary<string, string> dicCode2NameZl = null;
        /// <summary>
        /// Maps each old QS code to its old name. It is rebuilt from old2NewQsInfo's keys on every
        /// call to Function.
        /// </summary>
        Dictionary<string, string> dicCode2NameQs = null;
        Dictionary<string, string> dicCode2CodeTbbh = null;

        /// <summary>
        /// A null layer is skipped, so any of the three layers may be left out.
        /// </summary>
        public HG_CodeNameChange(SFeatureCls sfclsReg, List<Int64> oidsReg,
                            SFeatureCls sfclsLine, List<Int64> oidsLine,
                            SFeatureCls sfclsPnt,List<Int64> oidsPnt)
                    
        {
            // The layers become dictionary keys. Passing the same layer twice makes Dictionary.Add
            // throw an ArgumentException.
            SetChangeOids(sfclsReg, oidsReg);
            SetChangeOids(sfclsLine, oidsLine);
            SetChangeOids(sfclsPnt, oidsPnt);
        }

        /// <summary>
        /// 赋值待处理的图层要素对象
        /// </summary>
        /// <param name="sfclsTmp"></param>
        /// <param name="oidsTmp"></param>
        private void SetChangeOids(SFeatureCls sfclsTmp, List<Int64> oidsTmp)
        {
            if (sfclsTmp == null)
            {
                return;
            }
            if (oidsTmp == null || oidsTmp.Count <= 0)
            {
                // A null or empty ID list is replaced by the result of querying the layer with a
                // null expression.
                oidsTmp = BaseClsOper.bridadorGetOidsByExp(sfclsTmp, null);
            }

            m_DicSfcls.Add(sfclsTmp, oidsTmp);
        }

        /// <summary>
        /// 执行行政区行政区划界线及权属单位行政区划码名称变更
        /// </summary>
        /// <param name="old2NewZlInfo">暂时后续考虑是从注记信息过滤</param>
        /// <param name="old2NewQsInfo"></param>
        public void Function(Dictionary<sutCodeName, sutCodeName> old2NewZlInfo, Dictionary<sutCodeName, sutCodeName> old2NewQsInfo)
        {
            // Fresh dictionaries on each call keep codes from an earlier run out of this run's
            // lookups.
            dicCode2CodeTbbh = new Dictionary<string, string>();
            dicCode2NameZl = new Dictionary<string, string>();
            dicCode2NameQs = new Dictionary<string, string>();

            // Only the keys, which are old code and old name, are read here. Two keys sharing one
            // code make Add throw, because the lookup is keyed by code alone.
            foreach (var rowValue in old2NewZlInfo.Keys)
            {
                dicCode2NameZl.Add(rowValue.strCode, rowValue.strName);
            }

            foreach (var rowValue in old2NewQsInfo.Keys)
            {
                dicCode2NameQs.Add(rowValue.strCode, rowValue.strName);
            }

            BaseDistributeNum oprdistMdb = new BaseDistributeNum();

            foreach (var item in this.m_DicSfcls.Keys)
            {
                List<string> zldm_flds = new List<string>();
                List<string> qsdm_flds = new List<string>();
                List<string> tbbh_flds = new List<string>();

                List<Int64> oids = this.m_DicSfcls[item];
                // A layer with no IDs to process is skipped.
                if (oids == null || oids.Count <= 0)
                {
                    continue;
                }
                // The geometry type selects the field lists. A type not listed here leaves every
                // list empty, so its features are read and written back unchanged.
                switch (item.GeomType)
                {
                    //注记图层
                    case GeomType.Txt:
                        zldm_flds.AddRange(new string[] { FN_COMM_MG.strZldwdm });
                        qsdm_flds.AddRange(new string[] { FN_COMM_MG.strQsdwdm });
                        break;
                    //线状图层
                    case GeomType.Arc:
                        // Line features carry a value for each side, held in fields suffixed "1"
                        // and "2", and each side is checked separately.
                        zldm_flds.AddRange(new string[] { FN_XZDW_MG.strKctbzldm + "1", FN_XZDW_MG.strKctbzldm + "2" });
                        qsdm_flds.AddRange(new string[] { FN_COMM_MG.strQsdwdm + "1", FN_COMM_MG.strQsdwdm + "2", FN_XZDW_MG.strKctbqsdm + "1", FN_XZDW_MG.strKctbqsdm + "2" });
                        tbbh_flds.AddRange(new string[] { FN_XZDW_MG.strKctbbh + "1", FN_XZDW_MG.strKctbbh + "2" });
                        break;
                    //面图层
                    case GeomType.Region:
                        zldm_flds.AddRange(new string[] { FN_COMM_MG.strZldwdm });
                        qsdm_flds.AddRange(new string[] { FN_COMM_MG.strQsdwdm });
                        tbbh_flds.AddRange(new string[] { FN_LXDW_MG.strZltbbh });
                        break;
                }


                //逐个对象进行修改
                foreach (var oid in oids)
                {
                    string strCodeNew = null;
                    string TbbhNew = null;

                    // The record is loaded once and edited in memory. UpdateAtt below persists all
                    // field changes together.
                    Record rd = item.GetAtt(oid);
                    bool bChanged = false;
                    //租赁代码更新，租赁名称同步更新
                    foreach (var fd in zldm_flds)
                    {
                        object objCode = rd.get_FldVal(fd);
                        // The code is trimmed both for the lookup and for the key built below.
                        if ( objCode != null && dicCode2NameZl.ContainsKey(objCode.ToString().Trim()))
                        {

                            string strZlmc = dicCode2NameZl[objCode.ToString().Trim()];//宏观数据中的租赁名称，不同于代码名称文件
                            sutCodeName old = new sutCodeName();
                            old.strCode = objCode.ToString().Trim();
                            old.strName = strZlmc;
                            // The key is rebuilt from the trimmed code and the name found for it,
                            // so the lookup succeeds only when old2NewZlInfo holds a key equal to
                            // that code and name pair. For example, a field holding " 001 " is
                            // trimmed to "001", which gives name N and then the key {001, N}.
                            sutCodeName newValue = old2NewZlInfo[old];//新的代码名称
                            string strOld = rd.GetFldToStr(fd);//获取旧的代码ZLDWDM

                            if (bChanged == false)
                            {
                                bChanged = true;
                            }

                            rd.set_FldVal(fd, newValue.strCode);
                            // The matching name field is found by replacing "代码" with "名称" in the
                            // code field's name. That field must exist on the layer.
                            rd.set_FldVal(fd.Replace("代码", "名称"), newValue.strName);

                            strCodeNew = newValue.strCode;//新的代码
                        }
                    }
                    //权属代码更新，同步权属单位名称进行更新
                    foreach (var fd in qsdm_flds)
                    {
                        object objCode = rd.get_FldVal(fd);
                        // This follows the same lookup as the ZL fields, but uses the QS
                        // dictionaries.
                        if (objCode != null && dicCode2NameQs.ContainsKey(objCode.ToString().Trim()))
                        {
                            string strQsmc = dicCode2NameQs[objCode.ToString().Trim()];
                            sutCodeName old = new sutCodeName();
                            old.strCode = objCode.ToString().Trim();
                            old.strName = strQsmc;
                            sutCodeName newValue = old2NewQsInfo[old];
                            rd.set_FldVal(fd, newValue.strCode);
                            rd.set_FldVal(fd.Replace("代码", "名称"), newValue.strName);
                        }
                    }

                    // Each processed feature is written back, even when none of its fields
                    // matched.
                    item.UpdateAtt(oid, rd);
                }
            }
        }
    }
}
