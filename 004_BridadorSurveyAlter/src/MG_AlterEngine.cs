/*
 * Runs the change ("alter") workflow against MapGIS data through one shared MG_Context, whose
 * LayerInfos hold each layer's current, temporary and history classes plus the CurIDS, AppendIDs,
 * DeleteIDs and CurAddedIDs lists. IniContext must run first, because every other method reads
 * mg_context and returns false or skips work while it is null. CopyToTmp fills each layer's
 * TmpSFCls and CurIDS, operators from GetAlterObj edit that temporary data, and Commit compares
 * temporary against current data and writes the differences back, stamped with a state ID.
 * LeadingOut exports the temporary layers to a new project (map document or CAD drawing plus an
 * Access database), and the two unlock methods reset PRJ_LOCK on the features listed in CurIDS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.BaseAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using DevExpress.XtraEditors;
using Bridador.DcMainUI;
using System.Windows.Forms;
using Bridador.AutoCadOutProcess;
using Bridador.BaseDC;
using MapGIS.GeoObjects.SpatialRef;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// MapGIS engine behind the AlterEngine base type; each public override works on the single
    /// context built in IniContext, and several methods also read process-wide state in GApp such
    /// as the open project and the project-lock switch.
    /// </summary>
    public class MG_AlterEngine : AlterEngine
    {
        #region 成员变量
        /// <summary>
        /// 数据类型
        /// </summary>
        public string m_strDbType { get; set; }
        /// <summary>
        /// Context shared with every operator created by GetAlterObj; it stays null until
        /// IniContext runs, and a second IniContext call replaces it.
        /// </summary>
        private MG_Context mg_context = null;
        /// <summary>
        /// Layer configuration kept from IniContext; CopyToTmp uses it to find each layer's
        /// temporary-layer settings by layer name and calculation info.
        /// </summary>
        private AO_Info_Active m_aoinfo = null;
        #endregion
        #region 公共变量
        /// <summary>
        /// 通过数据中心入库，此时Tmp为Cur拷贝过来的
        /// </summary>
        public bool bAlterByDataCenter = false;
        /// <summary>
        /// 分类分级信息
        /// </summary>
        public string strClassifyInfo = "";
        #endregion
        #region 重写
        /// <summary>
        /// 初始化环境
        /// </summary>
        /// <param name="aoinfo"></param>
        /// <returns></returns>
        public override bool IniContext(Bridador.BaseAlter.AO_Info_Active aoinfo)
        {
            // The two public flags are copied into the new context before InitConText, so they
            // must be set on this engine before IniContext is called; changing them afterwards has
            // no effect on the existing context.
            m_aoinfo = aoinfo;
            base.StrEngineName = "MapGis数据";
            mg_context = new MG_Context(aoinfo);
            mg_context.bAlterByDataCenter = bAlterByDataCenter;
            mg_context.strClassifyInfo = strClassifyInfo;
            return mg_context.InitConText();
        }
        /// <summary>
        /// 清空环境
        /// </summary>
        /// <returns></returns>
        public override bool ClearContext()
        {
            // Returns false only when IniContext was never called; otherwise the context's own
            // clearing runs and the result is always true.
            if (mg_context == null)
            {
                DebugTool.yDebugStr("mg_context == null");
                return false;
            }
            mg_context.ClearContext();
            return true;
        }
        /// <summary>
        /// 获取图元变更操作类
        /// </summary>
        /// <param name="strLayerName">图层名</param>
        /// <param name="strOperType">变更操作类型</param>
        /// <param name="strOperFileName">变更文件</param>
        /// <returns></returns>
        public override AlterOper GetAlterObj(string strLayerName, string strOperType, string strOperFileName)
        {
            MG_AlterOper alterOper = null;
            // The layer name is not needed to build the operator; only the type name and the file
            // name decide which class is created.
            if (strOperType == null || strOperFileName == null)
                return null;


            string strPath = BaseOperate.GetMainConfigPath();
            // The operator library is looked for next to the main configuration file: if that path
            // is A\B\main.ini, the directory is A\B and the library is loaded as A\B\ followed by
            // strOperFileName.
            string strDirPath = strPath.Substring(0, strPath.LastIndexOf('\\'));
            string fullPath = string.Format(@"{0}\{1}", strDirPath, strOperFileName);
            Assembly assembly = Assembly.LoadFile(fullPath);
            if (assembly == null)
                return null;

            Type type = assembly.GetType(strOperType);
            if (type == null)
                return null;
            // An instance is created only when the loaded type passes the base-type check against
            // MG_AlterOper; otherwise alterOper stays null and null is returned.
            if (AlterCommFun.AdjustBaseTypeNameCorrect(type, "Bridador.SurveyAlter.MG_AlterOper"))
                alterOper = Activator.CreateInstance(type) as MG_AlterOper;
            if (alterOper != null)
            {
                // The context must be assigned before AlterInit so that the operator's
                // initialisation can already reach the shared layer data.
                alterOper.mg_contextObj = mg_context;
                alterOper.AlterInit();
            }
            return alterOper;
        }
        /// <summary>
        /// 将操作前图层复制到临时数据层中
        /// </summary>
        /// <returns></returns>
        public override bool CopyToTmp()
        {
            DebugTool.yDebugStrTime("CopyToTmp start");
            // No context means failure, but a context without layer infos counts as success with
            // nothing to copy.
            if (mg_context == null)
                return false;
            if (mg_context.LayerInfos == null)
                return true;
            int i = 0; 
            int Length = mg_context.LayerInfos.Length;
            DebugTool.yDebugStrTime("CopyToTmp " + Length.ToString());

            MG_LayerInfo layerinfo = null;
            SFeatureCls sfcls = null;
            for (i = 0; i < Length; ++i)
            {
                layerinfo = mg_context.LayerInfos[i];
                if (layerinfo == null || layerinfo.CurSFCls == null)
                    continue;

                sfcls = layerinfo.CurSFCls;
                // Only simple feature classes are copied; annotation and object layers are logged
                // and skipped, so their temporary data is not filled here.
                if (layerinfo.LayerType != XClsType.XSFCls)
                {
                    DebugTool.yDebugStrTime(i.ToString() + " " + layerinfo.LayerType.ToString());
                    continue;
                }
                //1、给当前数据层加字段
                //1、获得业标专项信息
                //2、工具接口解析业标专项信息
                //3、将拷贝的临时数据层
                #region 1、给业务数据层追加字段
                //是否启用项目锁功能，如果为true时，业务数据层追加字段PRJ_LOCK
                bool bLock = AlterCommonOper.getAlterState();
                // The PRJ_LOCK string field, length 10, is appended to the business layer once,
                // only when project locking is enabled and getAlterState reports false; an
                // existing field is left as it is.
                if (GApp.g_alterManageObj.bUsePrjLock && !bLock)
                {
                    int pos = BaseFldOper.bridadorGetFieldNo(sfcls, "PRJ_LOCK", false);
                    if (pos < 0)
                    {
                        BaseFldOper.bridadorAppendFld(sfcls, "PRJ_LOCK", FieldType.zString, 1, 10, 0, null, 0);
                    }
                } 
                #endregion

                #region 2、获得业标专项信息 
                string curLayerName = layerinfo.strLayerName;//当前图层
                DebugTool.yDebugStrTime(curLayerName);
                string strCalInfo = "";
                string strSubject = layerinfo.strSubject;
                if (!string.IsNullOrEmpty(strSubject))
                {
                    //获取计算信息
                    strCalInfo = AlterCommonOper. GetCalInfo(strSubject);
                    DebugTool.yDebugStrTime("CopyToTmp " + strCalInfo);
                }
                // The spatial condition is turned into a selection-type number here; the template
                // branch passes it as an int and the tool branch casts it to enumSelType.
                int selType = AlterCommFun.GetSelType(layerinfo.strSpaCond);
                AO_Info_Layer activeinfo = m_aoinfo.GetAoInfoLyrByName(curLayerName, strCalInfo);//当前图层tmp数据层配置
                // A layer without temporary-layer configuration aborts the whole copy with false;
                // layers before it in LayerInfos have already been copied and are not rolled back.
                if (activeinfo == null)
                {
                    DebugTool.yDebugStrTime("GetAoInfoLyrByName == null," + curLayerName);
                    return false;
                }
                #endregion

                #region 3、将当前层的数据拷贝到Tmp数据层中去
                //复制的是底图数据层
                if (string.Compare(activeinfo.strBaseType, "TEMP", true) == 0)
                {
                    // For the TEMP base type the template layer is itself found in the context by
                    // the configured base-layer name; if that layer or its temporary class is
                    // missing, this layer is skipped without failing the copy.
                    MG_LayerInfo mg_layerinfo = mg_context.GetLayerInfo(activeinfo.strBaseLayer);//当前图层对应的模板数据层的配置的信息
                    if (mg_layerinfo == null || mg_layerinfo.TmpSFCls == null)
                        continue;

                    long[] recFlag = new long[sfcls.Count + 2];
                    DebugTool.yDebugStrTime("bridadorFilterAndCopy start");
                    // Filtering runs only when both the current class and the template's temporary
                    // class hold features; with either one empty nothing is copied and CurIDS is
                    // left unchanged, yet the loop still succeeds.
                    if (sfcls.Count != 0 && mg_layerinfo.TmpSFCls.Count != 0)
                    {
                        // The filter fills layerinfo.CurIDS by reference; those IDs are the
                        // features that UnLockCurAct, UnLockCurActNoSubmit and the commit
                        // comparison later work on.
                        if (!AlterCommonOper.bridadorFilterAndCopy(sfcls, layerinfo.TmpSFCls, mg_layerinfo.TmpSFCls, layerinfo.strAttCond1, layerinfo.strAttCond2, selType, layerinfo.dFindEsp, ref layerinfo.CurIDS))
                        {
                            DebugTool.yDebugStrTime("bridadorFilterAndCopy error");
                            return false;
                        }
                    }
                    DebugTool.yDebugStrTime("bridadorFilterAndCopy end");
                }
                else if (!string.IsNullOrEmpty(activeinfo.strBaseType) && !string.IsNullOrWhiteSpace(activeinfo.strBaseType))
                {
                    // Any other non-blank base type takes its temporary data from the analysis
                    // tool's result, which also fills CurIDS; a null, empty or whitespace base
                    // type copies nothing for this layer.
                    if (!GApp.g_iaTool.GetTmpSfclsByToolRes(curLayerName, sfcls, layerinfo.TmpSFCls, ref layerinfo.CurIDS, (enumSelType)selType, layerinfo.strAttCond1, layerinfo.strAttCond2, layerinfo.dFindEsp))
                    {
                        DebugTool.yDebugStrTime("GetTmpSfclsByToolRes error");
                        return false;
                    }
                } 
                #endregion
            }
            DebugTool.yDebugStrTime("CopyToTmp end");
            return true;
        }
        /// <summary>
        /// 导出到新工程
        /// </summary>
        /// <param name="strPrjPath"></param>
        /// <param name="enumImportPrjType"></param>
        /// <returns></returns>
        public override bool LeadingOut(string strPrjPath, enumImportPrjType enumImportPrjType)
        {
            // Needs an initialised context with layer infos and a non-empty target directory; an
            // empty LayerInfos array also fails.
            if (mg_context == null || mg_context.LayerInfos == null || string.IsNullOrEmpty(strPrjPath))
            {
                DebugTool.yDebugStr("mg_context或LayerInfos或strPrjPath为空");
                return false;
            }

            int length = mg_context.LayerInfos.Length;
            if (length <= 0)
            {
                DebugTool.yDebugStr("mg_context.LayerInfos.Length为空");
                return false;
            }
            string strAllUrl = "";//用户转换成Cad文件
            string strPrjName = GApp.g_alterManageObj.m_openPrjObj.strName;
            string strUrlPrefix = "gdbp://MapGisLocal/" + strPrjName;
            string strSfclsUrl = "";//业标专项图层完整URL变量
            string strFileName = "";//图层名=必为小写类名+"_"+时间
            SFeatureCls SFclsDestination = new SFeatureCls();//导出的最终数据图层，URL=>DestinationUrl
            DateTime dt = DateTime.Now;
            // The timestamp is the date and time parts concatenated without zero padding, so month
            // 3 contributes "3" rather than "03" and the length of the suffix varies.
            string[] strsTimes = new string[] { dt.Year.ToString(), dt.Month.ToString(), dt.Day.ToString(), dt.Hour.ToString(), dt.Minute.ToString(), dt.Second.ToString(), dt.Millisecond.ToString() };
            string strTimes = String.Concat(strsTimes);
            strTimes = strTimes.Replace("/", "");


            // One dictionary per exported layer with a layer-name key and a URL key;
            // CreateTableOfOutInfo inserts each one as a row of OFFLIN_LYRNAME, so the keys must
            // stay equal to that table's column names.
            var lyrNameAndUrlLst = new List<Dictionary<string, string>>();//存储图层URL的列表

            #region 新工程地图文档准备
            Map newMap = null;//新工程的map
            Document newDocument = null;//新工程的文档
            MapLayer newMapLyr = null;//CurSFCls打开后，存放到地图中的SFeatureCls
            Map oldMap = null;
            // Top-level group of the new map, named after the selected project; sub-groups and,
            // when the old map has sub-groups, layers found in none of them are appended to it
            // before it is added to newMap.
            GroupLayer mapGroupLayer = new GroupLayer();
            List<GroupLayer> tmpGroupLayerLst = new List<GroupLayer>();//Map中的地图分组

            List<GroupLayer> toPutIntoGroupLyrLst = new List<GroupLayer>(); //存放解析范围的地图分组

            // Map-document setup only happens in Mapx mode; in the other modes newMap, newDocument
            // and oldMap stay null and the group lists stay empty.
            if (enumImportPrjType == enumImportPrjType.Mapx)
            {
                newMap = new Map();
                newMap.Name = strPrjName;
                newDocument = new Document();
                newDocument.Title = "地图文档";

                oldMap = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
                //1、找到当前地图中的地图分组【为什么要把工程名当成分组名呢？请看NewPrj_btn_Click】
                string groupName = BridadorDocOperator.CurSelectPrjInfo.PrjShowName;
                mapGroupLayer.Name = groupName;
                // The project's group in the currently open map is looked up by the project's
                // display name; when it is missing, no sub-groups are mirrored and exported layers
                // later go straight into newMap.
                var curGroup = BaseMapOper.bridadorMapGetGroupLayer(oldMap, groupName);
                //区分是否含有子分组
                if (curGroup != null)
                {
                    //遍历所有子分组
                    BaseMapOper.bridadorMapGetAllGroupLayer(curGroup, ref tmpGroupLayerLst);
                    if (tmpGroupLayerLst.Count > 0)
                    {
                        //遍历所有子分组
                        toPutIntoGroupLyrLst = new List<GroupLayer>();
                        // One empty group with the same name is created per existing sub-group, in
                        // the same order, so index n in toPutIntoGroupLyrLst corresponds to index
                        // n in tmpGroupLayerLst.
                        foreach (var gl in tmpGroupLayerLst)
                        {
                            var newGL = new GroupLayer();
                            newGL.Name = gl.Name;
                            toPutIntoGroupLyrLst.Add(newGL);
                        }
                    }
                }
                /*到此后期的工作直接map.AddLayer*/
            }
            #endregion
            MG_LayerInfo layerinfo = null;
            for (int i = 0; i < length; i++)
            {
                layerinfo = mg_context.LayerInfos[i];
                if (layerinfo == null)
                    continue;
                #region stage1->创建URL图层对象 
                // What gets exported is the temporary class, not the current one; the current
                // class only supplies the class name and the spatial reference ID.
                var sfDestination = layerinfo.TmpSFCls;
                var oldSFCls = layerinfo.CurSFCls;
                MapLayer mapLayer = null;
                if (oldMap != null)
                    mapLayer = BaseMapOper.bridadorMapGetLayer(oldMap, layerinfo.strLayerName);//从Map中取出旧ＭＡＰLAYER
                //如果新生成的临时数据层是空，或旧数据层是空的的时候需要跳过不转出
                //当上做如果为数据层是空的情况设置成图层可见性为false时，这样的情况，连临时数据层都是不存在
                if (sfDestination == null || oldSFCls == null)
                {
                    continue;  
                }
                //导出的新图层名字
                strSfclsUrl = oldSFCls.ClsName;
                // The exported class name is the upper-cased current class name plus the
                // timestamp, for example ROAD plus an underscore plus the timestamp for a class
                // named road.
                strFileName = strSfclsUrl.ToUpper() + "_" + strTimes;
                //导出URL = "gdbp://MapGisLocal/" + 数据库名 + "/sfcls/" + 数据层名字
                strSfclsUrl = strUrlPrefix + "/sfcls/" + strFileName;
                //新生成一个数据层
                BaseClsOper.bridadorNewCls(strSfclsUrl, sfDestination, ref SFclsDestination);

                // When creating the new class fails, the layer is skipped entirely: no map layer
                // and no entry in the layer-name list are produced.
                if (SFclsDestination == null)
                {
                    continue;
                }

                // The spatial reference ID is taken from the current class so the exported data
                // keeps its coordinate system.
                SFclsDestination.SrID = oldSFCls.SrID;

                //* 复制要素，包括图形及属性信息 *
                BaseClsOper.bridadorClsCopy(SFclsDestination, sfDestination);//这个函数内部使用了BatchType.TYPE_ADD_FEATURE
                // Every exported feature gets TO_STATEID 100000000, written as text through the
                // batch attribute setter, and the class is closed before it is used by URL.
                BaseToolOper.bridadorSfclsAttSetBat(SFclsDestination, "TO_STATEID", 100000000.ToString());
                SFclsDestination.Close();
                // URLs are collected separated by semicolons; the CAD conversion at the end takes
                // this list after the trailing semicolon is removed.
                strAllUrl = strAllUrl + strSfclsUrl + ";";

                string strNewURL = strSfclsUrl;

                #region stage2->如果是新工程模式、给生成的Mapx创建内部地图
                // In Mapx mode each exported class is opened as a vector layer named after the
                // original map layer, so the new map shows the old layer names.
                if (enumImportPrjType == enumImportPrjType.Mapx)
                {
                    //2、生成一个VectorLayer放入到当前地图分组下，使用地图一 - Document - >map - >maplayerx - > Vector的号
                    newMapLyr = new VectorLayer(VectorLayerType.TypeF64);
                    newMapLyr.Name = layerinfo.strLayerName;
                    newMapLyr.URL = strSfclsUrl;

                    // Spatial reference information and the transformation parameters are copied
                    // from the old map layer when one with the same name exists; otherwise the new
                    // layer keeps its defaults.
                    if (mapLayer != null)
                    {
                        SRefData srefData = mapLayer.GetSrefInfo();
                        if (srefData != null)
                        {
                            newMapLyr.SetSrefInfo(mapLayer.GetSrefInfo());
                        }
                        ElpTransParam sref = new ElpTransParam();
                        ElpTransParam dst = new ElpTransParam();
                        mapLayer.GetSRSIndex(ref sref, ref dst);
                        newMapLyr.SetSRSIndex(sref, dst);
                    }

                    // A layer that cannot connect to its data is left out of the map, but its name
                    // and URL are still recorded for the database.
                    if (newMapLyr.ConnectData())
                    {
                        if (tmpGroupLayerLst.Count > 0)
                        {
                            // New groups mirror tmpGroupLayerLst index for index, so the matching
                            // entry in toPutIntoGroupLyrLst receives the layer. A layer found in
                            // no sub-group goes directly into the project group.
                            bool bFoundGroup = false;
                            for (int iGroupLayer = tmpGroupLayerLst.Count,n=0; n < iGroupLayer; n++)
                            {
                                if (BaseMapOper.bridadorMapGetLayer(tmpGroupLayerLst[n], layerinfo.strLayerName) != null)
                                {
                                    toPutIntoGroupLyrLst[n].Append(newMapLyr);
                                    bFoundGroup = true;
                                    break;
                                }
                            }
                            if (!bFoundGroup)
                            {
                                mapGroupLayer.Append(newMapLyr);
                            }
                        }
                        else
                        {
                            newMap.Append(newMapLyr);
                        }
                    }
                }
                #endregion

                else
                {
                    // Outside Mapx mode the recorded URL gets a suffix by geometry type: _Reg for
                    // regions, _Lin for lines, _Pnt for points and _Ann for text; other geometry
                    // types keep the plain URL.
                    switch (sfDestination.GeomType)
                    {
                        case GeomType.TypeRegion:
                            strNewURL = strSfclsUrl + "_Reg";
                            break;
                        case GeomType.TypeArc:
                            strNewURL = strSfclsUrl + "_Lin";
                            break;
                        case GeomType.TypePoint:
                            strNewURL = strSfclsUrl + "_Pnt";
                            break;
                        case GeomType.TypeText:
                            strNewURL = strSfclsUrl + "_Ann";
                            break;
                    }
                }
                #region stage3->生成每个数据层图层名和URL的关系
                // Every exported layer gets an entry in the list, whether or not it was added to
                // the map.
                Dictionary<string, string> lyrNameAndUrl = new Dictionary<string, string>();
                lyrNameAndUrl.Add("图层名", layerinfo.strLayerName);
                lyrNameAndUrl.Add("图层URL", strNewURL);
                lyrNameAndUrlLst.Add(lyrNameAndUrl); 
                #endregion
                #endregion
            }
            #region 解析范围

            // An extra layer is exported when the analysis tool holds a line class; it goes
            // through the same new-class and copy steps under a fixed name plus the timestamp.
            if (GApp.g_iaTool != null && GApp.g_iaTool._sfclsLin != null)
            {
                SFclsDestination = GApp.g_iaTool._sfclsLin;
                //导出的新SFCls
                SFeatureCls SFclsNew = new SFeatureCls();
                //导出的新图层名字
                string strSfclsNewUrl = "解析范围" + "_" + strTimes;
                //导出URL = "gdbp://MapGisLocal/" + 数据库名 + "/sfcls/" + 数据层名字
                string strSfclsParseUrl = strUrlPrefix + "/sfcls/" + strSfclsNewUrl;
                //新生成一个数据层
                BaseClsOper.bridadorNewCls(strSfclsParseUrl, SFclsDestination, ref SFclsNew);
                if (SFclsNew != null)
                {
                    // The three state and lock fields are appended as 10-character strings only
                    // when the new class is already open; the copy and the value loop below run
                    // either way.
                    if (SFclsNew.HasOpen()) //如果数据层已经打开，则新建字段并赋值的工作
                    {
                        Fields flds = SFclsNew.Fields;

                        Field fldFROM_STATEID = new Field();
                        fldFROM_STATEID.FieldName = "FROM_STATEID";
                        fldFROM_STATEID.FieldType = FieldType.zString;
                        fldFROM_STATEID.Editable = 1;
                        fldFROM_STATEID.FieldOffset = 24;
                        fldFROM_STATEID.MskLength = 10;
                        fldFROM_STATEID.PtcPosition = 4;
                        fldFROM_STATEID.PtFlag = false;
                        fldFROM_STATEID.FieldLength = 10;
                        fldFROM_STATEID.PointLength = 0;
                        flds.AppendField(fldFROM_STATEID);

                        Field fldTO_STATEID = new Field();
                        fldTO_STATEID.FieldName = "TO_STATEID";
                        fldTO_STATEID.FieldType = FieldType.zString;
                        fldTO_STATEID.Editable = 1;
                        fldTO_STATEID.FieldOffset = 24;
                        fldTO_STATEID.MskLength = 10;
                        fldTO_STATEID.PtcPosition = 4;
                        fldTO_STATEID.PtFlag = false;
                        fldTO_STATEID.FieldLength = 10;
                        fldTO_STATEID.PointLength = 0;
                        flds.AppendField(fldTO_STATEID);

                        Field fldPRJ_LOCK = new Field();
                        fldPRJ_LOCK.FieldName = "PRJ_LOCK";
                        fldPRJ_LOCK.FieldType = FieldType.zString;
                        fldPRJ_LOCK.Editable = 1;
                        fldPRJ_LOCK.FieldOffset = 24;
                        fldPRJ_LOCK.MskLength = 10;
                        fldPRJ_LOCK.PtcPosition = 4;
                        fldPRJ_LOCK.PtFlag = false;
                        fldPRJ_LOCK.FieldLength = 10;
                        fldPRJ_LOCK.PointLength = 0;
                        flds.AppendField(fldPRJ_LOCK);
                        SFclsNew.Fields = flds;
                    }


                    //* 复制要素，包括图形及属性信息 *
                    bool rst = BaseClsOper.bridadorClsCopy(SFclsNew, SFclsDestination);

                    RecordSet rdSetNew = null;
                    // An empty query definition selects every record of the new class, so each
                    // copied feature gets the fixed values below.
                    rdSetNew = SFclsNew.Select(new QueryDef());
                    //使用底层接口将复制的数据修改标记字段
                    if (rdSetNew != null)
                    {
                        // Each record gets FROM_STATEID 0, TO_STATEID 100000000 and PRJ_LOCK 0,
                        // matching the TO_STATEID given to the other exported layers.
                        rdSetNew.MoveFirst();
                        while (!rdSetNew.IsEOF)
                        {
                            Record recordNew = rdSetNew.Att;
                            if (recordNew != null)
                            {
                                //修改属性
                                recordNew.SetFldFromStr("FROM_STATEID", "0");
                                recordNew.SetFldFromStr("TO_STATEID", "100000000");
                                recordNew.SetFldFromStr("PRJ_LOCK", "0");
                                SFclsNew.UpdateAtt(rdSetNew.CurrentID, recordNew);
                            }
                            rdSetNew.MoveNext();
                        }
                    }

                    SFclsNew.Close();
                    strAllUrl = strAllUrl + strSfclsParseUrl + ";";
                    string strNewURL = strSfclsParseUrl;
                    // In Mapx mode this layer goes into its own new group, which is added to the
                    // sub-group list and so ends up inside the project group.
                    if (enumImportPrjType == enumImportPrjType.Mapx)
                    {
                        //2、生成一个VectorLayer放入到当前地图分组下，使用地图一 - Document - >map - >maplayerx - > Vector的号
                        newMapLyr = new VectorLayer(VectorLayerType.TypeF64);
                        newMapLyr.Name = "解析范围";
                        newMapLyr.URL = strSfclsParseUrl;
                        if (newMapLyr.ConnectData())
                        {
                            if (mapGroupLayer != null)
                            {
                                GroupLayer mapGroupLayer2 = new GroupLayer();
                                mapGroupLayer2.Name = "解析范围";
                                mapGroupLayer2.Append(newMapLyr);
                                toPutIntoGroupLyrLst.Add(mapGroupLayer2);
                            }
                            else
                            {
                                newMap.Append(newMapLyr);
                            }
                        }
                    }
                    else
                    {
                        // Outside Mapx mode this layer is recorded with the _Lin suffix, as the
                        // line layers above are.
                        strNewURL = strSfclsParseUrl + "_Lin";
                    }
                    Dictionary<string, string> lyrNameAndUrl = new Dictionary<string, string>();
                    lyrNameAndUrl.Add("图层名", "解析范围");
                    lyrNameAndUrl.Add("图层URL", strNewURL);
                    lyrNameAndUrlLst.Add(lyrNameAndUrl);
                }
            }
            #endregion
            #region stage4->输出Mapx文件和输出MDB文件
            // The mirrored sub-groups, and the extra group when it was created, are appended to
            // the project group only now, after all layers have been placed in them, and the
            // project group is added to the map last.
            if (enumImportPrjType == enumImportPrjType.Mapx)
            {
                foreach (var gl in toPutIntoGroupLyrLst)
                {
                    mapGroupLayer.Append(gl);
                }
                newMap.Append(mapGroupLayer);
                // New must come before the map is appended, because it starts an empty document;
                // the file is saved as the project name with the .mapx extension in the target
                // directory.
                newDocument.New();
                newDocument.GetMaps().Append(newMap);
                var newMapPath = strPrjPath + "\\" + strPrjName + ".mapx";
                newDocument.SaveAs(newMapPath);
            }
            #endregion
            //输出MDB文件
            DebugTool.yDebugStr("开始LeadingOutMdb");
            // The database is written in every mode, and its result does not change this method's
            // return value.
            LeadingOutMdb(strPrjPath, lyrNameAndUrlLst);
            DebugTool.yDebugStr("结束LeadingOutMdb");
            // In CAD mode all exported URLs are converted into one drawing named after the
            // project; any exception from loading or running the converter shows a message and
            // returns false.
            if (enumImportPrjType == enumImportPrjType.CarDwg)
            {
                if (strAllUrl.EndsWith(";"))
                {
                    strAllUrl = strAllUrl.TrimEnd(';');
                }
                string strCadFileName = strPrjPath + "\\" + strPrjName + ".dwg";

                // The ThreadStatus environment variable carries progress text for the current
                // step.
                System.Environment.SetEnvironmentVariable("ThreadStatus", "加载CAD插件");
                try
                {
                    ConvTool ct = new ConvTool();
                    System.Environment.SetEnvironmentVariable("ThreadStatus", "转换成CAD文件");
                    ct.SfclsToAutoCad(strAllUrl, strCadFileName, true, false);
                    ct.CloseAutoCad();
                }
                catch
                {
                    XtraMessageBox.Show("加载CAD插件失败，请确保已经安装并启动CAD软件！");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 将OFFLIN_CURDATASOURCE表、数据字典、辖区索引表、数据单元表四个表添加到mdb文件
        ///  lyrNameAndUrlLst = new List<Dictionary<string, string>>();//存储图层URL的列表
        /// </summary>
        /// <returns></returns>
        bool LeadingOutMdb(string strPrjPath, List<Dictionary<string, string>> dicLyrNameAndUrlLst)
        {
            // The target directory and at least one layer entry are required, since OFFLIN_LYRNAME
            // is filled from that list.
            if (string.IsNullOrEmpty(strPrjPath) || dicLyrNameAndUrlLst == null || dicLyrNameAndUrlLst.Count <= 0)
            {
                return false;
            }
            //获取模板Mdb库
            string strRcMdb = ThisOper.GetTemplateSysDbPath(false);
            if (string.IsNullOrEmpty(strRcMdb))
            {
                XtraMessageBox.Show(string.Format("模板Mdb文件不存在,请检查{0}\\ini文件夹和相关配置文件是否存在。", BaseOperate.GetMainConfigPath()), "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }       
            //以原配库为模板拷贝到新工程目录下
            string newMdbPath = strPrjPath + "\\data.mdb";
            // An existing data.mdb is deleted first so that File.Copy, which does not overwrite
            // here, can place a fresh copy of the template.
            if (System.IO.File.Exists(newMdbPath))
            {
                System.IO.File.Delete(newMdbPath);//如果存在先删除
            }          
            System.IO.File.Copy(strRcMdb, newMdbPath);//以原配库为模板拷贝到新工程目录下
            #region 数据迁移
            var connCur =BaseGlobalOper.bridadorGetCurConnectionStr(GApp.g_app);
            var connNew = "";
            // The OLE DB provider follows process bitness: a 64-bit process uses ACE 12.0 and a
            // 32-bit process uses Jet 4.0, which has no 64-bit version.
            if (System.Environment.Is64BitProcess)
            {
                connNew = string.Format(@"Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Persist Security Info=False", newMdbPath);
            }
            else
            {
                connNew = string.Format(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False", newMdbPath);
            }
            //0、创建需要的图层辅助关系表 
            CreateTableOfOutInfo(connCur,connNew,dicLyrNameAndUrlLst);
            //1、创建数据字段表
            int timesA = DbConv.ConvTableDataBase(connCur, "BRIDADOR_DATADICTIONARY",connNew, "BRIDADOR_DATADICTIONARY");
            //3、创建数据单元表注意索引问题
            int timesB = DbConv.ConvTableDataBase(connCur, "BRIDADOR_REGIONCODE", connNew, "BRIDADOR_REGIONCODE");
            //2、创建行政索引表 
            int timesC = DbConv.ConvTableDataBase(connCur, "BRIDADOR_REGIONINDEX", connNew, "BRIDADOR_REGIONINDEX");


            // Success needs all three table transfers to report a count above zero; the result of
            // CreateTableOfOutInfo is not part of this check.
            if (timesA > 0 && timesB > 0 && timesC > 0)
                return true;

            // Each failed transfer is logged separately, so one call can log up to three failures
            // before returning false.
            if (timesA <= 0)
            {
                DebugTool.yDebugStr("转出时，创建数据字典失败");
            }
            if (timesB <= 0)
            {
                DebugTool.yDebugStr("转出时，创建数据单元表失败");
            }
            if (timesC <= 0)
            {
                DebugTool.yDebugStr("转出时，创建辖区索引表失败");
            }
            #endregion
            return false;
        }
        /// <summary>
        /// 创建转出mdb需要的表
        /// </summary>
        /// <returns></returns>
        bool CreateTableOfOutInfo(string strConnCur,string strConnNew, List<Dictionary<string, string>> dicLyrNameAndUrlLst)
        {
            #region 1、OFFLIN_CURDATASOURCE表
            //创建OFFLIN_CURDATASOURCE表，里面有项目ID、项目名称、连接字符串以及最大编号表名
            if (string.IsNullOrEmpty(strConnCur) || string.IsNullOrEmpty(strConnNew) || dicLyrNameAndUrlLst == null || dicLyrNameAndUrlLst.Count <= 0)
            {
                // Both connection strings and at least one layer entry are required; with these
                // present the method always returns true, even when creating a table fails.
                return false;
            }
            //判断在新的mdb中否存在
            CBaseOleDb oleDbCopy = new CBaseOleDb("OFFLIN_CURDATASOURCE", strConnNew);
            //如果没有改表,以及改相关的信息，需要重新创建
            if (!oleDbCopy.IsExitTab("OFFLIN_CURDATASOURCE"))
            {
                // The data-source table is created and given its single row only when the copied
                // template lacks it; an existing table is kept with its contents as they are.
                string strCreateSql = string.Format("create table {0}({1} long,{2} varchar(255),{3} varchar(255),{4} varchar(255))", "OFFLIN_CURDATASOURCE", "项目ID", "项目名称", "连接字符串", "最大编号表名");
                if (oleDbCopy.ExecSql(strCreateSql))
                {
                    oleDbCopy.OpenTbl("OFFLIN_CURDATASOURCE");
                    AlterPrj alterPrj = GApp.g_alterManageObj.m_openPrjObj;
                    Dictionary<string, object> pValueList = new Dictionary<string, object>();
                    pValueList.Add("项目ID", alterPrj.lPrjID);
                    pValueList.Add("项目名称", alterPrj.strName);
                    pValueList.Add("连接字符串", strConnCur);
                    // The name of the maximum-number table is the shared table prefix followed by
                    // MaxNo_Distribute.
                    string strMaxNoTName = AlterCommonOper.GetPrefixOfTable() + "MaxNo_Distribute";
                    pValueList.Add("最大编号表名", strMaxNoTName);
                    oleDbCopy.Insert(pValueList);
                }
            }
            #endregion
            #region 2、创建专项工程和其它工程，必须需要的一个表OFFLINE_LYRNAMe表，两个字段，图层名和图层URL映射关系
            // The layer-name table is filled only when it is created here; if the template already
            // contains it, no rows are added.
            if (!oleDbCopy.IsExitTab("OFFLIN_LYRNAME"))//改表存储转出图层名称和URL
            {
                string strCreateSql = string.Format("create table {0}({1} varchar(255),{2} varchar(255))", "OFFLIN_LYRNAME", "图层名", "图层URL");
                if (oleDbCopy.ExecSql(strCreateSql))
                {
                    oleDbCopy.OpenTbl("OFFLIN_LYRNAME");
                    // Each dictionary is inserted as one row, its keys being the layer-name and
                    // URL column names used in the create statement above.
                    foreach (Dictionary<string, string> item in dicLyrNameAndUrlLst)
                    {
                        oleDbCopy.Insert(item);
                    }
                }
            }
            #endregion
            // The same connection object serves both tables, so it is closed only once, after both
            // are handled.
            oleDbCopy.Close();
            return true;
        }
        /// <summary>
        /// 解锁当前工程
        /// </summary>
        /// <returns></returns>
        public override bool UnLockCurAct()
        {
            // Works only on the features listed in each layer's CurIDS, so CopyToTmp or the tool
            // path must have filled those lists first.
            if (mg_context == null || mg_context.LayerInfos == null)
                return false;

            long prjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;

            MG_LayerInfo[] lyrInfo = mg_context.LayerInfos;
            bool bRet = true;
            SFeatureCls sfCurrent = null;
            List<long> rows = null;
            Record rd = null;
            foreach (var lyr in lyrInfo)
            {
                sfCurrent = lyr.CurSFCls;
                // Layers without a current feature class, with an empty class or with no selected
                // IDs are skipped.
                if (sfCurrent == null ||sfCurrent.Count<=0)
                    continue;
                rows = lyr.CurIDS;
                if (rows == null || rows.Count <= 0)
                    continue;
                foreach (var item in rows)
                {
                    // A feature whose attributes cannot be read is skipped and does not affect the
                    // return value.
                    rd = sfCurrent.GetAtt(item);
                    if (rd == null)
                        continue;
                    //如果当前工程的锁不存在，则不改变
                    var prjLockObj = rd.get_FldVal("PRJ_LOCK");
                    // A feature with no PRJ_LOCK value falls through and is set to 0.
                    if (prjLockObj != null)
                    {
                        long lPrjLock = Convert.ToInt64(prjLockObj);
                        // The lock is converted to a number, so a lock held by another project,
                        // including 0, is left untouched.
                        if (lPrjLock == prjID)
                        {
                            var toStateIdObj = rd.get_FldVal("TO_STATEID");
                            //如果存在toStateIDj则说明任何地方都不动这个图形，所以解除锁定即可
                            if (toStateIdObj != null)
                            {
                                long toStateId = Convert.ToInt64(toStateIdObj);
                                // A lock held by this project is kept only when TO_STATEID is
                                // neither null nor 100000000 and the action with that state ID
                                // belongs to the same project; in every other case the lock is
                                // reset.
                                if (toStateId != 100000000)
                                {
                                    AlterAct actInfo = GApp.g_alterManageObj.GetActInfo(toStateId);
                                    //如果输出过的锁定是当前提交未能保存的数据，则可以设置。
                                    //如果和最新工程文件的项目id一致，意味着是当前最新操作后没有提交的图形，所以不改变数据
                                    if (actInfo != null && actInfo.lPrjID == lPrjLock)
                                        continue;
                                }
                            }
                        }
                        else
                        {
                            //在数据中心中取回的数据的时候根本设置不了这个项目锁，所以过滤
                            //如果存在其它项目的项目锁，也不改变
                            continue;
                        }
                    }
                    // Because && short-circuits, once one update fails, bRet stays false and
                    // UpdateAtt is no longer called for any later feature, although the loops keep
                    // running.
                    rd.set_FldVal("PRJ_LOCK", 0);
                    bRet = bRet && sfCurrent.UpdateAtt(item, rd);
                }
            }
            return bRet;
        }


        /// <summary>
        /// 解锁当前工程,未保存的
        /// </summary>
        /// <returns></returns>
        public override bool UnLockCurActNoSubmit()
        {
            // Releases this project's locks on selected features that are not marked for deletion,
            // without looking at state IDs as UnLockCurAct does.
            if (mg_context == null || mg_context.LayerInfos == null)
                return false;
            MG_LayerInfo[] mg_LayerInfos = mg_context.LayerInfos;
            bool bRet = true;
            SFeatureCls sfCurrent = null;
            List<long> rows = null;
            List<long> deleteRows = null;
            Record rd = null;
            foreach (var mg_LayerInfo in mg_LayerInfos)
            {
                sfCurrent = mg_LayerInfo.CurSFCls;
                if (sfCurrent == null || sfCurrent.Count <= 0)
                    continue;
                rows = mg_LayerInfo.CurIDS;
                if (rows == null || rows.Count <= 0)
                    continue;
                deleteRows = mg_LayerInfo.DeleteIDs;
                foreach (var item in rows)
                {
                    // Features listed in DeleteIDs keep their lock; a null DeleteIDs list means no
                    // feature is excluded.
                    if (deleteRows!=null && deleteRows.Contains(item))
                        continue;
                    rd = sfCurrent.GetAtt(item);
                    if (rd != null)
                    {
                        //如果当前工程的锁不存在，则不改变
                        var prjLockObj = rd.GetFldToStr("PRJ_LOCK");
                        // Here a feature locked by the current project is reset to 0, and every
                        // other value, including other projects' locks, is kept. The string
                        // comparison requires the exact decimal text of the project ID.
                        if (prjLockObj != GApp.g_alterManageObj.m_openPrjObj.lPrjID.ToString())
                        {
                            continue;
                        }

                        rd.set_FldVal("PRJ_LOCK", 0);
                        // As in UnLockCurAct, the first failed update stops all later writes
                        // because of the short-circuiting &&.
                        bRet = bRet && sfCurrent.UpdateAtt(item, rd);
                    }
                }
            }
            return bRet;
        }
        /// <summary>
        /// 添加增加和删除列表
        /// </summary>
        /// <param name="layerInfo"></param>
        public static void AddAppendDeleteIDSByPro(MG_LayerInfo layerInfo)
        {
            // Filled only when the feature copy below is made; its keys are IDs reported by the
            // comparison and its values are the IDs stored in DeleteIDs.
            Dictionary<long, long> dictOriIdToChangedId = new Dictionary<long, long>();
            if (layerInfo == null) return;

            //分析出变动图形以及删除增加的图形
            IVectorCls curVCls = null;
            IVectorCls tmpVCls = null;
            IVectorCls copyVCls = null;
            ObjectID curOID = new ObjectID();

            int maxLen;
            long[] numAppend;
            long[] numDelete;
            // The first layer kind with both a current and a temporary class wins, checked in the
            // order simple feature, annotation, object; a layer with none of these pairs gets no
            // IDs.
            if (layerInfo.CurSFCls != null && layerInfo.TmpSFCls != null)
            {
                curVCls = layerInfo.CurSFCls;
                tmpVCls = layerInfo.TmpSFCls;
                copyVCls = AlterCommonOper.OpenTmpCls(layerInfo.CurSFCls);
            }       
            else if (layerInfo.CurAnnCls != null && layerInfo.TmpAnnCls != null)
            {
                curVCls = layerInfo.CurAnnCls;
                tmpVCls = layerInfo.TmpAnnCls;
                copyVCls = AlterCommonOper.OpenTmpAnnCls(layerInfo.CurAnnCls);
            }     
            else if (layerInfo.CurOCls != null && layerInfo.TmpOCls != null)
            {
                curVCls = layerInfo.CurOCls;
                tmpVCls = layerInfo.TmpOCls;
                DataBase db = null;
                copyVCls = BaseClsOper.bridadorOpenTempClsFromCls(layerInfo.CurOCls, ref db);
            }
            else
            {
                //没有打开任何图层==》对比结果为增加为空
                return;
            }

            // Without a copy of the current class no comparison is possible, and the lists are
            // left unchanged.
            if (copyVCls == null) return;
            // When the global temporary class holds features, it replaces the copy as the "before"
            // side; otherwise the selected current features are copied into the copy and the ID
            // map is filled.
            if (GApp.g_sfclsTmp != null && GApp.g_sfclsTmp.Count > 0)
            {
                //如果专家模型下修改过==》情况1：【先复制图形然后再修改属性】
                copyVCls = GApp.g_sfclsTmp;
            }
            else
            {
                //如果专家模型下修改过==》情况2：【avoid复制修改后后查询不到对应的图形的原因】
                AlterCommonOper.CopyCurSFClsAndOid(curVCls, layerInfo.CurIDS, ref copyVCls, ref dictOriIdToChangedId);
            }

            // Both result arrays are sized from the larger of the two classes plus 10, because
            // element 0 holds the count and the IDs follow from index 1.
            maxLen = Math.Max(tmpVCls.Count, copyVCls.Count);
            DebugTool.yDebugStrTime("修改属性后找Append和Delete的IDS");
            numAppend = new long[maxLen + 10];
            numDelete = new long[maxLen + 10];
            // Simple feature classes use one of two comparisons depending on whether the global
            // temporary class is in use; annotation and object classes each have their own.
            if (copyVCls is SFeatureCls)         //如果时矢量数据
            {
                DebugTool.yDebugStr("1---");
                var strRowID = Guid.NewGuid().ToString();
                DebugTool.yDebugStrTime("正在进行变更前后图元对比");
                //对状态字段进行异或判断，相异为true
                if (GApp.g_sfclsTmp != null && GApp.g_sfclsTmp.Count > 0)//上做判断是修改属性的时候，所以此时和临时创建的图元不参加对比
                {
                    AlterCommitCls.GetAppendDelectID(copyVCls as SFeatureCls, layerInfo.TmpSFCls, ref numAppend, ref numDelete);
                }
                else
                {
                    AlterCPlusOper.GetAppendDelectID(copyVCls.Handle, layerInfo.TmpSFCls.Handle, numAppend, numDelete);
                }
                DebugTool.yDebugStrTime("变更前后图元对比结束");
                DebugTool.yDebugStr("2---");
            }
            else if (copyVCls is AnnotationCls)  //如果是标注数据
            {
                AlterCommonOper.GetAnnAppendDelectID((AnnotationCls)copyVCls, layerInfo.TmpAnnCls, numAppend, numDelete);
            }
            else if (copyVCls is ObjectCls)      //如果是面向对象数据
            {
                AlterCommonOper.GetOClsAppendDelectID((ObjectCls)copyVCls, layerInfo.TmpOCls, numAppend, numDelete);
            }

            // Entry 0 is the count. For example, numAppend starting {2, 15, 0} adds 15 and skips
            // the 0, so non-positive IDs never reach AppendIDs, which is added to without being
            // cleared.
            for (int i = 1; i <= numAppend[0]; ++i)
            {
                long lAppend = numAppend[i];
                if (lAppend > 0)
                {
                    layerInfo.AppendIDs.Add(lAppend);
                }

            }
            // Deletions are taken only when CheckDelVecOIDCount accepts the reported count;
            // otherwise DeleteIDs gets nothing from this comparison.
            if (DelBaseOper.CheckDelVecOIDCount(numDelete[0]))
            {
                for (int i = 1; i <= numDelete[0]; ++i)
                {
                    long lDelete = numDelete[i];
                    if (lDelete > 0)
                    {
                        if (dictOriIdToChangedId != null && dictOriIdToChangedId.Count > 0)
                        {
                            // With an ID map present, each deleted ID is translated through it
                            // before being stored, so DeleteIDs holds IDs that threadCommit can
                            // look up in the current class.
                            layerInfo.DeleteIDs.Add(dictOriIdToChangedId[lDelete]);
                        }
                        else
                        {
                            layerInfo.DeleteIDs.Add(lDelete);
                        }
                    }

                }
            }
            // Whatever copyVCls refers to at this point is passed to CloseTmpCls, including
            // GApp.g_sfclsTmp when that class replaced the copy.
            if (copyVCls != null)
            {
                //分析结束删除所创建的临时图层
                AlterCommonOper.CloseTmpCls(copyVCls);
                copyVCls = null;
            }

        }
        private void InsActRel2Dic(long lHisActID)
        {
            // Only IDs from 1 to 99999999 are recorded, so 0, negative values and the 100000000
            // value written on export are ignored.
            if (lHisActID <= 0 || lHisActID >= 100000000)
                return;
            // ActRelLst keeps each related action ID once, however many deleted features refer to
            // it.
            if (!ActRelLst.Contains(lHisActID))
                ActRelLst.Add(lHisActID);
        }
        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="lStateID">地图数据的状态值</param>
        /// <returns></returns>
        public override bool Commit(long lStateID)
        {
            bool bret = false;
            DebugTool.yDebugStrTime("Commit start");
            // A missing context or a state ID of 0 or less fails at once, before any progress
            // window appears.
            if (mg_context == null || lStateID <= 0)
                return bret;

            GApp.lStateId = lStateID;
            // The variable is preset to "false" so that any early exit in threadCommit leaves a
            // failure behind; only a successful run replaces it.
            Environment.SetEnvironmentVariable("AlterCommit", "false");
            // The commit itself runs on the thread that FormProgress starts, with lStateID passed
            // as the thread argument, while the dialog blocks here.
            FormProgress formPrsCommit = new FormProgress("提交变更", new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(threadCommit)), lStateID);
            if (formPrsCommit.ShowDialog() != DialogResult.OK)
                return bret;

            // threadCommit sets the variable to an empty string on success, which removes it in
            // .NET, so null or whitespace means success and "false" means failure.
            string strEnv = Environment.GetEnvironmentVariable("AlterCommit");
            if (string.IsNullOrWhiteSpace(strEnv))
                bret = true;
            else if (strEnv == "false")
                bret = false;
            return bret;
        }
        /// <summary>
        /// 提交线程
        /// </summary>
        /// <param name="obj"></param>
        void threadCommit(object obj)
        {
            // Runs on the progress-form thread and reports its outcome only through the
            // AlterCommit environment variable.
            FormProgress.SetTipInfo("正在提交当前变更动作,请勿关闭.");
            if (obj == null)
            {
                Environment.SetEnvironmentVariable("AlterCommit", "false");
                return;
            }

            long lStateID = -1;
            // The argument must parse as a state ID of at least 1; otherwise the failure is
            // recorded and nothing is written.
            if (!long.TryParse(obj.ToString(), out lStateID) || lStateID < 1)
            {
                Environment.SetEnvironmentVariable("AlterCommit", "false");
                return;
            }

            bool bret = false;
            int i = 0;
            int j = 0;
            long lHisRowID = 0;
            long lAppendRowID = 0;
            IVectorCls curCls = null;
            IVectorCls tmpCls = null;
            IVectorCls hisCls = null;
            long lPrjId = 0;
            DebugTool.yDebugStrTime("进入提交进程函数...");
            #region 新建、修改、或打来数据编辑后(图层可编辑问题已作处理--分析树变更操作和专家模型下)
            lPrjId = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
            int iLayerLen = mg_context.LayerInfos.Length;
            for (i = 0; i < iLayerLen; ++i)
            {
                // The first class pair found decides the layer kind, in the order simple feature,
                // annotation, object; layers without a complete pair are skipped.
                if (mg_context.LayerInfos[i].CurSFCls != null && mg_context.LayerInfos[i].TmpSFCls != null)
                {
                    curCls = mg_context.LayerInfos[i].CurSFCls;
                    tmpCls = mg_context.LayerInfos[i].TmpSFCls;
                    hisCls = mg_context.LayerInfos[i].HisSFCls;
                }
                else if (mg_context.LayerInfos[i].CurAnnCls != null && mg_context.LayerInfos[i].TmpAnnCls != null)
                {
                    curCls = mg_context.LayerInfos[i].CurAnnCls;
                    tmpCls = mg_context.LayerInfos[i].TmpAnnCls;
                    hisCls = mg_context.LayerInfos[i].HisAnnCls;
                }
                else if (mg_context.LayerInfos[i].CurOCls != null && mg_context.LayerInfos[i].TmpOCls != null)
                {
                    curCls = mg_context.LayerInfos[i].CurOCls;
                    tmpCls = mg_context.LayerInfos[i].TmpOCls;
                    hisCls = mg_context.LayerInfos[i].HisOCls;
                }
                else
                {
                    continue;
                }
                // The append and delete lists must be built before the counts below are read; a
                // layer with neither is skipped.
                AddAppendDeleteIDSByPro(mg_context.LayerInfos[i]);//通过对比分析得到增加和删除列表并写入到mg_context.LayerInfos[i].AppendIDs和mg_context.LayerInfos[i].DeleteIDs中

                if (mg_context.LayerInfos[i].AppendIDs.Count == 0
                    && mg_context.LayerInfos[i].DeleteIDs.Count == 0)
                    continue;

                int appendLen = mg_context.LayerInfos[i].AppendIDs.Count;
                if (appendLen > 0)
                {
                    DebugTool.yDebugStrTime("开始新增图元,个数:" + appendLen);
                    // New features are written in one add batch on the current class; each comes
                    // from the temporary class by its ID.
                    curCls.BeginBatch(BatchType.TypeAdd);
                    for (j = 0; j < appendLen; ++j)
                    {
                        long lappendRowID = mg_context.LayerInfos[i].AppendIDs[j];
                        IGeometry geo = null;
                        Record record = null;
                        GeomInfo geomInfo = null;

                        // A feature that cannot be read from the temporary class is skipped, and
                        // the false set here is overwritten by EndBatch's result.
                        if (!tmpCls.Get(lappendRowID, out geo, out record, out geomInfo))
                        {
                            bret = false;
                            continue;
                        }
                        // A committed feature starts living at this state: TO_STATEID is the new
                        // state ID and FROM_STATEID is 0.
                        record.SetFldFromStr("TO_STATEID", lStateID.ToString());
                        record.SetFldFromStr("FROM_STATEID", "0");
                        bool bLock = AlterCommonOper.getAlterState();
                        if (GApp.g_alterManageObj.bUsePrjLock && !bLock)
                        {
                            record.set_FldVal("PRJ_LOCK", lPrjId);
                        }
                        // When Get returns no geometry info, it is fetched separately so Append
                        // always receives one.
                        if (geomInfo == null)
                            geomInfo = tmpCls.GetInfo(lappendRowID);
                        // The ID returned by Append is kept in CurAddedIDs, so the context knows
                        // which current features this commit created.
                        lAppendRowID = curCls.Append(geo, record, geomInfo);
                        mg_context.LayerInfos[i].CurAddedIDs.Add(lAppendRowID);
                    }
                    
                    // A failed batch ends the whole layer loop, so later layers are not committed
                    // and the failure is reported.
                    bret = curCls.EndBatch();
                    if (!bret)
                    {
                        DebugTool.yDebugStrTime("新增图元信息失败!");
                        break;
                    }
                    DebugTool.yDebugStrTime("新增结束");
                }


                #region 标记数据被删除（删除的IDS必须是StateID=0的数据层）
                appendLen = mg_context.LayerInfos[i].DeleteIDs.Count;
                //剪切用到--删除图层
                if (appendLen > 0)
                {
                     
                    DebugTool.yDebugStrTime("开始删除图元,个数:" + appendLen);
                    // Deletion marks existing features instead of removing them: their
                    // FROM_STATEID is set to the state ID in one batched attribute update.
                    ObjectIDs delObjIds = new ObjectIDs();
                   
                    foreach (long item in mg_context.LayerInfos[i].DeleteIDs)
                    {
                        ObjectID objId = new ObjectID();
                        objId.Int64Val = item;
                        delObjIds.Append(objId);
                    }
                    // The record set is built from the ID list; if the IDs cannot be added, the
                    // loop stops with a failure.
                    RecordSet rcSet = new RecordSet(curCls);
                    bret = rcSet.AddSet(delObjIds);
                    if (!bret)
                    {
                        DebugTool.yDebugStrTime("获取要删除的图元信息失败!");
                        break;
                    }

                    // A current class without FROM_STATEID cannot be marked, and the layer then
                    // counts as failed.
                    int nStateId = BaseFldOper.bridadorGetFieldNo(curCls, "FROM_STATEID");
                    if (nStateId < 0)
                    {
                        bret = false;
                    }
                    else
                    {
                        short[] fieldNoList = new short[] { (short)nStateId };
                        // The batch buffer covers only the FROM_STATEID field, so each row added
                        // below supplies a single value.
                        var buff = curCls.BatUpdateAtt(fieldNoList);

                        rcSet.MoveFirst();
                        while (!rcSet.IsBOF && !rcSet.IsEOF)
                        {
                            Record rd = rcSet.Att;
                            if (rd == null)
                            {
                                rcSet.MoveNext();
                                continue;
                            }
                            object[] setValue = new object[] { lStateID };
                            // Rows whose attributes cannot be read are stepped over without being
                            // marked.
                            buff.AddRow(rcSet.CurrentID, setValue);
                            // Each deleted feature's TO_STATEID is collected as a related action
                            // ID, for example a feature with TO_STATEID 42 adds 42 to ActRelLst
                            // once.
                            var toStateIdObj = rd.get_FldVal("TO_STATEID");
                            if (toStateIdObj != null)
                            {
                                long nRelHisActID = Convert.ToInt64(toStateIdObj.ToString());
                                InsActRel2Dic(nRelHisActID);
                            }                      
                            rcSet.MoveNext();
                        }
                        // The buffered values are written only on flush; its result decides
                        // whether this layer's deletion succeeded.
                        bret = buff.FlushBuff();
                    }
                    if (!bret)
                    {
                        DebugTool.yDebugStrTime("删除图元信息失败!");
                        break;
                    }
                    DebugTool.yDebugStrTime("删除图元完成!");
                }  
                #endregion
            }
            DebugTool.yDebugStrTime("提交执行结束");
            #endregion

            // bret holds the result of the last batch, record-set or flush step that ran; it
            // starts false, so the outcome depends on at least one layer having changes to write.
            if (!bret)
                Environment.SetEnvironmentVariable("AlterCommit", "false");
            else
                Environment.SetEnvironmentVariable("AlterCommit", "");

        }
        /// <summary>
        /// 提交到离线数据
        /// </summary>
        /// <param name="lStateID"></param>
        /// <param name="dicOldID"></param>
        /// <param name="dicNewID"></param>
        /// <returns></returns>
        public override bool CommitOffLine(long lStateID, Dictionary<string, List<long>> dicOldID, Dictionary<string, List<long>> dicNewID)
        {
            // Both dictionaries map a layer name to feature IDs in that map layer's feature class;
            // only layers named in dicNewID are processed.
            if (dicNewID == null || dicOldID == null)
            {
                return false;
            }
            // Layers are taken from the currently open map by name, not from the context built in
            // IniContext.
            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map == null)
            {
                return false;
            }
            long curPrjId = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
            string lyrName = "";
            Record rd = null;
            long nGid = 0;
            int iLen1 = 0;
            int iLen2 = 0;
            List<long> listOld = new List<long>();
            List<long> listNew = new List<long>();
            foreach (var item in dicNewID)
            {
                lyrName = item.Key;
                // A layer present in both dictionaries first closes its old features, then opens
                // the new ones; a layer only in dicNewID just opens the new ones.
                if (dicOldID.ContainsKey(lyrName))
                {
                    listNew = item.Value;
                    iLen2 = listNew.Count;
                    listOld = dicOldID[lyrName];
                    iLen1 = listOld.Count;
                    
                    //目标数据层
                    MapLayer mapLayer = BaseMapOper.bridadorMapGetLayer(map, lyrName);
                    if (mapLayer == null)
                    {
                        continue;
                    }
                    SFeatureCls sfCls = mapLayer.GetData() as SFeatureCls;
                    if (sfCls == null)
                    {
                        continue;
                    }
                    //first loop
                    for (int i = 0; i < iLen1; i++)
                    {
                        // Old features whose attributes cannot be read are skipped.
                        nGid = listOld[i];
                        //把要素修改状态
                        rd = sfCls.GetAtt(nGid);
                        if (rd == null) continue;

                        string fromStateId = rd.GetFldToStr("FROM_STATEID");
                        // Only a feature still open, with FROM_STATEID exactly "0", is closed at
                        // the new state; any other value is kept, but the record is written back
                        // in both cases.
                        if (fromStateId == 0.ToString())
                        {
                            rd.SetFldFromStr("FROM_STATEID", lStateID.ToString());
                        }
                        // The return value of UpdateAtt is not checked, so a failed write here
                        // does not change the result.
                        sfCls.UpdateAtt(nGid, rd);
                    }

                    //再转换状态
                    for (int i = 0; i < iLen2; i++)
                    {
                        nGid = listNew[i];

                        //把要素修改状态
                        rd = sfCls.GetAtt(nGid);
                        if (rd == null) continue;

                        // New features get FROM_STATEID 0, TO_STATEID equal to the new state and
                        // this project's ID as PRJ_LOCK, all written as text.
                        rd.SetFldFromStr("FROM_STATEID", 0.ToString());
                        rd.SetFldFromStr("TO_STATEID", lStateID.ToString());
                        rd.SetFldFromStr("PRJ_LOCK", curPrjId.ToString());  
                        sfCls.UpdateAtt(nGid, rd);
                    }
                }
                else
                {
                    // Without old IDs for this layer only the new features are stamped, in the
                    // same way as above.
                    listNew = item.Value;
                    iLen2 = listNew.Count;

                    //目标数据层
                    MapLayer mapLayer = BaseMapOper.bridadorMapGetLayer(map, lyrName);
                    if (mapLayer == null)
                    {
                        continue;
                    }
                    SFeatureCls sfCls = mapLayer.GetData() as SFeatureCls;
                    if (sfCls == null)
                    {
                        continue;
                    }
                    for (int i = 0; i < iLen2; i++)
                    {
                        nGid = listNew[i];

                        //把要素修改状态
                        rd = sfCls.GetAtt(nGid);
                        if (rd == null) continue;

                        rd.SetFldFromStr("FROM_STATEID", 0.ToString());
                        rd.SetFldFromStr("TO_STATEID", lStateID.ToString());
                        rd.SetFldFromStr("PRJ_LOCK", curPrjId.ToString());
                        sfCls.UpdateAtt(nGid, rd);
                    }
                }
            }
            // The result is true whenever the dictionaries and the map exist, regardless of
            // skipped layers or failed updates.
            return true;
        }




        #endregion
    }
}
