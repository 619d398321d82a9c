/*
 * Builds land ownership region polygons from the 地类图斑 layer, and ownership boundary lines from the
 * 土地权属区 layer, using the layers shown on the current map. Each public entry point checks its
 * layers and required fields with CheckMpLyr and asks the user how to proceed. It then runs a
 * private worker on a thread driven by FormProgress, passing an object[] that holds two feature
 * classes. Workers build their results in a temporary database and only then clear and refill the
 * target layer. The region workers report failure text through the process environment variable
 * tdqsq, which the entry point reads after the progress dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.Analysis.SpatialAnalysis;

using DevExpress.XtraEditors;
using BaseToolOper = Bridador.BaseGisOper.BaseToolOper;
using ClsOper = Bridador.BaseGisOper.BaseClsOper;
using FldOper = Bridador.BaseGisOper.BaseFldOper;
using DebugOper = Bridador.BaseOper.DebugTool;

namespace Bridador.Survey
{
    /// <summary>
    /// 土地权属区生成
    /// </summary>
    public class TdqscOper
    {

        #region 内部方法
        /// <summary>
        /// 检查图层是否显示及检查属性字段是否符合要求
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="strLyrName"></param>
        /// <param name="strFlds"></param>
        /// <returns></returns>
        private bool CheckMpLyr(ref SFeatureCls sfcls, string strLyrName, string strFlds = null)
        {
            // Resolves a shown layer by its alias into sfcls and can also verify its fields. A
            // blank name fails silently with no message box, unlike the missing-layer and
            // missing-field cases below.
            if (string.IsNullOrWhiteSpace(strLyrName))
            {
                return false;
            }
            // Any class already held in the ref argument is closed and disposed before it is
            // replaced, so callers pass in a handle they no longer need, usually null.
            if (null != sfcls)
            {
                sfcls.Close();
                sfcls.Dispose();
            }

            #region 获取或打开图层
            sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);//根据别名获取已显示SFeatureCls
            if (null == sfcls)
            {
                XtraMessageBox.Show(string.Format("缺少【{0}】图层！", strLyrName));
                return false;
            }
            #endregion

            #region 检查图层属性字段是否符合要求

            // strFlds is a '|'-separated list, and null or blank skips the field check. For
            // example "界线类型|界线性质" checks two fields, and the check stops at the first missing one
            // after naming it in a message box.
            if (string.IsNullOrWhiteSpace(strFlds))
                return true;//无需检查字段
            string[] arrFlds = strFlds.Split('|');
            foreach (string fld in arrFlds)
            {
                //检查是否具备需要的字段，没有则退出
                if (sfcls.Fields.IndexOf(fld) < 0)
                {
                    XtraMessageBox.Show(string.Format("【{0}】缺少必要字段【{1}】！", strLyrName, fld));
                    return false;
                }
            }
            #endregion

            return true;

        }

        /// <summary>
        /// 生成土地权属区图层（新生成）
        /// </summary>
        /// <param name="obj"></param>
        private void GenTdqscByDltb(object obj)
        {
            // Thread entry for a fresh rebuild: obj must be an object[] of exactly two items, with
            // the 地类图斑 class first and the 土地权属区 target second. The caller has already cleared the
            // target, so this method only appends. Bad arguments return without setting the tdqsq
            // message.
            object[] objs = obj as object[];
            if (null == objs || objs.Length != 2)
            {
                return;
            }
            SFeatureCls sfclsDltb = objs[0] as SFeatureCls;
            SFeatureCls sfclsTdqsq = objs[1] as SFeatureCls;
            if (null == sfclsDltb || null == sfclsTdqsq)
            {
                return;
            }

            DataBase ngdb = DataBase.OpenTempDB();
            if (null == ngdb)
            {
                DebugOper.yDebugStrTime("创建临时库失败！");
                return;
            }

            // The dissolve output goes into a temporary class in the temp database. It has a GUID
            // name and copies the source's geometry type, dataset, spatial reference and fields,
            // so source-side field indices below are looked up on this class.
            SFeatureCls sfclsDltbNgdb = new MapGIS.GeoDataBase.SFeatureCls(ngdb);
            int res = sfclsDltbNgdb.Create(System.Guid.NewGuid().ToString(), sfclsDltb.GeomType, sfclsDltb.DsID, sfclsDltb.SrID, sfclsDltb.Fields);
            if (res < 0)
            {
                DebugOper.yDebugStrTime("创建临时简单要素类失败！");
                sfclsDltbNgdb.Close();
                sfclsDltbNgdb.Dispose();
                DataBase.FreeTempDB(ngdb);
                return;
            }

            #region 按融合生成土地权属区

            // Features whose values in all three fields match are merged into one region. The
            // value 0.0001 is the tolerance set on the spatial analysis object.
            string[] arrFds = { "权属单位代码", "座落单位代码", "权属性质" };
            //开始融合
            SPDissolveOption opt = new SPDissolveOption();
            SpatialAnalysis spObj = new SpatialAnalysis();
            spObj.Tolerance = Convert.ToDouble(0.0001);
            opt.FldNames = arrFds;
            DebugOper.yDebugStrTime("开始SP_Dissolve...");
            bool bRes = spObj.SP_Dissolve(sfclsDltb, sfclsDltbNgdb, opt);
            DebugOper.yDebugStrTime("结束SP_Dissolve...");
            if (!bRes)
            {
                DebugOper.yDebugStrTime("裁剪失败！");
                // This text reaches the user: the caller shows the tdqsq variable after the
                // progress dialog closes, and only an empty value becomes the success message.
                System.Environment.SetEnvironmentVariable("tdqsq", "融合地类图斑失败,生成土地权属区失败!");
                sfclsDltbNgdb.Close();
                sfclsDltbNgdb.Dispose();
                DataBase.FreeTempDB(ngdb);
                opt.Dispose();
                spObj.Dispose();
                return;
            }
            //属性赋值
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.SET_CUR_ATT | SetCursorType.SET_CUR_GEO | SetCursorType.SET_CUR_FORWARD;
            RecordSet rsDltbNgdb = sfclsDltbNgdb.Select(queryDef);
            if (null == rsDltbNgdb)
            {
                DebugOper.yDebugStrTime("查询记录失败！");
                queryDef.Dispose();
                sfclsDltbNgdb.Close();
                sfclsDltbNgdb.Dispose();
                DataBase.FreeTempDB(ngdb);
                opt.Dispose();
                spObj.Dispose();
                return;
            }
            // All indices are found once, before the loop. Source indices come from the dissolved
            // temp class and target indices from the target class. If any of the eight is missing,
            // nothing is appended and every object is released.
            int nFldIndex_DltbNgdbQsdwdm = FldOper.bridadorGetFieldNo(sfclsDltbNgdb, "权属单位代码");
            int nFldIndex_DltbNgdbQsdwmc = FldOper.bridadorGetFieldNo(sfclsDltbNgdb, "权属单位名称");
            int nFldIndex_DltbNgdbZldwdm = FldOper.bridadorGetFieldNo(sfclsDltbNgdb, "座落单位代码");
            int nFldIndex_DltbNgdbQsxz = FldOper.bridadorGetFieldNo(sfclsDltbNgdb, "权属性质");
            int nFldIndex_TQTdqsqQsqdm = FldOper.bridadorGetFieldNo(sfclsTdqsq, "权属区代码");
            int nFldIndex_TQTdqsqQsqmc = FldOper.bridadorGetFieldNo(sfclsTdqsq, "权属区名称");
            int nFldIndex_TQTdqsqZldwdm = FldOper.bridadorGetFieldNo(sfclsTdqsq, "座落单位代码");
            int nFldIndex_TQTdqsqQllx = FldOper.bridadorGetFieldNo(sfclsTdqsq, "权利类型");
            if (nFldIndex_DltbNgdbQsdwdm < 0 || nFldIndex_DltbNgdbQsdwmc < 0 || nFldIndex_DltbNgdbZldwdm < 0 || nFldIndex_DltbNgdbQsxz < 0||
                nFldIndex_TQTdqsqQsqdm < 0 || nFldIndex_TQTdqsqQsqmc < 0 || nFldIndex_TQTdqsqZldwdm < 0 ||nFldIndex_TQTdqsqQllx < 0)
            {
                queryDef.Dispose();
                rsDltbNgdb.Detach();
                rsDltbNgdb.Dispose();
                sfclsDltbNgdb.Close();
                sfclsDltbNgdb.Dispose();
                DataBase.FreeTempDB(ngdb);
                opt.Dispose();
                spObj.Dispose();
                return;
            }

            MapGIS.GeoObjects.Att.Record att = null;
            // One Record is reused for every appended feature. Its Fields are the target's Fields,
            // so the target indices found above address it directly, and the four mapped values
            // are overwritten for each feature.
            Record attNew1 = new Record();
            attNew1.Fields = sfclsTdqsq.Fields;
            RegInfo infoChange = new RegInfo();
            //随机数生成填充色
            infoChange.FillClr = new Random().Next(256);
            string strQsxz = null;

            for (bool bGo = rsDltbNgdb.MoveFirst();!bGo==rsDltbNgdb.IsBOF && !bGo == rsDltbNgdb.IsEOF; bGo = rsDltbNgdb.MoveNext())
            {
                att = rsDltbNgdb.Att;
                if (null == att)
                {
                    continue;
                }
                // The ownership unit code becomes the region code and the ownership unit name
                // becomes the region name. The location unit code is copied unchanged, and the
                // geometry comes straight from the dissolved feature.
                attNew1.SetValue(nFldIndex_TQTdqsqQsqdm, att.GetValue(nFldIndex_DltbNgdbQsdwdm));
                attNew1.SetValue(nFldIndex_TQTdqsqQsqmc, att.GetValue(nFldIndex_DltbNgdbQsdwmc));
                attNew1.SetValue(nFldIndex_TQTdqsqZldwdm, att.GetValue(nFldIndex_DltbNgdbZldwdm));
                //填充权利类型
                strQsxz = att.GetFldToStr(nFldIndex_DltbNgdbQsxz);
                attNew1.SetValue(nFldIndex_TQTdqsqQllx, GetQllxByQsxz(strQsxz));
                sfclsTdqsq.Append(rsDltbNgdb.Geometry, attNew1, infoChange);
            }

            attNew1.Dispose();
            infoChange.Dispose();

            // Called once after all appends rather than once per feature.
            BaseToolOper.bridadorClsRecalcDefault(sfclsTdqsq, false);

            queryDef.Dispose();
            // The record set is detached before it is disposed, as in the other record-set readers
            // of this file. The temp class, the temp database and the analysis objects are
            // released after it.
            rsDltbNgdb.Detach();
            rsDltbNgdb.Dispose();
            #endregion

            sfclsDltbNgdb.Close();
            sfclsDltbNgdb.Dispose();

            DataBase.FreeTempDB(ngdb);

            opt.Dispose();
            spObj.Dispose();
        }
        private void GenTdqscByDltbAndSaveOldAtt(object obj)
        {
            // Thread entry for a rebuild that keeps old attributes. It takes the same two-item
            // argument order as GenTdqscByDltb, but the target still holds its old regions. Unlike
            // that method, argument errors set the tdqsq message shown to the user.
            object[] objs = obj as object[];
            if (null == objs || objs.Length != 2)
            {
                System.Environment.SetEnvironmentVariable("tdqsq", "参数不足,重新生成失败!");
                return;
            }
            SFeatureCls sfclsDltb = objs[0] as SFeatureCls;
            SFeatureCls sfclsTdqsq = objs[1] as SFeatureCls;
            if (null == sfclsDltb || null == sfclsTdqsq)
            {
                System.Environment.SetEnvironmentVariable("tdqsq", "地类图斑或土地权属区图层不存在");
                return;
            }

            DataBase ngdb = DataBase.OpenTempDB();
            if (null == ngdb)
            {
                DebugOper.yDebugStrTime("创建临时库失败！");
                return;
            }
            // This temporary class is created in the temp database. Its handle is closed at the
            // end of the method.
            SFeatureCls sfclsDltbTemp = new MapGIS.GeoDataBase.SFeatureCls(ngdb);
            int res = sfclsDltbTemp.Create(System.Guid.NewGuid().ToString(), sfclsDltb.GeomType, sfclsDltb.DsID, sfclsDltb.SrID, sfclsDltb.Fields);

            if (res < 0)
            {
                DebugOper.yDebugStrTime("创建临时简单要素类失败！");
                return;
            }

            //先复制一份原土地权属区图层
            SFeatureCls sfclsTdqsqBak = new MapGIS.GeoDataBase.SFeatureCls(ngdb);
            res = sfclsTdqsqBak.Create(System.Guid.NewGuid().ToString(), sfclsTdqsq.GeomType, sfclsTdqsq.DsID, sfclsTdqsq.SrID, sfclsTdqsq.Fields);

            if (res < 0)
            {
                DebugOper.yDebugStrTime("备份土地权属区图层失败！");
                return;
            }

            if (!ClsOper.bridadorClsCopy(sfclsTdqsqBak, sfclsTdqsq, null, true, true))
            {
                System.Environment.SetEnvironmentVariable("tdqsq", "备份原土地权属区图层失败");
                return;
            }

            string newFldName = "GIS_FID_CLASS1";
            // Union overlay of the backed-up old regions with 地类图斑, written into sfclsDltbTemp,
            // which has the 地类图斑 schema. The attribute and info options are the ones set inside
            // overlay.
            bool bnRes = overlay(sfclsTdqsqBak, sfclsDltb, sfclsDltbTemp);
            if (!bnRes)
            {
                DebugOper.yDebugStr("叠加失败:土地权属区,地类图斑");
                return;
            }

            //融合
            SFeatureCls sfclsTdqsqTemp = new MapGIS.GeoDataBase.SFeatureCls(ngdb);
            // The dissolve output also uses the 地类图斑 schema. Overlay pieces with equal
            // GIS_FID_CLASS1 values are merged into one region each.
            res = sfclsTdqsqTemp.Create(System.Guid.NewGuid().ToString(), sfclsDltb.GeomType, sfclsDltb.DsID, sfclsDltb.SrID, sfclsDltb.Fields);

            if (res < 0)
            {
                DebugOper.yDebugStrTime("创建结果简单要素类失败！");
                return;
            }

            string[] arrFds = { newFldName };
            bnRes = dissolve(sfclsDltbTemp, sfclsTdqsqTemp, arrFds);
            // A failed or empty dissolve leaves the target untouched and sets no tdqsq message, so
            // only the debug log records it.
            if (!bnRes || 0 == sfclsTdqsqTemp.Count)
            {
                DebugOper.yDebugStrTime("融合失败！");
            }
            else
            {
                // The target is cleared only after a non-empty dissolved result exists.
                if (!sfclsTdqsq.Clear())
                {
                    return;
                }
                //追加融合的简单要素类到原土地权属区图层
                bool bRes2 = ClsOper.bridadorClsCopy(sfclsTdqsq, sfclsTdqsqTemp, "", true, false);
                if (!bRes2)
                {
                    DebugOper.yDebugStr("追加结果记录集失败,重新生成土地权属区图层失败,正在恢复图层!");
                    // Restore path: the backup taken before the overlay is copied back into the
                    // target, using the same flags that created the backup.
                    if (ClsOper.bridadorClsCopy(sfclsTdqsq, sfclsTdqsqBak, null, true, true))
                    {
                        DebugOper.yDebugStr("恢复成功");
                    }
                    else
                    {
                        DebugOper.yDebugStr("恢复失败!");
                    }
                    DebugOper.yDebugStr("恢复结束!");
                }
                else
                {
                    //赋随机填充色
                    UpdateRegInfoRandom(sfclsTdqsq);
                    Bridador.BaseOper.FormProgress.SetTipInfo("正在进行土地权属区计算面积重算");
                    Bridador.ToolOper.ExCuteTool.BridadorCalcEllipseArea(sfclsTdqsq, "", "计算面积", 2);//计算面积
                    Bridador.BaseOper.FormProgress.SetTipInfo("正在进行土地权属区调查面积赋值");
                    string strZldwdmFldName = "";
                    // The code accepts two spellings of the location unit code field. 座落单位代码 is
                    // used when present; otherwise 坐落单位代码 is passed on without checking that it
                    // exists.
                    int nFldNo_Zldm = FldOper.bridadorGetFieldNo(sfclsTdqsq, "座落单位代码");
                    if (nFldNo_Zldm >= 0)
                    {
                        strZldwdmFldName = "座落单位代码";
                    }
                    else
                    {
                        strZldwdmFldName = "坐落单位代码";
                    }
                    // assgin_area_tdqsq takes its inputs as one object[]: target class, 地类图斑
                    // class, the chosen field name, and then the layer alias.
                    object[] objVals = { sfclsTdqsq, sfclsDltb, strZldwdmFldName, "土地权属区" };
                    AssignDCAreaCls.assgin_area_tdqsq(objVals);
                    DebugOper.yDebugStr("在保留原属性的情况下生成土地权属区完成");
                }
                BaseToolOper.bridadorClsRecalcDefault(sfclsTdqsq, false);
            }
            // The temporary classes are closed and disposed, and then the temp database is freed.
            // Each class reaching this point was created with new, so each null check passes.
            if (null != sfclsDltbTemp)
            {
                sfclsDltbTemp.Close();
                sfclsDltbTemp.Dispose();
            }
            if (null != sfclsTdqsqBak)
            {
                sfclsTdqsqBak.Close();
                sfclsTdqsqBak.Dispose();
            }
            if (null != sfclsTdqsqTemp)
            {
                sfclsTdqsqTemp.Close();
                sfclsTdqsqTemp.Dispose();
            }
            DataBase.FreeTempDB(ngdb);
        }

        #region 备选
        /// <summary>
        /// 更新随机填充色
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        private bool UpdateRegInfoRandom(SFeatureCls sfcls)
        {

            // Gives every feature of a region class its own random fill colour; a class that is
            // not a region class returns false. All updates run in one BAT_UPDATE_INFO batch, and
            // the result is what EndBatch returns. Random.Next() yields any non-negative int, not
            // the 0 to 255 range used in GenTdqscByDltb.
            if (null == sfcls || sfcls.GeomType != GeomType.GEN_REGION)
                return false;
            bool bRet = false;
            RegInfo rgInfo = new RegInfo();

            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.SET_CUR_ATT | SetCursorType.SET_CUR_GEO | SetCursorType.SET_CUR_FORWARD;
            RecordSet rs = sfcls.Select(qd);
            if (null == rs)
            {
                qd.Dispose();
                return false;
            }
            //随机数生成填充色
            Random rd = new Random();

            sfcls.BeginBatch(BatchType.BAT_UPDATE_INFO);
            for (bool yes = rs.MoveFirst(); !rs.IsEOF && !rs.IsBOF; rs.MoveNext())
            {
                rgInfo.FillClr = rd.Next();
                sfcls.UpdateInfo(rs.CurrentID, rgInfo);
            }

            bRet = sfcls.EndBatch();
            qd.Dispose();
            rs.Detach();
            rs.Dispose();
            return bRet;
        }

        /// <summary>
        /// 简单要素类叠加
        /// </summary>
        /// <param name="sfcls1"></param>
        /// <param name="sfcls2"></param>
        /// <param name="desSfcls"></param>
        /// <returns></returns>
        private bool overlay(SFeatureCls sfcls1, SFeatureCls sfcls2, SFeatureCls desSfcls)
        {
            // Union overlay: the output covers the area of both inputs. ATT_OPERATION_MATCH and
            // INFO_OPERATION_PARENT decide which attributes and display info the pieces carry.
            // Both analysis objects are disposed before the result is returned.
            SpatialAnalysis spObj = new SpatialAnalysis();
            SPOverlayOption spOvOpt = new SPOverlayOption();
            //设置叠加分析的参数
            spOvOpt.OverlayType = OverlayType.OVERLAY_UNION;
            spOvOpt.AttOptType = OverlayAttOptType.ATT_OPERATION_MATCH;
            spOvOpt.InfoOptType = OverlayInfoOptType.INFO_OPERATION_PARENT;
            bool bRes = spObj.SP_OverLay(sfcls1, sfcls2, desSfcls, spOvOpt);
            spObj.Dispose();
            spOvOpt.Dispose();

            return bRes;

        }


        /// <summary>
        /// 简单要素类融合
        /// </summary>
        /// <param name="srcSfcls"></param>
        /// <param name="desSfcls"></param>
        /// <param name="arrFds"></param>
        /// <param name="objIds"></param>
        /// <param name="dTolerance"></param>
        /// <returns></returns>
        private bool dissolve(SFeatureCls srcSfcls, SFeatureCls desSfcls, string[] arrFds, ObjectIDs objIds = null, double dTolerance = 0.0001)
        {
            // Merges features of srcSfcls that share equal values in every field of arrFds into
            // desSfcls. objIds is passed on to SP_Dissolve, and the analysis tolerance is set to
            // 0.0001.
            bool opRes = false;
            SPDissolveOption opt = new SPDissolveOption();
            SpatialAnalysis spObj = new SpatialAnalysis();
            spObj.Tolerance = Convert.ToDouble(0.0001);
            opt.FldNames = arrFds;
            DebugOper.yDebugStrTime("开始SP_Dissolve...");
            opRes = spObj.SP_Dissolve(srcSfcls, desSfcls, opt, objIds);
            DebugOper.yDebugStrTime("结束SP_Dissolve...");
            opt.Dispose();
            spObj.Dispose();
            return opRes;
        }

        /// <summary>
        /// 单个简单要素类中属性备份
        /// 注意：请确保srcSfcls处于编辑事务之外
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="oldFld"></param>
        /// <param name="newFld"></param>
        /// <returns></returns>
        private bool BackUpFld( SFeatureCls sfcls, string oldFld , string newFld)
        {
            // Copies one field into a newly added string field for every record. Fails when either
            // name is blank, the names are equal, oldFld is missing or newFld already exists. When
            // oldFld is "OID" in any letter case it is not looked up; each record's own ID is
            // written as text instead.
            if (!(null != sfcls && !string.IsNullOrWhiteSpace(oldFld) && !string.IsNullOrWhiteSpace(newFld))
                ||(oldFld==newFld))
            {
                return false;
            }

            //备份属性
            //设置字段
            //若不存在新字段则添加
            int nFieldNoDstFldName = -1;
            if (oldFld.ToUpper() != "OID")
            {
                nFieldNoDstFldName = FldOper.bridadorGetFieldNo(sfcls, oldFld);
                if (nFieldNoDstFldName < 0)
                {
                    return false;
                }
            }
            int nFieldNoDstBkFld = FldOper.bridadorGetFieldNo(sfcls, newFld);
            if (nFieldNoDstBkFld >= 0)
            {
                return false;
            }
            // The new field is appended as FLD_STRING of length 255 with ATT_BOTH and
            // SUBTYPE_NORMAL. A negative index means the append failed.
            nFieldNoDstBkFld = FldOper.bridadorAppendFld(sfcls, newFld, FieldType.FLD_STRING, (int)FieldAttribute.ATT_BOTH, 255, (int)SubType.SUBTYPE_NORMAL, null, null);
            if (nFieldNoDstBkFld < 0)
                return false;       

            //开始循环赋值
            bool bRet = false;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.SET_CUR_ATT | SetCursorType.SET_CUR_FORWARD;
            RecordSet rs = sfcls.Select(queryDef);
            // An empty class returns false, and the new field has already been added by this
            // point.
            if (null == rs || rs.Count == 0)
            {
                return false;
            }
            // Updates are grouped in one BAT_UPDATE_ATT batch. Each record is written back with
            // UpdateAtt under its current ID, and the method returns what EndBatch returns.
            sfcls.BeginBatch(BatchType.BAT_UPDATE_ATT);
            for (bool yes = rs.MoveFirst(); !rs.IsEOF && !rs.IsBOF; rs.MoveNext())
            {
                MapGIS.GeoObjects.Att.Record att = rs.Att;
                if (null == att)
                {
                    continue;
                }
                if (oldFld.ToUpper() != "OID")
                {
                    att.SetFldFromStr(newFld, att.GetFldToStr(oldFld));
                }
                else
                {
                    att.SetFldFromStr(newFld, rs.CurrentID.ToString());
                }
                sfcls.UpdateAtt(rs.CurrentID, att);

            }
            bRet = sfcls.EndBatch();
            if (null != rs)
            {
                rs.Detach();
                rs.Dispose();
            }
            queryDef.Dispose();
            return bRet;
        }

        /// <summary>
        /// 根据权属性质获取权利类型
        /// </summary>
        /// <param name="strQsxz"></param>
        /// <returns></returns>
        private string GetQllxByQsxz(string strQsxz)
        {
            // Maps a 权属性质 code to a 权利类型 code by exact string match: "10" gives "02", "20" gives
            // "03", "30" to "34" give "01", and "40" gives "04". Blank input and any other text,
            // including padded values such as " 20", give null.
            if(string.IsNullOrWhiteSpace(strQsxz))
            {
                return null;
            }
            const string YPML = "10";
            const string JTYDKF = "20";
            const string DJTDLY = "30";
            const string WLYTDLY = "31";
            const string EJLDLY = "32";
            const string DBQLY = "33";
            const string CBDLY = "34";
            const string JBNT = "40";

            string retStr = null;

            switch(strQsxz)
            {
                case YPML:
                    retStr = "02";
                    break;
                case JTYDKF:
                    retStr = "03";//农民宅基地
                    break;
                case DJTDLY:
                case WLYTDLY:
                case EJLDLY:
                case DBQLY:
                case CBDLY:
                    retStr = "01";
                    break;
                case JBNT:
                    retStr = "04";
                    break;
                default:
                    break;
            }
            return retStr;
        }
        #endregion

        #endregion
        #region 土地权属区界线生成

        /// <summary>
        /// 界线类型代码
        /// </summary>
        public class JXLXDMDef
        {
            /// <summary>
            /// 村界
            /// </summary>
            public const string STR_JXLX_VILLAGE = "670500";
            /// <summary>
            /// 乡镇（不含县城）界
            /// </summary>
            public const string STR_JXLX_TOWN = "660200";
            /// <summary>
            /// 市（县）区界
            /// </summary>
            public const string STR_JXLX_COUNTY = "650200";
            /// <summary>
            /// 国有土地使用权界/农民宅基地使用权界
            /// </summary>
            public const string STR_JXLX_TOWNOTHER = "670800";

        }

        /// <summary>
        /// 界线性质代码
        /// </summary>
        public class JXXZDMDef
        {
            /// <summary>
            /// 已定界
            /// </summary>
            public const string STR_JXXZ_YDJ = "600001";
            /// <summary>
            /// 未定界
            /// </summary>
            public const string STR_JXXZ_WDJ = "600002";
            /// <summary>
            /// 争议界
            /// </summary>
            public const string STR_JXXZ_ZYJ = "600003";
            /// <summary>
            /// 自治界
            /// </summary>
            public const string STR_JXXZ_ZZJ = "600004";
            /// <summary>
            /// 其他界
            /// </summary>
            public const string STR_JXXZ_QTJ = "600009";

        }

        /// <summary>
        /// 土地权属区界线信息类
        /// </summary>
        public struct TdqsqjxInfo
        {
            /// <summary>
            /// Line type code taken from JXLXDMDef and written to the 界线类型 field by BatUpdateAtt.
            /// </summary>
            public string JXLX;
            /// <summary>
            /// Line nature code taken from JXXZDMDef and written to 界线性质. Every entry built in
            /// GetTdqsqjxInfoDic uses STR_JXXZ_YDJ.
            /// </summary>
            public string JXXZ;

        }

        /// <summary>
        /// 根据土地权属区生成土地权属区界线
        /// </summary>
        /// <param name="obj"></param>
        private void GenTdqsqjxByTdqsq(object obj)
        {
            // Thread entry for boundary lines. The object[] holds the target line class first and
            // the source region class second, the opposite order from the region workers. Failures
            // here are only logged, and no tdqsq message is set.
            object[] objs = obj as object[];
            if (null == objs || objs.Length != 2)
            {
                return;
            }
            SFeatureCls sfclsTdqsqjx = objs[0] as SFeatureCls;
            SFeatureCls sfclsTdqsq = objs[1] as SFeatureCls;
            if (null == sfclsTdqsqjx || null == sfclsTdqsq)
            {
                return;
            }

            DataBase ngdb = DataBase.OpenTempDB();
            if (null == ngdb)
            {
                DebugOper.yDebugStrTime("创建临时库失败！");
                return;
            }
            // Lines are built in a temp class that has the target's schema, so the target keeps
            // its data until a result exists.
            SFeatureCls sfclsTdqsqjxNgdb = new MapGIS.GeoDataBase.SFeatureCls(ngdb);
            int res = sfclsTdqsqjxNgdb.Create(System.Guid.NewGuid().ToString(), sfclsTdqsqjx.GeomType, sfclsTdqsqjx.DsID, sfclsTdqsqjx.SrID, sfclsTdqsqjx.Fields);
            if (res < 0)
            {
                DebugOper.yDebugStrTime("创建临时简单要素类失败！");
                sfclsTdqsqjxNgdb.Dispose();
                DataBase.FreeTempDB(ngdb);
                return;
            }

            #region 生成土地权属区界线

            #region 根据土地权属区图斑生成土地权属区界线
            //转化弧段
            DebugOper.yDebugStrTime("开始弧端转为线...");
            // Step order matters: region rings become lines, ClipArc then cuts those lines, and
            // only after that is each resulting line classified by the regions on its two sides.
            if (!ArcToLin(sfclsTdqsq, sfclsTdqsqjxNgdb))
            {
                DebugOper.yDebugStrTime("提取面图层中各弧段失败!");
                sfclsTdqsqjxNgdb.Dispose();
                DataBase.FreeTempDB(ngdb);
                return;
            }
            DebugOper.yDebugStrTime("完成弧端转为线...");
            //自动剪断线
            DebugOper.yDebugStrTime("开始自动剪断线...");
            if (!AutoClipArc(sfclsTdqsqjxNgdb))
            {
                DebugOper.yDebugStrTime("自动剪断线失败!");
                sfclsTdqsqjxNgdb.Dispose();
                DataBase.FreeTempDB(ngdb);
                return;
            }

            DebugOper.yDebugStrTime("完成自动剪断线...");
            DebugOper.yDebugStrTime("开始获取oid和土地权属区界线信息对象字典...");
            // Maps each line OID in the temp class to its type and nature. Lines without an entry
            // keep the attributes the append gave them; for example, a line between two regions
            // whose codes are shorter than 12 characters gets no entry.
            Dictionary<long, TdqsqjxInfo> jxkcldic = GetTdqsqjxInfoDic(sfclsTdqsq, sfclsTdqsqjxNgdb);
            if (jxkcldic.Count <= 0)
            {
                DebugOper.yDebugStrTime("获取oid和土地权属区界线信息对象字典失败!");
            }
            DebugOper.yDebugStrTime("完成获取oid和土地权属区界线信息对象字典...");
            //赋值过滤后的界线属性
            if (jxkcldic.Count != 0)
            {
                DebugOper.yDebugStrTime("开始批量更新数据...");
                if (!BatUpdateAtt(sfclsTdqsqjxNgdb, jxkcldic))
                {
                    DebugOper.yDebugStrTime("批量更新数据失败!");
                }
                DebugOper.yDebugStrTime("完成批量更新数据...");
            }
            //清空土地权属区界线
            if (sfclsTdqsqjxNgdb.Count > 0)
            {
                if (sfclsTdqsqjx.Clear())
                {
                    sfclsTdqsqjx.Append(sfclsTdqsqjxNgdb);
                }
                else
                {
                    DebugOper.yDebugStrTime("清空土地权属区界线数据失败!");
                }
            }
            #endregion
            #endregion

            sfclsTdqsqjxNgdb.Dispose();
            DataBase.FreeTempDB(ngdb);
        }


        /// <summary>
        /// 批量更新属性
        /// </summary>
        /// <param name="sfclsLine"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        private bool BatUpdateAtt(SFeatureCls sfclsLine, Dictionary<long, TdqsqjxInfo> dic)
        {
            // Writes the two code fields for every line whose OID has a dictionary entry, through
            // an UpdateBuffer opened on the 界线类型 and 界线性质 columns. An empty class, a null
            // dictionary or an empty dictionary returns false.
            if (!(null != sfclsLine && sfclsLine.Count != 0 && null != dic) || dic.Count == 0)
                return false;
            int jxlxFldNo = FldOper.bridadorGetFieldNo(sfclsLine, "界线类型");
            int jxxzFldNo = FldOper.bridadorGetFieldNo(sfclsLine, "界线性质");

            if (jxlxFldNo < 0 || jxxzFldNo < 0)
            {
                DebugOper.yDebugStr(string.Format("{0}图层属性字段结构不符合规范!", "土地权属区界线"));
                return false;
            }

            // The column order here fixes the value order in AddRow below: JXLX goes to the first
            // index and JXXZ to the second.
            short[] fldAttrIndex = new short[2] { (short)jxlxFldNo, (short)jxxzFldNo };
            UpdateBuffer upBuf = sfclsLine.BatUpdateAtt(fldAttrIndex);

            QueryDef qd;
            RecordSet rs;

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.SET_CUR_ATT | SetCursorType.SET_CUR_FORWARD;
            qd = queryDef;
            rs = sfclsLine.Select(qd);

            if (null == rs)
            {
                qd.Dispose();
                DebugOper.yDebugStrTime("获取属性记录失败！");
                return false;
            }
            long curOid = 0;
            for (bool yes = rs.MoveFirst(); yes && !rs.IsBOF && !rs.IsEOF; yes = rs.MoveNext())
            {
                curOid = rs.CurrentID;
                if (!dic.ContainsKey(curOid))
                    continue;
                TdqsqjxInfo jxInfo = dic[rs.CurrentID];
                upBuf.AddRow(rs.CurrentID, jxInfo.JXLX, jxInfo.JXXZ);
            }
            // Rows added in the loop are written by FlushBuff, and the method then returns true.
            upBuf.FlushBuff();

            rs.Detach();
            rs.Dispose();
            upBuf.Dispose();
            return true;
        }

        /// <summary>
        /// 获取oid和土地权属区界线信息对象字典
        /// </summary>
        /// <param name="sfclsTqdsq"></param>
        /// <param name="sfclsTdqsqjx"></param>
        /// <returns></returns>
        private Dictionary<long, TdqsqjxInfo> GetTdqsqjxInfoDic(SFeatureCls sfclsTqdsq, SFeatureCls sfclsTdqsqjx)
        {
            // Classifies each line of sfclsTdqsqjx from the regions on its two sides. Returns an
            // empty dictionary when either class is null, the geometry types are not region and
            // line, a required region field is missing or the line class yields no OIDs.
            Dictionary<long, TdqsqjxInfo> retDic = new Dictionary<long, TdqsqjxInfo>();

            if (!(null != sfclsTqdsq && null != sfclsTdqsqjx)
                || (sfclsTqdsq.GeomType != GeomType.GEN_REGION) || (sfclsTdqsqjx.GeomType != GeomType.GEN_LINE))
                return retDic;

            int nZldwdmFldNo = FldOper.bridadorGetFieldNo(sfclsTqdsq, "座落单位代码", false);//默认是被计算字段
            int nQsqFldNo = FldOper.bridadorGetFieldNo(sfclsTqdsq, "权属区代码", false);//默认是被计算字段
            int nQLlxFldNo = FldOper.bridadorGetFieldNo(sfclsTqdsq, "权利类型", false);//默认是被计算字段
            if (nZldwdmFldNo < 0 || nQsqFldNo < 0 || nQLlxFldNo < 0)
                return retDic;

            // The line OIDs to classify come from bridadorGetOidsByExp, called with only the
            // class.
            List<long> jxLinLst = ClsOper.bridadorGetOidsByExp(sfclsTdqsqjx);
            if (null == jxLinLst || jxLinLst.Count == 0)
            {
                DebugOper.yDebugStr("存储自动剪断线的简单要素类数据为空!");
                return retDic;
            }

            #region 创建土地权属区图层的空间索引
            DebugOper.yDebugStrTime("拓扑重建前数据创建空间索引");

            // The region index is built once and reused for every line's left and right lookup.
            BaseGisOper.RegIndex tdqsqIndexObj = new BaseGisOper.RegIndex(sfclsTqdsq);
            DebugOper.yDebugStrTime("结束拓扑重建前数据创建空间索引");
            #endregion

            //比对并存入数据
            foreach (var jxLinOid in jxLinLst)
            {
                // Both OIDs start at 0. GetLinLRReg fills in the regions on the two sides of the
                // line with tolerance 0.0001, and the check below treats 0 as no region on that
                // side.
                long gdstTdqsqRegOid = 0;
                long gdstTdqsqImdRegOid = 0;
                //获取该线左右区域
                tdqsqIndexObj.GetLinLRReg(sfclsTdqsqjx, jxLinOid,
                    ref gdstTdqsqRegOid, ref gdstTdqsqImdRegOid, 0, 0.0001);

                //1.判断一侧没有面的情况：
                if (gdstTdqsqRegOid * gdstTdqsqImdRegOid == 0)
                {
                    // A product of 0 means at least one side has no region, and such a line is
                    // typed as a town boundary (660200). An entry that already exists for the same
                    // OID is kept unchanged.
                    if (retDic.ContainsKey(jxLinOid))
                    {
                        continue;
                    }
                    else
                    {
                        retDic[jxLinOid] = new TdqsqjxInfo() { JXLX = JXLXDMDef.STR_JXLX_TOWN, JXXZ = JXXZDMDef.STR_JXXZ_YDJ };
                        continue;
                    }
                }
                else//两侧都有面存在
                {
                    Record gdstTdqsqRegAtt = sfclsTqdsq.GetAtt(gdstTdqsqRegOid);
                    Record gdstTdqsqImdRegAtt = sfclsTqdsq.GetAtt(gdstTdqsqImdRegOid);
                    if (null == gdstTdqsqRegAtt || null == gdstTdqsqImdRegAtt)
                    {
                        DebugOper.yDebugStrTime("根据OID获取属性失败！");
                        continue;
                    }
                    string gdQsqdm = gdstTdqsqRegAtt.GetFldToStr(nQsqFldNo);
                    string imdQsqdm = gdstTdqsqImdRegAtt.GetFldToStr(nQsqFldNo);

                    // Both region codes must be at least 12 characters long; otherwise the line is
                    // skipped and gets no entry.
                    if (!(!string.IsNullOrWhiteSpace(gdQsqdm) && !string.IsNullOrWhiteSpace(imdQsqdm) && gdQsqdm.Length >= 12 && imdQsqdm.Length >= 12))
                        continue;

                    //2.判断界线类型：
                    //2.1.市(县)区界：权属区代码左右前九位(省市/地区/县市/区代码)不相等；
                    string gdTdqsqCode = gdQsqdm.Substring(0, 9);
                    // Example: codes "123456789001" and "123456780001" differ within the first
                    // nine characters, so the line is a county boundary (650200). If the first
                    // nine characters match but characters 10 to 12 differ, the line is a town
                    // boundary (660200).
                    string imdTdqsqCode = imdQsqdm.Substring(0, 9);
                    if (gdTdqsqCode != imdTdqsqCode)
                    {
                        retDic[jxLinOid] = new TdqsqjxInfo() { JXLX = JXLXDMDef.STR_JXLX_COUNTY, JXXZ = JXXZDMDef.STR_JXXZ_YDJ };
                        continue;
                    }
                    else//权属区代码左右前九位(省市/地区/县市/区代码)相等
                    {
                        //2.2.乡镇（不含县城）界：权属区代码左右前十二位(单位代码乡镇码)不相等；
                        gdTdqsqCode = gdQsqdm.Substring(0, 12);
                        imdTdqsqCode = imdQsqdm.Substring(0, 12);

                        if (gdTdqsqCode != imdTdqsqCode)
                        {
                            retDic[jxLinOid] = new TdqsqjxInfo() { JXLX = JXLXDMDef.STR_JXLX_TOWN, JXXZ = JXXZDMDef.STR_JXXZ_YDJ };
                            continue;
                        }
                        else//权属区代码左右前十二位(单位代码乡镇码)相等
                        {
                            //2.3.村界：同县（市/区）镇（乡）内不同村（社区）之间的权属界线；
                            string gdZldwdmFldVal = gdstTdqsqRegAtt.GetFldToStr(nZldwdmFldNo);
                            string imdZldwdmFldVal = gdstTdqsqImdRegAtt.GetFldToStr(nZldwdmFldNo);

                            string gdRight = gdstTdqsqRegAtt.GetFldToStr(nQLlxFldNo);
                            string imdRight = gdstTdqsqImdRegAtt.GetFldToStr(nQLlxFldNo);

                            //让数据任然为空，以待检查
                            gdRight = gdRight == null ? "" : gdRight;
                            imdRight = imdRight == null ? "" : imdRight;

                            //如果土地座落单位代码为空则检查
                            if (string.IsNullOrWhiteSpace(gdZldwdmFldVal) || string.IsNullOrWhiteSpace(imdZldwdmFldVal))
                            {
                                //下一个界线LINE
                                continue;
                            }
                            //           1.如果土地座落单位代码左右不相等，且两侧有农民宅基地权（基）则界限类型为其他；
                            //           2.否则界限类型为村界；                           
                            if (gdZldwdmFldVal != imdZldwdmFldVal && (gdRight == "03" || imdRight == "03"))
                            {
                                retDic[jxLinOid] = new TdqsqjxInfo() { JXLX = JXLXDMDef.STR_JXLX_TOWNOTHER, JXXZ = JXXZDMDef.STR_JXXZ_YDJ };
                            }
                            else
                            {
                                retDic[jxLinOid] = new TdqsqjxInfo() { JXLX = JXLXDMDef.STR_JXLX_VILLAGE, JXXZ = JXXZDMDef.STR_JXXZ_YDJ };
                            }
                        }
                    }
                }
            }
            return retDic;

        }

        /// <summary>
        /// 清理线
        /// </summary>
        /// <param name="sfclsLin"></param>
        /// <returns></returns>
        private bool AutoClipArc(SFeatureCls sfclsLin, double dEdp = 0.0001)
        {
            // Runs ClipArc over the whole line class with the given tolerance and no progress bar.
            // Defaults are recalculated only when ClipArc succeeds, and its result is returned.
            if (null == sfclsLin)
            {
                return false;
            }
            SpatialAnalysis obj = new SpatialAnalysis();

            obj.Tolerance = dEdp;
            obj.ShowBar = false;
            ObjectIDs icls;
            ObjectIDs jcls;
            bool bResCliLin = obj.ClipArc(sfclsLin, null, out icls, out jcls);
            if (bResCliLin)
                BaseToolOper.bridadorClsRecalcDefault(sfclsLin, false);

            obj.Dispose();
            return bResCliLin;
        }

        /// <summary>
        /// 弧段转线
        /// </summary>
        /// <param name="sfclsReg"></param>
        /// <param name="sfclsLin"></param>
        /// <returns></returns>
        private bool ArcToLin(SFeatureCls sfclsReg, SFeatureCls sfclsLin)
        {
            // Copies every ring of every region into sfclsLin as line features, inside one
            // BAT_APPEND batch. Fails for null classes, wrong geometry types or an empty region
            // class. Otherwise it returns true, even if no line was appended.
            if (null == sfclsReg || null == sfclsLin)
            {
                return false;
            }
            GeomType srcType = default(GeomType);
            GeomType linType = default(GeomType);
            srcType = sfclsReg.GeomType;
            linType = sfclsLin.GeomType;
            if (srcType != GeomType.GEN_REGION || linType != GeomType.GEN_LINE)
                return false;
            long fid = 0;
            IGeometry geoAll = null;
            QueryDef qd = new MapGIS.GeoDataBase.QueryDef();
            qd.CursorType = MapGIS.GeoDataBase.SetCursorType.SET_CUR_ATT | MapGIS.GeoDataBase.SetCursorType.SET_CUR_GEO |
                MapGIS.GeoDataBase.SetCursorType.SET_CUR_FORWARD;
            RecordSet rsTarReg = sfclsReg.Select(qd);
            if (null == rsTarReg || !(rsTarReg.Count > 0))
            {
                qd.Dispose();
                return false;
            }

            sfclsLin.BeginBatch(BatchType.BAT_APPEND);
            for (bool yes = rsTarReg.MoveFirst(); yes && !rsTarReg.IsBOF && !rsTarReg.IsEOF; yes = rsTarReg.MoveNext())
            {
                fid = rsTarReg.CurrentID;
                if (!(fid > 0))
                {
                    continue;
                }

                geoAll = rsTarReg.Geometry;


                // Single polygons and multipolygons are handled the same way, one polygon at a
                // time. Any other geometry type is ignored.
                if (geoAll is GeoPolygon)
                {
                    GeoPolygon areaGeo1 = geoAll as GeoPolygon;
                    if (null == areaGeo1)
                    {
                        continue;
                    }
                    int cirCount = areaGeo1.CircleNum;
                    for (int i = 0; i < cirCount; ++i)
                    {
                        // Get(i) returns ring i as GeoLines. A null ring ends the ring loop for
                        // this polygon instead of moving on to the next ring.
                        GeoLines cirGeoS = areaGeo1.Get(i);
                        if (null == cirGeoS)
                        {
                            break;
                        }
                        // A ring made of one line is appended as that line; a ring of several
                        // lines is appended as one feature holding all of them. The ring object is
                        // disposed after each append.
                        if (cirGeoS.Count == 1)
                        {
                            IGeoLine lin = cirGeoS[0];

                            sfclsLin.Append(lin);
                            if (lin is IDisposable)
                                (lin as IDisposable).Dispose();
                        }
                        else
                        {
                            sfclsLin.Append(cirGeoS);
                        }
                        cirGeoS.Dispose();
                    }

                }
                else if (geoAll is GeoPolygons)
                {
                    GeoPolygons areaGeo = geoAll as GeoPolygons;
                    int count2 = areaGeo.Count;
                    for (int j = 0; j < count2; ++j)
                    {
                        GeoPolygon areaGeo1 = areaGeo[j];

                        if (null == areaGeo1)
                        {
                            continue;
                        }
                        int cirCount = areaGeo1.CircleNum;
                        for (int i = 0; i < cirCount; ++i)
                        {
                            GeoLines cirGeoS = areaGeo1.Get(i);
                            if (null == cirGeoS)
                            {
                                break;
                            }
                            if (cirGeoS.Count == 1)
                            {
                                IGeoLine lin = cirGeoS[0];
                                sfclsLin.Append(lin);
                                if (lin is IDisposable)
                                    (lin as IDisposable).Dispose();
                            }
                            else
                            {
                                sfclsLin.Append(cirGeoS);
                            }
                            cirGeoS.Dispose();
                        }
                    }
                }

            }
            sfclsLin.EndBatch();
            qd.Dispose();
            rsTarReg.Detach();
            rsTarReg.Dispose();
            return true;

        }
        #endregion

        /// <summary>
        /// Menu entry for building regions from 地类图斑. Both layers must be shown and carry every
        /// listed field; otherwise a message names what is missing and nothing runs.
        /// </summary>
        public void GenTdqscByDltb()
        {
            #region 初始化并判断当前环境
            SFeatureCls sfclsDltb = null;
            string strFldCheck = "权属单位代码|权属单位名称|座落单位代码|权属性质";
            //检查地类图斑
            if (!CheckMpLyr(ref sfclsDltb,"地类图斑" ,strFldCheck))
            {
                return;
            }
            SFeatureCls sfclsTdqsq = null;
            string strFldCheck2 = "权属区代码|权属区名称|座落单位代码|权利类型|调查面积";
            //检查土地权属区
            if (!CheckMpLyr(ref sfclsTdqsq, "土地权属区", strFldCheck2))
            {
                return;
            }
            #endregion

            #region
            Form_TDQSQ tdqsqForm = new Form_TDQSQ();
            tdqsqForm.ShowDialog();
            // Cancel stops here. Any other dialog result continues, and bOldSave then chooses the
            // mode.
            if(tdqsqForm.m_dlg==System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            System.Threading.Thread th = null;
            // Old attributes are kept only when the user asks for it and the target actually has
            // features. Otherwise the target is cleared here, on the calling thread, before the
            // fresh build starts.
            if (sfclsTdqsq.Count > 0 && tdqsqForm.bOldSave)
            {
                th = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(GenTdqscByDltbAndSaveOldAtt));
            }
            else
            {
                // 清空土地权属区
                if(!sfclsTdqsq.Clear())
                {
                    XtraMessageBox.Show("清空土地权属区数据失败！");
                    return;
                }
                th = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(GenTdqscByDltb));
            }
            if (null == th) return;
            // The tdqsq variable is reset before the worker runs, so a message left by an earlier
            // run is not shown again. ThreadStatus is set to the text shown while the worker runs.
            System.Environment.SetEnvironmentVariable("tdqsq", "");
            // FormProgress receives the thread and the two-item argument array in the order both
            // region workers expect: 地类图斑 first, then 土地权属区.
            Bridador.BaseOper.FormProgress process = new Bridador.BaseOper.FormProgress(string.Format("正在生成土地权属区..."), th, new object[] {sfclsDltb,sfclsTdqsq });
            System.Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在生成土地权属区，请稍后..."));
            process.ShowDialog();
            // Once the modal progress dialog closes, the variable holds the worker's error text,
            // or it is empty and the success text is shown.
            string strMsg = System.Environment.GetEnvironmentVariable("tdqsq");
            if(string.IsNullOrWhiteSpace(strMsg))
            {
                strMsg = "生成成功";
            }
            DevExpress.XtraEditors.XtraMessageBox.Show(strMsg);
            #endregion
        }

        /// <summary>
        /// Menu entry for boundary lines. It requires 土地权属区 with three fields and 土地权属区界线 with both
        /// code fields.
        /// </summary>
        public void GenTdqsqjxByTdqsq()
        {
            #region 初始化并判断当前环境
            SFeatureCls sfclsTdqsq = null;
            string strFldCheck = "权属区代码|座落单位代码|权利类型";
            //检查土地权属区
            if (!CheckMpLyr(ref sfclsTdqsq, "土地权属区", strFldCheck))
            {
                return;
            }
            SFeatureCls sfclsTdqsqjx = null;
            string strFldCheck2 = "界线类型|界线性质";
            //检查土地权属区界线
            if (!CheckMpLyr(ref sfclsTdqsqjx, "土地权属区界线", strFldCheck2))
            {
                return;
            }
            #endregion

            #region
            // Asks before replacing existing lines; an empty target goes straight to generation.
            if (sfclsTdqsqjx.Count > 0)
            {
                if (XtraMessageBox.Show("是否清空原数据，生成土地权属区界线？", "提示", MessageBoxButtons.YesNo)
                    == DialogResult.No)
                {
                    return;
                }
            }
            System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(GenTdqsqjxByTdqsq));
            // The argument array holds the line class first and the region class second, matching
            // the worker's expectation.
            Bridador.BaseOper.FormProgress process = new Bridador.BaseOper.FormProgress(string.Format("正在生成土地权属区界线..."), th, new object[] { sfclsTdqsqjx, sfclsTdqsq });
            System.Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在生成土地权属区界线，请稍后..."));
            process.ShowDialog();
            // This message is shown whatever the worker did, because that worker reports failures
            // only to the debug log.
            XtraMessageBox.Show("生成成功！");
            #endregion
        }

    }
}
