// Stand-in for MapGIS: data conversion between classes of geodatabases (copies the objects of a source class to a destination).
using System;
using MapGIS.GeoObjects;

namespace MapGIS.GeoDataBase.Convert
{
    /// <summary>数据转换：源、目的为类或其URL（gdbp://服务器/库/sfcls|acls|ocls/类名）；目的为库URL时建同名类</summary>
    public partial class DataConvert : IDisposable
    {
        private ClsStore m_clsSrc;
        private ClsStore m_clsDes;
        private string m_strDesUrl;
        private bool m_bAppend;

        public void SetAppendMode()
        {
            m_bAppend = true;
        }

        public int OpenSource(IVectorCls cls)
        {
            m_clsSrc = cls as ClsStore;
            return m_clsSrc != null && m_clsSrc.HasOpened ? 1 : 0;
        }

        public int OpenSource(string strUrl)
        {
            m_clsSrc = ClsStore.OpenUrl(strUrl);
            return m_clsSrc != null ? 1 : 0;
        }

        public int OpenDestination(IVectorCls cls)
        {
            m_clsDes = cls as ClsStore;
            return m_clsDes != null && m_clsDes.HasOpened ? 1 : 0;
        }

        public int OpenDestination(string strUrl)
        {
            m_clsDes = ClsStore.OpenUrl(strUrl);
            m_strDesUrl = strUrl;
            return m_clsDes != null || DataBase.OpenByURL(strUrl) != null ? 1 : 0;
        }

        /// <summary>转换：覆盖（或追加）目的类；返回1成功，0失败</summary>
        public int Convert()
        {
            if (m_clsSrc == null)
            {
                return 0;
            }
            if (m_clsDes == null)
            {
                m_clsDes = CreateDes();
                if (m_clsDes == null)
                {
                    return 0;
                }
            }
            else if (!m_bAppend)
            {
                m_clsDes.Clear();
            }
            return m_clsDes.Append((IVectorCls)m_clsSrc) ? 1 : 0;
        }

        /// <summary>Creates the destination class like the source: at the class URL, or by the source's name in the geodatabase URL.</summary>
        private ClsStore CreateDes()
        {
            DataBase db = DataBase.OpenByURL(m_strDesUrl);
            if (db == null)
            {
                return null;
            }
            string strName = m_strDesUrl.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).Length > 3
                ? m_strDesUrl.Substring(m_strDesUrl.LastIndexOfAny(new[] { '/', '\\' }) + 1) : m_clsSrc.Name;
            ClsStore cls;
            int iId;
            if (m_clsSrc is AnnotationCls)
            {
                AnnotationCls acls = new AnnotationCls(db);
                iId = acls.Create(strName, 0, m_clsSrc.SrID, m_clsSrc.Fields);
                cls = acls;
            }
            else if (m_clsSrc is ObjectCls)
            {
                ObjectCls ocls = new ObjectCls(db);
                iId = ocls.Create(strName, 0, m_clsSrc.Fields);
                cls = ocls;
            }
            else
            {
                SFeatureCls sfcls = new SFeatureCls(db);
                iId = sfcls.Create(strName, m_clsSrc.GeomType, 0, m_clsSrc.SrID, m_clsSrc.Fields);
                cls = sfcls;
            }
            return iId > 0 ? cls : null;
        }

        public void Close()
        {
            m_clsSrc = null;
            m_clsDes = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}

namespace MapGIS.GeoDataBase
{
    public abstract partial class ClsStore
    {
        /// <summary>Opens the class that a URL names (its kind from the sfcls/acls/ocls part); null when there is none.</summary>
        internal static ClsStore OpenUrl(string strUrl)
        {
            DataBase db = DataBase.OpenByURL(strUrl);
            if (db == null)
            {
                return null;
            }
            string strLow = strUrl.ToLowerInvariant();
            ClsStore cls = strLow.Contains("/acls/") ? new AnnotationCls(db) : strLow.Contains("/ocls/") ? (ClsStore)new ObjectCls(db) : new SFeatureCls(db);
            return cls.Open(strUrl) ? cls : null;
        }
    }
}
