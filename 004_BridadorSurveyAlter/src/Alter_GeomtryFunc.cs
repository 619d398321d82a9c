/*
 * Static geometry and configuration helpers for the alteration steps. IsCrossSomeRegion and
 * IsIntersectZD test line features against another feature class. They use GetGeometryFromSfcls to
 * map geometries to feature IDs and wrap lines into polygons for overlap tests. GetConfig reads
 * the BDC_CONFIG table through OLE DB into a dictionary of description to value. SpliteLineByDot
 * splits lines into segments, and MaintainJzxAtt writes rounded line lengths.
 * GetRegionLyrOrCadaLyrList collects two named feature classes from the current map when they
 * exist. None of the helpers keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data.OleDb;

using MapGIS.PluginEngine;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

using Bridador.DataCheck;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.Code;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 功能性方法
    /// </summary>
    public class Alter_GeomtryFunc
    {
        /// <summary>
        /// 判断是否与其他的宗地相交,目前只用来判断界址线是否与其它界线相交
        /// </summary>
        public static bool IsCrossSomeRegion(SFeatureCls sfclsJX, SFeatureCls sfclsTarget, ref List<long> lstCrossIds)
        {
            if (sfclsJX == null || sfclsTarget == null)
            {
                return false;
            }

            // A null list is replaced, but IDs are appended to an existing list without clearing
            // it, so repeated calls accumulate IDs.
            if (lstCrossIds == null)
                lstCrossIds = new List<long>();
            // This counts overlapping line–target pairs, not distinct targets.
            int iCrossCount = 0; //相交数目，为0时表示没有相交

            //获取当前图层中所要比较的要素，默认情况按界址线来进行
            Dictionary<IGeometry, long> dicJX = Alter_GeomtryFunc.GetGeometryFromSfcls(sfclsJX, false);
            // The line features are read without a state filter. The target gets the
            // FROM_STATEID=0 filter only when it has that field.
            List<IGeometry> geomJX = dicJX.Keys.ToList();
            if ((geomJX == null) || (geomJX.Count == 0))
            {
                return false;
            }
            bool bContainStateID = false;//当前图层是否包含调查状态
            if (sfclsTarget.Fields.GetItem("FROM_STATEID") != null)
            {
                bContainStateID = true;
            }            
            Dictionary<IGeometry, long> geomTarget = Alter_GeomtryFunc.GetGeometryFromSfcls(sfclsTarget,bContainStateID);
            if ((geomTarget == null) || (geomTarget.Count == 0))
            {
                return false;
            }

            foreach (var item in geomJX)
            {
                // Each line becomes a one-line polygon so Overlaps can compare it. A geometry that
                // is neither GeoVarLine nor GeoPolygon is compared as an empty polygon.
                GeoPolygon geoPoly = new GeoPolygon();
                if (item is GeoVarLine)
                {
                    GeoLines geoLines = new GeoLines();
                    geoLines.Append((item as GeoVarLine) as IGeoLine);
                    geoPoly.Append(geoLines);
                }
                else if (item is GeoPolygon)
                {
                    geoPoly = item as GeoPolygon;
                }
                foreach (var it in geomTarget)
                {
                    // When both arguments are the same class, a feature is not compared with
                    // itself. The line's ID is looked up in dicJX by its geometry.
                    if (sfclsJX == sfclsTarget && dicJX[item] == it.Value)
                        continue;
                    if (geoPoly.Overlaps(it.Key) == true)//界址线应该只能与界址线相交进行判断
                    {
                        iCrossCount++;                       
                        lstCrossIds.Add(it.Value);
                    }
                }
            }

            // True needs two or more overlaps; a single overlap is only recorded in lstCrossIds.
            // For example, one line overlapping targets 3 and 7 gives a count of 2 and returns
            // true.
            if (iCrossCount >= 2) //大于等当前宗地才返回，因为与其本身也会相交
                return true;
            return false;
        }

        /// <summary>
        /// 从图层中获取图元与FID的对应关系
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="bContainStateID">属性字段是否包含【调查状态】字段</param>
        /// <returns>key:图元,key:FID</returns>
        public static Dictionary<IGeometry, long> GetGeometryFromSfcls(SFeatureCls sfcls, bool bContainStateID = true)
        {
            // Returns null only for a null class; when nothing matches, it returns an empty
            // dictionary.
            if (sfcls == null)
            {
                return null;
            }

            Dictionary<IGeometry, long> dicGemtryFid = new Dictionary<IGeometry, long>();
            //如果包含【调查状态】字段，则只检查没有删除的宗地图形
            string strFilter = "1=1";
            // With the state field, only records whose FROM_STATEID is 0 are read; "1=1" selects
            // every record.
            if (bContainStateID)
            {
                strFilter = "FROM_STATEID=0";
            }
            QueryDef query = new QueryDef();
            query.Filter = strFilter;
            RecordSet rcd = sfcls.Select(query);
            if ((rcd != null) && (rcd.Count > 0))
            {
                rcd.MoveFirst();
                while (rcd.IsEOF == false)
                {
                    // Geometries are the keys, so Add throws if two records give keys that compare
                    // equal.
                    dicGemtryFid.Add(rcd.Geometry, rcd.CurrentID);
                    rcd.MoveNext();
                }
            }

            return dicGemtryFid;
        }

        /// <summary>
        /// 判断宗地是否相交
        /// </summary>
        /// <param name="sfclsJX"></param>
        /// <param name="sfclsZD"></param>
        /// <returns></returns>
        public static bool IsIntersectZD(SFeatureCls sfclsJX, SFeatureCls sfclsZD)
        {
            if (sfclsJX == null || sfclsZD == null)
            {
                return false;
            }
            long fid = -1;

            //当前图层所选范围
            RecordSet rcdJX = sfclsJX.Select(null);

            //包含的范围
            RecordSet rcdZD = null;
            GeoPolygon polyGon = null;
            int iCount = rcdJX.Count;
            if (rcdJX != null && iCount > 0)
            {
                if (rcdJX.MoveFirst())
                {
                    while (!rcdJX.IsEOF)
                    {
                        //先调查fid
                        fid = rcdJX.CurrentID;
                        IGeometry geo = sfclsJX.GetGeometry(fid);
                        if (geo.Type == GeometryType.GeoLine)
                        {
                            IGeoLine geoLine = geo as IGeoLine;
                            GeoLines arcs = new GeoLines();
                            arcs.Append(geoLine);
                            polyGon = new GeoPolygon();
                            polyGon.Append(arcs);
                        }

                        QueryDef query = new QueryDef();
                        query.CursorType = SetCursorType.Dynamic;
                        // Each line's polygon is used as an Overlap query on sfclsZD. The method
                        // returns true at the first line that finds any record, and false only
                        // when no line finds one.
                        query.SetSpatial(polyGon, SpaQueryMode.Overlap);
                        rcdZD = sfclsZD.Select(query);
                        if (rcdZD != null)
                        {
                            if (rcdZD.Count > 0)
                            {
                                return true;
                            }

                        }
                        rcdJX.MoveNext();
                    }

                }

            }
            return false;
        }



        #region 系统参数属性表-含配置项,增加一个参数之前,要相应的修改GetConfigInfo方法中的代码

        /// <summary>
        /// 获取系统参数属性表信息
        ///  公共参数只能设置一项。
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetConfig(string strXzqCode = "",string strXzqName="")
        {
            // Any failure, including failing to open the connection, is logged, and the method
            // returns what was collected so far, possibly an empty dictionary.
            Dictionary<string, string> dicValue = new Dictionary<string, string>();
            try
            {
                string strConn = AlterCommonOper.GetOfficeConnStr();
                OleDbConnection conn = new OleDbConnection(strConn);
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    DebugTool.yDebugStr(ex.Message);
                    return dicValue;
                }

                OleDbCommand strQuery = new OleDbCommand();
                string strTmp = "";

                //总是需要公共参数。
                if (string.IsNullOrEmpty(strXzqCode) && string.IsNullOrEmpty(strXzqName))
                    strTmp = "select * from BDC_CONFIG where 1=1";
                else
                {
                    // A district code, when given, is used before the district name.
                    if (!string.IsNullOrEmpty(strXzqCode))
                    {
                        // OLE DB parameters are positional, so the value fills the ? and the
                        // @-name is only a label.
                        strTmp = "select * from BDC_CONFIG where 行政区划代码=?";
                        strQuery.Parameters.AddWithValue("@xzqdm", strXzqCode);
                    }
                    else if (!string.IsNullOrEmpty(strXzqName))
                    {
                        strTmp = "select * from BDC_CONFIG where 行政区划名称=?";
                        strQuery.Parameters.AddWithValue("@xzqmc", strXzqName);
                    }
                }

                strQuery.CommandText = strTmp;
                strQuery.Connection = conn;


                OleDbDataReader Record = strQuery.ExecuteReader();
                while (Record.Read())
                {
                    string strKey = "";
                    string strValue = "";
                    if (Record["参数描述"] != null)
                    {
                        // The first pass reads only the survey-unit and drawing-unit rows, limited
                        // to the district when a code or name is given.
                        if (Record["参数描述"].ToString().CompareTo("调查单位") == 0 || Record["参数描述"].ToString().CompareTo("绘图单位") == 0)
                        {
                            if (Record["参数描述"] != null)
                            {
                                strKey = Record["参数描述"].ToString();
                            }

                            if (Record["参数值"] != null)
                            {
                                strValue = Record["参数值"].ToString();
                            }
                            // The first row with a given description wins; later rows with the
                            // same description are dropped.
                            if (!dicValue.ContainsKey(strKey))
                            {
                                dicValue.Add(strKey, strValue);
                            }                         
                        }
                    }

                }
                if (Record != null)
                    Record.Close();

                //设置后处理参数
                strTmp = "select * from BDC_CONFIG where 1=1";
                // The same command object is reused, so its parameter is cleared before the
                // unfiltered query runs.
                strQuery.Parameters.Clear();
                strQuery.CommandText = strTmp;
                // The second pass reads the rows of every district but skips the two unit
                // descriptions. Those two therefore come only from the first pass, and any other
                // description keeps its first occurrence over the whole table.
                OleDbDataReader dr = strQuery.ExecuteReader();
                while (dr.Read())
                {
                    string strKey = "";
                    string strValue = "";
                    if (dr["参数描述"] != null)
                    {

                        if (dr["参数描述"].ToString().CompareTo("调查单位") == 0 || dr["参数描述"].ToString().CompareTo("绘图单位") == 0)
                        {
                        }
                        else
                        {
                            if (dr["参数描述"] != null)
                            {
                                if (dr["参数描述"] != null)
                                {
                                    strKey = dr["参数描述"].ToString();
                                }

                                if (dr["参数值"] != null)
                                {
                                    strValue = dr["参数值"].ToString();
                                }
                                if (!dicValue.ContainsKey(strKey))
                                {
                                    dicValue.Add(strKey, strValue);
                                }
                            }

                        }
                    }

                }
                if (dr != null)
                    dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }

            return dicValue;
        }
        #endregion


        /// <summary>
        /// The filter text goes into QueryDef unchanged, so callers must write the whole condition
        /// themselves.
        /// </summary>
        public static RecordSet GetRecordSetByFilter(SFeatureCls sfcls, string strFilter)
        {
            QueryDef QyDef = new QueryDef();
            QyDef.Filter = strFilter;
            return sfcls.Select(QyDef);
        }

        /// <summary>
        /// 用点打断线没有固定节点的范例
        /// </summary>
        public static bool SpliteLineByDot(MG_LayerInfo lyrNodInfo, SFeatureCls sfclsLine, double dEsp)
        {
            // Only lyrNodInfo is checked. Its TmpSFCls goes to SplitJzx2Segment together with the
            // line IDs and dEsp.
            if (lyrNodInfo == null)
            {
                return false;
            }
            //将界址线打成线段
            RecordSet rcdSource = sfclsLine.Select(new QueryDef());
            rcdSource.MoveFirst();
            // jzxFid[0] holds the count and the IDs follow from index 1, so Count + 1 slots fit
            // every record; three lines give {3, id1, id2, id3}.
            long[] jzxFid = new long[rcdSource.Count + 1];
            jzxFid[0] = 0;

            while (rcdSource.Att != null)
            {
                long lngFID = rcdSource.CurrentID;
                jzxFid[++jzxFid[0]] = lngFID;
                rcdSource.MoveNext();
            }

            // The method returns true whenever lyrNodInfo is present, whatever the split call
            // does.
            AlterCommonOper.SplitJzx2Segment(sfclsLine, lyrNodInfo.TmpSFCls, jzxFid, dEsp);
            DebugTool.yDebugStrTime("界址线打断成线段模式完成。");
            return true;
        }

        /// <summary>
        /// 维护界址线属性
        /// </summary>
        public static void MaintainJzxAtt(SFeatureCls sfclsReg,SFeatureCls sfclsLin)
        {
            if (sfclsReg == null || sfclsLin == null)
            {
                return;
            }
            RecordSet rcdSet = sfclsLin.Select(null);
            if (rcdSet != null && rcdSet.Count > 0)
            {
                rcdSet.MoveFirst();
                while (!rcdSet.IsEOF)
                {
                    // Only GeoVarLine geometries get a length. Any other geometry keeps 0, and its
                    // 界址线长度 value is left as it was.
                    double dLen = 0;
                    GeoVarLine nLine = rcdSet.Geometry as GeoVarLine;
                    if (nLine != null)
                    {
                        dLen = nLine.CalLength();
                    }
                    Record nRcd = rcdSet.Att;
                    if (dLen != 0)
                    {
                        // The length is rounded to two decimals before it is stored as text;
                        // 12.3456 becomes "12.35".
                        nRcd.SetFldFromStr("界址线长度", Math.Round(dLen, 2).ToString());

                    }
                    // Every record is written back, including records whose attributes did not
                    // change.
                    sfclsLin.UpdateAtt(rcdSet.CurrentID, nRcd);
                    rcdSet.MoveNext();
                }
            }
        }

        /// <summary>
        /// 获取当前可否量算的图层对象
        /// </summary>
        /// <returns></returns>
        public static List<SFeatureCls> GetRegionLyrOrCadaLyrList()
        { 
            // The list holds zero, one or two classes in a fixed order, with 地籍子区 first. Each
            // class that is found also gets its AliasName set to the name it was looked up by.
            List<SFeatureCls> list = new List<SFeatureCls>();
            SFeatureCls nSfRegCls = null;
            SFeatureCls sfDJsIncStd = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地籍子区"); //地籍子区
            if (sfDJsIncStd != null)
            {
                sfDJsIncStd.AliasName = "地籍子区";
                list.Add(sfDJsIncStd);
            }
            nSfRegCls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            if (nSfRegCls != null)
            {
                nSfRegCls.AliasName = "行政区";
                list.Add(nSfRegCls);
            }
            return list;
        }
    }
}
