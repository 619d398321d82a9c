/*
 * Numbers every polygon in the permanent basic-farmland layer within the protection block that
 * contains its label point. WriteJbnttbAttBhOper checks the map and layers, asks for the block
 * layer, band height and affixes, then runs WriteJbnttbAttBh on a thread handed to a progress
 * dialog. The worker slices the farmland extent into horizontal bands, counts features per block
 * and band, and turns those counts into running totals. Within each block, features are then
 * ranked top band first and left to right inside a band, and the rank is written to the 保护图斑编号
 * field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Bridador.GisOper;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.Survey;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.Desktop.UI.Controls;
using MapGIS.PluginEngine;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public class WriteBHTBBHOper
    {
        /// <summary>
        /// Returns 0 when there is no map, a layer is missing or empty, or the dialog is cancelled,
        /// and 1 once the progress dialog has closed.
        /// </summary>
        public int WriteJbnttbAttBhOper()
        {
            SFeatureCls jbnttbSFeatureCls = null;
            SFeatureCls nyzyhdbhSFeatureCls = null;

            //取得当前地图
            Map map = BaseGlobalOper.bridadorGetCurMap(null);
            if (null == map)
            {
                return 0;
            }

            jbnttbSFeatureCls = BaseMapOper.bridadorMapGetsfcls(map, "永久基本农田图斑", true);
            if (null == jbnttbSFeatureCls || (jbnttbSFeatureCls.Count <= 0))
            {
                DebugTool.yDebugStr(string.Format("当前工程中没有'{0}'图层,请添加该层后再试!", "永久基本农田图斑"));
                return 0;
            }

            FormWriteBHTBBH op = new FormWriteBHTBBH();
            if (DialogResult.OK != op.ShowDialog())
            {
                return 0;
            }

            string nyPkLayerName = op.StrBHPKLayerName;
            nyzyhdbhSFeatureCls = BaseMapOper.bridadorMapGetsfcls(map, nyPkLayerName, true);
            if (null == nyzyhdbhSFeatureCls || (nyzyhdbhSFeatureCls.Count <= 0))
            {
                DebugTool.yDebugStr(string.Format("当前工程中没有'{0}'图层,请添加该层后再试!", nyPkLayerName));
                return 0;
            }

            // The worker unpacks this list by position and requires exactly five items, with a
            // double at index 2, so this order must not change.
            List<object> objParam = new List<object>();
            objParam.Add(jbnttbSFeatureCls);
            objParam.Add(nyzyhdbhSFeatureCls);
            objParam.Add(op.D_Y);
            objParam.Add(op.StrPrefix);
            objParam.Add(op.StrPostfix);

            Thread genBHthread = new Thread(new ParameterizedThreadStart(WriteJbnttbAttBh));

            FormProgress bhFrm = new FormProgress("生成保护图斑编号", genBHthread, objParam);
            // ShowDialog blocks here, so the completion message appears only after the progress
            // dialog closes.
            bhFrm.ShowDialog();
            DevExpress.XtraEditors.XtraMessageBox.Show("生成保护图斑编号完成!");
            return 1;
        }

        private void WriteJbnttbAttBh(object objParam)
        {
            if (null == objParam) return;
            List<object> listParam = objParam as List<object>;
            if (null == listParam || listParam.Count != 5) return;
            SFeatureCls jbCls = listParam[0] as SFeatureCls;
            SFeatureCls bhpkCls = listParam[1] as SFeatureCls;
            double y0 = (double)listParam[2]; //保护图斑分析单元网格高度
            string strPrefix = (string)listParam[3]; //前缀
            string strPostfix = (string)listParam[4]; //后缀

            int ny = 0, npk = 0;
            int i = 0;
            int n = 0;
            int m = 0;
            int phdbhfldno = -1;
            int bhpkbhfldno = -1;
            int[] index = null;
            List<SIndex_Dot> points = new List<SIndex_Dot>();
            int[] indexs = null;
            MapGIS.GeoObjects.Geometry.Rect rectOfElemt = null;
            MapGIS.GeoObjects.Geometry.Dot lbPt;
            string strNo;
            RecordSet rs;
            RecordSet rsbh;
            Record jbatt;
            Record bhatt;
            string strBHPK;
            string strYWTString;
            long nID;
            IGeometry feaSHP;
            long index_no = 0;
            GeoPolygon shpPolygon = null;
            GeoPolygons shpPolygons = null;
            //名称序列  和 对应索引 生成 Dic
            List<string> listBHPKName = new List<string>();
            Dictionary<string, int> dicBHpkName = new Dictionary<string, int>();
            QueryDef queryDefi = new QueryDef();
            // The same update-cursor query is reused for both selections.
            queryDefi.CursorType = SetCursorType.UpdateCursor;

            if (null == jbCls || null == bhpkCls) return;

            phdbhfldno = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(jbCls, "保护图斑编号", false);
            if (phdbhfldno < 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("属性结构中不包含基本农田图斑编号字段");
                return;
            }

            bhpkbhfldno = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(bhpkCls, "保护片块编号", false);
            if (bhpkbhfldno < 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("属性结构中不包含保护片块编号字段");
                return;
            }
            rs = jbCls.Select(queryDefi);
            rsbh = bhpkCls.Select(queryDefi);

            n = rs.Count;
            m = rsbh.Count;
            if (n <= 0 || m <= 0)
            {
                return;
            }
            Environment.SetEnvironmentVariable("ThreadStatus", "获取保护片块编号...");

            // Each distinct block code gets the next slot number in first-seen order; the slot
            // selects a block's row range in the count arrays and its code in listBHPKName.
            rsbh.MoveFirst();
            while (!rsbh.IsEOF && !rsbh.IsBOF)
            {
                bhatt = rsbh.Att;
                if (null == bhatt)
                {
                    rsbh.MoveNext();
                    continue;
                }
                //获取保护片块编号
                strBHPK = bhatt.GetFldToStr(bhpkbhfldno);
                if (string.IsNullOrWhiteSpace(strBHPK))
                {
                    rsbh.MoveNext();
                    continue;
                }
                //添加到list和字典中
                if (dicBHpkName.ContainsKey(strBHPK))
                {
                    rsbh.MoveNext();
                    continue;
                }
                dicBHpkName.Add(strBHPK, npk);
                listBHPKName.Add(strBHPK);
                npk++;
                rsbh.MoveNext();
            }
            // Band heights below 1 are raised to 1.
            if (y0 < 1) y0 = 1;
            rectOfElemt = jbCls.Range;
            // With YMin 0, YMax 1000 and y0 100 this gives ny = 11, so a point at YMax still falls
            // in a valid band.
            ny = (int)((rectOfElemt.YMax - rectOfElemt.YMin) / y0 + 1);
            if (ny <= 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("空间范围获取行列失败!");
                return;
            }
            // This caps the band count near 1000; a span of 250000 with y0 1 gives ny 250001, so
            // y0 becomes 250 and ny 1001.
            if (ny > 1000)
            {
                y0 = (int)(rectOfElemt.YMax - rectOfElemt.YMin) / 1000;
                ny = (int)((rectOfElemt.YMax - rectOfElemt.YMin) / y0 + 1);
            }
            // Both arrays hold ny cells per block slot, laid out block-major; index first counts
            // features per cell, and indexs tracks how many of them have been numbered so far.
            index = new int[npk * ny];
            indexs = new int[npk * ny];
            Environment.SetEnvironmentVariable("ThreadStatus", "计算保护图斑网格位置...");

            RegIndex indexClass = new RegIndex(bhpkCls);
            RegIndex indexClass2 = new RegIndex(jbCls);
            rs.MoveFirst();
            while (!rs.IsEOF && !rs.IsBOF)
            {
                nID = rs.CurrentID;
                jbatt = rs.Att;
                feaSHP = rs.Geometry;
                if (nID <= 0 || null == jbatt || null == feaSHP)
                {
                    rs.MoveNext();
                    continue;
                }
                // For a multipart geometry only its first polygon is used to place the label
                // point.
                if (feaSHP is MapGIS.GeoObjects.Geometry.GeoPolygon)
                {
                    shpPolygon = feaSHP as GeoPolygon;
                }
                else if (feaSHP is MapGIS.GeoObjects.Geometry.GeoPolygons)
                {
                    shpPolygons = feaSHP as GeoPolygons;
                    shpPolygon = shpPolygons[0];
                }
                
                if(null == shpPolygon)
                {
                    rs.MoveNext();
                    continue;
                }
                lbPt = shpPolygon.CaculateLabel();
                // SeekReg returns the ID of the block containing the label point; a value of 0 or
                // less means no block was found and the feature is skipped.
                index_no = indexClass.SeekReg(lbPt);
                if (index_no <= 0)
                {
                    //查找失败则继续
                    rs.MoveNext();
                    continue;
                }
                bhatt = bhpkCls.GetAtt(index_no);
                if (null == bhatt)
                {
                    //查找失败则继续
                    rs.MoveNext();
                    continue;
                }
                strBHPK = bhatt.GetFldToStr(bhpkbhfldno);
                int nIndex = 0;
                if (!dicBHpkName.TryGetValue(strBHPK, out nIndex))
                {
                    rs.MoveNext();
                    continue;
                }
                SIndex_Dot d = new SIndex_Dot();
                d.index = nIndex;
                d.No = nID;
                d.x = lbPt.X;
                // Bands count down from the top: with YMax 1000 and y0 100, a label at Y 750 lands
                // in band 2.
                int ny2 = (int)((rectOfElemt.YMax - lbPt.Y) / y0);
                d.ny = ny2;
                points.Add(d);
                index[nIndex * ny + ny2]++;
                rs.MoveNext();
            }

            // Turns each block's per-band counts into running totals; counts 3, 2, 4 become 3, 5,
            // 9, so a cell holds how many features lie in that band or above.
            if (ny > 1)
            {
                for (int j = 0; j < npk; ++j)
                {
                    for (int k = 1; k < ny; ++k)
                    {
                        index[j * ny + k] = index[j * ny + k] + index[j * ny + k - 1];
                    }
                }
            }
            Environment.SetEnvironmentVariable("ThreadStatus", "更新保护图斑编号...");

            // OrderBy is stable, so points with equal X keep their scan order.
            points = points.OrderBy(d => d.x).ToList(); ;
            foreach (SIndex_Dot dot in points)
            {
                jbatt = jbCls.GetAtt(dot.No);

                // The rank is the position within the cell plus the running total of the band
                // above; the third point in band 2 with totals 3, 5, 9 gets 3 + 5 = 8.
                i = dot.index * ny + dot.ny;
                indexs[i]++;

                if (dot.ny == 0)
                {
                    i = indexs[i];
                }
                else
                {
                    i = indexs[i] + index[i - 1];
                }
                strYWTString = "";
                // Ranks are zero-padded to four digits, so 8 becomes 0008; ranks above 9999 simply
                // grow longer.
                strYWTString = i.ToString().PadLeft(4, '0');
                strYWTString = listBHPKName[dot.index] + strYWTString;
                //首字母为数字 有 H 无
                if (!char.IsDigit(strYWTString[0]))
                {
                    strNo = string.Format("{0}{1}", strYWTString, strPostfix);
                }
                else
                {
                    strNo = string.Format("{0}{1}{2}", strPrefix, strYWTString, strPostfix);
                }

                jbatt.SetFldFromStr(phdbhfldno, strNo);
                // Each feature's attribute record is rewritten one at a time as it is numbered.
                jbCls.UpdateAtt(dot.No, jbatt);
            }
        }
    }
}
