using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Xml;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.MGBaseSurvey;

namespace Bridador.DataCheck
{
    /// <summary>
    /// 数据检查基类：检查项配置、错误记录库(Access，OleDb)与检查日志
    /// </summary>
    public class BaseCheckData
    {
        /// <summary>
        /// 错误记录库连接
        /// </summary>
        protected OleDbConnection _oleConnErrMDB = null;
        protected string _strFileLog;
        protected string _strCheckCode;
        protected string _strErroLevel;
        /// <summary>
        /// 一条错误记录的字段→值
        /// </summary>
        protected Dictionary<string, object> _dicFldValue = new Dictionary<string, object>();
        /// <summary>
        /// 待写入的错误记录语句(由 GetInsertSQL 生成)
        /// </summary>
        protected List<string> _lstErrorRcdSQL = new List<string>();
        private Dictionary<string, object[]> m_dicSqlParam = new Dictionary<string, object[]>();

        public BaseCheckData(string lpstrConnection, string lpstrFileLog, string lpstrCheckCode, string strErrLevel)
        {
            if (!string.IsNullOrEmpty(lpstrConnection))
            {
                _oleConnErrMDB = new OleDbConnection(lpstrConnection);
            }
            _strFileLog = lpstrFileLog;
            _strCheckCode = lpstrCheckCode;
            _strErroLevel = strErrLevel;
        }

        protected void ClearDicFldValueList()
        {
            _dicFldValue = new Dictionary<string, object>();
            _lstErrorRcdSQL.Clear();
            m_dicSqlParam.Clear();
        }

        /// <summary>
        /// 插入语句(值为参数，随语句登记，由 InsertErrorRecord 执行)
        /// </summary>
        public string GetInsertSQL(string strTable, Dictionary<string, object> dicFldValue)
        {
            List<string> lstFld = dicFldValue.Keys.ToList();
            string strSql = string.Format("INSERT INTO [{0}] ({1}) VALUES ({2}) -- {3}", strTable,
                string.Join(",", lstFld.Select(f => "[" + f + "]")), string.Join(",", lstFld.Select(f => "?")), m_dicSqlParam.Count);
            m_dicSqlParam[strSql] = lstFld.Select(f => dicFldValue[f] ?? DBNull.Value).ToArray();
            return strSql;
        }

        /// <summary>
        /// 执行待写入的错误记录语句(lstSql 为空时用 _lstErrorRcdSQL)；返回写入条数
        /// </summary>
        public int InsertErrorRecord(OleDbConnection conn, string strTable, List<string> lstSql)
        {
            lstSql = lstSql ?? _lstErrorRcdSQL;
            if (conn == null || lstSql.Count == 0)
            {
                return 0;
            }
            bool bOpened = conn.State != ConnectionState.Open;
            if (bOpened)
            {
                conn.Open();
            }
            int nCount = 0;
            try
            {
                foreach (string strSql in lstSql)
                {
                    object[] arrParam;
                    using (OleDbCommand cmd = new OleDbCommand(strSql.Substring(0, strSql.LastIndexOf(" -- ")), conn))
                    {
                        if (m_dicSqlParam.TryGetValue(strSql, out arrParam))
                        {
                            foreach (object obj in arrParam)
                            {
                                cmd.Parameters.AddWithValue("?", obj);
                            }
                        }
                        nCount += cmd.ExecuteNonQuery();
                    }
                    m_dicSqlParam.Remove(strSql);
                }
            }
            finally
            {
                if (bOpened)
                {
                    conn.Close();
                }
            }
            return nCount;
        }

        /// <summary>
        /// 检查项配置：根元素下的各项
        /// </summary>
        public XmlNodeList GetCheckNodeList(string strCfgPath)
        {
            if (!File.Exists(strCfgPath))
            {
                WriteLog(string.Format("检查项配置{0}不存在", strCfgPath));
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(strCfgPath);
            return doc.DocumentElement == null ? null : doc.DocumentElement.SelectNodes("*");
        }

        /// <summary>
        /// 检查入口：有地图且检查项配置可读
        /// </summary>
        protected bool CheckEntranceLegality(Map map, string strCfgPath, string strCheckName, ref XmlNodeList nodeLst)
        {
            if (map == null)
            {
                WriteLog(string.Format("【{0}】没有地图，未检查", strCheckName));
                return false;
            }
            nodeLst = GetCheckNodeList(strCfgPath);
            return nodeLst != null;
        }

        protected void WriteLog(string strMsg)
        {
            if (!string.IsNullOrEmpty(_strFileLog))
            {
                File.AppendAllText(_strFileLog, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + strMsg + Environment.NewLine);
            }
        }

        protected string GetValueFromDataRow(DataRow dr, string strCol)
        {
            if (dr == null || !dr.Table.Columns.Contains(strCol) || dr[strCol] == DBNull.Value)
            {
                return "";
            }
            return dr[strCol].ToString();
        }

        /// <summary>
        /// 两个区类叠加(GIS_FID_Class1/2 为两类的对象号，不在该类中为 -1；同名字段取类2的值)，按各条件(DataTable 表达式)筛选叠加结果
        /// </summary>
        protected Dictionary<string, DataRow[]> CheckAttCoherenceBetweenTwoSfcls(SFeatureCls sfcls1, SFeatureCls sfcls2, OverlayType type,
            Dictionary<string, string> dicCondition, List<string> lstCol, double dTolerance)
        {
            if (sfcls1 == null || sfcls2 == null || dicCondition == null)
            {
                return null;
            }
            DataTable dt = new DataTable();
            foreach (string strCol in lstCol ?? new List<string>())
            {
                dt.Columns.Add(strCol, typeof(object));
            }
            foreach (string strCol in new string[] { "GIS_FID_Class1", "GIS_FID_Class2" })
            {
                if (!dt.Columns.Contains(strCol))
                {
                    dt.Columns.Add(strCol, typeof(object));
                }
            }
            Dictionary<long, NetTopologySuite.Geometries.Geometry> dic2 = ReadGeoms(sfcls2);
            HashSet<long> setHit2 = new HashSet<long>();
            foreach (KeyValuePair<long, NetTopologySuite.Geometries.Geometry> kv1 in ReadGeoms(sfcls1))
            {
                NetTopologySuite.Geometries.Geometry gRest = kv1.Value;
                foreach (KeyValuePair<long, NetTopologySuite.Geometries.Geometry> kv2 in dic2)
                {
                    if (!kv1.Value.EnvelopeInternal.Intersects(kv2.Value.EnvelopeInternal))
                    {
                        continue;
                    }
                    NetTopologySuite.Geometries.Geometry gInter = kv1.Value.Intersection(kv2.Value);
                    if (gInter.Area <= dTolerance * dTolerance)
                    {
                        continue;
                    }
                    setHit2.Add(kv2.Key);
                    gRest = gRest.Difference(kv2.Value);
                    AddRow(dt, sfcls1, kv1.Key, sfcls2, kv2.Key);
                }
                if (type != OverlayType.Intersect && gRest.Area > dTolerance * dTolerance)
                {
                    AddRow(dt, sfcls1, kv1.Key, null, -1);
                }
            }
            if (type == OverlayType.Union)
            {
                foreach (long lOid2 in dic2.Keys.Where(k => !setHit2.Contains(k)))
                {
                    AddRow(dt, null, -1, sfcls2, lOid2);
                }
            }
            Dictionary<string, DataRow[]> dicOut = new Dictionary<string, DataRow[]>();
            foreach (KeyValuePair<string, string> kv in dicCondition)
            {
                try
                {
                    dicOut[kv.Key] = dt.Select(kv.Value);
                }
                catch (Exception ex)
                {
                    WriteLog(string.Format("规则【{0}】的条件有误：{1}", kv.Key, ex.Message));
                    dicOut[kv.Key] = null;
                }
            }
            return dicOut;
        }

        private static Dictionary<long, NetTopologySuite.Geometries.Geometry> ReadGeoms(SFeatureCls sfcls)
        {
            Dictionary<long, NetTopologySuite.Geometries.Geometry> dic = new Dictionary<long, NetTopologySuite.Geometries.Geometry>();
            RecordSet rs = sfcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                NetTopologySuite.Geometries.Geometry g = GeomUtil.ToNts(rs.Geometry);
                if (g != null && !g.IsEmpty)
                {
                    dic[rs.CurrentID] = g;
                }
            }
            rs.Close();
            return dic;
        }

        private static void AddRow(DataTable dt, SFeatureCls sfcls1, long lOid1, SFeatureCls sfcls2, long lOid2)
        {
            DataRow dr = dt.NewRow();
            dr["GIS_FID_Class1"] = lOid1;
            dr["GIS_FID_Class2"] = lOid2;
            foreach (KeyValuePair<SFeatureCls, long> kv in new[] { new KeyValuePair<SFeatureCls, long>(sfcls1, lOid1), new KeyValuePair<SFeatureCls, long>(sfcls2, lOid2) })
            {
                Record rcd = kv.Key == null ? null : kv.Key.GetAtt(kv.Value);
                if (rcd == null)
                {
                    continue;
                }
                foreach (DataColumn col in dt.Columns)
                {
                    if (col.ColumnName.StartsWith("GIS_FID_Class") || rcd.Fields.FindField(col.ColumnName) < 0)
                    {
                        continue;
                    }
                    dr[col] = rcd.GetFldValByName(col.ColumnName) ?? DBNull.Value;
                }
            }
            dt.Rows.Add(dr);
        }
    }
}
