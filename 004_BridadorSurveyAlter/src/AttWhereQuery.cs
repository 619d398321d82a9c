/*
 * Chooses, for a record given as a field-name-to-value dictionary, the first AttWhere whose
 * condition in name holds. A condition has the form Field, operator, values. The ordering
 * operators and "<>" compare as decimals, with a text check kept for "<>". "=" matches the
 * record's value as text against a comma-separated list of codes.
 */
using Bridador.BaseOper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// where约束查询类
    /// </summary>
    public class AttWhereQuery
    {
        /// <summary>
        /// Two-character operators come first so that "&lt;=" is not taken for "&lt;". The first
        /// operator in this list that occurs anywhere in the name wins.
        /// </summary>
        static List<string> strKeyWordlst = new List<string>() { "<=", ">=", "<>", ">", "<", "=" };

        /// <summary>
        /// 获取满足当前条件的where配置
        /// </summary>
        /// <param name="attWheres"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static AttWhere GetCorrentWhere(List<AttWhere> attWheres, Dictionary<string, object> dic)
        {
            // Null or empty input gives null.
            if (attWheres == null || 0 == attWheres.Count || dic == null || 0 == dic.Count)
            {
                return null;
            }
            AttWhere correntWhere = null;
            foreach (var item in attWheres)
            {
                if (string.IsNullOrWhiteSpace(item.name))
                {
                    continue;
                }
                var name = item.name;
                var strKeyWord = "";
                foreach (var keyWord in strKeyWordlst)
                {
                    if (name.Contains(keyWord))
                    {
                        strKeyWord = keyWord;
                        break;
                    }
                }
                if (string.IsNullOrWhiteSpace(strKeyWord))
                {
                    continue;
                }
                // Every occurrence of the operator becomes '|', and exactly two parts are
                // required. "DLBM=0101" gives ["DLBM", "0101"], while a name that has the operator
                // twice, or contains '|', is skipped.
                var strTemplst = name.Replace(strKeyWord, "|").Split(new char[] { '|' });
                if (strTemplst == null || strTemplst.Length != 2)
                {
                    continue;
                }
                string strKey = strTemplst[0];
                // The field name is not trimmed, so "F = 1" looks up the key "F ".
                if (!dic.ContainsKey(strKey))
                {
                    continue;
                }
                var val = dic[strKey];
                string strVal = strTemplst[1];
                // For ordering operators only the first comma-separated value is used.
                var strCodelst = strVal.Split(new char[] { ',' });

                if (strKeyWord.Contains(">") || strKeyWord.Contains("<"))
                {
                    if (strCodelst != null && strCodelst.Length > 0)
                    {
                        strVal = strCodelst[0];
                    }
                    else
                    {
                        strVal = "";
                    }

                    Decimal dVal = 0;
                    // A failed parse leaves 0, so a non-numeric field value compares as 0. For
                    // example "F>0" with the value "abc" compares 0 > 0 and does not match.
                    bool bValNum = Decimal.TryParse(strVal, out dVal);
                    Decimal dFldVal = 0;
                    bool bFldNum = false;
                    if (val != null)
                    {
                        bFldNum = Decimal.TryParse(val.ToString(), out dFldVal);
                    }

                    // "=" never reaches this switch, since it contains neither '<' nor '>'.
                    switch (strKeyWord)
                    {
                        case ">=":
                            if (dFldVal >= dVal)
                            {
                                correntWhere = item;
                            }
                            break;
                        case "<=":
                            if (dFldVal <= dVal)
                            {
                                correntWhere = item;
                            }
                            break;
                        case "<":
                            if (dFldVal < dVal)
                            {
                                correntWhere = item;
                            }
                            break;
                        case ">":
                            if (dFldVal > dVal)
                            {
                                correntWhere = item;
                            }
                            break;
                        case "<>":
                            if (dFldVal != dVal)
                            {
                                correntWhere = item;
                            }
                            break;
                    }
                    if (correntWhere == null)
                    {
                        // If two values are equal as numbers but not both numeric, for example both
                        // non-numeric and so both 0, "<>" is checked again on their text. "abc"
                        // against "xyz" therefore still counts as different.
                        if (strKeyWord == "<>" && !(bValNum && bFldNum))
                        {
                            if (val == null)
                            {
                                val = "";
                            }
                            if (strVal != val.ToString())
                            {
                                correntWhere = item;
                            }
                        }
                    }

                }
                else
                {
                    // A null field value compares as "", so a condition like "F=" (codes [""])
                    // matches a null or empty value.
                    if (val == null)
                    {
                        val = "";
                    }
                    if (strCodelst != null && strCodelst.Length > 0)
                    {
                        // Exact, case-sensitive text match against any listed code:
                        // "DLBM=0101,0102" matches "0102".
                        if (strCodelst.Contains(val.ToString()))
                        {
                            correntWhere = item;
                            break;
                        }
                    }
                }

                // The first matching item in list order is returned; later items are not checked.
                if (correntWhere != null)
                {
                    break;
                }

            }
            return correntWhere;

        }

    }
}
