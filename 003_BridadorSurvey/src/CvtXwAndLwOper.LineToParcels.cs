using MapGIS.GeoDataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects;
using Bridador.BaseGisOper;
using System.IO;
using System.Collections;
using BRIDADORBaseOper = Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 线转面方法
    /// </summary>
    public partial class CvtXwAndLwOper
    {
        /// <summary>
        /// 线状地物缓冲转地类图斑临时要素类
        /// </summary>
        /// <param name="sfClsDLTB">地类图斑简单要素类</param>
        /// <param name="sfclsXZDW"> 线状地物简单要素类</param>
        /// <param name="sfclsXZQ">行政区界线简单要素类</param>
        /// <param name="sfclsResult">生成结果简单要素类</param>
        /// <param name="para">转换参数</param>
        /// <returns>成功返回true  失败返回 false</returns>
        public bool CvtXW2Dltb(MapGIS.GeoDataBase.SFeatureCls sfClsDLTB, MapGIS.GeoDataBase.SFeatureCls sfclsXZDW, MapGIS.GeoDataBase.SFeatureCls sfclsXZQ, MapGIS.GeoDataBase.SFeatureCls sfclsResult, CvtXw2TbPara para)
        {
            // The logging checks below read m_para rather than para, so it must be set first. Both
            // names refer to the same object for the rest of the method.
            m_para = para;//转换参数
            // When logging is on, the log goes into a 日志文件 folder under the current document path,
            // created on demand. The file name carries the start time to the second, so separate
            // runs normally write separate files.
            if (m_para != null && m_para.bWriteLog)//创建日志文件
            {
                string sDocPath = BaseGlobalOper.bridadorGetCurDocumetPath(null);//工作空间路径
                string sLogDir = sDocPath + "\\" + "日志文件";//日志文件路径
                if (!Directory.Exists(sLogDir))//创建日志文件目录
                {
                    System.IO.Directory.CreateDirectory(sLogDir);
                }
                System.DateTime now = DateTime.Now;
                m_logPath = sLogDir + "\\" + "线转面日志" + now.ToString("yyyyMMdd_HHmmss") + ".txt";
            }
            // Timing marks are written to the debug output whether or not file logging is on; the
            // file log only mirrors them when bWriteLog is set.
            BRIDADORBaseOper.DebugTool.yDebugStrTime("CvtXW2Dltb");
            if (m_para != null && m_para.bWriteLog)
            {
                BRIDADORBaseOper.DebugLog.AddLogByFullPath("CvtXW2Dltb", m_logPath);
            }
            // Only the parcel class, the line class and the parameters are required here. A
            // missing administrative-region class is tolerated and handled later by skipping the
            // overlay stage. Nothing temporary exists yet, so returning here leaves nothing to
            // free.
            if (sfClsDLTB == null
                || sfclsXZDW == null
                || para == null)
            {
                return false;
            }
            #region 拷贝要素类
            // Starts null and is filled in by the first temporary class opened below.
            DataBase db = null;
            #region 线状地物拷贝临时要素类
            SFeatureCls sfclsXZDW_Temp = null;
            IVectorCls vectorXZDWTemp = null;
            // The database handle comes back through ref and is reused for every later temporary
            // class and for freeing them, so the same db must reach bridadorFreeTempCls.
            vectorXZDWTemp = BaseClsOper.bridadorOpenTempClsFromCls(sfclsXZDW, ref db);
            // Failing to open the temporary line class ends the run before the result class has
            // been touched.
            if (vectorXZDWTemp == null)
            {
                BRIDADORBaseOper.DebugTool.yDebugStr("线状地物创建临时简单要素类失败");
                return false;
            }
            sfclsXZDW_Temp = (SFeatureCls)vectorXZDWTemp;//临时线状地物要素类
            // The FLD_BUFF_XZDWOID field is added to the result class before any buffering writes
            // features into it.
            BaseFldOper.bridadorAppendFld(sfclsResult, FLD_BUFF_XZDWOID, FieldType.dbfChar, 1, 20, 2, null, null);
            #endregion
            #region 线状地物选择要素拷贝临时要素类
            // A caller-supplied strFilter replaces the default filter entirely. Otherwise a
            // feature is kept only when both 线状地物面积 and 宽度 exceed the minimums; for example,
            // dMinArea 400 and dMinWidth 2 give "线状地物面积 > 400 and 宽度 > 2". The comparisons are
            // strict, so a feature exactly at a minimum is dropped.
            string strDWFilter = null;
            if (m_para.strFilter != null)
            {
                strDWFilter = m_para.strFilter;
            }
            else
            {
                strDWFilter = string.Format("{0} > {1} and {2} > {3}", "线状地物面积", para.dMinArea.ToString(), "宽度", para.dMinWidth.ToString());
            }
            BRIDADORBaseOper.DebugTool.yDebugStrTime("筛选线状地物简单要素类");
            BRIDADORBaseOper.DebugTool.yDebugStrTime(string.Format("总线状地物个数:{0}", sfclsXZDW.Count));
            BRIDADORBaseOper.DebugTool.yDebugStrTime(string.Format("筛选条件:{0}", strDWFilter));
            if (m_para.bWriteLog)
            {
                BRIDADORBaseOper.DebugLog.AddLogByFullPath("筛选线状地物简单要素类", m_logPath);
                BRIDADORBaseOper.DebugLog.AddLogByFullPath(string.Format("总线状地物个数:{0}", sfclsXZDW.Count), m_logPath);
                BRIDADORBaseOper.DebugLog.AddLogByFullPath(string.Format("筛选条件:{0}", strDWFilter), m_logPath);
            }

            //按属性条件拷贝Oid值不变，创建字段
            if (BaseClsOper.bridadorClsCopy(sfclsXZDW_Temp, sfclsXZDW, strDWFilter, true, true) == false)
            {
                BRIDADORBaseOper.DebugTool.yDebugStr("线状地物拷贝临时简单要素类失败");
                return false;
            }
            // If the filter keeps nothing, the copy still succeeds and buffering runs on an empty
            // class.
            BRIDADORBaseOper.DebugTool.yDebugStrTime(string.Format("筛选后的线状地物个数:{0}", sfclsXZDW_Temp.Count));
            if (m_para.bWriteLog)
            {
                BRIDADORBaseOper.DebugLog.AddLogByFullPath(string.Format("筛选后的线状地物个数:{0}", sfclsXZDW_Temp.Count), m_logPath);
            }
            #endregion
            #endregion
            #region 线状地物缓冲并吸附
            BRIDADORBaseOper.DebugTool.yDebugStrTime("线状地物缓冲成区");
            // Each stage publishes its name in the process environment variable ThreadStatus,
            // overwriting the previous stage's name.
            System.Environment.SetEnvironmentVariable("ThreadStatus", "线状地物缓冲成区");
            if (m_para.bWriteLog)
            {
                BRIDADORBaseOper.DebugLog.AddLogByFullPath("线状地物缓冲成区", m_logPath);
            }
            // Built once over the filtered temporary class and handed to buffering, end-face
            // snapping and attribute assignment, so all three see the same line set. It has to be
            // built after the filtered copy and used only while that temporary class is still
            // open.
            LinIndex linIndex = new LinIndex(sfclsXZDW_Temp);
            //缓冲并吸附
            if (!BuffXZDW2(sfClsDLTB, sfclsXZDW_Temp, sfclsResult, para.bSorbEnd, para.dSorbEndAngle, para.bDelShortLine, para.dDelShortLineTole, para.bTwoSideBufAll, linIndex))
            {
                return false;
            }

            // End-face snapping works on the buffered result and reads the filtered lines, so it
            // can only run after buffering. Its outcome is not checked, and the run continues
            // regardless.
            if (para.bSorbBetweenXZDW)//线状地物吸附
            {
                // With bSaveAsSFCls set, the result is saved under its own URL plus "_" and the
                // stage name. For example, a result URL ending in 结果 becomes 结果_线状地物端面相互吸附前. The
                // same pattern repeats around each later stage and leaves a trail of intermediate
                // classes.
                if (m_para.bSaveAsSFCls)
                {
                    //另存线状地物端面相互吸附前
                    string resultNewUrl = sfclsResult.URL + "_" + "线状地物端面相互吸附前";

                    BRIDADORBaseOper.DebugTool.yDebugStrTime("开始另存临时简单要素类:" + resultNewUrl);
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始另存临时简单要素类:" + resultNewUrl, m_logPath);
                    }
                    BaseClsOper.bridadorClsSaveAs(sfclsResult, resultNewUrl);
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("结束另存临时简单要素类");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("结束另存临时简单要素类", m_logPath);
                    }
                }
                BRIDADORBaseOper.DebugTool.yDebugStrTime("开始线状地物端面相互吸附");
                System.Environment.SetEnvironmentVariable("ThreadStatus", "线状地物端面相互吸附");
                if (m_para.bWriteLog)
                {
                    BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始线状地物端面相互吸附", m_logPath);
                }
                SorbBetweenXZDW2(sfclsResult, sfclsXZDW_Temp, para.bDelShortLine, para.dDelShortLineTole, linIndex);
                BRIDADORBaseOper.DebugTool.yDebugStrTime("结束 线状地物端面相互吸附");
                if (m_para.bWriteLog)
                {
                    BRIDADORBaseOper.DebugLog.AddLogByFullPath("结束线状地物端面相互吸附", m_logPath);
                }
            }
            #endregion
            #region 拓扑重建
            // When topology rebuild is off, attribute assignment and small-region merging are
            // skipped too, and the run goes straight to deleting features with a null 地类编码.
            if (para.bIsTopoRebuild)
            {
                #region 拓扑重建前数据拷贝
                SFeatureCls sfclsBeforRebuild = null;
                IVectorCls vectorBeforRebuild = null;
                // Opened with the same db handle as the temporary line class, and freed through it
                // after attribute assignment.
                vectorBeforRebuild = BaseClsOper.bridadorOpenTempClsFromCls(sfclsResult, ref db);
                if (vectorBeforRebuild == null)
                {
                    return false;
                }
                BRIDADORBaseOper.DebugTool.yDebugStrTime("拷贝拓扑重建前数据");
                System.Environment.SetEnvironmentVariable("ThreadStatus", "拷贝拓扑重建前数据");
                if (m_para.bWriteLog)
                {
                    BRIDADORBaseOper.DebugLog.AddLogByFullPath("拷贝拓扑重建前数据", m_logPath);
                }
                sfclsBeforRebuild = (SFeatureCls)vectorBeforRebuild;
                // The copy is taken before any rebuild so that attribute assignment can read the
                // pre-rebuild features. That is its only use in this method.
                BaseClsOper.bridadorClsCopy(sfclsBeforRebuild, sfclsResult);
                if (m_para.bSaveAsSFCls)
                {
                    string resultNewUrl = sfclsResult.URL + "_" + "拓扑重建前";

                    BRIDADORBaseOper.DebugTool.yDebugStrTime("开始另存临时简单要素类:" + resultNewUrl);
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始另存临时简单要素类:" + resultNewUrl, m_logPath);
                    }
                    BaseClsOper.bridadorClsSaveAs(sfclsResult, resultNewUrl);
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("结束另存临时简单要素类");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("结束另存临时简单要素类", m_logPath);
                    }
                }
                #endregion
                //原拓扑重建方法结果有问题，不保留oid值
                #region  根据条件拓扑重建

                BRIDADORBaseOper.DebugTool.yDebugStrTime(string.Format("开始拓扑重建,拓扑重建前图元个数:{0}", sfclsResult.Count));
                System.Environment.SetEnvironmentVariable("ThreadStatus", "拓扑重建");
                if (m_para.bWriteLog)
                {
                    BRIDADORBaseOper.DebugLog.AddLogByFullPath(string.Format("开始拓扑重建,拓扑重建前图元个数:{0}", sfclsResult.Count), m_logPath);
                }
                // bTestVersion picks the rebuild method here and the attribute method further
                // down. The fast rebuild always pairs with EvaAttBetweenLyrs3, and the original
                // rebuild with EvaAttBetweenLyrs2.
                if (para.bTestVersion)
                {
                    BRIDADORBaseOper.DebugTool.yDebugStr("使用提速版拓扑重建");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("使用提速版拓扑重建", m_logPath);
                    }
                    // The append result serves only as a failure check. The position handed to
                    // SP_TopoRebuild is looked up again by field name and narrowed to short. The
                    // 0.0001 tolerance is the same value the dissolve stage uses later.
                    int postion = BaseFldOper.bridadorAppendFld(sfclsResult, FLD_OID_BEFORE_REBUILD, FieldType.dbfChar, 1, 500, 2, null, null);
                    if (postion < 0)
                    {
                        return false;
                    }
                    postion = BaseFldOper.bridadorGetFieldNo(sfclsResult, FLD_OID_BEFORE_REBUILD);
                    CPlusOper.SP_TopoRebuild(sfclsResult.Handle, 0.0001, (short)postion, true);
                }
                else
                {
                    BRIDADORBaseOper.DebugTool.yDebugStr("使用原版拓扑重建");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("使用原版拓扑重建", m_logPath);
                    }
                    // The original rebuild covers the result class over its whole Range. The OIDs
                    // it reports back are not used, and the topology object is closed right after.
                    TopoSFCls topoSfcls = new TopoSFCls(sfclsResult, sfclsResult.Range);
                    ObjectIDs rebuildOids = null;
                    topoSfcls.Rebuild(null, out rebuildOids);
                    topoSfcls.Close();
                }
                BRIDADORBaseOper.DebugTool.yDebugStrTime(string.Format("结束拓扑重建,拓扑重建后图元个数:{0}", sfclsResult.Count));
                if (m_para.bWriteLog)
                {
                    BRIDADORBaseOper.DebugLog.AddLogByFullPath(string.Format("结束拓扑重建,拓扑重建后图元个数:{0}", sfclsResult.Count), m_logPath);
                }
                if (m_para.bSaveAsSFCls)
                {
                    string resultNewUrl = sfclsResult.URL + "_" + "拓扑重建后";

                    BRIDADORBaseOper.DebugTool.yDebugStrTime("开始另存临时简单要素类:" + resultNewUrl);
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始另存临时简单要素类:" + resultNewUrl, m_logPath);
                    }
                    BaseClsOper.bridadorClsSaveAs(sfclsResult, resultNewUrl);
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("结束另存临时简单要素类");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("结束另存临时简单要素类", m_logPath);
                    }
                }
                #endregion
                #region 图层间属性赋值
                BRIDADORBaseOper.DebugTool.yDebugStrTime("图层间属性赋值");
                System.Environment.SetEnvironmentVariable("ThreadStatus", "图层间属性赋值");
                if (m_para.bWriteLog)
                {
                    BRIDADORBaseOper.DebugLog.AddLogByFullPath("图层间属性赋值", m_logPath);
                }
                // Both attribute methods take the rebuilt result, the pre-rebuild copy, the
                // filtered lines, overlapAttType and the shared line index. They must run after
                // the rebuild and before the pre-rebuild copy is freed.
                if (para.bTestVersion)
                {
                    EvaAttBetweenLyrs3(sfclsResult, sfclsBeforRebuild, sfclsXZDW_Temp, para.overlapAttType, linIndex);
                }
                else
                {
                    EvaAttBetweenLyrs2(sfclsResult, sfclsBeforRebuild, sfclsXZDW_Temp, para.overlapAttType, linIndex);
                }
                if (m_para.bSaveAsSFCls)
                {
                    string resultNewUrl = sfclsResult.URL + "_" + "图层间属性赋值后";

                    BRIDADORBaseOper.DebugTool.yDebugStrTime("开始另存临时简单要素类:" + resultNewUrl);
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始另存临时简单要素类:" + resultNewUrl, m_logPath);
                    }
                    BaseClsOper.bridadorClsSaveAs(sfclsResult, resultNewUrl);
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("结束另存临时简单要素类");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("结束另存临时简单要素类", m_logPath);
                    }
                }
                #endregion
                // Freed through the same db it was opened with, right after attribute assignment,
                // its last reader.
                BaseClsOper.bridadorFreeTempCls(sfclsBeforRebuild, db);
                #region 碎小区合并
                // Small-region merging uses dSmallRegArea and runs only inside the rebuild branch,
                // after attributes have been assigned.
                if (para.bUnionSmallReg)
                {
                    if (m_para.bSaveAsSFCls)
                    {
                        string resultNewUrl = sfclsResult.URL + "_" + "合并碎小区前";

                        BRIDADORBaseOper.DebugTool.yDebugStrTime("开始另存临时简单要素类:" + resultNewUrl);
                        if (m_para.bWriteLog)
                        {
                            BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始另存临时简单要素类:" + resultNewUrl, m_logPath);
                        }
                        BaseClsOper.bridadorClsSaveAs(sfclsResult, resultNewUrl);
                        BRIDADORBaseOper.DebugTool.yDebugStrTime("结束另存临时简单要素类");
                        if (m_para.bWriteLog)
                        {
                            BRIDADORBaseOper.DebugLog.AddLogByFullPath("结束另存临时简单要素类", m_logPath);
                        }
                    }
                    UnionSmallReg(sfclsResult, para.dSmallRegArea);
                }
                #endregion
            }
            #region 删除地类编码无效区
            if (m_para.bSaveAsSFCls)
            {
                string resultNewUrl = sfclsResult.URL + "_" + "删除无效区前";
                BRIDADORBaseOper.DebugTool.yDebugStrTime("开始另存临时简单要素类:" + resultNewUrl);
                if (m_para.bWriteLog)
                {
                    BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始另存临时简单要素类:" + resultNewUrl, m_logPath);
                }
                BaseClsOper.bridadorClsSaveAs(sfclsResult, resultNewUrl);
                BRIDADORBaseOper.DebugTool.yDebugStrTime("结束另存临时简单要素类");
                if (m_para.bWriteLog)
                {
                    BRIDADORBaseOper.DebugLog.AddLogByFullPath("结束另存临时简单要素类", m_logPath);
                }
            }
            BRIDADORBaseOper.DebugTool.yDebugStrTime(string.Format("开始删除无效区,原图元个数为:{0}", sfclsResult.Count));
            System.Environment.SetEnvironmentVariable("ThreadStatus", "开始删除无效区");
            if (m_para.bWriteLog)
            {
                BRIDADORBaseOper.DebugLog.AddLogByFullPath(string.Format("开始删除无效区,原图元个数为:{0}", sfclsResult.Count), m_logPath);
            }
            // Features whose 地类编码 is null are removed before any merging, so they never join a
            // dissolve group keyed on that field.
            string strFltDelNullRcds = string.Format("{0} is NULL", "地类编码");
            DelRcdsByExp(sfclsResult, strFltDelNullRcds);
            BRIDADORBaseOper.DebugTool.yDebugStrTime(string.Format("结束删除无效区,图元个数为:{0}", sfclsResult.Count));
            if (m_para.bWriteLog)
            {
                BRIDADORBaseOper.DebugLog.AddLogByFullPath(string.Format("结束删除无效区,图元个数为:{0}", sfclsResult.Count), m_logPath);
            }
            #endregion

            #region 区条件合并
            if (para.bUnionReg)
            {
                BRIDADORBaseOper.DebugTool.yDebugStrTime("区条件合并");
                System.Environment.SetEnvironmentVariable("ThreadStatus", "区条件合并");
                if (m_para.bWriteLog)
                {
                    BRIDADORBaseOper.DebugLog.AddLogByFullPath("区条件合并", m_logPath);
                }
                if (m_para.bSaveAsSFCls)
                {
                    string resultNewUrl = sfclsResult.URL + "_" + "区条件合并前";
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("开始另存临时简单要素类:" + resultNewUrl);
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始另存临时简单要素类:" + resultNewUrl, m_logPath);
                    }
                    BaseClsOper.bridadorClsSaveAs(sfclsResult, resultNewUrl);
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("结束另存临时简单要素类");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("结束另存临时简单要素类", m_logPath);
                    }
                }
                // With bEvaXXTBKD set, 线状地物宽度 joins the merge keys, so adjoining polygons that
                // differ only in width stay separate. Otherwise they merge whenever the four code
                // and ownership fields match.
                string[] unionRegFlds = null;
                if (m_para.bEvaXXTBKD)
                {
                    unionRegFlds = new string[] { "地类编码", "座落单位代码", "权属单位代码", "权属性质", "线状地物宽度" };
                }
                else
                {
                    unionRegFlds = new string[] { "地类编码", "座落单位代码", "权属单位代码", "权属性质" };
                }
                // bUseNewVersionUnion chooses between one dissolve into a temporary class that is
                // then copied back, and repeated in-place union passes on sfclsResult.
                if (para.bUseNewVersionUnion)
                {
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("使用提速后的区条件合并");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("使用提速后的区条件合并", m_logPath);
                    }
                    SFeatureCls sfclsResultTemp = null;
                    IVectorCls vectorResultTemp = null;
                    // This failure returns false after buffering, and possibly rebuild, have
                    // already changed sfclsResult.
                    vectorResultTemp = BaseClsOper.bridadorOpenTempClsFromCls(sfclsResult, ref db);
                    if (vectorResultTemp == null)
                    {
                        BRIDADORBaseOper.DebugTool.yDebugStr("区条件合并创建临时简单要素类失败");
                        if (m_para.bWriteLog)
                        {
                            BRIDADORBaseOper.DebugLog.AddLogByFullPath("区条件合并创建临时简单要素类失败", m_logPath);
                        }
                        return false;
                    }
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("开始获取需要合并的图元列表");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始获取需要合并的图元列表", m_logPath);
                    }
                    sfclsResultTemp = (SFeatureCls)vectorResultTemp;
                    // OIDs are read from sfclsResult with a null expression and moved one at a
                    // time into an ObjectIDs collection, the type SP_Dissolve takes. The list's
                    // Count is what gets logged as the original number.
                    List<long> lstOids = BaseClsOper.bridadorGetOidsByExp(sfclsResult, null);
                    ObjectIDs objOids = new ObjectIDs();
                    foreach (long oid in lstOids)
                    {
                        ObjectID obj = new ObjectID();
                        obj.Int64Val = oid;
                        objOids.Append(obj);
                    }
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("结束获取需要合并的图元列表");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("结束获取需要合并的图元列表", m_logPath);
                    }
                    MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis sa = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                    // Same 0.0001 tolerance as the fast topology rebuild. The progress bar is
                    // turned off for this analysis.
                    sa.Tolerance = 0.0001;
                    sa.ShowBar = false;
                    SPDissolveOption pDissolveOption = new SPDissolveOption();
                    pDissolveOption.FldNames = unionRegFlds;
                    pDissolveOption.MultiFeatureOpr = false;
                    BRIDADORBaseOper.DebugTool.yDebugStrTime(string.Format("原合并图元个数:{0}", lstOids.Count));
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath(string.Format("原合并图元个数:{0}", lstOids.Count), m_logPath);
                    }
                    // A failed dissolve is logged and ends the conversion, so the copy below
                    // runs only with a complete temporary class.
                    if (sa.SP_Dissolve(sfclsResult, sfclsResultTemp, pDissolveOption, objOids))
                    {
                        BRIDADORBaseOper.DebugTool.yDebugStrTime("区条件合并成功!");
                        if (m_para.bWriteLog)
                        {
                            BRIDADORBaseOper.DebugLog.AddLogByFullPath("区条件合并成功!", m_logPath);
                        }
                    }
                    else
                    {
                        BRIDADORBaseOper.DebugTool.yDebugStrTime("区条件合并失败!");
                        if (m_para.bWriteLog)
                        {
                            BRIDADORBaseOper.DebugLog.AddLogByFullPath("区条件合并失败!", m_logPath);
                        }
                        // On failure the analysis objects are disposed and the temporary class is
                        // closed before returning, because the cleanup after the success path is
                        // never reached.
                        objOids.Dispose();
                        pDissolveOption.Dispose();
                        sa.Dispose();
                        sfclsResultTemp.Close();
                        return false;
                    }
                    BRIDADORBaseOper.DebugTool.yDebugStrTime(string.Format("合并结果图元个数:{0}", sfclsResultTemp.Count));
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath(string.Format("合并结果图元个数:{0}", sfclsResultTemp.Count), m_logPath);
                    }
                    if (objOids != null)
                    {
                        objOids.Dispose();
                    }
                    if (pDissolveOption != null)
                    {
                        pDissolveOption.Dispose();
                    }
                    if (sa != null)
                    {
                        sa.Dispose();
                    }
                    #region 合并结果返回拷贝到sfclsResult
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("开始拷贝合并结果");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始拷贝合并结果", m_logPath);
                    }
                    // The dissolved features go back into sfclsResult, target first as in the
                    // filtered copy above. A failed copy is only logged; it does not make the
                    // method return false.
                    if (BaseClsOper.bridadorClsCopy(sfclsResult, sfclsResultTemp) == true)
                    {
                        BRIDADORBaseOper.DebugTool.yDebugStrTime("拷贝合并结果成功");
                        if (m_para.bWriteLog)
                        {
                            BRIDADORBaseOper.DebugLog.AddLogByFullPath("拷贝合并结果成功", m_logPath);
                        }
                    }
                    else
                    {
                        BRIDADORBaseOper.DebugTool.yDebugStrTime("拷贝合并结果失败");
                        if (m_para.bWriteLog)
                        {
                            BRIDADORBaseOper.DebugLog.AddLogByFullPath("拷贝合并结果失败", m_logPath);
                        }
                    }
                    if (sfclsResultTemp != null)
                    {
                        sfclsResultTemp.Close();
                    }
                    #endregion
                }
                else
                {
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("使用未提速的区条件合并");
                    if (m_para.bWriteLog)
                    {
                        BRIDADORBaseOper.DebugLog.AddLogByFullPath("使用未提速的区条件合并", m_logPath);
                    }
                    // Repeats CLR_UnionSame over all current OIDs until a pass leaves the feature
                    // count unchanged. For example, 100 features merging to 80, then 78, then 78
                    // stops after the third pass. bSameCount stays true while passes still change
                    // the count, and the OIDs are fetched again each pass because merging removes
                    // features.
                    List<long> lstSrcOids = null;
                    bool bSameCount = true;//合并后的个数和当前的个数相等
                    int counntBeforUnion = 0;
                    while (bSameCount)
                    {
                        lstSrcOids = BaseClsOper.bridadorGetOidsByExp(sfclsResult, null);
                        counntBeforUnion = sfclsResult.Count;
                        BridadorBaseClrCls.UnionSame.CLR_UnionSame(sfclsResult.Handle, lstSrcOids, unionRegFlds, new Hashtable(), false);
                        int countAfterUnion = sfclsResult.Count;
                        if (countAfterUnion == counntBeforUnion)
                        {
                            bSameCount = false;
                        }
                    }
                }

            }
            #endregion

            #region 叠加省级行政区代码
            // Overlay problems never fail the run. An empty or missing region class, a failed
            // temporary class or a failed OverlayXZQ is only reported, and the run continues with
            // the result as it was.
            if (para.bOverLayXZQ)
            {
                BRIDADORBaseOper.DebugTool.yDebugStrTime("开始叠加行政区");
                if (m_para.bWriteLog)
                {
                    BRIDADORBaseOper.DebugLog.AddLogByFullPath("开始叠加行政区", m_logPath);
                }
                if (sfclsXZQ == null || sfclsXZQ.Count == 0)
                {
                    BRIDADORBaseOper.DebugTool.yDebugStrTime("行政区为空,叠加失败");
                }
                else
                {
                    SFeatureCls sfclsResultTemp = null;
                    IVectorCls vectorResultTemp = null;
                    vectorResultTemp = BaseClsOper.bridadorOpenTempClsFromCls(sfclsResult, ref db);
                    if (vectorResultTemp == null)
                    {
                        BRIDADORBaseOper.DebugTool.yDebugStrTime("新建临时要素类失败,叠加行政区失败");
                    }
                    else
                    {
                        sfclsResultTemp = vectorResultTemp as SFeatureCls;
                        // OverlayXZQ writes into the temporary class with dOverLayXZQAreaTolo as
                        // its area tolerance. On failure, that class is freed through the shared
                        // db.
                        if (OverlayXZQ(sfclsResult, sfclsXZQ, sfclsResultTemp, para.dOverLayXZQAreaTolo) == false)
                        {
                            BRIDADORBaseOper.DebugTool.yDebugStrTime("叠加行政区失败");
                            BaseClsOper.bridadorFreeTempCls(sfclsResultTemp, db);
                        }
                        else
                        {
                            // Only a successful overlay is copied back into sfclsResult, target
                            // first.
                            BaseClsOper.bridadorClsCopy(sfclsResult, sfclsResultTemp);
                            BRIDADORBaseOper.DebugTool.yDebugStrTime("结束叠加行政区");
                            if (m_para.bWriteLog)
                            {
                                BRIDADORBaseOper.DebugLog.AddLogByFullPath("结束叠加行政区", m_logPath);
                            }
                        }
                    }
                }

            }
            #endregion

            #region 重算默认字段
            BRIDADORBaseOper.DebugTool.yDebugStrTime("重算默认字段");
            System.Environment.SetEnvironmentVariable("ThreadStatus", "重算默认字段");
            if (m_para.bWriteLog)
            {
                BRIDADORBaseOper.DebugLog.AddLogByFullPath("重算默认字段", m_logPath);
            }
            // Recalculation runs on the result after every stage that can change its geometry or
            // features.
            BaseToolOper.bridadorClsRecalcDefault(sfclsResult, false);
            #endregion
            #endregion
            // The filtered line class is freed only now, since the line index and the attribute
            // step depend on it. The comparison skips freeing when the temporary class is the
            // caller's own line class.
            if (sfclsXZDW != sfclsXZDW_Temp)
            {
                BaseClsOper.bridadorFreeTempCls(sfclsXZDW_Temp, db);
            }
            BRIDADORBaseOper.DebugTool.yDebugStrTime("缓冲完成");
            System.Environment.SetEnvironmentVariable("ThreadStatus", "缓冲完成");
            if (m_para.bWriteLog)
            {
                BRIDADORBaseOper.DebugLog.AddLogByFullPath("缓冲完成", m_logPath);
            }            
            // True means the required stages finished; an optional overlay or copy-back that
            // failed along the way was only logged.
            return true;
        }
    }
}
