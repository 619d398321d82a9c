/*
 * Merges several MapGIS map documents (.mapx) into one new map document plus a new local
 * geodatabase. Each source has an .hdf file of the same base name beside it. The caller builds the
 * object with the source list and target path, then must call Init before Merge. Init uses
 * CheckGdb to attach each source database and confirm that the vector layers in its first map
 * share one spatial reference name, that all sources agree on it, and that no database named after
 * the target is attached yet. Only then does it set m_bIsCan, which Merge requires. Merge creates
 * the target database and registers the first source's spatial reference, then feeds every
 * source's first map through CopyMap, which recurses through group layers and hands other layers
 * to CopyVectLayer2Map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoMap;
using Bridador.BaseOper;
namespace Bridador.Survey
{
    /// <summary>
    /// 合并图集工具
    /// 要求：(1)各Mapx文件坐标系统一致，且要与目标目录中mapx坐标系一致
    ///       (2)各Mapx文件中的图层名不能含非法字符
    /// </summary>
    public partial class MergeGdbOper
    {
        /// <summary>
        /// True only after Init has passed every check; Merge refuses to run while this is false.
        /// </summary>
        public bool BIsCan
        {
            get { return m_bIsCan; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="lstResMapx">待合并的源mapx文件列表</param>
        /// <param name="strDesMapxPath">合并至mapx文件</param>
        /// <param name="bMathMpLyrName">尽量保证数据库中只存在一个同名图层</param>
        public MergeGdbOper(List<string> lstResMapx, string strDesMapxPath, bool bMathMpLyrName = true)
        {
            // No validation happens here; every check on these values is deferred to Init.
            m_lstResMapx = lstResMapx;
            m_strDesMapxPath = strDesMapxPath;
            m_bMathMpLyrName = bMathMpLyrName;
        }
        /// <summary>
        /// 初始化，并判断可否进行合并
        /// </summary>
        /// <param name="strMsg"></param>
        /// <param name="IsThread"></param>
        /// <returns></returns>
        public bool Init(out string strMsg, bool IsThread = false)
        {
            strMsg = "";
            // An empty source list or blank target fails before any directory or database work is
            // done.
            if (m_lstResMapx == null || m_lstResMapx.Count < 1 || string.IsNullOrWhiteSpace(m_strDesMapxPath))
            {
                strMsg = "参数为空！";
                return false;
            }

            DebugTool.yDebugStrTime("开始Init...");

            // The target directory is created if missing so the .hdf and .mapx can later be
            // written there; a creation exception becomes the returned message.
            string strDesDir = System.IO.Path.GetDirectoryName(m_strDesMapxPath);
            if (!Directory.Exists(strDesDir))
            {
                try
                {
                    Directory.CreateDirectory(strDesDir);
                }
                catch (Exception ex)
                {
                    strMsg = ex.Message;
                    return false;
                }
            }

            // Receives one spatial reference name per source from CheckGdb, in the same order as
            // m_lstResMapx, so index i here is reported against m_lstResMapx[i] below.
            List<string> lstDbRefName = new List<string>();
            foreach (string strMapxPath in m_lstResMapx)
            {
                if (string.IsNullOrWhiteSpace(strMapxPath))
                {
                    strMsg = "mapx文件路径为空！";
                    return false;
                }
                if (IsThread)
                {
                    System.Environment.SetEnvironmentVariable("ThreadStatus", string.Format(
                        "正在初始化[{0}]...", System.IO.Path.GetFileNameWithoutExtension(strMapxPath)));
                }
                // CheckGdb may detach and re-attach the source's database as a side effect; the
                // first failing source stops Init and its message is returned.
                if (!CheckGdb(strMapxPath, ref lstDbRefName, out strMsg))
                {
                    return false;
                }
            }
            //检查目标gdb是否已存在
            if (CheckGdbExits(Path.GetFileNameWithoutExtension(m_strDesMapxPath)))
            {
                strMsg = string.Format("目标地理数据库[{0}]已存在!", Path.GetFileNameWithoutExtension(m_strDesMapxPath));
                return false;
            }
            string strCommonRef = lstDbRefName[0];
            int cd = lstDbRefName.Count;
            // Every name is compared with the first. Example: names [A, A, B] fail at i = 2,
            // citing the first and third mapx paths.
            for (int i = 1; i < cd; ++i)
            {
                if (strCommonRef != lstDbRefName[i])
                {
                    strMsg = string.Format("[{0}]和[{1}]数据库的参考系不一致！",
                        m_lstResMapx[0], m_lstResMapx[i]);
                    return false;
                }
            }
            // This is the only place the flag is set, so Merge depends on a fully successful Init.
            m_bIsCan = true;
            return true;
        }
        /// <summary>
        /// 开始合并
        /// </summary>
        /// <param name="strMsg"></param>
        /// ①准备阶段：
        ///     判断获取未选图集的参考系  
        ///     创建目标数据库；
        ///     创建目标图层文档
        /// ②开始拷贝阶段：
        ///     遍历已选Mapx文件，循环合并
        ///         打开Document，放入内存
        ///         循环遍历分布于各Map，分布于各图组的Layer
        /// <returns></returns>
        public bool Merge(out string strMsg, bool IsThread = false)
        {
            strMsg = "";
            // Guard: Merge must follow a successful Init on the same instance.
            if (!m_bIsCan)
            {
                strMsg = "未进行初始化或初始化失败！";
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            try
            {
                DebugTool.yDebugStrTime("开始Merge...");
                //创建gdb
                DebugTool.yDebugStrTime("创建目标地理数据库");
                if (IsThread)
                {
                    System.Environment.SetEnvironmentVariable("ThreadStatus", "创建目标地理数据库...");
                }
                // The target .hdf sits beside the target mapx with the extension swapped. Example:
                // out\merged.mapx gives out\merged.hdf and database name merged. A path with no
                // dot makes Substring throw, which the outer catch reports.
                string strGdbPath = m_strDesMapxPath.Substring(0, m_strDesMapxPath.LastIndexOf('.')) + ".hdf";
                string strGdbName = System.IO.Path.GetFileNameWithoutExtension(strGdbPath);
                // A return value below 1 from AttatchOrCreatGdb is treated as failure to create or
                // attach the target database.
                if (BaseDbOper.AttatchOrCreatGdb(strGdbPath, strGdbName, 20u, 2u, true) < 1)
                {
                    strMsg = string.Format("创建数据库[{0}]失败！", strGdbName);
                    DebugTool.yDebugStrTime(strMsg);
                    return false;
                }
                // Reopens the database by name through the local server; the handle is owned here
                // and closed after copying.
                DataBase gdb = GetGdb(strGdbName);
                if (gdb == null)
                {
                    strMsg = string.Format("创建数据库[{0}]失败！", strGdbName);
                    return false;
                }
                //准备新建Document
                string strMapxPath = m_lstResMapx[0];
                // The first source is opened up front only to supply the output map name, the
                // document title and the spatial reference.
                Document docSrId = new Document();
                docSrId.Open(strMapxPath);
                Maps mapsSrId = docSrId.GetMaps();
                Map mapSrId = mapsSrId.GetMap(0);
                DebugTool.yDebugStrTime("获取参考系ID");
                if (IsThread)
                {
                    System.Environment.SetEnvironmentVariable("ThreadStatus", "获取参考系ID...");
                }
                List<MapLayer> lstL = new List<MapLayer>();
                BaseMapOper.bridadorMapGetAllLayer(mapSrId, ref lstL);
                // Uses the first layer that bridadorMapGetAllLayer returns. Init checked that the
                // sources share one reference name, so this reference stands for all of them.
                SRefData refData = lstL[0].GetSrefInfo();
                // Registers the reference in the target database; the positive ID returned is
                // passed to every layer copy.
                int nSrId = gdb.SpatialRefMng.AppendEx(refData);
                lstL.Clear();
                if (!(nSrId > 0))
                {
                    strMsg = "获取参考系ID失败！";
                    DebugTool.yDebugStrTime(strMsg);
                    // On failure the target database is closed here because the method returns
                    // before the normal close below.
                    if (gdb.HasOpened)
                    {
                        gdb.Close();
                        gdb.Dispose();
                    }
                    return false;
                }
                DebugTool.yDebugStrTime("开始批量导入地图");
                if (IsThread)
                {
                    System.Environment.SetEnvironmentVariable("ThreadStatus", "开始批量导入地图...");
                }
                // One output map collects the layers of all sources and is named after the first
                // source's first map.
                Map mapOut = new Map();
                mapOut.Name = mapSrId.Name;
                Document docDes = new Document();
                docDes.Title = docSrId.Title;
                int nMapxCount = m_lstResMapx.Count;
                bool bAllSuc = true;
                // At i = 0 the first source is closed and reopened, so its layers are copied
                // exactly like the others.
                for (int i = 0; i < nMapxCount; ++i)
                {
                    strMapxPath = m_lstResMapx[i];
                    strMsg = string.Format("正在导入{0}...", System.IO.Path.GetFileNameWithoutExtension(strMapxPath));
                    // Progress text goes into the process environment variable ThreadStatus, where
                    // a watching thread can read it.
                    System.Environment.SetEnvironmentVariable("ThreadStatus", strMsg);
                    DebugTool.yDebugStrTime(strMsg);
                    // The previous source document is closed without saving before the next one
                    // opens, so only one source is open at a time.
                    if (docSrId != null)
                    {
                        docSrId.Close(false);
                        docSrId.Dispose();
                    }
                    docSrId = new Document();
                    docSrId.Open(strMapxPath);
                    mapsSrId = docSrId.GetMaps();
                    mapSrId = mapsSrId.GetMap(0);
                    // strMsg is cleared before each CopyMap, so any text left afterwards marks
                    // this source as failed. A failure does not stop the loop.
                    strMsg = "";
                    CopyMap(mapSrId, mapOut, gdb, ref strMsg, nSrId);
                    if (!string.IsNullOrWhiteSpace(strMsg))
                    {
                        bAllSuc = false;
                    }
                }
                // The target database is closed before the document is saved; the layers already
                // copied stay in it.
                if (gdb.HasOpened)
                {
                    gdb.Close();
                    gdb.Dispose();
                }
                DebugTool.yDebugStrTime("保存合并结果...");
                if (IsThread)
                {
                    System.Environment.SetEnvironmentVariable("ThreadStatus", "保存合并结果...");
                }
                //保存结果
                Maps mapsDes = docDes.GetMaps();
                // The accumulated map is appended to the new document, which is saved to the
                // target mapx path.
                mapsDes.Append(mapOut);
                docDes.SaveAs(m_strDesMapxPath);
                mapOut.Dispose();
                docDes.Close(true);
                docDes.Dispose();
                // Partial failure still leaves a saved result, but the method returns false with a
                // summary message.
                if (!bAllSuc)
                {
                    strMsg = "合并完成，但存在合并失败记录！";
                    return false;
                }
            }
            catch (Exception exError)
            {
                // Any exception during the merge is turned into a returned message.
                strMsg = "合并失败：" + exError.Message;
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 把地图对象复制到另一个地图对象
        /// </summary>
        /// <param name="map">源地图</param>
        /// <param name="mapOut">目标地图</param>
        /// <param name="nSrId">复制目标坐标系ID</param>
        /// <param name="bClear">是否清除空对象</param>
        public static void CopyMap(Map map, Map mapOut, DataBase gdbOut, ref string strMsg, int nSrId = 0, bool bClear = false)
        {
            DebugTool.yDebugStrTime("开始拷贝地图：CopyMap...");
            // A null argument sets strMsg, which Merge reads as a failed source.
            if (map == null || mapOut == null || gdbOut == null)
            {
                strMsg = "参数为空！";
                return;
            }

            //循环复制图层
            int cd = map.LayerCount;
            // Only top-level layers are walked here. Groups recurse and other layers are copied
            // directly, with the same database, reference ID and bClear passed through.
            for (int i = 0; i < cd; i++)
            {
                MapLayer lyr = map.get_Layer(i);
                if (lyr == null)
                    continue;
                if (lyr is GroupLayer)
                {
                    // strMsg travels by ref through the recursion, so messages set at any nesting
                    // depth reach Merge.
                    CopyGroupLayer2Map(lyr as GroupLayer, mapOut, gdbOut, ref strMsg, nSrId, bClear);
                }
                else
                    CopyVectLayer2Map(lyr, mapOut, gdbOut, ref strMsg, nSrId, bClear);
            }
            DebugTool.yDebugStrTime("完成拷贝地图：CopyMap...");
        }
        /// <summary>
        /// 拷贝图层组
        /// </summary>
        /// <param name="gLyr"></param>
        /// <param name="mapOut"></param>
        /// <param name="gdbOut"></param>
        public static void CopyGroupLayer2Map(GroupLayer gLyr, Map mapOut, DataBase gdbOut, ref string strMsg, int nSrId = 0, bool bClear = false)
        {
            //获取图层组
            if (gLyr == null || mapOut == null || gdbOut == null)
            {
                strMsg = "参数为空！";
                return;
            }
            // The output group is found by name, so same-named groups from different sources merge
            // into one group in mapOut.
            GroupLayer gOut = BaseMapOper.bridadorMapGetGroupLayer(mapOut, gLyr.Name);
            //创建
            if (gOut == null)
            {
                gOut = new GroupLayer();
                gOut.Name = gLyr.Name;
                mapOut.Append(gOut);
                gOut.Dispose();
            }
            // Children are copied with mapOut, not gOut, as the target, so nested groups are also
            // looked up by name in mapOut.
            int cd = gLyr.Count;
            for (int i = 0; i < cd; i++)
            {
                MapLayer lyr = gLyr[i];
                if (lyr is GroupLayer)
                {
                    CopyGroupLayer2Map(lyr as GroupLayer, mapOut, gdbOut, ref strMsg, nSrId, bClear);
                }
                else
                    CopyVectLayer2Map(lyr, mapOut, gdbOut, ref strMsg, nSrId, bClear);
            }
        }

        /// <summary>
        /// 检查指定路径mapx的信息
        /// </summary>
        /// <param name="strMapxPath"></param>
        /// <param name="LstRefName"></param>
        /// <param name="strMsg"></param>
        /// <returns></returns>
        public static bool CheckGdb(string strMapxPath, ref List<string> LstRefName, out string strMsg)
        {
            strMsg = "";
            if (string.IsNullOrWhiteSpace(strMapxPath))
            {
                strMsg = "参数为空！";
                return false;
            }
            DebugTool.yDebugStrTime(string.Format("Check[{0}]!", strMapxPath));
            if (!File.Exists(strMapxPath))
            {
                strMsg = string.Format("不存在文件[{0}]!", strMapxPath);
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }

            // The source database is expected under the mapx base name, with its .hdf file beside
            // the mapx.
            string strGdbName = Path.GetFileNameWithoutExtension(strMapxPath);
            string strGdbPath = strMapxPath.Substring(0, strMapxPath.LastIndexOf('.')) + ".hdf";
            if (!File.Exists(strGdbPath))
            {
                strMsg = string.Format("不存在文件[{0}]!", strGdbPath);
                DebugTool.yDebugStrTime(strMsg);
                return false;
            }

            string gdbURL = "gdbp://MapGisLocal/" + strGdbName + "/";
            MapGIS.GeoDataBase.DataBase curDataBase = MapGIS.GeoDataBase.DataBase.OpenByURL(gdbURL);
            if (curDataBase != null)
            {
                List<DBInfo> lstDbinfoCanRenameSp1 = curDataBase.GetDBInfo(HDFType.LocalHDF);
                string strOldHdfFile = lstDbinfoCanRenameSp1[0].DataBaseFileInfo.FilePath;
                FileInfo hdfInfo = new FileInfo(strGdbPath);
                FileInfo hdfOldInfo = new FileInfo(strOldHdfFile);
                // FullName yields absolute paths on both sides. If the attached database uses a
                // different .hdf than the one beside the mapx, it is detached and the expected
                // file is attached under the same name.
                if (hdfInfo.FullName != hdfOldInfo.FullName)
                {
                    DebugTool.yDebugStrTime(string.Format("数据库[{0}]已附加，且hdf路径不一致，尝试解除附加!", strGdbName));
                    if (!BaseDbOper.DetachLocalDB(curDataBase))
                    {
                        strMsg = "解除附加数据库失败！";
                        DebugTool.yDebugStrTime(strMsg);
                        return false;
                    }

                    DataBase gdbTemp = BaseDbOper.AttatchHDF(strGdbPath, strGdbName);
                    if (gdbTemp == null)
                    {
                        strMsg = string.Format("附加数据库[{0}]失败！", strGdbName);
                        DebugTool.yDebugStrTime(strMsg);
                        return false;
                    }
                }
                // Only this handle is closed; the attachment stays in place for Merge to use.
                if (curDataBase.HasOpened)
                {
                    curDataBase.Close();
                }
                curDataBase.Dispose();
            }
            else//重新连接数据库
            {
                // Nothing is attached under this name, so the .hdf beside the mapx is attached.
                DataBase gdbTemp = BaseDbOper.AttatchHDF(strGdbPath, strGdbName);
                if (gdbTemp == null)
                {

                    strMsg = string.Format("附加数据库[{0}]失败！", strGdbName);
                    DebugTool.yDebugStrTime(strMsg);
                    return false;
                }
            }
            //检查每个图层类型及参考系是否一致
            bool bAllCan = false;
            Document docTemp = new Document();
            try
            {
                docTemp.Open(strMapxPath);
                Maps mapsTemp = docTemp.GetMaps();
                if (mapsTemp.Count <= 0)
                {
                    strMsg = string.Format("[{0}]中地图文档为空！", strGdbName);
                    DebugTool.yDebugStrTime(strMsg);
                }
                else
                {
                    // Only the first map is checked, which matches Merge reading only GetMap(0)
                    // from each source.
                    Map mapTemp = mapsTemp.GetMap(0);

                    List<MapLayer> lstMapLayers = new List<MapLayer>();
                    BaseMapOper.bridadorMapGetAllLayer(mapTemp, ref lstMapLayers);
                    if (lstMapLayers.Count <= 0)
                    {
                        strMsg = string.Format("[{0}]中地图为空！", strGdbName);
                        DebugTool.yDebugStrTime(strMsg);
                    }
                    else
                    {
                        List<string> lstRefName = new List<string>();
                        bool bSame = true;
                        foreach (MapLayer lyrT in lstMapLayers)
                        {
                            // Non-vector layers take no part in the reference comparison.
                            if (!(lyrT is VectorLayer))
                                continue;
                            SRefData refDataCurr = lyrT.GetSrefInfo();
                            if (refDataCurr == null || string.IsNullOrWhiteSpace(refDataCurr.SRSName))
                            {
                                strMsg = string.Format("[{0}]中[{1}]的参考系为空！", strGdbName, lyrT.Name);
                                DebugTool.yDebugStrTime(strMsg);
                                bSame = false;
                                break;
                            }

                            // The first vector layer's reference name becomes the expected one.
                            // Example: names X, X, Y stop at the third layer with a mismatch.
                            if (lstRefName.Count > 0)
                            {
                                if (refDataCurr.SRSName != lstRefName[0])
                                {
                                    strMsg = string.Format("[{0}]中图层参考系不一致！", strGdbName);
                                    DebugTool.yDebugStrTime(strMsg);
                                    bSame = false;
                                    break;
                                }
                            }
                            else
                            {
                                lstRefName.Add(refDataCurr.SRSName);
                            }
                        }
                        if (bSame)
                        {
                            bAllCan = true;
                            // A null list is allowed, in which case only the checks run and no
                            // reference name is collected.
                            if (LstRefName != null)
                            {
                                LstRefName.Add(lstRefName[0]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged but not copied into strMsg.
                DebugTool.yDebugStrTime(ex.Message);
            }
            finally
            {
                // The document is always closed without saving, whatever the outcome.
                docTemp.Close(false);
                docTemp.Dispose();
            }
            return bAllCan;
        }

        /// <summary>
        /// 检查指定的地理数据库是否存在
        /// </summary>
        /// <param name="strGdbName"></param>
        /// <returns></returns>
        public static bool CheckGdbExits(string strGdbName)
        {
            if (string.IsNullOrWhiteSpace(strGdbName))
                return false;
            // A non-null result means a database of this name is attached. The handle is closed at
            // once, so the call only tests whether the name exists.
            string gdbURL = "gdbp://MapGisLocal/" + strGdbName + "/";
            MapGIS.GeoDataBase.DataBase curDataBase = MapGIS.GeoDataBase.DataBase.OpenByURL(gdbURL);
            if (curDataBase != null)
            {
                if (curDataBase.HasOpened)
                {
                    curDataBase.Close();
                }
                curDataBase.Dispose();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取gdb
        /// </summary>
        /// <param name="strGdbName"></param>
        /// <returns></returns>
        public static DataBase GetGdb(string strGdbName)
        {
            if (string.IsNullOrWhiteSpace(strGdbName))
                return null;
            Server vserver = new Server();
            // Connects to the local server without credentials. A database that opens is returned
            // to the caller, who must close and dispose it; null is returned if the connection
            // fails.
            if (vserver.Connect("MapGisLocal", null, null))
            {
                DataBase gdb = vserver.OpenGDB(strGdbName);
                vserver.DisConnect();
                vserver.Dispose();
                return gdb;
            }
            else
            {
                vserver.Dispose();
                return null;
            }
        }


        #region 字段
        /// <summary>
        /// The order matters: index 0 supplies the output map name, the document title and the
        /// spatial reference.
        /// </summary>
        private List<string> m_lstResMapx = null;
        /// <summary>
        /// Its base name also names the new database and its .hdf file.
        /// </summary>
        private string m_strDesMapxPath = null;
        private bool m_bMathMpLyrName;
        /// <summary>
        /// Set only at the end of a successful Init.
        /// </summary>
        private bool m_bIsCan = false;
        #endregion 字段
    }
}
