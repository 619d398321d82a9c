/*
 * Exported entry points for VCT conversion, called with a native map handle or a database login.
 * Exports resolve the handle to a Map through FindMap and pass it, the settings struct and a
 * version string to VctWriter. Imports of both versions share VctToGis. VctToGis parses the whole
 * file with VctReader, connects to the server and opens the geodatabase, lets the reader create
 * classes and append objects, and closes the database in every case.
 */
using System;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;

namespace BridadorBaseClrCls
{
    /// <summary>
    /// VCT(国土调查矢量交换格式)与地理数据库的互转
    /// </summary>
    public static class BaseFun
    {
        /// <summary>
        /// 地图中配置为导出的图层写成VCT 2.0文件
        /// </summary>
        /// <param name="strVctPath">VCT文件路径</param>
        /// <param name="hMap">地图句柄(当前文档中的地图)</param>
        public static bool CLR_ConvGisToVct(string strVctPath, IntPtr hMap, ref StruMapGis2VCT stru)
        {
            // The two export entry points differ only in the version string. FindMap returns null
            // when no open map has this handle.
            return VctWriter.Write(strVctPath, FindMap(hMap), stru, "2.0");
        }

        /// <summary>
        /// 地图中配置为导出的图层写成VCT 3.0文件
        /// </summary>
        public static bool CLR_ConvGisToVct3_0(string strVctPath, IntPtr hMap, ref StruMapGis2VCT stru)
        {
            return VctWriter.Write(strVctPath, FindMap(hMap), stru, "3.0");
        }

        /// <summary>
        /// VCT 2.0文件导入地理数据库(数据集名不空时类建在该要素数据集中)
        /// </summary>
        public static bool CLR_VctConvVctToGis(string strVctPath, string strServer, string strUser, string strPwd, string strGdbName, string strDatasetName, ref StruVCT2MAPGIS stru)
        {
            return VctToGis(strVctPath, strServer, strUser, strPwd, strGdbName, strDatasetName, stru);
        }

        /// <summary>
        /// VCT 3.0文件导入地理数据库
        /// </summary>
        public static bool CLR_VctConvVctToGis3_0(string strVctPath, string strServer, string strUser, string strPwd, string strGdbName, string strDatasetName, ref StruVCT2MAPGIS stru)
        {
            // Same path as the 2.0 import; the reader does not tell the versions apart.
            return VctToGis(strVctPath, strServer, strUser, strPwd, strGdbName, strDatasetName, stru);
        }

        private static bool VctToGis(string strVctPath, string strServer, string strUser, string strPwd, string strGdbName, string strDatasetName, StruVCT2MAPGIS stru)
        {
            // nZoneMode 1 makes the reader strip zone digits from X. The file is fully parsed
            // here, before any connection is made, so a bad file never touches the database.
            VctReader reader = VctReader.Read(strVctPath, stru.nZoneMode == 1, false);
            if (reader == null || string.IsNullOrEmpty(strGdbName))
            {
                return false;
            }
            Server svr = new Server();
            // OpenGDB is tried only after a successful Connect, so a failed login also ends with
            // db null.
            DataBase db = svr.Connect(strServer, strUser, strPwd) ? svr.OpenGDB(strGdbName) : null;
            if (db == null)
            {
                DebugTool.yDebugStr("导入VCT：打不开地理数据库{0}/{1}", strServer, strGdbName);
                return false;
            }
            try
            {
                // With no dataset name, 0 is passed as the dataset ID and the classes are created
                // outside any feature dataset.
                int iDsId = string.IsNullOrEmpty(strDatasetName) ? 0 : db.CreateFds(strDatasetName);
                return reader.Import(db, iDsId, stru);
            }
            finally
            {
                // Closing in finally releases the database even when Import throws.
                db.Close();
            }
        }

        /// <summary>句柄对应的地图：当前地图或当前文档中的地图</summary>
        private static Map FindMap(IntPtr hMap)
        {
            // The current map is checked first. Then the maps of the current document are scanned
            // in order, and the first one with a matching handle wins.
            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map != null && map.Handle == hMap)
            {
                return map;
            }
            Maps maps = BaseGlobalOper.bridadorGetCurMaps();
            for (int i = 0; maps != null && i < maps.Count; i++)
            {
                if (maps.GetMap(i).Handle == hMap)
                {
                    return maps.GetMap(i);
                }
            }
            DebugTool.yDebugStr("导出VCT：找不到句柄为{0}的地图", hMap);
            return null;
        }
    }
}
