/*
 * Registers survey-operation jobs that each run one layer or VCT operation on the active map and
 * return a one-line result text. Each job receives the start context and looks up feature classes
 * by layer name through Sfcls. It then calls the operation and re-reads counts or field values, so
 * the text shows what changed. The two VCT jobs both build their path with VctPath. The file the
 * export job writes is the same file the import job rewrites and then reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridador.BaseGisOper;
using Bridador.Survey;
using BridadorBaseClrCls;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;

namespace Bridador.Start
{
    public static partial class SurveyOperJobs
    {
        static partial void AddLayerOpsAndVct(List<StartJob> lstJobs)
        {
            lstJobs.Add(new StartJob("调查操作", "RepairOper.DealSelfOverlayLine", c =>
            {
                SFeatureCls sfclsLine = Sfcls(c, "线状地物");
                // DealSelfOverlayLine returns how many lines it repaired. The class count is read
                // after the call, so the text pairs the class size after the repair with the
                // repaired number.
                int iCnt = RepairOper.DealSelfOverlayLine(sfclsLine);
                return string.Format("线状地物{0}条，修复自重叠{1}条", sfclsLine.Count, iCnt);
            }));
            lstJobs.Add(new StartJob("调查操作", "XZQJXOper.PickUpXzjx", c =>
            {
                SFeatureCls sfclsXzjx = Sfcls(c, "行政区界线");
                // The two trailing true arguments are passed as they stand. The boundary count is
                // read after the call, so it reflects what the extraction wrote into the class.
                bool bOk = new XZQJXOper().PickUpXzjx(Sfcls(c, "行政区"), Sfcls(c, "村级调查区"), sfclsXzjx, true, true);
                return string.Format("提取{0}，行政区界线{1}条", bOk ? "成功" : "失败", sfclsXzjx.Count);
            }));
            lstJobs.Add(new StartJob("调查操作", "RoadBufferOper.Buffer", c =>
            {
                SFeatureCls sfclsSave = Sfcls(c, "道路缓冲面");
                // The count of the target class is read after Buffer returns, whether it succeeded
                // or not.
                bool bOk = new RoadBufferOper().Buffer(Sfcls(c, "地类图斑"), sfclsSave);
                return string.Format("缓冲{0}，道路缓冲面{1}个", bOk ? "成功" : "失败", sfclsSave.Count);
            }));
            // 打开居民点聚合窗口，用户选源与存放图层、填容差，确定后聚合（SurveyJobs.AfterOk）
            lstJobs.Add(new StartJob("调查操作", "MergeBuildingOper.Merge", c => SurveyJobs.Create(typeof(FrmMergeBuilding), c)));
            lstJobs.Add(new StartJob("调查操作", "PickUpJbntOper.CalJbntArea", c =>
            {
                SFeatureCls sfclsJbnt = Sfcls(c, "永久基本农田图斑");
                bool bOk = new PickUpJbntOper().CalJbntArea(Sfcls(c, "地类图斑"), sfclsJbnt);
                // FldVals lists both area fields for every basic-farmland patch. The text
                // therefore shows each patch's pair after the calculation, not a total.
                return string.Format("计算{0}，基本农田图斑面积/基本农田面积：{1}", bOk ? "成功" : "失败", FldVals(sfclsJbnt, "基本农田图斑面积", "基本农田面积"));
            }));
            lstJobs.Add(new StartJob("调查操作", "QSJXProCls.Start", c =>
            {
                // 用户先把一个区图层设为当前编辑
                MapLayer lyr = BaseGlobalOper.bridadorMapCurGetLayer("地类图斑");
                // The layer is made editable before Start, so the connection tool has a current
                // editable polygon layer when it starts.
                lyr.State = LayerState.Editable;
                QSJXProCls qsjx = new QSJXProCls();
                qsjx.Start();
                // Flag is read between Start and Close, and the text treats 1 as the window having
                // opened. Flag is read again after Close to show what Close leaves in it.
                int iFlag = qsjx.Flag;
                qsjx.Close();
                return string.Format("连接窗口{0}（编辑图层{1}），关闭后Flag={2}", iFlag == 1 ? "已打开" : "未打开", lyr.Name, qsjx.Flag);
            }));
            lstJobs.Add(new StartJob("调查操作", "OutPutVector.OutPut", c =>
            {
                // 土地利用类的VCT 2.0汇交文件写在工作空间旁的“汇交”文件夹中
                string strVct = VctPath(c);
                VectorInfo vecInfo = new VectorInfo { OutType = OutPutVecType.VCT2, Category = "landuse", XzqCode = "330102", XzqName = "上城区", Year = "2026", strOutputPath = strVct,
                    lstLyrName = new List<string> { "行政区", "行政区界线", "村级调查区", "地类图斑", "线状地物", "界址线", "界址点" } };
                OutPutVector oper = new OutPutVector(vecInfo);
                // SetMap must come before OutPut, which exports the listed layers of this map.
                // Free releases the exporter once the result code has been taken.
                oper.SetMap(c.App.ActiveMapControl.ActiveMap);
                short nRslt = oper.OutPut();
                oper.Free();
                // If no file was written, the size is reported as 0 instead of letting
                // FileInfo.Length throw.
                return string.Format("OutPut={0}，{1}：{2}字节", nRslt, strVct, File.Exists(strVct) ? new FileInfo(strVct).Length : 0);
            }));
            lstJobs.Add(new StartJob("调查操作", "VctToMapGis.StartCvt", c =>
            {
                // 先把当前地图写成VCT 2.0文件，再导入工作空间旁新建的地理数据库
                string strVct = VctPath(c);
                // VctPath uses backslashes. Turning them into '/' lets GetDirectoryName split the
                // path on any platform. CreateDirectory does nothing when the folder already
                // exists.
                Directory.CreateDirectory(Path.GetDirectoryName(strVct.Replace('\\', '/')));
                StruMapGis2VCT stru = new StruMapGis2VCT { szVctConv = c.ConfigPath + "\\VctConfig\\VCTCONV_DEFAULT.xml", szCategory = "landuse", lScaleM = 2000, nFldConvMode = 1, nVctType = 1, nEmptyLayer = 1 };
                // The converter writes straight from the native map handle, using the default
                // conversion config under the config path. stru is passed by ref, so the converter
                // may update it.
                BaseFun.CLR_ConvGisToVct(strVct, c.App.ActiveMapControl.ActiveMap.Handle, ref stru);
                const string strGdb = "VCT导入";
                // The target database file sits next to the workspace and is attached if present
                // or created otherwise. The gdbp URL below refers to it by the same name.
                BaseDbOper.AttatchOrCreatGdb(Path.Combine(Path.GetDirectoryName(c.Workspace), strGdb + ".hdf"), strGdb);
                VctToMapGis oper = new VctToMapGis { StrVCTPath = strVct, StrDesUrl = "gdbp://MapGisLocal/" + strGdb };
                oper.StartCvt();
                DataBase db = DataBase.OpenByURL(oper.StrDesUrl);
                List<string> lstCls = new List<string>();
                // Every simple feature class in the imported database is opened, counted and
                // closed in turn. This gives entries of the form 'name:count' joined by '，'.
                foreach (int iCls in db.GetXclses(XClsType.SFCls, 0))
                {
                    SFeatureCls sfcls = new SFeatureCls(db);
                    sfcls.Open(iCls, -1);
                    lstCls.Add(sfcls.Name + ":" + sfcls.Count);
                    sfcls.Close();
                }
                db.Close();
                // vctVersion and the ThreadStatus environment variable are read after StartCvt
                // returns and are only reported.
                return string.Format("{0}（{1}）导入：{2}", oper.vctVersion, Environment.GetEnvironmentVariable("ThreadStatus"), string.Join("，", lstCls));
            }));
        }

        /// <summary>
        /// 当前地图中的要素类
        /// </summary>
        private static SFeatureCls Sfcls(StartContext c, string strLyr)
        {
            // Resolves a layer name against the active map of the context's active map control, so
            // every job works on whatever map is showing when it runs.
            return BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, strLyr);
        }

        /// <summary>
        /// 汇交VCT文件：工作空间旁“汇交”文件夹中（路径以“\\”分隔，同宿主）
        /// </summary>
        private static string VctPath(StartContext c)
        {
            // Example: workspace 'x/ws.hdf' gives 'x\\汇交\\LANDUSE.VCT'. The folder is not created
            // here.
            return Path.GetDirectoryName(c.Workspace).Replace('/', '\\') + "\\汇交\\LANDUSE.VCT";
        }

        /// <summary>
        /// 各图元给定字段的值，图元间以“；”分隔
        /// </summary>
        private static string FldVals(SFeatureCls sfcls, params string[] arrFld)
        {
            List<string> lstVal = new List<string>();
            // An empty QueryDef selects every record. A class with no records yields an empty
            // string.
            RecordSet rs = sfcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                Record rcd = rs.Att;
                // Each record becomes its values joined by '/', in the order the field names were
                // passed. For two fields this gives, for example, '12.5/10.2'.
                lstVal.Add(string.Join("/", arrFld.Select(f => rcd.GetFldToStr(f))));
            }
            return string.Join("；", lstVal);
        }
    }
}
