/*
 * Checks the attributes of map layers named in a check configuration and records each flagged
 * feature as an error row. CheckPropertyConsistance reads the check items and skips those switched
 * off. It resolves each named layer to a simple feature class and passes it to
 * AttAlterController.CheckSingleLayer. Each returned object ID and message becomes an insert
 * statement queued in the base class's list, and the queue is written to the result table in one
 * call after every item is handled.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseGisOper;
    using Bridador.BaseOper;
    using Bridador.DataCheck;
    using MapGIS.GeoMap;
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Windows.Forms;
    using System.Xml;

    public class CheckProperty : BaseCheckData
    {
        public CheckProperty(string lpstrConnection, string lpstrFileLog, string lpstrCheckCode, string strErrLevel) : base(lpstrConnection, lpstrFileLog, lpstrCheckCode, strErrLevel)
        {
        }

        /// <summary>
        /// Nothing is checked or written when the map is null or the configuration yields no check
        /// items.
        /// </summary>
        public void CheckPropertyConsistance(Map map, string strCfgPath, string strCheckName)
        {
            if (map != null)
            {
                XmlNodeList checkNodeList = base.GetCheckNodeList(strCfgPath);
                if (checkNodeList != null)
                {
                    int num = 0;
                    foreach (XmlNode node in checkNodeList)
                    {
                        string str2;
                        string str3;
                        MapGIS.GeoDataBase.SFeatureCls result;
                        Dictionary<long, string> dictionary;
                        // The counter rises for every item, skipped ones included, so the number
                        // in log messages matches the item's position in the configuration: the
                        // third node is reported as item 3 even if the first two are switched off.
                        int num2 = num;
                        num = num2 + 1;
                        str2 = node.Attributes["tcheck"].Value;
                        // Only the exact string "False" switches an item off; "false" or any other
                        // value still runs it.
                        if (str2.CompareTo("False") == 0)
                        {
                        }
                        else
                        {
                            str3 = node.Attributes["tname"].Value;
                            if (string.IsNullOrEmpty(str3))
                            {
                                DebugTool.yDebugStrTime(string.Format("【{0}】中第【{1}】条检查项因未设置检查图层名称，检查失败!", strCheckName, num));
                            }
                            else
                            {
                                // A layer that is missing or is not a simple feature class gives
                                // null here, and the item is logged as failed.
                                result = BaseMapOper.bridadorMapGetLayerData(map, str3, true) as MapGIS.GeoDataBase.SFeatureCls;
                                if (result == null)
                                {
                                    DebugTool.yDebugStrTime(string.Format("【{0}】中第【{1}】条检查项因未获取到简单要素类，检查失败!", strCheckName, num));
                                }
                                else
                                {
                                    dictionary = AttAlterController.CheckSingleLayer(result, "地类图斑", null, "");
                                    if (dictionary == null)
                                    {
                                        // A null result skips only this item; the remaining
                                        // items are still checked and queued rows are written.
                                        continue;
                                    }
                                    foreach (long num3 in dictionary.Keys)
                                    {
                                        Dictionary<string, object> inserttDic = new Dictionary<string, object>();
                                        inserttDic.Add("checkfun", strCheckName);
                                        inserttDic.Add("checkcode", this._strCheckCode);
                                        inserttDic.Add("tname", str3);
                                        inserttDic.Add("tdemo", dictionary[num3]);
                                        // Every row from this check gets error level 1.
                                        inserttDic.Add("errlevel", 1);
                                        inserttDic.Add("oid", num3);
                                        // The statement is only queued here; nothing reaches the
                                        // database until the insert after the loop.
                                        this._lstErrorRcdSQL.Add(base.GetInsertSQL("数据检查结果", inserttDic));
                                    }
                                }
                            }
                        }
                    }
                    base.InsertErrorRecord(this._oleConnErrMDB, "数据检查结果", null);
                }
            }
        }
    }
}
