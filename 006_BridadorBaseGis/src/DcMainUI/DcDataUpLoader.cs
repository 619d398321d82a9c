/*
 * Adds to a feature class the fields that the same-named class in the current template database
 * has and it lacks, opening and closing that database around the change.
 */
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 数据上载：按标准(当前专题模板库中的同名类)整理结构
    /// </summary>
    public class DcDataUpLoader
    {
        /// <summary>
        /// 补上模板库同名类中有而本类缺的字段；返回是否有改动，模板缺失时为假
        /// </summary>
        public static bool ModifyFieldsByStd(IVectorCls sfcls, string strClsName)
        {
            string strHdf = BaseGlobalOper.bridadorGetCurSystemHdfFilePath(null, true);
            // A missing class, a missing field set or no template path all return false before the
            // database is opened.
            if (sfcls == null || sfcls.Fields == null || string.IsNullOrEmpty(strHdf))
            {
                return false;
            }
            DataBase db = new DataBase();
            if (!db.Open(strHdf))
            {
                return false;
            }
            try
            {
                SFeatureCls sfclsStd = new SFeatureCls(db);
                if (!sfclsStd.Open(strClsName))
                {
                    return false;
                }
                // Works on a copy of the fields, so the class is only changed through
                // UpdateFields; existing fields are never removed or retyped.
                Fields flds = sfcls.Fields.Clone();
                bool bChanged = false;
                for (int i = 0; i < sfclsStd.Fields.Count; i++)
                {
                    Field fld = sfclsStd.Fields[i];
                    // Fields whose names start with "mp" are skipped, and a field counts as
                    // present when FindField finds its name.
                    if (!fld.FieldName.StartsWith("mp") && flds.FindField(fld.FieldName) < 0)
                    {
                        flds.AppendField(fld.Clone());
                        bChanged = true;
                    }
                }
                sfclsStd.Close();
                // True only when a field was appended and UpdateFields reports success; with
                // nothing to add, UpdateFields is not called.
                return bChanged && sfcls.UpdateFields(flds) > 0;
            }
            finally
            {
                // The template database is closed on every path, including the early false
                // returns.
                db.Close();
            }
        }
    }
}
