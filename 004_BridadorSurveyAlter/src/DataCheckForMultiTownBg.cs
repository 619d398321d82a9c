/*
 * Checks that a database holds required simple feature classes and, optionally, that some of them
 * have features. Each class is opened as "<db URL>/sfcls/<name>". All problems are collected and
 * joined with ";" into strError.
 */
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using System;
using System.Collections.Generic;

namespace Bridador.SurveyAlter
{
	public class DataCheckForMultiTownBg
	{
		public static bool CheckBaseData(DataBase db, List<string> lstMustExist, List<string> lstNotNull, ref string strError)
		{
			bool result;
			// A null database or an empty required list returns false and leaves strError
			// unchanged.
			if (db == null || lstMustExist == null || lstMustExist.Count == 0)
			{
				result = false;
			}
			else
			{
				string uRL = db.URL;
				List<string> list = new List<string>();
				foreach (string text in lstMustExist)
				{
					string text2 = string.Format("{0}/sfcls/{1}", uRL, text);
					SFeatureCls sFeatureCls = CommonOprClass.OpenSfclsByUrl(text2);
					if (sFeatureCls == null)
					{
						list.Add(string.Format("数据库中缺少简单要素类【{0}】", text));
					}
					else if (lstNotNull != null)
					{
						// Only classes that opened are count-checked, and only when they also
						// appear in lstNotNull.
						if (lstNotNull.Contains(text))
						{
							if (sFeatureCls.Count == 0)
							{
								list.Add(string.Format("数据库中简单要素类【{0}】为空", text));
							}
						}
					}
					CommonOprClass.ReleaseSfcls(new SFeatureCls[]
					{
						sFeatureCls
					});
				}
				if (list.Count == 0)
				{
					result = true;
				}
				else
				{
					strError = string.Join(";", list);
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Runs the same checks as CheckBaseData with the same arguments.
		/// </summary>
		public static bool CheckUpdateData(DataBase db, List<string> lstMustExist, List<string> lstNotNull, ref string strError)
		{
			return DataCheckForMultiTownBg.CheckBaseData(db, lstMustExist, lstNotNull, ref strError);
		}
	}
}
