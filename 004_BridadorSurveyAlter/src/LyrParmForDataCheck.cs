/*
 * Keeps the in-memory tables behind the attribute editor for one layer. m_dt holds one row per
 * record, keyed by an OID column; AddTableCol makes that column long and read-only. The private
 * helpers can build m_dt's columns from a vector class's fields and fill it record by record,
 * leaving out system fields and fields with the edge-join prefix. From m_dt two grid tables are
 * derived: a one-record table with one row per field (CreateDataTblForRow through
 * CreateDataTblFromRow) and a batch template with a 选择 tick per field (CreateDataTblWriteAll).
 * Edits flow back as follows: UpdateRowByDtSingle copies a one-record table into its OID row,
 * GetTfInfo turns ticked template rows into a name-to-value dictionary, and TfInfo writes that
 * dictionary into chosen records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 参数类
    /// </summary>
    public class LyrParmForDataCheck:LyrParm
    {
        /// <summary>
        /// m_VectCls, m_LayerName, m_dt, m_FldsInfo, m_attLayer, strType and _listStrLayer share
        /// names with members that EntityObj reads through a LyrParm reference. Redeclared here,
        /// they hide those members: this class's methods use the fields below, while code holding a
        /// LyrParm sees the base ones.
        /// </summary>
        public IVectorCls m_VectCls = null;

        /// <summary>
        /// IDs of the records to load, in load order; when null, InsAtt2Tbl fills it with every
        /// record it selects.
        /// </summary>
        public List<long> m_EntityNum = null;

        public List<string> m_UnEditedFld = null;

        /// <summary>
        /// 可编辑属性窗口对应的字段名
        /// </summary>
        public string m_FldName = "";

        /// <summary>
        /// Layer name looked up in _listStrLayer and in the current map when the alias column is
        /// built.
        /// </summary>
        public string m_LayerName = "";

        /// <summary>
        /// 临时的数据表(对应着属性表框内的数据表)
        /// </summary>
        public System.Data.DataTable m_dt = null;
        /// <summary>
        /// Per-field settings keyed by field name: edit type, code table, code/name mode and
        /// set-value type, read when edit tables are built and written back.
        /// </summary>
        public FldsInfo m_FldsInfo = null;
        public AttLayer m_attLayer = null;
        public string strType = "";
        public List<string> _listStrLayer = new List<string>();

        /// <summary>
        /// Passes everything to LyrParm with an empty final argument; none of the fields declared
        /// in this class is set here.
        /// </summary>
        public LyrParmForDataCheck(string strLayerName, IVectorCls vectcls, List<long> entityNum, string strFldName, string strAttControlXmlFilePath = "", string strAttDlgXmlFilePath = "")
            :base(strLayerName,vectcls,entityNum,strFldName,strAttControlXmlFilePath,strAttDlgXmlFilePath,"")
        {
          
        }


        /// <summary>
        /// 根据数据行构建属性表中数据表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public System.Data.DataTable CreateDataTblFromRow(System.Data.DataRow dr)
        {
            if (dr == null)
            {
                return null;
            }

            // 获取当前工区的工作底图类型
            string strbaseMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurSystemSubject();
            // Turns one record row sideways: each column of dr becomes one row of dttmp, in column
            // order, holding the field name, its text and, for binary columns, the raw bytes. When
            // m_dt was built by AddTableCol(IVectorCls), OID is its first column and so lands in
            // row 0.
            System.Data.DataTable dttmp = new System.Data.DataTable();
            string strFldName = "";
            string strFldVal = "";
            string strCmbCode = "";
            Dictionary<string, string> dicFldName2MGFldName = new Dictionary<string, string>();
            // Only layers listed in _listStrLayer get the 属性字段中文名 column, filled from the current
            // map's feature class. A field with extended info maps to its alias when both name and
            // alias are non-empty, and a field without extended info maps to its own name. A name
            // left unmapped falls back to the field name when each row is filled.
            if (_listStrLayer.Contains(m_LayerName))
            {
                System.Data.DataColumn dcCodeType = new System.Data.DataColumn();
                dcCodeType.ColumnName = "属性字段中文名";
                dcCodeType.DataType = typeof(string);
                dttmp.Columns.Add(dcCodeType);
                SFeatureCls xzqCls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls(m_LayerName);
                Fields dicSFldsXzq = xzqCls.Fields;
                for (int i = 0; i < dicSFldsXzq.Count; i++)
                {
                    Field sfldtbxzq = dicSFldsXzq.GetItem(i);
                    string strmgfldname = sfldtbxzq.FieldName;
                    ExtField extFldtb = sfldtbxzq.GetExtField();
                    if (extFldtb != null)
                    {
                        string strmgfldsecondname = extFldtb.Alias;
                        if (!string.IsNullOrEmpty(strmgfldname) && !string.IsNullOrEmpty(strmgfldsecondname))
                        {
                            if (!dicFldName2MGFldName.ContainsKey(strmgfldname))
                            {
                                dicFldName2MGFldName.Add(strmgfldname, strmgfldsecondname);
                            }
                        }
                    }
                    else
                    {
                        dicFldName2MGFldName.Add(strmgfldname,strmgfldname);
                    }
                }

            }

            
 
            System.Data.DataColumn dcName = new System.Data.DataColumn();
            dcName.ColumnName = "属性字段名";
            dcName.DataType = typeof(string);
            dttmp.Columns.Add(dcName);

            System.Data.DataColumn dcValue = new System.Data.DataColumn();
            dcValue.ColumnName = "属性值";
            dcValue.DataType = typeof(string);
            dttmp.Columns.Add(dcValue);

            System.Data.DataColumn dcBlob = new System.Data.DataColumn();
            dcBlob.ColumnName = "二进制大对象";
            dcBlob.DataType = typeof(byte[]);
            dttmp.Columns.Add(dcBlob);

            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                System.Data.DataRow drNew = dttmp.NewRow();
                strFldName = dr.Table.Columns[i].ColumnName;
                strFldVal = dr[i].ToString();
                drNew["属性字段名"] = strFldName;
                // 如果是二进制大对象类型数据,则需要特殊处理
                bool bBlob = (dr.Table.Columns[i].DataType == typeof(byte[]));
                
                if (_listStrLayer.Contains(m_LayerName))
                {
                    if (dicFldName2MGFldName.ContainsKey(strFldName))
                    {
                        drNew["属性字段中文名"] = dicFldName2MGFldName[strFldName];
                    }
                    else
                    {
                        drNew["属性字段中文名"] = strFldName;
                    }
                }

                bool bReplace = true;
                             

                // m_FldsInfo must be set before this runs, as it is read for every column.
                if (m_FldsInfo.m_dicFldName2Info.ContainsKey( strFldName ))
                {                         
                      FldInfo fInfo = m_FldsInfo.m_dicFldName2Info[strFldName];

                      // 对于显示码表字段值中文的问题处理                      
                      if (    fInfo.m_EditType == EnumEditType.CMB_TYPE                          
                           && fInfo.cmbInfo != null                           
                           && fInfo.m_CmbType == EnumCodeOrName.ALL)
                      {                            
                          // For a code-table field shown as ALL, the value is turned into
                          // 'code|name', trying it first as a code and then as a name. With a
                          // table mapping 01 to Forest, both '01' and 'Forest' become '01|Forest';
                          // a value found as neither stays as it is. EntityObj.ModifyCmbText and
                          // GetTfInfo later split this form at '|'.
                          strCmbCode = fInfo.cmbInfo.GetNameByCode(strFldVal);
                         if (!string.IsNullOrEmpty(strCmbCode))
                         {
                             // 如果是查立方编码码值
                             strFldVal = strFldVal + "|" + strCmbCode;
                         }
                         else
                         {
                              // 如果是查中文简称码值
                             strCmbCode = fInfo.cmbInfo.GetCodeByName(strFldVal);
                             if (!string.IsNullOrEmpty(strCmbCode))
                             {
                                 strFldVal = strCmbCode + "|" + strFldVal;
                             }
                            
                         }
                      } 
                }

                if (bReplace)
                {
                    // A null binary cell gives empty text, so both cells stay empty, yet the row
                    // is still added and keeps the field's place in column order.
                    if (bBlob)
                    {
                        // 如果是二进制大对象类型,则设置数据行的对应值，同时数据行内容设置为 二进制大对象 字样
                        if (dr[i] != null && !string.IsNullOrWhiteSpace(strFldVal))
                        {
                            drNew["二进制大对象"] = dr[i];
                            drNew["属性值"] = string.Format("[{0}]", "二进制大对象");
                        }
                        dttmp.Rows.Add(drNew);                        
                    }
                    else
                    {
                        drNew["属性值"] = strFldVal;
                        dttmp.Rows.Add(drNew);
                    }
                }
            }
         

            // 返回
            return dttmp;
        }

        /// <summary>
        /// Finds the m_dt row whose OID equals oid and transposes it; an oid at or below 0 gives
        /// null. When no row matches, a new row with only OID set is appended to m_dt itself, so
        /// asking for an unknown record grows the record table by one empty row. The OID is
        /// assigned before Rows.Add, as a read-only column allows only on a detached row.
        /// </summary>
        public System.Data.DataTable CreateDataTblForRow(long oid )
        {
            // 获取当前行 追回 到 保存数据表中
            
            if (oid <= 0) return null;


            // 如果当前 记录对应的行  ==》 直接使用原有行

            // 如果是沒有記錄則 創建行

            System.Data.DataRow drNew = null;


            // 查找当前提取出来的 记录对应的当前行的值

            // 如果不存在则 ==》  创建新行
            int i = 0;
            for (i = 0; i < m_dt.Rows.Count; i++)
            {
                // OIDs are compared after a round trip through text, so an empty OID cell makes
                // Convert.ToInt64 throw.
                if (oid == Convert.ToInt64(m_dt.Rows[i]["OID"].ToString()) )
                {
                    // 如果记录号是对应的,则  直接用原来的行
                    return CreateDataTblFromRow(m_dt.Rows[i]);
                } 
            }

            // 如果记录不存在, 则创建新行
            drNew = m_dt.NewRow();
            drNew["OID"] = oid;
            m_dt.Rows.Add(drNew);
            return CreateDataTblFromRow(drNew);            
        }
        /// <summary>
        /// 根据记录值构建批量属性表中数据表
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable CreateDataTblWriteAll()
        {
            // Builds the batch template: one row per m_dt column, in column order and including
            // OID, with an empty value and 选择 unticked. It has no 二进制大对象 column, and GetTfInfo
            // later keeps only the rows whose 选择 is ticked.
            System.Data.DataTable dtRet = new System.Data.DataTable();
            

         
            System.Data.DataColumn dcName = new System.Data.DataColumn();
            dcName.ColumnName = "属性字段名";
            dcName.DataType = typeof(string);
            dtRet.Columns.Add(dcName);

            System.Data.DataColumn dcValue = new System.Data.DataColumn();
            dcValue.ColumnName = "属性值";
            dcValue.DataType = typeof(string);
            dtRet.Columns.Add(dcValue);
            System.Data.DataColumn dcSelect = new System.Data.DataColumn();
            dcSelect.ColumnName = "选择";
            dcSelect.Caption = "";
            dcSelect.DataType = typeof(bool);
            dtRet.Columns.Add(dcSelect);
            

            for (int i = 0; i < m_dt.Columns.Count; i++)
            {
                System.Data.DataRow drTmp = dtRet.NewRow();
                drTmp["属性字段名"] = m_dt.Columns[i].ColumnName;
                drTmp["属性值"] = "";
                drTmp["选择"] = false;
                dtRet.Rows.Add(drTmp);
            }

           
            // 返回
            return dtRet;
        }

       
        /// <summary>
        /// 根据MGinfo类型获取对应的.net类型
        /// </summary>
        /// <param name="fType"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool GetDataType(FieldType fType, ref Type type)
        {
            // Each listed MapGIS type is mapped and true returned. The text and media types and
            // Unknow map to string, Byte maps to short and Short to long as written. Any other
            // value returns false and leaves type unchanged.
            switch (fType)
            {
                case FieldType.Text:
                    type = typeof(string);
                    break;
                case FieldType.WideText:
                    type = typeof(string);
                    break;
                case FieldType.ShortText:
                    type = typeof(string);
                    break;
                case FieldType.Bool:
                    type = typeof(bool);
                    break;
                case FieldType.Byte:
                    type = typeof(short);
                    break;
                case FieldType.Short:
                    type = typeof(long);
                    break;
                case FieldType.Long:
                    type = typeof(long);
                    break;
                case FieldType.Float:
                    type = typeof(float);
                    break;
                case FieldType.Double:
                    type = typeof(double);
                    break;
                case FieldType.Money:
                    type = typeof(double);
                    break;
                case FieldType.Date:
                    type = typeof(DateTime);
                    break;
                case FieldType.Time:
                    type = typeof(DateTime);
                    break;
                case FieldType.WBMPGIF:
                    type = typeof(string);
                    break;
                case FieldType.HTML:
                    type = typeof(string);
                    break;
                case FieldType.WAV:
                    type = typeof(string);
                    break;
                case FieldType.JPEG:
                    type = typeof(string);
                    break;
                case FieldType.OLE:
                    type = typeof(string);
                    break;
                case FieldType.AU:
                    type = typeof(string);
                    break;
                case FieldType.AVI:
                    type = typeof(string);
                    break;
                case FieldType.BMPGIF:
                    type = typeof(string);
                    break;
                case FieldType.TIFF:
                    type = typeof(string);
                    break;
                case FieldType.Unknow:
                    type = typeof(string);
                    break;
                default:
                    return false;
                   
            }

            return true;

        }


       

        /// <summary>
        /// 将一个属性字段序列添加到属性表中
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dt"></param>
        private static bool AddTableCol(Field field, ref System.Data.DataTable dt)
        {
            // Only WBMPGIF becomes a byte[] column; every other type, numbers and dates included,
            // is given a string column.
            if (field == null || dt == null) return false;
             System.Data.DataColumn dc = new System.Data.DataColumn(); 
            Type type = null;
            if (field.FieldType == FieldType.WBMPGIF)
            {
                type = typeof(byte[]);
            }
            else
            {
                type = typeof(string);
            }
            dc.DataType = type;
            dc.ColumnName =field.FieldName;
            dt.Columns.Add(dc);
            return true;
        }

        /// <summary>
        /// 将一个属性表字段集添加到属性表中
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="dt"></param>
        private static bool AddTableCol(Fields fields,ref System.Data.DataTable dt)
        {
            // Creates dt when it is null and appends one column per field, in field order. System
            // fields are skipped, matched case-insensitively by IsFldSysFld. Names whose first
            // three characters equal FN_COMM_MG.strAltPre are also skipped, compared
            // case-sensitively; names shorter than three characters are never taken for the
            // prefix.
            if (fields == null) return false;
            if (dt == null)
            {
                dt = new System.Data.DataTable();
            }
 
            string strFldName="";
            for (int i = 0; i < fields.Count; i ++ )
            {
                    strFldName = fields.GetItem(i).FieldName;
                    //系统字段打头ID等过滤掉
                    if (IsFldSysFld(strFldName))
                    {
                        continue;
                    }
                    //接边字段打头的过滤掉
                    if (strFldName.Length >= 3 && string.Compare(FN_COMM_MG.strAltPre, strFldName.Substring(0, 3)) == 0) continue;
                    AddTableCol(fields.GetItem(i), ref dt);
            }

            return true;
        }

        protected virtual bool AddTableCol(IVectorCls vectCls, ref System.Data.DataTable dt)
        {
            // Puts a read-only long OID column first, then the filtered attribute columns.
            // InsAtt2Tbl applies the same filters, so every name it writes has a column.
            if (vectCls == null) return false;
            if(dt == null) dt = new System.Data.DataTable();
            System.Data.DataColumn dc = new System.Data.DataColumn(); 
            dc.DataType = typeof(long);
            dc.ColumnName = "OID";
            dc.ReadOnly = true;
            dt.Columns.Add(dc);

            //增加属性字段
            Fields fields = vectCls.Fields;
            AddTableCol(fields,ref  dt);
            return true;
        }

        /// <summary>
        /// 根据记录ID将属性写入.并设置在编辑属性表中的行号  用于查找
        /// </summary>
        /// <param name="oid"></param>
        /// <param name="rcd"></param>
        /// <returns></returns>
        private void InsAtt2Tbl(long oid, Record rcd, ref System.Data.DataTable dt)
        {
            // Adds one m_dt row for a record. OID is set while the row is still detached, and each
            // kept field is written by name, so dt must already hold a column for every field
            // passing the AddTableCol filters. A null record adds nothing.
            if (rcd == null) return;
            string strFldName = "";

            System.Data.DataRow dr = dt.NewRow();
            dr["OID"] = oid;
          
            FieldType ftype = (FieldType)(-1);
            Field fld = null;
            for (int i = 0; i < rcd.Fields.Count; i++)
            {
                fld = rcd.Fields.GetItem(i);
                ftype = fld.FieldType;
                strFldName = fld.FieldName;

                //系统字段打头ID等过滤掉
                if (IsFldSysFld(strFldName)) { continue; }
                //接边字段打头的过滤掉
                if (strFldName.Length >= 3 && string.Compare(FN_COMM_MG.strAltPre, strFldName.Substring(0, 3)) == 0) { continue; }
                // 对于时间类型特殊处理
                if (ftype == FieldType.Date)
                {
                    string strstd = "";
                    try
                    {
                        if (rcd.get_FldVal(i) != null)
                        {
                            strstd = rcd.get_FldVal(i).ToString();
                            // 将后面 小时/分钟/秒 等时间字段删除
                            strstd = strstd.Substring(0, strstd.IndexOf(" "));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure while reading or cutting the text, such as a value with no
                        // space, is logged and leaves the cell null.
                        BaseOper.DebugTool.yDebugStr(ex.ToString());
                        strstd = null;
                    }

                    dr[strFldName] = strstd;
                }
                else if (ftype == FieldType.Float || ftype == FieldType.Double)
                {
                    object obj = rcd.get_FldVal(i);
                    if (obj != null)
                    {
                        // The value is parsed back from text, with 0 when parsing fails, then
                        // rounded to the field's decimal places, e.g. 3.14159 with PointLength 2
                        // gives 3.14.
                        double dv = 0.0;
                        double.TryParse(obj.ToString(), out dv);
                        // 根据小数点的长度保留数据
                        double dv2 = Math.Round(dv, fld.PointLength);
                        dr[strFldName] = dv2;
                    }
                    else
                    {
                        dr[strFldName] = obj;
                    }
                }
                else
                {
                    dr[strFldName] = rcd.get_FldVal(i);
                }
                
                
            }

            dt.Rows.Add(dr);
            
        }

        /// <summary>
        /// 将记录集转换为可显示的数据表
        /// </summary>
        /// <param name="vectCls"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        private bool InsAtt2Tbl(IVectorCls vectCls, ref System.Data.DataTable dt)
        {
            if (vectCls == null  || dt == null) return false;

           

            // 如果传入的ID集和参数类里面的内容相同,则直接就添加集合的记录号，属性值和属性名
            // 如果传入的记录集号和参数类里的不相同，则需要关闭当前的数据表 建立新的数据表
 
            if (this.m_EntityNum != null)
            {
                
                // With m_EntityNum set, exactly those IDs are loaded in list order, and a null
                // record is dropped by the row overload. Otherwise every record matched by an
                // empty filter is loaded and its ID appended, so m_EntityNum ends in the same
                // order as the new rows.
                for (int i = 0; i < this.m_EntityNum.Count; i++)
                {
                    long lID = this.m_EntityNum[i];
                    Record rcd = vectCls.GetAtt(lID);
                    InsAtt2Tbl(lID, rcd, ref dt);
                }
            }
            else
            {
                this.m_EntityNum = new List<long>();
                QueryDef queryDef = new QueryDef();
                queryDef.Filter = "";                
                RecordSet recSet = vectCls.Select(queryDef);
                
                if (recSet != null)
                {
                     recSet.MoveFirst();
                      while(!recSet.IsEOF)
                      {
                          long lID = recSet.CurrentID;
                          this.m_EntityNum.Add(lID);
                          Record rcd = recSet.Att;                
                          InsAtt2Tbl(lID, rcd, ref dt);
                          recSet.MoveNext();
                      }
                }

                queryDef.Dispose();
               queryDef = null;
            }
            

            
            return true;
        }

        /// <summary>
        /// 更新表格中DataTable中对应值
        /// </summary>
        /// <param name="drUpdate"></param>
        /// <param name="dtSingleChange"></param>
        private void UpdateRowByDtSingle(ref System.Data.DataRow drUpdate,  System.Data.DataTable dtSingleChange)
        {


            // Copies every row of a one-record edit table into drUpdate by field name. OID is
            // skipped in any letter case, which also keeps clear of the read-only column
            // AddTableCol makes.
            object objValue = null;
            if (drUpdate == null || dtSingleChange == null || this.m_dt==null) return;

            for (int i = 0; i < dtSingleChange.Rows.Count; i++)
            {
                // 如果是记录号 则禁止修改
                string  strFldName = dtSingleChange.Rows[i]["属性字段名"].ToString();
                if (string.Compare(strFldName, "OID", true ) == 0) continue;
                                
                // 获取属性值
                objValue = dtSingleChange.Rows[i]["属性值"];
                string strcodevalue = "";
                string strcode = "";
                string strname = "";
                FldInfo fInfo = null;
                m_FldsInfo.m_dicFldName2Info.TryGetValue(strFldName, out fInfo);
                // An unknown field gets an empty set type and falls through to the plain copy
                // below.
                string strSetType = fInfo != null ? fInfo.strSetValueTye : "";

                if (objValue != null)
                {
                    // 如果该属性设置了特殊的转换类型
                    if (!string.IsNullOrEmpty(strSetType))
                    {
                        // With a set type, 'C|N' splits into code C and name N. A type containing
                        // '0' then stores C, and one containing '1' stores N, with '0' taking
                        // precedence; so 'C|N' under type '1' stores 'N'.
                        strcodevalue = objValue.ToString();
                        string[] stralloTmp = strcodevalue.Split('|');
                        // Only an exact "code|name" pair is split; any other text is written as-is
                        // and the next row of the edit table is taken.
                        if (stralloTmp.Length == 2)
                        {
                            strcode = stralloTmp[0];
                            strname = stralloTmp[1];
                        }
                        else
                        {
                            drUpdate[strFldName] = dtSingleChange.Rows[i]["属性值"];
                            continue;
                        }
                    }
                    
                }
                

                // 显示编码
                if (strSetType.Contains("0" ))
                {
                    drUpdate[strFldName] = strcode;
                }
                    // 显示中文
                else if (strSetType.Contains("1" ))
                {
                    drUpdate[strFldName] = strname;
                }
                else
                {
                    // 二进制大对象特殊处理
                    if (drUpdate.Table.Columns[strFldName].DataType == typeof(byte[]))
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
        /// 根据记录号取属性数据
        /// </summary>
        /// <param name="oid">记录号</param>
        /// <param name="dtSingleChange">属性表</param>
        public void UpdateRowByDtSingle(long oid, System.Data.DataTable dtSingleChange)
        {
            if (dtSingleChange ==null || this.m_dt == null) return;

           

            // 经过以上过滤后 "记录号""内容是一定相同的。但是属性表中的数据可以不相同 所以要修改里面的数据。

            System.Data.DataTable dt = dtSingleChange;

            // 更新当前的内存表中对应的数据
            if (dt == null)
            {
            }
            else
            {
                // 首先获取属性表中的数据
                for (int k = 0; k < this.m_dt.Rows.Count; k++)
                {
                    System.Data.DataRow mdr = this.m_dt.Rows[k];
                    // 如果该记录 是当前记录 则更新记录

                    // 如果属性内容是对应的.. 则修改里面的相应数据
                    if (((long)mdr["OID"]) == oid)
                    {
                        UpdateRowByDtSingle(ref mdr, dt);
                    }
                }

            }
            
        }

        
        /// <summary>
        /// True when the name matches one of the fixed system field names, ignoring case; e.g.
        /// 'mplength' counts.
        /// </summary>
        private static bool IsFldSysFld( string fldName )
        {
            bool bRes = false;
            string[] sysFlds = {"ID","mpLength", "mpArea","mpPerimeter","mpLayer","from_stateid", "to_stateid","prj_lock"};
            for (int i=0; i< sysFlds.Count(); i++)            
            {
                if (string.Compare(fldName, sysFlds[i], true) == 0)
                {
                    bRes = true; break;
                }            
            }
            return bRes;
        }

        /// <summary>
        /// 根据记录号写入属性数据
        /// </summary>
        /// <param name="oid">记录号</param>
        /// <param name="dicFldInfo">字段名与属性值</param>
        public void TfInfo(long oid, Dictionary<string, object> dicFldInfo)
        {
            if (oid <= 0) return;
            // 如果数据表为空 则返回
            if (dicFldInfo == null || this.m_dt == null) return;
            // drTmp starts as a detached new row; when no m_dt row has this OID it stays so, the
            // values go into that row, and m_dt is left unchanged. Only the first matching row is
            // written, each key must name a column of m_dt, and the OID cell is unboxed to long.
            System.Data.DataRow drTmp = m_dt.NewRow();
            int iCount = dicFldInfo.Count;
            if (iCount <= 0) return;
            int iRowCount = m_dt.Rows.Count;
            if (iRowCount <= 0) return;
            for (int i = 0; i < iRowCount; i++)
            {
                long loid = (long)m_dt.Rows[i]["OID"];
                if (loid == oid)
                {
                    drTmp = m_dt.Rows[i];
                    break;
                }

            }
            if (drTmp == null) return;
            // 首先获取属性表中的数据
            foreach (KeyValuePair<string, object> kvp in dicFldInfo)
            {
                string strname = kvp.Key;
                object objvalue = kvp.Value;
                drTmp[strname] = objvalue;
            }

        }
        /// <summary>
        /// Writes the same values into each listed record in turn; IDs at or below 0 and IDs with
        /// no row are passed over by the single-ID overload.
        /// </summary>
        public void TfInfo(List<long> oid, Dictionary<string, object> dicFldInfo)
        {
            if (oid == null || dicFldInfo == null || this.m_dt == null) return;
            int iIdCount = oid.Count;
            int iCount = dicFldInfo.Count;
            if (iIdCount <= 0 || iCount <= 0) return;
            // 首先获取属性表中的数据
            for (int i = 0; i < iIdCount; i++)
            {
                long oidtmp = oid[i];
                TfInfo(oidtmp, dicFldInfo);
            }
        }
        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="dt">包含信息的数据表</param>
        /// <param name="dicFldName2Info">返回值</param>
        public void GetTfInfo(System.Data.DataTable dt, out Dictionary<string, object> dicFldName2Info)
        {
             // Collects the rows ticked in a batch template into a field-name-to-value map. The
             // table needs a 选择 column, read as the text 'True' that a ticked bool gives.
             // Code-table fields keep the part before the first '|', so '01|Forest' yields '01'
             // and a value with no '|' is kept whole. A field name appearing twice makes Add
             // throw. The dictionary is made before any check, so a null or empty table gives an
             // empty one.
             dicFldName2Info = new Dictionary<string, object>();
            if (dt == null) return;//如果该属性字段集合为空
            // 首先获取属性表中的数据
            int iCount = dt.Rows.Count;
            if (iCount <= 0) return;
            for (int k = 0; k < iCount; k++)
            {
                string sel = dt.Rows[k]["选择"].ToString();
                string strname = dt.Rows[k]["属性字段名"].ToString();
                object strvalue = dt.Rows[k]["属性值"];
                if (sel == "True")
                {
                    if (m_FldsInfo != null && m_FldsInfo.m_dicFldName2Info != null)
                    {
                        if (m_FldsInfo.m_dicFldName2Info.ContainsKey(strname) && m_FldsInfo.m_dicFldName2Info[strname].m_EditType == EnumEditType.CMB_TYPE)
                        {
                            if (strvalue.ToString().Split('|') != null)
                            {
                                strvalue = strvalue.ToString().Split('|')[0];
                            }
                        }
                    }
                    // 修改目标位置的矢量对象属性
                    dicFldName2Info.Add(strname, strvalue);
                }
            }
        }

    }
}
