using System;
using System.Collections.Generic;
using MapGIS.PluginEngine;

namespace Bridador.Start
{
    /// <summary>
    /// 启动程序列出的一项功能：所属部分、名称和运行它的方法。运行结果是要打开的窗体，或要显示的文字
    /// </summary>
    public class StartJob
    {
        public string Part;
        public string Name;
        public Func<StartContext, object> Run;

        public StartJob(string strPart, string strName, Func<StartContext, object> run)
        {
            Part = strPart;
            Name = strName;
            Run = run;
        }

        public override string ToString()
        {
            return Part + "  " + Name;
        }
    }

    /// <summary>
    /// 功能运行时可用的环境：宿主应用（地图控件、当前地图）、工作空间与配置文件夹
    /// </summary>
    public class StartContext
    {
        public string Workspace;
        public string ConfigPath;
        public HostApplication App;
    }

    /// <summary>
    /// 各部分的功能列表
    /// </summary>
    public static class JobList
    {
        public static List<StartJob> GetAll()
        {
            List<StartJob> lstJobs = new List<StartJob>();
            StatJobs.Add(lstJobs);
            SurveyJobs.Add(lstJobs, "Bridador.Survey", "调查");
            SurveyOperJobs.Add(lstJobs);
            SurveyAlterJobs.Add(lstJobs);
            return lstJobs;
        }
    }
}
