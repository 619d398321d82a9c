using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Start
{
    /// <summary>
    /// 由宿主列出的调查操作入口（SurveyJobs）：如同用户先做好入口所需的准备（答提示框、设当前编辑图层），运行后读回它算出的结果
    /// </summary>
    public static partial class SurveyOperJobs
    {
        static partial void AddG(List<StartJob> lstJobs)
        {
            // 注记生成：确认“是否重新生成”后在进度窗中生成，读回注记类中的注记
            Wrap(lstJobs, "AnnOper.CreateDltbAnnotation", c => Answer("提示", DialogResult.OK), c => ReadAnn("地类图斑注记"));
            Wrap(lstJobs, "AnnOper.CreateXzqAnnotation", c => Answer("提示", DialogResult.OK), c => ReadAnn("行政区注记"));
            Wrap(lstJobs, "AnnOper.CreateCjdcqAnnotation", c => Answer("提示", DialogResult.OK), c => ReadAnn("村级调查区注记"));
            Wrap(lstJobs, "AnnOper.CreateDltbAnnotation_thread", null, c => ReadAnn("地类图斑注记"));
            Wrap(lstJobs, "AnnOper.CreateRegionAnntation_thread", null, c => ReadAnn("行政区注记"));
            // 线程入口的参数如CreateCjdcqAnnotation所给：源类、注记类、单位代码字段、单位名称字段
            lstJobs.First(j => j.Part == "调查操作" && j.Name == "AnnOper.CreateRegionAnntation2_thread").Run = c =>
            {
                AnnOper.CreateRegionAnntation2_thread(new[] { "村级调查区", "村级调查区注记", "座落单位代码", "座落单位名称" });
                return ReadAnn("村级调查区注记");
            };
            // 土地权属区由地类图斑按权属单位代码、座落单位代码、权属性质融合而成（生成窗口中确定），界线由权属区的边界生成
            Wrap(lstJobs, "TdqscOper.GenTdqscByDltb", c => Answer("生成土地权属区", DialogResult.OK),
                c => "土地权属区 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("土地权属区"), "权属区代码", "座落单位代码", "权利类型", "调查面积"));
            Wrap(lstJobs, "TdqscOper.GenTdqsqjxByTdqsq", c => Answer("提示", DialogResult.Yes),
                c => ReadLines("土地权属区界线", "界线类型", "界线性质"));
            Wrap(lstJobs, "XzqjxOper.GenXzqjxByXzq", c => Answer("提示", DialogResult.Yes),
                c => ReadLines("行政区界线", "界线类型", "界线性质"));
        }

        /// <summary>
        /// 宿主列出的入口strName运行前先做prepare，运行后把report读回的结果接在后面
        /// </summary>
        private static void Wrap(List<StartJob> lstJobs, string strName, Action<StartContext> prepare, Func<StartContext, string> report)
        {
            StartJob job = lstJobs.First(j => j.Part == "调查操作" && j.Name == strName);
            Func<StartContext, object> run = job.Run;
            job.Run = c =>
            {
                if (prepare != null)
                {
                    prepare(c);
                }
                object objResult = run(c);
                return objResult + "\n" + report(c);
            };
        }

        /// <summary>
        /// 当前地图中线类的线数与各线的字段值、长度
        /// </summary>
        private static string ReadLines(string strName, params string[] arrFlds)
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strName);
            List<string> lstLen = new List<string>();
            RecordSet rs = sfcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lstLen.Add(Math.Round(rs.Geometry.CalLength(), 1).ToString());
            }
            return string.Format("{0} {1}条，长度 {2}：{3}", strName, lstLen.Count, string.Join(",", lstLen), ReadFlds(sfcls, arrFlds));
        }

        /// <summary>
        /// 当前地图中注记类的注记个数与各注记文本
        /// </summary>
        private static string ReadAnn(string strName)
        {
            AnnotationCls acls = BaseGlobalOper.bridadorMapCurGetAnnocls(strName);
            if (acls == null)
            {
                return strName + " 不在地图中";
            }
            List<string> lstText = new List<string>();
            RecordSet rs = acls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                TextAnno anno = rs.Geometry as TextAnno;
                lstText.Add(anno == null ? "" : anno.Text);
            }
            return string.Format("{0} {1}个：{2}", strName, lstText.Count, string.Join(" | ", lstText));
        }
    }
}
