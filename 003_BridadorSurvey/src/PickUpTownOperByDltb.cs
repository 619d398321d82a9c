/*
 * Builds an administrative-region polygon layer from a land-parcel layer. The parcels are copied
 * into a temporary feature class, and each parcel's 座落单位代码 is cut to a 6-, 9- or 12-character
 * region prefix and given the matching 座落单位名称 from the BRIDADOR_REGIONINDEX dictionary table. The
 * copy is then dissolved into the target layer by code and 描述说明. Finally, 图斑面积 of each dissolved
 * polygon is set to the summed pre-dissolve parcel areas with the same key, and the ellipsoid area
 * is written to 图斑地类面积. The three public entry points share the fields _sfClsDltb, _strCon and
 * _hasTbRegion, so each one sets the target layer and connection string before running the private
 * steps in the order dictionary, code rewrite, dissolve, area update.
 */
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;

namespace Bridador.Survey
{
    /// <summary>
    /// 乡级图斑提取操作类
    /// </summary>
    public class PickUpTownOperByDltb
    {
        #region 提取乡级图斑
        /// <summary>
        /// 根据地类图斑图层提取乡级行政区图层
        /// </summary>
        /// <param name="sfClsDltb">按村级组织的地类图斑图层</param>
        /// <param name="sfClsNewDltb">新建的乡级行政区图层</param>
        /// <returns></returns>
        public bool PickUpTownByDltb(SFeatureCls sfClsDltb, SFeatureCls sfClsNewDltb, bool bXj = false)
        {
            // Null layers give false before any field of this object is changed.
            if (sfClsDltb == null || sfClsNewDltb == null)
            {
                return false;
            }
            // The target layer is kept in a field because SP_Dissolve writes into it and UpdateAtt
            // later reads and updates it without taking it as a parameter.
            _sfClsDltb = sfClsNewDltb;

            // The connection string is used by GetTownCodeAndNameHashTable to open the dictionary
            // table; a blank value stops here, before any temporary data exists.
            _strCon = BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (string.IsNullOrWhiteSpace(_strCon))
            {
                BaseOper.DebugTool.yDebugStr("获取当前连接字符串失败");
                return false;
            }
            // Scratch data lives in a temporary database; each later failure path in this method
            // closes the scratch class and frees the database.
            DataBase db = DataBase.OpenTempDB();
            if (db == null)
            {
                return false;
            }
            SFeatureCls sfclsKc = new SFeatureCls(db);
            // The scratch class gets a name built from the current file time, region geometry, the
            // source spatial reference and the source field set, so the copy has every field the
            // later steps read by name.
            int sn = sfclsKc.Create(DateTime.Now.ToFileTime().ToString(), MapGIS.GeoObjects.GeomType.Reg, 0, sfClsDltb.SrID, sfClsDltb.Fields);
            if (sn < 0)
            {
                DataBase.FreeTempDB(db);
                return false;
            }
            //复制数据
            BaseOper.DebugTool.yDebugStrTime("开始lndClsCopy...");
            // Copying first means the code rewriting below changes only the scratch copy.
            if (!BaseGisOper.BaseClsOper.bridadorClsCopy(sfclsKc, sfClsDltb, null, true, true))
            {
                BaseOper.DebugTool.yDebugStr("拷贝数据失败");
                sfclsKc.Close();
                DataBase.FreeTempDB(db);
                return false;
            }
            BaseOper.DebugTool.yDebugStrTime("结束lndClsCopy...");
            // The prefix length sets the region level: 6 characters when bXj is true, otherwise 9.
            // The same length drives dictionary loading, code trimming and area grouping, so the
            // three steps agree on one key.
            int nXzqdmLen = -1;
            if (bXj)
            {
                nXzqdmLen = 6;
            }
            else
            {
                nXzqdmLen = 9;
            }
            // Loads every dictionary code no longer than the prefix length, so names of shorter
            // levels can also be found after trailing zeros are trimmed.
            if (!GetTownCodeAndNameHashTable(nXzqdmLen))
            {
                BaseOper.DebugTool.yDebugStr("获取乡镇行政区代码和名称集合失败");
                sfclsKc.Close();
                DataBase.FreeTempDB(db);
                return false;
            }
            //截取前9/6位行政区代码赋行政区名称
            BaseOper.DebugTool.yDebugStrTime("开始lndStrSubOfRegioncode...");
            // After this step each parcel's 座落单位代码 holds only its region prefix, so parcels of one
            // region share a code and dissolve together.
            if (!bridadorStrSubOfRegioncode(sfclsKc, nXzqdmLen))
            {
                BaseOper.DebugTool.yDebugStr("行政区代码截位和赋名称失败");
                sfclsKc.Close();
                DataBase.FreeTempDB(db);
                return false;
            }
            BaseOper.DebugTool.yDebugStrTime("完成lndStrSubOfRegioncode...");

            SpatialAnalysis sa = new SpatialAnalysis();
            SPDissolveOption dissolveOpt = new SPDissolveOption();
            // Parcels merge where both 座落单位代码 and 描述说明 match, and the merged polygons go straight
            // into the target layer.
            dissolveOpt.FldNames = new string[] { "座落单位代码", "描述说明" };//按座落单位代码和描述说明合并
            BaseOper.DebugTool.yDebugStrTime("开始SP_Dissolve...");
            if (!sa.SP_Dissolve(sfclsKc, _sfClsDltb, dissolveOpt, null))
            {
                dissolveOpt.Dispose();
                sa.Dispose();
                BaseOper.DebugTool.yDebugStr("根据行政区代码合并行政区失败");
                sfclsKc.Close();
                DataBase.FreeTempDB(db);
                return false;
            }
            BaseOper.DebugTool.yDebugStrTime("完成SP_Dissolve...");
            //维护控制面积和计算面积
            BaseOper.DebugTool.yDebugStrTime("开始UpdateAtt...");
            // UpdateAtt reads sfclsKc, the pre-dissolve parcels, to sum areas, so the scratch
            // class must still be open here. Its key uses the same prefix length plus 描述说明,
            // mirroring the dissolve fields.
            if (!UpdateAtt(sfclsKc, nXzqdmLen, new List<string> { "描述说明" }))
            {
                dissolveOpt.Dispose();
                sa.Dispose();
                BaseOper.DebugTool.yDebugStr("维护乡级行政区控制面积和计算面积失败");
                sfclsKc.Close();
                DataBase.FreeTempDB(db);
                return false;
            }
            BaseOper.DebugTool.yDebugStrTime("完成UpdateAtt...");

            // Release order is the analysis objects, then the scratch class, then the temporary
            // database that holds it.
            dissolveOpt.Dispose();
            sa.Dispose();
            sfclsKc.Close();
            DataBase.FreeTempDB(db);
            return true;
        }
        /// <summary>
        /// 根据地类图斑图层提取乡级集镇区划图层
        /// </summary>
        /// <param name="sfClsDltb"></param>
        /// <param name="sfClsNewDltb"></param>
        /// <returns></returns>
        public bool PickUpCjdcqByDltb(SFeatureCls sfClsDltb, SFeatureCls sfClsNewDltb)
        {
            if (sfClsDltb == null || sfClsNewDltb == null)
            {
                return false;
            }
            // Same pipeline as PickUpTownByDltb, fixed to 12-character prefixes and with a 7-zero
            // suffix appended to the written code.
            _sfClsDltb = sfClsNewDltb;

            _strCon = BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (string.IsNullOrWhiteSpace(_strCon))
            {
                BaseOper.DebugTool.yDebugStr("获取当前连接字符串失败");
                return false;
            }
            DataBase vDb = DataBase.OpenTempDB();
            if (vDb == null)
            {
                return false;
            }
            SFeatureCls sfclsKc = new SFeatureCls(vDb);
            int sn = sfclsKc.Create(DateTime.Now.ToFileTime().ToString(), MapGIS.GeoObjects.GeomType.Reg, 0, sfClsDltb.SrID, sfClsDltb.Fields);
            if (sn < 0)
            {
                DataBase.FreeTempDB(vDb);
                return false;
            }
            //复制数据
            if (!BaseGisOper.BaseClsOper.bridadorClsCopy(sfclsKc, sfClsDltb, null, true, true))
            {
                BaseOper.DebugTool.yDebugStr("拷贝数据失败");
                sfclsKc.Close();
                DataBase.FreeTempDB(vDb);
                return false;
            }
            // With 12, dictionary codes of any length up to 12 are loaded, so 6-, 9- and
            // 12-character entries can all be matched.
            if (!GetTownCodeAndNameHashTable(12))
            {
                BaseOper.DebugTool.yDebugStr("获取行政区代码和名称集合失败");
                sfclsKc.Close();
                DataBase.FreeTempDB(vDb);
                return false;
            }
            //截取12位行政区代码赋行政区名称
            BaseOper.DebugTool.yDebugStrTime("开始lndStrSubOfRegioncode...");
            // The suffix follows the 12-character code, so a parcel whose prefix is 123456789012
            // gets 座落单位代码 1234567890120000000, 19 characters long.
            if (!bridadorStrSubOfRegioncode(sfclsKc, 12, "0000000"))
            {
                BaseOper.DebugTool.yDebugStr("行政区代码截位和赋名称失败");
                sfclsKc.Close();
                DataBase.FreeTempDB(vDb);
                return false;
            }
            BaseOper.DebugTool.yDebugStrTime("完成lndStrSubOfRegioncode...");

            SpatialAnalysis vSpAnalysis = new SpatialAnalysis();
            SPDissolveOption vDissOpt = new SPDissolveOption();
            vDissOpt.FldNames = new string[] { "座落单位代码", "描述说明" };
            //按座落单位代码和描述说明合并
            BaseOper.DebugTool.yDebugStrTime("开始SP_Dissolve...");
            // The dissolve groups by the suffixed code, so parcels sharing a 12-character prefix
            // and a 描述说明 value merge into one polygon.
            if (!vSpAnalysis.SP_Dissolve(sfclsKc, _sfClsDltb, vDissOpt, null))
            {
                vDissOpt.Dispose();
                vSpAnalysis.Dispose();
                BaseOper.DebugTool.yDebugStr("根据行政区代码合并行政区失败");
                sfclsKc.Close();
                DataBase.FreeTempDB(vDb);
                return false;
            }
            BaseOper.DebugTool.yDebugStrTime("完成SP_Dissolve...");
            //维护控制面积和计算面积
            BaseOper.DebugTool.yDebugStrTime("开始UpdateAtt...");
            // Both sides of the area match take only the first 12 characters of the code, so the
            // 7-character suffix does not affect which sums are found.
            if (!UpdateAtt(sfclsKc, 12, new List<string> { "描述说明" }))
            {
                vDissOpt.Dispose();
                vSpAnalysis.Dispose();
                BaseOper.DebugTool.yDebugStr("维护乡级行政区控制面积和计算面积失败");
                sfclsKc.Close();
                DataBase.FreeTempDB(vDb);
                return false;
            }
            BaseOper.DebugTool.yDebugStrTime("完成UpdateAtt...");
            vDissOpt.Dispose();
            vSpAnalysis.Dispose();
            sfclsKc.Close();
            DataBase.FreeTempDB(vDb);
            return true;
        }
        #endregion

        #region 提取行政村
        /// <summary>
        /// 根据地类图斑图层提取村级行政区图层
        /// </summary>
        /// <param name="sfClsDltb"></param>
        /// <param name="sfClsNewDltb"></param>
        /// <returns></returns>
        public bool PickUpVillageByDltb(SFeatureCls sfClsDltb, SFeatureCls sfClsNewDltb)
        {
            if (sfClsDltb == null || sfClsNewDltb == null)
            {
                return false;
            }
            // Same pipeline as PickUpCjdcqByDltb, with 12-character prefixes and no suffix on the
            // written code.
            _sfClsDltb = sfClsNewDltb;

            _strCon = BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (string.IsNullOrWhiteSpace(_strCon))
            {
                BaseOper.DebugTool.yDebugStr("获取当前连接字符串失败");
                return false;
            }
            DataBase db = DataBase.OpenTempDB();
            if (db == null)
            {
                return false;
            }
            SFeatureCls sfclsKc = new SFeatureCls(db);
            int sn = sfclsKc.Create(DateTime.Now.ToFileTime().ToString(), MapGIS.GeoObjects.GeomType.Reg, 0, sfClsDltb.SrID, sfClsDltb.Fields);
            if (sn < 0)
            {
                return false;
            }
            //复制数据
            if (!BaseGisOper.BaseClsOper.bridadorClsCopy(sfclsKc, sfClsDltb, null, true, true))
            {
                BaseOper.DebugTool.yDebugStr("拷贝数据失败");
                DataBase.FreeTempDB(db);
                return false;
            }
            if (!GetTownCodeAndNameHashTable(12))
            {
                BaseOper.DebugTool.yDebugStr("获取乡镇行政区代码和名称集合失败");
                DataBase.FreeTempDB(db);
                return false;
            }
            //截取12位行政区代码赋行政区名称
            if (!bridadorStrSubOfRegioncode(sfclsKc, 12))
            {
                BaseOper.DebugTool.yDebugStr("行政区代码截位和赋名称失败");
                DataBase.FreeTempDB(db);
                return false;
            }

            SpatialAnalysis sa = new SpatialAnalysis();
            SPDissolveOption dissolveOpt = new SPDissolveOption();
            dissolveOpt.FldNames = new string[] { "座落单位代码", "描述说明" };//按座落单位代码和描述说明合并
            if (!sa.SP_Dissolve(sfclsKc, _sfClsDltb, dissolveOpt, null))
            {
                BaseOper.DebugTool.yDebugStr("根据行政区代码合并行政区失败");
                DataBase.FreeTempDB(db);
                return false;
            }
            // The temporary database is released after UpdateAtt reads sfclsKc again, and areas
            // are summed by code and 描述说明.
            //维护控制面积和计算面积
            if (!UpdateAtt(sfclsKc, 12, new List<string> { "描述说明" }))
            {
                BaseOper.DebugTool.yDebugStr("维护乡级行政区控制面积和计算面积失败");
                DataBase.FreeTempDB(db);
                return false;
            }
            DataBase.FreeTempDB(db);
            return true;
        }
        #endregion

        #region 公共
        /// <summary>
        /// 新建的行政区图层
        /// </summary>
        private SFeatureCls _sfClsDltb = null;
        /// <summary>
        /// 行政区代码和名称集合,可能是脏数据
        /// </summary>
        private Hashtable _hasTbRegion = new Hashtable();
        /// <summary>
        /// 连接字符串
        /// </summary>
        private string _strCon = null;
        /// <summary>
        /// 获取行政区代码和名称集合
        /// </summary>
        /// <returns></returns>
        private bool GetTownCodeAndNameHashTable(int nXzqdmLen = 9)
        {
            // The filter keeps codes of length up to nXzqdmLen; with 9, for example, both 6- and
            // 9-character codes are loaded. The len() expression is passed through to the database
            // as written.
            BaseOper.CBaseDataDic SDDDT_tb = new BaseOper.CBaseDataDic("BRIDADOR_REGIONINDEX", _strCon);
            OleDbDataAdapter SDDDT_da = new OleDbDataAdapter();
            DataTable SDDDT_dt = SDDDT_tb.GetDataTable("len(行政区代码)<=" + nXzqdmLen, ref SDDDT_da);
            SDDDT_tb.Close();
            if (SDDDT_dt == null)
            {
                return false;
            }
            int nCount = SDDDT_dt.Rows.Count;
            for (int i = 0; i < nCount; i++)
            {
                // string.Format turns a DBNull or null cell into an empty string, so missing
                // values are caught by the check below instead of throwing.
                string strXzqdmTmp = string.Format("{0}", SDDDT_dt.Rows[i]["行政区代码"]);
                string strXzqmcTmp = string.Format("{0}", SDDDT_dt.Rows[i]["行政区名称"]);
                if (string.IsNullOrEmpty(strXzqdmTmp) || string.IsNullOrEmpty(strXzqmcTmp))
                {
                    continue;
                }
                #region 防止脏数据
                // For a duplicated code the first name read is kept and later rows are ignored, so
                // bad dictionary rows cannot make Add throw.
                if (!_hasTbRegion.ContainsKey(strXzqdmTmp))
                {
                    _hasTbRegion.Add(strXzqdmTmp, strXzqmcTmp);
                }
                #endregion
            }

            // Success only needs a non-empty dictionary, which may include entries from earlier
            // calls.
            if (_hasTbRegion.Count > 0)
            {
                return true;
            }
            string strErr = "缺少行政区字典数据";
            BaseOper.DebugTool.yDebugStrTime(strErr);
            // With no dictionary data, the user sees a message box as well as the log entry.
            DevExpress.XtraEditors.XtraMessageBox.Show(strErr);
            return false;
        }
        /// <summary>
        /// 行政区代码截位和赋名称
        /// </summary>
        /// <param name="dltbTmpSfcls"></param>
        /// <param name="nXzqdmLen"></param>
        /// <returns></returns>
        private bool bridadorStrSubOfRegioncode(SFeatureCls dltbTmpSfcls, int nXzqdmLen = 9, string strXzqdmHz = "")
        {
            if (dltbTmpSfcls == null)
            {
                return false;
            }
            #region 查询复合村地类图斑
            // A blank suffix becomes the empty string, so only a real suffix such as "0000000" is
            // appended to the written code.
            if (string.IsNullOrWhiteSpace(strXzqdmHz))
            {
                strXzqdmHz = "";
            }
            MapGIS.GeoDataBase.RecordSet recordset = null;
            Record record = null;
            string strXzqdm1 = null;
            string strXzqdm = null;
            string strXzqmc = null;
            object strXzqmcT = null;
            QueryDef qdef = new QueryDef();
            // Works in two passes over a static cursor: the first collects a new code per record
            // ID, and the second writes codes, names and cleared fields inside a batch.
            qdef.CursorType = SetCursorType.CursorStatic;
            recordset = dltbTmpSfcls.Select(qdef);
            if (recordset == null)
            {
                return false;
            }
            int nXzqdmIndex = BaseGisOper.BaseFldOper.bridadorGetFieldNo(dltbTmpSfcls, "座落单位代码", false);
            int nXzqmcIndex = BaseGisOper.BaseFldOper.bridadorGetFieldNo(dltbTmpSfcls, "座落单位名称", false);
            int nBsmIndex = BaseGisOper.BaseFldOper.bridadorGetFieldNo(dltbTmpSfcls, "标识码", false);
            int nYsdmIndex = BaseGisOper.BaseFldOper.bridadorGetFieldNo(dltbTmpSfcls, "要素代码", false);
            long nLoop = 0;
            // Maps record ID to trimmed region code; only parcels present here are rewritten in
            // the second pass.
            Dictionary<long, string> hasbsXzqdm = new Dictionary<long, string>();
            recordset.MoveFirst();
            while (!recordset.IsBOF && !recordset.IsEOF)
            {
                nLoop = recordset.CurrentID;
                record = recordset.Att;
                if (record == null) { recordset.MoveNext(); continue; }
                strXzqdm = record.GetFldToStr(nXzqdmIndex);
                // Parcels with a blank code or a code shorter than the prefix length are skipped
                // and keep their original attributes.
                if (string.IsNullOrWhiteSpace(strXzqdm) || strXzqdm.Length < nXzqdmLen) { recordset.MoveNext(); continue; }
                strXzqdm1 = strXzqdm.Substring(0, nXzqdmLen);
                // Trim removes '0' from both ends, and the padding below restores trailing zeros
                // to a level length. With 9, "123456000" trims to "123456" and pads to 6, while
                // "123456780" trims to the 8-character "12345678" and pads back to 9 as
                // "123456780".
                strXzqdm1 = strXzqdm1.Trim(new char[] { '0' });
                if (nXzqdmLen == 12)
                {
                    // A trimmed length of 10 to 12 pads to 12, and 7 to 8 pads to 9. Anything else
                    // pads to 6, so "123456789000" trims to "123456789" and stays 9 long, because
                    // PadRight never shortens.
                    if (strXzqdm1.Length > 9 && strXzqdm1.Length <= 12)//市级或省级代码补全到12位
                    {
                        strXzqdm1 = strXzqdm1.PadRight(12, '0');
                    }
                    else if (strXzqdm1.Length > 6 && strXzqdm1.Length < 9)//县级代码补全到9位
                    {
                        strXzqdm1 = strXzqdm1.PadRight(9, '0');
                    }
                    else//乡级代码或县级代码截取后补全到6位
                    {
                        strXzqdm1 = strXzqdm1.PadRight(6, '0');
                    }
                }
                else if (nXzqdmLen == 9)
                {
                    if (strXzqdm1.Length > 6 && strXzqdm1.Length < 9)//县级代码补全到9位
                    {
                        strXzqdm1 = strXzqdm1.PadRight(9, '0');
                    }
                    else//乡级代码或县级代码截取后补全到6位
                    {
                        strXzqdm1 = strXzqdm1.PadRight(6, '0');
                    }
                }
                else if (nXzqdmLen == 6)
                {
                    // With 6 the result is padded to 6 only; any other prefix length leaves the
                    // trimmed code unpadded.
                    strXzqdm1 = strXzqdm1.PadRight(6, '0');
                }
                hasbsXzqdm.Add(nLoop, strXzqdm1);
                recordset.MoveNext();
            }
            // The first record set is released before a second selection is opened for writing.
            recordset.Detach();
            recordset.Dispose();
            qdef.Dispose();
            #endregion
            #region 更新图层数据
            qdef = new QueryDef();
            qdef.CursorType = SetCursorType.CursorStatic;
            recordset = dltbTmpSfcls.Select(qdef);
            if (recordset == null)
            {
                qdef.Dispose();
                return false;
            }
            // Attribute updates run inside a large batch that EndBatch closes below.
            dltbTmpSfcls.BeginBatch(BatchType.BatchLarge);
            recordset.MoveFirst();
            while (!recordset.IsBOF && !recordset.IsEOF)
            {
                nLoop = recordset.CurrentID;
                record = recordset.Att;
                if (!hasbsXzqdm.ContainsKey(nLoop))
                {
                    recordset.MoveNext();
                    continue;
                }
                object[] fAtt = new object[4];
                strXzqdm = hasbsXzqdm[nLoop];
                if (string.IsNullOrWhiteSpace(strXzqdm)) { strXzqdm = ""; }
                // A stored code shorter than the prefix length is padded back to it, so
                // "123456789" in the 12-character case is written as "123456789000", with any
                // suffix after it.
                if (strXzqdm.Length < nXzqdmLen)
                {
                    strXzqdm = strXzqdm.PadRight(nXzqdmLen, '0');
                }
                fAtt[0] = strXzqdm + strXzqdmHz;
                strXzqmc = "";
                // The name lookup uses the unpadded trimmed code from the first pass, so
                // "123456789" finds a 9-character dictionary entry even though the written code is
                // 12 characters; with no match the name is empty.
                if (_hasTbRegion.ContainsKey(hasbsXzqdm[nLoop]))
                {
                    strXzqmcT = _hasTbRegion[hasbsXzqdm[nLoop]];
                    if (strXzqmcT != null)
                    {
                        strXzqmc = strXzqmcT.ToString();
                    }
                }
                fAtt[1] = strXzqmc;
                // 标识码 and 要素代码 are set to null on every rewritten parcel.
                fAtt[2] = null;
                fAtt[3] = null;
                record.set_FldVal(nXzqdmIndex, fAtt[0]);
                record.set_FldVal(nXzqmcIndex, fAtt[1]);
                record.set_FldVal(nBsmIndex, fAtt[2]);
                record.set_FldVal(nYsdmIndex, fAtt[3]);
                dltbTmpSfcls.UpdateAtt(nLoop, record);//非批量更新
                recordset.MoveNext();
            }
            bool res = dltbTmpSfcls.EndBatch();
            recordset.Detach();
            recordset.Dispose();
            qdef.Dispose();
            #endregion
            return true;
        }
        /// <summary>
        /// 维护行政区的控制面积和计算面积
        /// </summary>
        /// <param name="sfClsOldDltb">合并前的图层</param>
        /// <param name="nXzqdmLen">行政区代码长度</param>
        /// <param name="lstMathFlds">参与匹配的字段</param>
        /// <returns></returns>
        private bool UpdateAtt(SFeatureCls sfClsOldDltb, int nXzqdmLen = 9, List<string> lstMathFlds = null)
        {
            if (_sfClsDltb == null || sfClsOldDltb == null)
            {
                return false;
            }
            if (lstMathFlds == null) { lstMathFlds = new List<string>(); }
            //行政区代码和控制面积字典
            Dictionary<string, double> hasDcmj = GetDcmj(sfClsOldDltb, nXzqdmLen, lstMathFlds);
            if (hasDcmj == null || hasDcmj.Count <= 0)
            {
                return false;
            }
            Dictionary<string, int> _dctFldNameToNo = new Dictionary<string, int>();
            BaseGisOper.BaseFldOper.bridadorGetFieldNameToNo(_sfClsDltb.Fields, ref _dctFldNameToNo, false);
            // Each match field must also exist on the target, because its value is read from the
            // dissolved polygons to rebuild the key.
            foreach (string item in lstMathFlds)
            {
                if (!_dctFldNameToNo.ContainsKey(item))
                {
                    return false;
                }
            }
            int nXzqdmNo = BaseGisOper.BaseFldOper.bridadorGetFieldNo(_sfClsDltb, "座落单位代码", false);
            int nDltbmjNo = BaseGisOper.BaseFldOper.bridadorGetFieldNo(_sfClsDltb, "图斑面积", false);
            if (nDltbmjNo < 0 || nXzqdmNo < 0)//不存在座落单位代码和图斑面积两个字段的话，报错
            {
                return false;
            }
            Record record = null;
            //根据乡镇代码查询行政区图层属性并更新图斑面积字段
            QueryDef qdef = new QueryDef();
            qdef.CursorType = SetCursorType.CursorStatic;
            RecordSet recordset = _sfClsDltb.Select(qdef);
            if (recordset == null)
            {
                qdef.Dispose();
                return false;
            }
            double nTemp = 0.0;
            string objTemp = null;
            // The update buffer covers only the 图斑面积 field, so each row added below carries a
            // single value.
            short[] fi = new short[] { (short)nDltbmjNo };
            string strXzqdm = "";
            string strXzqdm1 = "";
            string strDcmjKey = "";
            string strTemp = "";
            StringBuilder strbuilder = new StringBuilder();
            UpdateBuffer ub = _sfClsDltb.BatUpdateAtt(fi);
            recordset.MoveFirst();
            while (!recordset.IsEOF)
            {
                strbuilder.Clear();
                nTemp = 0.0;
                strDcmjKey = "";
                record = recordset.Att;
                if (record == null)
                {
                    recordset.MoveNext();
                    continue;
                }
                strXzqdm = record.GetFldToStr(nXzqdmNo);
                // Builds the key exactly as GetDcmj does: the first nXzqdmLen characters, then
                // each match field value (blank as empty), joined by '|' with the trailing '|'
                // removed. For example, code 123456789000 with 描述说明 "A" and length 12 gives
                // "123456789000|A", and a blank 描述说明 gives "123456789000|".
                if (!string.IsNullOrWhiteSpace(strXzqdm) && strXzqdm.Length >= nXzqdmLen)
                {
                    strXzqdm1 = strXzqdm.Substring(0, nXzqdmLen);
                    strbuilder.AppendFormat("{0}|", strXzqdm1);
                    #region 属性字段值拼接
                    foreach (string item in lstMathFlds)
                    {
                        // 座落单位代码 is skipped in the list because the prefix already opens the key.
                        if (item == "座落单位代码") { continue; }
                        objTemp = record.GetFldToStr(_dctFldNameToNo[item]);
                        if (string.IsNullOrWhiteSpace(objTemp))
                        {
                            objTemp = "";
                        }
                        strbuilder.AppendFormat("{0}|", objTemp);
                    }
                    #endregion
                    strDcmjKey = strbuilder.ToString();
                    strDcmjKey = strDcmjKey.Substring(0, strDcmjKey.LastIndexOf('|'));
                }
                // A polygon whose code is too short, or whose key has no sum, gets 0 written to
                // 图斑面积.
                if (hasDcmj.ContainsKey(strDcmjKey))
                {
                    nTemp = hasDcmj[strDcmjKey];
                }
                object[] att = new object[1];
                att[0] = nTemp;
                ub.AddRow(recordset.CurrentID, att);
                recordset.MoveNext();
            }
            // Buffered rows are written here; the record set and query are released before the
            // flush result is checked.
            bool b = ub.FlushBuff();
            recordset.Detach();
            recordset.Dispose();
            qdef.Dispose();
            if (!b)
            {
                BaseOper.DebugTool.yDebugStrTime("维护调查面积失败！");
                return false;
            }

            //计算面积
            if (_sfClsDltb.Count > 0)//有数据的话，才计算
            {
                if (ToolOper.ExCuteTool.BridadorCalcEllipseArea(this._sfClsDltb, "", "图斑地类面积", 2) <= 0)
                {
                    BaseOper.DebugTool.yDebugStrTime("计算椭球面积计算失败！");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 按行政区代码和指定字段汇总图斑面积
        /// </summary>
        /// <param name="sfclsDltb"></param>
        /// <param name="nXzqdmLen"></param>
        /// <param name="lstMathFlds"></param>
        /// <returns></returns>
        private Dictionary<string, double> GetDcmj(SFeatureCls sfclsDltb, int nXzqdmLen = 9, List<string> lstMathFlds = null)
        {
            if (sfclsDltb == null) { return null; }
            if (lstMathFlds == null) { lstMathFlds = new List<string>(); }
            Dictionary<string, int> _dctFldNameToNo = new Dictionary<string, int>();
            // Field names are mapped to numbers so match field values can be read by name.
            BaseGisOper.BaseFldOper.bridadorGetFieldNameToNo(sfclsDltb.Fields, ref _dctFldNameToNo, false);
            Dictionary<string, double> hasDcmj = new Dictionary<string, double>();
            foreach (string item in lstMathFlds)
            {
                // A match field missing from the parcel layer returns null, which UpdateAtt treats
                // as failure.
                if (!_dctFldNameToNo.ContainsKey(item))
                {
                    return null;
                }
            }
            int nXzqdmNo = BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfclsDltb, "座落单位代码", false);
            int nDltbmjNo = BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfclsDltb, "图斑面积", false);
            if (nDltbmjNo < 0 || nXzqdmNo < 0)
            {
                return null;
            }
            RecordSet recordset = null;
            Record record = null;
            QueryDef qdef = new QueryDef();
            qdef.CursorType = SetCursorType.CursorStatic;
            recordset = sfclsDltb.Select(qdef);
            if (recordset == null || recordset.Count < 0)
            {
                qdef.Dispose();
                return null;
            }
            long nLoop = 0;
            string strXzqdm = "";
            string strXzqdm1 = "";
            string strTemp = "";
            double dTemp = 0.0;
            string strKey = "";
            string objTemp = null;
            StringBuilder strbuilder = new StringBuilder();
            recordset.MoveFirst();
            while (!recordset.IsBOF && !recordset.IsEOF)
            {
                strbuilder.Clear();
                nLoop = recordset.CurrentID;
                record = recordset.Att;
                if (record == null) { recordset.MoveNext(); continue; }
                strXzqdm = record.GetFldToStr(nXzqdmNo);
                strTemp = record.GetFldToStr(nDltbmjNo);
                // Parcels with a blank or short code add nothing to any sum.
                if (string.IsNullOrWhiteSpace(strXzqdm) || strXzqdm.Length < nXzqdmLen) { recordset.MoveNext(); continue; }
                strXzqdm1 = strXzqdm.Substring(0, nXzqdmLen);
                strbuilder.AppendFormat("{0}|", strXzqdm1);
                foreach (string item in lstMathFlds)
                {
                    if (item == "座落单位代码") { continue; }
                    objTemp = record.GetFldToStr(_dctFldNameToNo[item]);
                    if (string.IsNullOrWhiteSpace(objTemp))
                    {
                        objTemp = "";
                    }
                    strbuilder.AppendFormat("{0}|", objTemp);
                }
                strKey = strbuilder.ToString();
                strKey = strKey.Substring(0, strKey.LastIndexOf('|'));
                // An area that does not parse counts as 0, since TryParse sets dTemp to 0 on
                // failure; parcels with 12.5, 7.5 and "" under one key sum to 20.
                double.TryParse(strTemp, out dTemp);
                // The first parcel for a key starts its sum, and later ones add to it.
                if (hasDcmj.ContainsKey(strKey))
                {
                    dTemp += hasDcmj[strKey];
                    hasDcmj[strKey] = dTemp;
                }
                else
                {
                    hasDcmj.Add(strKey, dTemp);
                }
                recordset.MoveNext();
            }
            qdef.Dispose();
            recordset.Dispose();
            // The dictionary can be empty when no parcel qualifies, and UpdateAtt checks for that.
            return hasDcmj;
        }
        #endregion
    }
}
