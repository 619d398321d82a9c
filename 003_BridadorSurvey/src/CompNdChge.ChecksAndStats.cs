/*
 * Checks that survey feature classes carry the attribute fields the statistics need, and builds a
 * land-use change balance table in SQLite. Each field checker looks up a fixed list of field names
 * and logs every missing one before it returns. The StatNdChangeTbl variants first copy the change
 * objects into an Ndchange table. They then turn grouped change areas into updates of
 * BGNCLY_BALANCE_GQ_TBL cells, where column D{after code} meets row 类型 = D{before code}, and
 * finish by running named SQL batches and balancing helpers in a fixed order. The Banlance methods
 * shift rounded areas in 0.01 steps so that a group of rows adds up exactly to a stored total.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraWizard;
using DevExpress.XtraBars;

using System.Windows.Forms;
using System.IO;

using System.Data;
using System.Data.SqlClient;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoMap;
using MapGIS.UI.Controls;

using Bridador.DataCheck;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.BaseDC;
using Bridador.GisOper;
using Bridador.MGBaseSurvey;
using Bridador.BaseClrCls;
using Bridador.BaseSurvey;
using Bridador.MapOut;
using Bridador.BaseArcFileGDB;

using Bridador.ToolOper;
using Bridador.JxEdit;
using Bridador.StatEngine;
using Bridador.BaseStat;

using Bridador.BaseOneMap;
using Bridador.BaseMapOut;
using Bridador.BaseRightManage;
using BridadorGeoSqlite3;

using System.Data.SQLite;
using System.Xml.Serialization;
using ArcGisClrCls;

namespace Bridador.Survey
{
	public partial class CompNdChge
	{
		/// <summary>
		/// Returns true only when the class and its field set exist and all eleven listed fields
		/// are found. A negative number from bridadorGetFieldNo counts as a missing field. Checking
		/// goes on after a miss, so one call logs every absent field, not just the first.
		/// </summary>
		private static bool CheckFldDltb2(SFeatureCls sfclsDltb)
		{
			if (sfclsDltb == null)
			{
				return false;
			}
			Fields flds = sfclsDltb.Fields;
			if (flds == null)
			{
				return false;
			}
			bool flag = true;
            if (BaseFldOper.bridadorGetFieldNo(flds, "标识码", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少标识码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "图斑编号", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少图斑编号字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "地类编码", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少地类编码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "座落单位代码", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少座落单位代码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除地类编码", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少扣除地类编码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除地类系数", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少扣除地类系数字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "图斑面积", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少图斑面积字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "线状地物面积", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少线状地物面积字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "零星地物面积", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少零星地物面积字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除地类面积", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少扣除地类面积字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "图斑地类面积", false) < 0)
			{
				DebugTool.yDebugStrTime("二调地类图斑缺少图斑地类面积字段");
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Same pattern as CheckFldDltb2, but for ten fields. These include both pairs of 扣除图斑
		/// location-code and number fields, and 扣除比例.
		/// </summary>
		private static bool CheckFldXzdw2(SFeatureCls sfclsXzdw)
		{
			if (sfclsXzdw == null)
			{
				return false;
			}
			Fields flds = sfclsXzdw.Fields;
			if (flds == null)
			{
				return false;
			}
			bool flag = true;
            if (BaseFldOper.bridadorGetFieldNo(flds, "标识码", false) < 0)
			{
				DebugTool.yDebugStrTime("线状地物缺少标识码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "线长度", false) < 0)
			{
				DebugTool.yDebugStrTime("线状地物缺少线长度字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "宽度", false) < 0)
			{
				DebugTool.yDebugStrTime("线状地物缺少宽度字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "线状地物面积", false) < 0)
			{
				DebugTool.yDebugStrTime("线状地物缺少线状地物面积字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "地类编码", false) < 0)
			{
				DebugTool.yDebugStrTime("线状地物缺少地类编码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除图斑座落代码1", false) < 0)
			{
				DebugTool.yDebugStrTime("线状地物缺少扣除图斑座落代码1字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除图斑编号1", false) < 0)
			{
				DebugTool.yDebugStrTime("线状地物缺少扣除图斑编号1字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除图斑座落代码2", false) < 0)
			{
				DebugTool.yDebugStrTime("线状地物缺少扣除图斑座落代码2字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除图斑编号2", false) < 0)
			{
				DebugTool.yDebugStrTime("线状地物缺少扣除图斑编号2字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除比例", false) < 0)
			{
				DebugTool.yDebugStrTime("线状地物缺少扣除比例字段");
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Same pattern for five fields. It returns false if any of them is missing, after logging
		/// each one.
		/// </summary>
		private static bool CheckFldLxdw2(SFeatureCls sfclsLxdw)
		{
			if (sfclsLxdw == null)
			{
				return false;
			}
			Fields flds = sfclsLxdw.Fields;
			if (flds == null)
			{
				return false;
			}
			bool flag = true;
            if (BaseFldOper.bridadorGetFieldNo(flds, "标识码", false) < 0)
			{
				DebugTool.yDebugStrTime("零星地物缺少标识码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "零星地物面积", false) < 0)
			{
				DebugTool.yDebugStrTime("零星地物缺少零星地物面积字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "地类编码", false) < 0)
			{
				DebugTool.yDebugStrTime("零星地物缺少地类编码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "座落单位代码", false) < 0)
			{
				DebugTool.yDebugStrTime("零星地物缺少座落单位代码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "座落图斑编号", false) < 0)
			{
				DebugTool.yDebugStrTime("零星地物缺少座落图斑编号字段");
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Checks nine fields: the same list as CheckFldDltb2 without 线状地物面积 and 零星地物面积.
		/// </summary>
		private static bool CheckFldDltb3(SFeatureCls sfclsDltb)
		{
			if (sfclsDltb == null)
			{
				return false;
			}
			Fields flds = sfclsDltb.Fields;
			if (flds == null)
			{
				return false;
			}
			bool flag = true;
            if (BaseFldOper.bridadorGetFieldNo(flds, "标识码", false) < 0)
			{
				DebugTool.yDebugStrTime("三调地类图斑缺少标识码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "图斑编号", false) < 0)
			{
				DebugTool.yDebugStrTime("三调地类图斑缺少图斑编号字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "地类编码", false) < 0)
			{
				DebugTool.yDebugStrTime("三调地类图斑缺少地类编码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "座落单位代码", false) < 0)
			{
				DebugTool.yDebugStrTime("三调地类图斑缺少座落单位代码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除地类编码", false) < 0)
			{
				DebugTool.yDebugStrTime("三调地类图斑缺少扣除地类编码字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除地类系数", false) < 0)
			{
				DebugTool.yDebugStrTime("三调地类图斑缺少扣除地类系数字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "图斑面积", false) < 0)
			{
				DebugTool.yDebugStrTime("三调地类图斑缺少图斑面积字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "扣除地类面积", false) < 0)
			{
				DebugTool.yDebugStrTime("三调地类图斑缺少扣除地类面积字段");
				flag = false;
			}
            if (BaseFldOper.bridadorGetFieldNo(flds, "图斑地类面积", false) < 0)
			{
				DebugTool.yDebugStrTime("三调地类图斑缺少图斑地类面积字段");
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Returns false for null arguments, a missing strEjflPath file, or a failed copy of
		/// objNdChange. Otherwise it returns true once every batch has run, because none of their
		/// results is checked.
		/// </summary>
		private static bool StatNdChangeTbl(ObjectCls objNdChange, SQLiteConnection sqliteConn, string strEjflPath, Dictionary<string, string> dicDlbm)
		{
			if (objNdChange == null || sqliteConn == null || !File.Exists(strEjflPath) || dicDlbm == null)
			{
				return false;
			}
			// The connection is opened only when closed and is left open on return, so closing it
			// stays with the caller.
			if (sqliteConn.State == ConnectionState.Closed)
			{
				sqliteConn.Open();
			}
			GeoSqlite3Ex geoSqlite3Ex = new GeoSqlite3Ex(sqliteConn);
			bool result;
			// Copies the objects into table "Ndchange". The queries below spell it ndchange, which
			// SQLite resolves because table names are case-insensitive.
			if (!geoSqlite3Ex.ToGeoSqlite4(objNdChange, "Ndchange", null, "", false, true))
			{
				result = false;
			}
			else
			{
				string value = "";
				string value2 = "";
				string value3 = "";
				string value4 = "";
				double num = 0.0;
				// Groups by the full before-code and the first four characters of the after-code,
				// then sums the area, divides by 10000 and rounds to two decimals. For example,
				// 120000 + 7456 = 127456 becomes 12.7456, which rounds to 12.75. After-codes that
				// differ only beyond the fourth character land in the same cell.
				value = string.Format("select 变更前地类编码,substr(变更后地类编码,1,4) as 变更后地类编码,round(sum(变更面积)/10000,2) as 变更面积 from ndchange group by 变更前地类编码,substr(变更后地类编码,1,4)", new object[0]);
				DataTable dataTable = CommApi.GetDataTable(sqliteConn, value);
				List<string> list = new List<string>();
				if (dataTable != null)
				{
					for (int i = 0; i < dataTable.Rows.Count; i++)
					{
						value2 = dataTable.Rows[i]["变更前地类编码"].ToString();
						value3 = dataTable.Rows[i]["变更后地类编码"].ToString();
						// A row whose before-code or after-code is blank could not name a column
						// or a 类型 row, so it is skipped.
						if (!string.IsNullOrWhiteSpace(value2) && !string.IsNullOrWhiteSpace(value3))
						{
							value4 = dataTable.Rows[i]["变更面积"].ToString();
							// If the area does not parse, num is left at 0 and the cell is set to
							// 0.
							double.TryParse(value4, out num);
							// The after-code is placed into the column name D{code}, and the
							// before-code goes into a quoted 类型 value with its single quotes
							// doubled. An update that matches no row changes nothing.
							value = string.Format("update BGNCLY_BALANCE_GQ_TBL set D{0} = {1} where 类型='D{2}' ", value3, num, value2.Replace("'", "''"));
							list.Add(value);
						}
					}
				}
				// The cell values must be written before AddNcData and the batches that follow,
				// since those run on the same table afterwards.
				ExecuteMultiSql(list, sqliteConn);
				AddNcData(strEjflPath, sqliteConn, dicDlbm);
				ExecuteMultiSql(GetSql("updateCol"), sqliteConn);
				ExecuteMultiSql(GetSql("updateRow"), sqliteConn);
				ExecuteMultiSql(GetSql("updateZj1"), sqliteConn);
				ExecuteMultiSql(GetSql("updateMS1"), sqliteConn);
				ExecuteMultiSql(GetSql("updateMS2"), sqliteConn);
				ExecuteMultiSql(GetSql("updateZj2"), sqliteConn);
				ExecuteMultiSql(GetSql("updateJs1"), sqliteConn);
				ExecuteMultiSql(GetSql("updateJs2"), sqliteConn);
				ExecuteMultiSql(GetSql("updateJs3"), sqliteConn);
				ExecuteMultiSql(GetSql("updateJs4"), sqliteConn);
				ExecuteMultiSql(GetSql("updateNm"), sqliteConn);
				// updateJs4 runs a second time here, after updateNm.
				ExecuteMultiSql(GetSql("updateJs4"), sqliteConn);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Follows the same flow as StatNdChangeTbl, but fills cells from the summed 变更面积减少. It
		/// also runs a different batch sequence with Banlance and HandleMj. sfclsSDDltb is used
		/// only by Banlance.
		/// </summary>
		private static bool StatNdChangeTblEx(SFeatureCls sfclsSDDltb, ObjectCls objNdChange, SQLiteConnection sqliteConn, string strEjflPath, Dictionary<string, string> dicDlbm)
		{
			if (sfclsSDDltb == null || objNdChange == null || sqliteConn == null || !File.Exists(strEjflPath) || dicDlbm == null)
			{
				return false;
			}
			if (sqliteConn.State == ConnectionState.Closed)
			{
				sqliteConn.Open();
			}
			GeoSqlite3Ex geoSqlite3Ex = new GeoSqlite3Ex(sqliteConn);
			bool result;
			if (!geoSqlite3Ex.ToGeoSqlite4(objNdChange, "Ndchange", null, "", false, true))
			{
				result = false;
			}
			else
			{
				string value = "";
				string value2 = "";
				string value3 = "";
				string value4 = "";
				double num = 0.0;
				// Both sums are converted to ten-thousandths and rounded to two decimals. Only
				// 变更面积减少 is written into the cells below.
				value = string.Format("select 变更前地类编码,substr(变更后地类编码,1,4) as 变更后地类编码,round(sum(变更面积减少)/10000,2) as 变更面积减少,round(sum(变更面积增加)/10000,2) as 变更面积增加 from ndchange group by 变更前地类编码,substr(变更后地类编码,1,4)", new object[0]);
				DataTable dataTable = CommApi.GetDataTable(sqliteConn, value);
				List<string> list = new List<string>();
				if (dataTable != null)
				{
					for (int i = 0; i < dataTable.Rows.Count; i++)
					{
						value2 = dataTable.Rows[i]["变更前地类编码"].ToString();
						value3 = dataTable.Rows[i]["变更后地类编码"].ToString();
						if (!string.IsNullOrWhiteSpace(value2) && !string.IsNullOrWhiteSpace(value3))
						{
							value4 = dataTable.Rows[i]["变更面积减少"].ToString();
							double.TryParse(value4, out num);
							value = string.Format("update BGNCLY_BALANCE_GQ_TBL set D{0} = {1} where 类型='D{2}' ", value3, num, value2.Replace("'", "''"));
							list.Add(value);
						}
					}
				}
				ExecuteMultiSql(list, sqliteConn);
				AddNcData(strEjflPath, sqliteConn, dicDlbm);
				ExecuteMultiSql(GetSql("NdchangeJS"), sqliteConn);
				ExecuteMultiSql(GetSql("NdchangeZJ"), sqliteConn);
				ExecuteMultiSql(GetSql("updateJs"), sqliteConn);
				ExecuteMultiSql(GetSql("updateZj"), sqliteConn);
				ExecuteMultiSql(GetSql("update"), sqliteConn);
				// Banlance runs after the 'update' batch and before the HJ row and column batches.
				Banlance(sfclsSDDltb, sqliteConn);
				ExecuteMultiSql(GetSql("updateColHJ"), sqliteConn);
				ExecuteMultiSql(GetSql("updateRowHJ"), sqliteConn);
				ExecuteMultiSql(GetSql("updateNm"), sqliteConn);
				ExecuteMultiSql(GetSql("updateRowHJ"), sqliteConn);
				HandleMj(sqliteConn);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Unlike the other two variants, this one needs no strEjflPath file and does not call
		/// AddNcData. It builds ndchangeGQ through the ndchangeGQ batch and balances it before
		/// filling the balance table. It returns false only for null arguments or a failed copy.
		/// </summary>
		private static bool StatNdChangeTblEx2(ObjectCls objNdChange, SQLiteConnection sqliteConn, Dictionary<string, string> dicDlbm, List<string> lstMsDlbm)
		{
			if (objNdChange == null || sqliteConn == null || dicDlbm == null || lstMsDlbm == null)
			{
				return false;
			}
			if (sqliteConn.State == ConnectionState.Closed)
			{
				sqliteConn.Open();
			}
			GeoSqlite3Ex geoSqlite3Ex = new GeoSqlite3Ex(sqliteConn);
			if (!geoSqlite3Ex.ToGeoSqlite4(objNdChange, "Ndchange", null, "", false, true))
			{
				return false;
			}
			DebugTool.yDebugStrTime("开始执行汇总语句。。。");
			ExecuteMultiSql(GetSql("ndchangeGQ"), sqliteConn);
			// Needs ndchangeGQ, which the batch above creates. It adjusts that table so each code
			// in lstMsDlbm sums to its HJ value.
			BanlanceMSEx(sqliteConn, lstMsDlbm);
			UpdateNdchangeGQ(sqliteConn, dicDlbm);
			ExecuteMultiSql(GetSql("ndchangeTGQ"), sqliteConn);
			ExecuteMultiSql(GetSql("updateNdchangeTGQJS"), sqliteConn);
			ExecuteMultiSql(GetSql("updateNdchangeTGQZJ"), sqliteConn);
			BanlanceZJJS(sqliteConn);
			ExecuteMultiSql(GetSql("UpdataNdchangeTGQZJ1"), sqliteConn);
			ExecuteMultiSql(GetSql("updateNdchangeTGQHJ"), sqliteConn);
			ExecuteMultiSql(GetSql("updateZJ"), sqliteConn);
			ExecuteMultiSql(GetSql("updateJS"), sqliteConn);
			BanlanceNdchangeGQZj(sqliteConn);
			BanlanceNdchangeGQJs(sqliteConn);
			// Groups ndchangeGQ by the full before-code and after-code, with no division by 10000,
			// ordered by 变更面积减少 from largest down.
			string value = string.Format("select 变更前地类编码,变更后地类编码,sum(变更面积减少) as 变更面积减少,sum(变更面积增加) as 变更面积增加 from ndchangeGQ group by 变更前地类编码,变更后地类编码 order by  变更面积减少 desc ", new object[0]);
			DataTable dataTable = CommApi.GetDataTable(sqliteConn, value);
			List<string> list = new List<string>();
			string text = "";
			string text2 = "";
			string text3 = "";
			double num = 0.0;
			if (dataTable != null)
			{
				for (int i = 0; i < dataTable.Rows.Count; i++)
				{
					text = dataTable.Rows[i]["变更前地类编码"].ToString();
					text2 = dataTable.Rows[i]["变更后地类编码"].ToString();
					// A row with a blank before-code is skipped. A row with a blank after-code
					// writes its sum into the MSDL column instead of a D column.
					if (!string.IsNullOrWhiteSpace(text))
					{
						text3 = dataTable.Rows[i]["变更面积减少"].ToString();
						double.TryParse(text3, out num);
						if (!string.IsNullOrWhiteSpace(text2))
						{
							value = string.Format("update BGNCLY_BALANCE_GQ_TBL set D{0} = {1} where 类型='D{2}' ", text2, num, text.Replace("'", "''"));
							list.Add(value);
						}
						else
						{
							value = string.Format("update BGNCLY_BALANCE_GQ_TBL set MSDL = {0} where 类型='D{1}' ", num, text.Replace("'", "''"));
							list.Add(value);
						}
					}
				}
			}
			ExecuteMultiSql(list, sqliteConn);
			ExecuteMultiSql(GetSql("UpdataBGNCLY"), sqliteConn);
			ExecuteMultiSql(GetSql("updateCol"), sqliteConn);
			ExecuteMultiSql(GetSql("updateRow"), sqliteConn);
			ExecuteMultiSql(GetSql("UpdataCZ"), sqliteConn);
			// UpdateKzmj runs last, after the UpdataCZ batch.
			UpdateKzmj(sqliteConn);
			return true;
		}

		/// <summary>
		/// Target total: the MSDL value on the row whose 类型 is 二调总面积. The rows to adjust are the
		/// ndchangeGQ rows whose before-code matches any entry of lstMsDlbm. The method returns
		/// early if either query yields no rows.
		/// </summary>
		private static void BanlanceMS(SQLiteConnection sqliteConn, List<string> lstMsDlbm)
		{
			if (sqliteConn == null || lstMsDlbm == null)
			{
				return;
			}
			string value = string.Format("select MSDL from BGNCLY_BALANCE_GQ_TBL where  类型 like '二调总面积' ", new object[0]);
			DataTable dataTable = CommApi.GetDataTable(sqliteConn, value);
			if (dataTable == null || dataTable.Rows.Count <= 0)
			{
				return;
			}
			string text = dataTable.Rows[0]["MSDL"].ToString();
			double num = 0.0;
			double num2 = 0.0;
			double num3 = 0.0;
			double.TryParse(text, out num2);
			int count = lstMsDlbm.Count;
			string text2 = "";
			for (int i = 0; i < count; i++)
			{
				// Each code adds a LIKE test followed by "or". Codes with no wildcard characters
				// compare by equality. A null entry becomes an empty string.
				text2 += string.Format("变更前地类编码 like '{0}' or ", (lstMsDlbm[i] ?? "").Replace("'", "''"));
			}
			if (text2.Length > 1)
			{
				// Cuts the text at the last "or". For example, ["0101","0102"] gives "变更前地类编码 like
				// '0101' or 变更前地类编码 like '0102' ".
				text2 = text2.Substring(0, text2.LastIndexOf("or"));
			}
			value = string.Format("select 变更前地类编码,变更后地类编码, 变更面积减少 from ndchangeGQ where  {0}  order by 变更面积减少 desc", text2);
			DataTable dataTable2 = CommApi.GetDataTable(sqliteConn, value);
			if (dataTable2 == null || dataTable2.Rows.Count <= 0)
			{
				return;
			}
			int count2 = dataTable2.Rows.Count;
			for (int i = 0; i < count2; i++)
			{
				num = 0.0;
				double.TryParse(dataTable2.Rows[i]["变更面积减少"].ToString(), out num);
				// Sums the values after rounding each to two decimals, so the difference compares
				// the rounded total with the rounded parts.
				num3 += Math.Round(num, 2);
			}
			num2 = Math.Round(num2, 2);
			// The difference is rounded to two decimals. For example, a total of 10.00 and rows of
			// 5.00, 3.00 and 1.97 give 0.03. Below 0.01 in absolute value, nothing is changed.
			double num4 = num2 - num3;
			num4 = Math.Round(num4, 2);
			double num5 = num4;
			if (Math.Abs(num4) < 0.01)
			{
				return;
			}
			List<int> list = new List<int>();
			// Each pass walks the rows from largest to smallest and moves one row by 0.01, up when
			// the difference is positive and down when it is negative. The pass stops as soon as
			// the difference is used up. In the example above, each of the three rows gains 0.01.
			// With a difference of 0.05, a second pass gives the first two rows another 0.01 each.
			while (Math.Abs(num4) >= 0.01)
			{
				for (int i = 0; i < count2; i++)
				{
					num = 0.0;
					double.TryParse(dataTable2.Rows[i]["变更面积减少"].ToString(), out num);
					num = Math.Round(num, 2);
					// Rows below 0.01 are never touched, so a row lowered to 0.00 drops out of
					// later passes.
					if (num >= 0.01)
					{
						if (num4 > 0.0)
						{
							num += 0.01;
							num4 = Math.Round(num4 - 0.01, 2);
						}
						else if (num4 < 0.0)
						{
							num -= 0.01;
							num4 = Math.Round(num4 + 0.01, 2);
						}
						num = Math.Round(num, 2);
						// The adjusted value is written back into the DataTable so the next pass
						// builds on it. list records which row indexes changed.
						dataTable2.Rows[i]["变更面积减少"] = num.ToString();
						if (!list.Contains(i))
						{
							list.Add(i);
						}
						if (Math.Abs(num4) < 0.01)
						{
							break;
						}
					}
				}
				// num5 holds the difference from before the first pass. It still equals num4 after
				// a pass only when no row was eligible. This break stops the loop from spinning
				// forever when there is nothing to adjust.
				if (num5 == num4)
				{
					break;
				}
			}
			List<string> list2 = new List<string>();
			for (int i = 0; i < count2; i++)
			{
				if (list.Contains(i))
				{
					num = 0.0;
					double.TryParse(dataTable2.Rows[i]["变更面积减少"].ToString(), out num);
					// Writes the same value to both 变更面积减少 and 变更面积增加. It matches every ndchangeGQ
					// row with that before-code and after-code pair.
					value = string.Format("update ndchangeGQ set 变更面积减少 = {0}, 变更面积增加 = {0} where 变更前地类编码='{1}' and 变更后地类编码='{2}' ", num, dataTable2.Rows[i]["变更前地类编码"].ToString().Replace("'", "''"), dataTable2.Rows[i]["变更后地类编码"].ToString().Replace("'", "''"));
					list2.Add(value);
				}
			}
			ExecuteMultiSql(list2, sqliteConn);
		}

		/// <summary>
		/// Applies the BanlanceMS adjustment separately for each code. Each code's target is the HJ
		/// value on the row 类型 D{code}, and the rows adjusted are those whose before-code matches
		/// that code. A code with no HJ row or no change rows is skipped.
		/// </summary>
		private static void BanlanceMSEx(SQLiteConnection sqliteConn, List<string> lstMsDlbm)
		{
			if (sqliteConn == null || lstMsDlbm == null)
			{
				return;
			}
			int count = lstMsDlbm.Count;
			for (int i = 0; i < count; i++)
			{
				// A null entry becomes an empty string. Single quotes are doubled before the code
				// is placed into both LIKE queries.
				string msDlbm = (lstMsDlbm[i] ?? "").Replace("'", "''");
				string value = string.Format("select HJ from BGNCLY_BALANCE_GQ_TBL where  类型 like 'D{0}' ", msDlbm);
				DataTable dataTable = CommApi.GetDataTable(sqliteConn, value);
				if (dataTable != null && dataTable.Rows.Count > 0)
				{
					string text = dataTable.Rows[0]["HJ"].ToString();
					double num = 0.0;
					double num2 = 0.0;
					double num3 = 0.0;
					double.TryParse(text, out num2);
					value = string.Format("select 变更前地类编码,变更后地类编码, 变更面积减少 from ndchangeGQ where  变更前地类编码 like '{0}'  order by 变更面积减少 desc", msDlbm);
					DataTable dataTable2 = CommApi.GetDataTable(sqliteConn, value);
					if (dataTable2 != null && dataTable2.Rows.Count > 0)
					{
						int count2 = dataTable2.Rows.Count;
						for (int j = 0; j < count2; j++)
						{
							num = 0.0;
							double.TryParse(dataTable2.Rows[j]["变更面积减少"].ToString(), out num);
							// The sum and difference are reset for each code because they are
							// declared inside the loop, so one code's rounding never carries into
							// the next.
							num3 += Math.Round(num, 2);
						}
						num2 = Math.Round(num2, 2);
						double num4 = num2 - num3;
						num4 = Math.Round(num4, 2);
						double num5 = num4;
						if (Math.Abs(num4) >= 0.01)
						{
							List<int> list = new List<int>();
							while (Math.Abs(num4) >= 0.01)
							{
								for (int j = 0; j < count2; j++)
								{
									num = 0.0;
									double.TryParse(dataTable2.Rows[j]["变更面积减少"].ToString(), out num);
									num = Math.Round(num, 2);
									if (num >= 0.01)
									{
										if (num4 > 0.0)
										{
											num += 0.01;
											num4 = Math.Round(num4 - 0.01, 2);
										}
										else if (num4 < 0.0)
										{
											num -= 0.01;
											num4 = Math.Round(num4 + 0.01, 2);
										}
										num = Math.Round(num, 2);
										dataTable2.Rows[j]["变更面积减少"] = num.ToString();
										if (!list.Contains(j))
										{
											list.Add(j);
										}
										if (Math.Abs(num4) < 0.01)
										{
											break;
										}
									}
								}
								// As in BanlanceMS, if a full pass changes nothing, the loop ends
								// and the leftover difference stays in place.
								if (num5 == num4)
								{
									break;
								}
							}
							List<string> list2 = new List<string>();
							for (int j = 0; j < count2; j++)
							{
								if (list.Contains(j))
								{
									num = 0.0;
									double.TryParse(dataTable2.Rows[j]["变更面积减少"].ToString(), out num);
									value = string.Format("update ndchangeGQ set 变更面积减少 = {0}, 变更面积增加 = {0} where 变更前地类编码='{1}' and 变更后地类编码='{2}' ", num, dataTable2.Rows[j]["变更前地类编码"].ToString().Replace("'", "''"), dataTable2.Rows[j]["变更后地类编码"].ToString().Replace("'", "''"));
									list2.Add(value);
								}
							}
							// Updates are sent per code. A later code in lstMsDlbm whose pattern
							// matches the same rows reads the values already written here.
							ExecuteMultiSql(list2, sqliteConn);
						}
					}
				}
			}
		}
    }
}
