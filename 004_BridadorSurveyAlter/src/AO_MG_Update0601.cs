/*
 * Finds polygons in the 地类图斑 layer whose 地类编码 is '0601' and whose 城镇村属性码 matches a configurable
 * pattern. It keeps those that touch a construction-land neighbour with the same 座落单位代码 and a
 * non-blank 城镇村属性码, and copies them into the layer's temporary class. When auto-update is on, it
 * removes the letter A from the copies' 城镇村属性码 in a batch. Otherwise it opens an attribute form on
 * the temporary class. The topology must be built over the whole class range before neighbours are
 * queried, and CurIDS is set before the copy.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Geo = MapGIS.GeoObjects;
using GeoGeometry = MapGIS.GeoObjects.Geometry;

using GD = MapGIS.GeoDataBase;
using GA = MapGIS.GeoObjects.Att;

using MG = MapGIS;


using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.GisOper;

using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.SurveyAlter
{
    public class AO_MG_Update0601 : MG_AlterOper
    {

        /// <summary>
        /// Returns true only after the copy succeeds and either the batch update succeeds or the
        /// dialog returns OK; each failure path writes its reason to strErrorContent.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            // This is the default snapping tolerance for the topology editor, and it is also the
            // value used when a parsed tolerance is zero or negative.
            double tolerance = 0.0001;
            if (mg_contextObj == null)
            {
                 strErrorContent = "无法更新,获取上下文对象失败";
                return false;
            }
            MG_LayerInfo lyrInfo = mg_contextObj.GetLayerInfo("地类图斑");
            if (lyrInfo == null || lyrInfo.TmpSFCls == null)
            {
                strErrorContent = "无法获取地类图斑临时数据信息";
                return false;
            }

            // This is the default match pattern; a non-blank 原始城镇村属性码 entry in dicPar replaces it.
            string cldm0 = "20XA";
            string tmp;
            if (dicPar != null && dicPar.TryGetValue("原始城镇村属性码", out tmp))
            {
                if (!string.IsNullOrWhiteSpace(tmp))
                {
                    cldm0 = tmp;
                }
            }

            string sTmp;
            if (dicPar != null && dicPar.TryGetValue("容差", out sTmp))
            {
                if (sTmp != null)
                {
                    // A positive parsed value is kept as the tolerance, while zero or a negative
                    // value falls back to the default, e.g. "0.001" stays 0.001 but "-1" becomes
                    // 0.0001.
                    if (double.TryParse(sTmp, out tolerance))
                    {
                        if (tolerance <= 0)
                        {
                            tolerance = 0.0001;
                        }
                    }
                }
            }

            // Upper-casing first means both x and X become the LIKE wildcard, e.g. "20xA" becomes
            // "20%A", which matches "20A" or "2012A" because % also matches an empty run.
            cldm0 = cldm0.ToUpper().Replace("X", "%");
         
            //先把要更新的图形提取到临时数据中
            string filter = string.Format("{0}='0601' and {1} like '{2}'", "地类编码", "城镇村属性码", cldm0);
            // Candidates are read from the current class, not the temporary one.
            List<long> oids = BaseClsOper.bridadorGetOidsByExp(lyrInfo.CurSFCls, filter);
            if (oids == null || oids.Count == 0)
            {
                // The message turns % back into X so the user sees the pattern in its entered
                // form, upper-cased.
                strErrorContent =string.Format("不存在{0}为0601且{1}为{2}的图元", "地类编码", "城镇村属性码", cldm0.Replace("%","X"));
                return false;
            }

            //创建拓扑编辑对象 
            SPTopologyEditor topo = new SPTopologyEditor(lyrInfo.CurSFCls);
            topo.Tolerance = tolerance;
            SPTopologyEditor spEditor1 = topo;
            MapGIS.GeoObjects.Geometry.Rect totalRange = null;
            // The stored range is used if present; otherwise CalRange recomputes it, and a range
            // that is still null stops the operation.
            if (lyrInfo.CurSFCls.Range != null || lyrInfo.CurSFCls.CalRange())
            {
                totalRange = lyrInfo.CurSFCls.Range;
            }

            if (totalRange == null)
            {
                strErrorContent = "获取地类图斑的矩形范围失败,无法统计相邻图元";
                DebugTool.yDebugStr("取属性相同图元的总矩形范围失败,无法统计相邻!");
                return false;
            }

            // Building the topology over the full class range lets the neighbour lookup below work
            // for any candidate; a result below 1 means failure.
            int iRt = spEditor1.ConstructTopo(totalRange);
            if (iRt < 1)
            {
                strErrorContent = "拓扑编辑初始化失败,无法统计相邻图元";
                DebugTool.yDebugStr("检查失败:拓扑编辑初始化失败!图层可能存在拓扑错误,请检查并尝试修复这些拓扑错误后再执行检查!");
                return false;
            }

            List<long> oidsToCopy = new List<long>();
            int allOidsCount = oids.Count;
            for (int i = 0; i < allOidsCount; i++)
            {
                GeoGeometry.ObjectIDs pIDchapeArray = null;

                long curOid = oids[i];

                // A candidate without an attribute record keeps an empty unit code, so it only
                // matches neighbours whose code is also missing or empty.
                string _strSsdw = "";
                GA.Record curAtt = lyrInfo.CurSFCls.GetAtt(curOid);
                if (curAtt != null)
                {
                    _strSsdw = curAtt.GetFldToStr("座落单位代码");
                    if (_strSsdw == null)
                    {
                        _strSsdw = "";
                    }
                }

                //判断当前图元是否与工作范围内的相接边 并且属性符合要求说明可以更新 则加入到待更新集合中
                int iRt1 = spEditor1.GetRegIDs(curOid, ref pIDchapeArray);
                // Candidates with no adjacent ids returned are skipped and never copied.
                if (iRt1 < 1 || pIDchapeArray == null || pIDchapeArray.Count == 0)
                {
                    continue;
                }

                bool bCanDeal = false;

                GD.RecordSet idRec2 = new GD.RecordSet(lyrInfo.CurSFCls);
                idRec2.AddSet(pIDchapeArray);
                for (idRec2.MoveFirst(); !(idRec2.IsEOF || idRec2.IsBOF); idRec2.MoveNext())
                {
                    GA.Record curFrontAtt = idRec2.Att;
                    // The returned set can contain the candidate itself, which must not count as
                    // its own neighbour.
                    if (idRec2.CurrentID == curOid)
                    {
                        continue;
                    }

                    DebugTool.yDebugStr(idRec2.CurrentID.ToString());

                    string _curFront_ssdw = curFrontAtt.GetFldToStr("座落单位代码");
                    if (_curFront_ssdw == null)
                    {
                        _curFront_ssdw = "";
                    }

                    string curFront_dlbm = curFrontAtt.GetFldToStr("地类编码");
                    string curFront_cldxzm = curFrontAtt.GetFldToStr("城镇村属性码");

                    // All three conditions must hold for the same neighbour; the first one that
                    // matches is enough to accept the candidate.
                    if ((_strSsdw == _curFront_ssdw) && BaseDLBMOper.JudgeIsJSYD(curFront_dlbm) && !string.IsNullOrWhiteSpace(curFront_cldxzm))
                    {
                        //前置图元是建设用地 且其城镇村属性码不为空 则可以更新
                        bCanDeal = true;
                        break;
                    }
                }

                if (bCanDeal)
                {
                    oidsToCopy.Add(curOid);
                }

                // The id array and record set are released on each pass, so they do not pile up
                // across candidates.
                pIDchapeArray.Dispose();
                idRec2.Detach();
                idRec2.Dispose();
            }

            // The topology is only needed for the neighbour search, so it is closed before any
            // data is copied.
            topo.Close();
            topo.Dispose();
            if (oidsToCopy == null || oidsToCopy.Count == 0)
            {
                strErrorContent = "没有需要更新的地类编码为0601的图元";
                return false;
            }

            // The accepted ids are stored on the shared layer info before copying.
            lyrInfo.CurIDS = oidsToCopy;

            //将要修改的数据copy到修改层中
            if (!BaseClsOper.bridadorClsCopy(lyrInfo.TmpSFCls, lyrInfo.CurSFCls, oidsToCopy, true, true))
            {
                strErrorContent = "提取需要更新的图元失败";
                return false;
            }


            #region 如果自动更新 则去掉城镇村属性码中的A

            if (GApp.bIsAutoUpdate)
            {
                // The UpdateAttribute cursor with an empty filter selects every record in the
                // temporary class.
                GD.QueryDef lyrQueryDef = new GD.QueryDef()
                {
                    CursorType = GD.SetCursorType.UpdateAttribute,
                    Filter = ""
                };
                GD.RecordSet lyrRecset = lyrInfo.TmpSFCls.Select(lyrQueryDef);
                if (lyrRecset == null || lyrRecset.Count == 0)
                {
                    strErrorContent = "提取需要更新的图元失败";

                    if(lyrRecset != null)
                    {
                        lyrRecset.Detach();
                        lyrRecset.Dispose();
                    }
                    lyrQueryDef.Dispose();
                    return false;
                }

                // The NoSave batch groups all the UpdateAtt calls, and the EndBatch result decides
                // success.
                lyrInfo.TmpSFCls.BeginBatch(GD.BatchType.NoSave);
                lyrRecset.MoveFirst();
                while(!lyrRecset.IsEOF && !lyrRecset.IsBOF)
                {
                    GA.Record curCBAtt = lyrRecset.Att;
                    string curCldm = curCBAtt.GetFldToStr("城镇村属性码");
                    // The A test ignores case, and MoveNext must run before continue or the loop
                    // would never advance.
                    if (string.IsNullOrWhiteSpace(curCldm) || !curCldm.ToUpper().Contains("A"))
                    {
                        lyrRecset.MoveNext();
                        continue;
                    }

                    // Both cases are removed, e.g. "201A" becomes "201" and "20aA" becomes "20".
                    curCldm = curCldm.Replace("a", "");
                    curCldm = curCldm.Replace("A", "");
                    curCBAtt.SetFldFromStr("城镇村属性码", curCldm);
                    lyrInfo.TmpSFCls.UpdateAtt(lyrRecset.CurrentID, curCBAtt);
                    lyrRecset.MoveNext();
                }

                bool bRt = lyrInfo.TmpSFCls.EndBatch();
                lyrQueryDef.Dispose();
                lyrRecset.Detach();
                lyrRecset.Dispose();

                if (!bRt)
                {
                    strErrorContent = "更新0601地类失败";
                    return false;
                }
            }
            else
            {
                List<LyrParm> lyrList = new List<LyrParm>();
                // In the manual path the form edits only the temporary class, which holds the
                // copied polygons.
                LyrParm lyrParm = new LyrParm(lyrInfo.strLayerName, lyrInfo.TmpSFCls, null, "", "", "", "");
                lyrList.Add(lyrParm);
                var fmAttDlbm = new AttForm_DLTB(lyrList, true, (List<long>)null);
                fmAttDlbm.Set0601Spatial();
                fmAttDlbm.SetAddDLTBType(FormAlterDl.m_AlterType);

                DialogResult eRt = fmAttDlbm.ShowDialog();
                // Any result other than OK, including closing the form, is reported as a cancel.
                if (eRt != DialogResult.OK)
                {
                    strErrorContent = "取消操作";
                    return false;
                }
            }

            #endregion

            return true;
        }
    }
}
