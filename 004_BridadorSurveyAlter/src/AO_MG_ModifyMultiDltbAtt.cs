/*
 * Copies selected attribute values from one feature of the change-range layer onto every feature
 * of the context's temporary 地类图斑 class. Oper fetches that temporary class and passes it to
 * SetSrcFldValue. SetSrcFldValue loads field names and copy modes through GetAlterField and reads
 * the source record by the OID in GApp.g_iaTool._curOid_6x. It then collects the configured fields
 * that also exist in the target class and rewrites each target record in one batch under an update
 * cursor. Any failure leaves a message in strErrorContent and returns false.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseGisOper;
    using Bridador.BaseOper;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects.Att;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Xml;

    public class AO_MG_ModifyMultiDltbAtt : MG_AlterOper
    {
        public AO_MG_ModifyMultiDltbAtt()
        {
            this.m_bShowProgress = false;
        }

        /// <summary>
        /// Builds a map from field name to mode out of the Fields/Field nodes of
        /// IA_MultiplyAlterField.xml under the main config path. A missing file yields an empty
        /// map, not null, so the caller later fails for having no values to copy. A load error, or
        /// a node lacking a Name or Mode attribute, throws, is logged and yields null. A name
        /// listed twice keeps the mode of its first node.
        /// </summary>
        private Dictionary<string, string> GetAlterField()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            string mainConfigPath = BaseOperate.GetMainConfigPath();
            string str2 = string.Format(@"{0}\Alter\IA_MultiplyAlterField.xml", mainConfigPath);
            if (File.Exists(str2))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(str2);
                    XmlNodeList list = document.SelectNodes("Fields/Field");
                    if (list != null)
                    {
                        foreach (XmlNode node in list)
                        {
                            string key = node.Attributes["Name"].Value;
                            string str4 = node.Attributes["Mode"].Value;
                            if (!dictionary.ContainsKey(key))
                            {
                                dictionary.Add(key, str4);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    DebugTool.yDebugStr(exception.Message, new object[0]);
                    return null;
                }
            }
            return dictionary;
        }

        public override bool Oper(int iOperCode)
        {
            if (base.mg_contextObj == null)
            {
                return false;
            }
            MG_LayerInfo tmpLayerInfo = base.mg_contextObj.GetTmpLayerInfo("地类图斑");
            bool flag = this.SetSrcFldValue(tmpLayerInfo.TmpSFCls);
            if (!flag)
            {
                DebugTool.yDebugStr("属性赋值失败！", new object[0]);
                return false;
            }
            return true;
        }

        private bool SetSrcFldValue(SFeatureCls sfcls)
        {
            string str;
            if ((sfcls == null) || (sfcls.Count == 0))
            {
                base.strErrorContent = "当前相交图元个数为0";
                return false;
            }
            List<string> list = new List<string>();
            // Null from GetAlterField means the config could not be read.
            Dictionary<string, string> dictionary = this.GetAlterField();
            if (dictionary == null)
            {
                base.strErrorContent = "读取变更字段配置失败!";
                return false;
            }
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap(null);
            if (map == null)
            {
                base.strErrorContent = "获取地图文档MAP失败!";
                return false;
            }
            MapGIS.GeoMap.GroupLayer layer = BaseGlobalOper.bridadorMapCurGetGroupLayer("批量变更范围");
            if (layer == null)
            {
                base.strErrorContent = layer == null ? string.Format("获取变更图层【{0}】失败!", "变更范围") : string.Format("获取变更图层【{0}】失败!", "变更范围");
                return false;
            }
            SFeatureCls cls = BaseMapOper.bridadorMapGetsfcls(layer, "变更范围");
            if (cls == null)
            {
                base.strErrorContent = cls == null ? string.Format("获取变更图层【{0}】失败!", "变更范围") : string.Format("获取变更图层【{0}】失败!", "变更范围");
                return false;
            }
            // The source record is the change-range feature whose OID is the shared _curOid_6x
            // value, so that value must already be set when this operation runs.
            Record record = cls.GetAtt(GApp.g_iaTool._curOid_6x);
            if (record == null)
            {
                base.strErrorContent = string.Format("从图层【{0}】中获取OID为{1}的图元属性失败!", "变更范围", GApp.g_iaTool._curOid_6x.ToString());
                return false;
            }
            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            Fields fields = sfcls.Fields;
            if ((fields == null) || (fields.Count == 0))
            {
                base.strErrorContent = string.Format("获取变更图层【{0}】字段列表失败!", "变更范围");
                return false;
            }
            int count = fields.Count;
            // Walks the target class's fields, not the source's, so a configured field is
            // collected only when the target has it. A null source value becomes an empty string,
            // which decides the mode check below.
            for (int i = 0; i < count; i++)
            {
                MapGIS.GeoObjects.Att.Field field = fields.GetItem(i);
                if (field != null)
                {
                    str = field.FieldName;
                    string fldToStr = record.GetFldToStr(str);
                    if (fldToStr == null)
                    {
                        fldToStr = "";
                    }
                    if (dictionary.ContainsKey(str) && !dictionary2.ContainsKey(str))
                    {
                        dictionary2.Add(str, string.Format("{0}", fldToStr));
                    }
                    field.Dispose();
                    field = null;
                }
            }
            fields.Dispose();
            fields = null;
            // If no values were collected, or the target class yields no records, control falls
            // through to the final error and nothing is written.
            if (dictionary2.Count > 0)
            {
                Fields fields2 = sfcls.Fields;
                QueryDef qDef = new QueryDef {
                    CursorType = SetCursorType.UpdateCursor
                };
                RecordSet set = sfcls.Select(qDef);
                if ((set != null) && (set.Count > 0))
                {
                    // Every update runs between BeginBatch and EndBatch on the same class.
                    sfcls.BeginBatch(BatchType.EditString);
                    set.MoveFirst();
                    while (!set.IsEOF)
                    {
                        Record att = set.Att;
                        if (att != null)
                        {
                            foreach (string str2 in dictionary2.Keys)
                            {
                                MapGIS.GeoObjects.Att.Field field2 = fields2.GetItem(str2);
                                if (dictionary.ContainsKey(str2))
                                {
                                    // Mode "1" copies the value even when it is blank, which
                                    // clears the target field; any other mode copies only a
                                    // non-blank value. Example: with the source's 权属单位名称 empty,
                                    // mode "1" writes "" into every target record, while mode "0"
                                    // leaves their existing values untouched.
                                    if (dictionary[str2] == "1")
                                    {
                                        att.SetFldFromStr(str2, dictionary2[str2]);
                                    }
                                    else if (!string.IsNullOrWhiteSpace(dictionary2[str2]))
                                    {
                                        att.SetFldFromStr(str2, dictionary2[str2]);
                                    }
                                }
                            }
                            // Both state fields are written on every updated record, whatever the
                            // configuration holds. UpdateAtt then stores the modified record under
                            // its current ID.
                            att.SetFldFromStr("FROM_STATEID", "0");
                            att.SetFldFromStr("TO_STATEID", "100000000");
                            sfcls.UpdateAtt(set.CurrentID, att);
                        }
                        set.MoveNext();
                    }
                    sfcls.EndBatch();
                    return true;
                }
            }
            base.strErrorContent = "当前图元属性值获取失败!";
            return false;
        }
    }
}
