/*
 * Static entry points for the survey helper tools. Most commands first ask BaseGlobalOper for the
 * current map, or the map control, and if none is open they show a prompt and stop; otherwise they
 * open a modal dialog that does the work. The buffer import and the line-to-patch conversion do
 * their work on worker threads instead. Each of these threads is handed, with its packed
 * arguments, to a FormProgress dialog, and a status text is put in the ThreadStatus environment
 * variable just before that dialog is shown. ExcuteFun loads an assembly from this assembly's
 * folder by file name and invokes a named method through reflection, and the two license methods
 * forward to BaseLicense.
 */
using DevExpress.XtraEditors;
using Bridador.BaseClrCls;
using Bridador.MGBaseSurvey;
using Bridador.BaseOper;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.GisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.UI.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Bridador.BaseSurvey;
using Bridador.NetDataCheckLib;

namespace Bridador.Survey
{
    /// <summary>
    /// 勘测应用辅助工具的功能入口
    /// </summary>
    public class SurveyToolOper
    {
        /// <summary>
        ///  系统授权
        /// </summary>
        public static void BridadorSurveySysIsLicense()
        {
            // Delegates the system license check to BaseLicense; nothing is returned to the
            // caller.
            BaseLicense.BridadorSysIsLicense();
        }
        /// <summary>
        ///  数据授权
        /// </summary>
        public static void BridadorSurveyDataLicense()
        {
            // The same delegation, for the data license check.
            BaseLicense.BridadorDataLicense();
        }
        /// <summary>
        /// 调用方法
        /// </summary>
        /// <param name="assemblyFileName"></param>
        /// <param name="typeName"></param>
        /// <param name="methodName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static object ExcuteFun(string assemblyFileName, string typeName, string methodName, object[] parameters)
        {
            // Any exception from loading, type lookup or the invoked method itself is logged and
            // turned into a null return, so callers cannot tell a failure from a method that
            // returns null or void.
            try
            {
                // All three names must be non-blank; otherwise nothing is loaded and null is
                // returned.
                if (!string.IsNullOrWhiteSpace(assemblyFileName) && !string.IsNullOrWhiteSpace(typeName) && !string.IsNullOrWhiteSpace(methodName))
                {
                    // The file is resolved against the folder of the executing assembly, not the
                    // working directory; for example "Tools.dll" with this assembly in C:\App
                    // gives C:\App\Tools.dll.
                    string strDllPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), assemblyFileName);
                    // LoadFrom returns the already loaded assembly when the same path is loaded
                    // again, so repeated calls do not load a second copy.
                    Assembly assembly = Assembly.LoadFrom(strDllPath);
                    if (assembly != null)
                    {
                        // GetTypes throws ReflectionTypeLoadException if some types cannot be
                        // loaded; the catch below turns that into null.
                        Type[] types = assembly.GetTypes();
                        foreach (Type type in types)
                        {
                            // Types are matched by simple Name without namespace, and the first
                            // match wins, so same-named types in different namespaces resolve to
                            // whichever GetTypes lists first.
                            if (type.Name == typeName)
                            {
                                // GetMethod(string) finds only public methods, throws
                                // AmbiguousMatchException for overloaded names and returns null
                                // when nothing matches, in which case the Invoke below throws into
                                // the catch.
                                MethodInfo methodInfo = type.GetMethod(methodName);

                                // A new instance is built with the parameterless constructor on
                                // every call, even for static methods whose target Invoke ignores;
                                // parameters must match the method's signature in count and type.
                                return methodInfo.Invoke(Activator.CreateInstance(type), parameters);
                            }
                        }

                    }


                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, goes to the debug log.
                DebugTool.yDebugStrTime(ex.ToString());

                return null;
            }
            // Reached when a name is blank or no type in the assembly has the requested name.
            return null;
        }

        /// <summary>
        /// 自动连线
        /// </summary>
        public static void AutoLinkLinesOper()
        {
            // This guard appears in most commands: without an open map the user is asked to open a
            // map document and no dialog is created.
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            // Shown modally, so this method returns only after the form closes.
            FrmAutoLinkLines frm = new FrmAutoLinkLines();
            frm.ShowDialog();
        }

        /// <summary>
        /// 提取扩展属性表
        /// </summary>
        public static void GetExAttOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            // All work happens inside the dialog; nothing is read back from it here.
            FrmExTable frm = new FrmExTable();
            frm.ShowDialog();
        }

        /// <summary>
        /// 更新地类图斑属性和扩展属性表
        /// </summary>
        public static void UpdateDltbAttOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            FrmUpdateDltbAtt frm = new FrmUpdateDltbAtt();
            frm.ShowDialog();
        }

        /// <summary>
        /// 更新关联标识
        /// </summary>
        public static void UpdateGLBsmOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            FrmUpdateGLBsm frm = new FrmUpdateGLBsm();
            frm.ShowDialog();
        }

        /// <summary>
        /// 生成元数据
        /// </summary>
        public static void GenerateMetaXMLOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            //创建成果目录
            OutPutDirManager.CreateDataResultFolder(null, "I", null, "");
            // Unlike the vector export, the dialog result is ignored and nothing runs after it
            // closes.
            FormOutPutMedaData frm = new FormOutPutMedaData();
            frm.ShowDialog();
        }
        /// <summary>
        /// 导出矢量数据成果
        /// </summary>
        public static void OutPutVectorOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            //创建成果目录
            OutPutDirManager.CreateDataResultFolder(null, "I", null, "");
            FormOutPutVector frm = new FormOutPutVector();
            // The export runs only on OK; cancelling leaves the result folders created above but
            // writes no data.
            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // 按窗口给出的汇交信息与各图层路径输出
                OutPutVector oper = new OutPutVector(frm.vecInfo);
                // The exporter gets the dialog's submission info at construction, then the map and
                // the per-layer save paths; both setters precede OutPut, and Free is called only
                // after output.
                oper.SetMap(curMap);
                oper.SetDicSavePath(frm.dicLyr_SavePath);
                oper.OutPut();
                oper.Free();
            }
        }

        /// <summary>
        /// 把缓冲结果赋值给地类图斑
        /// </summary>
        public static void BuffLyr2DLTBOper(EnumImpTBType enumImpType, string strTitle = "请选择要导入的缓冲结果")
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            // The target class is looked up in the current map by its layer name; if it is
            // missing, the import stops before any file dialog appears.
            SFeatureCls dltbCls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (dltbCls == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("不存在地类图斑图层");
                return;
            }
            // The user picks exactly one simple feature class from a MapGIS database; cancelling
            // ends the command without changes.
            GDBOpenFileDialog pOpenFileDlg = new GDBOpenFileDialog();
            pOpenFileDlg.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            pOpenFileDlg.Title = strTitle;
            pOpenFileDlg.Multiselect = false;
            if (pOpenFileDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string strName = pOpenFileDlg.FileName;
            // The chosen class is opened on the UI thread and handed to the worker; it is closed
            // at the end of this method, after both progress dialogs.
            SFeatureCls buffSfCls = new SFeatureCls();
            if (!buffSfCls.Open(strName))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("打开所选的缓冲结果要素类失败");
                return;
            }
            // Packed in the order ThreadBuffToDltb unpacks it: target class, buffer class, import
            // type.
            object[] objPara = new object[] { dltbCls, buffSfCls, enumImpType };
            // The thread is created but not started here; FormProgress receives it together with
            // its arguments.
            Thread t = new Thread(new ParameterizedThreadStart(ThreadBuffToDltb));
            FormProgress frmProgress = new FormProgress("正在将缓冲结果导入地类图斑", t, objPara);
            // ThreadStatus is a process-wide environment variable, so each progress dialog
            // overwrites the previous status text.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在将缓冲结果导入地类图斑...");
            frmProgress.ShowDialog();

            // ThreadFunc runs as a second worker, after the import dialog closes, and copies
            // legend template info onto the 地类图斑 layer; it gets no arguments.
            Thread t2 = new Thread(new ParameterizedThreadStart(ThreadFunc));
            FormProgress frmProgress2 = new FormProgress("图例统改参数", t2, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在进行图例统改参数...");

            frmProgress2.ShowDialog();

            // Shown once both progress dialogs have closed; neither worker reports a result back
            // to this method.
            DevExpress.XtraEditors.XtraMessageBox.Show("导入完成！");
            if (buffSfCls != null)
            {
                buffSfCls.Close();
            }
        }
        internal static void ThreadFunc(object parm)
        {
            // The layer is fetched again from the current map on the worker thread; without it the
            // worker ends silently.
            MapGIS.GeoMap.MapLayer pLayer = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(), "地类图斑", true);
            if (pLayer == null)
            {
                return;
            }
            string sClsNmae = pLayer.Name;
            // The task object is built from the layer and supplies the legend template path, the
            // unique field and the class URL used below; its StatusInfo receives the outcome.
            ClsInfoModifyTask task = new ClsInfoModifyTask(pLayer);

            //copy 图例地址信息
            if (!string.IsNullOrEmpty(task.LegendLayerFile) && !string.IsNullOrEmpty(task.UniqueField))
            {
                // Nothing happens when the template path or unique field is empty; a path that is
                // set but does not exist is logged and marked as failed.
                if (File.Exists(task.LegendLayerFile))
                {
                    BridadorLegendLayer pModelLegendLyr = new BridadorLegendLayer(task.LegendLayerFile);
                    // A result above zero counts as done; zero or less counts as failed.
                    if (pModelLegendLyr.CopyGeomInfoToVectorCls(task.ClsUrl, task.UniqueField, RegInfoOperType.BreakConn) > 0)
                        task.StatusInfo = "已完成";
                    else task.StatusInfo = "失败";
                }
                else
                {
                    task.StatusInfo = "失败";
                    string str = string.Format("图例图层模板{0}不存在!", task.LegendLayerFile);
                    DebugTool.yDebugStrTime(str);
                }
            }
        }
        internal static void ThreadBuffToDltb(object objPara)
        {
            object[] objs = objPara as object[];
            // A non-array argument or fewer than three items ends the worker without doing
            // anything.
            if (objs == null || objs.Length < 3)
                return;

            SFeatureCls dltbCls = objs[0] as SFeatureCls;
            SFeatureCls buffSfCls = objs[1] as SFeatureCls;
            // An unboxing cast: objs[2] must hold an EnumImpTBType or its underlying integer type,
            // otherwise it throws on this thread.
            EnumImpTBType enumImpType = (EnumImpTBType)objs[2];

            CvtXwAndLwOper oper = new CvtXwAndLwOper();

            // FieldData goes to CoverFieldDataToDLTB; every other import type goes to
            // CoverAppendToDLTB3.
            if (enumImpType == EnumImpTBType.FieldData)
            {
                oper.CoverFieldDataToDLTB(dltbCls, buffSfCls);
            }
            else
                oper.CoverAppendToDLTB3(dltbCls, buffSfCls);
        }

        /// <summary>
        /// 把零星地物缓冲结果赋值给地类图斑
        /// </summary>
        public static void LXDW2DLTBOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            // This conversion runs synchronously on the UI thread, with no progress dialog and no
            // completion message.
            CvtXwAndLwOper oper = new CvtXwAndLwOper();
            SFeatureCls dltbCls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            SFeatureCls lxdwCls = BaseGlobalOper.bridadorMapCurGetSfcls("零星地物");
            CvtLw2TbPara theTask = new CvtLw2TbPara();
            // Only the minimum area is set on the parameter object, fixed at 30.0 in whatever
            // units CvtLW2Dltb applies.
            theTask.dMinArea = 30.0;
            oper.CvtLW2Dltb(dltbCls, lxdwCls, theTask);
        }

        /// <summary>
        /// 将线物缓冲为图斑
        /// </summary>
        public static void XZDW2DLTBOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            // The dialog supplies the output class path and the conversion parameters; anything
            // other than OK ends the command before a thread is created.
            FormXzdw2Dltb_Beta xw2tb = new FormXzdw2Dltb_Beta();
            if (xw2tb.ShowDialog() != DialogResult.OK)
                return;
            // The order must match ThreadXwToDltb's unpacking: output path first, then parameters.
            object[] objPara = new object[] { xw2tb.strURL, xw2tb.para };
            Thread t = new Thread(new ParameterizedThreadStart(ThreadXwToDltb));
            //进度框
            FormProgress frmProgress = new FormProgress("正在将线物缓冲为图斑", t, objPara);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在将线物缓冲为图斑...");
            frmProgress.ShowDialog();
            DevExpress.XtraEditors.XtraMessageBox.Show("缓冲完成！");
        }

        internal static void ThreadXwToDltb(object objPara)
        {
            object[] objs = objPara as object[];
            string strOutClsPath = objs[0] as string;
            CvtXw2TbPara para = objs[1] as CvtXw2TbPara;
            CvtXwAndLwOper oper = new CvtXwAndLwOper();
            // All three source classes are read by layer name from the current map on the worker
            // thread: 地类图斑, 线状地物 and 行政区.
            SFeatureCls dltbCls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            SFeatureCls xwCls = BaseGlobalOper.bridadorMapCurGetSfcls("线状地物");
            SFeatureCls xzqCls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            IVectorCls outVectorCls = null;
            //创建简单要素类
            BaseClsOper.bridadorNewCls(strOutClsPath, dltbCls, ref outVectorCls, true);
            // The output class is created from strOutClsPath and dltbCls; if creation yields no
            // class, the worker stops before converting.
            if (outVectorCls == null)
                return;

            // A direct cast, so a vector class that is not an SFeatureCls throws here.
            SFeatureCls outCls = (SFeatureCls)outVectorCls;
            oper.CvtXW2Dltb(dltbCls, xwCls, xzqCls, outCls, para);
            if (outCls != null)
            {
                // Only the output class is closed; the source classes fetched from the map are
                // not.
                outCls.Close();
            }
        }

        /// <summary>
        /// 更新地类编码对话框
        /// </summary>
        public static void UpdateDlbmOper(string Caption, string Category, string Name)
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            // The constructor gets true, while UpdateDlbmOper3 passes false; the caller's caption,
            // category and name go to InitFunctionInfo with the map-editor icon type before the
            // dialog is shown.
            FrmUpdateDlbm frm = new FrmUpdateDlbm(true);
            frm.InitFunctionInfo(Caption, Category, Name, EnumIconType.MapEditer);
            
            frm.ShowDialog();
        }
        /// <summary>
        /// 更新地类编码对话框 2
        /// </summary>
        public static void UpdateDlbmOper2(string Caption, string Category, string Name)
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            FrmUpdateDlbm2 frm = new FrmUpdateDlbm2();
            frm.InitFunctionInfo(Caption, Category, Name, EnumIconType.MapEditer);
            // Flag is read right after InitFunctionInfo; when it is false the map view has no
            // simple feature class layer loaded, and the dialog is never shown.
            if (!frm.Flag)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前地图视图中未加载简单要素类图层");
                return;
            }
            frm.ShowDialog();

        }
        /// <summary>
        /// 更新地类编码对话框 3
        /// </summary>
        public static void UpdateDlbmOper3(string Caption, string Category, string Name)
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            // There is no InitFunctionInfo call here, and the constructor gets false.
            FrmUpdateDlbm3 frm = new FrmUpdateDlbm3(false);
            frm.ShowDialog();
        }

        /// <summary>
        ///地类面积统计
        /// </summary>
        public static void DltbAreaOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            // Opens the area statistics form; nothing is read back from it.
            FrmDltbArea frm = new FrmDltbArea();
            frm.ShowDialog();
        }
        /// <summary>
        ///地类面积统计表
        /// </summary>
        public static void DltbSingleAreaOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            FrmSingleDltbArea frm = new FrmSingleDltbArea();
            frm.ShowDialog();
        }

        /// <summary>
        /// 设置标识码
        /// </summary>
        public static void SetSignCodeOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            FrmBsmSet bsm = new FrmBsmSet(false);
            bsm.ShowDialog();
        }


        /// <summary>
        /// 创建图斑编号
        /// </summary>
        public static void CreateTbbhOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            FrmCreateTbbh tbbh = new FrmCreateTbbh();
            tbbh.ShowDialog();
        }

        /// <summary>
        /// 创建图斑地名
        /// </summary>
        public static void CreateTbdmOper()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            FrmCreateTbdm tbdm = new FrmCreateTbdm();
            tbdm.ShowDialog();
        }


        /// <summary>
        /// 按点填图扩展地类图斑属性:空间索引化
        /// </summary>
        public static void ExtendAttByIA(bool bEdit)
        {
            // This command needs the map control, not just the map, because the tool started below
            // is attached to it.
            MapGIS.GISControl.MapControl pMapControl = BaseGlobalOper.bridadorGetCurMapCtrl();
            if (pMapControl == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            #region 检查下参数配置
            // The extension-attribute configuration is loaded from file on each call; null means
            // it is not available.
            ExtendAttRoot exRoot = ExtendAttCfgCls.LoadFile();
            if (exRoot == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("扩展属性表配置缺失");
                return;
            }

            string strVtCls = null;
            
            // The active layer's name must exactly equal the StrFromLyr of at least one condition
            // item in the configuration; otherwise the same prompt is shown and nothing starts.
            MapGIS.GeoMap.MapLayer pLayer = BaseGlobalOper.bridadorMapGetCurActiveLayer();
            if (pLayer == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请将待查询的扩展表的主图层置为当前编辑");
                return ;
            }
            
            strVtCls = pLayer.Name;

            bool BIsTbCls = false;
            List<CondItem> condItemLst = exRoot.ShowControlClsInfo.ConditionInfo.CondItemLst;
            // A linear search that stops at the first condition item whose source layer name
            // equals the active layer's name.
            foreach (var item in condItemLst)
            {
                if (item.StrFromLyr == strVtCls)
                {
                    BIsTbCls = true;
                    break;
                }
            }
            if (!BIsTbCls)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请将待查询的扩展表的主图层置为当前编辑");
                return ;
            }                
            #endregion

            // The tool receives the whole configuration and the edit flag, then is started on the
            // map control.
            SelectExtendAttByIACls tool = new SelectExtendAttByIACls(exRoot, bEdit);           
            tool.StartTool(pMapControl);
        }

        /// <summary>
        /// 按条件扩展地类图斑属性
        /// </summary>
        public static void ExtendAttByCondition(bool bEdit)
        {
            MapGIS.GISControl.MapControl pMapControl = BaseGlobalOper.bridadorGetCurMapCtrl();
            if (pMapControl == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            #region 检查下参数配置
            // The same configuration load as in ExtendAttByIA, with the same stop when it is
            // missing.
            ExtendAttRoot exRoot = ExtendAttCfgCls.LoadFile();
            if (exRoot == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("扩展属性表配置缺失");
                return;
            }

            string strVtCls = null;

            MapGIS.GeoMap.MapLayer pLayer = BaseGlobalOper.bridadorMapGetCurActiveLayer();
            // Unlike ExtendAttByIA, having no active layer is allowed: strVtCls stays null and is
            // passed to the dialog as is, and the name is never checked against the configuration.
            if (pLayer != null)  //把当前编辑图层作为矢量图层
            {
                strVtCls = pLayer.Name;
            }
            #endregion
            FormExtendAttByCondition frm = new FormExtendAttByCondition(exRoot, strVtCls, bEdit);

            frm.ShowDialog();
        }
        /// <summary>
        /// 用线状、带状地物编码更新地类编码
        /// </summary>
        public static void UpdateXhDlbm(string Caption, string Category, string Name)
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            // Both constructor flags are true; caption, category and name are forwarded with the
            // map-editor icon type, as in UpdateDlbmOper.
            FrmUpdateXhDlbm frmUpdateXhDlbm = new FrmUpdateXhDlbm(true, true);
            frmUpdateXhDlbm.InitFunctionInfo(Caption, Category, Name, EnumIconType.MapEditer);
            frmUpdateXhDlbm.ShowDialog();

        }
        /// <summary>
        /// 新建工程
        /// </summary>
        public static void SurveyNewPrj()
        {
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            // Modal; this method returns only after the new-project form closes.
            FrmNewPrj frmNewPrj = new FrmNewPrj();
            frmNewPrj.ShowDialog();
        }

        /// <summary>
        /// 从图斑中提取基本农田图斑
        /// </summary>
        public static void PickUpJbntbhtbOper()
        {
            // There is no open-map check here; the form is shown whatever the map state.
            FormPickUpJbntFromTb formPickUpJbntFromTb = new FormPickUpJbntFromTb();
            formPickUpJbntFromTb.ShowDialog();
        }

        /// <summary>
        /// 写入基本农田图斑的编号属性
        /// </summary>
        public static void WriteBHTBBHOper()
        {
            // The write runs directly, without a dialog or map check, through a class that shares
            // this method's name.
            WriteBHTBBHOper obWriteInf = new WriteBHTBBHOper();
            obWriteInf.WriteJbnttbAttBhOper();
        }
    }
}
