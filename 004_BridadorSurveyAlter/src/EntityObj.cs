/*
 * Drives the attribute grid for one layer. It takes the first LyrParm of the list as the current
 * layer, and CreateM_DT builds the grid's DataTable according to CurGridMode. The handlers then
 * react to cell edits by rewriting linked rows of that same table. Outside STATIC mode each grid
 * row is one field, with its name in 属性字段名 and its text in 属性值. Every row handler returns early
 * for row 0. In STATIC mode the table is the layer's per-record table, and a row is followed to
 * its record on the map instead. CreateM_DT must run before any row handler, since they all index
 * m_dt.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOneMap;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.ServerDebugOper;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.PluginEngine;


namespace Bridador.SurveyAlter
{
    public class EntityObj
    {
        /// <summary>
        /// Copied onto the layer parameter each time CreateM_DT runs.
        /// </summary>
        public string strType = "";
        public List<string> _listStrLayer = new List<string>();
        public LyrParm m_LyrPam = null;
        public List<LyrParm> m_parList = null;
        public DataTable m_dt = null;
        public AttLayer m_attLayer = null;
        /// <summary>
        /// Chooses the table CreateM_DT builds. STATIC switches off every edit handler below,
        /// WRITEALL gets a batch template, and any other mode, including the default, gets one
        /// record's field table.
        /// </summary>
        public GridMode CurGridMode = GridMode.WRITESINGLE;
        /// <summary>
        /// Passed unchanged to AlterCommonOper.JumpToRecord when a STATIC row is followed.
        /// </summary>
        private bool m_bJumptoRcd = true;
        /// <summary>
        /// Only the first entry of parList becomes the current layer; a null or empty list throws
        /// here.
        /// </summary>
        public EntityObj(List<LyrParm> parList,bool bJumptoRcd=true)
        {
            m_parList = parList;
            m_LyrPam = parList[0];
            if (m_LyrPam != null)
            {
                m_attLayer = m_LyrPam.m_attLayer;
                
            }
            m_bJumptoRcd = bJumptoRcd;
        }
        /// <summary>
        /// Same as above, and also hands listStrLayer to the current layer parameter. Both fields
        /// then refer to the same list object, so later changes to it show in both.
        /// </summary>
        public EntityObj(List<LyrParm> parList, List<string> listStrLayer, bool bJumptoRcd = true)
        {
            m_parList = parList;
            m_LyrPam = parList[0];
            if (m_LyrPam != null)
            {
                m_attLayer = m_LyrPam.m_attLayer;
                
            }
            m_LyrPam._listStrLayer = listStrLayer;
            _listStrLayer = listStrLayer;
            m_bJumptoRcd = bJumptoRcd;
        }
        /// <summary>
        /// Returns the grid row whose 属性字段名 matches strFldName, ignoring case. It gives -1 when the
        /// name is empty, not found or the grid is STATIC. The first match wins, and row 0 is never
        /// returned.
        /// </summary>
        public int GetRowHandleByName(string strFldName)
        {
            if (string.IsNullOrEmpty(strFldName) || this.CurGridMode == GridMode.STATIC) return -1;
            
            // 属性字段名的索引为1
            for (int i = 1; i < this.m_dt.Rows.Count; i++)
            {
                if (string.Compare(strFldName, this.m_dt.Rows[i]["属性字段名"].ToString(), true) == 0)return i;
            }    
            return -1;
        }
        /// <summary>
        /// Maps a grid row to its field's FldInfo through the layer's name-to-info dictionary; a
        /// row at or below 0, an unknown name or a missing layer gives null.
        /// </summary>
        public FldInfo GetRowFldInfo(int rowHandle)
        {
            if (rowHandle <= 0 || m_LyrPam == null) return null;
            
            FldInfo fldInfo = null;
            string  colName = this.m_dt.Rows[rowHandle]["属性字段名"].ToString() ;
            m_LyrPam.m_FldsInfo.m_dicFldName2Info.TryGetValue(colName, out fldInfo);
            return fldInfo;
        }
        // grid的值更改的时候 进行相应的处理
        public void GridValueChanging(int rowHandle, string strColName)
        {
            if ((int)CurGridMode == (int)GridMode.STATIC || m_LyrPam == null) return;
            if (rowHandle <=0)
            {
                return;
            }
        }
        /// <summary>
        /// Called after a cell's value changes. It ticks the row when the table has a 选择 column,
        /// then keeps a code-table field and its related field in step. For a CODE field the
        /// related row gets the name of the new code; for a NAME field it gets the code of the new
        /// name; for ALL it gets the same text. E.g. typing 01 into a CODE field whose table maps
        /// 01 to Forest writes Forest into the related row.
        /// </summary>
        public void GridValueChanged(int rowHandle, string strFldVal)
        {
            if ((int)CurGridMode == (int)GridMode.STATIC  || m_LyrPam == null) return;
            // 如果属性名是与属性值相关的属性 ,则进行实时同步修改
            if (rowHandle <= 0) { return; }
            if (m_dt.Columns.Contains("选择"))
            {
                this.m_dt.Rows[rowHandle]["选择"] = true;
            }
            FldInfo fldInfo = GetRowFldInfo(rowHandle);
            if (fldInfo == null) { return; }
            // -1 when there is no related field; since GetRowHandleByName never returns 0, the >=
            // 0 test below means the related row exists.
            int iRelateFldRowHandle = GetRowHandleByName(fldInfo.strRelateFld);
            if (fldInfo.cmbInfo != null && iRelateFldRowHandle >= 0)
            {
                if (fldInfo.m_CmbType == EnumCodeOrName.CODE)
                {
                    this.m_dt.Rows[iRelateFldRowHandle]["属性值"] = fldInfo.cmbInfo.GetNameByCode(strFldVal);
                    if (m_dt.Columns.Contains("选择"))
                    {
                        this.m_dt.Rows[iRelateFldRowHandle]["选择"] = true;
                    }
                }
                else if (fldInfo.m_CmbType == EnumCodeOrName.NAME)
                {
                    this.m_dt.Rows[iRelateFldRowHandle]["属性值"] = fldInfo.cmbInfo.GetCodeByName(strFldVal);
                    if (m_dt.Columns.Contains("选择"))
                    {
                        this.m_dt.Rows[iRelateFldRowHandle]["选择"] = true;
                    }
                }
                else if (fldInfo.m_CmbType == EnumCodeOrName.ALL)
                {
                    this.m_dt.Rows[iRelateFldRowHandle]["属性值"] = strFldVal;
                    if (m_dt.Columns.Contains("选择"))
                    {
                        this.m_dt.Rows[iRelateFldRowHandle]["选择"] = true;
                    }
                }
            }
            // 时间类型只保留日期部分
            if (fldInfo.m_MGType == FieldType.Time || fldInfo.m_MGType == FieldType.Date)
            {
                ModifyDateText(rowHandle);
            }
        }

       
        // 修改时间结构为 指定的时间类型
        private string ModifyDateText(int rowHandle)
        {
            if (rowHandle <= 0 ||   m_LyrPam == null || CurGridMode == GridMode.STATIC) return null;

            string strval = this.m_dt.Rows[rowHandle]["属性值"].ToString();
            int index = strval.IndexOf(" ");
            if (index > 0)
            {
                this.m_dt.Rows[rowHandle]["属性值"] = strval.Substring(0, index);
                return strval;
            }

            return null; 
        }

        // 根据用户需要修改 代码表的Value
        public string ModifyCmbText(int rowHandle , EnumCodeOrName CmbType,string strFldVal=null)
        {            
            if (rowHandle <= 0 ||  m_LyrPam == null || CurGridMode == GridMode.STATIC) 
                return strFldVal;

            // A null strFldVal (its default) takes the row's value; a leading '|' (index 0) leaves
            // the value untouched.
            if (strFldVal == null)
                strFldVal = this.m_dt.Rows[rowHandle]["属性值"].ToString();
            int iIndex = strFldVal.IndexOf("|");
             if (iIndex >0)
             {
                 if (CmbType == EnumCodeOrName.CODE)
                     strFldVal = strFldVal.Substring(0, iIndex);
                 else if (CmbType == EnumCodeOrName.NAME)
                     strFldVal = strFldVal.Substring(iIndex + 1, strFldVal.Length - iIndex-1);
                 else
                 {
                 }
                 this.m_dt.Rows[rowHandle]["属性值"] = strFldVal;
                 return strFldVal;
             }
             else
             {
                 return strFldVal;
             }
        }

        /// <summary>
        /// Copies strType onto the layer parameter, then picks the grid table. STATIC shares the
        /// layer's own record table instead of building one, WRITEALL gets a fresh batch template,
        /// and every other mode gets a one-record field table for oid.
        /// </summary>
        public void CreateM_DT(long oid)
        {
            m_LyrPam.strType = this.strType;
            //默认模式;
            if (CurGridMode == GridMode.STATIC)
                m_dt = m_LyrPam.m_dt;
            else if (CurGridMode == GridMode.WRITEALL)
                m_dt = m_LyrPam.CreateDataTblWriteAll();
            else
                m_dt = m_LyrPam.CreateDataTblForRow(oid);

        }

        /// <summary>
        /// Looks the layer up by name in the current map and returns its spatial reference; a
        /// missing layer parameter, map or layer gives null.
        /// </summary>
        public SRefData GetLyrSref()
        {
            if (m_LyrPam == null)
                return null;
            Map map = BaseGlobalOper.bridadorGetCurMap(null);
            if (map == null)
                return null;
            MapLayer layer = BaseMapOper.bridadorMapGetLayer(map, m_LyrPam.m_LayerName, true);
            if (layer != null)
            {
                return layer.GetSrefInfo();
            }
            return null;
        }
        /// <summary>
        /// 静态模式下跳转到当前行对应的记录
        /// </summary>
        /// <param name="rowHandle"></param>
        public void ModifyLastRowValNodeChild(int rowHandle)
        {
            if (m_LyrPam == null || rowHandle <= 0) return;
            if (this.CurGridMode == GridMode.STATIC)
            {
                // In STATIC mode each row is a record, so its OID cell names the record; text that
                // is not a whole number makes Convert.ToInt64 throw.
                long lid = Convert.ToInt64(this.m_dt.Rows[rowHandle]["OID"].ToString());
                AlterCommonOper.JumpToRecord(m_LyrPam.m_VectCls, lid, GetLyrSref(), m_bJumptoRcd, true);
            }
        }
        //修改修正行政区划代码和名称
        public void ModifyXzxqCodeAndName(int rowHandle, string strCode, string strName = null)
        {
            RegionTool regionTool = new RegionTool();
            if ((int)CurGridMode == (int)GridMode.STATIC || m_LyrPam == null || rowHandle <= 0) return;
            FldInfo fldInfo = GetRowFldInfo(rowHandle);
            int iRelateFldRowHandle = GetRowHandleByName(fldInfo.strRelateFld);
            // If the edited row is the CODE field, the code goes to it and the name to its related
            // row; otherwise the roles swap. A missing related row gives -1, so that half is
            // skipped by the > 0 tests below.
            int iCode = fldInfo.m_CmbType == EnumCodeOrName.CODE ? rowHandle : iRelateFldRowHandle;
            int iName = fldInfo.m_CmbType == EnumCodeOrName.CODE ? iRelateFldRowHandle : rowHandle;
            if (iCode > 0)
            {
                // A positive iRegionLen fixes the code length: longer codes are cut and shorter
                // ones padded with '0'. With length 6, '12' becomes '120000' and '123456789'
                // becomes '123456'.
                if (fldInfo.iRegionLen > 0)
                {
                    if (strCode.Length > fldInfo.iRegionLen)
                    {
                        this.m_dt.Rows[iCode]["属性值"] = strCode.Substring(0, fldInfo.iRegionLen);
                    }
                    else
                    {
                        this.m_dt.Rows[iCode]["属性值"] = strCode.PadRight(fldInfo.iRegionLen, '0');
                    }
                }
                else
                {
                    this.m_dt.Rows[iCode]["属性值"] = strCode;
                }
                if (this.m_dt.Columns.Contains("选择"))
                {
                    this.m_dt.Rows[iCode]["选择"] = true;
                }
            }
            if (iName > 0)
            {
                // With no name given, the name is looked up from strCode as passed in, not from
                // the cut or padded code.
                if (strName == null)
                {
                    this.m_dt.Rows[iName]["属性值"] = ((BaseRegionTool)regionTool).GetNameByCode(strCode, null);
                    if (this.m_dt.Columns.Contains("选择"))
                    {
                        this.m_dt.Rows[iName]["选择"] = true;
                    }
                }
                else
                {
                    this.m_dt.Rows[iName]["属性值"] = strName;
                    if (this.m_dt.Columns.Contains("选择"))
                    {
                        this.m_dt.Rows[iName]["选择"] = true;
                    }
                }
            }
        }


        



    }
}
