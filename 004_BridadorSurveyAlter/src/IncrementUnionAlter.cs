/*
 * Runs an incremental merge in a fixed sequence of steps. It converts a base dataset (a FileGDB
 * folder or a VCT file) and each increment package's pair of VCT files into HDF databases, then
 * checks their required feature classes. It then builds and opens a map document from the base
 * HDF, upgrades its fields and applies legend parameters. Next it opens each package's DLTBGX and
 * DLTBGXGC classes and runs named alteration operations through the global GApp driver.
 * StartUnionOper runs each worker step inside a FormProgress dialog. Workers report failure by
 * setting the process environment variable "unionalter", which the caller reads and clears after
 * each dialog. Results pass between steps through instance fields and the static _increDatalst.
 */
using DevExpress.XtraEditors;
using Bridador.BaseAlter;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 增量合并相关类
    /// </summary>
    public class IncrementUnionAlter
    {
        /// <summary>
        /// 增量数据要素类列表
        /// </summary>
        public static List<IncreData> _increDatalst = null;

        public static bool bShowErrMsg = false;
        /// <summary>
        /// Full path of the base HDF, built as "&lt;dest&gt;\&lt;name&gt;.hdf". StartUnionOper
        /// checks that this file exists after conversion and then hands it to threadCreatePrj.
        /// </summary>
        private string _strBaseHdfPath = "";
        private List<InreamentVct> _vctlst = null;
        /// <summary>
        /// Set by InitAlterDriver either from a freshly loaded configuration or from
        /// GApp.g_alterManageObj. IniGApp binds both drivers to it, and threadInitGappDriver casts
        /// it to MG_AlterManage.
        /// </summary>
        private AlterManageObj alterManageObj = null;
        /// <summary>
        /// Output slot that threadCvtBase fills through a ref argument with the URL of the HDF
        /// database it just created. Every conversion overwrites it, so StartUnionOper copies it
        /// right after each conversion dialog.
        /// </summary>
        private string _strDbUrlData2Hdf = "";
        /// <summary>
        /// Opened by threadCreatePrj. The upgrade, legend and tool-initialisation steps need it or
        /// _map, and Close saves, closes and disposes it.
        /// </summary>
        private Document _document = null;
        private Map _map = null;
        /// <summary>
        /// Folder that receives the converted increment HDFs. StartUnionOper sets it and Close
        /// writes it to the debug log.
        /// </summary>
        string strDesTmpVct = "";

        /// <summary>
        /// 外部调用接口初始化变更驱动
        /// </summary>
        /// <returns></returns>
        public bool InitAlterDriver()
        {
            // Loads the management object from AlterManage.xml only while no global one exists.
            // Otherwise the existing global object is reused as it is.
            if (GApp.g_alterManageObj == null)
            {
                string strAlterConfig = BaseOperate.GetMainConfigPath() + "\\Alter\\AlterManage.xml";
                DebugTool.yDebugStrTime(strAlterConfig);
                // A null result means the configuration could not be turned into a management
                // object, so the drivers are never built.
                alterManageObj = AlterManageInit.Init(strAlterConfig);
                if (alterManageObj == null)
                {
                    DebugTool.yDebugStr("系统启动，初始化变更管理对象失败");
                    return false;
                }
                else //初始化变更GApp
                {
                    // IniGApp publishes the object to GApp and builds the online and offline
                    // drivers. It returns false when AlterOper.xml is missing.
                    if (!IniGApp())
                        return false;
                }
            }

            // Reads the global back so that the instance field and GApp share one object. This
            // holds whether the object was just loaded or already present.
            alterManageObj = GApp.g_alterManageObj;
            // This also catches the case where IniGApp's "as" cast produced null because the
            // loaded object is not an MG_AlterManage.
            if (alterManageObj == null)
                return false;

            return true;
        }

        /// <summary>
        /// 初始化GApp
        /// </summary>
        /// <returns></returns>
        public bool IniGApp()
        {
            // The global is assigned before the configuration check below. It therefore stays set
            // even when this method later returns false.
            GApp.g_alterManageObj = alterManageObj as MG_AlterManage;

            string strAlterOperConfig = null;

            strAlterOperConfig = BaseOperate.GetMainConfigPath() + "\\Alter\\AlterOper.xml";
            if (!File.Exists(strAlterOperConfig))
            {
                DebugTool.yDebugStr("变更管理相关配置文件不存在!");
                return false;
            }
            GApp.g_driverobj = new MG_AO_Driver(strAlterOperConfig);
            // Each driver is bound to the same management object that was just published to GApp.
            GApp.g_driverobj.SetAlterManageObj(alterManageObj);

            strAlterOperConfig = BaseOperate.GetMainConfigPath() + "\\Alter\\AlterOperOffLine.xml";
            GApp.g_offdriverobj = new MG_AO_OffLineDriver(strAlterOperConfig);
            GApp.g_offdriverobj.SetAlterManageObj(alterManageObj);

            return true;
        }

        /// <summary>
        /// 外部接口开始变更
        /// </summary>
        /// <param name="strAlterName"></param>
        /// <returns></returns>
        public bool BeginAlterGo(string strAlterName, bool bShowMessage = false)
        {
            // Blank operation names are rejected before the driver is touched. GApp.g_driverobj
            // must already exist, which InitAlterDriver ensures.
            if (string.IsNullOrWhiteSpace(strAlterName))
                return false;

            // CheckEnv must pass before go runs. The return value of go is not inspected, so
            // callers judge the outcome through AO_Driver.m_strErrorContent, as StartUnionOper
            // does.
            if (!GApp.g_driverobj.CheckEnv(strAlterName))
                return false;
            GApp.g_driverobj.go(strAlterName, true);
            return true;
        }

        /// <summary>
        /// 开始执行合并
        /// </summary>
        /// <param name="strFilePathBase">基础数据全路径</param>
        /// <param name="itype">基础数据类型0表示gdb，1表示vct</param>
        /// <param name="vctlst">待合并增量包列表</param>
        /// <param name="strDesPath">合并数据输出路径</param>
        /// <returns></returns>
        public bool StartUnionOper(string strFilePathBase, int itype, List<InreamentVct> vctlst, string strDesPath,bool bIsUnion,bool bIsUpdateXzq)
        {
            // Input checks show a message box and return false before any file is created.
            if (string.IsNullOrWhiteSpace(strFilePathBase))
            {
                XtraMessageBox.Show("基础数据路径为空");
                return false;
            }

            if (itype != 0 && itype != 1)
            {
                XtraMessageBox.Show("无法判断基础数据类型");
                return false;
            }

            if (vctlst == null || vctlst.Count == 0)
            {
                XtraMessageBox.Show("待合并的增量成果包个数为0");
                return false;
            }

            if (string.IsNullOrWhiteSpace(strDesPath))
            {
                XtraMessageBox.Show("合并结果保存路径为空!");
                return false;
            }

            if (!Directory.Exists(strDesPath))
            {
                XtraMessageBox.Show("合并结果保存路径不存在!");
                return false;
            }

            // Clears the error channel so that a message left over from an earlier run cannot make
            // the first step look failed.
            Environment.SetEnvironmentVariable("unionalter", "");
            string strCommonFileName = "";
            // The type code selects the existence check: 1 needs an existing VCT file, and 0 needs
            // an existing FileGDB directory.
            if (itype == 1)
            {
                if (!File.Exists(strFilePathBase))
                {
                    XtraMessageBox.Show("文件不存在:" + strFilePathBase);
                    return false;
                }

                strCommonFileName = Path.GetFileNameWithoutExtension(strFilePathBase);
            }
            else if (itype == 0)
            {
                if (!Directory.Exists(strFilePathBase))
                {
                    XtraMessageBox.Show("FileGDB数据不存在:" + strFilePathBase);
                    return false;
                }

                strCommonFileName = Path.GetDirectoryName(strFilePathBase).ToUpper().Replace(".GDB", "");
            }

            // Output names take the form "ZLHB" followed by the 14 timestamp digits. The base HDF
            // is written as <dest>\ZLHB<digits>.hdf.
            strCommonFileName = "ZLHB";
            string strDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            strCommonFileName = string.Format("{0}{1}", strCommonFileName, strDate);
            _vctlst = vctlst;
            //1、转换基础数据
            string strDbData2Hdfurl = "";
            _strBaseHdfPath = string.Format("{0}\\{1}.hdf", strDesPath, strCommonFileName);
            // The five-element array matches the length check in threadCvtBase. Element 3 is a
            // boxed int that the worker unboxes, and element 4 is the "(i/n)" label shown in the
            // progress tip.
            FormProgress fmPrgBase = new FormProgress("基础数据转换", new System.Threading.Thread(threadCvtBase), new object[] { strFilePathBase, strDesPath, strCommonFileName, itype, "(1/1)" });
            // A dialog result other than OK aborts the whole merge without reading the error
            // channel.
            if (fmPrgBase.ShowDialog() != DialogResult.OK)
                return false;
            var strErrMsg = Environment.GetEnvironmentVariable("unionalter");
            // Each step reads the channel and then clears it immediately, so the next step starts
            // with an empty value.
            Environment.SetEnvironmentVariable("unionalter", "");
            if (!string.IsNullOrWhiteSpace(strErrMsg))
            {
                XtraMessageBox.Show("基础数据转换失败:" + strErrMsg);
                return false;
            }
            else
            {
                // The base URL is copied now because the increment conversions below overwrite
                // _strDbUrlData2Hdf.
                strDbData2Hdfurl = _strDbUrlData2Hdf;
                // An empty error channel is not enough to pass: the expected HDF file must also
                // exist.
                if (!File.Exists(_strBaseHdfPath))
                {
                    XtraMessageBox.Show("基础数据转换失败");
                    return false;
                }
            }

            //2、转换增量成果
            strDesTmpVct = strDesPath + "\\增量数据HDF";
            // Increment HDFs go into a subfolder of the destination. That subfolder is created
            // once and reused when it already exists.
            if (!Directory.Exists(strDesTmpVct))
            {
                try
                {
                    Directory.CreateDirectory(strDesTmpVct);
                }
                catch
                {
                    XtraMessageBox.Show("创建增量包临时转换成果文件夹失败!");
                    return false;
                }
            }
            // The base name is kept so that each package gets a numbered name. With three packages
            // the names end in _1, _2 and _3, and the labels read (1/3), (2/3) and (3/3).
            string strShotCommonFileName = strCommonFileName;
            int iCount = vctlst.Count;
            for (int nIndex = 0; nIndex < iCount; nIndex++)
            {
                //增量包批量转换
                List<string> vctpaths = new List<string>();
                // Both VCT files of one package are converted together into a single HDF. Because
                // they are passed as a List<string> with type 1, threadCvtBase takes its batch VCT
                // branch.
                vctpaths.Add(vctlst[nIndex].strGxVctPath);
                vctpaths.Add(vctlst[nIndex].strGxgcVctPath);
                strCommonFileName = string.Format("{0}_{1}", strShotCommonFileName, nIndex + 1);

                var fmPrg = new FormProgress("增量数据转换", new System.Threading.Thread(threadCvtBase), new object[] { vctpaths, strDesTmpVct, strCommonFileName, 1, string.Format("({0}/{1})", nIndex + 1, iCount) });
                if (fmPrg.ShowDialog() != DialogResult.OK)
                    return false;
                strErrMsg = Environment.GetEnvironmentVariable("unionalter");
                Environment.SetEnvironmentVariable("unionalter", "");
                if (!string.IsNullOrWhiteSpace(strErrMsg))
                {
                    XtraMessageBox.Show(string.Format("增量数据转换失败:{0},增量成果包路径:{1}", strErrMsg, vctlst[nIndex].strVctAchievePath));
                    return false;
                }
                // 将转换好的url赋给对应增量数据
                vctlst[nIndex].strDbUrl = _strDbUrlData2Hdf;
                vctlst[nIndex].strDbName = strCommonFileName;
            }

            //检查基础数据和增量成果数据存在与否
            var fmCheck = new FormProgress("数据检查", new System.Threading.Thread(threadCheckData), new object[] { strDbData2Hdfurl, vctlst });
            if (fmCheck.ShowDialog() != DialogResult.OK)
                return false;
            strErrMsg = Environment.GetEnvironmentVariable("unionalter");
            Environment.SetEnvironmentVariable("unionalter", "");
            if (!string.IsNullOrWhiteSpace(strErrMsg))
            {
                XtraMessageBox.Show(string.Format("数据检查错误:\r\n{0}", strErrMsg));
                return false;
            }

            //基础数据创建地图文档
            var fmDoc = new FormProgress("创建地图文档", new System.Threading.Thread(threadCreatePrj), _strBaseHdfPath);
            if (fmDoc.ShowDialog() != DialogResult.OK)
                return false;
            strErrMsg = Environment.GetEnvironmentVariable("unionalter");
            Environment.SetEnvironmentVariable("unionalter", "");
            if (!string.IsNullOrWhiteSpace(strErrMsg))
            {
                XtraMessageBox.Show(string.Format("基础数据创建地图文档失败:\r\n{0}", strErrMsg));
                return false;
            }

            //数据结构升级
            var fmUpgrade = new FormProgress("数据结构升级", new System.Threading.Thread(threadUpgradeDataStruct), null);
            if (fmUpgrade.ShowDialog() != DialogResult.OK)
                return false;
            strErrMsg = Environment.GetEnvironmentVariable("unionalter");
            Environment.SetEnvironmentVariable("unionalter", "");
            if (!string.IsNullOrWhiteSpace(strErrMsg))
            {
                XtraMessageBox.Show(string.Format("{0}", strErrMsg));
                return false;
            }

            //执行图例参数统改
            var fmLegendCopy = new FormProgress("图例参数统改", new System.Threading.Thread(threadLegendParamChange), null);
            if (fmLegendCopy.ShowDialog() != DialogResult.OK)
                return false;

            //获取增量信息
            var fmGetDatas = new FormProgress("获取增量数据", new System.Threading.Thread(threadGetSfclsDltb), vctlst);
            if (fmGetDatas.ShowDialog() != DialogResult.OK)
                return false;
            strErrMsg = Environment.GetEnvironmentVariable("unionalter");
            Environment.SetEnvironmentVariable("unionalter", "");
            if (!string.IsNullOrWhiteSpace(strErrMsg))
            {
                XtraMessageBox.Show(string.Format("获取错误:\r\n{0}", strErrMsg));
                return false;
            }

            //初始化增量合并,并新建增量合并工程
            var fmInitGapp = new FormProgress("初始化合并工具", new System.Threading.Thread(threadInitGappDriver), null);
            if (fmInitGapp.ShowDialog() != DialogResult.OK)
                return false;
            strErrMsg = Environment.GetEnvironmentVariable("unionalter");
            Environment.SetEnvironmentVariable("unionalter", "");
            if (!string.IsNullOrWhiteSpace(strErrMsg))
            {
                XtraMessageBox.Show(strErrMsg);
                return false;
            }

            // Any non-blank driver error text after the main merge operation aborts the run with
            // that text.
            BeginAlterGo("增量合并");
            if (!string.IsNullOrWhiteSpace(AO_Driver.m_strErrorContent))
            {
                XtraMessageBox.Show(AO_Driver.m_strErrorContent);
                return false;
            }

            //合并相邻属性相同的图斑
            string strRuleMergeErr = "";
            // The optional follow-up operations do not abort on failure. Their errors are
            // collected for the final summary, and one specific driver message meaning nothing
            // needed merging counts as success.
            if(bIsUnion)
            {
                BeginAlterGo("合并相邻属性相同地类图斑");
                if (string.IsNullOrWhiteSpace(AO_Driver.m_strErrorContent) || AO_Driver.m_strErrorContent == "没有找到需要合并的图元")
                {
                    strRuleMergeErr = "";
                }
                else
                {
                    strRuleMergeErr = AO_Driver.m_strErrorContent;
                }
            }
            //更新村级调查区和行政区
            string strUpdCjdcqErr = "";
            string strUpdXzqErr = "";
            if(bIsUpdateXzq)
            {
                // The two boundary updates run one after the other. Each treats its own "no
                // changed items" message as success.
                BeginAlterGo("利用更新村级调查区");
                if (string.IsNullOrWhiteSpace(AO_Driver.m_strErrorContent) || AO_Driver.m_strErrorContent == "没有发生变化的村级调查区图元!")
                {
                    strUpdCjdcqErr = "";
                }
                else
                {
                    strUpdCjdcqErr = AO_Driver.m_strErrorContent;
                }

                BeginAlterGo("利用更新行政区");
                if (string.IsNullOrWhiteSpace(AO_Driver.m_strErrorContent) || AO_Driver.m_strErrorContent == "没有发生变化的行政区图元!")
                {
                    strUpdXzqErr = "";
                }
                else
                {
                    strUpdXzqErr = AO_Driver.m_strErrorContent;
                }
            }
            // The summary starts from the base text and appends one line per failed optional step.
            // A changed text therefore means at least one step failed, which adds the hint line.
            // The method still returns true in that case.
            string strResult = "增量合并完成";
            if(!string.IsNullOrWhiteSpace(strRuleMergeErr))
            {
                strResult = string.Format("{0}\r\n合并相邻且属性相同图斑失败:{1}",strResult, strRuleMergeErr);
            }
            if (!string.IsNullOrWhiteSpace(strUpdCjdcqErr))
            {
                strResult = string.Format("{0}\r\n更新村级调查区失败:{1}", strResult, strUpdCjdcqErr);
            }
            if (!string.IsNullOrWhiteSpace(strUpdXzqErr))
            {
                strResult = string.Format("{0}\r\n更新行政区失败:{1}", strResult, strUpdXzqErr);
            }
            if(strResult != "增量合并完成")
            {
                strResult = string.Format("{0}\r\n{1}", strResult, "可以使用管理系统执行相关工具来重新执行");
            }
            XtraMessageBox.Show(strResult);
            return true;
        }


        /// <summary>
        /// 释放相关变更信息
        /// </summary>
        public void Close()
        {
            // GApp.g_map is the same object as _map, assigned in threadInitGappDriver. It is
            // disposed here and the global is cleared.
            if (GApp.g_map != null)
            {
                GApp.g_map.Dispose();
                GApp.g_map = null;
            }

            // An open project is closed only when its ID is positive.
            if (GApp.g_alterManageObj != null && GApp.g_alterManageObj.m_openPrjObj != null)
            {
                var prjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
                if (prjID > 0)
                    GApp.g_alterManageObj.ClosePrj(prjID);
            }

            if (_document != null)
            {
                // The document is saved before it is closed and disposed.
                _document.Save();
                _document.Close(true);
                _document.Dispose();
            }

            // Each entry owns two opened feature classes, and both are closed and disposed before
            // the static list is emptied.
            if (_increDatalst != null && _increDatalst.Count > 0)
            {
                foreach (IncreData incre in _increDatalst)
                {
                    if (incre.sfclsGxgc_dltb != null)
                    {
                        incre.sfclsGxgc_dltb.Close();
                        incre.sfclsGxgc_dltb.Dispose();
                    }

                    if (incre.sfclsGx_dltb != null)
                    {
                        incre.sfclsGx_dltb.Close();
                        incre.sfclsGx_dltb.Dispose();
                    }
                }
                _increDatalst.Clear();
            }

            DebugTool.yDebugStr("乡镇级增量数据转换路径为:" + strDesTmpVct);
        }

        #region 数据结构升级
        private void threadUpgradeDataStruct(object obj)
        {
            // Needs the map opened by threadCreatePrj. Without it, the step reports failure
            // through the channel.
            if (_map == null)
            {
                Environment.SetEnvironmentVariable("unionalter", "数据结构升级失败:地图文档打开出错");
                return;
            }
            FormProgress.SetTipInfo("正在进行英文字段转换为中文字段");
            // A false result is reported through the channel as an upgrade failure.
            var result = IncrementUnionDataOper.DataPropertyUpgrade(_map, true);
            if (!result)
                Environment.SetEnvironmentVariable("unionalter", "数据结构升级失败");
        }
        #endregion

        #region 初始化增量合并工具
        private void threadInitGappDriver(object obj)
        {
            // InitAlterDriver runs here, on the worker, and this step also requires the document
            // opened earlier.
            if(!InitAlterDriver() || _document == null)
            {
                Environment.SetEnvironmentVariable("unionalter", "初始化合并工具失败:初始化驱动错误");
                return;
            }

            FormProgress.SetTipInfo("正在初始化增量合并工具");
            string strDbConnect = "";
            var mapx = _document.GetFilePath();
            // The document's file path locates the project folder. A blank or missing path stops
            // the step.
            if (string.IsNullOrWhiteSpace(mapx) || !File.Exists(mapx))
            {
                Environment.SetEnvironmentVariable("unionalter", "初始化合并工具失败:获取地图文档路径失败");
                return;
            }

            // Cuts the path after its last slash or backslash. For example, "dir\sub\a.mapx"
            // becomes "dir\sub\", and the result then becomes "dir\sub\SysSet.ini". With no
            // separator, LastIndexOfAny gives -1, so Remove(0) leaves only "SysSet.ini".
            string strPrjDir = mapx.Remove(mapx.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            strPrjDir += "SysSet.ini";
            if (!File.Exists(strPrjDir))
            {
                // When the document folder has no SysSet.ini, the copy in the frame ini folder
                // supplies the connection string instead.
                strPrjDir = Path.Combine(BaseOperate.GetFrameIniPath(), "SysSet.ini");
                strDbConnect = BaseDb.acGetSysDBConnectString(strPrjDir);
            }
            else
                strDbConnect = BaseDb.acGetSysDBConnectString(strPrjDir);

            var bRet = (alterManageObj as MG_AlterManage).InitCompoUnion(strDbConnect);
            if (!bRet)
            {
                Environment.SetEnvironmentVariable("unionalter", "初始化合并工具失败:初始化数据链接失败!");
                return;
            }

            // The map is published to GApp before RefreshOpenPrj, which derives its connection
            // string from GApp.g_map.
            GApp.g_map = _map;
            // The project name is a 14-digit timestamp, which RefreshOpenPrj looks up or creates.
            GApp._strPrjName = DateTime.Now.ToString("yyyyMMddHHmmss");
            if (!RefreshOpenPrj(GApp._strPrjName))
                Environment.SetEnvironmentVariable("unionalter", "初始化合并工具失败:添加增量合并项目失败!");

        }
        #endregion

        #region 获取DLTBGX DLTBGXGC
        private void threadGetSfclsDltb(object obj)
        {
            // Accepts only a List<InreamentVct>. Any other argument is reported as an empty
            // parameter.
            if (obj == null || !(obj is List<InreamentVct>))
            {
                Environment.SetEnvironmentVariable("unionalter", "参数为空");
                return;
            }

            List<InreamentVct> strArr = obj as List<InreamentVct>;
            if (strArr == null || strArr.Count == 0)
            {
                Environment.SetEnvironmentVariable("unionalter", "参数为空");
                return;
            }
            FormProgress.SetTipInfo("正在获取增量数据");
            // Replaces the static list. The entries added below are released by Close.
            _increDatalst = new List<IncreData>();
            foreach (InreamentVct vctItem in strArr)
            {
                // A package without a converted database URL stops the step. Entries already added
                // stay in the list.
                if (string.IsNullOrWhiteSpace(vctItem.strDbUrl))
                {
                    Environment.SetEnvironmentVariable("unionalter", "从增量成果中获取数据出错:" + vctItem.strVctAchievePath);
                    return;
                }
                bool bOpen = true;
                SFeatureCls sfclsGx_dltb = new SFeatureCls();
                // Class URLs take the form "<dbUrl>/sfcls/DLTBGX" and "<dbUrl>/sfcls/DLTBGXGC".
                if (!sfclsGx_dltb.Open(string.Format("{0}/sfcls/{1}", vctItem.strDbUrl, "DLTBGX")))
                {
                    bOpen = false;
                }

                SFeatureCls sfclsGxgc_dltb = new SFeatureCls();
                if (!sfclsGxgc_dltb.Open(string.Format("{0}/sfcls/{1}", vctItem.strDbUrl, "DLTBGXGC")))
                {
                    bOpen = false;
                }

                // Both opens are attempted first, so both objects are closed and disposed when
                // either one fails.
                if (!bOpen)
                {
                    sfclsGx_dltb.Close(); sfclsGx_dltb.Dispose();
                    sfclsGxgc_dltb.Close(); sfclsGxgc_dltb.Dispose();
                    Environment.SetEnvironmentVariable("unionalter", "从增量成果中获取数据出错:" + vctItem.strVctAchievePath);
                    return;
                }

                // Ownership of both opened classes passes to _increDatalst.
                IncreData incre = new IncreData();
                incre.sfclsGxgc_dltb = sfclsGxgc_dltb;
                incre.sfclsGx_dltb = sfclsGx_dltb;
                _increDatalst.Add(incre);
            }
        }
        #endregion

        #region 执行图例参数统改
        private void threadLegendParamChange(object obj)
        {
            // Without a map this step returns silently and writes nothing to the channel.
            if (_map == null)
                return;
            
            FormProgress.SetTipInfo("开始图例参数统改");
            string strFile = BaseOperate.GetMainConfigPath() + "\\landtool\\ToolBox\\图例设置模板.xml";
            try
            {
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                xmldoc.Load(strFile);
                // Each Configuration/Subject/Layer node names a layer and the field used for its
                // legend copy.
                XmlNodeList xmllist = xmldoc.SelectNodes("Configuration/Subject/Layer");
                if (xmllist == null || xmllist.Count == 0)
                    return;

                foreach (XmlNode xmlnode in xmllist)
                {
                    string lyrname = xmlnode.Attributes["LyrName"] == null ? "" : xmlnode.Attributes["LyrName"].Value;
                    string strfld = xmlnode.Attributes["LyrFld"] == null ? "" : xmlnode.Attributes["LyrFld"].Value;

                    // The first node lacking LyrName or LyrFld ends the loop. Nodes after it are
                    // not processed, and changes from earlier nodes remain.
                    if (string.IsNullOrWhiteSpace(lyrname) || string.IsNullOrWhiteSpace(strfld))
                        break;

                    // Layers that are not found in the map are skipped.
                    var maplayer = BaseMapOper.bridadorMapGetLayer(_map, lyrname, true);
                    if (maplayer != null)
                    {
                        FormProgress.SetTipInfo("开始图例参数统改:" + lyrname);
                        ClsInfoModifyTask clslegend = new ClsInfoModifyTask(maplayer);
                        clslegend.UniqueField = strfld;
                        // The copy runs only when the task reports a legend file and the unique
                        // field is set. The layer's data must also be an IVectorCls.
                        if (!string.IsNullOrEmpty(clslegend.LegendLayerFile) && !string.IsNullOrEmpty(clslegend.UniqueField))
                        {
                            DebugTool.yDebugStr("正在图例参数统改");
                            BridadorLegendLayer legendLayer = new BridadorLegendLayer(clslegend.LegendLayerFile);
                            if (clslegend.MapLyr != null && clslegend.MapLyr.GetData() is MapGIS.GeoDataBase.IVectorCls)
                            {
                                long lRet = legendLayer.CopyGeomInfoToVectorCls(clslegend.MapLyr.GetData() as MapGIS.GeoDataBase.IVectorCls, clslegend.UniqueField, RegInfoOperType.ALTER, true);
                                // A positive return counts as success. The outcome is only logged
                                // either way.
                                if (lRet > 0)
                                    DebugTool.yDebugStr("图例参数统改完成");
                                else
                                    DebugTool.yDebugStr("图例参数统改失败");
                            }
                        }
                    }
                }
            }
            catch
            {
                DebugTool.yDebugStr("读取图例统改配置文件失败");
            }
        }
        #endregion

        #region 创建基础数据地图文档
        private void threadCreatePrj(object obj)
        {
            // Only a string argument is accepted. It is the HDF path.
            if (obj == null || !(obj is string))
            {
                Environment.SetEnvironmentVariable("unionalter", "参数为空");
                return;
            }

            //创建地图文档
            string strHdfUrl = obj.ToString();
            if (!File.Exists(strHdfUrl))
            {
                Environment.SetEnvironmentVariable("unionalter", "HDF路径:" + strHdfUrl);
                return;
            }

            FormProgress.SetTipInfo("正在创建地图文档");
            string strMapxExampleErr = "";
            // _map is reset so that a map left over from an earlier run cannot pass the checks
            // below.
            _document = new Document();
            _map = null;
            CreatePrj creatPrj = new CreatePrj(strHdfUrl);
            // GetMapx returns the path of the created map document and reports its error text
            // through the ref argument.
            string strMapFile= creatPrj.GetMapx(ref strMapxExampleErr);
            if (string.IsNullOrWhiteSpace(strMapFile) || !File.Exists(strMapFile))
            {
                Environment.SetEnvironmentVariable("unionalter", "新建地图文档工程失败," + strMapxExampleErr);
                return;
            }

            // A return value below 1 from Open is treated as a failure.
            if (_document.Open(strMapFile) < 1)
            {
                Environment.SetEnvironmentVariable("unionalter", "新建地图文档成功但打开失败");
                return;
            }

            var maps = _document.GetMaps();
            // Only the first map of the document is used.
            if (maps != null)
                _map = maps.GetMap(0);
            // A map with no layers counts as a failure, so later steps never run against an empty
            // map.
            if (_map == null || _document == null || _map.LayerCount == 0)
            {
                Environment.SetEnvironmentVariable("unionalter", "新建地图文档工程失败,地图文档图层为空");
                return;
            }
        }
        #endregion

        #region 检查数据和增量成果数据
        private void threadCheckData(object obj)
        {
            if(obj == null)
            {
                Environment.SetEnvironmentVariable("unionalter", "参数为空");
                return;
            }
            object[] strArr = obj as object[];
            // Expects exactly two elements: the base URL and the package list.
            if(strArr == null || strArr.Length != 2)
            {
                Environment.SetEnvironmentVariable("unionalter", "参数为空");
                return;
            }
            string strDbData2Hdfurl = strArr[0].ToString();
            var vctArry = strArr[1] as List<InreamentVct>;
            if(string.IsNullOrWhiteSpace(strDbData2Hdfurl) || vctArry == null || vctArry.Count == 0)
            {
                Environment.SetEnvironmentVariable("unionalter", "无法获取基础数据或增量成果转换结果!");
                return;
            }
            FormProgress.SetTipInfo("对基础数据和增量成果执行图层检查");

            string strErrMsgBaseData = "";
            List<string> fullSftClss;
            DataBase db = MapGIS.GeoDataBase.DataBase.OpenByURL(strDbData2Hdfurl);
            // A null or unopened base database is recorded as an error. The package checks below
            // still run.
            if (db == null || !db.HasOpened)
            {
                strErrMsgBaseData = "基础数据检查不通过:无法打开基础数据转换成果";
            }
            else
            {
                // The base database must hold DLTB, CJDCQ, CJDCQJX, XZQ and XZQJX. The same list
                // is passed for both list parameters.
                fullSftClss = new List<string>();
                fullSftClss.Add("DLTB");
                fullSftClss.Add("CJDCQ");
                fullSftClss.Add("CJDCQJX");
                fullSftClss.Add("XZQ");
                fullSftClss.Add("XZQJX");
                List<string> allowNoclassExit1 = fullSftClss;

                var strSfclsErrMsg = "";
                DataCheckForMultiTownBg.CheckBaseData(db, allowNoclassExit1, allowNoclassExit1, ref strSfclsErrMsg);
                if (!string.IsNullOrWhiteSpace(strSfclsErrMsg))
                {
                    // The checker's messages are semicolon-separated. "a;b;" is trimmed to "a;b"
                    // and split, giving one message per line under the header.
                    strSfclsErrMsg = strSfclsErrMsg.Trim(';');
                    strErrMsgBaseData = "基础数据检查不通过:";
                    string[] sArray = strSfclsErrMsg.Split(';');
                    foreach (string i in sArray)
                    {
                        strErrMsgBaseData = string.Format("{0}\r\n{1}", strErrMsgBaseData, i);
                    }
                }
                db.Close();db.Dispose();db = null;
            }
            
            string strErrMsgVctData = "";
            // Each package database must hold DLTBGX and DLTBGXGC.
            fullSftClss = new List<string>();
            fullSftClss.Add("DLTBGX");
            fullSftClss.Add("DLTBGXGC");
            List<string> fullSftClss2 = fullSftClss;
            foreach (var vry in vctArry)
            {
                db = MapGIS.GeoDataBase.DataBase.OpenByURL(vry.strDbUrl);
                // A package database counts as unopened only when it is null. Its failure is
                // recorded and the loop moves on, so all packages are reported at once.
                if (db == null)
                {
                    // The header is added only before the first package error.
                    if(strErrMsgVctData == "")
                    {
                        strErrMsgVctData = "增量数据检查错误:";
                        strErrMsgVctData = string.Format("{0}\r\n增量数据转换结果打开失败,对应增量包路径:{1}", strErrMsgVctData, vry.strVctAchievePath);
                    }
                    else
                    {
                        strErrMsgVctData = string.Format("{0}\r\n增量数据转换结果打开失败,对应增量包路径:{1}", strErrMsgVctData, vry.strVctAchievePath);
                    }
                    continue;
                }
                
                var strSfclsErrMsg = "";
                DataCheckForMultiTownBg.CheckBaseData(db, fullSftClss2, fullSftClss2, ref strSfclsErrMsg);
                if (!string.IsNullOrWhiteSpace(strSfclsErrMsg))
                {
                    strSfclsErrMsg = strSfclsErrMsg.Trim(';');
                    if (strErrMsgVctData == "")
                    {
                        strErrMsgVctData = "增量数据检查错误";
                    }
                    string[] sArray = strSfclsErrMsg.Split(';');
                    foreach (string i in sArray)
                    {

                        strErrMsgVctData = string.Format("{0}\r\n{1}", strErrMsgVctData, i);
                    }

                }
                db.Close(); db.Dispose(); db = null;
            }

            string allErr = "";
            if(!string.IsNullOrWhiteSpace(strErrMsgBaseData))
            {
                allErr = strErrMsgBaseData;
            }
            if (!string.IsNullOrWhiteSpace(strErrMsgVctData))
            {
                if(allErr == "")
                {
                    allErr = strErrMsgVctData;
                }
                else
                {
                    allErr = string.Format("{0}\r\n{1}", allErr, strErrMsgVctData);
                }
            }
            // The channel is always written here. When every check passed it is empty, which the
            // caller treats as success.
            Environment.SetEnvironmentVariable("unionalter", allErr);
        }
        #endregion

        #region 转换基础数据
        private void threadCvtBase(object obj)
        {
            if (obj == null)
            {
                Environment.SetEnvironmentVariable("unionalter", "参数为空");
                return;
            }

            object[] strArr = obj as object[];
            // Expects exactly five elements: source, destination folder, name, type code and
            // progress label.
            if (strArr == null || strArr.Length != 5)
            {
                Environment.SetEnvironmentVariable("unionalter", "参数为空");
                return;
            }

            List<string> spPaths = new List<string>();

            FormProgress.SetTipInfo("正在转换数据,请稍等");
            // For list input this holds the list's ToString text. Only the type 0 branch uses it,
            // and callers pair type 0 with a string path.
            string strFilePathBase = strArr[0].ToString();
            if (strArr[0] is string)
            {
                strFilePathBase = strArr[0].ToString();
                spPaths.Add(strFilePathBase);
            }
            else if (strArr[0] is List<string>)
            {
                List<string> vctpaths = strArr[0] as List<string>;
                if (vctpaths == null || vctpaths.Count == 0)
                {
                    Environment.SetEnvironmentVariable("unionalter", "获取数据路径失败");
                    return;
                }

                spPaths.AddRange(vctpaths);
            }
            string strDesPath = strArr[1].ToString();
            string strCommonFileName = strArr[2].ToString();
            // The cast requires element 3 to be a boxed int.
            int itype = (int)strArr[3];
            string strIndex = strArr[4].ToString();
            FormProgress.SetTipInfo("正在转换数据" + strIndex + ",请稍等");
            // FileGDB conversion counts as a success when the return is positive. Codes -1 to -4
            // map to messages. A return of 0 or any other negative leaves the channel empty.
            if (itype == 0)
            {
                short nret = DataConvertForMultiTownsBg.ConvertFileGdbToHdf(strFilePathBase, strDesPath, strCommonFileName, ref _strDbUrlData2Hdf);
                if (nret > 0)
                    return;
                else if (nret == -1)
                    Environment.SetEnvironmentVariable("unionalter", "附加或创建GDB失败");
                else if (nret == -2)
                    Environment.SetEnvironmentVariable("unionalter", "基础数据中不存在要素类数据");
                else if (nret == -3)
                    Environment.SetEnvironmentVariable("unionalter", "基础数据要素类处理失败");
                else if (nret == -4)
                    Environment.SetEnvironmentVariable("unionalter", "FileGDB转换HDF出错!");
            }
            else if (itype == 1)
            {
                // Batch VCT conversion writes one HDF for all paths and stores its URL in
                // _strDbUrlData2Hdf. Codes -1 and -2 map to messages.
                short nret = DataConvertForMultiTownsBg.ConvertBatVctsToHdf(spPaths, strDesPath, ref _strDbUrlData2Hdf, strCommonFileName, "", false);
                if (nret > 0)
                    return;
                else if (nret == -1)
                    Environment.SetEnvironmentVariable("unionalter", "附加或创建GDB失败");
                else if (nret == -2)
                    Environment.SetEnvironmentVariable("unionalter", "未解析出VCT的版本信息");
            }
            else
                Environment.SetEnvironmentVariable("unionalter", "无法判断基础数据类型");
        }
        #endregion


        #region 刷新项目信息

        /// <summary>
        /// 刷新专题信息
        /// </summary>
        /// <param name="strPrjName"></param>
        /// <returns></returns>
        private bool RefreshOpenPrj(string strPrjName)
        {
            // Needs either an application or a map to derive a connection string.
            if (GApp.g_app == null && GApp.g_map == null)
                return false;

            bool bRet = false;
            long prjId = 0;
            string strConnectionstr = "";
            // With a map, the connection string comes from the SysSet.ini beside its document, or
            // from the frame ini folder, as in threadInitGappDriver. Without a map it comes from
            // the application's current connection.
            if (GApp.g_map != null)
            {
                if (GApp.g_map.Parent != null)
                {
                    MapGIS.GeoMap.Document doc = GApp.g_map.Parent as MapGIS.GeoMap.Document;
                    if (doc != null)
                    {
                        string mapx = doc.GetFilePath();
                        string strPrjDir = mapx.Remove(mapx.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                        strPrjDir += "SysSet.ini";
                        if (!File.Exists(strPrjDir))
                        {
                            strPrjDir = Path.Combine(BaseOperate.GetFrameIniPath(), "SysSet.ini");
                            strConnectionstr = BaseDb.acGetSysDBConnectString(strPrjDir);
                        }
                        else
                            strConnectionstr = BaseDb.acGetSysDBConnectString(strPrjDir);
                    }
                }
            }
            else if (GApp.g_app != null)
            {
                strConnectionstr = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            }

            CBaseOleDb sysDb = new CBaseOleDb("ALTERPRJ", strConnectionstr);
            if (sysDb.m_bOpen)
            {
                // Looks up an existing project by name. Single quotes are doubled so the name
                // stays inside the SQL literal: "O'x" becomes "O''x".
                System.Data.DataRow[] maxRows = sysDb.GetDataRow(string.Format("select PrjID from ALTERPRJ where prjName='{0}'", (strPrjName ?? "").Replace("'", "''")));
                if (maxRows != null && maxRows.Length > 0)
                {
                    long prjIDTemp = 0;
                    // The first column of the first row is parsed as the project ID. Values that
                    // are not numeric or not positive are ignored.
                    string strtemp = string.Format("{0}", maxRows[0][0]);
                    if (long.TryParse(strtemp, out prjIDTemp))
                    {
                        if (prjIDTemp > 0)
                        {
                            string strZt = GApp.g_alterManageObj.m_selItemInfo.strCalInfo;
                            if (!string.IsNullOrEmpty(strZt))
                            {
                                // An existing project is refused when the selected item's
                                // information is not allowed to be opened, and the method returns
                                // false.
                                if (!GApp.g_alterManageObj.IsAllowedOpenPrj(strZt))
                                {
                                    DebugTool.yDebugStr(string.Format("{0}专题非调阅方式！", strZt));
                                    sysDb.Close();
                                    return bRet;
                                }
                            }
                            // A failed open of an existing project returns false rather than
                            // creating a new one.
                            if (GApp.g_alterManageObj.OpenPrj(prjIDTemp))
                                prjId = prjIDTemp;
                            else
                            {
                                DebugTool.yDebugStr("打开项目失败！");
                                sysDb.Close();
                                return bRet;
                            }
                        }
                    }
                }
                sysDb.Close();
            }
            // When no existing project was opened, a new one is created under the given name. Its
            // information comes from the currently selected project when that has a name.
            if (prjId == 0)
            {
                //依然获取当前激活的专题信息
                PrjInfo pInfo = BridadorDocOperator.CurSelectPrjInfo;
                if (pInfo == null || string.IsNullOrEmpty(pInfo.PrjName))
                {
                    DebugTool.yDebugStr("取当前专题信息失败，名称为空！判断当前为打开工程方式加载数据！");
                }
                AlterPrj altPrj = new AlterPrj();
                altPrj.strName = strPrjName;
                altPrj.strAlterType = "新测";
                altPrj.CreateUser = Bridador.BaseRightManage.User.GetCurLoginUser();
                altPrj.prjDes = "批量变自动更新建项目";
                altPrj.strBGJLH = "";
                altPrj.CreateDate = DateTime.Now;

                if (pInfo != null && !string.IsNullOrWhiteSpace(pInfo.PrjName))
                {
                    altPrj.strCalInfo = pInfo.PrjName;
                }

                if (GApp.g_alterManageObj != null)
                {
                    // With no application, an empty PrjInfo becomes the current selection before
                    // NewPrj runs.
                    if (GApp.g_app == null)
                        BridadorDocOperator.SetCurSelectPrj(new PrjInfo());
                    prjId = GApp.g_alterManageObj.NewPrj(altPrj);
                }
            }
            // Success requires a positive ID and that the management object's open project carries
            // that same ID.
            if (prjId <= 0)
            {

                DebugTool.yDebugStr("项目创建失败！");
            }
            else
            {

                if (GApp.g_alterManageObj.m_openPrjObj == null || GApp.g_alterManageObj.m_openPrjObj.lPrjID != prjId)
                {

                    DebugTool.yDebugStr("打开项目失败！");
                }
                else
                    bRet = true;
            }

            return bRet;
        }

        #endregion
    }
}
