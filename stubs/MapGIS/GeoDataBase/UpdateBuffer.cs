// Stand-in for MapGIS: batch attribute update buffer and the spatial reference list of a geodatabase.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.SpatialRef;

namespace MapGIS.GeoDataBase
{
    /// <summary>批量更新属性的缓冲：AddRow 记下一行的值，FlushBuff 写入</summary>
    public partial class UpdateBuffer : IDisposable
    {
        private readonly ClsStore m_cls;
        private readonly int[] m_arrFld;
        private readonly List<KeyValuePair<long, object[]>> m_lstRow = new List<KeyValuePair<long, object[]>>();

        internal UpdateBuffer(ClsStore cls, int[] arrFld)
        {
            m_cls = cls;
            m_arrFld = arrFld;
        }

        public UpdateBuffer(IVectorCls cls, short[] arrFld) : this((ClsStore)cls, System.Array.ConvertAll(arrFld, i => (int)i))
        {
        }

        public bool AddRow(long lOid, params object[] arrVal)
        {
            if (arrVal == null || arrVal.Length < m_arrFld.Length)
            {
                return false;
            }
            m_lstRow.Add(new KeyValuePair<long, object[]>(lOid, arrVal));
            return true;
        }

        public bool FlushBuff()
        {
            bool bOk = true;
            m_cls.GDataBase.BeginTrans();
            {
                foreach (KeyValuePair<long, object[]> row in m_lstRow)
                {
                    Record rcd = m_cls.GetAtt(row.Key);
                    if (rcd == null)
                    {
                        bOk = false;
                        continue;
                    }
                    for (int i = 0; i < m_arrFld.Length; i++)
                    {
                        rcd.set_FldVal(m_arrFld[i], row.Value[i]);
                    }
                    bOk &= m_cls.UpdateAtt(row.Key, rcd);
                }
                m_cls.GDataBase.CommitTrans();
            }
            m_lstRow.Clear();
            return bOk;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>空间参照系管理（库中表 gdb_sref）</summary>
    public partial class SpatialRefMng
    {
        private readonly DataBase m_db;

        internal SpatialRefMng(DataBase db)
        {
            m_db = db;
            m_db.Exec("CREATE TABLE IF NOT EXISTS gdb_sref (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, gcs TEXT, pcs TEXT, proj TEXT, "
                + "spheroid INTEGER, angunit INTEGER, lon REAL, zone INTEGER, zonetype INTEGER, x REAL, y REAL)");
        }

        public SRefData Get(int iId)
        {
            SRefData sref = Read(m_db.m_conn, iId);
            if (sref == null && m_db.IsTemp)
            {
                // 临时库与本机打开着的库同在一个服务器：临时库中建类所用的参照系ID按打开着的库取
                foreach (SQLiteConnection conn in m_db.OtherConns())
                {
                    if ((sref = Read(conn, iId)) != null)
                    {
                        break;
                    }
                }
            }
            return sref;
        }

        private static SRefData Read(SQLiteConnection conn, int iId)
        {
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT name, gcs, pcs, proj, spheroid, angunit, lon, zone, zonetype, x, y FROM gdb_sref WHERE id=@p0", conn))
            {
                cmd.Parameters.AddWithValue("@p0", iId);
                using (SQLiteDataReader r = cmd.ExecuteReader())
                {
                    if (!r.Read())
                    {
                        return null;
                    }
                    return new SRefData
                    {
                        SRSID = iId,
                        SRSName = r.IsDBNull(0) ? null : r.GetString(0),
                        GCSName = r.IsDBNull(1) ? null : r.GetString(1),
                        PCSName = r.IsDBNull(2) ? null : r.GetString(2),
                        ProjName = r.IsDBNull(3) ? null : r.GetString(3),
                        Spheroid = r.GetInt32(4),
                        AngUnit = r.GetInt32(5),
                        Lon = r.GetDouble(6),
                        Zone = r.GetInt32(7),
                        ZoneType = r.GetInt32(8),
                        X = r.GetDouble(9),
                        Y = r.GetDouble(10)
                    };
                }
            }
        }

        /// <summary>按名称取参照系ID；系统预定义的地理坐标系（库中还没有时）先加入库中</summary>
        public int GetID(string strName)
        {
            object obj = m_db.Scalar("SELECT id FROM gdb_sref WHERE name=@p0", strName);
            if (obj == null && strName != null && s_dicSystem.ContainsKey(strName))
            {
                return Append(new SRefData { SRSName = strName, GCSName = strName, Spheroid = s_dicSystem[strName] });
            }
            return obj == null ? 0 : System.Convert.ToInt32(obj);
        }

        /// <summary>系统预定义的地理坐标系（度）及其椭球</summary>
        private static readonly System.Collections.Generic.Dictionary<string, int> s_dicSystem = new System.Collections.Generic.Dictionary<string, int>
        {
            { "中国2000国家大地坐标系_度", 0 },
            { "地理坐标系(西安)_度", 1 },
        };

        public int GetID(SRefData sref)
        {
            return sref == null ? 0 : GetID(sref.SRSName);
        }

        public int Append(SRefData sref)
        {
            if (sref == null)
            {
                return 0;
            }
            m_db.Exec("INSERT INTO gdb_sref (name, gcs, pcs, proj, spheroid, angunit, lon, zone, zonetype, x, y) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                sref.SRSName, sref.GCSName, sref.PCSName, sref.ProjName, sref.Spheroid, sref.AngUnit, sref.Lon, sref.Zone, sref.ZoneType, sref.X, sref.Y);
            return System.Convert.ToInt32(m_db.Scalar("SELECT last_insert_rowid()"));
        }

        /// <summary>已有同名参照系时返回其ID，否则追加</summary>
        public int AppendEx(SRefData sref)
        {
            int iId = GetID(sref);
            return iId > 0 ? iId : Append(sref);
        }
    }
}
