/*
 * Maps old land-class codes to new ones using the BRIDADOR_DATADICTIONARY table and writes the
 * results into a simple feature class's attribute fields. Construction builds a four-column grid
 * table and a hashtable that maps each old code to "name,code". UpdateDlbmForCode checks that
 * hashtable, then opens the feature class by name and calls MergeDlbmAndDlbmbz. That static method
 * reads its own dictionary rows, walks every record through an updatable cursor, and queues the
 * changed code, name, deduction code and town-village attribute into a batch buffer that is
 * flushed at the end. SetCZCSXM is a separate pass that sets only the town-village attribute from
 * the land-class code.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Bridador.BaseDC;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;

namespace Bridador.Survey
{
    /// <summary>
    /// 根据新老地类码对应关系表 更新地类
    /// </summary>
    public class UpdateDlbmOper
    {
        /// <summary>
        /// Maps each old code to a "新地类名称,新地类编码" string. It stays null when the connection string,
        /// the dictionary table or a required column is missing.
        /// </summary>
        private System.Collections.Hashtable m_hashDlbm = null;
        /// <summary>
        /// Display rows filled alongside the hashtable, one row per distinct old code.
        /// </summary>
        private DataTable m_dtDlbm = new DataTable();
        public UpdateDlbmOper()
        {
            InitializeGrid();
        }
        /// <summary>
        /// 初始化表格
        /// </summary>
        private void InitializeGrid()
        {
            m_dtDlbm = new DataTable();
            m_dtDlbm.Rows.Clear();
            //如果需要向表格中中添加列，只要照下面的方法添加就可以了
            m_dtDlbm.Columns.Add("原始地类编码", System.Type.GetType("System.String"));
            m_dtDlbm.Columns.Add("原始地类名称", System.Type.GetType("System.String"));
            m_dtDlbm.Columns.Add("新地类编码", System.Type.GetType("System.String"));
            m_dtDlbm.Columns.Add("新地类名称", System.Type.GetType("System.String"));
            // Must run after the columns are added, because GetDlbmHash adds rows to m_dtDlbm by
            // column name.
            m_hashDlbm = GetDlbmHash();
        }
        /// <summary>
        /// 获取新老地类代码对应表
        /// </summary>
        private System.Collections.Hashtable GetDlbmHash()
        {
            System.Collections.Hashtable hash = null;
            // A blank connection string leaves the hashtable null, which makes UpdateDlbmForCode
            // return false.
            string strConnStr = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            if (string.IsNullOrWhiteSpace(strConnStr))
            {
                return hash;
            }
            CBaseDataDic bDataDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", strConnStr);
            System.Data.OleDb.OleDbDataAdapter adapter = new System.Data.OleDb.OleDbDataAdapter();
            // The 1=1 filter reads every dictionary row whatever its code type, unlike
            // MergeDlbmAndDlbmbz, which keeps only the 地类代码 rows.
            System.Data.DataTable dt = bDataDic.GetDataTable("1=1", ref adapter);
            bDataDic.Close();
            if (null == dt)
            {
                return hash;
            }
            // All four mapping columns must exist; otherwise null is returned and the grid stays
            // empty.
            if (!dt.Columns.Contains("历史代码") || !dt.Columns.Contains("历史代码名称") ||
                !dt.Columns.Contains("代码") || !dt.Columns.Contains("代码名称"))
            {
                return hash;
            }

            int iCount = dt.Rows.Count;
            hash = new System.Collections.Hashtable();
            for (int i = 0; i < iCount; i++)
            {
                // Formatting with {0} turns a DBNull cell into an empty string, so null cells
                // reach the skip test below as empty.
                string strDmbh = string.Format("{0}", dt.Rows[i]["历史代码"]);
                string strDmmc = string.Format("{0}", dt.Rows[i]["历史代码名称"]);
                string strNewDmbh = string.Format("{0}", dt.Rows[i]["代码"]);
                string strNewDmmc = string.Format("{0}", dt.Rows[i]["代码名称"]);

                // Name comes before code: for 代码 0301 and 代码名称 乔木林地 the stored value is
                // "乔木林地,0301".
                string strHadBhmc = string.Concat(strNewDmmc, ",", strNewDmbh);
                // A row missing either the old or the new code adds nothing.
                if (string.IsNullOrEmpty(strNewDmbh) || string.IsNullOrEmpty(strDmbh)) continue;
                // An old code made only of whitespace becomes empty and then splits into no
                // entries.
                strDmbh = string.IsNullOrWhiteSpace(strDmbh) ? "" : strDmbh;
                strDmmc = string.IsNullOrWhiteSpace(strDmmc) ? "" : strDmmc;
                //有些地类码可能不一样 需要用","分割
                string[] strDmbhArr = strDmbh.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                string[] strDmmcArr = strDmmc.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                int iLength = strDmbhArr.Length;
                for (int j = 0; j < iLength; j++)
                {
                    // The first row wins: a later row with the same old code neither overwrites
                    // the entry nor adds a second grid row.
                    if (!hash.ContainsKey(strDmbhArr[j]))
                    {
                        hash.Add(strDmbhArr[j], strHadBhmc);
                        //表格中需要显示同一个编码多值的情况
                        DataRow dr = m_dtDlbm.NewRow();
                        dr["原始地类编码"] = strDmbhArr[j];
                        dr["新地类编码"] = strNewDmbh;
                        dr["新地类名称"] = strNewDmmc;
                        // Names pair with codes by position; when fewer names than codes are
                        // listed, the extra codes get no original name.
                        if (strDmmcArr.Length > j)
                            dr["原始地类名称"] = strDmmcArr[j];
                        m_dtDlbm.Rows.Add(dr);
                    }
                }
            }
            return hash;
        }
        /// <summary>
        /// 根据新老地类代码对应表 更新地类
        /// </summary>
        /// <param name="strSfclsName"></param>
        public bool UpdateDlbmForCode(string strSfclsName)
        {
            // The hashtable is only a precondition here; the merge below does its own dictionary
            // lookup.
            if (string.IsNullOrEmpty(strSfclsName) || null == m_hashDlbm) return false;
            if (m_hashDlbm.Count <= 0) return false;

            SFeatureCls fCls = BaseGlobalOper.bridadorMapCurGetSfcls(strSfclsName);
            if (null == fCls)
            {
                DebugTool.yDebugStrTime("打开简单要素类失败");
                return false;
            }
            // Returns true once the class opens, whatever the merge returns.
            MergeDlbmAndDlbmbz(fCls);
            return true;
        }
        private static string EscapeFilterValue(string strValue)
        {
            // Doubles single quotes so that a code can sit inside a quoted DataTable.Select
            // literal.
            return string.IsNullOrEmpty(strValue) ? strValue : strValue.Replace("'", "''");
        }
        /// <summary>
        /// Rewrites old land-class values to new ones in every record of sfcls. Returns false when
        /// the class has no fields, no code field or no records; otherwise it returns the FlushBuff
        /// result.
        /// </summary>
        public static bool MergeDlbmAndDlbmbz(SFeatureCls sfcls)
        {
            if (null == sfcls) return false;
            MapGIS.GeoObjects.Att.Fields pFields = sfcls.Fields;
            if (null == pFields || pFields.Count <= 0)
            {
                return false;
            }
            // Each field is looked up first by its Chinese name and then by its abbreviation; a
            // field that is not found gives -1.
            int iDlbmIndex = pFields.IndexOf("地类编码");
            if (iDlbmIndex < 0)
            {
                iDlbmIndex = pFields.IndexOf("DLBM");
            }
            int iDlmcIndex = pFields.IndexOf("地类名称");
            if (iDlmcIndex < 0)
            {
                iDlmcIndex = pFields.IndexOf("DLMC");
            }
            int iDlbzIndex = pFields.IndexOf("地类备注");
            if (iDlbzIndex < 0)
            {
                iDlbzIndex = pFields.IndexOf("DLBZ");
            }
            int iKdbmIndex = pFields.IndexOf("扣除地类编码");
            if (iKdbmIndex < 0)
            {
                iKdbmIndex = pFields.IndexOf("KCDLBM");
            }
            int iCzcsxm = pFields.IndexOf("城镇村属性码");
            if (iCzcsxm < 0)
            {
                iCzcsxm = pFields.IndexOf("CZCSXM");
            }
            // Only the code field is required; the name, note, deduction and town-village fields
            // may be missing.
            if (iDlbmIndex < 0) return false;

            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.Dynamic | SetCursorType.Updatable;//设置为可更新游标
            qd.Filter = "1=1";
            RecordSet recSet = sfcls.Select(qd);
            if (null == recSet || recSet.Count <= 0)
            {
                return false;
            }

            CDataDic cDataDic = new CDataDic("BRIDADOR_DATADICTIONARY");
            OleDbDataAdapter adapter = new OleDbDataAdapter();
            // Only dictionary rows whose 代码类型 is 地类代码 are used in the lookups below.
            DataTable dt = cDataDic.GetDataTable(string.Format("{0} = '地类代码'", "代码类型"), ref adapter);
            cDataDic.Close();
            long id = 0;
            MapGIS.GeoObjects.Att.Record rec = null;
            string dlbm = null;
            string dlbm1 = null;
            string dlbz = null;
            string kcdlbm = null;
            string dmmc = null;
            string czcsxm = null;
            bool bifA = false;
            // This field order fixes the order of the values array passed to AddRow: code, name,
            // deduction code, town-village attribute.
            short[] iIndexs = new short[4];
            iIndexs[0] = (short)iDlbmIndex;
            iIndexs[1] = (short)iDlmcIndex;
            iIndexs[2] = (short)iKdbmIndex;
            iIndexs[3] = (short)iCzcsxm;
            // Changes are queued in this buffer instead of being written record by record.
            UpdateBuffer updBuff = sfcls.BatUpdateAtt(iIndexs);//批量更新地类

            recSet.MoveFirst();
            while (!recSet.IsEOF && !recSet.IsBOF)
            {
                id = recSet.CurrentID;
                rec = recSet.Att;
                if (id <= 0 || null == rec)
                {
                    recSet.MoveNext();
                    continue;
                }
                dlbm = rec.GetFldToStr(iDlbmIndex);
                dmmc = rec.GetFldToStr(iDlmcIndex);
                if (string.IsNullOrEmpty(dlbm))
                {
                    recSet.MoveNext();
                    continue;
                }
                dlbz = rec.GetFldToStr(iDlbzIndex);
                if (!string.IsNullOrEmpty(dlbz))
                {
                    // Upper-casing lets a lowercase k pass the K test below.
                    dlbz = dlbz.ToUpper();//将地类备注的内容转换为大写
                }
                bifA = false;
                // dlbm1 starts as the current code, so it is written back unchanged when only
                // another field changes.
                dlbm1 = dlbm;
                kcdlbm = null;
                czcsxm = rec.GetFldToStr(iCzcsxm);
                // Matches a 历史代码 equal to the code or holding it as one comma-separated item: for
                // 031 it matches "031", "031,032", "012,031" and "012,031,032", but not "0310".
                System.Data.DataRow[] drs = dt.Select(string.Format("{0} = '{1}' or {0} like '{1},%' or {0} like '%,{1}' or {0} like '%,{1},%'", "历史代码", EscapeFilterValue(dlbm)));
                if (null != drs && drs.Length > 0)
                {
                    // Only the first matching row is used; it supplies both the new code and the
                    // new name.
                    dlbm1 = drs[0]["代码"].ToString();
                    dmmc = drs[0]["代码名称"].ToString();
                    if (!string.IsNullOrEmpty(dlbm1))
                    {
                        bifA = true;
                        //旧版容易包括"有证照补发种植" 或 "历史原因未转" 字样 需要加 "K"
                        if (!string.IsNullOrEmpty(dlbz) && dlbz.Equals("K"))
                        {
                            // For example, old 031 mapped to 0301 with note k is written as 0301K;
                            // any other note leaves the code without a suffix.
                            dlbm1 += "K";
                        }
                    }
                }
                // The deduction code is read only when its field index is above zero; without a
                // dictionary match, the value read is written back as it is.
                if (iKdbmIndex > 0)
                {
                    kcdlbm = rec.GetFldToStr(iKdbmIndex);
                    System.Data.DataRow[] drs1 = string.IsNullOrEmpty(kcdlbm) ? null : dt.Select(string.Format("{0} = '{1}' or {0} like '{1},%' or {0} like '%,{1}' or {0} like '%,{1},%'", "历史代码", EscapeFilterValue(kcdlbm)));
                    if (null != drs1 && drs1.Length > 0)
                    {
                        kcdlbm = drs1[0]["代码"].ToString();
                        bifA = true;
                    }
                }
                //按新版城镇村类型进行处理
                if (iCzcsxm > 0 && string.IsNullOrEmpty(czcsxm))
                {
                    // Uses the code as read, not the mapped one: 201–205 copy themselves, 09 gives
                    // 205 and 0602 gives 204. For example, a record coded 0602 with a blank
                    // attribute gets 204.
                    switch (dlbm)
                    {
                        case "201":
                        case "202":
                        case "203":
                        case "204":
                        case "205":
                            czcsxm = dlbm;
                            bifA = true;
                            break;
                        case "09":
                            czcsxm = "205";
                            bifA = true;
                            break;
                        case "0602":
                            czcsxm = "204";
                            bifA = true;
                            break;
                        default:
                            break;
                    }
                }
                // A change in any one field queues all four values, so the fields that were not
                // changed get what was read for this record.
                if (bifA)
                {
                    //批量更新地类
                    object[] values = new object[4];
                    values[0] = dlbm1;
                    values[1] = dmmc;
                    values[2] = kcdlbm;
                    values[3] = czcsxm;
                    updBuff.AddRow(id, values);//传入当前要素句柄ID, 并传入要修改的属性值
                }
                recSet.MoveNext();
            }
            // Nothing reaches the table until this flush. Its result is returned after the cursor
            // and the buffer are released.
            bool bif = updBuff.FlushBuff();//把批量更新的地类写入数据库表中
            recSet.Detach();
            recSet.Dispose();
            updBuff.Dispose();
            return bif;
        }
        /// <summary>
        /// 根据地类编码批量设置城镇村属性码
        /// </summary>
        public static bool SetCZCSXM(SFeatureCls sfcls)
        {
            if (null != sfcls)
            {
                MapGIS.GeoObjects.Att.Fields pFields = sfcls.Fields;
                if (null == pFields || pFields.Count <= 0)
                {
                    return false;
                }
                int iDlbmIndex = pFields.IndexOf("地类编码");
                if (iDlbmIndex < 0)
                {
                    iDlbmIndex = pFields.IndexOf("DLBM");
                }
                int iCzcsxmIndex = pFields.IndexOf("城镇村属性码");
                if (iCzcsxmIndex < 0)
                {
                    iCzcsxmIndex = pFields.IndexOf("CZCSXM");
                }
                if (iDlbmIndex > 0)
                {
                    QueryDef qd = new QueryDef();
                    qd.CursorType = SetCursorType.Dynamic | SetCursorType.Updatable;//设置为可更新游标
                    qd.Filter = "1=1";
                    RecordSet recSet = sfcls.Select(qd);
                    if (null == recSet || recSet.Count <= 0)
                    {
                        return false;
                    }
                    long id = 0;
                    MapGIS.GeoObjects.Att.Record rec = null;
                    string strDlbm = null;
                    string czcsxm = null;
                    short[] iIndexs = new short[1];
                    iIndexs[0] = (short)iCzcsxmIndex;
                    UpdateBuffer updBuff = sfcls.BatUpdateAtt(iIndexs);//批量更新地类

                    recSet.MoveFirst();
                    // Only EOF ends this loop; the merge's loop also stops on BOF.
                    while (!recSet.IsEOF)
                    {
                        id = recSet.CurrentID;
                        rec = recSet.Att;
                        if (id <= 0 || null == rec)
                        {
                            recSet.MoveNext();
                            continue;
                        }
                        strDlbm = rec.GetFldToStr(iDlbmIndex);
                        if (string.IsNullOrEmpty(strDlbm))
                        {
                            recSet.MoveNext();
                            continue;
                        }
                        bool bifA = false;

                        // Codes other than 201–205, 09 and 0602 queue nothing, so those records
                        // keep their current attribute.
                        if (iCzcsxmIndex > 0)
                        {
                            switch (strDlbm)
                            {
                                case "201":
                                case "202":
                                case "203":
                                case "204":
                                case "205":
                                    czcsxm = strDlbm;
                                    bifA = true;
                                    break;
                                case "09":
                                    czcsxm = "205";
                                    bifA = true;
                                    break;
                                case "0602":
                                    czcsxm = "204";
                                    bifA = true;
                                    break;
                                default:
                                    break;
                            }
                        }
                        if (bifA)
                        {
                            //批量更新地类
                            object[] values = new object[1];
                            values[0] = czcsxm;
                            updBuff.AddRow(id, values);//传入当前要素句柄ID, 并传入要修改的属性值
                        }
                        recSet.MoveNext();
                    }
                    // All queued values are written here in one batch before the cursor and the
                    // buffer are released.
                    bool bif = updBuff.FlushBuff();//把批量更新的地类写入数据库表中
                    recSet.Detach();
                    recSet.Dispose();
                    updBuff.Dispose();
                    return bif;
                }
            }
            return false;
        }
    }
}
