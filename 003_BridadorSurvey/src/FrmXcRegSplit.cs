/*
 * Splits gap polygons (狭缝区) into pieces along the boundaries of the surrounding land parcels
 * (地类图斑). The three button editors hold paths chosen through MapGIS database dialogs; the split
 * handler reads those texts back, so the paths must be picked before 分割 is pressed. For each gap
 * feature the handler collects nearby parcel rings, finds gap vertices shared by exactly two
 * parcels, and from each one draws a short cut line into the gap. Those lines and the gap outlines
 * go into a temporary line class. That class is then clipped, built into polygons in the output
 * class, and any output polygon that overlaps a parcel is deleted.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Bridador.BaseClrCls;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoObjects;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GISControl;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.UI.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public partial class FrmXcRegSplit : XtraForm
    {
        /// <summary>
        /// InitializeComponent connects every button and editor event in the form to the handlers
        /// below, so it has to run before the form is shown.
        /// </summary>
        public FrmXcRegSplit()
        {
            InitializeComponent();
        }

        private void FrmXcRegSplit_Load(object sender, EventArgs e)
        {

        }

        private void btnSrcReg_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The chosen path is only stored as editor text; btnSplit_Click opens it later, and
            // nothing checks it here.
            GDBOpenFileDialog dlgOpenFile = new GDBOpenFileDialog();
            dlgOpenFile.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            dlgOpenFile.Title = "请选择要处理的地类图斑";
            dlgOpenFile.Multiselect = false;
            if (dlgOpenFile.ShowDialog() == DialogResult.OK)
            {
                this.btnSrcReg.Text = dlgOpenFile.FileName;
            }
        }

        /// <summary>
        /// Same dialog as the source picker, but the path is later opened as the gap polygon class
        /// whose features are split one by one.
        /// </summary>
        private void btnXcReg_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            GDBOpenFileDialog dlgOpenFile = new GDBOpenFileDialog();
            dlgOpenFile.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            dlgOpenFile.Title = "请选择要处理的缝隙区";
            dlgOpenFile.Multiselect = false;
            if (dlgOpenFile.ShowDialog() == DialogResult.OK)
            {
                this.btnXcReg.Text = dlgOpenFile.FileName;
            }
        }

        private void btnResult_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The save dialog only supplies a name; btnSplit_Click creates the polygon class at
            // this path, so a failed create there ends the run before anything else is opened.
            GDBSaveFileDialog dlgSave = new GDBSaveFileDialog();
            dlgSave.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            dlgSave.Title = "保存分割后的狭缝区";
            if (dlgSave.ShowDialog() == DialogResult.OK)
            {
                this.btnResult.Text = dlgSave.FileName;
            }
        }

        private void btnSplit_Click(object sender, EventArgs e)
        {
            //找出所有的三叉点
            List<CutPoint> lstPnt = new List<CutPoint>();
            //创建缝隙区
            SFeatureCls sfclsXw = new SFeatureCls();
            // The output class is created first; if Create returns zero or less the handler
            // returns before either input is opened, so there is nothing to close.
            if (sfclsXw.Create(btnResult.Text, GeomType.eGeomPolygon) <= 0) return;

            SFeatureCls sfclsSrc = new SFeatureCls();
            SFeatureCls sfclsXcReg = new SFeatureCls();
            // When the second input cannot be opened, the source class that is already open is
            // closed before returning.
            if (!sfclsSrc.Open(btnSrcReg.Text))
                return;
            if (!sfclsXcReg.Open(btnXcReg.Text))
            {
                sfclsSrc.Close();
                return;
            }
            //查询对象坐标系
            MapGIS.GeoObjects.SpatialRef.SRefData sref = sfclsSrc.GDataBase.SpatialRefMng.Get(sfclsSrc.SrID);
            //修改缝隙区属性结构坐标系），重新
            sfclsXw.SrID = sfclsXw.GDataBase.SpatialRefMng.GetID(sref.SRSName);
            //创建有一定结构的缝隙区切割线数据集
            SFeatureCls sfclsXW_New = new SFeatureCls(sfclsXw.GDataBase);
            // The line class is named after the output class plus a new GUID, so every run gets a
            // fresh name; it shares the output's dataset and SrID and carries the five text fields
            // from CreatFlds.
            Fields attFields = CreatFlds();
            sfclsXW_New.Create(sfclsXw.ClsName + "_" + System.Guid.NewGuid().ToString(), GeomType.eGeomLine, sfclsXw.DsID, sfclsXw.SrID, attFields);

            //查询缝隙区中所有的要素
            QueryDef qNew = new QueryDef();
            qNew.CursorType = SetCursorType.eKeyRecordCursor;
            // The QueryDef has no spatial condition, so the cursor walks every gap feature.
            RecordSet rsXcReg = sfclsXcReg.Select(qNew);
            // With no record set, every open class is closed and the run still ends with the "完成"
            // message.
            if (rsXcReg == null)
            {
                sfclsSrc.Close();
                sfclsXcReg.Close();
                sfclsXw.Close();
                sfclsXW_New.Close();
                XtraMessageBox.Show("完成");
                return;
            }
            // IDXw holds the current gap feature id, and YuZhi holds that gap's width estimate;
            // both are overwritten for each feature.
            long IDXw = 0;
            double YuZhi = 0;

            GeoPolygons geoPolys = null;
            GeoPolygon geoPoly = null;

            // One Record is reused for every append, so its fields have to be set again before
            // each Append.
            Record recXw = new Record();
            recXw.Fields = sfclsXW_New.Fields;
            // These indexes depend on the field names written in CreatFlds; renaming a field in
            // one place and not the other makes the lookup fail.
            int nFiledIndex_XWNO = BaseFldOper.bridadorGetFieldNo(sfclsXW_New.Fields, "缝隙区", false);
            int nFiledIndex_LRegNo = BaseFldOper.bridadorGetFieldNo(sfclsXW_New.Fields, "左图斑", false);
            int nFiledIndex_RRegNo = BaseFldOper.bridadorGetFieldNo(sfclsXW_New.Fields, "右图斑", false);
            int nFiledIndex_x = BaseFldOper.bridadorGetFieldNo(sfclsXW_New.Fields, "x坐标", false);
            int nFiledIndex_y = BaseFldOper.bridadorGetFieldNo(sfclsXW_New.Fields, "y坐标", false);

            // A single Dot is refilled for each vertex tested, which avoids allocating one per
            // point.
            Dot dot3D = new Dot();

            // The loop stops as soon as MoveNext fails or the cursor reports BOF or EOF, so an
            // empty set skips the body.
            for (bool bo = rsXcReg.MoveFirst(); bo && !rsXcReg.IsBOF && !rsXcReg.IsEOF; bo = rsXcReg.MoveNext())
            {
               
                //查询缝隙区中要素的几何图形
                lstPnt.Clear();
                // Fork points and geometry references are reset here, so nothing from the previous
                // gap leaks into this one.
                geoPolys = null;
                geoPoly = null;
                IDXw = rsXcReg.CurrentID;
                IGeometry geo = rsXcReg.Geometry;
                Rect rect = geo.CalRect();
                // dist is the diagonal of the gap's bounding box; for a 30 by 40 box it is 50. It
                // is the length of the extension rays, so a ray from any vertex can reach across
                // the whole gap.
                double dist = (double)Math.Sqrt(Math.Pow(rect.XMax - rect.XMin, 2) + Math.Pow(rect.YMax - rect.YMin, 2));
            

                // dicDot maps each parcel id returned for this gap to that parcel's rings as 2D
                // point lists; every fork and shared-edge lookup below reads from it.
                Dictionary<long, List<Dots>> dicDot = Get(geo, sfclsSrc);

                // Left, right and coordinate fields are cleared so the outline lines appended next
                // carry only the gap id.
                recXw.SetFldFromStr(nFiledIndex_XWNO, IDXw.ToString()); 
                recXw.SetFldFromStr(nFiledIndex_LRegNo, ""); 
                recXw.SetFldFromStr(nFiledIndex_RRegNo, ""); 
                recXw.SetFldFromStr(nFiledIndex_x, ""); 
                recXw.SetFldFromStr(nFiledIndex_y, ""); 

                //如果geo为简单多边形
                if (geo is GeoPolygon)
                {
                    geoPoly = geo as GeoPolygon;
                    //求缝隙区面积
                    double dArea = geoPoly.CalArea();
                    double dPerimeter = geoPoly.CalPerimeter();
                    // 2·area/perimeter approximates the width of a thin strip. For a 100 by 2
                    // rectangle it gives 2·200/204 ≈ 1.96, so cut lines of 4.9 or longer are
                    // rejected below.
                    YuZhi = 2 * dArea / dPerimeter;

                    //手动添加外环线
                    XcRegSplitUnitOper.AppendLins(sfclsXW_New, geoPoly, recXw,null);

                    //求缝隙区的三叉点
                    //优先搜索质心左右图斑，若有三叉口，则记录三叉点坐标和左右图斑号，
                    //之后在搜索外侧边的端点，记录外边端点坐标和左右图斑号

                    Dots3D[] dot3DALl = geoPoly.Dots;
                    //每个子环对应
                    for (int i = 0; i < dot3DALl.Length; i++)
                    {
                        Dots3D dot3D_Son = dot3DALl[i];
                        //子环上每点
                        for (int j = 0; j < dot3D_Son.Count - 1; j++)
                        {
                            Dot3D dot3D_Son_Dot = dot3D_Son.GetItem(j);
                            dot3D.X = dot3D_Son_Dot.X;
                            dot3D.Y = dot3D_Son_Dot.Y;
                            //求当前点是不是一个三叉点
                            List<long> lstIDFork = GetThreeFork(dot3D, dicDot);
                            // A vertex counts as a fork only when exactly two distinct parcels
                            // have a point at the same exact coordinates; the first id becomes
                            // left and the second becomes right.
                            if (lstIDFork != null && lstIDFork.Count == 2)
                            {
                                CutPoint point = new CutPoint();
                                point.dx = dot3D.X;
                                point.dy = dot3D.Y;
                                point.lLeft = lstIDFork[0];
                                point.lRight = lstIDFork[1];
                                //若列表中没有此点就添加，这样可过滤掉重复的点
                                if (!IsExistThreePnt(point, lstPnt))
                                {
                                    lstPnt.Add(point);
                                }
                            }
                        }
                    }
                }
                //MultiSimplePolygon
                else if (geo is GeoPolygons)
                {
                    geoPolys = geo as GeoPolygons;
                    //求缝隙区面积
                    double dArea = 0;
                    double dPerimeter = 0;
                    // For a multipart gap, areas and perimeters are summed over all parts, so
                    // YuZhi is one width for the whole feature.
                    for (int index = 0; index < geoPolys.Count; index++)
                    {
                        dArea += geoPolys[index].CalArea();
                        dPerimeter += geoPolys[index].CalPerimeter();
                    }
                    YuZhi = 2 * dArea / dPerimeter;

                    for (int index = 0; index < geoPolys.Count; index++)
                    {
                        geoPoly = geoPolys[index];
                        //手动添加外环线
                        XcRegSplitUnitOper.AppendLins(sfclsXW_New, geoPoly, recXw, null);
                        Dots3D[] dot3DALl = geoPoly.Dots;
                        //每个简单面对应
                        for (int i = 0; i < dot3DALl.Length; i++)
                        {
                            Dots3D dot3D_Son = dot3DALl[i];
                            //子环上每点
                            for (int j = 0; j < dot3D_Son.Count - 1; j++)
                            {
                                Dot3D dot3D_Son_Dot = dot3D_Son.GetItem(j);
                                dot3D.X = dot3D_Son_Dot.X;
                                dot3D.Y = dot3D_Son_Dot.Y;
                                //求当前点是不是一个三叉点
                                List<long> lstIDFork = GetThreeFork(dot3D, dicDot);
                                if (lstIDFork != null && lstIDFork.Count == 2)
                                {
                                    CutPoint point = new CutPoint();
                                    point.dx = dot3D.X;
                                    point.dy = dot3D.Y;
                                    point.lLeft = lstIDFork[0];
                                    point.lRight = lstIDFork[1];
                                    //若列表中没有此点就添加，这样可过滤掉重复的点
                                    if (!IsExistThreePnt(point, lstPnt))
                                    {
                                        lstPnt.Add(point);
                                    }
                                }
                            }
                        }
                    }
                }
                else { }
               
                //至此，已经求出所有的三叉点，开始外侧切割线
                if (lstPnt.Count > 0)
                {
                    for (int i = 0; i < lstPnt.Count; i++)
                    {
                        //求每个缝隙区的左右图斑几何
                        long lLeft = lstPnt[i].lLeft;
                        long lRight = lstPnt[i].lRight;
                        // lstDot1 holds the runs of left-parcel points that also lie on the right
                        // parcel, i.e. the shared edge; null means an id was non-positive or
                        // missing from dicDot.
                        List<Dots> lstDot1 = GetSameDot(dicDot, lLeft, lRight);
                        if (lstDot1 == null) continue;
                        //删除重复点
                        for (int j = 0; j < lstDot1.Count; j++)
                        {
                            Dots dod = new Dots();
                            // After duplicates are removed, a run needs at least two points,
                            // because the direction of the shared edge comes from a neighbouring
                            // point.
                            dod = DeleSamePnt(lstDot1[j]);
                            int nDotCount = dod.Count;
                            if (nDotCount <= 1) continue;
                            Dot DotNow = new Dot(lstPnt[i].dx, lstPnt[i].dy);
                            // The cut line is tested only against the gap part that contains the
                            // fork; for a single polygon that is the whole gap.
                            GeoPolygon regPart = GetPartOfDot(geo, DotNow);
                            // The fork is the run's first point, so the ray goes from the second
                            // point through the fork and continues past it by dist, carrying the
                            // shared boundary on into the gap.
                            if (lstPnt[i].dx == dod.GetItem(0).X && lstPnt[i].dy == dod.GetItem(0).Y)
                            {
                                //求延长线
                                Dot dotExtLine = XcRegSplitUnitOper.CalDotsExtLine(dod.GetItem(1), DotNow, dist);

                                MapGIS.GeoObjects.Geometry.Dot FirtsDot = null;
                                // The first boundary crossing of the ray with the gap part, found
                                // with tolerance 0.5, is the other end of the cut line.
                                if (XcRegSplitUnitOper.FindFirstIntDot_Line_Reg(DotNow, dotExtLine, regPart, 0.5, ref FirtsDot))
                                {
                                    //且线必须在三叉口两个多边形内
                                    if (IsLinInPolygon(regPart, DotNow, FirtsDot, 10))
                                    {
                                        Dots dotsXW = new Dots();
                                        dotsXW.Append(DotNow);
                                        dotsXW.Append(FirtsDot);
                                        double dist3 = (double)Math.Sqrt(Math.Pow(DotNow.X - FirtsDot.X, 2) + Math.Pow(DotNow.Y - FirtsDot.Y, 2));
                                        // Lines at least 2.5 times the gap width are dropped,
                                        // which stops cuts that run along the length of the strip.
                                        if (dist3 < 2.5 * YuZhi)
                                        {
                                            GeoVarLine line = new GeoVarLine(dotsXW);
                                            recXw.SetFldFromStr(nFiledIndex_XWNO, IDXw.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_LRegNo, lLeft.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_RRegNo, lRight.ToString());
                                            // The far end's coordinates are stored as text in the
                                            // x and y fields, next to the gap id and both parcel
                                            // ids.
                                            recXw.SetFldFromStr(nFiledIndex_x, FirtsDot.X.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_y, FirtsDot.Y.ToString());
                                            //手动添加外切线
                                            sfclsXW_New.Append(line, recXw, null);
                                            // Leaves the run loop for this fork, so the foot-point
                                            // fallback below is not tried.
                                            break;
                                        }
                                    }
                                }
                                //找第一个垂足
                                //查询每个多边形正相交的弧段


                                MapGIS.GeoObjects.Geometry.Dot dotPointVert = null;
                                double dMaxValue = 99999;

                                //查询当前点和数据中任一个点的垂足
                                if (XcRegSplitUnitOper.FindRegArcVertPnt(regPart, dMaxValue, 0.5, DotNow, ref dotPointVert))
                                {
                                    if (IsLinInPolygon(regPart, DotNow, dotPointVert, 10))
                                    {
                                        Dots dotsXW = new Dots();
                                        dotsXW.Append(DotNow);
                                        dotsXW.Append(dotPointVert);
                                        double dist2 = (double)Math.Sqrt(Math.Pow(DotNow.X - dotPointVert.X, 2) + Math.Pow(DotNow.Y - dotPointVert.Y, 2));
                                        if (dist2 < 2.5 * YuZhi)
                                        {
                                            GeoVarLine line = new GeoVarLine(dotsXW);
                                            //手动添加外切线
                                            recXw.SetFldFromStr(nFiledIndex_XWNO, IDXw.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_LRegNo, lLeft.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_RRegNo, lRight.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_x, dotPointVert.X.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_y, dotPointVert.Y.ToString());
                                            sfclsXW_New.Append(line, recXw, null);
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (lstPnt[i].dx == dod.GetItem(nDotCount - 1).X && lstPnt[i].dy == dod.GetItem(nDotCount - 1).Y)
                            {
                                //求延长线
                                Dot dotExtLine = XcRegSplitUnitOper.CalDotsExtLine(dod.GetItem(nDotCount - 2), DotNow, dist);

                                MapGIS.GeoObjects.Geometry.Dot FirtsDot = null;
                                if (XcRegSplitUnitOper.FindFirstIntDot_Line_Reg(DotNow, dotExtLine, regPart, 0.5, ref FirtsDot))
                                {
                                    //且线必须在三叉口两个多边形内
                                    if (IsLinInPolygon(regPart, DotNow, FirtsDot, 10))
                                    {
                                        Dots dotsXW = new Dots();
                                        dotsXW.Append(DotNow);
                                        dotsXW.Append(FirtsDot);
                                        double dist3 = (double)Math.Sqrt(Math.Pow(DotNow.X - FirtsDot.X, 2) + Math.Pow(DotNow.Y - FirtsDot.Y, 2));
                                        if (dist3 < 2.5 * YuZhi)
                                        {
                                            GeoVarLine line = new GeoVarLine(dotsXW);
                                            recXw.SetFldFromStr(nFiledIndex_XWNO, IDXw.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_LRegNo, lLeft.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_RRegNo, lRight.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_x, FirtsDot.X.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_y, FirtsDot.Y.ToString());
                                            //手动添加外切线
                                            sfclsXW_New.Append(line, recXw, null);
                                            break;
                                        }
                                    }
                                }
                                // 找第一个垂足
                                //查询每个多边形正相交的弧段


                                MapGIS.GeoObjects.Geometry.Dot dotPointVert = null;
   
                                double dMaxValue = 99999;

                                //查询当前点和数据中任一个点的垂足
                                if (XcRegSplitUnitOper.FindRegArcVertPnt(regPart, dMaxValue, 0.5, DotNow, ref dotPointVert))
                                {
                                    if (IsLinInPolygon(regPart, DotNow, dotPointVert, 10))
                                    {
                                        Dots dotsXW = new Dots();
                                        dotsXW.Append(DotNow);
                                        dotsXW.Append(dotPointVert);
                                        double dist2 = (double)Math.Sqrt(Math.Pow(DotNow.X - dotPointVert.X, 2) + Math.Pow(DotNow.Y - dotPointVert.Y, 2));
                                        if (dist2 < 2.5 * YuZhi)
                                        {
                                            GeoVarLine line = new GeoVarLine(dotsXW);
                                            recXw.SetFldFromStr(nFiledIndex_XWNO, IDXw.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_LRegNo, lLeft.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_RRegNo, lRight.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_x, dotPointVert.X.ToString());
                                            recXw.SetFldFromStr(nFiledIndex_y, dotPointVert.Y.ToString());
                                            //手动添加外切线
                                            sfclsXW_New.Append(line, recXw, null);
                                            break;
                                        }
                                    }
                                }

                            }
                            else
                            {
                            }
                        }
                       
                    }
                }
            }

            // Released before the topology steps, which work on the line class and the output
            // class only.
            rsXcReg.Dispose();
            //调用内部切割方法进行切割
            if (SurveyTopoOper.AutoClipArc(sfclsXW_New, 0.000001))
            {
                // If the output class has no range yet, the line class's range is used as the
                // extent for the topology object.
                Rect layextent = sfclsXw.Range == null ? sfclsXW_New.Range : sfclsXw.Range;
                //进行线转面拓扑处理
                TopoSFCls topoXwReg = new TopoSFCls(sfclsXw, layextent);
                topoXwReg.SetTolerace(0.0001);
                // Builds gap pieces as polygons in the output class from the clipped lines, with
                // tolerance 0.0001; the result flag bss is not read afterwards.
                bool bss = topoXwReg.LinArc2Reg(sfclsXW_New);

                // Output polygons that share area with any source parcel are deleted, so only the
                // gap pieces remain.
                HandleReg(sfclsSrc, sfclsXw);



                topoXwReg.Close();
                topoXwReg.Dispose();


            }


            // All four classes are closed but not deleted, so the GUID-named line class stays in
            // the database next to the output.
            sfclsSrc.Close();
            sfclsXcReg.Close();
            sfclsXw.Close();
            sfclsXW_New.Close();
            XtraMessageBox.Show("完成");
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 返回包含指定顶点的简单多边形
        /// </summary>
        private GeoPolygon GetPartOfDot(IGeometry geo, Dot dot)
        {
            // A single polygon is returned as is, without checking the dot; the vertex search
            // applies only to multipart geometry.
            if (geo is GeoPolygon) return geo as GeoPolygon;
            GeoPolygons polys = geo as GeoPolygons;
            if (polys == null || dot == null) return null;
            for (int index = 0; index < polys.Count; index++)
            {
                Dots3D[] rings = polys[index].Dots;
                for (int i = 0; i < rings.Length; i++)
                {
                    for (int j = 0; j < rings[i].Count; j++)
                    {
                        Dot3D d = rings[i].GetItem(j);
                        // The first part that has a vertex exactly equal to the dot is returned;
                        // if no part matches the result is null.
                        if (d.X == dot.X && d.Y == dot.Y) return polys[index];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 创建缝隙区数据集结构
        /// </summary>
        /// <returns></returns>
        private Fields CreatFlds()
        {
            // Five text fields, each 50 long; coordinates are therefore written as strings, and
            // the split handler looks the fields up by these exact names.
            Fields fields = new Fields();
            Field flds1 = new Field();
            flds1.FieldName = "缝隙区";
            flds1.FieldType = FieldType.eFldTypeChar;
            flds1.FieldLength = 50;
            flds1.MskLength = 50;
            flds1.Editable = 2;
            fields.AppendField(flds1);
            Field flds2 = new Field();
            flds2.FieldName = "左图斑";
            flds2.FieldType = FieldType.eFldTypeChar;
            flds2.FieldLength = 50;
            flds2.MskLength = 50;
            flds2.Editable = 2;
            fields.AppendField(flds2);
            Field flds3 = new Field();
            flds3.FieldName = "右图斑";
            flds3.FieldType = FieldType.eFldTypeChar;
            flds3.FieldLength = 50;
            flds3.MskLength = 50;
            flds3.Editable = 2;
            fields.AppendField(flds3);

            Field flds4 = new Field();
            flds4.FieldName = "x坐标";
            flds4.FieldType = FieldType.eFldTypeChar;
            flds4.FieldLength = 50;
            flds4.MskLength = 50;
            flds4.Editable = 2;
            fields.AppendField(flds4);

            Field flds5 = new Field();
            flds5.FieldName = "y坐标";
            flds5.FieldType = FieldType.eFldTypeChar;
            flds5.FieldLength = 50;
            flds5.MskLength = 50;
            flds5.Editable = 2;
            fields.AppendField(flds5);


            return fields;
        }
        /// <summary>
        /// 缝隙区与地类图斑叠加求公共区，删除与地类图斑有公共区的缝隙区要素
        /// </summary>
        /// <param name="sfclsSrc">原始的地类图斑要素类</param>
        /// <param name="sfclsXcReg">狭缝区要素类</param>
        /// <returns></returns>
        private bool HandleReg(SFeatureCls sfclsSrc, SFeatureCls sfclsXcReg)
        {
            // Returns false only for null arguments; every other path returns true, whatever the
            // overlay produced.
            if (sfclsXcReg == null || sfclsSrc == null) return false;
            //缝隙区与土地利用区进行叠加分析
            SPOverlayOption overlayOption = new SPOverlayOption();
            //取公共区，生成多层对象(缝隙区为基层，地类图斑为叠加层，新数据集中将带有两图层的相关属性)
            overlayOption.OverlayType = OverlayType.eCommonArea;
            //属性处理:全部保留  
            overlayOption.AttOptType = OverlayAttOptType.eAllSave;
            // Only attributes are copied into the result; the graphic info options are not kept.
            overlayOption.InfoOptType = OverlayInfoOptType.eNoSave;

            SpatialAnalysis spCommom = new SpatialAnalysis();
            spCommom.ShowBar = false;
            spCommom.Tolerance = 0.0001;

            SFeatureCls sfclsXW_COmmon = new SFeatureCls(sfclsXcReg.GDataBase);
            // The scratch class reuses the gap class's fields, dataset and SrID; its name gets a
            // GUID suffix so repeated runs do not collide.
            sfclsXW_COmmon.Create("xxxxx_" + System.Guid.NewGuid().ToString(), GeomType.eGeomPolygon, sfclsXcReg.DsID, sfclsXcReg.SrID, sfclsXcReg.Fields);

            spCommom.SP_OverLay(sfclsSrc, sfclsXcReg, sfclsXW_COmmon, overlayOption);


            QueryDef qNewCommon = new QueryDef();
            qNewCommon.CursorType = SetCursorType.eStaticRecordCursor;
            RecordSet recCommon = sfclsXW_COmmon.Select(qNewCommon);
            if (recCommon != null)
            {
                // The overlay writes the source feature ids of each input into these fields;
                // without either field nothing is deleted.
                int nGisFldIDClass1 = BaseFldOper.bridadorGetFieldNo(sfclsXW_COmmon.Fields, "GIS_FID_Class1", false);
                int nGisFldIDClass2 = BaseFldOper.bridadorGetFieldNo(sfclsXW_COmmon.Fields, "GIS_FID_Class2", false);
                if (nGisFldIDClass1 >= 0 && nGisFldIDClass2 >= 0)
                {
                    long lXWID = 0;
                    MapGIS.GeoObjects.Att.Record recXw = null;
                    // lstXW1用保存缝隙区和地类图斑中重复图斑的缝隙区号
                    long layerID = 0;
                    long layerID2 = 0;
                    List<long> lstXW1 = new List<long>();
                    for (bool bo = recCommon.MoveFirst(); bo && !recCommon.IsBOF && !recCommon.IsEOF; bo = recCommon.MoveNext())
                    {
                        lXWID = recCommon.CurrentID;
                        recXw = recCommon.Att;
                        string sValue1 = recXw.GetFldToStr(nGisFldIDClass1);
                        string sValue2 = recXw.GetFldToStr(nGisFldIDClass2);
                        // TryParse leaves 0 when parsing fails; only negative ids are skipped.
                        long.TryParse(sValue1, out layerID);
                        long.TryParse(sValue2, out layerID2);
                        if (layerID < 0 || layerID2 < 0) continue;
                        // Each gap id is listed once, so a gap that overlaps several parcels is
                        // deleted a single time.
                        if (!lstXW1.Contains(layerID2))
                            lstXW1.Add(layerID2);
                    }
                     
                    for (int i = 0; i < lstXW1.Count; i++)
                    {
                        // Deleting happens after the scan is complete, so the record set is never
                        // read while the class is being changed.
                        sfclsXcReg.Delete(lstXW1[i]);
                    }
                }
            }

            overlayOption.Dispose();
            spCommom.Dispose();
            qNewCommon.Dispose();
            // The overlay result is closed and not deleted, so it stays in the database.
            sfclsXW_COmmon.Close();

            return true;
        }
        /// <summary>
        /// 处理缝隙区中的点
        /// </summary>
        /// <param name="sfclsLin"></param>
        /// <returns></returns>
        private bool HandleXwPnt(SFeatureCls sfclsLin)
        {
            // Returns false for a null or non-line class and true otherwise; no records are read.
            if (sfclsLin == null) return false;
            if (sfclsLin.GeomType != GeomType.eGeomLine) return false;
            QueryDef qNew = new QueryDef();
            qNew.CursorType = SetCursorType.eKeyRecordCursor;
            return true;
        }
        /// <summary>
        /// 删除重复的点
        /// </summary>
        /// <param name="dots"></param>
        /// <returns></returns>
        private Dots DeleSamePnt(Dots dots)
        {
            if (dots == null)
            {
                return null;
            }
            //在新的线中找合适的添加点，不添加重复的点进去
            Dots dotsNew = new Dots();
            int nPntCount = dots.Count;
            bool bExit = false;
            // Keeps the first copy of each exact coordinate in its original order: A,B,A,C becomes
            // A,B,C. The check is quadratic in the point count.
            for (int j = 0; j < nPntCount; j++)
            {
                bExit = false;
                Dot posData = dots.GetItem(j);
                int nLstCt = dotsNew.Count;
                for (int i = 0; i < nLstCt; i++)
                {
                    Dot pointAll = dotsNew.GetItem(i);
                    if (posData.X == pointAll.X && posData.Y == pointAll.Y)
                    {
                        bExit = true;
                        break;
                    }
                }
                if (!bExit)
                {
                    dotsNew.Append(posData);
                }
            }
            return dotsNew;


        }
        /// <summary>
        /// 重复的三叉点
        /// </summary>
        /// <param name="cutPoint"></param>
        /// <param name="lstCutPnt"></param>
        /// <returns></returns>
        private bool IsExistThreePnt(CutPoint cutPoint, List<CutPoint> lstCutPnt)
        {
            // Null inputs are reported as no duplicate, so the caller still adds the point.
            if (cutPoint == null || lstCutPnt == null)
            {
                return false;
            }
            Dots dtAbsolute = new Dots();
            int nLstCt = lstCutPnt.Count;
            bool bExit = false;
            for (int i = 0; i < nLstCt; i++)
            {
                CutPoint pointAll = lstCutPnt[i];
                if (pointAll == null) continue;
                // Exact double comparison on coordinates and both ids; the same point with its ids
                // swapped counts as a different fork.
                if (cutPoint.dx == pointAll.dx && cutPoint.dy == pointAll.dy && cutPoint.lLeft == pointAll.lLeft && cutPoint.lRight == pointAll.lRight)
                {
                    bExit = true;
                    break;
                }
            }
            return bExit;
        }
        /// <summary>
        /// 和多边形相交线对象
        /// </summary>
        /// <param name="geo"></param>
        /// <param name="sfclsLin"></param>
        /// <param name="spaQueryMode"></param>
        /// <returns></returns>
        private List<long> GetLinInReg(IGeometry geo, SFeatureCls sfclsLin, SpaQueryMode spaQueryMode = SpaQueryMode.eQIntersects)
        {
            // Returns null for null arguments or a failed select; otherwise it returns the ids of
            // lines whose segment between first and last vertex fails IsLinInPolygon.
            if (sfclsLin == null || geo == null) return null;
            //查询多边形内与多边形边界相交线
            List<long> lstLin = new List<long>();
            QueryDef qNew = new QueryDef();
            qNew.CursorType = SetCursorType.eKeyRecordCursor;
            RecordSet rsLin = sfclsLin.Select(qNew);
            if (rsLin == null) return null;
            long lLinID = 0;
            // If geo is not a single GeoPolygon, gPoly is null, IsLinInPolygon returns true and no
            // line is listed.
            GeoPolygon gPoly = geo as GeoPolygon;
            for (bool bo = rsLin.MoveFirst(); bo && !rsLin.IsBOF && !rsLin.IsEOF; bo = rsLin.MoveNext())
            {
                lLinID = rsLin.CurrentID;
                GeoVarLine gVar = rsLin.Geometry as GeoVarLine;
                if (gVar == null)
                {
                    continue;
                }
                //获线的头尾点，判断是否在多边形内
                Dot dtStart = gVar.Get2D(0);
                // Only the two end vertices are used, so inner vertices of a polyline do not
                // affect the test.
                Dot dtEnd = gVar.Get2D(gVar.DotNum - 1);
                if (!IsLinInPolygon(gPoly, dtStart, dtEnd, 5))
                {
                    lstLin.Add(lLinID);
                }
            }
            rsLin.Dispose();
            return lstLin;
        }
        /// <summary>
        /// 判断当前线是否在指定的多边形内
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="dotStart"></param>
        /// <param name="dotEnd"></param>
        /// <returns></returns>
        private bool IsLinInPolygon(GeoPolygon polygon, Dot dotStart, Dot dotEnd, int nNum)
        {
            // Returns true whenever any argument is null, so callers treat missing input as a
            // pass.
            if (!(polygon != null && dotStart != null && dotEnd != null)) return true;
            double dBuffer = 0.001;
            List<Dot> dots = new List<Dot>();
            // The segment is split into nNum+1 steps and only the nNum inner points are tested;
            // for a segment from (0,0) to (11,0) with nNum 10 the samples fall at x = 1 through
            // 10.
            double dx = (dotEnd.X - dotStart.X) / (nNum + 1);
            double dy = (dotEnd.Y - dotStart.Y) / (nNum + 1);

            GeoPoint po1 = null;
            GeoPoint po2 = null;

            Dot3D dt1 = new Dot3D();
            Dot3D dt2 = new Dot3D();
            for (int i = 1; i <= nNum; i++)
            {
                // Each sample is shifted by 0.001 down-left and by 0.001 up-right, and both
                // shifted points must be inside. This rejects samples lying on or next to the
                // boundary.
                dt1.X = dotStart.X + dx * i - dBuffer;
                dt1.Y = dotStart.Y + dy * i - dBuffer;

                dt2.X = dotStart.X + dx * i + dBuffer;
                dt2.Y = dotStart.Y + dy * i + dBuffer;

                po1 = new GeoPoint(dt1);
                po2 = new GeoPoint(dt2);


                bool bIN = polygon.Contains(po1);

                bool bOut = polygon.Contains(po2);

                // The first sample with a shifted point outside ends the test with false; the end
                // points themselves are never tested.
                if (!bIN || !bOut) return false;
            }

            return true;
        }
        /// <summary>
        /// 返回在当前几何多边形外部的所有弧段点，return的参数值为Dictionary<多边形ID,多边形的所有点集合>
        /// </summary>
        /// <param name="geo"></param>
        /// <param name="sfclsSrc"></param>
        /// <returns></returns>
        private Dictionary<long, List<Dots>> Get(IGeometry geo, SFeatureCls sfclsSrc)
        {
            // Returns null for null input or a failed select; otherwise an empty dictionary means
            // no parcel matched.
            if (sfclsSrc == null || geo == null) return null;
            Dictionary<long, List<Dots>> lstDictionory = new Dictionary<long, List<Dots>>();

            QueryDef qNew = new QueryDef();
            qNew.CursorType = SetCursorType.eKeyRecordCursor;
            //相离
            qNew.SetSpatial(geo, SpaQueryMode.eQDisjoint);
            RecordSet recRes = sfclsSrc.Select(qNew);
            if (recRes == null) return null;
            long lID = 0;

            GeoPolygons geoPolys = null;
            GeoPolygon geoPoly = null;
            for (bool bo = recRes.MoveFirst(); bo && !recRes.IsBOF && !recRes.IsEOF; bo = recRes.MoveNext())
            {
                geoPolys = null;
                geoPoly = null;
                lID = recRes.CurrentID;
                var geo1 = recRes.Geometry;
                //如果geo为简单多边形
                if (geo1 is GeoPolygon)
                {
                    geoPoly = geo1 as GeoPolygon;
                    Dots3D[] dots3D = geoPoly.Dots;
                    List<Dots> lstDots1 = new List<Dots>();
                    for (int i = 0; i < dots3D.Length; i++)
                    {
                        Dots items = null;
                        //转换以为点集合为2维
                        BaseGeometryOper.Convert3DTo2D(dots3D[i], out items);
                        lstDots1.Add(items);
                    }
                    lstDictionory.Add(lID, lstDots1);
                }
                //MultiSimplePolygon
                else if (geo1 is GeoPolygons)
                {
                    geoPolys = geo1 as GeoPolygons;
                    // All rings of all parts of a multipart parcel go into one list under the
                    // parcel's id, so part boundaries are not kept.
                    List<Dots> lstDots1 = new List<Dots>();
                    for (int index = 0; index < geoPolys.Count; index++)
                    {
                        geoPoly = geoPolys[index];
                        Dots3D[] dots3D = geoPoly.Dots;
                        for (int i = 0; i < dots3D.Length; i++)
                        {
                            Dots items = null;
                            BaseGeometryOper.Convert3DTo2D(dots3D[i], out items);
                            lstDots1.Add(items);
                        }
                    }
                    lstDictionory.Add(lID, lstDots1);
                }
                else { }
            }
            recRes.Dispose();
            return lstDictionory;
        }
        /// <summary>
        /// 返回左右图斑中重合的点段
        /// </summary>
        /// <param name="dicDot"></param>
        /// <param name="lLeft"></param>
        /// <param name="lRight"></param>
        /// <returns></returns>
        private List<Dots> GetSameDot(Dictionary<long, List<Dots>> dicDot, long lLeft, long lRight)
        {
            // Null inputs, non-positive ids, or ids missing from dicDot give null; valid ids with
            // no shared points give an empty list.
            List<Dots> lstSameDots = new List<Dots>();
            if (dicDot == null) return null;
            if (lLeft <= 0 || lRight <= 0) return null;
            if (!dicDot.ContainsKey(lLeft) || !dicDot.ContainsKey(lRight)) return null;
            List<Dots> lstLeftDots = dicDot[lLeft];
            List<Dots> lstRightDots = dicDot[lRight];
            // Every ring of the left parcel is compared with every ring of the right parcel;
            // results are points of the left ring, in the left ring's order.
            for (int i = 0; i < lstLeftDots.Count; i++)
            {
                Dots leftDots = lstLeftDots[i];
                int n = leftDots.Count;
                for (int j = 0; j < lstRightDots.Count; j++)
                {
                    Dots rightDots = lstRightDots[j];
                    int m = rightDots.Count;
                    List<int> lstNo = new List<int>();
                    List<List<int>> lstNoAll_DifDots = new List<List<int>>();
                    List<int> lstNoSame = new List<int>();
                    bool bHaveSame = false;
                    bool bHaveSameDot = false;
                    // Scans the left ring and groups consecutive indices whose point also occurs
                    // in the right ring. A group closes at the first unshared point after it, or
                    // at the last index; lstNo ends up holding every index 0..n-1.
                    for (int k = 0; k < n; k++)
                    {
                        lstNo.Add(k);
                        bHaveSame = false;
                        for (int l = 0; l < m; l++)
                        {
                            if ((leftDots.GetItem(k).X == rightDots.GetItem(l).X) && (leftDots.GetItem(k).Y == rightDots.GetItem(l).Y))
                            {
                                bHaveSame = true;
                                break;
                            }
                        }
                        //不重复点之后是重复点
                        if (bHaveSame && !bHaveSameDot)
                        {
                            bHaveSameDot = true;
                            lstNoSame.Add(k);
                        }//重复点
                        else if (bHaveSame && bHaveSameDot)
                        {
                            lstNoSame.Add(k);
                            //不重复点之后，最后一个点还是重合点
                            if (k == n - 1)
                            {
                                bHaveSameDot = false;
                                List<int> qNum = new List<int>();
                                for (int g = 0; g < lstNoSame.Count; g++)
                                {
                                    qNum.Add(lstNoSame[g]);
                                }
                                lstNoAll_DifDots.Add(qNum);
                                lstNoSame.Clear();
                            }
                        }//不重复点
                        else if (!bHaveSame && bHaveSameDot)
                        {
                            bHaveSameDot = false;
                            List<int> qNum = new List<int>();
                            for (int g = 0; g < lstNoSame.Count; g++)
                            {
                                qNum.Add(lstNoSame[g]);
                            }
                            lstNoAll_DifDots.Add(qNum);
                            lstNoSame.Clear();
                        }
                    }
                    int nNum = lstNoAll_DifDots.Count;
                    if (nNum <= 0) continue;
                    for (int i1 = 0; i1 < nNum; i1++)
                    {
                        int nAbSoluteNum = lstNoAll_DifDots[i1].Count;
                        List<int> lstLast = new List<int>();
                        // lstLast is 0..n-1 followed by 0..len-1, so windows that start near the
                        // end can wrap to the start of the ring.
                        for (int i2 = 0; i2 < lstNo.Count; i2++)
                        {
                            lstLast.Add(lstNo[i2]);
                        }
                        for (int i2 = 0; i2 < nAbSoluteNum; i2++)
                        {
                            lstLast.Add(i2);
                        }
                        Dots DifDots = new Dots();
                        bool bVal = true;
                        // Looks for the first start where all len indices in the window belong to
                        // the group and copies those left points. For a six-point ring with group
                        // [2,3,4], lstLast is 0..5,0,1,2, and starts 0 and 1 fail while start 2
                        // gives points 2,3,4.
                        for (int i2 = 0; i2 < nAbSoluteNum + n; i2++)
                        {
                            bVal = true;
                            // Starts stop at n, because a window beginning beyond the ring would
                            // only repeat the wrapped indices.
                            if (i2 == n)
                            {
                                break;
                            }
                            for (int j1 = 0; j1 < nAbSoluteNum; j1++)
                            {
                                int index = lstLast[i2 + j1];
                                if (!lstNoAll_DifDots[i1].Contains(index))
                                {
                                    bVal = false;
                                    break;
                                }
                            }
                            if (bVal)
                            {
                                for (int j1 = 0; j1 < nAbSoluteNum; j1++)
                                {
                                    int index = lstLast[i2 + j1];
                                    DifDots.Append(leftDots.GetItem(index));
                                }
                                if (DifDots.Count > 0)
                                {
                                    lstSameDots.Add(DifDots);
                                }
                                break;
                            }
                        }

                    }
                }
            }
            return lstSameDots;
        }
        /// <summary>
        /// 返回三叉口的左右图斑号集合
        /// </summary>
        /// <param name="dot"></param>
        /// <param name="dicDot"></param>
        /// <returns></returns>
        private List<long> GetThreeFork(Dot dot, Dictionary<long, List<Dots>> dicDot)
        {
            // Returns null only when dicDot is null; otherwise the list may hold zero, one or two
            // ids, and the caller accepts only two.
            if (dicDot == null) return null;
            List<long> lstIDs = new List<long>();
            int nDotCount1 = 0;
            int nCount = 0;
            foreach (var items in dicDot)
            {
                List<Dots> lstAttDots = items.Value;
                if (lstAttDots == null)
                {
                    continue;
                }
                for (int i = 0; i < lstAttDots.Count; i++)
                {
                    Dots dtAtt = lstAttDots[i];
                    if (dtAtt == null)
                    {
                        continue;
                    }
                    nDotCount1 = dtAtt.Count;
                    //图斑的每个点
                    for (int j = 0; j < nDotCount1; j++)
                    {
                        // Exact coordinate match with a parcel vertex; which id comes first, and
                        // so becomes left, follows the dictionary's enumeration order.
                        if ((dot.X == dtAtt.GetItem(j).X) && (dot.Y == dtAtt.GetItem(j).Y))
                        {
                            //分别记录左右图斑号，共记录两个
                            if (!lstIDs.Contains(items.Key))
                            {
                                // Each parcel id is counted once. When an already listed parcel
                                // matches again, the break ends the scan of that ring and moves on
                                // to the next.
                                lstIDs.Add(items.Key);
                            }
                            else
                                break;
                            nCount++;
                            // Returns as soon as a second distinct parcel is found, so a vertex
                            // shared by three or more parcels still reports only the first two.
                            if (nCount == 2)
                            {
                                return lstIDs;
                            }
                        }
                    }
                }
            }
            return lstIDs;
        }
    }
}
