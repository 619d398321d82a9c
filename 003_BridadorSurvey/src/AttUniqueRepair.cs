/*
 * Repairs empty or repeated coded attribute values in the current map's layers. The layers and
 * records to fix come from the table named by m_strTbl, read through GetErrorDataTable. Execute
 * gets the current map, and AttSetBat then runs three passes in a fixed order: 标识码 for each listed
 * layer, 图斑编号 on 地类图斑, and 数量代码 for each listed layer. The 标识码 pass sets m_strXzqCode and opens
 * m_baseOleDb on a MaxNo_Distribute table, which InitWork, GetMaxNo, InsertMaxNo and UpdateMaxNo
 * use to keep one stored maximum per class. Replacement numbers first fill unused numbers below
 * the current maximum, then count up from maximum plus one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using MapGIS;
using Bridador;
using Bridador.BaseOper;
using Bridador.DataCheck;
using Bridador.BaseDC;
using Bridador.BaseClrCls;
using Bridador.BaseSurvey;
using Bridador.BaseStat;
using Bridador.ToolOper;
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using System.Data.SQLite;
using System.IO;
using BridadorGeoSqlite3;
namespace Bridador.Survey
{
    /// <summary>
    /// The constructor captures the application and its connection string once. The map is looked
    /// up again on each call to Execute.
    /// </summary>
    public class AttUniqueRepair : CheckRepairTool
    {

        /// <summary>
        /// Column names of the MaxNo_Distribute table: the group (the class name), the type (always
        /// "BSM" in this class) and the stored maximum. CheckTableCada_Distribute creates all three
        /// as VARCHAR(30).
        /// </summary>
        private const string m_strGrpFld = "分组代码";
        private const string m_strTypeFld = "类型";
        private const string m_strMaxFld = "最大值";

        /// <summary>
        /// Kept so that GetErrorDataTable can reach the connection string of the table named by
        /// m_strTbl.
        /// </summary>
        Bridador.DataCheck.CheckErrorPar m_errorPar = null;
        string m_strMethod = "";
        /// <summary>
        /// Six-character prefix set by GetCountyCode. It stays empty when no code is found, and 标识码
        /// values are then built from the type code and the number alone.
        /// </summary>
        string m_strXzqCode = "";



        MapGIS.GeoMap.Map m_map = null;
        MapGIS.PluginEngine.IApplication _app = null;

        /// <summary>
        /// Connection string of the current project, used to look up layer type codes and to open
        /// m_baseOleDb. SetPartWork stops when it is empty, and CheckTableCada_Distribute returns
        /// false.
        /// </summary>
        private string m_strCurConn = null;
        /// <summary>
        /// Connection to the MaxNo_Distribute table. It is created in CheckTableCada_Distribute and
        /// closed at the end of AttSetBat. GetMaxNo, InsertMaxNo and UpdateMaxNo do nothing while
        /// it is null or not open.
        /// </summary>
        private CBaseOleDb m_baseOleDb = null;
        /// <summary>
        /// Table name built from the project identity followed by MaxNo_Distribute.
        /// </summary>
        private string m_strTblName = "";


        public AttUniqueRepair(Bridador.DataCheck.CheckErrorPar errorPar, string strMethod)
            : base(errorPar)
        {
            m_errorPar = errorPar;
            m_strMethod = strMethod;
            _app = BaseGlobalOper.bridadorGetCurApplication();
            m_strCurConn = BaseGlobalOper.bridadorGetCurConnectionStr(_app);
        }



        #region CheckRepairTool 成员

        /// <summary>
        /// Nothing is repaired when no current map is open.
        /// </summary>
        public override void Execute()
        {
            //获取地图
            m_map = BaseGlobalOper.bridadorGetCurMap(null);
            if (m_map == null)
                return;
            AttSetBat();
        }

        #endregion

        /// <summary>
        /// The 标识码 pass is the only place m_baseOleDb is created. The close below therefore runs
        /// only when that pass found errors and got as far as opening it.
        /// </summary>
        private void AttSetBat()
        {
            //此处调用只检查当前地图中的图层
            BsmSetBat();
            TbbhSetAddBat();
            SldmSetBat();

            if (m_baseOleDb != null)
            {
                m_baseOleDb.Close();
            }
        }

        /// <summary>
        /// Reads the distinct table names whose errors name the field 标识码 and repairs each one that
        /// exists as a layer in the map. The county code and the max-number table are prepared
        /// once, and only when at least one such error exists.
        /// </summary>
        private void BsmSetBat()
        {
            if (m_map == null)
                return;
            // The like pattern has no wildcard, so it acts as an exact match on the field name.
            String strSQL = String.Format("select distinct {0} from {1} where {2} like '{3}' ", "tname", m_strTbl, "fldname", "标识码");
            DataTable errorTable = GetErrorDataTable(strSQL);
            if (errorTable == null || errorTable.Rows.Count <= 0)
            {
                return;
            }
            // Must run before SetPartWork, which builds codes from m_strXzqCode.
            // CheckTableCada_Distribute on the next line must run before InitWork reads or inserts
            // the stored maximum.
            GetCountyCode();
            CheckTableCada_Distribute(); 
            int errorCount = errorTable.Rows.Count;
            string tblName = "";
            for (int i = 0; i < errorCount; i++)
            {
                Object objtblName = errorTable.Rows[i]["tname"];
                if (objtblName == null)
                    continue;
                tblName = objtblName.ToString();
                // Progress text is published through a process environment variable.
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在处理{0}的标识码...", tblName));
                MapGIS.GeoMap.MapLayer mapLyr = BaseMapOper.bridadorMapGetLayer(m_map, tblName, true);
                // Tables that are not layers of the current map are skipped.
                if (mapLyr == null)
                    continue;
                BsmSetBatSFcls(mapLyr);
            }
        }

        /// <summary>
        /// Starts new numbers one above the eight-digit tail returned by InitWork. Example:
        /// "00000123" parses to 123, so nStartBSM is 124. An empty or non-numeric tail leaves maxN
        /// at 0, so numbering starts at 1.
        /// </summary>
        private void BsmSetBatSFcls(MapGIS.GeoMap.MapLayer mpLyr)
        {
            if (mpLyr == null)
                return;
            List<long> lstNoUse = null;            
            string maxBsm = "";
            maxBsm = InitWork(mpLyr,out lstNoUse);
            long maxN = 0;
            Int64.TryParse(maxBsm, out maxN);
            long nStartBSM = maxN + 1;
            SetPartWork(mpLyr, lstNoUse, nStartBSM);
        }

        private void TbbhSetBat()
        {
            String strSQL = String.Format("select count(*) from {0} where {1} like '{2}' and {3} like '{4}'", m_strTbl, "tname", "地类图斑", "fldname", "图斑编号");
            DataTable errorTable = GetErrorDataTable(strSQL);
            if (errorTable == null || errorTable.Rows.Count <= 0)
            {
                return;
            }

            SortParamerEx sSortParam = new SortParamerEx();
            sSortParam.strLyrName = "地类图斑";
            sSortParam.strFldName = "图斑编号";
            sSortParam.strBaseFldName = "座落单位代码";
            sSortParam.strPrefix = "";
            sSortParam.strPostfix = "";
            sSortParam.iStartPos = 0;
            sSortParam.iLength = 12;
            sSortParam.iBHLength = 0;
            sSortParam.Index = 1;
            sSortParam.Ins = 1;
            sSortParam.iStep = 100;
            sSortParam.bMessageBox = false;           
            SortNumberOper.StartSortThreadingEx(sSortParam);          
        }

        /// <summary>
        /// Gives each 地类图斑 feature listed with a 图斑编号 error a new 图斑编号. The new number continues
        /// the highest number already used in the feature's 座落单位代码 group, with the group key cut to
        /// 12 characters.
        /// </summary>
        private void TbbhSetAddBat()
        {
            String strSQL = String.Format("select {0} from {1} where {2} like '{3}' and {4} like '{5}'", "oid", m_strTbl, "tname", "地类图斑", "fldname", "图斑编号");
            DataTable errorTable = GetErrorDataTable(strSQL);
            if (errorTable == null || errorTable.Rows.Count <= 0)
            {
                return;
            }
            //获取所有错误oid
            List<long> oidlst = new List<long>();
            // Keeps distinct positive oids. Null, DBNull, unparsable and non-positive values are
            // dropped, and an empty list ends the pass.
            int errorCount=errorTable.Rows.Count;
            for (int i = 0; i < errorCount; i++)
            {
                Object objoid = errorTable.Rows[i]["oid"];
                if (objoid == null || objoid is DBNull)
                    continue;
                long oid = -1;
                Int64.TryParse(objoid.ToString(), out oid);
                if (oid > 0 && !oidlst.Contains(oid))
                    oidlst.Add(oid);
            }
            if (oidlst.Count == 0)
                return;
            MapGIS.GeoDataBase.SFeatureCls sfclsDltb = BaseMapOper.bridadorMapGetsfcls(m_map, "地类图斑", true);
            if (sfclsDltb == null || sfclsDltb.Count == 0)
                return;
            int tbbhFldNo = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "图斑编号", false); if (tbbhFldNo < 0) return;
            // The 座落单位代码 of each listed feature becomes the key under which its new number is
            // counted.
            Dictionary<long, string> dicOidZldw = GetOidZldwdm(sfclsDltb, oidlst);
            if (dicOidZldw == null || dicOidZldw.Count == 0)
                return;
            // Both fields are passed so that GetMaxNoByGrp copies them into its SQLite table.
            List<string> lstFId = new List<string>(); lstFId.Add("座落单位代码"); lstFId.Add("图斑编号");
            // Maps each 座落单位代码 value to the highest 图斑编号 found in that group.
            Dictionary<string, long> dictMaxNo = GetMaxNoByGrp(sfclsDltb, "座落单位代码", "图斑编号",null, lstFId);//获取最大编号
            if (dictMaxNo == null || dictMaxNo.Count == 0)
                return;
            // Keys longer than 12 characters are folded into their 12-character prefix, keeping
            // the larger maximum. Example: "12345678901201" with 7 and "123456789012" with 5 leave
            // only "123456789012" with 7.
            var no12Keylst = from x in dictMaxNo where x.Key.Length > 12 select x;
            if (no12Keylst != null)
            {
                List<string> lstKey = new List<string>();
                Dictionary<string, long> dicTemp = no12Keylst.ToDictionary(o => o.Key, o => o.Value);
                if (dicTemp != null && dicTemp.Count > 0)
                {
                    foreach (string key in dicTemp.Keys)
                    {
                        if (key.Length <= 12) continue;
                        string key12 = key.Substring(0, 12);
                        long MaxValue = dicTemp[key];
                        if (dictMaxNo.ContainsKey(key12))
                        {
                            long MinMaxValue = dictMaxNo[key12];
                            dictMaxNo[key12] = MinMaxValue < MaxValue ? MaxValue : MinMaxValue;
                        }
                        else
                            dictMaxNo.Add(key12, MaxValue);
                        // Folded keys are collected here and removed after the loop, so only keys
                        // of at most 12 characters remain for the lookup below.
                        lstKey.Add(key);
                    }
                }
                foreach (string item in lstKey)
                {
                    if (dictMaxNo.ContainsKey(item))
                        dictMaxNo.Remove(item);
                }                

            }
          
            DebugTool.yDebugStr("正在修复地类图斑图斑编号重复问题");
            // One update buffer covers the 图斑编号 field only. Rows are queued by AddRow and written
            // together by FlushBuff.
            MapGIS.GeoDataBase.UpdateBuffer ub = sfclsDltb.BatUpdateAtt(new short[]{ (short)tbbhFldNo});

            foreach (long oid in dicOidZldw.Keys)
            {
                // The feature's own code is cut to 12 characters to match the folded keys. Each
                // assignment raises the stored group maximum, so two features in a group whose
                // maximum is 40 get 41 and 42, while a group not yet seen starts at 1.
                string strTbbhPre = dicOidZldw[oid];
                if (strTbbhPre.Length > 12)
                    strTbbhPre = strTbbhPre.Substring(0, 12);
                long nMaxNo = 0;
                if (dictMaxNo.ContainsKey(strTbbhPre))
                {
                    nMaxNo = dictMaxNo[strTbbhPre] + 1;
                    dictMaxNo[strTbbhPre] = nMaxNo;
                }
                else
                {
                    nMaxNo = 1;
                    dictMaxNo.Add(strTbbhPre, nMaxNo);
                }
                // The number is written as plain digits, with no padding.
                string strMaxNo = nMaxNo.ToString();
               object[]   vals=new object[] { strMaxNo};
                ub.AddRow(oid, vals);
            }
            bool bFlushBuff = ub.FlushBuff();
            if (bFlushBuff)
            {
                DebugTool.yDebugStr("修复完毕");
            } 
        }

        /// <summary>
        /// Builds a record set from the given oids and reads 座落单位代码 for each record, storing a null
        /// value as the empty string. Returns null for an empty class or an empty oid list.
        /// </summary>
        private Dictionary<long, string> GetOidZldwdm(MapGIS.GeoDataBase.SFeatureCls sfclsDltb, List<long> oidlst)
        {
            if (sfclsDltb == null || sfclsDltb.Count == 0)
                return null;
            if (oidlst == null || oidlst.Count == 0)
                return null;
            Dictionary<long, string> dicOidZldw = new Dictionary<long, string>();
            using (ObjectIDs objids = new ObjectIDs())
            {
                RecordSet rtRecordSet = new RecordSet(sfclsDltb);
                oidlst.ForEach(oid =>
                {
                    using (ObjectID id = new ObjectID() { Int64Val = oid })
                    {
                        objids.Append(id);
                    }
                });
                rtRecordSet.AddSet(objids);
                rtRecordSet.MoveFirst();
                while (!rtRecordSet.IsEOF && !rtRecordSet.IsBOF)
                {
                    MapGIS.GeoObjects.Att.Record rd = rtRecordSet.Att;
                    if (rd != null)
                    {
                        string strZldw = rd.GetFldToStr("座落单位代码");
                        if (strZldw == null)
                            strZldw = "";
                        dicOidZldw.Add(rtRecordSet.CurrentID, strZldw);
                    }
                    rtRecordSet.MoveNext();
                }
                // The record set is detached and disposed inside the using block, before the
                // ObjectIDs collection it was built from is disposed.
                rtRecordSet.Detach();
                rtRecordSet.Dispose();
            }
            return dicOidZldw;
        }

        /// <summary>
        /// The same loop as BsmSetBat, but for errors on the field 数量代码. It needs no county code
        /// and no max-number table, because the values it writes are bare four-digit numbers.
        /// </summary>
        private void SldmSetBat()
        {
            if (m_map == null)
                return;
            string strSQL = String.Format("select distinct {0} from {1} where {2} like '{3}' ", "tname", m_strTbl, "fldname", "数量代码");
            DataTable errorTable = GetErrorDataTable(strSQL);
            if (errorTable == null || errorTable.Rows.Count <= 0)
            {
                return;
            }

            int errorCount = errorTable.Rows.Count;
            string tblName = "";
            for (int i = 0; i < errorCount; i++)
            {
                Object objtblName = errorTable.Rows[i]["tname"];
                if (objtblName == null)
                    continue;
                tblName = objtblName.ToString();
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在处理{0}的标识码...", tblName));
                MapGIS.GeoMap.MapLayer mapLyr = BaseMapOper.bridadorMapGetLayer(m_map, tblName, true);
                if (mapLyr == null)
                    continue;
                SldmSetBatSFcls(mapLyr);
            }
        }

        /// <summary>
        /// Finds repeated and empty 数量代码 values in one scan, then writes all replacements in one
        /// batch. The first record holding a value keeps it. Later records with the same value, and
        /// every empty record, get a new number: first the unused numbers below the maximum in
        /// ascending order, then maximum plus one upward, each padded to four digits.
        /// </summary>
        private void SldmSetBatSFcls(MapGIS.GeoMap.MapLayer mpLyr)
        {
            if (mpLyr == null)
                return;
            IBasCls iBasCls = null;
            iBasCls = mpLyr.GetData();
            if (iBasCls == null)
                return;
            IVectorCls iVectCls = iBasCls as IVectorCls;
            if (iVectCls == null)
                return;
            int nFldNo = BaseFldOper.bridadorGetFieldNo(iVectCls, "数量代码", false);
            if (nFldNo < 0)
                return;

            List<long> lstNoUse = null;            
            long maxBsm = 0;
            // Only the last four characters of each value count when finding the maximum and the
            // unused numbers.
            maxBsm = GetMaxValueFromSFCls(iVectCls,out lstNoUse,"数量代码",4);
            long nStartNo = maxBsm + 1;
            QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.UpdateCursor;
            RecordSet resultRecordSet = iVectCls.Select(queryDef);
            if (resultRecordSet == null || resultRecordSet.Count <= 0)
                return;
            if (lstNoUse != null)
            {
                // Sorting makes unused numbers be reused from the smallest upward.
                lstNoUse.Sort();
            }
            string strValue = "";
            string strValueFill = "";
            int j = 0;
            // Values seen so far in scan order. The comparison is by exact string, so "0001" and
            // "1" count as different values here.
            List<string> lstStr = new List<string>();
            Dictionary<long,string> dictRes=new Dictionary<long,string>();
            MapGIS.GeoObjects.Att.Record attRecd = null;
            long oid = 0;
            resultRecordSet.MoveFirst();
            while (!resultRecordSet.IsEOF && !resultRecordSet.IsBOF)
            {
                oid = resultRecordSet.CurrentID;
                attRecd = resultRecordSet.Att;
                if (oid <= 0 || attRecd == null)
                {
                    resultRecordSet.MoveNext();
                    continue;
                }
                strValue=attRecd.GetFldToStr(nFldNo);
                if (string.IsNullOrEmpty(strValue))
                {
                    // Example: with existing values 0001, 0003 and 0004, lstNoUse is [2] and
                    // nStartNo is 5, so two empty records get 0002 and then 0005.
                    if (lstNoUse != null && lstNoUse.Count > 0 && j < lstNoUse.Count)
                    {
                        strValueFill = lstNoUse[j].ToString().PadLeft(4, '0');
                        j++;
                    }
                    else
                    {
                        strValueFill = nStartNo.ToString().PadLeft(4, '0');
                        nStartNo++;
                    }
                    dictRes.Add(oid, strValueFill);
                }
                else
                {
                    if (lstStr.Contains(strValue))
                    {
                        if (lstNoUse != null && lstNoUse.Count > 0 && j < lstNoUse.Count)
                        {
                            strValueFill = lstNoUse[j].ToString().PadLeft(4, '0');
                            j++;
                        }
                        else
                        {
                            strValueFill = nStartNo.ToString().PadLeft(4, '0');
                            nStartNo++;
                        }
                        dictRes.Add(oid, strValueFill);
                    }
                    else
                        lstStr.Add(strValue);
                }
                resultRecordSet.MoveNext();
            }
            // Reading ends and the cursor is released before the batch update opens on the same
            // class.
            resultRecordSet.Detach();
            resultRecordSet.Dispose();
            queryDef.Dispose();
            if (dictRes.Count > 0)
            {
                MapGIS.GeoDataBase.UpdateBuffer ub = iVectCls.BatUpdateAtt(new short[] { (short)nFldNo });
                foreach (KeyValuePair<long, string> kp in dictRes)
                {
                    ub.AddRow(kp.Key, new object[] { kp.Value });
                }
                bool bFlush = ub.FlushBuff();
                ub.Dispose();
            }           
        }

        /// <summary>
        /// Runs a query against the m_strTbl table over a short-lived connection that is closed in
        /// finally. Any exception, or a result with no table, returns null, which callers treat as
        /// no errors.
        /// </summary>
        private DataTable GetErrorDataTable(string strSQL)
        {
            if (string.IsNullOrEmpty(strSQL))
                return null;
            CBaseOleDb baseOleDb = new CBaseOleDb(m_strTbl, m_errorPar.StrConn);
            try
            {
                DataSet retDst = baseOleDb.GetDataSetBySql(strSQL);
                if (retDst != null && retDst.Tables != null && retDst.Tables.Count >= 1)
                    return retDst.Tables[0];
                else
                    return null;
            }
            catch (System.Exception)
            {
                return null;
            }
            finally
            {
                baseOleDb.Close();
            }
        }

        /// <summary>
        /// Takes the first six characters of the first non-null code in 行政区 (field 行政区代码). Only
        /// when that class is absent does it try 村级调查区 (field 座落单位代码). A missing value, or one
        /// shorter than six characters, returns false and leaves m_strXzqCode unchanged.
        /// </summary>
        private bool GetCountyCode()
        {
            object objTmp = null;
            MapGIS.GeoDataBase.SFeatureCls sCls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            if (sCls != null)
            {
                objTmp = GetFirstValueNotNull(sCls, "行政区代码");
            }
            else
            {
                sCls = BaseGlobalOper.bridadorMapCurGetSfcls("村级调查区");
                if (sCls != null)
                    objTmp = GetFirstValueNotNull(sCls, "座落单位代码");
            }
            if (objTmp == null)
                return false;           
            string strAddCode = objTmp.ToString();
            if (strAddCode.Length < 6)
                return false;
            m_strXzqCode = strAddCode.Substring(0, 6);
            return true;
        }

        /// <summary>
        /// Scans records in cursor order and returns the first field value that is not null. Only
        /// VECFEACLS and TXTCLS classes are read. Any other class type, a missing field or a failed
        /// select returns null.
        /// </summary>
        private object GetFirstValueNotNull(MapGIS.GeoDataBase.IBasCls iBasCls, string strFldName)
        {
            if (iBasCls == null)
                return null;
            MapGIS.GeoDataBase.XClsType clstype = iBasCls.ClsType;
            int nFldNo = -1;

            MapGIS.GeoObjects.Att.Record rd = null;
            object objVal = null;
            MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.ReadCursor;
            MapGIS.GeoDataBase.RecordSet resultRecordSet = null;
            if (clstype == MapGIS.GeoDataBase.XClsType.VECFEACLS)
            {
                MapGIS.GeoDataBase.SFeatureCls sfclsTmp = iBasCls as MapGIS.GeoDataBase.SFeatureCls;
                nFldNo = BaseFldOper.bridadorGetFieldNo(sfclsTmp, strFldName, false);
                if (sfclsTmp != null)
                    resultRecordSet = sfclsTmp.Select(queryDef);
            }
            else if (clstype == MapGIS.GeoDataBase.XClsType.TXTCLS)
            {
                MapGIS.GeoDataBase.ObjectCls objCls = iBasCls as MapGIS.GeoDataBase.ObjectCls;
                nFldNo = BaseFldOper.bridadorGetFieldNo(objCls, strFldName, false);
                if (objCls != null)
                    resultRecordSet = objCls.Select(queryDef);
            }
            else
                return null;   //不支持其他类型
            if (resultRecordSet == null || nFldNo < 0)
            {
                return null;
            }
            // The loop ends as soon as MoveFirst or MoveNext reports failure or the cursor leaves
            // the record range.
            for (bool r = resultRecordSet.MoveFirst(); r && !resultRecordSet.IsBOF && !resultRecordSet.IsEOF; r = resultRecordSet.MoveNext())
            {
                rd = resultRecordSet.Att;
                if (rd == null)
                    continue;
                objVal = rd.get_FldVal(nFldNo);
                if (objVal != null)
                    break;
            }
            resultRecordSet.Detach();
            resultRecordSet.Dispose();
            return objVal;

        }


        /// <summary>
        /// Opens m_baseOleDb on the project connection and makes sure the max-number table exists,
        /// creating it when absent. Returns true when the table already exists or was just created.
        /// </summary>
        private bool CheckTableCada_Distribute()
        {
            if (string.IsNullOrEmpty(m_strCurConn))
                return false;
           
            //获取当前工程目录以及命名 并查找命名表中是否存在MaxNo_Distribute表,没有则创建   
            string strName = "";
            if (BridadorFrame.PrjDocOperator != null)//获取工程标识码加上前缀MaxNo_Distribute
            {
                strName = BridadorFrame.PrjDocOperator.PrjIdentity;
                if (!string.IsNullOrEmpty(strName))
                {
                    // The empty check above keeps chrs[0] in range.
                    char[] chrs=strName.ToCharArray();
                    if (Char.IsNumber(chrs[0]))
                    {
                        strName = "D" + strName;
                    }
                }
                    
            }
            m_strTblName = strName + "MaxNo_Distribute";
            m_baseOleDb = new CBaseOleDb();
            if (!m_baseOleDb.SetConnection(m_strCurConn))
                return false;
            if (m_baseOleDb.IsExitTab(m_strTblName))
                return true;
            bool b = false;
            string strSql = string.Format("create table {0} ({1} VARCHAR(30),{2} VARCHAR(30),{3} VARCHAR(30))", m_strTblName, m_strGrpFld, m_strTypeFld, m_strMaxFld);
            try
            {
                b =  m_baseOleDb.ExecSql(strSql);
            }
            catch (Exception eee)
            {
                // A failed create is logged together with its SQL and reported as false.
                DebugTool.yDebugStrTime(eee.ToString());
                DebugTool.yDebugStr(string.Format("创建MaxNo_Distribute表失败，sql语句：{0}", strSql));
            }
            return b;
           
        }

        /// <summary>
        /// Applies the same one-scan repair as SldmSetBatSFcls to 标识码, but each new value is
        /// m_strXzqCode, then the layer type code, then an eight-digit number. Example: "123456",
        /// "T1" and 124 give "123456T100000124". After a successful flush the last number issued is
        /// written back to the max-number table.
        /// </summary>
        private void SetPartWork(MapGIS.GeoMap.MapLayer maplayer, List<long> lstNoUse, long nStartBSM)
        {
            DebugTool.yDebugStrTime("正在补赋标识码...");
            string strValue = null;
            string strValueFill = "";
            bool b = false;
            if (string.IsNullOrEmpty( m_strCurConn))
            {               
                return;
            }
            if (maplayer == null)
                return;
            MapGIS.GeoDataBase.IBasCls basCls = maplayer.GetData();
            if (basCls == null)
                return;
            IVectorCls iVectCls = basCls as IVectorCls;
            if (iVectCls == null)
                return;
            int nFldNo = BaseFldOper.bridadorGetFieldNo(iVectCls, "标识码", false);
            if (nFldNo < 0)
                return;
            //获取当前图层类型码
            string strTypeCode = BaseCfgOper.GetLyrCodeBylyrName(maplayer.Name, m_strCurConn);
            // A missing type code is only logged here, and values are then built without it.
            if (string.IsNullOrEmpty(strTypeCode))
            {
                DebugTool.yDebugStrTime(string.Format("图层【{0}]】获取要素代码失败",maplayer.Name));               
            }

            QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.UpdateCursor;
            RecordSet resultRecordSet = iVectCls.Select(queryDef);
            if (resultRecordSet == null || resultRecordSet.Count <= 0)
                return;
            if (lstNoUse != null)
                lstNoUse.Sort();
            int j = 0;
            List<string> lstStr = new List<string>();
            Dictionary<long, string> dictRes = new Dictionary<long, string>();
            MapGIS.GeoObjects.Att.Record attRecd = null;
            long oid = 0;
            resultRecordSet.MoveFirst();
            while (!resultRecordSet.IsEOF && !resultRecordSet.IsBOF)
            {
                oid = resultRecordSet.CurrentID;
                attRecd = resultRecordSet.Att;
                if (oid <= 0 || attRecd == null)
                {
                    resultRecordSet.MoveNext();
                    continue;
                }
                strValue = attRecd.GetFldToStr(nFldNo);
                if (string.IsNullOrEmpty(strValue))
                {
                    if (lstNoUse != null && lstNoUse.Count > 0 && j < lstNoUse.Count)
                    {
                        strValueFill = m_strXzqCode + strTypeCode + lstNoUse[j].ToString().PadLeft(8,'0');
                        j++;
                    }
                    else
                    {
                        strValueFill = m_strXzqCode + strTypeCode + nStartBSM.ToString().PadLeft(8, '0');
                        nStartBSM++;
                    }
                    dictRes.Add(oid, strValueFill);
                }
                else
                {
                    if (lstStr.Contains(strValue))
                    {
                        if (lstNoUse != null && lstNoUse.Count > 0 && j < lstNoUse.Count)
                        {
                            strValueFill = m_strXzqCode + strTypeCode + lstNoUse[j].ToString().PadLeft(8, '0');
                            j++;
                        }
                        else
                        {
                            strValueFill = m_strXzqCode + strTypeCode + nStartBSM.ToString().PadLeft(8, '0');
                            nStartBSM++;
                        }
                        dictRes.Add(oid, strValueFill);
                    }
                    else
                        lstStr.Add(strValue);
                }
                resultRecordSet.MoveNext();
            }
            resultRecordSet.Detach();
            resultRecordSet.Dispose();
            queryDef.Dispose();
            if (dictRes.Count > 0)
            {
                MapGIS.GeoDataBase.UpdateBuffer ub = iVectCls.BatUpdateAtt(new short[] { (short)nFldNo });
                foreach (KeyValuePair<long, string> kp in dictRes)
                {
                    ub.AddRow(kp.Key, new object[] { kp.Value });
                }
                bool bFlush = ub.FlushBuff();
                ub.Dispose();
                b = bFlush;
            }
            // b stays false when no record needed a new value or when the flush failed, so the
            // stored maximum changes only after a successful write.
            if (b)
            {
                // nStartBSM has moved one past the last number issued, so one is taken back. If
                // every fill came from unused numbers, this gives the starting value minus one,
                // which is the previous maximum.
                nStartBSM = nStartBSM - 1;
                string strNo1 = nStartBSM.ToString().PadLeft(8,'0');
                // The class name is the group and "BSM" the type, matching the row that InitWork
                // inserts.
                UpdateMaxNo(((MapGIS.GeoDataBase.IBasCls)iVectCls).ClsName, "BSM", m_strXzqCode + strTypeCode + strNo1);
            }
            System.Environment.SetEnvironmentVariable("ThreadStatus", "补赋标识码完毕!");
            DebugTool.yDebugStrTime("补赋标识码完毕!");

        }

        /// <summary>
        /// Returns the zero-padded eight-digit tail of the largest 标识码 number in the layer and
        /// fills lstNoUse with the unused numbers below it. When the max-number table has no row
        /// for this class, it inserts one holding the county code, type code and that tail. An
        /// existing row is only read. A missing type code returns "" and leaves lstNoUse null.
        /// </summary>
        private string InitWork(MapGIS.GeoMap.MapLayer mapLyr,out List<long> lstNoUse)
        {
            lstNoUse = null; 
            if (mapLyr == null)
                return "";
            MapGIS.GeoDataBase.IBasCls basCls = null;
            basCls = mapLyr.GetData();
            if (basCls == null)
                return "";
            IVectorCls iVectCls = basCls as IVectorCls;
            if (iVectCls == null)
                return "";

            long nMaxBsm = 0;
            string strMaxBsm = "";
            string strMaxBsmNo = "";
            //获取当前图层类型码
            string strTypeCode = BaseCfgOper.GetLyrCodeBylyrName(mapLyr.Name, m_strCurConn);
            if (string.IsNullOrEmpty(strTypeCode))
            {
                DebugTool.yDebugStrTime(string.Format("图层【{0}]】获取层代码失败", mapLyr.Name));
                return "";
            }
            string strMaxBsmPre = "";
            strMaxBsm = GetMaxNo(((MapGIS.GeoDataBase.IBasCls)iVectCls).ClsName, "BSM");
            nMaxBsm = GetMaxValueFromSFCls(iVectCls,out lstNoUse,"标识码",8);
            strMaxBsmNo = nMaxBsm.ToString();
            // The parsed tail never has more than eight characters, so the padding branch is the
            // one taken. Example: 123 becomes "00000123".
            if (strMaxBsmNo.Length > 8)
            {
                strMaxBsmPre = strMaxBsmNo.Substring(strMaxBsmNo.Length - 8, 8);
            }
            else
            {
                strMaxBsmPre = strMaxBsmNo.PadLeft(8,'0');
            }
            if (string.IsNullOrEmpty(strMaxBsm))        //没有该要素最大标识码
            {
                InsertMaxNo(((MapGIS.GeoDataBase.IBasCls)iVectCls).ClsName, "BSM", m_strXzqCode + strTypeCode + strMaxBsmPre);
            }
            return strMaxBsmPre;
        }

        /// <summary>
        /// Reads strFldName from every record, keeps its last nRight characters and parses them as
        /// a number, ignoring empty or unparsable values. Returns the largest value and lists every
        /// number from 1 up to it that no record uses. Example: tails 00000001, 00000004 and
        /// 00000004 give 4 and [2, 3].
        /// </summary>
        private long GetMaxValueFromSFCls(MapGIS.GeoDataBase.IVectorCls
            vectCls, out List<long> lstNoUse, string strFldName = "ID",int nRight=8)
        {
            // lstNoUse is a new list on every path, including the early returns, so it is empty
            // rather than null for an empty class.
            lstNoUse = new List<long>();
            if (vectCls == null || string.IsNullOrEmpty(strFldName))
                return 0;
            long nMaxValue = 0;
            long nTmpValue = 0;
            string strNo = null;
            QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.UpdateCursor;
            RecordSet resultRecordSet = vectCls.Select(queryDef);
            if (resultRecordSet == null || resultRecordSet.Count <= 0)
                return nMaxValue;
            List<long> lstAll = new List<long>();
            MapGIS.GeoObjects.Att.Record attRecd = null;

            resultRecordSet.MoveFirst();
            while (!resultRecordSet.IsEOF && !resultRecordSet.IsBOF)
            {
                attRecd = resultRecordSet.Att;
                if (attRecd == null)
                {
                    resultRecordSet.MoveNext();
                    continue;
                }
                strNo = attRecd.GetFldToStr(strFldName);
                if (string.IsNullOrEmpty(strNo))
                {
                    resultRecordSet.MoveNext();
                    continue;
                }
                if (strNo.Length > nRight)
                {
                    strNo = strNo.Substring(strNo.Length - nRight, nRight);
                }
                if (Int64.TryParse(strNo, out nTmpValue))
                {
                    if (!lstAll.Contains(nTmpValue))
                        lstAll.Add(nTmpValue);
                    if (nMaxValue < nTmpValue)
                        nMaxValue = nTmpValue;
                }
                resultRecordSet.MoveNext();
            }
            // Unused numbers come out in ascending order.
            for (int i = 1; i <= nMaxValue; i++)
            {
                if (!lstAll.Contains(i))
                {
                    lstNoUse.Add(i);
                }
            }
            resultRecordSet.Detach();
            resultRecordSet.Dispose();
            return nMaxValue;
        }

        /// <summary>
        /// Returns the stored maximum for a type and an optional group, or null when the connection
        /// is not open, no row matches or the value is null. With several matching rows the first
        /// one is used. Single quotes are doubled before values go into the SQL.
        /// </summary>
        private string GetMaxNo(string strGrp, string strType)
        {
            if (m_baseOleDb == null || m_baseOleDb.m_bOpen == false || string.IsNullOrEmpty(strType) )
            {
                return null;
            }
            
            string strMaxNo = "";
            string strSql = "";
            if (string.IsNullOrEmpty(strGrp))
            {
                strSql = string.Format("select {0} from {1} where {2}='{3}'", m_strMaxFld, m_strTblName, m_strTypeFld, strType.Replace("'", "''"));
            }
            else
            {
                strSql = string.Format("select {0} from {1} where {2}='{3}' and {4} = '{5}'", m_strMaxFld, m_strTblName, m_strTypeFld, strType.Replace("'", "''"), m_strGrpFld, strGrp.Replace("'", "''"));
            }
            DataRow[] dataRows = m_baseOleDb.GetDataRow(strSql);
            if (dataRows == null || dataRows.Length == 0)
            {
                return null;
            }
            Object obj = dataRows[0][0];
            if (obj == null)
                return null;
            strMaxNo = obj.ToString();
            return strMaxNo;
        }

        /// <summary>
        /// Adds one row holding the type, the maximum and the optional group. Nothing is written
        /// when the connection is not open or the type or value is empty.
        /// </summary>
        private void InsertMaxNo(string strGrp, string strType, string strMaxNo)
        {
            if (m_baseOleDb == null || m_baseOleDb.m_bOpen == false || string.IsNullOrEmpty(strType)|| string.IsNullOrEmpty(strMaxNo) )
            {
                return;
            }
            string strSql = "";
            if (string.IsNullOrEmpty(strGrp))
            {
                strSql = string.Format("insert into {0} ({1},{2}) values ('{3}','{4}')", m_strTblName, m_strTypeFld, m_strMaxFld, strType.Replace("'", "''"), strMaxNo.Replace("'", "''"));
            }
            else
            {
                strSql = string.Format("insert into {0} ({1},{2},{3}) values ('{4}','{5}','{6}')", m_strTblName, m_strTypeFld, m_strMaxFld, m_strGrpFld, strType.Replace("'", "''"), strMaxNo.Replace("'", "''"), strGrp.Replace("'", "''"));
            }

            m_baseOleDb.ExecSql(strSql);
        }

        /// <summary>
        /// Overwrites the maximum in every row matching the type and optional group. It never
        /// inserts, so InitWork must have created the row first.
        /// </summary>
        private void UpdateMaxNo(string strGrp, string strType, string strMaxNo)
        {
            if (m_baseOleDb == null || m_baseOleDb.m_bOpen == false || string.IsNullOrEmpty(strType) || string.IsNullOrEmpty(strMaxNo))
            {
                return;
            }
            string strSql = "";
            if (string.IsNullOrEmpty(strGrp))
            {
                strSql = string.Format("update {0} set {1}='{2}' where {3}='{4}'", m_strTblName, m_strMaxFld, strMaxNo.Replace("'", "''"), m_strTypeFld, strType.Replace("'", "''"));
            }
            else
            {
                strSql = string.Format("update {0} set {1}='{2}' where {3}='{4}' and {5} = '{6}'", m_strTblName, m_strMaxFld, strMaxNo.Replace("'", "''"), m_strTypeFld, strType.Replace("'", "''"), m_strGrpFld, strGrp.Replace("'", "''"));
            }

            m_baseOleDb.ExecSql(strSql);
        }

        /// <summary>
        /// Copies the listed fields of the class into a SQLite file, MaxID.db, in the folder of the
        /// main config file. It then asks SQLite for the largest integer value of strFldName within
        /// each strGrpName group. Blank groups are skipped, and when strGrpVallst has entries only
        /// those groups are kept. Any exception is logged and returns null.
        /// </summary>
        private Dictionary<string, long> GetMaxNoByGrp(MapGIS.GeoDataBase.SFeatureCls sfcls, string strGrpName, string strFldName, List<string> strGrpVallst, List<string> strFldNames)
        {
            if (sfcls == null || string.IsNullOrEmpty(strFldName) || string.IsNullOrEmpty(strGrpName))
                return null;
            // The field and group names are added so the copied table always holds both columns
            // the query reads.
            if (strFldNames == null)
                strFldNames = new List<string>();
            if (!strFldNames.Contains(strFldName))
                strFldNames.Add(strFldName);
            if (!strFldNames.Contains(strGrpName))
                strFldNames.Add(strGrpName);  

            bool bDic = false;
            if (strGrpVallst != null && strGrpVallst.Count > 0)
                bDic = true;

            string strDBPath =BaseOperate.GetMainConfigPath();
            // The path is cut at its last backslash, keeping only the folder.
            int nLast=strDBPath.LastIndexOf("\\");
            strDBPath= strDBPath.Substring(0, nLast);
            string strDBfile =  strDBPath + "\\MaxID.db";
            Dictionary<string, long> resDictionary = new Dictionary<string, long>();
            using (SQLiteConnection conn = new SQLiteConnection("data source=" + strDBfile))
            {
                using (SQLiteCommand comm = conn.CreateCommand())
                {
                    GeoSqlite3Ex geo = null;
                    try
                    {
                        if (!System.IO.File.Exists(strDBfile))
                        {
                            DebugTool.yDebugStr("创建获取最大值db文件");
                            SQLiteConnection.CreateFile(strDBfile);
                        }

                        conn.Open();
                        // The class name is wrapped in double quotes, with inner quotes doubled,
                        // so it can serve as the SQLite table name.
                        string strClsName = "\"" + (sfcls.ClsName ?? "").Replace("\"", "\"\"") + "\"";
                        // The copy is dropped before and after the query, so each call starts from
                        // the class's current contents.
                        comm.CommandText = string.Format("drop table if exists {0}", strClsName);
                        comm.ExecuteNonQuery();
                        geo=new GeoSqlite3Ex(conn);
                        // The query runs only when the copy succeeds; otherwise an empty
                        // dictionary is returned.
                        if (geo.ToGeoSqlite2(sfcls, null, strFldNames, null, false, true))
                        {
                            //根据分组字段、字段 获取最大值
                            string strSql = string.Format("select {2},max(cast({0} as INTEGER)) as {0} from {1} group by {2}",
                                strFldName, strClsName, strGrpName);
                            // The cast makes max compare values as integers, so 10 ranks above 9,
                            // which would not happen in text order.
                            SQLiteDataAdapter sda = new SQLiteDataAdapter(strSql, conn);
                            DataTable dtRes = new DataTable();
                            sda.Fill(dtRes);
                            if (dtRes != null && dtRes.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dtRes.Rows)
                                {
                                    Object objGrp = dr[strGrpName];
                                    Object objFld = dr[strFldName];
                                    string strGrp = "";
                                    long value = 0;
                                    if (objGrp != null)
                                        strGrp = objGrp.ToString();
                                    if (string.IsNullOrWhiteSpace(strGrp))
                                        continue;
                                    if (bDic && !strGrpVallst.Contains(strGrp))
                                        continue;
                                    if (objFld != null)
                                    {
                                        // A maximum that is unparsable or negative counts as 0.
                                        Int64.TryParse(objFld.ToString(), out value);
                                        if (value < 0)
                                            value = 0;
                                    }
                                    // When two rows give the same group text, the first one wins.
                                    if (!resDictionary.ContainsKey(strGrp))
                                        resDictionary.Add(strGrp, value);
                                }
                            }
                        }
                        comm.CommandText = string.Format("drop table if exists {0}", strClsName);
                        comm.ExecuteNonQuery();
                    }
                    catch (Exception ea)
                    {
                        DebugTool.yDebugStrTime("获取最大编号失败:" + ea.Message);
                        return null;
                    }
                    finally
                    {
                        if (geo != null)
                            geo.Close();
                    }

                }
            }
            return resDictionary;
        }



    }
}
