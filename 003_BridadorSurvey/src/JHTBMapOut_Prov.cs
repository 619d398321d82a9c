/*
 * Builds a map document that tabulates sheet areas for one administrative area. The sheet polygons
 * are split into an inside class and an outside class, and their area fields are totalled per
 * sheet, per row key and per column key. A table frame of lines and text is drawn around the sheet
 * grid, and the layers of two XML templates are rebound to these generated classes. GetMap drives
 * the whole run: ExecuteProcess, or ExecuteProcess_Gauss when sr_gauss is set, builds every
 * temporary class; UnionPFJHTBByXzqmc then dissolves areas by name for labels, and a batch printer
 * plus ResetAnn produce the final annotations. The Gauss path lays out positions in degrees and
 * converts them with DotJwd2Gauss, and m_TextInfo and the m_XMin0/m_XMax0/m_YMin0 edges are shared
 * mutable state that later steps change and restore.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoMap;
using MapGIS.UI.Controls;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using Bridador.BaseDC;
using Bridador.BaseSurvey;
using Bridador.MapOut;
using Bridador.BaseGisOper;
using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.Survey
{
    /// <summary>
    /// 县图幅理论面积与控制面积接合图表(以图幅为控制单位)
    /// </summary>
    public class JHTBMapOut_Prov : JHTBMapOut
    {
        /// <summary>
        /// Bounding rectangle of the projected corners of rect in sr_gauss. It is set only by
        /// ExecuteProcess_Gauss through GetRectGauss. AddRowArea and AddColArea read it whenever
        /// sr_gauss is non-null, so it must be filled before they run.
        /// </summary>
        private Rect rect_gauss = null;
        /// <summary>
        /// Sheet-grid rectangle in degree coordinates, returned by CreateFramEx. AddRowArea and
        /// AddColArea walk it in steps of m_dx and m_dy. GetMap also passes it to CreateAnnoLayer
        /// when it rebuilds the area labels, in both the degree and Gauss branches.
        /// </summary>
        private Rect rect = null;

        /// <summary>
        /// URL of the sheet feature class, set by the constructor. ExecuteProcess and
        /// ExecuteProcess_Gauss open it into m_sfclsPFJHTB before any statistics are computed.
        /// </summary>
        private string m_strPFJHTBUrl = null;//破幅接合图表
        /// <summary>
        /// Optional second class URL, set only through SetPFJHTBForBoardUrl. When it is non-null,
        /// both Execute paths open it into m_sfclsPFJHTBForBoard.
        /// </summary>
        private string m_strPFJHTBUrlForBoard = null;//破幅接合图表,由它获取常规图
        
        /// <summary>
        /// 破幅接合图表要素类
        /// </summary>
        private SFeatureCls m_sfclsPFJHTB = null;
        /// <summary>
        /// Opened only when m_strPFJHTBUrlForBoard is set. GetBoardTF hands it to CtrlAreaOper,
        /// falling back to m_sfclsPFJHTB, and CloseSfcls closes it.
        /// </summary>
        private SFeatureCls m_sfclsPFJHTBForBoard = null;
        /// <summary>
        /// Per-sheet totals keyed by the full "图幅号" string, built by CalTFTJInfo. TJRowInfo and
        /// TJColInfo both read it.
        /// </summary>
        private Dictionary<string, TFTJInfo> m_dicTFTJInfo = null;
        /// <summary>
        /// Built by TJRowInfo with keys made of sheet-number character 0 plus characters 3 to 6.
        /// AddColArea looks up each row of the grid by a key built the same way from a generated
        /// sheet code.
        /// </summary>
        private Dictionary<string, TFRowTJInfo> m_dicTFRowInfo = null;
        /// <summary>
        /// Built by TJColInfo with keys made of sheet-number characters 1 to 3 plus 7 to 9.
        /// AddRowArea looks up each column of the grid with the matching key.
        /// </summary>
        private Dictionary<string, TFRowTJInfo> m_dicTFColInfo = null;
        
        

        /// <summary>
        /// 控制面积字段名称
        /// </summary>
        public string strFldNameKZMJ = "控制面积";
        /// <summary>
        /// 行政区代码
        /// </summary>
        private string m_strXZQDM = null;

        /// <summary>
        /// 高斯坐标系
        /// </summary>
        public SRefData sr_gauss = null;

        /// <summary>
        /// Name of the district-code field on sheet records. CalTFTJInfo, GetBoardTF(string) and
        /// the non-province branch of GetAllPFTFH_SJ read it, and the "like" filter in
        /// UnionPFJHTBByXzqmc uses it.
        /// </summary>
        public string strFldNameXZQDM = "行政区代码";

        /// <summary>
        /// Passed as the first argument of MGLayerRangeMapPrinter.SetParam in GetMap.
        /// </summary>
        public string strMapType = "生成县级接合图表注记";


        /// <summary>
        /// Area polygons used as the source for the district labels. If it is null when
        /// UnionPFJHTBByXzqmc runs, it becomes a new dissolved class, or m_sfclsPFJHTB itself when
        /// the dissolve fails. Otherwise dissolved outside records are copied into it. GetMap binds
        /// it to the "县级行政区" layer and CloseSfcls closes it.
        /// </summary>
        public SFeatureCls sfclsXZQForZJ = null;

        /// <summary>
        /// Switches the template resource, the label field "省级名称" against "行政区名称", the sheet list
        /// (GetBoardPF_Prov against GetBoardTF) and the code comparison in GetAllPFTFH_SJ.
        /// </summary>
        public bool bProvMode = false;
        public string strGdbUrl = null;

        /// <summary>
        /// Frame edges in degree units. The degree path copies them from m_XMin0 and the related
        /// edges. The Gauss path computes them from rect with m_AnnSize_JWD, so AddRowArea
        /// (m_XMin0_JWD) and AddColArea (m_YMax0_JWD) can place ticks in degrees before converting
        /// them.
        /// </summary>
        private double m_XMin0_JWD = 0;
        private double m_XMax0_JWD = 0;
        private double m_YMin0_JWD = 0;
        private double m_YMax0_JWD = 0;
        /// <summary>
        /// Text unit in degrees. It equals m_AnnSize in the degree path and m_AnnSize × 0.00001 in
        /// the Gauss path, which undoes the ×100000 applied by GetLength. ResetAnn sizes its copied
        /// text from it.
        /// </summary>
        private double m_AnnSize_JWD = 0;
        private float annoSize = 0f;

        /// <summary>
        /// Passed to XZQZJOper.CreateAnnoLayer when the district labels are rebuilt.
        /// </summary>
        public string strXZQMC = null;
        /// <summary>
        /// GetMap overwrites this from bProvMode before UnionPFJHTBByXzqmc and CreateAnnoLayer read
        /// it, so a value set from outside before GetMap has no effect.
        /// </summary>
        public string strXZQMCFldNameForZJ = "行政区名称";

        /// <summary>
        /// Only stores the inputs in inherited fields. bUseSuffix controls GetClsName and whether
        /// GetMap reuses the printer's district annotation URL directly or copies it into a class
        /// without a suffix.
        /// </summary>
        public JHTBMapOut_Prov(string strJHTB, string strXZQ, string strXZQJX, string strPFJHTB, string strGDBUrl,   bool bUseSuffix = true)
        {
            m_StrJHTBUrl = strJHTB;
            m_StrXZQ = strXZQ;
            m_StrXZQJX = strXZQJX;
            m_StrGDBUrl = strGDBUrl;
            m_strPFJHTBUrl = strPFJHTB;
           
            m_bUseSuffix = bUseSuffix;
        }

        /// <summary>
        /// 设置faclsXZQ中行政区代码的值,当faclsXZQ中含有非控制面积(如海域等等)的图幅,而这些非控制面积图幅要作为控制面积，
        /// 则可以通过该函数来实现,但是这种需求,对于县有点不合理
        /// </summary>
        /// <param name="strXZQDM"></param>
        public void SetXZQDM(string strXZQDM)
        {
            // In province mode, GetAllPFTFH_SJ cuts this stored code down to its first two
            // characters the first time a record reaches that comparison. CalTFTJInfo and
            // UnionPFJHTBByXzqmc run later and therefore see the shortened value.
            m_strXZQDM = strXZQDM;
        }

        public void SetPFJHTBForBoardUrl(string strPFJHTBUrlForBoard)
        {
            // Takes effect only if called before GetMap, because the Execute paths open the URL at
            // their start.
            m_strPFJHTBUrlForBoard = strPFJHTBUrlForBoard;
        }

        public override void GetMap()
        {
            // A null sr_gauss selects the pure-degree layout. Otherwise the table is laid out in
            // Gauss coordinates, with degree-based ticks converted point by point.
            bool bover = false;
            if (null == sr_gauss)
            {
                bover = ExecuteProcess();
            }else
            {
                bover = ExecuteProcess_Gauss();
            }
            // When either Execute path returns false, GetMap stops here, before the template files
            // are written and before CloseSfcls runs.
            if (!bover)
            {
                return;
            }
            // Must be set before UnionPFJHTBByXzqmc, which dissolves by this field and fills its
            // null values.
            strXZQMCFldNameForZJ = bProvMode ? "省级名称" : "行政区名称";
            DebugTool.yDebugStrTime("DeleteZF");
            DeleteZF();

            //合并
            DebugTool.yDebugStrTime("处理破幅接合图表");
            UnionPFJHTBByXzqmc();

            //创建出图临时库
            string strConPath = BaseOperate.GetFrameConfigPath();
            // A "temp" folder under the frame config path holds the scratch copy of the template
            // that the printer works on.
            strConPath = Path.Combine(strConPath, "temp");
            if (!Directory.Exists(strConPath))
            {
                Directory.CreateDirectory(strConPath);
            }

            // Builds a default output path only when none was supplied. The path is <user dir or
            // default>\<m_strMapOut>\<name>图幅理论面积与控制面积接合图表\ and the file name is that same text
            // plus m_strCurTime with ".mapx".
            if (null == m_StrDocumentPath)
            {
                if (BridadorFrame.HistoryTree == null)
                {
                    m_StrDocumentPath = BaseOperate.GetMainConfigPath() + "\\Users\\default";
                }
                else
                {
                    m_StrDocumentPath = BridadorFrame.HistoryTree.GetUserDir();
                }
                m_StrDocumentPath = Path.Combine(m_StrDocumentPath, historyObject.m_strMapOut, m_StrXZQName + "图幅理论面积与控制面积接合图表");
                if (!Directory.Exists(m_StrDocumentPath))
                {
                    Directory.CreateDirectory(m_StrDocumentPath);
                }
                m_StrDocumentPath = Path.Combine(m_StrDocumentPath, m_StrXZQName + "图幅理论面积与控制面积接合图表"+m_strCurTime + ".mapx");
            }
            
            
            
            // Writes the embedded "地图文档" resource to a time-stamped scratch file. That file is
            // opened below as doPre and becomes the input to the printer.
            string strDocumentPath = strConPath;
            strDocumentPath = Path.Combine(strDocumentPath,
                "地图文档" + BridadorLog.GetCurTime(4) + ".mapx");
            MemoryStream ms = new MemoryStream(Properties.Resources.地图文档);
            XmlDocument xmlDo = new XmlDocument();
            xmlDo.Load(ms);
            xmlDo.Save(strDocumentPath);

            // An existing output file is removed before the template copy is saved under the same
            // name.
            if (File.Exists(m_StrDocumentPath))
            {
                File.Delete(m_StrDocumentPath);
            }

            // The same XmlDocument is reloaded from the province or county template, which
            // replaces its earlier content, and is saved as the final output document.
            if (bProvMode)
            {
                ms = new MemoryStream(Properties.Resources.省级模板);
            }
            else
            {
                ms = new MemoryStream(Properties.Resources.模板);
            }
            xmlDo.Load(ms);
            xmlDo.Save(m_StrDocumentPath);

            Map mapprint = null;
            Document doPre = new Document();
            // Everything after this runs only when Open returns a positive value. Each nested
            // document is handled the same way and closed at the end of its own block.
            if (doPre.Open(strDocumentPath) > 0)
            {
                DebugTool.yDebugStrTime("出图");
                mapprint = doPre.GetMaps().GetMap(0);
                MapGIS.GeoMap.MapLayer mlMinus = mapprint.bridadorMapGetLayer("界外面积", true);
                MapGIS.GeoMap.MapLayer mlJHTB = mapprint.bridadorMapGetLayer("接合图表", true);
                MapGIS.GeoMap.MapLayer mlInter = mapprint.bridadorMapGetLayer("界内面积", true);

                MapGIS.GeoMap.MapLayer mlXZQ = mapprint.bridadorMapGetLayer("县级行政区", true);
                // The three area layers are required. The "县级行政区" layer is looked up but is only
                // used when sfclsXZQForZJ is non-null.
                if (null != mlMinus && null != mlJHTB && null != mlInter)
                {
                    // In Gauss mode these classes are reprojected in place to m_SRefDataJWD before
                    // the printer reads them.
                    if (null != sr_gauss)
                    {
                        m_SfclsMergeMinus.ProjTrans(m_SRefDataJWD);
                        m_SfclsJHTB.ProjTrans(m_SRefDataJWD);
                        m_SfclsMergeInter.ProjTrans(m_SRefDataJWD);
                    }

                    // Layer URLs are swapped to the generated classes, and ConnectData then binds
                    // each layer to its new source.
                    mlMinus.URL = m_SfclsMergeMinus.URL;
                    mlJHTB.URL = m_SfclsJHTB.URL;
                    mlInter.URL = m_SfclsMergeInter.URL;
                    if (null != sfclsXZQForZJ)
                    {
                        if (null != sr_gauss)
                        {
                            sfclsXZQForZJ.ProjTrans(m_SRefDataJWD);
                        }
                        mlXZQ.URL = sfclsXZQForZJ.URL;
                        mlXZQ.ConnectData();
                    }
                    
                    mlMinus.ConnectData();
                    mlJHTB.ConnectData();
                    mlInter.ConnectData();
                    DebugTool.yDebugStrTime("MGLayerRangeMapPrinter 0");
                    MGLayerRangeMapPrinter printer = new MGLayerRangeMapPrinter();

                    // The printer gets a temporary copy of m_SfclsJHTB as its limit class. The
                    // copy's SrID is looked up by the source reference's SRSName in the copy's own
                    // database, so it carries the same spatial reference. The copy is closed after
                    // DoPrint.
                    SFeatureCls sfclsLimit = BaseClsOper.bridadorGetTempClsFromCls(m_SfclsJHTB, null) as SFeatureCls;
                    BaseClsOper.bridadorClsCopy(sfclsLimit, m_SfclsJHTB, null, true, true);
                    SRefData sr = m_SfclsJHTB.GDataBase.SpatialRefMng.Get(m_SfclsJHTB.SrID);
                    sfclsLimit.SrID = sfclsLimit.GDataBase.SpatialRefMng.GetID(sr.SRSName);
                    printer.SetParam(strMapType, 0, true, null,sfclsLimit, null);
                    printer.SetMap(mapprint);
                    printer.DoPrint();
                    if (null != sfclsLimit)
                    {
                        sfclsLimit.Close();
                    }
                    DebugTool.yDebugStrTime("MGLayerRangeMapPrinter 1");

                    // The printer writes a map file whose annotation layers ("接合图表注记", "界内面积注记",
                    // "界外面积注记", "行政区注记") are read from doPost.
                    string strMapFile = printer.CurMGMapOutObj.CurAtlas.MapFile;//构建批处理功能生成的数据库

                    Document doPost = new Document();
                    if (doPost.Open(strMapFile) > 0)
                    {
                        mapprint = doPost.GetMaps().GetMap(0);
                        MapGIS.GeoMap.MapLayer mlJHTBAnno = mapprint.bridadorMapGetLayer("接合图表注记", true);
                        MapGIS.GeoMap.MapLayer mlInterAnno = mapprint.bridadorMapGetLayer("界内面积注记", true);
                        MapGIS.GeoMap.MapLayer mlMinusAnno = mapprint.bridadorMapGetLayer("界外面积注记", true);
                        MapGIS.GeoMap.MapLayer mlXZQAnno = mapprint.bridadorMapGetLayer("行政区注记", true);

                        DebugTool.yDebugStr("处理数据显示");

                        if (null != mlJHTBAnno && null != mlInterAnno && null != mlMinusAnno)
                        {
                            // ResetAnn returns copies in the same order as its input: sheet
                            // annotations, inside-area annotations, outside-area annotations. The
                            // indexes 0, 1 and 2 used below rely on that order.
                            List<string> listUrl = ResetAnn(new List<string> { mlJHTBAnno.URL, mlInterAnno.URL, mlMinusAnno.URL });
                            Document doPostnew = new Document();
                            // The final output document is opened and its layers rebound. The
                            // eight layers checked below must all exist for anything to be
                            // written.
                            if (doPostnew.Open(m_StrDocumentPath) > 0)
                            {
                                mapprint = doPostnew.GetMaps().GetMap(0);
                                MapGIS.GeoMap.MapLayer mlxian = mapprint.bridadorMapGetLayer("线", true);
                                MapGIS.GeoMap.MapLayer mlXZQJX = mapprint.bridadorMapGetLayer("行政区界线", true);
                                MapGIS.GeoMap.MapLayer mlzhuji = mapprint.bridadorMapGetLayer("注记", true);
                                MapGIS.GeoMap.MapLayer mlJHTBDoc = mapprint.bridadorMapGetLayer("接合图表", true);
                                MapGIS.GeoMap.MapLayer mlJHTB_Anno = mapprint.bridadorMapGetLayer("接合图表注记", true);
                                MapGIS.GeoMap.MapLayer mlInter_Anno = mapprint.bridadorMapGetLayer("界内面积注记", true);
                                MapGIS.GeoMap.MapLayer mlMinus_Anno = mapprint.bridadorMapGetLayer("界外面积注记", true);
                                MapGIS.GeoMap.MapLayer mlPF = mapprint.bridadorMapGetLayer("基础图件", true);
                                MapGIS.GeoMap.MapLayer mlXZQAnnoForProv = mapprint.bridadorMapGetLayer("行政区注记", true);
                                MapGIS.GeoMap.MapLayer mlXZQForProv = mapprint.bridadorMapGetLayer("行政区", true);

                                if (null != mlxian && null != mlXZQJX && null != mlzhuji && null != mlJHTBDoc &&
                                    null != mlJHTB_Anno && null != mlInter_Anno && null != mlMinus_Anno && null != mlPF)
                                {
                                    mlxian.URL = m_DesSfclsLin.URL;
                                    mlXZQJX.URL = m_SfclsXZQJX.URL;
                                    mlzhuji.URL = m_DesAnnCls.URL;
                                    mlJHTBDoc.URL = m_SfclsJHTB.URL;
                                    // The sheet annotation layer is detached before its URL is
                                    // replaced. The other layers simply get a new URL and are
                                    // reconnected further down.
                                    mlJHTB_Anno.DetachData();
                                    mlJHTB_Anno.URL = listUrl[0];
                                    mlInter_Anno.URL = listUrl[1];
                                    mlMinus_Anno.URL = listUrl[2];
                                    mlPF.URL = m_sfclsPFJHTB.URL;
                                    // When suffixes are on, the printer's district annotation
                                    // class is used as is. When they are off, its content is
                                    // copied into a new class named exactly "行政区注记" in the temp
                                    // database in m_SrJWD.
                                    if (null != mlXZQAnnoForProv&&null!=mlXZQAnno)
                                    {
                                        if (m_bUseSuffix)
                                        {
                                            mlXZQAnnoForProv.URL = mlXZQAnno.URL;
                                        }
                                        else
                                        {
                                            AnnotationCls acls_temp = GDBURLHelp.OpenXCls(mlXZQAnno.URL) as AnnotationCls;
                                            if (null != acls_temp)
                                            {
                                                AnnotationCls acls_temp1 = new AnnotationCls(m_DataBaseTmp);
                                                if (acls_temp1.Create("行政区注记",AnnType.Simple,m_iDsID,m_SrJWD,null)>0)
                                                {
                                                    BaseClsOper.bridadorClsCopy(acls_temp1, acls_temp, null, true, true);
                                                }
                                                mlXZQAnnoForProv.URL = acls_temp1.URL;
                                                acls_temp.Close();
                                                acls_temp1.Close();
                                            }
                                        }
                                        
                                    }
                                    // The province district layer is bound to m_StrXZQ. In Gauss
                                    // mode a copy is made in the temp database, so the
                                    // reprojection further down acts on the copy and not on the
                                    // class behind m_StrXZQ.
                                    if (null != mlXZQForProv)
                                    {
                                        mlXZQForProv.URL = m_StrXZQ;
                                        if (null != sr_gauss)
                                        {
                                            SFeatureCls sfcls_src = GDBURLHelp.OpenXCls(m_StrXZQ) as SFeatureCls;
                                            if (null != sfcls_src)
                                            {
                                                SFeatureCls sfcls_copy = new SFeatureCls(m_DataBaseTmp);
                                                if (sfcls_copy.Create(GetClsName(sfcls_src.ClsName), GeomType.GeoPolygon, m_iDsID,
                                                    m_DataBaseTmp.SpatialRefMng.AppendEx(sfcls_src.GDataBase.SpatialRefMng.Get(sfcls_src.SrID)), sfcls_src.Fields) > 0)
                                                {
                                                    BaseClsOper.bridadorClsCopy(sfcls_copy, sfcls_src, null, true, true);
                                                    mlXZQForProv.URL = sfcls_copy.URL;
                                                }
                                                sfcls_copy.Close();
                                                sfcls_src.Close();
                                            }
                                        }
                                    }

                                    mlxian.ConnectData();
                                    mlXZQJX.ConnectData();
                                    mlzhuji.ConnectData();
                                    mlJHTBDoc.ConnectData();
                                    mlJHTB_Anno.ConnectData();
                                    mlInter_Anno.ConnectData();
                                    mlMinus_Anno.ConnectData();
                                    mlPF.ConnectData();
                                    if (null != mlXZQAnnoForProv)
                                    {
                                        mlXZQAnnoForProv.ConnectData();
                                    }
                                    if (null != mlXZQForProv)
                                    {
                                        mlXZQForProv.ConnectData();
                                    }

                                    // In Gauss mode every rebound layer's data is reprojected to
                                    // sr_gauss in place, so the saved document is entirely in
                                    // Gauss coordinates.
                                    if (null != sr_gauss)
                                    {
                                        SFeatureCls sflsGauss = mlxian.GetData() as SFeatureCls;
                                        sflsGauss.ProjTrans(sr_gauss);
                                        AnnotationCls aclsGaussGauss = mlzhuji.GetData() as AnnotationCls;
                                        aclsGaussGauss.ProjTrans(sr_gauss);
                                        SFeatureCls sclsGaussGauss = mlJHTBDoc.GetData() as SFeatureCls;
                                        sclsGaussGauss.ProjTrans(sr_gauss);
                                        AnnotationCls aclsGauss = mlJHTB_Anno.GetData() as AnnotationCls;
                                        aclsGauss.ProjTrans(sr_gauss);
                                        AnnotationCls aclsInterGauss = mlInter_Anno.GetData() as AnnotationCls;
                                        aclsInterGauss.ProjTrans(sr_gauss);
                                        AnnotationCls aclsMinusGauss = mlMinus_Anno.GetData() as AnnotationCls;
                                        aclsMinusGauss.ProjTrans(sr_gauss);
                                        if (null != mlXZQAnnoForProv)
                                        {
                                            // The district labels are cleared and rebuilt from
                                            // sfclsXZQForZJ inside the degree rectangle rect.
                                            // m_sfclsPFJHTB is moved to degrees for the duration
                                            // of that call and moved back to Gauss afterwards, and
                                            // the new labels are then reprojected to Gauss.
                                            AnnotationCls aclsForProv = mlXZQAnnoForProv.GetData() as AnnotationCls;
                                            if (null != aclsForProv)
                                            {
                                                aclsForProv.Clear();
                                                XZQZJOper xzqZJ = new XZQZJOper();
                                                m_sfclsPFJHTB.ProjTrans(m_SRefDataJWD);
                                                xzqZJ.CreateAnnoLayer(sfclsXZQForZJ, aclsForProv,
                                                    strXZQMCFldNameForZJ, strXZQMC, rect);
                                                m_sfclsPFJHTB.ProjTrans(sr_gauss);
                                                aclsForProv.ProjTrans(sr_gauss);
                                            }
                                        }
                                        
                                        if (null != mlXZQForProv)
                                        {
                                            SFeatureCls sclsXZQ = mlXZQForProv.GetData() as SFeatureCls;
                                            if (null != sclsXZQ)
                                            {
                                                sclsXZQ.ProjTrans(sr_gauss);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Degree mode rebuilds the district labels the same way
                                        // with no reprojection.
                                        if (null != mlXZQAnnoForProv)
                                        {
                                            AnnotationCls aclsForProv = mlXZQAnnoForProv.GetData() as AnnotationCls;
                                            if (null != aclsForProv)
                                            {
                                                aclsForProv.Clear();
                                                XZQZJOper xzqZJ = new XZQZJOper();
                                                xzqZJ.CreateAnnoLayer(sfclsXZQForZJ, aclsForProv,
                                                    strXZQMCFldNameForZJ, strXZQMC, rect);
                                            }
                                        }
                                    }
                                }
                                doPostnew.Close(true);
                            }
                        }

                        doPost.Close(true);
                    }

                }
                doPre.Close(true);
            }
            

            // Closes every class this run opened or created, whether or not the documents above
            // could be opened.
            CloseSfcls();
        }

        /// <summary>
        /// Each class is closed only when it is non-null and HasOpen reports it open, so a class
        /// that was never created or is already closed is skipped.
        /// </summary>
        private void CloseSfcls()
        {
            if (null != m_SfclsJHTB && m_SfclsJHTB.HasOpen())
            {
                m_SfclsJHTB.Close();
            }
            if (null != m_SfclsXZQ && m_SfclsXZQ.HasOpen())
            {
                m_SfclsXZQ.Close();
            }
            if (null != m_SfclsXZQJX && m_SfclsXZQJX.HasOpen())
            {
                m_SfclsXZQJX.Close();
            }
            if (null != m_DesSfclsLin && m_DesSfclsLin.HasOpen())
            {
                m_DesSfclsLin.Close();
            }
            if (null != m_DesAnnCls && m_DesAnnCls.HasOpen())
            {
                m_DesAnnCls.Close();
            }
            if (null != m_SfclsMergeInter && m_SfclsMergeInter.HasOpen())
            {
                m_SfclsMergeInter.Close();
            }
            if (null != m_SfclsMergeMinus && m_SfclsMergeMinus.HasOpen())
            {
                m_SfclsMergeMinus.Close();
            }
            if (null != m_sfclsPFJHTB && m_sfclsPFJHTB.HasOpen())
            {
                m_sfclsPFJHTB.Close();
            }
            if (null != m_sfclsPFJHTBForBoard && m_sfclsPFJHTBForBoard.HasOpen())
            {
                m_sfclsPFJHTBForBoard.Close();
            }
            if (null != sfclsXZQForZJ && sfclsXZQForZJ.HasOpen())
            {
                sfclsXZQForZJ.Close();
            }
        }

        /// <summary>
        /// For each input URL the class is opened, reprojected to degrees and its text copied into
        /// a new class in the temp database. The first input gets height 0.65 × m_AnnSize_JWD and
        /// the others 0.4 ×. Each anchor moves left by 2.5 heights: with m_AnnSize_JWD 0.01, the
        /// first class's text is 0.0065 high and shifted 0.01625, the others 0.004 and 0.01. A
        /// second pass then rewrites the inside and outside copies through GetNewAnnInfo.
        /// </summary>
        protected override List<string> ResetAnn(List<string> listUrl)
        {
            List<string> listUrlResult = new List<string>();
            // i advances for every input, including ones that fail to open, so the size choice
            // always follows the input position.
            int i = 0;
            foreach (string strAnnUrl in listUrl)
            {
                AnnotationCls acls = GDBURLHelp.OpenXCls(strAnnUrl) as AnnotationCls;
                if (null != acls)
                {
                    acls.ProjTrans(m_SRefDataJWD);

                    AnnotationCls acls_temp = new AnnotationCls(m_DataBaseTmp);
                    string strClsName = GetClsName(acls.ClsName); 
                    if (acls_temp.Create(strClsName, AnnType.Simple, m_iDsID, m_SrJWD, null) > 0)
                    {
                        QueryDef qd = new QueryDef();
                        qd.CursorType = SetCursorType.ReadOnly | SetCursorType.Unique | SetCursorType.Dynamic;
                        RecordSet rs = acls.Select(qd);
                        if (null != rs && rs.MoveFirst())
                        {
                            while (!rs.IsEOF)
                            {
                                TextAnno ta = rs.Geometry as TextAnno;
                                if (null != ta)
                                {
                                    if (i != 0)
                                    {
                                        // m_TextInfo is shared with the rest of the class, so the
                                        // smaller size is applied only for this append and then
                                        // set back to the full m_AnnSize_JWD.
                                        m_TextInfo.Height = (float)(m_AnnSize_JWD * 0.4);
                                        m_TextInfo.Width = (float)(m_AnnSize_JWD * 0.4);
                                        TextAnno ta_temp = new TextAnno();
                                        ta_temp.Text = ta.Text;
                                        ta_temp.SetAnnInfo(m_TextInfo);
                                        ta_temp.AnchorDot =
                                            new Dot(ta.AnchorDot.X - 2.5 * m_AnnSize_JWD * 0.4,
                                                ta.AnchorDot.Y);
                                        acls_temp.Append(ta_temp, null, m_TextInfo);
                                        m_TextInfo.Height = (float)(m_AnnSize_JWD);
                                        m_TextInfo.Width = (float)(m_AnnSize_JWD);
                                    }
                                    else
                                    {
                                        m_TextInfo.Height = (float)(m_AnnSize_JWD * 0.65);
                                        m_TextInfo.Width = (float)(m_AnnSize_JWD * 0.65);
                                        TextAnno ta_temp = new TextAnno();
                                        ta_temp.Text = ta.Text;
                                        ta_temp.SetAnnInfo(m_TextInfo);
                                        ta_temp.AnchorDot =
                                            new Dot(ta.AnchorDot.X - 2.5 * m_AnnSize_JWD * 0.65,
                                                ta.AnchorDot.Y);
                                        acls_temp.Append(ta_temp, null, m_TextInfo);
                                    }
                                }



                                rs.MoveNext();
                            }
                            // Detach releases the record set before the copy's URL is collected
                            // and the copy is closed.
                            rs.Detach();
                        }
                        listUrlResult.Add(acls_temp.URL);
                        acls_temp.Close();
                    }
                    acls.Close();
                }
                i++;
            }

            // The second pass reopens the three copies by their position in the result list and
            // runs only when all three open.
            AnnotationCls aclsJHTB = GDBURLHelp.OpenXCls(listUrlResult[0]) as AnnotationCls;
            AnnotationCls aclsMinus = GDBURLHelp.OpenXCls(listUrlResult[1]) as AnnotationCls;
            AnnotationCls aclsInter = GDBURLHelp.OpenXCls(listUrlResult[2]) as AnnotationCls;
            if (null != aclsJHTB && null != aclsMinus && null != aclsInter)
            {
                QueryDef qd_temp = new QueryDef();
                qd_temp.CursorType = SetCursorType.ReadOnly | SetCursorType.Unique | SetCursorType.Dynamic;
                // Each text record in this copy is first passed to GetNewAnnInfo against the sheet
                // annotations. Only if that returns false is it tried against the third copy. The
                // record, possibly changed, is always written back through Update.
                RecordSet rs_temp = aclsMinus.Select(qd_temp);
                if (null != rs_temp && rs_temp.MoveFirst())
                {
                    while (!rs_temp.IsEOF)
                    {
                        TextAnno ta = rs_temp.Geometry as TextAnno;
                        if (!GetNewAnnInfo(ta, aclsJHTB))
                        {
                            GetNewAnnInfo(ta, aclsInter);
                        }

                        aclsMinus.Update(rs_temp.CurrentID, ta, rs_temp.Att, rs_temp.Info);
                        rs_temp.MoveNext();
                    }
                    rs_temp.Detach();
                }
                qd_temp.Dispose();

                qd_temp = new QueryDef();
                qd_temp.CursorType = SetCursorType.ReadOnly | SetCursorType.Unique | SetCursorType.Dynamic;
                // The same treatment for the third copy, with the second copy as the fallback.
                rs_temp = aclsInter.Select(qd_temp);
                if (null != rs_temp && rs_temp.MoveFirst())
                {
                    while (!rs_temp.IsEOF)
                    {
                        TextAnno ta = rs_temp.Geometry as TextAnno;
                        if (!GetNewAnnInfo(ta, aclsJHTB))
                        {
                            GetNewAnnInfo(ta, aclsMinus);
                        }

                        aclsInter.Update(rs_temp.CurrentID, ta, rs_temp.Att, rs_temp.Info);
                        rs_temp.MoveNext();
                    }
                    rs_temp.Detach();
                }
                qd_temp.Dispose();
                aclsJHTB.Close();
                aclsMinus.Close();
                aclsInter.Close();


            }



            return listUrlResult;

        }

        /// <summary>
        /// With suffixes on, the name is the source name plus m_strCurTime. With them off, it is
        /// the text before the first '_': "界内面积注记_5" gives "界内面积注记". A name starting with '_'
        /// yields a blank, so it falls back to the whole name, and a null name becomes "".
        /// </summary>
        private string GetClsName(string strResName)
        {
            string strClsName = "";
            if (null == strResName)
            {
                strResName = "";
            }
            if (!m_bUseSuffix)
            {
                strClsName = strResName.Split('_')[0];
            }
            else
            {
                strClsName = strResName + m_strCurTime;
            }
            if (string.IsNullOrWhiteSpace(strClsName))
            {
                strClsName = strResName;
            }
            return strClsName;
        }

        /// <summary>
        /// Degree-mode layout. It initialises, opens the sheet classes, splits the inside and
        /// outside sheets, computes the per-sheet, row and column totals, and then draws the frame,
        /// headers, per-scale columns and grand totals into m_DesSfclsLin and m_DesAnnCls. Returns
        /// false only when Init or the temporary merge class fails.
        /// </summary>
        protected override bool ExecuteProcess()
        {
            DebugTool.yDebugStrTime("ExecuteProcess");
            DebugTool.yDebugStrTime("Init");
            if (!Init())
            {
                return false;
            }
            rect = CreateFramEx(m_SfclsJHTB, m_SfclsXZQ);
            // In degree mode the degree unit equals the layout unit, so the _JWD edges computed
            // below coincide with the layout edges.
            m_AnnSize_JWD = m_AnnSize;
            if (null != m_strPFJHTBUrlForBoard)
            {
                m_sfclsPFJHTBForBoard = new SFeatureCls();
                m_sfclsPFJHTBForBoard.Open(m_strPFJHTBUrlForBoard);
            }
            // m_sfclsPFJHTB must be open before GetAllPFTFH_SJ and CalTFTJInfo, which both read
            // it.
            m_sfclsPFJHTB = new SFeatureCls();
            m_sfclsPFJHTB.Open(m_strPFJHTBUrl);
            
            DebugTool.yDebugStrTime("GetAllPFTFH_SJ");
            // Fills m_SfclsMergeInter and m_SfclsMergeMinus. Its return value is not checked here.
            GetAllPFTFH_SJ() ;

            // The inside class is projected into a degree-coordinate class, which is passed to
            // AddColArea and AddRowArea and closed at the end.
            SFeatureCls sfclsMergeTemp = new SFeatureCls(m_DataBaseTmp);
            if (sfclsMergeTemp.Create("叠加结果(相交)_度"+m_strCurTime, GeomType.GeoPolygon, m_iDsID, m_SrJWD, null) <= 0)
            {
                return false;
            }
            ElpTransParam pElpTransParam = new ElpTransParam();
            DebugTool.yDebugStrTime("投影到度");
            m_SfclsMergeInter.ProjTrans(this.m_SRefDataJWD, sfclsMergeTemp, pElpTransParam);

            // Per-sheet totals must exist before the row and column dictionaries, which are
            // derived from them.
            m_dicTFTJInfo = CalTFTJInfo(m_sfclsPFJHTB, strFldNameKZMJ);
            m_dicTFRowInfo = TJRowInfo(m_dicTFTJInfo);
            m_dicTFColInfo = TJColInfo(m_dicTFTJInfo);

            DebugTool.yDebugStrTime("生成注记图层，用来显示面积和图幅号");
            m_DesSfclsLin = new SFeatureCls(m_DataBaseTmp);
            m_DesAnnCls = new AnnotationCls(m_DataBaseTmp);
            if (m_DesSfclsLin.Create("线"+m_strCurTime, GeomType.GeoVarLine, m_iDsID, m_SrJWD, null) <= 0
                || m_DesAnnCls.Create("注记" + m_strCurTime, AnnType.Simple, m_iDsID, m_SrJWD, null) <= 0)
            {
                sfclsMergeTemp.Close();
                return true;
            }
            // A "备注" string field of width 20 is added to the line class.
            BaseFldOper.bridadorAppendFld(m_DesSfclsLin, "备注", FieldType.dAtt_String, 1, 20);

            // n is the number of scales. The left block is 10 units wide per scale and the right
            // block 35 units per scale (2.5 + 10 + 2.5 + 10 + 10), each with a 6-unit gap. For n =
            // 2 and unit s: XMin0 = rect.XMin − 26s, XMax0 = rect.XMax + 76s, YMin0 = rect.YMin −
            // 5s, YMax0 = rect.YMax + 4s.
            double n = m_listScale.Count;
            m_XMin0 = rect.XMin - 6 * m_AnnSize - 10 * n * m_AnnSize;
            m_XMin0_JWD = m_XMin0;
            m_YMin0 = rect.YMin - 2 * m_AnnSize - 1 * n * m_AnnSize - 1 * m_AnnSize;
            m_YMin0_JWD = m_YMin0;
            m_XMax0 = rect.XMax + 6 * m_AnnSize + n * (2.5 * m_AnnSize + 10 * m_AnnSize + 2.5 * m_AnnSize + 10 * m_AnnSize + 10 * m_AnnSize);
            m_XMax0_JWD = m_XMax0;
            m_YMax0 = rect.YMax + 2 * m_AnnSize + 1 * m_AnnSize + 1 * m_AnnSize;
            m_YMax0_JWD = m_YMax0;

            DebugTool.yDebugStrTime("生成所有边框和表头");
            //公式
            m_TextInfo.Bold = true;
            // dSize is a third of the frame width per title character, and the text is 2·dSize
            // high. Width 300 with a 15-character title gives dSize 6.67 and height 13.3, and the
            // anchor sits 100 left of centre, so the roughly 200-wide title is centred over two
            // thirds of the frame.
            string strTitle = string.Format("{0}图幅理论面积与控制面积接合图表", m_StrXZQName);
            double dLen = m_XMax0 - m_XMin0;
            double dSize = dLen / 3 / strTitle.Length;
            m_TextInfo.Height = (float)(dSize * 2);
            m_TextInfo.Width = (float)(dSize * 2);
            TextAnno ta_title = new TextAnno();
            ta_title.Text = strTitle;
            ta_title.SetAnnInfo(m_TextInfo);
            ta_title.AnchorDot = new Dot((m_XMin0 + m_XMax0) / 2 - strTitle.Length * dSize, m_YMax0 + 6 * m_AnnSize);
            m_DesAnnCls.Append(ta_title, null, m_TextInfo);


            // Bold is turned off and the normal unit size restored for all the table text that
            // follows.
            m_TextInfo.Bold = false;
            m_TextInfo.Height = m_AnnSize;
            m_TextInfo.Width = m_AnnSize;
            
            AddAnnXmaxYmax(-30, 3.65, "单位：平方米（0.0）");
            AddAnnXmaxYmin(-20, -1.65, string.Format("日期：{0}", m_StrDate));
            AddAnnXminYmin(18, -1.65, string.Format("编制单位：{0}", m_StrDanWei));

            // The offsets match the block widths used for the edges: 10n and 6 + 10n on the left,
            // 35n and 6 + 35n on the right.
            AddColLinXmax(0, 0, 0);
            AddColLinXmin(0, 0, 0);
            AddRowLinYmax(0, 0, 0);
            AddRowLinYmin(0, 0, 0);

            AddColLinXmin(6d + 10 * n, 0, 0);
            AddColLinXmin(10 * n, 1, 0);
            AddColLinXmax(-(6 + 35 * n), 0, 0);
            AddColLinXmax(-(35 * n), 0, 0);
            AddRowLinYmin(1, 0, -(6 + 35 * n));
            AddRowLinYmin(1 + n, 0, 0);
            AddRowLinYmin(3 + n, 0, 0);
            AddRowLinYmax(-4, 0, 0);
            AddRowLinYmax(-1, 6 + 10 * n, -(6 + 35 * n));

            // Top rules across the left block and the right block, one and two units below the
            // upper edge of the frame.
            GeoVarLine gvl_lefttop = new GeoVarLine();
            gvl_lefttop.Append(new Dot(m_XMin0, m_YMax0 - m_AnnSize));
            gvl_lefttop.Append(new Dot(m_XMin0 + 10 * n * m_AnnSize, m_YMax0 - m_AnnSize));
            m_DesSfclsLin.Append(gvl_lefttop);

            GeoVarLine gvl_righttop = new GeoVarLine();
            gvl_righttop.Append(new Dot(m_XMax0 - 35 * n * m_AnnSize, m_YMax0 - m_AnnSize));
            gvl_righttop.Append(new Dot(m_XMax0, m_YMax0 - m_AnnSize));
            m_DesSfclsLin.Append(gvl_righttop);

            GeoVarLine gvl_righttop1 = new GeoVarLine();
            gvl_righttop1.Append(new Dot(m_XMax0 - 35 * n * m_AnnSize, m_YMax0 - 2 * m_AnnSize));
            gvl_righttop1.Append(new Dot(m_XMax0, m_YMax0 - 2 * m_AnnSize));
            m_DesSfclsLin.Append(gvl_righttop1);

            // Diagonal strokes from the lower corners of the grid, 6 units out and 2 down, with
            // "纬度" and "经度" labels placed on either side below.
            GeoVarLine gvl_rectMinX = new GeoVarLine();
            gvl_rectMinX.Append(new Dot(rect.XMin - 6 * m_AnnSize, rect.YMin - 2 * m_AnnSize));
            gvl_rectMinX.Append(new Dot(rect.XMin, rect.YMin));
            m_DesSfclsLin.Append(gvl_rectMinX);

            GeoVarLine gvl_rectMinY = new GeoVarLine();
            gvl_rectMinY.Append(new Dot(rect.XMax, rect.YMin));
            gvl_rectMinY.Append(new Dot(rect.XMax + 6 * m_AnnSize, rect.YMin - 2 * m_AnnSize));
            m_DesSfclsLin.Append(gvl_rectMinY);

            // A horizontal rule 3 units below the grid, 35n + 6 units long, to the right of the
            // grid.
            GeoVarLine gvl_rowsum = new GeoVarLine();
            gvl_rowsum.Append(new Dot(rect.XMax, rect.YMin - 3 * m_AnnSize));
            gvl_rowsum.Append(new Dot(rect.XMax + (35 * n + 6) * m_AnnSize, rect.YMin - 3 * m_AnnSize));
            m_DesSfclsLin.Append(gvl_rowsum);

            //公式
            AddAnnXminYmin((n * 10 + 6) / 2 - 3, 0.15, "纵向合计", 1);
            //公式
            AddAnnXminYmin(n * 10 / 2 - 3, n / 2d + 0.65, "界内纵向总面积", 1);
            TextAnno ta_y1 = new TextAnno();
            ta_y1.Text = "纬度";
            ta_y1.Height = m_AnnSize;
            ta_y1.Width = m_AnnSize;
            ta_y1.SetAnnInfo(m_TextInfo);
            ta_y1.AnchorDot = new Dot(rect.XMin - 5.5 * m_AnnSize, rect.YMin - 0.85 * m_AnnSize);
            m_DesAnnCls.Append(ta_y1, null, m_TextInfo);
            TextAnno ta_x1 = new TextAnno();
            ta_x1.Text = "经度";
            ta_x1.Height = m_AnnSize;
            ta_x1.Width = m_AnnSize;
            ta_x1.SetAnnInfo(m_TextInfo);
            ta_x1.AnchorDot = new Dot(rect.XMin - 2 * m_AnnSize, rect.YMin - 1.85 * m_AnnSize);
            m_DesAnnCls.Append(ta_x1, null, m_TextInfo);
            //公式
            AddAnnXminYmax(10 * n / 2 - 2, -0.85, "图幅理论面积", 1);
            TextAnno ta_x2 = new TextAnno();
            ta_x2.Text = "纬度";
            ta_x2.Height = m_AnnSize;
            ta_x2.Width = m_AnnSize;
            ta_x2.SetAnnInfo(m_TextInfo);
            ta_x2.AnchorDot = new Dot(rect.XMin - 4 * m_AnnSize, rect.YMax + 1.75 * m_AnnSize);
            m_DesAnnCls.Append(ta_x2, null, m_TextInfo);
            TextAnno ta_x3 = new TextAnno();
            ta_x3.Text = "纬度";
            ta_x3.Height = m_AnnSize;
            ta_x3.Width = m_AnnSize;
            ta_x3.SetAnnInfo(m_TextInfo);
            ta_x3.AnchorDot = new Dot(rect.XMax + 2 * m_AnnSize, rect.YMax + 1.75 * m_AnnSize);
            m_DesAnnCls.Append(ta_x3, null, m_TextInfo);

            //公式
            AddAnnXmaxYmax(-21 * n, -0.85, "界内横向累加值", 1);
            TextAnno ta_y2 = new TextAnno();
            ta_y2.Text = "经度";
            ta_y2.Height = m_AnnSize;
            ta_y2.Width = m_AnnSize;
            ta_y2.SetAnnInfo(m_TextInfo);
            ta_y2.AnchorDot = new Dot(rect.XMax + 0.5 * m_AnnSize, rect.YMin - 1.85 * m_AnnSize);
            m_DesAnnCls.Append(ta_y2, null, m_TextInfo);

            TextAnno ta_y3 = new TextAnno();
            ta_y3.Text = "纬度";
            ta_y3.Height = m_AnnSize;
            ta_y3.Width = m_AnnSize;
            ta_y3.SetAnnInfo(m_TextInfo);
            ta_y3.AnchorDot = new Dot(rect.XMax + 3.5 * m_AnnSize, rect.YMin - 0.85 * m_AnnSize);
            m_DesAnnCls.Append(ta_y3, null, m_TextInfo);

            AddAnnXmaxYmin(-(n * 35 + 5), n / 2d + 0.65, "横向合计", 1);
            AddAnnXmaxYmin(-(n * 35 + 5.25), (n - 1) / 4d + 0.15, "界内总面积", 1);
            TextAnno ta_x4 = new TextAnno();
            ta_x4.Text = "经度";
            ta_x4.Height = m_AnnSize;
            ta_x4.Width = m_AnnSize;
            ta_x4.SetAnnInfo(m_TextInfo);
            // The "经度" header is centred over the grid, just below the top edge of the frame.
            ta_x4.AnchorDot = new Dot(rect.XMin - 1 * m_AnnSize + (rect.XMax - rect.XMin) / 2, m_YMax0 - 0.85 * m_AnnSize);
            long oid = m_DesAnnCls.Append(ta_x4, null, m_TextInfo);

            int iTemp = 1;
            double dJHMJ = 0;
            double dJWMJ = 0;

            // Scales are walked from last to first while iTemp counts up from 1, so the column for
            // iTemp sits 35·(n − iTemp) units in from the right edge and 10·(n − iTemp) units in
            // from the left. With n = 2, the first pass uses offset 35 and the second uses offset
            // 0, the outermost column.
            for (int i = m_listScale.Count - 1; i >= 0; i--)
            {
                // m_StrScale is set for this pass, and its first character is the scale letter
                // given to the area routines.
                m_StrScale = m_listScale[i];
                DebugTool.yDebugStrTime(string.Format("统计行列面积,比例尺:{0}", m_StrScale));
                AddColLinXmin(10 * iTemp, 3 + n, -1);
                AddColLinXmax(-(31.5 + 35 * (n - iTemp)), 1 + n, -2);
                AddColLinXmax(-(22.5 + 35 * (n - iTemp)), 1 + n, -2);
                AddColLinXmax(-(19 + 35 * (n - iTemp)), 1 + n, -2);
                AddColLinXmax(-(10 + 35 * (n - iTemp)), 1 + n, -2);
                AddColLinXmax(-(35 * (n - iTemp)), 1 + n, -1);
                //公式
                AddAnnXminYmin(2 + 10 * n, 1.15 + (n - iTemp), GetCNScale());
                AddAnnXminYmax(4 + 10 * (n - iTemp), -2.75, GetCNScale());
                //公式
                AddAnnXmaxYmax(-(19 + 35 * (n - iTemp)), -1.85, GetCNScale());
                AddAnnXmaxYmax(-(34.75 + 35 * (n - iTemp)), -2.85, "破幅");
                AddAnnXmaxYmax(-(34.75 + 35 * (n - iTemp)), -3.85, "个数");
                AddAnnXmaxYmax(-(29.5 + 35 * (n - iTemp)), -3.35, "破幅面积");
                AddAnnXmaxYmax(-(22.25 + 35 * (n - iTemp)), -2.85, "整幅");
                AddAnnXmaxYmax(-(22.25 + 35 * (n - iTemp)), -3.85, "个数");
                AddAnnXmaxYmax(-(17.25 + 35 * (n - iTemp)), -3.35, "整幅面积");
                AddAnnXmaxYmax(-(7 + 35 * (n - iTemp)), -3.35, "总面积");
                AddRowLinYmin(1 + iTemp, 10 * n, -(6 + n * 35));
                // AddColArea draws at m_XMax0 and m_XMin0, and AddRowArea at m_YMin0. Each is
                // shifted to this scale's column or row just for the call and then restored, so
                // the next pass starts from the original edges.
                double dXMaxT = m_XMax0;
                double dXMinT = m_XMin0;
                double dYMinT = m_YMin0;
                m_XMax0 -= (n - iTemp) * 35 * m_AnnSize;
                m_XMin0 += (n - iTemp) * 10 * m_AnnSize;
                DebugTool.yDebugStrTime(string.Format("生成界内横向累加值"));
                // dJHMJ collects the totals returned by AddColArea and dJWMJ the totals returned
                // by AddRowArea, across all scales.
                dJHMJ += AddColArea(rect, sfclsMergeTemp, m_StrScale[0]);
                m_XMax0 = dXMaxT;
                m_XMin0 = dXMinT;
                m_YMin0 += (n - iTemp) * 1 * m_AnnSize;
                DebugTool.yDebugStrTime(string.Format("生成界内纵向累加值"));
                dJWMJ += AddRowArea(rect, sfclsMergeTemp, m_StrScale[0]);
                m_YMin0 = dYMinT;
                iTemp++;
            }

            //公式
            //图框右侧合计界内总面积
            TextAnno ta_sum1 = new TextAnno();
            // The first and third sums both show dJHMJ, at two heights in the right block. The
            // second shows dJWMJ centred under the grid. Each anchor is moved 3 units left of its
            // centre point.
            ta_sum1.Text = GetKeepPoint(dJHMJ);
            ta_sum1.Height = m_AnnSize;
            ta_sum1.Width = m_AnnSize;
            ta_sum1.SetAnnInfo(m_TextInfo);
            ta_sum1.AnchorDot = new Dot(rect.XMax + (m_XMax0 - rect.XMax) / 2 - 3 * m_AnnSize, m_YMin0 + (n / 2d + 0.65) * m_AnnSize);
            m_DesAnnCls.Append(ta_sum1, null, m_TextInfo);

            TextAnno ta_sum2 = new TextAnno();
            ta_sum2.Text = GetKeepPoint(dJWMJ);
            ta_sum2.Height = m_AnnSize;
            ta_sum2.Width = m_AnnSize;
            ta_sum2.SetAnnInfo(m_TextInfo);
            ta_sum2.AnchorDot = new Dot(rect.XMin + (rect.XMax - rect.XMin) / 2 - 3 * m_AnnSize, m_YMin0 + (0.15) * m_AnnSize);
            m_DesAnnCls.Append(ta_sum2, null, m_TextInfo);


            TextAnno ta_sum3 = new TextAnno();
            ta_sum3.Text = GetKeepPoint(dJHMJ);
            ta_sum3.Height = m_AnnSize;
            ta_sum3.Width = m_AnnSize;
            ta_sum3.SetAnnInfo(m_TextInfo);
            ta_sum3.AnchorDot = new Dot(rect.XMax + (m_XMax0 - rect.XMax) / 2 - 3 * m_AnnSize, m_YMin0 + ((n - 1) / 4d + 0.15) * m_AnnSize);
            m_DesAnnCls.Append(ta_sum3, null, m_TextInfo);
            sfclsMergeTemp.Close();
            return true;
        }


        /// <summary>
        /// Same layout as ExecuteProcess, but the frame is measured around rect_gauss in Gauss
        /// units, the output classes use m_SrID, and degree-space edges are kept separately. Area
        /// routines still walk the degree rectangle and convert each drawn position through
        /// DotJwd2Gauss.
        /// </summary>
        protected bool ExecuteProcess_Gauss()
        {
            DebugTool.yDebugStrTime("ExecuteProcess_Gauss");
            DebugTool.yDebugStrTime("Init");
            if (!Init())
            {
                return false;
            }
            rect = CreateFramEx(m_SfclsJHTB, m_SfclsXZQ);
            // GetLength multiplies m_dx by 100000 in Gauss mode, so scaling by 0.00001 gives back
            // a text unit in degrees for tick positions computed in degree space.
            m_AnnSize_JWD = m_AnnSize * 0.00001;
            if (null != m_strPFJHTBUrlForBoard)
            {
                m_sfclsPFJHTBForBoard = new SFeatureCls();
                m_sfclsPFJHTBForBoard.Open(m_strPFJHTBUrlForBoard);
            }
            m_sfclsPFJHTB = new SFeatureCls();
            m_sfclsPFJHTB.Open(m_strPFJHTBUrl);
            
            DebugTool.yDebugStrTime("GetAllPFTFH_SJ");
            GetAllPFTFH_SJ() ;


            SFeatureCls sfclsMergeTemp = new SFeatureCls(m_DataBaseTmp);
            if (sfclsMergeTemp.Create("叠加结果(相交)_度" + m_strCurTime, GeomType.GeoPolygon, m_iDsID, m_SrJWD, null) <= 0)
            {
                return false;
            }
            ElpTransParam pElpTransParam = new ElpTransParam();
            DebugTool.yDebugStrTime("投影到度");
            m_SfclsMergeInter.ProjTrans(this.m_SRefDataJWD, sfclsMergeTemp, pElpTransParam);

            m_dicTFTJInfo = CalTFTJInfo(m_sfclsPFJHTB, strFldNameKZMJ);
            m_dicTFRowInfo = TJRowInfo(m_dicTFTJInfo);
            m_dicTFColInfo = TJColInfo(m_dicTFTJInfo);

            DebugTool.yDebugStrTime("生成注记图层，用来显示面积和图幅号");
            m_DesSfclsLin = new SFeatureCls(m_DataBaseTmp);
            m_DesAnnCls = new AnnotationCls(m_DataBaseTmp);
            if (m_DesSfclsLin.Create("线" + m_strCurTime, GeomType.GeoVarLine, m_iDsID, m_SrID, null) <= 0
                || m_DesAnnCls.Create("注记" + m_strCurTime, AnnType.Simple, m_iDsID, m_SrID, null) <= 0)
            {
                sfclsMergeTemp.Close();
                return true;
            }
            BaseFldOper.bridadorAppendFld(m_DesSfclsLin, "备注", FieldType.dAtt_String, 1, 20);

            double n = m_listScale.Count;
            // Layout edges come from the Gauss bounding rectangle, while the _JWD edges below are
            // built from rect with the degree unit. AddRowArea and AddColArea need both.
            rect_gauss = GetRectGauss(rect);
            m_XMin0 = rect_gauss.XMin - 6 * m_AnnSize - 10 * n * m_AnnSize;
            m_YMin0 = rect_gauss.YMin - 2 * m_AnnSize - 1 * n * m_AnnSize - 1 * m_AnnSize;
            m_XMax0 = rect_gauss.XMax + 6 * m_AnnSize + n * (2.5 * m_AnnSize + 10 * m_AnnSize + 2.5 * m_AnnSize + 10 * m_AnnSize + 10 * m_AnnSize);
            m_YMax0 = rect_gauss.YMax + 2 * m_AnnSize + 1 * m_AnnSize + 1 * m_AnnSize;

            m_XMin0_JWD = rect.XMin - 6 * m_AnnSize_JWD - 10 * n * m_AnnSize_JWD;
            m_YMin0_JWD = rect.YMin - 2 * m_AnnSize_JWD - 1 * n * m_AnnSize_JWD - 1 * m_AnnSize_JWD;
            m_XMax0_JWD = rect.XMax + 6 * m_AnnSize_JWD + n * (2.5 * m_AnnSize_JWD + 10 * m_AnnSize_JWD + 2.5 * m_AnnSize_JWD + 10 * m_AnnSize_JWD + 10 * m_AnnSize_JWD);
            m_YMax0_JWD = rect.YMax + 2 * m_AnnSize_JWD + 1 * m_AnnSize_JWD + 1 * m_AnnSize_JWD;

            DebugTool.yDebugStrTime("生成所有边框和表头");
            //公式
            m_TextInfo.Bold = true;
            // The title uses a fixed divisor of 16 and a height of 1.5·dSize. Width 320 gives
            // dSize 6.67, height 10, and an anchor 100 left of centre.
            double dLen = m_XMax0 - m_XMin0;
            double dSize = dLen / 3 / 16;
            m_TextInfo.Height = (float)(dSize * 1.5);
            m_TextInfo.Width = (float)(dSize * 1.5);
            TextAnno ta_title = new TextAnno();
            ta_title.Text = string.Format("{0}图幅理论面积与控制面积接合图表", m_StrXZQName);
            ta_title.SetAnnInfo(m_TextInfo);
            ta_title.AnchorDot = new Dot((m_XMin0 + m_XMax0) / 2 - 15 * dSize, m_YMax0 + 6 * m_AnnSize);
            m_DesAnnCls.Append(ta_title, null, m_TextInfo);


            m_TextInfo.Bold = false;
            m_TextInfo.Height = m_AnnSize;
            m_TextInfo.Width = m_AnnSize;
           
            AddAnnXmaxYmax(-30, 3.65, "单位：平方米（0.0）");
            AddAnnXmaxYmin(-20, -1.65, string.Format("日期：{0}", m_StrDate));
            AddAnnXminYmin(18, -1.65, string.Format("编制单位：{0}", m_StrDanWei));

            AddColLinXmax(0, 0, 0);
            AddColLinXmin(0, 0, 0);
            AddRowLinYmax(0, 0, 0);
            AddRowLinYmin(0, 0, 0);

            AddColLinXmin(6d + 10 * n, 0, 0);
            AddColLinXmin(10 * n, 1, 0);
            AddColLinXmax(-(6 + 35 * n), 0, 0);
            AddColLinXmax(-(35 * n), 0, 0);
            AddRowLinYmin(1, 0, -(6 + 35 * n));
            AddRowLinYmin(1 + n, 0, 0);
            AddRowLinYmin(3 + n, 0, 0);
            AddRowLinYmax(-4, 0, 0);
            AddRowLinYmax(-1, 6 + 10 * n, -(6 + 35 * n));

            GeoVarLine gvl_lefttop = new GeoVarLine();
            gvl_lefttop.Append(new Dot(m_XMin0, m_YMax0 - m_AnnSize));
            gvl_lefttop.Append(new Dot(m_XMin0 + 10 * n * m_AnnSize, m_YMax0 - m_AnnSize));
            m_DesSfclsLin.Append(gvl_lefttop);

            GeoVarLine gvl_righttop = new GeoVarLine();
            gvl_righttop.Append(new Dot(m_XMax0 - 35 * n * m_AnnSize, m_YMax0 - m_AnnSize));
            gvl_righttop.Append(new Dot(m_XMax0, m_YMax0 - m_AnnSize));
            m_DesSfclsLin.Append(gvl_righttop);

            GeoVarLine gvl_righttop1 = new GeoVarLine();
            gvl_righttop1.Append(new Dot(m_XMax0 - 35 * n * m_AnnSize, m_YMax0 - 2 * m_AnnSize));
            gvl_righttop1.Append(new Dot(m_XMax0, m_YMax0 - 2 * m_AnnSize));
            m_DesSfclsLin.Append(gvl_righttop1);

            GeoVarLine gvl_rectMinX = new GeoVarLine();
            gvl_rectMinX.Append(new Dot(rect_gauss.XMin - 6 * m_AnnSize, rect_gauss.YMin - 2 * m_AnnSize));
            gvl_rectMinX.Append(new Dot(rect_gauss.XMin, rect_gauss.YMin));
            m_DesSfclsLin.Append(gvl_rectMinX);

            GeoVarLine gvl_rectMinY = new GeoVarLine();
            gvl_rectMinY.Append(new Dot(rect_gauss.XMax, rect_gauss.YMin));
            gvl_rectMinY.Append(new Dot(rect_gauss.XMax + 6 * m_AnnSize, rect_gauss.YMin - 2 * m_AnnSize));
            m_DesSfclsLin.Append(gvl_rectMinY);

            GeoVarLine gvl_rowsum = new GeoVarLine();
            gvl_rowsum.Append(new Dot(rect_gauss.XMax, rect_gauss.YMin - 3 * m_AnnSize));
            gvl_rowsum.Append(new Dot(rect_gauss.XMax + (35 * n + 6) * m_AnnSize, rect_gauss.YMin - 3 * m_AnnSize));
            m_DesSfclsLin.Append(gvl_rowsum);

            //公式
            AddAnnXminYmin((n * 10 + 6) / 2 - 3, 0.15, "纵向合计", 1);
            //公式
            AddAnnXminYmin(n * 10 / 2 - 3, n / 2d + 0.65, "界内纵向累加值", 1);
            TextAnno ta_y1 = new TextAnno();
            ta_y1.Text = "纬度";
            ta_y1.Height = m_AnnSize;
            ta_y1.Width = m_AnnSize;
            ta_y1.SetAnnInfo(m_TextInfo);
            ta_y1.AnchorDot = new Dot(rect_gauss.XMin - 5.5 * m_AnnSize, rect_gauss.YMin - 0.85 * m_AnnSize);
            m_DesAnnCls.Append(ta_y1, null, m_TextInfo);
            TextAnno ta_x1 = new TextAnno();
            ta_x1.Text = "经度";
            ta_x1.Height = m_AnnSize;
            ta_x1.Width = m_AnnSize;
            ta_x1.SetAnnInfo(m_TextInfo);
            ta_x1.AnchorDot = new Dot(rect_gauss.XMin - 2 * m_AnnSize, rect_gauss.YMin - 1.85 * m_AnnSize);
            m_DesAnnCls.Append(ta_x1, null, m_TextInfo);
            //公式
            AddAnnXminYmax(10 * n / 2 - 2, -0.85, "图幅理论面积", 1);
            TextAnno ta_x2 = new TextAnno();
            ta_x2.Text = "纬度";
            ta_x2.Height = m_AnnSize;
            ta_x2.Width = m_AnnSize;
            ta_x2.SetAnnInfo(m_TextInfo);
            ta_x2.AnchorDot = new Dot(rect_gauss.XMin - 4 * m_AnnSize, rect_gauss.YMax + 1.75 * m_AnnSize);
            m_DesAnnCls.Append(ta_x2, null, m_TextInfo);
            TextAnno ta_x3 = new TextAnno();
            ta_x3.Text = "纬度";
            ta_x3.Height = m_AnnSize;
            ta_x3.Width = m_AnnSize;
            ta_x3.SetAnnInfo(m_TextInfo);
            ta_x3.AnchorDot = new Dot(rect_gauss.XMax + 2 * m_AnnSize, rect_gauss.YMax + 1.75 * m_AnnSize);
            m_DesAnnCls.Append(ta_x3, null, m_TextInfo);

            //公式
            AddAnnXmaxYmax(-21 * n, -0.85, "界内横向累加值", 1);
            TextAnno ta_y2 = new TextAnno();
            ta_y2.Text = "经度";
            ta_y2.Height = m_AnnSize;
            ta_y2.Width = m_AnnSize;
            ta_y2.SetAnnInfo(m_TextInfo);
            ta_y2.AnchorDot = new Dot(rect_gauss.XMax + 0.5 * m_AnnSize, rect_gauss.YMin - 1.85 * m_AnnSize);
            m_DesAnnCls.Append(ta_y2, null, m_TextInfo);

            TextAnno ta_y3 = new TextAnno();
            ta_y3.Text = "纬度";
            ta_y3.Height = m_AnnSize;
            ta_y3.Width = m_AnnSize;
            ta_y3.SetAnnInfo(m_TextInfo);
            ta_y3.AnchorDot = new Dot(rect_gauss.XMax + 3.5 * m_AnnSize, rect_gauss.YMin - 0.85 * m_AnnSize);
            m_DesAnnCls.Append(ta_y3, null, m_TextInfo);

            AddAnnXmaxYmin(-(n * 35 + 5), n / 2d + 0.65, "横向合计", 1);
            AddAnnXmaxYmin(-(n * 35 + 5.25), (n - 1) / 4d + 0.15, "界内总面积", 1);
            TextAnno ta_x4 = new TextAnno();
            ta_x4.Text = "经度";
            ta_x4.Height = m_AnnSize;
            ta_x4.Width = m_AnnSize;
            ta_x4.SetAnnInfo(m_TextInfo);
            ta_x4.AnchorDot = new Dot(rect_gauss.XMin - 1 * m_AnnSize + (rect_gauss.XMax - rect_gauss.XMin) / 2, m_YMax0 - 0.85 * m_AnnSize);
            long oid = m_DesAnnCls.Append(ta_x4, null, m_TextInfo);

            // The per-scale loop is the same as in the degree path. Its area routines receive the
            // degree rect and draw using the Gauss edges and rect_gauss.
            int iTemp = 1;
            double dJHMJ = 0;
            double dJWMJ = 0;

            for (int i = m_listScale.Count - 1; i >= 0; i--)
            {
                m_StrScale = m_listScale[i];
                DebugTool.yDebugStrTime(string.Format("统计行列面积,比例尺:{0}", m_StrScale));
                AddColLinXmin(10 * iTemp, 3 + n, -1);
                AddColLinXmax(-(31.5 + 35 * (n - iTemp)), 1 + n, -2);
                AddColLinXmax(-(22.5 + 35 * (n - iTemp)), 1 + n, -2);
                AddColLinXmax(-(19 + 35 * (n - iTemp)), 1 + n, -2);
                AddColLinXmax(-(10 + 35 * (n - iTemp)), 1 + n, -2);
                AddColLinXmax(-(35 * (n - iTemp)), 1 + n, -1);
                //公式
                AddAnnXminYmin(2 + 10 * n, 1.15 + (n - iTemp), GetCNScale());
                AddAnnXminYmax(4 + 10 * (n - iTemp), -2.75, GetCNScale());
                //公式
                AddAnnXmaxYmax(-(19 + 35 * (n - iTemp)), -1.85, GetCNScale());
                AddAnnXmaxYmax(-(34.75 + 35 * (n - iTemp)), -2.85, "破幅");
                AddAnnXmaxYmax(-(34.75 + 35 * (n - iTemp)), -3.85, "个数");
                AddAnnXmaxYmax(-(29.5 + 35 * (n - iTemp)), -3.35, "破幅面积");
                AddAnnXmaxYmax(-(22.25 + 35 * (n - iTemp)), -2.85, "整幅");
                AddAnnXmaxYmax(-(22.25 + 35 * (n - iTemp)), -3.85, "个数");
                AddAnnXmaxYmax(-(17.25 + 35 * (n - iTemp)), -3.35, "整幅面积");
                AddAnnXmaxYmax(-(7 + 35 * (n - iTemp)), -3.35, "总面积");
                AddRowLinYmin(1 + iTemp, 10 * n, -(6 + n * 35));
                double dXMaxT = m_XMax0;
                double dXMinT = m_XMin0;
                double dYMinT = m_YMin0;
                m_XMax0 -= (n - iTemp) * 35 * m_AnnSize;
                m_XMin0 += (n - iTemp) * 10 * m_AnnSize;
                DebugTool.yDebugStrTime(string.Format("生成界内横向累加值"));
                dJHMJ += AddColArea(rect, sfclsMergeTemp, m_StrScale[0]);
                m_XMax0 = dXMaxT;
                m_XMin0 = dXMinT;
                m_YMin0 += (n - iTemp) * 1 * m_AnnSize;
                DebugTool.yDebugStrTime(string.Format("生成界内纵向累加值"));
                dJWMJ += AddRowArea(rect, sfclsMergeTemp, m_StrScale[0]);
                m_YMin0 = dYMinT;
                iTemp++;
            }

            //公式
            //图框右侧合计界内总面积
            TextAnno ta_sum1 = new TextAnno();
            ta_sum1.Text = GetKeepPoint(dJHMJ);
            ta_sum1.Height = m_AnnSize;
            ta_sum1.Width = m_AnnSize;
            ta_sum1.SetAnnInfo(m_TextInfo);
            ta_sum1.AnchorDot = new Dot(rect_gauss.XMax + (m_XMax0 - rect_gauss.XMax) / 2 - 3 * m_AnnSize, m_YMin0 + (n / 2d + 0.65) * m_AnnSize);
            m_DesAnnCls.Append(ta_sum1, null, m_TextInfo);

            TextAnno ta_sum2 = new TextAnno();
            ta_sum2.Text = GetKeepPoint(dJWMJ);
            ta_sum2.Height = m_AnnSize;
            ta_sum2.Width = m_AnnSize;
            ta_sum2.SetAnnInfo(m_TextInfo);
            ta_sum2.AnchorDot = new Dot(rect_gauss.XMin + (rect_gauss.XMax - rect_gauss.XMin) / 2  - 3 * m_AnnSize, m_YMin0 + (0.15) * m_AnnSize);
            m_DesAnnCls.Append(ta_sum2, null, m_TextInfo);


            TextAnno ta_sum3 = new TextAnno();
            ta_sum3.Text = GetKeepPoint(dJHMJ);
            ta_sum3.Height = m_AnnSize;
            ta_sum3.Width = m_AnnSize;
            ta_sum3.SetAnnInfo(m_TextInfo);
            ta_sum3.AnchorDot = new Dot(rect_gauss.XMax + (m_XMax0 - rect_gauss.XMax) / 2  - 3 * m_AnnSize, m_YMin0 + ((n - 1) / 4d + 0.15) * m_AnnSize);
            m_DesAnnCls.Append(ta_sum3, null, m_TextInfo);
            sfclsMergeTemp.Close();
            return true;
        }
        
        /// <summary>
        /// 将经纬度矩形的四个角点转换到高斯坐标系,求其外包矩形
        /// </summary>
        /// <returns></returns>
        protected Rect GetRectGauss(Rect rctJWD)
        {
            // Each corner is transformed separately and the minimum and maximum taken over all
            // four, because a degree rectangle projected to Gauss coordinates is generally not
            // axis-aligned.
            Rect rctResult = new Rect();
            //西南角
            Dot3D dot2D =new Dot3D(rctJWD.XMin,rctJWD.YMin,0);
            GeoPoint pGeoPoint2D =new GeoPoint(dot2D);
            GeoPoint pGeoPoint2D_Gauss = pGeoPoint2D.TransSRS(m_SRefDataJWD, sr_gauss) as GeoPoint;
            Dot3D dot2D_Gauss = pGeoPoint2D_Gauss.Get();
            //西北角
            Dot3D dot2D1 = new Dot3D(rctJWD.XMin, rctJWD.YMax, 0);
            GeoPoint pGeoPoint2D1 = new GeoPoint(dot2D1);
            GeoPoint pGeoPoint2D_1Gauss = pGeoPoint2D1.TransSRS(m_SRefDataJWD, sr_gauss) as GeoPoint;
            Dot3D dot2D1_Gauss = pGeoPoint2D_1Gauss.Get();
            //东南角
            Dot3D dot2D2 = new Dot3D(rctJWD.XMax, rctJWD.YMin, 0);
            GeoPoint pGeoPoint2D2 = new GeoPoint(dot2D2);
            GeoPoint pGeoPoint2D_2Gauss = pGeoPoint2D2.TransSRS(m_SRefDataJWD, sr_gauss) as GeoPoint;
            Dot3D dot2D2_Gauss = pGeoPoint2D_2Gauss.Get();
            //东北角
            Dot3D dot2D3 = new Dot3D(rctJWD.XMax, rctJWD.YMax, 0);
            GeoPoint pGeoPoint2D3 = new GeoPoint(dot2D3);
            GeoPoint pGeoPoint2D_3Gauss = pGeoPoint2D3.TransSRS(m_SRefDataJWD, sr_gauss) as GeoPoint;
            Dot3D dot2D3_Gauss = pGeoPoint2D_3Gauss.Get();

            rctResult.XMin = Math.Min(Math.Min(dot2D_Gauss.X, dot2D1_Gauss.X), Math.Min(dot2D2_Gauss.X, dot2D3_Gauss.X));
            rctResult.XMax = Math.Max(Math.Max(dot2D_Gauss.X, dot2D1_Gauss.X), Math.Max(dot2D2_Gauss.X, dot2D3_Gauss.X));
            rctResult.YMin = Math.Min(Math.Min(dot2D_Gauss.Y, dot2D1_Gauss.Y), Math.Min(dot2D2_Gauss.Y, dot2D3_Gauss.Y));
            rctResult.YMax = Math.Max(Math.Max(dot2D_Gauss.Y, dot2D1_Gauss.Y), Math.Max(dot2D2_Gauss.Y, dot2D3_Gauss.Y));

            return rctResult;
        }

        /// <summary>
        /// Text size is the sheet width m_dx divided by 7.5, taken at the last scale in
        /// m_listScale. For example m_dx 0.25 gives about 0.0333, and in Gauss mode 25000 / 7.5 ≈
        /// 3333.3. The result is also written into m_TextInfo and m_StrScale.
        /// </summary>
        protected override float GetLength(string strUrl)
        {
            //文字信息
            string strScale = m_listScale[m_listScale.Count - 1];
            m_StrScale = strScale;
            float dTextSize;
            double dxGauss = m_dx;
            if(null != sr_gauss)
            {
                dxGauss = dxGauss * 100000;
            }
            
            dTextSize = (float)(dxGauss / 7.5);

            m_TextInfo.Height = dTextSize;
            m_TextInfo.Width = dTextSize;
            return dTextSize;
        }

        protected double AddRowArea(Rect rect, SFeatureCls sfclsMerge, char chScale)
        {
            // The column count is floor(width / m_dx + 1e-6). The small epsilon keeps a width of
            // 1.5 with m_dx 0.25 at 6 even when the division comes out as 5.9999999.
            double dWide = rect.XMax - rect.XMin;
            int iRowNumber = (int)(dWide / m_dx + 0.000001);
            double dArea = 0;
            // The loop runs to iRowNumber inclusive so that every boundary gets a tick and a
            // label, iRowNumber + 1 in all, while only the first iRowNumber passes look up a sheet
            // area.
            for (int i = 0; i <= iRowNumber; i++)
            {
                Rect rectTF = new Rect();
                rectTF.XMin = rect.XMin + i * m_dx;
                rectTF.XMax = rect.XMin + (i + 1) * m_dx;
                rectTF.YMin = rect.YMin;
                rectTF.YMax = rect.YMax;

                //文字符号

                //画短线
                GeoVarLine gvl = new GeoVarLine();
                // In degree mode this reduces to m_XMin0_JWD + (10n + 6)·unit + i·m_dx. Since
                // m_XMin0 = rect.XMin − (6 + 10n)·unit, the tick lands exactly on rect.XMin +
                // i·m_dx. Gauss mode converts that degree x at the grid's bottom latitude.
                double dXMin_Temp = m_XMin0_JWD + (10 * m_listScale.Count + 6 + i * m_dx / m_AnnSize_JWD) * m_AnnSize_JWD;
                if (null != sr_gauss)
                {
                    Dot3D dot2D = new Dot3D(dXMin_Temp, rect.YMin, 0);
                    Dot3D dot2D_Gauss = DotJwd2Gauss(dot2D);
                    dXMin_Temp = dot2D_Gauss.X;
                
                }
                // The tick spans one to two units above m_YMin0, which the caller has already
                // shifted to this scale's row.
                gvl.Append(new Dot(dXMin_Temp, m_YMin0 + m_AnnSize));
                gvl.Append(new Dot(dXMin_Temp, m_YMin0 + 2 * m_AnnSize));
                m_DesSfclsLin.Append(gvl);
                m_TextInfo.Width = 0.62f * m_AnnSize;
                m_TextInfo.Height = 0.62f * m_AnnSize;
                //文字
                TextAnno ta = new TextAnno();
                ta.Text = GetDMSFromD(rectTF.XMin);
                ta.SetAnnInfo(m_TextInfo);
                // Longitude labels are drawn below and above the grid at 0.62 units. Inner labels
                // move left 2.4 units and the last one 4.8, which keeps the final label inside the
                // right edge. In Gauss mode only x is converted, and y is tied to rect_gauss.
                Dot dotAnchor = new Dot(rect.XMin + i * m_dx + 0.2 * m_AnnSize_JWD, rect.YMin - 0.62 * m_AnnSize_JWD);
                if (null != sr_gauss)
                {
                    Dot dot2D = DotJwd2Gauss(dotAnchor);
                    dotAnchor.X = dot2D.X;
                    dotAnchor.Y = rect_gauss.YMin - 0.62 * m_AnnSize;
                }
                if (0 < i && i < iRowNumber)
                {
                    dotAnchor.X -= 2.4 * m_AnnSize;

                }
                if (i == iRowNumber)
                {
                    dotAnchor.X -= 4.8 * m_AnnSize;
                }
                ta.AnchorDot = dotAnchor;
                m_DesAnnCls.Append(ta, null, m_TextInfo);

                dotAnchor = new Dot(rect.XMin + i * m_dx + 0.2 * m_AnnSize_JWD, rect.YMax + 0.15 * m_AnnSize_JWD);
                if (null != sr_gauss)
                {
                    Dot dot2D = DotJwd2Gauss(dotAnchor);
                    dotAnchor.X = dot2D.X;
                    dotAnchor.Y = rect_gauss.YMax + 0.15 * m_AnnSize;
                }
                if (0 < i && i < iRowNumber)
                {
                    dotAnchor.X -= 2.4 * m_AnnSize;
                    
                }
                if (i == iRowNumber)
                {
                    dotAnchor.X -= 4.8 * m_AnnSize;
                }
                ta.AnchorDot = dotAnchor;
                m_DesAnnCls.Append(ta, null, m_TextInfo);

                // m_TextInfo is set back to the full unit before the area text is added.
                m_TextInfo.Width = m_AnnSize;
                m_TextInfo.Height = m_AnnSize;
                if (i < iRowNumber)
                {
                    MapSheetObjects pObjs = new MapSheetObjects();
                    MapSheetTool pMapSheetTool = new MapSheetStandard();
                    // Sheet codes come from the column's top-left corner, rounded to 5 decimals,
                    // at scale index chScale − 'A' (so 'B' gives 1). Characters 1 to 3 and 7 to 9
                    // of the code form the same key TJColInfo builds from sheet numbers.
                    int curScale = chScale - 'A';
                    MapSheetObject pMapSheetObject = pMapSheetTool.CreateMapSheet(Math.Round(rectTF.XMin, 5),
                        Math.Round(rectTF.YMax, 5), curScale, chScale);
                    string strTF = pMapSheetObject.sheetCode.Substring(1, 3) + pMapSheetObject.sheetCode.Substring(7, 3);
                    TFRowTJInfo tf = null;
                    m_dicTFColInfo.TryGetValue(strTF, out tf);
                    double dArea_temp = 0;
                    if (tf != null)
                    {
                        // A column's value is the sum of its whole-sheet and part-sheet areas. A
                        // missing key counts as 0, and no text is written for a zero or negative
                        // total.
                        dArea_temp = tf.dZFMJ + tf.dPFMJ;
                    }
                    dArea += dArea_temp;
                    if (dArea_temp > 0)
                    {
                        // The offset is in text units from the left edge: 10n + 6 + i·m_dx / unit,
                        // matching the tick position. In Gauss mode it is recomputed as the
                        // distance of the converted column corner from m_XMin0, divided by
                        // m_AnnSize.
                        double dYMin_Temp = 10 * m_listScale.Count + 6 + i * m_dx / m_AnnSize_JWD;
                        if (null != sr_gauss)
                        {
                            Dot dot2D = new Dot(rect.XMin + i * m_dx, rect.YMin);
                            Dot dot2D_Gauss = DotJwd2Gauss(dot2D);
                            dYMin_Temp = (dot2D_Gauss.X - m_XMin0)/m_AnnSize;

                        }
                        AddAnnXminYmin(dYMin_Temp, 1.15, GetKeepPoint(dArea_temp));
                    }
                }

            }

            return dArea;
        }

        private string GetNextRowTf(string strRowTF)
        {
            if (null != strRowTF && 6 == strRowTF.Length)
            {
                string strColTFOne = strRowTF.Substring(3, 3);
                string strColTFTwo = strRowTF.Substring(0, 3);
                int iTFOne = Convert.ToInt32(strColTFOne);
                iTFOne = iTFOne + 1;
                return strColTFTwo + iTFOne.ToString().PadLeft(3, '0');

            }
            return strRowTF;

        }

        protected double AddColArea(Rect rect, SFeatureCls sfclsMerge, char chScale)
        {
            // The row count is floor(height / m_dy + 1e-6). Rows run from the top down, so row i
            // spans YMax − (i + 1)·m_dy to YMax − i·m_dy.
            double dHigh = rect.YMax - rect.YMin;
            int iColNumber = (int)(dHigh / m_dy + 0.000001);
            int iPartSum = 0;
            double dPartAreaSum = 0;
            int iCompleteSum = 0;
            double dCompleteAreaSum = 0;
            double dAreaSum2 = 0;
            for (int i = 0; i < iColNumber; i++)
            {
                Rect rectTF = new Rect();
                rectTF.XMin = rect.XMin;
                rectTF.XMax = rect.XMax;
                rectTF.YMin = rect.YMax - (i + 1) * m_dy;
                rectTF.YMax = rect.YMax - i * m_dy;

                MapSheetObjects pObjs = new MapSheetObjects();
                MapSheetTool pMapSheetTool = new MapSheetStandard();
                int curScale = chScale - 'A';
                //画短线
                GeoVarLine gvl = new GeoVarLine();
                // In degree mode m_YMax0_JWD − (4 + i·m_dy / unit)·unit equals rect.YMax − i·m_dy,
                // because m_YMax0 = rect.YMax + 4·unit. The separator therefore lies on the sheet
                // boundary and spans 35 units of the right block and 10 units of the left block.
                double dYMax_Temp = m_YMax0_JWD + -(4 + i * m_dy / m_AnnSize_JWD) * m_AnnSize_JWD;
                if (null != sr_gauss)
                {
                    Dot3D dot2D = new Dot3D(rect.XMax, dYMax_Temp, 0);
                    Dot3D dot2D_Gauss = DotJwd2Gauss(dot2D);
                    dYMax_Temp = dot2D_Gauss.Y;

                }
                gvl.Append(new Dot(m_XMax0, dYMax_Temp));
                gvl.Append(new Dot(m_XMax0 + -35 * m_AnnSize, dYMax_Temp));
                m_DesSfclsLin.Append(gvl);
                GeoVarLine gvl_left = new GeoVarLine();
                double dYMin_Temp = m_YMax0_JWD + -(4 + i * m_dy / m_AnnSize_JWD) * m_AnnSize_JWD;
                if (null != sr_gauss)
                {
                    Dot3D dot2D = new Dot3D(rect.XMin, dYMin_Temp, 0);
                    Dot3D dot2D_Gauss = DotJwd2Gauss(dot2D);
                    dYMin_Temp = dot2D_Gauss.Y;

                }
                gvl_left.Append(new Dot(m_XMin0, dYMin_Temp));
                gvl_left.Append(new Dot(m_XMin0 + 10 * m_AnnSize, dYMin_Temp));
                m_DesSfclsLin.Append(gvl_left);

                //文字符号

                m_TextInfo.Width = 0.85f * m_AnnSize;
                m_TextInfo.Height = 0.85f * m_AnnSize;
                //文字
                TextAnno ta = new TextAnno();
                ta.Text = GetDMSFromD(rectTF.YMax);
                ta.SetAnnInfo(m_TextInfo);
                Dot dotAnchor = new Dot(rect.XMax + 0.2 * m_AnnSize_JWD, rect.YMax - i * m_dy - m_AnnSize_JWD);
                if (null != sr_gauss)
                {
                    Dot dot2D = DotJwd2Gauss(dotAnchor);
                    dotAnchor.X = rect_gauss.XMax + 0.2 * m_AnnSize;
                    dotAnchor.Y = dot2D.Y;
                }
                ta.AnchorDot = dotAnchor;
                m_DesAnnCls.Append(ta, null, m_TextInfo);

                dotAnchor = new Dot(rect.XMin - 5.8 * m_AnnSize_JWD, rect.YMax - i * m_dy - m_AnnSize_JWD);
                if (null != sr_gauss)
                {
                    Dot dot2D = DotJwd2Gauss(dotAnchor);
                    dotAnchor.X = rect_gauss.XMin - 5.8 * m_AnnSize;
                    dotAnchor.Y = dot2D.Y;
                }
                ta.AnchorDot = dotAnchor;
                m_DesAnnCls.Append(ta, null, m_TextInfo);

                if (i == iColNumber - 1)
                {
                    TextAnno ta_o = new TextAnno();
                    ta_o.Text = GetDMSFromD(rectTF.YMin);
                    ta_o.SetAnnInfo(m_TextInfo);
                    dotAnchor = new Dot(rect.XMax + 0.2 * m_AnnSize_JWD, rect.YMin + 0.15 * m_AnnSize_JWD);
                    if (null != sr_gauss)
                    {
                        Dot dot2D = DotJwd2Gauss(dotAnchor);
                        dotAnchor.X = rect_gauss.XMax + 0.2 * m_AnnSize;
                        dotAnchor.Y = dot2D.Y;
                    }
                    ta_o.AnchorDot = dotAnchor;
                    m_DesAnnCls.Append(ta_o, null, m_TextInfo);

                    dotAnchor = new Dot(rect.XMin - 6 * m_AnnSize_JWD, rect.YMin + 0.15 * m_AnnSize_JWD);
                    if (null != sr_gauss)
                    {
                        Dot dot2D = DotJwd2Gauss(dotAnchor);
                        dotAnchor.X = rect_gauss.XMin - 6 * m_AnnSize;
                        dotAnchor.Y = dot2D.Y;
                    }
                    ta_o.AnchorDot = dotAnchor;
                    m_DesAnnCls.Append(ta_o, null, m_TextInfo);
                }
                m_TextInfo.Width = m_AnnSize;
                m_TextInfo.Height = m_AnnSize;
                // The row key is character 0 plus characters 3 to 6 of the sheet code at the row's
                // lower-left corner, matching the keys TJRowInfo builds from sheet numbers.
                MapSheetObject pTemp = pMapSheetTool.CreateMapSheet(rectTF.XMin, rectTF.YMin, curScale, chScale);
                string strTFTemp = pTemp.sheetCode.Substring(0, 1) + pTemp.sheetCode.Substring(3, 4);
                TFRowTJInfo rtfi = null;
                m_dicTFRowInfo.TryGetValue(strTFTemp, out rtfi);
                double dArea_temp = 0;
                int iCollection = 0;
                double dCollArea = 0;
                int iPart = 0;
                double dPartArea = 0;
                double dAreaTemp2 = 0;
                if (rtfi != null)
                {
                    // dArea_temp is the row's theoretical area. The part-sheet count and area feed
                    // the "破幅" columns and the whole-sheet values feed the "整幅" columns, whose
                    // headers sit at the matching right-block offsets.
                    dArea_temp = rtfi.dTFMJ;
                    iCollection = rtfi.iPFNum;
                    dCollArea = rtfi.dPFMJ;
                    iPart = rtfi.iZFNum;
                    dPartArea = rtfi.dZFMJ;
                }
                dAreaTemp2 = dCollArea + dPartArea;

                iPartSum += iCollection;
                dPartAreaSum += dCollArea;
                iCompleteSum += iPart;
                dCompleteAreaSum += dPartArea;
                dAreaSum2 += dAreaTemp2;

                // The vertical offset of the row's middle, in units below the top edge. In Gauss
                // mode it is measured separately at the left and right grid edges, because
                // converted y differs between the two sides.
                double dYMax = -(4.5 + (i + 0.5) * m_dy / m_AnnSize_JWD);
                double dYMax2 = -(4.5 + (i + 0.5) * m_dy / m_AnnSize_JWD);
                if (null != sr_gauss)
                {
                    Dot dot2D = new Dot(rect.XMin, rect.YMax - (i + 0.5) * m_dy);
                    Dot dot2D_Gauss = DotJwd2Gauss(dot2D);
                    dYMax = (dot2D_Gauss.Y - m_YMax0) / m_AnnSize;

                    Dot dot2D2 = new Dot(rect.XMax, rect.YMax - (i + 0.5) * m_dy);
                    Dot dot2D2_Gauss = DotJwd2Gauss(dot2D2);
                    dYMax2 = (dot2D2_Gauss.Y - m_YMax0) / m_AnnSize;

                }
                // A row with no part-sheet or whole-sheet area gets no text, though its separators
                // and latitude labels are still drawn.
                if (dAreaTemp2 > 0)
                {
                    AddAnnXminYmax(1, dYMax, GetKeepPoint(dArea_temp));
                    AddAnnXmaxYmax(-34.75, dYMax2, iCollection.ToString());
                    AddAnnXmaxYmax(-31.25, dYMax2, GetKeepPoint(dCollArea));
                    AddAnnXmaxYmax(-22.25, dYMax2, iPart.ToString());
                    AddAnnXmaxYmax(-18.75, dYMax2, GetKeepPoint(dPartArea));
                    AddAnnXmaxYmax(-9.75, dYMax2, GetKeepPoint(dAreaTemp2));
                }
            }
            // Gauss mode also draws the separators at the bottom boundary of the grid, with i
            // equal to iColNumber.
            if (null != sr_gauss)
            {
                GeoVarLine gvl = new GeoVarLine();
                double dYMax_Temp = m_YMax0_JWD + -(4 + iColNumber * m_dy / m_AnnSize_JWD) * m_AnnSize_JWD;
                if (null != sr_gauss)
                {
                    Dot3D dot2D = new Dot3D(rect.XMax, dYMax_Temp, 0);
                    Dot3D dot2D_Gauss = DotJwd2Gauss(dot2D);
                    dYMax_Temp = dot2D_Gauss.Y;

                }
                gvl.Append(new Dot(m_XMax0, dYMax_Temp));
                gvl.Append(new Dot(m_XMax0 + -35 * m_AnnSize, dYMax_Temp));
                m_DesSfclsLin.Append(gvl);
                GeoVarLine gvl_left = new GeoVarLine();
                double dYMin_Temp = m_YMax0_JWD + -(4 + iColNumber * m_dy / m_AnnSize_JWD) * m_AnnSize_JWD;
                if (null != sr_gauss)
                {
                    Dot3D dot2D = new Dot3D(rect.XMin, dYMin_Temp, 0);
                    Dot3D dot2D_Gauss = DotJwd2Gauss(dot2D);
                    dYMin_Temp = dot2D_Gauss.Y;

                }
                gvl_left.Append(new Dot(m_XMin0, dYMin_Temp));
                gvl_left.Append(new Dot(m_XMin0 + 10 * m_AnnSize, dYMin_Temp));
                m_DesSfclsLin.Append(gvl_left);
            }

            
            //文字符号

            AddAnnXmaxYmin(-34.75, 1.65 + m_listScale.Count, iPartSum.ToString());
            AddAnnXmaxYmin(-31.25, 1.65 + m_listScale.Count, GetKeepPoint(dPartAreaSum));
            AddAnnXmaxYmin(-22.25, 1.65 + m_listScale.Count, iCompleteSum.ToString());
            AddAnnXmaxYmin(-18.75, 1.65 + m_listScale.Count, GetKeepPoint(dCompleteAreaSum));
            AddAnnXmaxYmin(-9.75, 1.65 + m_listScale.Count, GetKeepPoint(dAreaSum2));

            return dAreaSum2;
        }

        private string GetKeepPoint(double dArea,int iPnt=1)
        {
            // A negative number of decimals falls back to 1. After rounding with KeepPoint, a
            // non-zero whole number gets ".0" appended, so 1234 becomes "1234.0", while 0 stays
            // "0".
            if (iPnt < 0)
            {
                iPnt = 1;
            }
            dArea = BaseMathOper.KeepPoint(dArea, iPnt);
            string strArea = dArea.ToString();
            if (dArea % 1 == 0 && dArea != 0)
            {
                strArea += ".0";
            }
            return strArea;
        }

        private Dot3D DotJwd2Gauss(Dot3D dotJWD)
        {
            // Transforms one point from m_SRefDataJWD to sr_gauss. Callers reach it only when
            // sr_gauss is non-null.
            Dot3D dot2D = dotJWD;
            GeoPoint pGeoPoint2D = new GeoPoint(dot2D);
            GeoPoint pGeoPoint2D_Gauss = pGeoPoint2D.TransSRS(m_SRefDataJWD, sr_gauss) as GeoPoint;
            return pGeoPoint2D_Gauss.Get();
        }

        private Dot DotJwd2Gauss(Dot dotJWD)
        {
            // The 2D overload converts through a Dot3D with z = 0 and drops z again on return.
            Dot3D dot2D = new Dot3D(dotJWD.X,dotJWD.Y,0);
            GeoPoint pGeoPoint2D = new GeoPoint(dot2D);
            GeoPoint pGeoPoint2D_Gauss = pGeoPoint2D.TransSRS(m_SRefDataJWD, sr_gauss) as GeoPoint;
            Dot3D dot2D_Gauss = pGeoPoint2D_Gauss.Get();
            return new Dot(dot2D_Gauss.X,dot2D_Gauss.Y);
        }

        /// <summary>
        /// 将参与统计的破幅图幅分为界内和界外两部分
        /// </summary>
        /// <returns></returns>
        private bool GetAllPFTFH_SJ()
        {
            // Both output classes take the sheet class's fields and m_SrID, so records can be
            // appended with their original attributes.
            m_SfclsMergeInter = new SFeatureCls(m_DataBaseTmp);
            if (m_SfclsMergeInter.Create("叠加结果(相交)" + m_strCurTime, GeomType.GeoPolygon, m_iDsID, m_SrID, m_sfclsPFJHTB.Fields) <= 0)
            {
                return false;
            }

            m_SfclsMergeMinus = new SFeatureCls(m_DataBaseTmp);
            if (m_SfclsMergeMinus.Create("叠加结果(相减)" + m_strCurTime, GeomType.GeoPolygon, m_iDsID, m_SrID, m_sfclsPFJHTB.Fields) <= 0)
            {
                return false;
            }

            // Only sheets whose number appears in this list can reach either class. A null list
            // ends the method before batching starts.
            List<string> listTF = GetBoardTF();
            if (null == listTF)
            {
                return false;
            }
            m_SfclsMergeInter.BeginBatch();
            m_SfclsMergeMinus.BeginBatch();

            if (bProvMode)
            {
                Record record = null;
                IGeometry geom = null;
                QueryDef qd_temp_new = new QueryDef();
                qd_temp_new.CursorType = SetCursorType.ReadOnly;
                // Province branch. A record is skipped when its "界内总面积" parses to 0 or less,
                // including when parsing fails and the value stays 0. It is also skipped when that
                // value equals "理论面积". When "界内总面积" is null these checks are bypassed and the
                // record is classified.
                RecordSet rsfill_new = m_sfclsPFJHTB.Select(qd_temp_new);
                rsfill_new.MoveFirst();


                while (!rsfill_new.IsEOF)
                {
                    record = rsfill_new.Att;
                    geom = rsfill_new.Geometry;
                    string strTFH = record.GetFldToStr("图幅号");
                    if (!listTF.Contains(strTFH))
                    {
                        rsfill_new.MoveNext();
                        continue;
                    }
                    object o_JNTJMJ = record.get_FldVal("界内总面积");
                    object o_LLMJ = record.get_FldVal("理论面积");
                    string strHDLX = record.GetFldToStr("海岛类型");
                    if (null != o_JNTJMJ)
                    {
                        double dJNTJMJ = 0;
                        Double.TryParse(o_JNTJMJ.ToString(), out dJNTJMJ);
                        if (dJNTJMJ <= 0)
                        {
                            rsfill_new.MoveNext();
                            continue;
                        }

                        if (null != o_LLMJ)
                        {
                            double dLLMJ = 0;
                            Double.TryParse(o_LLMJ.ToString(), out dLLMJ);
                            if (dLLMJ == dJNTJMJ)
                            {
                                rsfill_new.MoveNext();
                                continue;
                            }
                        }
                    }



                    string strSSXTCode = record.GetFldToStr("省级代码");


                    // No "省级代码" sends the record to the outside class. With no stored code, every
                    // coded record goes inside. Otherwise the first two characters are compared:
                    // "123456" against "1234" compares "12" with "12" and matches. A match still
                    // goes outside when "海岛类型" contains "海域".
                    if (null == strSSXTCode)
                    {
                        m_SfclsMergeMinus.Append(geom, record);
                    }
                    else
                    {
                        if (null == m_strXZQDM)
                        {
                            m_SfclsMergeInter.Append(geom, record);
                            rsfill_new.MoveNext();
                            continue;
                        }
                        if (strSSXTCode.Length > 2)
                        {
                            strSSXTCode = strSSXTCode.Substring(0, 2);
                        }
                        if (m_strXZQDM.Length > 2)
                        {
                            m_strXZQDM = m_strXZQDM.Substring(0, 2);
                        }
                        if (m_strXZQDM == strSSXTCode)
                        {
                            if (!string.IsNullOrWhiteSpace(strHDLX) && strHDLX.Contains("海域"))
                            {
                                m_SfclsMergeMinus.Append(geom, record);
                            }
                            else
                            {
                                m_SfclsMergeInter.Append(geom, record);
                            }
                        }
                        else
                        {
                            m_SfclsMergeMinus.Append(geom, record);
                        }
                    }

                    rsfill_new.MoveNext();
                }
                
            }
            else
            {
                Record record = null;
                IGeometry geom = null;
                QueryDef qd_temp_new = new QueryDef();
                qd_temp_new.CursorType = SetCursorType.ReadOnly;
                RecordSet rsfill_new = m_sfclsPFJHTB.Select(qd_temp_new);
                rsfill_new.MoveFirst();


                while (!rsfill_new.IsEOF)
                {
                    record = rsfill_new.Att;
                    geom = rsfill_new.Geometry;
                    string strTFH = record.GetFldToStr("图幅号");
                    // County branch. A blank "界内总面积" is skipped here, and the same "≤ 0" and
                    // "equals 理论面积" rules follow.
                    string strJNTJMJ = record.GetFldToStr("界内总面积");
                    if (string.IsNullOrWhiteSpace(strJNTJMJ))
                    {
                        rsfill_new.MoveNext();
                        continue;
                    }
                    if (!listTF.Contains(strTFH))
                    {
                        rsfill_new.MoveNext();
                        continue;
                    }
                    double dJNTJMJ = 0;
                    Double.TryParse(strJNTJMJ, out dJNTJMJ);
                    if (dJNTJMJ <= 0)
                    {
                        rsfill_new.MoveNext();
                        continue;
                    }

                    string strLLMJ = record.GetFldToStr("理论面积");
                    if (!string.IsNullOrWhiteSpace(strLLMJ))
                    {
                        double dLLMJ = 0;
                        Double.TryParse(strLLMJ, out dLLMJ);
                        if (dLLMJ == dJNTJMJ)
                        {
                            rsfill_new.MoveNext();
                            continue;
                        }
                    }

                    string strHDLX = record.GetFldToStr("海岛类型");
                    string strFWMJ = record.GetFldToStr("描述说明");


                    string strXZQDM = record.GetFldToStr(strFldNameXZQDM);
                    // An empty "描述说明" sends the record outside. Otherwise it goes inside when no
                    // code is stored or the full district codes are equal, unless "海岛类型" contains
                    // "海域".
                    if (string.IsNullOrEmpty(strFWMJ))
                    {
                        m_SfclsMergeMinus.Append(geom, record);
                    }
                    else
                    {
                        if (null == m_strXZQDM || m_strXZQDM == strXZQDM)
                        {
                            if (!string.IsNullOrWhiteSpace(strHDLX) && strHDLX.Contains("海域"))
                            {
                                m_SfclsMergeMinus.Append(geom, record);
                            }
                            else
                            {
                                m_SfclsMergeInter.Append(geom, record);
                            }
                        }
                        else
                        {
                            m_SfclsMergeMinus.Append(geom, record);
                        }
                    }

                    rsfill_new.MoveNext();
                }


                

            }
            

            // Ends the batches opened above. The early returns before batching never open them.
            m_SfclsMergeInter.EndBatch();
            m_SfclsMergeMinus.EndBatch();
            return true;
        }

        /// <summary>
        /// 获取县图框图幅参与统计的图幅号
        /// </summary>
        /// <returns></returns>
        private List<string> GetBoardTF()
        {
            // The board class, or the sheet class when no board URL was set, is assigned to a
            // CtrlAreaOper. The list itself comes from the mode-specific overload.
            CtrlAreaOper cao = new CtrlAreaOper();
            //计算表头和表尾的时候,也要获取破幅接合图表
            cao.sfclsPFJHTB = m_sfclsPFJHTBForBoard;
            if (null == cao.sfclsPFJHTB)
            {
                cao.sfclsPFJHTB = m_sfclsPFJHTB;
            }
            List<string> listTF = null;
            if (bProvMode)
            {
                listTF = GetBoardPF_Prov(m_strXZQDM);
            }else
            {
                listTF =  GetBoardTF(m_strXZQDM);
            }
            return listTF;
        }

        private List<string> GetBoardTF(string strXZQDM)
        {
            // Collects the distinct district codes seen under each sheet number, including null
            // codes.
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();

            QueryDef qd_temp_new = new QueryDef();
            qd_temp_new.CursorType = SetCursorType.Unique | SetCursorType.ReadOnly;
            RecordSet rsfill_new = m_sfclsPFJHTB.Select(qd_temp_new);
            Record record = null;
            rsfill_new.MoveFirst();
            while (!rsfill_new.IsEOF)
            {
                record = rsfill_new.Att;
                string strTFH = record.GetFldToStr("图幅号");
                string strRecXZQDM = record.GetFldToStr(strFldNameXZQDM);

                List<string> list_temp = null;
                if (dic.ContainsKey(strTFH))
                {
                    dic.TryGetValue(strTFH, out list_temp);
                    if (!list_temp.Contains(strRecXZQDM))
                    {
                        list_temp.Add(strRecXZQDM);
                        dic[strTFH] = list_temp;
                    }
                }
                else
                {
                    list_temp = new List<string>();
                    list_temp.Add(strRecXZQDM);
                    dic.Add(strTFH, list_temp);
                }

                rsfill_new.MoveNext();

            }

            List<string> listTemp = new List<string>();
            foreach (KeyValuePair<string, List<string>> item in dic)
            {
                // && binds tighter than ||, so a sheet qualifies when it has at least two codes
                // and one of them is strXZQDM. When strXZQDM is null, it qualifies when it has at
                // least two codes and one is "" or null. For example {"A", "B"} with "A"
                // qualifies, and {"A"} alone never does.
                if (item.Value.Count > 1 && item.Value.Contains(strXZQDM)
                    ||
                    (null == strXZQDM && item.Value.Count > 1
                    && (item.Value.Contains("") || item.Value.Contains(null)))
                    )
                {
                    listTemp.Add(item.Key);
                }
            }
            return listTemp;
        }

        private List<string> GetBoardPF_Prov(string strXZQDM)
        {
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();

            QueryDef qd_temp_new = new QueryDef();
            qd_temp_new.CursorType = SetCursorType.Unique | SetCursorType.ReadOnly;
            RecordSet rsfill_new = m_sfclsPFJHTB.Select(qd_temp_new);
            Record record = null;
            List<string> listTemp = new List<string>();
            rsfill_new.MoveFirst();
            // Collects distinct sheet numbers whose "来源" is not "ZF", a null "来源" included.
            while (!rsfill_new.IsEOF)
            {
                record = rsfill_new.Att;
                string strTFH = record.GetFldToStr("图幅号");
                string strRecXZQDM = record.GetFldToStr(strFldNameXZQDM);
                string strLY = record.GetFldToStr("来源");
                if (strLY != "ZF")
                {
                    if (!listTemp.Contains(strTFH))
                    {
                        listTemp.Add(strTFH);
                    }
                }

                rsfill_new.MoveNext();

            }

            return listTemp;
        }

        private bool GenSfclsLin()
        {
            m_DesSfclsLin = new SFeatureCls(m_DataBaseTmp);
            if (m_DesSfclsLin.Create("线" + m_strCurTime, GeomType.GeoVarLine, m_iDsID, m_SrJWD, null) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 计算图幅统计信息
        /// </summary>
        /// <param name="sfclsPFJHTB"></param>
        /// <param name="strTFArea"></param>
        private Dictionary<string, TFTJInfo> CalTFTJInfo(SFeatureCls sfclsPFJHTB, string strTFArea)
        {
            // Per-sheet totals keyed by "图幅号". A missing sheet-number field or area field returns
            // an empty dictionary, so every later lookup misses and no area text is drawn.
            Dictionary<string, TFTJInfo> dicTFInfo = new Dictionary<string, TFTJInfo>();
            //拿到所有的图幅信息
            QueryDef qd_temp_new = new QueryDef();
            qd_temp_new.CursorType = SetCursorType.ReadOnly | SetCursorType.Unique;
            RecordSet rsfill_new = sfclsPFJHTB.Select(qd_temp_new);
            int iTFHFldNo = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, "图幅号", false);
            if (iTFHFldNo < 0)
            {
                return dicTFInfo;
            }

            int iDescFldNo = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, "描述说明", false);

            int iAreaFldNo = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, strTFArea, false);
            if (iAreaFldNo < 0)
            {
                return dicTFInfo;
            }


            int iXZQDMFldNo = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, strFldNameXZQDM, false);
            int iLLArea = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, "理论面积", false);
            Record record = null;
            rsfill_new.MoveFirst();
            while (!rsfill_new.IsEOF)
            {
                record = rsfill_new.Att;
                string strTFH = record.GetFldToStr(iTFHFldNo);
                TFTJInfo tfi = null;
                if (dicTFInfo.ContainsKey(strTFH))
                {
                    dicTFInfo.TryGetValue(strTFH, out tfi);
                }
                else
                {
                    tfi = new TFTJInfo();
                }

                object oArea = record.get_FldVal(iAreaFldNo);
                string strHDLX = record.GetFldToStr("海岛类型");
                // A record with a null or unparsable control area or theoretical area is skipped
                // without being stored, so a sheet whose records are all skipped has no entry.
                if (null == oArea)
                {
                    rsfill_new.MoveNext();
                    continue;
                }
                double dArea = 0;
                if (!Double.TryParse(oArea.ToString(), out dArea))
                {
                    rsfill_new.MoveNext();
                    continue;
                }
                oArea = record.get_FldVal(iLLArea);
                if (null == oArea)
                {
                    rsfill_new.MoveNext();
                    continue;
                }
                double dLLArea = 0;
                if (!Double.TryParse(oArea.ToString(), out dLLArea))
                {
                    rsfill_new.MoveNext();
                    continue;
                }

                // When there is no "描述说明" field the remark defaults to "00" and counts as inside.
                string strRemark = "00";
                if (0 <= iDescFldNo)
                {
                    strRemark = record.GetFldToStr(iDescFldNo);
                }

                string strXZQDM = record.GetFldToStr(iXZQDMFldNo);
                // The record's code is cut to the length of the stored code before comparing. A
                // stored "12" and a record "123456" compare "12" with "12".
                if (null != m_strXZQDM && null != strXZQDM && strXZQDM.Length > m_strXZQDM.Length)
                {
                    strXZQDM = strXZQDM.Substring(0, m_strXZQDM.Length);
                }

                // Inside remarks ("0", "00", "1", "01") with a matching code add to dTFMJ, unless
                // the sea type applies. Everything else adds to dFWMJ. For example, 300 inside
                // plus 200 with remark "2" gives dTFMJ 300 and dFWMJ 200.
                if ((strRemark == "0" || strRemark == "00" || strRemark == "1" || strRemark == "01") &&
                    (null == m_strXZQDM || strXZQDM == m_strXZQDM))
                {
                    if (!string.IsNullOrWhiteSpace(strHDLX) && strHDLX.Contains("海域"))
                    {
                        DebugTool.yDebugStr(string.Format("计算图幅过程中,当前图幅号{0}是海域,已过滤",
                            strTFH));

                        tfi.dFWMJ += dArea;
                    }else
                    {
                        tfi.dTFMJ += dArea;
                    }
                }
                else
                {
                    tfi.dFWMJ += dArea;
                }
                // The theoretical area is overwritten on each record, so the sheet keeps the value
                // of its last accepted record.
                tfi.dTFLLMJ = dLLArea;

                dicTFInfo[strTFH] = tfi;
                rsfill_new.MoveNext();
            }

            return dicTFInfo;
        }

        /// <summary>
        /// 对行进行统计
        /// </summary>
        /// <param name="dicTFInfo"></param>
        private Dictionary<string, TFRowTJInfo> TJRowInfo(Dictionary<string, TFTJInfo> dicTFInfo)
        {
            Dictionary<string, TFRowTJInfo> dicRow = new Dictionary<string, TFRowTJInfo>();
            foreach (KeyValuePair<string, TFTJInfo> item in dicTFInfo)
            {
                // The key is character 0 plus characters 3 to 6, so every sheet number must be at
                // least 7 characters or Substring throws ArgumentOutOfRangeException.
                string strRowKey = item.Key.Substring(0, 1) + item.Key.Substring(3, 4);
                TFRowTJInfo tfrti = null;
                if (dicRow.ContainsKey(strRowKey))
                {
                    dicRow.TryGetValue(strRowKey, out tfrti);
                }
                else
                {
                    tfrti = new TFRowTJInfo();
                }

                TFTJInfo tfi = item.Value;
                // A sheet with both inside and outside area counts as a part sheet and adds its
                // inside area to dPFMJ: {300, 200} adds 1 and 300. One with inside area only adds
                // to the whole-sheet totals: {500, 0} adds 1 and 500. Sheets with no inside area
                // are not counted at all.
                if (tfi.dFWMJ > 0 && tfi.dTFMJ > 0)
                {
                    tfrti.dPFMJ += tfi.dTFMJ;
                    tfrti.iPFNum++;
                }
                else if (tfi.dTFMJ > 0 && tfi.dFWMJ <= 0)
                {
                    tfrti.dZFMJ += tfi.dTFMJ;
                    tfrti.iZFNum++;
                }
                // The row's theoretical area is replaced on every sheet, so it ends up holding the
                // value of the last sheet enumerated for that key.
                tfrti.dTFMJ = item.Value.dTFLLMJ;

                dicRow[strRowKey] = tfrti;
                
            }
            return dicRow;
        }

        /// <summary>
        /// 对列进行统计
        /// </summary>
        /// <param name="dicTFInfo"></param>
        private Dictionary<string, TFRowTJInfo> TJColInfo(Dictionary<string, TFTJInfo> dicTFInfo)
        {
            Dictionary<string, TFRowTJInfo> dicRow = new Dictionary<string, TFRowTJInfo>();
            foreach (KeyValuePair<string, TFTJInfo> item in dicTFInfo)
            {
                // The key is characters 1 to 3 plus 7 to 9, so sheet numbers must be at least 10
                // characters long. Classification is the same as for rows, with no theoretical
                // area stored.
                string strRowKey = item.Key.Substring(1, 3) + item.Key.Substring(7, 3);
                TFRowTJInfo tfrti = null;
                if (dicRow.ContainsKey(strRowKey))
                {
                    dicRow.TryGetValue(strRowKey, out tfrti);
                }
                else
                {
                    tfrti = new TFRowTJInfo();
                }

                TFTJInfo tfi = item.Value;
                if (tfi.dFWMJ > 0 && tfi.dTFMJ > 0)
                {
                    tfrti.dPFMJ += tfi.dTFMJ;
                    tfrti.iPFNum++;
                }
                else if (tfi.dTFMJ > 0 && tfi.dFWMJ <= 0)
                {
                    tfrti.dZFMJ += tfi.dTFMJ;
                    tfrti.iZFNum++;
                }

                dicRow[strRowKey] = tfrti;

            }
            return dicRow;
        }

        /// <summary>
        /// 设置市（县或旗）级接合图表中的行政区注记
        /// </summary>
        /// <param name="pfSfcls">破幅索引要素</param>
        /// <param name="xzqAnno">行政区注记</param>
        private void SetXZQAnno(SFeatureCls pfSfcls, AnnotationCls xzqAnno, string pfSfclsXZQMcFldName)
        {
            if (pfSfcls == null || xzqAnno == null ||
                string.IsNullOrEmpty(pfSfclsXZQMcFldName))
            {
                return;
            }

            MapGIS.GeoObjects.Att.Fields pFlds = pfSfcls.Fields;
            int iFldIndex = pFlds.IndexOf(pfSfclsXZQMcFldName);
            if (iFldIndex < 0)
            {
                return;
            }
            int iFldHIndex = pFlds.IndexOf("图幅号");
            bool bIsland = false;
            if (iFldHIndex < 0)
            {
                annoSize = 0.0208f;
                bIsland = true;
            }
            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.ReadOnly;
            RecordSet rs = pfSfcls.Select(qd);
            if (rs == null)
            {
                return;
            }

            Dictionary<string, List<GeoPolygon>> dic = new Dictionary<string, List<GeoPolygon>>();
            rs.MoveFirst();
            while (!rs.IsEOF)
            {
                Record rd = rs.Att;
                if (rd != null)
                {
                    if (!bIsland)
                    {
                        object oTFH = rd.get_FldVal(iFldHIndex);
                        if (oTFH != null)
                        {
                            string strTFH = oTFH.ToString();
                            if (strTFH.Contains('H'))
                            {
                                bIsland = true;
                            }
                        }
                    }
                    object o = rd.get_FldVal(iFldIndex);
                    if (o != null)
                    {
                        string strXZQMC = o.ToString();
                        GeoPolygon gp = rs.Geometry as GeoPolygon;
                        if (gp != null)
                        {
                            if (dic.ContainsKey(strXZQMC))
                            {
                                List<GeoPolygon> list = dic[strXZQMC];
                                list.Add(gp);
                                dic[strXZQMC] = list;
                            }
                            else
                            {
                                List<GeoPolygon> list = new List<GeoPolygon>();
                                list.Add(gp);
                                dic.Add(strXZQMC, list);
                            }
                        }
                    }
                }
                rs.MoveNext();
            }
            rs.Dispose();
            //计算最主要的行政区的注记点位
            Dictionary<string, GeoPolygon> dicGeoMetry = new Dictionary<string, GeoPolygon>();
            foreach (string str in dic.Keys)
            {
                List<GeoPolygon> list = dic[str];
                GeoPolygons gps = new GeoPolygons();
                foreach (GeoPolygon temp in list)
                {
                    gps.Append(temp);
                }
                GeoPolygons gpTemp = gps.Merge() as GeoPolygons;
                if (null != gpTemp && gpTemp.Count == 1)
                {
                    dicGeoMetry.Add(str, gpTemp[0]);
                }
            }

            double dArea = 0;
            string strXZQMCTemp = "";
            foreach (string str in dicGeoMetry.Keys)
            {
                GeoPolygon gp = dicGeoMetry[str];
                double m_dArea = gp.CalArea();
                if (m_dArea > dArea)
                {
                    strXZQMCTemp = str;
                    dArea = m_dArea;
                }
            }
            
            GeoPolygon gpTemp3 = dicGeoMetry[strXZQMCTemp];
            Rect pRect = gpTemp3.CalRect();
            double dWide = pRect.XMax - pRect.XMin;
            //文字信息
            //计算注记长度
            QueryDef qdTemp = new QueryDef();
            qdTemp.CursorType = SetCursorType.ReadOnly;
            RecordSet rsTemp = xzqAnno.Select(qdTemp);
            if (rsTemp == null)
            {
                return;
            }
            float fLable = 1;

            if (!bIsland)
            {
                annoSize = 0.007f;
                if (null != sr_gauss)
                {
                    annoSize *= 100000;
                }
                int iLable = (int)(dWide / 0.007);
                if (iLable > 30)
                {
                    fLable = 1;
                }
                else
                {
                    fLable = iLable / 30.0f;
                }
            }
            else
            {
                annoSize = 0.0208f;
                if (null != sr_gauss)
                {
                    annoSize *= 100000;
                }
                int iLable = (int)(dWide / 0.0208);
                if (iLable > 30)
                {
                    fLable = 1;
                }
                else
                {
                    fLable = iLable / 30.0f;
                }
            }

            rsTemp.MoveFirst();
            while (!rsTemp.IsEOF)
            {
                TextAnno ta = rsTemp.Geometry as TextAnno;
                Rect pRect2 = ta.CalRect();
                double dXMin = pRect2.XMin;
                double dXMax = pRect2.XMax;
                TextAnno taTemp = ta.Clone() as TextAnno;
                if (null == ta)
                {
                    return;
                }
                TextAnnInfo tai = ta.GetAnnInfo() as TextAnnInfo;

                if (dicGeoMetry.ContainsKey(ta.Text))
                {
                    Dot dotTemp = dicGeoMetry[strXZQMCTemp].CaculateLabel();
                    if (ta.Text == strXZQMCTemp)
                    {
                        if (null != tai)
                        {
                            tai.Width = (float)(tai.Width * (1.2 * fLable));
                            tai.Height = (float)(tai.Height * (1.2 * fLable));
                            tai.Color = 5;
                            tai.Bold = true;
                        }

                        if (null == sr_gauss)
                        {
                            ta.AnchorDot = new Dot(dotTemp.X - annoSize * 3 * fLable, dotTemp.Y);
                        }
                        

                    }
                    else
                    {
                        if (null != tai)
                        {
                            tai.Width = (float)(tai.Width * (0.8 * fLable));
                            tai.Height = (float)(tai.Height * (0.8 * fLable));
                            tai.Color = 3;
                        }

                    }

                    ta.SetAnnInfo(tai);
                    xzqAnno.Update(rsTemp.CurrentID, ta, rsTemp.Att, ta.GetAnnInfo());
                }
                else
                {
                    if (null != tai)
                    {
                        tai.Width = (float)(tai.Width * (0.8 * fLable));
                        tai.Height = (float)(tai.Height * (0.8 * fLable));
                        tai.Color = 3;
                    }
                    ta.SetAnnInfo(tai);
                    xzqAnno.Update(rsTemp.CurrentID, ta, rsTemp.Att, ta.GetAnnInfo());
                }
                rsTemp.MoveNext();
            }
            rsTemp.Dispose();

        }

        /// <summary>
        /// 合并接合图表
        /// </summary>
        /// <returns></returns>
        private bool UnionPFJHTBByXzqmc()
        {
            // Returns false without any changes when the sheet class is missing or closed. GetMap
            // does not use the result.
            if (null == m_sfclsPFJHTB || !m_sfclsPFJHTB.HasOpen())
            {
                DebugTool.yDebugStrTime("破幅接合图表获取失败");
                return false;
            }
            DebugTool.yDebugStrTime("正在处理破幅接合图表");
            bool bResult = false;
            bool bFailed = false;
            SpatialAnalysis pSA = new SpatialAnalysis();
            SPDissolveOption pSPDo = new SPDissolveOption();
            pSPDo.FldNames = new string[] { strXZQMCFldNameForZJ };
            QueryDef qdTemp = new QueryDef();
            qdTemp.CursorType = SetCursorType.ReadOnly | SetCursorType.Unique | SetCursorType.Dynamic;
            RecordSet rs_XZQ = null;
            // Records whose label field is null get "行政区名称" set from their "省级名称", written back
            // inside an update-row batch.
            qdTemp.Filter = string.Format("{0} is null", strXZQMCFldNameForZJ);
            RecordSet rsTemp = m_sfclsPFJHTB.Select(qdTemp);
            m_sfclsPFJHTB.BeginBatch(BatchType.UpdateRow);
            if (null != rsTemp && rsTemp.Count > 0)
            {
                rsTemp.MoveFirst();
                while (!rsTemp.IsEOF)
                {
                    Record record = rsTemp.Att;
                    if (null == record)
                    {
                        rsTemp.MoveNext();
                        continue;
                    }
                    string strSCQMC = record.GetFldToStr("省级名称");
                    record.SetFldFromStr("行政区名称", strSCQMC);
                    m_sfclsPFJHTB.UpdateAtt(rsTemp.CurrentID, record);
                    rsTemp.MoveNext();
                }
                rsTemp.Detach();
                rsTemp.Dispose();
            }
            m_sfclsPFJHTB.EndBatch();
            // AttSetBat is then called with the label field, "海域" and a filter for null values of
            // that field.
            SurveyAttOper.AttSetBat(m_sfclsPFJHTB, strXZQMCFldNameForZJ, "海域", string.Format("{0} IS NULL", strXZQMCFldNameForZJ));
            
            // With no label source set, the sheet class is dissolved by the label field into a new
            // "UnionJCTJ" class in the same database. If creation or the dissolve fails, the sheet
            // class itself becomes the label source.
            if (null == sfclsXZQForZJ)
            {
                sfclsXZQForZJ = new SFeatureCls(m_sfclsPFJHTB.GDataBase);
                sfclsXZQForZJ.Create("UnionJCTJ" + m_strCurTime, GeomType.GeoPolygon, 0, m_sfclsPFJHTB.SrID, m_sfclsPFJHTB.Fields);
                if (!(null != sfclsXZQForZJ && sfclsXZQForZJ.HasOpen() &&
                    pSA.SP_Dissolve(m_sfclsPFJHTB, sfclsXZQForZJ, pSPDo, null)))
                {

                    sfclsXZQForZJ = m_sfclsPFJHTB;
                    DebugTool.yDebugStrTime(string.Format("处理失败:根据字段{0}合并失败", "行政区名称"));
                    bFailed = true;
                }
            }
            else
            {
                // With a label source already set, only sheet records whose code does not start
                // with the first two characters of the stored code are dissolved, into a temporary
                // class. For example, a stored "12" gives the filter "not 行政区代码 like '12%'". The
                // result is copied into the existing source and the temporary class freed.
                DataBase pDataBase = null;
                SFeatureCls acls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsXZQForZJ, ref pDataBase) as SFeatureCls;
                if (null == acls)
                {
                    DebugTool.yDebugStr("无法复制外省注记,添加外省注记失败");
                    BaseClsOper.bridadorFreeTempCls(acls, pDataBase);
                    bFailed = true;
                }
                else
                {
                    string strTemp = string.Format("not {0} like '{1}%'", strFldNameXZQDM, m_strXZQDM.Substring(0, 2));
                    List<long> listOid = BaseClsOper.bridadorGetOidsByExp(m_sfclsPFJHTB, strTemp);
                    if (null != listOid && listOid.Count > 0)
                    {
                        ObjectIDs objs = new ObjectIDs();
                        foreach (long oid in listOid)
                        {
                            ObjectID objId = new ObjectID();
                            objId.Int64Val = oid;
                            objs.Append(objId);
                        }
                        if (pSA.SP_Dissolve(m_sfclsPFJHTB, acls, pSPDo, objs))
                        {
                            if (!BaseClsOper.bridadorClsCopy(sfclsXZQForZJ, acls, "", false, true))
                            {
                                DebugTool.yDebugStr("无法复制外省注记,添加外省注记失败");
                            }
                        }
                        else
                        {
                            DebugTool.yDebugStr("处理行政区注记失败:无法添加外省注记");
                        }
                    }

                    BaseClsOper.bridadorFreeTempCls(acls, pDataBase);
                }


            }
            // The result is true only when no step failed and a label source exists. The query,
            // dissolve option and analysis objects are disposed whatever the outcome.
            if (!bFailed)
            {
                if (null == sfclsXZQForZJ)
                {
                    DebugTool.yDebugStrTime(string.Format("处理失败:根据字段{0}合并失败", "行政区名称"));
                }
                else
                {
                    bResult = true;
                }
            }



            qdTemp.Dispose();
            pSPDo.Dispose();
            pSA.Dispose();
            if (null != rs_XZQ)
            {
                rs_XZQ.Detach();
                rs_XZQ.Dispose();
            }
            return bResult;
        }

    }
}
