/*
 * Prepares what an external real-estate system reads when it calls the alter module's entry
 * points, and undoes it afterwards. BsDeployment commits a transfer registration in the sample
 * parcel change layer, writes a config folder beside the workspace, points BRIDADOR_CONFIG at it
 * and registers the parcel layer. Dispose restores the variable and removes the registration, so
 * it belongs in a using block. When Register fails, Ready stays false, the config steps are
 * skipped and Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridador.BaseAlter;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

namespace Bridador.Start
{
    /// <summary>
    /// 外部（不动产）系统的部署，启动程序代它：外部系统调用变更插件的入口（AlterCommonOper.SearchAlterPrjHisForBS、DoAlterPrjForBS、
    /// bs_CommitProject）时所读的，在最平常的形式下备好
    /// </summary>
    public static partial class SurveyAlterJobs
    {
        /// <summary>
        /// 外部系统的部署：
        /// 其配置文件夹（bs_CommitProject 所说的 norvador_RealEstate，这里在工作空间旁）中 SysSet.ini 以变更库（工作空间的业务库，有变更项目表
        /// ALTERPRJ 与动作表 ALTERACT）为系统库，数据中心库由 DataCenter.sql 建；入口在这一配置下运行（BRIDADOR_CONFIG，释放时还原）。
        /// 系统库中的图层入库表 BRIDADOR_STORAGEDLYR1 登记样例的宗地，数据中心库中样例的地理数据库为数据源（DataCenterLayers 的专题、
        /// 行政区划代码、年度与比例尺；释放时撤去）。变更层宗地_alter 中有一次转移登记的变更（见 Register）
        /// </summary>
        private sealed class BsDeployment : IDisposable
        {
            /// <summary>
            /// 外部系统的配置文件夹名
            /// </summary>
            public const string ConfigDir = "norvador_RealEstate";

            /// <summary>
            /// 外部系统入口所查的宗地层（图层入库表中的图层简称标注）
            /// </summary>
            public const string Layer = "宗地";

            /// <summary>
            /// 转移登记后的权利人
            /// </summary>
            public const string NewOwner = "李四";

            /// <summary>
            /// This holds the value BRIDADOR_CONFIG had before the switch, possibly null; Dispose
            /// sets it back, and setting null removes the variable.
            /// </summary>
            private readonly string m_strConfigOld;
            /// <summary>
            /// Set only when Ready is true, which is why Dispose returns early otherwise.
            /// </summary>
            private readonly DataCenterLayers m_layers;

            /// <summary>
            /// 宗地的宗地代码（地籍号）
            /// </summary>
            public readonly string Zddm;

            /// <summary>
            /// 部署中转移登记的变更（说明）；备部署失败时为其原因
            /// </summary>
            public readonly string Registration;

            /// <summary>
            /// 部署是否备好
            /// </summary>
            public readonly bool Ready;

            /// <summary>
            /// 备部署：strZddm为宗地代码（地籍号）。先在变更库中办理转移登记（已有时不再办理），再换到外部系统的配置并登记宗地层
            /// </summary>
            public BsDeployment(StartContext c, string strZddm)
            {
                Zddm = strZddm;
                string strGdb = SampleGdb();
                // Register sets the readonly Ready through its out parameter, which is allowed
                // inside the constructor.
                Registration = Register(strGdb, strZddm, out Ready);
                // On failure none of the config steps run, which matches the early return in
                // Dispose.
                if (!Ready)
                {
                    return;
                }
                // The folder is a sibling of the workspace file, so a workspace at C:\w\a.wsp
                // gives C:\w\ plus ConfigDir.
                string strDir = Path.Combine(Path.GetDirectoryName(c.Workspace), ConfigDir);
                Directory.CreateDirectory(strDir);
                // The system database is the current connection, meaning the alter database, and
                // the file is overwritten on every deployment.
                File.WriteAllText(Path.Combine(strDir, "SysSet.ini"), "[系统库]\r\n连接=" + BaseGlobalOper.bridadorGetCurConnectionStr() + "\r\n");
                File.Copy(Path.Combine(BaseOperate.GetFrameConfigPath(), "DataCenter.sql"), Path.Combine(strDir, "DataCenter.sql"), true);
                // The old value is read before the switch so that Dispose can restore it.
                m_strConfigOld = Environment.GetEnvironmentVariable("BRIDADOR_CONFIG");
                Environment.SetEnvironmentVariable("BRIDADOR_CONFIG", strDir);
                CBaseOleDb db = new CBaseOleDb();
                // The table is created only when missing, so repeated deployments keep its earlier
                // rows.
                db.ExecSql("CREATE TABLE IF NOT EXISTS BRIDADOR_STORAGEDLYR1 ([专题] TEXT, [行政区划代码] TEXT, [年度] TEXT, [比例尺] TEXT, [图层简称标注] TEXT, [数据源名] TEXT, [GDB类型] TEXT, [图层全名] TEXT)");
                db.Close();
                m_layers = new DataCenterLayers(strGdb, Layer);
            }

            /// <summary>
            /// 外部系统调用入口时给的分类信息：专题、行政区划代码、年度、比例尺（宗地层入库所在）
            /// </summary>
            public string[] CalInfo
            {
                // The order subject, region, year, scale matches the four leading arguments of the
                // entry points, read as arrCal[0] to arrCal[3].
                get { return new[] { DataCenterLayers.Subject, DataCenterLayers.Region, DataCenterLayers.Year, DataCenterLayers.Scale }; }
            }

            public void Dispose()
            {
                if (!Ready)
                {
                    return;
                }
                m_layers.Dispose();
                Environment.SetEnvironmentVariable("BRIDADOR_CONFIG", m_strConfigOld);
            }

            /// <summary>
            /// 变更层宗地_alter 中宗地strZddm的现状还没有变更项目改过时，如外部系统办理转移登记（权利人改为 NewOwner）：建变更项目“不动产登记”
            /// （SubjectVal 为行政区划代码、专题、年度与比例尺相连，bs_CommitProject 按它取项目的图层），记一个动作“转移登记”（图层按部署中的
            /// 记法“分类信息;图层简称”，如 专题=样例入库;宗地），宗地的新现状加入变更层，由变更引擎提交（CommitOffLine：旧现状结束于该动作，
            /// 新现状由它产生并锁定于该项目）；之后样例变更仍为打开的项目。返回办理了的或已有的变更
            /// </summary>
            private static string Register(string strGdb, string strZddm, out bool bReady)
            {
                // Ready stays false on every early return until a current parcel is found.
                bReady = false;
                SFeatureCls sfcls = new SFeatureCls();
                if (!sfcls.Open(string.Format("gdbp://MapGisLocal/{0}/sfcls/{1}_alter", strGdb, Layer)))
                {
                    return string.Format("样例库中没有{0}的变更层{0}_alter", Layer);
                }
                try
                {
                    // FirstOrDefault yields 0 when no current feature has this code, and the check
                    // below treats that as missing.
                    long lOld = BaseClsOper.bridadorGetOidsByExp(sfcls, "FROM_STATEID=0").FirstOrDefault(l => sfcls.GetAtt(l).GetFldToStr("宗地代码") == strZddm);
                    if (lOld <= 0)
                    {
                        return string.Format("变更层{0}_alter中没有宗地{1}的现状", Layer, strZddm);
                    }
                    Record rcd = sfcls.GetAtt(lOld);
                    // From here the deployment counts as ready, even when the change was already
                    // made by an earlier run.
                    bReady = true;
                    // A current feature whose TO_STATEID is not lToStateID was produced by an
                    // earlier action, so the registration is reported and not repeated.
                    if (rcd.GetFldToStr("TO_STATEID") != SubjectCommonOper.lToStateID.ToString())
                    {
                        return string.Format("部署中已有宗地{0}的变更：变更层{1}_alter中的现状{2}由动作{3}产生", strZddm, Layer, lOld, rcd.GetFldToStr("TO_STATEID"));
                    }
                    MG_AlterManage mng = GApp.g_alterManageObj;
                    // The sample ID is saved because NewPrj opens the new project; the finally
                    // below reopens the sample even when a later step fails.
                    long lSamplePrjID = mng.m_openPrjObj.lPrjID;
                    // strCalInfo joins region, subject, year and scale in that order, which
                    // differs from the order CalInfo returns.
                    AlterPrj prj = new AlterPrj { strName = "不动产登记", strAlterType = "转移登记", CreateUser = Environment.UserName, prjDes = "外部系统办理的转移登记",
                        strCalInfo = DataCenterLayers.Region + DataCenterLayers.Subject + DataCenterLayers.Year + DataCenterLayers.Scale };
                    if (mng.NewPrj(prj) <= 0)
                    {
                        bReady = false;
                        return "未能建变更项目：" + prj.strName;
                    }
                    try
                    {
                        AlterAct act = new AlterAct { lPrjID = prj.lPrjID, strActName = "转移登记", strAlterType = prj.strAlterType, strUser = Environment.UserName,
                            strLayerName = string.Format("专题={0};{1}", DataCenterLayers.Subject, Layer) };
                        if (mng.NewAct(act) <= 0)
                        {
                            bReady = false;
                            return "未能记下变更动作：" + act.strActName;
                        }
                        // The old owner is read before the record is changed, for the report.
                        string strOwner = rcd.GetFldToStr("权利人名称");
                        rcd.SetFldFromStr("权利人名称", NewOwner);
                        // The same record with the new owner is appended as a new feature with the
                        // old geometry, and the old feature stays until the commit ends it.
                        long lNew = sfcls.Append(sfcls.GetGeometry(lOld), rcd, null);
                        string strLyr = Layer + "_alter";
                        if (!new MG_AlterEngine().CommitOffLine(act.lActID, new Dictionary<string, List<long>> { { strLyr, new List<long> { lOld } } },
                            new Dictionary<string, List<long>> { { strLyr, new List<long> { lNew } } }))
                        {
                            bReady = false;
                            return "变更引擎未能提交转移登记";
                        }
                        // The project enters the tree only after the commit succeeds.
                        GApp.g_ctrlAlter.InsPrj(prj);
                        return string.Format("部署中办理了转移登记：变更项目{0}“{1}”的动作{2}“{3}”（图层 {4}）；变更层{5}中宗地{6}的现状{7}（权利人{8}）结束，新现状{9}（权利人{10}）锁定于该项目",
                            prj.lPrjID, prj.strName, act.lActID, act.strActName, act.strLayerName, strLyr, strZddm, lOld, strOwner, lNew, NewOwner);
                    }
                    finally
                    {
                        mng.OpenPrj(lSamplePrjID);
                    }
                }
                finally
                {
                    // The outer finally closes the class on every path, including the early
                    // returns.
                    sfcls.Close();
                }
            }
        }
    }
}
