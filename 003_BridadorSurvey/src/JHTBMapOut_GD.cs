/*
 * Builds a chart that compares the theoretical area of map sheets with their controlled area
 * inside one administrative district, on top of the JHTBMapOut base class. ExecuteProcess must run
 * first: it opens the broken-sheet feature class, splits border sheets into inside and outside
 * layers, and projects the inside layer. It then folds the per-sheet records into sheet, row and
 * column dictionaries, which AddColArea and AddRowArea read while writing grid lines and
 * annotations into m_DesSfclsLin and m_DesAnnCls. GetMap then writes two embedded map documents to
 * disk, runs a layer-range printer over the chart, and binds every produced layer into the output
 * document. The drawing code shares m_XMin0, m_XMax0, m_YMin0, m_YMax0 and m_TextInfo, which
 * callers shift or resize and then restore, so the order of those changes matters.
 */
using System;
using System.IO;

using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;

using MapGIS.GeoDataBase;


using Bridador.BaseDC;
using Bridador.BaseOper;
using Bridador.BaseGisOper;

using ArcGisClrCls;
using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes;

using Bridador.Subject;

using MapGIS.GeoMap;
using Bridador.BaseClrCls;
using Bridador.GisOper;
using Bridador.GISControlClr;
using Bridador.MapOut;
using Bridador.BaseRightManage;
using Bridador.DataCheck;
using Bridador.MGBaseSurvey;
using Bridador.BaseStat;
using System.Windows.Forms;

namespace Bridador.Survey
{
    //图幅理论面积与控制面积接合图表输出
    public class JHTBMapOut_GD : JHTBMapOut
    {
        /// <summary>
        /// URL of the broken-sheet chart class; ExecuteProcess opens it into m_sfclsPFJHTB, and
        /// every statistic in this class is read from that feature class.
        /// </summary>
        private string m_strPFJHTBUrl = null;
        /// <summary>
        /// Optional URL; when it is not null, ExecuteProcess opens a second class from it into
        /// m_sfclsPFJHTBForBoard.
        /// </summary>
        private string m_strPFJHTBUrlForBoard = null;
        private SFeatureCls m_sfclsPFJHTB = null;
        private SFeatureCls m_sfclsPFJHTBForBoard = null;
        /// <summary>
        /// Per-sheet totals keyed by full sheet code, built by CalTFTJInfo and then regrouped by
        /// TJRowInfo and TJColInfo.
        /// </summary>
        private Dictionary<string, TFTJInfo> m_dicTFTJInfo = null;
        /// <summary>
        /// Row totals keyed by the first character of a sheet code plus its characters 3 to 6, as
        /// built by TJRowInfo and read by AddColArea.
        /// </summary>
        private Dictionary<string, TFRowTJInfo> m_dicTFRowInfo = null;
        /// <summary>
        /// Column totals keyed by characters 1 to 3 plus characters 7 to 9 of a sheet code, as
        /// built by TJColInfo and read by AddRowArea.
        /// </summary>
        private Dictionary<string, TFRowTJInfo> m_dicTFColInfo = null;
        /// <summary>
        /// District code used as a filter; null means no filter, and each comparison below treats a
        /// null value as matching every district.
        /// </summary>
        private string m_strXZQDM = null;

        /// <summary>
        /// Only stores the URLs; nothing is opened here, and all opening happens in ExecuteProcess.
        /// </summary>
        public JHTBMapOut_GD(string strJHTB, string strXZQ, string strXZQJX, string strPFJHTB, string strGDBUrl)
        {
            //初始化基础数据
            this.m_StrJHTBUrl       = strJHTB;
            this.m_StrXZQ           = strXZQ;
            this.m_StrXZQJX         = strXZQJX;
            this.m_StrGDBUrl        = strGDBUrl;

            this.m_strPFJHTBUrl     = strPFJHTB;
        }

        /// <summary>
        /// Must be called before GetMap so that GetBoardTF, GetAllPFTFH_SJ and CalTFTJInfo filter
        /// by this code; leaving it null changes which sheets count as border sheets.
        /// </summary>
        public void SetXZQDM(string strXZQDM)
        {
            m_strXZQDM = strXZQDM;
        }

        /// <summary>
        /// Must be set before GetMap, because ExecuteProcess only opens this class when the URL is
        /// not null.
        /// </summary>
        public void SetPFJHTBForBoardUrl(string strPFJHTBUrlForBoard)
        {
            this.m_strPFJHTBUrlForBoard = strPFJHTBUrlForBoard;
        }

        /// <summary>
        /// Runs ExecuteProcess and does nothing else if it returns false. It then opens three map
        /// documents one after another, each feeding the next. A missing layer or a failed Open
        /// silently skips the rest of that branch.
        /// </summary>
        public override void GetMap()
        {
            if (ExecuteProcess())
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("DeleteZF");

                //先删除
                DeleteZF();


                // Working copy of the first embedded document goes under the frame config "temp"
                // folder; the output document goes under the user's directory.
                string strMapDocument = BaseOperate.GetFrameConfigPath();
                strMapDocument = Path.Combine(strMapDocument, "temp");

                if (!Directory.Exists(strMapDocument))
                {
                    Directory.CreateDirectory(strMapDocument);
                }

                // With no history tree, output falls back to the default user folder under the
                // main config path.
                if (null == BridadorFrame.HistoryTree)
                {
                    m_StrDocumentPath = BaseOperate.GetMainConfigPath() + "\\Users\\default";
                }
                else
                {
                    m_StrDocumentPath = BridadorFrame.HistoryTree.GetUserDir();
                }

                // Both file names carry m_strCurTime, so each run writes new files instead of
                // overwriting an earlier run's output.
                m_StrDocumentPath = Path.Combine(m_StrDocumentPath, historyObject.m_strMapOut, m_StrXZQName + "图幅理论面积与控制面积接合图表");
                if (!Directory.Exists(m_StrDocumentPath))
                {
                    Directory.CreateDirectory(m_StrDocumentPath);
                }

                m_StrDocumentPath = Path.Combine(m_StrDocumentPath, m_StrXZQName + "图幅理论面积与控制面积接合图表" + m_strCurTime + ".mapx");
                strMapDocument = Path.Combine(strMapDocument, "地图文档" + m_strCurTime + ".mapx");

                // The embedded resources are loaded into XmlDocument and saved back out, producing
                // real .mapx files that MapGIS Document.Open can read from a path.
                MemoryStream ms = new MemoryStream(Bridador.Survey.Properties.Resources.地图文档);
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                xd.Load(ms);
                xd.Save(strMapDocument);

                ms = new MemoryStream(Bridador.Survey.Properties.Resources.模板);
                xd.Load(ms);
                xd.Save(m_StrDocumentPath);

                MapGIS.GeoMap.Map oMap = null;
                MapGIS.GeoMap.Document oMapDoc = new MapGIS.GeoMap.Document();
                if (oMapDoc.Open(strMapDocument) > 0)
                {
                    Bridador.BaseOper.DebugTool.yDebugStrTime("出图");
                    oMap = oMapDoc.GetMaps().GetMap(0);

                    // These three layer names must exist in the first embedded document; the
                    // layers are pointed at the inside, outside and chart classes built by
                    // ExecuteProcess.
                    MapGIS.GeoMap.MapLayer oFillLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "界外面积", true);
                    MapGIS.GeoMap.MapLayer oJHTBLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "接合图表", true);
                    MapGIS.GeoMap.MapLayer oLineLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "界内面积", true);
                    if (null != oFillLayer && null != oJHTBLayer && null != oLineLayer)
                    {
                        oFillLayer.URL = m_SfclsMergeMinus.URL;
                        oJHTBLayer.URL = m_SfclsJHTB.URL;
                        oLineLayer.URL = m_SfclsMergeInter.URL;
                        oFillLayer.ConnectData();
                        oJHTBLayer.ConnectData();
                        oLineLayer.ConnectData();

                        Bridador.BaseOper.DebugTool.yDebugStrTime("MGLayerRangeMapPrinter 0");
                        MGLayerRangeMapPrinter oMapPrinter = new MGLayerRangeMapPrinter();
                        // The printer works on a temporary copy of the chart class, not the
                        // original. The copy's spatial reference ID is found by SRS name in the
                        // copy's own database, since an ID taken from m_SfclsJHTB's database need
                        // not match there.
                        SFeatureCls sfclsTemp = BaseClsOper.bridadorGetTempClsFromCls(m_SfclsJHTB, null) as SFeatureCls;
                        BaseClsOper.bridadorClsCopy(sfclsTemp, m_SfclsJHTB, null);
                        SRefData sr = m_SfclsJHTB.GDataBase.SpatialRefMng.Get(m_SfclsJHTB.SrID);
                        sfclsTemp.SrID = sfclsTemp.GDataBase.SpatialRefMng.GetID(sr.SRSName);
                        oMapPrinter.SetParam("生成省级接合图表注记", 0, true, null, sfclsTemp, null);
                        oMapPrinter.SetMap(oMap);
                        oMapPrinter.DoPrint();
                        if (sfclsTemp != null)
                        {
                            sfclsTemp.Close();
                        }

                        Bridador.BaseOper.DebugTool.yDebugStrTime("MGLayerRangeMapPrinter 1");
                        // The printer writes its output to a map file; that file is reopened to
                        // pick up the annotation layers it generated.
                        string strMapOutFile = oMapPrinter.CurMGMapOutObj.CurAtlas.MapFile;
                        MapGIS.GeoMap.Document oMGDoc = new MapGIS.GeoMap.Document();
                        if (oMGDoc.Open(strMapOutFile) > 0)
                        {
                            oMap = oMGDoc.GetMaps().GetMap(0);

                            MapGIS.GeoMap.MapLayer oJHTBAnnLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "接合图表注记", true);
                            MapGIS.GeoMap.MapLayer oLineAnnLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "界内面积注记", true);
                            MapGIS.GeoMap.MapLayer oFillAnnLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "界外面积注记", true);

                            //连接DataSource,＝可以显示还可以处理
                            Bridador.BaseOper.DebugTool.yDebugStr("处理数据显示");
                            // ResetAnn is given the three annotation URLs in a fixed order, and
                            // the returned list is indexed 0, 1 and 2 below on the assumption that
                            // it keeps that same order.
                            if (null != oJHTBAnnLayer && null != oLineAnnLayer && null != oFillAnnLayer)
                            {
                                //对注记字段赋值
                                List<string> lstAnnUrl = new List<string>();
                                lstAnnUrl.Add(oJHTBAnnLayer.URL);
                                lstAnnUrl.Add(oLineAnnLayer.URL);
                                lstAnnUrl.Add(oFillAnnLayer.URL);
                                List<string> lstNewAnnUrl = this.ResetAnn(lstAnnUrl);

                                MapGIS.GeoMap.Document oNewDoc = new MapGIS.GeoMap.Document();
                                // The output document comes from the second embedded resource. Its
                                // seven named layers are bound to the ruled lines, district
                                // boundary, table annotations, chart class and the three reset
                                // annotation classes.
                                if (oNewDoc.Open(m_StrDocumentPath) > 0)
                                {
                                    oMap = oNewDoc.GetMaps().GetMap(0);

                                    MapGIS.GeoMap.MapLayer oLinLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "线", true);
                                    MapGIS.GeoMap.MapLayer oXZQJXLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "行政区界线", true);
                                    MapGIS.GeoMap.MapLayer oAnnLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "注记", true);
                                    MapGIS.GeoMap.MapLayer oNewJHTBLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "接合图表", true);
                                    MapGIS.GeoMap.MapLayer oNewJHTBAnnLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "接合图表注记", true);
                                    MapGIS.GeoMap.MapLayer oNewLineAnnLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "界内面积注记", true);
                                    MapGIS.GeoMap.MapLayer oNewFillAnnLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(oMap, "界外面积注记", true);

                                    if (null != oLinLayer && null != oXZQJXLayer && null != oAnnLayer && null != oNewJHTBLayer &&
                                        null != oNewJHTBAnnLayer && null != oNewLineAnnLayer && null != oNewFillAnnLayer)
                                    {
                                        oLinLayer.URL = m_DesSfclsLin.URL;
                                        oXZQJXLayer.URL = m_SfclsXZQJX.URL;
                                        oAnnLayer.URL = m_DesAnnCls.URL;
                                        oNewJHTBLayer.URL = m_SfclsJHTB.URL;
                                        oNewJHTBAnnLayer.URL = lstNewAnnUrl[0];
                                        oNewLineAnnLayer.URL = lstNewAnnUrl[1];
                                        oNewFillAnnLayer.URL = lstNewAnnUrl[2];
                                        oLinLayer.ConnectData();
                                        oXZQJXLayer.ConnectData();
                                        oAnnLayer.ConnectData();
                                        oNewJHTBLayer.ConnectData();
                                        oNewJHTBAnnLayer.ConnectData();
                                        oNewLineAnnLayer.ConnectData();
                                        oNewFillAnnLayer.ConnectData();
                                    }

                                    oNewDoc.Close(true);
                                }

                            }

                            oMGDoc.Close(true);
                        }
                    }

                    oMapDoc.Close(true);
                }
            }
        }

        /// <summary>
        /// Prepares every data layer GetMap binds. The order is: Init, frame rectangle, open
        /// classes, split border sheets, project, compute statistics, create line and annotation
        /// classes, then draw the title, headers, grid and totals. AddColArea and AddRowArea need
        /// the dictionaries filled earlier, and m_DesSfclsLin and m_DesAnnCls created earlier.
        /// </summary>
        protected override bool ExecuteProcess()
        {
            DebugTool.yDebugStrTime("ExecuteProcess");

            DebugTool.yDebugStrTime("Init");
            if (!Init())
            {
                return false;
            }

            // rectMap is the extent of the sheet grid; every table offset below is measured from
            // it or from the m_*0 bounds derived from it.
            Rect rectMap = CreateFramEx(m_SfclsJHTB, m_SfclsXZQ);

            //获取破幅接合图表
            if (null != m_strPFJHTBUrlForBoard)
            {
                m_sfclsPFJHTBForBoard = new SFeatureCls();
                m_sfclsPFJHTBForBoard.Open(m_strPFJHTBUrlForBoard);
            }

            m_sfclsPFJHTB = new SFeatureCls();
            m_sfclsPFJHTB.Open(m_strPFJHTBUrl);

            DebugTool.yDebugStrTime("GetAllPFTFH_SJ");

            //按行政区代码将边界图幅分为界内和界外两部分
            GetAllPFTFH_SJ();

            //在工程数据库中创建一个临时图层，用来保存投影到度带后的矢量数据
            SFeatureCls sfclsTemp = new SFeatureCls(m_DataBaseTmp);
            // The projected copy lives in the temporary database under the m_SrJWD reference and
            // is closed at the end of this method.
            if (sfclsTemp.Create("叠加结果(相交)_度" + m_strCurTime, GeomType.Reg, m_iDsID, m_SrJWD, null) <= 0)
            {
                return false;
            }

            //将m_SfclsMergeInter中选出的数据集投影到度带坐标系
            ElpTransParam etp = new ElpTransParam();

            DebugTool.yDebugStrTime("投影到度");

            m_SfclsMergeInter.ProjTrans(m_SRefDataJWD, sfclsTemp, etp);

            //根据破幅接合图表中的数据，统计图幅的理论面积、实际面积、图幅个数，初始化m_dicTFTJInfo
            m_dicTFTJInfo   = CalTFTJInfo(m_sfclsPFJHTB, "按下发调平后面积");

            //处理行统计信息
            m_dicTFRowInfo  = TJRowInfo(m_dicTFTJInfo);

            //处理列统计信息
            m_dicTFColInfo  = TJColInfo(m_dicTFTJInfo);

            DebugTool.yDebugStrTime("生成注记图层，用来显示面积和图幅号");

            m_DesSfclsLin = new SFeatureCls(m_DataBaseTmp);
            m_DesAnnCls = new AnnotationCls(m_DataBaseTmp);
            if (m_DesSfclsLin.Create("线" + m_strCurTime, GeomType.Lin, m_iDsID, m_SrJWD, null) <= 0 ||
                m_DesAnnCls.Create("注记" + m_strCurTime, AnnType.Text, m_iDsID, m_SrJWD, null) <= 0)
            {
                sfclsTemp.Close();
                return true;
            }

            // Kept as a double so the layout formulas below stay in floating point. The number of
            // scales sets how many header columns and rows the table has.
            double dListScaleCount = m_listScale.Count;

            // Table bounds in map units, with offsets in multiples of m_AnnSize. For example, with
            // m_AnnSize 1 and two scales: m_XMin0 = XMin-26, m_YMin0 = YMin-5, m_XMax0 = XMax+76
            // (each scale adds 2.5+10+2.5+10+10 = 35), and m_YMax0 = YMax+4.
            m_XMin0 = rectMap.XMin - 6 * m_AnnSize - 10 * dListScaleCount * m_AnnSize;
            m_YMin0 = rectMap.YMin - 2 * m_AnnSize - 1 * dListScaleCount * m_AnnSize - 1 * m_AnnSize;

            m_XMax0 = rectMap.XMax + 6 * m_AnnSize + dListScaleCount * (2.5 * m_AnnSize + 10 * m_AnnSize + 2.5 * m_AnnSize + 10 * m_AnnSize + 10 * m_AnnSize);
            m_YMax0 = rectMap.YMax + 2 * m_AnnSize + 1 * m_AnnSize + 1 * m_AnnSize;

            DebugTool.yDebugStrTime("生成所有边框和表头");

            //添加表头的标题“XX图幅理论面积和控制面积接合图表”
            m_TextInfo.Bold = true;
            m_TextInfo.Height = m_AnnSize * 2;
            m_TextInfo.Width = m_AnnSize * 2;
            TextAnno oTitleAnno = new TextAnno();
            oTitleAnno.Text = string.Format("{0}图幅理论面积与控制面积接合图表", m_StrXZQName);
            oTitleAnno.SetAnnInfo(m_TextInfo);
            // The title sits 6 text heights above the table's top edge and is shifted 10 text
            // widths left of the horizontal centre.
            oTitleAnno.AnchorDot = new Dot((m_XMin0 + m_XMax0) / 2 - 10 * m_AnnSize, m_YMax0 + 6 * m_AnnSize);
            m_DesAnnCls.Append(oTitleAnno, null, m_TextInfo);

            m_TextInfo.Bold = false;
            m_TextInfo.Height = m_AnnSize;
            m_TextInfo.Width = m_AnnSize;

            //单位：平方米  日期：2007年3月22日     编制单位：XXXXXX
            AddAnnXmaxYmax(-30, 3.65, "单位：平方米（0.00）");
            AddAnnXmaxYmin(-20, -1.65, string.Format("日期：{0}", m_StrDate));  //当前日期：2007年3月22日
            AddAnnXminYmin(18, -1.65, string.Format("编制单位：{0}", m_StrDanWei));    //编制单位：XXXXXXX

            //Xmin	0	10	10+10*LBS	10*LBS+6		
            //Xmax	0	-35	-35-35*LBS	-35-35*LBS+20	-35-35*LBS+30
            //Ymax	0	0	0	1
            //Ymin	0	1	1+LBS	3+LBS
            //设置列表分隔线

            AddColLinXmax(0, 0, 0);//元
            AddColLinXmin(0, 0, 0);//元
            AddRowLinYmax(0, 0, 0);//元
            AddRowLinYmin(0, 0, 0);//元

            AddColLinXmin(6 + 10 * dListScaleCount, 0, 0);//用来分割  纬度  xxx  经度xxx
            AddColLinXmin(10 * dListScaleCount, 1, 0);//元
            AddColLinXmax(-(6 + 35 * dListScaleCount), 0, 0);//元
            AddColLinXmax(-(35 * dListScaleCount), 0, 0);//元
            AddRowLinYmin(1, 0, -(6 + 35 * dListScaleCount));//元
            AddRowLinYmin(1 + dListScaleCount, 0, 0);//xxx破幅 xxx整幅 xxx总计
            AddRowLinYmin(3 + dListScaleCount, 0, 0);//	收和界内总面积

            AddRowLinYmax(-4, 0, 0);
            AddRowLinYmax(-1, 6 + 10 * dListScaleCount, -(6 + 35 * dListScaleCount));//用来分割  纬度  xxx  纬度xxx

            //设置边框									
            // MaxX	 					MaxX-35LBS
            // MaxY		MaxY-1  	MaxY-1
            // MaxY-2	MaxY-2	MaxY-2

            GeoVarLine oLin = new GeoVarLine();
            oLin.Append(new Dot(m_XMin0, m_YMax0 - m_AnnSize));
            oLin.Append(new Dot(m_XMin0 + 10 * dListScaleCount * m_AnnSize, m_YMax0 - m_AnnSize));
            m_DesSfclsLin.Append(oLin, null, null);

            GeoVarLine oLin1 = new GeoVarLine();
            oLin1.Append(new Dot(m_XMax0 - 35 * dListScaleCount * m_AnnSize, m_YMax0 - m_AnnSize));
            oLin1.Append(new Dot(m_XMax0, m_YMax0 - m_AnnSize));
            m_DesSfclsLin.Append(oLin1, null, null);

            GeoVarLine oLin2 = new GeoVarLine();
            oLin2.Append(new Dot(m_XMax0 - 35 * dListScaleCount * m_AnnSize, m_YMax0 - 2 * m_AnnSize));
            oLin2.Append(new Dot(m_XMax0, m_YMax0 - 2 * m_AnnSize));
            m_DesSfclsLin.Append(oLin2, null, null);

            // Diagonals from the grid's bottom-left and bottom-right corners out into the header
            // cells separate the latitude and longitude labels placed next.
            GeoVarLine oLin3 = new GeoVarLine();
            oLin3.Append(new Dot(rectMap.XMin - 6 * m_AnnSize, rectMap.YMin - 2 * m_AnnSize));
            oLin3.Append(new Dot(rectMap.XMin, rectMap.YMin));
            m_DesSfclsLin.Append(oLin3, null, null);

            GeoVarLine oLin4 = new GeoVarLine();
            oLin4.Append(new Dot(rectMap.XMax, rectMap.YMin));
            oLin4.Append(new Dot(rectMap.XMax + 6 * m_AnnSize, rectMap.YMin - 2 * m_AnnSize));

            m_DesSfclsLin.Append(oLin4, null, null);

            //界内部分
            AddAnnXminYmin((10 * dListScaleCount + 6) / 2 - 3, 0.15, "界内总面积 (合计)");
            AddAnnXminYmin((10 * dListScaleCount) / 2 - 3, dListScaleCount / 2 + 0.65, "界内纵向累加值");

            TextAnno oTextAnno4 = new TextAnno();
            oTextAnno4.Text = "纬度";
            oTextAnno4.Height = m_AnnSize;
            oTextAnno4.Width = m_AnnSize;
            oTextAnno4.SetAnnInfo(m_TextInfo);
            oTextAnno4.AnchorDot = new Dot(rectMap.XMin - 5.5 * m_AnnSize, rectMap.YMin - 0.85 * m_AnnSize);
            m_DesAnnCls.Append(oTextAnno4, null, m_TextInfo);

            TextAnno oTextAnno5 = new TextAnno();
            oTextAnno5.Text = "经度";
            oTextAnno5.Height = m_AnnSize;
            oTextAnno5.Width = m_AnnSize;
            oTextAnno5.SetAnnInfo(m_TextInfo);
            oTextAnno5.AnchorDot = new Dot(rectMap.XMin - 2 * m_AnnSize, rectMap.YMin - 1.85 * m_AnnSize);
            m_DesAnnCls.Append(oTextAnno5, null, m_TextInfo);

            AddAnnXminYmax((10 * dListScaleCount) / 2 - 2, -0.85, "图幅理论面积");

            TextAnno oTextAnno6 = new TextAnno();
            oTextAnno6.Text = "纬度";
            oTextAnno6.Height = m_AnnSize;
            oTextAnno6.Width = m_AnnSize;
            oTextAnno6.SetAnnInfo(m_TextInfo);
            oTextAnno6.AnchorDot = new Dot(rectMap.XMin - 4 * m_AnnSize, rectMap.YMax + 1.75 * m_AnnSize);
            m_DesAnnCls.Append(oTextAnno6, null, m_TextInfo);

            TextAnno oTextAnno7 = new TextAnno();
            oTextAnno7.Text = "纬度";
            oTextAnno7.Height = m_AnnSize;
            oTextAnno7.Width = m_AnnSize;
            oTextAnno7.SetAnnInfo(m_TextInfo);
            oTextAnno7.AnchorDot = new Dot(rectMap.XMax + 2 * m_AnnSize, rectMap.YMax + 1.75 * m_AnnSize);
            m_DesAnnCls.Append(oTextAnno7, null, m_TextInfo);

            AddAnnXmaxYmax(-21 * dListScaleCount, -0.85, "界内横向累加值");

            TextAnno oTextAnno8 = new TextAnno();
            oTextAnno8.Text = "经度";
            oTextAnno8.Height = m_AnnSize;
            oTextAnno8.Width = m_AnnSize;
            oTextAnno8.SetAnnInfo(m_TextInfo);
            oTextAnno8.AnchorDot = new Dot(rectMap.XMax + 0.5 * m_AnnSize, rectMap.YMin - 1.85 * m_AnnSize);
            m_DesAnnCls.Append(oTextAnno8, null, m_TextInfo);

            TextAnno oTextAnno9 = new TextAnno();
            oTextAnno9.Text = "纬度";
            oTextAnno9.Height = m_AnnSize;
            oTextAnno9.Width = m_AnnSize;
            oTextAnno9.SetAnnInfo(m_TextInfo);
            oTextAnno9.AnchorDot = new Dot(rectMap.XMax + 3.5 * m_AnnSize, rectMap.YMin - 0.85 * m_AnnSize);
            m_DesAnnCls.Append(oTextAnno9, null, m_TextInfo);


            AddAnnXmaxYmin(-(dListScaleCount * 35 + 4), (1 + dListScaleCount) / 2 - 0.35, "总计");

            TextAnno oTextAnnoX1 = new TextAnno();
            oTextAnnoX1.Text = "经度";
            oTextAnnoX1.Height = m_AnnSize;
            oTextAnnoX1.Width = m_AnnSize;
            oTextAnnoX1.SetAnnInfo(m_TextInfo);
            // Centres the longitude caption over the grid, one text height in from the left of the
            // midpoint, just under the table's top edge.
            oTextAnnoX1.AnchorDot = new Dot(rectMap.XMin - 1 * m_AnnSize + (rectMap.XMax - rectMap.XMin) / 2, m_YMax0 - 0.85 * m_AnnSize);
            long lNewAnno1 = m_DesAnnCls.Append(oTextAnnoX1, null, m_TextInfo);


            //准备统计图幅的理论面积、实际面积、图幅个数数据，用于输出图
            int j = 1;
            double dColArea = 0;
            double dRowArea = 0;
            double dSumRowArea = 0;
            for (int i = m_listScale.Count - 1; i >= 0; i--)
            {
                m_StrScale = m_listScale[i];
                DebugTool.yDebugStrTime(string.Format("统计行列面积,比例尺:{0}", m_StrScale));

                // Column and row rules for this scale's block, offset 10 units per step on the
                // left and 35 units per remaining scale on the right.
                AddColLinXmin(10 * j, 3 + dListScaleCount, -1);//元
                AddColLinXmax(-(32.5 + 35 * (dListScaleCount - j)), 1 + dListScaleCount, -2);//元
                AddColLinXmax(-(22.5 + 35 * (dListScaleCount - j)), 1 + dListScaleCount, -2);//元
                AddColLinXmax(-(20 + 35 * (dListScaleCount - j)), 1 + dListScaleCount, -2);//元
                AddColLinXmax(-(10 + 35 * (dListScaleCount - j)), 1 + dListScaleCount, -2);//元
                AddColLinXmax(-(35 * (dListScaleCount - j)), 1 + dListScaleCount, -1);//元

                // GetCNScale reads m_StrScale, which is why m_StrScale is set at the top of each
                // pass.
                AddAnnXminYmin(2 + 10 * dListScaleCount, 1.15 + (dListScaleCount - j), GetCNScale());//xxxx行
                AddAnnXminYmax(4 + 10 * (dListScaleCount - j), -2.75, GetCNScale());//xxxx行
                AddAnnXmaxYmax(-19 - 35 * (dListScaleCount - j), -1.85, GetCNScale());                        //图幅理论面积

                AddAnnXmaxYmax(-(34.75 + 35 * (dListScaleCount - j)), -2.85, "破幅");
                AddAnnXmaxYmax(-(34.75 + 35 * (dListScaleCount - j)), -3.85, "个数");

                AddAnnXmaxYmax(-(29.5 + 35 * (dListScaleCount - j)), -3.35, "破幅面积");

                AddAnnXmaxYmax(-(22.25 + 35 * (dListScaleCount - j)), -2.85, "整幅");
                AddAnnXmaxYmax(-(22.25 + 35 * (dListScaleCount - j)), -3.85, "个数");

                AddAnnXmaxYmax(-(17.25 + 35 * (dListScaleCount - j)), -3.35, "整幅面积");

                AddAnnXmaxYmax(-(7 + 35 * (dListScaleCount - j)), -3.35, "总面积");

                AddRowLinYmin(1 + j, 10 * dListScaleCount, -(6 + dListScaleCount * 35));

                //界内部分
                //竖
                double dMasXMax = m_XMax0;
                double dMasXMin = m_XMin0;
                double dMasYMin = m_YMin0;
                m_XMax0 -= (dListScaleCount - j) * 35 * m_AnnSize;
                m_XMin0 += (dListScaleCount - j) * 10 * m_AnnSize;

                DebugTool.yDebugStrTime("生成界内横向累加值");

                // Only the first character of the scale string is passed; it selects the sheet
                // scale in the sheet tool.
                dColArea = AddColArea(rectMap, sfclsTemp, m_StrScale[0]);
                dRowArea += dColArea;

                m_XMax0 = dMasXMax;
                m_XMin0 = dMasXMin;
                // AddRowArea draws from m_YMin0, so it is raised one row per remaining scale and
                // then restored, just as the X bounds were restored above.
                m_YMin0 += (dListScaleCount - j) * 1 * m_AnnSize;

                DebugTool.yDebugStrTime("生成界内纵向累加值");
                dSumRowArea += AddRowArea(rectMap, sfclsTemp, m_StrScale[0]);
                m_YMin0 = dMasYMin;

                j++;
            }

            // Grand totals are placed after the loop, when all the bounds are back to their
            // original values. dRowArea sums AddColArea's results and dSumRowArea sums
            // AddRowArea's results.
            TextAnno oTextAnno10 = new TextAnno();
            oTextAnno10.Text = dRowArea.ToString();
            oTextAnno10.Height = m_AnnSize;
            oTextAnno10.Width = m_AnnSize;
            oTextAnno10.SetAnnInfo(m_TextInfo);
            oTextAnno10.AnchorDot = new Dot(rectMap.XMax + (m_XMax0 - rectMap.XMax) / 2 - 3 * m_AnnSize, m_YMin0 + ((1 + dListScaleCount) / 2 - 0.35) * m_AnnSize);
            m_DesAnnCls.Append(oTextAnno10, null, m_TextInfo);

            TextAnno oTextAnno11 = new TextAnno();
            oTextAnno11.Text = dSumRowArea.ToString();
            oTextAnno11.Height = m_AnnSize;
            oTextAnno11.Width = m_AnnSize;
            oTextAnno11.SetAnnInfo(m_TextInfo);
            oTextAnno11.AnchorDot = new Dot(rectMap.XMin + (rectMap.XMax - rectMap.XMin) / 2 - 3 * m_AnnSize, m_YMin0 + 0.15 * m_AnnSize);
            m_DesAnnCls.Append(oTextAnno11, null, m_TextInfo);


            sfclsTemp.Close();
            return true;
        }

        /// <summary>
        /// 添加界内纵向累加值
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="sfclsMerge"></param>
        /// <param name="chScale"></param>
        /// <returns></returns>
        protected double AddRowArea(Rect rect, SFeatureCls sfclsMerge, char chScale)
        {
            double dMapWidth = rect.XMax - rect.XMin;
            // The small epsilon stops a width of exactly 3*m_dx, stored as 2.9999999, from
            // truncating to 2. With iColNum 3 the loop visits strips 0 to 4, and strips without a
            // dictionary entry are skipped.
            int iColNum = (int)(dMapWidth / m_dx + 0.000001);

            //累加界内面积，并输出
            double dRowArea = 0;
            for (int iRowIndex = 0; iRowIndex <= iColNum + 1; iRowIndex++)
            {
                Rect rectTF = new Rect();
                rectTF.XMin = rect.XMin + iRowIndex * m_dx;
                rectTF.XMax = rect.XMin + ((iRowIndex + 1)) * m_dx;
                rectTF.YMin = rect.YMin;
                rectTF.YMax = rect.YMax;

                MapSheetObjects oMapSheetObjects = new MapSheetObjects();
                MapSheetTool oMapSheetTool = new MapSheetStandard();
                // Subtracting 65 maps the scale letter to an index: 'A' gives 0, 'B' gives 1.
                int iScale = (int)chScale - 65;
                // The sheet is found from the strip's top-left corner, rounded to five decimals so
                // that floating error from repeated m_dx additions does not land in a neighbouring
                // sheet.
                MapSheetObject oSheet = oMapSheetTool.CreateMapSheet(Math.Round(rectTF.XMin, 5), Math.Round(rectTF.YMax, 5),
                    iScale, chScale);

                // Builds the same column key as TJColInfo; the sheet code must be at least 10
                // characters long or Substring throws.
                string strTF = oSheet.sheetCode.Substring(1, 3) + oSheet.sheetCode.Substring(7, 3);
                if (!m_dicTFColInfo.ContainsKey(strTF))
                {
                    // An unmatched strip gets no area text, no edge labels and no separator line,
                    // because continue skips the whole rest of the loop body.
                    continue;
                }

                TFRowTJInfo oTFRowTJInfo = null;
                m_dicTFColInfo.TryGetValue(strTF, out oTFRowTJInfo);

                double dArea = 0;
                dArea = oTFRowTJInfo.dZFMJ + oTFRowTJInfo.dPFMJ;
                dRowArea += dArea;
                if (dArea > 0)
                {
                    // m_XMin0 + (10*scales + 6)*m_AnnSize equals rect.XMin, so an offset of
                    // 10*scales + 6 plus iRowIndex*m_dx/m_AnnSize lands on this strip's left edge;
                    // the extra 0.5 moves the text inside the cell.
                    AddAnnXminYmin(10 * m_listScale.Count + 6.5 + (iRowIndex * m_dx) / m_AnnSize, 1.15, dArea.ToString());//xxx整幅面积
                }

                // Edge labels use 0.85 of the normal size; the size is restored after the labels
                // so later annotation calls are not shrunk.
                m_TextInfo.Width = 0.85f * m_AnnSize;
                m_TextInfo.Height = 0.85f * m_AnnSize;

                TextAnno oTextAnno17 = new TextAnno();
                oTextAnno17.Text = GetDMSFromD(rectTF.XMin);
                oTextAnno17.SetAnnInfo(m_TextInfo);
                oTextAnno17.AnchorDot = new Dot(rect.XMin + iRowIndex * m_dx + 0.2 * m_AnnSize, rect.YMin - 0.85 * m_AnnSize);
                m_DesAnnCls.Append(oTextAnno17, null, m_TextInfo);


                // The same TextAnno is appended twice with only the anchor changed, labelling the
                // strip's left edge both below and above the grid.
                oTextAnno17.Text = GetDMSFromD(rectTF.XMin);
                oTextAnno17.AnchorDot = new Dot(rect.XMin + iRowIndex * m_dx + 0.2 * m_AnnSize, rect.YMax + 0.15 * m_AnnSize);
                m_DesAnnCls.Append(oTextAnno17, null, m_TextInfo);

                if (iRowIndex == iColNum + 1)
                {
                    TextAnno oTextAnno18 = new TextAnno();
                    oTextAnno18.Text = GetDMSFromD(rectTF.XMax);
                    oTextAnno18.SetAnnInfo(m_TextInfo);
                    oTextAnno18.AnchorDot = new Dot(rect.XMin + (iRowIndex + 1) * m_dx - 6 * m_AnnSize, rect.YMin - 0.85 * m_AnnSize);
                    m_DesAnnCls.Append(oTextAnno18, null, m_TextInfo);

                    oTextAnno18.AnchorDot = new Dot(rect.XMin + (iRowIndex + 1) * m_dx - 6 * m_AnnSize, rect.YMax + 0.15 * m_AnnSize);
                    m_DesAnnCls.Append(oTextAnno18, null, m_TextInfo);
                }

                m_TextInfo.Width = m_AnnSize;
                m_TextInfo.Height = m_AnnSize;

                GeoVarLine oLineX1 = new GeoVarLine();
                // By the same identity as above, this X is rect.XMin + iRowIndex*m_dx, and the
                // line spans one text height in the totals row just above m_YMin0.
                oLineX1.Append(new Dot(m_XMin0 + (10 * m_listScale.Count + 6 + (iRowIndex * m_dx) / m_AnnSize) * m_AnnSize, m_YMin0 + 1 * m_AnnSize));
                oLineX1.Append(new Dot(m_XMin0 + (10 * m_listScale.Count + 6 + (iRowIndex * m_dx) / m_AnnSize) * m_AnnSize, m_YMin0 + 2 * m_AnnSize));
                m_DesSfclsLin.Append(oLineX1, null, null);
            }

            return dRowArea;
        }

        /// <summary>
        /// 添加界内横向累加值
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="sfclsMerge"></param>
        /// <param name="chScale"></param>
        /// <returns></returns>
        protected double AddColArea(Rect rect, SFeatureCls sfclsMerge, char chScale)
        {
            double iDMSWidth = rect.YMax - rect.YMin;
            // Same epsilon truncation as AddRowArea, but the loop runs only from 0 to iRowNum, so
            // a height of 3*m_dy visits rows 0 to 3.
            int iRowNum = (int)(iDMSWidth / m_dy + 0.000001);

            double dPFRowArea = 0.0;
            int iPFRowNum = 0;

            double dZFRowArea = 0.0;
            int iZFRowNum = 0;

            double dAllRowArea = 0;
            for (int iColIndex = 0; iColIndex < iRowNum + 1; iColIndex++)
            {
                Rect rectTF = new Rect();
                rectTF.XMin = rect.XMin;
                rectTF.XMax = rect.XMax;
                rectTF.YMin = rect.YMax - (iColIndex + 1) * m_dy;
                rectTF.YMax = rect.YMax - (iColIndex)*m_dy;


                MapSheetObjects oMapSheetObjects = new MapSheetObjects();
                MapSheetTool oMapSheetTool = new MapSheetStandard();
                int iScale = (int)chScale - 65;
                // Unlike AddRowArea, the sheet is found from the strip's bottom-left corner,
                // without rounding.
                MapSheetObject oSheet = oMapSheetTool.CreateMapSheet(rectTF.XMin, rectTF.YMin,
                    iScale, chScale);

                // Same row key as TJRowInfo: first character plus characters 3 to 6 of the sheet
                // code.
                string strTF = oSheet.sheetCode.Substring(0, 1) + oSheet.sheetCode.Substring(3, 4);
                if (!m_dicTFRowInfo.ContainsKey(strTF))
                {
                    continue;
                }

                TFRowTJInfo oTFRowTJInfo = null;
                m_dicTFRowInfo.TryGetValue(strTF, out oTFRowTJInfo);


                m_TextInfo.Width = 0.85f * m_AnnSize;
                m_TextInfo.Height = 0.85f * m_AnnSize;

                TextAnno oTextAnno15 = new TextAnno();
                oTextAnno15.Text = GetDMSFromD(rectTF.YMax);
                oTextAnno15.SetAnnInfo(m_TextInfo);
                oTextAnno15.AnchorDot = new Dot(rect.XMax + 0.2 * m_AnnSize, rect.YMax - iColIndex * m_dy - m_AnnSize);
                m_DesAnnCls.Append(oTextAnno15, null, m_TextInfo);

                TextAnno oTextAnno16 = new TextAnno();
                oTextAnno16.Text = GetDMSFromD(rectTF.YMax);
                oTextAnno16.SetAnnInfo(m_TextInfo);
                oTextAnno16.AnchorDot = new Dot(rect.XMin - 5.8 * m_AnnSize, rect.YMax - iColIndex * m_dy - m_AnnSize);
                m_DesAnnCls.Append(oTextAnno16, null, m_TextInfo);



                if (iColIndex == iRowNum + 1)
                {
                    TextAnno oTextAnno18 = new TextAnno();
                    oTextAnno18.Text = GetDMSFromD(rectTF.YMin);
                    oTextAnno18.SetAnnInfo(m_TextInfo);
                    oTextAnno18.AnchorDot = new Dot(rect.XMax + 0.2 * m_AnnSize, rect.YMin + 0.15 * m_AnnSize);
                    m_DesAnnCls.Append(oTextAnno18, null, m_TextInfo);

                    oTextAnno18.AnchorDot = new Dot(rect.XMin - 6 * m_AnnSize, rect.YMin + 0.15 * m_AnnSize);
                    m_DesAnnCls.Append(oTextAnno18, null, m_TextInfo);
                }

                m_TextInfo.Width = m_AnnSize;
                m_TextInfo.Height = m_AnnSize;

                double dSheetTFMJ = 0;
                int iSheetPFNum = 0;
                double dSheetPFMJ = 0;

                int iSheetZFNum = 0;
                double dSheetZFMJ = 0;


                double dSheetAll = 0;

                dSheetTFMJ = oTFRowTJInfo.dTFMJ;
                iSheetPFNum = oTFRowTJInfo.iPFNum;
                dSheetPFMJ = oTFRowTJInfo.dPFMJ;

                iSheetZFNum = oTFRowTJInfo.iZFNum;
                dSheetZFMJ = oTFRowTJInfo.dZFMJ;

                dSheetAll = dSheetPFMJ + dSheetZFMJ;

                iPFRowNum += iSheetPFNum;
                dPFRowArea += dSheetPFMJ;

                iZFRowNum += iSheetZFNum;
                dZFRowArea += dSheetZFMJ;

                dAllRowArea += dSheetAll;

                // 4 units below m_YMax0 is rect.YMax, and the extra (iColIndex +
                // 0.5)*m_dy/m_AnnSize reaches the middle of this row. For example, m_dy =
                // 10*m_AnnSize and iColIndex 1 gives an offset of -19.5 units.
                AddAnnXminYmax(1, -(4.5 + (iColIndex + 0.5) * m_dy / m_AnnSize), dSheetTFMJ.ToString());
                AddAnnXmaxYmax(-34.25, -(4.5 + (iColIndex + 0.5) * m_dy / m_AnnSize), iSheetPFNum.ToString());
                AddAnnXmaxYmax(-31.25, -(4.5 + (iColIndex + 0.5) * m_dy / m_AnnSize), dSheetPFMJ.ToString());

                AddAnnXmaxYmax(-21.25, -(4.5 + (iColIndex + 0.5) * m_dy / m_AnnSize), iSheetZFNum.ToString());
                AddAnnXmaxYmax(-19.25, -(4.5 + (iColIndex + 0.5) * m_dy / m_AnnSize), dSheetZFMJ.ToString());

                AddAnnXmaxYmax(-8.25, -(4.5 + (iColIndex + 0.5) * m_dy / m_AnnSize), dSheetAll.ToString());
                //单位：平方米  日期：2007年3月22日     编制单位：XXXXXX
                //Xmin	0	10	10+10*LBS	10*LBS+6		
                //Xmax	0	-35	-35-35*LBS	-35-35*LBS+20	-35-35*LBS+30
                GeoVarLine oVarLine8 = new GeoVarLine();
                // Separators sit at rect.YMax - iColIndex*m_dy, the top edge of this row. They
                // span 35 units at the right edge of the current block and 10 units at the left
                // edge.
                oVarLine8.Append(new Dot(m_XMax0, m_YMax0 + -(4 + iColIndex * m_dy / m_AnnSize) * m_AnnSize));
                oVarLine8.Append(new Dot(m_XMax0 + -35 * m_AnnSize, m_YMax0 + -(4 + iColIndex * m_dy / m_AnnSize) * m_AnnSize));
                m_DesSfclsLin.Append(oVarLine8, null, null);

                GeoVarLine oVarLine81 = new GeoVarLine();
                oVarLine81.Append(new Dot(m_XMin0, m_YMax0 + -(4 + iColIndex * m_dy / m_AnnSize) * m_AnnSize));
                oVarLine81.Append(new Dot(m_XMin0 + 10 * m_AnnSize, m_YMax0 + -(4 + iColIndex * m_dy / m_AnnSize) * m_AnnSize));
                m_DesSfclsLin.Append(oVarLine81, null, null);

            }

            // Row totals go 1.65 + scales units above m_YMin0, and use the same column offsets as
            // the per-row values above them.
            AddAnnXmaxYmin(-34.25, 1.65 + m_listScale.Count, iPFRowNum.ToString());
            AddAnnXmaxYmin(-31.25, 1.65 + m_listScale.Count, dPFRowArea.ToString());

            AddAnnXmaxYmin(-22.25, 1.65 + m_listScale.Count, iZFRowNum.ToString());
            AddAnnXmaxYmin(-19.25, 1.65 + m_listScale.Count, dZFRowArea.ToString());

            AddAnnXmaxYmin(-8.25, 1.65 + m_listScale.Count, dAllRowArea.ToString());

            return dAllRowArea;
        }

        /// <summary>
        /// Adds one to the last three digits of a six-character code and keeps the zero padding, so
        /// "ABC007" becomes "ABC008". A null input or one of any other length is returned
        /// unchanged, and non-digit trailing characters make Convert.ToInt32 throw.
        /// </summary>
        private string GetNextRowTf(string strRowTF)
        {
            if (null == strRowTF)
            {
                return strRowTF;
            }

            if (6 != strRowTF.Length)
            {
                return strRowTF;
            }

            string strNum = strRowTF.Substring(3, 3);
            string strPrex = strRowTF.Substring(0, 3);

            int iNum = Convert.ToInt32(strNum);

            string strNextRowTF = strPrex + (++iNum).ToString().PadLeft(3, '0');

            return strNextRowTF;
        }

        #region 图幅面积统计
        /// <summary>
        /// Creates two region classes with the broken-sheet fields and m_SrID, then copies in every
        /// record whose sheet number is a border sheet. Records with a description and a matching
        /// district, or any district when no filter is set, go to the intersect class. All other
        /// border records go to the subtract class. Records outside the border list are dropped.
        /// </summary>
        private bool GetAllPFTFH_SJ()
        {
            //创建对象
            m_SfclsMergeInter = new SFeatureCls(m_DataBaseTmp);
            if (!(m_SfclsMergeInter.Create("叠加结果(相交)" + m_strCurTime, GeomType.Reg,
                m_iDsID, m_SrID, m_sfclsPFJHTB.Fields) > 0))
            {
                return false;
            }

            m_SfclsMergeMinus = new SFeatureCls(m_DataBaseTmp);
            if (!(m_SfclsMergeMinus.Create("叠加结果(相减)" + m_strCurTime, GeomType.Reg,
                m_iDsID, m_SrID, m_sfclsPFJHTB.Fields) > 0))
            {
                return false;
            }

            List<string> lstTFH = GetBoardTF();
            if (null == lstTFH)
            {
                return false;
            }

            // Batch mode must be ended on both classes; every path from here reaches the EndBatch
            // calls.
            m_SfclsMergeInter.BeginBatch(BatchType.Append);
            m_SfclsMergeMinus.BeginBatch(BatchType.Append);

            Record recTemp = null;
            IGeometry geoTemp = null;

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Static;
            RecordSet rs = this.m_sfclsPFJHTB.Select(queryDef);
            rs.MoveFirst();
            while (!rs.IsEOF)
            {
                recTemp = rs.Att;
                geoTemp = rs.Geometry;

                string strTFH = recTemp.GetFldToStr("图幅号");
                if (!lstTFH.Contains(strTFH))
                {
                    rs.MoveNext();
                    continue;
                }


                string strDesc = recTemp.GetFldToStr("描述说明");
                string strXZQDM = recTemp.GetFldToStr("行政区代码");

                // An empty or null description always sends the record to the subtract class,
                // whatever its district.
                if (null == strDesc || "" == strDesc)
                {
                    m_SfclsMergeMinus.Append(geoTemp, recTemp, null);
                }
                else
                {
                    if (null == m_strXZQDM || m_strXZQDM == strXZQDM)
                    {
                        m_SfclsMergeInter.Append(geoTemp, recTemp, null);
                    }
                    else
                    {
                        m_SfclsMergeMinus.Append(geoTemp, recTemp, null);
                    }
                }

                rs.MoveNext();
            }

            m_SfclsMergeInter.EndBatch();
            m_SfclsMergeMinus.EndBatch();
            return true;
        }

        private List<string> GetBoardTF()
        {
            CtrlAreaOper oCtrlAreaOper = new CtrlAreaOper();
            oCtrlAreaOper.sfclsPFJHTB = m_sfclsPFJHTBForBoard;
            if (null == oCtrlAreaOper.sfclsPFJHTB)
            {
                oCtrlAreaOper.sfclsPFJHTB = m_sfclsPFJHTB;
            }

            //获取边界图幅号
            List<string> lstTemp = null;
            // The border list is computed from m_sfclsPFJHTB using the current district filter.
            lstTemp = this.GetBoardTF(m_strXZQDM);

            return lstTemp;
        }

        /// <summary>
        /// Collects, for each sheet number, the distinct district codes it appears under, then
        /// keeps the sheets that are shared between districts. For example, a sheet listed under
        /// codes P and Q is kept when strXZQDM is P, and a sheet listed only under P is not.
        /// </summary>
        private List<string> GetBoardTF(string strXZQDM)
        {
            //获取边界图幅号
            Dictionary<string, List<string>> dicTempXZQ = new Dictionary<string, List<string>>();

            QueryDef queryDefFH = new QueryDef();
            queryDefFH.CursorType = SetCursorType.Static | SetCursorType.FirstRows;
            RecordSet rsFH = m_sfclsPFJHTB.Select(queryDefFH);
            Record recordFH = null;
            rsFH.MoveFirst();
            while (!rsFH.IsEOF)
            {
                recordFH = rsFH.Att;

                string strTFH = recordFH.GetFldToStr("图幅号");
                string strXZQDM1 = recordFH.GetFldToStr("行政区代码");
                List<string> lstXZQDM = null;
                if (dicTempXZQ.ContainsKey(strTFH))
                {
                    dicTempXZQ.TryGetValue(strTFH, out lstXZQDM);
                    if (!lstXZQDM.Contains(strXZQDM1))
                    {
                        lstXZQDM.Add(strXZQDM1);
                        dicTempXZQ[strTFH] = lstXZQDM;
                    }
                }
                else
                {
                    lstXZQDM = new List<string>();
                    lstXZQDM.Add(strXZQDM1);
                    dicTempXZQ.Add(strTFH, lstXZQDM);
                }



                rsFH.MoveNext();
            }

            List<string> lstHasResult = new List<string>();
            foreach (KeyValuePair<string, List<string>> oPair in dicTempXZQ)
            {
                //图幅待重分的条件是，图幅号重复出现在多个行政区中，且出现的行政区中包括当前行政区
                //如果工作区代码为空，则为所有重复的
                if (oPair.Value.Count > 1 && oPair.Value.Contains(strXZQDM) ||
                      (null == strXZQDM && oPair.Value.Count > 1 && (oPair.Value.Contains("") || oPair.Value.Contains(null))))
                {
                    lstHasResult.Add(oPair.Key);
                }
            }

            return lstHasResult;

        }

        /// <summary>
        /// Creates the ruled-line class in the temporary database with the m_SrJWD reference, and
        /// returns false if creation fails.
        /// </summary>
        private bool GenSfclsLin()
        {
            m_DesSfclsLin = new SFeatureCls(m_DataBaseTmp);
            if (!(m_DesSfclsLin.Create("线" + m_strCurTime, GeomType.Lin,
                 m_iDsID, m_SrJWD, null) > 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accumulates, per sheet number, the inside area (dTFMJ) and outside area (dFWMJ) from the
        /// given area field, and stores the "图幅面积" value as dTFLLMJ. The sheet number, description
        /// and area fields must exist, or an empty dictionary is returned.
        /// </summary>
        private Dictionary<string, TFTJInfo> CalTFTJInfo(SFeatureCls sfclsPFJHTB, string strTFArea)
        {
            Dictionary<string, TFTJInfo> dicTFInfo = new Dictionary<string, TFTJInfo>();

            //获取候选记录
            QueryDef queryDefFH = new QueryDef();
            queryDefFH.CursorType = SetCursorType.Static | SetCursorType.FirstRows;
            RecordSet rsFH = sfclsPFJHTB.Select(queryDefFH);


            //获取字段索引号
            int iFldNoTFH = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, "图幅号");
            if (iFldNoTFH < 0)
            {
                return dicTFInfo;
            }

            int iFldNoDesc = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, "描述说明");
            if (iFldNoDesc < 0)
            {
                return dicTFInfo;
            }

            int iFldNoTFArea = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, strTFArea);
            if (iFldNoTFArea < 0)
            {
                return dicTFInfo;
            }

            int iFldNoXZQDM = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, "行政区代码");
            int iFldNoTFMJ = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, "图幅面积");



            Record recordFH = null;
            rsFH.MoveFirst();
            while (!rsFH.IsEOF)
            {
                recordFH = rsFH.Att;

                string strTFH = recordFH.GetFldToStr(iFldNoTFH);
                TFTJInfo oTFTJInfo = null;
                if (dicTFInfo.ContainsKey(strTFH))
                {
                    dicTFInfo.TryGetValue(strTFH, out oTFTJInfo);
                }
                else
                {
                    oTFTJInfo = new TFTJInfo();
                }

                // A record whose area or "图幅面积" value is null or not numeric is skipped. A sheet
                // whose records are all skipped never enters the dictionary.
                object oFldValue = recordFH.get_FldVal(iFldNoTFArea);
                if (null == oFldValue)
                {
                    rsFH.MoveNext();
                    continue;
                }

                double dFldValue = 0;
                if (!double.TryParse(oFldValue.ToString(), out dFldValue))
                {
                    rsFH.MoveNext();
                    continue;
                }

                oFldValue = recordFH.get_FldVal(iFldNoTFMJ);
                double dTFMJ = 0;
                if (null == oFldValue || !double.TryParse(oFldValue.ToString(), out dTFMJ))
                {
                    rsFH.MoveNext();
                    continue;
                }

                string strDesc = recordFH.GetFldToStr(iFldNoDesc);
                string strXZQDM = recordFH.GetFldToStr(iFldNoXZQDM);
                // Only descriptions "0", "00", "1" or "01" in the filtered district count as
                // inside. For example, a sheet with an own-district record of 300 marked "1" and a
                // record of 200 with an empty description ends with dTFMJ 300 and dFWMJ 200.
                if ((strDesc == "0" || strDesc == "00" || strDesc == "1" || strDesc == "01") &&
                    (null == m_strXZQDM || strXZQDM == m_strXZQDM))
                {
                    oTFTJInfo.dTFMJ += dFldValue;
                }
                else
                {
                    oTFTJInfo.dFWMJ += dFldValue;
                }

                // Overwritten on every record, so the last record read for a sheet supplies its
                // theoretical area.
                oTFTJInfo.dTFLLMJ = dTFMJ;


                dicTFInfo[strTFH] = oTFTJInfo;

                rsFH.MoveNext();
            }

            return dicTFInfo;
        }

        /// <summary>
        /// Groups the sheet totals by row key. A sheet with both inside and outside area counts as
        /// broken; one with only inside area counts as whole; one with no inside area adds nothing.
        /// Continuing the example, 300 inside and 200 outside adds 300 to dPFMJ and 1 to iPFNum.
        /// </summary>
        private Dictionary<string, TFRowTJInfo> TJRowInfo(Dictionary<string, TFTJInfo> dicTFInfo)
        {
            Dictionary<string, TFRowTJInfo> dicTFRowInfo = new Dictionary<string, TFRowTJInfo>();

            foreach (KeyValuePair<string, TFTJInfo> oPair in dicTFInfo)
            {
                string strRow = oPair.Key.Substring(0, 1) + oPair.Key.Substring(3, 4);

                TFRowTJInfo oRowInfo = null;
                if (dicTFRowInfo.ContainsKey(strRow))
                {
                    dicTFRowInfo.TryGetValue(strRow, out oRowInfo);
                }
                else
                {
                    oRowInfo = new TFRowTJInfo();
                }

                TFTJInfo oTFTJInfo = oPair.Value;

                if (oTFTJInfo.dFWMJ > 0 && oTFTJInfo.dTFMJ > 0)
                {
                    oRowInfo.dPFMJ += oTFTJInfo.dTFMJ;
                    oRowInfo.iPFNum++;
                }
                else if (oTFTJInfo.dTFMJ > 0 && oTFTJInfo.dFWMJ <= 0)
                {
                    oRowInfo.dZFMJ += oTFTJInfo.dTFMJ;
                    oRowInfo.iZFNum++;
                }

                // Each sheet overwrites the row's dTFMJ, so the row shows the theoretical area of
                // whichever sheet in it was enumerated last.
                oRowInfo.dTFMJ = oPair.Value.dTFLLMJ;

                dicTFRowInfo[strRow] = oRowInfo;
            }
            return dicTFRowInfo;
        }

        /// <summary>
        /// Uses the same broken and whole rules as TJRowInfo, but groups by column key and leaves
        /// dTFMJ unset. Keys shorter than 10 characters make Substring throw.
        /// </summary>
        private Dictionary<string, TFRowTJInfo> TJColInfo(Dictionary<string, TFTJInfo> dicTFInfo)
        {
            Dictionary<string, TFRowTJInfo> dicTFColInfo = new Dictionary<string, TFRowTJInfo>();
            foreach (KeyValuePair<string, TFTJInfo> oPair in dicTFInfo)
            {
                string strCol = oPair.Key.Substring(1, 3) + oPair.Key.Substring(7, 3);

                TFRowTJInfo oColInfo = null;
                if (dicTFColInfo.ContainsKey(strCol))
                {
                    dicTFColInfo.TryGetValue(strCol, out oColInfo);
                }
                else
                {
                    oColInfo = new TFRowTJInfo();
                }

                TFTJInfo oTFTJInfo = oPair.Value;

                if (oTFTJInfo.dFWMJ > 0 && oTFTJInfo.dTFMJ > 0)
                {
                    oColInfo.dPFMJ += oTFTJInfo.dTFMJ;
                    oColInfo.iPFNum++;
                }
                else if (oTFTJInfo.dTFMJ > 0 && oTFTJInfo.dFWMJ <= 0)
                {
                    oColInfo.dZFMJ += oTFTJInfo.dTFMJ;
                    oColInfo.iZFNum++;
                }

                dicTFColInfo[strCol] = oColInfo;
            }
            return dicTFColInfo;
        }
        #endregion

    }
}
