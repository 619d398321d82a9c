/*
 * Imports a VCT exchange file into a MapGIS database and then fixes the ring order of region
 * features. StartCvt works out the VCT version, reading the file header if no version was set. It
 * then hands a worker thread running ThreadCvt to a modal progress dialog. ThreadCvt builds the
 * conversion settings with InitPara, splits the target URL into server, database and dataset, and
 * calls the native converter for that version. After a successful import, threadInOutCircle checks
 * every region class. Repair then rebuilds each flagged polygon with its leftmost ring first. The
 * worker and the UI share their result text through the process environment variable
 * "ThreadStatus".
 */
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.ToolOper;
using BridadorBaseClrCls;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public class VctToMapGis
    {
        /// <summary>
        /// Rebuilt by InitPara on every ThreadCvt run and passed by ref to the native converter, so
        /// the converter can write back into it.
        /// </summary>
        private BridadorBaseClrCls.StruVCT2MAPGIS m_struVCT2MAPGIS;
        /// <summary>
        /// VCT数据路径
        /// </summary>
        public string StrVCTPath = null;
        /// <summary>
        /// InitPara reads this at conversion time, so it must be set before StartCvt is called.
        /// </summary>
        public string StrPreFix = "";
        //是否要剔除带号
        public Boolean bDelDH = false;

        /// <summary>
        /// Selects the subject-specific file VctConfig\VCTCONV_{StrSnSubject}.XML; when that file
        /// is absent, InitPara falls back to a default chosen by version.
        /// </summary>
        public string StrSnSubject = null;
        /// <summary>
        /// 目标要素集地址URL
        /// </summary>
        public string StrDesUrl = null;

        /// <summary>
        /// VCT版本
        /// </summary>
        public EnumVCTVersion vctVersion = EnumVCTVersion.Unkonwn;


        public VctToMapGis()
        {
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public void InitPara()
        {
            m_struVCT2MAPGIS = new BridadorBaseClrCls.StruVCT2MAPGIS();
            m_struVCT2MAPGIS.nAttBufSize = 0;
            m_struVCT2MAPGIS.strPrefix = StrPreFix;
            // Convert.ToSByte maps true to 1 and false to 0, so zone removal is on only when
            // bDelDH is true.
            m_struVCT2MAPGIS.nZoneMode = Convert.ToSByte(bDelDH);
            m_struVCT2MAPGIS.nBatSetInfoMode = Convert.ToSByte(true);
            m_struVCT2MAPGIS.nNoMsgBox = Convert.ToSByte(1);
            m_struVCT2MAPGIS.nGdbNamingMode = Convert.ToSByte(9);
            m_struVCT2MAPGIS.nXClsNamingMode = Convert.ToSByte(0);
            m_struVCT2MAPGIS.nFldConvMode = Convert.ToSByte(2);
            m_struVCT2MAPGIS.nWriteLog = Convert.ToSByte(1);
            m_struVCT2MAPGIS.strLogPath = "";
            m_struVCT2MAPGIS.nSrID = -1;

            // The subject file is tried first. If it is missing, VCT3_0 uses
            // VCTCONV_DEFAULT3.0.XML, while VCT2_0 and any other value use VCTCONV_DEFAULT.XML.
            // The chosen fallback is not checked here; ThreadCvt checks that it exists.
            string strFilePath = string.Format(@"{0}\VctConfig\VCTCONV_{1}.XML", BaseOperate.GetMainConfigPath(), StrSnSubject);
            if (!File.Exists(strFilePath))
            {
                switch (vctVersion)
                {
                    case EnumVCTVersion.VCT2_0:
                        strFilePath = string.Format(@"{0}\VctConfig\VCTCONV_DEFAULT.XML", BaseOperate.GetMainConfigPath());
                        break;
                    case EnumVCTVersion.VCT3_0:
                        strFilePath = string.Format(@"{0}\VctConfig\VCTCONV_DEFAULT3.0.XML", BaseOperate.GetMainConfigPath());
                        break;
                    default:
                        strFilePath = string.Format(@"{0}\VctConfig\VCTCONV_DEFAULT.XML", BaseOperate.GetMainConfigPath());
                        break;
                }
            }
            m_struVCT2MAPGIS.strFilePath = strFilePath;
            m_struVCT2MAPGIS.strCategory = "";
            m_struVCT2MAPGIS.strSysLibGUID = "{6E9B248A-4723-407F-8131-148C3F69F8B5}";

        }

        /// <summary>
        /// 开始转换
        /// </summary>
        public void StartCvt()
        {
            // An explicit version set by the caller is kept. Otherwise the header is sniffed, and
            // a still-unknown version stops here with a warning, so the worker is never started
            // without a version.
            if (vctVersion == EnumVCTVersion.Unkonwn)
            {
                vctVersion = GetVctVersion();
            }
            if (vctVersion == EnumVCTVersion.Unkonwn)
            {
                XtraMessageBox.Show("未知的VCT版本!", "提示", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            Thread thread = new Thread(ThreadCvt);
            BaseOper.FormProgress frmSh = new FormProgress("VCT导入", thread, null);
            // The status text is seeded before the dialog opens, and ThreadCvt overwrites it with
            // the outcome. ShowDialog blocks until the dialog closes, so the read below sees the
            // worker's last message.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在转化VCT为简单要素类...");
            frmSh.ShowDialog();
            string strTemp = Environment.GetEnvironmentVariable("ThreadStatus");
            XtraMessageBox.Show(strTemp);
        }

        /// <summary>
        /// 获取拓扑检查出错图斑的OID列表
        /// </summary>
        /// <param name="sfcls1">被检查的图层</param>
        /// <param name="sfcls2">参与检查的另一图层，可为空</param>
        /// <param name="topoRuleType">拓扑规则</param>
        /// <param name="dTolerance">检测参数，容差</param>
        /// <returns>出错图斑在第一个图层中的OID</returns>
        private List<long> GetErrorOIDLst(SFeatureCls sfcls1, SFeatureCls sfcls2, SPTopologyRuleType topoRuleType, double dTolerance = 0.0001)
        {
            List<long> lstError = new List<long>();
            // A null first layer, or a rule value cast from -1, yields an empty list without
            // running a check.
            if (sfcls1 == null || topoRuleType == (SPTopologyRuleType)(-1)) return lstError;

            SPTopologyChecker spChecker = new SPTopologyChecker();
            SPTopologyCheckParameter spCheckPara = new SPTopologyCheckParameter();
            // A negative tolerance is replaced by 0.0001, while zero is passed through unchanged.
            spCheckPara.Tolerance = dTolerance < 0 ? 0.0001 : dTolerance;
            SPTopologyErrorManager spTopoErrManager = null;
            spTopoErrManager = MapGisTopoChecker.GetTopoError(spChecker, spCheckPara, topoRuleType, sfcls1, sfcls2); //这里不是new的 而是set的
            // A null manager means the check could not run. The error is logged, the objects are
            // released, and the empty list is returned, so callers cannot tell this apart from "no
            // errors".
            if (spTopoErrManager == null)
            {
                DebugTool.yDebugStrTime("检查错误!");
                CommonOprClass.ReleaseIDisposableObjs(spTopoErrManager, spCheckPara, spChecker);
                return lstError;
            }
            int errorCount = spTopoErrManager.GetCurrentErrorNum();
            for (int i = 0; i < errorCount; i++)
            {
                SPTopologyErrorInfo error = spTopoErrManager.GetTopoError(i);
                if (error == null) continue;

                // Only positive source OIDs are kept. Duplicates are not removed, so a feature
                // with several errors appears several times and Repair rebuilds it more than once.
                long nTemp = error.SrcSfclsOid;
                if (nTemp <= 0) continue;
                lstError.Add(nTemp);
            }
            CommonOprClass.ReleaseIDisposableObjs(spTopoErrManager, spCheckPara, spChecker);
            return lstError;
        }

        private void threadInOutCircle()
        {
            BaseOper.DebugTool.yDebugStr("进入内外圈修复");
            // An empty URL or an unopenable database returns quietly, and ThreadCvt still reports
            // success afterwards.
            if (string.IsNullOrWhiteSpace(StrDesUrl)) return;

            DataBase dbTarget = DataBase.OpenByURL(StrDesUrl);
            if (dbTarget == null || dbTarget.HasOpened == false) return;

            FormProgress.SetTipInfo("正在处理内外圈问题");
            List<int> lst = dbTarget.GetXclses(XClsType.SFCls, 0);
            if (lst == null || lst.Count == 0)
            {
                dbTarget.Close();
                dbTarget.Dispose();
                return;
            }
            foreach (int item in lst)
            {
                SFeatureCls sfcls = new SFeatureCls(dbTarget);
                // Each class is closed only if it opened, but it is disposed in every case.
                if (sfcls.Open(item, -1))
                {
                    // Only region classes with at least one feature are checked against the
                    // PolygonInside rule.
                    if (sfcls.GeomType == MapGIS.GeoObjects.GeomType.GeomReg && sfcls.Count > 0)
                    {
                        BaseOper.DebugTool.yDebugStrTime("开始检查内外圈问题:" + sfcls.URL);
                        List<long> lstErrorOid1 = GetErrorOIDLst(sfcls, null, SPTopologyRuleType.PolygonInside);
                        BaseOper.DebugTool.yDebugStrTime("检查结束");
                        if (lstErrorOid1 != null && lstErrorOid1.Count > 0)
                        {
                            BaseOper.DebugTool.yDebugStrTime("正在修复问题图斑OID：" + String.Join(";", lstErrorOid1));
                            FormProgress.SetTipInfo("内外圈顺序");
                            this.Repair(sfcls, lstErrorOid1);
                            BaseOper.DebugTool.yDebugStrTime("修复完毕");

                            // Called only for classes that had at least one flagged feature, after
                            // their geometries have been rewritten.
                            BaseToolOper.bridadorClsRecalcDefaultByURL(sfcls.URL, false);
                        }
                    }
                    sfcls.Close();
                }
                sfcls.Dispose();
            }
            dbTarget.Close();
            dbTarget.Dispose();
            BaseOper.DebugTool.yDebugStr("修复执行完毕");
        }

        private bool Repair(SFeatureCls sfcls, List<long> lst)
        {
            // Returns false only for a null input or a non-region class. Features skipped inside
            // the loop still leave the result true.
            if (sfcls == null || lst == null) return false;
            if (sfcls.GeomType != MapGIS.GeoObjects.GeomType.GeomReg) return false;

            foreach (long oid in lst)
            {
                IGeometry geo = sfcls.GetGeometry(oid);

                GeoPolygon geoPolygon = geo as GeoPolygon;
                if (geoPolygon == null) continue;

                //找出外圈的索引
                int outCircleIndex = GetOuterCircleIndex(geoPolygon);
                if (outCircleIndex < 0) continue;

                //把外圈放在重建多边形的第一个圈
                int iNum = geoPolygon.CircleNum;
                GeoPolygon geoPolygon1 = new GeoPolygon();
                GeoLines geos = geoPolygon.Get(outCircleIndex);
                if (geos == null) continue;
                geoPolygon1.Append(geos);
                // Becomes true only when there is a ring besides the outer one, so single-ring
                // polygons are never written back.
                bool bCircleAppend = false;
                for (int i = 0; i < iNum; i++)
                {
                    if (i == outCircleIndex) continue;
                    if (bCircleAppend == false)
                    {
                        bCircleAppend = true;
                    }
                    geoPolygon1.Append(geoPolygon.Get(i));

                }
                if (bCircleAppend)
                {
                    // The feature's existing attributes and info are read back and stored with the
                    // new geometry, so only the ring order changes.
                    sfcls.Update(oid, geoPolygon1, sfcls.GetAtt(oid), sfcls.GetInfo(oid));
                }

            }

            return true;
        }

        private int GetOuterCircleIndex(GeoPolygon geoPolygon)
        {
            if (geoPolygon == null) return -1;
            int index = -1;
            /* |
             * |_____a1
             *        |
             *        a2      |_____b1
             *        |       |
             *        a3      b2
             *        |       |
             *        |_______|_____b3
             * a1 a2 a3 判断哪一个是外圈，就计算最小的X值，把最小的则认为是外圈
             * b1 b2 b3
             */
            int iNum = geoPolygon.CircleNum;
            // The outer ring is taken to be the ring whose bounding box has the smallest XMin.
            // Because the comparison is strict, a tie keeps the earlier ring: XMin values 5, 2, 2
            // give index 1. The result is -1 when the polygon has no rings or every ring is null.
            double dXMin = double.MaxValue;
            for (int i = 0; i < iNum; i++)
            {
                GeoLines geo = geoPolygon.Get(i);
                if (geo == null) continue;
                Rect rect = geo.CalRect();
                double dXTemp = rect.XMin;
                if (dXTemp < dXMin)
                {
                    dXMin = dXTemp;
                    index = i;
                }
            }
            return index;
        }


        public void ThreadCvt(object obj)
        {
            // Settings are built on the worker thread, so field values set after construction,
            // including a version detected by StartCvt, take effect.
            InitPara();
            if (!System.IO.File.Exists(m_struVCT2MAPGIS.strFilePath))
            {
                Environment.SetEnvironmentVariable("ThreadStatus", string.Format("配置文件【{0}】不存在!", m_struVCT2MAPGIS.strFilePath));
                return;
            }

            string strServerName = null;
            string strGdbName = null;
            string strDatasetName = null;
            string strTableName = null;
            string strSFieldName = null;
            string username = null;
            string password = null;
            BaseOper.DebugTool.yDebugStr("获取mapgis服务器名, 数据库名, 要素数据集名");
            // Only the server, database and dataset names from the URL are passed on, together
            // with the login looked up from the same URL.
            BaseUrlOper.AnalyseURL(StrDesUrl, ref strServerName, ref strGdbName, ref strDatasetName, ref strTableName, ref strSFieldName);
            BaseOper.DebugTool.yDebugStr("获取用户名和密码");
            BaseUrlOper.GetLogInfoByGDBUrl(StrDesUrl, ref username, ref password);

            bool bConvert = false;
            // If the version is neither 2.0 nor 3.0, no converter runs and bConvert stays false,
            // so the run is reported as a failure.
            if (vctVersion == EnumVCTVersion.VCT2_0)
            {
                BaseOper.DebugTool.yDebugStr("导入VCT2.0");
                bConvert = BaseFun.CLR_VctConvVctToGis(StrVCTPath, strServerName, username, password, strGdbName, strDatasetName, ref m_struVCT2MAPGIS);
            }
            else if (vctVersion == EnumVCTVersion.VCT3_0)
            {
                BaseOper.DebugTool.yDebugStr("导入VCT3.0");
                bConvert = BaseFun.CLR_VctConvVctToGis3_0(StrVCTPath, strServerName, username, password, strGdbName, strDatasetName, ref m_struVCT2MAPGIS);
            }
            // Ring repair runs before "转换成功" is written, so the success message appears only after
            // the repair has finished.
            if (bConvert)
            {
                threadInOutCircle();
                Environment.SetEnvironmentVariable("ThreadStatus", "转换成功");
                BaseOper.FlowOper.SetCurFlowStatus(FlowOper.Success);
            }
            else
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "转换失败");
                BaseOper.FlowOper.SetCurFlowStatus(FlowOper.Fail);
            }
        }

        /// <summary>
        /// 获取VCT的版本 2.0或者3.0
        /// </summary>
        /// <returns></returns>
        public EnumVCTVersion GetVctVersion()
        {
            // A missing file yields Unkonwn, which StartCvt turns into a warning.
            if (!File.Exists(StrVCTPath))
                return EnumVCTVersion.Unkonwn;

            EnumVCTVersion vctVersion = EnumVCTVersion.Unkonwn;

            StreamReader sr = new StreamReader(StrVCTPath, Encoding.Default);
            String line;
            // At most the first ten lines are read, using the system default encoding. The first
            // line containing VERSION together with 3.0 or 2.0 decides. 3.0 is tested first, so a
            // line holding both gives VCT3_0, and a VERSION line with neither lets the scan
            // continue.
            for (int i = 0; i < 10 && (line = sr.ReadLine()) != null; i++)
            {
                String strUpper = line.ToUpper();
                if (strUpper.Contains("VERSION"))
                {
                    if (strUpper.Contains("3.0"))
                    {
                        vctVersion = EnumVCTVersion.VCT3_0;
                        break;
                    }
                    else if (strUpper.Contains("2.0"))
                    {
                        vctVersion = EnumVCTVersion.VCT2_0;
                        break;
                    }
                }
            }
            if (sr != null)
                sr.Close();

            return vctVersion;
        }
    }
}
