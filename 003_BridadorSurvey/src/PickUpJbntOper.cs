/*
 * Produces the 永久基本农田图斑 layer of the current map and maintains its area fields. The public
 * string-argument entry runs on the UI thread: it finds the 地类图斑, target and protection-block
 * layers, confirms with the user, and hands all three classes to a worker thread through
 * FormProgress. The worker clips 地类图斑 by the blocks into the target and computes ellipsoid areas.
 * It then rebuilds the target's fields from the YJJBNTTB template in the standard database and
 * stamps the 要素代码 value. The worker's only result is the shared m_bPickUpOk flag, and it reports
 * progress through the "ThreadStatus" environment variable. Separately, the public CalJbntArea
 * intersects selected or all farmland features with the land parcels in temporary classes and
 * writes summed areas back.
 */
using Bridador.BaseGisOper;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoObjects.SpatialRef;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using MapGIS.PluginEngine;
using Bridador.DcMainUI;
using Bridador.MGBaseSurvey;
using Bridador.ToolOper;
using MapGIS.UI.Controls;

namespace Bridador.Survey
{
    /// <summary>
    /// The extraction methods keep their result in one instance field, so each extraction should
    /// wait for the previous one to finish before it starts on the same instance.
    /// </summary>
    public class PickUpJbntOper
    {
        /// <summary>
        /// Written by the worker thread and read by the UI thread after the progress dialog closes,
        /// hence volatile; reset to false before every run so a failed or skipped worker reads as
        /// failure.
        /// </summary>
        private volatile bool m_bPickUpOk;

        /// <summary>
        /// 从确定的地类图斑和永久基本农田保护红线提取永久基本农田图斑
        /// </summary>
        /// <returns></returns>
        public int PickUpJbntFromTb(string strBHPKLayerName)
        {
            // A blank layer name returns 0 at once, before any layer lookup or dialog.
            if (string.IsNullOrWhiteSpace(strBHPKLayerName))
                return 0;
            SFeatureCls sfClsDLTB = null, sfClsBHK = null, sfClsJBNT = null;
            bool bNeedClose = false;
            // 0 is this method's failure or cancel result and 1 its success result, and every
            // early exit below returns 0.
            Map pCurMap = BaseGlobalOper.bridadorGetCurMap(null);
            if (pCurMap == null)
                return 0;
            sfClsDLTB = BaseMapOper.bridadorMapGetsfcls(pCurMap, "地类图斑", true);
            sfClsJBNT = BaseMapOper.bridadorMapGetsfcls(pCurMap, "永久基本农田图斑", true);
            if (sfClsDLTB == null || sfClsDLTB.Count <= 0 || sfClsJBNT == null)
            {
                XtraMessageBox.Show(string.Format("当前工程中没有'{0}'和'{1}'图层,请添加该层后再试!", "地类图斑", "永久基本农田图斑"));
                return 0;
            }
            // The protection-block layer is looked up by the caller's name; if it is absent or has
            // no features, the user may instead pick a simple feature class file from disk.
            sfClsBHK = BaseMapOper.bridadorMapGetsfcls(pCurMap, strBHPKLayerName, true);
            if(sfClsBHK == null|| sfClsBHK.Count <= 0)
            {
                if (XtraMessageBox.Show(
                    string.Format("当前工程中没有'{0}'图层或实体,是否手动导入文件提取{1}?", strBHPKLayerName, "永久基本农田图斑"), "提示",
                        System.Windows.Forms.MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
                    return 0;
                // Only one sfclsr file can be chosen; cancelling the dialog or failing to open the
                // file returns 0 without touching the target layer.
                GDBOpenFileDialog pDlg = new GDBOpenFileDialog
                {
                    Filter = "MapGIS简单要素类(sfclsr)|sfclsr",
                    Title = "选择区简单要素类",
                    Multiselect = false
                };
                if (pDlg.ShowDialog() != DialogResult.OK)
                    return 0;
                string strPath = pDlg.FileName;
                sfClsBHK = new SFeatureCls();
                if (!sfClsBHK.Open(strPath))
                {
                    return 0;
                }
                // Marks that this method opened the block class itself, so only that class is
                // closed after the worker is done; layers taken from the map stay open.
                bNeedClose = true;
            }
            // Existing features in the target are wiped only after the user agrees, because the
            // clip writes its results into that same class.
            if (sfClsJBNT.Count > 0)
            {
               
                if (XtraMessageBox.Show(
                    string.Format("此操作将覆盖原'{0}'图层所有实体,是否重新提取?", "永久基本农田图斑"), "提示",
                        System.Windows.Forms.MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
                    return 0;
                sfClsJBNT.Clear();
                // The count is read again after Clear because the clear can fail silently, for
                // example when the class is open elsewhere; going on would mix old and new
                // features.
                if (sfClsJBNT.Count > 0)
                {
                    XtraMessageBox.Show(string.Format("清空'{0}'图层原有实体失败,该文件可能在别处被打开请检查后重试!", "永久基本农田图斑"));
                    return 0;
                }
            }
            // The worker unpacks this list by position, so the order 地类图斑, protection blocks,
            // target must stay as written.
            List<SFeatureCls> lstCls = new List<SFeatureCls> {sfClsDLTB, sfClsBHK, sfClsJBNT};
            m_bPickUpOk = false;
            // Of the three PickUpJbntFromTb overloads only the one taking object and returning
            // void fits a thread delegate, so the thread binds to that one.
            Thread pThread = new Thread(PickUpJbntFromTb);
            // The thread and the class list go to the progress form; m_bPickUpOk is read only
            // after ShowDialog returns.
            var ppd = new FormProgress("提取基本农田保护图斑", pThread, lstCls);
            ppd.ShowDialog();

            if (bNeedClose)
                sfClsBHK.Close();
            // A false flag covers every worker failure path as well as a worker that never set it,
            // since it was cleared before the run.
            if (!m_bPickUpOk)
            {
                XtraMessageBox.Show("提取基本农田图斑失败!");
                return 0;
            }
            XtraMessageBox.Show("提取基本农田图斑完成!");
            return 1;

        }

        /// <summary>
        /// Worker-thread entry point: it checks that the argument is the three-class list and
        /// stores the bool result of the core overload in m_bPickUpOk.
        /// </summary>
        private void PickUpJbntFromTb(object param)
        {
            if (param == null) return;

            List<SFeatureCls> lstClss = param as List<SFeatureCls>;
            // Anything but a List of exactly three classes returns with the flag still false,
            // which the UI reports as a failed extraction.
            if (lstClss == null || lstClss.Count != 3)
                return;
            SFeatureCls sfClsDLTB = lstClss[0], sfClsBHK = lstClss[1], sfClsJBNT = lstClss[2];
            m_bPickUpOk = PickUpJbntFromTb(sfClsDLTB, sfClsBHK, sfClsJBNT);
        }

        /// <summary>
        /// 从确定的地类图斑和永久基本农田保护红线提取永久基本农田图斑
        /// </summary>
        /// <param name="sfClsDLTB">地类图斑图层</param>
        /// <param name="sfClsJBNT">永久基本农田保护用的</param>
        /// <param name="sfClsBHK">永久基本农田保护片块</param>
        /// <returns></returns>
        private bool PickUpJbntFromTb(SFeatureCls sfClsDLTB, SFeatureCls sfClsBHK, SFeatureCls sfClsJBNT)
        {
            if (sfClsDLTB == null || sfClsBHK == null || sfClsJBNT == null)
                return false;
            // Process-wide environment variable used as the status text channel during the run;
            // each stage overwrites it, and some failure paths put their reason here.
            Environment.SetEnvironmentVariable("ThreadStatus", "准备提取...");
            DebugTool.yDebugStrTime("开始执行提取基本农田图斑");

            //模板要素类，用于刷新字段
            SFeatureCls sfClsMobanPath = new SFeatureCls();

            Fields sfClsFields = null;

            string strUrl = null;

            Dictionary<long, double> dicMapSet = new Dictionary<long, double>();

            // Clip keeps the parts of each 地类图斑 feature that fall inside the protection blocks, so
            // parcel attributes such as 图斑地类面积 carry over to the pieces; OIDs and geometry info
            // are recomputed for the output.
            SPOverlayOption pOption = new SPOverlayOption
            {
                AttOptType = OverlayAttOptType.CaculateOID,  //属性_重新计算OID
                InfoOptType = OverlayInfoOptType.CaculateInfo,  //图元_重新计算图元
                OverlayType = OverlayType.Clip  //裁剪
            };
            SpatialAnalysis pSa = new SpatialAnalysis { ShowBar = false };



            // The template class path is built from this URL, so without it the field
            // restructuring cannot run and the worker fails before any clipping.
            strUrl = BaseDbOper.GetStdGDBUrl();
            if (string.IsNullOrWhiteSpace(strUrl))
            {
                DebugTool.yDebugStr("获取标准库url失败");
                return false;
            }
            // SP_Clip writes straight into the target class, which was emptied beforehand when it
            // held features; a false return ends the worker with failure.
            Environment.SetEnvironmentVariable("ThreadStatus", "开始相交分析...");
            DebugTool.yDebugStrTime("开始相交分析");


            DebugTool.yDebugStr(string.Format("地类图斑图元【{0}】个", sfClsDLTB.Count));
            DebugTool.yDebugStr(string.Format("保护片块图元【{0}】个", sfClsBHK.Count));

            //执行相交操作        
            if (!pSa.SP_Clip(sfClsDLTB, sfClsBHK, sfClsJBNT, pOption))
            {
                DebugTool.yDebugStr("相交分析没有提取到基本农田图斑实体!");
                return false;
            }
            DebugTool.yDebugStr(string.Format("叠加结果【{0}】个", sfClsJBNT.Count));

            // The overlay objects are released here on the success path only; the earlier returns
            // leave that to the runtime.
            pOption.Dispose(); pSa.Dispose();
            Environment.SetEnvironmentVariable("ThreadStatus", "开始计算相交结果椭球面积...");
            DebugTool.yDebugStrTime("开始椭球面积计算"); //换成椭球面积计算
            // Writes the ellipsoid area of each clipped piece into 图斑面积 before the field mapping
            // below renames that field to 基本农田图斑面积.
            ExCuteTool.BridadorCalcEllipseArea(sfClsJBNT, "", "图斑面积");
            FrmDltbArea.RefreshArea(sfClsJBNT);

            // Template class YJJBNTTB inside the standard database, whose field list defines the
            // final structure of the target layer.
            string strClsBaseName = string.Format("{0}/sfcls/{1}", strUrl, "YJJBNTTB");

            //获取永久基本农田图斑模板要素类的字段
            if (!sfClsMobanPath.Open(strClsBaseName))
            {
                DebugTool.yDebugStr(string.Format("打开模板要素类【{0}】失败", "YJJBNTTB"));

                return false;
            }
            // A template with no fields is treated as an error, since the restructure would leave
            // the target with nothing usable.
            sfClsFields = sfClsMobanPath.Fields;
            if (sfClsFields == null || sfClsFields.Count <= 0)
            {
                sfClsMobanPath.Close();
                return false;
            }

            //开始刷新要素类结构
            Environment.SetEnvironmentVariable("ThreadStatus", "删除多余字段,追加标准字段...");
            // Each target field name maps to its template field name, or to null when it has no
            // counterpart.
            int nFldCnt = sfClsFields.Count;
            //创建存储字段对照关系的哈希表
            Hashtable pField = new Hashtable();
            // Field names go through pField.Add, which throws on a duplicate key, so each target
            // field name is expected once.
            for (int i = 0; i < sfClsJBNT.Fields.Count; i++)
            {
                string strName = sfClsJBNT.Fields.GetItem(i).FieldName;

                // Two area fields are renamed to template names, 地类编码 keeps its name, and 标识码 and
                // 要素代码 map to null even if the template has them. Any other field keeps its name
                // only when the template has a field of that name.
                if (strName == "图斑面积")
                    pField.Add("图斑面积", "基本农田图斑面积");
                else if (strName == "图斑地类面积")
                    pField.Add("图斑地类面积", "基本农田面积");
                else if (strName == "地类编码")
                    pField.Add("地类编码", "地类编码");
                else if (strName == "标识码" || strName == "要素代码")
                    pField.Add(strName, null);
                else if (sfClsMobanPath.Fields.GetItem(strName) != null)
                    pField.Add(strName, strName);
                else pField.Add(strName, null);

            }

            // Both DataPro calls work from the same map: first fields are removed and added to
            // match the template, then the data structure is upgraded.
            DataPro ppPro = new DataPro();
            //1.删除多余字段，增加缺失字段
            DebugTool.yDebugStrTime("删除多余字段,追加标准字段");
            ppPro.Clear_AddPropertyVcls(sfClsJBNT, sfClsMobanPath, pField);
            //2.升级
            DebugTool.yDebugStrTime("数据结构升级");
            // The template is closed only after both passes, since each reads its field
            // definitions.
            ppPro.DataPromoteVcls(sfClsJBNT, sfClsMobanPath, pField);
            sfClsMobanPath.Close();//关闭原要素类

            Environment.SetEnvironmentVariable("ThreadStatus", "开始维护基本农田属性信息...");
            //更新永久基本农田图斑属性表
            string strLCGZMC = BaseCfgOper.GetYSDMBylyrName("永久基本农田图斑");
            // The code for this layer comes from configuration by layer name; a null code stops
            // the worker after the structure has already changed.
            if (strLCGZMC == null)
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "获取要素代码失败");
                return false;
            }

            DebugTool.yDebugStr("要素代码=" + strLCGZMC);

            // The index is looked up after the restructure, because the field set and positions
            // may have changed.
            int nOwnerIndex = BaseFldOper.bridadorGetFieldNo(sfClsJBNT, "要素代码", false);
            if (nOwnerIndex < 0)
            {
                string strTemp = string.Format("图层【{0}]】缺少要素代码字段", sfClsJBNT);
                Environment.SetEnvironmentVariable("ThreadStatus", strTemp);
                return false;
            }
            // Writes the same 要素代码 value into every feature in one batch call; the cast to short
            // assumes the field index fits in that range.
            SurveyAttOper.bridadorSFClsAttSetBat(sfClsJBNT, (short)nOwnerIndex, strLCGZMC);


            Environment.SetEnvironmentVariable("ThreadStatus", "提取基本农田保护图斑完毕");

            return true;
        }

        /// <summary>
        /// 计算基本农田图斑面积
        /// </summary>
        /// <param name="sfClsDLTB">地类图斑要素类</param>
        /// <param name="sfClsDes">基本农田要素类</param>
        /// <param name="dicMapSet">返回地类图斑结果集</param>
        /// <returns></returns>
        private int CalJbntArea(SFeatureCls sfClsDLTB, SFeatureCls sfClsDes, ref Dictionary<long, double> dicMapSet)
        {
            // Groups the clipped farmland pieces by the 地类图斑 feature under each piece's label
            // point, stores each piece's ellipsoid area rounded to 2 decimals in dicMapSet, and
            // then balances each group so its areas add up to the parcel's 图斑地类面积.
            if (sfClsDLTB == null || sfClsDes == null || dicMapSet == null)
                return 0;
            SRefData pSrefData = null;
            Record pRecordDlTb = null;
            Record pRecord = null;
            QueryDef pQueryDef = new QueryDef();
            RecordSet pRecordSet = null;
            string strGeo = null;
            string strZlmj = null;
            string strBhmj = null;
            double dZlmj = 0, dBhmj = 0, dMpArea = 0;
            long nFID = -1;
            long nRegID = -1;
            Dot dotTemp = null;
            double dZbArea = 0;
            double dSumArea = 0;
            IGeometry pGeo = null;
            RegSameInfo pSameInfo = null;
            RegSameInfo pSameInfo1 = null;
            // Key is the 地类图斑 feature ID; the value collects that parcel's mpArea and 图斑地类面积 plus
            // the summed mpArea and IDs of the pieces that fall in it.
            Dictionary<long, RegSameInfo> dicSameDltb = new Dictionary<long, RegSameInfo>();
            var db = sfClsDLTB.GDataBase;
            if (db == null)
                return 0;
            SpatialRefMng pSRefMng = db.SpatialRefMng;
            if (pSRefMng == null)
                return 0;
            // Areas are measured in the parcel layer's spatial reference, so the pieces are
            // expected to share it.
            pSrefData = pSRefMng.Get(sfClsDLTB.SrID);
            if (pSrefData == null)
                return 0;
            //创建空间索引
            RegIndex pRegIndex = new RegIndex(sfClsDLTB);
            //执行查询
            pQueryDef.CursorType = SetCursorType.All;
            // Any null or empty record set returns 0 before dicMapSet is touched.
            pRecordSet = sfClsDes.Select(pQueryDef);
            if (pRecordSet == null || pRecordSet.Count <= 0)
                return 0;
            //读取客体（基本农田图斑）图元遍历,计算客体面积，汇总相同客体的sm面积到一起
            DebugTool.yDebugStr("正在计算基本农田图斑面积 ... ");
            // Records with a non-positive ID, no geometry or no attributes are skipped and never
            // enter dicMapSet.
            pRecordSet.MoveFirst();
            while (!pRecordSet.IsBOF && !pRecordSet.IsEOF)
            {
                nFID = pRecordSet.CurrentID;
                pGeo = pRecordSet.Geometry;
                pRecord = pRecordSet.Att;
                if (nFID <= 0 || pGeo == null || pRecord == null)
                {
                    pRecordSet.MoveNext();
                    continue;
                }
                GeoPolygons pPolygons = null;
                GeoPolygon pPolygon = null;
                // For a multi-polygon the areas of all parts are summed, but pPolygon ends as the
                // last part, so the label point below comes from that part alone.
                if (pGeo is GeoPolygons)
                {
                    pPolygons = pGeo as GeoPolygons;
                    dZbArea = 0;
                    for (int i = 0; i < pPolygons.Count; i++)
                    {
                        pPolygon = pPolygons[i];
                        dZbArea += pPolygon.CalArea(pSrefData);
                    }
                }
                else if (pGeo is GeoPolygon)
                {
                    pPolygon = pGeo as GeoPolygon;
                    dZbArea = pPolygon.CalArea(pSrefData);
                }

                // Geometries that are neither polygon type leave pPolygon null and are skipped.
                if (pPolygon == null)
                {
                    pRecordSet.MoveNext();
                    continue;
                }
                //检测空间索引
                dotTemp = pPolygon.CaculateLabel();
                // The label point is used instead of the centroid because it lies inside the
                // polygon; pieces whose point hits no parcel are left out of both dictionaries.
                nRegID = pRegIndex.SeekReg(dotTemp);
                if (nRegID <= 0)
                {
                    pRecordSet.MoveNext();
                    continue;
                }
                // An unreadable mpArea value makes TryParse leave 0 in dMpArea, so that piece adds
                // nothing to the group's sum.
                strGeo = pRecord.GetFldToStr("mpArea");
                double.TryParse(strGeo, out dMpArea);
                //判断字典是否包含nRegID;如果包含nRegID则累计sm面积到一起
                if (dicSameDltb.TryGetValue(nRegID, out pSameInfo))
                {
                    // Existing group: add this piece's mpArea and ID to it.
                    if (pSameInfo != null)
                    {
                        pSameInfo.dSmpArea += dMpArea;
                        pSameInfo.pTempLst.Add(nFID);
                        dicSameDltb[nRegID] = pSameInfo;
                    }

                }
                else//不包含该索引,则创建多对象保存临时索引信息
                {
                    //获取图斑地类面积和sm面积
                    pRecordDlTb = sfClsDLTB.GetAtt(nRegID);
                    // The parcel's attributes are read only for its first piece; a parcel with no
                    // attribute record drops that piece entirely.
                    if (pRecordDlTb == null)
                    {
                        pRecordSet.MoveNext();
                        continue;
                    }
                    strZlmj = pRecordDlTb.GetFldToStr("图斑地类面积");
                    strBhmj = pRecordDlTb.GetFldToStr("mpArea");
                    double.TryParse(strBhmj, out dBhmj);
                    double.TryParse(strZlmj, out dZlmj);
                    //创建存储图斑地类面积和sm面积及地类图斑图元索引信息的类对象,存入字典
                    pSameInfo1 = new RegSameInfo();
                    pSameInfo1.dDltbmpArea = dBhmj;
                    pSameInfo1.dDltbTbArea = dZlmj;
                    pSameInfo1.dSmpArea = dMpArea;
                    pSameInfo1.pTempLst.Add(nFID);
                    dicSameDltb.Add(nRegID, pSameInfo1);
                }
                //存储基本农田图斑的椭球面积 到新的字典中
                dicMapSet.Add(nFID, Math.Round(dZbArea, 2));

                // dicMapSet.Add would throw on a repeated ID; each record-set ID is added at most
                // once here.
                pRecordSet.MoveNext();
            }

            //面积平差(针对相同sm面积不等于左侧图斑面积)
            DebugTool.yDebugStr("开始对基本农田图斑面积平差 ... ");
            // Balancing applies only to parcels split into two or more pieces whose mpArea sum is
            // within 0.1 of the parcel's, so the pieces together cover the whole parcel.
            dSumArea = 0;
            List<long> pTempLst = null;
            foreach (var objDic in dicSameDltb)
            {
                pSameInfo1 = objDic.Value;
                // Example: parcel mpArea 500.00 and pieces 300.00 + 200.03 give -0.03, within 0.1,
                // so this parcel is balanced.
                dSumArea = pSameInfo1.dDltbmpArea - pSameInfo1.dSmpArea;
                pTempLst = pSameInfo1.pTempLst;
                int nCount = pTempLst.Count;
                if (nCount > 1 && (Math.Abs(dSumArea) < 0.1))
                {
                    nFID = -1;
                    dZbArea = 0; dSumArea = 0;
                    for (int i = 0; i < nCount; i++)
                    {
                        nFID = pTempLst[i];
                        if (!dicMapSet.TryGetValue(nFID, out dZbArea))
                            continue;
                        dSumArea += dZbArea;
                    }
                    // Continuing the example: 图斑地类面积 480.00 minus rounded piece areas 290.12 +
                    // 189.85 = 479.97 leaves +0.03 to share out.
                    dSumArea = pSameInfo1.dDltbTbArea - dSumArea;
                    dSumArea = Math.Round(dSumArea, 2);
                    // Gaps under one hundredth are ignored, since the stored areas have only 2
                    // decimals.
                    if (Math.Abs(dSumArea) >= 0.01)
                        Apportion(pTempLst, dSumArea, ref dicMapSet);
                }
            }

            return 1;
        }

        /// <summary>
        /// 计算基本农田图斑面积
        /// </summary>
        /// <param name="sfclsDLTB">地类图斑数据</param>
        /// <param name="sfclsJBNT">基本农田图斑数据</param>
        /// <returns></returns>
        public bool CalJbntArea(SFeatureCls sfclsDLTB, SFeatureCls sfclsJBNT, List<long> lstOID_JBNT = null)
        {
            // Computes farmland areas by intersecting the farmland features, all or the listed
            // OIDs, with the 地类图斑 features in temporary classes. It sums the ellipsoid area and
            // 图斑地类面积 of the intersection pieces per farmland feature and writes the sums into
            // 基本农田图斑面积 and 基本农田面积 of sfclsJBNT.
            DataBase db = null;
            if (sfclsDLTB == null || sfclsJBNT == null)
                return false;
            SFeatureCls sfclsDLTB1 = null, sfclsJBNT1 = null, sfclsJBNT2 = null;
            //创建临时数据 用于空间叠加--求永久基本农田和选中地类图斑的交集
            IVectorCls pVectorCls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsDLTB, ref db);
            // The overlay result class is a temporary copy of the parcel class's structure; the
            // same db variable is passed to every temp create and free call below.
            if (pVectorCls == null)
            {
                DebugTool.yDebugStr("创建结果简单要素类失败");
                return false;
            }
            sfclsJBNT2 = pVectorCls as SFeatureCls;
            // 临时创建的继承同一空间参考系
            var spf = sfclsDLTB.GDataBase.SpatialRefMng.Get(sfclsDLTB.SrID);
            // The temp result gets the SrID that the temp database assigns to the parcel layer's
            // reference name, so areas are measured in the same system.
            sfclsJBNT2.SrID = db.SpatialRefMng.GetID(spf.SRSName);

            // With a selection a reduced parcel class is built, and the overlay below uses it
            // instead of the full parcel layer.
            if (lstOID_JBNT != null)
            {

                pVectorCls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsDLTB, ref db);
                if (pVectorCls == null)
                {
                    DebugTool.yDebugStr("创建地类图斑简单要素类失败");
                    return false;
                }
                sfclsDLTB1 = pVectorCls as SFeatureCls;
            }
            // The farmland side always works on a temporary copy, so sfclsJBNT itself is only
            // changed by the attribute update further down.
            pVectorCls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsJBNT, ref db);
            if (pVectorCls == null)
            {
                DebugTool.yDebugStr("创建基本农田简单要素类失败");
                return false;
            }
            sfclsJBNT1 = pVectorCls as SFeatureCls;

            // With a list, only those OIDs are copied, in list order; CalJbntArea2 relies on that
            // order to map FIDs back.
            if (lstOID_JBNT != null)
                BaseClsOper.bridadorClsCopy(sfclsJBNT1, sfclsJBNT, lstOID_JBNT, true, true);//复制用户选择的基本农田图斑
            else
                BaseClsOper.bridadorClsCopy(sfclsJBNT1, sfclsJBNT, (string)null, true, true);
            // Runs only with a selection, because sfclsDLTB1 is created only then; lstPara is
            // sized from the full parcel count plus 2.
            if (sfclsDLTB1 != null && sfclsJBNT1 != null)
            {
                long[] lstPara = new long[sfclsDLTB.Count + 2];
                SurveyAnalyOper.bridadorFilterAndCopy(sfclsDLTB.Handle, sfclsDLTB1.Handle, sfclsJBNT1.Handle, "", "", 1, 0.0001, lstPara);
            }

            // Intersect, unlike the clip in the extraction, keeps the attributes of both inputs,
            // so each piece carries its farmland source FID in GIS_FID_Class2.
            SPOverlayOption pOption = new SPOverlayOption
            {
                AttOptType = OverlayAttOptType.CaculateOID,  //属性_重新计算OID
                InfoOptType = OverlayInfoOptType.CaculateInfo,  //图元_重新计算图元
                OverlayType = OverlayType.Intersect  //求交
            };
            // The same 0.0001 tolerance is passed to the filter step above.
            SpatialAnalysis pSa = new SpatialAnalysis {ShowBar = false, Tolerance = 0.0001};

            // On overlay failure the temp result and, with a selection, the reduced parcel class
            // are freed before returning false.
            if (sfclsDLTB1 != null)
            {
                if (!pSa.SP_OverLay(sfclsDLTB1, sfclsJBNT1, sfclsJBNT2, pOption))
                {
                    if (sfclsDLTB1 != null)
                        BaseClsOper.bridadorFreeTempCls(sfclsDLTB1, db);
                    BaseClsOper.bridadorFreeTempCls(sfclsJBNT2, db);
                    return false;
                }
            }
            else
            {
                if (!pSa.SP_OverLay(sfclsDLTB, sfclsJBNT1, sfclsJBNT2, pOption))
                {
                    BaseClsOper.bridadorFreeTempCls(sfclsJBNT2, db);
                    return false;
                }
            }
            pOption.Dispose(); pSa.Dispose();//释放处理内存
            //计算椭球面积
            Dictionary<long, StruJBNTMJ> dicJBNT = CalJbntArea2(sfclsJBNT2, lstOID_JBNT);
            // No summed areas, from a null or empty result, ends with false and leaves sfclsJBNT
            // unchanged.
            if (dicJBNT == null || dicJBNT.Count == 0)
                return false;

            //刷新面积
            QueryDef pQueryDef = new QueryDef { CursorType = SetCursorType.CursorUpdate };
            // The update walks every feature of sfclsJBNT; features with no entry in dicJBNT,
            // including unselected ones, keep their area values.
            RecordSet pDesSet = sfclsJBNT.Select(pQueryDef);
            Record pFeatVal = null;
            long nFid = 0;
            //开始编辑
            sfclsJBNT.BeginBatch(BatchType.BatchInsert); 
            // The attribute updates and the default recalculation both happen inside one batch
            // that ends at EndBatch.
            pDesSet.MoveFirst();
            while (!pDesSet.IsEOF)
            {
                nFid = pDesSet.CurrentID;
                StruJBNTMJ pMj = null;
                if (!dicJBNT.TryGetValue(nFid, out pMj))
                {
                    pDesSet.MoveNext();
                    continue;
                }
                pFeatVal = pDesSet.Att;
                // Both target fields take the sum of the piece areas, so a farmland feature cut by
                // three parcels gets the total of three pieces.
                pFeatVal.set_FldVal("基本农田图斑面积", pMj.dTBMJ);
                pFeatVal.set_FldVal("基本农田面积", pMj.dTBDLMJ);
                sfclsJBNT.UpdateAtt(nFid, pFeatVal);
                pDesSet.MoveNext();
            }

            // Defaults are recalculated only for the listed OIDs when a selection was given,
            // otherwise for the whole class.
            if (lstOID_JBNT != null)
                BaseToolOper.bridadorClsRecalcDefault(sfclsJBNT, lstOID_JBNT);//重算默认值
            else
                BaseToolOper.bridadorClsRecalcDefault(sfclsJBNT);//重算默认值

            //结束编辑
            sfclsJBNT.EndBatch();
            // Temporary classes are freed only after EndBatch; the result class is always freed
            // and the reduced parcel class only when it was created.
            BaseClsOper.bridadorFreeTempCls(sfclsJBNT2, db);
            if (sfclsJBNT1 != sfclsJBNT)
                BaseClsOper.bridadorFreeTempCls(sfclsJBNT1, db);
            if (sfclsDLTB1 != null)
                BaseClsOper.bridadorFreeTempCls(sfclsDLTB1, db);

            return true;

        }

        /// <summary>
        /// Recomputes the ellipsoid area of each intersection piece and sums 图斑面积 and 图斑地类面积 per
        /// source farmland feature, keyed by the farmland OID.
        /// </summary>
        private Dictionary<long, StruJBNTMJ> CalJbntArea2(SFeatureCls sfClsDes, List<long> lstOID = null)
        {
            if (sfClsDes == null) return null;
            DebugTool.yDebugStr("正在计算基本农田图斑面积 ... ");
            //刷新面积
            ExCuteTool.BridadorCalcEllipseArea(sfClsDes, "", "图斑面积");
            FrmDltbArea.RefreshArea(sfClsDes);

            // Pieces missing either area field or GIS_FID_Class2 are skipped and add nothing to
            // any sum.
            QueryDef pQueryDef = new QueryDef { CursorType = SetCursorType.All };
            RecordSet pDesSet = sfClsDes.Select(pQueryDef);
            Record pFeatVal = null;
            object objFdlMj = null;
            double dTBDLMJ = 0, dTBMJ = 0;

            // GIS_FID_Class2 holds the piece's FID in the second overlay input, the temporary
            // farmland copy.
            long nFID = 0;//GIS FID值一致
            Dictionary<long, StruJBNTMJ> pStrUMjs = new Dictionary<long, StruJBNTMJ>();
            pDesSet.MoveFirst();
            while (!pDesSet.IsEOF)
            {
                pFeatVal = pDesSet.Att;
                objFdlMj = pFeatVal.get_FldVal("图斑地类面积");
                if (objFdlMj == null)
                {
                    pDesSet.MoveNext();
                    continue;
                }
                dTBDLMJ = Convert.ToDouble(objFdlMj);
                objFdlMj = pFeatVal.get_FldVal("图斑面积");
                if (objFdlMj == null)
                {
                    pDesSet.MoveNext();
                    continue;
                }
                dTBMJ = Convert.ToDouble(objFdlMj);

                objFdlMj = pFeatVal.get_FldVal("GIS_FID_Class2");
                if (objFdlMj == null)
                {
                    pDesSet.MoveNext();
                    continue;
                }
                nFID = Convert.ToInt64(objFdlMj);
                // With a selection, the value is treated as a 1-based position into lstOID.
                // Example: lstOID {17, 42, 8} and GIS_FID_Class2 = 2 gives key 42; a value of 0 or
                // beyond the list throws.
                if (lstOID != null)
                    nFID = lstOID[(int)(nFID - 1)];
                StruJBNTMJ pMj = null;
                // pMj is a reference type (it is assigned null), so the additions already update
                // the stored entry; the Remove and Add put back the same object.
                if (pStrUMjs.TryGetValue(nFID, out pMj))
                {
                    pMj.dTBDLMJ += dTBDLMJ;
                    pMj.dTBMJ += dTBMJ;
                    pStrUMjs.Remove(nFID);
                    pStrUMjs.Add(nFID, pMj);
                }
                else
                {
                    pMj = new StruJBNTMJ();
                    pMj.dTBDLMJ += dTBDLMJ;
                    pMj.dTBMJ += dTBMJ;
                    pStrUMjs.Add(nFID, pMj);
                }

                //计算下一个图元
                pDesSet.MoveNext();
            }

            DebugTool.yDebugStr("完成计算基本农田图斑面积");
            return pStrUMjs;
        }


        /// <summary>
        /// Spreads a difference dDif over the IDs in pTempLst in steps of 0.01: every ID gets the
        /// whole-step share, and the remainder steps go one each to the smallest areas.
        /// </summary>
        private void Apportion(List<long> pTempLst, double dDif, ref Dictionary<long, double> dicMapSet)
        {
            if (pTempLst == null || pTempLst.Count <= 0 || dicMapSet == null || dicMapSet.Count <= 0)
                return;
            int nCount = pTempLst.Count;
            long nID = -1;
            double dArea = 0;
            // The difference is counted in hundredths; adding 0.5 before truncating rounds to the
            // nearest step, so 0.03 gives 3 even when the division yields 2.9999….
            double d1 = Math.Abs(dDif) / 0.01;
            int nTotal = (int)(d1 + 0.5);
            // Example: 3 steps over 2 pieces gives n1 = 1 for each piece and n2 = 1 extra step.
            int n1 = nTotal / nCount; //商数
            int n2 = nTotal % nCount;  //余数

            // This query is deferred, so it is ordered when the foreach below runs. By then the n1
            // steps are already added. It orders only the entries of dicMapSet whose IDs are in
            // pTempLst by area, smallest first.
            var pTempOrder = from objDic in dicMapSet
                             where pTempLst.Contains(objDic.Key)
                             orderby objDic.Value
                             select objDic;
            // IDs that are non-positive or absent from dicMapSet get no share, so a group with
            // such IDs ends short of the full difference.
            for (int i = 0; i < nCount; i++)
            {
                nID = pTempLst[i];
                if (nID <= 0) continue;
                if (!dicMapSet.TryGetValue(nID, out dArea))
                    continue;
                // The sign of dDif sets the direction: a positive gap raises areas and a negative
                // one lowers them.
                if (dDif > 0)
                    dicMapSet[nID] = dArea + n1 * 0.01;
                else
                    dicMapSet[nID] = dArea - n1 * 0.01;
            }
            //把最后的余数分到前n2个ID上
            int j = 0;
            // Continuing the example: 290.12 and 189.85 each gain 0.01, then the smaller one,
            // 189.86, gains the remaining 0.01, giving 290.13 + 189.87 = 480.00.
            foreach (var objDic in pTempOrder)
            {
                if (j >= n2)
                    break;
                nID = objDic.Key;
                j++;
                if (!dicMapSet.TryGetValue(nID, out dArea))
                    continue;
                if (dDif > 0)
                    dicMapSet[nID] = dArea + 0.01;
                else
                    dicMapSet[nID] = dArea - 0.01;
            }

        }


        /// <summary>
        /// 更新要素类id变化后的记录集
        /// </summary>
        /// <param name="sfClsDes">基本农田要素类</param>
        /// <param name="sfClsJBNT">要素类</param>
        /// <param name="nFldR">字段交换</param>
        /// <param name="dicMapSet">变化后的面积</param>
        /// <returns></returns>
        private int UpdateAttForJBNT(SFeatureCls sfClsDes, SFeatureCls sfClsJBNT, int[] nFldR, Dictionary<long, double> dicMapSet)
        {
            // Copies attributes from sfClsDes into sfClsJBNT record by record, pairing them by
            // position in the two record sets rather than by ID. It then applies all changes in
            // one batch.
            if (sfClsDes == null || sfClsJBNT == null || nFldR == null || nFldR.Length <= 0 || dicMapSet == null)
                return 0;
            if (sfClsDes.Count <= 0 || sfClsJBNT.Count <= 0)
                return 0;

            Fields pFields = null;
            RecordSet pRecordSet = null;
            RecordSet pRecordSet2 = null;
            QueryDef pQueryDef = new QueryDef();
            Record pRecord1 = null;
            Record pRecord = null;
            long nFid = 0;
            long nFid1 = 0;
            string strFldVal = null;
            string strArea = null;
            string strDLMC = null;
            string strYSDM = null;


            pFields = sfClsJBNT.Fields;
            if (pFields == null || pFields.Count <= 0)
                return 0;
            int nFldCnt = pFields.Count;

            // Modified records are collected as clones and written only after the scan, so the
            // cursors are not disturbed by updates during traversal.
            Dictionary<long, Record> pDicAtts = new Dictionary<long, Record>();
            //执行查询
            pQueryDef.CursorType = SetCursorType.CursorUpdate;
            // The same QueryDef serves both selects, so both record sets use the update cursor
            // type.
            pRecordSet = sfClsJBNT.Select(pQueryDef);
            pRecordSet2 = sfClsDes.Select(pQueryDef);
            if (pRecordSet == null || pRecordSet.Count <= 0 || pRecordSet2 == null || pRecordSet2.Count <= 0)
                return 0;

            // The pairing holds only if both classes list their records in matching order; the
            // loop stops when either set runs out.
            pRecordSet.MoveFirst();
            pRecordSet2.MoveFirst();
            // When either record in a pair is invalid, both cursors advance together to keep the
            // pairing aligned.
            while (!pRecordSet.IsEOF && !pRecordSet.IsBOF && !pRecordSet2.IsEOF && !pRecordSet2.IsBOF)
            {

                nFid = pRecordSet.CurrentID;
                nFid1 = pRecordSet2.CurrentID;
                pRecord = pRecordSet.Att;
                pRecord1 = pRecordSet2.Att;
                if (nFid <= 0 || nFid1 <= 0 || pRecord == null || pRecord1 == null)
                {
                    pRecordSet2.MoveNext();
                    pRecordSet.MoveNext();
                    continue;
                }

                //替换字段属性
                for (int i = 0; i < nFldCnt; i++)
                {
                    // nFldR[i] is the source field index for target field i, and a negative entry
                    // leaves that target field unchanged; nFldR needs at least as many entries as
                    // the target has fields.
                    if (nFldR[i] < 0)
                        continue;
                    strFldVal = pRecord1.GetFldToStr(nFldR[i]);
                    pRecord.SetFldFromStr(i, strFldVal);
                }
                //设置面积信息
                double dArea = 0;
                strArea = null;
                // The balanced area from dicMapSet, keyed by the source record ID, wins; without
                // an entry the source's own 图斑地类面积 is used unrounded.
                if (dicMapSet != null && dicMapSet.TryGetValue(nFid1, out dArea))
                    strArea = Math.Round(dArea, 2).ToString();
                else
                    strArea = pRecord1.GetFldToStr("图斑地类面积");//采用临时要素原有地类面积属性信息

                // 关联图斑标识码 takes the target record's own 标识码, read after the field copy, so a
                // copied 标识码 is what gets linked.
                strYSDM = pRecord.GetFldToStr("标识码");
                //关联字段
                pRecord.SetFldFromStr("关联图斑标识码", strYSDM);
                //面积字段
                pRecord.SetFldFromStr("基本农田面积", strArea);

                //ID字段
                strFldVal = pRecord1.GetFldToStr("ID");
                pRecord.SetFldFromStr("ID", strFldVal);

                //加到字典中
                pDicAtts.Add(nFid, pRecord.Clone());
                // pDicAtts.Add throws if a target ID repeats, which the cursor is not expected to
                // produce.
                pRecordSet.MoveNext();
                pRecordSet2.MoveNext();
            }
            //应用到新的基本农田图层中  

            //开始编辑
            sfClsJBNT.BeginBatch(BatchType.BatchInsert);

            // Every collected record is written back by ID inside one batch insert session, ended
            // by EndBatch.
            foreach (var objDic in pDicAtts)
            {
                nFid = objDic.Key;
                pRecord = objDic.Value;

                sfClsJBNT.UpdateAtt(nFid, pRecord);
            }

            //结束编辑
            sfClsJBNT.EndBatch();

            return 1;
        }







    }
}
