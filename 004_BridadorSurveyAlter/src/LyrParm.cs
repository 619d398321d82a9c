/*
 * Loads the attribute records of a vector class into a table with one row per feature, keyed by an
 * OID column, and converts single rows to and from vertical field-name/value tables for editing.
 * The constructor builds the field info, fetches the layer's attribute-control configuration,
 * adjusts the field info, then creates the columns and fills the rows in that order, and calls
 * AcceptChanges so that only later edits are marked as modified or added. CreateDataTblForRow and
 * CreateDataTblFromRow produce the per-feature view, and UpdateRowByDtSingle writes an edited view
 * back into the shared m_dt. CreateDataTblWriteAll, GetTfInfo and TfInfo form the batch path: a
 * template with checkboxes, a dictionary of the checked values, and the write into each selected
 * row. Close clears the table and closes and disposes the vector class.
 */
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseOper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 图层参数类
    /// </summary>
    public class LyrParm
    {
        /// <summary>
        /// 矢量要素类，ArcPY实现中为要素类
        /// </summary>
        public IVectorCls m_VectCls = null;
        /// <summary>
        /// 图层的对象号列表，若为Null则将该要素类中所有实体的对象号写入该参数
        /// </summary>
        public List<Int64> m_EntityNum = null;
        /// <summary>
        /// 不可编辑字段列表，其中不可编辑字段在DataGridView中将不可编辑
        /// </summary>
        public List<string> m_UnEditedFld = null;
        public string m_FldName = "";
        /// <summary>
        /// 图层名称，用于检索属性设置字段和图层名称的匹配信息
        /// </summary>
        public string m_LayerName = "";
        /// <summary>
        /// 图层属性表
        /// </summary>
        public DataTable m_dt = null;
        /// <summary>
        /// Per-field edit information: its m_dicFldName2Info drives the code|name display in
        /// CreateDataTblFromRow, the set-value handling in UpdateRowByDtSingle and the code
        /// stripping in GetTfInfo.
        /// </summary>
        public FldsInfo m_FldsInfo = null;
        /// <summary>
        /// Attribute-control configuration for this layer, fetched in the constructor from the
        /// layer name, the control XML path and the type.
        /// </summary>
        public AttLayer m_attLayer = null;
        public string strType = "";
        /// <summary>
        /// 约束图层名称列表，其中的图层显示属性字段别名
        /// </summary>
        public List<string> _listStrLayer = new List<string>();
        /// <summary>
        /// 图层参数类构造函数
        /// </summary>
        /// <param name="vectcls">可空矢量要素类</param>
        /// <param name="entityNum">可空要素类实体号列表</param>
        public LyrParm(string strLayerName, IVectorCls vectcls, List<Int64> entityNum, string strFldName, string strAttControlXmlFilePath = "", string strAttDlgXmlFilePath = "",  string strType = "")
        {
            m_VectCls = vectcls;
            m_EntityNum = entityNum;
            m_FldName = strFldName;
            m_LayerName = strLayerName;
            //取得所有图层属性设置字段
            m_FldsInfo = new FldsInfo(vectcls,strLayerName, strAttDlgXmlFilePath);
            //取得该图层的属性控制配置
            m_attLayer=AttControlCfgParser.GetSingleAttLayer(strLayerName, strAttControlXmlFilePath, strType);
            // Runs after FldsInfo and the attribute-control configuration are loaded and before
            // any row is converted, so the field dictionary is settled before the conversion
            // methods read it.
            m_FldsInfo.ModifyDicFldExInfo();
            //增加表格列
            AddTableCol(vectcls, ref this.m_dt);
            //插入数据
            InsAtt2Tbl(vectcls, ref this.m_dt);
            // m_dt stays null when vectcls is null, because AddTableCol then returns before
            // creating it. AcceptChanges sets the loaded rows to Unchanged, so rows appended later
            // by CreateDataTblForRow count as Added and edited rows count as Modified.
            if (m_dt != null)
            {
                m_dt.AcceptChanges();
            }
        }
        /// <summary>
        /// 从数据行创建数据表
        /// </summary>
        /// <param name="dr">参数</param>
        /// <returns>返回数据表</returns>
        public DataTable CreateDataTblFromRow(DataRow dr)
        {
            // A null row yields a null table rather than an empty one.
            if (dr == null)
            {
                return null;
            }
            string strSubjectCode = BaseGlobalOper.bridadorGetCurSystemSubject();
            DataTable table = new DataTable();
            string strField = "";
            string strValue = "";
            string strSet = "";
            // Maps field name to alias for constrained layers; a field whose alias is missing is
            // left out so that the lookup below falls back to the field name.
            Dictionary<string, string> dicFldName2FldAlias = new Dictionary<string, string>();
            //图层为约束图层时，增加显示属性字段别名的列
            if (_listStrLayer.Contains(m_LayerName))
            {
                DataColumn dc2 = new DataColumn();
                dc2.ColumnName = "属性字段中文名";
                dc2.DataType = typeof(String);
                table.Columns.Add(dc2);
                // The aliases come from the feature class that the current map holds under
                // m_LayerName, not from m_VectCls.
                SFeatureCls sf = BaseGlobalOper.bridadorMapCurGetSfcls(m_LayerName);
                Fields fss = sf.Fields;
                for (int i = 0; i < fss.Count; i++)
                {
                    Field f = fss.GetItem(i);
                    string strFldName = f.FieldName;
                    MapGIS.GeoObjects.Att.ExtField ef = f.GetExtField();
                    // Fields with extended info but an empty alias are skipped; fields with no
                    // extended info map to their own name.
                    if (ef != null)
                    {
                        string strFldNameAlias = ef.Alias;
                        if (!string.IsNullOrEmpty(strFldName) && !string.IsNullOrEmpty(strFldNameAlias) &&
                            !dicFldName2FldAlias.ContainsKey(strFldName))
                        {
                            dicFldName2FldAlias.Add(strFldName, strFldNameAlias);
                        }
                    }
                    else
                    {
                        dicFldName2FldAlias.Add(strFldName, strFldName);
                    }
                }
            }
            // These columns exist for every layer; the alias column comes first only for layers in
            // _listStrLayer.
            DataColumn dc = new DataColumn();
            dc.ColumnName = "属性字段名";
            dc.DataType = typeof(String);
            table.Columns.Add(dc);
            DataColumn dc1 = new DataColumn();
            dc1.ColumnName = "属性值";
            dc1.DataType = typeof(String);
            table.Columns.Add(dc1);
            DataColumn dc3 = new DataColumn();
            dc3.ColumnName = "二进制大对象";
            dc3.DataType = typeof(Byte[]);
            table.Columns.Add(dc3);
            // Each column of the source row becomes one row of the output, so a feature row with
            // columns OID and NAME yields two rows whose field-name cells read "OID" and "NAME".
            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                DataRow drNew = table.NewRow();
                strField = dr.Table.Columns[i].ColumnName;
                strValue = dr[i].ToString();
                drNew["属性字段名"] = strField;
                //图层为约束图层时
                if (_listStrLayer.Contains(m_LayerName))
                {//增加属性字段别名
                    if (dicFldName2FldAlias.ContainsKey(strField))
                    {
                        drNew["属性字段中文名"] = dicFldName2FldAlias[strField];
                    }
                    else
                    {
                        drNew["属性字段中文名"] = strField;
                    }
                }
                //判定该字段是否为二进制类型
                bool bIsBlobFld = dr.Table.Columns[i].DataType == typeof(Byte[]);
                if (m_FldsInfo.m_dicFldName2Info.ContainsKey(strField))
                {
                    FldInfo fi = m_FldsInfo.m_dicFldName2Info[strField];                   
                    // For combo fields of type ALL the display value gets the name added after the
                    // stored code, so code "01" with name "Forest" shows as "01|Forest"; when no
                    // name is found the code stays as it is. UpdateRowByDtSingle and GetTfInfo
                    // split on the same '|'.
                    if (fi.m_EditType==EnumEditType.CMB_TYPE)
                    {
                        if (fi.cmbInfo != null && fi.m_CmbType == EnumCodeOrName.ALL)
                        {
                            strSet = fi.cmbInfo.GetNameByCode(strValue);
                            if (!string.IsNullOrEmpty(strSet))
                            {
                                strValue = strValue + "|" + strSet;
                            }
                            else
                            {
                                strSet = fi.cmbInfo.GetNameByCode(strValue);
                                if (!string.IsNullOrEmpty(strSet))
                                {
                                    strValue = strSet + "|" + strValue;
                                }
                            }
                        }
                    }
                }
                bool bCond = true;
                if (bCond)
                {
                    // A DBNull blob converts to an empty string, so an empty blob leaves both the
                    // value and the blob cells empty; the row is still added, keeping one output
                    // row per source column.
                    if (bIsBlobFld)
                    {
                        if (dr[i] != null && !String.IsNullOrWhiteSpace(strValue))
                        {
                            // The bytes travel in the blob column, and the value column shows only
                            // a bracketed placeholder.
                            drNew["二进制大对象"] = dr[i];
                            drNew["属性值"] = string.Format("[{0}]", "二进制大对象");
                        }
                        table.Rows.Add(drNew);
                    }
                    else
                    {
                        drNew["属性值"] = strValue;
                        table.Rows.Add(drNew);
                    }
                }
            }
            return table;
        }
        /// <summary>
        /// 将一个要素行的数据表装入窗口的属性数据表中
        /// </summary>
        /// <param name="oid">要素对象号</param>
        /// <returns>返回数据表</returns>
        public DataTable CreateDataTblForRow(Int64 oid)
        {
            // Zero and negative OIDs are rejected, and the method returns null for them.
            if (oid <= 0)
            {
                return null;
            }
            // A linear scan that compares each row's OID text after conversion to Int64.
            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                if (oid == Convert.ToInt64(m_dt.Rows[i]["OID"].ToString()))
                {
                    return CreateDataTblFromRow(m_dt.Rows[i]);
                }
            }
            // An OID with no row gets a new row in m_dt with only OID set. The caller therefore
            // sees an empty field list, and a later UpdateRowByDtSingle for the same OID finds
            // this row.
            DataRow drNew = m_dt.NewRow();
            drNew["OID"] = oid;
            m_dt.Rows.Add(drNew);
            return CreateDataTblFromRow(drNew);
        }
        /// <summary>
        /// Builds the batch-edit template: one row for every m_dt column, OID included, with an
        /// empty value and the 选择 checkbox unchecked. GetTfInfo later reads back only the checked
        /// rows.
        /// </summary>
        public DataTable CreateDataTblWriteAll()
        {
            DataTable table = new DataTable();

            DataColumn dc = new DataColumn();
            dc.ColumnName = "属性字段名";
            dc.DataType = typeof(String);
            table.Columns.Add(dc);

            DataColumn dc1 = new DataColumn();
            dc1.ColumnName = "属性值";
            dc1.DataType = typeof(String);
            table.Columns.Add(dc1);

            DataColumn dc2 = new DataColumn();
            dc2.ColumnName = "选择";
            dc2.Caption = "";
            dc2.DataType = typeof(Boolean);
            table.Columns.Add(dc2);

            for (int i = 0; i < m_dt.Columns.Count; i++)
            {
                DataRow drNew = table.NewRow();
                drNew["属性字段名"] = m_dt.Columns[i].ColumnName;
                drNew["属性值"] = "";
                drNew["选择"] = false;
                table.Rows.Add(drNew);
            }
            return table;
        }
        /// <summary>
        /// 获取匹配数据类型，目前对应数据类型存在异
        /// </summary>
        /// <param name="fType">字段类型</param>
        /// <param name="type">输出类型</param>
        /// <returns>返回类型</returns>
        public static bool GetDataType(FieldType fType, ref Type type)
        {
            // Maps a field type to a .NET type through the ref parameter. Int and Long both map to
            // Int64, Decimal maps to Double, and Blob and the numbered Decimal and Float variants
            // map to String. For any unlisted type the method returns false and leaves type
            // unchanged.
            switch (fType)
            {
                case FieldType.String:
                    type = typeof(String);
                    break;
                case FieldType.EChar:
                    type = typeof(String);
                    break;
                case FieldType.WChar:
                    type = typeof(String);
                    break;
                case FieldType.Boolean:
                    type = typeof(Boolean);
                    break;
                case FieldType.Short:
                    type = typeof(Int16);
                    break;
                case FieldType.Int:
                    type = typeof(Int64);
                    break;
                case FieldType.Long:
                    type = typeof(Int64);
                    break;
                case FieldType.Float:
                    type = typeof(Single);
                    break;
                case FieldType.Double:
                    type = typeof(Double);
                    break;
                case FieldType.Decimal:
                    type = typeof(Double);
                    break;
                case FieldType.Date:
                    type = typeof(DateTime);
                    break;
                case FieldType.Time:
                    type = typeof(DateTime);
                    break;
                case FieldType.Blob:
                    type = typeof(String);
                    break;
                case FieldType.Decimal2:
                    type = typeof(String);
                    break;
                case FieldType.Decimal3:
                    type = typeof(String);
                    break;
                case FieldType.Decimal4:
                    type = typeof(String);
                    break;
                case FieldType.Decimal5:
                    type = typeof(String);
                    break;
                case FieldType.Decimal6:
                    type = typeof(String);
                    break;
                case FieldType.Decimal7:
                    type = typeof(String);
                    break;
                case FieldType.Decimal8:
                    type = typeof(String);
                    break;
                case FieldType.Float2:
                    type = typeof(String);
                    break;
                case FieldType.Float3:
                    type = typeof(String);
                    break;
                case FieldType.Float4:
                    type = typeof(String);
                    break;
                default:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 增加属性表列
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="dt">表</param>
        /// <returns>返回是否增加列</returns>
        private static bool AddTableCol(Field field, ref DataTable dt)
        {
            if (field == null || dt == null)
                return false;
            DataColumn dcTemp = new DataColumn();
            System.Type tpTemp = null;
            // Only blob fields get a byte[] column; every other field, numbers and dates included,
            // is held in a string column.
            if (field.FieldType == FieldType.Blob)
            {
                tpTemp = typeof(Byte[]);
            }
            else
            {
                tpTemp = typeof(string);
            }

            dcTemp.DataType = tpTemp;
            dcTemp.ColumnName = field.FieldName;
            dt.Columns.Add(dcTemp);
            return true;
        }
        /// <summary>
        /// 增加属性表列
        /// </summary>
        /// <param name="fields">字段列表</param>
        /// <param name="dt">表</param>
        /// <returns>返回是否增加属性表列成功</returns>
        private static bool AddTableCol(Fields fields, ref DataTable dt)
        {
            if (fields == null)
                return false;
            // A null table is created here, so the caller's reference points to the new table on
            // return.
            if (dt == null)
            {
                dt = new DataTable();
            }
            string strFldName = "";
            for (int i = 0; i < fields.Count; i++)
            {
                strFldName = fields.GetItem(i).FieldName;
                // These two filters must match the ones in InsAtt2Tbl: a field that gets no column
                // here but is written there would fail when its cell is set by name.
                if (IsFldSysFld(strFldName))
                {
                    continue;
                }
                else if (strFldName.Length >= 3 && 0 == string.Compare(FN_COMM_MG.strAltPre, strFldName.Substring(0, 3)))
                {
                    continue;
                }
                AddTableCol(fields.GetItem(i), ref dt);
            }
            return true;
        }
        /// <summary>
        /// 增加属性表列
        /// </summary>
        /// <param name="vectCls">矢量要素类，ArcPY实现中为要素类</param>
        /// <param name="dt">表</param>
        /// <returns>返回是否增加属性表列成功</returns>
        private static bool AddTableCol(IVectorCls vectCls, ref DataTable dt)
        {
            if (vectCls == null)
                return false;
            if (dt == null)
                dt = new DataTable();

            // OID is the first column and is read-only; new rows get their OID set before they are
            // added to the table.
            DataColumn dcEntityNum = new DataColumn();
            dcEntityNum.DataType = typeof(Int64);
            dcEntityNum.ColumnName = "OID";
            dcEntityNum.ReadOnly = true;
            dt.Columns.Add(dcEntityNum);
            Fields fields = vectCls.Fields;
            AddTableCol(fields, ref dt);
            // The Fields object is disposed once its names and types have been copied into the
            // columns.
            fields.Dispose();
            return true;
        }
        /// <summary>
        /// 判定是否为系统字段
        /// </summary>
        /// <param name="fldName">字段名</param>
        /// <returns>返回是否为系统字段</returns>
        private static bool IsFldSysFld(string fldName)
        {
            // The comparison ignores case, so "id", "Id" and "MPAREA" all count as system fields.
            bool bIsSysFld = false;
            string[] arSysFld = { "ID", "mpLength", "mpArea", "mpPerimeter", "mpLayer", "from_stateid", "to_stateid", "prj_lock" };
            for (int i = 0; i < arSysFld.Count(); i++)
            {
                //不区分大小写比较字符串
                if (0 == string.Compare(fldName, arSysFld[i], true))
                {
                    bIsSysFld = true;
                    break;
                }
            }
            return bIsSysFld;
        }
        /// <summary>
        /// 插入属性
        /// </summary>
        /// <param name="oid">对象号</param>
        /// <param name="rcd">属性</param>
        /// <param name="dt">属性数据表</param>
        private void InsAtt2Tbl(Int64 oid, Record rcd, ref DataTable dt)
        {
            // A null record adds no row, so that OID is missing from m_dt until
            // CreateDataTblForRow appends an empty row for it.
            if (rcd == null)
            {
                return;
            }
            string strPName = "";
            DataRow drNew = dt.NewRow();
            drNew["OID"] = oid;

            FieldType fldType = FieldType.String;
            Field field = null;
            for (int i = 0; i < rcd.Fields.Count; i++)
            {
                field = rcd.Fields.GetItem(i);
                fldType = field.FieldType;
                strPName = field.FieldName;
                if (IsFldSysFld(strPName))
                {
                    continue;
                }
                else if (strPName.Length >= 3 && 0 == string.Compare(FN_COMM_MG.strAltPre, strPName.Substring(0, 3)))
                {
                    continue;
                }

                // A date keeps only the text before the first space, that is, the date part of its
                // date-time string. If the text has no space, IndexOf returns -1 and Substring
                // throws; the exception is caught and the cell is set to null.
                if (fldType == FieldType.Date)
                {
                    string strTime = "";
                    try
                    {
                        if (rcd.get_FldVal(i) != null)
                        {
                            strTime = rcd.get_FldVal(i).ToString();
                            strTime = strTime.Substring(0, strTime.IndexOf(" "));
                        }
                    }
                    catch (Exception exp)
                    {
                        DebugTool.yDebugStr(exp.ToString());
                        strTime = null;
                    }
                    drNew[strPName] = strTime;
                }
                else if (fldType == FieldType.Float || fldType == FieldType.Double)
                {
                    object objValue = rcd.get_FldVal(i);
                    if (objValue != null)
                    {
                        double dbVeri = 0;
                        Double.TryParse(objValue.ToString(), out dbVeri);
                        double dbValue = Math.Round(dbVeri, field.PointLength);
                        drNew[strPName] = dbValue;
                    }
                    else
                    {
                        drNew[strPName] = objValue;
                    }
                }
                else
                {
                    // Values of other types are assigned as read, into the string or byte[] column
                    // that AddTableCol created.
                    drNew[strPName] = rcd.get_FldVal(i);
                }
            }
            dt.Rows.Add(drNew);
        }
        /// <summary>
        /// 插入属性
        /// </summary>
        /// <param name="vectCls">矢量要素类，ArcPY实现中为要素类</param>
        /// <param name="dt">属性数据表</param>
        /// <returns>返回是否插入属性成功</returns>
        private bool InsAtt2Tbl(IVectorCls vectCls, ref DataTable dt)
        {
            if (vectCls == null || dt == null)
                return false;
            // With an explicit OID list, only those features are read, in list order, each through
            // GetAtt.
            if (m_EntityNum != null)
            {
                for (int i = 0; i < m_EntityNum.Count; i++)
                {
                    Int64 oidTemp = m_EntityNum[i];
                    Record readRecord = vectCls.GetAtt(oidTemp);
                    InsAtt2Tbl(oidTemp, readRecord, ref dt);
                }
            }
            else
            {
                // With no OID list, every feature is read through a read-only cursor with an empty
                // filter, and m_EntityNum is filled with the OIDs as they are read. After a
                // successful load the list is therefore non-null.
                m_EntityNum = new List<Int64>();
                QueryDef pQDef = new QueryDef();
                pQDef.CursorType = SetCursorType.FIDCursor | SetCursorType.ReadOnlyCursor;
                pQDef.Filter = "";
                RecordSet pRSet = vectCls.Select(pQDef);
                if (pRSet != null)
                {
                    pRSet.MoveFirst();
                    while (!pRSet.IsEOF)
                    {
                        Int64 oidTemp = pRSet.CurrentID;
                        m_EntityNum.Add(oidTemp);
                        Record readRecord = pRSet.Att;
                        InsAtt2Tbl(oidTemp, readRecord, ref dt);
                        pRSet.MoveNext();
                    }
                    // The cursor is detached and disposed once it reaches EOF. The QueryDef is
                    // disposed whether or not Select returned a record set.
                    pRSet.Detach();
                    pRSet.Dispose();
                }
                pQDef.Dispose();
            }
            return true;
        }
        /// <summary>
        /// 更新行
        /// </summary>
        ///<param name="drUpdate">行</param>
        /// <param name="dtSingleChange">单表改变表</param>
        private void UpdateRowByDtSingle(ref DataRow drUpdate, DataTable dtSingleChange)
        {
            // Reads rows shaped like CreateDataTblFromRow output, using only the field-name, value
            // and blob columns; the alias column is ignored.
            object val = null;
            if (drUpdate == null || dtSingleChange == null || m_dt == null)
            {
                return;
            }
            for (int i = 0; i < dtSingleChange.Rows.Count; i++)
            {
                string strFldName = dtSingleChange.Rows[i]["属性字段名"].ToString();
                // The OID row is skipped because OID identifies the row and its column is
                // read-only.
                if (string.Compare(strFldName, "OID", true) == 0)
                {
                    continue;
                }
                val = dtSingleChange.Rows[i]["属性值"];
                string strSet = "";
                string strCode = "";
                string strName = "";
                FldInfo fi = null;
                m_FldsInfo.m_dicFldName2Info.TryGetValue(strFldName, out fi);
                // A field with no entry in the field dictionary gets an empty set type, which
                // falls through to the plain copy below.
                string strSetType = fi != null ? fi.strSetValueTye : "";
                if (val != null)
                {
                    // A field missing from m_dicFldName2Info has no set-value type.
                    if (!string.IsNullOrEmpty(strSetType))
                    {
                        strSet = val.ToString();
                        string[] arr = strSet.Split('|');
                        // A value that does not split into exactly two parts, such as plain "01"
                        // or "a|b|c", is written unchanged, and processing moves on to the next
                        // field.
                        if (arr.Length == 2)
                        {
                            strCode = arr[0];
                            strName = arr[1];
                        }
                        else
                        {
                            drUpdate[strFldName] = dtSingleChange.Rows[i]["属性值"];
                            continue;
                        }
                    }
                }
                // Set types containing "0" store the code part and those containing "1" store the
                // name part, so "01|Forest" stores "01" or "Forest". "0" is checked first, so a
                // type containing both stores the code.
                if (strSetType.Contains("0"))
                {
                    drUpdate[strFldName] = strCode;
                }
                else if (strSetType.Contains("1"))
                {
                    drUpdate[strFldName] = strName;
                }
                else
                {
                    // Blob fields take their bytes from the blob column, because the value column
                    // holds only the placeholder text.
                    if (drUpdate.Table.Columns[strFldName].DataType == typeof(Byte[]))
                    {
                        drUpdate[strFldName] = dtSingleChange.Rows[i]["二进制大对象"];
                    }
                    else
                    {
                        drUpdate[strFldName] = dtSingleChange.Rows[i]["属性值"];
                    }
                }
            }
        }
        /// <summary>
        /// 更新行
        /// </summary>
        /// <param name="oid">对象号</param>
        /// <param name="dtSingleChange">单表改变表</param>
        public void UpdateRowByDtSingle(Int64 oid, DataTable dtSingleChange)
        {
            if (dtSingleChange == null || m_dt == null)
                return;
            DataTable tableTemp = dtSingleChange;
            if (tableTemp == null)
            {
                return;
            }
            else
            {
                // The OID is matched through a DataTable filter expression; only the first
                // matching row is updated, and no match changes nothing.
                DataRow[] arDataRows = m_dt.Select("OID=" + oid);
                if (arDataRows != null && arDataRows.Length > 0)
                {
                    UpdateRowByDtSingle(ref arDataRows[0], tableTemp);
                }
            }
        }
        /// <summary>
        /// 批量更改
        /// </summary>
        /// <param name="oid">对象号</param>
        /// <param name="dicFldInfo">字段和对应字段值字典</param>
        public void TfInfo(Int64 oid, Dictionary<string, object> dicFldInfo)
        {
            if (oid <= 0 || dicFldInfo == null || m_dt == null)
                return;
            // drSel starts as a detached new row. If no row in m_dt has the OID, the values are
            // written into this detached row, which is never added to m_dt.
            DataRow drSel = m_dt.NewRow();
            int rowc = dicFldInfo.Count;
            if (rowc <= 0) return;
            int realc = m_dt.Rows.Count;
            if (realc <= 0) return;

            for (int i = 0; i < realc; i++)
            {
                // The cast expects a non-null Int64 in every OID cell.
                Int64 oidTemp = (Int64)m_dt.Rows[i]["OID"];
                if (oidTemp == oid)
                {
                    drSel = m_dt.Rows[i];
                    break;
                }
            }
            if (drSel == null)
                return;
            foreach (KeyValuePair<string, object> item in dicFldInfo)
            {
                string strKey = item.Key;
                // Each key must be the name of an m_dt column, because the DataRow indexer throws
                // for an unknown column name.
                drSel[strKey] = item.Value;
            }
        }
        /// <summary>
        /// 批量更改
        /// </summary>
        /// <param name="oid">对象号列表</param>
        /// <param name="dicFldInfo">批量参数信息字典</param>
        public void TfInfo(List<Int64> oid, Dictionary<string, object> dicFldInfo)
        {
            if (oid == null || dicFldInfo == null || m_dt == null)
                return;
            int i = oid.Count;
            int j = dicFldInfo.Count;
            if (i <= 0 || j <= 0) return;
            // The same dictionary is applied to each OID in turn; a repeated OID is simply written
            // again with the same values.
            for (int k = 0; k < i; k++)
            {
                Int64 oidTemp = oid[k];
                TfInfo(oidTemp, dicFldInfo);
            }
        }
        /// <summary>
        /// 获取参数信息字典，对数据表中，指定对象物进行批量更改
        /// </summary>
        /// <param name="dt">属性表</param>
        public void GetTfInfo(DataTable dt, out Dictionary<string, object> dicFldName2Info)
        {
            // The out dictionary is always created, so callers get an empty dictionary rather than
            // null when the table is null or has no rows.
            dicFldName2Info = new Dictionary<string, object>();
            if (dt == null) return;
            int realc = dt.Rows.Count;
            if (realc <= 0) return;

            for (int i = 0; i < realc; i++)
            {
                string strChk = dt.Rows[i]["选择"].ToString();
                string strFldName = dt.Rows[i]["属性字段名"].ToString();
                object objValue = dt.Rows[i]["属性值"];
                // A checked Boolean cell converts to "True", while an unchecked or DBNull cell
                // does not match, so only checked rows are collected.
                if (strChk == "True")
                {
                    if (m_FldsInfo != null && m_FldsInfo.m_dicFldName2Info != null)
                    {
                        // For combo fields only the part before the first '|' is kept, so
                        // "01|Forest" becomes "01" and "01" stays "01". This matches the
                        // code-first display built in CreateDataTblFromRow.
                        if (m_FldsInfo.m_dicFldName2Info.ContainsKey(strFldName) && m_FldsInfo.m_dicFldName2Info[strFldName].m_EditType == EnumEditType.CMB_TYPE)
                        {
                            if (objValue.ToString().Split('|') != null)
                            {
                                objValue = objValue.ToString().Split('|')[0];
                            }
                        }
                    }
                    // Field names come from distinct m_dt column names in CreateDataTblWriteAll; a
                    // table with a repeated field name would make Add throw.
                    dicFldName2Info.Add(strFldName, objValue);
                }
            }
        }
        /// <summary>
        /// 矢量要素类关闭操作
        /// </summary>
        public void Close()
        {
            if (m_dt != null)
            {
                // Clear removes the rows but keeps the columns.
                m_dt.Clear();
            }
            if (m_VectCls != null)
            {
                // The class is closed first and then disposed through whichever concrete type it
                // matches.
                m_VectCls.Close();
                if (m_VectCls is SFeatureCls)
                {
                    (m_VectCls as SFeatureCls).Dispose();
                }
                if (m_VectCls is ObjectCls)
                {
                    (m_VectCls as ObjectCls).Dispose();
                }
                if (m_VectCls is AnnotationCls)
                {
                    (m_VectCls as AnnotationCls).Dispose();
                }
            }
        }
    }
}
