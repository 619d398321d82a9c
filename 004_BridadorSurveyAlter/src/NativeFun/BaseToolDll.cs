/*
 * Survey-change tools over feature classes resolved from native handles. Flow analysis compares
 * two survey rounds of land parcels through an STRtree. It uses an XML code table to bring the
 * earlier round's land class codes in line with the later round, then copies the parcels that have
 * no unchanged counterpart. A second routine copies linear and scattered features whose parcel
 * keys match a historical parcel. A third rounds the ellipsoidal areas of overlay pieces and
 * balances them, group by group, against their source parcels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Bridador.BaseGisOper;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using NetTopologySuite.Geometries;
using NetTopologySuite.Index.Strtree;

namespace Bridador.SurveyAlter.NativeFun
{
    /// <summary>
    /// 工具库 BaseToolDll 的实现：库的导出函数（native/BaseToolDll）转到这里的同名方法（003 年度变更 CompNdChge 调用）。
    /// 类以句柄传入，句柄为0表示没有该类
    /// </summary>
    public static class BaseToolDll
    {
        /// <summary>
        /// 地类图斑的流量分析：前一次调查的图斑（pSfcls_DLTB_SecondSurvey）与本次的（pSfcls_DLTB_ThirdSurvey）比较，
        /// 图形相同（差异面积不过0.01）且地类编码按对照表（strRelationPath：Root/items/item 的 secDLBM 对应 thdDLBM，
        /// 表中没有的按原码）相同的为未变化；AnalysisMode为0时把前一次的变化图斑拷贝到pSfcls_Des（历史层），
        /// 为1时拷贝本次的变化图斑（更新层）。返回拷贝个数，类不对时为-1
        /// </summary>
        public static long BridadorAnalysisFlowChange(IntPtr pSfcls_DLTB_SecondSurvey, IntPtr pSfcls_DLTB_ThirdSurvey, IntPtr pSfcls_Des, int AnalysisMode, string strRelationPath)
        {
            SFeatureCls sfclsSecond = HandleTable.Get(pSfcls_DLTB_SecondSurvey) as SFeatureCls;
            SFeatureCls sfclsThird = HandleTable.Get(pSfcls_DLTB_ThirdSurvey) as SFeatureCls;
            SFeatureCls sfclsDes = HandleTable.Get(pSfcls_Des) as SFeatureCls;
            if (sfclsSecond == null || sfclsThird == null || sfclsDes == null)
            {
                return -1;
            }
            Dictionary<string, string> dicDlbm = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(strRelationPath) && File.Exists(strRelationPath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(strRelationPath);
                foreach (XmlElement item in doc.SelectNodes("Root/items/item"))
                {
                    // For a repeated secDLBM only the first entry is kept.
                    if (!dicDlbm.ContainsKey(item.GetAttribute("secDLBM")))
                    {
                        dicDlbm.Add(item.GetAttribute("secDLBM"), item.GetAttribute("thdDLBM"));
                    }
                }
            }
            // Any AnalysisMode other than 0 behaves like 1.
            SFeatureCls sfclsFrom = AnalysisMode == 0 ? sfclsSecond : sfclsThird;
            SFeatureCls sfclsOther = AnalysisMode == 0 ? sfclsThird : sfclsSecond;
            STRtree<KeyValuePair<Geometry, string>> tree = new STRtree<KeyValuePair<Geometry, string>>();
            foreach (KeyValuePair<long, Geometry> p in BaseSpaAnlyDll.Select(sfclsOther, null))
            {
                // All entries are inserted before the first query, because an STRtree is built on
                // its first query and accepts no inserts afterwards. Codes of the earlier round
                // are mapped through the table in either mode.
                tree.Insert(p.Value.EnvelopeInternal, new KeyValuePair<Geometry, string>(p.Value, Dlbm(sfclsOther, p.Key, sfclsOther == sfclsSecond ? dicDlbm : null)));
            }
            List<long> lstID = new List<long>();
            foreach (KeyValuePair<long, Geometry> p in BaseSpaAnlyDll.Select(sfclsFrom, null))
            {
                string strDlbm = Dlbm(sfclsFrom, p.Key, sfclsFrom == sfclsSecond ? dicDlbm : null);
                // A parcel is unchanged when some candidate with an overlapping envelope has the
                // same code and their symmetric difference has an area of at most 0.01. For
                // example, 0.005 counts as unchanged and 0.02 as changed.
                bool bSame = tree.Query(p.Value.EnvelopeInternal).Any(o => o.Value == strDlbm && o.Key.SymmetricDifference(p.Value).Area <= 0.01);
                if (!bSame)
                {
                    lstID.Add(p.Key);
                }
            }
            // No old-ID field is written. A failed copy returns -1 even if some parcels were
            // already copied.
            return BaseSpaAnlyDll.CopyObj(sfclsFrom, sfclsDes, lstID, null, null) ? lstID.Count : -1;
        }

        /// <summary>
        /// 图斑的地类编码，前一次调查的按对照表换成本次的
        /// </summary>
        private static string Dlbm(SFeatureCls sfcls, long lOid, Dictionary<string, string> dicDlbm)
        {
            // A missing code reads as an empty string, which is then also looked up in the table.
            string strDlbm = sfcls.GetAtt(lOid).GetFldToStr("地类编码") ?? "";
            string strNew;
            return dicDlbm != null && dicDlbm.TryGetValue(strDlbm, out strNew) ? strNew : strDlbm;
        }

        /// <summary>
        /// 按图斑属性取历史层图斑（pHisSfclsDltb）的线状地物与零星地物：线状地物的（扣除图斑座落代码1，扣除图斑编号1）或
        /// （扣除图斑座落代码2，扣除图斑编号2）为某历史图斑的（座落单位代码，图斑编号）时拷贝到pSfclsXzdwHis；
        /// 零星地物的（座落单位代码，座落图斑编号）为某历史图斑的时拷贝到pSfclsLxdwHis。返回1，历史图斑类不对时为0
        /// </summary>
        public static short BaseOperAskXzdwAndLxdwByTbAttEx(IntPtr pHisSfclsDltb, IntPtr pSfclsXzdw, IntPtr pSfclsLxdw, IntPtr pSfclsXzdwHis, IntPtr pSfclsLxdwHis)
        {
            SFeatureCls sfclsDltb = HandleTable.Get(pHisSfclsDltb) as SFeatureCls;
            if (sfclsDltb == null)
            {
                return 0;
            }
            // Historical parcels are keyed by unit code and parcel number joined with "|". The
            // keys come from the IDs that bridadorGetOidsByExp returns for an empty expression.
            HashSet<string> setTb = new HashSet<string>(BaseClsOper.bridadorGetOidsByExp(sfclsDltb, "").Select(l => Key(sfclsDltb.GetAtt(l), "座落单位代码", "图斑编号")));
            // A missing source or target class skips that copy without error, and the result is 1
            // regardless.
            CopyByTb(HandleTable.Get(pSfclsXzdw) as SFeatureCls, HandleTable.Get(pSfclsXzdwHis) as SFeatureCls, setTb,
                new[] { "扣除图斑座落代码1", "扣除图斑编号1" }, new[] { "扣除图斑座落代码2", "扣除图斑编号2" });
            CopyByTb(HandleTable.Get(pSfclsLxdw) as SFeatureCls, HandleTable.Get(pSfclsLxdwHis) as SFeatureCls, setTb,
                new[] { "座落单位代码", "座落图斑编号" });
            return 1;
        }

        private static string Key(Record rcd, string strDwdm, string strTbbh)
        {
            return rcd.GetFldToStr(strDwdm) + "|" + rcd.GetFldToStr(strTbbh);
        }

        private static void CopyByTb(SFeatureCls sfclsFrom, SFeatureCls sfclsTo, HashSet<string> setTb, params string[][] arrKey)
        {
            if (sfclsFrom == null || sfclsTo == null)
            {
                return;
            }
            List<long> lstID = BaseClsOper.bridadorGetOidsByExp(sfclsFrom, "").Where(l =>
            {
                Record rcd = sfclsFrom.GetAtt(l);
                // A key pair is tried only when its first field exists. Linear features that have
                // only the first pair still match on it.
                return arrKey.Any(k => rcd.Fields.FindField(k[0]) >= 0 && setTb.Contains(Key(rcd, k[0], k[1])));
            }).ToList();
            BaseSpaAnlyDll.CopyObj(sfclsFrom, sfclsTo, lstID, null, null);
        }

        /// <summary>
        /// 调平地类图斑更新过程层（pSfclsDltbGxgc，历史层与更新层叠加的结果）的椭球面积：同一历史图斑（GIS_FID_Class1）
        /// 的各块的图斑面积调平到该历史图斑（pSfclsDltbHis）的图斑面积，同一更新图斑（GIS_FID_Class2）的各块的图斑面积0
        /// 调平到该更新图斑（pSfclsDltbGx）的图斑面积（AlterCommonOper.BalanceArea）。返回写了面积的块数，类不对时为-1
        /// </summary>
        public static long BridadorBalanceDltb(IntPtr pSfclsDltbHis, IntPtr pSfclsDltbGxgc, IntPtr pSfclsDltbGx)
        {
            SFeatureCls sfclsHis = HandleTable.Get(pSfclsDltbHis) as SFeatureCls;
            SFeatureCls sfclsGxgc = HandleTable.Get(pSfclsDltbGxgc) as SFeatureCls;
            SFeatureCls sfclsGx = HandleTable.Get(pSfclsDltbGx) as SFeatureCls;
            if (sfclsHis == null || sfclsGxgc == null || sfclsGx == null)
            {
                return -1;
            }
            List<long> lstOid = BaseClsOper.bridadorGetOidsByExp(sfclsGxgc, "");
            // Areas are rounded to 2 decimals before balancing, so piece sums are compared at that
            // precision.
            Dictionary<long, double> dicArea = lstOid.ToDictionary(l => l, l => Math.Round(BaseGisFun.bridadorAreaCalcEllipseArea(sfclsGxgc, l), 2));
            // Pieces are balanced twice, each time into a separate area field: first by historical
            // parcel into 图斑面积, then by update parcel into 图斑面积0.
            return Balance(sfclsGxgc, lstOid, dicArea, "GIS_FID_Class1", "图斑面积", sfclsHis)
                + Balance(sfclsGxgc, lstOid, dicArea, "GIS_FID_Class2", "图斑面积0", sfclsGx);
        }

        private static long Balance(SFeatureCls sfclsGxgc, List<long> lstOid, Dictionary<long, double> dicArea, string strFidFld, string strAreaFld, SFeatureCls sfclsCtrl)
        {
            if (sfclsGxgc.Fields.FindField(strFidFld) < 0 || sfclsGxgc.Fields.FindField(strAreaFld) < 0)
            {
                return 0;
            }
            long nCount = 0;
            // Pieces are grouped by the ID in the given field, with a missing value becoming -1.
            // Those pieces are skipped, as are groups whose control parcel cannot be read.
            foreach (IGrouping<long, long> g in lstOid.GroupBy(l => Convert.ToInt64(sfclsGxgc.GetAtt(l).GetFldValByName(strFidFld) ?? -1L)))
            {
                Record rcdCtrl = g.Key > 0 ? sfclsCtrl.GetAtt(g.Key) : null;
                if (rcdCtrl == null)
                {
                    continue;
                }
                List<double> lstArea = g.Select(l => dicArea[l]).ToList();
                // The target is always the control parcel's 图斑面积 field. When BalanceArea returns
                // 0, the group is left unchanged.
                if (AlterCommonOper.BalanceArea(ref lstArea, Convert.ToDouble(rcdCtrl.GetFldValByName("图斑面积") ?? 0.0)) == 0)
                {
                    continue;
                }
                int i = 0;
                // The group is enumerated in the same order as when lstArea was built, so
                // lstArea[i] belongs to the i-th piece.
                foreach (long lOid in g)
                {
                    Record rcd = sfclsGxgc.GetAtt(lOid);
                    rcd.SetFldValByName(strAreaFld, Math.Round(lstArea[i++], 2));
                    sfclsGxgc.UpdateAtt(lOid, rcd);
                    nCount++;
                }
            }
            return nCount;
        }
    }
}
