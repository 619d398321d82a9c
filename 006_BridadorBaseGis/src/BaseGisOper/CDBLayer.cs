/*
 * Reads the layer storage table, filters its rows by subject and by column values, and turns each
 * matching row into a GDBP address. GetLayerInfosEx does the filtering through Match and Col.
 * GetURLsByClassifyInfoEx calls it with one value per column and passes each row to
 * GetUrlByDataRow. That method looks up the row's data source in the physical data source table to
 * get the server, service, user and password.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bridador.BaseDC;
using Bridador.BaseOper;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 图层入库表(系统库 BRIDADOR_STORAGEDLYR1)：一行一个入库图层，列有 专题、行政区划代码、年度、比例尺、
    /// 图层简称标注、数据源名、GDB类型、图层全名；数据源名对应物理数据源表中的服务器、服务、用户、密码
    /// </summary>
    public class CDBLayer
    {
        public const string strTable = "BRIDADOR_STORAGEDLYR1";

        /// <summary>
        /// 专题为strSubject、dicInfo中各列的值在所列值中的图层行；值为空或表中没有该列时不作条件
        /// </summary>
        public static DataRow[] GetLayerInfosEx(string strSubject, Dictionary<string, List<string>> dicInfo)
        {
            CBaseOleDb db = new CBaseOleDb(strTable);
            // The whole table is read and the connection closed before filtering, so all filtering
            // is done in memory; a table that did not open gives null and so an empty result.
            DataTable dt = db.m_bTblOpen ? db.GetDataTable(null) : null;
            db.Close();
            if (dt == null)
            {
                return new DataRow[0];
            }
            // A null or empty strSubject puts no condition on 专题, because Match treats a list
            // holding only empty strings as a pass.
            return dt.Rows.Cast<DataRow>().Where(dr => Match(dr, "专题", new List<string>() { strSubject })
                && (dicInfo == null || dicInfo.All(p => Match(dr, p.Key, p.Value)))).ToArray();
        }

        /// <summary>
        /// 按专题与分类信息(列名与值)取图层地址
        /// </summary>
        public static List<string> GetURLsByClassifyInfoEx(string strSubject, Dictionary<string, string> dicInfo)
        {
            Dictionary<string, List<string>> dic = dicInfo == null ? null : dicInfo.ToDictionary(p => p.Key, p => new List<string>() { p.Value });
            return GetLayerInfosEx(strSubject, dic).Select(GetUrlByDataRow).Where(s => !string.IsNullOrEmpty(s)).ToList();
        }

        /// <summary>
        /// 图层行的地址 GDBP://用户:密码@服务器/服务/GDB类型/图层全名；找不到数据源时为null
        /// </summary>
        public static string GetUrlByDataRow(DataRow dr)
        {
            if (dr == null)
            {
                return null;
            }
            string strDs = Col(dr, "数据源名");
            CPhyDS phyds = new CPhyDS();
            // The physical data source table is read in full on every call, and the first row with
            // the same name wins.
            DataRow drDs = phyds.GetDataRow("", false).FirstOrDefault(r => Col(r, "数据源名") == strDs);
            phyds.Close();
            if (drDs == null)
            {
                return null;
            }
            string strSvr = Col(drDs, "服务器");
            string strUser = Col(drDs, "用户");
            if (strUser.Length > 0)
            {
                strSvr = string.Format("{0}:{1}@{2}", strUser, BaseDb.DecodeBase64(Col(drDs, "密码")), strSvr);
            }
            return string.Format("GDBP://{0}/{1}/{2}/{3}", strSvr, Col(drDs, "服务"), Col(dr, "GDB类型"), Col(dr, "图层全名"));
        }

        private static bool Match(DataRow dr, string strCol, List<string> lstVal)
        {
            // A list that mixes empty and non-empty values is still a condition, and a row whose
            // cell is empty then matches through the list's empty entry.
            if (lstVal == null || lstVal.All(string.IsNullOrEmpty) || !dr.Table.Columns.Contains(strCol))
            {
                return true;
            }
            return lstVal.Contains(Col(dr, strCol));
        }

        private static string Col(DataRow dr, string strCol)
        {
            // Every cell is compared as text; DBNull formats as an empty string.
            return dr.Table.Columns.Contains(strCol) ? string.Format("{0}", dr[strCol]) : "";
        }
    }
}
