/*
 * Shared helpers. One rebuilds a dictionary in descending value order, one checks that a layer has
 * a set of fields, and two read a record field as a string that is empty on any failure.
 */
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bridador.Survey
{
    /// <summary>
    /// T1 is the dictionary key type. The value type is chosen per call.
    /// </summary>
    public static class BalanceCommonOper<T1>
    {
        /// <summary>
        /// 对字典value排序，从大到小
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dic"></param>
        public static void SortValue<T>(ref Dictionary<T1, T> dic) where T : IComparable<T>
        {
            if (dic == null)
                return;
            int size = dic.Count;
            if (size <= 0)
                return;
            T1[] keys = new T1[size];
            T[] vals = new T[size];
            dic.Keys.CopyTo(keys, 0);
            dic.Values.CopyTo(vals, 0);
            // Array.Sort reorders the keys together with the values, and the two reversals turn
            // ascending into descending. Example: {a:1, b:3, c:2} is re-added as b, c, a. Ties
            // have no guaranteed order.
            Array.Sort(vals, keys);
            Array.Reverse(vals);
            Array.Reverse(keys);
            dic.Clear();
            for (int i = 0; i < size; ++i)
            {
                dic.Add(keys[i], vals[i]);
            }
        }
    }
    /// <summary>
    /// 公用扩展类
    /// </summary>
    public static class BalanceCommonOper
    {
        /// <summary>
        /// Null or empty input returns false without a message. Otherwise every missing field is
        /// collected, so one message lists all of them.
        /// </summary>
        public static bool CheckFldComplete(SFeatureCls sfcls, string strLyrName, params string[] strFldNames)
        {
            if (sfcls == null || strFldNames == null || strFldNames.Length == 0)
            {
                return false;
            }
            int index = -1;

            System.Text.StringBuilder strbd = new StringBuilder();
            foreach (var fldName in strFldNames)
            {
                index = BaseFldOper.bridadorGetFieldNo(sfcls, fldName, false);
                if (index < 0)
                {
                    strbd.Append(fldName + ";");
                }
            }
            string strResult = strbd.ToString();
            if (string.IsNullOrEmpty(strResult))
            {
                return true;
            }
            // The trailing separator is cut off. Example: missing A and B shows "A;B".
            DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("{0}图层缺少字段:{1}", strLyrName, strResult.Substring(0, strResult.Length - 1)));
            return false;
        }
        /// <summary>
        /// 根据要素获取字段值
        /// </summary>
        /// <param name="rc"></param>
        /// <param name="strFldName"></param>
        /// <returns></returns>
        public static string GetFldValueOfRecord(Record rc, string strFldName)
        {
            if (rc == null || string.IsNullOrEmpty(strFldName))
            {
                return "";
            }
            try
            {
                // Appending "" turns a null value into an empty string, and any exception also
                // yields "".
                return rc.get_FldVal(strFldName) + "";
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Index overload with the same empty-string fallback. Negative indexes are rejected before
        /// the read.
        /// </summary>
        public static string GetFldValueOfRecord(Record rcd, int nFldIndex)
        {
            if (rcd == null || nFldIndex < 0)
            {
                return "";
            }
            try
            {
                return rcd.get_FldVal(nFldIndex) + "";
            }
            catch
            {
                return "";
            }
        }
    }
}
