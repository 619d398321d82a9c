/*
 * Builds land-use change summary reports, and finds the polygons on the left and right of line
 * features. StatNdChangeTbl opens a feature class and a SQLite database and runs
 * StatNdChangeTblEx2. It then runs five named SQL scripts in a fixed order and exports two summary
 * tables to Excel 2007 files through FastReport templates. UpdateXzdwGxgcEx builds a temporary
 * point class with two points per line and passes it to BridadorGetLinLR. That method overlays the
 * points on the polygons and collects, per line id, left and right polygon ids and land codes.
 * UpdateXzdwAtt then writes these into six fields and splits the line's area with xcDotOut.
 * GetDlbmRelation loads a land-code mapping from XML, and DelePolygon deletes tiny polygons.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseStat;
using System.Data.SQLite;
using FastReport;
using FastReport.Export.OoXML;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Survey
{
    /// <summary>
    /// 地类变更统计
    /// </summary>
    public partial class CompNdChge
    {

        /// <summary>
        /// Returns false for a null dataCls, a blank URL, database path or template path, a missing
        /// database file, a failed feature-class open or a connection open that throws. Otherwise
        /// it returns true once every step has run, even if a report export threw, because those
        /// exceptions are caught and only logged. strExcelPath is not checked here and is used as
        /// given.
        /// </summary>
        public static bool StatNdChangeTbl(DataCls dataCls)
        {
            if (dataCls == null)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(dataCls.strNdchangeUrl))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(dataCls.dbPath))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(dataCls.strSourceExcelPath))
            {
                return false;
            }

            if (!File.Exists(dataCls.dbPath))
            {
                return false;
            }

            bool bRet = false;

            var objCls = new MapGIS.GeoDataBase.ObjectCls();
            SQLiteConnection conn = null;
            // The do/while(false) block lets any failed step break out, so the cleanup after it
            // runs on every path; objCls is closed and disposed even when Open failed.
            do
            {
                if (!objCls.Open(dataCls.strNdchangeUrl))
                {
                    break;
                }

                // The connection string is plain concatenation, so dbPath is used exactly as
                // stored.
                var sbConn = "data source=" + dataCls.dbPath;
                conn = new SQLiteConnection(sbConn);
                try
                {
                    conn.Open();
                }
                catch (SystemException ex)
                {
                    DebugTool.yDebugStrTime(ex.Message);
                    break;
                }

                DebugTool.yDebugStrTime("汇总开始");

                // The statistics step fills the tables first. The five scripts, looked up by key
                // through GetSql and run by ExecuteMultiSql on the same open connection, follow in
                // this fixed order before either report table is read.
                StatNdChangeTblEx2(objCls, conn, dataCls.dicDlbm, dataCls.lstMsDlbm);

                ExecuteMultiSql(GetSql("updateColRowHJ"), conn);

                ExecuteMultiSql(GetSql("ndchangeBGBg3"), conn);

                ExecuteMultiSql(GetSql("ndchangeBGBg3Col"), conn);

                ExecuteMultiSql(GetSql("ndchangeBGBg3ColHJ"), conn);

                ExecuteMultiSql(GetSql("ndchangeBGBg3Row"), conn);

                // The property pattern is false both for a null table and for a table with no
                // rows, so in either case no file is written for this report.
                var dt3 = CommApi.GetDataTable(conn, $"select * from BGNCLY_BALANCE_GQ_TBL order by 序号");
                if (dt3 is {Rows.Count: > 0})
                {
                    var frxReport1 = new Report();
                    var frxSet1 = new EnvironmentSettings();
                    // Progress display and the print dialog are turned off so preparing and
                    // exporting runs without user interaction.
                    frxSet1.ReportSettings.ShowProgress = false;
                    frxReport1.PrintSettings.ShowDialog = false;
                    try
                    {
                        frxReport1.Load(dataCls.strSourceExcelPath);
                        // The template parameters are filled with empty division code and name,
                        // today's date formatted yyyy-MM-dd, and the area unit 公顷.
                        frxReport1.SetParameterValue("Xzqdm", "");
                        frxReport1.SetParameterValue("Xzqmc", "");
                        frxReport1.SetParameterValue("WriteTime", DateTime.Now.ToString("yyyy-MM-dd"));
                        frxReport1.SetParameterValue("AreaUnit", "公顷");
                        // The table is renamed to "table" before registration, since the
                        // template's data band binds to the registered source by that name.
                        dt3.TableName = "table";
                        var ds = new DataSet();
                        ds.Tables.Add(dt3);
                        frxReport1.RegisterData(ds);
                        frxReport1.Prepare();
                        var excel2007 = new Excel2007Export();
                        // The export writes to dataCls.strExcelPath. Any exception in loading,
                        // preparing or exporting is logged, and the report is disposed in finally,
                        // so bRet is unaffected.
                        frxReport1.Export(excel2007, dataCls.strExcelPath);
                        excel2007.Dispose();
                    }
                    catch (SystemException ex)
                    {
                        DebugTool.yDebugStrTime(ex.Message);
                    }
                    finally
                    {
                        frxReport1.Dispose();
                    }
                }

                var dt5 = CommApi.GetDataTable(conn, $"select * from BGBg3_GQ_TBL order by 序号");
                if (dt5 is {Rows.Count: > 0})
                {
                    var frxReport1 = new Report();
                    var frxSet1 = new EnvironmentSettings();
                    frxSet1.ReportSettings.ShowProgress = false;
                    frxReport1.PrintSettings.ShowDialog = false;
                    try
                    {
                        // The second report's template and output paths come from the first ones
                        // by replacing the title phrase. If a path lacks that phrase, Replace
                        // leaves it unchanged, so the first template is loaded and the first
                        // output file is written again.
                        string strLoadPath2 = dataCls.strSourceExcelPath;
                        string strExcelPath2 = dataCls.strExcelPath;

                        strLoadPath2 = strLoadPath2.Replace("土地利用现状变更表(二调to三调)", "土地利用现状三大类流量面积汇总表(二调to三调)");
                        strExcelPath2 = strExcelPath2.Replace("土地利用现状变更表(二调to三调)", "土地利用现状三大类流量面积汇总表(二调to三调)");

                        frxReport1.Load(strLoadPath2);
                        frxReport1.SetParameterValue("Xzqdm", "");
                        frxReport1.SetParameterValue("Xzqmc", "");
                        frxReport1.SetParameterValue("WriteTime", DateTime.Now.ToString("yyyy-MM-dd"));
                        frxReport1.SetParameterValue("AreaUnit", "公顷");
                        dt5.TableName = "table";
                        var ds = new DataSet();
                        ds.Tables.Add(dt5);
                        frxReport1.RegisterData(ds);
                        frxReport1.Prepare();
                        var excel2007 = new Excel2007Export();
                        frxReport1.Export(excel2007, strExcelPath2);
                        excel2007.Dispose();
                    }
                    catch (SystemException ex)
                    {
                        DebugTool.yDebugStrTime(ex.Message);
                    }
                    finally
                    {
                        frxReport1.Dispose();
                    }
                }

                DebugTool.yDebugStrTime("汇总结束");

                bRet = true;
            } while (false);

            // conn is null when objCls.Open failed, hence the null-conditional Close.
            objCls.Close();
            objCls.Dispose();
            conn?.Close();

            return bRet;
        }
        /// <summary>
        /// 获取地类对应关系表
        /// </summary>
        /// <param name="strRelationXmlPath"></param>
        /// <param name="dicDlbm"></param>
        /// <param name="lstMsDlbm"></param>
        private static void GetDlbmRelation(string strRelationXmlPath,
            ref Dictionary<string, string> dicDlbm, ref List<string> lstMsDlbm)
        {
            if (!File.Exists(strRelationXmlPath) || dicDlbm == null || lstMsDlbm == null)
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(strRelationXmlPath);
            XmlNodeList rNodeList = xmlDoc.SelectNodes(@"Root/items/item");
            if (rNodeList == null)
                return;
            string strNdDlbm = "";
            string strYdDlbm = "";
            string strDlName = "";
            foreach (XmlNode rChildNode in rNodeList)
            {
                strNdDlbm = rChildNode.Attributes["secDLBM"].Value;
                strYdDlbm = rChildNode.Attributes["thdDLBM"].Value;
                strDlName = rChildNode.Attributes["thdName"].Value;
                if (!dicDlbm.ContainsKey(strNdDlbm))
                {
                    dicDlbm.Add(strNdDlbm, strYdDlbm);
                }
                // The lost-class check runs even when the key was already mapped, so a later
                // duplicate item can still add the code to lstMsDlbm.
                if (strYdDlbm == "0000" && strDlName == "__灭失地类__")
                {
                    if (!lstMsDlbm.Contains(strNdDlbm))
                    {
                        lstMsDlbm.Add(strNdDlbm);
                    }
                }
            }
        }
        /// <summary>
        /// 删除面积小于0.005的图斑
        /// </summary>
        /// <param name="sfclsDltbGxgc"></param>
        private static void DelePolygon(SFeatureCls sfclsDltbGxgc)
        {
            if (sfclsDltbGxgc == null)
                return;

            var pQueryDef = new QueryDef()
            {
                CursorType = (SetCursorType)8193,
                Filter = "mpArea<0.005"
            };
            var pRst = sfclsDltbGxgc.Select(pQueryDef);
            if (pRst == null)
            {
                pQueryDef.Dispose();
                return;
            }
            var lst = new List<long>();
            bool ret;
            // Iteration stops as soon as MoveFirst or MoveNext fails, or the cursor reports BOF or
            // EOF, so an empty selection collects nothing.
            for (ret = pRst.MoveFirst(); ret && !pRst.IsBOF && !pRst.IsEOF; ret = pRst.MoveNext())
            {
                lst.Add(pRst.CurrentID);
            }
            pQueryDef.Dispose();
            pRst.Detach();
            pRst.Dispose();
            for (var i = 0; i < lst.Count; i++)
            {
                sfclsDltbGxgc.Delete(lst[i]);
            }
        }
        /// <summary>
        /// 输入一个小数dIn 取小数点后第point位 则对dIn需做以下处理
        /// ①判断小数dIn 在小数点后第point+1位对应的数值是奇数 还是偶数
        /// ②如果小数dIn 在小数点后第point+1位对应的数值是偶数则 直接2段分段 返回dIn/2
        /// ③如果小数dIn 在小数点后第point+1位对应的数值是奇数则
        /// ③.1若shAddFlag=1 加法  则返回dIn/2+C/2
        /// ③.2若shAddFlag=0 剪法  则返回dIn/2-C/2
        /// 注：其中C为小数dIn 在小数点后第point+1位代表的数值
        /// </summary>
        /// <param name="dIn"></param>
        /// <param name="point"></param>
        /// <param name="shAddFlag"></param>
        /// <returns></returns>
        private static double xcDotOut(double dIn, short point, short shAddFlag)
        {
            double dOut = 0.0;
            long test = 0;
            // ten is 10 to the power point as a long, used to shift the last kept decimal into the
            // units place.
            long.TryParse(Math.Pow(10, point).ToString(), out var ten);
            // a is half of one unit in the last kept decimal, for example 0.005 when point is 2.
            var a = (Math.Pow(0.1, point)) / 2.0;
            // test1 is taken from dIn after the rounding below and rounded to a whole number, so
            // a product such as 314.0000001 still counts as 314.
            dIn = Math.Round(dIn, point);
            var test1 = Math.Round(dIn * ten);
            test = (long)test1;
            // The parity tested is that of the last kept decimal digit after rounding. A negative
            // odd value gives a remainder of −1, so it takes the plain half branch.
            test = test % 2;
            if (test == 1)
            {
                if (shAddFlag == 0)
                    dOut = dIn / 2.0 - a;
                else
                    dOut = dIn / 2.0 + a;
            }
            else
            {
                dOut = dIn / 2.0;
            }

            return dOut;
        }

        /// <summary>
        /// Returns false only when either class is null; every other path, including early breaks,
        /// returns true. Each line yields two points in a temporary class named ClsName + "_Pnt",
        /// built in the line class's database with the same dataset and spatial reference. The
        /// points carry the line id and its two deduct-polygon codes, numbers and rate. The
        /// left/right lookup and the attribute update follow, then the temporary class is removed.
        /// </summary>
        public static bool UpdateXzdwGxgcEx(SFeatureCls sfclsDltbGxgc, SFeatureCls sfclsXzdwGxgc)
        {
            if (sfclsDltbGxgc == null || sfclsXzdwGxgc == null)
            {
                return false;
            }
            SFeatureCls sfclsPnt = null;
            var lScls = 0;
            var pOutFlds = new Fields();
            var pQuery = new QueryDef()
            {
                CursorType = SetCursorType.cfNormal | SetCursorType.cfCheckEditable
            };
            var pRstPnt = sfclsXzdwGxgc.Select(pQuery);
            do
            {
                // With a null or empty selection nothing is created, so no temporary class needs
                // removal.
                if (pRstPnt == null || !(pRstPnt.Count > 0))
                {
                    break;
                }
                sfclsPnt = new SFeatureCls(sfclsXzdwGxgc.GDataBase);
                BaseFldOper.bridadorAppendFld(ref pOutFlds, "LinOID", FieldType.Long, 1, 10);
                BaseFldOper.bridadorAppendFld(ref pOutFlds, "扣除图斑座落代码1", FieldType.String, 1, 20);
                BaseFldOper.bridadorAppendFld(ref pOutFlds, "扣除图斑编号1", FieldType.String, 1, 20);
                BaseFldOper.bridadorAppendFld(ref pOutFlds, "扣除图斑座落代码2", FieldType.String, 1, 20);
                BaseFldOper.bridadorAppendFld(ref pOutFlds, "扣除图斑编号2", FieldType.String, 1, 20);
                BaseFldOper.bridadorAppendFld(ref pOutFlds, "扣除比例", FieldType.Float, 1, 15);
                lScls = sfclsPnt.Create(sfclsXzdwGxgc.ClsName + "_Pnt", GeomType.enmDot,
                    sfclsXzdwGxgc.DsID, sfclsXzdwGxgc.SrID, pOutFlds);
                // A create id of zero or less leaves lScls at 0, so cleanup closes sfclsPnt but
                // skips Remove.
                if (lScls <= 0)
                {
                    break;
                }

                int nLinOID = BaseFldOper.bridadorGetFieldNo(sfclsPnt.Fields, "LinOID", false);
                int nTbzldmNo1 = BaseFldOper.bridadorGetFieldNo(sfclsPnt.Fields, "扣除图斑座落代码1", false);
                int nTbbhNo1 = BaseFldOper.bridadorGetFieldNo(sfclsPnt.Fields, "扣除图斑编号1", false);
                int nTbzldmNo2 = BaseFldOper.bridadorGetFieldNo(sfclsPnt.Fields, "扣除图斑座落代码2", false);
                int nTbbhNo2 = BaseFldOper.bridadorGetFieldNo(sfclsPnt.Fields, "扣除图斑编号2", false);
                int nOutRateNo = BaseFldOper.bridadorGetFieldNo(sfclsPnt.Fields, "扣除比例", false);
                // All six output field numbers must resolve; a missing one ends processing before
                // any point is written.
                if (nLinOID < 0 || nTbzldmNo1 < 0 || nTbbhNo1 < 0 || nTbzldmNo2 < 0 || nTbbhNo2 < 0 ||
                    nOutRateNo < 0)
                {
                    break;
                }

                int nTbzldmNoTbtb = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc.Fields, "扣除图斑座落代码1", false);
                int nTbbhNoTbtb = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc.Fields, "扣除图斑编号1", false);
                int nTbzldmNoTbpc = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc.Fields, "扣除图斑座落代码2", false);
                int nTbbhNoTbpc = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc.Fields, "扣除图斑编号2", false);
                int nOutRateNoTbtb = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc.Fields, "扣除比例", false);

                // The line class must carry all five source fields, since they are copied onto
                // every point.
                if (nTbzldmNoTbtb < 0 || nTbbhNoTbtb < 0 || nTbzldmNoTbpc < 0 || nTbbhNoTbpc < 0 ||
                    nOutRateNoTbtb < 0)
                {
                    break;
                }
                long lID = 0;
                Record pAtt = null;
                IGeometry pGeoXwGx;
                var dot1 = new Dot();
                var dot2 = new Dot();
                // Two records are reused for every line; all six fields are overwritten on each
                // iteration, so no value carries over from the previous line.
                var pAttPnt = new Record
                {
                    Fields = sfclsPnt.Fields
                };
                var pAttPnt2 = new Record
                {
                    Fields = sfclsPnt.Fields
                };
                // BeginBatch and EndBatch bracket every Append into the temporary class.
                sfclsPnt.BeginBatch(BatchType.enmOutputBat);
                for (bool ret = pRstPnt.MoveFirst(); ret && !pRstPnt.IsBOF && !pRstPnt.IsEOF; ret = pRstPnt.MoveNext())
                {
                    lID = pRstPnt.CurrentID;
                    pAtt = pRstPnt.Att;
                    pGeoXwGx = pRstPnt.Geometry;
                    if (pGeoXwGx == null)
                    {
                        continue;
                    }
                    // Features whose geometry is not a GeoVarLine are skipped and get no points.
                    var varLIn = pGeoXwGx as GeoVarLine;
                    if (varLIn is null)
                    {
                        continue;
                    }
                    var pDots = varLIn.Get2Dots();
                    // CalculLinLRSkewingDot takes the line's two dots with 0.01 and 0 and fills
                    // dot1 and dot2. A result of zero or less skips the line, which then gets no
                    // left or right values.
                    if (BaseGeometryOper.CalculLinLRSkewingDot(pDots, ref dot1, ref dot2, 0.01, 0) <= 0)
                    {
                        continue;
                    }

                    var dot3D = new Dot3D();
                    dot3D.X = dot1.X;
                    dot3D.Y = dot1.Y;
                    dot3D.Z = 0;
                    var pPnt = new GeoPoints();
                    pPnt.Append(dot3D);
                    // LinOID stores the line id as text. BridadorGetLinLR parses it back to a long
                    // as the dictionary key, and UpdateXzdwAtt matches that key against each
                    // line's CurrentID.
                    pAttPnt.SetFldFromStr(nLinOID, lID.ToString());
                    pAttPnt.SetFldFromStr(nTbzldmNo1, pAtt.GetFldToStr(nTbzldmNoTbtb));
                    pAttPnt.SetFldFromStr(nTbbhNo1, pAtt.GetFldToStr(nTbbhNoTbtb));
                    pAttPnt.SetFldFromStr(nTbzldmNo2, pAtt.GetFldToStr(nTbzldmNoTbpc));
                    pAttPnt.SetFldFromStr(nTbbhNo2, pAtt.GetFldToStr(nTbbhNoTbpc));
                    pAttPnt.SetFldFromStr(nOutRateNo, pAtt.GetFldToStr(nOutRateNoTbtb));
                    sfclsPnt.Append(pPnt, pAttPnt, null);

                    var dot3D2 = new Dot3D();
                    dot3D2.X = dot2.X;
                    dot3D2.Y = dot2.Y;
                    dot3D2.Z = 0;
                    var pPnt2 = new GeoPoints();
                    pPnt2.Append(dot3D2);
                    pAttPnt2.SetFldFromStr(nLinOID, lID.ToString());
                    pAttPnt2.SetFldFromStr(nTbzldmNo1, pAtt.GetFldToStr(nTbzldmNoTbtb));
                    pAttPnt2.SetFldFromStr(nTbbhNo1, pAtt.GetFldToStr(nTbbhNoTbtb));
                    pAttPnt2.SetFldFromStr(nTbzldmNo2, pAtt.GetFldToStr(nTbzldmNoTbpc));
                    pAttPnt2.SetFldFromStr(nTbbhNo2, pAtt.GetFldToStr(nTbbhNoTbpc));
                    pAttPnt2.SetFldFromStr(nOutRateNo, pAtt.GetFldToStr(nOutRateNoTbtb));
                    sfclsPnt.Append(pPnt2, pAttPnt2, null);

                    dot3D.Dispose();
                    pPnt.Dispose();
                    dot3D2.Dispose();
                    pPnt2.Dispose();
                }

                sfclsPnt.EndBatch();
                dot1.Dispose();
                dot2.Dispose();
                pAttPnt.Dispose();
                pAttPnt2.Dispose();

                Dictionary<long, EDXwLRRegAtt> dicXwLRegAtt = null, dicXwRRegAtt = null;
                //根据线文件提取 左右属性
                BridadorGetLinLR(sfclsPnt, sfclsDltbGxgc, out dicXwLRegAtt, out dicXwRRegAtt);

                //将属性更新至线文件 
                UpdateXzdwAtt(sfclsXzdwGxgc, dicXwLRegAtt, dicXwRRegAtt);

                var obj = sfclsXzdwGxgc.Count;
            } while (false);

            pOutFlds.Dispose();
            pQuery.Dispose();
            // The record set may be null when Select failed, hence the null-conditional calls.
            pRstPnt?.Detach();
            pRstPnt?.Dispose();
            if (sfclsPnt != null)
            {
                sfclsPnt.Close();
                sfclsPnt.Dispose();
                if (lScls > 0)
                {
                    // The temporary point class is removed from the database after use, so nothing
                    // from this step stays in the line's dataset.
                    SFeatureCls.Remove(sfclsXzdwGxgc.GDataBase, lScls);
                }
            }
            return true;
        }

        /// <summary>
        /// Both dictionaries are always created before any check, so callers get non-null, possibly
        /// empty, maps. An intersect overlay of the points with the polygons, tolerance 0.0001,
        /// writes a point class that joins each point's fields with the polygon it falls in. Left
        /// and right are decided from that polygon's 座落单位代码 and 图斑编号 compared with the deduct
        /// codes, not from which of the two dots a point came from.
        /// </summary>
        private static void BridadorGetLinLR(SFeatureCls sfclsXzdwPnt, SFeatureCls sfclsDltbGxgc,
            out Dictionary<long, EDXwLRRegAtt> dicXwLRegAtt, out Dictionary<long, EDXwLRRegAtt> dicXwRRegAtt)
        {
            dicXwLRegAtt = new Dictionary<long, EDXwLRRegAtt>();
            dicXwRRegAtt = new Dictionary<long, EDXwLRRegAtt>();
            if (sfclsXzdwPnt == null || sfclsDltbGxgc == null)
            {
                return;
            }
            var pQueryDef = new QueryDef()
            {
                CursorType = (SetCursorType)593
            };
            RecordSet pRs = null;
            var pValue = new EDXwLRRegAtt();
            var pValue2 = new EDXwLRRegAtt();
            var sp = new SpatialAnalysis() { Tolerance = 0.0001, ShowBar = false };
            var objOverlayType = new SPOverlayOption()
            {
                OverlayType = OverlayType.enmIntersect
            };
            var pDltbGxgcInterSect = new SFeatureCls(sfclsDltbGxgc.GDataBase);
            // The overlay output is created in the polygon class's database with the point fields,
            // and it is removed during cleanup when its id is positive.
            var lCls = pDltbGxgcInterSect.Create(sfclsXzdwPnt.ClsName + "Inter",
                GeomType.enmDot, sfclsDltbGxgc.DsID, sfclsDltbGxgc.SrID, sfclsXzdwPnt.Fields);
            if (lCls > 0)
            {
                //图斑线与点 面叠加分析得到x线段与图斑线交处 指向点
                if (sp.SP_OverLay(sfclsXzdwPnt, sfclsDltbGxgc, pDltbGxgcInterSect, objOverlayType))
                {
                    int nFieldNoTbzldm = BaseFldOper.bridadorGetFieldNo(pDltbGxgcInterSect.Fields, "扣除图斑座落代码1", false);
                    int nFieldNoTbbh = BaseFldOper.bridadorGetFieldNo(pDltbGxgcInterSect.Fields, "扣除图斑编号1", false);
                    int nFieldNoTbzldm2 = BaseFldOper.bridadorGetFieldNo(pDltbGxgcInterSect.Fields, "扣除图斑座落代码2", false);
                    int nFieldNoTbbh2 = BaseFldOper.bridadorGetFieldNo(pDltbGxgcInterSect.Fields, "扣除图斑编号2", false);
                    int nFieldOutRateNo = BaseFldOper.bridadorGetFieldNo(pDltbGxgcInterSect.Fields, "扣除比例", false);
                    int nFieldNoTbzldm3 = BaseFldOper.bridadorGetFieldNo(pDltbGxgcInterSect.Fields, "座落单位代码", false);
                    int nFieldNoTbbh3 = BaseFldOper.bridadorGetFieldNo(pDltbGxgcInterSect.Fields, "图斑编号", false);
                    int nXzdwGxgcFid = BaseFldOper.bridadorGetFieldNo(pDltbGxgcInterSect.Fields, "GIS_FID_Class2", false);
                    int nPntLLinOID = BaseFldOper.bridadorGetFieldNo(pDltbGxgcInterSect.Fields, "LinOID", false);

                    int nDltbbmFieldNo = BaseFldOper.bridadorGetFieldNo(pDltbGxgcInterSect.Fields, "地类编码0", false);
                    // All ten fields must be found in the overlay output, otherwise both
                    // dictionaries stay empty.
                    if (nFieldNoTbzldm >= 0 && nFieldNoTbbh >= 0 && nFieldNoTbzldm2 >= 0 && nFieldNoTbbh2 >= 0 &&
                        nFieldOutRateNo >= 0 && nFieldNoTbzldm3 >= 0 && nFieldNoTbbh3 >= 0 && nXzdwGxgcFid >= 0 &&
                        nPntLLinOID >= 0 && nDltbbmFieldNo >= 0)
                    {
                        pRs = pDltbGxgcInterSect.Select(pQueryDef);
                        if (pRs != null && pRs.Count > 0)
                        {
                            Record pAtt = null;
                            string strAttVal = "";
                            string strTbzldm = "";
                            string strTbbh = "";
                            string strTbzldm2 = "";
                            string strTbbh2 = "";
                            string strTbzldm3 = "";
                            string strTbbh3 = "";
                            string strFid = "";
                            string strLinOID = "";
                            string strdltbbm = "";
                            long lFid = 0;
                            long lLinOID = 0;
                            long lID = 0;
                            var vOutRat = 0.0;

                            for (bool ret = pRs.MoveFirst(); ret && !pRs.IsBOF && !pRs.IsEOF; ret = pRs.MoveNext())
                            {
                                lID = pRs.CurrentID;
                                pAtt = pRs.Att;
                                strTbzldm = pAtt.GetFldToStr(nFieldNoTbzldm);
                                strTbbh = pAtt.GetFldToStr(nFieldNoTbbh);
                                strTbzldm2 = pAtt.GetFldToStr(nFieldNoTbzldm2);
                                strTbbh2 = pAtt.GetFldToStr(nFieldNoTbbh2);
                                strAttVal = pAtt.GetFldToStr(nFieldOutRateNo);
                                strTbzldm3 = pAtt.GetFldToStr(nFieldNoTbzldm3);
                                strTbbh3 = pAtt.GetFldToStr(nFieldNoTbbh3);
                                //等于图斑线的FID
                                strFid = pAtt.GetFldToStr(nXzdwGxgcFid);
                                strLinOID = pAtt.GetFldToStr(nPntLLinOID);
                                //地类编码
                                strdltbbm = pAtt.GetFldToStr(nDltbbmFieldNo);
                                // Failed parses leave zeros: a rate of 0 matches neither branch,
                                // and a line id of 0 becomes the key.
                                double.TryParse(strAttVal, out vOutRat);
                                long.TryParse(strFid, out lFid);
                                long.TryParse(strLinOID, out lLinOID);

                                // Rate 1 means one polygon takes the whole line. A point inside
                                // either deduct polygon records that polygon under the left map
                                // only. The first matching point per line wins, and points in any
                                // other polygon are ignored.
                                if (Math.Abs(vOutRat - 1) < 0.000001)
                                {
                                    if ((strTbzldm == strTbzldm3) && (strTbbh == strTbbh3))
                                    {
                                        //图斑指向面在图斑线左侧
                                        if (!dicXwLRegAtt.ContainsKey(lLinOID))
                                        {
                                            pValue.lOid = lFid;
                                            pValue.strDlbm = strdltbbm;
                                            dicXwLRegAtt.Add(lLinOID, pValue);
                                        }
                                    }
                                    else if ((strTbzldm2 == strTbzldm3) && (strTbbh2 == strTbbh3))
                                    {
                                        //图斑指向面在图斑线右侧
                                        if (!dicXwLRegAtt.ContainsKey(lLinOID))
                                        {
                                            pValue.lOid = lFid;
                                            pValue.strDlbm = strdltbbm;
                                            dicXwLRegAtt.Add(lLinOID, pValue);
                                        }
                                    }
                                }
                                else if (Math.Abs(vOutRat - 0.5) < 0.000001)
                                {

                                    if ((strTbzldm == strTbzldm3) && (strTbbh == strTbbh3))
                                    {
                                        //图斑指向面在图斑线左侧
                                        if (!dicXwLRegAtt.ContainsKey(lLinOID))
                                        {
                                            pValue.lOid = lFid;
                                            pValue.strDlbm = strdltbbm;
                                            dicXwLRegAtt.Add(lLinOID, pValue);
                                        }
                                    }
                                    else if ((strTbzldm2 == strTbzldm3) && (strTbbh2 == strTbbh3))
                                    {
                                        //图斑指向面在图斑线右侧
                                        if (!dicXwRRegAtt.ContainsKey(lLinOID))
                                        {
                                            pValue2.lOid = lFid;
                                            pValue2.strDlbm = strdltbbm;
                                            dicXwRRegAtt.Add(lLinOID, pValue2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Cleanup disposes query, overlay options and analysis objects on every path,
            // including when the overlay failed.
            pQueryDef.Dispose();
            if (pRs != null)
            {
                pRs.Detach();
                pRs.Dispose();
            }
            objOverlayType.Dispose();
            sp.Dispose();
            if (pDltbGxgcInterSect != null)
            {
                pDltbGxgcInterSect.Close();
                pDltbGxgcInterSect.Dispose();
                if (lCls > 0)
                {
                    SFeatureCls.Remove(sfclsDltbGxgc.GDataBase, lCls);
                }
            }
        }

        /// <summary>
        /// Appends LOID, LDLBM, LAREA, ROID, RDLBM and RAREA, and needs an existing 线状地物面积 field;
        /// if any of the seven cannot be found, nothing is written. Every line row is rewritten
        /// through one batch update, matched to the dictionaries by its record id.
        /// </summary>
        private static void UpdateXzdwAtt(SFeatureCls sfclsXzdwGxgc, Dictionary<long, EDXwLRRegAtt> dicXwLRegAtt, Dictionary<long, EDXwLRRegAtt> dicXwRRegAtt)
        {
            if (sfclsXzdwGxgc == null || dicXwLRegAtt == null || dicXwRRegAtt == null)
            {
                return;
            }
            BaseFldOper.bridadorAppendFld(sfclsXzdwGxgc, "LOID", FieldType.Long, 1, 10);
            BaseFldOper.bridadorAppendFld(sfclsXzdwGxgc, "LDLBM", FieldType.String, 1, 255);
            BaseFldOper.bridadorAppendFld(sfclsXzdwGxgc, "LAREA", FieldType.Float, 1, 15);
            BaseFldOper.bridadorAppendFld(sfclsXzdwGxgc, "ROID", FieldType.Long, 1, 10);
            BaseFldOper.bridadorAppendFld(sfclsXzdwGxgc, "RDLBM", FieldType.String, 1, 255);
            BaseFldOper.bridadorAppendFld(sfclsXzdwGxgc, "RAREA", FieldType.Float, 1, 15);
            var nLOID = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "LOID", false);
            var nLDLBM = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "LDLBM", false);
            var nLAREA = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "LAREA", false);
            var nROID = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "ROID", false);
            var nRDLBM = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "RDLBM", false);
            var nRAREA = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "RAREA", false);
            var n线状地物面积 = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "线状地物面积", false);

            if (nLOID < 0 || nLDLBM < 0 || nLAREA < 0 || nROID < 0 || nRDLBM < 0 ||
                nRAREA < 0 || n线状地物面积 < 0)
            {
                return;
            }
            var pQuery = new QueryDef()
            {
                CursorType = SetCursorType.cfNormal | SetCursorType.cfCheckEditable
            };
            var pRst = sfclsXzdwGxgc.Select(pQuery);
            if (pRst == null)
            {
                pQuery.Dispose();
                return;
            }

            // The six field numbers here and the six values in pBatVal share one order, left id,
            // left code, left area, then the right three; the two must stay aligned.
            var pInB = new short[6];
            pInB[0] = (short)nLOID;
            pInB[1] = (short)nLDLBM;
            pInB[2] = (short)nLAREA;
            pInB[3] = (short)nROID;
            pInB[4] = (short)nRDLBM;
            pInB[5] = (short)nRAREA;
            string strAttVal = "";
            double adjustsl = 0.0;
            long lID = 0;
            bool bLFind = false;
            bool bRFind = false;
            Record pAtt = null;
            var pBat = sfclsXzdwGxgc.BatUpdateAtt(pInB);
            pRst.MoveFirst();
            // MoveFirst's result is not checked; the loop condition stops at once on an empty set.
            while ((!pRst.IsEOF) && !pRst.IsBOF)
            {

                lID = pRst.CurrentID;
                pAtt = pRst.Att;
                strAttVal = pAtt.GetFldToStr(n线状地物面积);
                double.TryParse(strAttVal, out adjustsl);

                // A fresh value array per row holds defaults of 0 and empty string, so a side with
                // no match overwrites any earlier value with these defaults.
                var pBatVal = new object[6];
                pBatVal[0] = 0;
                pBatVal[1] = "";
                pBatVal[2] = 0;
                pBatVal[3] = 0;
                pBatVal[4] = "";
                pBatVal[5] = 0;
                bLFind = false;
                bRFind = false;
                if (dicXwLRegAtt.ContainsKey(lID))
                {
                    bLFind = true;
                    pBatVal[0] = dicXwLRegAtt[lID].lOid;
                    pBatVal[1] = dicXwLRegAtt[lID].strDlbm;
                }
                if (dicXwRRegAtt.ContainsKey(lID))
                {
                    bRFind = true;
                    pBatVal[3] = dicXwRRegAtt[lID].lOid;
                    pBatVal[4] = dicXwRRegAtt[lID].strDlbm;
                }
                // When both sides match, the area is split with xcDotOut so the halves sum to the
                // total. For example, 3.15 gives LAREA 1.57 and RAREA 1.58. With one side only,
                // that side gets the full area. With none, all six fields keep their defaults.
                if (bLFind && bRFind)
                {
                    pBatVal[2] = xcDotOut(adjustsl, 2, 0);
                    pBatVal[5] = xcDotOut(adjustsl, 2, 1);

                }
                else if (bLFind && !bRFind)
                {
                    pBatVal[2] = adjustsl;
                }
                else if (!bLFind && bRFind)
                {
                    pBatVal[5] = adjustsl;
                }
                else
                {
                    //数据异常 线状地物左右无图斑
                }
                pBat.AddRow(lID, pBatVal);

                pRst.MoveNext();
            }
            // Buffered rows are written to the class only when FlushBuff runs, after the loop.
            var bRef = pBat.FlushBuff();
            pQuery.Dispose();
            pRst.Detach();
            pRst.Dispose();
            pBat.Dispose();

            var obj = sfclsXzdwGxgc.Count;

        }
    }
}
