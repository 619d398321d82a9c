/*
 * Adds per-category area figures to a layer of monitoring patches by overlaying it with a
 * land-class patch layer and a permanent basic-farmland patch layer. GetProcessItemInfoLst creates
 * a new feature dataset holding two empty intersection-result classes, then returns six steps in
 * order, each pairing a delegate with its URL arguments. The steps add the target fields and copy
 * JCBH into 图斑编号, intersect each overlay layer with the monitoring layer, and recompute the areas
 * on both results. They then collapse land-class codes into category markers, sum areas per patch
 * and category, and write the sums back onto matching monitoring patches. DeleteMidData later
 * removes the dataset named in StrGdbUrl and StrFdsName.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoDataBase;
using MapGIS.Analysis.SpatialAnalysis;

using System.Data;
using Bridador.ToolOper;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 监测图斑分析类 
    /// </summary>
    public class AnalysisJctb
    {
        /// <summary>
        /// Land-class patch source layer; its URL is cached next to it because the steps reopen
        /// classes by URL and never use the handle.
        /// </summary>
        private SFeatureCls m_sfclsDltb=null;
        private string m_strDltbUrl = "";

        /// <summary>
        /// Permanent basic-farmland patch source layer and its URL; both stay null and empty when
        /// the constructor gets null.
        /// </summary>
        private SFeatureCls m_sfclsYjjbnttb = null;
        private string m_strYjjbnttbUrl = "";

        /// <summary>
        /// Monitoring patch layer, the one the steps change; its URL is both an input and the
        /// target of the final update.
        /// </summary>
        private SFeatureCls m_sfclsJctb = null;
        private string m_strJctbUrl = "";

        /// <summary>
        /// URL of the database that holds the land-class layer. GetProcessItemInfoLst sets it only
        /// after PrepareData succeeds, and DeleteMidData needs it.
        /// </summary>
        private string m_strGdbUrl = "";
        /// <summary>
        /// Stays empty until GetProcessItemInfoLst succeeds, so reading it earlier gives no usable
        /// database.
        /// </summary>
        public string StrGdbUrl
        {
            get
            {
                return m_strGdbUrl;
            }
        }

        /// <summary>
        /// Name of the feature dataset PrepareData creates for the intermediate intersection
        /// classes; DeleteMidData removes the dataset with this name.
        /// </summary>
        private string m_strFdsName = "";
        /// <summary>
        /// Set together with StrGdbUrl, so both describe the same intermediate dataset.
        /// </summary>
        public string StrFdsName
        {
            get
            {
                return m_strFdsName;
            }
        }

        /// <summary>
        /// 分析监测图斑构造函数
        /// </summary>
        /// <param name="sfclsDltb">已格式化的地类图斑图层的简单要素类</param>
        /// <param name="sfclsYjjbnttb">已格式化的永久基本农田图斑图层的简单要素类</param>
        /// <param name="sfclsJctb">已格式化的监测图斑图层的简单要素类</param>
        public AnalysisJctb(SFeatureCls sfclsDltb, SFeatureCls sfclsYjjbnttb, SFeatureCls sfclsJctb)
                        
        {
            // Each URL is read only when its class is non-null. A null class leaves its URL empty,
            // and PrepareData then refuses to build a plan.
            m_sfclsDltb = sfclsDltb;
            if (m_sfclsDltb != null)
            {
                m_strDltbUrl = m_sfclsDltb.URL;
            }

            m_sfclsYjjbnttb = sfclsYjjbnttb;
            if (m_sfclsYjjbnttb != null)
            {
                m_strYjjbnttbUrl = m_sfclsYjjbnttb.URL;
            }

            m_sfclsJctb = sfclsJctb;
            if (m_sfclsJctb != null)
            {
                m_strJctbUrl = m_sfclsJctb.URL;
            }

            // Fills the three category code lists. The lists only ever grow through AddRange, and
            // this constructor is the one caller, so each instance loads them once.
            GetRelativeDlbms();
        }


        /// <summary>
        /// Monitoring-layer field that receives the JCBH value. UpdateJctb matches patches to
        /// computed sums through this field.
        /// </summary>
        const string STR_JCTB_FLDNAME_TBBH = "图斑编号";
        const string STR_JCTB_FLDALIASNAME_TBBH = "TBBH";

        /// <summary>
        /// Each 面积 pair names a double field added to the monitoring layer and its alias;
        /// UpdateJctb writes the summed area into it.
        /// </summary>
        const string STR_JCTB_FLDNAME_STMJ = "水田面积";
        const string STR_JCTB_FLDALIASNAME_STMJ = "STMJ";

        const string STR_JCTB_FLDNAME_SJDMJ = "水浇地面积";
        const string STR_JCTB_FLDALIASNAME_SJDMJ = "SJDMJ";

        const string STR_JCTB_FLDNAME_HDMJ = "旱地面积";
        const string STR_JCTB_FLDALIASNAME_HDMJ = "HDMJ";

        const string STR_JCTB_FLDNAME_QTNYDMJ = "其他农用地面积";
        const string STR_JCTB_FLDALIASNAME_QTNYDMJ = "QTNYDMJ";

        const string STR_JCTB_FLDNAME_JSYDMJ = "建设用地面积";
        const string STR_JCTB_FLDALIASNAME_JSYDMJ = "JSYDMJ";

        const string STR_JCTB_FLDNAME_WLYDMJ = "未利用地面积";
        const string STR_JCTB_FLDALIASNAME_WLYDMJ = "WLYDMJ";

        /// <summary>
        /// Also read from the farmland intersection result, where CalArea stores the deducted
        /// farmland area under this same field name.
        /// </summary>
        const string STR_JCTB_FLDNAME_JBNTMJ = "基本农田面积";
        const string STR_JCTB_FLDALIASNAME_JBNTMJ = "JBNTMJ";


        /// <summary>
        /// Source field on the monitoring layer whose values SetTbbh copies into 图斑编号.
        /// </summary>
        const string STR_JCTB_FLDNAME_JCBH = "JCBH";


        /// <summary>
        /// Land-class codes that ResetDlbmOfDltbInterJctbDelegate rewrites to 0000, 1111 and 2222.
        /// Codes in none of the lists, such as 0101, 0102 and 0103, keep their own value.
        /// </summary>
        List<string> m_lstOtherNydDlbm = new List<string>();
        List<string> m_lstJsydDlbm = new List<string>();
        List<string> m_lstWlydDlbm = new List<string>();

        /// <summary>
        /// Loads the code lists for the three categories. No code appears in two lists, so the
        /// if/else chain in ResetDlbmOfDltbInterJctbDelegate gives each code at most one marker.
        /// </summary>
        private void GetRelativeDlbms()
        {
            //其他农用地
            m_lstOtherNydDlbm.AddRange(new string[]{
                        "0201","0202","0203","0204",
                        "0301","0302","0303","0304","0305","0306","0307",
                        "0401","0402","0403",
                        "1006",
                        "1103",
                        "1104",
                        "1107",
                        "1202",
                        "1203"});


            //建设用地
            m_lstJsydDlbm.AddRange(new string[] {
                "05H1",
                "0508",
                "0601",
                "0602",
                "0603",
                "0701",
                "0702",
                "08H1",
                "08H2",
                "0809",
                "0810",
                "09",
                "1001",
                "1002",
                "1003",
                "1004",
                "1005",
                "1007",
                "1008",
                "1009",
                "1109",
                "1201"});

            //未利用地
            m_lstWlydDlbm.AddRange(new string[] {
                "0404",
                "1101",
                "1102",
                "1105",
                "1106",
                "1108",
                "1110",
                "1204",
                "1205",
                "1206",
                "1207"});
        }



        /// <summary>
        /// 获取分析处理集合
        /// </summary>
        /// <returns>处理项集合</returns>
        public List<ProcessItemInfo> GetProcessItemInfoLst()
        {
            // PrepareData fills these four values. The two result URLs are only known once the
            // dataset name has been generated.
            string strDltbInterJctbUrl = "";
            string strYjjbnttbInterJctbUrl = "";
            string strGdbUrl = "";
            string strFdsName = "";
            // A missing input layer or a failed class creation yields null, not an empty list, so
            // callers must check for null before running steps.
            if (!PrepareData(ref strDltbInterJctbUrl, ref strYjjbnttbInterJctbUrl, ref strGdbUrl, ref strFdsName))
            {
                return null;
            }


            // Stored only on success, so DeleteMidData acts on the dataset this call created.
            m_strGdbUrl = strGdbUrl;
            m_strFdsName = strFdsName;

            // The order of the list is the run order, and each step reads what an earlier one
            // wrote. The intersections carry 图斑编号 from step 1. The area recalculations overwrite
            // the copied attribute areas with the areas of the clipped pieces. Code reset and
            // CalArea must finish before the final grouping, which only recognises the collapsed
            // codes and reads the derived 基本农田面积.
            List<ProcessItemInfo> lstProcessItemInfo = new List<ProcessItemInfo>();
            

            //1.为监测图斑添加新加字段，且将JCBH字段值赋给新加字段
            ProcessItemInfo processItemInfoAddFieldAndSetTbbh = new ProcessItemInfo();
            processItemInfoAddFieldAndSetTbbh.StrItemName = "添加字段且赋图斑编号";
            processItemInfoAddFieldAndSetTbbh.StrExecutingDescription = "为监测图斑添加新加的字段，且将JCBH的值赋给新加的图斑编号字段";
            processItemInfoAddFieldAndSetTbbh.EnumProgressStatus = EnumProgressStatus.Default;
            // ObjectValue is an object[] whose length and string types each delegate checks before
            // running.
            processItemInfoAddFieldAndSetTbbh.ObjectValue = new object[] { m_strJctbUrl };
            processItemInfoAddFieldAndSetTbbh.FuncDelegate = AddFieldsAndSetTbbhDelegate;
            lstProcessItemInfo.Add(processItemInfoAddFieldAndSetTbbh);

            //2.地类图斑，监测图斑求交
            ProcessItemInfo processItemInfoDltbInterJctb = new ProcessItemInfo();
            processItemInfoDltbInterJctb.StrItemName = ("地类图斑与监测图斑求交");
            processItemInfoDltbInterJctb.StrExecutingDescription = "地类图斑与监测图斑求交";
            processItemInfoDltbInterJctb.EnumProgressStatus = EnumProgressStatus.Default;
            // Argument order is source, target, result. The delegate opens all three by URL and
            // writes the overlay into the empty class PrepareData created.
            processItemInfoDltbInterJctb.ObjectValue = new object[] { m_strDltbUrl, m_strJctbUrl, strDltbInterJctbUrl };
            processItemInfoDltbInterJctb.FuncDelegate = IntersectBetweenTwoSfclsDelegate;
            lstProcessItemInfo.Add(processItemInfoDltbInterJctb);


            //3.永久基本农田图斑，监测图斑求交
            ProcessItemInfo processItemInfoYjjbnttbInterJctb = new ProcessItemInfo();
            processItemInfoYjjbnttbInterJctb.StrItemName = "永久基本农田图斑与监测图斑求交";
            processItemInfoYjjbnttbInterJctb.StrExecutingDescription = "永久基本农田图斑与监测图斑求交";
            processItemInfoYjjbnttbInterJctb.EnumProgressStatus = EnumProgressStatus.Default;
            processItemInfoYjjbnttbInterJctb.ObjectValue = new object[] { m_strYjjbnttbUrl, m_strJctbUrl, strYjjbnttbInterJctbUrl };
            processItemInfoYjjbnttbInterJctb.FuncDelegate = IntersectBetweenTwoSfclsDelegate;
            lstProcessItemInfo.Add(processItemInfoYjjbnttbInterJctb);


            //4.求交得到的简单要素类面积重算
            ProcessItemInfo processItemInfoReCalArea = new ProcessItemInfo();
            processItemInfoReCalArea.StrItemName = "面积重算1";
            processItemInfoReCalArea.StrExecutingDescription = "地类图斑与监测图斑求交得到的简单要素类面积重算（字段:[图斑面积]）";
            processItemInfoReCalArea.EnumProgressStatus = EnumProgressStatus.Default;
            // Second element is the field that receives the recomputed area; an empty name makes
            // the delegate fail without computing.
            processItemInfoReCalArea.ObjectValue = new object[] { strDltbInterJctbUrl, "图斑面积" };
            processItemInfoReCalArea.FuncDelegate = RecalAreaOfSfclsDltbInterJctbDelegate;
            lstProcessItemInfo.Add(processItemInfoReCalArea);


            ProcessItemInfo processItemInfoReCalArea2 = new ProcessItemInfo();
            processItemInfoReCalArea2.StrItemName = "面积重算2";
            processItemInfoReCalArea2.StrExecutingDescription = "永久基本农田与监测图斑求交得到的简单要素类面积重算（字段:[基本农田图斑面积]）,且对其中[基本农田面积]根据公式重新计算）";
            processItemInfoReCalArea2.EnumProgressStatus = EnumProgressStatus.Default;
            // The farmland result gets its area in 基本农田图斑面积, which CalArea then reads as the base
            // for the deducted farmland area.
            processItemInfoReCalArea2.ObjectValue = new object[] { strYjjbnttbInterJctbUrl, "基本农田图斑面积" };
            processItemInfoReCalArea2.FuncDelegate = RecalAreaOfYjjbnttbInterJctbDelegate;
            lstProcessItemInfo.Add(processItemInfoReCalArea2);


            //5.分别在地类图斑与监测图斑求交的结果类中 更新地类编码
            ProcessItemInfo processItemInfoUpdDlbmInDltbInterJctb = new ProcessItemInfo();
            processItemInfoUpdDlbmInDltbInterJctb.StrItemName = "重置地类图斑与监测图斑求交结果";
            processItemInfoUpdDlbmInDltbInterJctb.StrExecutingDescription = "重置求交结果中地类编码值（其他农用地用范畴用0000表示;建设用地范畴用1111表示;未利用地用2222表示）";
            processItemInfoUpdDlbmInDltbInterJctb.EnumProgressStatus = EnumProgressStatus.Default;
            // Only the land-class result is recoded; the farmland result is later summed per patch
            // without regard to code.
            processItemInfoUpdDlbmInDltbInterJctb.ObjectValue = new object[] { strDltbInterJctbUrl };
            processItemInfoUpdDlbmInDltbInterJctb.FuncDelegate = ResetDlbmOfDltbInterJctbDelegate;
            lstProcessItemInfo.Add(processItemInfoUpdDlbmInDltbInterJctb);


            //6.从地类图斑，永久基本农田与监测图斑求交结果中获取各类面积数据,且更新监测图斑
            ProcessItemInfo processItemInfoGetAreaFromInterResultAndUpdateJctb = new ProcessItemInfo();
            processItemInfoGetAreaFromInterResultAndUpdateJctb.StrItemName = "更新监测图斑";
            processItemInfoGetAreaFromInterResultAndUpdateJctb.StrExecutingDescription = "1.分别从地类图斑、永久基本农田图斑与监测图斑求交结果中获取各类面积;2.更新监测图斑";
            processItemInfoGetAreaFromInterResultAndUpdateJctb.EnumProgressStatus = EnumProgressStatus.Default;
            // Both intersection results feed the sums, and the third URL identifies the monitoring
            // layer that is updated.
            processItemInfoGetAreaFromInterResultAndUpdateJctb.ObjectValue = new object[] { strDltbInterJctbUrl, strYjjbnttbInterJctbUrl, m_strJctbUrl };
            processItemInfoGetAreaFromInterResultAndUpdateJctb.FuncDelegate = GetGroupValueOfInterResultAndUpdateJctbDelegate;
            lstProcessItemInfo.Add(processItemInfoGetAreaFromInterResultAndUpdateJctb);

            return lstProcessItemInfo;
        }


        /// <summary>
        /// Creates the empty result classes inside a new dataset named by
        /// CommonOprClass.GetStrByDateTime, then releases the handles, since every step reopens
        /// classes by URL. It returns false if any input layer is null or either class cannot be
        /// created.
        /// </summary>
        bool PrepareData(ref string strDltbInterJctbUrl, ref string strYjjbnttbInterJctbUrl, ref string strGdbUrl,ref string strFdsName)
        {
            if( m_sfclsDltb == null||m_sfclsJctb==null||m_sfclsYjjbnttb==null)
            {
                return false;
            }           

            string strInputGdbUrl = m_sfclsDltb.GDataBase.URL;
            strGdbUrl = strInputGdbUrl;

            // A fresh dataset name per call keeps separate runs' intermediate classes apart under
            // the same database.
            strFdsName = CommonOprClass.GetStrByDateTime();
            
            //定义结果目录和路径
            string strInterFdsUrl = string.Format("{0}/ds/{1}/sfcls", strInputGdbUrl, strFdsName);

            strDltbInterJctbUrl = string.Format("{0}/{1}", strInterFdsUrl, "DLTB_INTER_JCTB");


            SFeatureCls sfclsDltbInterJctb = null;
            SFeatureCls sfclsYjjbnttbInterJctb = null;


            // Becomes false on the first creation that returns a non-positive code. The second
            // class is then not attempted, and its URL stays empty.
            bool bIsNewCl = true;

            //1.创建新的求交结果要素类
            if (BaseClsOper.bridadorNewCls(strDltbInterJctbUrl, m_sfclsDltb, ref sfclsDltbInterJctb, true) <= 0)
            {
                bIsNewCl = false;
            }

            //2.创建新的处理后的要素类
            if (bIsNewCl)
            {
                strYjjbnttbInterJctbUrl = string.Format("{0}/{1}", strInterFdsUrl, "YJJBNT_INTER_JCTB");
                // Both result classes are created from m_sfclsDltb as the template passed to
                // bridadorNewCls.
                if (BaseClsOper.bridadorNewCls(strYjjbnttbInterJctbUrl, m_sfclsDltb, ref sfclsYjjbnttbInterJctb, true) <= 0)
                {
                    bIsNewCl = false;
                }
            }


            // Releases both handles even when one is still null or a creation failed.
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfclsDltbInterJctb, sfclsYjjbnttbInterJctb });

            return bIsNewCl;
        }

        /// <summary>
        /// Step 1: ensures 图斑编号 and the seven area fields exist on the monitoring layer, then
        /// copies JCBH into 图斑编号. Fields that already exist are logged and kept. A failed append
        /// stops the remaining appends and skips the copy.
        /// </summary>
        private bool AddFieldsAndSetTbbhDelegate(object obj, ProcessItemInfo processItemInfo)
        {
            // Without a ProcessItemInfo there is nowhere to report status, so the step returns
            // false and records nothing.
            if (processItemInfo == null)
            {
                return false;
            }

            object[] objArray = obj as object[];
            if (objArray == null || objArray.Length != 1
                 || !(objArray[0] is string))
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "当前传入的参数非法!" });
                return false;
            }

            //0.获取参数
            string strJctb = (string)objArray[0];

            //1.打开监测图斑简单要素类
            SFeatureCls sfclsJctb = CommonOprClass.OpenSfclsByUrl(strJctb);
            // A failed open sets Fail but adds no log entry.
            if (sfclsJctb == null)
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                return false;
            }            

            bool bRes = true;

            //2.1添加[图斑编号]字段

            if (BaseFldOper.bridadorGetFieldNo(sfclsJctb, STR_JCTB_FLDNAME_TBBH, false) < 0)
            {
                // 图斑编号 is a string field while the seven area fields are doubles, so SetTbbh,
                // which refuses type mismatches, needs JCBH to be a string field as well.
                bRes = (BaseFldOper.bridadorAppendFld(sfclsJctb, STR_JCTB_FLDNAME_TBBH, FieldType.FldStr, 1, 10, 2, STR_JCTB_FLDALIASNAME_TBBH, null) > 0);

                if (!bRes)
                {
                    processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = string.Format("添加字段[{0}]失败!", STR_JCTB_FLDNAME_TBBH) });
                }
                else
                {
                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = string.Format("添加字段[{0}]成功!", STR_JCTB_FLDNAME_TBBH) });
                }
            }
            else
            {
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = string.Format("字段[{0}]已存在!", STR_JCTB_FLDNAME_TBBH) });             
            }






            //2.2添加需计算的各字段名称
            if (bRes)
            {
                // Maps field name to alias for the seven area fields. The loop adds missing ones,
                // and bRes keeps the last result, so a break leaves it false.
                Dictionary<string, string> dicCalName = new Dictionary<string, string>();
                dicCalName.Add(STR_JCTB_FLDNAME_STMJ, STR_JCTB_FLDALIASNAME_STMJ);
                dicCalName.Add(STR_JCTB_FLDNAME_SJDMJ, STR_JCTB_FLDALIASNAME_SJDMJ);
                dicCalName.Add(STR_JCTB_FLDNAME_HDMJ, STR_JCTB_FLDALIASNAME_HDMJ);
                dicCalName.Add(STR_JCTB_FLDNAME_QTNYDMJ, STR_JCTB_FLDALIASNAME_QTNYDMJ);
                dicCalName.Add(STR_JCTB_FLDNAME_JSYDMJ, STR_JCTB_FLDALIASNAME_JSYDMJ);
                dicCalName.Add(STR_JCTB_FLDNAME_WLYDMJ, STR_JCTB_FLDALIASNAME_WLYDMJ);
                dicCalName.Add(STR_JCTB_FLDNAME_JBNTMJ, STR_JCTB_FLDALIASNAME_JBNTMJ);

                foreach (string strFldName in dicCalName.Keys)
                {
                    if (BaseFldOper.bridadorGetFieldNo(sfclsJctb, strFldName, false) < 0)
                    {
                        bRes = (BaseFldOper.bridadorAppendFld(sfclsJctb, strFldName, FieldType.FldDouble, 1, 15, 2, dicCalName[strFldName], null) > 0);
                        if (!bRes)
                        {
                            processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                            processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = string.Format("添加字段[{0}]失败!", strFldName) });
                            break;
                        }
                        else
                        {
                            processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = string.Format("添加字段[{0}]成功!", strFldName) });
                        }
                    }
                    else
                    {
                        processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = string.Format("字段[{0}]已存在!", strFldName) });
                        continue;
                    }
                }
            }


            //3.赋值图斑编号
            if (bRes)
            {
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = ("开始将JCBH字段的值赋给图斑编号") });
                // Runs only when every field is present; the step reports Success only after the
                // copy succeeds.
                if (SetTbbh(sfclsJctb, STR_JCTB_FLDNAME_JCBH, STR_JCTB_FLDNAME_TBBH))
                {
                    processItemInfo.EnumProgressStatus = EnumProgressStatus.Success;
                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = ("赋值成功") });
                }
                else
                {
                    bRes = false;
                    processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = ("赋值失败") });
                }
            }
            // Released on every path after a successful open, including failed appends.
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfclsJctb });
            return bRes;
        }

        /// <summary>
        /// Step 2 and step 3 share this delegate: it overlays arguments 0 and 1 by intersection
        /// into the class at argument 2 with tolerance 0.0001. Success also requires the result to
        /// contain 图斑编号0, the column the final grouping keys on.
        /// </summary>
        private bool IntersectBetweenTwoSfclsDelegate(object obj, ProcessItemInfo processItemInfo)
        {
            if (processItemInfo == null)
            {
                return false;
            }

            object[] objArray = obj as object[];
            if (objArray == null || objArray.Length != 3
                 || !(objArray[0] is string)
                 || !(objArray[1] is string) || !(objArray[2] is string))
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "当前传入的参数非法!" });
                return false;
            }

            //0.获取参数
            bool bRes = true;
            SFeatureCls sfclsSrc = CommonOprClass.OpenSfclsByUrl((string)objArray[0]);
            SFeatureCls sfclsTarget = CommonOprClass.OpenSfclsByUrl((string)objArray[1]);
            SFeatureCls sfclsResult = CommonOprClass.OpenSfclsByUrl((string)objArray[2]);

            // Any class that fails to open makes the step fail without a log entry; all three
            // handles are still released below.
            if (!(sfclsSrc != null && sfclsTarget != null && sfclsResult != null))
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                bRes = false;
            }
            else if (CommonOprClass.GetSpatialAnalyisResult(sfclsSrc, sfclsTarget, sfclsResult, OverlayType.Intersect, 0.0001) && sfclsResult != null && BaseFldOper.bridadorGetFieldNo(sfclsResult, "图斑编号0", false) >= 0)
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Success;
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = ("求交成功!") });
            }
            else
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = ("求交失败!") });
                bRes = false;
            }

            //3.释放资源
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfclsSrc, sfclsTarget, sfclsResult });
            return bRes;
        }

        /// <summary>
        /// Step 4a: recomputes the land-class result's areas into the named field through
        /// ExCuteTool.BridadorCalcEllipseArea, which reports success with a positive return. The
        /// grouping step sums this field per patch.
        /// </summary>
        private bool RecalAreaOfSfclsDltbInterJctbDelegate(object obj, ProcessItemInfo processItemInfo)
        {
            if (processItemInfo == null)
            {
                return false;
            }

            object[] objArray = obj as object[];
            if (objArray == null || objArray.Length != 2
                 || !(objArray[0] is string) || !(objArray[1] is string))
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "当前传入的参数非法!" });
                return false;
            }

            //0.获取参数
           

            SFeatureCls sfcls = CommonOprClass.OpenSfclsByUrl((string)objArray[0]);

            bool bRes = true;
            if (sfcls == null)
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                bRes = false;
            }
            else
            {
                string strAreaFldName = (string)objArray[1];
                if (string.IsNullOrEmpty(strAreaFldName))
                {
                    processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "未指定重算面积放置的字段" });
                    bRes = false;
                }
                else
                {
                    // The failure message points at the spatial reference, which the area
                    // calculation depends on.
                    bRes = (ExCuteTool.BridadorCalcEllipseArea(sfcls, "", strAreaFldName, 2) > 0);
                    if (!bRes)
                    {
                        processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                        processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "对地类图斑和简单要素类求交结果重算面积失败。确保参考系正确!" });
                    }
                    else
                    {
                        processItemInfo.EnumProgressStatus = EnumProgressStatus.Success;
                        processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = "对地类图斑和简单要素类求交结果重算面积成功" });
                    }
                }
            }            

            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfcls });
            return bRes;
        }

        /// <summary>
        /// Step 4b: writes area into 基本农田图斑面积 as in step 4a, then runs CalArea to derive 基本农田面积 and
        /// 扣除地类面积 from it. CalArea does not run when the area tool fails.
        /// </summary>
        private bool RecalAreaOfYjjbnttbInterJctbDelegate(object obj, ProcessItemInfo processItemInfo)
        {
            if (processItemInfo == null)
            {
                return false;
            }

            object[] objArray = obj as object[];
            if (objArray == null || objArray.Length != 2
                 || !(objArray[0] is string) || !(objArray[1] is string))
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "当前传入的参数非法!" });
                return false;
            }

            //0.获取参数
            SFeatureCls sfcls = CommonOprClass.OpenSfclsByUrl((string)objArray[0]);

            // Unlike step 4a, this returns at once without reaching the release call, since
            // nothing was opened.
            if (sfcls == null)
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                return false;
            }

            bool bRes = true;
            string strAreaFldName = (string)objArray[1];
            if (string.IsNullOrEmpty(strAreaFldName))
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "未指定重算面积放置的字段" });
                bRes = false;
            }
            else
            {
                bRes = (ExCuteTool.BridadorCalcEllipseArea(sfcls, "", strAreaFldName, 2) > 0);

                if (!bRes)
                {
                    processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "对永久基本农田图斑和简单要素类求交结果重算面积失败。确保参考系正确!" });
                }
                else
                {
                    string strErrorMsg = "";
                    // CalArea reports its reason through strErrorMsg, which is appended to the
                    // Fail log.
                    if (!CalArea(sfcls, ref strErrorMsg))
                    {
                        processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                        processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = ("永久基本农田图斑中[基本农田面积]计算失败，原因：") + strErrorMsg });
                        bRes = false;
                    }
                    else
                    {
                        processItemInfo.EnumProgressStatus = EnumProgressStatus.Success;
                        processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = ("永久基本农田图斑中[基本农田面积]计算成功") });
                    }
                }
            }          

            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfcls });
            return bRes;
        }

        /// <summary>
        /// Step 5: replaces each land-class code in the land-class result with the marker for its
        /// category, so one grouping key covers many codes. Records whose code is in no list keep
        /// it. Any later code in 0101, 0102 or 0103 still maps to its own field, and every other
        /// code is grouped and ignored.
        /// </summary>
        private bool ResetDlbmOfDltbInterJctbDelegate(object obj, ProcessItemInfo processItemInfo)
        {
            if (processItemInfo == null)
            {
                return false;
            }

            object[] objArray = obj as object[];
            if (objArray == null || objArray.Length != 1
                 || !(objArray[0] is string))
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "当前传入的参数非法!" });
                return false;
            }

            //0.获取参数
            SFeatureCls sfclsResult = CommonOprClass.OpenSfclsByUrl((string)objArray[0]);

            if (sfclsResult == null)
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                return false;
            }


            //1.根据字段名称获得字段序号
            const string strFldDlbm = "地类编码";
            // The code is read by field name inside the loop, but the write buffer is built on
            // this field index.
            int iNoFldDlbm = BaseFldOper.bridadorGetFieldNo(sfclsResult, strFldDlbm, false);

            if (iNoFldDlbm < 0)
            {
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = string.Format("当前缺少字段[{0}]", strFldDlbm) });
                CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfclsResult });
                return false;
            }

            //1.开启更新缓存
            UpdateBuffer updBuf = null;
            bool bRes = true;

            //2.取出对象
            RecordSet objSet = CommonOprClass.GetRecoreSetByFilterAndSpa(sfclsResult);

            // An empty class counts as failure because MoveFirst returns false, so a result with
            // no intersections stops here.
            if (objSet == null || !objSet.MoveFirst())
            {
                bRes = false;
                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "未获取到简单要素类的数据" });
            }
            else
            {
                //3.开启写缓存
                updBuf = sfclsResult.BatUpdateAtt(new short[] { (short)iNoFldDlbm });

                while (!(objSet.IsEOF))
                {
                    //4.取得对象
                    Record rd = objSet.Att;
                    // Example: code 0305 is in the other-farmland list and becomes 0000, 1001
                    // becomes 1111, 1101 becomes 2222, and 0101 gets no row and stays 0101.
                    string strTbbh = CommonOprClass.GetStrValueOfRecord(rd, strFldDlbm);
                    long lID = objSet.CurrentID;

                    //5.按地类编码所属范畴重置地类编码
                    if(m_lstOtherNydDlbm.Contains(strTbbh))
                    {
                        updBuf.AddRow(lID, new object[] { "0000" });
                    }
                    else if(m_lstJsydDlbm.Contains(strTbbh))
                    {
                        updBuf.AddRow(lID, new object[] { "1111" });
                    }
                    else if(m_lstWlydDlbm.Contains(strTbbh))
                    {
                        updBuf.AddRow(lID, new object[] { "2222" });
                    }

                    objSet.MoveNext();
                }

                //7.写入数据库
                bRes = updBuf.FlushBuff();

                if (bRes)
                {
                    processItemInfo.EnumProgressStatus = EnumProgressStatus.Success;
                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = "对地类图斑与监测图斑求交结果统一赋值成功" });
                }
                else
                {
                    processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "对地类图斑与监测图斑求交结果统一赋值失败" });
                }
            }

            // Released on every path after the class opened, including the empty-record path where
            // updBuf is still null.
            CommonOprClass.ReleaseRecordSet(new RecordSet[] { objSet });
            CommonOprClass.ReleaseIDisposableObjs(new IDisposable[] { updBuf });
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfclsResult });
            return bRes;
        }

        /// <summary>
        /// Step 6: sums areas per patch from both intersection results into a dictionary keyed by
        /// 图斑编号, then writes the dictionary to the monitoring layer through UpdateJctb. All three
        /// classes must open. Every path falls through to the single release at the end, so nothing
        /// is returned early.
        /// </summary>
        private bool GetGroupValueOfInterResultAndUpdateJctbDelegate(object obj, ProcessItemInfo processItemInfo)
        {


            bool bRes = true;

            SFeatureCls sfclsDLTB_INTER_JCTB=null;
            SFeatureCls sfclsYJJBNTTB_INTER_JCTB = null;
            SFeatureCls sfclsJCTB = null;



            if (processItemInfo == null)
            {
                bRes = false;
            }
            else
            {
                //0.获取参数
                object[] objArray = obj as object[];
                if (objArray == null || objArray.Length != 3
                     || !(objArray[0] is string)
                     || !(objArray[1] is string)
                     || !(objArray[2] is string))
                {
                    processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Fail, StrLog = "当前传入的参数非法!" });                    
                    bRes = false;            
                }
                else
                {
                     sfclsDLTB_INTER_JCTB = CommonOprClass.OpenSfclsByUrl((string)objArray[0]);
                     sfclsYJJBNTTB_INTER_JCTB = CommonOprClass.OpenSfclsByUrl((string)objArray[1]);
                     // This handle gates the step only; UpdateJctb opens the monitoring layer
                     // again from m_strJctbUrl.
                     sfclsJCTB = CommonOprClass.OpenSfclsByUrl((string)objArray[2]);

                    if (sfclsDLTB_INTER_JCTB == null || sfclsYJJBNTTB_INTER_JCTB == null || sfclsJCTB == null)
                    {
                        processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                        bRes = false;
                    }
                    else
                    {
                        // Per-patch accumulator: the land-class pass fills the six category areas
                        // and the farmland pass adds the farmland area to the same entry.
                        Dictionary<string, NewClnDataInfo> dic = new Dictionary<string, NewClnDataInfo>();



                        //1.从地类图斑和监测图斑求交结果中获取各地类分组的面积
                        DataTable dtDltbInterJctb = CommonOprClass.ConvertSfclsToDt(sfclsDLTB_INTER_JCTB);

                        if (dtDltbInterJctb == null)
                        {
                            processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                            bRes = false;

                        }
                        else
                        {

                            // Groups rows by patch id and code and sums areas, each rounded to 2
                            // decimals first. Example: pieces of 1.234 and 2.346 in one group give
                            // 1.23 + 2.35 = 3.58. Every row needs a non-null area, since
                            // Field<double> cannot return DBNull.
                            var results =

                                (from d in dtDltbInterJctb.AsEnumerable()
                                 group d by new { TBBH = d.Field<string>("图斑编号0"), DLBM = d.Field<string>("地类编码") } into g
                                 select new
                                 {
                                     TBBH = g.Key.TBBH,
                                     DLBM = g.Key.DLBM,
                                     SUM = g.Sum(d => Math.Round(d.Field<double>("图斑面积"), 2))
                                 }).ToList();

                            //对计算结果进行归类
                            foreach (var item in results)
                            {
                                string strTbbh = item.TBBH;

                                // Pieces without a patch id cannot be matched to a monitoring
                                // patch, so they are dropped.
                                if (string.IsNullOrEmpty(strTbbh))
                                {
                                    continue;
                                }

                                NewClnDataInfo info = null;

                                if (dic.ContainsKey(strTbbh))
                                {
                                    info = dic[strTbbh];
                                }
                                else
                                {
                                    info = new NewClnDataInfo();
                                    dic.Add(strTbbh, info);
                                }

                                string strDlbm = item.DLBM;
                                double dzj = item.SUM;

                                // Six codes are recognised: the three cropland codes kept by step
                                // 5 and its three markers. Each (patch, code) pair occurs once in
                                // the grouping, so no assignment overwrites another.
                                if (strDlbm == "0101")
                                {
                                    info.DStmj = dzj;
                                }
                                else if (strDlbm == "0102")
                                {
                                    info.DSjdmj = dzj;
                                }
                                else if (strDlbm == "0103")
                                {
                                    info.DHdmj = dzj;
                                }
                                else if (strDlbm == "0000")
                                {
                                    info.DQtnydmj = dzj;
                                }
                                else if (strDlbm == "1111")
                                {
                                    info.DJsydmj = dzj;
                                }
                                else if (strDlbm == "2222")
                                {
                                    info.DWlydmj = dzj;
                                }

                                dic[strTbbh] = info;
                            }

                            processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = "完成从地类图斑与监测图斑求交结果中获取面积数据" });

                            //2.求出永久基本求交后的面积

                            DataTable dtYjjbnttbInterJctbDt = CommonOprClass.ConvertSfclsToDt(sfclsYJJBNTTB_INTER_JCTB);
                            if (dtYjjbnttbInterJctbDt == null)
                            {
                                processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                                bRes = false;

                            }
                            else
                            {

                                // Sums the 基本农田面积 written by CalArea per patch, again rounding
                                // each piece to 2 decimals before adding.
                                var yjjbnttb = 

                                (from d in dtYjjbnttbInterJctbDt.AsEnumerable()
                                 group d by new { TBBH = d.Field<string>("图斑编号0") } into g
                                 select new
                                 {
                                     TBBH = g.Key.TBBH,
                                     SUM = g.Sum(d => Math.Round(d.Field<double>(STR_JCTB_FLDNAME_JBNTMJ), 2))
                                 }).ToList();

                                foreach (var item in yjjbnttb)
                                {
                                    string strTbbh = item.TBBH;

                                    if (string.IsNullOrEmpty(strTbbh))
                                    {
                                        continue;
                                    }

                                    NewClnDataInfo info = null;

                                    if (dic.ContainsKey(strTbbh))
                                    {
                                        info = dic[strTbbh];
                                    }
                                    else
                                    {
                                        // A patch with farmland area but no land-class pieces
                                        // still gets an entry, holding only the farmland value.
                                        info = new NewClnDataInfo();
                                        dic.Add(strTbbh, info);
                                    }

                                    info.DJbntmj = item.SUM;
                                    dic[strTbbh] = info;
                                }

                                processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = "完成从永久基本农田图斑与监测图斑求交结果中获取面积数据" });

                                //3.根据结果更新监测图斑                                
                                if (UpdateJctb(m_strJctbUrl, dic))
                                {
                                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = "完成对监测图斑的数据更新" });
                                    processItemInfo.EnumProgressStatus = EnumProgressStatus.Success;
                                }
                                else
                                {
                                    processItemInfo.AppendLogInfo(new ProgressLogInfo() { EnumLogType = EnumProgressLogType.Info, StrLog = "对监测图斑的数据更新失败" });
                                    processItemInfo.EnumProgressStatus = EnumProgressStatus.Fail;
                                    bRes = false;
                                }
                            }
                        }
                    }
                }
            }

            // Handles still null from an earlier failure are passed along with the rest.
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfclsDLTB_INTER_JCTB, sfclsYJJBNTTB_INTER_JCTB, sfclsJCTB });
            return bRes;



        }

        /// <summary>
        /// 设置监测图斑编号
        /// </summary>
        /// <param name="sfcls">监测图斑要素类</param>
        /// <param name="strSrcFldName">源字段名称</param>
        /// <param name="strDesFldName">目的字段名称</param>
        /// <returns>设置是否成功</returns>
        private bool SetTbbh(SFeatureCls sfcls, string strSrcFldName, string strDesFldName)
        {
            // Returns false if the class is null or either name is empty; false also means nothing
            // was written.
            if (!(sfcls != null && !string.IsNullOrEmpty(strSrcFldName)) || string.IsNullOrEmpty(strDesFldName))
            {
                return false;
            }

            int iNoSrcFld = BaseFldOper.bridadorGetFieldNo(sfcls, strSrcFldName, false);
            int iNoDesFld = BaseFldOper.bridadorGetFieldNo(sfcls, strDesFldName, false);
            if (iNoSrcFld < 0 || iNoDesFld < 0)
            {
                return false;
            }
            else if (iNoSrcFld == iNoDesFld)
            {
                // Same field for source and target means nothing needs copying, so this counts as
                // success.
                return true;
            }

            var fields = sfcls.Fields;
            var desFld = fields.GetItem(iNoDesFld);
            var srcFld = fields.GetItem(iNoSrcFld);
            // The copy requires matching field types and performs no conversion.
            if (srcFld.FieldType != desFld.FieldType)
            {
                return false;
            }

            bool bRes = true;
            UpdateBuffer updBuf = null;

            //3.取出对象
            RecordSet objSet = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls);

            // An empty class fails here, which in turn fails step 1.
            if (objSet == null || !objSet.MoveFirst())
            {
                bRes = false;
            }
            else
            {

                //4.开启写缓存
                updBuf = sfcls.BatUpdateAtt(new short[] { (short)iNoDesFld });

                //5.重新赋值目的字段
                while (!(objSet.IsEOF))
                {
                    // Every record gets a row, so the target is overwritten everywhere with the
                    // source value, including empty ones.
                    updBuf.AddRow(objSet.CurrentID, new object[] { CommonOprClass.GetObjValueOfRecord(objSet.Att, strSrcFldName) });
                    objSet.MoveNext();
                }

                //6.写入数据库
                bRes = updBuf.FlushBuff();
            }

            CommonOprClass.ReleaseRecordSet(new RecordSet[] { objSet });
            CommonOprClass.ReleaseIDisposableObjs(new IDisposable[] { updBuf });
            return bRes;
        }        

        /// <summary>
        /// Computes, per farmland piece, 扣除地类面积 = area × coefficient and 基本农田面积 = area − 扣除地类面积
        /// from 基本农田图斑面积 and 扣除地类系数. Pieces whose area is missing, unparsable or negative are
        /// written back unchanged. Missing fields or no records make it fail with a reason in
        /// strErrorMsg.
        /// </summary>
        private bool CalArea(SFeatureCls sfclsYjjbnttbInterJctb,ref string strErrorMsg)
        {
            strErrorMsg = "";

            if (sfclsYjjbnttbInterJctb == null)
            {
                strErrorMsg = "传入的简单要素类为空!";
                return false;
            }

            //1.根据字段名称获得字段序号
            const string strFldKckcdlxsName = "扣除地类系数";
            const string strFldJbntmjName = "基本农田图斑面积";
            const string strFldKcdlmjName = "扣除地类面积";            

            int iNoFldKckcdlxs = BaseFldOper.bridadorGetFieldNo(sfclsYjjbnttbInterJctb, strFldKckcdlxsName, false);
            int iNoFldJbntmj = BaseFldOper.bridadorGetFieldNo(sfclsYjjbnttbInterJctb, strFldJbntmjName, false);
            int iNoFldKcdlmj = BaseFldOper.bridadorGetFieldNo(sfclsYjjbnttbInterJctb, strFldKcdlmjName, false);
            int iNoFldJbntmj2 = BaseFldOper.bridadorGetFieldNo(sfclsYjjbnttbInterJctb, STR_JCTB_FLDNAME_JBNTMJ, false);

            // The four fields must all exist, so the later index checks before each write always
            // pass.
            if (!(iNoFldKckcdlxs >= 0 && iNoFldJbntmj >= 0 && iNoFldKcdlmj >= 0) || iNoFldJbntmj2 < 0)
            {
                strErrorMsg = string.Format("缺少[{0}]或[{1}]或[{2}]或[{3}]字段", strFldKckcdlxsName,strFldJbntmjName,strFldKcdlmjName, STR_JCTB_FLDNAME_JBNTMJ);
                return false;
            }

            
            //2.取出对象
            RecordSet objSet = CommonOprClass.GetRecoreSetByFilterAndSpa(sfclsYjjbnttbInterJctb);
            if (objSet == null || !objSet.MoveFirst())
            {
                strErrorMsg = "未获取到简单要素类中的数据";
                return false;
            }

            //3.执行赋值
            sfclsYjjbnttbInterJctb.BeginBatch(BatchType.UpdateAttribute);
            for (; !objSet.IsEOF; objSet.MoveNext())
            {
                Record rd = objSet.Att;

                double dJbntmj = 0;

                //获得基本农田面积
                object objJbntmj = rd.get_FldVal(iNoFldJbntmj);
                // Rejected area values leave the record's existing derived fields as they were.
                if (!(objJbntmj != null && double.TryParse(objJbntmj.ToString(), out dJbntmj) && dJbntmj >= 0))
                {
                    sfclsYjjbnttbInterJctb.UpdateAtt(objSet.CurrentID, rd);
                    continue;
                }

                //获得扣除地类系数
                double dKckcdlxs = 0;
                object objKckcdlxsVal = rd.get_FldVal(iNoFldKckcdlxs);
                // Coefficient values above 1 are read as percentages, while empty or unparsable
                // ones count as 0. Example: 12.5 becomes 0.125, so an area of 1000 gives 125
                // deducted and 875 farmland. A value of exactly 1 is kept and deducts the whole
                // area.
                if (objKckcdlxsVal == null|| string.IsNullOrEmpty(objKckcdlxsVal.ToString()))
                {
                    dKckcdlxs = 0;
                }
                else if(double.TryParse(objKckcdlxsVal.ToString(),out dKckcdlxs))
                {
                    if(dKckcdlxs>1)
                    {
                        dKckcdlxs/=100;
                    }
                }
                else
                {
                    dKckcdlxs = 0;
                }

                //初始化扣除地类面积和基本农田面积
                double dKcdlmj =dJbntmj*dKckcdlxs;
                double dJbntmj2 = dJbntmj - dKcdlmj;

                if (!(iNoFldKcdlmj < 0))
                {
                    rd.set_FldVal(iNoFldKcdlmj, dKcdlmj);
                }

                if (!(iNoFldJbntmj2 < 0))
                {
                    rd.set_FldVal(iNoFldJbntmj2, dJbntmj2);
                }

                sfclsYjjbnttbInterJctb.UpdateAtt(objSet.CurrentID, rd);
            }
                    
            //4.写入数据库
            bool bRes = sfclsYjjbnttbInterJctb.EndBatch();
            if (!bRes)
            {
                strErrorMsg = "更新简单要素类失败!";
            }

            //5.释放资源
            CommonOprClass.ReleaseRecordSet(new RecordSet[] { objSet });
            return bRes;
        }

        /// <summary>
        /// Writes the seven summed areas onto each monitoring patch whose 图斑编号 is a dictionary key.
        /// Patches without a key keep their existing values. An empty URL or empty dictionary
        /// counts as success with nothing written, while a missing field fails.
        /// </summary>
        private bool UpdateJctb(string strJctbUrl, Dictionary<string, NewClnDataInfo> dic)
        {
            if (!(!string.IsNullOrEmpty(strJctbUrl) && dic != null) || dic.Count == 0)
            {
                return true;
            }

            SFeatureCls sfcls = CommonOprClass.OpenSfclsByUrl(strJctbUrl);
            if (sfcls == null)
            {
                return false;
            }

            int iNoFldTbbh = BaseFldOper.bridadorGetFieldNo(sfcls, STR_JCTB_FLDNAME_TBBH, false);
            int iNoFldStmj = BaseFldOper.bridadorGetFieldNo(sfcls, STR_JCTB_FLDNAME_STMJ, false);
            int iNoFldSjdmj = BaseFldOper.bridadorGetFieldNo(sfcls, STR_JCTB_FLDNAME_SJDMJ, false);
            int iNoFldHdmj = BaseFldOper.bridadorGetFieldNo(sfcls, STR_JCTB_FLDNAME_HDMJ, false);
            int iNoFldQtnydmj = BaseFldOper.bridadorGetFieldNo(sfcls, STR_JCTB_FLDNAME_QTNYDMJ, false);
            int iNoFldJsydmj = BaseFldOper.bridadorGetFieldNo(sfcls, STR_JCTB_FLDNAME_JSYDMJ, false);
            int iNoFldWlydmj = BaseFldOper.bridadorGetFieldNo(sfcls, STR_JCTB_FLDNAME_WLYDMJ, false);
            int iNoFldJbntmj = BaseFldOper.bridadorGetFieldNo(sfcls, STR_JCTB_FLDNAME_JBNTMJ, false);

            // All eight fields must exist; step 1 adds them, so this fails only if step 1 did not
            // complete.
            if(!(iNoFldTbbh>=0&&iNoFldStmj>=0&&iNoFldSjdmj>=0&&iNoFldHdmj>=0&&iNoFldQtnydmj>=0&&iNoFldJsydmj>=0&&iNoFldWlydmj>=0)||iNoFldJbntmj<0)
            {
                CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfcls });
                return false;
            }
            

            bool bRes = true;
            UpdateBuffer updBuf = null;
            
            //3.取出对象
            RecordSet objSet = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls);

            if (objSet == null || !objSet.MoveFirst())
            {
                bRes = false;
            }
            else
            {
                // Column order here must match the value order in AddRow: 水田, 水浇地, 旱地, other
                // farmland, construction, unused, basic farmland.
                updBuf = new UpdateBuffer(sfcls, new short[] { (short)iNoFldStmj, (short)iNoFldSjdmj, (short)iNoFldHdmj, (short)iNoFldQtnydmj,(short)iNoFldJsydmj,(short)iNoFldWlydmj,(short)iNoFldJbntmj });

                while (!(objSet.IsEOF))
                {
                    long lID = objSet.CurrentID;
                    Record rd = objSet.Att;
                    string strTbbh = CommonOprClass.GetStrValueOfRecord(rd, STR_JCTB_FLDNAME_TBBH);

                    // Patches match only when their 图斑编号 equals a 图斑编号0 value from the
                    // intersection results; unmatched patches get no row and are left untouched.
                    if (dic.ContainsKey(strTbbh))
                    {
                        NewClnDataInfo info = dic[strTbbh];

                        if (info != null)
                        {
                            //写入各类面积
                            updBuf.AddRow(lID, new object[] { info.DStmj, info.DSjdmj, info.DHdmj ,info.DQtnydmj,info.DJsydmj,info.DWlydmj, info.DJbntmj});
                        }                        
                    }

                    objSet.MoveNext();
                }

                //3.写入数据库
                bRes = updBuf.FlushBuff();
            }

            //4.资源释放
            CommonOprClass.ReleaseRecordSet(new RecordSet[] { objSet });
            CommonOprClass.ReleaseIDisposableObjs(new IDisposable[] { updBuf });
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfcls });
            return bRes;
        }

        /// <summary>
        /// 删除中间数据
        /// </summary>
        /// <returns>删除是否成功</returns>
        public bool DeleteMidData()
        {
            // Stays false when the database cannot be opened or the dataset is not found.
            bool bRes = false;

            //1.打开所对应的数据库
            DataBase db = MapGIS.GeoDataBase.DataBase.OpenByURL(m_strGdbUrl);

            //2.打开要素数据集
            if (db != null)
            {
                // The value returned by XClsIsExist is reused as the dataset identifier passed to
                // GetXclses and RemoveFds.
                int iDsCount = db.XClsIsExist(XClsType.Fds, m_strFdsName);

                //3.删掉要素集下属的要素类及其他等信息
                if (iDsCount > 0)
                {
                    // Every simple feature class listed under the dataset is removed before the
                    // dataset itself is removed.
                    List<int> lstCls = db.GetXclses(XClsType.SFCls, iDsCount);
                    if (lstCls != null)
                    {
                        int iCount = lstCls.Count;
                        for (int i = 0; i < iCount; ++i)
                        {
                            SFeatureCls.Remove(db, lstCls[i]);
                        }
                        lstCls.Clear();
                    }

                    //4.删掉整个要素数据集对象
                    bRes = db.RemoveFds(iDsCount);
                }

                //5.关闭并释放资源
                db.Close();
                // The database is closed and disposed whether or not the removal succeeded.
                db.Dispose();
            }

            return bRes;
        }
    }
}
