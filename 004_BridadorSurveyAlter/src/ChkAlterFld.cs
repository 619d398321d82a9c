/*
 * Checks, for each layer and URL, whether a vector class has the FROM_STATEID and TO_STATEID
 * fields and whether their values are in range, and stores the results in a ChkTable table reached
 * through the current map's OLE DB connection string. The constructor opens that connection and
 * creates the table when a probe query against it fails. ChkFld then goes through every
 * ChkAlterFldUnit: it reuses a stored 正确 result, or rechecks the class through IsChkRes and writes
 * the outcome with AddMdbFldValue. SetFldValue repairs the units left in error, and GetDataTable
 * reads back the stored rows of the units flagged by shFirst. All steps share the one connection
 * and the _bChkConOpen flag, and each unit carries its result, error types and shFirst marker from
 * one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;               //使用到GeoDataBase相关的命名空间
using MapGIS.GeoObjects;                //使用到GeoObjects相关命名空间
using MapGIS.GeoObjects.Att;            //GeoObjects中属性相关命名空间

using Bridador.BaseOper;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.SurveyAlter;
using System.Data;
using System.Data.OleDb;

using System.Windows.Forms;
using MapGIS.PluginEngine;
using DevExpress.XtraEditors;

namespace Bridador.SurveyAlter
{
    public class ChkAlterFld
    {
        /// <summary>
        /// The connection is public because ChkAlterFldForm closes it when the user leaves the
        /// dialog.
        /// </summary>
        public OleDbConnection oledbConn { get; set; }
        /// <summary>
        /// Counts the units found in error during the latest ChkFld run, once per unit even when
        /// both fields fail; ChkFld resets it to zero.
        /// </summary>
        public long LErrCount { get; private set; }
        public ConnectType type { get; set; }
        /// <summary>
        /// Selects the column type in CreateTblAndAddFld: varchar2 when the value is "ORACLE",
        /// varchar for "ACCESS" or "SQL SERVER".
        /// </summary>
        public string strDbType { get; set; }
        //
        private List<ChkAlterFldUnit> _lstChkUnit = null;
        /// <summary>
        /// Guards every database method; it becomes true only once Open leaves the connection in
        /// the Open state.
        /// </summary>
        private bool _bChkConOpen = false;
        //
        private string m_strTblName = "ChkTable";
        /// <summary>
        /// Opens the connection, maps the map's ConnectType to strDbType (Oracle gives "ORACLE",
        /// SQLOracle gives "SQL SERVER", anything else gives "ACCESS") and then makes sure the
        /// table exists. Any exception, including one from Open, is shown in a message box and
        /// leaves _bChkConOpen false.
        /// </summary>
        public ChkAlterFld(List<ChkAlterFldUnit> lstChkUnit)
        {
            DebugTool.yDebugStr("进入构造函数");
            _lstChkUnit = lstChkUnit;
            var pApp = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurApplication();
            String mdbPath = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(pApp);
            try
            {
                #region 变更字段的检查的数据库信息表
                DebugTool.yDebugStr("进入创建表格");
                oledbConn = new OleDbConnection(mdbPath);
                oledbConn.Open();            //打开之后
                if (oledbConn.State == System.Data.ConnectionState.Open)
                {
                    _bChkConOpen = true;
                    type = BaseGlobalOper.bridadorGetCurMapDbType(pApp);
                    if (type == ConnectType.Oracle)
                    {
                        strDbType = "ORACLE";
                    }
                    else if (type == ConnectType.SQLOracle)
                    {
                        strDbType = "SQL SERVER";
                    }
                    else
                    {
                        strDbType = "ACCESS";
                    }
                }
                CreateTblCheckFld();
                #endregion
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.Message);
                DebugTool.yDebugStr("创建表格发生异常");
            }
        }

        //创建表格
        private void CreateTblAndAddFld()
        {
            // strDbType is assigned only after a successful open, so this guard also keeps the DDL
            // from running with an empty statement.
            if (!_bChkConOpen) return;
            string strSql = "";
            if (strDbType == "ORACLE")
            {
                strSql = string.Format("create table {0}(图层名称 varchar2(100),URL varchar2(100),检查结果 varchar2(100),错误描述 varchar2(100))", m_strTblName);
            }
            if (strDbType == "ACCESS" || strDbType == "SQL SERVER")
            {
              strSql = string.Format("create table {0}(图层名称 varchar(100),URL varchar(100),检查结果 varchar(100),错误描述 varchar(100))", m_strTblName);
            }
            OleDbCommand oledbCom = oledbConn.CreateCommand();
            oledbCom.CommandText = strSql;
            try
            {
                // A failed CREATE, for example because the table already exists, is only logged
                // and is not thrown to the caller.
                oledbCom.ExecuteNonQuery();
                DebugTool.yDebugStr("表创建结束");
            }
            catch (System.Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }
        }

        //检查数据库 
        private void CreateTblCheckFld()
        {
            // The message does not end the method, so the probe below still runs.
            if(!_bChkConOpen)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("数据库连接打开失败");
            }
            string strSql = "";
            //检查该表格是否已经存在
            strSql = string.Format("select * from {0}", m_strTblName);
            OleDbCommand oledbCom = oledbConn.CreateCommand();
            oledbCom.CommandText = strSql;
            try
            {
                // Used only as an existence probe: if the SELECT throws, the table is taken to be
                // missing and gets created.
                oledbCom.ExecuteNonQuery();
            }
            catch(Exception ee)
            {
                DebugTool.yDebugStr("没有该表表创建开始");
                DebugTool.yDebugStr(ee.Message);
                CreateTblAndAddFld();
            }
        }

        //检查字段
        public void ChkFld()
        {
            if (!_bChkConOpen) return;
            //
            LErrCount = 0;
            string strLyrName = "";
            string strUrl="";
            string strRes = "";
            int Lcount = 0;
            bool b = false;
            string strErrMsg = "";
            Lcount = _lstChkUnit.Count;//变更字段检查列表中的图层数据
            for (int i=0;i<Lcount;i++)
            {
                IVectorCls pIVectorCls = _lstChkUnit[i].IVectorCls;
                strLyrName = _lstChkUnit[i].StrLyrName;
                strUrl= _lstChkUnit[i].StrURL;
                b = IsExistRecord(_lstChkUnit[i]);
                if (b)
                {
                    // IsMdbLyr tells AddMdbFldValue to update the existing row instead of
                    // inserting a new one.
                    _lstChkUnit[i].IsMdbLyr = true;
                    strRes = GetChkResValue(strLyrName,strUrl);
                    if (string.Compare(strRes,"正确",true)==0)
                    {
                        continue;
                    }
                    else
                    {
                        strErrMsg = IsChkRes(_lstChkUnit[i]);
                        _lstChkUnit[i].shFirst = 1;
                        if (_lstChkUnit[i].strRes == "正确")
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    _lstChkUnit[i].IsMdbLyr = false;
                    strErrMsg = IsChkRes(_lstChkUnit[i]);
                    if(_lstChkUnit[i].strRes == "错误")
                    {
                        _lstChkUnit[i].shFirst = 1;
                        AddMdbFldValue(_lstChkUnit[i]);
                    }
                }
            }
        }

        //检查图层字段，返回错误信息
        private string IsChkRes(ChkAlterFldUnit unit)
        {
            IVectorCls pIVectorCls = unit.IVectorCls;
            string strErr1 = "";
            string strErr2 = "";
            string strErr3 = "";
            string strErrMsg = "";
            if (BaseFldOper.bridadorGetFieldNo(pIVectorCls, "FROM_STATEID", false) < 0)
            {
                unit.ShFromErrType = 1;
                strErr1 = string.Format("{0}字段缺失;", "FROM_STATEID");
            }
            else
            {
                QueryDef queryDef = new QueryDef();
                // FROM_STATEID is valid from 0 to 99999999. For example, 0 passes, while -1,
                // 100000000 and NULL are counted as errors.
                queryDef.Filter = string.Format("{0}<0 OR {0}>=100000000 OR {0} IS NULL", "FROM_STATEID");
                RecordSet pRecordSet = pIVectorCls.Select(queryDef);
                if(null!=pRecordSet)
                {
                    if (pRecordSet.Count > 0)
                    {
                        unit.ShFromErrType = 2;
                        strErr1 = string.Format("{0}字段值域有误;", "FROM_STATEID");
                    }
                }
            }

            if (BaseFldOper.bridadorGetFieldNo(pIVectorCls, "TO_STATEID", false) < 0)
            {
                strErr2 = string.Format("{0}字段缺失;", "TO_STATEID");
                unit.ShToErrType = 1;
            }
            else
            {
                QueryDef queryDef = new QueryDef();
                // The range for TO_STATEID is shifted by one against FROM_STATEID and runs from 1
                // to 100000000. For example, 100000000 passes and 0 fails. UpdateAttFld repeats
                // both filters, so they must change together.
                queryDef.Filter = string.Format("{0}<=0 OR {0}>100000000 OR {0} IS NULL", "TO_STATEID");
                RecordSet pRecordSet = pIVectorCls.Select(queryDef);
                if(null!=pRecordSet)
                {
                    if(pRecordSet.Count>0)
                    {
                        strErr2 = string.Format("{0}字段值不在值域范围之内;", "TO_STATEID");
                        unit.ShToErrType = 2;
                    }
                }
            }
            // strErr3 is never assigned, so only the two field checks can produce an error.
            if ((!string.IsNullOrEmpty(strErr1))||(!string.IsNullOrEmpty(strErr2))||(!string.IsNullOrEmpty(strErr3)))
            {
                strErrMsg = strErr1 + strErr2 + strErr3;
                LErrCount++;
                unit.strRes = "错误";
                unit.StrErrDes = strErrMsg;
            }
            else
            {
                unit.strRes = "正确";
                unit.StrErrDes = "";
                unit.ShFromErrType = 0;//错误信息类型
                unit.ShToErrType = 0;
                AddMdbFldValue(unit);
            }

            return unit.StrErrDes;
        }

        /// <summary>
        /// OLE DB parameters are positional, so callers must add values in the same order as the ?
        /// placeholders. A null value is sent as an empty string.
        /// </summary>
        private static void AddParam(OleDbCommand oledbCom, string strValue)
        {
            oledbCom.Parameters.AddWithValue("?", (object)strValue ?? "");
        }
        
        /// <summary>
        /// Returns true when ChkTable has at least one row for this layer name and URL.
        /// </summary>
        private bool IsExistRecord(ChkAlterFldUnit chkUnit)
        {
            string strSql = "";
            string strLyrName = chkUnit.StrLyrName;
            string strUrl = chkUnit.StrURL;
            strSql = string.Format("select * from {0} where 图层名称=? and URL=?", m_strTblName);
            //检索数据库存在不存在图层url
            OleDbCommand oledbCom = oledbConn.CreateCommand();
            oledbCom.CommandText = strSql;
            AddParam(oledbCom, strLyrName);
            AddParam(oledbCom, strUrl);
            OleDbDataReader oledbReader = oledbCom.ExecuteReader();


            if (oledbReader.HasRows)
            {
                oledbReader.Close();

                return true;
            }
            else
            {
                oledbReader.Close();
                return false;
            }
        }

        /// <summary>
        /// Returns the 检查结果 of the last matching row read, an empty string when no row matches, and
        /// null without a query when the connection is not open.
        /// </summary>
        private string GetChkResValue(string strLyrName, string strUrl)
        {
            if (!_bChkConOpen)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("数据库连接打开失败");
                return null;
            }
            string strRes = "";
            string strSql = "";
            strSql = string.Format("select 检查结果 from {0} where 图层名称=? and URL=?", m_strTblName);
            OleDbCommand oledbCom = oledbConn.CreateCommand();
            oledbCom.CommandText = strSql;
            AddParam(oledbCom, strLyrName);
            AddParam(oledbCom, strUrl);
            OleDbDataReader oledbReader = oledbCom.ExecuteReader();
            while (oledbReader.Read())
            {
                strRes = (string)oledbReader.GetValue(0);
            }
            oledbReader.Close();
            return strRes;
        }

        /// <summary>
        /// Updates the stored row only when the unit passed and IsMdbLyr says a row already exists;
        /// every other case inserts a new row. The two statements list their columns in different
        /// orders, so each one binds its parameters in its own order.
        /// </summary>
        public void AddMdbFldValue(ChkAlterFldUnit chkFld)
        {
            if (!_bChkConOpen) return;
            string strRes = chkFld.strRes;
            string stErrMsg = chkFld.StrErrDes;
            string strLyrName = chkFld.StrLyrName;
            string strUrl = chkFld.StrURL;
            bool bIsMdbLyr=chkFld.IsMdbLyr;
            string strSql = "";
            bool bUpdate = strRes == "正确" & bIsMdbLyr;
            if (bUpdate)
            {
                strSql =string.Format("update {0} set 检查结果=?,错误描述=? where 图层名称=? and URL=?",m_strTblName);
            }
            else
            strSql = string.Format("insert into {0}(图层名称,URL,检查结果,错误描述) values (?,?,?,?)",m_strTblName);
            OleDbCommand oledbCom = oledbConn.CreateCommand();
            oledbCom.CommandText = strSql;
            if (bUpdate)
            {
                AddParam(oledbCom, strRes);
                AddParam(oledbCom, stErrMsg);
                AddParam(oledbCom, strLyrName);
                AddParam(oledbCom, strUrl);
            }
            else
            {
                AddParam(oledbCom, strLyrName);
                AddParam(oledbCom, strUrl);
                AddParam(oledbCom, strRes);
                AddParam(oledbCom, stErrMsg);
            }
            oledbCom.ExecuteNonQuery();
        }

        /// <summary>
        /// For each unit in error, a missing field (type 1) sends the class to
        /// AlterCommonOper.ModifyFromAndToFld, and an out-of-range field (type 2) has its bad
        /// values rewritten by UpdateAttFld. The result is always true. ChkFld has to run
        /// afterwards to refresh strRes and the stored results.
        /// </summary>
        public bool SetFldValue()
        {
            int Lcount = 0;
            Lcount = _lstChkUnit.Count;
            string strRes = "";
            string strID = "";
            for(int i=0;i<Lcount;i++)
            {
                strRes = _lstChkUnit[i].strRes;
                if(strRes=="错误")
                {
                    if (_lstChkUnit[i].ShFromErrType == 1 || _lstChkUnit[i].ShToErrType == 1)
                    {
                        AlterCommonOper.ModifyFromAndToFld(_lstChkUnit[i].IVectorCls);
                    }
                    if (_lstChkUnit[i].ShFromErrType==2)
                    {
                        strID = "From";
                        UpdateAttFld(_lstChkUnit[i], strID);
                    }
                    if (_lstChkUnit[i].ShToErrType==2)
                    {
                        strID = "To";
                        UpdateAttFld(_lstChkUnit[i], strID);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Selects records with the same range filters as IsChkRes and sets each one to a boundary
        /// value that passes them: FROM_STATEID to 0 and TO_STATEID to 100000000.
        /// </summary>
        private void UpdateAttFld(ChkAlterFldUnit fldUnit,string strFromOrTo)
        {
            QueryDef queryDef = new QueryDef();
            if (strFromOrTo=="From")
            {
                queryDef.Filter = string.Format("{0}<0 OR {0}>=100000000 OR {0} IS NULL", "FROM_STATEID");
            }
            if (strFromOrTo=="To")
            {
                queryDef.Filter = string.Format("{0}<=0 OR {0}>100000000 OR {0} IS NULL", "TO_STATEID");
            }
            RecordSet pRecordSet = fldUnit.IVectorCls.Select(queryDef);
            if(pRecordSet.Count>0)
            {
                pRecordSet.MoveFirst();
                // The walk stops once Att returns null after MoveNext passes the last record.
                while (null!=pRecordSet.Att)
                {
                    long lID = pRecordSet.CurrentID;
                    Record record = pRecordSet.Att;
                    if (strFromOrTo == "From")
                    {
                        record.set_FldVal("FROM_STATEID", 0);
                    }
                    if(strFromOrTo=="To")
                    {
                        record.set_FldVal("TO_STATEID", 100000000);
                    }
                    // Writes back the modified attribute record under the record's own ID.
                    fldUnit.IVectorCls.UpdateAtt(lID, record);

                    pRecordSet.MoveNext();
                }
            }
        }

        /// <summary>
        /// Collects the ChkTable rows of every unit whose shFirst is set and returns null when the
        /// connection is not open. The column names are copied from the reader the first time only,
        /// and each row is copied field by field.
        /// </summary>
        public DataTable GetDataTable()
        {
            if (!_bChkConOpen)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("数据库连接打开失败");
                return null;
            }
            int Lcount = 0;
            Lcount = _lstChkUnit.Count;
            string strLyName = "";
            string strSql = "";
            string strUrl = "";
            string strRes = "";
            DataTable dtbl = new DataTable();
            OleDbCommand oledbCom = oledbConn.CreateCommand();
            for (int i=0;i<Lcount;i++)
            {
                // Units never marked by ChkFld, such as ones whose stored result was already 正确,
                // are left out of the grid.
                if (_lstChkUnit[i].shFirst == 0) continue;
                strLyName = _lstChkUnit[i].StrLyrName;
                strUrl = _lstChkUnit[i].StrURL;
                strRes = _lstChkUnit[i].strRes;
                strSql = string.Format("select * from {0} where 图层名称=? and URL=?", m_strTblName);
                //检索数据库存在不存在图层url
                oledbCom.CommandText = strSql;
                // The command object is reused in every loop pass, so the previous layer and URL
                // values are cleared before the new ones are bound.
                oledbCom.Parameters.Clear();
                AddParam(oledbCom, strLyName);
                AddParam(oledbCom, strUrl);
                OleDbDataReader oledbReader = oledbCom.ExecuteReader();
                int FieldCount = oledbReader.FieldCount;//获得字段数
                if (!dtbl.Columns.Contains("图层名称"))
                {
                    // Four columns are taken because CreateTblAndAddFld creates ChkTable with
                    // exactly these four columns.
                    for (int j = 0; j < 4; j++)
                    {
                        DataColumn dc = new DataColumn();
                        string strField = oledbReader.GetName(j);//返回列的名称,变量j：序数
                        dc.ColumnName = strField;
                        dtbl.Columns.Add(dc);
                    }
                }
                #region 读取表
                while (oledbReader.Read())
                {
                    DataRow dr = dtbl.NewRow();
                    for (int k = 0; k < FieldCount; k++)
                    {
                        dr[k] = oledbReader.GetValue(k);//设置k行的值
                    }
                    dtbl.Rows.Add(dr);
                }
                #endregion
                oledbReader.Close();
            }
            return dtbl;
        }
    }
}
