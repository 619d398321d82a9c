/*
 * Runs the batch sheet-update interaction. A SetMultiIATool overload stores the caller's text and
 * either a range-feature OID or a project name, then calls IAFinished. GetTmpSfclsByToolRes later
 * turns that state into a temporary layer of working-layer features. The range comes from the
 * global range layer GApp.g_bgfwSfcls, narrowed in this order of precedence: by GApp._strPrjName,
 * then by _strAlerPrjName, then by _curOid_6x. A narrowed range is cached in _sfcls_temp6x, which
 * SetMultiIATool and Release drop through Clear6xSfcls.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseAlter;
    using Bridador.BaseGisOper;
    using Bridador.BaseOper;
    using MapGIS.Analysis.SpatialAnalysis;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects;
    using MapGIS.GeoObjects.Att;
    using MapGIS.GeoObjects.Geometry;
    using MapGIS.GeoObjects.Info;
    using MapGIS.GISControl;
    using MapGIS.GeoMap;
    using MapGIS.PluginEngine;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Remoting.Messaging;

    public class MG_IA_MULTIPLE : MG_AlterIATool
    {
        public MG_IA_MULTIPLE(Bridador.BaseAlter.AO_Info_IATool iaInfo, MapGIS.GISControl.MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {
        }

        //新建交互工具
        public override bool CreateIATool()
        {
            // Nothing is built here; the working state is set by the SetMultiIATool overloads.
            return true;
        }

        //取消交互工具
        public override bool SetIATool()
        {
            // Always returns false; only the SetMultiIATool overloads prepare this tool.
            return false;
        }

        /// <summary>
        /// 设置批量图幅更新多交互工具
        /// </summary>
        /// <param name="strText">字符串</param>
        /// <param name="oid">当前交互要素OID</param>
        /// <returns></returns>
        public override bool SetMultiIATool(string strText, long oid)
        {
            // The environment variable and all three selection fields are blanked first, so a
            // rejected call leaves no text, OID or project name from an earlier call for
            // GetTmpSfclsByToolRes to use.
            Environment.SetEnvironmentVariable("SetMultiIATool", "");

            _strText = "";
            _strAlerPrjName = "";
            _curOid_6x = 0;

            // Dropping the cached range class lets the next GetTmpSfclsByToolRes build a fresh
            // one, because that method only builds it while the cache is null.
            Clear6xSfcls();

            // Only the first entry of strArrIALayer is checked, and it must equal JXFILE exactly
            // before the OID and text are kept and IAFinished is called.
            if(_iaInfo.strArrIALayer[0] == "JXFILE")
            {
                _curOid_6x = oid;
                _strText = strText;

                IAFinished();
            }
            else
            {
                DebugTool.yDebugStr("IA_MULTIPLE交互时，basecls需设置为JXFILE");
            }

            // Returns false on both paths, including after IAFinished.
            return false;
        }

        /// <summary>
        /// 设置批量图幅更新多交互工具
        /// </summary>
        /// <param name="strText">字符串</param>
        /// <param name="strAlterPrjName">交互项目名称</param>
        /// <returns></returns>
        public override bool SetMultiIATool(string strText, string strAlterPrjName)
        {
            // Text and OID are reset as in the OID overload, but _strAlerPrjName is only written
            // inside the JXFILE branch. A stored name makes GetTmpSfclsByToolRes take its
            // project-name branch unless GApp._strPrjName is set.
            Environment.SetEnvironmentVariable("SetMultiIATool", "");

            _strText = "";
            _curOid_6x = 0;

            Clear6xSfcls();

            if (_iaInfo.strArrIALayer[0] == "JXFILE")
            {
                _strAlerPrjName = strAlterPrjName;
                _strText = strText;

                IAFinished();
            }
            else
            {
                DebugTool.yDebugStr("IA_MULTIPLE交互时，basecls需设置为JXFILE");
            }

            return false;
        }

        /// <summary>
        /// This variant stores no OID or project name, so GetTmpSfclsByToolRes can only produce a
        /// result when GApp._strPrjName is set.
        /// </summary>
        public override bool SetMultiIATool(string strText)
        {
            Environment.SetEnvironmentVariable("SetMultiIATool", "");

            _strText = "";
            _strAlerPrjName = "";
            _curOid_6x = 0;

            Clear6xSfcls();

            if (_iaInfo.strArrIALayer[0] == "JXFILE")
            {              
                _strText = strText;

                IAFinished();
            }
            else
            {
                DebugTool.yDebugStr("IA_MULTIPLE交互时，basecls需设置为JXFILE");
            }

            return false;
        }

        /// <summary>
        /// 获取交互工具内存对象
        /// </summary>
        /// <returns></returns>
        public override object GetIAObj()
        {
            // This tool has no in-memory interaction object, so it returns null.
            return null;
        }

        /// <summary>
        /// 根据交互工具产生的裁剪线，获取连接临时SFCLS
        /// </summary>
        /// <param name="strLyrName">后台数据连接时参考的矢量图层名称with2.x版本</param>
        /// <param name="sfclsCur">空间数据层</param>
        /// <param name="sfclsTmp">连接临时层</param>
        /// <param name="copyIDs">连接的OID列表</param>
        /// <param name="spaType">连接方式参数1</param>
        /// <param name="strAtt1">连接方式参数1</param>
        /// <param name="strAtt2">连接方式参数2</param>
        /// <returns></returns>
        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            bool bRet = false;

            DebugTool.yDebugStrTime("IA_MULTIPLE获取临时层:" + strLyrName);

            Map mMap = null;

            // With a host application, the current map comes from BaseGlobalOper; otherwise the
            // global GApp.g_map is used. The map is only null-checked, but without it no temporary
            // layer is produced.
            if (GApp.g_app != null)
            {
                mMap = BaseGlobalOper.bridadorGetCurMap(null);
            }
            else
            {
                mMap = GApp.g_map;
            }

            if (mMap != null)
            {
                // Publishes a progress message through the ThreadStatus environment variable,
                // prefixed with the text stored by SetMultiIATool.
                Environment.SetEnvironmentVariable("ThreadStatus", string.Format("{0} 正在筛选图元..", _strText));

                SFeatureCls sfclsBgFw = null;

                sfclsBgFw = GApp.g_bgfwSfcls; //目前打开的多交互的图层

                // A missing or empty range layer leaves bRet false and skips every branch below.
                if (sfclsBgFw != null && sfclsBgFw.Count > 0)
                {
                    // The temporary database is opened before the branches and freed after them,
                    // even in the global-project branch, which does not use it.
                    DataBase tmpdb = DataBase.OpenTempDB();

                    // A global project name wins over the stored project name, which wins over the
                    // stored OID. When none of them applies, bRet stays false.
                    if (!string.IsNullOrWhiteSpace(GApp._strPrjName))
                    {
                        bRet = GetTmpSfclsCurMultiAlter(sfclsCur, sfclsTmp, sfclsBgFw, ref copyIDs, dRadius);
                    }
                    else if(!string.IsNullOrWhiteSpace(_strAlerPrjName))
                    {
                        if(tmpdb != null)
                        {
                            // The narrowed range is only built while the cache is empty. A second
                            // call after a successful build skips this block and returns false
                            // until SetMultiIATool or Release clears the cache.
                            if(_sfcls_temp6x == null)
                            {
                                // Keeps range features whose 项目名称 field equals the stored name.
                                // Single quotes are doubled for the SQL literal, so the name A'B
                                // is queried as 项目名称='A''B'.
                                IVectorCls mtmpFw = BaseClsOper.bridadorGetTempClsFromCls(sfclsBgFw as IVectorCls, string.Format("{0}='{1}'", "项目名称", _strAlerPrjName.Replace("'", "''")));

                                if (mtmpFw != null && mtmpFw.Count > 0)
                                {
                                    _sfcls_temp6x = mtmpFw as SFeatureCls;

                                    if (_sfcls_temp6x != null && _sfcls_temp6x.Count > 0)
                                    {
                                        bRet = CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius, _sfcls_temp6x, false);                                        
                                    }
                                }
                            }
                        }
                    }
                    else if(_curOid_6x > 0)
                    {
                        if (tmpdb != null)
                        {
                            if (_sfcls_temp6x == null)
                            {
                                // The single-feature range is a new class in the temporary
                                // database, with a GUID name and the range layer's geometry type.
                                // It holds only the geometry of the stored OID.
                                _sfcls_temp6x = new SFeatureCls(tmpdb);

                                if (_sfcls_temp6x.Create(Guid.NewGuid().ToString(), sfclsBgFw.GeomType) > 0)
                                {
                                    IGeometry geobase = sfclsBgFw.GetGeometry(_curOid_6x);

                                    if (geobase != null)
                                    {
                                        long lRet = _sfcls_temp6x.Append(geobase);

                                        if (lRet > 0)
                                        {
                                            bRet = CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius, _sfcls_temp6x, true);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    DataBase.FreeTempDB(tmpdb);
                }
            }

            // After success, a non-empty result is also copied to GApp.g_sfclsTmp; a failed copy
            // is only logged and does not change the returned value.
            if (bRet)
            {
                if (sfclsTmp != null && sfclsTmp.Count > 0)
                {
                    GApp.g_sfclsTmp = BaseClsOper.bridadorGetTempClsFromCls(sfclsTmp);

                    if (GApp.g_sfclsTmp == null || GApp.g_sfclsTmp.Count == 0)
                    {
                        DebugTool.yDebugStr("获取临时层成功,拷贝临时层失败,会在提交动作时重新获取");
                    }
                }
            }
      
            DebugTool.yDebugStrTime("获取临时层结束！");

            return bRet;
        }

        /// <summary>
        /// 根据交互工具产生的裁剪线，获取连接临时SFCLS(批量图幅更新)
        /// </summary>
        /// <param name="sfclsCur">正式层</param>
        /// <param name="sfclsTmp">临时层</param>
        /// <param name="sfclsBgFw">变更范围图层</param>
        /// <param name="copyIds">裁剪出的OID列表</param>
        /// <returns></returns>
        public bool GetTmpSfclsCurMultiAlter(SFeatureCls sfclsCur, SFeatureCls sfclsTmp, SFeatureCls sfclsBgFw,
             ref List<long> copyIds, double dRadius)
        {
            // Null or empty inputs return false before any field or temporary class is created.
            if (sfclsCur == null || sfclsTmp == null || sfclsBgFw == null)
            {
                DebugTool.yDebugStr("获取临时层失败,正式层或临时层或变更范围图层为空!");
                return false;
            }
            if (sfclsCur.Count == 0 || sfclsBgFw.Count == 0)
            {
                DebugTool.yDebugStr("获取临时层数据失败:正式层或者变更范围为空!");
                return false;
            }
            // OLDOID, a long field, is added to the temporary layer when missing. Its index is
            // looked up again after adding, and a still-negative index ends the method.
            int fldindex = BaseFldOper.bridadorGetFieldNo(sfclsTmp, "OLDOID");
            if (fldindex < 0)
            {
                fldindex = BaseFldOper.bridadorAppendFld(sfclsTmp, "OLDOID", FieldType.enumFldTypeL);
                fldindex = BaseFldOper.bridadorGetFieldNo(sfclsTmp, "OLDOID");
            }
            if (fldindex < 0)
            {
                DebugTool.yDebugStr("获取临时层数据失败:缺少或添加OLDOID字段失败");
                return false;
            }
            DebugTool.yDebugStrTime("开始叠加");

            DataBase tmpDb = null;
            // The overlay output is a temporary copy of the working layer's schema. It and tmpDb
            // must be released together, either here on failure or through bridadorFreeTempCls at
            // the end.
            SFeatureCls sfclsInter = BaseClsOper.bridadorOpenTempClsFromCls(sfclsCur, ref tmpDb) as SFeatureCls;

            //做叠加分析
            if (sfclsInter == null)
            {
                if(tmpDb != null)
                {
                    tmpDb.Close();
                    tmpDb.Dispose();
                }

                DebugTool.yDebugStr("获取临时层数据失败:创建叠加结果失败!");
                return false;
            }
            bool bRet = false;
            // Intersection overlay of the working layer against the range layer, with attributes
            // merged automatically and dRadius as the tolerance. The pieces are written into
            // sfclsInter.
            SPOverlayOption paramSp = new SPOverlayOption();
            paramSp.AttOptType = OverlayAttOptType.enumOVAOTAuto;
            paramSp.OverlayType = OverlayType.enumOVInterR;
            SpatialAnalysis sptObj = new SpatialAnalysis();
            sptObj.Tolerance = dRadius;
            bool bSP = sptObj.SP_OverLay(sfclsCur, sfclsBgFw, sfclsInter, paramSp);
            DebugTool.yDebugStrTime("叠加求原图层相交部分完成!");
            // A failed or empty overlay returns false here.
            if (!bSP || sfclsInter == null || sfclsInter.Count == 0)
            {
                DebugTool.yDebugStr("获取临时层失败:叠加失败或叠加结果为空!");
                return false;
            }
            //获取结果原图层的OID
            DebugTool.yDebugStrTime("叠加结果个数:" + sfclsInter.Count);
            SFeatureCls sfclsResTmp = sfclsInter;

            QueryDef querydef = new QueryDef();
            querydef.CursorType = SetCursorType.enumBatch;

            RecordSet sptRst = sfclsResTmp.Select(querydef);
            if (sptRst == null || sptRst.Count == 0)
            {
                DebugTool.yDebugStr("获取叠加结果失败");
            }
            else
            {
                // copyIds is a ref parameter: a null list is replaced with a new one and an
                // existing list is emptied, so the caller sees only this call's OIDs.
                if (copyIds == null)
                    copyIds = new List<long>();
                copyIds.Clear();
                // GIS_FID_Class1 in the overlay output is read as the working-layer OID that each
                // piece came from.
                int fldindexAtt = BaseFldOper.bridadorGetFieldNo(sfclsInter, "GIS_FID_Class1");
                if (fldindexAtt < 0)
                {
                    DebugTool.yDebugStr("获取临时层数据失败:叠加获取原OID失败");
                }
                else
                {
                    DebugTool.yDebugStrTime("获取OID列表");
                    //取值
                    sptRst.MoveFirst();
                    // Each value is parsed as a long; unparsable text yields 0, and values below 1
                    // or already listed are skipped. For example, pieces with source OIDs 12, 12
                    // and 40 give copyIds [12, 40].
                    while (!sptRst.IsEOF && !sptRst.IsBOF)
                    {
                        Record attRec = sptRst.Att;
                        if (attRec != null)
                        {
                            object attOldCls = attRec.get_FldVal(fldindexAtt);
                            if (attOldCls != null)
                            {
                                long lRes = -1;
                                long.TryParse(attOldCls.ToString(), out lRes);
                                if (lRes >= 1 && !copyIds.Contains(lRes))
                                {
                                    copyIds.Add(lRes);
                                }
                            }
                        }
                        sptRst.MoveNext();
                    }
                    DebugTool.yDebugStrTime("获取完毕");
                    if (copyIds == null || copyIds.Count == 0)
                    {
                        DebugTool.yDebugStr("获取叠加结果原图层OID列表失败");
                    }
                    else
                    {
                        DebugTool.yDebugStrTime("正在追加图元到临时层");

                        //向临时层添加图元
                        Dictionary<long, long> dicOldOID = new Dictionary<long, long>();
                        // Each listed feature is read in full from the working layer and appended
                        // in one topology-append batch. Features whose read fails, or that lack
                        // geometry or attributes, are skipped, so the temporary layer can hold
                        // fewer features than copyIds.
                        int count = copyIds.Count;
                        sfclsTmp.BeginBatch(BatchType.enumTopoApp);
                        for (int i = 0; i < count; i++)
                        {
                            long lID = copyIds[i];
                            if (lID < 1)
                            {
                                continue;
                            }
                            IGeometry geo = null;
                            GeomInfo gominfo = null;
                            Record att = null;
                            if (!sfclsCur.Get(lID, out geo, out att, out gominfo) || geo == null || att == null)
                            {
                                continue;
                            }
                            long lNewID = sfclsTmp.Append(geo, att, gominfo);
                            // dicOldOID maps each new temporary OID to its source OID (for
                            // example, new 1 to 12 and new 2 to 40) for the write-back pass.
                            if (lNewID > 0 && !dicOldOID.ContainsKey(lNewID))
                            {
                                dicOldOID.Add(lNewID, lID);
                            }
                        }

                        bRet = sfclsTmp.EndBatch();

                        if (bRet)
                        {
                            //回写OID
                            bRet = false;
                            querydef = new QueryDef();
                            querydef.CursorType = SetCursorType.enumBatch;
                            RecordSet sptRstTmp = sfclsTmp.Select(querydef);
                            if (sptRstTmp != null)
                            {
                                DebugTool.yDebugStrTime("开始备份原始OIDS");
                                // Second pass over all temporary features in a batch without
                                // topology. Features not appended by this call are left unchanged,
                                // because their OIDs are not keys in dicOldOID.
                                sfclsTmp.BeginBatch(BatchType.enumTopoNone);
                                sptRstTmp.MoveFirst();
                                while (!sptRstTmp.IsEOF && !sptRstTmp.IsBOF)
                                {
                                    Record att = sptRstTmp.Att;
                                    if (att != null && dicOldOID.ContainsKey(sptRstTmp.CurrentID))
                                    {
                                        att.SetFldFromStr(fldindex, dicOldOID[sptRstTmp.CurrentID].ToString());
                                        sfclsTmp.UpdateAtt(sptRstTmp.CurrentID, att);
                                    }
                                    sptRstTmp.MoveNext();
                                }
                                bRet = sfclsTmp.EndBatch();
                                sptRstTmp.Detach();
                                sptRstTmp.Dispose();
                            }
                            if (!bRet)
                            {
                                DebugTool.yDebugStrTime("备份原始OID失败");
                            }
                            else
                            {
                                DebugTool.yDebugStrTime("备份原始OID成功");
                            }
                            DebugTool.yDebugStrTime("追加完毕!");
                        }
                    }
                }
            }

            paramSp.Dispose();
            sptObj.Dispose();

            // The overlay class and its temporary database are freed together here.
            if (sfclsInter != null)
            {
                BaseClsOper.bridadorFreeTempCls(sfclsInter, tmpDb);
            }
            return bRet;
        }

        public override void Release()
        {
            // Drops the cached range class before the base release.
            Clear6xSfcls();

            base.Release();
        }

        private void Clear6xSfcls()
        {
            // The class ID is captured before Close because the reference is cleared next; the
            // class is then removed by ID through a new DataBase object. A class that is not open
            // is only dereferenced.
            if (_sfcls_temp6x != null && _sfcls_temp6x.HasOpen())
            {
                DataBase sdb = new DataBase();
                int cid = _sfcls_temp6x.ClsID;
                _sfcls_temp6x.Close();
                _sfcls_temp6x = null;
                SFeatureCls.Remove(sdb, cid);
            }

            if (_sfcls_temp6x != null)
            {
                _sfcls_temp6x = null;
            }
        }
    }
}
