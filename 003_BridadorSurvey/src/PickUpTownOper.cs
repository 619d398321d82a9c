/*
 * Builds coarser-level region features: source region polygons are copied into a temporary class,
 * each region code is cut to a fixed prefix length and named from a dictionary table, and polygons
 * sharing code and description are dissolved into the output class. Each public entry method first
 * sets the shared fields _sfClsXxzq and _strCon, then calls GetTownCodeAndNameHashTable to fill
 * _hasTbRegion before bridadorStrSubOfRegioncode reads it. After the dissolve, UpdateAtt has
 * GetDcmj sum the source "调查面积" values per truncated-code key, writes those sums onto matching
 * output features and recalculates ellipsoid area. The prefix length is 9 or 6 depending on the
 * entry method and flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.Analysis.SpatialAnalysis;

using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using Bridador.ToolOper;
using System.Data.OleDb;

namespace Bridador.Survey
{
    /// <summary>
    /// Holds per-run state in instance fields, so one instance should run one extraction at a time;
    /// the public methods overwrite _sfClsXxzq and _strCon on every call.
    /// </summary>
    public class PickUpTownOper
    {
        #region 私有字段 
        /// <summary>
        /// Output feature class receiving the dissolved features; set by each public method and
        /// read later by UpdateAtt, which returns false while it is null.
        /// </summary>
        private SFeatureCls _sfClsXxzq = null;
        /// <summary>
        /// Maps a region code of the requested length to its name, both as strings; filled by
        /// GetTownCodeAndNameHashTable and read by bridadorStrSubOfRegioncode when it assigns
        /// names.
        /// </summary>
        private Hashtable _hasTbRegion = new Hashtable();
        /// <summary>
        /// Connection string used by GetTownCodeAndNameHashTable to open the region dictionary
        /// table; each public method fetches it before any database work.
        /// </summary>
        private string _strCon = null;

        private const string STR_LYR_TOWN = "乡级行政区";
        #endregion

        /// <summary>
        /// Runs the 9-digit path: the temporary class takes its schema and spatial reference from
        /// the output class sfClsXxzq, dissolves on "行政区代码" and "描述说明", then calls CombineFeature
        /// on the output before areas are filled in.
        /// </summary>
        public bool PickUpTownByVillage(SFeatureCls sfClsXZQ, SFeatureCls sfClsXxzq)
        {
            if (sfClsXZQ == null || sfClsXxzq == null) return false;

            _sfClsXxzq = sfClsXxzq;
            // Must be set before GetTownCodeAndNameHashTable, which builds its dictionary query
            // from this string.
            _strCon = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (string.IsNullOrWhiteSpace(_strCon))
            {
                DebugTool.yDebugStr("获取当前连接字符串失败");
                return false;
            }

            // 1：创建临时数据库
            DataBase pTmpDb = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            if (pTmpDb == null) return false;
            // 2：创建临时矢量图层
            MapGIS.GeoDataBase.SFeatureCls xxzqTmpSfcls = new MapGIS.GeoDataBase.SFeatureCls(pTmpDb);
            // The class name comes from the current file time, so repeated runs in the same
            // temporary database get distinct names; a negative return means creation failed.
            int bRtn = xxzqTmpSfcls.Create(DateTime.Now.ToFileTime().ToString(), MapGIS.GeoObjects.GeomType.enumGeomTypeRegion, 0, sfClsXxzq.SrID, sfClsXxzq.Fields);
            if (bRtn < 0)
            {
                return false;
            }
            // 3：拷贝→
            if (!BaseClsOper.bridadorClsCopy(xxzqTmpSfcls, sfClsXZQ))
            {
                DebugTool.yDebugStr("拷贝数据失败");
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }
            // 4：获取当前所有乡镇行政区代码名称集合
            if (!GetTownCodeAndNameHashTable())
            {
                DebugTool.yDebugStr("获取乡镇行政区代码和名称集合失败");
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }
            // 5：截位→
            if (!bridadorStrSubOfRegioncode(xxzqTmpSfcls))
            {
                DebugTool.yDebugStr("行政区代码截位和赋名称失败");
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }

            // 提取行政区
            // ① 根据行政区代码合并行政区
            SpatialAnalysis spAna = new SpatialAnalysis();
            SPDissolveOption spodopt = new SPDissolveOption();
            // The dissolve merges temporary features whose two listed field values are both equal,
            // so one truncated code with two different descriptions yields separate output
            // features.
            spodopt.FldNames = new string[] { "行政区代码", "描述说明" };
            if (!spAna.SP_Dissolve(xxzqTmpSfcls, _sfClsXxzq, spodopt, null))
            {
                DebugTool.yDebugStr("根据行政区代码合并行政区失败");
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }

            // ② 按条件组合乡级行政区
            if (!CombineFeatureByConditonOper.CombineFeature(_sfClsXxzq, new List<string> { "行政区代码", "描述说明" }, null))
            {
                DebugTool.yDebugStr("按条件组合要素失败！");
                return false;
            }

            // 收尾工作
            DataBase.FreeTempDB(pTmpDb);

            // 6：填写属性
            if (!UpdateAtt(sfClsXZQ, 9, new List<string> { "描述说明" }))
            {
                DebugTool.yDebugStr("维护乡级行政区控制面积失败");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Variant that reads codes from "座落单位代码" and names into "座落单位名称"; the temporary class
        /// copies the schema of the source class sfClsXZQ, and there is no CombineFeature step
        /// after the dissolve.
        /// </summary>
        public bool PickUpTownByCjdcq(SFeatureCls sfClsXZQ, SFeatureCls sfClsXxzq, bool bXINJIANG = false)
        {
            if (sfClsXZQ == null || sfClsXxzq == null) return false;

            _sfClsXxzq = sfClsXxzq;
            _strCon = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (string.IsNullOrWhiteSpace(_strCon))
            {
                DebugTool.yDebugStr("获取当前连接字符串失败");
                return false;
            }

            // 1：创建临时数据库
            DataBase pTmpDb = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            if (pTmpDb == null) return false;

            // 2：创建临时矢量图层
            MapGIS.GeoDataBase.SFeatureCls xxzqTmpSfcls = new MapGIS.GeoDataBase.SFeatureCls(pTmpDb);
            // Unlike the other two entry methods, the schema here comes from sfClsXZQ, so the
            // source must carry the "座落单位代码" and "座落单位名称" fields used below.
            int bRtn = xxzqTmpSfcls.Create(DateTime.Now.ToFileTime().ToString(), MapGIS.GeoObjects.GeomType.enumGeomTypeRegion, 0, sfClsXZQ.SrID, sfClsXZQ.Fields);
            if (bRtn < 0)
            {
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }

            // 3：拷贝→
            DebugTool.yDebugStrTime("开始lndClsCopy...");

            if (!BaseClsOper.bridadorClsCopy(xxzqTmpSfcls, sfClsXZQ))
            {
                DebugTool.yDebugStr("拷贝数据失败");
                xxzqTmpSfcls.Close();
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }
            DebugTool.yDebugStrTime("结束lndClsCopy...");
            int nXzqdmLen;
            nXzqdmLen = 9;
            // With bXINJIANG the prefix shrinks from 9 to 6 digits, e.g. "123456789012" becomes
            // "123456" instead of "123456789", and the dictionary is loaded with 6-digit codes to
            // match.
            if (bXINJIANG) nXzqdmLen = 6;
            // 4：获取当前所有乡镇行政区代码名称集合
            if (!GetTownCodeAndNameHashTable(nXzqdmLen))
            {
                DebugTool.yDebugStr("获取乡镇行政区代码和名称集合失败");
                xxzqTmpSfcls.Close();
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }
            // 5：截位→
            DebugTool.yDebugStrTime("开始lndStrSubOfRegioncode...");
            if (!bridadorStrSubOfRegioncode(xxzqTmpSfcls, nXzqdmLen, "座落单位代码", "座落单位名称"))
            {
                DebugTool.yDebugStr("行政区代码截位和赋名称失败");
                xxzqTmpSfcls.Close();
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }

            DebugTool.yDebugStrTime("完成lndStrSubOfRegioncode...");
            // 提取行政区
            // ① 根据行政区代码合并行政区
            SpatialAnalysis spAna = new SpatialAnalysis();
            SPDissolveOption spodopt = new SPDissolveOption();
            // Dissolve keys match the field written by the truncation step, so features sharing
            // the cut "座落单位代码" and the same "描述说明" merge into one.
            spodopt.FldNames = new string[] { "座落单位代码", "描述说明" };
            DebugTool.yDebugStrTime("开始SP_Dissolve...");

            if (!spAna.SP_Dissolve(xxzqTmpSfcls, _sfClsXxzq, spodopt, null))
            {
                spodopt.Dispose();
                spAna.Dispose();

                DebugTool.yDebugStr("根据行政区代码合并行政区失败");
                xxzqTmpSfcls.Close();
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }
            DebugTool.yDebugStrTime("完成SP_Dissolve...");

            // 收尾工作
            DebugTool.yDebugStrTime("开始UpdateAtt...");
            // 6：填写属性
            if (!UpdateAtt(sfClsXZQ, nXzqdmLen, new List<string> { "描述说明" }, "座落单位代码", true))
            {
                spodopt.Dispose();
                spAna.Dispose();

                DebugTool.yDebugStr("维护乡级行政区控制面积失败");
                xxzqTmpSfcls.Close();
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }
            DebugTool.yDebugStrTime("完成UpdateAtt...");

            spodopt.Dispose();
            spAna.Dispose();
            xxzqTmpSfcls.Close();
            DataBase.FreeTempDB(pTmpDb);

            return true;
        }

        /// <summary>
        /// Same flow as PickUpTownByVillage, but every step uses a 6-digit prefix, writing
        /// truncated codes to "行政区代码" and names to "行政区名称" before dissolving and combining.
        /// </summary>
        public bool PickUpCountyByXzq(SFeatureCls sfClsXZQ, SFeatureCls sfClsXxzq)
        {
            if (sfClsXZQ == null || sfClsXxzq == null) return false;

            _sfClsXxzq = sfClsXxzq;
            _strCon = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (string.IsNullOrWhiteSpace(_strCon))
            {
                DebugTool.yDebugStr("获取当前连接字符串失败");
                return false;
            }

            // 1：创建临时数据库
            DataBase pTmpDb = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            if (pTmpDb == null) return false;

            // 2：创建临时矢量图层
            MapGIS.GeoDataBase.SFeatureCls xxzqTmpSfcls = new MapGIS.GeoDataBase.SFeatureCls(pTmpDb);
            int bRtn = xxzqTmpSfcls.Create(DateTime.Now.ToFileTime().ToString(), MapGIS.GeoObjects.GeomType.enumGeomTypeRegion, 0, sfClsXxzq.SrID, sfClsXxzq.Fields);
            if (bRtn < 0)
            {
                return false;
            }

            // 3：拷贝→
            if (!BaseClsOper.bridadorClsCopy(xxzqTmpSfcls, sfClsXZQ))
            {
                DebugTool.yDebugStr("拷贝数据失败");
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }

            // 4：获取当前所有乡镇行政区代码名称集合
            if (!GetTownCodeAndNameHashTable(6))
            {
                DebugTool.yDebugStr("获取县级行政区代码和名称集合失败");
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }
            // 5：截位→
            if (!bridadorStrSubOfRegioncode(xxzqTmpSfcls, 6, "行政区代码", "行政区名称"))
            {
                DebugTool.yDebugStr("行政区代码截位和赋名称失败");
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }

            // 提取行政区
            // ① 根据行政区代码合并行政区
            SpatialAnalysis spAna = new SpatialAnalysis();
            SPDissolveOption spodopt = new SPDissolveOption();
            spodopt.FldNames = new string[] { "行政区代码", "描述说明" };
            if (!spAna.SP_Dissolve(xxzqTmpSfcls, _sfClsXxzq, spodopt, null))
            {
                DebugTool.yDebugStr("根据行政区代码合并行政区失败");
                DataBase.FreeTempDB(pTmpDb);
                return false;
            }

            // ② 按条件组合乡级行政区
            if (!CombineFeatureByConditonOper.CombineFeature(_sfClsXxzq, new List<string> { "行政区代码", "描述说明" }, null))
            {
                DebugTool.yDebugStr("按条件组合要素失败！");
                return false;
            }

            // 收尾工作
            DataBase.FreeTempDB(pTmpDb);

            // 6：填写属性
            if (!UpdateAtt(sfClsXZQ, 6, new List<string> { "描述说明" }))
            {
                DebugTool.yDebugStr("维护乡级行政区控制面积失败");
                return false;
            }

            return true;
        }


        #region UpdateAtt
        /// <summary>
        /// Reads BRIDADOR_REGIONINDEX rows whose "行政区代码" length equals nXzqdmLen and adds each code
        /// with its name to _hasTbRegion. Rows with an empty code or name are skipped, and for a
        /// repeated code the first name read is kept. It returns true when the table holds any
        /// entry, otherwise it shows a message box and returns false.
        /// </summary>
        private bool GetTownCodeAndNameHashTable(int nXzqdmLen = 9)
        {
            CBaseDataDic xzqDic = new CBaseDataDic("BRIDADOR_REGIONINDEX", _strCon);
            OleDbDataAdapter pAdapter = new OleDbDataAdapter();
            // The filter string becomes, for example, len(行政区代码)=9, so the dictionary supplies
            // names only for codes of exactly the prefix length used in truncation.
            DataTable dt = xzqDic.GetDataTable(string.Format("len(行政区代码)={0}", nXzqdmLen), ref pAdapter);
            xzqDic.Close();

            if (dt == null) return false;
            int nRowcount = dt.Rows.Count;
            for (int i = 0; i < nRowcount; i++)
            {
                // string.Format turns a DBNull or null cell into an empty string, which the next
                // check then skips.
                string strRegioncode = string.Format("{0}", dt.Rows[i]["行政区代码"]);
                string strRegionname = string.Format("{0}", dt.Rows[i]["行政区名称"]);
                if (string.IsNullOrEmpty(strRegioncode) || string.IsNullOrEmpty(strRegionname)) continue;
                if (!_hasTbRegion.ContainsKey(strRegioncode))
                {
                    _hasTbRegion.Add(strRegioncode, strRegionname);
                }
            }

            if (_hasTbRegion.Count > 0)
            {
                return true;
            }

            string strMsg = "缺少行政区字典数据";
            DebugTool.yDebugStrTime(strMsg);
            XtraMessageBox.Show(strMsg);
            return false;
        }

        /// <summary>
        /// 根据行政区代码截位，赋行政区名称
        /// </summary>
        /// <param name="xxzqTmpSfcls">行政区临时图层</param>
        /// <returns></returns>
        private bool bridadorStrSubOfRegioncode(SFeatureCls xxzqTmpSfcls, int nXzqdmLen = 9, string strXzqdmFld = "行政区代码", string strXzqmcFld = "行政区名称")
        {
            // First pass: records each feature's OID with its code cut to nXzqdmLen, so the second
            // pass can write values by OID; codes that are blank or shorter than the prefix are
            // left out.
            if (xxzqTmpSfcls == null) return false;
            RecordSet pRcdSrc = null;
            Record pAtt = null;
            string strRegioncode = null;
            string strRegioncodeSub = null;
            string strRegionname = null;
            object regionNameObj = null;

            // GIS接口形式
            QueryDef qryDef = new QueryDef();
            qryDef.CursorType = SetCursorType.enumSetCursorStatic;
            pRcdSrc = xxzqTmpSfcls.Select(qryDef);
            if (pRcdSrc == null) return false;
            int nXzqFldno = BaseFldOper.bridadorGetFieldNo(xxzqTmpSfcls, strXzqdmFld);
            int nXzqMcFldno = BaseFldOper.bridadorGetFieldNo(xxzqTmpSfcls, strXzqmcFld);
            int nBzmFldno = BaseFldOper.bridadorGetFieldNo(xxzqTmpSfcls, "标识码");
            int nYsdmFldno = BaseFldOper.bridadorGetFieldNo(xxzqTmpSfcls, "要素代码");

            long OID = 0;
            Dictionary<long, string> dicXzq = new Dictionary<long, string>();
            pRcdSrc.MoveFirst();
            while (!pRcdSrc.IsBOF && !pRcdSrc.IsEOF)
            {
                OID = pRcdSrc.CurrentID;
                pAtt = pRcdSrc.Att;

                if (pAtt != null)
                {
                    strRegioncode = pAtt.GetFldToStr(nXzqFldno);

                    if (!string.IsNullOrWhiteSpace(strRegioncode) && strRegioncode.Length >= nXzqdmLen)
                    {
                        strRegioncodeSub = strRegioncode.Substring(0, nXzqdmLen);
                        // Example with nXzqdmLen 9: "123456789012" is stored as "123456789"; a
                        // code of 8 characters never reaches this line.
                        dicXzq.Add(OID, strRegioncodeSub);
                    }
                }

                pRcdSrc.MoveNext();
            }
            pRcdSrc.Dispose();
            // 属性的批量更新
            RecordSet pRcdSrcBat = xxzqTmpSfcls.Select(qryDef);
            if (pRcdSrcBat == null)
            {
                qryDef.Dispose();
                return false;
            }

            // The batch update writes four fields per row in this order: truncated code, name,
            // "标识码" and "要素代码"; xvalue below must keep the same order.
            short[] _updFldIndex = { (short)nXzqFldno, (short)nXzqMcFldno, (short)nBzmFldno, (short)nYsdmFldno };
            UpdateBuffer uptBuf = xxzqTmpSfcls.BatUpdateAtt(_updFldIndex);
            pRcdSrcBat.MoveFirst();
            while (!pRcdSrcBat.IsEOF)
            {
                OID = pRcdSrcBat.CurrentID;
                object[] xvalue = new object[_updFldIndex.Length];
                // Features left out of the first pass receive no row, so their attributes stay as
                // copied from the source.
                if (!dicXzq.ContainsKey(OID))
                {
                    // 查不到行政区代码和名称集合中不含有，则无需提取范围
                    pRcdSrcBat.MoveNext();
                    continue;
                }

                // 填属性
                xvalue[0] = dicXzq[OID];
                // The name defaults to an empty string when the truncated code has no dictionary
                // entry, so unknown codes still get their code truncated.
                strRegionname = "";
                if (_hasTbRegion.ContainsKey(dicXzq[OID]))
                {
                    regionNameObj = _hasTbRegion[dicXzq[OID]];
                    if (regionNameObj != null)
                    {
                        strRegionname = regionNameObj.ToString();
                    }
                }

                xvalue[1] = strRegionname;
                // "标识码" and "要素代码" are set to null for every updated feature, so these per-feature
                // values do not carry into the dissolved output.
                xvalue[2] = null;
                xvalue[3] = null;

                uptBuf.AddRow(OID, xvalue);

                pRcdSrcBat.MoveNext();
            }

            bool bLFlush = false;
            bLFlush = uptBuf.FlushBuff();
            qryDef.Dispose();

            return true;
        }

        /// <summary>
        /// 填写属性
        /// </summary>
        /// <returns></returns>
        private bool UpdateAtt(SFeatureCls sfClsXZQ, int nXzqdmLen = 9, List<string> lstMathFlds = null, string strXzqdmFld = "行政区代码", bool IsCjdcq=false)
        {
            if (this._sfClsXxzq == null || sfClsXZQ == null) return false;

            // 获取当前调查面积
            if (lstMathFlds == null) lstMathFlds = new List<string>();
            Dictionary<string, double> dicDcmj = GetDcmj(sfClsXZQ, nXzqdmLen, lstMathFlds, strXzqdmFld, IsCjdcq);
            if (dicDcmj == null || dicDcmj.Count <= 0) return false;

            Dictionary<string, int> dicFieldNames = new Dictionary<string, int>();
            BaseFldOper.bridadorGetFieldNameToNo(this._sfClsXxzq.Fields, ref dicFieldNames);

            // Every match field must exist in the output class because its value forms part of the
            // lookup key built below.
            foreach (string strFldName in lstMathFlds)
            {
                if (!dicFieldNames.ContainsKey(strFldName)) return false;
            }

            int nXzqIndex = BaseFldOper.bridadorGetFieldNo(this._sfClsXxzq, strXzqdmFld);
            int nDchdFldno = BaseFldOper.bridadorGetFieldNo(this._sfClsXxzq, "调查面积");
            if (nXzqIndex < 0 || nDchdFldno < 0) return false;

            // 属性批量更新.第一步，建立从截位行政区代码至库里行政区代码的对应关系。 
            QueryDef qryDef = new QueryDef();
            qryDef.CursorType = SetCursorType.enumSetCursorStatic;
            RecordSet pRcdSrc = this._sfClsXxzq.Select(qryDef);
            if (pRcdSrc == null)
            {
                qryDef.Dispose();
                return false;
            }

            Record pRcd = null;
            string strXzqIndex = "";
            double dHasMj = 0;
            short[] _updFldIndex = { (short)nDchdFldno };
            string strXzqdmKey = "";
            string strMatchField = "";
            string strMatchMsg = "";
            StringBuilder sbXzqKey = new StringBuilder();
            UpdateBuffer uptBuf = this._sfClsXxzq.BatUpdateAtt(_updFldIndex);
            pRcdSrc.MoveFirst();
            while (!pRcdSrc.IsEOF)
            {
                sbXzqKey.Clear();

                dHasMj = 0;
                pRcd = pRcdSrc.Att;
                if (pRcd == null)
                {
                    pRcdSrc.MoveNext();
                    continue;
                }

                strXzqIndex = pRcd.GetFldToStr(nXzqIndex);
                // The key must be built exactly as GetDcmj builds it; e.g. code "123456789" with
                // description "A" gives "123456789|A", and an output code shorter than nXzqdmLen
                // gets no key and area 0.
                if (!string.IsNullOrWhiteSpace(strXzqIndex) && strXzqIndex.Length >= nXzqdmLen)
                {
                    strXzqdmKey = strXzqIndex.Substring(0, nXzqdmLen);
                    sbXzqKey.AppendFormat("{0}|", strXzqdmKey);

                    foreach (string strMathField in lstMathFlds)
                    {
                        // "座落单位代码" is skipped because the truncated code already leads the key;
                        // GetDcmj skips it the same way.
                        if (strMathField == "座落单位代码") continue;
                        strMatchField = pRcd.GetFldToStr(dicFieldNames[strMathField]);
                        if (string.IsNullOrWhiteSpace(strMatchField)) strMatchField = "";
                        sbXzqKey.AppendFormat("{0}|", strMatchField);
                    }

                    strMatchMsg = sbXzqKey.ToString();
                    // Removes the trailing separator; at least one '|' was appended above, so
                    // LastIndexOf is never negative here.
                    strMatchMsg = strMatchMsg.Substring(0, strMatchMsg.LastIndexOf('|'));

                    if (dicDcmj.ContainsKey(strMatchMsg)) dHasMj = dicDcmj[strMatchMsg];
                }

                // 填属性
                uptBuf.AddRow(pRcdSrc.CurrentID, new object[] { dHasMj });
                pRcdSrc.MoveNext();
            }
            // 刷新属性
            bool bLFlush = false;
            bLFlush = uptBuf.FlushBuff();
            pRcdSrc.Detach();
            pRcdSrc.Dispose();
            qryDef.Dispose();
            if (!bLFlush)
            {
                DebugTool.yDebugStrTime("维护调查面积失败！");
                return false;
            }

            // 3、重新计算一下面积
            if (this._sfClsXxzq.Count > 0)
            {
                // Runs only when the output class holds features; a result of 0 or less is treated
                // as failure.
                if (ExCuteTool.BridadorCalcEllipseArea(this._sfClsXxzq, "", "计算面积", 2) <= 0)
                {
                    DebugTool.yDebugStrTime("计算椭球面积计算失败！");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 计算行政区控制面积
        /// </summary>
        /// <param name="sfclsXzq">行政区</param>
        /// <returns></returns>
        private Dictionary<string, double> GetDcmj(SFeatureCls sfclsXzq, int nXzqdmLen = 9, List<string> lstMathFlds = null, string strXzqdmFld = "行政区代码", bool IsCjdcq=false)
        {
            if (sfclsXzq == null) return null;
            if (lstMathFlds == null) lstMathFlds = new List<string>();

            // 获取指定字段名的字段序号对
            Dictionary<string, int> dicFieldNames = new Dictionary<string, int>();
            BaseFldOper.bridadorGetFieldNameToNo(sfclsXzq.Fields, ref dicFieldNames);

            Dictionary<string, double> dicData = new Dictionary<string, double>();
            List<string> lstHasCodes = new List<string>();

            // 检查传递的字段名
            foreach (string strFldName in lstMathFlds)
            {
                // Any unknown match field name aborts with null, which UpdateAtt treats as
                // failure.
                if (!dicFieldNames.ContainsKey(strFldName)) return null;
            }
            int nXzqdmIndex = BaseFldOper.bridadorGetFieldNo(sfclsXzq, strXzqdmFld);
            int nMjIndex = BaseFldOper.bridadorGetFieldNo(sfclsXzq, "调查面积");
            if (nXzqdmIndex < 0 || nMjIndex < 0) return null;

            // 以查询方式取得全部记录集
            RecordSet pRecordSet = null;
            Record pAtt = null;
            QueryDef qryDef = new QueryDef();
            qryDef.CursorType = SetCursorType.enumSetCursorStatic;
            pRecordSet = sfclsXzq.Select(qryDef);
            if (pRecordSet == null || pRecordSet.Count < 0)
            {
                qryDef.Dispose();
                return null;
            }

            // 一、创建数据表
            long OID = 0;
            string strRegion = "";
            string strXzqdmKey = "";
            string strValue = "";
            double dMj = 0;
            string strKey = "";
            string strChidKey = "";
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbChildKey = new StringBuilder();

            pRecordSet.MoveFirst();
            while (!pRecordSet.IsBOF && !pRecordSet.IsEOF)
            {
                sbChildKey.Clear();
                sbKey.Clear();
                dMj = 0;
                // 当前指针上的记录
                OID = pRecordSet.CurrentID;
                // 取属性
                pAtt = pRecordSet.Att;
                if (pAtt == null)
                {
                    pRecordSet.MoveNext();
                    continue;
                }

                strRegion = pAtt.GetFldToStr(nXzqdmIndex);
                strValue = pAtt.GetFldToStr(nMjIndex);
                // TryParse leaves dMj at 0 when the text is not a number, so such features add
                // nothing to their group total.
                double.TryParse(strValue, out dMj);

                if (!string.IsNullOrWhiteSpace(strRegion) && strRegion.Length >= nXzqdmLen)
                {
                    strXzqdmKey = strRegion.Substring(0, nXzqdmLen);
                    // The child key uses the full untruncated code, e.g. "123456789012|A", while
                    // the group key uses the prefix, e.g. "123456789|A".
                    if (IsCjdcq) sbChildKey.AppendFormat("{0}|", strRegion);
                    sbKey.AppendFormat("{0}|", strXzqdmKey);

                    foreach (string strMathField in lstMathFlds)
                    {
                        if (strMathField == "座落单位代码") continue;
                        strValue = pAtt.GetFldToStr(dicFieldNames[strMathField]);
                        if (string.IsNullOrWhiteSpace(strValue)) strValue = "";
                        sbKey.AppendFormat("{0}|", strValue);

                        if (IsCjdcq) sbChildKey.AppendFormat("{0}|", strValue);
                    }
                    if (IsCjdcq)
                    {
                        strChidKey = sbChildKey.ToString();
                        strChidKey = strChidKey.Substring(0, strChidKey.LastIndexOf('|'));
                        // With IsCjdcq, a second feature having the same full code and match
                        // values is skipped, so its area is not summed again.
                        if (lstHasCodes.Contains(strChidKey))
                        {
                            pRecordSet.MoveNext();
                            continue;
                        }
                        lstHasCodes.Add(strChidKey);
                    }
                    strKey = sbKey.ToString();
                    strKey = strKey.Substring(0, strKey.LastIndexOf('|'));
                    // Example: two features with key "123456789|A" and areas 10.5 and 4.5 give a
                    // stored total of 15.0.
                    if (dicData.ContainsKey(strKey))
                    {
                        dMj += dicData[strKey];
                        dicData[strKey] = dMj;
                    }
                    else
                    {
                        dicData.Add(strKey, dMj);
                    }
                }
                // 指针下移一条记录
                pRecordSet.MoveNext();
            }
            qryDef.Dispose();
            pRecordSet.Dispose();

            return dicData;
        }
        #endregion
    }
}
