/*
 * Runs the batch change for other features, where each usable feature of GApp.g_bgfwSfcls becomes
 * its own change range. OtherAlterOper scans the range features, keeps those with one of seven
 * 图斑归属 types and a 归属状态 of 新增 or 删除, and groups their ids by type. For each group it opens or
 * creates a project named after the group. For each id it then sets a one-feature temporary class
 * as OtherFeaAlterInfo.sfclsInputReg, runs the action through the driver, records failures in
 * GApp.g_resultDataTable and removes the temporary class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseAlter;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// F2变更
    /// </summary>
    public class OtherFeatureAlterCls
    {
        /// <summary>
        /// 其他要素批量变更
        /// </summary>
        public void OtherAlterOper(Dictionary<long, long> dicNewOlds=null)
        {
            // dicNewOlds maps a range oid to the id written into the failure table. Failures for
            // unmapped oids, or with a null dicNewOlds, are only logged.
            DebugTool.yDebugStr("正在进入其他要素批量变更");
            // Only the presence of the group layer 批量变更范围 is checked; the range features
            // themselves come from GApp.g_bgfwSfcls.
            GroupLayer gpLayer = BaseGlobalOper.bridadorMapCurGetGroupLayer("批量变更范围");
            if (gpLayer == null)
            {
                DebugTool.yDebugStr("获取变更范围图层失败或该图层为空!");
                return;
            }

            SFeatureCls sfBgfw = GApp.g_bgfwSfcls;
            if (sfBgfw == null || sfBgfw.Count == 0)
            {
                DebugTool.yDebugStr("获取变更范围图层失败或该图层为空!");
                return;
            }

            //注这里每个图斑之间变更方式并不相同,所以需循环读取变更范围图斑的属性值,与新的其他的图层变更方式加载到驱动器中问题
            List<string> typesXY = new List<string>() { "临时用地", "重要项目用地", "开发园区", "光伏板区", "推土区", "拆除未尽区", "无居民海岛" };
            // Only these seven 图斑归属 values and these two 归属状态 values are processed, and every
            // other feature is skipped.
            List<string> ops = new List<string>() { "新增", "删除" };

            // Maps a range oid to its action name. Only the first entry recorded for an oid is
            // kept.
            Dictionary<long, string> dicCorssTypeBGFWF = new Dictionary<long, string>();            //oid-varelsename
            // Maps a group key to the range oids in that group, without duplicates.
            Dictionary<string, List<long>> dicTypeVarelses = new Dictionary<string, List<long>>();  //strFLQZSLX-oids
            // Maps a range oid to its 项目名称, which is used in the failure table.
            Dictionary<long, string> dicBgfw_Key = new Dictionary<long, string>();                      //记录变更范围图斑与项目名的关联

            //实例化查询对象
            QueryDef spaTkFilter = new QueryDef();
            spaTkFilter.CursorType = SetCursorType.Static;
            // The filter drops null or empty 图斑归属 and 归属状态 up front. The loop checks them again to
            // catch whitespace-only values before trimming.
            spaTkFilter.Filter = string.Format("{0} is not null and {0}!='' and {1} is not null and {1}!=''", "图斑归属", "归属状态");
            RecordSet rstK = sfBgfw.Select(spaTkFilter);

            if (rstK != null)
            {
                rstK.MoveFirst();

                //查询结果不为空，执行操作
                while (!rstK.IsEOF)
                {
                    //获取当前记录变量
                    Record rStk = rstK.Att;

                    //判断记录变量是否为空
                    if (rStk == null)
                    {
                        //跳过当前记录，遍历下一条数据
                        rstK.MoveNext();
                        continue;
                    }

                    //图斑归属
                    string FLDTBGS = rStk.GetFldToStr("图斑归属");

                    //归属状态
                    string FLDGHZT = rStk.GetFldToStr("归属状态");

                    //图斑归属和归属状态不能为空
                    if (string.IsNullOrWhiteSpace(FLDTBGS) || string.IsNullOrWhiteSpace(FLDGHZT))
                    {
                        rstK.MoveNext();
                        continue;
                    }

                    string strProjName = rStk.GetFldToStr("项目名称");
                    if (strProjName == null) strProjName = "";

                    //清理空格
                    FLDTBGS = FLDTBGS.Trim();

                    FLDGHZT = FLDGHZT.Trim();

                    //判断归属状态是否为，新增或删除
                    if (!typesXY.Contains(FLDTBGS) || !ops.Contains(FLDGHZT))
                    {
                        rstK.MoveNext();
                        continue;
                    }

                    // 删除 becomes 擦除 in the action name.
                    if (FLDGHZT == "删除")
                    {
                        //涉及图元转换
                        FLDGHZT = "擦除";
                    }

                    //记录该类图斑存在的变更方式
                    string strKey = string.Format("{0}{1}变更范围", FLDTBGS, FLDGHZT);
                    // Example: 图斑归属 推土区 with 删除 gives action 推土区擦除变更范围 in group 推土区变更. With 新增,
                    // the action is 推土区新增变更范围 in the same group.
                    string strYuanSuKey = string.Format("{0}变更", FLDTBGS);

                    if (!dicTypeVarelses.ContainsKey(strYuanSuKey))
                    {
                        dicTypeVarelses.Add(strYuanSuKey, new List<long>() { rstK.CurrentID });
                    }
                    else
                    {
                        List<long> tlf = dicTypeVarelses[strYuanSuKey];

                        // An oid already in the group is not added again.
                        if (tlf == null) tlf = new List<long>();

                        //存储该对象
                        if (!tlf.Contains(rstK.CurrentID))
                        {
                            tlf.Add(rstK.CurrentID);
                        }

                        dicTypeVarelses[strYuanSuKey] = tlf;
                    }

                    //记录当前要素对应动作
                    if (!dicCorssTypeBGFWF.ContainsKey(rstK.CurrentID))
                    {
                        dicCorssTypeBGFWF.Add(rstK.CurrentID, strKey);
                    }

                    //记录该要素的项目名称
                    if (!dicBgfw_Key.ContainsKey(rstK.CurrentID))
                    {
                        dicBgfw_Key.Add(rstK.CurrentID, strProjName);
                    }

                    //继续下一个数据
                    rstK.MoveNext();

                }//end while

                //释放结果集
                rstK.Detach();
                rstK.Dispose();
            }

            //释放查询条件
            spaTkFilter.Dispose();

            //不存在变更动作
            if (dicCorssTypeBGFWF.Count == 0||dicTypeVarelses.Count==0)
            {

                // When nothing usable was found, the method returns without touching the display
                // flags.
                return;
            }


            //经过分析,发现其他要素的变更加载时需要按照要素顺序进行
            //需隔断对多选项目执行变更	
            OtherFeaAlterInfo.bShowBGResult = false;

            //循环同图斑类要素
            foreach (string strTypeKey in dicTypeVarelses.Keys)
            {
                // While the batch runs, bShowBGResult is false, and the get-temporary operations
                // copy it into AO_Driver._bShowBGResult.
                List<long> lFlistVarels = dicTypeVarelses[strTypeKey];

                if (lFlistVarels == null || lFlistVarels.Count == 0) continue;

                //打开或者创建项目
                if (!OtherFeaAlterMng.OpenOrCreatePrj(strTypeKey))
                {
                    // The group key doubles as the project name. When that project cannot be
                    // opened or created, every oid in the group is skipped.
                    DebugTool.yDebugStr(string.Format("图层[{1}]变更失败,打开或创建变更项目失败:{0}", strTypeKey, strTypeKey.Replace("变更", "")));
                    continue;
                }

                // Both inputs are reset for each group. With lCurOid at -1,
                // OtherFeaAlterGetTmpOper takes its range-filter branch and OtherFeaAlterDelGetTmp
                // rejects the call.
                OtherFeaAlterInfo.sfclsInputReg = null;
                OtherFeaAlterInfo.lCurOid = -1;

                //正式变更
                foreach (long lVrId in lFlistVarels)
                {
                    if (!dicCorssTypeBGFWF.ContainsKey(lVrId)) continue;

                    string strOpType = dicCorssTypeBGFWF[lVrId];

                    //环境错误
                    if (!GApp.g_driverobj.CheckEnv(strOpType))
                    {
                        // Actions missing from the driver configuration are logged and skipped,
                        // with no row in the failure table.
                        DebugTool.yDebugStr(string.Format("oid:{0},变更失败,变更动作不存在:{1},请检查配置", lVrId, strOpType));
                        continue;
                    }
                    //创建临时要素类
                    OtherFeaAlterInfo.sfclsInputReg = null;
                    // A temporary class holding only this range feature becomes the change range
                    // for the action. A null or empty class skips the oid.
                    IVectorCls ret = BaseClsOper.bridadorGetTempClsFromCls(sfBgfw, new List<long>() { lVrId });
                    if (ret != null)
                    {
                        OtherFeaAlterInfo.sfclsInputReg = ret as SFeatureCls;
                    }
                    //错误返回
                    if (OtherFeaAlterInfo.sfclsInputReg == null || OtherFeaAlterInfo.sfclsInputReg.Count == 0)
                    {
                        continue;
                    }

                    //执行变更动作
                    int ireg = GApp.g_driverobj.go(strOpType, false);

                    // Failure means a non-positive return from go or any error text left in
                    // AO_Driver.m_strErrorContent.
                    if (!(ireg > 0) || !string.IsNullOrWhiteSpace(AO_Driver.m_strErrorContent))
                    {

                        DebugTool.yDebugStr("当前" + strOpType + "变更失败,变更范围OID:" + lVrId+"可能原因:当前变更范围不需要变更,请自定查证");

                        string strPrjName = "";
                        if (dicBgfw_Key.ContainsKey(lVrId))
                        {
                            strPrjName = dicBgfw_Key[lVrId];
                        }
                        string strErrorContent = AO_Driver.m_strErrorContent;
                        // Without error text a default message is used. The stored text is
                        // prefixed with the action, as in "推土区新增变更范围:message".
                        if (string.IsNullOrWhiteSpace(strErrorContent))
                        {
                            strErrorContent = "变更图斑可能超出范围";
                        }
                        long lNewID = -1;
                        strErrorContent = string.Format("{0}:{1}", strOpType, strErrorContent);
                        if (GApp.g_resultDataTable != null)
                        {
                            if (dicNewOlds != null && dicNewOlds.ContainsKey(lVrId))
                            {
                                lNewID = dicNewOlds[lVrId];
                                GApp.g_resultDataTable.Rows.Add(new object[] { lNewID, strPrjName, strErrorContent });
                            }
                        }
                    }
                    //清理变更对象
                    if (ret != null)
                    {
                        // Whether the action succeeded or failed, the temporary class is closed,
                        // removed from its database and disposed before the next oid.
                        ret.Close();
                        if (ret.GDataBase != null)
                        {
                            SFeatureCls.Remove(ret.GDataBase, ret.ClsID);
                        }
                        //清理临时图层
                        (ret as SFeatureCls).Dispose();
                    }
                }//end foreach

            }
            //end foreach
            OtherFeaAlterInfo.bShowBGResult = true;
            // Restores the display flag for both OtherFeaAlterInfo and AO_Driver once all groups
            // are done.
            AO_Driver._bShowBGResult = true;
        }
    }
}
