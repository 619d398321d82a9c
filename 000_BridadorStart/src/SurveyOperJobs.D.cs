using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using MapGIS.UI.Controls;

namespace Bridador.Start
{
    public static partial class SurveyOperJobs
    {
        static partial void AddD(List<StartJob> lstJobs)
        {
            lstJobs.Add(new StartJob("调查操作", "JHTBMapOut_GD.GetMap", c =>
            {
                // 县域内两幅1:5000图幅，破幅接合图表记各幅的界内(描述说明1、行政区代码330102)与界外部分
                JHTBMapOut_GD oper = new JHTBMapOut_GD(UrlD(c, "接合图表"), UrlD(c, "县域"), UrlD(c, "行政区界线"), UrlD(c, "破幅接合图表"), c.App.WorkSpace.URL);
                oper.SetXZQDM("330102");
                oper.GetMap();
                return DocLayersD(oper.m_StrDocumentPath);
            }));
            lstJobs.Add(new StartJob("调查操作", "JHTBMapOut_Prov.GetMap", c =>
            {
                JHTBMapOut_Prov oper = new JHTBMapOut_Prov(UrlD(c, "接合图表"), UrlD(c, "县域"), UrlD(c, "行政区界线"), UrlD(c, "破幅接合图表"), c.App.WorkSpace.URL);
                oper.SetXZQDM("330102");
                oper.GetMap();
                return DocLayersD(oper.m_StrDocumentPath);
            }));
            lstJobs.Add(new StartJob("调查操作", "PickUpJbntOper.PickUpJbntFromTb", c =>
            {
                // 专题模板库（框架配置文件夹下的SurveyTable.hdf，含永久基本农田图斑的模板类YJJBNTTB）如安装所做由文本建成
                string strHdf = BaseGlobalOper.bridadorGetCurSystemHdfFilePath();
                if (!File.Exists(strHdf))
                {
                    string strTmp = Path.Combine(Server.GdbDir, Path.GetFileName(strHdf));
                    SampleWorkspace.Build(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample", "SurveyTable.txt"), strTmp);
                    File.Copy(strTmp, strHdf);
                }
                // 对“将覆盖原永久基本农田图斑”答“是”
                AnswerD("提示", DialogResult.Yes);
                int iRslt = new PickUpJbntOper().PickUpJbntFromTb("永久基本农田保护片块");
                return "PickUpJbntFromTb=" + iRslt + "：永久基本农田图斑 " + ReadFlds(BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "永久基本农田图斑"),
                    "要素代码", "地类编码", "座落单位代码", "基本农田图斑面积", "基本农田面积");
            }));
        }

        /// <summary>
        /// 如同用户，对随后弹出的标题为strCaption的提示框答result
        /// </summary>
        private static void AnswerD(string strCaption, DialogResult result)
        {
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                Form frm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Text == strCaption);
                if (frm != null)
                {
                    timer.Dispose();
                    frm.DialogResult = result;
                }
            };
            timer.Start();
        }

        private static string UrlD(StartContext c, string strLyr)
        {
            return BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, strLyr).URL;
        }

        /// <summary>
        /// 成果地图文档的各图层及其图元数，注记层另列其文字
        /// </summary>
        private static string DocLayersD(string strDoc)
        {
            Document doc = new Document();
            if (strDoc == null || doc.Open(strDoc) <= 0)
            {
                return "未生成地图文档";
            }
            Map map = doc.GetMaps().GetMap(0);
            List<string> lstLyr = new List<string>();
            for (int i = 0; i < map.LayerCount; i++)
            {
                MapLayer lyr = map.get_Layer(i);
                IBasCls cls = string.IsNullOrEmpty(lyr.URL) ? null : GDBURLHelp.OpenXCls(lyr.URL);
                lstLyr.Add(lyr.Name + ":" + (cls == null ? "未连数据" : cls.Count.ToString()) + AnnTextsD(cls as AnnotationCls));
            }
            doc.Close(false);
            return strDoc + "\n" + string.Join("，", lstLyr);
        }

        /// <summary>
        /// 注记类中的数字注记（面积、个数）
        /// </summary>
        private static string AnnTextsD(AnnotationCls acls)
        {
            if (acls == null)
            {
                return "";
            }
            List<string> lstText = new List<string>();
            RecordSet rs = acls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                TextAnno ta = rs.Geometry as TextAnno;
                double d;
                if (ta != null && double.TryParse(ta.Text, out d))
                {
                    lstText.Add(ta.Text);
                }
            }
            return "(" + string.Join(" ", lstText) + ")";
        }
    }
}
