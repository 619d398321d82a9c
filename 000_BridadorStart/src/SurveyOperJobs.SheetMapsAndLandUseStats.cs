/*
 * Registers sheet-map, farmland pick-up and land-use statistics jobs and turns their results into
 * report text. The two sheet-map jobs build an operator from layer URLs and run GetMap. They pass
 * the document path to DocLayers, which lists each layer's record count and adds the numeric texts
 * of annotation layers through AnnTexts. AddLu wraps every StatBaseTblApi_LU statistic in the same
 * steps: a fresh statistics database with the base table, layers keyed by name, the statistic,
 * closed connections, then the table read back in sorted order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.BaseStat;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using MapGIS.UI.Controls;

namespace Bridador.Start
{
    public static partial class SurveyOperJobs
    {
        static partial void AddSheetMapsAndLandUseStats(List<StartJob> lstJobs)
        {
            lstJobs.Add(new StartJob("调查操作", "JHTBMapOut_GD.GetMap", c =>
            {
                // 县域所在的1:5000图幅，破幅接合图表记它的界内(描述说明1、行政区代码330102)与界外部分
                JHTBMapOut_GD oper = new JHTBMapOut_GD(Sfcls(c, "接合图表").URL, Sfcls(c, "县域").URL, Sfcls(c, "行政区界线").URL, Sfcls(c, "破幅接合图表").URL, c.App.WorkSpace.URL);
                oper.SetXZQDM("330102");
                oper.GetMap();
                // m_StrDocumentPath stays null when no document was produced, and DocLayers
                // reports that instead of failing.
                return DocLayers(oper.m_StrDocumentPath);
            }));
            lstJobs.Add(new StartJob("调查操作", "JHTBMapOut_Prov.GetMap", c =>
            {
                JHTBMapOut_Prov oper = new JHTBMapOut_Prov(Sfcls(c, "接合图表").URL, Sfcls(c, "县域").URL, Sfcls(c, "行政区界线").URL, Sfcls(c, "破幅接合图表").URL, c.App.WorkSpace.URL);
                oper.SetXZQDM("330102");
                oper.GetMap();
                return DocLayers(oper.m_StrDocumentPath);
            }));
            lstJobs.Add(new StartJob("调查操作", "PickUpJbntOper.PickUpJbntFromTb", c =>
            {
                // 对“将覆盖原永久基本农田图斑”答“是”
                Answer("提示", DialogResult.Yes);
                // The integer result goes into the report as it is, ahead of the field values of
                // the resulting layer.
                int iRslt = new PickUpJbntOper().PickUpJbntFromTb("永久基本农田保护片块");
                return "PickUpJbntFromTb=" + iRslt + "：永久基本农田图斑 " + ReadFlds(BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "永久基本农田图斑"),
                    "要素代码", "地类编码", "座落单位代码", "基本农田图斑面积", "基本农田面积");
            }));
            // 规划范围内的土地利用现状：地类图斑与范围叠加、面积平衡后入统计库，按配置的语句汇入基础表
            AddLu(lstJobs, "StatKFYQxzDltb", "KFYQXZ", (c, p, t, ht) => new StatBaseTblApi_LU().StatKFYQxzDltb(p, t, ht, new StatInfor()), "开发园区");
            AddLu(lstJobs, "StatKFYQ_xz_GXFW_Dltb", "KFYQGXFWXZ", (c, p, t, ht) => new StatBaseTblApi_LU().StatKFYQ_xz_GXFW_Dltb(p, t, ht, new StatInfor()), "开发园区管辖范围");
            AddLu(lstJobs, "StatCSKFBJxz_Dltb", "CSKFBJXZ", (c, p, t, ht) => new StatBaseTblApi_LU().StatCSKFBJxz_Dltb(p, t, ht, new StatInfor()), "城市开发边界");
            AddLu(lstJobs, "StatSTBHHXxz_Dltb", "STBHHXXZ", (c, p, t, ht) => new StatBaseTblApi_LU().StatSTBHHXxz_Dltb(p, t, ht, new StatInfor()), "生态保护红线");
            // Extra layer names after the parcels become keys such as 自然保护区1 and 风景名胜区1, next to
            // 地类图斑1.
            AddLu(lstJobs, "StatZRBHQxz_Dltb", "ZRBHQXZ", (c, p, t, ht) => new StatBaseTblApi_LU().StatZRBHQxz_Dltb(p, t, ht, new StatInfor()), "自然保护区", "风景名胜区");
            AddLu(lstJobs, "StatCMTXDxz_Dltb", "CMTXDXZ", (c, p, t, ht) => new StatBaseTblApi_LU().StatCMTXDxz_Dltb(p, t, ht, new StatInfor()), "采煤塌陷地", "永久基本农田图斑");
            // 比率模式：范围内各块按原图斑的图斑面积与图面积之比折算
            AddLu(lstJobs, "StatPewyDltb", "KFYQXZ", (c, p, t, ht) => StatBaseTblApi_LU.StatPewyDltb(p, t, BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "地类图斑"),
                BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "开发园区"), "开发区范围土地利用现状", "开发园区", true));
        }

        /// <summary>
        /// StatBaseTblApi_LU的统计：如统计引擎，在专题TDLY的统计库中建好基础表strTblName，并按“图层名+序号”给出地类图斑与各范围图层；返回基础表各行
        /// </summary>
        private static void AddLu(List<StartJob> lstJobs, string strMethod, string strTblName, Func<StartContext, StatPara, string, Hashtable, bool> stat, params string[] arrLyrs)
        {
            lstJobs.Add(new StartJob("调查操作", "StatBaseTblApi_LU." + strMethod, c =>
            {
                // Each job starts from a new database holding only this base table, with code,
                // land-class code and area columns. The returned connection string serves both the
                // statistic and the read-back.
                string strConn = StatJobs.NewDb("create table " + strTblName + "(座落单位代码 varchar(19), 地类编码 varchar(5), 图斑地类面积 double)");
                Hashtable htData = new Hashtable();
                foreach (string strLyr in new[] { "地类图斑" }.Concat(arrLyrs))
                {
                    // Hashtable.Add throws on a repeated key, so listing a layer twice, or 地类图斑
                    // again, makes the job fail.
                    htData.Add(strLyr + "1", Sfcls(c, strLyr).URL);
                }
                StatPara statPara = StatJobs.NewPara(strConn, c.ConfigPath);
                bool bOk = stat(c, statPara, strTblName, htData);
                statPara.CloseConnections();
                // Sorting by code and then by land class keeps the report the same from run to
                // run.
                DataTable dt = StatJobs.Query(strConn, "select * from " + strTblName + " order by 座落单位代码, 地类编码");
                // Cells are joined by commas and rows by " | ", for example "KFYQXZ 1,0101,12.5 |
                // 1,0201,3.0".
                return strMethod + "=" + bOk + "：" + strTblName + " " + string.Join(" | ", dt.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
            }));
        }

        /// <summary>
        /// 成果地图文档的各图层及其图元数，注记层另列其文字
        /// </summary>
        private static string DocLayers(string strDoc)
        {
            Document doc = new Document();
            // A null path skips Open, and an Open result of zero or less is taken as failure.
            if (strDoc == null || doc.Open(strDoc) <= 0)
            {
                return "未生成地图文档";
            }
            Map map = doc.GetMaps().GetMap(0);
            List<string> lstLyr = new List<string>();
            for (int i = 0; i < map.LayerCount; i++)
            {
                MapLayer lyr = map.get_Layer(i);
                // A layer with no URL, or whose class cannot be opened, is shown as 未连数据.
                IBasCls cls = string.IsNullOrEmpty(lyr.URL) ? null : GDBURLHelp.OpenXCls(lyr.URL);
                // The cast gives null for non-annotation classes, so only annotation layers get a
                // bracketed text list.
                lstLyr.Add(lyr.Name + ":" + (cls == null ? "未连数据" : cls.Count.ToString()) + AnnTexts(cls as AnnotationCls));
            }
            doc.Close(false);
            return strDoc + "\n" + string.Join("，", lstLyr);
        }

        /// <summary>
        /// 注记类中的数字注记（面积、个数）
        /// </summary>
        private static string AnnTexts(AnnotationCls acls)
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
                // Only texts that parse as numbers are kept: "12.5" is listed, "水田" is not.
                if (ta != null && double.TryParse(ta.Text, out d))
                {
                    lstText.Add(ta.Text);
                }
            }
            // An annotation layer with no numeric text still shows as "()".
            return "(" + string.Join(" ", lstText) + ")";
        }
    }
}
