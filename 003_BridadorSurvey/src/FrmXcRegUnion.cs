/*
 * Runs a dialog that merges polygons from a second "gap" class into neighbouring polygons of a
 * source class. The user picks both classes and an output path, and btnUnion_Click overlays them
 * into a new polygon class. For each result polygon with a positive GIS_FID_Class2 it calls Get to
 * fetch nearby polygons with a positive GIS_FID_Class1. GetSameDot and DeleSamePnt then find the
 * vertex runs the two share, and the GetLeftRightDot overloads supply the edges whose corner angle
 * is measured at both ends of each run. Merges are applied only after the whole scan: each
 * qualifying polygon goes to the neighbour whose smallest corner exceeds 30 degrees by the most.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

// MapGIS
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoDataBase;
using MapGIS.UI.Controls;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// The form keeps no data between clicks beyond the text of the three path editors, so every
    /// union run reopens each class from those paths.
    /// </summary>
    public class FrmXcRegUnion : XtraForm
    {
        private DevExpress.XtraEditors.SimpleButton btnUnion;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        /// <summary>
        /// Holds the output class path chosen in btnResult_ButtonClick; btnUnion_Click passes its
        /// Text straight to Create.
        /// </summary>
        private DevExpress.XtraEditors.ButtonEdit btnResult;
        /// <summary>
        /// Holds the gap class path; the user may also type into it, and btnUnion_Click only learns
        /// of a bad path when Open fails.
        /// </summary>
        private DevExpress.XtraEditors.ButtonEdit btnXcReg;
        /// <summary>
        /// Holds the source class path; the spatial reference of this class is later copied to the
        /// result.
        /// </summary>
        private DevExpress.XtraEditors.ButtonEdit btnSrcReg;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private System.ComponentModel.IContainer components = null;

        public FrmXcRegUnion()
        {
            InitializeComponent();
        }

        private void FrmXcRegUnion_Load(object sender, EventArgs e)
        {

        }

        private void btnSrcReg_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // The dialog is restricted to simple feature classes and single selection; on cancel
            // the editor keeps its previous text.
            GDBOpenFileDialog openfile = new GDBOpenFileDialog();
            openfile.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            openfile.Title = "请选择要合并的地类图斑";
            openfile.Multiselect = false;
            if (openfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.btnSrcReg.Text = openfile.FileName;
            }
        }

        private void btnXcReg_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            GDBOpenFileDialog openfile = new GDBOpenFileDialog();
            openfile.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            openfile.Title = "请选择要合并的缝隙区";
            openfile.Multiselect = false;
            if (openfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.btnXcReg.Text = openfile.FileName;
            }
        }

        private void btnResult_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Only the chosen path is recorded here; the class itself is not created until the
            // union button is pressed.
            GDBSaveFileDialog savefile = new GDBSaveFileDialog();
            savefile.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            savefile.Title = "保存合并后的地类图斑";
            if (savefile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.btnResult.Text = savefile.FileName;
            }
        }

        private void btnUnion_Click(object sender, EventArgs e)
        {
            // 创建结果图层
            SFeatureCls sfclsResult = new SFeatureCls();
            // The result class is created before either input is opened, so a Create result of
            // zero or less ends the run with nothing to close.
            if (sfclsResult.Create(this.btnResult.Text, GeomType.Reg) <= 0)
            {
                return;
            }

            SFeatureCls sfclsSrc = new SFeatureCls();
            SFeatureCls sfclsXC = new SFeatureCls();

            //打开源图层和狭缝区图层
            if (!sfclsSrc.Open(this.btnSrcReg.Text))
            {
                return;
            }

            if (!sfclsXC.Open(this.btnXcReg.Text))
            {
                // The source class is already open at this point, so it is closed before leaving.
                sfclsSrc.Close();
                return;
            }

            // Spatial reference IDs belong to a particular database, so the source reference is
            // looked up in the source database and matched by name in the result database.
            SRefData srsSrc = sfclsSrc.GDataBase.SpatialRefMng.Get(sfclsSrc.SrID);
            sfclsResult.SrID = sfclsResult.GDataBase.SpatialRefMng.GetID(srsSrc.SRSName);

            // These overlay options are passed unchanged to SP_OverLay, which writes the combined
            // polygons into sfclsResult.
            SPOverlayOption overlayOption = new SPOverlayOption();
            overlayOption.OverlayType = OverlayType.enumOverlayLine;
            overlayOption.AttOptType = OverlayAttOptType.enumOverlayAttOptType_1;
            overlayOption.InfoOptType = OverlayInfoOptType.enumOverlayInfoType_0;

            SpatialAnalysis spAnaly = new SpatialAnalysis();
            spAnaly.ShowBar = false;
            // Overlay runs without a progress bar and uses the same tolerance as the topology
            // merge further down.
            spAnaly.Tolerance = 0.0001;

            // 进行叠加
            spAnaly.SP_OverLay(sfclsSrc, sfclsXC, sfclsResult, overlayOption);

            // A new GUID suffix makes the temporary line class name differ on every run, so it
            // cannot clash with a class left behind by an earlier run.
            string strTempFullName = sfclsResult.ClsName + "_" + Guid.NewGuid().ToString();
            SFeatureCls sfclsTemp = new SFeatureCls(sfclsResult.GDataBase);
            // The line class shares the result's database, dataset and spatial reference, so the
            // corner lines it receives overlay the result polygons directly.
            sfclsTemp.Create(strTempFullName, GeomType.Lin, sfclsResult.DsID, sfclsResult.SrID, null);
            BaseFldOper.bridadorAppendFld(sfclsTemp, "角度", MapGIS.GeoObjects.Att.FieldType.FldStr, 1, 50, 2);

            QueryDef pQuery = new QueryDef();
            pQuery.CursorType = SetCursorType.SetCursorType_ReadOnly;
            // Only result polygons with a positive GIS_FID_Class2 are examined as candidates for
            // merging; the read-only cursor is enough because no edits happen during this scan.
            pQuery.Filter = " GIS_FID_Class2 >0 ";
            RecordSet recordSet = sfclsResult.Select(pQuery);
            if (recordSet != null)
            {
                long curID = 0;
                GeoPolygon geoPolygon = null;
                // One Record bound to the temporary class's fields is reused for every appended
                // line; only its angle field changes between appends.
                Record Valuerecord = new Record();
                Valuerecord.Fields = sfclsTemp.Fields;
                // dic maps a neighbour ID to the smallest corner angle seen with the current
                // polygon and is cleared per polygon; dicRes persists across the scan and maps
                // each chosen neighbour ID to the polygon IDs it will absorb.
                Dictionary<long, double> dic = new Dictionary<long, double>();
                Dictionary<long, List<long>> dicRes = new Dictionary<long, List<long>>();
                for (bool bSel = recordSet.MoveFirst(); bSel && !recordSet.IsBOF && !recordSet.IsEOF; bSel = recordSet.MoveNext())
                {
                    // Clearing first means a polygon that is not a GeoPolygon leaves dic empty, so
                    // curMin stays 0 and nothing is merged for it.
                    dic.Clear();
                    curID = recordSet.CurrentID;
                    IGeometry geo = recordSet.Geometry;
                    if (geo is MapGIS.GeoObjects.Geometry.GeoPolygon)//GeoPolygon
                    {
                        // Get returns, per neighbour ID, the neighbour's rings as 2D point lists.
                        Dictionary<long, List<Dots>> dicLine = Get(geo, sfclsResult, " GIS_FID_Class1 >0  ");
                        geoPolygon = geo as GeoPolygon;
                        Dots3D[] arr3D = geoPolygon.Dots;

                        foreach (KeyValuePair<long, List<Dots>> item in dicLine)
                        {
                            // Each entry of listSame is one run of consecutive neighbour vertices
                            // that also appear in the current polygon; an empty list simply skips
                            // the loop below.
                            List<Dots> listSame = GetSameDot(item.Value, arr3D);//重复点
                            if (listSame == null)
                            {
                                continue;
                            }
                            for (int i = 0; i < listSame.Count; i++)//构造角度
                            {
                                // A run can contain a ring's closing vertex, which repeats its
                                // first, so duplicates are removed before taking the run's first
                                // and last points.
                                Dots dotsDele = DeleSamePnt(listSame[i]);//压盖点，去除重复点
                                int len = dotsDele.Count;
                                // At least two distinct points are needed for the run to have
                                // separate start and end corners.
                                if (len <= 1)
                                {
                                    continue;
                                }
                                Dot dotLeft = null, dotRight = null;
                                // Gets the neighbour vertex next to the run's first point that is
                                // not itself in the run; the overload leaves dotLeft null when
                                // none qualifies.
                                GetLeftRightDot(item.Value, dotsDele, dotsDele.GetItem(0), ref dotLeft);//寻找压盖基准图形相同点相邻的点
                                // Gets the current polygon's vertex next to the same point, found
                                // ring by ring in the polygon's own coordinates.
                                GetLeftRightDot(arr3D, dotsDele, dotsDele.GetItem(0), ref dotRight);

                                if (dotLeft == null || dotRight == null)
                                {
                                    continue;
                                }

                                // The corner is stored as a three-point line: neighbour edge
                                // point, shared run end, current polygon edge point.
                                Dots dotDele = new Dots();
                                dotDele.Append(dotLeft);
                                dotDele.Append(dotsDele.GetItem(0));
                                dotDele.Append(dotRight);
                                GeoVarLine geoVarLine = new GeoVarLine(dotDele);

                                // CalcAngle is treated as a direction in degrees from the shared
                                // point towards the other point, as the 360 wrap below shows.
                                double angle_left = XcRegSplitUnitOper.CalcAngle(dotsDele.GetItem(0), dotLeft);
                                double angle_right = XcRegSplitUnitOper.CalcAngle(dotsDele.GetItem(0), dotRight);

                                // Folds the difference into 0 to 180. With left 300 and right 30,
                                // the difference is -270, which wraps to 90 and stays 90; with
                                // left 30 and right 300, the difference is 270, which folds to 360
                                // - 270 = 90.
                                double angle_res = angle_right - angle_left;
                                if (angle_res < 0)
                                {
                                    angle_res = 360 + angle_res;
                                }

                                double angle_1 = angle_res > 180 ? 360 - angle_res : angle_res;
                                // The angle is written into the string field and the line appended
                                // to the temporary class, one line per measured corner.
                                Valuerecord.SetFldFromStr("角度", angle_1.ToString());
                                sfclsTemp.Append(geoVarLine, Valuerecord, null);

                                // The helper assigns its ref output only when a candidate
                                // survives, so both must be reset or the values from the start
                                // corner would carry over.
                                dotLeft = null;
                                dotRight = null;
                                GetLeftRightDot(item.Value, dotsDele, dotsDele.GetItem(len - 1), ref dotLeft);
                                GetLeftRightDot(arr3D, dotsDele, dotsDele.GetItem(len - 1), ref dotRight);

                                if (dotLeft == null || dotRight == null)
                                {
                                    // If the end corner cannot be measured, the start corner line
                                    // stays in the temporary class, but this run adds nothing to
                                    // dic.
                                    continue;
                                }

                                Dots dotDele2 = new Dots();
                                dotDele2.Append(dotLeft);
                                dotDele2.Append(dotsDele.GetItem(len - 1));
                                dotDele2.Append(dotRight);
                                geoVarLine = new GeoVarLine(dotDele2);

                                angle_left = XcRegSplitUnitOper.CalcAngle(dotsDele.GetItem(len - 1), dotLeft);
                                angle_right = XcRegSplitUnitOper.CalcAngle(dotsDele.GetItem(len - 1), dotRight);

                                angle_res = angle_right - angle_left;
                                if (angle_res < 0)
                                {
                                    angle_res = 360 + angle_res;
                                }

                                double angle_2 = angle_res > 180 ? 360 - angle_res : angle_res;
                                Valuerecord.SetFldFromStr("角度", angle_2.ToString());
                                sfclsTemp.Append(geoVarLine, Valuerecord, null);

                                // A run is rated by its sharper end; for each neighbour, dic keeps
                                // the minimum over all of its runs. For example, corners of 40 and
                                // 75 rate the run at 40.
                                double vecAngle_min = angle_1 > angle_2 ? angle_2 : angle_1;
                                if (dic.ContainsKey(item.Key))
                                {
                                    if (dic[item.Key] > vecAngle_min)
                                    {
                                        dic[item.Key] = vecAngle_min;
                                    }
                                }
                                else
                                {
                                    dic.Add(item.Key, vecAngle_min);
                                }
                            }
                        }
                    }
                    // Chooses among neighbours whose rating exceeds 30 the one with the largest
                    // rating; ties keep the first one found. For example, {5:25, 7:45, 9:60} gives
                    // 9, and {5:25} gives no choice. A neighbour ID of 0 is never chosen.
                    long curMin = 0;
                    double vecAngle = 0.0;
                    foreach (KeyValuePair<long, double> item in dic)
                    {
                        if (item.Value > 30)
                        {
                            if (item.Value > vecAngle)
                            {
                                curMin = item.Key;
                                vecAngle = item.Value;
                            }
                        }
                    }
                    if (curMin > 0)
                    {
                        // Contains keeps a polygon from being listed twice under one neighbour;
                        // each polygon is assigned to at most one neighbour because it gets a
                        // single curMin.
                        if (dicRes.ContainsKey(curMin))
                        {
                            List<long> listID = dicRes[curMin];
                            if (listID != null)
                            {
                                if (!listID.Contains(curID))
                                {
                                    listID.Add(curID);
                                    dicRes[curMin] = listID;
                                }
                            }
                        }
                        else
                        {
                            List<long> listNew = new List<long>();
                            listNew.Add(curID);
                            dicRes.Add(curMin, listNew);
                        }
                    }
                }
                // Merges are applied only after the scan completes, so no polygon is edited while
                // the read-only cursor is still walking the class.
                if (dicRes.Count > 0)
                {
                    SPTopologyEditor sPTopologyEditor = new SPTopologyEditor(sfclsResult);
                    sPTopologyEditor.Tolerance = 0.0001;
                    ObjectID oBjectID = new ObjectID();
                    ObjectIDs oBjectIDs = new ObjectIDs();
                    ObjectIDs oBjectIDs_1 = null;
                    // For each neighbour, the ID list starts with the neighbour itself, followed
                    // by every polygon assigned to it, and the whole set is merged in one call.
                    foreach (KeyValuePair<long, List<long>> item in dicRes)
                    {
                        // oBjectIDs and oBjectID are reused across neighbours, so the list is
                        // emptied before each group.
                        oBjectIDs.RemoveAll();
                        oBjectID.Int64Val = item.Key;
                        oBjectIDs.Append(oBjectID);
                        List<long> oList = item.Value;
                        if (oList != null)
                        {
                            for (int i = 0; i < oList.Count; i++)
                            {
                                oBjectID.Int64Val = oList[i];
                                oBjectIDs.Append(oBjectID);
                            }
                        }
                        sPTopologyEditor.Merge(oBjectIDs, ref oBjectIDs_1);
                    }
                }
            }
            // Cleanup runs whether or not the selection returned records; the temporary line class
            // is closed and remains in the database.
            overlayOption.Dispose();
            spAnaly.Dispose();
            sfclsSrc.Close();
            sfclsXC.Close();
            sfclsResult.Close();
            sfclsTemp.Close();

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 获取输入点的左右两点
        /// </summary>
        /// <param name="dots"></param>
        /// <param name="dotsSame"></param>
        /// <param name="dot"></param>
        /// <param name="dotOut"></param>
        private bool GetLeftRightDot(Dots dots, Dots dotsSame, Dot dot, ref Dot dotOut)
        {
            // Searches one ring for the vertex beside dot that lies outside the shared run.
            // Vertices are compared on exact X and Y only, and fewer than four points fail. For
            // ring A,B,C,D,A with dot = A, the forward scan finds B and the backward scan from the
            // closing A finds D.
            if (dots == null || dotsSame == null || dot == null)
            {
                return false;
            }

            Dot dotLeft = null;
            Dot dotRight = null;
            int len = dots.Count;
            if (len < 4)
                return false;
            Dot pTmep = null;
            // Forward pass: after the first occurrence of dot, take the next vertex whose
            // coordinates differ; repeated copies of dot are skipped.
            for (int i = 0; i < len; i++)
            {
                pTmep = dots.GetItem(i);
                if (pTmep.X == dot.X && pTmep.Y == dot.Y)
                {
                    for (int j = i + 1; j < len; j++)
                    {
                        Dot tempDot = dots.GetItem(j);
                        if (tempDot.X == dot.X && tempDot.Y == dot.Y)
                        {
                            continue;
                        }
                        else
                        {
                            dotRight = tempDot;
                            break;
                        }
                    }
                }
                if (dotRight != null)
                {
                    break;
                }
            }
            // Backward pass from the end: for a closed ring's start vertex this reaches the
            // closing copy, so the preceding vertex is found instead of nothing.
            for (int i = len - 1; i >= 0; i--)
            {
                // 找到左点必须在接边范围内的图形坐标
                // 可能存在多个相同的点，所以需找不相同的点
                pTmep = dots.GetItem(i);
                if (pTmep.X == dot.X && pTmep.Y == dot.Y)
                {
                    for (int j = i - 1; j >= 0; j--)
                    {
                        Dot tempDot = dots.GetItem(j);
                        if (tempDot.X == dot.X && tempDot.Y == dot.Y)
                        {
                            continue;
                        }
                        else
                        {
                            dotLeft = tempDot;
                            break;
                        }
                    }
                }
                if (dotLeft != null)
                {
                    break;
                }
            }

            // Both sides must exist in this ring before filtering, otherwise the method fails and
            // leaves dotOut unchanged.
            if (dotLeft == null || dotRight == null)
            {
                return false;
            }

            // Any candidate that is itself a vertex of the shared run is discarded, so only the
            // edge leaving the run remains.
            int len1 = dotsSame.Count;
            for (int i = 0; i < len1; i++)
            {
                Dot dotsDele = dotsSame.GetItem(i);
                if (dotLeft != null)
                {
                    if (dotLeft.X == dotsDele.X && dotLeft.Y == dotsDele.Y)
                    {
                        dotLeft = null;
                    }
                }
                if (dotRight != null)
                {
                    if (dotRight.X == dotsDele.X && dotRight.Y == dotsDele.Y)
                    {
                        dotRight = null;
                    }
                }
            }
            // If both sides survive, the right one wins because it is assigned last; if neither
            // survives, the method still returns true with dotOut untouched, which callers detect
            // by checking for null.
            if (dotLeft != null)
                dotOut = dotLeft;
            if (dotRight != null)
                dotOut = dotRight;
            return true;
        }

        /// <summary>
        /// Same search as the Dots version, but over each ring of a polygon's 3D rings. Rings that
        /// are null or have fewer than four points are skipped, and the search stops at the first
        /// ring where both sides are found. The result is copied into a new 2D Dot, and Z is
        /// ignored in every comparison.
        /// </summary>
        private bool GetLeftRightDot(Dots3D[] arrDots3D, Dots dotsSame, Dot dot, ref Dot dotOut)
        {
            if (arrDots3D == null || dotsSame == null || dot == null)
            {
                return false;
            }
            int len3D = arrDots3D.Length;
            if (len3D <= 0)
                return false;
            Dot3D dotLeft = null;
            Dot3D dotRight = null;
            for (int n = 0; n < len3D; n++)
            {
                Dots3D arrDots = arrDots3D[n];
                if (arrDots == null)
                {
                    continue;
                }
                // Resetting per ring means one side found in an earlier ring is never combined
                // with the other side from a later ring.
                dotLeft = null;
                dotRight = null;
                //按大多边形查找
                int len = arrDots.Count;
                if (len < 4)
                {
                    continue;
                }
                Dot3D pTmep = null;
                for (int i = 0; i < len; i++)
                {
                    pTmep = arrDots.GetItem(i);
                    if (pTmep.X == dot.X && pTmep.Y == dot.Y)
                    {
                        for (int j = i + 1; j < len; j++)
                        {
                            Dot3D tempDot = arrDots.GetItem(j);
                            if (tempDot.X == dot.X && tempDot.Y == dot.Y)
                            {
                                continue;
                            }
                            else
                            {
                                dotRight = tempDot;
                                break;
                            }
                        }
                    }
                    if (dotRight != null)
                    {
                        break;
                    }
                }
                for (int i = len - 1; i >= 0; i--)
                {
                    // 找到左点必须在接边范围内的图形坐标
                    // 可能存在多个相同的点，所以需找不相同的点
                    pTmep = arrDots.GetItem(i);
                    if (pTmep.X == dot.X && pTmep.Y == dot.Y)
                    {
                        for (int j = i - 1; j >= 0; j--)
                        {
                            Dot3D tempDot = arrDots.GetItem(j);
                            if (tempDot.X == dot.X && tempDot.Y == dot.Y)
                            {
                                continue;
                            }
                            else
                            {
                                dotLeft = tempDot;
                                break;
                            }
                        }
                    }
                    if (dotLeft != null)
                    {
                        break;
                    }
                }

                if (dotLeft != null && dotRight != null)
                {
                    break;
                }
            }

            if (dotLeft == null || dotRight == null)
            {
                return false;
            }

            // Filtering against the run happens only after a single ring has supplied both
            // candidates.
            int len1 = dotsSame.Count;
            for (int i = 0; i < len1; i++)
            {
                Dot dotsDele = dotsSame.GetItem(i);
                if (dotLeft != null)
                {
                    if (dotLeft.X == dotsDele.X && dotLeft.Y == dotsDele.Y)
                    {
                        dotLeft = null;
                    }
                }
                if (dotRight != null)
                {
                    if (dotRight.X == dotsDele.X && dotRight.Y == dotsDele.Y)
                    {
                        dotRight = null;
                    }
                }
            }
            if (dotLeft != null)
                dotOut = new Dot(dotLeft.X, dotLeft.Y);
            if (dotRight != null)
                dotOut = new Dot(dotRight.X, dotRight.Y);
            return true;
        }

        /// <summary>
        /// Same ring-by-ring search as the Dots3D[] version, applied to the 2D ring lists that Get
        /// builds for a neighbour; a null ring is skipped rather than failing the call.
        /// </summary>
        private bool GetLeftRightDot(List<Dots> arrDots, Dots dotsSame, Dot dot, ref Dot dotOut)
        {
            if (arrDots == null || dotsSame == null || dot == null)
            {
                return false;
            }
            int len3D = arrDots.Count;
            if (len3D <= 0)
                return false;
            Dot dotLeft = null;
            Dot dotRight = null;
            for (int n = 0; n < len3D; n++)
            {
                Dots arrDotsTemp = arrDots[n];
                if (arrDotsTemp == null)
                {
                    continue;
                }
                dotLeft = null;
                dotRight = null;
                //按大多边形查找
                int len = arrDotsTemp.Count;
                if (len < 4)
                {
                    continue;
                }
                Dot pTmep = null;
                for (int i = 0; i < len; i++)
                {
                    pTmep = arrDotsTemp.GetItem(i);
                    if (pTmep.X == dot.X && pTmep.Y == dot.Y)
                    {
                        for (int j = i + 1; j < len; j++)
                        {
                            Dot tempDot = arrDotsTemp.GetItem(j);
                            if (tempDot.X == dot.X && tempDot.Y == dot.Y)
                            {
                                continue;
                            }
                            else
                            {
                                dotRight = tempDot;
                                break;
                            }
                        }
                    }
                    if (dotRight != null)
                    {
                        break;
                    }
                }
                for (int i = len - 1; i >= 0; i--)
                {
                    // 找到左点必须在接边范围内的图形坐标
                    // 可能存在多个相同的点，所以需找不相同的点
                    pTmep = arrDotsTemp.GetItem(i);
                    if (pTmep.X == dot.X && pTmep.Y == dot.Y)
                    {
                        for (int j = i - 1; j >= 0; j--)
                        {
                            Dot tempDot = arrDotsTemp.GetItem(j);
                            if (tempDot.X == dot.X && tempDot.Y == dot.Y)
                            {
                                continue;
                            }
                            else
                            {
                                dotLeft = tempDot;
                                break;
                            }
                        }
                    }
                    if (dotLeft != null)
                    {
                        break;
                    }
                }

                if (dotLeft != null && dotRight != null)
                {
                    break;
                }
            }

            if (dotLeft == null || dotRight == null)
            {
                return false;
            }

            int len1 = dotsSame.Count;
            for (int i = 0; i < len1; i++)
            {
                Dot dotTemp = dotsSame.GetItem(i);
                if (dotLeft != null)
                {
                    if (dotLeft.X == dotTemp.X && dotLeft.Y == dotTemp.Y)
                    {
                        dotLeft = null;
                    }
                }
                if (dotRight != null)
                {
                    if (dotRight.X == dotTemp.X && dotRight.Y == dotTemp.Y)
                    {
                        dotRight = null;
                    }
                }
            }
            if (dotLeft != null)
                dotOut = new Dot(dotLeft.X, dotLeft.Y);
            if (dotRight != null)
                dotOut = new Dot(dotRight.X, dotRight.Y);
            return true;
        }

        /// <summary>
        /// 获取图形线集合
        /// </summary>
        /// <param name="geo">检查图形</param>
        /// <param name="sfclsSrc">链接数据</param>
        /// <param name="strFilter">筛选条件</param>
        /// <returns></returns>
        private Dictionary<long, List<Dots>> Get(IGeometry geo, SFeatureCls sfclsSrc, string strFilter)
        {
            // Selects the records of sfclsSrc that match strFilter and relate to geo under
            // SpaQueryMode_IN. It returns a dictionary keyed by record ID, or null when an
            // argument or the selection is null.
            if (sfclsSrc == null || geo == null)
            {
                return null;
            }
            Dictionary<long, List<Dots>> dicResult = new Dictionary<long, List<Dots>>();
            QueryDef pQuery = new QueryDef();
            pQuery.Filter = strFilter;
            pQuery.CursorType = SetCursorType.SetCursorType_ReadOnly;
            pQuery.SetSpatial(geo, SpaQueryMode.SpaQueryMode_IN);
            RecordSet recordSet = sfclsSrc.Select(pQuery);
            if (recordSet == null)
                return null;
            long curID = 0;
            GeoPolygons geoPolygons = null;
            GeoPolygon geoPolygon = null;
            for (bool bSel = recordSet.MoveFirst(); bSel && !recordSet.IsBOF && !recordSet.IsEOF; bSel = recordSet.MoveNext())
            {
                geoPolygons = null;
                geoPolygon = null;
                curID = recordSet.CurrentID;
                IGeometry geoTemp = recordSet.Geometry;
                // A single polygon contributes each of its rings converted to 2D.
                if (geoTemp is MapGIS.GeoObjects.Geometry.GeoPolygon)//GeoPolygon
                {
                    geoPolygon = geoTemp as GeoPolygon;
                    Dots3D[] arr3D = geoPolygon.Dots;
                    List<Dots> oList = new List<Dots>();
                    for (int i = 0; i < arr3D.Length; i++)
                    {
                        Dots dots = null;
                        BaseGeometryOper.Convert3DTo2D(arr3D[i], ref dots);
                        oList.Add(dots);
                    }
                    dicResult.Add(curID, oList);
                }
                else if (geoTemp is MapGIS.GeoObjects.Geometry.GeoPolygons)//GeoPolygons
                {
                    // For a multi-part polygon, the rings of all parts are flattened into one list
                    // under the same ID, so callers cannot tell which part a ring came from.
                    geoPolygons = geoTemp as GeoPolygons;
                    List<Dots> oList = new List<Dots>();
                    for (int k = 0; k < geoPolygons.Count; k++)
                    {
                        geoPolygon = geoPolygons[k];
                        Dots3D[] arr3D = geoPolygon.Dots;
                        for (int i = 0; i < arr3D.Length; i++)
                        {
                            Dots dots = null;
                            BaseGeometryOper.Convert3DTo2D(arr3D[i], ref dots);
                            oList.Add(dots);
                        }
                    }

                    dicResult.Add(curID, oList);
                }
                else
                {
                    // Records of any other geometry type are left out of the dictionary.
                    continue;
                }
            }
            recordSet.Dispose();
            return dicResult;
        }

        /// <summary>
        /// 删除点列表中重复数据
        /// </summary>
        /// <param name="dots"></param>
        /// <returns></returns>
        private Dots DeleSamePnt(Dots dots)
        {
            // Keeps the first occurrence of each X,Y pair in the original order. For example,
            // A,B,A,C becomes A,B,C. Null input returns null, and each point is compared with
            // every kept point.
            if (dots == null)
                return null;
            Dots oResultDots = new Dots();
            int count = dots.Count;
            bool bVlaue = false;
            Dot dotTemp = null;
            int oCunt = 0;
            Dot dotTemp1 = null;
            for (int i = 0; i < count; i++)
            {
                bVlaue = false;
                dotTemp = dots.GetItem(i);

                oCunt = oResultDots.Count;
                for (int j = 0; j < oCunt; j++)
                {
                    dotTemp1 = oResultDots.GetItem(j);
                    if (dotTemp.X == dotTemp1.X && dotTemp.Y == dotTemp1.Y)
                    {
                        bVlaue = true;
                        break;
                    }
                }

                if (!bVlaue)
                {
                    oResultDots.Append(dotTemp);
                }
            }
            return oResultDots;
        }

        /// <summary>
        /// 获取点列表中与面重复点列表
        /// </summary>
        /// <param name="lstDotL">输入</param>
        /// <param name="arrDots">面</param>
        /// <returns></returns>
        private List<Dots> GetSameDot(List<Dots> lstDotL, Dots3D[] arrDots)
        {
            // For every pair of a neighbour ring and a current polygon ring, it finds maximal runs
            // of consecutive neighbour indices whose points also occur anywhere in the polygon
            // ring, using exact X and Y. Each run's points are returned as one Dots. The result is
            // null only for null input and is otherwise possibly empty.
            if (lstDotL == null || arrDots == null)
                return null;
            List<Dots> lstDotR = new List<Dots>();
            for (int n = 0; n < lstDotL.Count; n++)
            {
                Dots dotsL = lstDotL[n];
                int dotsL_Len = dotsL.Count;
                for (int i = 0; i < arrDots.Length; i++)
                {
                    Dots3D dotsR = arrDots[i];
                    int dotsR_Len = dotsR.Count;
                    // lstSame_LId ends up holding every index of the neighbour ring; llstSame_RId
                    // collects the finished runs, and lstTemp_Len collects the run in progress.
                    List<int> lstSame_LId = new List<int>();
                    List<List<int>> llstSame_RId = new List<List<int>>();
                    List<int> lstTemp_Len = new List<int>();
                    bool bValue = false;
                    bool bDouble = false;
                    for (int j = 0; j < dotsL_Len; j++)
                    {
                        Dot dotL = dotsL.GetItem(j);
                        lstSame_LId.Add(j);
                        bValue = false;
                        for (int m = 0; m < dotsR_Len; m++)
                        {
                            Dot3D dotR = dotsR.GetItem(m);
                            if (dotL.X == dotR.X && dotL.Y == dotR.Y)
                            {
                                bValue = true;
                                break;
                            }
                        }
                        // A run is closed when a non-shared vertex follows it, or when it reaches
                        // the last index after starting earlier. A run that starts at the last
                        // index is never closed and is dropped.
                        if (bValue && !bDouble)
                        {
                            bDouble = true;
                            lstTemp_Len.Add(j);
                        }
                        else if (bValue && bDouble)
                        {
                            lstTemp_Len.Add(j);
                            if (j == dotsL_Len - 1)
                            {
                                bDouble = false;
                                // Copies the run into a new list because lstTemp_Len is cleared
                                // and reused for the next run.
                                List<int> lstTemp1_result = new List<int>();
                                for (int j1 = 0; j1 < lstTemp_Len.Count; j1++)
                                {
                                    lstTemp1_result.Add(lstTemp_Len[j1]);
                                }
                                llstSame_RId.Add(lstTemp1_result);
                                lstTemp_Len.Clear();
                            }
                        }
                        else if (!bValue && bDouble)
                        {
                            bDouble = false;
                            List<int> lstTemp1_result = new List<int>();
                            for (int j1 = 0; j1 < lstTemp_Len.Count; j1++)
                            {
                                lstTemp1_result.Add(lstTemp_Len[j1]);
                            }
                            llstSame_RId.Add(lstTemp1_result);
                            lstTemp_Len.Clear();
                        }
                    }

                    int nCount = llstSame_RId.Count;
                    if (nCount <= 0)
                    {
                        continue;
                    }
                    for (int s = 0; s < nCount; s++)
                    {
                        int nCount2 = llstSame_RId[s].Count;
                        // The index list is 0..len-1 followed by 0..runLength-1, so windows near
                        // the end can continue past the last index back to the start.
                        List<int> oIdList = new List<int>();
                        for (int k = 0; k < lstSame_LId.Count; k++)
                        {
                            oIdList.Add(lstSame_LId[k]);
                        }
                        for (int j1 = 0; j1 < nCount2; j1++)
                        {
                            oIdList.Add(j1);
                        }
                        Dots dots = new Dots();
                        bool bTrue111 = true;
                        // Slides a window of the run's length and takes the first window whose
                        // indices all belong to the run. For len 6 and run [2,3,4], windows at 0
                        // and 1 fail and the window at 2 yields points 2, 3 and 4.
                        for (int d = 0; d < nCount2 + dotsL_Len; d++)
                        {
                            bTrue111 = true;
                            if (d == dotsL_Len)
                            {
                                break;
                            }
                            for (int c = 0; c < nCount2; c++)
                            {
                                int id = oIdList[d + c];
                                if (!llstSame_RId[s].Contains(id))
                                {
                                    bTrue111 = false;
                                    break;
                                }
                            }
                            if (bTrue111)
                            {
                                for (int c = 0; c < nCount2; c++)
                                {
                                    int id = oIdList[d + c];
                                    dots.Append(dotsL.GetItem(id));
                                }
                                if (dots.Count > 0)
                                {
                                    lstDotR.Add(dots);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            return lstDotR;
        }

        /// <summary>
        /// Releases designer components before the base form disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout: it wires the three path editors to their dialog handlers, the
        /// union and cancel buttons to btnUnion_Click and btnClose_Click, and the Load event to an
        /// empty handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnUnion = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.btnResult = new DevExpress.XtraEditors.ButtonEdit();
            this.btnXcReg = new DevExpress.XtraEditors.ButtonEdit();
            this.btnSrcReg = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.btnResult.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnXcReg.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSrcReg.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnUnion
            // 
            this.btnUnion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUnion.Location = new System.Drawing.Point(330, 385);
            this.btnUnion.Name = "btnUnion";
            this.btnUnion.Size = new System.Drawing.Size(75, 23);
            this.btnUnion.TabIndex = 11;
            this.btnUnion.Text = "合并";
            this.btnUnion.Click += new System.EventHandler(this.btnUnion_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(411, 385);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "取消";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnResult
            // 
            this.btnResult.Location = new System.Drawing.Point(104, 93);
            this.btnResult.Name = "btnResult";
            this.btnResult.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnResult.Size = new System.Drawing.Size(379, 21);
            this.btnResult.TabIndex = 21;
            this.btnResult.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnResult_ButtonClick);
            // 
            // btnXcReg
            // 
            this.btnXcReg.Location = new System.Drawing.Point(104, 51);
            this.btnXcReg.Name = "btnXcReg";
            this.btnXcReg.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnXcReg.Size = new System.Drawing.Size(379, 21);
            this.btnXcReg.TabIndex = 20;
            this.btnXcReg.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnXcReg_ButtonClick);
            // 
            // btnSrcReg
            // 
            this.btnSrcReg.Location = new System.Drawing.Point(104, 14);
            this.btnSrcReg.Name = "btnSrcReg";
            this.btnSrcReg.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnSrcReg.Size = new System.Drawing.Size(380, 21);
            this.btnSrcReg.TabIndex = 19;
            this.btnSrcReg.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnSrcReg_ButtonClick);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(13, 96);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(60, 14);
            this.labelControl3.TabIndex = 18;
            this.labelControl3.Text = "保存数据：";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(15, 54);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(72, 14);
            this.labelControl2.TabIndex = 17;
            this.labelControl2.Text = "狭缝区数据：";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(14, 17);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 16;
            this.labelControl1.Text = "源区数据：";
            // 
            // FrmXcRegUnion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 420);
            this.Controls.Add(this.btnResult);
            this.Controls.Add(this.btnXcReg);
            this.Controls.Add(this.btnSrcReg);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnUnion);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmXcRegUnion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "狭缝区合并";
            this.Load += new System.EventHandler(this.FrmXcRegUnion_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnResult.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnXcReg.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSrcReg.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
