/*
 * Upgrades one vector class's attribute structure toward a standard class, driven by a Hashtable
 * from source field names to standard field names, where a blank value means no standard match.
 * Clear_AddPropertyVcls deletes unmatched source fields and appends standard fields nothing maps
 * to, recording them in the map as name-to-same-name entries. DataPromoteVcls then swaps each
 * mapped source field for its standard definition and moves mapped fields into the standard
 * class's order. Both methods edit the class's Fields collection and save it with UpdateFields.
 */
using System.Collections;
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

namespace Bridador.Survey
{
    /// <summary>
    /// 单个类的属性结构升级：映射表 Key 为原字段名，Value 为标准字段名(空表示无对应标准字段)
    /// </summary>
    public partial class DataPro
    {
        #region 单个类的结构升级
        /// <summary>
        /// 清除多余字段并追加剩余标准字段：映射为空的原字段删除(ID、mpArea、mpPerimeter、mpLength 除外)，
        /// 没有原字段映射到的标准字段追加到原类，并以同名映射记入 hashBat
        /// </summary>
        /// <param name="vclsSrc">原类</param>
        /// <param name="vclsStd">标准类</param>
        /// <param name="hashBat">Key:原字段名 Value:标准字段名</param>
        public void Clear_AddPropertyVcls(IVectorCls vclsSrc, IVectorCls vclsStd, Hashtable hashBat)
        {
            if (vclsSrc == null || vclsStd == null || hashBat == null)
            {
                return;
            }
            Fields srcFields = vclsSrc.Fields;
            Fields stdFields = vclsStd.Fields;
            if (srcFields == null || stdFields == null)
            {
                return;
            }

            //找到需要删除的字段
            foreach (object key in hashBat.Keys)
            {
                string strKey = string.Format("{0}", key);
                // These four names are never deleted, even when they map to blank.
                if (strKey == "ID" || strKey == "mpArea" || strKey == "mpPerimeter" || strKey == "mpLength")
                {
                    continue;
                }
                // A field is deleted only when its mapped value formats to blank or whitespace and
                // the field actually exists in the source class.
                if (string.IsNullOrWhiteSpace(string.Format("{0}", hashBat[key])) && srcFields.GetItem(strKey) != null)
                {
                    srcFields.DeleteField(strKey);
                }
            }

            //追加现有结构中没有的标准属性结构
            for (int k = 0; k < stdFields.Count; k++)
            {
                Field fieldStd = stdFields.GetItem(k);
                string strFldName = fieldStd.FieldName;
                // Skip a standard field that some mapping already targets, or that the source
                // already has under the same name.
                if (hashBat.ContainsValue(strFldName) || srcFields.GetItem(strFldName) != null)
                {
                    continue;
                }
                srcFields.AppendField(fieldStd);
                // An existing key keeps its old value because Hashtable.Add throws on a duplicate
                // key. For example, a blank-mapped name whose field was just deleted and then
                // re-appended stays blank-mapped.
                if (!hashBat.ContainsKey(strFldName))
                {
                    hashBat.Add(strFldName, strFldName);
                }
            }
            // Nothing above is saved until the edited collection is written back here.
            vclsSrc.UpdateFields(srcFields);
        }

        /// <summary>
        /// 按映射把原类的字段换成标准字段的定义(保留原字段位置)，再按标准类的字段顺序排列并保存
        /// </summary>
        /// <param name="vclsSrc">原类</param>
        /// <param name="vclsStd">标准类</param>
        /// <param name="hashBat">Key:原字段名 Value:标准字段名</param>
        public void DataPromoteVcls(IVectorCls vclsSrc, IVectorCls vclsStd, Hashtable hashBat)
        {
            if (vclsSrc == null || vclsStd == null || hashBat == null)
            {
                return;
            }
            Fields srcFields = vclsSrc.Fields;
            Fields stdFields = vclsStd.Fields;
            if (srcFields == null || stdFields == null)
            {
                return;
            }

            //修改属性结构
            foreach (object key in hashBat.Keys)
            {
                string strKey = string.Format("{0}", key);
                string strValue = string.Format("{0}", hashBat[key]);
                if (string.IsNullOrEmpty(strKey) || string.IsNullOrEmpty(strValue))
                {
                    continue;
                }
                Field fieldSrc = srcFields.GetItem(strKey);
                Field fieldStd = stdFields.GetItem(strValue);
                if (fieldSrc == null || fieldStd == null)
                {
                    continue;
                }
                // The standard field object takes the source field's PtcPosition before it
                // replaces that field, so the replaced field keeps its slot.
                fieldStd.PtcPosition = fieldSrc.PtcPosition;
                srcFields.SetItem(strKey, fieldStd);
            }

            //调整原类属性顺序：映射到第k个标准字段的字段移到第k位
            for (int k = 0; k < stdFields.Count; k++)
            {
                Field fld = stdFields.GetItem(k);
                // Only standard fields that are the target of some mapping are repositioned.
                if (fld == null || !hashBat.ContainsValue(fld.FieldName))
                {
                    continue;
                }
                for (int n = 0; n < srcFields.Count; n++)
                {
                    if (srcFields.GetItem(n).FieldName == fld.FieldName)
                    {
                        // For example, with standard order A,B and source order B,C,A, k=0 moves A
                        // from index 2 to index 0, giving A,B,C; k=1 finds B already at index 1.
                        srcFields.Move(n, k);
                        break;
                    }
                }
            }

            vclsSrc.UpdateFields(srcFields);
            // When m_bIsMaintai is set, default values are recalculated after the new structure
            // has been saved.
            if (m_bIsMaintai)
            {
                BaseFldOper.CalFldDefaultVal(vclsSrc);
                BaseToolOper.bridadorClsRecalcDefaultByURL(vclsSrc.URL);
            }
        }
        #endregion
    }
}
