using System;
using System.Linq;
using System.Data.SQLite;
using System.Runtime.InteropServices;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;

using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 计算流量
    /// </summary>
    public partial class CompNdChge
    {
        #region Comp

        #region DllImport

#if false // 与 CompNdChge.cs 的 DllImport 重复，只编译一份
        [DllImport("BaseToolDll", EntryPoint = "BridadorBalanceDltb")]
        extern static private long BridadorBalanceDltb(IntPtr pSfclsDltbHis, IntPtr pSfclsDltbGxgc, IntPtr pSfclsDltbGx);

        [DllImport("BaseToolDll", EntryPoint = "BridadorBalanceXzdw")]
        extern static private long BridadorBalanceXzdw(IntPtr pSfclsXzdwHis, IntPtr pSfclsXzdwGxgc);

        [DllImport("BaseToolDll", EntryPoint = "BridadorComputeFlowChange")]
        extern static private long BridadorComputeFlowChange(IntPtr pSfclsDltbGxgc, IntPtr pSfclsXzdwGxgc, IntPtr pSfclsLxdwGxgc, string strDBPath, string strRelationPath);
#endif

        #endregion

        /// <summary>
        /// 创建数据
        /// </summary>
        public static bool CreateDataDs(ref DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strSecondDltbUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strThirdDltbUrl))
                return false;

            bool bReturn = false;

            SFeatureCls pSfclsDltbSecondSurvey = new SFeatureCls();
            SFeatureCls pSfclsXzdwSecondSurvey = new SFeatureCls();
            SFeatureCls pSfclsLxdwSecondSurvey = new SFeatureCls();
            SFeatureCls pSfclsDltbThirdSurvey = new SFeatureCls();
            SFeatureCls pSfclsDltbHis = null;
            SFeatureCls pSfclsDltbGx = null;
            SFeatureCls pSfclsDltbGxgc = null;
            SFeatureCls pSfclsXzdwHis = null;
            SFeatureCls pSfclsXzdwGxgc = null;
            SFeatureCls pSfclsLxdwHis = null;
            SFeatureCls pSfclsLxdwGxgc = null;
            ObjectCls pOcls = null;
            Fields pFlds_DLTB_His = null;
            Fields pFlds_DLTB_Gx = null;
            Fields pFlds_XzdwHisGxgc = null;
            Fields pFlds_LxdwHisGxgc = null;
            Fields pFlds_Ndchange = null;
            if (pSfclsDltbSecondSurvey.Open(dataCls.strSecondDltbUrl) == false)
                goto L0;
            if (pSfclsDltbThirdSurvey.Open(dataCls.strThirdDltbUrl) == false)
                goto L0;
            if (!String.IsNullOrWhiteSpace(dataCls.strSecondXzdwUrl))
            {
                if (!pSfclsXzdwSecondSurvey.Open(dataCls.strSecondXzdwUrl))
                    goto L0;
            }
            if (!String.IsNullOrWhiteSpace(dataCls.strSecondLxdwUrl))
            {
                if (!pSfclsLxdwSecondSurvey.Open(dataCls.strSecondLxdwUrl))
                    goto L0;
            }

            // The dataset name is fixed, so every run files its layers under the same feature
            // dataset and only the timestamp prefix below keeps them apart.
            string strSign = "流量对比";
            // The prefix is 14 timestamp digits plus an underscore, 15 characters in all, so the
            // history parcel layer becomes that prefix followed by "DltbHis". Two runs in the same
            // second would get the same names.
            string strPrefix = DateTime.Now.ToString("yyyyMMddHHmmss_");
            //输出数据的标记前缀
            WritePrivateProfileString("汇总信息", "PRE", strPrefix, dataCls.strIniPath);

            DataBase pDataBase = pSfclsDltbThirdSurvey.GDataBase;
            if (pDataBase == null)
                goto L0;

            // Reuse the dataset if it already exists and create it only on first use. Either way a
            // result of zero or less means no usable dataset.
            int iDsID = pDataBase.XClsIsExist(XClsType.FDS, strSign);
            if (iDsID <= 0)
                iDsID = pDataBase.CreateFds(strSign, -1);
            // If the dataset can be neither found nor created, 0 is passed to Create, so the
            // layers are built without a parent dataset rather than the run stopping.
            if (iDsID <= 0)
                iDsID = 0;

            pSfclsDltbHis = new SFeatureCls(pDataBase);
            // The history layer copies the second survey's field schema and spatial reference, so
            // second-survey attributes can be written into it unchanged.
            pFlds_DLTB_His = pSfclsDltbSecondSurvey.Fields;
            if (pSfclsDltbHis.Create(strPrefix + "DltbHis", GeomType.GEOMPOLYGON, iDsID, pSfclsDltbSecondSurvey.SrID, pFlds_DLTB_His) <= 0)
            {
                DebugTool.yDebugStrTime("创建地类图斑历史层失败，停止出表！");
                bReturn = false;
            }
            else
            {
                dataCls.strDltbHisUrl = pSfclsDltbHis.URL;//地类图斑层
                pSfclsDltbGx = new SFeatureCls(pDataBase);
                pFlds_DLTB_Gx = pSfclsDltbThirdSurvey.Fields;
                if (pSfclsDltbGx.Create(strPrefix + "DltbGx", GeomType.GEOMPOLYGON, iDsID, pSfclsDltbThirdSurvey.SrID, pFlds_DLTB_Gx) <= 0)
                {
                    DebugTool.yDebugStrTime("创建地类图斑更新层失败，停止出表！");
                    bReturn = false;
                }
                else
                {
                    dataCls.strDltbGxUrl = pSfclsDltbGx.URL;
                    pSfclsDltbGxgc = new SFeatureCls(pDataBase);
                    // The update-process layer takes the history field schema but the third
                    // survey's spatial reference. The later union writes history-side attributes
                    // into it, so its schema must match the history layer.
                    if (pSfclsDltbGxgc.Create(strPrefix + "DltbGxgc", GeomType.GEOMPOLYGON, iDsID, pSfclsDltbThirdSurvey.SrID, pFlds_DLTB_His) <= 0)
                    {
                        DebugTool.yDebugStrTime("创建地类图斑更新过程层失败，停止出表！");
                        bReturn = false;
                    }
                    else
                    {
                        dataCls.strDltbGxgcUrl = pSfclsDltbGxgc.URL;
                        // Line-feature layers are created only when a second-survey line source
                        // was given. Later steps read the empty URL as "no line features" and skip
                        // their line work.
                        if (!String.IsNullOrWhiteSpace(dataCls.strSecondXzdwUrl))
                        {
                            pSfclsXzdwHis = new SFeatureCls(pDataBase);
                            pFlds_XzdwHisGxgc = pSfclsXzdwSecondSurvey.Fields;
                            if (pSfclsXzdwHis.Create(strPrefix + "XzdwHis", GeomType.GEOMLINE, iDsID, pSfclsXzdwSecondSurvey.SrID, pFlds_XzdwHisGxgc) <= 0)
                            {
                                DebugTool.yDebugStrTime("创建线状地物历史层失败，停止出表！");
                                bReturn = false;
                                goto L0;
                            }
                            else
                            {
                                dataCls.strXzdwHisUrl = pSfclsXzdwHis.URL;
                                pSfclsXzdwGxgc = new SFeatureCls(pDataBase);
                                if (pSfclsXzdwGxgc.Create(strPrefix + "XzdwGxgc", GeomType.GEOMLINE, iDsID, pSfclsXzdwSecondSurvey.SrID, pFlds_XzdwHisGxgc) <= 0)
                                {
                                    DebugTool.yDebugStrTime("创建线状地物更新过程层失败，停止出表！");
                                    bReturn = false;
                                    goto L0;
                                }
                                else
                                {
                                    dataCls.strXzdwGxgcUrl = pSfclsXzdwGxgc.URL;
                                }
                            }
                        }
                        // Point-feature layers follow the same rule: they exist only when a
                        // second-survey point source was given.
                        if (!String.IsNullOrWhiteSpace(dataCls.strSecondLxdwUrl))
                        {
                            pSfclsLxdwHis = new SFeatureCls(pDataBase);
                            pFlds_LxdwHisGxgc = pSfclsLxdwSecondSurvey.Fields;
                            if (pSfclsLxdwHis.Create(strPrefix + "LxdwHis", GeomType.GEOMPOINT, iDsID, pSfclsLxdwSecondSurvey.SrID, pFlds_LxdwHisGxgc) <= 0)
                            {
                                DebugTool.yDebugStrTime("创建零星地物历史层失败，停止出表！");
                                bReturn = false;
                                goto L0;
                            }
                            else
                            {
                                dataCls.strLxdwHisUrl = pSfclsLxdwHis.URL;
                                pSfclsLxdwGxgc = new SFeatureCls(pDataBase);
                                if (pSfclsLxdwGxgc.Create(strPrefix + "LxdwGxgc", GeomType.GEOMPOINT, iDsID, pSfclsLxdwSecondSurvey.SrID, pFlds_LxdwHisGxgc) <= 0)
                                {
                                    DebugTool.yDebugStrTime("创建零星地物更新过程层失败，停止出表！");
                                    bReturn = false;
                                    goto L0;
                                }
                                else
                                {
                                    dataCls.strLxdwGxgcUrl = pSfclsLxdwGxgc.URL;
                                }
                            }
                        }


                        // The change table is created last. Success here is the only path that
                        // sets the result to true, so true means every required layer and table
                        // URL has been stored in dataCls.
                        pOcls = new ObjectCls(pDataBase);
                        pFlds_Ndchange = AddNdchangeFld();
                        if (pOcls.Create(strPrefix + "ndchange", iDsID, pSfclsDltbThirdSurvey.SrID, pFlds_Ndchange) <= 0)
                        {
                            DebugTool.yDebugStrTime("创建流量表失败，停止出表！");
                            bReturn = false;
                        }
                        else
                        {
                            dataCls.strNdchangeUrl = pOcls.URL;//流量表
                            bReturn = true;
                        }
                    }
                }
            }
        // Every exit path reaches this block. The four source classes always exist and are always
        // closed, while created layers are closed only if construction got that far.
        L0: ;
            pSfclsDltbSecondSurvey.Close();
            pSfclsDltbSecondSurvey.Dispose();
            pSfclsXzdwSecondSurvey.Close();
            pSfclsXzdwSecondSurvey.Dispose();
            pSfclsLxdwSecondSurvey.Close();
            pSfclsLxdwSecondSurvey.Dispose();
            pSfclsDltbThirdSurvey.Close();
            pSfclsDltbThirdSurvey.Dispose();

            if (pSfclsDltbHis != null)
            {
                pSfclsDltbHis.Close();
                pSfclsDltbHis.Dispose();
            }
            if (pSfclsDltbGx != null)
            {
                pSfclsDltbGx.Close();
                pSfclsDltbGx.Dispose();
            }
            if (pSfclsDltbGxgc != null)
            {
                pSfclsDltbGxgc.Close();
                pSfclsDltbGxgc.Dispose();
            }
            if (pSfclsXzdwHis != null)
            {
                pSfclsXzdwHis.Close();
                pSfclsXzdwHis.Dispose();
            }
            if (pSfclsXzdwGxgc != null)
            {
                pSfclsXzdwGxgc.Close();
                pSfclsXzdwGxgc.Dispose();
            }
            if (pSfclsLxdwHis != null)
            {
                pSfclsLxdwHis.Close();
                pSfclsLxdwHis.Dispose();
            }
            if (pSfclsLxdwGxgc != null)
            {
                pSfclsLxdwGxgc.Close();
                pSfclsLxdwGxgc.Dispose();
            }
            if (pOcls != null)
            {
                pOcls.Close();
                pOcls.Dispose();
            }
            // The history field set also served as the update-process schema, so it is disposed
            // once here after both creates are done.
            if (pFlds_DLTB_His != null)
                pFlds_DLTB_His.Dispose();
            if (pFlds_DLTB_Gx != null)
                pFlds_DLTB_Gx.Dispose();
            if (pFlds_XzdwHisGxgc != null)
                pFlds_XzdwHisGxgc.Dispose();
            if (pFlds_LxdwHisGxgc != null)
                pFlds_LxdwHisGxgc.Dispose();
            if (pFlds_Ndchange != null)
                pFlds_Ndchange.Dispose();

            return bReturn;
        }

        /// <summary>
        /// Fills the history parcel layer from both surveys by calling the native flow analysis in
        /// mode 0, using the relation file to match land-use classes.
        /// </summary>
        public static bool GetDltbHis(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strSecondDltbUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strThirdDltbUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strRelationXmlPath))//关系文件
                return false;

            bool bReturn = false;

            SFeatureCls pSfclsDltbSecondSurvey = new SFeatureCls();
            SFeatureCls pSfclsDltbThirdSurvey = new SFeatureCls();
            SFeatureCls pSfclsDltbHis = new SFeatureCls();

            if (pSfclsDltbSecondSurvey.Open(dataCls.strSecondDltbUrl) == false)
                goto L0;
            if (pSfclsDltbThirdSurvey.Open(dataCls.strThirdDltbUrl) == false)
                goto L0;
            if (pSfclsDltbHis.Open(dataCls.strDltbHisUrl) == false)
                goto L0;
            // The target is emptied first so that a rerun replaces the layer's contents instead of
            // appending to them.
            if (pSfclsDltbHis.Clear() == false)
                goto L0;


            DebugTool.yDebugStrTime("获取地类图斑历史层开始");
            // Mode 0 produces the history side. GetDltbGx makes the same call with mode 1 to
            // produce the update side.
            long lngreturn = BridadorAnalysisFlowChange(pSfclsDltbSecondSurvey.Handle, pSfclsDltbThirdSurvey.Handle, pSfclsDltbHis.Handle,
                0, dataCls.strRelationXmlPath);
            DebugTool.yDebugStrTime("获取地类图斑历史层结束");
            // A native result of zero or less counts as failure.
            if (lngreturn <= 0)
                goto L0;

            bReturn = true;
        L0: ;
            pSfclsDltbSecondSurvey.Close();
            pSfclsDltbSecondSurvey.Dispose();
            pSfclsDltbHis.Close();
            pSfclsDltbHis.Dispose();
            pSfclsDltbThirdSurvey.Close();
            pSfclsDltbThirdSurvey.Dispose();
            return bReturn;
        }

        /// <summary>
        /// Fills the update parcel layer. It mirrors GetDltbHis except for mode 1 and the target
        /// layer.
        /// </summary>
        public static bool GetDltbGx(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strSecondDltbUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strThirdDltbUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strRelationXmlPath))//关系文件
                return false;

            bool bReturn = false;

            SFeatureCls pSfclsDltbSecondSurvey = new SFeatureCls();
            SFeatureCls pSfclsDltbThirdSurvey = new SFeatureCls();
            SFeatureCls pSfclsDltbGx = new SFeatureCls();

            if (pSfclsDltbSecondSurvey.Open(dataCls.strSecondDltbUrl) == false)
                goto L0;
            if (pSfclsDltbThirdSurvey.Open(dataCls.strThirdDltbUrl) == false)
                goto L0;
            if (pSfclsDltbGx.Open(dataCls.strDltbGxUrl) == false)
                goto L0;
            // Emptied first so repeated runs do not stack features.
            if (pSfclsDltbGx.Clear() == false)
                goto L0;

            DebugTool.yDebugStrTime("获取地类图斑更新层开始");
            long lngreturn = BridadorAnalysisFlowChange(pSfclsDltbSecondSurvey.Handle, pSfclsDltbThirdSurvey.Handle, pSfclsDltbGx.Handle,
                1, dataCls.strRelationXmlPath);
            DebugTool.yDebugStrTime("获取地类图斑更新层结束");
            if (lngreturn <= 0)
                goto L0;

            bReturn = true;
        L0: ;
            pSfclsDltbSecondSurvey.Close();
            pSfclsDltbSecondSurvey.Dispose();
            pSfclsDltbGx.Close();
            pSfclsDltbGx.Dispose();
            pSfclsDltbThirdSurvey.Close();
            pSfclsDltbThirdSurvey.Dispose();
            return bReturn;
        }

        /// <summary>
        /// Unions the history and update parcels into the update-process layer. Requires GetDltbHis
        /// and GetDltbGx to have filled their layers first.
        /// </summary>
        public static bool GetDltbGxgc(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbHisUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbGxUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbGxgcUrl))
                return false;

            bool bReturn = false;
            SFeatureCls pSfclsDltbHis = new SFeatureCls();
            SFeatureCls pSfclsDltbGx = new SFeatureCls();
            SFeatureCls pSfclsDltbGxgc = new SFeatureCls();

            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSA = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            // Vertices closer than this tolerance are merged during the overlay.
            pSA.Tolerance = 0.0001;
            pSA.ShowBar = false;

            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption pSpOverlayOption = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
            // Where history and update parcels overlap, attributes from the left (history) layer
            // win. This is why the process layer carries the history schema.
            pSpOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.LeftToRightPreferForPolygon;
            // A union keeps area from both inputs, so land present in only one survey still
            // appears in the result.
            pSpOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.union;
            pSpOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.LeftToRightPrefer;

            if (pSfclsDltbHis.Open(dataCls.strDltbHisUrl) == false)
                goto L0;
            if (pSfclsDltbGx.Open(dataCls.strDltbGxUrl) == false)
                goto L0;
            if (pSfclsDltbGxgc.Open(dataCls.strDltbGxgcUrl) == false)
                goto L0;
            if (pSfclsDltbGxgc.Clear() == false)
                goto L0;



            DebugTool.yDebugStrTime("获取地类图斑更新过程层开始");
            bool blnpSA = pSA.SP_OverLay(pSfclsDltbHis, pSfclsDltbGx, pSfclsDltbGxgc, pSpOverlayOption);
            DebugTool.yDebugStrTime("获取地类图斑更新过程层结束");

            if (blnpSA == false)
                goto L0;

            DebugTool.yDebugStrTime("删除碎区开始");
            //删除碎区
            DelePolygon(pSfclsDltbGxgc);
            DebugTool.yDebugStrTime("删除碎区结束");

            // An empty process layer counts as failure, because nothing downstream can be computed
            // from it.
            if (pSfclsDltbGxgc.Count <= 0)
            {
                DebugTool.yDebugStrTime("地类图斑更新过程层为空，停止出表。");
            }
            else
                bReturn = true;

        L0: ;
            pSfclsDltbHis.Close();
            pSfclsDltbHis.Dispose();
            pSfclsDltbGx.Close();
            pSfclsDltbGx.Dispose();
            pSfclsDltbGxgc.Close();
            pSfclsDltbGxgc.Dispose();

            pSpOverlayOption.Dispose();
            pSA.Dispose();

            return bReturn;
        }

        /// <summary>
        /// Builds the history line and point layers by assigning second-survey features to history
        /// parcels by attribute. It succeeds once the history parcel layer opens, even if every
        /// line and point source is missing.
        /// </summary>
        public static bool GetXwLwHis(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbHisUrl))
                return false;

            bool bReturn = false;

            // A handle left at Zero tells the native call that this layer is absent.
            IntPtr pSfclsXzdwHandle = IntPtr.Zero;//第二次调查线状地物
            IntPtr pSfclsLxdwHandle = IntPtr.Zero;//第二次调查零星地物
            IntPtr pSfclsXzdwHisHandle = IntPtr.Zero;
            IntPtr pSfclsLxdwHisHandle = IntPtr.Zero;

            SFeatureCls pSfclsDltbHis = new SFeatureCls();

            SFeatureCls pSfclsXzdwSecondSurvey = new SFeatureCls();
            SFeatureCls pSfclsLxdwSecondSurvey = new SFeatureCls();

            SFeatureCls pSfclsXzdwHis = new SFeatureCls();
            SFeatureCls pSfclsLxdwHis = new SFeatureCls();

            if (pSfclsDltbHis.Open(dataCls.strDltbHisUrl) == false)//地类图斑历史层
                goto L0;

            if (!String.IsNullOrWhiteSpace(dataCls.strSecondXzdwUrl))
            {
                if (pSfclsXzdwSecondSurvey.Open(dataCls.strSecondXzdwUrl))//第二次调查线状地物
                {
                    pSfclsXzdwHandle = pSfclsXzdwSecondSurvey.Handle;
                }
            }
            if (!String.IsNullOrWhiteSpace(dataCls.strSecondLxdwUrl))
            {
                if (pSfclsLxdwSecondSurvey.Open(dataCls.strSecondLxdwUrl))//第二次调查零星地物
                {
                    pSfclsLxdwHandle = pSfclsLxdwSecondSurvey.Handle;
                }
            }
            if (!String.IsNullOrWhiteSpace(dataCls.strXzdwHisUrl))
            {
                if (pSfclsXzdwHis.Open(dataCls.strXzdwHisUrl))
                {
                    // Emptied before use so reruns do not duplicate features.
                    pSfclsXzdwHis.Clear();
                    pSfclsXzdwHisHandle = pSfclsXzdwHis.Handle;
                }
            }
            if (!String.IsNullOrWhiteSpace(dataCls.strLxdwHisUrl))
            {
                if (pSfclsLxdwHis.Open(dataCls.strLxdwHisUrl))
                {
                    pSfclsLxdwHis.Clear();
                    pSfclsLxdwHisHandle = pSfclsLxdwHis.Handle;
                }
            }

            // The native call runs only when at least one second-survey line or point source
            // opened. Otherwise there is nothing to assign.
            if (pSfclsXzdwHandle != IntPtr.Zero || pSfclsLxdwHandle != IntPtr.Zero)
            {
                DebugTool.yDebugStrTime("获取线物零物历史层开始");
                Int16 sh = BaseOperAskXzdwAndLxdwByTbAttEx(pSfclsDltbHis.Handle, pSfclsXzdwHandle, pSfclsLxdwHandle, pSfclsXzdwHisHandle,
                    pSfclsLxdwHisHandle);
                DebugTool.yDebugStrTime("获取线物零物历史层结束");
            }
            bReturn = true;
        L0: ;
            pSfclsDltbHis.Close();
            pSfclsDltbHis.Dispose();
            pSfclsXzdwSecondSurvey.Close();
            pSfclsXzdwSecondSurvey.Dispose();
            pSfclsLxdwSecondSurvey.Close();
            pSfclsLxdwSecondSurvey.Dispose();
            pSfclsXzdwHis.Close();
            pSfclsXzdwHis.Dispose();
            pSfclsLxdwHis.Close();
            pSfclsLxdwHis.Dispose();
            return bReturn;
        }

        /// <summary>
        /// Balances the history, update-process and update parcel layers against each other through
        /// the native routine.
        /// </summary>
        public static bool BridadorBalanceDltb(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbHisUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbGxUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbGxgcUrl))
                return false;

            bool bReturn = false;

            SFeatureCls pSfclsDltbHis = new SFeatureCls();
            SFeatureCls pSfclsDltbGx = new SFeatureCls();
            SFeatureCls pSfclsDltbGxgc = new SFeatureCls();

            if (pSfclsDltbHis.Open(dataCls.strDltbHisUrl) == false)//地类图斑历史层
                goto L0;
            if (pSfclsDltbGx.Open(dataCls.strDltbGxUrl) == false)//地类图斑更新层
                goto L0;
            if (pSfclsDltbGxgc.Open(dataCls.strDltbGxgcUrl) == false)//地类图斑更新过程层
                goto L0;

            DebugTool.yDebugStrTime("调平地类图斑开始");
            // The argument order is history, process, update, matching the native entry's
            // parameter order, not the order in which the layers were opened.
            long lngReturn = BridadorBalanceDltb(pSfclsDltbHis.Handle, pSfclsDltbGxgc.Handle, pSfclsDltbGx.Handle);
            DebugTool.yDebugStrTime("调平地类图斑结束");

            bReturn = true;
        L0: ;
            pSfclsDltbHis.Close();
            pSfclsDltbHis.Dispose();
            pSfclsDltbGx.Close();
            pSfclsDltbGx.Dispose();
            pSfclsDltbGxgc.Close();
            pSfclsDltbGxgc.Dispose();
            return bReturn;
        }

        /// <summary>
        /// Overlays the history line features with the process parcels. A missing line layer
        /// returns true because the run simply has no line features.
        /// </summary>
        public static bool GetXzdwGxgc(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strXzdwHisUrl))
                return true;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbGxgcUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strXzdwGxgcUrl))
                return true;

            bool bReturn = false;

            SFeatureCls pSfclsXzdwHis = new SFeatureCls();
            SFeatureCls pSfclsDltbGxgc = new SFeatureCls();
            SFeatureCls pSfclsXzdwGxgc = new SFeatureCls();

            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSA = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            pSA.Tolerance = 0.0001;
            pSA.ShowBar = false;

            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption pSpOverlayOption = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
            pSpOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.LeftToRightPreferForPolygon;
            // multi_part splits each line where it crosses parcel boundaries, so every piece falls
            // in exactly one process parcel.
            pSpOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.multi_part;
            pSpOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.LeftToRight;

            if (pSfclsXzdwHis.Open(dataCls.strXzdwHisUrl) == false)
                goto L0;
            if (pSfclsDltbGxgc.Open(dataCls.strDltbGxgcUrl) == false)
                goto L0;
            if (pSfclsXzdwGxgc.Open(dataCls.strXzdwGxgcUrl) == false)
                goto L0;
            if (pSfclsXzdwGxgc.Clear() == false)
                goto L0;

            DebugTool.yDebugStrTime("获取线状地物更新过程层开始");
            bool blnpSA = pSA.SP_OverLay(pSfclsXzdwHis, pSfclsDltbGxgc, pSfclsXzdwGxgc, pSpOverlayOption);
            DebugTool.yDebugStrTime("获取线状地物更新过程层结束");

            bReturn = true;
        L0: ;
            pSfclsXzdwHis.Close();
            pSfclsXzdwHis.Dispose();
            pSfclsDltbGxgc.Close();
            pSfclsDltbGxgc.Dispose();
            pSfclsXzdwGxgc.Close();
            pSfclsXzdwGxgc.Dispose();

            pSpOverlayOption.Dispose();
            pSA.Dispose();

            return bReturn;
        }
        /// <summary>
        /// Attaches process-parcel attributes to the history point features. A missing point layer
        /// returns true, as for line features.
        /// </summary>
        public static bool GetLxdwGxgc(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strLxdwHisUrl))
                return true;

            if (String.IsNullOrWhiteSpace(dataCls.strDltbGxgcUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strLxdwGxgcUrl))
                return true;

            bool bReturn = false;

            SFeatureCls pSfclsLxdwHis = new SFeatureCls();
            SFeatureCls pSfclsDltbGxgc = new SFeatureCls();
            SFeatureCls pSfclsLxdwGxgc = new SFeatureCls();

            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSA = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            pSA.Tolerance = 0.0001;
            pSA.ShowBar = false;

            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption pSpOverlayOption = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
            pSpOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.LeftToRightPreferForPolygon;
            // identity keeps every input point and adds the attributes of the parcel it falls in.
            pSpOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.identity;
            pSpOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.LeftToRight;

            if (pSfclsLxdwHis.Open(dataCls.strLxdwHisUrl) == false)
                goto L0;
            if (pSfclsDltbGxgc.Open(dataCls.strDltbGxgcUrl) == false)
                goto L0;
            if (pSfclsLxdwGxgc.Open(dataCls.strLxdwGxgcUrl) == false)
                goto L0;
            if (pSfclsLxdwGxgc.Clear() == false)
                goto L0;

            DebugTool.yDebugStrTime("获取零星地物更新过程层开始");
            bool blnpSA = pSA.SP_OverLay(pSfclsLxdwHis, pSfclsDltbGxgc, pSfclsLxdwGxgc, pSpOverlayOption);
            DebugTool.yDebugStrTime("获取零星地物更新过程层结束");

            bReturn = true;
        L0: ;
            pSfclsLxdwHis.Close();
            pSfclsLxdwHis.Dispose();
            pSfclsDltbGxgc.Close();
            pSfclsDltbGxgc.Dispose();
            pSfclsLxdwGxgc.Close();
            pSfclsLxdwGxgc.Dispose();

            pSpOverlayOption.Dispose();
            pSA.Dispose();

            return bReturn;
        }

        /// <summary>
        /// Balances the line features between the history and process layers. Having no line layers
        /// counts as nothing to do.
        /// </summary>
        public static bool BridadorBalanceXzdw(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strXzdwHisUrl))
                return true;
            if (String.IsNullOrWhiteSpace(dataCls.strXzdwGxgcUrl))
                return true;

            bool bReturn = false;

            SFeatureCls pSfclsXzdwHis = new SFeatureCls();
            SFeatureCls pSfclsXzdwGxgc = new SFeatureCls();
            if (pSfclsXzdwHis.Open(dataCls.strXzdwHisUrl) == false)
                goto L0;
            if (pSfclsXzdwGxgc.Open(dataCls.strXzdwGxgcUrl) == false)
                goto L0;

            DebugTool.yDebugStrTime("调平线状地物开始");
            BridadorBalanceXzdw(pSfclsXzdwHis, pSfclsXzdwGxgc);
            DebugTool.yDebugStrTime("调平线状地物结束");

            bReturn = true;
        L0: ;
            pSfclsXzdwHis.Close();
            pSfclsXzdwHis.Dispose();
            pSfclsXzdwGxgc.Close();
            pSfclsXzdwGxgc.Dispose();
            return bReturn;
        }

        /// <summary>
        /// Copies process-parcel attributes onto the line pieces. This depends on GetXzdwGxgc
        /// having split the lines by parcel.
        /// </summary>
        public static bool UpdateXzdwGxgcEx(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbGxgcUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strXzdwGxgcUrl))
                return true;


            bool bReturn = false;

            SFeatureCls pSfclsDltbGxgc = new SFeatureCls();
            SFeatureCls pSfclsXzdwGxgc = new SFeatureCls();
            if (pSfclsDltbGxgc.Open(dataCls.strDltbGxgcUrl) == false)
                goto L0;
            if (pSfclsXzdwGxgc.Open(dataCls.strXzdwGxgcUrl) == false)
                goto L0;

            DebugTool.yDebugStrTime("更新线状地物属性开始");
            UpdateXzdwGxgcEx(pSfclsDltbGxgc, pSfclsXzdwGxgc);
            DebugTool.yDebugStrTime("更新线状地物属性结束");

            bReturn = true;
        L0: ;
            pSfclsDltbGxgc.Close();
            pSfclsDltbGxgc.Dispose();
            pSfclsXzdwGxgc.Close();
            pSfclsXzdwGxgc.Dispose();

            return bReturn;
        }

        /// <summary>
        /// Recomputes process-parcel areas while taking line and point features into account. An
        /// absent layer is passed as null.
        /// </summary>
        public static bool BridadorRecalDltbGxgc(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbGxgcUrl))
                return false;

            bool bReturn = false;

            SFeatureCls pSfclsDltbGxgc = new SFeatureCls();
            SFeatureCls pSfclsXzdwGxgc = null;
            SFeatureCls pSfclsLxdwGxgc = null;

            if (pSfclsDltbGxgc.Open(dataCls.strDltbGxgcUrl) == false)
                goto L0;
            if (!String.IsNullOrWhiteSpace(dataCls.strXzdwGxgcUrl))
            {
                pSfclsXzdwGxgc = new SFeatureCls();
                if (pSfclsXzdwGxgc.Open(dataCls.strXzdwGxgcUrl) == false)
                    goto L0;
            }
            if (!String.IsNullOrWhiteSpace(dataCls.strLxdwGxgcUrl))
            {
                pSfclsLxdwGxgc = new SFeatureCls();
                if (pSfclsLxdwGxgc.Open(dataCls.strLxdwGxgcUrl) == false)
                    goto L0;
            }


            DebugTool.yDebugStrTime("重算地类图斑更新过程层面积开始");
            BridadorRecalDltbGxgc(pSfclsDltbGxgc, pSfclsXzdwGxgc, pSfclsLxdwGxgc);
            DebugTool.yDebugStrTime("重算地类图斑更新过程层面积结束");

            bReturn = true;
        L0: ;
            pSfclsDltbGxgc.Close();
            pSfclsDltbGxgc.Dispose();
            if (pSfclsXzdwGxgc != null)
            {
                pSfclsXzdwGxgc.Close();
                pSfclsXzdwGxgc.Dispose();
            }
            if (pSfclsLxdwGxgc != null)
            {
                pSfclsLxdwGxgc.Close();
                pSfclsLxdwGxgc.Dispose();
            }
            return bReturn;
        }

        /// <summary>
        /// Computes the land-use class flows from the process layers into the change table, using
        /// the class-code dictionary in dataCls.
        /// </summary>
        public static bool BridadorComputeFlowChange(DataCls dataCls)
        {
            if (dataCls == null)
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strDltbGxgcUrl))
                return false;
            if (String.IsNullOrWhiteSpace(dataCls.strNdchangeUrl))
                return false;


            bool bReturn = false;

            SFeatureCls pSfclsDltbGxgc = new SFeatureCls();
            ObjectCls pOclsNdChange = new ObjectCls();
            SFeatureCls pSfclsXzdwGxgc = null;
            SFeatureCls pSfclsLxdwGxgc = null;


            if (pSfclsDltbGxgc.Open(dataCls.strDltbGxgcUrl) == false)
                goto L0;
            if (pOclsNdChange.Open(dataCls.strNdchangeUrl) == false)
                goto L0;
            if (!String.IsNullOrWhiteSpace(dataCls.strXzdwGxgcUrl))
            {
                pSfclsXzdwGxgc = new SFeatureCls();
                if (pSfclsXzdwGxgc.Open(dataCls.strXzdwGxgcUrl) == false)
                    goto L0;
            }
            if (!String.IsNullOrWhiteSpace(dataCls.strLxdwGxgcUrl))
            {
                pSfclsLxdwGxgc = new SFeatureCls();
                if (pSfclsLxdwGxgc.Open(dataCls.strLxdwGxgcUrl) == false)
                    goto L0;
            }
            // The table is emptied only after every input has opened, so a failed open leaves the
            // previous results in place.
            if (pOclsNdChange.Clear() == false)
                goto L0;

            DebugTool.yDebugStrTime("计算流量开始");
            // Absent line or point layers go in as null, so the flow then rests on the parcels
            // alone.
            BridadorComputeFlowChange(pSfclsDltbGxgc, pOclsNdChange, pSfclsXzdwGxgc, pSfclsLxdwGxgc, dataCls.dicDlbm);
            DebugTool.yDebugStrTime("计算流量结束");


            bReturn = true;
        L0: ;
            pSfclsDltbGxgc.Close();
            pSfclsDltbGxgc.Dispose();
            if (pOclsNdChange != null)
            {
                pOclsNdChange.Close();
                pOclsNdChange.Dispose();
            }
            if (pSfclsXzdwGxgc != null)
            {
                pSfclsXzdwGxgc.Close();
                pSfclsXzdwGxgc.Dispose();
            }
            if (pSfclsLxdwGxgc != null)
            {
                pSfclsLxdwGxgc.Close();
                pSfclsLxdwGxgc.Dispose();
            }

            return bReturn;
        }


        #endregion


    }
}
