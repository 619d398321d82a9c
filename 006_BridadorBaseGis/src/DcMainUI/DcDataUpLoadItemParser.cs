/*
 * Sorts the classes of a geodatabase into lists of URLs by kind: annotation classes, object
 * classes, and simple feature classes split by geometry into region, line and point lists. The
 * basic-info and item types carry, for one upload item, the subject, target layer name, target
 * class URL and geometry type.
 */
using System.Collections;
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.UI.Controls;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 上载数据项解析
    /// </summary>
    public class DcDataUpLoadItemParser
    {
        /// <summary>
        /// 库中各类的地址按区、线、点、注记、对象类分开(lstSkipName 中的类名不取)
        /// </summary>
        public static bool GetXClsUrls(DataBase db, ref ArrayList arrReg, ref ArrayList arrLin, ref ArrayList arrPnt, ref ArrayList arrAnno, ref ArrayList arrOCls, List<string> lstSkipName)
        {
            if (db == null)
            {
                return false;
            }
            // Null lists are created; lists passed in are appended to, not cleared, so repeated
            // calls accumulate URLs.
            arrReg = arrReg ?? new ArrayList();
            arrLin = arrLin ?? new ArrayList();
            arrPnt = arrPnt ?? new ArrayList();
            arrAnno = arrAnno ?? new ArrayList();
            arrOCls = arrOCls ?? new ArrayList();
            // A database with no server object is addressed through the local service name.
            string strSvr = db.Server == null ? "MapGisLocal" : db.Server.SvcName;
            foreach (XClsType type in new XClsType[] { XClsType.SFCls, XClsType.ACls, XClsType.OCls })
            {
                foreach (int nId in db.GetXclses(type))
                {
                    string strName = db.GetXclsName(type, nId);
                    // Unnamed classes and names in lstSkipName (exact, case-sensitive match) are
                    // left out.
                    if (string.IsNullOrEmpty(strName) || (lstSkipName != null && lstSkipName.Contains(strName)))
                    {
                        continue;
                    }
                    string strUrl = GDBURLHelp.GetURL(strSvr, db.Name, type, strName);
                    if (type == XClsType.ACls)
                    {
                        arrAnno.Add(strUrl);
                    }
                    else if (type == XClsType.OCls)
                    {
                        arrOCls.Add(strUrl);
                    }
                    else
                    {
                        SFeatureCls sfcls = new SFeatureCls(db);
                        // A feature class that cannot be opened is left out of every list.
                        if (!sfcls.Open(nId))
                        {
                            continue;
                        }
                        GeomType geomType = sfcls.GeomType;
                        sfcls.Close();
                        (geomType == GeomType.Reg ? arrReg : geomType == GeomType.Lin ? arrLin : arrPnt).Add(strUrl);
                    }
                }
            }
            // True only means a database was given; it is returned even when no class was found.
            return true;
        }
    }
}

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 上载数据项的基本信息：专题、目标图层名、目标类地址与几何类型
    /// </summary>
    public class DcDataUpLoadItemBasicInfo
    {
        public string m_strSubject = "";
        public string m_strDesLayerName = "";
        public string m_strDesDataUrl = "";
        public GeomType m_desDataGeomType = GeomType.GeoUnKnown;
    }

    /// <summary>
    /// 一个上载数据项
    /// </summary>
    public class DcDataUpLoadItem
    {
        /// <summary>
        /// Each item always has a basic-info object, so callers can set its fields without a null
        /// check.
        /// </summary>
        public DcDataUpLoadItemBasicInfo m_itemBasicInfo = new DcDataUpLoadItemBasicInfo();
    }
}
