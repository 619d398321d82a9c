/*
 * Colours the region layers of the current subject by writing a configured fill colour into each
 * feature's region info. ReadConfigInfo must run first: it reads layer names and key fields from
 * template\Flag.ini, finds each layer inside the current subject's group layer and queues a
 * ColorRecord for it. StartGiveColor then walks that queue and loads each layer's colours through
 * GetColorInfo and GetColorIDByRGBStr. When the office connection type is SQL SERVER it hands the
 * layer to DealSqlServer; otherwise it updates the features one by one. The CBaseOleDb created in
 * the constructor is closed by DealSqlServer and again at the end of StartGiveColor.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Bridador.SurveyAlter
{
    public class ColorByState
    {
        /// <summary>
        /// Layers queued by ReadConfigInfo, one for each configured layer found in the map;
        /// StartGiveColor returns false while this list is empty.
        /// </summary>
        List<ColorRecord> _lstColorRcds = null;

        CBaseOleDb _oleDb = null;

        public ColorByState()
        {
            _lstColorRcds = new List<ColorRecord>();

            string strConnStr = AlterCommonOper.GetOfficeConnStr();
            string strDb = "BDC_DJZB";
            // Both StartGiveColor and DealSqlServer close this connection after colouring.
            _oleDb = new CBaseOleDb(strDb, strConnStr);
        }

        #region 根据登记状态假色渲染

        /// <summary>
        /// 读取配置信息中图层对应的颜色
        /// </summary>
        /// <param name="colorRcd"></param>
        /// <returns></returns>
        public static bool GetColorInfo(ColorRecord colorRcd)
        {
            if (null == colorRcd)
            {
                return false;
            }

            string strMainConfig = BaseOperate.GetMainConfigPath();
            // The INI path is the main config path plus template\Flag.ini. A missing file returns
            // false, which makes StartGiveColor log and skip the layer.
            string strFlagConfig = strMainConfig + "\\template\\Flag.ini";

            if (!System.IO.File.Exists(strFlagConfig))
            {
                DebugTool.yDebugStr(strFlagConfig + " 文件不存在...");
                return false;
            }

            //读取配置信息中的颜色数据
            System.Text.StringBuilder strRegisted = new StringBuilder(256);
            // The section is the layer name followed by 颜色, so layer A reads section A颜色. Key 已登记
            // holds R-G-B text, and at most 255 characters fit the 256-character buffer.
            BaseOperate.GetPrivateProfileString(colorRcd.strLayerName + "颜色", "已登记", "", strRegisted, 256, strFlagConfig);

            string strRegistedColor = strRegisted.ToString();
            // An empty or missing value leaves RegistedColorID as it was, which is -1 on a new
            // ColorRecord. The method still returns true.
            if (!string.IsNullOrEmpty(strRegistedColor))
            {
                colorRcd.RegistedColorID = GetColorIDByRGBStr(strRegistedColor);
            }

            System.Text.StringBuilder strUnRegiste = new StringBuilder(256);
            // Same lookup for key 未登记. This unregistered colour is the value StartGiveColor and
            // DealSqlServer write as the fill colour.
            BaseOperate.GetPrivateProfileString(colorRcd.strLayerName + "颜色", "未登记", "", strUnRegiste, 256, strFlagConfig);

            string strUnRegisteColor = strUnRegiste.ToString();
            if (!string.IsNullOrEmpty(strUnRegisteColor))
            {
                colorRcd.UnRegisteColorID = GetColorIDByRGBStr(strUnRegisteColor);
            }

            return true;
        }

        /// <summary>
        /// 根据rgb字符串获取到对应的颜色ID
        /// </summary>
        /// <param name="strRgbStr"></param>
        /// <returns></returns>
        public static int GetColorIDByRGBStr(string strRgbStr)
        {
            // -1 is returned for every rejected input and when no colour library is reached.
            // Callers apply a colour only when the ID is 0 or more.
            int iRet = -1;

            if (string.IsNullOrEmpty(strRgbStr))
            {
                return iRet;
            }

            DebugTool.yDebugStr("开始获取颜色配置...");

            // Exactly three dash-separated parts are required: 255-0-0 gives [255, 0, 0], while
            // 255-0 or 1-2-3-4 return -1. A minus sign also splits, so 10--5-3 becomes four parts
            // and fails here.
            string[] strTemp = strRgbStr.Split('-');
            if (null == strTemp || strTemp.Length != 3)
            {
                DebugTool.yDebugStr("颜色配置错误,请采用R-G-B的样式进行配置...");
                return iRet;
            }

            int r = 0;
            int g = 0;
            int b = 0;
            if (!int.TryParse(strTemp[0], out r) || !int.TryParse(strTemp[1], out g) || !int.TryParse(strTemp[2], out b))
            {
                DebugTool.yDebugStr("请确保所配置的颜色为数字...");
                return iRet;
            }

            // Because '-' is the separator, a part can't carry a sign, so this check in practice
            // rejects values above 255, such as 300-0-0.
            if (r > 255 || r < 0 || g > 255 || g < 0 || b > 255 || b < 0)
            {
                DebugTool.yDebugStr("所配置的颜色数字不正确，请确保在0~255之间...");
                return iRet;
            }

            // If the system library, its default library or its colour library is unavailable, the
            // result stays -1.
            MapGIS.GeoMap.SystemLibrarys systemLibs = SystemLibrarys.GetSystemLibrarys();
            if (null != systemLibs)
            {
                MapGIS.GeoMap.SystemLibrary defaultSystemLib = systemLibs.GetDefaultSystemLibrary();

                if (null != defaultSystemLib)
                {
                    MapGIS.GeoMap.ColorLibrary colorLib = defaultSystemLib.GetColorLibrary();
                    if (null != colorLib)
                    {
                        // GetBytes(int)[0] is the low byte on little-endian machines. It equals
                        // the component because each one was checked to lie in 0–255. The colour
                        // library's number is returned as the colour ID.
                        iRet = colorLib.FindNearColorNoByRgb(BitConverter.GetBytes(r)[0], BitConverter.GetBytes(g)[0], BitConverter.GetBytes(b)[0]);
                    }
                }
            }

            return iRet;
        }

        /// <summary>
        /// 开始进行假色渲染
        /// </summary>
        /// <returns></returns>
        public bool StartGiveColor()
        {
            // Requires ReadConfigInfo to have queued at least one layer.
            if (null == _lstColorRcds || _lstColorRcds.Count == 0)
            {
                DebugTool.yDebugStr("要赋色的图层为空...");
                return false;
            }

            //遍历需要假色渲染的图层
            MapGIS.GeoDataBase.SFeatureCls pSfcls = null;
            string strLayerName = "";

            // The connection type is read once. Only the exact text SQL SERVER sends every layer
            // to DealSqlServer.
            string sOfficeConnType = AlterCommonOper.GetOfficeConnStrType();
            foreach (ColorRecord colorRcd in _lstColorRcds)
            {
                pSfcls = colorRcd.Sfcls;
                if (null == pSfcls) { continue; }
                strLayerName = colorRcd.strLayerName;

                //如果是增加的层，需要先确保该图层为区图层
                if (pSfcls.GeomType != GeomType.Region)
                {
                    // Non-region layers are logged and skipped, so only features with region info
                    // get a fill colour.
                    DebugTool.yDebugStr("【" + strLayerName + "】简单要素类不是区图层...");
                    continue;
                }

                if (null != pSfcls)
                {
                    DebugTool.yDebugStr("开始获取" + strLayerName + "的颜色配置...");
                    // Progress text is published through the process environment variable
                    // ThreadStatus.
                    System.Environment.SetEnvironmentVariable("ThreadStatus", "获取" + strLayerName + "颜色配置");

                    // Colours are re-read from Flag.ini for each layer. A failure skips only this
                    // layer.
                    bool bOk = GetColorInfo(colorRcd);
                    if (!bOk)
                    {
                        DebugTool.yDebugStr("获取" + strLayerName + "的颜色配置信息失败...");
                        continue;
                    }

                    if (sOfficeConnType == "SQL SERVER")
                    {
                        DealSqlServer(pSfcls, colorRcd);
                        // continue bypasses the record-by-record path below, which serves every
                        // other connection type.
                        continue;
                    }
                    //如果不是SQLSERVER，则下面的代码进行解析

                    RecordSet recordset = null;
                    Record tmpRcd = null;
                    RegInfo pInfo = null;
                    QueryDef queryDef = null;

                    // Unlike DealSqlServer, which passes a new QueryDef, this passes null.
                    recordset = pSfcls.Select(queryDef);

                    if (null == recordset || recordset.Count == 0)
                    {
                        DebugTool.yDebugStr("【" + strLayerName + "】简单要素类中数据为空...");
                        continue;
                    }

                    // MoveFirst's result is checked only once; after that the loop ends on IsEOF
                    // following each MoveNext.
                    bool bExits = recordset.MoveFirst();
                    while (bExits && !recordset.IsEOF)
                    {
                        tmpRcd = recordset.Att;
                        // Features whose key field is empty keep their current fill colour. The
                        // others get UnRegisteColorID when it is 0 or more.
                        string strBhValue = tmpRcd.GetFldToStr(colorRcd.strKeyFld);
                        if (!string.IsNullOrEmpty(strBhValue))
                        {
                            pInfo = recordset.Info as RegInfo;
                            if (null != pInfo)
                            {
                                if (colorRcd.UnRegisteColorID >= 0)
                                {
                                    pInfo.FillClr = colorRcd.UnRegisteColorID;
                                }
                                //注意，此时修改尚未保存到矢量文件，还需要调用下面的保存操作
                                pSfcls.UpdateInfo(recordset.CurrentID, pInfo);
                            }
                        }

                        recordset.MoveNext();
                    }
                }
            }

            if (null != _oleDb)
            {
                // Runs after all layers, including those handled by DealSqlServer, which has
                // already closed the connection.
                _oleDb.Close();
            }

            // Returns true once the loop ends, even if every layer was skipped.
            return true;
        }

        /// <summary>
        /// 针对SqlServer数据库的特殊赋色
        /// 其性能较要素集解析数据库性能要好
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="colorRcd"></param>
        public bool DealSqlServer(MapGIS.GeoDataBase.SFeatureCls sfcls, ColorRecord colorRcd)
        {
            DebugTool.yDebugStrTime("开始准备进行SQLServer数据库下图层赋色...");
            System.Environment.SetEnvironmentVariable("ThreadStatus", "拷贝SqlServer下的数据...");

            QueryDef queryDef = new QueryDef();

            // Keyed by feature ID. Dictionary.Add throws if an ID repeats.
            Dictionary<long, RegInfo> dictInfos = new Dictionary<long, RegInfo>();

            RecordSet recordset = sfcls.Select(queryDef);

            Record tmpRcd = null;
            //1.将RegInfo的信息赋值到dic中
            if (null != recordset && recordset.Count != 0)
            {
                // First pass: each feature's region info is collected here and written back only
                // after the walk ends.
                bool bExits = recordset.MoveFirst();
                while (bExits && !recordset.IsEOF)
                {
                    RegInfo pInfo = recordset.Info as MapGIS.GeoObjects.Info.RegInfo;

                    if (null != pInfo)
                    {
                        //判断填色的唯一性字段是否为空
                        tmpRcd = recordset.Att;
                        string strBhValue = "";

                        if (null != tmpRcd)
                        {
                            //确定不同的业务图层对应的动态管理图层中的唯一字段
                            strBhValue = tmpRcd.GetFldToStr(colorRcd.strKeyFld);
                        }

                        // Both branches assign UnRegisteColorID when it is 0 or more. So, unlike
                        // StartGiveColor's own loop, features with an empty key field are coloured
                        // too.
                        if (!string.IsNullOrEmpty(strBhValue))
                        {
                            if (colorRcd.UnRegisteColorID >= 0)
                            {
                                pInfo.FillClr = colorRcd.UnRegisteColorID;
                            }
                        }
                        else
                        {
                            if (colorRcd.UnRegisteColorID >= 0)
                            {
                                pInfo.FillClr = colorRcd.UnRegisteColorID;
                            }
                        }

                        // Every feature that has region info is stored, even if its colour was
                        // left unchanged, so each one gets an UpdateInfo call below.
                        dictInfos.Add(recordset.CurrentID, pInfo);
                    }

                    recordset.MoveNext();
                }
            }

            DebugTool.yDebugStr("准备完毕,开始赋色...");
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在进行赋色处理...");

            // Second pass writes each stored info back to the feature class.
            foreach (long id in dictInfos.Keys)
            {
                sfcls.UpdateInfo(id, dictInfos[id]);
            }

            if (null != _oleDb)
            {
                // This close runs once per SQL Server layer; StartGiveColor closes the connection
                // again at its end.
                _oleDb.Close();
            }

            DebugTool.yDebugStrTime("赋色完成");

            // Always returns true; StartGiveColor does not read the result.
            return true;
        }

        /// <summary>
        /// MakeGeoPolygon
        /// 构造一个面对象
        /// </summary> 
        public MapGIS.GeoObjects.Geometry.GeoPolygon MakeGeoPolygon()
        {
            // Builds a polygon with one ring of three fixed points. The first point is not
            // appended again at the ring's end.
            MapGIS.GeoObjects.Geometry.GeoPolygon geoPly = new MapGIS.GeoObjects.Geometry.GeoPolygon();

            Dots3D[] dots = new Dots3D[1];
            Dots3D dots3d = new Dots3D();

            //自动闭合
            Dot3D pnt_0 = new Dot3D(114.6, 30.6, 0);
            dots3d.Append(pnt_0);

            //自动闭合
            Dot3D pnt_1 = new Dot3D(114.2, 30.3, 0);
            dots3d.Append(pnt_1);

            //自动闭合
            Dot3D pnt_2 = new Dot3D(114.4, 30.1, 0);
            dots3d.Append(pnt_2);

            dots[0] = dots3d;

            geoPly.Dots = dots;

            return geoPly;
        }

        /// <summary>
        /// 读取配置信息
        /// </summary>
        /// <returns></returns>
        public bool ReadConfigInfo(out string strErrMsg)
        {
            // strErrMsg stays empty on success and on the two map lookup failures below, which
            // return false with only a debug log.
            strErrMsg = "";

            string strMainConfig = BaseOperate.GetMainConfigPath();
            string strFlagConfig = strMainConfig + "\\template\\Flag.ini";

            //读取配置信息中的要赋色的图层
            System.Text.StringBuilder strLayerInfo = new StringBuilder(256);
            // Section 赋色图层, key 图层名称 holds a comma-separated list of layer names, such as A,B.
            BaseOperate.GetPrivateProfileString("赋色图层", "图层名称", "", strLayerInfo, 256, strFlagConfig);

            string strLayerName = strLayerInfo.ToString();
            if (string.IsNullOrEmpty(strLayerName))
            {
                DebugTool.yDebugStr("未获取到要赋色图层的信息...");

                strErrMsg = "未获取到要赋色图层的信息";
                return false;
            }


            string[] strLayers = strLayerName.Split(',');

            if (null == strLayers || strLayers.Length == 0)
            {
                DebugTool.yDebugStr("未配置要赋色的图层名称");

                strErrMsg = "未配置要赋色的图层名称";
                return false;
            }

            //读取配置信息中的关键字段
            System.Text.StringBuilder strKeyFldInfo = new StringBuilder(256);
            BaseOperate.GetPrivateProfileString("赋色图层", "关键字段", "", strKeyFldInfo, 256, strFlagConfig);

            string strKeyFld = strKeyFldInfo.ToString();
            if (string.IsNullOrEmpty(strKeyFld))
            {
                DebugTool.yDebugStr("请配置图层相应的关键字段...");
                strErrMsg = "未配置图层相应的关键字段";
                return false;
            }

            string[] strKeyFlds = strKeyFld.Split(',');
            // Key fields pair with layers by position: 图层名称=A,B with 关键字段=BH,ID gives A→BH and
            // B→ID. A count mismatch fails, and empty items such as A,,B still count.
            if (null == strKeyFlds || strKeyFlds.Length != strLayers.Length)
            {
                DebugTool.yDebugStr("关键字段配置错误...");
                strErrMsg = "请确保图层名称和关键字段一一对应";
                return false;
            }


            Map pMap = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            if (null == pMap)
            {
                DebugTool.yDebugStr("获取当前地图失败...");
                return false;
            }

            string strCurCalInfo = AlterCommonOper.GetCurSubjectCalInfo();
            string strSubjectName = AlterCommonOper.GetTjNameByCalInfo(strCurCalInfo);
            // Only layers inside the group layer named after the current subject are searched.
            // That name is derived from the subject's calc info.
            MapGIS.GeoMap.GroupLayer pGroupLayer = BaseMapOper.bridadorMapGetGroupLayer(pMap, strSubjectName);
            if (null == pGroupLayer)
            {
                DebugTool.yDebugStr("获取当前图件对应的组图层失败，图件名称:" + strSubjectName);
                return false;
            }

            // fldIdx advances even for layers missing from the map, so later layers keep their
            // positional key field.
            int fldIdx = 0;
            foreach (string layerName in strLayers)
            {
                MapGIS.GeoMap.MapLayer mapLayer = BaseMapOper.bridadorMapGetLayer(pGroupLayer, layerName);
                if (null != mapLayer)
                {
                    ColorRecord colorRcd = new ColorRecord();
                    // A layer whose data is not an SFeatureCls gets null here, and StartGiveColor
                    // skips it.
                    MapGIS.GeoDataBase.SFeatureCls pSfcls = mapLayer.GetData() as MapGIS.GeoDataBase.SFeatureCls;

                    colorRcd.strLayerName = layerName;
                    colorRcd.Sfcls = pSfcls;
                    colorRcd.strKeyFld = strKeyFlds[fldIdx];

                    // The list is never cleared, so calling this method again queues the same
                    // layers a second time.
                    _lstColorRcds.Add(colorRcd);
                }
                else
                {
                    DebugTool.yDebugStr("地图中不存在图层" + layerName);
                }

                fldIdx++;
            }

            // Returns true even if no configured layer was found; StartGiveColor then reports the
            // empty list.
            return true;
        }
        #endregion

    }
}
