/*
 * Validates land-parcel attribute values against per-layer rules loaded by AttControlCfgParser,
 * either for one in-memory attribute dictionary or for every feature in a MapGIS simple feature
 * class. A rule set is keyed by one field (strKey); the code value found in that field picks an
 * AttCodeItem. The item's field configs split into mandatory, non-editable,
 * optional-with-value-list and related-field groups, and each group is checked in turn. The
 * instance path builds error and tip lists. The static path collects one message string per
 * feature OID. The static path also writes default values into non-editable fields and stores each
 * visited record back to the feature class, so it changes data as well as reporting on it.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Holds the rules of one layer for repeated single-record checks through CheckAttSingle; the
    /// static CheckSingleLayer loads its own rules on each call and does not use the instance
    /// state.
    /// </summary>
    public class AttAlterController
    {

        /// <summary>
        /// Null when the constructor received a null layer name or the parser returned nothing;
        /// CheckAttSingle then reports every record as failed.
        /// </summary>
        public AttLayer AttLayer
        {
            get { return m_attLayer; }
        }
        //属性值检查的图层名
        private string m_attCheckLyrName = "";
        //控制属性检查的层级
        private AttLayer m_attLayer = null;
        /// <summary>
        /// strAttControlXmlFilePath and strType are passed straight to the parser; a blank or
        /// whitespace type is turned into "" first.
        /// </summary>
        public AttAlterController(string strLyrName, string strAttControlXmlFilePath = "", string strType = "")
        {
            m_attCheckLyrName = strLyrName;
            // With a null name no rules are loaded and m_attLayer stays null, but the constructor
            // still completes.
            if (m_attCheckLyrName != null)
            {
                //获取属性检查的规则（配置文件）
                if (string.IsNullOrWhiteSpace(strType)) strType = "";
                m_attLayer = AttControlCfgParser.GetSingleAttLayer(m_attCheckLyrName, strAttControlXmlFilePath,strType);
            }
            // dicKcdlxs is static and shared by all instances and by CheckSingleLayer, so each
            // construction replaces the dictionary for every user; CheckSingleLayer only loads it
            // when it is still null.
            dicKcdlxs = SurveyDictOper.GetDicXZQ_GDLX_TKXS();
        }

        //对单条地类图斑属性进行检查,返回检查结果
        public Dictionary<ATTCHECKTYPE, List<string>> CheckAttSingle(Dictionary<string, object> dicAtt)
        {
            // Empty input and missing rules both give the same generic Error entry, so a caller
            // cannot tell them apart from the message alone.
            if (dicAtt == null || dicAtt.Count == 0 || m_attLayer == null) return new Dictionary<ATTCHECKTYPE, List<string>>() { { ATTCHECKTYPE.Error, new List<string> { "检查不通过!" } } };
            string strKey = m_attLayer.strKey;
            if (string.IsNullOrWhiteSpace(strKey)) return new Dictionary<ATTCHECKTYPE, List<string>>() { { ATTCHECKTYPE.Error, new List<string> { "检查不通过!" } } };
            //获得当前不同类型的选择条件
            string strKeyVal = "";
            // The key value is compared as a string, so the code list in the config has to hold
            // the exact ToString form of the stored value.
            if (dicAtt.ContainsKey(strKey) && dicAtt[strKey] != null)
            {

                strKeyVal = dicAtt[strKey].ToString();
            }
            else
            {
                return new Dictionary<ATTCHECKTYPE, List<string>>() { { ATTCHECKTYPE.Error, new List<string> { "缺少字段:" + strKey } } };
            }
            //获得匹配的属性规则检查
            AttCodeItem attCodeItem = null;
            try
            {
                // First() throws when no item lists this code, and a throw inside the lambda also
                // lands in the catch below, so both end as a null rule.
                attCodeItem = m_attLayer.attCodeItems.Where(x => x.strValuelst.Contains(strKeyVal)).First();
            }
            catch
            {
                DebugTool.yDebugStr(string.Format("无法找到当前[{0}]为[{1}]的属性检查匹配规则", strKey, strKeyVal));
                // When no rule is found, or the rule has no field configs, the method returns null
                // rather than an empty dictionary; callers must treat null as "no applicable rule"
                // and an empty dictionary as "passed".
                attCodeItem = null;
            }

            //判断是否存在当前字段编码的规则
            if (attCodeItem == null || attCodeItem.fldNameCfgs == null || attCodeItem.fldNameCfgs.Count == 0) return null;

            Dictionary<ATTCHECKTYPE, List<string>> returnDic = new Dictionary<ATTCHECKTYPE, List<string>>();
            List<string> strErrlst = new List<string>();
            List<string> strTiplst = new List<string>();

            //拆分其中判断规则
            List<AttFldNameCfg> noEditfldNameCfg = attCodeItem.fldNameCfgs.Where(x => !x.editable).ToList();
            // The groups can overlap: a field that is both must and non-editable is checked once
            // as mandatory and again against its fixed default below.
            List<AttFldNameCfg> kkfldNameCfg = attCodeItem.fldNameCfgs.Where(x => x.must).ToList();
            // This group only takes optional, editable fields that have an allowed-value list, so
            // a field is never in both this group and the mandatory one.
            List<AttFldNameCfg> haveExtFldNameCfgs = attCodeItem.fldNameCfgs.Where(x => (!x.must && x.editable && (x.strVallst != null && x.strVallst.Count > 0))).ToList();
            // ToList never returns null, so this guard and the matching ones below are always
            // true; the groups run in a fixed order, must, non-editable, optional, related.
            if (kkfldNameCfg != null)
            {
                foreach (AttFldNameCfg fld in kkfldNameCfg)
                {
                    string strName = fld.name;
                    // Fields absent from the dictionary are skipped instead of reported, so a
                    // caller that leaves out a mandatory field passes this check for it.
                    if (string.IsNullOrWhiteSpace(strName) || (!dicAtt.ContainsKey(strName))) continue;
                    if ((this.m_attLayer.strFilterFldlst != null) && (this.m_attLayer.strFilterFldlst.Contains(strName)))
                    {
                        continue;
                    }
                    object val = dicAtt[strName];
                    // Null, empty or whitespace-only counts as missing; the continue stops the
                    // same field from also getting a value-list error.
                    if (val == null || string.IsNullOrWhiteSpace(val.ToString()))
                    {
                        strErrlst.Add(string.Format("变更【地类编码】为{0}后,【{1}】必填", strKeyVal, strName));
                        continue;
                    }
                    //如果是线装地物宽度 不能填写为空和0
                    if (strName == "线状地物宽度")
                    {
                        // For the line-width field a value that does not parse, or one that parses
                        // to zero or less, produces only a Tip, not an Error. For example, "abc"
                        // leaves doulinewid at 0 and "0" parses to 0, and both give a tip.
                        double doulinewid = -1;
                        if (val != null)
                            double.TryParse(val.ToString(), out doulinewid);
                        if ((val == null) || (doulinewid <= 0))
                        {
                            strTiplst.Add(string.Format("变更【地类编码】为{0}后,【{1}】未赋值", strKeyVal, strName));
                        }
                    }
                    else
                    {
                        // An empty or missing allowed list means any non-blank value is accepted.
                        if ((fld.strVallst != null)
                                   && (fld.strVallst.Count > 0)
                                   && (!fld.strVallst.Contains(val.ToString())))
                        {
                            string strAllowed = "";
                            foreach (string strItem in fld.strVallst)
                            {
                                // For a list {"01","","02"} the loop builds ",01,空,02"; the trim
                                // and replace below turn it into "01或空或02", and the message shows
                                // "【01或空或02】".
                                strAllowed = string.Format("{0},{1}", strAllowed, (string.IsNullOrWhiteSpace(strItem) ? "空" : strItem));
                            }
                            strAllowed = strAllowed.Trim(',').Replace(",", "或");
                            strAllowed = string.IsNullOrWhiteSpace(strAllowed) ? "空" : string.Format("【{0}】", strAllowed);
                            strErrlst.Add(string.Format("变更【地类编码】为{2}后,【{0}】必须为{1}", strName, strAllowed, strKeyVal));
                        }
                    }
                }
            }


            //进行属性检查的地类编码属性赋值
            if (noEditfldNameCfg != null)
            {
                // Non-editable fields must hold the configured fixed value, or one value of the
                // field's list when a list is given.
                foreach (AttFldNameCfg fld in noEditfldNameCfg)
                {
                    string strName = fld.name;
                    if (string.IsNullOrWhiteSpace(strName) || (!dicAtt.ContainsKey(strName))) continue;
                    if ((this.m_attLayer.strFilterFldlst != null) && (this.m_attLayer.strFilterFldlst.Contains(strName)))
                    {
                        continue;
                    }
                    List<string> vallst = fld.strVallst;
                    string defval = fld.strDefVal;
                    string val = "";
                    object oobj = dicAtt[strName];
                    if (oobj != null)
                    {
                        // With a default of "0", blank becomes "0" and numeric text is normalised
                        // through double, so "0.00" becomes "0" and "5.0" becomes "5" before the
                        // comparison. Text that does not parse is compared as it is.
                        if (defval == "0")
                        {
                            double odouble = 0;
                            if (string.IsNullOrWhiteSpace(oobj.ToString()))
                            {
                                val = "0";
                            }
                            else if (double.TryParse(oobj.ToString(), out odouble))
                            {
                                val = odouble.ToString();
                            }
                            else
                            {
                                val = oobj.ToString();
                            }
                        }
                        else
                        {
                            val = oobj.ToString();
                        }

                        // This test uses the raw value, so a stored "0" for this field compares as
                        // blank; a null value also leaves val as "".
                        if (strName == "耕地等别")
                        {
                            if (oobj.ToString() == "0") val = "";
                        }
                    }

                    // Without a list the comparison is an exact string match with strDefVal, and a
                    // blank default is shown as "空" in the message.
                    if ((vallst == null) || (vallst.Count == 0))
                    {
                        if (defval != val)
                        {
                            strErrlst.Add(string.Format("变更【地类编码】为{0}后,【{1}】必须为{2}", strKeyVal, strName, (string.IsNullOrWhiteSpace(defval) ? "空" : defval)));
                        }
                    }
                    else
                    {
                        // In this branch list items are joined as they are, so blank items are not
                        // rendered as "空" as they are in the other groups.
                        if (!vallst.Contains(val))
                        {
                            string strAllowed = "";
                            foreach (string strItem in vallst)
                            {
                                strAllowed = string.Format("{0},{1}", strAllowed, strItem);
                            }
                            strAllowed = strAllowed.Trim(',').Replace(",", "或");
                            strAllowed = string.IsNullOrWhiteSpace(strAllowed) ? "空" : string.Format("【{0}】", strAllowed);
                            strErrlst.Add(string.Format("变更【地类编码】为{0}后,【{1}】必须为{2}", strKeyVal, strName, strAllowed));
                        }
                    }
                }
            }

            if (haveExtFldNameCfgs != null)
            {
                // Optional fields are only checked when they hold a value; blank is always
                // accepted.
                foreach (AttFldNameCfg fld in haveExtFldNameCfgs)
                {
                    string strName = fld.name;
                    if (string.IsNullOrWhiteSpace(strName) || (!dicAtt.ContainsKey(strName))) continue;
                    if ((this.m_attLayer.strFilterFldlst != null) && (this.m_attLayer.strFilterFldlst.Contains(strName)))
                    {
                        continue;
                    }
                    string val = "";
                    object oobj = dicAtt[strName];
                    if (oobj != null)
                    {
                        val = oobj.ToString();
                        if (strName == "耕地等别")
                        {
                            if (oobj.ToString() == "0") val = "";
                        }
                    }
                    // Because of the rewrite above, "0" in 耕地等别 counts as blank here and is never
                    // checked against the list.
                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        //如果是线装地物宽度 不能填写为空和0
                        if (strName == "线状地物宽度")
                        {
                            double doulinewid = -1;
                            // Unlike the mandatory case, a parseable width of zero or less raises
                            // nothing here; only text that does not parse is an error.
                            if (!double.TryParse(val, out doulinewid))
                            {
                                strErrlst.Add(string.Format("【{0}】值填写错误", strName));
                            }
                        }
                        else
                        {
                            // The comparison uses the raw value, and the message has no 地类编码
                            // prefix, unlike the mandatory and non-editable groups.
                            if ((fld.strVallst != null)
                                   && (fld.strVallst.Count > 0)
                                   && (!fld.strVallst.Contains(oobj.ToString())))
                            {
                                string strAllowed = "";
                                foreach (string strItem in fld.strVallst)
                                {
                                    strAllowed = string.Format("{0},{1}", strAllowed, (string.IsNullOrWhiteSpace(strItem) ? "空" : strItem));
                                }
                                strAllowed = strAllowed.Trim(',').Replace(",", "或");
                                strAllowed = string.IsNullOrWhiteSpace(strAllowed) ? "空" : string.Format("【{0}】", strAllowed);
                                strErrlst.Add(string.Format("【{0}】必须为{1}", strName, strAllowed));
                            }
                        }
                    }
                }
            }

            //根据字段的其它依赖字段 进行属性检查
            List<AttFldNameCfg> hasRelateFlds = attCodeItem.fldNameCfgs.Where(x => (x.strRelateFlds != null && x.strRelateFlds.Count > 0)).ToList();
            // Fields with related fields are checked by conditions that depend on the values of
            // those other fields; the field's own group checks above have already run.
            if (hasRelateFlds != null && hasRelateFlds.Count > 0)
            {
                foreach (AttFldNameCfg fld in hasRelateFlds)
                {
                    string strName = fld.name;
                    if (string.IsNullOrWhiteSpace(strName) || (!dicAtt.ContainsKey(strName))) continue;
                    if ((this.m_attLayer.strFilterFldlst != null) && (this.m_attLayer.strFilterFldlst.Contains(strName)))
                    {
                        continue;
                    }
                    object oobj = dicAtt[strName];
                    List<string> strFlds = fld.strRelateFlds;
                    if (strFlds == null || strFlds.Count == 0) continue;
                    // Maps each related field name to its string value, with "" for a field that
                    // is absent or null. This map is what AttWhereQuery matches against
                    // fld.wheres.
                    Dictionary<string, Object> fldsVals = new Dictionary<string, object>();
                    foreach (string strFld in strFlds)
                    {
                        string strVal = "";
                        // Removing before adding keeps a duplicated related-field name from making
                        // Add throw; the value stored is the same either way.
                        if (fldsVals.ContainsKey(strFld))
                        {
                            fldsVals.Remove(strFld);
                        }
                        if ((!dicAtt.ContainsKey(strFld)) || (dicAtt[strFld] == null))
                        {
                            strVal = "";
                        }
                        else
                        {
                            strVal = dicAtt[strFld].ToString();
                        }
                        fldsVals.Add(strFld, strVal);
                    }
                    // When no condition matches (null), the field is not checked at all for this
                    // record.
                    AttWhere atwhere = AttWhereQuery.GetCorrentWhere(fld.wheres, fldsVals);
                    if (atwhere != null)
                    {
                        string strCase = "";
                        string strCaseBjHou = "";
                        // For related values {坡度级别:"2", 耕地类型:""} the loop gives
                        // ",【坡度级别】为2,【耕地类型】为空", and after the trim and wrap strCase reads
                        // "当【坡度级别】为2,【耕地类型】为空时".
                        if ((fldsVals != null) && (fldsVals.Count > 0))
                        {
                            foreach (string ss in fldsVals.Keys)
                            {
                                string val = "";
                                if ((fldsVals[ss] == null) || string.IsNullOrWhiteSpace(fldsVals[ss].ToString()))
                                {
                                    val = "";
                                }
                                else
                                {
                                    val = fldsVals[ss].ToString();
                                }
                                if (string.IsNullOrWhiteSpace(val)) val = "空";
                                strCaseBjHou = string.Format("{0}-{1}", strCaseBjHou, val);
                                strCase = string.Format("{0},【{1}】为{2}", strCase, ss, val);
                            }
                        }
                        strCase = strCase.Trim(',');
                        if (!string.IsNullOrWhiteSpace(strCase))
                        {
                            strCase = string.Format("当{0}时", strCase);
                        }
                        // The coefficient is range-checked against [0,1), whether or not a
                        // coefficient dictionary is loaded. A value that does not parse is taken
                        // as 0 and passes.
                        if (strName == "扣除地类系数")
                        {
                            strCaseBjHou = strCaseBjHou.Trim('-');
                            float xs = 0;
                            if (oobj != null)
                                float.TryParse(oobj.ToString(), out xs);

                            if (xs < 0f || xs >= 1f)
                            {
                                strErrlst.Add(string.Format("当前{0}为{1},不在范围[0,1)内", "扣除地类系数", xs));
                            }

                        }
                        else if (strName == "扣除地类编码")
                        {
                            // The code check only runs when 扣除地类系数 is itself one of the related
                            // fields. A coefficient that is missing, blank, unparseable or
                            // negative skips the check, because "" fails TryParse.
                            if (fldsVals != null && fldsVals.ContainsKey("扣除地类系数"))
                            {
                                float zhixs = 0f;
                                object xsObj = fldsVals["扣除地类系数"];
                                // A coefficient of exactly 0 requires the deduction code to be
                                // blank, and any positive coefficient requires it to be filled;
                                // for example "0.1" with a blank code gives the "不得为空" error.
                                if ((xsObj != null) && (float.TryParse(xsObj.ToString(), out zhixs)) && (zhixs >= 0f))
                                {
                                    if (zhixs == 0f)
                                    {
                                        if ((oobj != null) && (!string.IsNullOrWhiteSpace(oobj.ToString())))
                                        {
                                            strErrlst.Add(string.Format("当前{0}为{1}时,【{2}】必须为空", "扣除地类系数", zhixs, strName));
                                        }
                                    }
                                    else if (zhixs > 0f)
                                    {
                                        if ((oobj == null) || (string.IsNullOrWhiteSpace(oobj.ToString())))
                                        {
                                            strErrlst.Add(string.Format("当前{0}大于0时,【{1}】不得为空", "扣除地类系数", strName));
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // The matched condition's value list gives the allowed values of this
                            // field under the current related-field values.
                            List<string> vallst = atwhere.strValuelst;
                            string strAllowed = "";
                            // An empty list means this field must be blank under the matched
                            // condition.
                            if (vallst == null || vallst.Count == 0)
                            {
                                strAllowed = "";
                                //判断值是否为空
                                if ((oobj != null) && (!string.IsNullOrWhiteSpace(oobj.ToString())))
                                {
                                    strErrlst.Add(string.Format("变更【地类编码】为{0}后,{2}【{1}】必须为空", strKeyVal, strName, strCase));
                                }
                            }
                            else
                            {
                                // Items are joined as they are, so a list {"1","2"} is shown as
                                // "【1或2】" in the message.
                                foreach (string strItem in vallst)
                                {
                                    strAllowed = string.Format("{0},{1}", strAllowed, strItem);
                                }
                                string val = "";
                                if (oobj != null) val = oobj.ToString();
                                //判断值是否符合要求
                                if (!vallst.Contains(val))
                                {
                                    strAllowed = strAllowed.Trim(',');
                                    strAllowed = strAllowed.Replace(",", "或");
                                    strAllowed = string.IsNullOrWhiteSpace(strAllowed) ? "空" : string.Format("【{0}】", strAllowed);
                                    strErrlst.Add(string.Format("变更【地类编码】为{0}后,{2}【{1}】必须为{3}", strKeyVal, strName, strCase, strAllowed));
                                }
                            }
                        }

                    }
                }
            }


            // Only non-empty lists are added, so a record that passes every check yields an empty
            // dictionary, while Tip entries alone still leave the Error key absent.
            if (strErrlst != null && strErrlst.Count > 0)
            {
                returnDic.Add(ATTCHECKTYPE.Error, strErrlst);
            }
            if (strTiplst != null && strTiplst.Count > 0)
            {
                returnDic.Add(ATTCHECKTYPE.Tip, strTiplst);
            }
            return returnDic;
        }



        /// <summary>
        /// A null field gives false. A field with no extended field info is treated as nullable
        /// (true); otherwise the extended field's IsNull flag decides, and that object is disposed
        /// after it is read.
        /// </summary>
        private static bool CanNullField(MapGIS.GeoObjects.Att.Field field)
        {
            if (field == null)
            {
                return false;
            }
            else
            {
                bool flag = true;
                if (field != null)
                {
                    MapGIS.GeoObjects.Att.ExtField extField = field.GetExtField();
                    if (extField != null)
                    {
                        flag = extField.IsNull;
                        extField.Dispose();
                    }
                }
                return flag;
            }
        }


        /// <summary>
        /// 基于图层名称和 AttControlCfgParser中的GetSingleAttLayer 对图层进行检测判断
        /// </summary>
        /// <param name="sfclsDltb">待检测的地类图斑</param>
        /// <param name="strLyrName">图层名</param>
        /// <param name="oidlst">指定的要素集</param>
        /// <param name="strType">dltb jt</param>
        /// <returns></returns>
        public static Dictionary<long, string> CheckSingleLayer(SFeatureCls sfclsDltb, string strLyrName, List<long> oidlst = null, string strType = "")
        {
            // Returns null when the feature class is empty, the layer name is blank, no rules are
            // configured or no rule lists a code. Otherwise it returns a map from OID to one
            // joined message, which is empty when nothing failed. The rules are read from the
            // parser's default path, because "" is passed for the file path.
            if (sfclsDltb == null || sfclsDltb.Count == 0)
            {
                DebugTool.yDebugStr("检查失败:待检查的简单要素类为空");
                return null;
            }
            if (string.IsNullOrWhiteSpace(strLyrName))
            {
                DebugTool.yDebugStr("检查失败:传入的图层 名称为空");
                return null;
            }
            AttLayer attLayer = AttControlCfgParser.GetSingleAttLayer(strLyrName, "", strType);
            if (attLayer == null || attLayer.attCodeItems == null || attLayer.attCodeItems.Count == 0)
            {
                DebugTool.yDebugStr("检查失败:无法从配置文件中找到当前图层匹配的属性值检查配置,图层名:" + strLyrName);
                return null;
            }
            // Fills the shared dictionary only if no constructor or earlier call has loaded it.
            if (dicKcdlxs == null)
            {
                dicKcdlxs = SurveyDictOper.GetDicXZQ_GDLX_TKXS();
            }
            string strKey = attLayer.strKey;

            Dictionary<long, string> returnDic = new Dictionary<long, string>();
            List<string> keys = new List<string>();
            // Gathers every distinct non-blank code value over all rule items; a feature whose
            // code is not among them is reported below.
            foreach (AttCodeItem attCodeItem in attLayer.attCodeItems)
            {
                if (attCodeItem.strValuelst == null || attCodeItem.strValuelst.Count == 0) continue;
                foreach (string str in attCodeItem.strValuelst)
                {
                    if (!string.IsNullOrWhiteSpace(str) && (!keys.Contains(str))) keys.Add(str);
                }
            }
            // keys is never null here; an empty set means no item lists a code, and the method
            // returns null before touching any feature.
            if (keys == null || keys.Count == 0) return null;

            //从地类图斑中检查地类编码是否有效
            Dictionary<long, string> dicOidDlbms = GetOidDlbm(sfclsDltb, oidlst);
            // GetOidDlbm reads the literal field "地类编码", not strKey, and returns null when that
            // field is absent; in that case the code-validity step is skipped silently.
            if (dicOidDlbms != null && dicOidDlbms.Count > 0)
            {
                foreach (long oid in dicOidDlbms.Keys)
                {
                    string dlbm = dicOidDlbms[oid];
                    // An OID reported here keeps this message only, because later rule errors for
                    // the same OID are dropped by the ContainsKey test at the end of the loop.
                    if (string.IsNullOrWhiteSpace(dlbm) || !keys.Contains(dlbm))
                    {
                        returnDic.Add(oid, string.Format("地类编码{0}有误", string.IsNullOrWhiteSpace(dlbm) ? "" : string.Format("【{0}】", dlbm)));
                    }
                }
            }

            //基于属性检查的配置文档，进行依次属性检查
            foreach (AttCodeItem attCodeItem in attLayer.attCodeItems)
            {
                if (attCodeItem.strValuelst == null || attCodeItem.strValuelst.Count == 0) continue;
                // Selects only the features whose key field equals one of this item's codes, so
                // each feature is visited by the item that lists its code.
                string strQueryFilter = GetQueryFilter(strKey, attCodeItem.strValuelst);
                if (string.IsNullOrWhiteSpace(strQueryFilter)) continue;
                QueryDef queryDef = new QueryDef();
                // The write cursor is needed because the non-editable step below modifies records
                // and stores them back with UpdateAtt.
                queryDef.CursorType = SetCursorType.CursorTypeCursor | SetCursorType.CursorTypeWrite;
                queryDef.Filter = strQueryFilter;
                RecordSet recordSet = sfclsDltb.Select(queryDef);
                // An empty selection still releases the query and the detached record set before
                // moving on to the next item.
                if (recordSet == null || recordSet.Count == 0)
                {
                    queryDef.Dispose();
                    if (recordSet != null)
                    {
                        recordSet.Detach();
                        recordSet.Dispose();
                    }
                    continue;
                }

                // Groups are split per item here in the same way as in CheckAttSingle.
                List<string> returnStr = new List<string>();
                //拆分其中判断规则
                List<AttFldNameCfg> noEditfldNameCfg = attCodeItem.fldNameCfgs.Where(x => !x.editable).ToList();
                List<AttFldNameCfg> kkfldNameCfg = attCodeItem.fldNameCfgs.Where(x => x.must).ToList();
                List<AttFldNameCfg> haveExtFldNameCfgs = attCodeItem.fldNameCfgs.Where(x => (!x.must && x.editable && (x.strVallst != null && x.strVallst.Count > 0))).ToList();
                List<AttFldNameCfg> hasRelateFlds = attCodeItem.fldNameCfgs.Where(x => (x.strRelateFlds != null && x.strRelateFlds.Count > 0)).ToList();


                // Iteration stops on either BOF or EOF, so a record set whose cursor is not at a
                // valid position is not walked.
                for (recordSet.MoveFirst(); !recordSet.IsBOF && !recordSet.IsEOF; recordSet.MoveNext())
                {
                    MapGIS.GeoObjects.Att.Record record = recordSet.Att;
                    if (record == null) continue;
                    // The OID filter is applied after the select, so the whole selection is still
                    // read when only a few OIDs are asked for.
                    if (oidlst != null && oidlst.Count > 0 && !oidlst.Contains(recordSet.CurrentID)) continue;
                    string val = record.GetFldToStr(strKey);
                    // A feature with a blank key value gets no field checks from this item.
                    if (string.IsNullOrWhiteSpace(val)) continue;

                    // The message label says 地类编码 whatever field strKey names.
                    string strCase = string.Format("【地类编码】为{0}时", val);
                    List<string> str = new List<string>();//临时的错误信息
                    string strAllowed = "";

                    if (kkfldNameCfg != null)
                    {
                        foreach (AttFldNameCfg fld in kkfldNameCfg)
                        {
                            string strName = fld.name;
                            if (string.IsNullOrWhiteSpace(strName)) continue;
                            if ((attLayer.strFilterFldlst != null) && (attLayer.strFilterFldlst.Contains(strName)))
                            {
                                continue;
                            }
                            // Unlike CheckAttSingle there is no presence test, so a configured
                            // field is read straight from the record.
                            object val1 = record.get_FldVal(strName);
                            if (val1 == null || string.IsNullOrWhiteSpace(val1.ToString()))
                            {
                                str.Add(string.Format("【{0}】必填", strName));
                                continue;
                            }
                            //如果是线装地物宽度 不能填写为空和0
                            if (strName == "线状地物宽度")
                            {
                                // For the line-width field only text that does not parse is
                                // reported, and it is reported as an error; zero or negative
                                // widths pass, with no tip.
                                double val2 = -1;
                                if (val1 != null)
                                {
                                    if (!double.TryParse(val1.ToString(), out val2))
                                    {
                                        str.Add(string.Format("【{0}】值填写错误", strName));
                                    }
                                }
                            }
                            else
                            {
                                if ((fld.strVallst != null)
                               && (fld.strVallst.Count > 0)
                               && (!fld.strVallst.Contains(val1.ToString())))
                                {
                                    strAllowed = "";
                                    foreach (string strItem in fld.strVallst)
                                    {
                                        strAllowed = string.Format("{0},{1}", strAllowed, (string.IsNullOrWhiteSpace(strItem) ? "空" : strItem));
                                    }
                                    strAllowed = strAllowed.Trim(',').Replace(",", "或");
                                    strAllowed = string.IsNullOrWhiteSpace(strAllowed) ? "空" : string.Format("【{0}】", strAllowed);
                                    str.Add(string.Format("【{0}】必须为{1}", strName, strAllowed));
                                }
                            }
                        }
                    }

                    if (haveExtFldNameCfgs != null)
                    {
                        foreach (AttFldNameCfg fld in haveExtFldNameCfgs)
                        {
                            string strName = fld.name;
                            if (string.IsNullOrWhiteSpace(strName)) continue;
                            if ((attLayer.strFilterFldlst != null) && (attLayer.strFilterFldlst.Contains(strName)))
                            {
                                continue;
                            }
                            string val1 = "";
                            object oobj = record.get_FldVal(strName);
                            if (oobj != null)
                            {
                                val1 = oobj.ToString();
                            }
                            if (!string.IsNullOrWhiteSpace(val1))
                            {
                                //如果是线装地物宽度 不能填写为空和0
                                if (strName == "线状地物宽度")
                                {
                                    double val2 = -1;
                                    if (oobj != null)
                                    {
                                        if (!double.TryParse(oobj.ToString(), out val2))
                                        {
                                            str.Add(string.Format("【{0}】值填写错误", strName));
                                        }
                                    }
                                }
                                else
                                {
                                    // haveExtFldNameCfgs already holds only configs with a
                                    // non-empty list, so the missing Count test here changes
                                    // nothing.
                                    if ((fld.strVallst != null)
                                       && (!fld.strVallst.Contains(oobj.ToString())))
                                    {
                                        strAllowed = "";
                                        foreach (string strItem in fld.strVallst)
                                        {
                                            strAllowed = string.Format("{0},{1}", strAllowed, (string.IsNullOrWhiteSpace(strItem) ? "空" : strItem));
                                        }
                                        strAllowed = strAllowed.Trim(',').Replace(",", "或");
                                        strAllowed = string.IsNullOrWhiteSpace(strAllowed) ? "空" : string.Format("【{0}】", strAllowed);
                                        str.Add(string.Format("【{0}】必须为{1}", strName, strAllowed));
                                    }
                                }
                            }

                        }
                    }


                    // Non-editable fields are written rather than checked, and the filter list is
                    // not consulted here. Because this block is always entered, every visited
                    // record is stored back by UpdateAtt.
                    if (noEditfldNameCfg != null)
                    {
                        foreach (AttFldNameCfg fld in noEditfldNameCfg)
                        {
                            string strName = fld.name;
                            if (string.IsNullOrWhiteSpace(strName)) continue;
                            string strDefVal = fld.strDefVal;
                            // A null default is handled like "", which clears the field.
                            if (strDefVal == null) strDefVal = "";
                            //如果默认值为 "" 表示轮廓图斑不派发该字段
                            if (strDefVal == "")
                            {
                                // Clearing a field that the record does not have is skipped,
                                // because GetItem yields null for it.
                                MapGIS.GeoObjects.Att.Field atfld = record.Fields.GetItem(strName);
                                if (atfld != null)
                                {
                                    //能为空 则进行赋null处理
                                    bool canNull = CanNullField(atfld);
                                    FieldType type = atfld.FieldType;
                                    // Nullable fields get null; otherwise numeric and date types
                                    // get 0 and any other type gets an empty string.
                                    if (canNull)
                                    {
                                        record.set_FldVal(strName, null);
                                    }
                                    else
                                    {
                                        if (type == FieldType.FldShort || type == FieldType.FldLong || type == FieldType.FldInt64 || type == FieldType.FldFloat || type == FieldType.FldDouble || type == FieldType.FldDate)
                                        {
                                            record.set_FldVal(strName, 0);
                                        }
                                        else
                                        {
                                            record.SetFldFromStr(strName, "");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A non-empty default is written as text and converted by the
                                // record to the field's type.
                                record.SetFldFromStr(strName, strDefVal);
                            }
                        }

                        // The write happens before the related-field checks, so those checks see
                        // the defaults just applied, while the mandatory and optional checks above
                        // saw the stored values.
                        sfclsDltb.UpdateAtt(recordSet.CurrentID, record);
                    }

                    // Same logic as the related-field block of CheckAttSingle, but values come
                    // from GetFldToStr and messages carry no 地类编码 prefix.
                    if (hasRelateFlds != null && hasRelateFlds.Count > 0)
                    {
                        foreach (AttFldNameCfg fld in hasRelateFlds)
                        {
                            string strName = fld.name;
                            if (string.IsNullOrWhiteSpace(strName)) continue;
                            if ((attLayer.strFilterFldlst != null) && (attLayer.strFilterFldlst.Contains(strName)))
                            {
                                continue;
                            }
                            object oobj = record.get_FldVal(strName);


                            List<string> strFlds = fld.strRelateFlds;
                            if (strFlds == null || strFlds.Count == 0) continue;
                            Dictionary<string, Object> fldsVals = new Dictionary<string, object>();
                            // key collects "-v1-v2…" from the related values and is only trimmed
                            // in the coefficient branch.
                            string key = "";
                            foreach (string strFld in strFlds)
                            {
                                string strVal = record.GetFldToStr(strFld);
                                if (strVal == null)
                                {
                                    strVal = "";
                                }
                                if (fldsVals.ContainsKey(strFld))
                                {
                                    fldsVals.Remove(strFld);
                                }
                                key = string.Format("{0}-{1}", key, strVal);
                                fldsVals.Add(strFld, strVal);
                            }
                            AttWhere atwhere = AttWhereQuery.GetCorrentWhere(fld.wheres, fldsVals);
                            if (atwhere != null)
                            {
                                string strWhereCase = "";
                                if (fldsVals != null && fldsVals.Count > 0)
                                {
                                    foreach (string fldName in fldsVals.Keys)
                                    {
                                        string val2 = "";
                                        if ((fldsVals[fldName] == null) || string.IsNullOrWhiteSpace(fldsVals[fldName].ToString()))
                                        {
                                            val2 = "";
                                        }
                                        else
                                        {
                                            val2 = fldsVals[fldName].ToString();
                                        }
                                        if (string.IsNullOrWhiteSpace(val2)) val2 = "空";
                                        strWhereCase = string.Format("{0},【{1}】为{2}", strWhereCase, fldName, val2);
                                    }
                                }
                                strWhereCase = strWhereCase.Trim(',');
                                if (!string.IsNullOrWhiteSpace(strWhereCase))
                                {
                                    strWhereCase = string.Format("当{0}时", strWhereCase);
                                }
                                // The same [0,1) range rule as in CheckAttSingle, with unparseable
                                // text taken as 0.
                                if (strName == "扣除地类系数")
                                {
                                    key = key.Trim('-');
                                    float xs = 0;
                                    if (oobj != null)
                                        float.TryParse(oobj.ToString(), out xs);
                                    if (xs < 0f || xs >= 1f)
                                    {
                                        str.Add(string.Format("当前{0}为{1},不在范围[0,1)内", "扣除地类系数", xs));
                                    }
                                }
                                else if (strName == "扣除地类编码")
                                {
                                    if (fldsVals != null && fldsVals.ContainsKey("扣除地类系数"))
                                    {
                                        float zhixs = 0f;
                                        object xsObj = fldsVals["扣除地类系数"];
                                        if ((xsObj != null) && (float.TryParse(xsObj.ToString(), out zhixs)) && (zhixs >= 0f))
                                        {
                                            if (zhixs == 0f)
                                            {
                                                if ((oobj != null) && (!string.IsNullOrWhiteSpace(oobj.ToString())))
                                                {
                                                    str.Add(string.Format("当前{0}为{1}时,【{2}】必须为空", "扣除地类系数", zhixs, strName));
                                                }
                                            }
                                            else if (zhixs > 0f)
                                            {
                                                if ((oobj == null) || (string.IsNullOrWhiteSpace(oobj.ToString())))
                                                {
                                                    str.Add(string.Format("当前{0}大于0时,【{1}】不得为空", "扣除地类系数", strName));
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    List<string> vallst = atwhere.strValuelst;
                                    strAllowed = "";
                                    if (vallst == null || vallst.Count == 0)
                                    {
                                        strAllowed = "";
                                        //判断值是否为空
                                        if ((oobj != null) && (!string.IsNullOrWhiteSpace(oobj.ToString())))
                                        {
                                            str.Add(string.Format("{1}【{0}】必须为空", strName, strWhereCase));
                                        }
                                    }
                                    else
                                    {
                                        foreach (string strItem in vallst)
                                        {
                                            strAllowed = string.Format("{0},{1}", strAllowed, strItem);
                                        }
                                        string val2 = "";
                                        if (oobj != null) val2 = oobj.ToString();
                                        //判断值是否符合要求
                                        if (!vallst.Contains(val2))
                                        {
                                            strAllowed = strAllowed.Trim(',');
                                            strAllowed = strAllowed.Replace(",", "或");
                                            strAllowed = string.IsNullOrWhiteSpace(strAllowed) ? "空" : string.Format("【{0}】", strAllowed);
                                            str.Add(string.Format("{1}【{0}】必须为{2}", strName, strWhereCase, strAllowed));
                                        }
                                    }
                                }

                            }
                        }

                    }


                    // Features with no errors add no entry, so the result holds failures only.
                    if (str == null || str.Count == 0) continue;
                    string strErr = "";
                    foreach (string ss in str)
                    {
                        strErr = string.Format("{0};{1}", strErr, ss);
                    }
                    str.Clear();
                    // For messages ["【A】必填","【B】必须为【1或2】"] the loop gives ";【A】必填;【B】必须为【1或2】",
                    // and the trims leave "【A】必填;【B】必须为【1或2】".
                    strErr = strErr.Trim(',').Trim(';');
                    // Only the first message per OID is kept; errors found later for an OID
                    // already in the map are dropped.
                    if (!string.IsNullOrWhiteSpace(strErr) && (!returnDic.ContainsKey(recordSet.CurrentID)))
                    {
                        strErr = string.Format("{0}:{1}", strCase, strErr);
                        returnDic.Add(recordSet.CurrentID, strErr);
                    }
                }
                // Each item's query and record set are released before the next item's select.
                queryDef.Dispose();
                if (recordSet != null)
                {
                    recordSet.Detach();
                    recordSet.Dispose();
                }
            }


            return returnDic;
        }

        /// <summary>
        /// Builds an OR filter by putting each new term in front of the earlier ones. For key DLBM
        /// and values ["0101","0102"] it gives "DLBM ='0102' or DLBM ='0101'". Returns "" for an
        /// empty list or a blank key, and the caller then skips that item.
        /// </summary>
        private static string GetQueryFilter(string strKey, List<string> strVallst)
        {
            if (strVallst == null || strVallst.Count == 0) return "";
            if (string.IsNullOrWhiteSpace(strKey)) return "";
            string strRe = "";
            foreach (string str in strVallst)
            {
                // Single quotes in a value are doubled, so O'x becomes 'O''x' inside the filter;
                // the key name is inserted as it is.
                string strVal = (str == null) ? null : str.Replace("'", "''");
                if (strRe == "")
                {
                    strRe = string.Format("{0} ='{1}'", strKey, strVal);
                }
                else
                {
                    // A null value formats as an empty string, so it matches features whose key is
                    // ''.
                    strRe = string.Format("{0} ='{1}' or {2}", strKey, strVal, strRe);
                }
            }
            return strRe;
        }


        /// <summary>
        /// Maps each feature OID, optionally limited to oidlst, to its 地类编码 text, with "" for a
        /// null value. Returns null when the class is empty, the field is missing or the select
        /// returns nothing.
        /// </summary>
        private static Dictionary<long, string> GetOidDlbm(SFeatureCls sFeatureClsDltb, List<long> oidlst = null)
        {
            if (sFeatureClsDltb == null || sFeatureClsDltb.Count == 0) return null;
            // A negative index means the field was not found, and the caller then skips code
            // validation.
            int dlbmIndex = BaseFldOper.bridadorGetFieldNo(sFeatureClsDltb, "地类编码", false);
            if (dlbmIndex < 0) return null;

            Dictionary<long, string> returnDic = null;
            QueryDef queryDef = new QueryDef();
            queryDef.Filter = "";
            queryDef.CursorType = SetCursorType.CursorTypeCursor | SetCursorType.CursorTypeWrite;
            // An empty filter selects every feature; the write cursor type matches the one used in
            // CheckSingleLayer.
            RecordSet recordSet = sFeatureClsDltb.Select(queryDef);
            if (recordSet == null || recordSet.Count == 0)
            {
                queryDef.Dispose();
                if (recordSet != null)
                {
                    recordSet.Detach();
                    recordSet.Dispose();
                }
                return null;
            }
            returnDic = new Dictionary<long, string>();
            // This loop tests only EOF, unlike the BOF-and-EOF test in CheckSingleLayer.
            for (recordSet.MoveFirst(); !recordSet.IsEOF; recordSet.MoveNext())
            {
                MapGIS.GeoObjects.Att.Record record = recordSet.Att;
                if (record == null)
                {
                    continue;
                }
                // Without an OID list every feature is included.
                if (oidlst != null && oidlst.Count > 0 && !oidlst.Contains(recordSet.CurrentID)) continue;
                string dlbm = record.GetFldToStr(dlbmIndex);
                if (dlbm == null) dlbm = "";
                // Only the first value seen for an OID is kept.
                if (!returnDic.ContainsKey(recordSet.CurrentID))
                    returnDic.Add(recordSet.CurrentID, dlbm);
            }
            queryDef.Dispose();
            if (recordSet != null)
            {
                recordSet.Detach();
                recordSet.Dispose();
            }
            return returnDic;
        }


        //扣除地类
        private static Dictionary<string, Dictionary<string, float>> dicKcdlxs = null;

    }



}
