/*
 * Static helpers for the alter workflow that export, copy and back up vector classes, and that
 * locate and flash features on the map. Data moves between classes in one of two ways: through the
 * DataConvert tool, or record by record with Get/Append followed by UpdateAtt. Several copy
 * helpers write the source object ID into an old-OID field on each new record. GetTmpOidByOldOid
 * later searches that field to map an original OID back to its copy. UpdatevctClsWhenDelAct undoes
 * one change action using FROM_STATEID and TO_STATEID. JumpToRecord chains LocationRect, zooming,
 * device-coordinate conversion and flashing on the current map control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MapGIS.GeoDataBase;
using System.Windows.Forms;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.UI.Controls;
using Bridador.BaseGisOper;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseOper;
using MapGIS.GeoObjects.Info;
using Bridador.BaseAlter;
using MapGIS.PluginEngine;
using Bridador.BaseSurvey.Interface;
using Bridador.MGBaseSurvey;
using MapGIS.GeoObjects.SpatialRef;
using Bridador.SurveyAlter.Properties;

namespace Bridador.SurveyAlter
{
    public partial class AlterCommonOper
    {
        /// <summary>
        /// 保存至sfcls
        /// </summary>
        /// <param name="vCls"></param>
        /// <returns></returns>
        public static bool SaveAsSfcls(IVectorCls vCls)
        {
            if (vCls == null)
            {
                return false;
            }
            // Only annotation classes and feature classes are accepted; annotations are saved as
            // mark geometry, and every other class type returns false before any dialog is shown.
            GeomType gmType = GeomType.GeomAny;
            XClsType clsType = vCls.ClsType;
            switch (clsType)
            {
                case XClsType.AnnotationCls:
                    {
                        gmType = GeomType.GeomMark;
                    }
                    break;
                case XClsType.FeatureCls:
                    {
                        gmType = (vCls as SFeatureCls).GeomType;
                    }
                    break;
                default:
                    {
                        return false;
                    }
            }
            // The save-dialog filter is chosen by geometry type so the user can save to a database
            // class or to the matching point, line or region file extension.
            GDBSaveFileDialog sFileDlg = new GDBSaveFileDialog();
            switch (gmType)
            {
                // A feature class whose geometry type is GeomAny has no matching file format, so
                // the export stops here.
                case GeomType.GeomAny:
                    {
                        return false;
                    }
                case GeomType.GeomPoint:
                    {
                        sFileDlg.Filter = Resources.String_SFCls + "、6x" + Resources.String_PointFile + "|sfcls;*.wt";
                        break;
                    }
                case GeomType.GeomLine:
                    {
                        sFileDlg.Filter = Resources.String_SFCls + "、6x" + "LineFile" + "|sfcls;*.wl";
                        break;
                    }
                case GeomType.GeomRegion:
                    {
                        sFileDlg.Filter = Resources.String_SFCls + "、6x" + "RegionFile" + "|sfcls;*.wp";
                        break;
                    }
                case GeomType.GeomMark:
                    {
                        sFileDlg.Filter = Resources.String_ACls + "、6x" + Resources.String_PointFile + "|acls;*.wt";
                        break;
                    }
                default:
                    break;
            }
            // Overwriting is disabled, so the user cannot pick an existing target in the dialog.
            sFileDlg.CanOverwrite = false;
            // If the user cancels the dialog, nothing is written, but the method still falls
            // through and returns true.
            if (sFileDlg.ShowDialog() == DialogResult.OK)
            {
                if (vCls != null)
                {
                    string strFilePath = sFileDlg.FileName;
                    if (!strFilePath.ToLower().StartsWith("gdbp://"))
                    {
                        bool bRet = false;
                        MapGIS.GeoDataBase.Convert.DataConvert dcvt = new MapGIS.GeoDataBase.Convert.DataConvert();
                        dcvt.OpenSource(vCls);
                        dcvt.OpenDestination(strFilePath);
                        bRet = (dcvt.Convert() > 0);
                        dcvt.Close();
                    }
                    else
                    {
                        bool bRet = false;
                        DataBase lclDB = null;
                        // For a database path, CreateVectCLS creates the empty target class and
                        // returns, through lclDB, the database that holds it; that database is
                        // closed at the end of this branch.
                        IVectorCls dscls = CreateVectCLS(strFilePath, vCls, out lclDB);
                        if (lclDB != null)
                        {
                            if (dscls != null)
                            {
                                MapGIS.GeoDataBase.Convert.DataConvert dcvt = new MapGIS.GeoDataBase.Convert.DataConvert();
                                dcvt.OpenSource(vCls);
                                dcvt.OpenDestination(dscls);
                                bRet = (dcvt.Convert() > 0);
                                // The new class ID is read before the class is closed, so a failed
                                // conversion can still remove the class from the database
                                // afterwards.
                                int delid = (dscls as IBasCls).ClsID;
                                dcvt.Close();
                                dscls.Close();
                                // When Convert reports zero converted items, the just-created
                                // class is deleted so no empty class is left behind.
                                if (!bRet)
                                {
                                    SFeatureCls.Remove(lclDB, delid);
                                }
                            }
                            lclDB.Close();
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 判断字段是否为系统字段
        /// </summary>
        /// <param name="strFldName">字段名称</param>
        /// <returns>是返回true,不是返回false</returns>
        public static bool bridadorFldIsSysFld(string strFldName)
        {
            // Performs a case-insensitive comparison against six fixed names. For example, "oid"
            // and "MPAREA" both return true. A null name matches none of them, so the result is
            // false.
            bool bIs = false;

            string[] arrFields = new string[] { "OID", "ID", "mpLength", "mpArea", "mpPerimeter", "mpLayer" };
            int nCount = arrFields.Count();
            for (int i = 0; i < nCount; i++)
            {
                if (string.Compare(strFldName, arrFields[i], true) == 0)
                {
                    bIs = true;
                    break;
                }
            }

            return bIs;
        }

        /// <summary>
        /// 字段备份
        /// </summary>
        /// <param name="sfcls">要素类对象</param>
        /// <param name="strFields">要备份的字段</param>
        /// <param name="strPre">备份后字段的前缀，如果为null就以默认的前缀</param>
        /// <returns>备份结果</returns>
        public static bool BackUpFields(SFeatureCls sfcls, string[] strFields, string strPre)
        {
            // The method needs a class and at least one field name. If strPre is blank, the shared
            // default alter prefix is used instead.
            if (sfcls == null || strFields == null || strFields.Length == 0)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(strPre))
            {
                strPre = FN_COMM_MG.strAltPre;
            }
            bool bRet = false;
            // OID is not an attribute column, so it is handled separately: the flag makes the
            // record loop write each record's own ID into the prefixed OID field.
            bool bisBackupOID = false;

            //保存OID对应的入库前字段
            string strOIDFld = string.Format("{0}OID", strPre);

            ///字段编号 字段编号 
            Dictionary<int, int> hashFld = new Dictionary<int, int>();

            foreach (var field in strFields)
            {
                if (string.IsNullOrWhiteSpace(field))
                {
                    continue;
                }
                DebugTool.yDebugStr(field ?? "");

                // For example, with prefix "X_" and fields {"oid","NAME"}, an integer field X_oid
                // and a field X_NAME with NAME's type, editability and lengths are both added.
                if (string.Compare(field, "oid", true) == 0)
                {
                    bisBackupOID = true;
                    //添加字段 
                    BaseFldOper.bridadorAppendFld(sfcls, string.Format("{0}{1}", strPre, field), FieldType.Int, 1, 12, 2, null, null);
                }
                else
                {
                    // Names that do not resolve to a field are skipped silently, so a list with
                    // only unknown names ends in the failure return below.
                    int nidx = BaseFldOper.bridadorGetFieldNo(sfcls, field, false);
                    if (nidx < 0 ||
                       hashFld.ContainsKey(nidx))
                    {
                        continue;
                    }
                    Field fld = sfcls.Fields.GetItem(nidx);
                    if (fld == null)
                    {
                        continue;
                    }
                    // A backup field left over from an earlier run is deleted and then recreated,
                    // so its type always matches the current source field.
                    string strBakFName = string.Format("{0}{1}", strPre, field);

                    //删除已有字段
                    BaseFldOper.bridadorDelFld(sfcls, strBakFName, false);
                    //添加字段 
                    int rtn = BaseFldOper.bridadorAppendFld(sfcls, strBakFName, fld.FieldType,
                            fld.Editable, fld.MskLength, fld.PointLength, null, null);
                    // Disposes the source Field object once its properties have been copied to the
                    // new backup field.
                    fld.Dispose();
                    if (rtn < 0)
                    {
                        continue;
                    }
                    // The backup field is looked up again by name, because its index is what the
                    // record loop writes to.
                    int nAdFld = BaseFldOper.bridadorGetFieldNo(sfcls, strBakFName, false);
                    if (nAdFld < 0)
                    {
                        continue;
                    }
                    DebugTool.yDebugStr("待备份字段:" + field + ",结果字段名:" + strBakFName);
                    hashFld.Add(nidx, nAdFld);
                }
            }

            // Fails when no attribute field could be prepared. A request that backs up only OID
            // also ends here, because OID never enters the map.
            if (hashFld == null ||
               hashFld.Count == 0)
            {
                DebugTool.yDebugStr("备份字段失败,可能原因为:要备份的字段不在当前字段列表中");

                return false;
            }
            DebugTool.yDebugStrTime("开始备份字段");
            SFeatureCls sflcs = sfcls;
            QueryDef qudef = new QueryDef();
            // A manual cursor is used for the full-class selection that the record loop walks.
            qudef.CursorType = SetCursorType.SetManual;
            RecordSet pred = sflcs.Select(qudef);
            if (pred == null ||
               pred.Count == 0)
            {
                // An empty class returns false, because bRet is still at its initial value.
                return bRet;
            }

            // All attribute updates run inside one modify batch. The method's result is whatever
            // EndBatch reports.
            sfcls.BeginBatch(BatchType.Modify);
            pred.MoveFirst();
            while (!pred.IsEOF &&
                  !pred.IsBOF)
            {
                Record recd = pred.Att;

                if (recd == null)
                {
                    pred.MoveNext();
                    continue;
                }

                if (bisBackupOID)
                {
                    recd.SetFldFromStr(strOIDFld, pred.CurrentID.ToString());
                }
                // Each backup field receives the current value of its source field in the same
                // record; the record is then written back under its own ID.
                foreach (var key in hashFld.Keys)
                {
                    recd.set_FldVal(hashFld[key], recd.get_FldVal(key));
                }

                sfcls.UpdateAtt(pred.CurrentID, recd);
                pred.MoveNext();
            }

            bRet = sfcls.EndBatch();
            DebugTool.yDebugStrTime("备份完成");

            // The record set is detached and disposed only after the batch has ended.
            if (pred != null)
            {
                pred.Detach();
                pred.Dispose();
            }

            return bRet;
        }

        /// <summary>
        /// 从选择集中拷贝
        /// </summary>
        /// <param name="sfclsTo">目标类</param>
        /// <param name="strLyrName">源图层名</param>
        /// <param name="arrLOIDs">返回结果OID集</param>
        /// <returns>拷贝结果</returns>
        public static bool CopyGeoFromSelSet(SFeatureCls sfclsTo, string strLyrName, ref List<long> arrLOIDs)
        {
            if (sfclsTo == null)
            {
                return false;
            }
            // The selection comes from the current map; each selection item pairs a layer with the
            // IDs selected in it.
            Map map = BaseGlobalOper.bridadorGetCurMap();
            SelectSet selSet = map.GetSelectSet();
            List<MapGIS.GeoMap.SelectSetItem> slyrSels = selSet.Get();

            //添加字段
            List<fldInfo> listfldInfo = new List<fldInfo>();
            // The target class first gets the old-OID field, which will hold the source OID of
            // every copied feature.
            listfldInfo.Add(new fldInfo(FN_COMM_MG.strOldOID, "long", 50));

            AddFieldToSfcls(sfclsTo, listfldInfo);


            //获取INI 中的红线边界规则开关
            string bx = "";
            string xzq = "";
            string state = "";


            // The configuration supplies a boundary-layer name (xzq) and an on/off switch. Only
            // the literal value 开 turns on the region-driven copy below.
            getInfoToConfig(out bx, out xzq, out state);

            if (state == "开")
            {

                // In region mode, strLyrName names the layer features are copied from, and the
                // selection on the layer named xzq supplies the region shapes.
                MapGIS.GeoMap.MapLayer CurMapLayer = BaseMapOper.bridadorMapGetLayer(map, strLyrName, true);

                if (CurMapLayer != null)
                {
                    SFeatureCls sfclsCopyFrom = CurMapLayer.GetData() as SFeatureCls;

                    foreach (SelectSetItem sitem in slyrSels)
                    {
                        MapLayer curlyr = sitem.Layer;

                        if (curlyr != null)
                        {
                            if (string.Compare(curlyr.Name, xzq) == 0)
                            {
                                SFeatureCls xzqcls = curlyr.GetData() as SFeatureCls;
                                if (xzqcls.GeomType == GeomType.GeomRegion)
                                {
                                    // Each selected region geometry is used as a spatial filter on
                                    // the source layer, restricted to records whose FROM_STATEID
                                    // is 0.
                                    foreach (var xzqID in sitem.IDList)
                                    {
                                        IGeometry val = xzqcls.GetGeometry(xzqID);

                                        QueryDef qf = new QueryDef();
                                        qf.Filter = "FROM_STATEID=0";
                                        qf.SetSpatial(val, SpaQueryMode.Within);

                                        RecordSet reds = sfclsCopyFrom.Select(qf);
                                        if (reds != null && reds.Count > 0)
                                        {
                                            // This branch adds to arrLOIDs without creating it, so
                                            // the caller must pass a non-null list when region
                                            // mode is on.
                                            int oldLOIDsCount = arrLOIDs.Count;
                                            reds.MoveFirst();

                                            while (!reds.IsEOF)
                                            {
                                                Record red = reds.Att;
                                                IGeometry geo = reds.Geometry;
                                                GeomInfo geo1 = reds.Info;

                                                GeoPolygon poly = geo as GeoPolygon;
                                                if (poly != null)
                                                {
                                                    // A matching record is copied only if its own
                                                    // polygon contains the selected region geometry.
                                                    // Records that are not polygons are skipped.
                                                    bool bIsWith = poly.Contains(val);

                                                    if (bIsWith == true)
                                                    {
                                                        // Append returns the new ID. The new record is then
                                                        // read back so the source ID can be written into its
                                                        // old-OID field.
                                                        long appendLong = sfclsTo.Append(geo, red, geo1);
                                                        red = null;
                                                        red = sfclsTo.GetAtt(appendLong);
                                                        if (red != null)
                                                        {
                                                            red.set_FldVal(FN_COMM_MG.strOldOID, reds.CurrentID);
                                                        }

                                                        sfclsTo.UpdateAtt(appendLong, red);

                                                        // A source ID is recorded once, and only when Append
                                                        // returned a positive ID.
                                                        if (appendLong > 0 && !arrLOIDs.Contains(reds.CurrentID))
                                                        {
                                                            arrLOIDs.Add(reds.CurrentID);
                                                        }

                                                        // Copying stops at the first containing polygon, so
                                                        // each selected region produces at most one copied
                                                        // feature.
                                                        break;

                                                    }
                                                }


                                                reds.MoveNext();

                                            }
                                        }
                                    }
                                }


                            }

                        }

                    }
                }
            }
            else
            {
                // In normal mode, every selected feature in the layer named strLyrName is copied,
                // and selections in other layers are ignored.
                foreach (SelectSetItem selItem in slyrSels)
                {
                    MapLayer curLyr = selItem.Layer;
                    if (curLyr == null)
                    {
                        continue;
                    }
                    if (string.Compare(curLyr.Name, strLyrName) != 0)
                    {
                        continue;
                    }
                    SFeatureCls sfcls = (SFeatureCls)curLyr.GetData();
                    if (arrLOIDs == null)
                    {
                        arrLOIDs = new List<long>();
                    }

                    foreach (var selOID in selItem.IDList)
                    {
                        long retOID = 0;
                        IGeometry geom = sfcls.GetGeometry(selOID);
                        Record recd = sfcls.GetAtt(selOID);
                        GeomInfo info = sfcls.GetInfo(selOID);
                        retOID = sfclsTo.Append(geom, recd, info);
                        // The source ID is added to the result list whatever Append returned.
                        arrLOIDs.Add(selOID);
                        recd = null;
                        recd = sfclsTo.GetAtt(retOID);

                        if (recd != null)
                        {
                            recd.set_FldVal(FN_COMM_MG.strOldOID, selOID);
                        }
                        sfclsTo.UpdateAtt(retOID, recd);
                    }
                }
            }
           

            return true;

        }

        /// <summary>
        /// long[] 转换为oid集合
        /// </summary>
        /// <param name="arrLLst"></param>
        /// <param name="arrLOIDs"></param>
        /// <returns></returns>
        public static bool longArryConvertToIDs(long[] arrLLst, ref List<long> arrLOIDs)
        {
            // The first element of arrLLst holds the count, and the IDs follow it. For example,
            // {3, 10, 0, 12} yields [10, 12], because zero and negative IDs are dropped. Any
            // existing content of arrLOIDs is cleared first.
            if (arrLLst == null)
            {
                return false;
            }


            if (arrLOIDs == null)
            {
                arrLOIDs = new List<long>();
            }
            arrLOIDs.Clear();
            long ldCount = arrLLst[0];
            for (int i = 1; i <= ldCount; i++)
            {
                long ldOID = arrLLst[i];
                if (ldOID > 0)
                {
                    arrLOIDs.Add(ldOID);
                }
            }
            return true;
        }

        /// <summary>
        /// 复制当前数据集
        /// </summary>
        /// <param name="vctCurCls"></param>
        /// <param name="lArrCurIDs"></param>
        /// <param name="Tmp2SFCls"></param>
        /// <param name="hashOid"></param>
        public static void CopyCurSFClsAndOid(IVectorCls vctCurCls,List<long> lArrCurIDs,ref IVectorCls Tmp2SFCls,ref Dictionary<long,long> hashOid)
        {
            // Returns without changes if the source class, the ID list, the target class or the
            // map is missing, or if the ID list is empty.
            if (vctCurCls == null || lArrCurIDs == null || lArrCurIDs.Count <= 0 ||
                Tmp2SFCls == null ||
                hashOid == null)
            {
                return;
            }
            // An integer OLDOID field is appended to the target's field list and the list is
            // assigned back. This is done unconditionally, so the target should not already have
            // OLDOID.
            Fields flds = Tmp2SFCls.Fields;
            Field fld = new Field();
            //添加字段
            fld.FieldName = "OLDOID";
            fld.FieldType = FieldType.Int;
            fld.Editable = 1;
            fld.FieldOffset = 24;
            fld.MskLength = 10;
            fld.PtcPosition = 4;
            fld.PtFlag = false;
            fld.FieldLength = 10;
            fld.PointLength = 0;
            flds.AppendField(fld);
            Tmp2SFCls.Fields = flds;

            int nFldCount = Tmp2SFCls.Fields.Count;
            long nappID = 0;
            int nSel = lArrCurIDs.Count;
            IGeometry curgeo = null;
            Record currec = null;
            GeomInfo curinfo = null;

            // All appends and attribute updates run inside one batch on the target class.
            Tmp2SFCls.BeginBatch(BatchType.AllType);
            foreach (var i in lArrCurIDs)
            {
                //获取原类要素
                vctCurCls.Get(i, out curgeo, out currec, out curinfo);
                nappID = Tmp2SFCls.Append(curgeo, currec, curinfo);
                // The first failed append ends the batch and stops the copy. Records copied before
                // it stay in the target, and their entries stay in hashOid.
                if (nappID <= 0)
                {
                    Tmp2SFCls.EndBatch();
                    return;
                }
                else
                {
                    Record InsetRec = Tmp2SFCls.GetAtt(nappID);
                    InsetRec.set_FldVal("OLDOID", i);
                    Tmp2SFCls.UpdateAtt(nappID, InsetRec);
                    // hashOid maps each new target OID to its source OID. Dictionary.Add throws if
                    // the key is already present, so the map must not already hold a new ID.
                    hashOid.Add(nappID,i);
                }
            }
            Tmp2SFCls.EndBatch();
        }

        /// <summary>
        /// 复制to类后，将原类的OID值赋给新类的OLDOID字段
        /// </summary>
        /// <param name="sfcls"></param>
        public static long BakSfClsOID(SFeatureCls sfcls)
        {
            if (sfcls == null)
            {
                return 0;
            }
            Fields flds = sfcls.Fields;


            // OLDOID is added only when the class does not have it yet, so calling the method
            // again reuses the existing field.
            Field fldfind = flds["OLDOID"];

            if (fldfind == null)
            {
                Field fld = new Field();
                //添加字段
                fld.FieldName = "OLDOID";
                fld.FieldType = FieldType.Int;
                fld.Editable = 1;
                fld.FieldOffset = 24;
                fld.MskLength = 10;
                fld.PtcPosition = 4;
                fld.PtFlag = false;
                fld.FieldLength = 10;
                fld.PointLength = 0;
                flds.AppendField(fld);
                sfcls.Fields = flds;
                
            }
            


            // Every record gets its own current OID in OLDOID. Records with non-positive IDs are
            // skipped. The method returns 1 after the pass, and 0 for a null class or a failed
            // selection.
            RecordSet rds = sfcls.Select(new QueryDef());
            if (rds == null)
            {
                return 0;
            }
            rds.MoveFirst();
            while (!rds.IsEOF)
            {
                long curOID = rds.CurrentID;
                if (curOID <= 0)
                {
                    rds.MoveNext();
                    continue;
                }
                Record cutRec = rds.Att;
                if (cutRec != null)
                {
                    cutRec.set_FldVal("OLDOID", curOID);
                    sfcls.UpdateAtt(curOID, cutRec);
                }
                rds.MoveNext();
                
            }
            return 1;
        
        }

        /// <summary>
        /// sfcls数据到sfcls数据的拷贝  
        /// </summary>
        /// <param name="sfclsFrom">原类</param>
        /// <param name="sfclsTo">目标类</param>
        /// <param name="arrLCopyOIDs">数据OID类型</param>
        public static void CopySfcls(SFeatureCls sfclsFrom,SFeatureCls sfclsTo,List<long> arrLCopyOIDs)
        {
            // Both classes must be non-null and have the same geometry type; otherwise nothing is
            // copied.
            if (sfclsTo == null ||
                sfclsFrom == null ||
                sfclsFrom.GeomType != sfclsTo.GeomType)
            {
                return;
            }
            // A null ID list means the whole class is copied with AddSet in one call. A non-null
            // list copies only those IDs, one Append each, and the new IDs are not returned.
            if (arrLCopyOIDs != null)
            {
                int nCount = arrLCopyOIDs.Count;
                for (int i = 0; i < nCount; i++)
                {
                    long oid = arrLCopyOIDs[i];
                    IGeometry pGeom = sfclsFrom.GetGeometry(oid);
                    Record pAtt = sfclsFrom.GetAtt(oid);
                    GeomInfo info = sfclsFrom.GetInfo(oid);
                    sfclsTo.Append(pGeom, pAtt, info);
                }
            }
            else
            {
                RecordSet rds = sfclsFrom.Select(new QueryDef());
                if (rds != null && rds.Count >0)
                {
                    sfclsTo.AddSet(rds);
                    rds.Dispose();
                }
            }
        }

        /// <summary>
        /// sfcls数据到sfcls数据的拷贝  使用转换工具。
        /// </summary>
        /// <param name="sfclsFrom">原类</param>
        /// <param name="sfclsTo">目标类</param>
        public static void CopySfclsByConvert(SFeatureCls sfclsFrom, SFeatureCls sfclsTo)
        {
            // Copies through the DataConvert tool rather than record by record; success or failure
            // is not reported to the caller.
            if (sfclsFrom == null ||
               sfclsTo == null)
            {
                return;
            }
            MapGIS.GeoDataBase.Convert.DataConvert dcvt = new MapGIS.GeoDataBase.Convert.DataConvert();
            dcvt.OpenSource(sfclsFrom);
            dcvt.OpenDestination(sfclsTo);
            bool bRet = (dcvt.Convert() > 0);
            dcvt.Close();
        }
        
        /// <summary>
        /// 要素类到要素类拷贝
        /// </summary>
        /// <param name="vectClsFrom">原类</param>
        /// <param name="vectClsTo">目标类</param>
        /// <param name="CopyIDs"></param>
        public static void CopyVectCls(IVectorCls vectClsFrom, IVectorCls vectClsTo, ObjectIDs CopyIDs)
        {
            if (vectClsTo == null ||
               vectClsFrom == null)
            {
                return;
            }
            // Two annotation classes are always compatible. An annotation class paired with a
            // non-annotation class is rejected. Two feature classes must share a geometry type.
            if (vectClsFrom as AnnotationCls != null && vectClsTo as AnnotationCls != null)
            {
            }
            else if (vectClsFrom as AnnotationCls != null || vectClsTo as AnnotationCls != null)
            {
                return;
            }
            else
            {
                GeomType fromGmType = (vectClsFrom as SFeatureCls).GeomType;
                GeomType toGmType = (vectClsTo as SFeatureCls).GeomType;

                if (fromGmType != toGmType)
                {
                    return;
                }
            }

            // Each ObjectIDs item is read as a 64-bit value. A null CopyIDs copies every record
            // through AddSet.
            if (CopyIDs != null)
            {
                int nCopyCount = CopyIDs.Count;
                for (int i = 0; i < nCopyCount; i++)
                {
                    long nID = CopyIDs.GetItem(i).Int64Val;

                    IGeometry Geom = vectClsFrom.GetGeometry(nID);
                    Record recAtt = vectClsFrom.GetAtt(nID);
                    GeomInfo GInfo = vectClsFrom.GetInfo(nID);
                    vectClsTo.Append(Geom, recAtt, GInfo);
                }
            }
            else
            {
                RecordSet rds = vectClsFrom.Select(new QueryDef());
                if (rds != null && rds.Count > 0)
                {
                    vectClsTo.AddSet(rds);
                    rds.Dispose();
                }
            }
        }
        
        /// <summary>
        /// 获取原oid的掌上系统oid
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="oldoid"></param>
        /// <returns></returns>
        public static long GetTmpOidByOldOid(SFeatureCls sfcls, long oldoid)
        {
            // Looks up the copy whose old-OID field equals oldoid and returns the first match's
            // ID. It returns -1 when there is no match, when the class is null or when oldoid is
            // not positive.
            if (sfcls == null || oldoid <= 0)
            {
                return -1;
            }
            QueryDef qd = new QueryDef();
            qd.Filter = string.Format("{0} = {1}", FN_COMM_MG.strOldOID, oldoid);
            RecordSet rs = sfcls.Select(qd);
            if (rs != null)
            {
                rs.MoveFirst();
                while (rs.Att != null)
                {
                    return rs.CurrentID;
                }
            }
            return -1;
        }

        /// <summary>
        /// 更新掌上类的属性值和删除内部类
        /// </summary>
        /// <param name="vctCls"></param>
        /// <param name="lActID"></param>
        public static bool UpdatevctClsWhenDelAct(IVectorCls vctCls,long lActID)
        {
            if (vctCls == null || lActID <= 0)
            {
                return false;
            }

            long ldObjID = 0;
            long ldFromStateID = 0;
            long ldToStateID = 0;
            //查询当前变更的数据集
            string whereClause = string.Format("{0} = {1} or {2} = {3}", "FROM_STATEID", lActID, "TO_STATEID", lActID);
            QueryDef qdf = new QueryDef();
            qdf.CursorType = (SetCursorType)65;
            qdf.Filter = whereClause;
            RecordSet rds = vctCls.Select(qdf);
            // Finding nothing to undo counts as success.
            if (rds == null || rds.Count <= 0)
            {
                return true;
            }
            List<long> LdelIDs = new List<long>();
            List<long> LIDsTmpUpdata2Yuan = new List<long>();
            List<long> LIdsNeedSetFrom0 = new List<long>();
            rds.MoveFirst();
            while (rds.Att != null)
            {
                ldObjID = rds.CurrentID;
                Record rd = rds.Att;
                ldFromStateID = System.Convert.ToInt64(rd.get_FldVal("FROM_STATEID").ToString());
                ldToStateID = System.Convert.ToInt64(rd.get_FldVal("TO_STATEID").ToString());

                // A record whose TO_STATEID is the action and whose FROM_STATEID is 0 was created
                // by the action, so it is queued for deletion. For example, with lActID 5, a
                // record with FROM 0 and TO 5 is deleted.
                if (ldToStateID == lActID && ldFromStateID == 0)
                {
                    LdelIDs.Add(ldObjID);
                    
                }
                else
                {
                    // Every other matching record gets FROM_STATEID reset to 0; for example, with
                    // lActID 5, FROM 5 and TO 7 becomes FROM 0 and TO 7. Records with FROM equal
                    // to the action and TO equal to the fixed value 100000000 are also marked for
                    // the lock reset below.
                    if (ldFromStateID == lActID && ldToStateID == 100000000)
                    {
                        LIDsTmpUpdata2Yuan.Add(ldObjID);
                    }
                    LIdsNeedSetFrom0.Add(ldObjID);
                }

                rds.MoveNext();
            }


            int LockIndex = 0;
            // The PRJ_LOCK field index decides whether the lock reset can run. A missing field
            // gives a negative index, and index 0 is also excluded by the check below.
            LockIndex = BaseFldOper.bridadorGetFieldNo(vctCls, "PRJ_LOCK", false);


            vctCls.BeginBatch(BatchType.Modify);

            foreach (long updataID in LIdsNeedSetFrom0)
            {
                Record updataRec = vctCls.GetAtt(updataID);
                if (updataRec == null)
                {
                    continue;
                }
                //不能直接删除此状态标识  因为需要使用此方法更新选择到工程中处于其他状态的数据
                updataRec.SetFldFromStr("FROM_STATEID", "0");

                //拆分完成的数据转移之前 需要将原比例尺数据工程锁为无效
                if (GApp.g_alterManageObj.bUsePrjLock && GApp.g_alterManageObj.m_openPrjObj.EnumPrjType == enumPrjType.enumScalePrj)
                {
                    if (LIDsTmpUpdata2Yuan.Contains(updataID) && LockIndex > 0)
                    {
                        updataRec.set_FldVal("PRJ_LOCK", (int)0);
                    }
                }

                vctCls.UpdateAtt(updataID, updataRec);
            }
            vctCls.EndBatch();

            // Deletions run after the update batch has ended and one record at a time; the IDs
            // removed here never overlap the updated ones.
            foreach (long deleteidx in LdelIDs)
            {
                vctCls.Delete(deleteidx);
            }


            return true;



        }

        #region  newmethod

        /// <summary>
        /// 矩形转换为设备坐标
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="lpRect"></param>
        /// <returns></returns>
        public static Rect Lp2Dp(Transformation tran, Rect lpRect)
        {
            Rect dpRect = null;
            if (tran != null && lpRect != null)
            {
                double dpLeft = 0, dpBottom = 0, dpRight = 0, dpTop = 0;
                // The minimum corner becomes the device left/bottom and the maximum corner the
                // device right/top. Either null argument gives null.
                tran.LpToDp(lpRect.XMin, lpRect.YMin, ref dpLeft, ref dpBottom);
                tran.LpToDp(lpRect.XMax, lpRect.YMax, ref dpRight, ref dpTop);
                dpRect = new Rect(dpLeft, dpBottom, dpRight, dpTop);
            }
            return dpRect;
        }

        /// <summary>
        /// 根据图层坐标系缩放矩形可见范围
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="srefData">ref类型的srefdata</param>
        /// <param name="dRate">缩放比例</param>
        /// <returns></returns>
        public static Rect LocationRect(Rect rect, SRefData srefData, double dRate = 1.0)
        {
            // The rectangle changes only when the map has an active map and srefData differs from
            // the map's reference. In every other case the input is returned unchanged.
            if (rect == null)
                return rect;

            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl();
            if (mapCtrl != null && mapCtrl.ActiveMap != null)
            {
                Rect tempRect = rect;
                // testRect still refers to the caller's rect object. The adjusted bounds are
                // written into that object, and that same object is returned.
                Rect testRect = tempRect;
                GeoRect srcGeoRect = new GeoRect();
                srcGeoRect.Set(new Dot(rect.XMin, rect.YMin), new Dot(rect.XMax, rect.YMax));
                srcGeoRect.DisperseToDots();
                SRefData srefSrc = mapCtrl.ActiveMap.GetProjTrans();
                // When the map projects on the fly, its projection-transform reference is the
                // target; otherwise the map's own SRS is used.
                SRefData srefThis = mapCtrl.ActiveMap.IsProjTrans ? srefSrc : mapCtrl.ActiveMap.SRSInfo;

                if (srefData != null && srefThis != null)
                {
                    if (!BaseClip.isSameSRef(srefData, srefThis))
                    {
                        IGeometry Geom = srcGeoRect.TransSRS(srefData, srefThis);
                        tempRect = Geom.CalRect();

                        if (tempRect != null)
                        {
                            //要拷贝的数据集对象矩形范围的中心地理坐标
                            testRect.XMin = tempRect.XMin - (1 - dRate) * (tempRect.XMax - tempRect.XMin) * 0.5;
                            testRect.XMax = tempRect.XMax + (1 - dRate) * (tempRect.XMax - tempRect.XMin) * 0.5;
                            testRect.YMin = tempRect.YMin - (1 - dRate) * (tempRect.YMax - tempRect.YMin) * 0.5;
                            testRect.YMax = tempRect.YMax + (1 - dRate) * (tempRect.YMax - tempRect.YMin) * 0.5;

                            return testRect;
                        }
                    }
                }
            }
            return rect;
        }

        /// <summary>
        /// 根据图层坐标系转换几何体
        /// </summary>
        /// <param name="geometry"></param>
        /// <param name="srefData">ref类型的srefdata</param>
        /// <returns></returns>
        public static IGeometry LocationGeom(IGeometry geometry, SRefData srefData)
        {
            if (geometry == null)
                return geometry;

            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl();
            if (mapCtrl != null && mapCtrl.ActiveMap != null)
            {

                // The target reference is chosen the same way as in LocationRect: the projection
                // transform if the map projects on the fly, otherwise its own SRS.
                SRefData srefThis = mapCtrl.ActiveMap.IsProjTrans ? mapCtrl.ActiveMap.GetProjTrans() : mapCtrl.ActiveMap.SRSInfo;

                if (srefData != null && srefThis != null)
                {
                    if (!BaseClip.isSameSRef(srefData, srefThis))
                    {

                        return geometry.TransSRS(srefData, srefThis);
                    }
                }
            }
            // Returns null, not the input geometry, when there is no map, either reference is
            // missing, or the references already match.
            return null;
        }

        /// <summary>
        /// 跳转至矢量数据
        /// </summary>
        /// <param name="vectCls">矢量数据</param>
        /// <param name="oid">记录oid</param>
        /// <param name="srefData">矢量数据所在坐标系</param>
        /// <param name="bJumpToRcd">跳转到记录处理相关</param>
        /// <param name="bEndFlash">结束闪烁</param>
        public static void JumpToRecord(IVectorCls vectCls, long oid, SRefData srefData = null, bool bJumpToRcd = true, bool bEndFlash = true)
        {
            // Without an explicit reference, the record's own class reference is looked up in its
            // database by SrID.
            if (srefData == null && vectCls != null)
                srefData = vectCls.GDataBase.SpatialRefMng.Get(vectCls.SrID);

            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(BaseGlobalOper.bridadorGetCurApplication());
            if (mapCtrl != null)
            {
                // Any running flash is stopped first, so only the record chosen here flashes at
                // the end.
                if (bEndFlash)
                    mapCtrl.EndFlash();
                if (vectCls != null)
                {
                    //跳转到记录处理相关
                    Rect rect = vectCls.GetRect(oid);
                    if (rect != null)
                    {
                        if (bJumpToRcd)
                        {
                            // LocationRect with rate 0.3 brings the record's rectangle into map
                            // coordinates and enlarges it, so the jump shows some surroundings.
                            // For example, a width of 100 becomes 170.
                            Rect rectTemp = AlterCommonOper.LocationRect(rect, srefData, 0.3);

                            rectTemp = SurveyDispOper.ZoomRect(rectTemp);


                            // The enlarged rectangle is turned into device coordinates before
                            // being passed to JumpTo.
                            Rect rectBack = MapGIS.Desktop.UI.Controls.CoordinateTran.LpToDp(mapCtrl.Transformation, srefData, rectTemp);
                            mapCtrl.JumpTo(rectBack);
                        }

                        //地图控件刷新
                        mapCtrl.Refresh();
                        //获取数据集对象

                        IGeometry geo = null;
                        IGeometry geoLP = null;
                        GeomInfo geoinfo = null;
                        Record rafAtt = null;
                        vectCls.Get(oid, out geo, out rafAtt, out geoinfo);
                        //显示移动后的数据对象

                        mapCtrl.ClearFocusData();

                        mapCtrl.PushFocusData(geo, geoinfo, new Guid());
                    }
                }
                // StartFlash runs even when vectCls is null or the record has no rectangle; in
                // that case nothing new has been pushed.
                mapCtrl.StartFlash();
            }
        }

        /// <summary>
        /// Flashes one record without moving the view. It stops any running flash and replaces the
        /// focus data with this record's geometry. vectCls is used without a null check.
        /// </summary>
        public static void ClickFlash(IVectorCls vectCls, long oid, SRefData srefData = null)
        {
            if (srefData == null)
                srefData = vectCls.GDataBase.SpatialRefMng.Get(vectCls.SrID);


            IGeometry geo = null;
            GeomInfo geoinfo = null;
            Record rafAtt = null;
            vectCls.Get(oid, out geo, out rafAtt, out geoinfo);
            MapControl m_mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(BaseGlobalOper.bridadorGetCurApplication());
            if (m_mapCtrl != null)
            {
                m_mapCtrl.EndFlash();
                m_mapCtrl.ClearFocusData();

                m_mapCtrl.PushFocusData(geo, geoinfo, new Guid());

                m_mapCtrl.StartFlash();
            }

        }

        /// <summary>
        /// 结束闪烁
        /// </summary>
        public static void EndFlash()
        {
            // Flashing is stopped only when a current map control can be found; otherwise the call
            // does nothing.
            MapControl m_mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(BaseGlobalOper.bridadorGetCurApplication());
            if (m_mapCtrl != null)
            {
                m_mapCtrl.EndFlash();
                
            }

        }

        #endregion

        
    }
}
