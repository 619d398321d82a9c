/*
 * Turns one catalog row into a survey result's classification codes and display names, kept per
 * classification key present in that row. PrjName and PrjShowName render those pairs. LyrInfos
 * scans a layer catalog, either the one given to the constructor or the whole table read from the
 * data-center SQLite database. It keeps the rows whose classification columns agree with every
 * stored code and turns each into a LayerNodeInfo. A PrjInfo made without a row holds no codes and
 * so reports no layers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using Bridador.BaseDC.GeoAtt;
using Bridador.BaseDC.MetaData;

namespace Bridador.BaseDC
{
    /// <summary>
    /// 成果目录中的一个图层
    /// </summary>
    public class LayerNodeInfo
    {
        /// <summary>
        /// 图层类型：0 矢量，1 表格，2 栅格
        /// </summary>
        public int LayerDataType { get; set; }
        /// <summary>
        /// 图层中文名(图层简称标注)
        /// </summary>
        public string StrLayerDescribe { get; set; }
        /// <summary>
        /// 图层简称
        /// </summary>
        public string StrLayerCode { get; set; }
        /// <summary>
        /// Filled from the catalog's URL column, or empty when the catalog has no such column.
        /// </summary>
        public string StrUrl { get; set; }
    }

    /// <summary>
    /// 一份调查成果(专题图件)：行政区划、专题、年度、比例尺确定；PrjName 为分类信息串
    /// </summary>
    public class PrjInfo
    {
        /// <summary>
        /// Key to code; the constructor always writes m_dicName for the same key, which PrjName and
        /// PrjShowName rely on when they index m_dicName by m_dicCode's keys.
        /// </summary>
        private Dictionary<string, string> m_dicCode = new Dictionary<string, string>();
        private Dictionary<string, string> m_dicName = new Dictionary<string, string>();
        /// <summary>
        /// Nothing caches a catalog read from the database, so with a null table every LyrInfos
        /// call reads the database again.
        /// </summary>
        private DataTable m_dtLayer = null;

        public PrjInfo()
        {
        }

        /// <summary>
        /// 由目录行建立
        /// </summary>
        /// <param name="row">含各分类键的代码列与标注列</param>
        /// <param name="nLevel">目录级别</param>
        /// <param name="dtLayer">图层目录；为空时从数据中心库读</param>
        public PrjInfo(DataRow row, int nLevel, DataTable dtLayer)
        {
            m_dtLayer = dtLayer;
            if (row == null)
            {
                return;
            }
            foreach (string strKey in ClassifyKeys.Keys)
            {
                // Keys without a column in the row are left out of both dictionaries, so IsMine
                // later compares only the keys this row carried.
                if (!row.Table.Columns.Contains(strKey))
                {
                    continue;
                }
                string strCode = Convert.ToString(row[strKey]);
                string strNameCol = strKey + ClassifyKeys.strNameSuffix;
                string strName = row.Table.Columns.Contains(strNameCol) ? Convert.ToString(row[strNameCol]) : strCode;
                m_dicCode[strKey] = strCode;
                m_dicName[strKey] = string.IsNullOrEmpty(strName) ? strCode : strName;
            }
        }

        /// <summary>
        /// 分类信息串："键=代码(名称);键=代码(名称)"
        /// </summary>
        public string PrjName
        {
            get
            {
                // Each key gives "key=code(name)", joined by ';', e.g. key A with code 01 and name
                // X gives "A=01(X)".
                return string.Join(";", m_dicCode.Keys.Select(k => string.Format("{0}={1}({2})", k, m_dicCode[k], m_dicName[k])));
            }
        }

        /// <summary>
        /// 显示名：各键名称依次相连
        /// </summary>
        public string PrjShowName
        {
            // Names are joined with no separator.
            get { return string.Join("", m_dicCode.Keys.Select(k => m_dicName[k])); }
        }

        /// <summary>
        /// 键的代码；无此键为空串
        /// </summary>
        internal string GetCode(string strKey)
        {
            string strCode;
            return m_dicCode.TryGetValue(strKey, out strCode) ? strCode : "";
        }

        /// <summary>
        /// 本成果的图层(无分类信息时没有)
        /// </summary>
        public List<LayerNodeInfo> LyrInfos()
        {
            List<LayerNodeInfo> lstInfo = new List<LayerNodeInfo>();
            // Without this guard IsMine would accept every catalog row, since it has no codes to
            // compare.
            if (m_dicCode.Count == 0)
            {
                return lstInfo;
            }
            DataTable dt = m_dtLayer ?? ReadCatalog();
            if (dt == null)
            {
                return lstInfo;
            }
            foreach (DataRow row in dt.Rows)
            {
                if (!IsMine(row))
                {
                    continue;
                }
                LayerNodeInfo info = new LayerNodeInfo();
                info.StrLayerCode = GetText(row, PrjCatalogTable.strLayerCode);
                info.StrLayerDescribe = GetText(row, PrjCatalogTable.strLayerCode + ClassifyKeys.strNameSuffix);
                info.StrUrl = GetText(row, PrjCatalogTable.strUrl);
                int nType;
                // A missing or non-numeric type column falls back to 0, the vector type.
                info.LayerDataType = int.TryParse(GetText(row, PrjCatalogTable.strLayerType), out nType) ? nType : 0;
                lstInfo.Add(info);
            }
            return lstInfo;
        }

        /// <summary>
        /// 本成果的图层简称
        /// </summary>
        public List<string> LyrInfosEx()
        {
            return LyrInfos().Select(g => g.StrLayerCode).Where(g => !string.IsNullOrEmpty(g)).ToList();
        }

        private bool IsMine(DataRow row)
        {
            foreach (KeyValuePair<string, string> kv in m_dicCode)
            {
                // A catalog row without a key's column is not rejected on that key; only a present
                // column whose text differs from the stored code excludes the row.
                if (row.Table.Columns.Contains(kv.Key) && Convert.ToString(row[kv.Key]) != kv.Value)
                {
                    return false;
                }
            }
            return true;
        }

        private static string GetText(DataRow row, string strCol)
        {
            return row.Table.Columns.Contains(strCol) ? Convert.ToString(row[strCol]) : "";
        }

        private DataTable ReadCatalog()
        {
            // Loads the entire catalog table; the connection is disposed once the adapter has
            // filled it.
            DataTable dt = new DataTable(PrjCatalogTable.strTable);
            using (SQLiteConnection conn = DC.DcDataBase.Open())
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM " + PrjCatalogTable.strTable, conn))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
            {
                adapter.Fill(dt);
            }
            return dt;
        }
    }
}
