/*
 * Builds the administrative boundary line layer from the district polygon layer and assigns each
 * resulting line a boundary type and status code. The public entry checks both layers, optionally
 * confirms that existing boundaries will be replaced, and runs the private overload on a worker
 * thread behind a modal progress form. The worker copies every polygon ring into a temporary line
 * class, splits the lines with ClipArc, and classifies each line by the district codes on its two
 * sides. It writes those codes in one batch and then replaces the boundary layer's contents. The
 * worker reports success to the UI thread only through the volatile m_bGenOk flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

using DevExpress.XtraEditors;

using Bridador.BaseOper;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    public class XzqjxOper
    {
        /// <summary>
        /// Layer and field names are public fields, so callers can retarget the tool to layers with
        /// other names before calling GenXzqjxByXzq.
        /// </summary>
        public string StrJXLX = "界线类型";
        public string StrJXXZ = "界线性质";

        public string StrXzqdm = "行政区代码";
        public string StrXzqjxMC = "行政区界线";
        public string StrXzqMC = "行政区";

        public class XZQJX_JXLXDMDef
        {
            /// <summary>
            /// 村界
            /// </summary>
            public const string STR_JXLX_VILLAGE = "670500";                                       //村界界线类型代码

            /// <summary>
            /// 镇(街道)界
            /// </summary>
            public const string STR_JXLX_TOWN = "660200";                                       //镇(街道)界界线类型代码

            /// <summary>
            /// 县(市)界
            /// </summary>
            public const string STR_JXLX_COUNTY = "650200";                                       //县(市)界界线类型代码
        }

        public class XZQJX_JXXZDMDef
        {
            /// <summary>
            /// 已定界
            /// </summary>
            public const string STR_JXXZ_YDJ = "600001";                                       //已定界

            /// <summary>
            /// 未定界
            /// </summary>
            public const string STR_JXXZ_WDJ = "600002";                                       //未定界

            /// <summary>
            /// 争议界
            /// </summary>
            public const string STR_JXXZ_ZYJ = "600003";                                       //争议界

            /// <summary>
            /// 自然地理实体界
            /// </summary>
            public const string STR_JXXZ_ZZJ = "600004";                                       //自然地理实体界

            /// <summary>
            /// 其他界
            /// </summary>
            public const string STR_JXXZ_QTJ = "600009";                                       //其他界
        }

        //行政区代码位数
        public int NXzqdmLen = 9;

        //工作线程是否已生成行政区界线
        private volatile bool m_bGenOk;

        /// <summary>
        /// Returns false after showing a message if the name is blank, the layer is missing from
        /// the current map, or any '|'-separated field in strFlds is absent. A null or blank
        /// strFlds means only the layer itself is checked.
        /// </summary>
        private bool CheckMpLyr(ref SFeatureCls sfcls, string strLyrName, string strFlds=null)
        {
            if (string.IsNullOrWhiteSpace(strLyrName))
                return false;

            // Any class already held in the ref argument is closed and disposed before the
            // variable is reassigned.
            if (sfcls != null)
            {
                sfcls.Close();
                sfcls.Dispose();
            }

            sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (sfcls == null)
            {
                XtraMessageBox.Show(string.Format("缺少【{0}】图层！", strLyrName));
                return false;
            }

            if (string.IsNullOrWhiteSpace(strFlds))
                return true;

            string[] vFlds = strFlds.Split(new char[] { '|' });
            foreach (string strFld in vFlds)
            {
                if (sfcls.Fields.IndexOf(strFld) < 0)
                {
                    XtraMessageBox.Show(string.Format("【{0}】缺少必要字段【{1}】！", strLyrName, strFld));
                    return false;
                }
            }

            return true;
        }

        public void GenXzqjxByXzq()
        {
            SFeatureCls sfclsXzq = null;
            // The district layer needs the district-code field, and the boundary layer needs the
            // type and status fields that BatUpdateAtt writes.
            if (!CheckMpLyr(ref sfclsXzq, StrXzqMC, StrXzqdm))
                return;

            SFeatureCls sfclsXzqjx = null;
            string strFlds = this.StrJXLX + "|" + this.StrJXXZ;
            if (!CheckMpLyr(ref sfclsXzqjx, StrXzqjxMC, strFlds))
                return;

            if (sfclsXzqjx.Count > 0)
            {
                // Answering No leaves the existing boundaries untouched; an empty boundary layer
                // skips the prompt.
                if (XtraMessageBox.Show("是否清空原数据，生成" + StrXzqjxMC + "？", "提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }

            // The argument array order (boundary layer first, district layer second) must match
            // how the worker unpacks it.
            Thread thread = new Thread(new ParameterizedThreadStart(this.GenXzqjxByXzq));
            FormProgress fp = new FormProgress(string.Format("正在生成" + StrXzqjxMC + "..."), thread, new object[] { sfclsXzqjx, sfclsXzq });
            System.Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在生成" + StrXzqjxMC + "，请稍后..."));
            // Reset before the dialog so a success from an earlier run is not reported again.
            m_bGenOk = false;
            fp.ShowDialog();
            XtraMessageBox.Show(m_bGenOk ? "生成成功！" : "生成失败！");
        }

        /// <summary>
        /// Pair of codes written to one boundary line: the type code and the status code.
        /// </summary>
        public struct XzqjxInfo
        {
            public string JXLX;
            public string JXXZ;
        }

        /// <summary>
        /// Frees the temporary class and database on every exit path, disposing the class first.
        /// m_bGenOk becomes true only after the boundary layer was cleared and refilled.
        /// </summary>
        private void GenXzqjxByXzq(object obj)
        {
            object[] vObj = obj as object[];
            if (vObj == null || vObj.Length != 2)
                return;

            SFeatureCls sfclsXzqjx = vObj[0] as SFeatureCls;
            SFeatureCls sfclsXzq = vObj[1] as SFeatureCls;
            if (sfclsXzq == null || sfclsXzqjx == null)
                return;

            DataBase dbTemp = DataBase.OpenTempDB();
            if (dbTemp == null)
            {
                DebugTool.yDebugStrTime("创建临时库失败！");
                return;
            }

            // Arcs are built in a temporary class with the boundary layer's type and fields so the boundary
            // layer is untouched until the whole pipeline has run.
            SFeatureCls sfclsArb = new SFeatureCls(dbTemp);
            int nRet = sfclsArb.Create(Guid.NewGuid().ToString(), sfclsXzqjx.GeomType, sfclsXzqjx.DsID, sfclsXzqjx.SrID, sfclsXzqjx.Fields);
            if (nRet < 0)
            {
                DebugTool.yDebugStrTime("创建临时简单要素类失败！");
                sfclsArb.Dispose();
                DataBase.FreeTempDB(dbTemp);
                return;
            }

            //弧端转为线
            DebugTool.yDebugStrTime("开始弧端转为线...");
            // Each ring of each polygon becomes a line. A boundary shared by two districts is
            // therefore appended once for each district.
            if (!ArcToLin(sfclsXzq, sfclsArb))
            {
                DebugTool.yDebugStrTime("提取面图层中各弧段失败!");
                sfclsArb.Dispose();
                DataBase.FreeTempDB(dbTemp);
                return;
            }
            DebugTool.yDebugStrTime("完成弧端转为线...");

            DebugTool.yDebugStrTime("开始自动剪断线...");
            if (!AutoClipArc(sfclsArb))
            {
                DebugTool.yDebugStrTime("自动剪断线失败!");
                sfclsArb.Dispose();
                DataBase.FreeTempDB(dbTemp);
                return;
            }
            DebugTool.yDebugStrTime("完成自动剪断线...");

            DebugTool.yDebugStrTime("开始获取oid和土地权属区界线信息对象字典...");
            // Keys are ids of lines in the temporary class, not in the boundary layer.
            Dictionary<long, XzqjxInfo> dic = GetTdqsqjxInfoDic(sfclsXzq, sfclsArb);
            // An empty map is only logged. The lines are still appended below without the type and
            // status values.
            if (dic.Count <= 0)
            {
                DebugTool.yDebugStrTime("获取oid和土地权属区界线信息对象字典失败!");
            }
            DebugTool.yDebugStrTime("完成获取oid和土地权属区界线信息对象字典...");

            if (dic.Count != 0)
            {
                DebugTool.yDebugStrTime("开始批量更新数据...");
                if (!BatUpdateAtt(sfclsArb, dic))
                {
                    DebugTool.yDebugStrTime("批量更新数据失败!");
                    sfclsArb.Dispose();
                    DataBase.FreeTempDB(dbTemp);
                    return;
                }
                DebugTool.yDebugStrTime("完成批量更新数据...");
            }

            // If no lines were produced, the boundary layer is left as it was and the run reports
            // failure.
            if (sfclsArb.Count > 0)
            {
                if (sfclsXzqjx.Clear())
                {
                    // The layer is cleared first, so an Append that adds nothing would leave it
                    // empty while the run is still reported as successful.
                    sfclsXzqjx.Append(sfclsArb);
                    m_bGenOk = true;
                }
                else
                {
                    DebugTool.yDebugStrTime("清空行政区界线数据失败!");
                }
            }

            sfclsArb.Dispose();
            DataBase.FreeTempDB(dbTemp);
        }

        /// <summary>
        /// Applies the map to the line class through an update buffer limited to the two code
        /// fields. Returns false for empty input or missing fields, and true once the buffer is
        /// flushed.
        /// </summary>
        private bool BatUpdateAtt(SFeatureCls sfclsLine, Dictionary<long, XzqjxInfo> dic)
        {
            if (sfclsLine == null || sfclsLine.Count == 0 || dic == null || dic.Count == 0)
            {
                return false;
            }

            int nIndexJXLX = BaseFldOper.bridadorGetFieldNo(sfclsLine, this.StrJXLX, false);
            int nIndexJXXZ = BaseFldOper.bridadorGetFieldNo(sfclsLine, this.StrJXXZ, false);
            if (nIndexJXLX < 0 || nIndexJXXZ < 0)
            {
                DebugTool.yDebugStr(string.Format("{0}图层属性字段结构不符合规范!", this.StrXzqjxMC));
                return false;
            }

            // The buffer expects field numbers as shorts; the order here fixes the value order
            // used in AddRow.
            short[] vNoFlds = new short[] { (short)nIndexJXLX, (short)nIndexJXXZ };
            UpdateBuffer ub = sfclsLine.BatUpdateAtt(vNoFlds);

            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.WriteQueryFast;
            RecordSet rs = sfclsLine.Select(qd);
            if (rs == null)
            {
                qd.Dispose();
                DebugTool.yDebugStrTime("获取属性记录失败！");
                return false;
            }

            long nOid = 0;
            for (bool bOk = rs.MoveFirst(); bOk && (!rs.IsBOF) && (!rs.IsEOF); bOk = rs.MoveNext())
            {
                nOid = rs.CurrentID;
                // Lines with no entry in the map keep their current values; entries holding empty
                // strings are still written.
                if (!dic.ContainsKey(nOid))
                    continue;

                XzqjxInfo xi = dic[rs.CurrentID];
                object[] vFldVals = new object[] { xi.JXLX, xi.JXXZ };
                ub.AddRow(rs.CurrentID, vFldVals);
            }
            // Rows are only buffered by AddRow; nothing reaches the class until this flush.
            ub.FlushBuff();

            rs.Detach();
            rs.Dispose();
            qd.Dispose();
            ub.Dispose();

            //重新计算涉及字段...
            BaseFldOper.CalFldDefaultVal(sfclsLine, null, false);
            return true;
        }

        /// <summary>
        /// Returns an empty map if the geometry types are wrong, the code field is missing, the
        /// district layer has no records, or there are no lines. It first builds a district id to
        /// code map, with a null code read as "". It then asks a district spatial index which
        /// districts lie on each side of every line.
        /// </summary>
        private Dictionary<long, XzqjxInfo> GetTdqsqjxInfoDic(SFeatureCls sfclsXzq, SFeatureCls sfclsXzqjx)
        {
            Dictionary<long, XzqjxInfo> dic = new Dictionary<long, XzqjxInfo>();

            if (sfclsXzq == null || sfclsXzqjx == null || sfclsXzq.GeomType != GeomType.Region || sfclsXzqjx.GeomType != GeomType.Line)
            {
                return dic;
            }

            int nIndexXzqdm = BaseFldOper.bridadorGetFieldNo(sfclsXzq, StrXzqdm, false);
            if (nIndexXzqdm < 0)
            {
                return dic;
            }

            Dictionary<long, string> dicXzq = new Dictionary<long, string>();

            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.WriteQueryFast;
            RecordSet rs = sfclsXzq.Select(qd);
            if (rs == null || (rs.Count <= 0))
            {
                return dic;
            }

            long nOid = 0;
            Record att = null;
            string strXzqdm = "";
            object objXzqdm = null;
            // The loop runs while the move succeeded
            // and the cursor is inside the record set.
            for (bool bOk = rs.MoveFirst(); bOk && !rs.IsBOF && !rs.IsEOF; bOk = rs.MoveNext())
            {
                strXzqdm = "";
                nOid = rs.CurrentID;
                // Records without a positive id are not added, so lines bordering them fall into
                // the unknown-district case below.
                if (nOid <= 0) continue;

                att = rs.Att;
                objXzqdm = att.get_FldVal(StrXzqdm);
                if (objXzqdm != null)
                {
                    strXzqdm = objXzqdm.ToString();
                }

                dicXzq.Add(nOid, strXzqdm);
            }

            qd.Dispose();
            rs.Dispose();

            List<long> vOids = BaseClsOper.bridadorGetOidsByExp(sfclsXzqjx, null);
            if (vOids == null || vOids.Count == 0)
            {
                DebugTool.yDebugStr("存储自动剪断线的简单要素类数据为空!");
                return dic;
            }

            DebugTool.yDebugStrTime("拓扑重建前数据创建空间索引");
            // The index makes the side lookup for each line a spatial query against the districts
            // rather than a scan of every polygon.
            BaseGisOper.RegIndex regIndexXzq = new BaseGisOper.RegIndex(sfclsXzq);
            DebugTool.yDebugStrTime("结束拓扑重建前数据创建空间索引");

            long nFromOid = 0;
            long nToOid = 0;
            string strFromXzqdm = "";
            string strToXzqdm = "";
            foreach (long nOid1 in vOids)
            {
                nFromOid = 0;
                nToOid = 0;
                // Fills the ids of the districts on the two sides of the line, leaving 0 where no
                // district lies within the 0.0001 tolerance.
                regIndexXzq.GetLinLRReg(sfclsXzqjx, nOid1, ref nFromOid, ref nToOid, 0, 0.0001);
                // A line on the outer edge has a district on one side only. For example, from 17
                // and to 0 gives 17 * 0 == 0, so it is marked as a county boundary with settled
                // status.
                if (nFromOid * nToOid == 0)   //行政区要素外部界线
                {
                    // Here and at 367 and 414 an existing entry is kept; the other branches
                    // overwrite it.
                    if (!dic.ContainsKey(nOid1))
                    {
                        dic[nOid1] = new XzqjxInfo { JXLX = XZQJX_JXLXDMDef.STR_JXLX_COUNTY, JXXZ = XZQJX_JXXZDMDef.STR_JXXZ_YDJ };
                    }
                    continue;
                }
                if (!dicXzq.ContainsKey(nFromOid) || !dicXzq.ContainsKey(nToOid))
                {
                    if (!dic.ContainsKey(nOid1))
                    {
                        dic[nOid1] = new XzqjxInfo { JXLX = "", JXXZ = "" };
                    }
                    continue;
                }

                strFromXzqdm = dicXzq[nFromOid];
                strToXzqdm = dicXzq[nToOid];
                // Both codes must be non-blank and at least NXzqdmLen (9 by default) characters
                // long. Shorter or blank codes fall to the else branch with empty values.
                if (!string.IsNullOrWhiteSpace(strFromXzqdm) && !string.IsNullOrWhiteSpace(strToXzqdm) && strFromXzqdm.Length >= NXzqdmLen && strToXzqdm.Length >= NXzqdmLen)
                {
                    // Reachable only if NXzqdmLen is set below 9; it keeps Substring(0, 9) below
                    // from running past a short code.
                    if (strFromXzqdm.Length < 9 || strToXzqdm.Length < 9)
                    {
                        dic[nOid1] = new XzqjxInfo { JXLX = "", JXXZ = "" };
                        continue;
                    }

                    // The first 9 characters identify the town. For example, 330102001001 and
                    // 330102002003 give 330102001 versus 330102002, so the line is a town
                    // boundary.
                    string strPart1 = strFromXzqdm.Substring(0, 9);
                    string strPart2 = strToXzqdm.Substring(0, 9);
                    //镇（街道）级
                    if (strPart1 != strPart2)
                    {
                        dic[nOid1] = new XzqjxInfo { JXLX = XZQJX_JXLXDMDef.STR_JXLX_TOWN, JXXZ = XZQJX_JXXZDMDef.STR_JXXZ_YDJ };
                        continue;
                    }

                    // The first 12 characters identify the village. For example, 330102001001 and
                    // 330102001002 share the town prefix but differ at 12, so the line is a
                    // village boundary. Identical 12-character prefixes give empty codes.
                    if (strFromXzqdm.Length >= 12 && strToXzqdm.Length >= 12)
                    {
                        strPart1 = strFromXzqdm.Substring(0, 12);
                        strPart2 = strToXzqdm.Substring(0, 12);
                        //村级
                        if (strPart1 != strPart2)
                        {
                            dic[nOid1] = new XzqjxInfo { JXLX = XZQJX_JXLXDMDef.STR_JXLX_VILLAGE, JXXZ = XZQJX_JXXZDMDef.STR_JXXZ_YDJ };
                        }
                        else
                        {
                            dic[nOid1] = new XzqjxInfo { JXLX = "", JXXZ = "" };
                        }
                    }
                    else
                    {
                        // Codes of 9 to 11 characters with the same town prefix cannot tell
                        // villages apart, so the line gets empty codes.
                        dic[nOid1] = new XzqjxInfo { JXLX = "", JXXZ = "" };
                    }
                }
                else
                {
                    if (!dic.ContainsKey(nOid1))
                    {
                        dic[nOid1] = new XzqjxInfo { JXLX = "", JXXZ = "" };
                    }
                }
            }

            return dic;
        }

        //自动剪断线
        private bool AutoClipArc(SFeatureCls sfclsLin, double dEdp = 0.0001)
        {
            if (sfclsLin == null)
            {
                return false;
            }

            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis sa = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            sa.Tolerance = dEdp;
            sa.ShowBar = false;
            ObjectIDs oids11 = null, oids12 = null;
            bool ret = sa.ClipArc(sfclsLin, null, out oids11, out oids12);
            if (ret)
            {
                BaseToolOper.bridadorClsRecalcDefault(sfclsLin, false);
            }
            sa.Dispose();

            return ret;
        }

        //弧段转为线
        private bool ArcToLin(SFeatureCls sfclsReg, SFeatureCls sfclsLin)
        {
            if (sfclsReg == null || sfclsLin == null)
            {
                return false;
            }

            GeomType reggt = GeomType.Unknown;
            GeomType lingt = GeomType.Unknown;
            reggt = sfclsReg.GeomType;
            lingt = sfclsLin.GeomType;
            if (reggt != GeomType.Region || lingt != GeomType.Line)
            {
                return false;
            }

            QueryDef qd = new QueryDef();
            qd.CursorType = (SetCursorType.LockQueryWrite);
            RecordSet rs = sfclsReg.Select(qd);
            if (rs == null || (rs.Count <= 0))
            {
                qd.Dispose();
                return false;
            }

            long nOid = 0;
            IGeometry geom = null;
            // Appends are buffered from here until EndBatch, so EndBatch must run after the loop.
            sfclsLin.BeginBatch(BatchType.FillBuffer);
            for (bool bOk = rs.MoveFirst(); bOk && !rs.IsBOF && !rs.IsEOF; bOk = rs.MoveNext())
            {
                nOid = rs.CurrentID;
                // Records without a positive id contribute no lines.
                if (nOid <= 0)
                    continue;

                geom = rs.Geometry;
                if (geom is GeoPolygon)
                {
                    GeoPolygon gp = geom as GeoPolygon;
                    int nGeoLinesNum = gp.CircleNum;
                    for (int nNo = 0; nNo < nGeoLinesNum; nNo++)
                    {
                        using (GeoLines gls = gp.Get(nNo))
                        {
                            // A ring made of a single line is appended as that line, which is then
                            // disposed. A ring of several lines is appended as one multi-line
                            // feature.
                            if (gls.Count == 1)
                            {
                                IGeoLine lin = gls[0];
                                sfclsLin.Append(lin, null, null);
                                if (lin is IDisposable)
                                {
                                    (lin as IDisposable).Dispose();
                                }
                            }
                            else
                            {
                                sfclsLin.Append(gls, null, null);
                            }
                        }
                    }
                }
                else if (geom is GeoPolygons)
                {
                    // Each polygon of a multipolygon is unpacked ring by ring in the same way as a
                    // single polygon.
                    GeoPolygons gps = geom as GeoPolygons;
                    for (int nPolyNo = 0; nPolyNo < gps.Count; nPolyNo++)
                    {
                        GeoPolygon gp = gps[nPolyNo];
                        int nGeoLinesNum = gp.CircleNum;
                        for (int nNo = 0; nNo < nGeoLinesNum; nNo++)
                        {
                            using (GeoLines gls = gp.Get(nNo))
                            {
                                if (gls.Count == 1)
                                {
                                    IGeoLine lin = gls[0];
                                    sfclsLin.Append(lin, null, null);
                                    if (lin is IDisposable)
                                    {
                                        (lin as IDisposable).Dispose();
                                    }
                                }
                                else
                                {
                                    sfclsLin.Append(gls, null, null);
                                }
                            }
                        }
                    }
                }
            }
            sfclsLin.EndBatch();

            qd.Dispose();
            rs.Detach();
            rs.Dispose();

            return true;
        }
    }
}
