/*
 * Keeps legend entries as point objects in one feature class: the entry's type, group and name
 * live in attribute fields and its symbol in the object's graphic info. SLegItem reads and writes
 * one such object by Oid. LandMapLegend reloads every object each time it lists, counts or
 * indexes, then sorts the entries by the chosen mode. New entries are appended as points at the
 * origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using Bridador.MGBaseSurvey;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 图例板的一项：存在图例类中的一个点对象(类型、分类、名称为其属性，符号为其图形信息)
    /// </summary>
    public class SLegItem
    {
        public const string strFldType = "图例类型";
        public const string strFldCls = "图例分类";
        public const string strFldName = "图例名称";

        public SFeatureCls sFCls { get; set; }
        public long Oid { get; set; }
        public GeomType chLegType { get; set; }
        public string szLegCls { get; set; }
        public string szLegName { get; set; }
        public GeomInfo info { get; set; }

        /// <summary>
        /// 由类中对象读回各项
        /// </summary>
        public bool Load()
        {
            // A null class and a missing record both make Load return false, and the item's other
            // properties are left unchanged.
            Record rcd = sFCls == null ? null : sFCls.GetAtt(Oid);
            if (rcd == null)
            {
                return false;
            }
            // The type is stored as a number, read as a double, cast to int and then to GeomType.
            chLegType = (GeomType)(int)SurveyAttOper.ToDouble(rcd.GetFldValByName(strFldType));
            szLegCls = rcd.GetFldToStr(strFldCls);
            szLegName = rcd.GetFldToStr(strFldName);
            info = sFCls.GetInfo(Oid);
            return true;
        }

        /// <summary>
        /// 写回类中对象
        /// </summary>
        public bool Save()
        {
            // Needs sFCls and a valid Oid; the record is rebuilt from the current properties by
            // ToRecord.
            return sFCls != null && sFCls.Update(Oid, null, ToRecord(), info);
        }

        public bool Delete()
        {
            return sFCls != null && sFCls.Delete(Oid);
        }

        internal Record ToRecord()
        {
            Record rcd = new Record();
            // The record takes the class's field list, so sFCls must be set before this is called.
            rcd.Fields = sFCls.Fields;
            rcd.SetFldValByName(strFldType, (int)chLegType);
            // Null texts are written as empty strings.
            rcd.SetFldValByName(strFldCls, szLegCls ?? "");
            rcd.SetFldValByName(strFldName, szLegName ?? "");
            return rcd;
        }
    }

    /// <summary>
    /// 图例板：各图例项存于一个点类，可按类型或分类组织
    /// </summary>
    public class LandMapLegend
    {
        private SFeatureCls m_sfcls;
        private short m_nSortType;

        /// <param name="sfcls">图例类(含图例类型、图例分类、图例名称字段)</param>
        /// <param name="nSortType">组织方式：1 按类型，2 按分类，其他不分</param>
        public LandMapLegend(SFeatureCls sfcls, short nSortType)
        {
            m_sfcls = sfcls;
            m_nSortType = nSortType;
        }

        /// <summary>
        /// 组织方式与排序字段
        /// </summary>
        public void legGetClsSort(ref short nSortType, ref string strFldName, ref bool bDescending)
        {
            nSortType = m_nSortType;
            // Mode 1 sorts by the type field, mode 2 by the group field, and any other value by
            // the name field; descending is always false.
            strFldName = m_nSortType == 1 ? SLegItem.strFldType : m_nSortType == 2 ? SLegItem.strFldCls : SLegItem.strFldName;
            bDescending = false;
        }

        private List<SLegItem> Items()
        {
            List<SLegItem> lst = new List<SLegItem>();
            // Objects whose Load fails are skipped, so indexes count only readable entries.
            foreach (long lOid in SurveyAttOper.ForEachOid(m_sfcls))
            {
                SLegItem item = new SLegItem() { sFCls = m_sfcls, Oid = lOid };
                if (item.Load())
                {
                    lst.Add(item);
                }
            }
            // Ties are broken by Oid, so entries with the same type or group keep a fixed order;
            // any other mode keeps the class's own order.
            return m_nSortType == 1 ? lst.OrderBy(i => (int)i.chLegType).ThenBy(i => i.Oid).ToList()
                : m_nSortType == 2 ? lst.OrderBy(i => i.szLegCls).ThenBy(i => i.Oid).ToList() : lst;
        }

        /// <summary>
        /// 项数：类型为 0 且分类为空时为全部
        /// </summary>
        public int legGetItemNum(GeomType type, string strCls)
        {
            // Each filter can be turned off alone: type 0 matches every type and a null or empty
            // group matches every group.
            return Items().Count(i => ((int)type == 0 || i.chLegType == type) && (string.IsNullOrEmpty(strCls) || i.szLegCls == strCls));
        }

        /// <summary>
        /// 按组织顺序的第 nIndex 项；返回 1 为取到
        /// </summary>
        public int legGetItem(int nIndex, ref SLegItem item)
        {
            // The list is rebuilt on every call, so index i is only stable while no objects are
            // added or deleted in between.
            List<SLegItem> lst = Items();
            if (nIndex < 0 || nIndex >= lst.Count)
            {
                // Returns 0 and leaves item as it was when the index is out of range.
                return 0;
            }
            item = lst[nIndex];
            return 1;
        }

        /// <summary>
        /// 加一项(在原点放点对象)，返回对象号
        /// </summary>
        public long AddLegPnt(SLegItem item)
        {
            if (m_sfcls == null || item == null)
            {
                return 0;
            }
            // The item is tied to this legend's class so that ToRecord uses this class's fields.
            item.sFCls = m_sfcls;
            // The point's position plays no part in the legend, so the origin is used. The new
            // object number is only returned and item.Oid keeps its previous value.
            return m_sfcls.Append(new GeoPoint(new Dot3D(0, 0, 0)), item.ToRecord(), item.info);
        }

        /// <summary>
        /// 释放图例板；bCloseCls 为真时关闭图例类
        /// </summary>
        public void legClear(bool bCloseCls)
        {
            if (bCloseCls && m_sfcls != null)
            {
                m_sfcls.Close();
            }
            // After this call AddLegPnt returns 0 because the class reference is gone.
            m_sfcls = null;
        }
    }
}
