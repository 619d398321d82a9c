/*
 * Finds update packages under a chosen folder and prepares map layers for change work.
 * AnalysisVCTFolder accepts either a folder named "第三次国土调查统一时点更新成果" or a parent that holds such
 * folders. For each package it pairs the *GX.vct file with its *GXGC.vct file in 更新数据包\标准格式数据,
 * fills InreamentVct records and returns a status code. DataPropertyUpgrade brings every vector
 * layer of a map to the standard fields plus the change fields and can drop layers with no vector
 * data.
 */
using Bridador.BaseOper;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{ 
    /// <summary>
    /// 增量相关的辅助类-第三次调查时点更新
    /// </summary>
    public class IncrementUnionDataOper
    {
        /// <summary>
        /// 获取目标文件夹路径下的。vct文件及对应的文件夹路径
        /// </summary>
        /// <param name="strFolderPath"></param>
        /// <param name="vctIncLst"></param>
        /// <returns></returns>
        public static short AnalysisVCTFolder(string strFolderPath, ref List<InreamentVct> vctIncLst)
        {
            //检查文件夹路径-
            //必须为第三次更新数据包路径（存在更新数据包\标准格式数据\**.vct）
            if (string.IsNullOrWhiteSpace(strFolderPath) || !Directory.Exists(strFolderPath))
            {
                // Return codes: -1 bad path, -2 no matching subfolder, -3 no subfolder with the
                // standard data folder, -4 no usable GX/GXGC pair, and 1 when at least one pair is
                // found. On -1 the caller's list is left as passed.
                return -1;
            }
            // The list is replaced rather than appended to, so earlier results in it are lost.
            vctIncLst = new List<InreamentVct>();
            string strRealPath = "";
            //如果为第三次国土调查统一时点更新成果路径
            if (strFolderPath.EndsWith("第三次国土调查统一时点更新成果"))
            {
                // A folder with the exact suffix is itself one package and yields at most one
                // entry.
                strRealPath = strFolderPath;
                if (!Directory.Exists(string.Format("{0}\\更新数据包\\标准格式数据", strRealPath)))
                {
                    return -3;
                }
                var d = new DirectoryInfo(string.Format("{0}\\更新数据包\\标准格式数据", strRealPath));
                var fileInfos = d.GetFiles("*.vct");
                if (fileInfos == null || fileInfos.Length == 0)
                {
                    return -4;
                }
                // Names are compared upper-cased, so letter case is ignored. A *GXGC.VCT name ends
                // in "GC.VCT" and is not picked here. If several files match, the first one
                // GetFiles returns is used.
                var strSelecGxFileName = fileInfos.Where(x => x.Name.ToUpper().EndsWith("GX.VCT")).ToArray();
                if (strSelecGxFileName == null || strSelecGxFileName.Length<1)
                {
                    return -4;
                }
                // The prefix before GX.VCT gives the partner name: "ABCGX.VCT" yields "ABC", and
                // the search then looks for "ABCGXGC.VCT". A bare "GX.VCT" leaves an empty prefix,
                // and the search looks for "GXGC.VCT".
                var strBaseName = strSelecGxFileName[0].Name.ToUpper().Replace("GX.VCT", "");
                FileInfo[] strSelecGxgcFileName = null;
                //找到对应的gxgc的文件名
                if (string.IsNullOrWhiteSpace(strBaseName))
                {
                    strSelecGxgcFileName = fileInfos.Where(x => x.Name.ToUpper() == "GXGC.VCT").ToArray();
                }
                else
                {
                    strSelecGxgcFileName = fileInfos.Where(x => x.Name.ToUpper() == string.Format("{0}GXGC.VCT", strBaseName)).ToArray();
                }
                if (strSelecGxgcFileName == null || strSelecGxgcFileName.Length == 0)
                {
                    return -4;
                }
                // Paths keep the original file-name case from FullName. strDbUrl and strDbName are
                // left null here.
                InreamentVct vctObj = new InreamentVct()
                {
                    strVctAchievePath = strRealPath,
                    strGxgcVctPath = strSelecGxgcFileName[0].FullName,
                    strGxVctPath = strSelecGxFileName[0].FullName,
                };
                vctIncLst.Add(vctObj);
            }
            else //否则的话需要遍历子目录
            {
                var d = new DirectoryInfo(strFolderPath);
                // Only direct children whose names end with the suffix are examined, and the
                // suffix test below is repeated on each full name.
                var directionInfos = d.GetDirectories("*第三次国土调查统一时点更新成果");
                bool bFlag = false;
                /*取文件夹下所有符合格式要求的数据*/
                foreach (var item in directionInfos)
                {
                    if (item.FullName.EndsWith("第三次国土调查统一时点更新成果"))
                    {
                        if (Directory.Exists(string.Format("{0}\\更新数据包\\标准格式数据", item.FullName)))
                        {
                            // bFlag is set as soon as a standard data folder exists, even if no
                            // pair is later found there; that case ends in -4 rather than -3.
                            bFlag = true;
                            var di = new DirectoryInfo(string.Format("{0}\\更新数据包\\标准格式数据", item.FullName));
                            var fileInfos = di.GetFiles("*.vct");
                            if (fileInfos == null || fileInfos.Length == 0)
                            { 
                                // A package that lacks either file is skipped, and the search
                                // carries on with the next folder.
                                continue;
                            }
                            var str = fileInfos.Where(x => x.Name.ToUpper().EndsWith("GX.VCT")).ToArray();
                            if (str == null || str.Length < 1)
                            {
                                continue;
                            }
                            var strBaseName = str[0].Name.ToUpper().Replace("GX.VCT","");
                            FileInfo[] vctFileInfos = null;
                            //找到对应的gxgc的文件名
                            if (string.IsNullOrWhiteSpace(strBaseName))
                            {
                                vctFileInfos = fileInfos.Where(x => x.Name.ToUpper() == "GXGC.VCT").ToArray();
                            }
                            else
                            {
                                vctFileInfos = fileInfos.Where(x => x.Name.ToUpper() == string.Format("{0}GXGC.VCT", strBaseName)).ToArray();
                            }
                            if (vctFileInfos==null || vctFileInfos.Length==0)
                            { 
                                continue;
                            }
                            InreamentVct vctObj = new InreamentVct()
                            {
                                strVctAchievePath = item.FullName,
                                strGxgcVctPath = vctFileInfos[0].FullName,
                                strGxVctPath = str[0].FullName,
                            };
                            vctIncLst.Add( vctObj);
                        }
                    }
                }
                
                // These checks run after the loop. With no matching subfolders the loop does
                // nothing, and -2 is returned.
                if (directionInfos==null || directionInfos.Length==0)
                { 
                    return -2;
                }
                if (!bFlag)
                {
                    return -3;
                }
            }
            // Reached by both branches; an empty list after the search gives -4.
            if (vctIncLst == null || vctIncLst.Count == 0)
            {
                return -4;
            }

            return 1;
        }

        /// <summary>
        /// 数据进行字段属性升级
        /// </summary> 
        public static bool DataPropertyUpgrade(Map map, bool bRemoveNoBindLayer = true)
        {
            // Returns false for a null map, a map with no layers or an empty layer list. Otherwise
            // it returns true, whatever the per-layer steps do.
            if (map == null || map.LayerCount == 0)
            {
                return false;
            }
            List<MapLayer> removeLst = new List<MapLayer>();
            //获取所有图层
            List<MapLayer> vaildLyrLst = new List<MapLayer>();
            // The layer list is filled by BaseMapOper before any change is made to the map.
            BaseMapOper.bridadorMapGetAllLayer(map, ref vaildLyrLst);
            if (vaildLyrLst == null || vaildLyrLst.Count == 0)
            {
                return false;
            }
            #region 进行数据升级
            foreach (var item in vaildLyrLst)
            {
                if (item==null)
                {
                    continue;
                }
                // Layers whose data is not a vector class are only queued for removal. Vector
                // classes get ModifyFieldsByStd with their own class name, then AddAlterFields.
                var curCls = item.GetData() as IVectorCls;
                if (curCls == null)
                {
                    removeLst.Add(item);
                    continue;
                }
                //数据字段属性升级
                Bridador.DcMainUI.DcDataUpLoader.ModifyFieldsByStd(curCls, curCls.ClsName);
                DebugTool.yDebugStrTime("添加变更默认字段...");
                //数据增加默认字段
                Bridador.MGBaseSurvey.SurveyFldOper.AddAlterFields(curCls, false);
            }
            #endregion
            #region 将没有数据绑定的图层进行移除
            // Removal waits until every layer has been processed. Each queued layer is taken out
            // of its parent group or the map, and a layer with any other parent stays.
            if (bRemoveNoBindLayer)
            {
                foreach (var item in removeLst)
                {

                    if (item.Parent is GroupLayer)
                    {
                        (item.Parent as GroupLayer).Remove(item);
                    }
                    else if (item.Parent is Map)
                    {
                        (item.Parent as Map).Remove(item);
                    }
                }
            }
            #endregion
            return true;
        }
    }

    /// <summary>
    /// 增量更新数据包对应的文件路径信息
    /// </summary>

    public class InreamentVct
    {
        /// <summary>
        /// 第三次国土调查统一时点更新成果
        /// </summary>
        public string strVctAchievePath = null;
        /// <summary>
        /// 调查图层对应的*GX.vct文件路径
        /// </summary>
        public string strGxVctPath = null;
        /// <summary>
        /// 调查图层对应的*GXGC.vct文件路径
        /// </summary>
        public string strGxgcVctPath = null;
        //增量更新相应的工作空间url
        public string strDbUrl = null;
        //增量更新拟输出的工作空间名称
        public string strDbName = null;
    }
    
    
}
