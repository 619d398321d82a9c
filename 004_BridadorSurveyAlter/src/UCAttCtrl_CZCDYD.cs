/*
 * Extends the base attribute editor so that choosing a value in the "城镇村等用地类型" field fills "城镇村代码"
 * and "城镇村名称" for the focused feature. The constructor finds the "行政区" and "城镇村等用地" layers in the
 * current map and hooks the grid's CellValueChanging event. When that field changes, the handler
 * reads the feature's polygon from the second layer, spatially selects polygons from the first,
 * and collects their region codes. It then cuts the codes to a length set by the type, requires
 * one distinct prefix, pads it to a full code and looks up the matching name.
 */
using Bridador.BaseGisOper;
using Bridador.BaseSurveyAlter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using MapGIS.GISControl;
using DevExpress.XtraGrid.Views.Base;
using System.Data;

namespace Bridador.SurveyAlter
{
    class UCAttCtrl_CZCDYD : EntityProUserCtrl
    {
        /// <summary>
        /// Both layers are looked up once, at construction. If either one is null, the handler does
        /// nothing.
        /// </summary>
        MapGIS.GeoDataBase.SFeatureCls m_SfclsXZQ = null;

        MapGIS.GeoDataBase.SFeatureCls m_SfclsCZCDYD = null;
        public UCAttCtrl_CZCDYD(List<LyrParm> parList, bool bJumptoRcd = true, bool bEditable = true, List<long> listOid = null, bool bMod = false, List<string> listMod = null)
            : base(parList, bJumptoRcd, bEditable, listOid, bMod, listMod)
        {
            // CellValueChanging fires during editing, before the value is committed, so the
            // handler reads the new value from e.Value rather than from the row.
            entityProGridView.CellValueChanging += new CellValueChangedEventHandler(entityProGridView_CellValueChanging);

            MapGIS.GeoMap.Map pMidMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null);
            m_SfclsXZQ = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(pMidMap, "行政区", true);
            m_SfclsCZCDYD = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(pMidMap, "城镇村等用地", true);
            // Only a missing region layer raises a warning. A missing target layer is tolerated
            // silently and simply disables code generation.
            if (m_SfclsXZQ == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺少行政区图层", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void entityProGridView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (this.entityTree.FocusedNode == null)
            {
                return;
            }

            DataRow pShowRow = entityProGridView.GetFocusedDataRow();
            if (pShowRow == null)
            {
                return;
            }
            string strConfigName = pShowRow["属性字段名"].ToString();
            if (!strConfigName.Equals("城镇村等用地类型"))
            {
                return;
            }
            object objValue = e.Value;
            if (objValue == null)
            {
                return;
            }

            string strConfigValue = objValue.ToString();
            // Only the first three characters are used as the type code, so "201abc" is treated as
            // "201". Values shorter than three characters are ignored.
            if (string.IsNullOrEmpty(strConfigValue) || strConfigValue.Length < 3)
            {
                return;
            }
            strConfigValue = strConfigValue.Substring(0, 3);

            // The Tag of the focused tree node holds the feature ID in the target layer. Negative
            // IDs are skipped.
            long FID = (long)this.entityTree.FocusedNode.Tag;

            if (FID < 0)
            {
                return;
            }

            if (m_SfclsCZCDYD == null || m_SfclsXZQ == null)
            {
                return;
            }

            MapGIS.GeoObjects.Geometry.GeoPolygon curPloy = m_SfclsCZCDYD.GetGeometry(FID) as MapGIS.GeoObjects.Geometry.GeoPolygon;

            if (curPloy == null)
            {
                return;
            }

            //获取所有交叉的行政区代码

            List<string> listCodes = new List<string>();
            MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();

            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.SelectPath;
            // The spatial query returns candidates. Only those that also overlap or contain the
            // parcel below are counted.
            queryDef.SetSpatial(curPloy, MapGIS.GeoDataBase.SpaQueryMode.Intersect);
            MapGIS.GeoDataBase.RecordSet pRecordSet = this.m_SfclsXZQ.Select(queryDef);
            if (pRecordSet != null && pRecordSet.Count > 0)
            {
                //移动到第一个要素
                pRecordSet.MoveFirst();

                // A candidate is counted only if it is a polygon with a non-blank region code.
                // Duplicate codes are kept here and removed after truncation below.
                while (!pRecordSet.IsEOF)
                {
                    if (pRecordSet.Geometry is MapGIS.GeoObjects.Geometry.GeoPolygon)
                    {
                        MapGIS.GeoObjects.Geometry.GeoPolygon shpply = pRecordSet.Geometry as MapGIS.GeoObjects.Geometry.GeoPolygon;

                        //是否相交
                        if (curPloy.Overlaps(shpply) || curPloy.Within(shpply))
                        {
                            string strCode = pRecordSet.Att.GetFldToStr("行政区代码");
                            if (!string.IsNullOrWhiteSpace(strCode))
                            {
                                listCodes.Add(strCode);
                            }
                        }
                    }
                    pRecordSet.MoveNext();
                }
            }

            // If no region code was collected, the handler returns silently without showing the
            // "not found" tip.
            if (listCodes.Count > 0)
            {

                string strCZCDCode = "";
                string strTip = "";
                //根据相交的所有行政区code计算CZCDCOD
                List<string> listCode1 = null;
                // Each branch keeps codes at least 6, 9 or 12 characters long, takes that prefix,
                // and pads it with zeros to 19 characters. For 202, the codes 110101001001 and
                // 110101001002 both give the prefix 110101001, which is one distinct value, so the
                // code becomes that prefix plus ten zeros. Two different prefixes produce the
                // "spans several" tip, and no code long enough produces the "not found" tip.
                switch (strConfigValue)
                {
                    case "201"://县
                        listCode1 = listCodes.Where(g => g.Length >= 6).Select(g => g.Substring(0, 6)).Distinct().ToList();
                        if (listCode1.Count == 1)
                        {
                            strCZCDCode = listCode1[0] + "0000000000000";
                        }
                        else if (listCode1.Count > 1)
                        {
                            strTip = "当前城镇村横跨多个县，无法生成城镇村代码！";
                        }
                        else
                        {
                            strTip = "当前城镇村未找到所属行政区代码！";
                        }
                        break;
                    case "202"://镇
                        listCode1 = listCodes.Where(g => g.Length >= 9).Select(g => g.Substring(0, 9)).Distinct().ToList();
                        if (listCode1.Count == 1)
                        {
                            strCZCDCode = listCode1[0] + "0000000000";
                        }
                        else if (listCode1.Count > 1)
                        {
                            strTip = "当前城镇村横跨多个镇，无法生成城镇村代码！";
                        }
                        else
                        {
                            strTip = "当前城镇村未找到所属行政区代码！";
                        }
                        break;
                    case "203":
                    case "204":
                    case "205":
                        listCode1 = listCodes.Where(g => g.Length >= 12).Select(g => g.Substring(0, 12)).Distinct().ToList();
                        if (listCode1.Count == 1)
                        {
                            strCZCDCode = listCode1[0] + "0000000";
                        }
                        else if (listCode1.Count > 1)
                        {
                            strTip = "当前城镇村横跨多个村，无法生成城镇村代码！";
                        }
                        else
                        {
                            strTip = "当前城镇村未找到所属行政区代码！";
                        }
                        break;
                    default:
                        break;
                }

                // When no code was produced, the tip is shown and both attributes are left
                // unchanged.
                if (string.IsNullOrWhiteSpace(strCZCDCode))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(strTip);
                }
                else
                {
                    //修改属性值
                    this.SetCurAtt("城镇村代码", strCZCDCode);

                    // The code is written first. The name is then looked up from that generated
                    // code through the frame's region tool, not read from the selected region
                    // records.
                    string strCZCDName = ((Bridador.BaseOneMap.BaseRegionTool)Bridador.BaseDC.BridadorFrame.RegionTool).GetNameByCode(strCZCDCode, null);
                    this.SetCurAtt("城镇村名称", strCZCDName);
                }
            }
        }
    }
}
