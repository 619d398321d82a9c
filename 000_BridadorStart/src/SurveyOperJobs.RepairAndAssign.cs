/*
 * Registers jobs that run analysis, attribute-repair and assignment operations on the active map
 * and report the fields they change. Repair jobs build a one-row SQLite error database with
 * NewErrorDb, pick that row with SelectErrorRow and hand both to the repair class, as if the row
 * were selected in the check result list. Jobs that raise a prompt call Answer before the
 * operation, so the prompt is closed with OK. Results are read back with ReadFlds, which lists
 * chosen fields of every feature. TotalArea or CountErrorRows are used where a sum or count is
 * needed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Data.SQLite;
using Bridador.DataCheck;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Survey;
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;

namespace Bridador.Start
{
    public static partial class SurveyOperJobs
    {
        private const string OperPart = "调查操作";

        static partial void AddRepairAndAssign(List<StartJob> lstJobs)
        {
            lstJobs.Add(new StartJob(OperPart, "AnalysisJctb.GetProcessItemInfoLst", c =>
            {
                Map map = c.App.ActiveMapControl.ActiveMap;
                // The three classes are looked up by layer name and passed in a fixed order: land
                // patches, permanent basic farmland, then monitoring patches.
                AnalysisJctb analysis = new AnalysisJctb(BaseMapOper.bridadorMapGetsfcls(map, "地类图斑"),
                    BaseMapOper.bridadorMapGetsfcls(map, "永久基本农田图斑"), BaseMapOper.bridadorMapGetsfcls(map, "监测图斑"));
                List<ProcessItemInfo> lstItems = analysis.GetProcessItemInfoLst();
                // A null list means the result classes could not be prepared, so no item is run.
                if (lstItems == null)
                {
                    return "未能准备求交结果类";
                }
                // 如同进度窗，依次执行各项，前项失败即停
                foreach (ProcessItemInfo item in lstItems)
                {
                    // Each item's delegate gets its own ObjectValue and the item itself, so it can
                    // set the item's status. Items after the first false are not run, but they
                    // still appear in the status list below.
                    if (!item.FuncDelegate(item.ObjectValue, item))
                    {
                        break;
                    }
                }
                // 各项给监测图斑加了字段：按URL重新打开类读结果
                return string.Join("; ", lstItems.Select(i => i.StrItemName + ":" + i.EnumProgressStatus)) + "\n监测图斑: "
                    + ReadFlds(MapGIS.UI.Controls.GDBURLHelp.OpenXCls(BaseMapOper.bridadorMapGetsfcls(map, "监测图斑").URL) as SFeatureCls, "图斑编号", "水田面积", "旱地面积", "建设用地面积", "基本农田面积");
            }));
            lstJobs.Add(new StartJob(OperPart, "Assigment_Pzwjstd_Progress.assigment", c =>
            {
                // The OK answer is registered first, because the prompt only appears during the
                // call that follows.
                Answer("提示", DialogResult.OK);
                Assigment_Pzwjstd_Progress.assigment();
                return ReadFlds(BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "批准未建设土地"), "批准文号", "新增建设用地面积", "占用耕地面积");
            }));
            lstJobs.Add(new StartJob(OperPart, "AttGLRepair.Execute", c =>
            {
                // 检查结果库中记一条“扣除地类系数大于0而扣除地类编码为空”的地类图斑，选中它修复
                SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "地类图斑");
                // The first patch with a positive deduction coefficient becomes the erroneous
                // feature, and its ID goes into the single error row.
                long lOid = FindOid(sfcls, "扣除地类系数>0");
                string strConn = NewErrorDb(c, "扣除地类编码", "扣除地类编码", lOid);
                // The repair receives the connection and that single row, as if the row were
                // selected in the result list.
                new AttGLRepair(new CheckErrorPar(strConn, SelectErrorRow(strConn)), "").Execute();
                // The remaining row count is read from the same database after Execute, so it
                // shows whether the repair removed its row.
                return "地类图斑 " + ReadFlds(sfcls, "扣除地类系数", "扣除地类编码") + "\n余下错误记录：" + CountErrorRows(strConn);
            }));
            lstJobs.Add(new StartJob(OperPart, "AttUniqueRepair.Execute", c =>
            {
                // 检查结果库中记地类图斑“2”号的图斑编号重复，按座落单位重新编号
                SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "地类图斑");
                // The error row names the patch whose 图斑编号 is '2', under the check 图斑编号唯一性.
                string strConn = NewErrorDb(c, "图斑编号唯一性", "图斑编号", FindOid(sfcls, "图斑编号='2'"));
                new AttUniqueRepair(new CheckErrorPar(strConn, SelectErrorRow(strConn)), "").Execute();
                return "地类图斑 " + ReadFlds(sfcls, "座落单位代码", "图斑编号");
            }));
            // 区划对比：打开年度选择窗口，用户选两个年度的成果，确定后比较其行政区并在结果面板中显示（SurveyJobs.AfterOk）
            lstJobs.Add(new StartJob(OperPart, "CompareRegion.Compare", c => SurveyJobs.Create(typeof(FormRegionCompareSelYear), c)));
            // 数字线划图融合：打开融合窗口，用户选地类图斑与行政区图层、勾选要融合的图层，确定后融合（SurveyJobs.AfterOk）
            lstJobs.Add(new StartJob(OperPart, "DLGMergeOper.Merge", c => SurveyJobs.Create(typeof(FormDLGMerge), c)));
            lstJobs.Add(new StartJob(OperPart, "DealWithXfClass.DealWithLogicOfFrm", c =>
            {
                // 处理行政区（县级界线）与地类图斑的不套合：界外图斑裁去、界内空隙并入相邻图斑
                Map map = c.App.ActiveMapControl.ActiveMap;
                // The URL is kept so the class can be reopened after the operation, which works on
                // URLs rather than on the class opened by the map.
                string strDltbUrl = BaseMapOper.bridadorMapGetsfcls(map, "待套合地类图斑").URL;
                // The arguments go as an object array: the county boundary URL first, then the
                // patches to fit.
                bool bOk = DealWithXfClass.Singleton.DealWithLogicOfFrm(new object[] { BaseMapOper.bridadorMapGetsfcls(map, "县级行政区").URL, strDltbUrl });
                SFeatureCls sfclsDltb = new SFeatureCls();
                // Opening the class fresh by URL shows the count and area as the operation left
                // them.
                sfclsDltb.Open(strDltbUrl);
                return "DealWithLogicOfFrm=" + bOk + ": 待套合地类图斑 " + sfclsDltb.Count + " 个，总面积 " + Math.Round(TotalArea(sfclsDltb), 1);
            }));
            lstJobs.Add(new StartJob(OperPart, "DocProExOper.GetCurSrefName", c =>
            {
                // A null name is reported as not recorded in the current document.
                string strName = DocProExOper.GetCurSrefName();
                return "工程空间参考系：" + (strName ?? "（当前文档未记）");
            }));
            lstJobs.Add(new StartJob(OperPart, "DoubleLin2RegOper.StartCvt", c =>
            {
                // 按双线构面设置取出双线道路的边线存入新线类，并把相近的悬挂端点焊接起来
                SFeatureCls sfclsDoubleLin = BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "双线道路");
                DoubleLin2RegOper oper = new DoubleLin2RegOper();
                oper.strDoubleLinUrl = sfclsDoubleLin.URL;
                // The edge lines are saved into a new class in the same database as the
                // double-line roads.
                oper.strSaveUrl = sfclsDoubleLin.GDataBase.URL + "/sfcls/双线道路边线";
                bool bOk = oper.StartCvt();
                SFeatureCls sfclsLin = new SFeatureCls();
                // The edge class is opened by its save URL. If that fails, only the StartCvt
                // result is reported.
                return "StartCvt=" + bOk + (sfclsLin.Open(oper.strSaveUrl) ? ": 双线道路边线 " + sfclsLin.Count + " 条，" + ReadFlds(sfclsLin, "CODE", "mpLength") : "");
            }));
            lstJobs.Add(new StartJob(OperPart, "JBNTAreaManagerCls.CalArea", c =>
            {
                // 重算永久基本农田图斑的椭球面积，并按扣除地类系数算扣除地类面积与基本农田面积
                string strRslt = JBNTAreaManagerCls.CalArea("");
                // An empty result is shown as completed; any other returned text is shown as it
                // is.
                return (strRslt == "" ? "计算完成" : strRslt) + ": 永久基本农田图斑 "
                    + ReadFlds(BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "永久基本农田图斑"), "扣除地类系数", "基本农田图斑面积", "扣除地类面积", "基本农田面积");
            }));
            lstJobs.Add(new StartJob(OperPart, "LayerAttAssign.assign_dltb_frdbs", c =>
            {
                // 按座落与权属单位代码、权属性质给地类图斑的飞入地标识赋值
                Answer("提示", DialogResult.OK);
                // The answer is registered just before the call for the same reason as in the
                // assignment job above.
                LayerAttAssign.assign_dltb_frdbs();
                return "地类图斑 " + ReadFlds(BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "地类图斑"), "座落单位代码", "权属单位代码", "飞入地标识");
            }));
            lstJobs.Add(new StartJob(OperPart, "LayerAttAssign.assign_Czcdyddm_czcdm", c =>
            {
                // 按所在地类图斑的座落单位代码与城镇村等用地类型给城镇村代码赋值
                Answer("提示", DialogResult.OK);
                LayerAttAssign.assign_Czcdyddm_czcdm();
                return "城镇村等用地 " + ReadFlds(BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "城镇村等用地"), "城镇村等用地类型", "城镇村代码");
            }));
        }

        /// <summary>
        /// 类中各区的平面面积之和
        /// </summary>
        private static double TotalArea(SFeatureCls sfcls)
        {
            // Sums the planar area from CalArea over every record; an empty class gives 0.
            double dArea = 0;
            RecordSet rs = sfcls.Select(new QueryDef());
            rs.MoveFirst();
            while (!rs.IsEOF)
            {
                dArea += rs.Geometry.CalArea();
                rs.MoveNext();
            }
            return dArea;
        }

        /// <summary>
        /// 满足条件的第一个图元的ID
        /// </summary>
        private static long FindOid(SFeatureCls sfcls, string strFilter)
        {
            // Only the first matching record's ID is returned. The filter is a plain attribute
            // expression, such as 图斑编号='2'.
            RecordSet rs = sfcls.Select(new QueryDef { Filter = strFilter });
            rs.MoveFirst();
            return rs.CurrentID;
        }

        /// <summary>
        /// 在工作空间旁新建检查结果库（SQLite），其“数据检查结果”表记地类图斑lOid字段strFldName的一条检查项strCheckFun的错误；返回连接串
        /// </summary>
        private static string NewErrorDb(StartContext c, string strCheckFun, string strFldName, long lOid)
        {
            string strDb = Path.Combine(Path.GetDirectoryName(c.Workspace), "检查结果.db");
            // Any earlier database is deleted so each job starts with exactly one error row.
            // File.Delete does nothing when the file is missing.
            File.Delete(strDb);
            SQLiteConnection.CreateFile(strDb);
            string strConn = "Data Source=" + strDb + ";Version=3;";
            using (SQLiteConnection conn = new SQLiteConnection(strConn))
            {
                conn.Open();
                // One command creates the table and inserts the single row. The coordinates are 0
                // and the other text columns are empty.
                using (SQLiteCommand cmd = new SQLiteCommand("CREATE TABLE 数据检查结果 (tname TEXT, oid INTEGER, x_c REAL, y_c REAL, bsm TEXT, fldname TEXT, tinn TEXT, checkfun TEXT);"
                    + "INSERT INTO 数据检查结果 VALUES ('地类图斑', @oid, 0, 0, '', @fld, '', @fun)", conn))
                {
                    // The values are bound as parameters, so the check and field names are stored
                    // exactly as passed.
                    cmd.Parameters.AddWithValue("@oid", lOid);
                    cmd.Parameters.AddWithValue("@fun", strCheckFun);
                    cmd.Parameters.AddWithValue("@fld", strFldName);
                    cmd.ExecuteNonQuery();
                }
            }
            return strConn;
        }

        private static long CountErrorRows(string strConn)
        {
            using (SQLiteConnection conn = new SQLiteConnection(strConn))
            {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT COUNT(*) FROM 数据检查结果", conn))
                {
                    // COUNT(*) comes back as a 64-bit integer, hence the cast to long.
                    return (long)cmd.ExecuteScalar();
                }
            }
        }

        private static DataTable SelectErrorRows(string strConn)
        {
            DataTable dt = new DataTable();
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter("SELECT * FROM 数据检查结果", strConn))
            {
                adapter.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 检查结果列表中选中的行
        /// </summary>
        private static DataRow SelectErrorRow(string strConn)
        {
            // Always takes the first row. An empty table makes Rows[0] throw
            // IndexOutOfRangeException, but NewErrorDb writes exactly one row.
            return SelectErrorRows(strConn).Rows[0];
        }

        /// <summary>
        /// 如同用户，对随后弹出的标题为strCaption的提示框答result
        /// </summary>
        private static void Answer(string strCaption, DialogResult result)
        {
            // Setting DialogResult on the form is the whole answer, as if the user had pressed the
            // matching button.
            OnForm(strCaption, frm => frm.DialogResult = result);
        }

        /// <summary>
        /// 读回类中各图元的字段值，每图元一段“字段=值,…”
        /// </summary>
        public static string ReadFlds(SFeatureCls sfcls, params string[] arrFlds)
        {
            List<string> lstRows = new List<string>();
            RecordSet rs = sfcls.Select(new QueryDef());
            rs.MoveFirst();
            while (!rs.IsEOF)
            {
                Record rcd = rs.Att;
                // Each field name is resolved to a field number first and then read as text. For
                // example, fields CODE and mpLength give a segment like 'CODE=1,mpLength=20'.
                lstRows.Add(string.Join(",", arrFlds.Select(f => f + "=" + rcd.GetFldToStr(BaseFldOper.bridadorGetFieldNo(sfcls, f, false)))));
                rs.MoveNext();
            }
            // Features are separated by ' | '; an empty class gives an empty string.
            return string.Join(" | ", lstRows);
        }
    }
}
