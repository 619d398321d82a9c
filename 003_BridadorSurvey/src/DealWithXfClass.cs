/*
 * Finds the slivers left where a county boundary class and a land-parcel class do not fit
 * together, and folds them into the land parcels they border. A worker thread, shown through a
 * modal progress form, overlays the two classes as a union into a temporary class. It sorts each
 * piece by its GIS_FID_Class1 and GIS_FID_Class2 source OIDs and drops pieces lying outside the
 * county. It then queues each sliver under a parcel it shares an edge with, merges them, regroups
 * the pieces by original parcel OID, and writes them back in place of the original parcels.
 * Slivers with no single neighbour are appended on their own. The two input classes reach the
 * thread through fields, and DealWithLogicOfFrm releases them after the dialog closes.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.ToolOper;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    //处理县级行政区与地类图斑不套合产生的狭缝
    public class DealWithXfClass:BaseCommonDealWithLogicOfFrm
    {
        /// <summary>
        /// 创建当前类的单实例
        /// </summary>
        public static ICommonDealWithLogicOfFrm Singleton
        {
            // Created on first read and reused afterwards, so the instance and its fields,
            // including m_bThreadResultFlag, persist from one run to the next.
            get
            {
                //如果没有获取到，则new 一个 deal with 对象
                if (m_Singleton == null)
                {
                    m_Singleton = new DealWithXfClass();
                }

                return m_Singleton;
            }
        }

        /// <summary>
        /// 用于静态属性的单实例
        /// </summary>
        private static ICommonDealWithLogicOfFrm m_Singleton = null;

        /// <summary>
        /// 定义县级行政区简单要素类，该简单要素类是通过前台传入得到的数据，对该简单要素不进行修改
        /// </summary>
        private SFeatureCls m_sfclsXjxzq = null;

        /// <summary>
        /// 定义地类图斑简单要素类，该简单要素类是通过前台传入得到的数据，该简单要素类会进行修改
        /// </summary>
        private SFeatureCls m_sfclsDltb = null;

        /// <summary>
        /// 记录线程处理是否成功
        /// </summary>
        private bool m_bThreadResultFlag = false;

        /// <summary>
        /// 私有构造函数
        /// </summary>
        private DealWithXfClass()
        {
        }

        /// <summary>
        /// 处理图形逻辑的接口
        /// </summary>
        /// <param name="obj">接口参数</param>
        /// <returns>true - 成功；false - 失败</returns>
        public override bool DealWithLogicOfFrm(object obj)
        {
            //进行后台逻辑处理
            bool bHandleResult = AnalysisObj(obj);

            // ThreadMethod's cleanup does not release the two input classes, so they are freed
            // here. This runs once the modal progress dialog has closed.
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { m_sfclsXjxzq, m_sfclsDltb });

            //检查是否有错误信息
            CheckHasMistakes(false);
            // m_bHasMistake is read only after CheckHasMistakes has run. When it is set, the error
            // log from the application directory is copied into the current document's directory.
            if (m_bHasMistake)
            {
                //拷贝错误日志文件到系列解译工作目录下
                CopyErrorLog(AppDomain.CurrentDomain.BaseDirectory + "LogError.txt", BaseGlobalOper.bridadorGetCurDocumetPath(null));
            }

            // The result is already held in bHandleResult, so Dispose does not change the value
            // returned.
            Dispose();

            return bHandleResult;
        }

        /// <summary>
        /// 检查解译结果的逻辑处理函数
        /// </summary>
        /// <param name="obj">前台界面传入进来给对象进行逻辑处理的对象本身</param>
        public override bool AnalysisObj(object obj)
        {
            // The worker thread is handed to the progress form together with obj, which
            // ThreadMethod receives as its parameter.
            FormProgress frmProgress = new FormProgress("正在处理县级行政区和地类图斑不套合", new System.Threading.Thread(new ParameterizedThreadStart(ThreadMethod)), obj);
            // ShowDialog blocks until the form closes, so the flag returned below is the value the
            // worker last stored.
            frmProgress.ShowDialog();

            return m_bThreadResultFlag;
        }

        private void ThreadMethod(object obj)
        {
            // A null parameter ends the run without assigning m_bThreadResultFlag, so it keeps
            // whatever value it already had.
            if (obj == null)
                return;

            FormProgress.SetTipInfo("正在获取传入的两个简单要素类");
            // Opens the county class and the parcel class from the two URLs in obj. On failure the
            // error is logged and the method stops before any temporary data exists.
            m_bThreadResultFlag = GetRelativeSfcls(obj, ref m_sfclsXjxzq, ref m_sfclsDltb);
            if (!m_bThreadResultFlag)
            {
                WriteErrorLog("传入后来逻辑的两个简单要素类URL非法!", true);
                return;
            }

            // Everything the later steps create is declared up front. That way the EndLogicCode1
            // cleanup can release whatever exists, whichever step jumped there; items never
            // created are still null when they are passed to it.
            DataBase dB = null;
            SFeatureCls sfclsAfterUnion = null;
            SFeatureCls sfclsCopy = null;
            SFeatureCls sfclsAfterDeletedGeomsCopy = null;
            SFeatureCls sfclsDltbCopy = null;
            RecordSet rcdSetUnioning = null;
            RecordSet rcdSetMerging = null;

            //存储求并图斑的几何信息
            Dictionary<long, Dictionary<long, IGeometry>> dicAfterDeletedDltb = null;
            //求并完成的图斑的几何信息仅包含内图斑
            Dictionary<long, Dictionary<long, IGeometry>> dicAfterDeletedDltb1 = null;
            //求并完成后的图斑信息：图斑原始OID>对应的合并后的列表
            Dictionary<long, List<IGeometry>> dicAfterMergedGeoms = null;

            //第一步 两个简单要素类求并
            FormProgress.SetTipInfo("1.两个简单要素类正在求并");
            WriteOperLog("第1步：两个简单要素类求并", true);

            //写简单要素类之前 先在地类图斑所在的简单要素类数据集下创建相应简单要素类
            string strUrl = CommonOprClass.GetGdbUrlBySfclUrl(m_sfclsDltb.URL);
            // The temporary classes are created in the geodatabase that holds the parcel class,
            // found from the parcel class URL.
            dB = DataBase.OpenByURL(strUrl);
            if (dB == null)
            {
                m_bThreadResultFlag = false;
                goto EndLogicCode1;
            }
            // This time-based string serves as the name of a new dataset and as the prefix of
            // every temporary class name below.
            string strAppendStr = CommonOprClass.GetStrByDateTime();

            //创建求并后的简单要素类临时数据
            string strSfclsName = string.Format("{0}_{1}_{2}_求并", strAppendStr, m_sfclsXjxzq.ClsName, m_sfclsDltb.ClsName);
            // URLs take the form <gdb>/ds/<dataset>/sfcls/<class>. For example, stamp S with
            // classes A and B gives class S_A_B_求并 in dataset S.
            string strDesClsUrl = string.Format(@"{0}/ds/{1}/sfcls/{2}", strUrl, strAppendStr, strSfclsName);
            // The new class is built from the county class, and a return value of zero or less
            // counts as failure.
            if (BaseClsOper.bridadorNewCls(strDesClsUrl, m_sfclsXjxzq, ref sfclsAfterUnion, true) <= 0)
            {
                m_bThreadResultFlag = false;
                goto EndLogicCode1;
            }
            // Union overlay with tolerance 0.0001. Each output piece carries GIS_FID_Class1 and
            // GIS_FID_Class2, and the code below treats a negative value as having no source piece
            // in that class.
            m_bThreadResultFlag = CommonOprClass.GetSpatialAnalyisResult(m_sfclsXjxzq, m_sfclsDltb, sfclsAfterUnion, OverlayType.Union, 0.0001);
            if (!m_bThreadResultFlag)
                goto EndLogicCode1;

            //第二步 将求并后得到的简单要素类拷贝一份作为最原始的数据
            FormProgress.SetTipInfo("2.正在将求并后得到的简单要素类Copy");
            WriteOperLog("第2步：将求并后得到的简单要素类Copy一份，作为求并后最原始的数据，该数据在后面的逻辑中不允许修改", true);
            //创建求并后的简单要素类拷贝临时数据
            string strCopySfclsName = strDesClsUrl + "Copy";
            // This snapshot holds the raw union result; later steps only release it.
            if (!CommonOprClass.CreateNewClsAndCopy(strCopySfclsName, sfclsAfterUnion, ref sfclsCopy, true, null, true, true))
            {
                m_bThreadResultFlag = false;
                goto EndLogicCode1;
            }

            //第三步 分析求并后得到的简单要素类 找到其中的狭缝和内部图斑
            FormProgress.SetTipInfo("3.遍历分析求并后得到的简单要素类");
            WriteOperLog("第3步：遍历求并后得到的简单要素类，分析各图元", true);
            //遍历求并后得到的简单要素类
            rcdSetUnioning = CommonOprClass.GetRecoreSetByFilterAndSpa(sfclsAfterUnion, string.Empty, null, SpaQueryMode.SpaQueryModeIntersect, SetCursorType.UpdateDynaset);
            if (rcdSetUnioning == null || !rcdSetUnioning.MoveFirst())
            {
                m_bThreadResultFlag = false;
                goto EndLogicCode1;
            }
            //记录合并后的要素类中的狭缝OID列表
            List<long> lstAfterUnionedXf = new List<long>();
            //记录合并后的要素类中的内部图斑几何信息（外部图斑OID，内部图斑OID，内部图斑几何信息）
            dicAfterDeletedDltb = new Dictionary<long, Dictionary<long, IGeometry>>();
            //记录合并后的要素类中的外部图斑
            List<long> lstRemainedDltb = null;
            lstRemainedDltb = new List<long>();
            // Each piece goes to one of three places: the sliver list, the list of parcels with a
            // piece outside the county, or the map of inner pieces grouped by parcel OID.
            while (!rcdSetUnioning.IsEOF)
            {
                Record rcd = rcdSetUnioning.Att;
                long lOID = rcdSetUnioning.CurrentID;
                //分析求并后得到的简单要素类中的每个图斑几何对象
                AnalysisEveryTbAfterUnion(rcd, lOID, rcdSetUnioning.Geometry, ref lstAfterUnionedXf, ref lstRemainedDltb, ref dicAfterDeletedDltb);

                rcdSetUnioning.MoveNext();
            }

            //第四步 删除求并后图层中位于行政区界线之上的图元
            FormProgress.SetTipInfo("4.删除求并后在行政区界线外部的图元");
            WriteOperLog("第4步：删除求并后在行政区界线外部的图元", true);
            // Keeps only parcels that have both an inner and an outer piece, which means parcels
            // that cross the county boundary.
            dicAfterDeletedDltb1 = new Dictionary<long, Dictionary<long, IGeometry>>();
            foreach (long lOID in dicAfterDeletedDltb.Keys)
            {
                if (lstRemainedDltb.Contains(lOID))
                {
                    // The same inner dictionary is added, not a copy, so both maps hold the same
                    // geometry objects.
                    dicAfterDeletedDltb1.Add(lOID, dicAfterDeletedDltb[lOID]);
                }
            }
            //更新求并后的图斑
            UpdateSfclsAfterUnion(sfclsAfterUnion, dicAfterDeletedDltb1);

            //从求并后的要素类中将最初的狭缝区和内区域一起拷贝出来
            var sfclsTemp = BaseClsOper.bridadorGetTempClsFromCls(sfclsAfterUnion, string.Format("{0}>0", "GIS_FID_Class1")) as SFeatureCls;
            if (sfclsTemp != null)
            {
                sfclsAfterUnion.Clear();
                BaseClsOper.bridadorClsCopy(sfclsAfterUnion, sfclsTemp, null, true, true);
                CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfclsTemp });
            }
            else
            {
                // A null temporary class ends the run as a failure.
                m_bThreadResultFlag = false;
                goto EndLogicCode1;
            }

            //求并后的简单要素类拷贝一份作为最原始的数据：该数据在后面的逻辑中不允许修改
            FormProgress.SetTipInfo("5.删除求并后在行政区界线外部的图元后拷贝");
            WriteOperLog("第5步：删除求并后在行政区界线外部的图元后对得到的简单要素类拷贝", true);
            string strCopySfclsName1 = strDesClsUrl + "删除多余图元后" + "_Copy";
            // This second snapshot is taken after the outer pieces were removed.
            if (!CommonOprClass.CreateNewClsAndCopy(strCopySfclsName1, sfclsAfterUnion, ref sfclsAfterDeletedGeomsCopy, true, null, true, true))
            {
                m_bThreadResultFlag = false;
                goto EndLogicCode1;
            }

            //第六步 获取狭缝区的合并信息
            FormProgress.SetTipInfo("6.获取狭缝区的合并信息");
            WriteOperLog(string.Format("第6步：通过条件“{0} > 0 and {1} < 0”查询狭缝区", "GIS_FID_Class1", "GIS_FID_Class2"), true);
            //查询狭缝区的过滤条件
            string strQureyFilterStr = string.Format("{0} > 0 and {1} < 0", "GIS_FID_Class1", "GIS_FID_Class2");
            //遍历求并后得到的简单要素类
            rcdSetMerging = CommonOprClass.GetRecoreSetByFilterAndSpa(sfclsAfterUnion, strQureyFilterStr, null, SpaQueryMode.SpaQueryModeIntersect, SetCursorType.UpdateDynaset);
            // MoveFirst fails on an empty result, so finding no sliver at all ends the run as a
            // failure.
            if (rcdSetMerging == null || !rcdSetMerging.MoveFirst())
            {
                m_bThreadResultFlag = false;
                goto EndLogicCode1;
            }
            //存储合并狭缝区的信息：（图元OID--存储与之相邻图斑OID的列表）
            Dictionary<long, List<long>> dicUnioningInfo = new Dictionary<long, List<long>>();
            //记录合并后的要素类中的异常几何对象信息
            Dictionary<long, IGeometry> dicCannotUnion = new Dictionary<long, IGeometry>();
            while (!rcdSetMerging.IsEOF)
            {
                Record rcd = rcdSetMerging.Att;
                long lOID = rcdSetMerging.CurrentID;
                IGeometry geom = rcdSetMerging.Geometry;
                //分析求并后得到的简单要素类中的每个图斑几何对象
                if (!AnalysisEveryTbAfterDelete(lOID, geom, sfclsAfterUnion, ref dicUnioningInfo))
                {
                    dicCannotUnion.Add(lOID, geom);
                }

                rcdSetMerging.MoveNext();
            }
            // With nothing to merge and nothing left over, the run stops here. The flag is still
            // true from the successful union, so the run counts as a success.
            if ((dicUnioningInfo == null || dicUnioningInfo.Count == 0) && dicCannotUnion.Count == 0)
                goto EndLogicCode1;

            //第七步 对狭缝区进行合并
            FormProgress.SetTipInfo("7.对狭缝区合并");
            WriteOperLog("第7步：依据步骤6中得到的待合并的图斑的OID字典信息对狭缝进行合并", true);
            Dictionary<long, List<long>> dicMerged = new Dictionary<long, List<long>>();
            // A failed merge sets the flag false before jumping to the cleanup.
            if (!CommonOprClass.MergePolygonsOfSfcls(sfclsAfterUnion, dicUnioningInfo, ref dicMerged, 0.0001))
            {
                m_bThreadResultFlag = false;
                goto EndLogicCode1;
            }
            // iCount sums the list lengths, so it counts queued slivers rather than groups. For
            // example, {10:[3,4], 12:[5]} gives 3.
            int iCount = 0;
            foreach (long lOID in dicUnioningInfo.Keys)
            {
                List<long> lstTemp = dicUnioningInfo[lOID];
                if (lstTemp == null)
                    continue;
                iCount += lstTemp.Count;
                //写日志记录被合并要素类
                WriteOperLog(string.Format("{0}：{1}", lOID, string.Join(";", dicUnioningInfo[lOID])), true);
            }
            //写日志记录
            WriteOperLog("合并总共组数:" + iCount, true);

            //第八步 对合并后的图元获取新的几何信息
            FormProgress.SetTipInfo("8.获取合并后的更新信息");
            WriteOperLog("第8步：剖析步骤7获取的新的简单要素类，找到对应的几何信息", true);
            //存储合并后的图斑OID：对应的几何信息
            dicAfterMergedGeoms = new Dictionary<long, List<IGeometry>>();
            // Groups the merged pieces by the original parcel OID in GIS_FID_Class2, so a single
            // parcel may map to several geometries.
            AnalysisSfclsAfterMerge(sfclsAfterUnion, ref dicAfterMergedGeoms);
            //写日志记录
            WriteOperLog(string.Format("总共个数:" + dicAfterMergedGeoms.Count), true);

            //第九步 批量更新地类图斑信息
            FormProgress.SetTipInfo("9.更新地类图斑前进行拷贝");
            WriteOperLog("9.更新地类图斑前进行拷贝", true);
            //首先创建一个原来图层的拷贝 因为需要将新的要素类中的信息重新读写到原始图层中去
            string strCopy = strUrl + @"/ds/" + strAppendStr + @"/sfcls/" + m_sfclsDltb.ClsName + "_Copy";
            // A backup of the parcel class is placed in the same timestamped dataset before the
            // class is rewritten.
            if (!CommonOprClass.CreateNewClsAndCopy(strCopy, m_sfclsDltb, ref sfclsDltbCopy, true, null, true, true))
            {
                m_bThreadResultFlag = false;
                goto EndLogicCode1;
            }

            FormProgress.SetTipInfo("10.更新地类图斑");
            WriteOperLog("第10步：开始批量更新地类图斑图层", true);
            List<long> lstUpdateError = null;
            // lstUpdateError receives the OIDs that the unmerged slivers get when they are
            // appended. It stays null if the update stops before creating its list.
            UpdateSfclsDltb(m_sfclsDltb, dicAfterMergedGeoms, dicCannotUnion, ref lstUpdateError);
            if (lstUpdateError != null && lstUpdateError.Count > 0)
            {
                WriteErrorLog("未合并的狭缝的OID：" + string.Join(";", lstUpdateError), true);
            }

            //第11步：维护默认字段
            FormProgress.SetTipInfo("11.维护默认字段");
            BaseToolOper.bridadorClsRecalcDefault(m_sfclsDltb, false);
            //第12步：图例统改
            FormProgress.SetTipInfo("12.图例统改参数");
            WriteOperLog("第12步：图例统改参数", true);
            CommonOprClass.ModifyLegend("地类图斑");

            // Reached on success and after every failure.
            EndLogicCode1:
            //释放空间属性记录
            CommonOprClass.ReleaseRecordSet(new RecordSet[] { rcdSetUnioning, rcdSetMerging });
            // The two input classes are not in this list, because DealWithLogicOfFrm releases
            // them.
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfclsAfterUnion, sfclsCopy, sfclsAfterDeletedGeomsCopy, sfclsDltbCopy });

            //释放数据库
            CommonOprClass.ReleaseDataBase(new DataBase[] { dB });

            //释放空间几何对象
            ReleaseGeometry1(dicAfterMergedGeoms);
            ReleaseGeometry2(dicAfterDeletedDltb1);
            ReleaseGeometry2(dicAfterDeletedDltb);
        }

        /// <summary>
        /// 根据传入的前台界面参数 获取后台对象参数
        /// </summary>
        /// <param name="obj">前台界面参数</param>
        /// <param name="sfclsXjxzq"></param>
        /// <param name="sfclsDltb"></param>
        /// <returns></returns>
        private bool GetRelativeSfcls(object obj, ref SFeatureCls sfclsXjxzq, ref SFeatureCls sfclsDltb)
        {
            // obj must be an object[] of exactly two strings: the county class URL first, then the
            // parcel class URL.
            object[] arrParam = obj as object[];
            if (!(arrParam != null && arrParam.Length == 2 && arrParam[0] is string && arrParam[1] is string))
            {
                WriteErrorLog("前端界面向后台传入参数不合法!", true);
                return false;
            }

            sfclsXjxzq = CommonOprClass.OpenSfclsByUrl(arrParam[0] as string);
            sfclsDltb = CommonOprClass.OpenSfclsByUrl(arrParam[1] as string);

            bool bResult = true;
            // If only one class opens, it stays assigned through the ref parameter, and
            // DealWithLogicOfFrm releases it later with the other.
            if (sfclsXjxzq == null || sfclsDltb == null)
                bResult = false;

            return bResult;
        }

        /// <summary>
        /// 分析求并后的每个图元
        /// </summary>
        /// <param name="rcd"></param>
        /// <param name="geom"></param>
        /// <param name="lstInnerRegXf"></param>
        /// <param name="lstOuterDltb"></param>
        /// <param name="dicInnerDltb"></param>
        private void AnalysisEveryTbAfterUnion(Record rcd, long lOID, IGeometry geom, ref List<long> lstInnerRegXf, ref List<long> lstOuterDltb, ref Dictionary<long, Dictionary<long, MapGIS.GeoObjects.Geometry.IGeometry>> dicInnerDltb)
        {
            // Pieces with an OID below 1, or with no record or no geometry, are ignored.
            if (!(rcd != null && lOID >= 1) || geom == null)
                return;

            // Null collections are replaced, so callers may pass fresh references.
            lstInnerRegXf = lstInnerRegXf == null ? new List<long>() : lstInnerRegXf;
            lstOuterDltb = lstOuterDltb == null ? new List<long>() : lstOuterDltb;
            dicInnerDltb = dicInnerDltb == null ? new Dictionary<long, Dictionary<long, IGeometry>>() : dicInnerDltb;

            object objXfOid = CommonOprClass.GetObjValueOfRecord(rcd, "GIS_FID_Class1");
            object objDltbOid = CommonOprClass.GetObjValueOfRecord(rcd, "GIS_FID_Class2");
            long wfoid = 0;
            long winoid = 0;
            // If either source field is missing or does not parse as a long, the piece is skipped.
            if (!(objXfOid != null && objDltbOid != null && long.TryParse(objXfOid.ToString(), out wfoid)) || !long.TryParse(objDltbOid.ToString(), out winoid))
            {
                return;
            }

            //如果为狭缝 将OID加入狭缝列表中去
            if (wfoid > 0 && winoid < 0)
            {
                // A piece inside the county with no parcel source is a sliver, for example
                // Class1=3 with Class2=-1.
                lstInnerRegXf.Add(lOID);
            }
            //否则为外部图斑
            else if (wfoid < 0 && winoid > 0)
            {
                // A piece of a parcel outside the county. The parcel OID is stored once, however
                // many outer pieces that parcel has.
                if (!lstOuterDltb.Contains(winoid))
                {
                    lstOuterDltb.Add(winoid);
                }
            }
            //否则为内部地类图斑
            //保存到Dictionary中，Key为外部图斑的OID，Value为内部图斑的OID及其几何对象
            else if (wfoid > 0 && winoid > 0)
            {
                //按照图斑外部图斑OID：保存同组内所有内部图斑的OID和几何对象
                Dictionary<long, IGeometry> dicTemp = null;
                // A piece inside both classes is grouped under its parcel OID; for example,
                // Class1=3 with Class2=15 is stored as dic[15][lOID]. Pieces with a zero value, or
                // with both values negative, match no branch.
                if (!dicInnerDltb.ContainsKey(winoid))
                {
                    dicTemp = new Dictionary<long, IGeometry>();
                    dicTemp.Add(lOID, geom);
                    dicInnerDltb.Add(winoid, dicTemp);
                }
                else
                {
                    dicTemp = dicInnerDltb[winoid];
                    dicTemp.Add(lOID, geom);
                    dicInnerDltb[winoid] = dicTemp;
                }
            }
        }

        /// <summary>
        /// 分析求并后删除多边形中位于边界以外的图元
        /// </summary>
        /// <param name="geom"></param>
        /// <param name="sfcls"></param>
        /// <param name="dicUnioningInfo"></param>
        private bool AnalysisEveryTbAfterDelete(long lOID, IGeometry geom, SFeatureCls sfcls, ref Dictionary<long, List<long>> dicUnioningInfo)
        {
            // Returns false for invalid input, when no parcel piece shares an edge with the
            // sliver, and when more than one does. Only exactly one neighbour queues the sliver.
            if (!(lOID >= 1 && geom != null) || sfcls == null)
                return false;

            bool bResult = true;
            dicUnioningInfo = dicUnioningInfo == null ? new Dictionary<long, List<long>>() : dicUnioningInfo;

            // The filter Class1*Class2>0 selects pieces whose two source OIDs share a sign, which
            // after step 4 means inner parcel pieces. Passing the sliver's geometry limits the
            // search to pieces that intersect it.
            RecordSet rcdSet = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls, string.Format("{0}*{1}>0", "GIS_FID_Class1", "GIS_FID_Class2"), geom, SpaQueryMode.SpaQueryModeIntersect, SetCursorType.UpdateDynaset);
            string strComent = string.Format("求并结果简单要素类删除多余图元后【OID={0}】的狭缝没有找到相邻的内部图斑", lOID);
            if (rcdSet == null || !rcdSet.MoveFirst())
            {
                WriteErrorLog(strComent, true);
                bResult = false;
            }
            else
            {
                int iCount = 0;
                long lOID0 = 0;
                while (!rcdSet.IsEOF)
                {
                    lOID0 = rcdSet.CurrentID;
                    Record rcd = rcdSet.Att;
                    IGeometry geom1 = rcdSet.Geometry;
                    // Only pieces other than the sliver itself that share an edge with it are
                    // counted; intersecting alone is not enough.
                    if (lOID0 != lOID && CommonOprClass.HasCommonEdgeBetweenTwoGeopolygons(geom1 as GeoPolygon, geom as GeoPolygon))
                    {
                        // The search stops at the second neighbour that shares an edge. No entry
                        // is made, and the caller keeps the sliver as unmergeable.
                        if (++iCount > 1)
                        {
                            bResult = false;
                            break;
                        }
                    }

                    rcdSet.MoveNext();
                }

                // With one neighbour, the sliver's OID is added to the list stored under key
                // lOID0, which holds the last OID the loop read.
                if (iCount == 1)
                {
                    if (!dicUnioningInfo.ContainsKey(lOID0))
                    {
                        dicUnioningInfo.Add(lOID0, new List<long>() { lOID });
                    }
                    else
                    {
                        List<long> lstTemp = dicUnioningInfo[lOID0];
                        if (lstTemp != null)
                        {
                            lstTemp.Add(lOID);
                        }
                        else
                        {
                            // A null list stored under the key is replaced by a new list holding
                            // this sliver.
                            lstTemp = new List<long>() { lOID };
                        }
                        dicUnioningInfo[lOID0] = lstTemp;
                    }
                }
                else if (iCount == 0)
                {
                    // Pieces intersect the sliver but none shares an edge with it, so it is logged
                    // as having no adjacent inner parcel.
                    WriteErrorLog(strComent, true);
                    bResult = false;
                }
            }

            // The record set is released on every path, including when the query found nothing.
            CommonOprClass.ReleaseRecordSet(new RecordSet[] { rcdSet });

            return bResult;
        }

        /// <summary>
        /// 分析合并后的简单要素类
        /// </summary>
        /// <param name="sfcls"></param>
        private void AnalysisSfclsAfterMerge(SFeatureCls sfcls, ref Dictionary<long, List<IGeometry>> dic)
        {
            if (sfcls == null)
                return;

            // Anything already in the passed dictionary is discarded.
            dic = dic == null ? new Dictionary<long, List<IGeometry>>() : dic;
            dic.Clear();

            RecordSet rcdSet = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls, string.Empty, null, SpaQueryMode.SpaQueryModeIntersect, SetCursorType.UpdateDynaset);
            if (rcdSet == null || !rcdSet.MoveFirst())
                goto EndLogicCode1;

            dic = dic == null ? new Dictionary<long, List<IGeometry>>() : dic;
            while (!rcdSet.IsEOF)
            {
                long lOID = rcdSet.CurrentID;
                object objBeforeUnionedOID = CommonOprClass.GetObjValueOfRecord(rcdSet.Att, "GIS_FID_Class2");
                long lBeforeUnionedOID = 0;
                // Pieces without a positive parcel OID are skipped, so a piece whose Class2 is
                // negative never reaches the result.
                if (objBeforeUnionedOID == null || !long.TryParse(objBeforeUnionedOID.ToString(), out lBeforeUnionedOID) || lBeforeUnionedOID < 1)
                    goto EndCode;

                //并且不为空 则保存到视图里
                IGeometry geom = rcdSet.Geometry;
                if (geom == null)
                    goto EndCode;

                // Each parcel OID has one list. For example, pieces 40 and 42 that both carry
                // Class2=15 give dic[15]={g40,g42}.
                if (!dic.ContainsKey(lBeforeUnionedOID))
                {
                    dic.Add(lBeforeUnionedOID, new List<IGeometry>() { geom });
                }
                else
                {
                    dic[lBeforeUnionedOID].Add(geom);
                    dic[lBeforeUnionedOID] = dic[lBeforeUnionedOID];
                }

                EndCode:
                rcdSet.MoveNext();
            }

            EndLogicCode1:
            CommonOprClass.ReleaseRecordSet(new RecordSet[] { rcdSet });
        }

        private void UpdateSfclsAfterUnion(SFeatureCls sfclsAfterUnion, Dictionary<long, Dictionary<long, IGeometry>> dicAfterDeletedGeoms)
        {
            // There is nothing to do when no parcel crosses the boundary.
            if (sfclsAfterUnion == null || dicAfterDeletedGeoms == null || dicAfterDeletedGeoms.Count == 0)
                return;

            RecordSet rcdSet = CommonOprClass.GetRecoreSetByFilterAndSpa(sfclsAfterUnion, string.Empty, null, SpaQueryMode.SpaQueryModeIntersect, SetCursorType.UpdateDynaset);
            if (rcdSet == null || !rcdSet.MoveFirst())
                goto EndLogicCode1;

            // Edits run inside an insert batch; if the batch cannot start, the class is left
            // unchanged.
            if (!sfclsAfterUnion.BeginBatch(BatchType.BT_Insert))
                goto EndLogicCode1;
            while (!rcdSet.IsEOF)
            {
                Record rcd = rcdSet.Att;
                long lOID = rcdSet.CurrentID;
                object objBeforeUnionedOID = CommonOprClass.GetObjValueOfRecord(rcd, "GIS_FID_Class2");
                long lBeforeUnionedOID = 0;
                // Pieces of parcels that do not cross the boundary are left untouched.
                if (objBeforeUnionedOID == null || !long.TryParse(objBeforeUnionedOID.ToString(), out lBeforeUnionedOID) || !dicAfterDeletedGeoms.ContainsKey(lBeforeUnionedOID))
                    goto EndCode;

                Dictionary<long, IGeometry> dicTemp = dicAfterDeletedGeoms[lBeforeUnionedOID];
                if (dicTemp == null || dicTemp.Count == 0)
                    goto EndCode;

                // Attributes are cloned first, so they are still available after the piece is
                // deleted.
                Record rcdClone = rcd.Clone();
                sfclsAfterUnion.Delete(lOID);

                //需要添加的几何
                if (dicTemp.ContainsKey(lOID))
                {
                    // Inner pieces are appended again with their geometry and old attributes,
                    // while outer pieces, which are absent from dicTemp, stay deleted. For parcel
                    // 15 with inner piece 40 and outer piece 41, 40 is re-added and 41 is dropped.
                    sfclsAfterUnion.Append(dicTemp[lOID], rcdClone, null);
                }

                EndCode:
                rcdSet.MoveNext();
            }

            if (!sfclsAfterUnion.EndBatch()) { }

            EndLogicCode1:
            CommonOprClass.ReleaseRecordSet(new RecordSet[] { rcdSet });
        }

        /// <summary>
        /// 更新前台界面传入的地类图斑
        /// </summary>
        /// <param name="sfclsDltb">地类图斑</param>
        /// <param name="dicAfterMergedGeoms">存储地类图斑原始OID：合并后的几何列表</param>
        /// <param name="dicCannotUnion">无法合并的狭缝OID：狭缝几何</param>
        /// <param name="lstOID">追加到地类图斑中的无法合并狭缝的OID</param>
        private void UpdateSfclsDltb(SFeatureCls sfclsDltb, Dictionary<long, List<IGeometry>> dicAfterMergedGeoms, Dictionary<long, IGeometry> dicCannotUnion, ref List<long> lstOID)
        {
            // The caller passes m_sfclsDltb, so the parameter and the field used below refer to
            // the same class.
            if (sfclsDltb == null || dicAfterMergedGeoms == null)
                return;

            // A temporary class obtained from the parcel class is cleared and then used to collect
            // the replacement parcels.
            SFeatureCls sfclsTemp = BaseClsOper.bridadorGetTempClsFromCls(m_sfclsDltb, null) as SFeatureCls;
            if (sfclsTemp == null)
                return;
            sfclsTemp.Clear();
            lstOID = new List<long>();
            List<long> lstDeleted = new List<long>();

            RecordSet rcdSet = CommonOprClass.GetRecoreSetByFilterAndSpa(sfclsDltb, string.Empty, null, SpaQueryMode.SpaQueryModeIntersect, SetCursorType.UpdateDynaset);
            if (rcdSet == null || !rcdSet.MoveFirst())
                goto EndLogicCode1;

            //如果开启事务失败 后面的代码不再处理
            if (!sfclsTemp.BeginBatch(BatchType.BT_Insert))
                goto EndLogicCode1;
            while (!rcdSet.IsEOF)
            {
                Record rcd = rcdSet.Att;
                // Parcels missing from dicAfterMergedGeoms, such as those lying wholly outside the
                // county, keep their records unchanged.
                long lOID = rcdSet.CurrentID;

                //判断该要素类是否需要添加到视图中去
                if (!dicAfterMergedGeoms.ContainsKey(lOID))
                    goto EndCode;

                List<IGeometry> lstGeoms = dicAfterMergedGeoms[lOID];
                if (lstGeoms == null || lstGeoms.Count == 0)
                    goto EndCode;
                //复制属性
                Record rcdClone = rcd.Clone();
                // Each replaced parcel is queued for deletion and appended once per piece, with
                // every piece sharing its cloned attributes. Parcel 15 with two pieces becomes two
                // records carrying parcel 15's attributes.
                lstDeleted.Add(lOID);
                foreach (var geom in lstGeoms)
                {
                    sfclsTemp.Append(geom, rcdClone, null);
                }

                EndCode:
                rcdSet.MoveNext();
            }

            if (!sfclsTemp.EndBatch())
                goto EndLogicCode1;
            // The deletes and the copy run only if the batch ended.
            foreach (long lDelOID in lstDeleted)
            {
                // The originals are removed before the copy-back, so a replaced parcel does not
                // appear twice.
                sfclsDltb.Delete(lDelOID);
            }
            // Copies the collected replacement parcels from the temporary class back into the
            // parcel class.
            BaseClsOper.bridadorClsCopy(m_sfclsDltb, sfclsTemp, null, true, true);

            if (dicCannotUnion != null && dicCannotUnion.Count > 0)
            {
                foreach (long lOID0 in dicCannotUnion.Keys)
                {
                    // Unmerged slivers are added without attributes, and the OID that Append
                    // returns is collected for the error log.
                    lstOID.Add(sfclsDltb.Append(dicCannotUnion[lOID0], null, null));
                }
            }

            EndLogicCode1:
            CommonOprClass.ReleaseRecordSet(new RecordSet[] { rcdSet });
            CommonOprClass.ReleaseSfcls(new SFeatureCls[] { sfclsTemp });
        }

        /// <summary>
        /// Disposes every GeoPolygon held in the lists; null lists and other geometry types are
        /// passed over.
        /// </summary>
        private void ReleaseGeometry1(Dictionary<long, List<IGeometry>> dicNewGeom)
        {
            if (dicNewGeom == null)
                return;

            foreach (long lOID in dicNewGeom.Keys)
            {
                List<IGeometry> lstGeom = dicNewGeom[lOID];
                if (lstGeom == null)
                    continue;

                foreach (var geom in lstGeom)
                {
                    if (geom is GeoPolygon)
                    {
                        (geom as GeoPolygon).Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Does the same for the two-level map from parcel OID to piece OID and geometry.
        /// </summary>
        private void ReleaseGeometry2(Dictionary<long, Dictionary<long, IGeometry>> dic)
        {
            if (dic == null)
                return;

            foreach (long lOID in dic.Keys)
            {
                Dictionary<long, IGeometry> dicTemp = dic[lOID];
                if (dicTemp == null)
                    continue;

                foreach (long lOID1 in dicTemp.Keys)
                {
                    IGeometry geom = dicTemp[lOID1];
                    if (geom != null && geom is GeoPolygon)
                    {
                        (geom as GeoPolygon).Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// 拷贝错误日志文件到结果目录中
        /// </summary>
        /// <param name="strFilePath">错误日志文件路径</param>
        /// <param name="strDesDir">错误日志文件目的目录</param>
        private void CopyErrorLog(string strFilePath, string strDesDir)
        {
            // Does nothing when the log file is missing or no target directory is given.
            if (!File.Exists(strFilePath) || String.IsNullOrEmpty(strDesDir))
                return;

            try
            {
                if (!Directory.Exists(strDesDir))
                {
                    Directory.CreateDirectory(strDesDir);
                }
                // The copy keeps the source file name and overwrites any existing file. Any I/O
                // error is logged rather than thrown.
                File.Copy(strFilePath, Path.Combine(strDesDir, Path.GetFileName(strFilePath)), true);
            }
            catch
            {
                WriteErrorLog("拷贝错误日志文件失败!", true);
            }
        }
    }
}
