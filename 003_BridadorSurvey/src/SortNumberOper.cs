/*
 * Renumbers the features of map layers and writes the numbers as text into a chosen field. The
 * entry methods may ask for confirmation, then create a worker thread and hand it with its
 * argument to a progress form. Once the form closes they read the process environment variable
 * sort_error to report success or failure and to set the flow status; the workers also post
 * progress text in ThreadStatus. Two workers order features by a label point reduced to an X value
 * and a Y band, sort them in a scratch SQLite file and number them in that order. The other two
 * group records by shared attribute text and fill in numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Bridador.Survey
{
    /// <summary>
    /// Only static members; the methods share no fields, and state moves through the thread
    /// argument and the sort_error and ThreadStatus environment variables, which are process wide.
    /// </summary>
    public class SortNumberOper
    {
        /// <summary>
        /// 编号排序生成空间基准图层BH字段属性
        /// </summary>
        /// <param name="sp"></param>
        public static void StartSortThreading(SortParamer sp)
        {
            // Cancelling returns at once, so nothing is changed and the flow status is not set.
            var dr = DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("是否对{0}图层进行重新编号？", sp.strSrcLyrName), "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (dr == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            // The thread runs Sort with an object argument; sp is handed to the progress form
            // together with the thread.
            System.Threading.Thread serial_thread = new System.Threading.Thread(Sort);
            var frm = new Bridador.BaseOper.FormProgress("生成编号", serial_thread, sp);
            // ShowDialog blocks this method, so sort_error is read only after the form has closed.
            frm.ShowDialog();

            // The worker clears sort_error when it starts. In .NET, setting an environment
            // variable to an empty string removes it, so a clean run reads back null here, and
            // IsNullOrWhiteSpace counts that as success.
            string strError = Environment.GetEnvironmentVariable("sort_error");
            if (string.IsNullOrWhiteSpace(strError))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("编号已重新生成!");
                Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Success);
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(strError);
                Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Fail);
            }
        }
        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="obj"></param>
        private static void Sort(object obj)
        {
            // Cleared first so that a message left by an earlier run is not reported for this one.
            Environment.SetEnvironmentVariable("sort_error", "");

            var sp = obj as SortParamer;
            if (sp == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "参数错误!");
                return;
            }

            //1、获取当前工程关联的地图数据
            Environment.SetEnvironmentVariable("ThreadStatus", "数据准备..");
            var pMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null);
            if (pMap == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "请先打开工程数据!");
                return;
            }
            // sfcls0 is the layer whose field receives the numbers; sfcls1 is the zone layer, and
            // its strSpaFldName value leads each number when iBHLength is set.
            var sfcls0 = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(pMap, sp.strSrcLyrName, true);
            var sfcls1 = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(pMap, sp.strSpaLyrName, true);
            if (sfcls0 == null || sfcls1 == null)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层或{1}图层不存在！", sp.strSrcLyrName, sp.strSpaLyrName));
                return;
            }

            var flds0 = sfcls0.Fields;
            var flds1 = sfcls1.Fields;
            // Both fields are checked before any work starts, so returning here leaves the data
            // unchanged.
            if (flds0.GetItem(sp.strSrcFldName) == null)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层缺失{1}字段！", sp.strSrcLyrName, sp.strSrcFldName));
                return;
            }
            if (flds1.GetItem(sp.strSpaFldName) == null)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层缺失{1}字段！", sp.strSpaLyrName, sp.strSpaFldName));
                return;
            }

            //2、排序
            //2.1将排序控制图层复制至内存
            var dbTemp = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            // The overlay output is a region class in the temporary database, and a new GUID name
            // is used on each run.
            var tsfcls = new MapGIS.GeoDataBase.SFeatureCls(dbTemp);
            int iResult = tsfcls.Create(Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.Reg, 0, 0, null);
            // A result of 0 from Create is treated as failure.
            if (iResult == 0)
            {
                Environment.SetEnvironmentVariable("sort_error", "创建目标图层失败!");
                return;
            }
            
            //2.2图层叠加
            //待叠加图层为sfcls0，以sfcls1为叠加图层,tsfcls为要素输出类
            Environment.SetEnvironmentVariable("ThreadStatus", "Step1：空间分析..");
            // SfclsOverLay fills tsfcls from the overlay of sfcls0 with sfcls1; from here on, each
            // failure path closes tsfcls before it returns.
            bool bresult = SfclsOverLay(sfcls0, sfcls1, tsfcls);
            if (!bresult)
            {
                tsfcls.Close();
                Environment.SetEnvironmentVariable("sort_error", "叠加分析失败!");
                return;
            }
            //2.3空间坐标点（X、Y1）字段赋值
            Environment.SetEnvironmentVariable("ThreadStatus", "Step2：提取坐标点..");
            // SetFlds adds Lable_X, Lable_Y and Zone to the overlay output and fills them;
            // sp.iStep decides whether Lable_Y holds a raw Y or a band number.
            bresult = SetFlds(tsfcls, sp.iStep);
            if (!bresult)
            {
                tsfcls.Close();
                Environment.SetEnvironmentVariable("sort_error", "提取坐标点失败!");
                return;
            }

            //2.4转换为DataTable，在DataTable中完成排序
            Environment.SetEnvironmentVariable("ThreadStatus", "Step3:导入辅助分析表..");
            // GetResultDataTable copies tsfcls into SQLite and returns one row per source feature,
            // already in numbering order; tsfcls is not needed after this, so it is closed before
            // the null check.
            var dt = GetResultDataTable(tsfcls,sp);

            //关闭要素输出类并释放资源
            tsfcls.Close();

            // A null table means the SQLite step failed; any detail it put in sort_error is
            // replaced by this generic message.
            if (dt == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "数据排序出现错误!");
                return;
            }

            Environment.SetEnvironmentVariable("ThreadStatus", string.Format("Step4:写入{0}..", sp.strSrcFldName));

            //3、编码赋值
            int index = sp.Index;
            int iCount = dt.Rows.Count;
            // strFID_Class2 holds the previous row's group; starting at null makes the first row
            // count as a group change, so numbering starts at sp.Index.
            string strFID_Class2 = null;
            // dic_BH maps a GIS_FID_Class1 value, converted to a long, to its new number; Add
            // throws on a repeated key, and the catch below turns that into sort_error.
            var dic_BH = new Dictionary<long, string>();
            try
            {
                for (int j = 0; j < iCount; j++)
                {
                    string iClass1 = string.Format("{0}", dt.Rows[j]["GIS_FID_Class1"]);
                    string iClass2 = string.Format("{0}", dt.Rows[j]["GIS_FID_Class2"]);
                    string strZLDWDM = string.Format("{0}", dt.Rows[j][sp.strSpaFldName]);

                    // Rows arrive sorted by GIS_FID_Class2 first, so each group is contiguous and
                    // restarts at sp.Index; with Index 1, groups A, A, B are numbered 1, 2 and
                    // then 1.
                    if (strFID_Class2 != iClass2)
                    {
                        index = sp.Index;
                    }
                    strFID_Class2 = iClass2;

                    // With iBHLength 0 the number is prefix + index + postfix and always steps by
                    // 1, ignoring sp.Ins and the zone value: Index 5, prefix P and postfix Q give
                    // P5Q, then P6Q.
                    if (sp.iBHLength == 0)
                    {
                        dic_BH.Add(Convert.ToInt64(iClass1), string.Format("{1}{0}{2}", index++, sp.strPrefix, sp.strPostfix));
                    }
                    else
                    {
                        // The zone value is cut only when the start and length are usable and the
                        // value is long enough; otherwise the whole value leads the number.
                        if(sp.iStartPos >= 0 && sp.iLength > 0)
                        {
                            if(strZLDWDM.Length >= sp.iStartPos + sp.iLength)
                            {
                                strZLDWDM = strZLDWDM.Substring(sp.iStartPos, sp.iLength);
                            }
                        }
                        // The layout is zone value, prefix, index left-padded with zeros to
                        // iBHLength, then postfix. Zone ABCDEFGH cut at 0 for 4, prefix P, postfix
                        // Q, index 7 and iBHLength 4 give ABCDP0007Q. PadLeft does not shorten, so
                        // a wider index keeps all of its digits.
                        dic_BH.Add(Convert.ToInt64(iClass1), string.Format("{0}{2}{1}{3}", strZLDWDM, (index).ToString().PadLeft(sp.iBHLength, '0'), sp.strPrefix, sp.strPostfix));
                        // In this branch the step is sp.Ins, so Index 1 with Ins 2 gives 1, 3, 5
                        // within a group.
                        index += sp.Ins;
                    }
                }
            }
            catch(Exception e)
            {
                // Any error returns before the layer is touched, so no partial numbering is
                // written.
                Environment.SetEnvironmentVariable("sort_error", e.Message);
                return;
            }

            //4、定位后的空间基准图层（sfcls0）赋值
            var qf = new MapGIS.GeoDataBase.QueryDef();
            // Every record of the source layer is visited, not just those in dic_BH.
            qf.CursorType = MapGIS.GeoDataBase.SetCursorType.GeometryAttribute | MapGIS.GeoDataBase.SetCursorType.MasterTable;
            var rc = sfcls0.Select(qf);
            if (rc != null && rc.Count > 0)
            {
                sfcls0.BeginBatch(MapGIS.GeoDataBase.BatchType.SFeatureCls);
                rc.MoveFirst();
                while (!rc.IsEOF)
                {
                    var orcod = rc.Att;
                    // The record ID is the lookup key, so numbers land on the features whose IDs
                    // appeared as GIS_FID_Class1 in the overlay result.
                    if (dic_BH.ContainsKey(rc.CurrentID))
                    {
                        orcod.SetFldFromStr(sp.strSrcFldName, dic_BH[rc.CurrentID]);
                    }
                    else
                    {
                        // Features without an entry have the field set to empty, so an old number
                        // does not survive a rerun.
                        orcod.SetFldFromStr(sp.strSrcFldName, "");
                    }
                    sfcls0.UpdateAtt(rc.CurrentID, orcod);
                    rc.MoveNext();
                }
                sfcls0.EndBatch();
            }
        }

        /// <summary>
        /// 叠加裁剪
        /// </summary>
        /// <param name="sfcls0"></param>
        /// <param name="sfcls1"></param>
        /// <param name="dsfcls"></param>
        /// <returns></returns>
        private static bool SfclsOverLay(MapGIS.GeoDataBase.SFeatureCls sfcls0, MapGIS.GeoDataBase.SFeatureCls sfcls1, MapGIS.GeoDataBase.SFeatureCls dsfcls)
        {
            // Runs the MapGIS overlay of sfcls0 with sfcls1 into dsfcls with the progress bar
            // hidden; an exception is logged and returned as false, the same as a failed overlay.
            bool bresult = false;
            try
            {
                var opt = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();

                opt.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.PolyLine;
                var sp = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                sp.ShowBar = false;
                bresult = sp.SP_OverLay(sfcls0, sfcls1, dsfcls, opt);

                opt.Dispose();
                sp.Dispose();
            }
            catch (System.Exception ex)
            {
                Bridador.BaseOper.DebugTool.yDebugStr(ex.Message);
            }
            return bresult;
        }
        //设置Lable_X,Lable_Y,Zone字段值
        private static bool SetFlds(MapGIS.GeoDataBase.SFeatureCls sfcls, int iStep)
        {
            // An empty overlay result counts as failure, which Sort reports as a coordinate
            // extraction error.
            if (sfcls == null || sfcls.Count == 0)
                return false;

            // CalRange refreshes the extent, so YMax is the top of the current features; the band
            // numbers in Lable_Y are measured down from it.
            sfcls.CalRange();
            double dYMax = sfcls.Range.YMax;

            var flds = sfcls.Fields;
            // The three helper fields are appended and the field set is assigned back to the class
            // to apply them; Zone is not filled here and gets its value later in SQLite.
            flds.AppendField(new MapGIS.GeoObjects.Att.Field { FieldName = "Lable_X", FieldType = MapGIS.GeoObjects.Att.FieldType.Double, FieldLength = 15, PointLength = 6, MskLength = 15 });
            flds.AppendField(new MapGIS.GeoObjects.Att.Field { FieldName = "Lable_Y", FieldType = MapGIS.GeoObjects.Att.FieldType.Double, FieldLength = 15, PointLength = 6, MskLength = 15 });
            flds.AppendField(new MapGIS.GeoObjects.Att.Field { FieldName = "Zone", FieldType = MapGIS.GeoObjects.Att.FieldType.Int, FieldLength = 8, MskLength = 10 });
            sfcls.Fields = flds;

            var qf = new MapGIS.GeoDataBase.QueryDef();
            qf.CursorType = MapGIS.GeoDataBase.SetCursorType.GeometryAttribute | MapGIS.GeoDataBase.SetCursorType.MasterTable;
            var rc = sfcls.Select(qf);
            if (rc != null && rc.Count > 0)
            {
                // One Dot is reused for every record; each handled case overwrites both
                // coordinates.
                var pDot = new MapGIS.GeoObjects.Geometry.Dot();
                sfcls.BeginBatch(MapGIS.GeoDataBase.BatchType.SFeatureCls);
                rc.MoveFirst();
                while (!rc.IsEOF)
                {
                    // Polygons use the label point from CaculateLabel, lines and multipoints use
                    // the centre of their bounding rectangle, and single points use their own
                    // coordinate.
                    switch (rc.Geometry.Type)
                    {
                        case MapGIS.GeoObjects.GeometryType.GeoPolygon:
                            var pGeoPolygon = (rc.Geometry as MapGIS.GeoObjects.Geometry.GeoPolygon);
                            var pPolyLabel = pGeoPolygon.CaculateLabel();
                            pDot.X = pPolyLabel.X;
                            pDot.Y = pPolyLabel.Y;
                            pPolyLabel.Dispose();
                            break;
                        case MapGIS.GeoObjects.GeometryType.GeoVarLine:
                            var pGeoVarLine = (rc.Geometry as MapGIS.GeoObjects.Geometry.GeoVarLine);

                            //点计算中心
                            var pVarLine = pGeoVarLine.CalRect();
                            pDot.X = (pVarLine.XMax + pVarLine.XMin) / 2;
                            pDot.Y = (pVarLine.YMax + pVarLine.YMin) / 2;
                            pVarLine.Dispose();
                            break;

                        case MapGIS.GeoObjects.GeometryType.GeoPoint:
                            var pGeoPoint = (rc.Geometry as MapGIS.GeoObjects.Geometry.GeoPoint);
                            var pPoint1 = pGeoPoint.Get();
                            pDot.X = pPoint1.X;
                            pDot.Y = pPoint1.Y;
                            pPoint1.Dispose();
                            break;

                        case MapGIS.GeoObjects.GeometryType.GeoPoints:
                            var pGeoPoints = (rc.Geometry as MapGIS.GeoObjects.Geometry.GeoPoints);

                            //点计算中心
                            var pPoints = pGeoPoints.CalRect();
                            pDot.X = (pPoints.XMax + pPoints.XMin) / 2;
                            pDot.Y = (pPoints.YMax + pPoints.YMin) / 2;
                            pPoints.Dispose();
                            break;

                        // Any other geometry type stops the whole step: the batch is closed and
                        // false returned, and records updated before it keep their values.
                        default:
                            //删除要素无法赋值XY1
                            sfcls.EndBatch();
                            return false;
                    }
                    if (pDot == null)
                    {
                        sfcls.EndBatch();
                        return false;
                    }
                    var att = rc.Att;
                    // X is stored as text, rounded to 6 decimals; it becomes the last sort key.
                    att.SetFldFromStr("Lable_X", Math.Round(pDot.X,6).ToString());
                    if (iStep > 0)
                    {
                        // With a positive step, Y becomes a band index counted down from YMax:
                        // YMax 1000, Y 730 and iStep 100 give floor(270 / 100) = 2. Features in
                        // one band then sort by X.
                        att.SetFldFromStr("Lable_Y", Math.Floor(Math.Abs(pDot.Y - dYMax)/iStep).ToString());
                    }
                    else
                    {
                        // Without a positive step, the raw Y is kept; when iStep is 0 the later
                        // sort uses it in descending order, so higher features come first.
                        att.SetFldFromStr("Lable_Y", Math.Round(pDot.Y,6).ToString());
                    }
                   
                    sfcls.UpdateAtt(rc.CurrentID, att);
                    rc.MoveNext();
                }
                sfcls.EndBatch();
                return true;
            }
            return false;
        }

        //转换为DataTable并排序
        private static System.Data.DataTable  GetResultDataTable(MapGIS.GeoDataBase.SFeatureCls sfcls, SortParamer sp)
        {
            if (sfcls == null)
                return null;

            //1、转换数据
            string strTempPath =string.Format("{0}\\SQLiteHelpful",Bridador.BaseOper.BaseOperate.GetMainConfigPath());
            if (!System.IO.Directory.Exists(strTempPath))
            {
                System.IO.Directory.CreateDirectory(strTempPath);
            }

            //创建辅助文件
            string strPath = string.Format("{0}\\{1}.db", strTempPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
            // CreateFile makes an empty SQLite file; the existence check turns a failure to create
            // it into a sort_error message.
            System.Data.SQLite.SQLiteConnection.CreateFile(strPath);
            if (!System.IO.File.Exists(strPath))
            {
                Environment.SetEnvironmentVariable("sort_error", "创建辅助文件失败!");
                return null;
            }

            //获取DataTable
            string strConn = string.Format("Data Source={0};Version=3;",strPath);
            System.Data.SQLite.SQLiteConnection sqlConn = new  System.Data.SQLite.SQLiteConnection(strConn);
            sqlConn.Open();
            try
            {
                BridadorGeoSqlite3.GeoSqlite3Ex geoSqlite = new BridadorGeoSqlite3.GeoSqlite3Ex(sqlConn);
                // ToGeoSqlite4 copies the overlay output into a table named after the source
                // layer; the queries below read GIS_FID_Class1, GIS_FID_Class2, mpArea, the zone
                // field and the helper fields from it.
                if (!geoSqlite.ToGeoSqlite4(sfcls, sp.strSrcLyrName, null, null, false, true))
                {
                    sqlConn.Close();
                    Environment.SetEnvironmentVariable("sort_error", "转换辅助表失败!");
                    return null;
                }

                //执行SQL语句
                var lst_sql = new List<string>();
                // temp1 has one row per pair of source feature and zone feature, with the summed
                // mpArea and the piece count, ordered by source feature and then by area.
                lst_sql.Add(string.Format("create table temp1 as select GIS_FID_Class1,GIS_FID_Class2,{1},Lable_X,Lable_Y,Zone," +
                   "sum(mpArea) as 面积,count(*) as 数量 from {0} group by GIS_FID_Class1,GIS_FID_Class2 "+
                   "order by GIS_FID_Class1, sum(mpArea)",sp.strSrcLyrName,sp.strSpaFldName));
                // temp2 keeps one row per GIS_FID_Class1, so each source feature gets exactly one
                // number even when the overlay split it across several zones.
                lst_sql.Add(string.Format("create table temp2 as select GIS_FID_Class1,GIS_FID_Class2,{0},Lable_X,Lable_Y,Zone from temp1 group by GIS_FID_Class1 order by GIS_FID_Class1",sp.strSpaFldName));
                // Zone copies Lable_Y so the final ordering can use it as the band key.
                lst_sql.Add("update temp2 set Zone = Lable_Y");

                foreach(string sql in lst_sql)
                {
                    var sqlLit = new System.Data.SQLite.SQLiteCommand(sql, sqlConn);
                    sqlLit.ExecuteNonQuery();
                }


                //iStep为0时按Lable_Y降序，否则按Zone排序
                string strOrder_Z2 = sp.iStep == 0 ? "Lable_Y desc" : "Zone";
                // The order is group (GIS_FID_Class2), then band ascending or raw Y descending,
                // then X ascending; the numbering loop in Sort relies on this to restart at each
                // group and to count band by band in ascending X.
                string str_sql = string.Format("select GIS_FID_Class1,GIS_FID_Class2,{0},{1},Lable_X"+
                    " from temp2 order by GIS_FID_Class2,{1},Lable_X", sp.strSpaFldName, strOrder_Z2);
                var sqlCommand = new System.Data.SQLite.SQLiteCommand(str_sql, sqlConn);
                var da = new System.Data.SQLite.SQLiteDataAdapter(sqlCommand);
                var dt = new System.Data.DataTable();
                da.Fill(dt);
                sqlConn.Close();

                return dt;
            }
            catch(Exception e)
            {
                // The exception text is left in sort_error and null is returned.
                Environment.SetEnvironmentVariable("sort_error", e.Message);
            }
            sqlConn.Close();
            return null;
        }

        /// <summary>
        /// 编号排序生成图层中某一字段编码属性
        /// </summary>
        /// <param name="sp"></param>
        public static void StartSortThreadingEx(SortParamerEx sp)
        {
            // With bMessageBox false, the run starts without confirmation and shows no result box;
            // the flow status is set either way.
            if(sp.bMessageBox)
            {
                var dr = DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("是否对{0}图层进行重新编号？", sp.strLyrName), "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);
                if (dr == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }
                    
            System.Threading.Thread serial_thread = new System.Threading.Thread(SortEx);
            var frm = new Bridador.BaseOper.FormProgress("生成编号", serial_thread, sp);
            frm.ShowDialog();

            // The result check works as in StartSortThreading: an empty or removed sort_error
            // means success.
            string strError = Environment.GetEnvironmentVariable("sort_error");
            if (string.IsNullOrWhiteSpace(strError))
            {
                if(sp.bMessageBox)
                    DevExpress.XtraEditors.XtraMessageBox.Show("编号已重新生成!");
                Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Success);
            }
            else
            {
                if(sp.bMessageBox)
                    DevExpress.XtraEditors.XtraMessageBox.Show(strError);
                Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Fail);
            }
        }

        //编号排序生成图层中某一字段编码属性
        public static void SortEx(object obj)
        {
            // A null argument returns before sort_error is cleared.
            if (obj == null)
                return;

            Environment.SetEnvironmentVariable("sort_error", "");

            var sp = obj as SortParamerEx;
            if (sp == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "参数错误!");
                return;
            }

            //1、获取当前工程关联的地图数据
            Environment.SetEnvironmentVariable("ThreadStatus", "数据准备..");
            var pMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null);
            if (pMap == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "请先打开工程数据!");
                return;
            }
            // One layer supplies everything here: strFldName receives the numbers, and
            // strBaseFldName gives the grouping value that also leads each number.
            var sfcls0 = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(pMap, sp.strLyrName, true);
            if (sfcls0 == null)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层不存在！", sp.strLyrName));
                return;
            }

            var flds0 = sfcls0.Fields;
            if (flds0.GetItem(sp.strFldName) == null)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层缺失{1}字段！", sp.strLyrName, sp.strFldName));
                return;
            }
            if (flds0.GetItem(sp.strBaseFldName) == null)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层缺失{1}字段！", sp.strLyrName, sp.strBaseFldName));
                return;
            }
            //1、提取坐标点至DataTable中
            Environment.SetEnvironmentVariable("ThreadStatus", "Step1：提取坐标点..");
            // GetRecordValues reads each feature's label point and both field values into memory;
            // a null or empty result is reported as a failure.
            var dt_w = GetRecordValues(sfcls0, sp);
            if(dt_w == null || dt_w.Rows.Count==0)
            {
                Environment.SetEnvironmentVariable("sort_error", "提取坐标点失败!");
                return;
            }

            //2、转换为DataTable，在DataTable中完成排序
            Environment.SetEnvironmentVariable("ThreadStatus", "Step2:导入辅助分析表..");
            // The DataTable overload loads the rows into SQLite and returns OID, base field, band
            // or Y, and X, sorted by base field first.
            var dt = GetResultDataTableEx(dt_w, sp);
            if (dt == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "数据排序出现错误!");
                return;
            }

            //3、编码赋值
            Environment.SetEnvironmentVariable("ThreadStatus", string.Format("Step3:写入{0}..", sp.strFldName));
            int startIndex = sp.Index;
            int iCount = dt.Rows.Count;
            string strBaseFld = null;
            var dic_BH = new Dictionary<long, string>();
            try
            {
                for (int j = 0; j < iCount; j++)
                {
                    string value_oid = string.Format("{0}", dt.Rows[j]["OID"]);
                    string value_baseFld = string.Format("{0}", dt.Rows[j][sp.strBaseFldName]);

                    // A base value shorter than iLength stops the run before anything is written,
                    // and the message names the OID and both lengths; with iLength 0 this check
                    // never fires.
                    if(value_baseFld.Length< sp.iLength)
                    {
                        Environment.SetEnvironmentVariable("sort_error", string.Format("部分数据{0}字段不标准！----OID:{1} Len1:{2} Len2:{3}", sp.strBaseFldName, value_oid, value_baseFld.Length, sp.iLength));
                        return;
                    }
                    // Only the first iLength characters form the group key and the number's lead;
                    // iLength 6 turns ABCDEF123 into ABCDEF.
                    if(sp.iLength>0)
                        value_baseFld = value_baseFld.Substring(0, sp.iLength);
                    // Numbering restarts at sp.Index whenever the cut base value changes; the SQL
                    // sort on the base field keeps values with the same leading characters
                    // together, so each group is contiguous.
                    if (strBaseFld != value_baseFld)
                    {
                        startIndex = sp.Index;
                    }
                    strBaseFld = value_baseFld;

                    if (sp.iBHLength == 0)
                    {
                        // These are the same two layouts as in Sort: prefix + counter + postfix
                        // stepping by 1, or base value + prefix + counter padded to iBHLength +
                        // postfix stepping by sp.Ins.
                        dic_BH.Add(Convert.ToInt64(value_oid), string.Format("{1}{0}{2}", startIndex++, sp.strPrefix, sp.strPostfix));
                    }
                    else
                    {
                        dic_BH.Add(Convert.ToInt64(value_oid), string.Format("{0}{2}{1}{3}", value_baseFld, (startIndex).ToString().PadLeft(sp.iBHLength, '0'), sp.strPrefix, sp.strPostfix));
                        startIndex += sp.Ins;
                    }
                }
            }
            catch (Exception e)
            {
                Environment.SetEnvironmentVariable("sort_error", e.Message);
                return;
            }

            //4、定位后的空间基准图层（sfcls0）赋值
            var qf = new MapGIS.GeoDataBase.QueryDef();
            qf.CursorType = MapGIS.GeoDataBase.SetCursorType.GeometryAttribute | MapGIS.GeoDataBase.SetCursorType.MasterTable;
            var rc = sfcls0.Select(qf);
            if (rc != null && rc.Count > 0)
            {
                sfcls0.BeginBatch(MapGIS.GeoDataBase.BatchType.SFeatureCls);
                rc.MoveFirst();
                while (!rc.IsEOF)
                {
                    var orcod = rc.Att;
                    if (dic_BH.ContainsKey(rc.CurrentID))
                    {
                        orcod.SetFldFromStr(sp.strFldName, dic_BH[rc.CurrentID]);
                    }
                    else
                    {
                        // Records with no row in the table, such as those with no geometry, have
                        // the field emptied.
                        orcod.SetFldFromStr(sp.strFldName, "");
                    }
                    sfcls0.UpdateAtt(rc.CurrentID, orcod);
                    rc.MoveNext();
                }
                sfcls0.EndBatch();
            }
        }

        //转换为DataTable并排序
        private static System.Data.DataTable GetResultDataTableEx(MapGIS.GeoDataBase.SFeatureCls sfcls, SortParamerEx sp)
        {
            // Loads the feature class itself through ToGeoSqlite4, instead of an in-memory table,
            // into a table named strLyrName, then sorts it with the same rules as the DataTable
            // overload.
            if (sfcls == null)
                return null;

            //1、转换数据
            try
            {
                string strTempPath = string.Format("{0}\\SQLiteHelpful", Bridador.BaseOper.BaseOperate.GetMainConfigPath());
                if (!System.IO.Directory.Exists(strTempPath))
                {
                    System.IO.Directory.CreateDirectory(strTempPath);
                }

                //创建辅助文件
                string strPath = string.Format("{0}\\{1}.db", strTempPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
                System.Data.SQLite.SQLiteConnection.CreateFile(strPath);
                if (!System.IO.File.Exists(strPath))
                {
                    Environment.SetEnvironmentVariable("sort_error", "创建辅助文件失败!");
                    return null;
                }

                //获取DataTable
                string strConn = string.Format("Data Source={0};Version=3;", strPath);
                System.Data.SQLite.SQLiteConnection sqlConn = new System.Data.SQLite.SQLiteConnection(strConn);
                sqlConn.Open();
                try
                {
                    BridadorGeoSqlite3.GeoSqlite3Ex geoSqlite = new BridadorGeoSqlite3.GeoSqlite3Ex(sqlConn);
                    if (!geoSqlite.ToGeoSqlite4(sfcls, sp.strLyrName, null, null, false, true))
                    {
                        sqlConn.Close();
                        Environment.SetEnvironmentVariable("sort_error", "转换辅助表失败!");
                        return null;
                    }

                    //执行SQL语句
                    var strs_word = sp.strLyrName;
                    // Zone takes the Lable_Y value so that the band order can be used.
                    string sql_str = string.Format("update {0} set Zone = Lable_Y", strs_word);
                    var sqlLit = new System.Data.SQLite.SQLiteCommand(sql_str, sqlConn);
                    sqlLit.ExecuteNonQuery();

                    // SQLite substr counts from 1, so iStartPos acts as a 1-based position, and
                    // the cut happens only when both iStartPos and iLength are nonzero:
                    // substr(ABCDEFGH, 3, 4) gives CDEF.
                    if (sp.iLength != 0 && sp.iStartPos != 0)
                    {
                        sql_str = string.Format("update {0} set {1} = substr({1},{2},{3}) ", strs_word, sp.strBaseFldName, sp.iStartPos, sp.iLength);
                        sqlLit = new System.Data.SQLite.SQLiteCommand(sql_str, sqlConn);
                        sqlLit.ExecuteNonQuery();
                    }

                    //iStep为0时按Lable_Y降序，否则按Zone排序
                    string strOrder_Z2 = sp.iStep == 0 ? "Lable_Y desc" : "Zone";
                    // The sort is by base field, then band ascending or raw Y descending, then X,
                    // which is the order SortEx numbers in.
                    string str_sql = string.Format("select OID,{0},{1},Lable_X from {2} order by {0},{1},Lable_X", sp.strBaseFldName, strOrder_Z2, strs_word);
                    var sqlCommand = new System.Data.SQLite.SQLiteCommand(str_sql, sqlConn);
                    var da = new System.Data.SQLite.SQLiteDataAdapter(sqlCommand);
                    var dt = new System.Data.DataTable();
                    da.Fill(dt);
                    sqlConn.Close();

                    return dt;
                }
                catch (Exception e)
                {
                    Environment.SetEnvironmentVariable("sort_error", e.Message);
                }
                sqlConn.Close();
            }
            catch(Exception e)
            {
                Environment.SetEnvironmentVariable("sort_error", e.Message);
            }
            return null;
        }

        //删掉三个额外生成的字段
        private static void ClearFlds(MapGIS.GeoDataBase.SFeatureCls sfcls)
        {
            // Removes the three helper fields that SetFlds appends; the field set is assigned back
            // so that the deletion takes effect.
            if (sfcls == null)
                return;
            var pFlds = sfcls.Fields;
            pFlds.DeleteField("Lable_X");
            pFlds.DeleteField("Lable_Y");
            pFlds.DeleteField("Zone");
            sfcls.Fields = pFlds;
        }

        //用于导出属性生成的排序（取得图层数据的XY值）
        private static System.Data.DataTable GetRecordValues(MapGIS.GeoDataBase.SFeatureCls sfcls,SortParamerEx sp)
        {
            // Returns null for a missing or empty class or a null parameter object; SortEx treats
            // null and zero rows the same way.
            if (!(sfcls != null && sfcls.Count != 0)||sp == null)
                return null;
            
            var dt = new System.Data.DataTable();
            dt.Columns.Add("OID",typeof(long));
            dt.Columns.Add("Lable_X", typeof(double));
            dt.Columns.Add("Lable_Y", typeof(double));
            // Zone is left unset here; it is inserted as 0 and later set from Lable_Y in SQLite.
            dt.Columns.Add("Zone", typeof(long));
            dt.Columns.Add(sp.strFldName, typeof(string));
            dt.Columns.Add(sp.strBaseFldName, typeof(string));
            dt.TableName = sp.strLyrName;

            // YMax is the top of the layer's extent, the origin for the band numbers.
            sfcls.CalRange();
            double dYMax = sfcls.Range.YMax;

            MapGIS.GeoObjects.Geometry.IGeometry geo = null;
            var qf = new MapGIS.GeoDataBase.QueryDef();
            qf.CursorType = MapGIS.GeoDataBase.SetCursorType.GeometryAttribute | MapGIS.GeoDataBase.SetCursorType.MasterTable;
            var rc = sfcls.Select(qf);
            if (rc != null && rc.Count > 0)
            {
                var pDot = new MapGIS.GeoObjects.Geometry.Dot();
                rc.MoveFirst();
                while (!rc.IsEOF)
                {
                    geo = rc.Geometry;
                    // Records without geometry get no row, so SortEx later clears their number.
                    if (geo == null)
                    {
                        rc.MoveNext();
                        continue;
                    }
                    #region 多态循环赋值
                    // The label point rules are the same as in SetFlds, but each helper result is
                    // checked for null before use.
                    if (geo is MapGIS.GeoObjects.Geometry.GeoPolygon)
                    {
                        var pGeoPolygon = geo as MapGIS.GeoObjects.Geometry.GeoPolygon;

                        var pPolyLabel = pGeoPolygon.CaculateLabel();
                        if (pPolyLabel != null)
                        {
                            pDot.X = pPolyLabel.X;
                            pDot.Y = pPolyLabel.Y;
                            pPolyLabel.Dispose();
                        }
                    }
                    else if (geo is MapGIS.GeoObjects.Geometry.GeoVarLine)
                    {
                        var pGeoVarLine = geo as MapGIS.GeoObjects.Geometry.GeoVarLine;
                        var pVarLine = pGeoVarLine.CalRect();
                        if (pVarLine != null)
                        {
                            pDot.X = (pVarLine.XMax + pVarLine.XMin) / 2;
                            pDot.Y = (pVarLine.YMax + pVarLine.YMin) / 2;
                            pVarLine.Dispose();
                        }
                    }
                    else if (geo is MapGIS.GeoObjects.Geometry.GeoPoint)
                    {
                        var pGeoPoint = geo as MapGIS.GeoObjects.Geometry.GeoPoint;
                        var pPoint1 = pGeoPoint.Get();
                        if (pPoint1 != null)
                        {
                            pDot.X = pPoint1.X;
                            pDot.Y = pPoint1.Y;
                            pPoint1.Dispose();
                        }

                    }
                    else if (geo is MapGIS.GeoObjects.Geometry.GeoPoints)
                    {
                        var pGeoPoints = geo as MapGIS.GeoObjects.Geometry.GeoPoints;

                        //点计算中心
                        var pPoints = pGeoPoints.CalRect();
                        if (pPoints != null)
                        {
                            pDot.X = (pPoints.XMax + pPoints.XMin) / 2;
                            pDot.Y = (pPoints.YMax + pPoints.YMin) / 2;
                            pPoints.Dispose();
                        }
                    }
                    #endregion
                    if (pDot == null)
                    {
                        return null;
                    }
                    var att = rc.Att;
                    var row = dt.Rows.Add();
                    row["OID"] = rc.CurrentID;
                    row["Lable_X"] = Math.Round(pDot.X, 6);
                    // This is the same band rule as in SetFlds: floor(|Y − YMax| / iStep) for a
                    // positive step, otherwise Y rounded to 6 decimals.
                    if (sp.iStep > 0)
                    {
                        row["Lable_Y"] = Math.Floor(Math.Abs(pDot.Y - dYMax) / sp.iStep);
                    }
                    else
                    {
                        row["Lable_Y"] = Math.Round(pDot.Y, 6);
                    }
                    // Both field values are read as text; the base value is stored uncut, and
                    // cutting happens in SQLite and in SortEx.
                    row[sp.strFldName] = att.GetFldToStr(sp.strFldName);
                    row[sp.strBaseFldName] = att.GetFldToStr(sp.strBaseFldName);

                    rc.MoveNext();
                }
                return dt;
            }
            return null;
        }

        //用于存储过大的数据
        private static System.Data.DataTable GetResultDataTableEx(System.Data.DataTable dt_w,SortParamerEx sp)
        {
            try
            {
                string strTempPath = string.Format("{0}\\SQLiteHelpful", Bridador.BaseOper.BaseOperate.GetMainConfigPath());
                if (!System.IO.Directory.Exists(strTempPath))
                {
                    System.IO.Directory.CreateDirectory(strTempPath);
                }

                //创建辅助文件
                string strPath = string.Format("{0}\\{1}.db", strTempPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
                System.Data.SQLite.SQLiteConnection.CreateFile(strPath);
                if (!System.IO.File.Exists(strPath))
                {
                    Environment.SetEnvironmentVariable("sort_error", "创建辅助文件失败!");
                    return null;
                }

                //获取DataTable
                string strConn = string.Format("Data Source={0};Version=3;", strPath);
                System.Data.SQLite.SQLiteConnection sqlConn = new System.Data.SQLite.SQLiteConnection(strConn);
                sqlConn.Open();
                try
                {
                    var colCore = new System.Data.SQLite.SQLiteCommand(sqlConn);
                    // The table and column names are the layer and field names taken as given, so
                    // they must work as SQLite identifiers.
                    string str_core = string.Format("CREATE TABLE {0}(OID int key,Lable_X double,Lable_Y double,Zone int,{1} varchar(255),{2} varchar(255))"
                        , sp.strLyrName, sp.strFldName, sp.strBaseFldName);
                    colCore.CommandText = str_core;
                    colCore.ExecuteNonQuery();

                    // Inserts are committed in batches inside transactions, so the file is not
                    // written record by record.
                    int _batchSize = 10000;
                    var colIns = new System.Data.SQLite.SQLiteCommand(sqlConn);
                    var commitTransaction = sqlConn.BeginTransaction();
                    try
                    {
                        colIns.Transaction = commitTransaction;
                        int iCount = dt_w.Rows.Count;
                        for (int j = 0; j < iCount; j++)
                        {
                            var dr = dt_w.Rows[j];
                            // Row values are bound as parameters, and both field values are stored
                            // as text; Zone starts at 0.
                            str_core = string.Format("insert into {0}(OID,Lable_X,Lable_Y,Zone,{1},{2}) values(@oid,@lableX,@lableY,0,@fldVal,@baseFldVal)",
                                sp.strLyrName, sp.strFldName, sp.strBaseFldName);
                            colIns.CommandText = str_core;
                            colIns.Parameters.Clear();
                            colIns.Parameters.AddWithValue("@oid", dr["OID"]);
                            colIns.Parameters.AddWithValue("@lableX", dr["Lable_X"]);
                            colIns.Parameters.AddWithValue("@lableY", dr["Lable_Y"]);
                            colIns.Parameters.AddWithValue("@fldVal", string.Format("{0}", dr[sp.strFldName]));
                            colIns.Parameters.AddWithValue("@baseFldVal", string.Format("{0}", dr[sp.strBaseFldName]));
                            colIns.ExecuteNonQuery();
                            // A commit happens after every 10000th index and at the last row: for
                            // 25000 rows the batches hold 10001, 10000 and 4999 rows. A single row
                            // is committed at once, since index 0 is also the last.
                            if ((j > 0 && j % _batchSize == 0) || j == iCount - 1)
                            {
                                commitTransaction.Commit();
                                commitTransaction = sqlConn.BeginTransaction();
                                colIns.Transaction = commitTransaction;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed insert rolls back only the open batch; the message is logged
                        // but not put in sort_error, so SortEx reports its generic sort error.
                        commitTransaction.Rollback();
                        Bridador.BaseOper.DebugTool.yDebugStrTime(e.Message);
                        commitTransaction.Dispose();
                        colIns.Dispose();
                        sqlConn.Close();
                        return null;
                    }
                    commitTransaction.Dispose();
                    colIns.Dispose();

                    //截取字段原始值（此方法中预赋值时未作截取处理）
                    if (sp.iLength != 0 && sp.iStartPos != 0)
                    {
                        // The base value is cut to iLength characters from the 1-based iStartPos:
                        // XY12345678 cut at 3 for 4 gives 1234.
                        string strCut = string.Format("update {0} set {1} = substr({1},{2},{3}) ", sp.strLyrName, sp.strBaseFldName,sp.iStartPos, sp.iLength);
                        colCore.CommandText = strCut;
                        colCore.ExecuteNonQuery();
                    }

                    // Zone takes the band or Y from Lable_Y after loading.
                    string sql_str = string.Format("update {0} set Zone = Lable_Y", sp.strLyrName);
                    colCore.CommandText = sql_str;
                    colCore.ExecuteNonQuery();
                    //截取图版号字段
                    if (sp.iLength != 0 && sp.iStartPos != 0)
                    {
                        // This keeps the first iLength characters of the base value, under the
                        // same condition as the cut above.
                        sql_str = string.Format("update {0} set {1} = substr({1},1,{2}) ", sp.strLyrName, sp.strBaseFldName, sp.iLength);
                        colCore.CommandText = sql_str;
                        colCore.ExecuteNonQuery();
                    }

                    //iStep为0时按Lable_Y降序，否则按Zone排序
                    string strOrder_Z2 = sp.iStep == 0 ? "Lable_Y desc" : "Zone";
                    // The rows come back as OID, base field, band key and X, in the order SortEx
                    // numbers them.
                    string str_sql = string.Format("select OID,{0},{1},Lable_X from {2} order by {0},{1},Lable_X", sp.strBaseFldName, strOrder_Z2, sp.strLyrName);
                    var sqlCommand = new System.Data.SQLite.SQLiteCommand(str_sql, sqlConn);
                    var da = new System.Data.SQLite.SQLiteDataAdapter(sqlCommand);
                    var dt = new System.Data.DataTable();
                    da.Fill(dt);
                    sqlConn.Close();

                    return dt;
                }
                catch (Exception e)
                {
                    Environment.SetEnvironmentVariable("sort_error", e.Message);
                }
                sqlConn.Close();
            }
            catch (Exception e)
            {
                Environment.SetEnvironmentVariable("sort_error", e.Message);
            }
            return null;
        }

        /// <summary>
        /// 通过某一附属字段与空间基准字段联合控制对编号的重新编排
        /// </summary>
        public static void ReSortForRepeatVal(string lyrName,string fldName,string ck_fldName,string fh,int startIndex)
        {
            // All four names must be non-blank and startIndex must not be negative; otherwise a
            // message box is shown and no thread starts.
            if (string.IsNullOrWhiteSpace(lyrName) || string.IsNullOrWhiteSpace(ck_fldName) || string.IsNullOrWhiteSpace(fldName) || string.IsNullOrWhiteSpace(fh) || startIndex < 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("重编号失败!原因:信息填写不完整");
                return;
            }

            var dr = DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("是否对{0}图层进行同值重新编号？", lyrName), "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (dr == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            System.Threading.Thread serial_thread = new System.Threading.Thread(ReSortEx);
            // ReSortEx unpacks this array by position and unboxes item 4 as an int, so the order
            // and types must stay as built here.
            object[] _objs = new object[] {lyrName,fldName,ck_fldName,fh,startIndex };
            var frm = new Bridador.BaseOper.FormProgress("生成编号", serial_thread, _objs);
            frm.ShowDialog();

            string strError = Environment.GetEnvironmentVariable("sort_error");
            if (string.IsNullOrWhiteSpace(strError))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("编号已重新生成!");
                Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Success);
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(strError);
                Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Fail);
            }
        }
        private static void ReSortEx(object obj)
        {
            Environment.SetEnvironmentVariable("sort_error", "");

            if (obj == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "信息提供不完整");
                return;
            }

            var objs = obj as object[];
            if (objs == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "信息提供不完整");
                return;
            }
            string lyrName = objs[0].ToString();
            string fldName = objs[1].ToString();
            string ck_fldName = objs[2].ToString();
            string fh = objs[3].ToString();
            int startIndex = (int)objs[4];

            //1、获取当前工程关联的地图数据
            Environment.SetEnvironmentVariable("ThreadStatus", "数据准备..");
            var pMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null);
            if (pMap == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "请先打开工程数据!");
                return;
            }
            var sfcls0 = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(pMap, lyrName, true);
            if (sfcls0 == null)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层不存在！", lyrName));
                return;
            }

            var flds0 = sfcls0.Fields;
            if (flds0.GetItem(fldName) == null)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层缺失{1}字段！", lyrName, fldName));
                return;
            }
            if (flds0.GetItem(ck_fldName) == null)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层缺失{1}字段！", lyrName, ck_fldName));
                return;
            }

           
            //2、提取结果集，交由多态去重编码
            var rfbs = new short[] { (short)flds0.GetItem(fldName).PtcPosition };
            var dic_CK = new Dictionary<string, List<long>>();
            var qf = new MapGIS.GeoDataBase.QueryDef();
            qf.CursorType = MapGIS.GeoDataBase.SetCursorType.AttributeTable | 
                MapGIS.GeoDataBase.SetCursorType.GeometryAttribute;
            var rc = sfcls0.Select(qf);
            // BatUpdateAtt gets only the target field's position, so each AddRow supplies one
            // value per record and the other fields stay unchanged.
            var ud = sfcls0.BatUpdateAtt(rfbs);
            if (rc == null || rc.Count < 1)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("获取{0}图层记录失败！", lyrName));
                return;
            }

            // Record IDs are grouped by their ck_fldName text in cursor order; records with a
            // blank value are left out and keep their current number.
            rc.MoveFirst();
            while (!rc.IsEOF)
            {
                string value = rc.Att.GetFldToStr(ck_fldName);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (!dic_CK.ContainsKey(value))
                    {
                        var lst=new List<long>();
                        lst.Add(rc.CurrentID);
                        dic_CK.Add(value, lst);
                    }
                    else
                    {
                        dic_CK[value].Add(rc.CurrentID);
                    }
                }
                rc.MoveNext();
            }
            // If no record has a non-blank check value, the run fails before anything is written.
            if (dic_CK.Count == 0)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("获取{0}相关{1}字段值相同的记录失败！", lyrName, ck_fldName));
                return;
            }
            Environment.SetEnvironmentVariable("ThreadStatus", "正在重新编号..");
            Bridador.BaseOper.DebugTool.yDebugStrTime("开始同值重编号,该图层数据共" + sfcls0.Count + "个");
            foreach (string key in dic_CK.Keys)
            {
                string val_ck = key;
                // Each value group restarts its counter at startIndex.
                int new_startIndex = startIndex;
                List<long> lstValue = dic_CK[key];
                string newBH ="";
                // A value held by only one record becomes that record's number unchanged, and it
                // is written only if it fits the field's MskLength.
                if (lstValue.Count == 1)
                {
                    newBH = val_ck;
                    var newBH_vals = new object[] { newBH };
                    if(flds0.GetItem(fldName).MskLength >= newBH.Length)
                        ud.AddRow(lstValue[0], newBH_vals);
                }
                // Shared values get value + fh + counter in cursor order: value A1, fh "-",
                // startIndex 1 and three records give A1-1, A1-2 and A1-3.
                if (lstValue.Count > 1)
                {
                    for (int i = 0; i < lstValue.Count; i++)
                    {
                        newBH = string.Format("{0}{1}{2}", val_ck, fh, new_startIndex.ToString());
                        // The first number longer than MskLength stops its group: with MskLength 4
                        // and twelve records, A1-1 to A1-9 are written and the rest keep their old
                        // numbers.
                        if (flds0.GetItem(fldName).MskLength < newBH.Length)
                        {
                            break;
                        }
                        var newBH_vals = new object[] { newBH };
                        ud.AddRow(lstValue[i], newBH_vals);
                        new_startIndex++;
                    }
                }
            }
            Bridador.BaseOper.DebugTool.yDebugStrTime("正在更新数据...");
            // FlushBuff writes all rows queued by AddRow in one pass.
            bool bResult = ud.FlushBuff();
            Bridador.BaseOper.DebugTool.yDebugStrTime("同值重编号执行完毕...");
            Environment.SetEnvironmentVariable("ThreadStatus", "重新编号结束..");
        }



        /// <summary>
        /// 补齐图斑编号
        /// </summary>
        /// <param name="sp"></param>
        public static void StartDltbbhBFThreading(SortParamerEx sp)
        {
            // This has the same confirm, run and report pattern as StartSortThreadingEx, and
            // bMessageBox controls the dialogs.
            if (sp.bMessageBox)
            {
                var dr = DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("是否对{0}图层进行图斑编号补赋？", sp.strLyrName), "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);
                if (dr == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }

            System.Threading.Thread serial_thread = new System.Threading.Thread(DltbbhSortBF);
            var frm = new Bridador.BaseOper.FormProgress("补赋图斑编号", serial_thread, sp);
            frm.ShowDialog();

            string strError = Environment.GetEnvironmentVariable("sort_error");
            if (string.IsNullOrWhiteSpace(strError))
            {
                if (sp.bMessageBox)
                    DevExpress.XtraEditors.XtraMessageBox.Show("图斑编号已补赋!");
                Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Success);
            }
            else
            {
                if (sp.bMessageBox)
                    DevExpress.XtraEditors.XtraMessageBox.Show(strError);
                Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Fail);
            }
        }
        /// <summary>
        /// Fills missing and repeated numbers in strFldName. Records are grouped by the first 12
        /// characters of strBaseFldName. Records with no positive number, or with a number text
        /// already taken in the group, get new numbers above the group's maximum.
        /// </summary>
        public static void DltbbhSortBF(object obj)
        {
            if (obj == null)
                return;

            Environment.SetEnvironmentVariable("sort_error", "");

            var sp = obj as SortParamerEx;
            if (sp == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "参数错误!");
                return;
            }

            //1、获取当前工程关联的地图数据
            var pMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null);
            if (pMap == null)
            {
                Environment.SetEnvironmentVariable("sort_error", "请先打开工程数据!");
                return;
            }
            var sfcls0 = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(pMap, sp.strLyrName, true);
            if (sfcls0 == null)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层不存在！", sp.strLyrName));
                return;
            }

            var flds0 = sfcls0.Fields;
            // bridadorGetFieldNo returns field positions, and a negative result means the field is
            // missing; the positions are used both for reading and for BatUpdateAtt.
            int iFld = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(flds0, sp.strFldName, false);
            int iBaseFld = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(flds0, sp.strBaseFldName, false);
            if (iFld < 0)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层缺失{1}字段！", sp.strLyrName, sp.strFldName));
                return;
            }
            if (iBaseFld < 0)
            {
                Environment.SetEnvironmentVariable("sort_error", string.Format("{0}图层缺失{1}字段！", sp.strLyrName, sp.strBaseFldName));
                return;
            }

            // dicMaxfh holds the largest valid number per group key, dicFh_BH the number texts
            // already taken, and dic_Oid the records queued for a new number.
            var dicMaxfh = new Dictionary<string, long>();
            var dicFh_BH = new Dictionary<string, List<string>>();
            var dic_Oid = new Dictionary<string, List<long>>();
            //获取相关的值字典dicFh_BH和最大值字典dicMaxfh
            var sqfResult = new MapGIS.GeoDataBase.QueryDef();
            sqfResult.CursorType = MapGIS.GeoDataBase.SetCursorType.GeometryAttribute | MapGIS.GeoDataBase.SetCursorType.MasterTable;
            var result = sfcls0.Select(sqfResult);
            if (result != null && result.Count > 0)
            {
                MapGIS.GeoObjects.Att.Record att = null;
                string strfhVal = "";
                string strBHVal = "";
                long lOid = 0;
                result.MoveFirst();
                while (!result.IsEOF)
                {
                    lOid = result.CurrentID;
                    att = result.Att;
                    strfhVal = att.GetFldToStr(iBaseFld);
                    strBHVal = att.GetFldToStr(iFld);

                    if (string.IsNullOrWhiteSpace(strfhVal))
                    {
                        result.MoveNext();
                        continue;
                    }
                    // Base values shorter than 12 characters are skipped, so those records are
                    // never renumbered.
                    if (strfhVal.Length < 12)
                    {
                        result.MoveNext();
                        continue;
                    }
                    long lngBH = 0;
                    // TryParse leaves 0 on failure, so blank or non-numeric numbers take the same
                    // path as zero or negative ones and are queued.
                    long.TryParse(strBHVal,out lngBH);

                    strfhVal = strfhVal.Substring(0, 12);//取12位
                    if (lngBH <= 0)
                    {
                        if (dic_Oid.ContainsKey(strfhVal))
                        {
                            var lst = dic_Oid[strfhVal];
                            if (lst.Contains(lOid))
                            {
                                result.MoveNext();
                                continue;
                            }
                            lst.Add(lOid);
                            dic_Oid[strfhVal] = lst;
                        }
                        else
                        {
                            var lst = new List<long>();
                            lst.Add(lOid);
                            dic_Oid.Add(strfhVal,lst);
                        }
                        result.MoveNext();
                        continue;
                    }
  
                    // Only positive numbers count toward the group maximum.
                    if (dicMaxfh.ContainsKey(strfhVal))
                    {
                        long hisBHVal = dicMaxfh[strfhVal];
                        if (lngBH > hisBHVal)
                        {
                            dicMaxfh[strfhVal] = lngBH;
                        }
                    }
                    else
                    {
                        dicMaxfh.Add(strfhVal, lngBH);
                    }

                    if (dicFh_BH.ContainsKey(strfhVal))
                    {
                        var lstOld = dicFh_BH[strfhVal];
                        // Repeats are found by text: the first record read with a number keeps it,
                        // and later ones are queued. 2 and 02 are different texts, so both keep
                        // their values.
                        if (lstOld.Contains(strBHVal))
                        {
                            if (dic_Oid.ContainsKey(strfhVal))
                            {
                                var lst = dic_Oid[strfhVal];
                                if (lst.Contains(lOid))
                                {
                                    result.MoveNext();
                                    continue;
                                }
                                lst.Add(lOid);
                                dic_Oid[strfhVal] = lst;
                            }
                            else
                            {
                                var lst = new List<long>();
                                lst.Add(lOid);
                                dic_Oid.Add(strfhVal, lst);
                            }
                        }
                        else
                        {
                            lstOld.Add(strBHVal);
                            dicFh_BH[strfhVal] = lstOld;
                        }
                    }
                    else
                    {
                        var lstNew = new List<string>();
                        lstNew.Add(strBHVal);
                        dicFh_BH.Add(strfhVal,lstNew);
                    }
                    result.MoveNext();
                }
                result.Detach();
                result.Dispose();
            }
            sqfResult.Dispose();

            // With nothing queued, the method returns with sort_error empty, which the caller
            // reports as success.
            if (dic_Oid.Count <= 0)
                return;

            //更新数据
            var rqf = new short[] { (short)iFld };
            var ud = sfcls0.BatUpdateAtt(rqf);
            foreach(string fh in dic_Oid.Keys)
            {
                var lstOid = dic_Oid[fh];
                int iHelt = lstOid.Count;
                // A group with no valid number has no maximum and is skipped, so its records stay
                // unnumbered.
                if (!dicMaxfh.ContainsKey(fh))
                    continue;

                // New numbers continue from the maximum in the order the records were read:
                // numbers 1, 2, 2 and 5 plus two blanks give the second 2 and the two blanks 6, 7
                // and 8.
                long newBH = dicMaxfh[fh]+1;
                for (int i = 0;i< iHelt;i++)
                {
                    var bh_val = new object[] { newBH.ToString() };
                    ud.AddRow(lstOid[i],bh_val);
                    newBH++;
                }
            }
            bool bResult = ud.FlushBuff();
            ud.Dispose();
        }
    }
}
