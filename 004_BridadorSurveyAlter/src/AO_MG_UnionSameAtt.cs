/*
 * Merges 地类图斑 parcels that share the same values in a set of grouping fields, writing the result
 * into the context's temporary class. Oper takes the grouping fields and a filter condition from
 * dicPar, falling back to built-in defaults. It first normalizes some null and empty values in the
 * current class through ResetFldValNullZero, then asks PolyState.StateNeedUnionOids for the groups
 * of OIDs to merge. The distinct OIDs are stored in CurIDS and dissolved by the grouping fields
 * into TmpSFCls.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseAlter;
    using Bridador.BaseDC;
    using Bridador.BaseOper;
    using Bridador.BaseRightManage;
    using Bridador.ToolOper;
    using MapGIS.Analysis.SpatialAnalysis;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects.Att;
    using MapGIS.GeoObjects.Geometry;
    using System;
    using System.Collections.Generic;

    public class AO_MG_UnionSameAtt : MG_AlterOper
    {
        public override bool Oper(int iOperCode)
        {
            if (GApp.g_map != null)
            {
                AO_Driver._bShowBGResult = false;
            }
            string dicExpression = "";
            string str2 = "";
            dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out dicExpression);
            dicPar.TryGetValue("合并条件", out str2);
            if (string.IsNullOrWhiteSpace(dicExpression))
            {
                // The defaults apply only when a parameter is missing or blank. The default
                // condition is a filter expression that excludes the listed 地类编码 values.
                dicExpression = "要素代码|地类编码|地类名称|权属性质|权属单位代码|权属单位名称|座落单位代码|座落单位名称|扣除地类编码|扣除地类系数|耕地类型|耕地坡度级别|线状地物宽度|图斑细化代码|图斑细化名称|种植属性代码|种植属性名称|耕地等别|飞入地标识|城镇村属性码|描述说明|海岛名称";
            }
            if (string.IsNullOrWhiteSpace(str2))
            {
                str2 = "地类编码!='1001' and 地类编码!='1002' and 地类编码!='1003' and 地类编码!='1004' and 地类编码!='1006' and 地类编码!='1107' and 地类编码!='1107A'  and 地类编码!='1101' and 地类编码!='1203'";
            }
            // Commas are turned into pipes so either separator works, because the string is later
            // split on '|' only. Example: "地类编码,权属性质" becomes "地类编码|权属性质" and gives two dissolve
            // fields.
            dicExpression = dicExpression.Replace(',', '|');
            if (base.mg_contextObj == null)
            {
                base.strErrorContent = "获取变更上下文对象失败!";
                return false;
            }
            MG_LayerInfo layerInfo = base.mg_contextObj.GetLayerInfo("地类图斑");
            if ((layerInfo == null) || (layerInfo.TmpSFCls == null))
            {
                base.strErrorContent = "获取地类图斑变更信息失败";
                return false;
            }
            // The reset runs before grouping and writes straight to the layer at CurSFCls.URL, so
            // StateNeedUnionOids and the dissolve both see the normalized values.
            this.ResetFldValNullZero(layerInfo.CurSFCls.URL);
            List<List<long>> list = PolyState.StateNeedUnionOids(layerInfo.CurSFCls, dicExpression, str2);
            if ((list == null) || (list.Count == 0))
            {
                base.strErrorContent = "没有找到需要合并的图元";
                return false;
            }
            ObjectIDs objIDs = new ObjectIDs();
            List<long> list2 = new List<long>();
            // The groups are flattened into one ID list. An OID that appears in more than one
            // group is added once, so CurIDS and objIDs hold the same distinct IDs in first-seen
            // order.
            foreach (List<long> list3 in list)
            {
                foreach (long num in list3)
                {
                    if (!list2.Contains(num))
                    {
                        list2.Add(num);
                        ObjectID item = new ObjectID {
                            Int64Val = num
                        };
                        objIDs.Append(item);
                    }
                }
            }
            layerInfo.CurIDS = list2;
            SpatialAnalysis analysis = new SpatialAnalysis {
                Tolerance = 0.0001
            };
            SPDissolveOption dissolveOption = new SPDissolveOption {
                FldNames = dicExpression.Split(new char[] { '|' })
            };
            // SP_Dissolve writes its output into TmpSFCls, limited to the OIDs in objIDs.
            bool flag = analysis.SP_Dissolve(layerInfo.CurSFCls, layerInfo.TmpSFCls, dissolveOption, objIDs);
            dissolveOption.Dispose();
            analysis.Dispose();
            // An output count equal to the input count means nothing was merged, and that counts
            // as failure. Example: 6 selected OIDs in two groups of three give 2 features and
            // pass; 6 output features fail.
            if ((!flag || (layerInfo.TmpSFCls == null)) || ((layerInfo.TmpSFCls.Count == 0) || (layerInfo.TmpSFCls.Count == objIDs.Count)))
            {
                base.strErrorContent = "处理预合并结果失败";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the class at strUrl separately and normalizes values in place. Null 扣除地类系数 and
        /// 线状地物宽度 become 0, a blank or "0" 耕地等别 becomes null, and blank values in the listed text
        /// fields become null. A blank URL or a failed open does nothing beyond logging.
        /// </summary>
        private void ResetFldValNullZero(string strUrl)
        {
            DebugTool.yDebugStr("开始重置部分属性值", new object[0]);
            if (!string.IsNullOrWhiteSpace(strUrl))
            {
                SFeatureCls cls = new SFeatureCls();
                if (!cls.Open(strUrl))
                {
                    DebugTool.yDebugStr("打开地类图斑失败!", new object[0]);
                }
                else
                {
                    List<string> list = new List<string> { "图斑预编号", "扣除地类编码", "耕地类型", "耕地坡度级别", "图斑细化代码", "图斑细化名称", "种植属性代码", "种植属性名称", "城镇村属性码", "海岛名称", "备注" };
                    QueryDef qDef = new QueryDef {
                        CursorType = SetCursorType.UpdateCursor
                    };
                    RecordSet set = cls.Select(qDef);
                    if (set != null)
                    {
                        cls.BeginBatch(BatchType.EditString);
                        set.MoveFirst();
                        while (!set.IsEOF && !set.IsBOF)
                        {
                            bool flag = false;
                            long currentID = set.CurrentID;
                            Record att = set.Att;
                            if (att != null)
                            {
                                object obj2 = att.get_FldVal("扣除地类系数");
                                if (obj2 == null)
                                {
                                    att.set_FldVal("扣除地类系数", 0);
                                    flag = true;
                                }
                                obj2 = att.get_FldVal("线状地物宽度");
                                if (obj2 == null)
                                {
                                    att.set_FldVal("线状地物宽度", 0);
                                    flag = true;
                                }
                                obj2 = att.get_FldVal("耕地等别");
                                if (obj2 != null)
                                {
                                    string strVal = obj2.ToString();
                                    if (string.IsNullOrWhiteSpace(strVal) || (strVal == "0"))
                                    {
                                        att.set_FldVal("耕地等别", null);
                                        flag = true;
                                    }
                                }
                                foreach (string str3 in list)
                                {
                                    obj2 = att.get_FldVal(str3);
                                    if (obj2 != null)
                                    {
                                        string str4 = obj2.ToString();
                                        if (string.IsNullOrWhiteSpace(str4))
                                        {
                                            att.set_FldVal(str3, null);
                                        }
                                        flag = true;
                                    }
                                }
                                // Records are written back only when flag is set. The batch is
                                // ended before the record set is detached and disposed and the
                                // class is closed.
                                if (flag)
                                {
                                    cls.UpdateAtt(currentID, att);
                                }
                            }
                            set.MoveNext();
                        }
                        cls.EndBatch();
                        set.Detach();
                        set.Dispose();
                    }
                    qDef.Dispose();
                    cls.Close();
                    cls.Dispose();
                    DebugTool.yDebugStr("执行完毕!", new object[0]);
                }
            }
        }
    }
}
