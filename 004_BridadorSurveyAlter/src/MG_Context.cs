/*
 * Builds and releases the working state of one change operation. The constructor keeps the
 * AO_Info_Active and reads the current sheet display name from the subject ini. InitConText then
 * fills LayerInfos with one entry per configured layer, taken from the current map or, when
 * bAlterByDataCenter is set beforehand, found through CDBLayer using strClassifyInfo. Both paths
 * normalize layer names, write them back into aoInfo and open history and temporary datasets per
 * class. The lookup methods search LayerInfos afterwards, and ClearContext closes those datasets
 * and disposes the layers the data-center path created.
 */
using System;
using System.Collections.Generic;
using System.Text;

using MapGIS.GeoObjects;
using MapGIS.GeoDataBase;
using Bridador.BaseAlter;
using Bridador.BaseOper;
using Bridador.Subject;

using Bridador.BaseGisOper;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using MapGIS.GeoMap;
using DevExpress.XtraEditors;
using System.Data;

namespace Bridador.SurveyAlter
{
    public class MG_Context
    {
        /// <summary>
        /// 变更操作信息
        /// </summary>
        public AO_Info_Active aoInfo = null;
        /// <summary>
        /// 变更名称
        /// </summary>
        public string strActName;
        /// <summary>
        /// 当前图件
        /// </summary>
        public string strCurTj;
        /// <summary>
        /// 操作图层信息
        /// </summary>
        public MG_LayerInfo[] LayerInfos = null;
        /// <summary>
        /// 附加的标识数据，一般用来传递临时的上下文信息。
        /// </summary>
        public object Tag = null;
        /// <summary>
        /// 多专题数据标志
        /// </summary>
        public bool bAlterByDataCenter = false;
        /// <summary>
        /// 变更多专题分类信息
        /// </summary>
        public string strClassifyInfo = "";
        /// <summary>
        /// 创建变更分析的context
        /// </summary>
        /// <param name="aoInfo">变更操作信息</param>
        public MG_Context(AO_Info_Active aoInfo)
        {
            // aoInfo must not be null: its action name is read right away, before InitConText's
            // own null check can run.
            this.aoInfo = aoInfo;
            this.strActName = aoInfo.m_strActName;

            // The sheet name comes from key 图件显示名称 in section 当前图件 of the subject ini, read into a
            // 255-character buffer with an empty default, so strCurTj is empty when the key is
            // absent.
            string szIni = BridadorSysSubject.GetSysSubjectIni();
            StringBuilder szSection = new StringBuilder(255);

            BaseOperate.GetPrivateProfileString("当前图件", "图件显示名称", "", szSection, 255, szIni);
            this.strCurTj = szSection.ToString();
        }

        /// <summary>
        /// 初始化context，加载图层, 返回true表示可以执行，返回false表示不可执行
        /// </summary>
        public bool InitConText()
        {
            // Without any configured layers nothing is loaded and LayerInfos stays null, which
            // also makes ClearContext return false.
            if (aoInfo == null || aoInfo.aoLayers == null || aoInfo.aoLayers.Length == 0)
            {
                return false;
            }
            // bAlterByDataCenter, and for that path strClassifyInfo, must be set before this call;
            // they default to false and an empty string.
            if (bAlterByDataCenter)
            {
                return InitConTextDataCenter();
            }
            else
            {
                return InitConTextByMap();
            }
           
        }
        /// <summary>
        /// 从图面获取图层的初始化InitConText
        /// </summary>
        /// <returns></returns>
        public bool InitConTextByMap()
        {
            // Repeats the guard of InitConText because this method is public and can be called on
            // its own.
            if (aoInfo == null || aoInfo.aoLayers == null || aoInfo.aoLayers.Length == 0)
            {
                return false;
            }
            int nLyrCnt = aoInfo.aoLayers.Length;

            // A new array is made on each call, indexed like aoInfo.aoLayers so the second loop
            // below can pair the two by i.
            LayerInfos = new MG_LayerInfo[nLyrCnt];
            MapLayer userLyr = null;
            MG_LayerInfo mgli = null;

            // These suffixes derive each class's history dataset URL from its current URL in the
            // switch below.
            string strSubfix_Formal = @"_formal";
            string strSubfix_Alter = @"_alter";
            string strSubfix_His = @"_history";

            for (int i = 0; i < nLyrCnt; i++)
            {
                // Every index gets an entry before any lookup, so entries for layers skipped later
                // still carry their names and query conditions.
                mgli = new MG_LayerInfo();
                LayerInfos[i] = mgli;
                mgli.strLayerName = aoInfo.aoLayers[i].strLayerName;
                mgli.strAttCond1 = aoInfo.aoLayers[i].strAttCond1;
                mgli.strAttCond2 = aoInfo.aoLayers[i].strAttCond2;
                mgli.strSpaCond = aoInfo.aoLayers[i].strSpaCond;
                mgli.isTop = aoInfo.aoLayers[i].bIsTop;
                mgli.dFindEsp = aoInfo.aoLayers[i].dFindEsp;

                mgli.strSubject = AlterCommonOper.GetSubjectByLyrName(mgli.strLayerName);
                //修改图层名称，替换图层名称中的一些特殊字符，
                //必须首先获取mgli.strSubject，否在获取不到mgli.strSubject
                DebugTool.yDebugStr("ModifyLyrName = " + mgli.strLayerName);
                mgli.strLayerName = AlterCommonOper.ModifyLyrName(mgli.strLayerName);
                DebugTool.yDebugStr("ModifyLyrName = " + mgli.strLayerName);

                //因为变更参数处理 所有的安装的引擎都需要
                aoInfo.aoLayers[i].strCalInfo = AlterCommonOper.GetCalInfo(mgli.strSubject);
                
                // When the layer's subject yields no calculation info, the current subject's info
                // is used instead.
                if (string.IsNullOrEmpty(aoInfo.aoLayers[i].strCalInfo))
                {
                    aoInfo.aoLayers[i].strCalInfo = AlterCommonOper.GetCurSubjectCalInfo();
                }
                //赋值给aoInfo本身，供OPM使用
                aoInfo.aoLayers[i].strLayerName = mgli.strLayerName;

                // Reset on each pass so a layer found for the previous entry is never reused when
                // neither GApp.g_map nor GApp.g_app is set.
                userLyr = null;
                // GApp.g_map takes precedence; the current map of GApp.g_app is consulted only
                // when g_map is null.
                if (GApp.g_map != null)
                {
                    userLyr = BaseMapOper.bridadorMapGetLayer(GApp.g_map, mgli.strLayerName, true);
                }
                else if (GApp.g_app != null)
                {
                    userLyr = BaseGlobalOper.bridadorMapCurGetLayer(mgli.strLayerName);
                }

                // A layer that cannot be found leaves this entry's class fields null and the loop
                // moves on; the method still returns true at the end.
                if (userLyr == null)
                {
                    DebugTool.yDebugStr("变更取图层失败：" + mgli.strLayerName);
                    continue;
                }
                // With verification on, a class named X_alter must have X_formal in the same
                // database, for example roads_alter needs roads_formal; otherwise a message box is
                // shown and the method returns false, with LayerInfos filled only up to this
                // entry.
                if (GApp.g_alterManageObj.bUseAlterVerify)
                {
                    string sClsName = userLyr.GetData().ClsName;
                    if (sClsName.EndsWith("_alter"))
                    {
                        DataBase pDB = userLyr.GetData().DataBase;
                        string sLyrName_Formal = sClsName.Substring(0, sClsName.Length - "_alter".Length) + "_formal";
                        DataBaseOperateResult db_res1 = new DataBaseOperateResult();
                        if (pDB.ExistCls(sLyrName_Formal, db_res1))
                        {

                        }
                        else
                        {
                            XtraMessageBox.Show(string.Format("变更层'{0}'不存在入库层", userLyr.Name));
                            return false;
                        }
                    }
                }
                // Only annotation, spatial and attribute-table classes get class fields set; any
                // other type keeps just LayerType.
                mgli.LayerType = userLyr.ClsType;
                switch (userLyr.ClsType)
                {
                    case XClsType.ANNOCHN:
                        {                            
                            // The as-cast leaves CurAnnCls null when the layer's data is not an
                            // AnnotationCls, and then no history class is opened.
                            mgli.CurAnnCls = userLyr.GetData() as AnnotationCls;
                            if (mgli.CurAnnCls != null)
                            {
                                // History URL rule: a trailing _alter or _formal is replaced by
                                // _history, and any other URL has _history appended; for example
                                // .../roads_alter and .../roads_formal both give
                                // .../roads_history, and .../roads also gives .../roads_history.
                                string strFormalAlter = mgli.CurAnnCls.URL;
                                //匹配规则：变更_alter   入库_formal  历史库__history
                                if (strFormalAlter.EndsWith(strSubfix_Alter))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Alter.Length) + strSubfix_His;
                                }
                                else if (strFormalAlter.EndsWith(strSubfix_Formal))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Formal.Length) + strSubfix_His;
                                }
                                else
                                {
                                    strFormalAlter = strFormalAlter + strSubfix_His;
                                }

                                // A history class that fails to open is closed and set to null, so
                                // a null HisAnnCls means no history dataset is available for this
                                // layer.
                                mgli.HisAnnCls = new AnnotationCls();
                                if (!mgli.HisAnnCls.Open(strFormalAlter))
                                {
                                    mgli.HisAnnCls.Close();
                                    mgli.HisAnnCls = null;
                                }
                            }
                          
                            mgli.TmpAnnCls = new AnnotationCls();
                            // LayerInfos[i] is this same entry, so the temporary class opened once
                            // below replaces the object created above.

                            //额外的临时注记图层，用于耕地地类对应
                            LayerInfos[i].TmpAnnCls = AlterCommonOper.OpenTmpAnnCls(LayerInfos[i].CurAnnCls, null, null);
                            break;
                        }

                    case XClsType.SPATIAL:
                        {
                            mgli.CurSFCls = userLyr.GetData() as SFeatureCls;
                            if (mgli.CurSFCls != null)
                            {
                                // Same suffix rule as the annotation case; a failed open leaves
                                // HisSFCls null.
                                string strFormalAlter = mgli.CurSFCls.URL;
                                if (strFormalAlter.EndsWith(strSubfix_Alter))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Alter.Length) + strSubfix_His;
                                }
                                else if (strFormalAlter.EndsWith(strSubfix_Formal))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Formal.Length) + strSubfix_His;
                                }
                                else
                                {
                                    strFormalAlter = strFormalAlter + strSubfix_His;
                                }

                                mgli.HisSFCls = new SFeatureCls();
                                if (!mgli.HisSFCls.Open(strFormalAlter))
                                {
                                    mgli.HisSFCls.Close();
                                    mgli.HisSFCls = null;
                                }
                            }
                           
                            break;
                        }
                    case XClsType.ATTRTAB:
                        {
                            mgli.CurOCls = userLyr.GetData() as ObjectCls;
                            if (mgli.CurOCls != null)
                            {
                                // Attribute tables follow the same history rule, and HisOCls stays
                                // null when its open fails.
                                string strFormalAlter = mgli.CurOCls.URL;
                                if (strFormalAlter.EndsWith(strSubfix_Alter))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Alter.Length) + strSubfix_His;
                                }
                                else if (strFormalAlter.EndsWith(strSubfix_Formal))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Formal.Length) + strSubfix_His;
                                }
                                else
                                {
                                    strFormalAlter = strFormalAlter + strSubfix_His;
                                }

                                mgli.HisOCls = new ObjectCls();
                                if (!mgli.HisOCls.Open(strFormalAlter))
                                {
                                    mgli.HisOCls.Close();
                                    mgli.HisOCls = null;
                                }
                            }
                           
                            break;
                        }
                }
            }

            //打开图面上的图层的关联属性表            
            for (int i = 0; i < aoInfo.aoLayers.Length; i++)
            {
                //取得与图层同名的属性表的引用
                LayerInfos[i].TmpSFCls = AlterCommonOper.OpenTmpCls(LayerInfos[i].CurSFCls, null, null);
                // This loop covers every entry, including ones skipped above whose class fields
                // are still null. tmpDB is local, so only the opened temporary class is kept, not
                // the database reference returned through it.
                DataBase tmpDB = null;
                LayerInfos[i].TmpOCls = BaseClsOper.bridadorOpenTempClsFromCls(LayerInfos[i].CurOCls, ref tmpDB) as ObjectCls;
            }

            // True here only means every entry was created; callers must check each entry's class
            // fields to know which layers were actually found.
            return true;
        }
        /// <summary>
        /// Data-center counterpart of InitConTextByMap: layers are located through CDBLayer using
        /// strClassifyInfo instead of the map, each is opened as a new VectorLayer held in
        /// lstMapLyr, and no _alter/_formal verification is done; history and temporary datasets
        /// are opened the same way.
        /// </summary>
        public bool InitConTextDataCenter()
        {
            if (aoInfo == null || aoInfo.aoLayers == null || aoInfo.aoLayers.Length == 0)
            {
                return false;
            }
            int nLyrCnt = aoInfo.aoLayers.Length;

            LayerInfos = new MG_LayerInfo[nLyrCnt];
            MapLayer userLyr = null;
            MG_LayerInfo mgli = null;

            string strSubfix_Formal = @"_formal";
            string strSubfix_Alter = @"_alter";
            string strSubfix_His = @"_history";
           
            for (int i = 0; i < nLyrCnt; i++)
            {
                mgli = new MG_LayerInfo();
                LayerInfos[i] = mgli;
                mgli.strLayerName = aoInfo.aoLayers[i].strLayerName;
                mgli.strAttCond1 = aoInfo.aoLayers[i].strAttCond1;
                mgli.strAttCond2 = aoInfo.aoLayers[i].strAttCond2;
                mgli.strSpaCond = aoInfo.aoLayers[i].strSpaCond;
                mgli.isTop = aoInfo.aoLayers[i].bIsTop;
                mgli.dFindEsp = aoInfo.aoLayers[i].dFindEsp;

                mgli.strSubject = AlterCommonOper.GetSubjectByLyrName(mgli.strLayerName);
                //修改图层名称，替换图层名称中的一些特殊字符，
                //必须首先获取mgli.strSubject，否在获取不到mgli.strSubject
                DebugTool.yDebugStr("ModifyLyrName = " + mgli.strLayerName);
                mgli.strLayerName = AlterCommonOper.ModifyLyrName(mgli.strLayerName);
                DebugTool.yDebugStr("ModifyLyrName = " + mgli.strLayerName);

                //因为变更参数处理 所有的安装的引擎都需要
                aoInfo.aoLayers[i].strCalInfo = AlterCommonOper.GetCalInfo(mgli.strSubject);

                if (string.IsNullOrEmpty(aoInfo.aoLayers[i].strCalInfo))
                {
                    aoInfo.aoLayers[i].strCalInfo = AlterCommonOper.GetCurSubjectCalInfo();
                }
                //赋值给aoInfo本身，供OPM使用
                aoInfo.aoLayers[i].strLayerName = mgli.strLayerName;
                Dictionary<string, List<string>> thematicAndTableName = new Dictionary<string, List<string>>();//专题到表名的匹配
                // strClassifyInfo is read as key:value items separated by ',' or ';'; for example
                // 专题:A,k:B maps 专题 to [A] and k to [B] and sets szType to A. Items without a colon
                // are skipped, parts after the second are ignored, and an empty strClassifyInfo
                // yields no items and an empty szType.
                string[] thematicAndTableNames = strClassifyInfo.Split(new char[] { ',', ';' });
                string szType = "";
                for (int j = 0; j < thematicAndTableNames.Length; j++)
                {
                    string[] ttn = thematicAndTableNames[j].Split(new char[] { ':' });
                    if (ttn.Length < 2)
                    {
                        continue;
                    }
                    if (ttn[0] == "专题")
                    {
                        szType = ttn[1];
                    }
                    List<string> tableNames = new List<string>() { ttn[1] };
                    // Dictionary.Add throws ArgumentException on a repeated key, so each key may
                    // appear only once in strClassifyInfo.
                    thematicAndTableName.Add(ttn[0], tableNames);
                }
                // The normalized layer name goes under key 图层简称标注, so strClassifyInfo must not use
                // that key itself; the dictionary is rebuilt for every layer and differs only in
                // this entry.
                thematicAndTableName.Add("图层简称标注", new List<string>() { mgli.strLayerName });//专题到表名的匹配
                // No rows skips this entry; otherwise only the first row is used to build the
                // layer URL.
                DataRow[] curLayerInfo = CDBLayer.GetLayerInfosEx(szType, thematicAndTableName);//获取图层信息
                if (curLayerInfo == null || curLayerInfo.Length == 0)
                {
                    DebugTool.yDebugStr("变更取图层失败：" + mgli.strLayerName);
                    continue;
                }
                string str = CDBLayer.GetUrlByDataRow(curLayerInfo[0]);
                // A fresh VectorLayer is connected to that URL for each entry and is not placed on
                // any map.
                VectorLayer lyr = new MapGIS.GeoMap.VectorLayer(VectorLayerType.CLASSPOINT);
                lyr.URL = str;
                lyr.ConnectData();

                QueryDef qd = new QueryDef();
                // The display condition keeps only records whose FROM_STATEID is 0.
                qd.Filter = "FROM_STATEID =0";
                lyr.SetDispCondition(qd);

                IVectorCls pIVecterCls = lyr.GetData() as IVectorCls;
                // Added before the checks below, so layers for skipped entries are still detached
                // and disposed by ClearContext.
                lstMapLyr.Add(lyr);
                // A null URL or data that is not an IVectorCls skips the entry, leaving its class
                // fields null.
                if (str == null || pIVecterCls == null)
                {
                    DebugTool.yDebugStr("变更取图层失败：" + mgli.strLayerName);
                    continue;
                }
              
                // From here each class type is handled as in InitConTextByMap, casting from
                // pIVecterCls instead of the map layer's data.
                mgli.LayerType = pIVecterCls.ClsType;
                switch (pIVecterCls.ClsType)
                {
                    case XClsType.ANNOCHN:
                        {
                            mgli.CurAnnCls = pIVecterCls as AnnotationCls;
                            if (mgli.CurAnnCls != null)
                            {
                                string strFormalAlter = mgli.CurAnnCls.URL;
                                //匹配规则：变更_alter   入库_formal  历史库__history
                                if (strFormalAlter.EndsWith(strSubfix_Alter))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Alter.Length) + strSubfix_His;
                                }
                                else if (strFormalAlter.EndsWith(strSubfix_Formal))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Formal.Length) + strSubfix_His;
                                }
                                else
                                {
                                    strFormalAlter = strFormalAlter + strSubfix_His;
                                }

                                // A failed history open leaves HisAnnCls null, as in the map path.
                                mgli.HisAnnCls = new AnnotationCls();
                                if (!mgli.HisAnnCls.Open(strFormalAlter))
                                {
                                    mgli.HisAnnCls.Close();
                                    mgli.HisAnnCls = null;
                                }
                            }

                            // This object is replaced by the result of OpenTmpAnnCls right after
                            // it.
                            mgli.TmpAnnCls = new AnnotationCls();

                            //额外的临时注记图层，用于耕地地类对应
                            LayerInfos[i].TmpAnnCls = AlterCommonOper.OpenTmpAnnCls(LayerInfos[i].CurAnnCls, null, null);
                            break;
                        }

                    case XClsType.SPATIAL:
                        {
                            mgli.CurSFCls = pIVecterCls as SFeatureCls;
                            if (mgli.CurSFCls != null)
                            {
                                string strFormalAlter = mgli.CurSFCls.URL;
                                if (strFormalAlter.EndsWith(strSubfix_Alter))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Alter.Length) + strSubfix_His;
                                }
                                else if (strFormalAlter.EndsWith(strSubfix_Formal))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Formal.Length) + strSubfix_His;
                                }
                                else
                                {
                                    strFormalAlter = strFormalAlter + strSubfix_His;
                                }

                                // Same _history URL rule as the map path; HisSFCls stays null when
                                // the open fails.
                                mgli.HisSFCls = new SFeatureCls();
                                if (!mgli.HisSFCls.Open(strFormalAlter))
                                {
                                    mgli.HisSFCls.Close();
                                    mgli.HisSFCls = null;
                                }
                            }

                            break;
                        }
                    case XClsType.ATTRTAB:
                        {
                            mgli.CurOCls = pIVecterCls as ObjectCls;
                            if (mgli.CurOCls != null)
                            {
                                string strFormalAlter = mgli.CurOCls.URL;
                                if (strFormalAlter.EndsWith(strSubfix_Alter))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Alter.Length) + strSubfix_His;
                                }
                                else if (strFormalAlter.EndsWith(strSubfix_Formal))
                                {
                                    strFormalAlter = strFormalAlter.Substring(0, strFormalAlter.Length - strSubfix_Formal.Length) + strSubfix_His;
                                }
                                else
                                {
                                    strFormalAlter = strFormalAlter + strSubfix_His;
                                }

                                // HisOCls likewise stays null when the derived history table
                                // cannot be opened.
                                mgli.HisOCls = new ObjectCls();
                                if (!mgli.HisOCls.Open(strFormalAlter))
                                {
                                    mgli.HisOCls.Close();
                                    mgli.HisOCls = null;
                                }
                            }

                            break;
                        }
                }
            }

            //打开图面上的图层的关联属性表            
            for (int i = 0; i < aoInfo.aoLayers.Length; i++)
            {
                //取得与图层同名的属性表的引用
                LayerInfos[i].TmpSFCls = AlterCommonOper.OpenTmpCls(LayerInfos[i].CurSFCls, null, null);
                // Temporary classes are opened for every entry, including skipped ones, and tmpDB
                // is again not kept.
                DataBase tmpDB = null;
                LayerInfos[i].TmpOCls = BaseClsOper.bridadorOpenTempClsFromCls(LayerInfos[i].CurOCls, ref tmpDB) as ObjectCls;
            }

            // As in the map path, true does not mean every layer was found.
            return true;
        }
        /// <summary>
        /// 获取矢量层
        /// </summary>
        /// <param name="strLyrName"></param>
        /// <returns></returns>
        public MapLayer GetCurLayer(string strLyrName)
        {
            string strSubject = "";
            string strRealLyrName = "";
            string calInfoName = "";
            MapLayer layer = null;
            if (string.IsNullOrEmpty(strLyrName))
            {
                return null;
            }
            // The name may be written as subject;layer: for S;L the subject is S and the layer
            // name L, parts after the second are ignored, and a name without ';' is used whole
            // with an empty subject.
            string[] strs = strLyrName.Split(new char[] { ';' });
            if (strs.Length > 1)
            {
                strSubject = strs[0];
                strRealLyrName = strs[1];
            }
            else
            {
                strRealLyrName = strLyrName;
            }
            DebugTool.yDebugStr("strRealLyrName=" + strRealLyrName);
            // Lookup order: calculation info for the subject, then the current subject's info, and
            // only when both are empty the layer of that name on the current map; the name is not
            // passed through ModifyLyrName here, unlike in GetLayerInfo.
            calInfoName = AlterCommonOper.GetCalInfo(strSubject);
            if (string.IsNullOrEmpty(calInfoName))
            {
                calInfoName = AlterCommonOper.GetCurSubjectCalInfo();
                if (string.IsNullOrEmpty(calInfoName))
                {
                    layer = BaseGlobalOper.bridadorMapCurGetLayer(strRealLyrName);
                }
                else
                {
                    layer = AlterCommonOper.GetLayerByCalInfo(calInfoName, strRealLyrName);
                }
            }
            else
            {
                layer = AlterCommonOper.GetLayerByCalInfo(calInfoName, strRealLyrName);
            }
            return layer;
        }

        /// <summary>
        /// 操作结束前执行的
        /// </summary>
        public bool ClearContext()
        {
            // Returns false only when LayerInfos is null, which also leaves lstMapLyr untouched;
            // otherwise it returns true even after a caught exception, in which case the rest of
            // the cleanup is skipped.
            try
            {
                DebugTool.yDebugStr("MG_Context.ClearContext()");
                if (LayerInfos == null)
                {
                    return false;
                }
                //先关闭临时数据库
                for (int i = 0; i < LayerInfos.Length; i++)
                {
                    // Each field is set to null after closing, and HasOpen is checked first, so a
                    // second ClearContext call finds nothing left to close here.
                    if (LayerInfos[i].TmpSFCls != null)
                    {
                        if (LayerInfos[i].TmpSFCls.HasOpen())
                        {
                            LayerInfos[i].TmpSFCls.Close();
                        }
                        LayerInfos[i].TmpSFCls = null;
                    }
                    if (LayerInfos[i].TmpAnnCls != null)
                    {
                        if (LayerInfos[i].TmpAnnCls.HasOpen())
                        {
                            LayerInfos[i].TmpAnnCls.Close();
                        }
                        LayerInfos[i].TmpAnnCls = null;
                    }
                    if (LayerInfos[i].TmpOCls != null)
                    {
                        if (LayerInfos[i].TmpOCls.HasOpen())
                        {
                            LayerInfos[i].TmpOCls.Close();
                        }
                        LayerInfos[i].TmpOCls = null;
                    }
                }

                // The spatial, annotation and table history datasets are closed here.
                for (int i = 0; i < LayerInfos.Length; i++)
                {
                    if (LayerInfos[i].HisSFCls != null)
                    {
                        if (LayerInfos[i].HisSFCls.HasOpen())
                        {
                            LayerInfos[i].HisSFCls.Close();
                        }
                        LayerInfos[i].HisSFCls = null;
                    }
                    if (LayerInfos[i].HisAnnCls != null)
                    {
                        if (LayerInfos[i].HisAnnCls.HasOpen())
                        {
                            LayerInfos[i].HisAnnCls.Close();
                        }
                        LayerInfos[i].HisAnnCls = null;
                    }
                    if (LayerInfos[i].HisOCls != null)
                    {
                        if (LayerInfos[i].HisOCls.HasOpen())
                        {
                            LayerInfos[i].HisOCls.Close();
                        }
                        LayerInfos[i].HisOCls = null;
                    }
                }
                // Each layer is detached from its data before disposal, and the list is then
                // cleared so a second call does not dispose the same layers again.
                foreach (var item in lstMapLyr)
                {
                    item.DetachData();
                    item.Dispose();       
                }
                lstMapLyr.Clear();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }

            return true;
        }
        /// <summary>
        /// Holds the VectorLayers created by InitConTextDataCenter; the map path never adds to it,
        /// and ClearContext detaches, disposes and empties it.
        /// </summary>
        List<MapLayer> lstMapLyr = new List<MapLayer>();
        /// <summary>
        /// 根据指定几何类型获取顶层图层信息
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        public MG_LayerInfo GetTopLayerInfo(MapGIS.GeoObjects.GeomType Type)
        {
            // Returns the first entry, in LayerInfos order, that is marked top and whose spatial
            // class has the given geometry type; entries without CurSFCls, such as annotation,
            // table or unfound layers, are skipped, and null comes back when nothing matches or
            // LayerInfos is null.
            MG_LayerInfo MGL = null;
            if (LayerInfos != null)
            {
                int iCnt = LayerInfos.Length;
                for (int nIndex = 0; nIndex < iCnt; nIndex++)
                {
                    if (LayerInfos[nIndex].CurSFCls == null)
                    {
                        continue;
                    }
                    if (LayerInfos[nIndex].isTop && Type == LayerInfos[nIndex].CurSFCls.GeomType)
                    {
                        MGL = LayerInfos[nIndex];
                        break;
                    }
                }
            }
            return MGL;
        }

        /// <summary>
        /// 获取对应图层信息(带图层名称)
        /// </summary>
        /// <param name="strLayerName"></param>
        /// <returns></returns>
        public MG_LayerInfo GetLayerInfo(string strLayerName)
        {
            if (strLayerName == null)
            {
                return null;
            }

            MG_LayerInfo ret = null;
            string strCurSubject = "";
            // For subject;layer input the subject narrows the match; otherwise an entry of any
            // subject can match.
            string[] strs = strLayerName.Split(new char[] { ';' });
            if (strs.Length > 1)
            {
                strCurSubject = strs[0];
            }
                        
            // The whole input, subject prefix included, goes through ModifyLyrName, the same step
            // InitConText applied to the stored names, before comparing.
            string strMap = AlterCommonOper.ModifyLyrName(strLayerName);
            if (LayerInfos != null)
            {
                // The first matching entry wins, so with duplicate names and no subject the
                // earlier layer is returned.
                for (int nIndex = 0; nIndex < LayerInfos.Length; nIndex++)
                {
                    if (!string.IsNullOrEmpty(strCurSubject))
                    {
                        if (LayerInfos[nIndex].strSubject == strCurSubject)
                        {
                            if (LayerInfos[nIndex].strLayerName == strMap)
                            {
                                ret = LayerInfos[nIndex];
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (LayerInfos[nIndex].strLayerName == strMap)
                        {
                            ret = LayerInfos[nIndex];
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 根据图层名和专题名获取对应图层信息
        /// </summary>
        /// <param name="strLayerName"></param>
        /// <returns></returns>
        public MG_LayerInfo GetTmpLayerInfo(string strLayerName)
        {
            // Gives exactly what GetLayerInfo gives; there is no separate lookup for temporary
            // classes.
            return GetLayerInfo(strLayerName);
        }
    }
}
