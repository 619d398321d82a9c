/*
 * Builds and changes the fields of vector classes and fills empty attribute values with field
 * defaults. NewField is the single place that makes a Field with its extended part, meaning alias
 * and default value, and both the state-field properties and the append methods go through it. The
 * class-level edits copy the class's Fields, change the copy, then write it back with
 * UpdateFields. Field indexes found by name feed the copy and import code in BaseClsOper, and
 * CalFldDefaultVal reads the defaults NewField stored.
 */
using System.Collections;
using System.Collections.Generic;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 字段操作
    /// </summary>
    public class BaseFldOper
    {
        #region 状态字段
        /// <summary>
        /// 起始状态字段 FROM_STATEID
        /// </summary>
        public static Field FromStateID
        {
            // Each access builds a new Field, so callers can change the returned object without
            // affecting later reads.
            get { return NewField("FROM_STATEID", FieldType.Text, 1, 10, 0, null, 0); }
        }

        /// <summary>
        /// 终止状态字段 TO_STATEID(现状为 100000000)
        /// </summary>
        public static Field ToStateID
        {
            get { return NewField("TO_STATEID", FieldType.Text, 1, 10, 0, null, 100000000); }
        }
        #endregion

        #region 字段序号
        /// <summary>
        /// 字段序号，不存在为 -1
        /// </summary>
        /// <param name="bLog">不存在时是否记日志</param>
        public static int bridadorGetFieldNo(Fields flds, string strFldName, bool bLog = true)
        {
            // A null field set or an empty name gives -1 without searching, and is logged like a
            // missing field.
            int iNo = (flds == null || string.IsNullOrEmpty(strFldName)) ? -1 : flds.FindField(strFldName);
            if (iNo < 0 && bLog)
            {
                DebugTool.yDebugStrTime("字段不存在:" + strFldName);
            }
            return iNo;
        }

        public static int bridadorGetFieldNo(IVectorCls cls, string strFldName, bool bLog = true)
        {
            return bridadorGetFieldNo(cls == null ? null : cls.Fields, strFldName, bLog);
        }

        /// <summary>
        /// 字段名到序号的对照
        /// </summary>
        /// <param name="bUpper">字段名是否转大写作键</param>
        public static void bridadorGetFieldNameToNo(Fields flds, ref Dictionary<string, int> dicNameToNo, bool bUpper = false)
        {
            if (dicNameToNo == null)
            {
                // A dictionary passed in keeps its existing entries. Names found here overwrite
                // entries with the same key.
                dicNameToNo = new Dictionary<string, int>();
            }
            if (flds == null)
            {
                return;
            }
            for (int i = 0; i < flds.Count; i++)
            {
                string strName = flds.GetItem(i).FieldName;
                // With bUpper, names differing only in case share one key, and the later index
                // wins. For example, Name at 1 and NAME at 4 give {"NAME": 4}.
                dicNameToNo[bUpper ? strName.ToUpper() : strName] = i;
            }
        }

        /// <summary>
        /// 同名字段对照：目标字段序号 -> 源字段序号
        /// </summary>
        /// <param name="bByAlias">按别名匹配</param>
        public static Hashtable GetRelation(Fields fldsTo, Fields fldsFrom, bool bByAlias)
        {
            Hashtable htb = new Hashtable();
            if (fldsTo == null || fldsFrom == null)
            {
                return htb;
            }
            for (int i = 0; i < fldsTo.Count; i++)
            {
                Field fldTo = fldsTo.GetItem(i);
                for (int j = 0; j < fldsFrom.Count; j++)
                {
                    Field fldFrom = fldsFrom.GetItem(j);
                    // With bByAlias, a field with no extended part has a null alias, so it matches
                    // nothing.
                    string strTo = bByAlias ? GetAlias(fldTo) : fldTo.FieldName;
                    string strFrom = bByAlias ? GetAlias(fldFrom) : fldFrom.FieldName;
                    if (!string.IsNullOrEmpty(strTo) && string.Equals(strTo, strFrom, System.StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first matching source field is kept for each target index.
                        // Several target fields can map to the same source index. For example,
                        // target [A, B] with source [b, x, a] gives {0:2, 1:0}.
                        htb[i] = j;
                        break;
                    }
                }
            }
            return htb;
        }
        #endregion

        #region 增删改字段
        private static string GetAlias(Field fld)
        {
            ExtField ext = fld.GetExtField();
            return ext == null ? null : ext.Alias;
        }

        private static Field NewField(string strFldName, FieldType type, int nEditable, int iMskLen, int iPointLen, string strAlias, object objDefVal)
        {
            Field fld = new Field();
            fld.FieldName = strFldName;
            fld.FieldType = type;
            fld.Editable = nEditable;
            fld.MskLength = iMskLen;
            fld.PointLength = iPointLen;
            ExtField ext = new ExtField(type, 0);
            // An empty alias falls back to the field name, so the field always has an alias.
            ext.Alias = string.IsNullOrEmpty(strAlias) ? strFldName : strAlias;
            ext.DefVal = objDefVal;
            fld.SetExtField(ext);
            return fld;
        }

        /// <summary>
        /// 字段集合追加字段(已存在则返回其序号)
        /// </summary>
        public static int bridadorAppendFld(ref Fields flds, string strFldName, FieldType type, int nEditable = 1, int iMskLen = 255, int iPointLen = 0, string strAlias = null, object objDefVal = null)
        {
            if (flds == null)
            {
                flds = new Fields();
            }
            // An existing field is returned by index as it is. Its type, length and default are
            // not compared with the arguments.
            int iNo = flds.FindField(strFldName);
            if (iNo >= 0)
            {
                return iNo;
            }
            return flds.AppendField(NewField(strFldName, type, nEditable, iMskLen, iPointLen, strAlias, objDefVal));
        }

        /// <summary>
        /// 类追加字段，返回字段序号，失败 -1
        /// </summary>
        public static int bridadorAppendFld(IVectorCls cls, string strFldName, FieldType type, int nEditable = 1, int iMskLen = 255, int iPointLen = 0, string strAlias = null, object objDefVal = null)
        {
            if (cls == null || string.IsNullOrEmpty(strFldName))
            {
                return -1;
            }
            Fields flds = cls.Fields;
            int iNo = flds.FindField(strFldName);
            if (iNo >= 0)
            {
                return iNo;
            }
            // Works on the copy of the class's Fields and writes it back with UpdateFields. The
            // index is then looked up again on the updated class rather than taken from the local
            // copy.
            bridadorAppendFld(ref flds, strFldName, type, nEditable, iMskLen, iPointLen, strAlias, objDefVal);
            if (cls.UpdateFields(flds) <= 0)
            {
                return -1;
            }
            return cls.Fields.FindField(strFldName);
        }

        /// <summary>
        /// 删除字段，bLog 时不存在记日志；字段不存在视为成功
        /// </summary>
        public static bool bridadorDelFld(SFeatureCls sfcls, string strFldName, bool bLog)
        {
            if (sfcls == null)
            {
                return false;
            }
            Fields flds = sfcls.Fields;
            int iNo = bridadorGetFieldNo(flds, strFldName, bLog);
            if (iNo < 0)
            {
                // A missing field counts as already deleted and returns true, with no UpdateFields
                // call.
                return true;
            }
            flds.DeleteField(iNo);
            return sfcls.UpdateFields(flds) > 0;
        }

        /// <summary>
        /// 字段集合中改字段名
        /// </summary>
        public static bool bridadorReNameFld(ref Fields flds, string strOldName, string strNewName)
        {
            int iNo = bridadorGetFieldNo(flds, strOldName, false);
            if (iNo < 0 || string.IsNullOrEmpty(strNewName))
            {
                return false;
            }
            Field fld = flds.GetItem(iNo);
            // Changes only the field set passed in. The SFeatureCls overload below writes the
            // change back to the class.
            fld.FieldName = strNewName;
            flds.SetItem(iNo, fld);
            return true;
        }

        public static bool bridadorReNameFld(SFeatureCls sfcls, string strOldName, string strNewName)
        {
            if (sfcls == null)
            {
                return false;
            }
            Fields flds = sfcls.Fields;
            return bridadorReNameFld(ref flds, strOldName, strNewName) && sfcls.UpdateFields(flds) > 0;
        }

        /// <summary>
        /// 设置字段别名
        /// </summary>
        public static bool bridadorSetAlais(SFeatureCls sfcls, string strFldName, string strAlias)
        {
            if (sfcls == null)
            {
                return false;
            }
            Fields flds = sfcls.Fields;
            int iNo = bridadorGetFieldNo(flds, strFldName, false);
            if (iNo < 0)
            {
                return false;
            }
            Field fld = flds.GetItem(iNo);
            // A field with no extended part gets a new one built from its own type before the
            // alias is set.
            ExtField ext = fld.GetExtField() ?? new ExtField(fld.FieldType, 0);
            ext.Alias = strAlias;
            fld.SetExtField(ext);
            flds.SetItem(iNo, fld);
            return sfcls.UpdateFields(flds) > 0;
        }
        #endregion

        #region 缺省值
        private static object DefVal(Field fld)
        {
            ExtField ext = fld.GetExtField();
            return ext == null ? null : ext.DefVal;
        }

        /// <summary>
        /// 给空值字段填入字段缺省值；lstOid 为空时处理全部图元
        /// </summary>
        public static int CalFldDefaultVal(IVectorCls cls, List<long> lstOid = null, bool bLog = true)
        {
            if (cls == null)
            {
                return 0;
            }
            Fields flds = cls.Fields;
            List<int> lstFldNo = new List<int>();
            for (int i = 0; i < flds.Count; i++)
            {
                // Only fields with a non-null default take part. If none have one, nothing is read
                // and 0 is returned.
                if (DefVal(flds.GetItem(i)) != null)
                {
                    lstFldNo.Add(i);
                }
            }
            if (lstFldNo.Count == 0)
            {
                return 0;
            }
            List<long> lstAll = lstOid ?? BaseClsOper.bridadorGetOidsByExp(cls, "");
            int iCount = 0;
            foreach (long lOid in lstAll)
            {
                Record rcd = cls.GetAtt(lOid);
                if (rcd == null)
                {
                    continue;
                }
                bool bChg = false;
                foreach (int iNo in lstFldNo)
                {
                    object objVal = rcd.get_FldVal(iNo);
                    // Null, DBNull and values whose text is empty count as empty. A numeric 0
                    // prints as "0" and is kept.
                    if (objVal == null || objVal is System.DBNull || objVal.ToString().Length == 0)
                    {
                        rcd.set_FldVal(iNo, DefVal(flds.GetItem(iNo)));
                        bChg = true;
                    }
                }
                // Only records that changed and were saved count, so the result is the number of
                // features updated, not the number of fields filled.
                if (bChg && cls.UpdateAtt(lOid, rcd))
                {
                    iCount++;
                }
            }
            if (bLog)
            {
                DebugTool.yDebugStrTime(string.Format("缺省值填写{0}个图元", iCount));
            }
            return iCount;
        }
        #endregion
    }
}
