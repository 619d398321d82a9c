using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.UI.Controls;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;

namespace Bridador.Survey
{
    public partial class FormCreateGDDB : XtraForm
    {

        /// <summary>
        /// Read from the check box on each run; when false the destination class is closed after
        /// attribute filling. SetDesUrl forces it to false before running.
        /// </summary>
        public bool bAppend = false;
        /// <summary>
        /// Refreshed from the path box at the start of every click, so it always holds the last
        /// path used.
        /// </summary>
        public string strDesUrl = "";
        /// <summary>
        /// Not set anywhere in this form, so a caller must set it before the run. When true it
        /// skips the clear prompt, the backup, the clearing and EvaAttribute, and uses
        /// ExtractGddbByDltbWithAtt instead.
        /// </summary>
        public bool bSaveOldAtt = false;
        //是否保留原有属性数值
        public FormCreateGDDB()
        {
            InitializeComponent();

            // The path can then only come from the save dialog or from SetDesUrl.
            buttonEdit_layer.Properties.ReadOnly = true;

            // Keys are source field names in the 地类图斑 layer, values are destination field names;
            // for example, 耕地等别 is written into 利用等. Both workers copy through this table, and the
            // keep-attributes worker also uses its values to decide which fields it must not
            // overwrite.
            dicFldRef = new Dictionary<string, string>();
            dicFldRef.Add("耕地等别", "利用等");
            dicFldRef.Add("地类编码", "地类编码");
            dicFldRef.Add("扣除地类编码", "扣除地类编码");
            dicFldRef.Add("扣除地类面积", "扣除地类面积");
            dicFldRef.Add("图斑地类面积", "图斑地类面积");
            dicFldRef.Add("地类名称", "地类名称");
        }

        //设置保存路径
        public void SetDesUrl(string strUrl)
        {
            // Guards calls made before the controls exist.
            if (null != buttonEdit_layer)
            {
                buttonEdit_layer.Text = strUrl;

                // A blank path only fills the text box; a non-blank one starts the extraction at
                // once, with adding to the map turned off.
                if (!string.IsNullOrWhiteSpace(strUrl))
                {
                    bAppend = checkEdit_Append.Checked = false;
                    // Passing null sender and args is fine because the handler reads neither.
                    simpleButton1_Click(null, null);
                }
            }
        }

        //选择保存路径
        private void buttonEdit_layer_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Existing classes cannot be chosen, and the filter limits the choice to region simple
            // feature classes.
            GDBSaveFileDialog dlg = new GDBSaveFileDialog();
            dlg.CanOverwrite = false;
            dlg.Filter = "区简单要素类|sfclsr";

            if (DialogResult.OK == dlg.ShowDialog())
                buttonEdit_layer.Text = dlg.FileName;

            // Disposed whether or not the user confirmed.
            dlg.Dispose();
        }

        //生成
        /// <summary>
        /// 1，创建目标图层
        /// 2，载入HDF
        /// 3，获取地类图斑图层
        /// 4，提取耕地信息
        /// 5，构建HDF图层
        /// 6，属性赋值（）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            strDesUrl = buttonEdit_layer.Text;

            if (string.IsNullOrWhiteSpace(strDesUrl))
            {
                XtraMessageBox.Show("请选择存放位置!");
                return;
            }

            // The template database name comes first; it is opened by name and only attached from
            // its file path when that open returns null.
            DebugTool.yDebugStr("正在获取HDF模板");
            string attachHdfName = BaseGlobalOper.bridadorGetCurSystemHdfName(null);
            if (string.IsNullOrWhiteSpace(attachHdfName))
            {
                XtraMessageBox.Show("取当前系统专题矢量模板库名称!");
                return;
            }
            
            Server server = new Server();
            // Each early return below disconnects and disposes this server, and from the point the
            // template is open it also closes that database.
            if (!server.Connect("MapGisLocal", "", ""))
            {
                XtraMessageBox.Show("MapGisLocal连接失败！");
                return;
            }
            DataBase hdfDb = server.OpenGDB(attachHdfName);

            string curErr = "";
            if (null == hdfDb)
            {
                string hdfPath = BaseGlobalOper.bridadorGetCurSystemHdfFilePath(null, false);
                if (!File.Exists(hdfPath))
                {
                    XtraMessageBox.Show("获取HDF模板失败,无法创建耕地等别图层!");
                    server.DisConnect();
                    server.Dispose();
                    return;
                }

                // curErr is filled by the attach call and shown in the message if the database is
                // still null.
                hdfDb = BaseDbOper.AttatchHDF(hdfPath, ref curErr, attachHdfName);
            }

            if (null == hdfDb)
            {
                XtraMessageBox.Show(String.Format("HDF附加失败:【{0}】，无法导入缺失的图层！", curErr), "提示", MessageBoxButtons.OK);
                server.DisConnect();
                server.Dispose();
                return;
            }

            // The source layer is looked up by name in the current map, not chosen by the user.
            SFeatureCls sfclsJCSS = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (null == sfclsJCSS)
            {
                XtraMessageBox.Show("提取失败!无法打开地类图斑图层!");
                server.DisConnect();
                server.Dispose();
                hdfDb.Close();
                hdfDb.Dispose();
                return;
            }

            //目标
            SFeatureCls sfclsDest = CreateOrOpenSfcls(strDesUrl);
            // A class that was created or opened but is not open counts as failure too.
            if (null == sfclsDest || false == sfclsDest.HasOpen())
            {
                XtraMessageBox.Show("提取失败!创建或打开目标要素类失败");
                server.DisConnect();
                server.Dispose();
                hdfDb.Close();
                hdfDb.Dispose();
                return;
            }
            else
            {
                //是否清空数值
                if (sfclsDest.Count > 0 && false == bSaveOldAtt
                    && DialogResult.Cancel == XtraMessageBox.Show("是否清空目标图层数据?是则提取,否则退出!", "询问", MessageBoxButtons.OKCancel))
                {
                    // Reached only when the destination already holds features, old attributes are
                    // not being kept, and the user answered Cancel to the clear prompt.
                    DebugTool.yDebugStr("取消提取...");
                    server.DisConnect();
                    server.Dispose();
                    hdfDb.Close();
                    hdfDb.Dispose();
                    return;
                }

                // Captured here so a user who changes the check box during the run does not affect
                // it.
                bAppend = checkEdit_Append.Checked;

                Thread tfunc = null;


                if (bSaveOldAtt)
                {
                    tfunc = new Thread(ExtractGddbByDltbWithAtt);
                }
                else
                {
                    // The backup must run before the destination is cleared, because it sets
                    // m_sfclsGDDBHIS, which EvaAttribute reads later; it runs in its own modal
                    // progress dialog and ends before the clear below.
                    FormProgress fpBackUpGDDB = new FormProgress("备份原耕地等别图层", new Thread(BackUpGDDB), null);
                    fpBackUpGDDB.ShowDialog();
                    // A clear failure aborts here, before any worker starts; ExtractGddbByDltb
                    // clears the destination again itself.
                    if (!sfclsDest.Clear())
                    {
                        XtraMessageBox.Show("提取失败,删除目标结果数据失败!可能原因:被占用!");
                        server.DisConnect();
                        server.Dispose();
                        hdfDb.Close();
                        hdfDb.Dispose();
                        return;
                        
                    }
                    tfunc = new Thread(ExtractGddbByDltb);
                }
              

                // The order is fixed: both workers require exactly three items and read them by
                // position as source layer, template database and destination.
                object[] objData = new object[] { sfclsJCSS, hdfDb, sfclsDest };
                DebugTool.yDebugStr("开始根据地类图斑图层提取耕地等别图层");
                // Setting the variable to an empty string removes it from the process, so a
                // message left by an earlier run cannot be taken as this run's failure.
                Environment.SetEnvironmentVariable("GDDBExtract", "");
                FormProgress fp = new FormProgress("提取耕地等别图层", tfunc, objData);
                fp.ShowDialog();

                // These defaults and the four fixed values (FROM_STATEID 0, TO_STATEID 100000000,
                // mpLayer 0, ID 0) are written before the failure check below, so they apply to
                // whatever the worker left in the destination.
                BaseClsOper.UpdateDefValueOfCls(sfclsDest);
                SurveyAttOper.AttSetBat(sfclsDest, "FROM_STATEID", "0", null);
                SurveyAttOper.AttSetBat(sfclsDest, "TO_STATEID", "100000000", null);
                SurveyAttOper.AttSetBat(sfclsDest, "mpLayer", "0", null);
                SurveyAttOper.AttSetBat(sfclsDest, "ID", "0", null);

                // The template database and server are released here because no step after this
                // point uses them.
                server.DisConnect();
                server.Dispose();
                hdfDb.Close();
                hdfDb.Dispose();


                // Any non-blank text means a worker reported a failure; the destination is closed
                // and disposed and the result set to Cancel, but the form is not closed by code on
                // this path.
                string strInfo = Environment.GetEnvironmentVariable("GDDBExtract");
                if (!string.IsNullOrWhiteSpace(strInfo))
                {
                    DebugTool.yDebugStr("提取失败:" + strInfo);
                    XtraMessageBox.Show("提取失败!");
                    if (null != sfclsDest)
                    {
                        sfclsDest.Close();
                        sfclsDest.Dispose();
                    }
                    
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }


                // Grade values from the backup are merged only in the path that cleared the
                // destination; the keep-attributes worker already carries old values.
                if (false == bSaveOldAtt)
                {
                    FormProgress fp1 = new FormProgress("属性赋值", new Thread(EvaAttribute), sfclsDest);
                    fp1.ShowDialog();
                    // With bAppend true the destination stays open after the run.
                    if (null != sfclsDest && false == bAppend)
                    {
                        sfclsDest.Close();
                    }
                }

                DebugTool.yDebugStr("提取成功");
                XtraMessageBox.Show("提取完成!");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// 属性赋值
        /// </summary>
        /// <param name="objdata"></param>
        private void EvaAttribute(object objdata)
        {
            // Runs on the progress thread with the freshly filled destination class as its
            // argument.
            DebugTool.yDebugStr("进入赋值函数:自然等指数、自然等、利用等指数、经济等指数、经济等");

            // Any argument that is not a feature class ends the method quietly, with nothing
            // reported to the caller.
            if (null == objdata || !(objdata is SFeatureCls))
                return;

            FormProgress.SetTipInfo("正在进行属性赋值");

            DebugTool.yDebugStr("获取提取结果");
            SFeatureCls thirdGddb = objdata as SFeatureCls;
            if (null == thirdGddb || 0 == thirdGddb.Count)
            {
                DebugTool.yDebugStr("提取结果为空");
               
                return;
            }

            DebugTool.yDebugStr("获取原始耕地等别");
            // Depends on BackUpGDDB having set and filled m_sfclsGDDBHIS; if the map had no 耕地等别
            // layer, or it was empty, the new features get no grade values.
            if (null == m_sfclsGDDBHIS || 0 == m_sfclsGDDBHIS.Count)
            {
                DebugTool.yDebugStr("原始耕地等别为空");
              
                return;
            }

            FormProgress.SetTipInfo("正在执行属性赋值");
            DebugTool.yDebugStr("准备叠加赋值,开始创建叠加结果");

            SpatialAnalysis sa = new SpatialAnalysis();
            // Coordinates closer than 0.0001 are treated as the same point in the overlay.
            sa.Tolerance = 0.0001;

            SPOverlayOption opt = new SPOverlayOption();
            // Each overlay piece keeps the IDs of both inputs; the GIS_FID_Class2 field read below
            // holds the ID of the matching feature in the second input, the new class.
            opt.AttOptType = OverlayAttOptType.KeepSameFID;
            opt.OverlayType = OverlayType.SpBclipA;

            // The scratch result lives in a temporary database that is freed at the end whether or
            // not the overlay succeeded.
            DataBase tdb = DataBase.OpenTempDB();
            SFeatureCls tempres = new SFeatureCls(tdb);
            // A GUID in the name keeps repeated runs from colliding; a create failure is only
            // logged, and cleanup still runs.
            if (tempres.Create("Temp-" + Guid.NewGuid().ToString(), GeomType.Reg) < 1)
            {
                DebugTool.yDebugStr("叠加结果创建失败");
            }
            else
            {
                //原始耕地等别图层 m_sfclsGDDBHIS
                bool bSpMake = sa.SP_OverLay(m_sfclsGDDBHIS, thirdGddb, tempres, opt);
                if (bSpMake && null != tempres && 0 < tempres.Count)
                {
                    // Maps each new feature's ID to the five grade values read from the first
                    // overlay piece that refers to it.
                    Dictionary<long, object[]> dic = new Dictionary<long, object[]>();
                    #region 根据层2的ID对应，复制属性
                    QueryDef qdef1 = new QueryDef();
                    qdef1.CursorType = SetCursorType.Dynamic | SetCursorType.ReadOnly;
                    RecordSet recSet1 = tempres.Select(qdef1);
                    if (null != recSet1)
                    {
                        recSet1.MoveFirst();
                        while (false == recSet1.IsEOF && false == recSet1.IsBOF)
                        {
                            Record rec = recSet1.Att;
                            if (null != rec)
                            {
                                // Pieces with no ID, an ID that does not parse, or an ID below 1
                                // are skipped.
                                object oid2 = rec.get_FldVal("GIS_FID_Class2");
                                if (null == oid2)
                                {
                                    recSet1.MoveNext();
                                    continue;
                                }

                                long lfid2 = -1;
                                if (false == long.TryParse(oid2.ToString(), out lfid2) || lfid2 < 1)
                                {
                                    recSet1.MoveNext();
                                    continue;
                                }

                                // First piece wins: a new feature that overlaps two old grade
                                // polygons takes the values of whichever piece the cursor returns
                                // first.
                                if (dic.ContainsKey(lfid2))
                                {
                                    recSet1.MoveNext();
                                    continue;
                                }

                                object o1 = rec.get_FldVal("自然等指数");
                                object o2 = rec.get_FldVal("自然等");
                                object o3 = rec.get_FldVal("利用等指数");
                                object o4 = rec.get_FldVal("经济等");
                                object o5 = rec.get_FldVal("经济等指数");

                                // The storage order is not the read order: index 3 holds 经济等指数 and
                                // index 4 holds 经济等, and the writes below read those two slots
                                // accordingly.
                                object[] objs = new object[] { o1,o2,o3,o5,o4};
                                dic.Add(lfid2, objs);
                            }

                            recSet1.MoveNext();
                        }

                        recSet1.Detach();
                        recSet1.Dispose();
                    }
                    qdef1.Dispose();
                    #endregion
                    if (null != dic && 0 < dic.Count)
                    {
                        List<long> lidsUpdate = dic.Keys.ToList();

                        // The record set is built from the collected IDs, so only new features
                        // that overlapped the backup are visited.
                        RecordSet recSetRes = new RecordSet(thirdGddb);
                        using (ObjectIDs ids = new ObjectIDs())
                        {
                            lidsUpdate.ForEach((oidUpdate) =>
                            {
                                ids.Append(new ObjectID() { Int64Val = oidUpdate });
                            });
                            recSetRes.AddSet(ids);
                        }

                        DebugTool.yDebugStr("开始赋值");

                        // Updates are batched; the EndBatch result below is only logged and does
                        // not set the failure variable.
                        thirdGddb.BeginBatch(BatchType.KeepBlockStatus);

                        recSetRes.MoveFirst();
                        while (false == recSetRes.IsEOF && false == recSetRes.IsBOF)
                        {
                            long lfidUpdate = recSetRes.CurrentID;
                            Record rec = recSetRes.Att;

                            if(dic.ContainsKey(lfidUpdate))
                            {
                                object[] objs = dic[lfidUpdate];
                                if (null == objs)
                                {
                                    recSetRes.MoveNext();
                                    continue;
                                }

                                // A null value is written as an empty string, which SetFldFromStr
                                // then converts to the field's type.
                                string strZrds = (objs[0] == null ? "" : objs[0].ToString());
                                rec.SetFldFromStr("自然等指数", strZrds);

                                string strZrd = (objs[1] == null ? "" : objs[1].ToString());
                                rec.SetFldFromStr("自然等", strZrd);

                                string strLyds = (objs[2] == null ? "" : objs[2].ToString());
                                rec.SetFldFromStr("利用等指数", strLyds);

                                string strJjd = (objs[4] == null ? "" : objs[4].ToString());
                                rec.SetFldFromStr("经济等", strJjd);

                                string strJjds = (objs[3] == null ? "" : objs[3].ToString());
                                rec.SetFldFromStr("经济等指数", strJjds);

                                thirdGddb.UpdateAtt(lfidUpdate, rec);
                            }

                   
                            recSetRes.MoveNext();
                        }

                        bool bEndBatch = thirdGddb.EndBatch();

                        recSetRes.Detach();
                        recSetRes.Dispose();

                        DebugTool.yDebugStr(bEndBatch ? "赋值完成" : "批量赋值失败");
                    }
                }
                else
                {
                   DebugTool.yDebugStr("原始耕地等别与当前提取耕地等别叠加失败");
                }
            }

            // The scratch class, temporary database, option and analysis objects are all released
            // here, on success and on failure.
            if(null!=tempres)
            {
                tempres.Close();
                tempres.Dispose();
            }

            DataBase.FreeTempDB(tdb);
            opt.Dispose();
            sa.Dispose();
        }

        #region 提取耕地省等别图层

        /// <summary>
        /// 根据地类图斑图层自动提取耕地等别信息
        /// </summary>
        /// <param name="objData">地类图斑SFeatureCls, 耕地等别HDF共享DataBase，目标结果SFeatureCls，</param>
        private void ExtractGddbByDltb(object objData)
        {
            // Every failure below ends the method after setting "GDDBExtract" to a message, which
            // the click handler reads after the progress dialog returns.
            object[] objParams = objData as object[];
            if (null == objParams || 3 != objParams.Length)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "提取参数不完整,无法提取!");
                return;
            }

            SFeatureCls sfclsJCSS = objParams[0] as SFeatureCls;
            if (null == sfclsJCSS)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "地类图斑图层打开失败");
                return;
            }

            DataBase db = objParams[1] as DataBase;
            if (null == db)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "HDF数据库模板,打开失败");
                return;
            }

            SFeatureCls sfclsSrc = objParams[2] as SFeatureCls;
            if (null == sfclsSrc)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "获取目标图层失败");
                return;
            }

            // The template database's "GDDB" class supplies only the field layout; none of its
            // features are read.
            string strName = "GDDB";
            SFeatureCls sfclsSrcHis = new SFeatureCls(db);
            if (false == sfclsSrcHis.Open(strName))
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "获取HDF数据库模板中耕地等别信息失败");
                return;
            }
            MapGIS.GeoObjects.Att.Fields flds = sfclsSrcHis.Fields;

            //尝试清空原有耕地等别
            sfclsSrc.Clear();

            // The destination takes the template's fields, so any field it had before is replaced
            // by that layout.
            sfclsSrc.Fields = flds;

            QueryDef qdef = new QueryDef();
            // InitData and Geometry make each record carry its geometry and geometry info, which
            // are appended unchanged to the destination.
            qdef.CursorType = SetCursorType.Dynamic | SetCursorType.ReadOnly | SetCursorType.InitData | SetCursorType.Geometry;
            // Selects farmland only: features whose 地类编码 begins with "01", for example "0101" or
            // "0103".
            string strWhere = string.Format("{0} like '{1}%'", "地类编码", "01");
            qdef.Filter = strWhere;
            DebugTool.yDebugStr("正在从地类图斑层获取耕地等别信息");
            FormProgress.SetTipInfo("获取耕地等别信息");
            RecordSet recSet = sfclsJCSS.Select(qdef);
            if (null == recSet)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "从地类图斑获取耕地数据失败");
                sfclsSrcHis.Close();
                return;
            }

            // ObjectIDPreserved is requested for the batch; the returned flag is not checked.
            bool bSrcBeginBat = sfclsSrc.BeginBatch(BatchType.StoreBlockStatus | BatchType.ObjectIDPreserved);

            bool bResMoveFst = recSet.MoveFirst();

            // One record is reused for every feature; every field written in the loop is written
            // on each pass, while fields the loop never writes keep their initial values.
            MapGIS.GeoObjects.Att.Record rec = new MapGIS.GeoObjects.Att.Record();
            rec.Fields = sfclsSrc.Fields;

            FormProgress.SetTipInfo("正在提取耕地等别信息");

            // Counts features per 12-character prefix of 座落单位代码 so each prefix gets its own
            // running number.
            Dictionary<string, int> dicDwdmAndNum = new Dictionary<string, int>();

            while (false == recSet.IsEOF)
            {
                //获取单元编码
                int iNumDyqh = 1;
                Record dltbRec = recSet.Att;
                IGeometry geomDltb = recSet.Geometry;
                GeomInfo geomInfoDltb = recSet.Info;
                double dArDltb = 0;
                double dLgthDltb = 0;

                //计算面积
                GeoPolygon geoPolyDltb = geomDltb as GeoPolygon;
                // A single polygon gives its own area and perimeter; a multipart geometry sums all
                // its parts; any other geometry type leaves both at 0.
                if (null == geoPolyDltb)
                {
                    GeoPolygons geoPolysDltb = geomDltb as GeoPolygons;
                    if (null != geoPolysDltb)
                    {
                        for (int i = 0; i < geoPolysDltb.Count; ++i)
                        {
                            dArDltb += geoPolysDltb[i].CalArea();
                            dLgthDltb += geoPolysDltb[i].CalPerimeter();
                        }
                    }
                }
                else
                {
                    dArDltb = geoPolyDltb.CalArea();
                    dLgthDltb = geoPolyDltb.CalPerimeter();
                }
                rec.SetFldFromStr("MpArea", dArDltb.ToString());
                rec.SetFldFromStr("MpPerimeter", dLgthDltb.ToString());

                // Writes each mapped source value into its destination field by name, as text.
                foreach(string strKey in dicFldRef.Keys)
                {
                    rec.SetFldFromStr(dicFldRef[strKey], dltbRec.GetFldToStr(strKey));
                }

                string strDw = dltbRec.GetFldToStr("座落单位代码");
                // Example: codes "123456789012345" and "1234567890129" both give prefix
                // "123456789012"; the third such feature gets 单元编号 "1234567890120000003".
                // Numbering follows cursor order, PadLeft never truncates, and codes that are
                // blank or shorter than 12 characters give an empty 单元编号.
                if (false == string.IsNullOrWhiteSpace(strDw)&&strDw.Length>=12)
                {
                    //12位村分类码
                    strDw = strDw.Substring(0, 12);
                    if (dicDwdmAndNum.ContainsKey(strDw))
                    {
                        iNumDyqh = dicDwdmAndNum[strDw] + 1;
                        dicDwdmAndNum[strDw] = iNumDyqh;
                    }
                    else
                    {
                        dicDwdmAndNum.Add(strDw, iNumDyqh);
                    }

                    string strNum = iNumDyqh.ToString().PadLeft(7,'0');
                    string strDyqhm = string.Format("{0}{1}", strDw, strNum);

                    rec.SetFldFromStr("单元编号", strDyqhm);
                }
                else
                {
                    rec.SetFldFromStr("单元编号", "");
                }

                // Geometry and geometry info come straight from the source feature; only the
                // attributes are rebuilt.
                sfclsSrc.Append(geomDltb, rec, geomInfoDltb);

                recSet.MoveNext();
            }

            DebugTool.yDebugStr("提取耕地等别信息结束");

            // Only a failed EndBatch reports an error; failures of single Append calls are not
            // checked.
            if (false == sfclsSrc.EndBatch())
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "将结果数据拷贝到耕地等别图层失败!");
            }

            sfclsSrcHis.Close();
        }

        #endregion

        #region 保留原有属性
        /// <summary>
        /// 根据地类图斑图层自动提取耕地等别信息
        /// </summary>
        /// <param name="objData">地类图斑SFeatureCls, 耕地等别HDF共享DataBase，目标结果SFeatureCls，</param>
        private void ExtractGddbByDltbWithAtt(object objData)
        {
            // The checks and messages match ExtractGddbByDltb, so the click handler handles both
            // workers the same way.
            object[] objParams = objData as object[];
            if (null == objParams || 3 != objParams.Length)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "提取参数不完整,无法提取!");
                return;
            }

            SFeatureCls sfclsJCSS = objParams[0] as SFeatureCls;
            if (null == sfclsJCSS)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "地类图斑图层打开失败");
                return;
            }

            DataBase db = objParams[1] as DataBase;
            if (null == db)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "HDF数据库模板,打开失败");
                return;
            }

            SFeatureCls sfclsSrc = objParams[2] as SFeatureCls;
            if (null == sfclsSrc)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "获取目标图层失败");
                return;
            }

            DataBase dbTemp = null;
            // The temporary class takes the destination's geometry type and fields, so field names
            // match when old values are copied over below.
            SFeatureCls sfclsTemp = BaseClsOper.bridadorOpenTempSFCls(sfclsSrc.GeomType, sfclsSrc.Fields, ref dbTemp);
            if (null == sfclsTemp)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "创建临时要素类失败!");
                // Called even with a null class so that any temporary database it created is
                // released.
                BaseClsOper.bridadorFreeTempCls(sfclsTemp, dbTemp);
                return;
            }

            // Unlike ExtractGddbByDltb, this path does not write MpArea or MpPerimeter;
            // UpdateDefValueOfCls below fills defaults instead.
            var recSrc = new Record();

            QueryDef qdef = new QueryDef();
            qdef.CursorType = SetCursorType.Dynamic | SetCursorType.ReadOnly | SetCursorType.InitData | SetCursorType.Geometry;
            string strWhere = string.Format("{0} like '{1}%'", "地类编码", "01");
            qdef.Filter = strWhere;
            DebugTool.yDebugStr("正在从地类图斑层获取耕地等别信息");
            FormProgress.SetTipInfo("获取耕地等别信息");
            RecordSet recSet = sfclsJCSS.Select(qdef);
            if (null == recSet)
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "从地类图斑获取耕地数据失败");
                qdef.Dispose();
                recSrc.Dispose();
                BaseClsOper.bridadorFreeTempCls(sfclsTemp, dbTemp);
                return;
            }

            // Only one batch is open on the temporary class at a time: this one ends before the
            // attribute pass below opens a second.
            bool bSrcBeginBat = sfclsTemp.BeginBatch(BatchType.StoreBlockStatus | BatchType.ObjectIDPreserved);

            bool bResMoveFst = recSet.MoveFirst();

            
            recSrc.Fields = sfclsTemp.Fields;

            FormProgress.SetTipInfo("正在提取耕地等别信息");

            // Same per-prefix numbering of 单元编号 as in ExtractGddbByDltb, with the same example and
            // edge cases.
            Dictionary<string, int> dicDwdmAndNum = new Dictionary<string, int>();
            while (false == recSet.IsEOF)
            {
                //获取单元编码
                int iNumDyqh = 1;
                Record dltbRec = recSet.Att;
                IGeometry geomDltb = recSet.Geometry;
                GeomInfo geomInfoDltb = recSet.Info;


                foreach (string strKey in dicFldRef.Keys)
                {
                    recSrc.SetFldFromStr(dicFldRef[strKey], dltbRec.GetFldToStr(strKey));
                }

                string strDw = dltbRec.GetFldToStr("座落单位代码");
                if (false == string.IsNullOrWhiteSpace(strDw) && strDw.Length >= 12)
                {
                    //12位村分类码
                    strDw = strDw.Substring(0, 12);
                    if (dicDwdmAndNum.ContainsKey(strDw))
                    {
                        iNumDyqh = dicDwdmAndNum[strDw] + 1;
                        dicDwdmAndNum[strDw] = iNumDyqh;
                    }
                    else
                    {
                        dicDwdmAndNum.Add(strDw, iNumDyqh);
                    }

                    string strNum = iNumDyqh.ToString().PadLeft(7, '0');
                    string strDyqhm = string.Format("{0}{1}", strDw, strNum);

                    recSrc.SetFldFromStr("单元编号", strDyqhm);
                }
                else
                {
                    recSrc.SetFldFromStr("单元编号", "");
                }

                sfclsTemp.Append(geomDltb, recSrc, geomInfoDltb);

                recSet.MoveNext();
            }

            DebugTool.yDebugStr("提取耕地等别信息结束");

            if (false == sfclsTemp.EndBatch())
            {
                Environment.SetEnvironmentVariable("GDDBExtract", "将结果数据拷贝到耕地等别图层失败!");
            }
            else
            {
                #region 赋全属性

                // Defaults are filled only when the batch ended without error; the attribute pass
                // below runs in either case.
                BaseClsOper.UpdateDefValueOfCls(sfclsTemp);

                #endregion
            }

            #region 更新回原始地类图斑
            DebugTool.yDebugStr("回写原图层其他属性");
            QueryDef srcQdef = new QueryDef();
            srcQdef.CursorType = SetCursorType.Dynamic | SetCursorType.ReadOnly;
            // The pass is gated on the number of source records that were selected, not on the
            // count of this record set.
            RecordSet srcRec = sfclsTemp.Select(srcQdef);
            if (null != srcRec && 0 != recSet.Count)
            {
                bool bWriteBeginBat = sfclsTemp.BeginBatch(BatchType.KeepBlockStatus);

                srcRec.MoveFirst();
                while (false == srcRec.IsBOF && false == srcRec.IsEOF)
                {
                    IGeometry geo = srcRec.Geometry;
                    Record att = srcRec.Att;

                    // For a multipart geometry only the first part is used to find the label
                    // point.
                    GeoPolygon geoPYgon = null;
                    if (geo is GeoPolygon)
                    {
                        geoPYgon = (geo as GeoPolygon);
                    }
                    else if (geo is GeoPolygons)
                    {
                        GeoPolygons geoPYgons = (geo as GeoPolygons);
                        if (null != geoPYgons)
                        {
                            geoPYgon = geoPYgons[0];
                        }
                    }
                    #region 获取中心点
                    Dot dotRes = null;
                    if (null != geoPYgon)
                    {
                        // A label point is taken rather than the bounding box centre so the search
                        // point falls inside the polygon.
                        dotRes = geoPYgon.CaculateLabel();
                    }

                    #endregion

                    if (null != dotRes)
                    {
                        #region 获取赋值对象并查询属性传递

                        QueryDef qdefSpatial = new QueryDef();
                        // Searches the destination's old features within 0.01 of the label point;
                        // the first match found supplies the values.
                        qdefSpatial.SetNear(dotRes, 0.01, 0.01);

                        RecordSet resRec = sfclsSrc.Select(qdefSpatial);
                        if (null != resRec && resRec.Count > 0)
                        {
                            resRec.MoveFirst();
                            Record attRes = resRec.Att;
                            if (null != attRes)
                            {
                                for (int j = 0; j < att.Fields.Count; ++j)
                                {
                                    string strName = att.Fields.GetItem(j).FieldName;
                                    // Fields whose names are dicFldRef values keep the freshly
                                    // extracted values; every other field is overwritten from the
                                    // old feature.
                                    if (dicFldRef.ContainsValue(strName))
                                    {
                                        continue;
                                    }

                                    // Lookup is by name; every field of the temporary class exists
                                    // in the destination because the class was built from its
                                    // fields.
                                    att.SetFldFromStr(strName, attRes.GetFldToStr(strName));
                                }
                            }

                            resRec.Detach();
                            resRec.Dispose();
                        }

                        qdefSpatial.Dispose();
                        #endregion
                    }

                    // Written back even when no old feature matched, in which case the record is
                    // unchanged.
                    sfclsTemp.UpdateAtt(srcRec.CurrentID, att);

                    srcRec.MoveNext();
                }

                bool bResEndBat = sfclsTemp.EndBatch();

                #region 更新至用户表
                DebugTool.yDebugStr("更新耕地等别图层");
                // Copies the merged temporary class into the destination; a failure is only logged
                // and does not set "GDDBExtract", so the click handler still reports success.
                if (false == BaseClsOper.bridadorClsCopy(sfclsSrc, sfclsTemp, "", true, false))
                {
                    DebugTool.yDebugStr("更新耕地等别图层失败");
                }
                else
                {
                    DebugTool.yDebugStr("耕地等别图层更新完成");
                }
                #endregion


                DebugTool.yDebugStr("属性值回写完毕!");
            }

            #endregion

            // Released after the pass whether or not it ran.
            if (null != srcRec)
            {
                srcRec.Detach();
                srcRec.Dispose();
            }
            srcQdef.Dispose();

            recSet.Detach();
            recSet.Dispose();
            qdef.Dispose();
            recSrc.Dispose();


            #region 释放临时图层
            // Frees the temporary class and its database on the success path; every early return
            // above also calls this.
            BaseClsOper.bridadorFreeTempCls(sfclsTemp, dbTemp);
            #endregion
        }
        #endregion

        /// <summary>
        /// Set by BackUpGDDB and read by EvaAttribute; stays null until a backup finds a non-empty
        /// 耕地等别 layer.
        /// </summary>
        SFeatureCls m_sfclsGDDBHIS = null;
        Dictionary<string, string> dicFldRef = null;//自己的字段关系对照表
        /// <summary>
        /// Name of the backup class created beside the 耕地等别 layer.
        /// </summary>
        string m_strGDDBHIS = "GDDBHIS";
        /// <summary>
        /// 备份原耕地等别图层
        /// </summary>
        /// <param name="objdata"></param>
        private void BackUpGDDB(object objdata)
        {
            FormProgress.SetTipInfo("备份原耕地等别图层");
            // The layer to back up is found by name in the current map; when it is missing or
            // empty the method returns and m_sfclsGDDBHIS is left unchanged.
            SFeatureCls thirdGddb = BaseGlobalOper.bridadorMapCurGetSfcls("耕地等别");
            if (null == thirdGddb || 0 == thirdGddb.Count)
                return;

            // The backup is opened or created in the same database as that layer.
            DataBase db = thirdGddb.GDataBase;
            
            m_sfclsGDDBHIS = new SFeatureCls(db);
            DebugTool.yDebugStr("尝试打开耕地等别GDDBHIS");
            if (false == m_sfclsGDDBHIS.Open(m_strGDDBHIS))
            {
                DebugTool.yDebugStr("打开耕地等别GDDBHIS失败");
                DebugTool.yDebugStr("尝试创建耕地等别GDDBHIS");
                // A new backup class copies the layer's geometry type and fields, so the overlay
                // in EvaAttribute can read the grade fields by name.
                if (m_sfclsGDDBHIS.Create(m_strGDDBHIS, thirdGddb.GeomType, 0, 0, thirdGddb.Fields) < 1)
                {
                    DebugTool.yDebugStr("创建耕地等别GDDBHIS失败");
                    return;
                }

            }

            DebugTool.yDebugStr("正在备份原耕地等别图层");
            // The result of the copy is only logged; m_sfclsGDDBHIS stays set either way.
            if (BaseClsOper.bridadorClsCopy(m_sfclsGDDBHIS, thirdGddb, "", true, true))
            {
                DebugTool.yDebugStr("备份完成");
            }
            else
            {
                DebugTool.yDebugStr("备份失败");
            }
        }


        /// <summary>
        /// 根据路径创建SFeatureCls
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private SFeatureCls CreateOrOpenSfcls(string url)
        {
            // Returns null for a null or blank path, which the click handler treats as a failure.
            if (null == url || url.Trim() == string.Empty)
                return null;

            SFeatureCls tempRes = new SFeatureCls();
            // Create is tried first; only when it returns less than 1 is the same path opened, and
            // null is returned when both fail.
            if (tempRes.Create(url, GeomType.Reg) > 0 || tempRes.Open(url))
            {
                return tempRes;
            }

            return null;
        }
    }
}
