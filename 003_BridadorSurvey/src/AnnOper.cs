using BridadorGeoSqlite3;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using Bridador.BaseOper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.Survey
{
    /// <summary>
    /// 注记生成操作
    /// </summary>
    public class AnnOper
    {
        /// <summary>
        /// 创建地类注记线程
        /// </summary>
        public static void CreateDltbAnnotation()
        {
            // Looks up the target annotation class in the current map by name; a null result stops
            // here, before any configuration is read or any dialog is shown.
            var cls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetAnnocls("地类图斑注记");
            if (cls == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("{0}不存在！", "地类图斑注记"));
                return;
            }
            // The thread later uses each key of this dictionary as a column name in an UPDATE
            // against a table that gains exactly four extra columns (top, bottom, left, right), so
            // anything other than four entries is refused up front; the thread repeats the same
            // check.
            Dictionary<string,List<AnnParamer>> dic=AnnotationHelp.getDltbAnnText();
            if(dic==null||dic.Count!=4){
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("{0}注记未设置，请先设置后再操作！","地类图斑注记"));
                return;
            }
            var result = DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("是否重新生成{0}？", "地类图斑注记"), "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (result != System.Windows.Forms.DialogResult.OK) { return; }
            // The thread is created here but not started; it goes to FormProgress with a null
            // argument, and ShowDialog blocks until that form closes.
            var thd = new Thread(CreateDltbAnnotation_thread);
            var frm = new FormProgress(string.Format("生成{0}", "地类图斑注记"), thd, null);
            // "ThreadStatus" is the only status channel between the worker and the progress form;
            // the worker overwrites it with its own step text as it runs.
            Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在生成{0}..", "地类图斑注记"));
            frm.ShowDialog();
            // Shown unconditionally once ShowDialog returns; the worker reports its own failures
            // with separate message boxes.
            DevExpress.XtraEditors.XtraMessageBox.Show("生成完毕！");
        }
        /// <summary>
        /// 创建行政区注记
        /// </summary>
        public static void CreateXzqAnnotation()
        {
            var cls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetAnnocls("行政区注记");
            if (cls == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("{0}不存在！", "行政区注记"));
                return;
            }
            // Unlike the land-class entry, no annotation text configuration is checked here; the
            // worker falls back to default sizes if none is found.
            var result = DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("是否重新生成{0}？", "行政区注记"), "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (result != System.Windows.Forms.DialogResult.OK) { return; }
            var thd = new Thread(CreateRegionAnntation_thread);
            var frm = new FormProgress(string.Format("生成{0}", "行政区注记"), thd, null);
            Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在生成{0}..", "行政区注记"));
            frm.ShowDialog();
            DevExpress.XtraEditors.XtraMessageBox.Show("生成完毕！");
        }
        /// <summary>
        /// 创建村级调查区注记
        /// </summary>
        public static void CreateCjdcqAnnotation()
        {
            var cls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetAnnocls("村级调查区注记");
            if (cls == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("{0}不存在！", "村级调查区注记"));
                return;
            }
            var result = DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("是否重新生成{0}？", "村级调查区注记"), "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (result != System.Windows.Forms.DialogResult.OK) { return; }
            // These four strings travel to CreateRegionAnntation2_thread as one string array,
            // which unpacks them by position: source class name, annotation class name, unit code
            // field, unit name field. Changing the order here requires the same change there.
            string sclsname = "村级调查区";
            string anncls_name = "村级调查区注记";
            string unit_code_field = "座落单位代码";
            string unit_name_field = "座落单位名称";

            var thd = new Thread(CreateRegionAnntation2_thread);
            var frm = new FormProgress(string.Format("生成{0}", "村级调查区注记"), thd, new string[] { sclsname, anncls_name, unit_code_field, unit_name_field });
            Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在生成{0}..", "村级调查区注记"));
            frm.ShowDialog();
            DevExpress.XtraEditors.XtraMessageBox.Show("生成完毕！");
        }
        /// <summary>
        /// 创建地类图斑注记线程
        /// </summary>
        public static void CreateDltbAnnotation_thread()
        {
            // The worker takes no argument, so it fetches the map and both classes again itself
            // and returns silently if either class is missing.
            var koMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            var pSFeatureCls = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(koMap, "地类图斑", true);
            var pAnnoCls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetAnnocls("地类图斑注记");
            if (pAnnoCls == null) { return; }
            if (pSFeatureCls == null) { return; }
            var TextAnnInfo = new TextAnnInfo();
            AnnRecordInfo annRcd = new AnnRecordInfo();
            // With a configuration entry, the text style and the record values (font, angle and
            // colour, which AppendAnnotationText writes) both come from it. Without one, only
            // width and height are set to 30, and annRcd keeps its default-constructed values.
            Bridador.ToolOper.AnnParamerInfo param = AnnotationHelp.getTextInfoFromCfg("地类图斑");
            if (param != null)
            {
                TextAnnInfo = AnnotationHelp.transTextAnnInfoByCfg(param);
                annRcd = AnnotationHelp.getAnnRecordInfoFromAnnParamerInfo(param);
            }
            else
            {
                TextAnnInfo.Width = 30;
                TextAnnInfo.Height = 30;
            }

            try
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "Step1:生成辅助分析文件..");
                // The helper database goes into an "SQLiteHelpful" folder under the main
                // configuration path. Each run gets a new file named after the current local time
                // to the second (pattern yyyyMMddHHmmss).
                var mainConnPath = string.Format("{0}\\SQLiteHelpful", Bridador.BaseOper.BaseOperate.GetMainConfigPath());
                if (!Directory.Exists(mainConnPath)) { Directory.CreateDirectory(mainConnPath); }
                var mainDbFilename = string.Format("{0}\\{1}.db", mainConnPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
                // CreateFile makes an empty SQLite file; the existence check right after is the
                // only confirmation that it was created.
                SQLiteConnection.CreateFile(mainDbFilename);
                if (!File.Exists(mainDbFilename))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("创建辅助文件失败！"); return;
                }
                var mainconnstr = string.Format("Data Source={0};Version=3;", mainDbFilename);
                var sqlconnection = new SQLiteConnection(mainconnstr);
                sqlconnection.Open();
                GeoSqlite3Ex LSQLiteHelper = new GeoSqlite3Ex(sqlconnection);
                // Copies the land-class feature class into a table of the same name in the helper
                // database. Later steps read an OID column from that table and match it to feature
                // record IDs, so the copied table must carry one.
                var result = LSQLiteHelper.ToGeoSqlite4(pSFeatureCls, "地类图斑", null, null, false, true);
                if (result == false)
                {
                    sqlconnection.Close(); DevExpress.XtraEditors.XtraMessageBox.Show("创建辅助表失败！"); return;
                }

                Environment.SetEnvironmentVariable("ThreadStatus", "Step2:提取需要字段..");
                // The configuration is read again inside the worker, so the dictionary used for
                // the SQL is the worker's own.
                Dictionary<string, List<AnnParamer>> dic = AnnotationHelp.getDltbAnnText();
                if(dic==null||dic.Count!=4){
                    sqlconnection.Close();
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("{0}注记未设置，请先设置后再操作！","地类图斑注记"));
                    return;
                }
                try
                {
                    // CREATE TABLE … AS SELECT copies every row and adds four columns initialised
                    // to the empty string rather than NULL. This matters because in SQLite NULL ||
                    // x yields NULL, so the concatenating updates below need a non-null starting
                    // value.
                    var strsql = string.Format("create table {0}字段 as select *, '' as top, '' as bottom, '' as left, '' as right from {1}",
                        "地类图斑注记", "地类图斑");
                    var cmd = new SQLiteCommand(strsql, sqlconnection);
                    var count = cmd.ExecuteNonQuery();
                    // An exception or a zero count from this statement ends the worker after
                    // closing the connection, so nothing in the annotation class has been touched
                    // yet.
                    if (count == 0)
                    {
                        sqlconnection.Close(); DevExpress.XtraEditors.XtraMessageBox.Show("执行查询SQL失败！"); return;
                    }
                }
                catch (Exception ex) { sqlconnection.Close(); DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message); return; }

                Environment.SetEnvironmentVariable("ThreadStatus", "Step3:注记文本筛选..");
                try
                {
                    // Each configured column (top, bottom, left or right) receives its pieces in
                    // list order, one UPDATE per AnnParamer, so list order decides the order of
                    // text within that column.
                    foreach(KeyValuePair<string,List<AnnParamer>> item in dic){
                        string column_name = item.Key;
                        foreach (var annParam in item.Value)
                        {
                            var option_name = annParam.OptionName;
                            // An OptionName in braces is taken as a column reference: the braces
                            // are stripped and, if both start and length are given, it is wrapped
                            // in SQLite's 1-based substr. For example, "{CODE}" with start 1 and
                            // length 2 becomes substr(CODE,1,2). Any other OptionName goes into
                            // the SQL verbatim, so a literal piece must already be a valid SQL
                            // expression such as a quoted string.
                            if (option_name.StartsWith("{"))
                            {
                                option_name = option_name.TrimStart(new char[] { '{' }).TrimEnd(new char[] { '}' });
                                if (!string.IsNullOrWhiteSpace(annParam.OptionStartPos) && !string.IsNullOrWhiteSpace(annParam.OptionLength))
                                {
                                    option_name = string.Format("substr({0},{1},{2})", option_name, annParam.OptionStartPos, annParam.OptionLength);
                                }
                            }
                            // Appends rather than replaces. Two pieces a then b on column left
                            // give '' || a, then ('' || a) || b, i.e. "ab".
                            var strsql = string.Format("update {0}字段 set {1}={1} || {2}", "地类图斑注记", column_name, option_name);
                            // OptionFilter is appended verbatim as a WHERE clause, so that piece
                            // is added only to rows matching it; all other rows keep their current
                            // text.
                            if (!string.IsNullOrWhiteSpace(annParam.OptionFilter))
                            {
                                strsql = string.Format("{0} where {1}", strsql, annParam.OptionFilter);
                            }
                            var cmd = new SQLiteCommand(strsql, sqlconnection);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex) { sqlconnection.Close(); DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message); return; }
                Environment.SetEnvironmentVariable("ThreadStatus", "Step4:添加注记..");
                var dt = new DataTable();
                try
                {
                    // Only the OID and the four composed text columns are needed from here on; the
                    // rest of the copied attributes stay in the helper file.
                    var strsql = string.Format("select OID,top,bottom,left,right from {0}字段", "地类图斑注记");
                    var cmd = new SQLiteCommand(strsql, sqlconnection);
                    var sqlda = new SQLiteDataAdapter(cmd);
                    sqlda.Fill(dt);
                }
                catch (Exception ex) { sqlconnection.Close(); DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message); return; }
                // All SQL work is done, so the connection is closed before any GIS writes. An
                // empty result aborts before the annotation class is cleared.
                sqlconnection.Close();
                if (dt == null || dt.Rows.Count == 0) { DevExpress.XtraEditors.XtraMessageBox.Show("注记生成失败！"); return; }

                // Clear empties the annotation class, so a run replaces earlier annotations
                // instead of adding to them.
                pAnnoCls.Clear();
                var clsFields = pAnnoCls.Fields;
                // Each annotation record stores the source record ID in SrcOid (64-bit integer)
                // and the two state-ID fields. AppendAnnotationText sets them by name, so they are
                // added here if the class lacks them, then written back to the class.
                if (clsFields.GetItem("SrcOid") == null)
                {
                    clsFields.AppendField(new Field()
                    {
                        FieldName = "SrcOid",
                        FieldType = FieldType.fldINT64,
                        FieldLength = 8,
                        MskLength = 10
                    });
                }
                if (clsFields.GetItem(Bridador.BaseGisOper.BaseFldOper.FromStateID.FieldName) == null)
                    clsFields.AppendField(Bridador.BaseGisOper.BaseFldOper.FromStateID);
                if (clsFields.GetItem(Bridador.BaseGisOper.BaseFldOper.ToStateID.FieldName) == null)
                    clsFields.AppendField(Bridador.BaseGisOper.BaseFldOper.ToStateID);
                pAnnoCls.Fields = clsFields;
                long oid = 0;
                string val = null;
                string top = null, bottom = null;
                // Maps each parsable OID to its row index in the DataTable. Rows whose OID does
                // not parse as a long are left out and get no annotation.
                Dictionary<long, int> Dic = new Dictionary<long, int>();
                int count1 = dt.Rows.Count;
                for (int i = 0; i < count1; i++)
                {
                    var dr = dt.Rows[i];
                    val = string.Format("{0}", dr["OID"]);
                    if (long.TryParse(val, out oid))
                    {
                        Dic.Add(oid, i);
                    }
                }

                // Maps each feature record ID to its label point. Records that are not polygons,
                // or for which CaculateLabel returns null, are left out.
                Dictionary<long, Dot> DicDot = new Dictionary<long, Dot>();
                var qf = new QueryDef();
                qf.CursorType = SetCursorType.cNormal;
                var rc = pSFeatureCls.Select(qf);
                if (rc != null && rc.Count > 0)
                {
                    rc.MoveFirst();
                    while (!rc.IsEOF)
                    {
                        var geo = rc.Geometry as GeoPolygon;
                        if (geo == null) { rc.MoveNext(); continue; }
                        var dot = geo.CaculateLabel();
                        if (dot == null) { rc.MoveNext(); continue; }
                        DicDot.Add(rc.CurrentID, dot);
                        rc.MoveNext();
                    }
                }
                // Annotation writes are buffered in cache-batch mode until EndBatch below.
                pAnnoCls.BeginBatch(BatchType.cBatchCache);
                // Text rows are paired with geometries by assuming the copied OID equals the
                // feature record ID. An OID with no label point makes DicDot[item] throw, and the
                // empty catch below swallows it, so that patch simply gets no annotation.
                foreach (var item in Dic.Keys)
                {
                    var text = "";
                    var dr = dt.Rows[Dic[item]];
                    top = string.Format("{0}", dr["top"]);
                    bottom = string.Format("{0}", dr["bottom"]);
                    // With both top and bottom blank, the text is just left followed by right.
                    // Otherwise it becomes left@/top/bottom/@right, where a blank top or bottom is
                    // replaced by a single space so both slots stay present. Example: left "A",
                    // top "011", bottom "", right "" gives "A@/011/ /@".
                    if (string.IsNullOrWhiteSpace(top) && string.IsNullOrWhiteSpace(bottom))
                    {
                        text = string.Format("{0}{1}", dr["left"], dr["right"]);
                    }
                    else
                    {
                        top = string.IsNullOrWhiteSpace(top) ? " " : top;
                        bottom = string.IsNullOrWhiteSpace(bottom) ? " " : bottom;
                        text = string.Format("{0}@/{1}/{2}/@{3}", dr["left"], top, bottom, dr["right"]);
                    }

                    try
                    {
                        // Trimming '@' drops empty outer segments. The example above becomes
                        // "A@/011/ /", which AppendAnnotationText splits into "A" and "/011/ /".
                        // SrcOid receives the patch's OID.
                        Bridador.Survey.AnnOper.AppendAnnotationText(pAnnoCls, TextAnnInfo, annRcd, text.Trim(new char[] { '@' }), DicDot[item], item, clsFields);
                    }
                    catch { }
                }
                pAnnoCls.EndBatch();
            }
            catch (Exception ex)
            {
                // Any exception not handled in an inner step ends up here; only its message is
                // shown.
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 操作行政区
        /// </summary>
        public static void CreateRegionAnntation_thread()
        {
            // The same sequence as the village-survey worker, but with the class names and the
            // code and name fields fixed instead of passed in.
            Environment.SetEnvironmentVariable("ThreadStatus", "获取配置参数..");
            var koMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            var pSFeatureCls = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(koMap, "行政区", true);
            var pAnnoCls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetAnnocls("行政区注记");
            if (pAnnoCls == null) { return; }
            if (pSFeatureCls == null) { return; }
            //获得操作对象行政区配置参数
            AnnRecordInfo annRcd = new AnnRecordInfo();
            var TextAnnInfo = new TextAnnInfo();
            // Configuration is looked up under the region feature class name; the fallback is the
            // same 30 by 30 default as for land classes.
            Bridador.ToolOper.AnnParamerInfo param = AnnotationHelp.getTextInfoFromCfg("行政区");
            if (param != null)
            {
                TextAnnInfo = AnnotationHelp.transTextAnnInfoByCfg(param);
                annRcd = AnnotationHelp.getAnnRecordInfoFromAnnParamerInfo(param);
            }
            else
            {
                TextAnnInfo.Width = 30;
                TextAnnInfo.Height = 30;
            }

            // Clearing first means both the merged-area annotations and the per-region annotations
            // below are freshly written on every run.
            pAnnoCls.Clear();
            var clsFields = pAnnoCls.Fields;
            if (clsFields.GetItem("SrcOid") == null)
            {
                clsFields.AppendField(new Field()
                {
                    FieldName = "SrcOid",
                    FieldType = FieldType.fldINT64,
                    FieldLength = 8,
                    MskLength = 10
                });
                pAnnoCls.Fields = clsFields;
            }
            if (clsFields.GetItem(Bridador.BaseGisOper.BaseFldOper.FromStateID.FieldName) == null)
                clsFields.AppendField(Bridador.BaseGisOper.BaseFldOper.FromStateID);
            if (clsFields.GetItem(Bridador.BaseGisOper.BaseFldOper.ToStateID.FieldName) == null)
                clsFields.AppendField(Bridador.BaseGisOper.BaseFldOper.ToStateID);
            pAnnoCls.Fields = clsFields;

            // Only when IsRegionAnnContainsZhen reports true are merged areas built and labelled;
            // otherwise the method goes straight to the per-region labels.
            bool blCheckCun = AnnotationHelp.IsRegionAnnContainsZhen("行政区");
            if (blCheckCun)
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "提取镇注记参数..");
                // Creates an empty, GUID-named feature class in the temporary database as the
                // output of the merge. A zero return from Create means it could not be made, and
                // nothing else has been created yet.
                var dBase = DataBase.OpenTempDB();
                SFeatureCls refCls1 = new SFeatureCls(dBase);
                int rc = refCls1.Create(Guid.NewGuid().ToString(), GeomType.cFeatureBase, 0, 0, null);
                DataBase.FreeTempDB(dBase);
                if (rc == 0)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("创建临时图层失败！"); return;
                }
                // The ZHEN field and its values are written to the class returned by
                // bridadorGetTempClsFromCls, not to the region class that supplies the final
                // labels.
                var pTempCls = Bridador.BaseGisOper.BaseClsOper.bridadorGetTempClsFromCls(pSFeatureCls);
                if (pTempCls == null)
                {
                    refCls1.Close(); refCls1 = null;
                    DevExpress.XtraEditors.XtraMessageBox.Show("行政区临时层创建失败！"); return;
                }
                Fields tempFields = pTempCls.Fields;
                if (tempFields.GetItem("ZHEN") == null)
                {
                    tempFields.AppendField(new Field()
                    {
                        FieldName = "ZHEN",
                        FieldType = FieldType.fldSTRING,
                        FieldLength = 255,
                        MskLength = 255
                    });
                    pTempCls.Fields = tempFields;
                }

                var objids = new MapGIS.GeoObjects.Geometry.ObjectIDs();
                var qDef = new QueryDef();
                qDef.CursorType = SetCursorType.cNormal;
                var rcs = pTempCls.Select(qDef);
                if ((rcs != null) && (rcs.Count > 0))
                {
                    pTempCls.BeginBatch(BatchType.cBatchAutoCommit);
                    rcs.MoveFirst();
                    while (!rcs.IsEOF)
                    {
                        var att = rcs.Att;
                        var dmcode = att.GetFldToStr("行政区代码");
                        // Only codes of exactly 9 or 12 characters take part. ZHEN becomes the
                        // first nine characters (a 12-character code "123456789012" gives
                        // "123456789"), and only these record IDs go into objids, so other records
                        // are left out of the merge.
                        if (dmcode != null && (dmcode.Length == 9 || dmcode.Length == 12))
                        {
                            att.SetFldFromStr("ZHEN", dmcode.Substring(0, 9));
                            pTempCls.UpdateAtt(rcs.CurrentID, att);
                            var Obj = new MapGIS.GeoObjects.Geometry.ObjectID();
                            Obj.Int64Val = rcs.CurrentID;
                            objids.Append(Obj);
                        }
                        rcs.MoveNext();
                    }
                    pTempCls.EndBatch();
                }
                Environment.SetEnvironmentVariable("ThreadStatus", "行政区空间合并处理..");
                // With more than one record, the selected polygons are merged by equal ZHEN into
                // refCls1. With one or none, the temporary class itself is labelled, since its
                // ZHEN is already set.
                if (pTempCls.Count > 1)
                {
                    try
                    {
                        // A return of zero or less is treated as failure; both classes are closed
                        // before the message.
                        short post = SpatialAnalysisEx.MergeRegion(pTempCls as SFeatureCls, objids, refCls1, "ZHEN", 1, 1e-5);
                        if (post <= 0)
                        {
                            refCls1.Close();
                            pTempCls.Close();
                            DevExpress.XtraEditors.XtraMessageBox.Show("提取镇注记失败！"); return;
                        }
                    }
                    catch (Exception ex)
                    {
                        refCls1.Close();
                        pTempCls.Close();
                        DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message); return;
                    }
                }
                else
                {
                    refCls1 = pTempCls as SFeatureCls;
                }
                Environment.SetEnvironmentVariable("ThreadStatus", "添加镇注记..");
                Dictionary<string, string> Dic = new Dictionary<string, string>();
                // Builds a code-to-name map from the region index table for codes of length 9. If
                // one code appears with several names, Add throws on the repeats and the empty
                // catch keeps the first name read.
                var dbase = new Bridador.BaseOper.CBaseOleDb("BRIDADOR_REGIONINDEX", Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr());
                if (dbase.m_bOpen)
                {
                    var dr = dbase.GetDataRow("select 行政区代码,行政区名称 from bridador_regionindex group by 行政区代码,行政区名称 having len(行政区代码)=9");
                    if (dr != null)
                    {
                        foreach (var row in dr)
                        {
                            string dm = string.Format("{0}", row[0]);
                            string mc = string.Format("{0}", row[1]);
                            try { Dic.Add(dm, mc); }
                            catch { }
                        }
                    }
                    dbase.Close();
                }
                var qDef1 = new QueryDef();
                qDef1.CursorType = SetCursorType.cNormal;
                var rcs1 = refCls1.Select(qDef1);
                if (rcs1 != null)
                {
                    rcs1.MoveFirst();
                    while (!rcs1.IsEOF)
                    {
                        var att = rcs1.Att;
                        var key = att.GetFldToStr("ZHEN");
                        // Only merged areas whose ZHEN has a name in the index get a label; their
                        // text is the indexed name, not an attribute of the area.
                        if (Dic.ContainsKey(key))
                        {
                            var geo = refCls1.GetGeometry(rcs1.CurrentID) as GeoPolygon;
                            if (geo == null) { rcs1.MoveNext(); continue; }
                            var dot = geo.CaculateLabel();
                            if (dot == null) { rcs1.MoveNext(); continue; }
                            // SrcOid is 0 for merged-area annotations, which sets them apart from
                            // per-region annotations carrying a real record ID.
                            AnnOper.AppendAnnotationText(pAnnoCls, TextAnnInfo, annRcd,Dic[key], dot, 0, clsFields);
                        }
                        rcs1.MoveNext();
                    }
                }
                // Both classes are closed once labelling is done; in the single-record case
                // refCls1 and pTempCls refer to the same object.
                refCls1.Close();
                pTempCls.Close();
            }
            // Per-region labels are read from the original class. Codes shorter than 12 characters
            // are skipped, so records with 9-character codes are labelled only through the
            // merged-area pass above.
            Environment.SetEnvironmentVariable("ThreadStatus", "添加村注记..");
            var qdf = new QueryDef();
            qdf.CursorType = SetCursorType.cNormal;
            var crs = pSFeatureCls.Select(qdf);
            if (crs != null)
            {
                crs.MoveFirst();
                while (!crs.IsEOF)
                {
                    var att = crs.Att;
                    var key = att.GetFldToStr("行政区代码");
                    if (key == null || key.Length < 12) { crs.MoveNext(); continue; }
                    var name = att.GetFldToStr("行政区名称");
                    var geo = pSFeatureCls.GetGeometry(crs.CurrentID) as GeoPolygon;
                    if (geo == null) { crs.MoveNext(); continue; }
                    var dot = geo.CaculateLabel();
                    if (dot == null) { crs.MoveNext(); continue; }
                    // Each region annotation records its source record ID in SrcOid; its text is
                    // the name field, not the code.
                    AppendAnnotationText(pAnnoCls, TextAnnInfo, annRcd, name, dot, crs.CurrentID, clsFields);
                    crs.MoveNext();
                }
            }
        }
        /// <summary>
        /// 操作村调查区
        /// </summary>
        public static void CreateRegionAnntation2_thread(object para)
        {
            // The argument must be the four-string array built by CreateCjdcqAnnotation. A wrong
            // type, a wrong length or any blank entry returns at once without any message.
            string[] paras = para as string[];
            if (paras == null || paras.Length != 4) { return; }
            string sclsname = paras[0];
            string anncls_name = paras[1];
            string unit_code_field = paras[2];
            string unit_name_field = paras[3];
            if (string.IsNullOrWhiteSpace(sclsname) ||
                string.IsNullOrWhiteSpace(anncls_name) ||
                string.IsNullOrWhiteSpace(unit_code_field) ||
                string.IsNullOrWhiteSpace(unit_name_field)
                )
            { return; }
            Environment.SetEnvironmentVariable("ThreadStatus", "获取配置参数..");
            var koMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            // Class and field names all come from the argument, so the same worker can serve any
            // region-like polygon class with a code field and a name field.
            var pSFeatureCls = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(koMap, sclsname, true);
            var pAnnoCls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetAnnocls(anncls_name);
            if (pAnnoCls == null) { return; }
            if (pSFeatureCls == null) { return; }
            AnnRecordInfo annRcd = new AnnRecordInfo();
            //获得操作对象行政区配置参数
            var TextAnnInfo = new TextAnnInfo();
            Bridador.ToolOper.AnnParamerInfo param = AnnotationHelp.getTextInfoFromCfg(sclsname);
            if (param != null)
            {
                TextAnnInfo = AnnotationHelp.transTextAnnInfoByCfg(param);
                annRcd = AnnotationHelp.getAnnRecordInfoFromAnnParamerInfo(param);
            }
            else
            {
                TextAnnInfo.Width = 30;
                TextAnnInfo.Height = 30;
            }

            // Field preparation matches the administrative-region worker: SrcOid plus the two
            // state-ID fields, then the field set is written back to the annotation class.
            pAnnoCls.Clear();
            var clsFields = pAnnoCls.Fields;
            if (clsFields.GetItem("SrcOid") == null)
            {
                clsFields.AppendField(new Field()
                {
                    FieldName = "SrcOid",
                    FieldType = FieldType.fldINT64,
                    FieldLength = 8,
                    MskLength = 10
                });
                pAnnoCls.Fields = clsFields;
            }
            if (clsFields.GetItem(Bridador.BaseGisOper.BaseFldOper.FromStateID.FieldName) == null)
                clsFields.AppendField(Bridador.BaseGisOper.BaseFldOper.FromStateID);
            if (clsFields.GetItem(Bridador.BaseGisOper.BaseFldOper.ToStateID.FieldName) == null)
                clsFields.AppendField(Bridador.BaseGisOper.BaseFldOper.ToStateID);
            pAnnoCls.Fields = clsFields;

            bool blCheckCun = AnnotationHelp.IsRegionAnnContainsZhen(sclsname);
            if (blCheckCun)
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "提取镇注记参数..");
                var dBase = DataBase.OpenTempDB();
                SFeatureCls refCls1 = new SFeatureCls(dBase);
                int rc = refCls1.Create(Guid.NewGuid().ToString(), GeomType.cFeatureBase, 0, 0, null);
                DataBase.FreeTempDB(dBase);
                if (rc == 0)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("创建临时图层失败！"); return;
                }
                var pTempCls = Bridador.BaseGisOper.BaseClsOper.bridadorGetTempClsFromCls(pSFeatureCls);
                if (pTempCls == null)
                {
                    refCls1.Close(); refCls1 = null;
                    DevExpress.XtraEditors.XtraMessageBox.Show("行政区临时层创建失败！"); return;
                }

                Fields tempFields = pTempCls.Fields;
                if (tempFields.GetItem("ZHEN") == null)
                {
                    tempFields.AppendField(new Field()
                    {
                        FieldName = "ZHEN",
                        FieldType = FieldType.fldSTRING,
                        FieldLength = 255,
                        MskLength = 255
                    });
                    pTempCls.Fields = tempFields;
                }

                var objids = new MapGIS.GeoObjects.Geometry.ObjectIDs();
                var qDef = new QueryDef();
                qDef.CursorType = SetCursorType.cNormal;
                var rcs = pTempCls.Select(qDef);
                if ((rcs != null) && (rcs.Count > 0))
                {
                    pTempCls.BeginBatch(BatchType.cBatchAutoCommit);
                    rcs.MoveFirst();
                    while (!rcs.IsEOF)
                    {
                        var att = rcs.Att;
                        var dmcode = att.GetFldToStr(unit_code_field);
                        // Unlike the administrative-region worker, any code of nine or more
                        // characters qualifies here; the first nine characters become ZHEN.
                        if (dmcode != null && dmcode.Length >= 9)
                        {
                            att.SetFldFromStr("ZHEN", dmcode.Substring(0, 9));
                            pTempCls.UpdateAtt(rcs.CurrentID, att);
                            var Obj = new MapGIS.GeoObjects.Geometry.ObjectID();
                            Obj.Int64Val = rcs.CurrentID;
                            objids.Append(Obj);
                        }
                        rcs.MoveNext();
                    }
                    pTempCls.EndBatch();
                }
                Environment.SetEnvironmentVariable("ThreadStatus", "行政区空间合并处理..");
                if (pTempCls.Count > 1)
                {
                    try
                    {
                        // Dissolves the selected records by equal ZHEN into refCls1 with a
                        // tolerance of 1e-5. The option and analysis objects are disposed on both
                        // the success and failure paths, but not when an exception is thrown.
                        SpatialAnalysis sa = new SpatialAnalysis();
                        var spa = new SPDissolveOption();
                        spa.FldNames = new string[] { "ZHEN" };
                        sa.Tolerance = 1e-5;
                        if (!sa.SP_Dissolve(pTempCls as SFeatureCls, refCls1, spa, objids))
                        {
                            refCls1.Close();
                            pTempCls.Close();
                            DevExpress.XtraEditors.XtraMessageBox.Show("提取镇注记失败！");
                            spa.Dispose(); sa.Dispose();
                            return;
                        }
                        spa.Dispose(); sa.Dispose();
                    }
                    catch (Exception ex)
                    {
                        refCls1.Close();
                        pTempCls.Close();
                        DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
                        return;
                    }
                }
                else
                {
                    refCls1 = pTempCls as SFeatureCls;
                }
                Environment.SetEnvironmentVariable("ThreadStatus", "添加镇注记..");
                Dictionary<string, string> Dic = new Dictionary<string, string>();
                var dbase = new Bridador.BaseOper.CBaseOleDb("BRIDADOR_REGIONINDEX", Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr());
                if (dbase.m_bOpen)
                {
                    // Names come from the same region index table, filtered to 9-character codes,
                    // with the first name read kept for a repeated code.
                    var dr = dbase.GetDataRow("select 行政区代码,行政区名称 from bridador_regionindex group by 行政区代码,行政区名称 having len(行政区代码)=9");
                    if (dr != null)
                    {
                        foreach (var row in dr)
                        {
                            string dm = string.Format("{0}", row[0]);
                            string mc = string.Format("{0}", row[1]);
                            try { Dic.Add(dm, mc); }
                            catch { }
                        }
                    }
                    dbase.Close();
                }
                var qDef1 = new QueryDef();
                qDef1.CursorType = SetCursorType.cNormal;
                var rcs1 = refCls1.Select(qDef1);
                if (rcs1 != null)
                {
                    rcs1.MoveFirst();
                    while (!rcs1.IsEOF)
                    {
                        var att = rcs1.Att;
                        var key = att.GetFldToStr("ZHEN");
                        if (Dic.ContainsKey(key))
                        {
                            var geo = refCls1.GetGeometry(rcs1.CurrentID) as GeoPolygon;
                            if (geo == null) { rcs1.MoveNext(); continue; }
                            var dot = geo.CaculateLabel();
                            if (dot == null) { rcs1.MoveNext(); continue; }
                            AnnOper.AppendAnnotationText(pAnnoCls, TextAnnInfo, annRcd,Dic[key], dot, 0, clsFields);
                        }
                        rcs1.MoveNext();
                    }
                }
                refCls1.Close();
                pTempCls.Close();
            }
            Environment.SetEnvironmentVariable("ThreadStatus", "添加村注记..");
            var qdf = new QueryDef();
            qdf.CursorType = SetCursorType.cNormal;
            var crs = pSFeatureCls.Select(qdf);
            if (crs != null)
            {
                crs.MoveFirst();
                while (!crs.IsEOF)
                {
                    var att = crs.Att;
                    var key = att.GetFldToStr(unit_code_field);
                    // The 12-character minimum applies to whatever code field was passed in, so
                    // shorter codes get no per-record label.
                    if (key == null || key.Length < 12) { crs.MoveNext(); continue; }
                    var name = att.GetFldToStr(unit_name_field);
                    var geo = pSFeatureCls.GetGeometry(crs.CurrentID) as GeoPolygon;
                    if (geo == null) { crs.MoveNext(); continue; }
                    var dot = geo.CaculateLabel();
                    if (dot == null) { crs.MoveNext(); continue; }
                    AnnOper.AppendAnnotationText(pAnnoCls, TextAnnInfo, annRcd, name, dot, crs.CurrentID, clsFields);
                    crs.MoveNext();
                }
            }
        }

        /// <summary>
        /// 添加注记文本
        /// </summary>
        public static void AppendAnnotationText(AnnotationCls acls, TextAnnInfo TextAnnInfo, AnnRecordInfo annRcd,
            string anno_text, Dot anno_dot, long id, Fields annClsfds)
        {
            // One Record is shared by every segment of this text. Each annotation therefore
            // carries the full text, including any '@', in its content field, along with the same
            // size, spacing, anchor-point and SrcOid values. The state IDs are fixed at 0 and
            // 100000000.
            var rcd = new Record();
            rcd.Fields = annClsfds;
            rcd.set_FldVal("宽度", TextAnnInfo.Width);
            rcd.set_FldVal("高度", TextAnnInfo.Height);
            rcd.set_FldVal("间隔", TextAnnInfo.Space);
            rcd.set_FldVal("注记内容", anno_text);
            rcd.set_FldVal("注记点左下角X坐标", anno_dot.X);
            rcd.set_FldVal("注记点左下角Y坐标", anno_dot.Y);
            rcd.set_FldVal("SrcOid", id);
            rcd.set_FldVal("FROM_STATEID", 0);
            rcd.set_FldVal("TO_STATEID", 100000000);
            // With a null annRcd, font, direction and colour are left unset on the record; the
            // text style still comes from TextAnnInfo.
            if (annRcd != null)
            {
                rcd.set_FldVal("字体", annRcd.font_name);
                rcd.set_FldVal("注记方向", annRcd.angle);
                rcd.set_FldVal("颜色", annRcd.rgb);
            }

            // Split keeps empty parts: "A@/011/ /" yields two segments, while "A@@B" yields three,
            // with an empty middle one that still takes up a slot.
            string[] list;
            if (!anno_text.Contains("@")) { list = new string[] { anno_text }; }
            else
            {
                list = anno_text.Split(new char[] { '@' });
            }
            // Segments are placed left to right on the label point's Y. Each segment starts at the
            // previous segment's start plus that segment's width from CalRect, plus 0.5. Example:
            // with a label X of 100 and a first segment 20 wide, the second starts at 120.5.
            double len = 0;
            double basex = anno_dot.X;
            for (int i = 0; i < list.Length; i++)
            {
                var anno = new TextAnno();
                anno.SetAnnInfo(TextAnnInfo);
                anno.Text = list[i];
                basex = basex + len;
                anno.AnchorDot = new Dot(basex, anno_dot.Y);
                anno.Width = TextAnnInfo.Width; anno.Height = TextAnnInfo.Height;
                // Each segment becomes its own annotation, so one label made of three segments
                // adds three annotations, each with the same record values.
                var gid = acls.Append(anno, rcd, TextAnnInfo);
                len = anno.CalRect().XMax - anno.CalRect().XMin + 0.5;
            }
        }
    }
}
