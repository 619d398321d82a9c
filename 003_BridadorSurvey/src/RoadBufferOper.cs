/*
 * Grows polygon road patches by a configured distance for each land-class code, then writes the
 * merged result into a target feature class. Buffer runs the steps in a fixed order. It first
 * makes sure the target has an OLD_OID text field, then opens an in-memory temporary class and
 * loads RoadBufferCfg. BuffRoadWidth then copies every polygon, buffering those whose code is
 * configured. A snapshot is copied off, the temporary class gets a topology rebuild keyed on
 * OLD_OID, and LyrBetweenAtt gives each resulting piece the attributes of one chosen source.
 * Finally SfclsUnion dissolves pieces that share OLD_OID into the target. The width and priority
 * dictionaries are instance state: BuffRoadWidth fills them and LyrBetweenAtt reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.GisOper;
using Bridador.BaseSurvey;




namespace Bridador.Survey
{
    /// <summary>
    /// 说明：该功能创建提供了道路图斑缓冲的修正功能。
    /// 输入：
    ///   对应的道路图斑
    ///   对应的地类编码二调
    /// 
    /// 输出：
    ///  道路图斑缓冲后的面状对象，存储在地类图斑要素类中
    ///  
    /// </summary>
    public class RoadBufferOper
    {
        /// <summary>
        /// 道路缓冲方法
        /// </summary>
        /// <param name="sfclsSrc"></param>
        /// <param name="sfclsSave"></param>
        /// <returns></returns>
        public bool Buffer(SFeatureCls sfclsSrc, SFeatureCls sfclsSave)
        {

            // 1，唯一性处理
            // 2，缓冲输出
            // 3.拓扑重建
            // 4,缓冲后做区条件合并
            // 5,属性赋值

            DebugTool.yDebugStr("开始面状道路缓冲");

            //创建要素类结果属性中保存内存OID的关联字段
            //缓冲前记录原来的OID，属性OID是同步ShapeOID的
            MapGIS.GeoObjects.Att.Fields fldsSave = sfclsSave.Fields;
            // The field is added only when it is missing, so rerunning on the same target does not
            // append a second OLD_OID column.
            if (fldsSave.IndexOf("OLD_OID") < 0)
            {
                Field fldOLDOID = new Field();
                fldOLDOID.FieldName = "OLD_OID";
                fldOLDOID.FieldType = MapGIS.GeoObjects.Att.FieldType.AttChar;
                fldOLDOID.MskLength = 255;
                fldsSave.AppendField(fldOLDOID);
                // The edited field list is written back through the Fields setter of the target
                // class.
                sfclsSave.Fields = fldsSave;
            }

            DataBase m_tmpAPRDb = null;
            //获取临时要素类
            DebugTool.yDebugStr("创建临时简单要素类");
            // Opened from sfclsSave only after OLD_OID is ensured, and later code looks that field
            // up on this class. m_tmpAPRDb comes back by reference and must be handed to
            // bridadorFreeTempCls at the end.
            SFeatureCls sfclsSaveTemp = Bridador.BaseGisOper.BaseClsOper.bridadorOpenTempClsFromCls(sfclsSave, ref m_tmpAPRDb) as SFeatureCls;

            //读取缓冲的宽度
            DebugTool.yDebugStr("加载配置");
            // The config is reloaded on every Buffer call, so edits to the XML apply on the next
            // run. It must be loaded before BuffRoadWidth, which reads m_roadBufferCfg.
            m_roadBufferCfg = RoadBufferCfg.LoadConfig();

            //创建缓冲
            BuffRoadWidth(sfclsSrc, sfclsSaveTemp);

            //反向查询原始图斑,并记录被缓冲的ID值
            int fldINdex = sfclsSaveTemp.Fields.IndexOf("OLD_OID");

            //拓扑重建后临时要素类，用于存储临时属性
            DataBase m_tmpAPRDb2 = null;
            SFeatureCls sfclsSaveTemp2 = Bridador.BaseGisOper.BaseClsOper.bridadorOpenTempClsFromCls(sfclsSaveTemp, ref m_tmpAPRDb2) as SFeatureCls;

            DebugTool.yDebugStr("拓扑重建前数据拷贝");
            // sfclsSaveTemp2 serves as the snapshot that LyrBetweenAtt later reads by ID and 地类编码.
            // The copy therefore has to happen before SP_TopoRebuild reshapes sfclsSaveTemp.
            Bridador.BaseGisOper.BaseClsOper.bridadorClsCopy(sfclsSaveTemp2, sfclsSaveTemp, null, true, true);
            //拓扑重建
            CPlusOper.SP_TopoRebuild(sfclsSaveTemp.Handle, 0.0001, (short)fldINdex, false);

            //反向查询原始图斑,将扩大后的相关属性替换为原始图勃图斑属性，这里记录原始图斑的OID值
            LyrBetweenAtt(sfclsSaveTemp2, sfclsSaveTemp);
            
            //做区条件合并
            DebugTool.yDebugStr("区条件合并");
            // The dissolve writes straight into sfclsSave, and its success becomes the return
            // value of Buffer.
            bool bUnion = SfclsUnion(sfclsSaveTemp, sfclsSave);

            DebugTool.yDebugStr(string.Format("区条件合并完成,结果图元个数:{0}", sfclsSave.Count));

            //释放内存临时要素类
            Bridador.BaseGisOper.BaseClsOper.bridadorFreeTempCls(sfclsSaveTemp, m_tmpAPRDb);
            // Each temporary class is freed together with the database it was opened with, whether
            // or not the dissolve succeeded.
            Bridador.BaseGisOper.BaseClsOper.bridadorFreeTempCls(sfclsSaveTemp2, m_tmpAPRDb2);
            
            DebugTool.yDebugStr("结束面状道路缓冲");
            return bUnion;
        }



        /// <summary>
        /// 缓冲
        /// </summary>
        /// <returns>true 保存成功，false：保存失败</returns>
        public bool BuffRoadWidth(SFeatureCls sfclsSrc, SFeatureCls sfclsSave)
        {
            // Field number of 地类编码 in the source; each polygon's code is read through this index.
            int iIndex_DLBM = BaseFldOper.bridadorGetFieldNo(sfclsSrc, "地类编码", false);

            // Both dictionaries are rebuilt from m_roadBufferCfg on every call. LyrBetweenAtt uses
            // m_dic_DLBM_Index, so this method must run before it.
            m_dic_DLBM_Width = new Dictionary<string, double>();
            //这里建立地类编码和属性的索引
            m_dic_DLBM_Index = new Dictionary<string, int>();
 
            int iCounter = 0;

            // For a repeated code, the first item's width is kept. Priorities are numbered 0, 1, 2
            // in config order. With the defaults, 1003 gets width 1.0 and index 0, and 1006 gets
            // width 0.6 and index 1.
            for (int i = 0; i < m_roadBufferCfg.arrItem.Length; i++)
            {
                string strDLBM   = m_roadBufferCfg.arrItem[i].DLBM;
                double dBuffWidth = m_roadBufferCfg.arrItem[i].bufferWidth;
                if (!m_dic_DLBM_Width.ContainsKey(strDLBM))
                {
                    m_dic_DLBM_Index.Add(strDLBM, iCounter++);
                    m_dic_DLBM_Width.Add(strDLBM, dBuffWidth);
                }
            }
            QueryDef qf = new QueryDef();
            qf.CursorType = (SetCursorType)593;
            RecordSet recordSet = sfclsSrc.Select(qf);

            MapGIS.GeoObjects.Geometry.IGeometry geom = null;
            MapGIS.GeoObjects.Att.Record record = null;
            MapGIS.GeoObjects.Info.GeomInfo geomInfo = null;
            MapGIS.GeoObjects.Geometry.GeoPolygon geoPolygon = null;

            // Any batch already open on the target is ended before a new fast-insert batch starts.
            sfclsSave.EndBatch();
        
            sfclsSave.BeginBatch(BatchType.FastInsert);
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                geom = recordSet.Geometry;
                // Geometry that is not a single polygon is skipped and never reaches the output.
                if (!(geom is MapGIS.GeoObjects.Geometry.GeoPolygon))
                {
                    recordSet.MoveNext();
                    continue;
                }

                geomInfo = recordSet.Info;
                record = recordSet.Att;


                string strDLBM = record.GetFldToStr(iIndex_DLBM);
                double bufferWidth = 0.0;
                // A code absent from the config is copied unchanged, so unconfigured polygons
                // still appear in the output.
                if(!m_dic_DLBM_Width.TryGetValue(strDLBM,out bufferWidth))
                {
                    sfclsSave.Append(geom, record, geomInfo);
                }
                else
                {
                
                
                    geoPolygon = geom as GeoPolygon;

                    // Both distances are the configured width. For example, a 1006 patch grows by
                    // 0.6 on every side, with round caps.
                    IGeometry resultGeometry = geoPolygon.Buffer(bufferWidth, bufferWidth, CapsType.CapsRoud);
                    if (resultGeometry is MapGIS.GeoObjects.Geometry.GeoPolygon)
                    {
                        sfclsSave.Append(resultGeometry, record, geomInfo);
                    }
                    else if (resultGeometry is MapGIS.GeoObjects.Geometry.GeoPolygons)
                    {
                        // A buffer that comes back as several polygons becomes separate features,
                        // each carrying the same source attributes and info. Any other result type
                        // appends nothing for that polygon.
                        GeoPolygons geoPolygons = resultGeometry as GeoPolygons;
                        for (int i = 0; i < geoPolygons.Count; i++)
                        {
                            GeoPolygon polygonSub = geoPolygons[i];
                            sfclsSave.Append(polygonSub, record, geomInfo);
                        }
                    }
                }
                recordSet.MoveNext();
            }

            // Ending the batch closes the fast inserts; the method returns true no matter how many
            // features were written.
            sfclsSave.EndBatch();

            return true;
        }


        /// <summary>
        /// 将原始图斑的属性赋给修改后的图斑
        /// 
        /// from:关系图层1
        /// to:受影响图层
        /// 
        /// </summary>
        /// <param name="sfclsFrom"></param>
        /// <param name="sfclsTo"></param>
        /// <returns></returns>
        public Boolean LyrBetweenAtt(SFeatureCls sfclsFrom, SFeatureCls sfclsTo)
        {
            //首先建立from的OID与属性，构击一个字典对象
            //然后遍历to的图斑，并从字典中取出from的图斑属性替代
            //绑定属性

            QueryDef qf = new QueryDef();
            // The same query definition is reused to select from both classes below.
            qf.CursorType = SetCursorType.Dynamic | SetCursorType.PositionOnly;
            RecordSet recordSet = sfclsFrom.Select(qf);
            // Maps each ID in the snapshot class to its 地类编码 value, which drives the priority
            // choice per piece.
            Dictionary<Int64, String> dic = new Dictionary<Int64, string>();

            Record recod = null;

            recordSet.MoveFirst();
            for (; !recordSet.IsEOF; recordSet.MoveNext())
            {
                recod = recordSet.Att;
                string tbbh = recod.GetFldToStr("地类编码");
                dic.Add(recordSet.CurrentID, tbbh);
            }

            Dictionary<Int64, Int64> dicNewOld = new Dictionary<Int64, long>();
            RecordSet recordSetTo = sfclsTo.Select(qf);
            Record record = null;
            recordSetTo.MoveFirst();
            for (; !recordSetTo.IsEOF; recordSetTo.MoveNext())
            {
                record = recordSetTo.Att;
                string strOldIds = record.GetFldToStr("OLD_OID");
                // OLD_OID is read as a comma-separated list of snapshot IDs. For example, "5,9"
                // gives two candidates.
                string[] arrIds = strOldIds.Split(',');
                String strDLBM = "";
                Int64 i64ID = 0;
                Int64 i64OldID = 0;

                //被合并面中优先级最高的对象OID
                int DLBM_Index_min = 1000;
                
                for (int i = 0; i < arrIds.Length; i++)
                {
                    // A part that fails to parse leaves i64ID at 0. An ID missing from dic sets
                    // strDLBM to null.
                    Int64.TryParse(arrIds[i], out i64ID);
                    dic.TryGetValue(i64ID, out strDLBM);

                    int DLBM_Index = 1000;
                    // Null codes and codes not in the config keep priority 1000, which ranks below
                    // every configured code.
                    if (strDLBM != null && !m_dic_DLBM_Index.TryGetValue(strDLBM, out DLBM_Index))
                        DLBM_Index = 1000;
                    // The first candidate is taken as is. Later candidates replace it only with a
                    // strictly lower index, so ties keep the earlier ID. With the defaults,
                    // candidates 5 (1006, index 1) and 9 (1003, index 0) resolve to 9.
                    if (i64OldID == 0)
                    {
                        i64OldID = i64ID;
                        DLBM_Index_min = DLBM_Index;
                    }
                    else
                    {
                        if (DLBM_Index < DLBM_Index_min)
                        {
                            DLBM_Index_min = DLBM_Index;
                            i64OldID = i64ID;
                        }
                    }

                }

                //如果找到则重新赋属性
                if (i64OldID > 0)
                {
                    // The winning source's full record replaces the piece's attributes, and
                    // OLD_OID is narrowed to that single ID so the dissolve groups pieces by their
                    // chosen source.
                    Record recordOld = sfclsFrom.GetAtt(i64OldID);
                    //替换一下
                    recordOld.set_FldVal("OLD_OID", i64OldID.ToString());
                    sfclsTo.UpdateAtt(recordSetTo.CurrentID, recordOld);
                }
            }
            // Returns true however many pieces were updated.
            return true;
        }


        /// <summary>
        /// 按OLD_OID字段做区条件合并
        /// </summary>
        /// <returns></returns>
        public Boolean SfclsUnion(SFeatureCls sfclsResult, SFeatureCls sfclsDes)
        {

            //根据关系字段属性OLD_OID，做给合并条件
            string[] strDissolveFields = new string[] { "OLD_OID" };

            // The OID list taken from sfclsResult is wrapped one by one into the ObjectIDs
            // collection that SP_Dissolve takes.
            List<long> strOIDs = BaseClsOper.bridadorGetOidsByExp(sfclsResult as IVectorCls, null);
            ObjectIDs objIDs = new ObjectIDs();

            foreach(long ilOID in strOIDs)
            {
                ObjectID objID = new ObjectID();
                objID.Int64Val = ilOID;
                objIDs.Append(objID);
            }
            DebugTool.yDebugStrTime("结束获取需要合并的图元列表");
            SpatialAnalysis analysis = new SpatialAnalysis();
            // Same 0.0001 tolerance that Buffer passes to the topology rebuild.
            analysis.Tolerance = 0.0001;
            analysis.ShowBar = false;
            SPDissolveOption DissolveOption = new SPDissolveOption();
            DissolveOption.FldNames = strDissolveFields;
            DissolveOption.MultiFeatureOpr = false;
 
            DebugTool.yDebugStrTime(string.Format("原合并图元个数:{0}", strOIDs.Count));
            //执行操作
            if (analysis.SP_Dissolve(sfclsResult, sfclsDes, DissolveOption, objIDs))
            {
                // The option and analysis objects are disposed on both branches before returning.
                DissolveOption.Dispose();
                analysis.Dispose();


                return true;
            }
            else
            {
                DissolveOption.Dispose();
                analysis.Dispose();
                return false;
            }
        }



        #region 成员变量
        
        /// <summary>
        /// 道路缓冲配置
        /// </summary>
        private RoadBufferCfg m_roadBufferCfg = null;


        /// <summary>
        /// 地类编码与缓冲宽度的字典
        /// </summary>
        private Dictionary<string, double> m_dic_DLBM_Width = null;
      
        /// <summary>
        /// 地类编码与优先级的字典
        /// 针对同舒中的编码字典
        /// </summary>
        private Dictionary<string, int> m_dic_DLBM_Index = null;

 
        #endregion
    }


    /// <summary>
    /// Static helpers that build a land-class name-to-code dictionary from the TemplateSys.mdb
    /// Access file under the main config path.
    /// </summary>
    internal class DictionaryCode2
    {
        #region 用到的全局函数


        /// <summary>
        /// 通过指定的辅助表,创建一个地类编码对应的地类连接码的字典
        /// </summary>
        /// <returns></returns>
        public static Dictionary<String, String> GetDictBTBM()
        {
            // Keyed by code name and valued by code. When a name repeats, the last row read wins.
            Dictionary<String, String> dBTBM = new Dictionary<String, String>();
            string strMainPath = Bridador.BaseOper.BaseOperate.GetMainConfigPath();
            string strconn = GetConnString(strMainPath + "\\ini\\" + "TemplateSys.mdb");
            Bridador.BaseOper.CBaseOleDb basedbSHB = new Bridador.BaseOper.CBaseOleDb("BRIDADOR_DATADICTIONARY", strconn);
            // Only rows whose 代码类型 is code二调 are read, each pairing a 代码名称 with its 代码.
            String strSqlsel = String.Format("select {0},{1} from {2} WHERE {3} = '{4}'", "代码名称", "代码", "BRIDADOR_DATADICTIONARY", "代码类型", "code二调");
            System.Data.DataRow[] drs = basedbSHB.GetDataRow(strSqlsel);
            // The connection is closed before the loop runs, so the rows come only from the
            // returned array.
            basedbSHB.Close();
            // A null result leaves the dictionary empty.
            if (drs != null)
            {
                foreach (System.Data.DataRow dr in drs)
                {
                    string strDLMC = dr["代码名称"].ToString();
                    string strDLBM = dr["代码"].ToString();
                    if (!dBTBM.ContainsKey(strDLMC))
                    {
                        dBTBM.Add(strDLMC, strDLBM);
                    }
                    else
                    {
                        dBTBM[strDLMC] = strDLBM;
                    }
                }
            }

            return dBTBM;
        }



        public static  string GetConnString(string strMDBPath)
        {
            // A 64-bit process gets the ACE 12.0 provider and a 32-bit process the Jet 4.0
            // provider, since Jet has no 64-bit build.
            if (Environment.Is64BitProcess)
            {
                return string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Persist Security Info=False", strMDBPath);
            }
            else
            {
                return string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False", strMDBPath);
            }
        }


        #endregion


    }
}
