/*
 * Static helpers that resolve map layers from task segment text, clean region geometry and delete
 * database contents, and read or delete rows in OLE DB tables. Segment text is always split by
 * BridadorDocOperator.SplitClassifyInfo into a code dictionary and a name dictionary. Region
 * cleanup first rebuilds regions from a line class into temporary classes through AlterCPlusOper,
 * then takes the matching rebuilt polygons, drops near-duplicate vertices and writes them back
 * over the originals. Deletion helpers walk every class kind inside a feature dataset before
 * removing the dataset itself. The table helpers build SQL by string formatting and either use a
 * caller's connection or open one from the current global connection string, with table names
 * optionally prefixed by the current project identity.
 */
using MapGIS.GeoDataBase;
using MapGIS.GeoDataBase.Net;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.PluginEngine;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoMap;
using System;
using System.Collections.Generic;
using System.IO;
using System.Data.OleDb;
using System.Data;

using Bridador.BaseOper;
using Bridador.BaseRightManage;
using Bridador.BaseDC;
using Bridador.GisOper;
using Bridador.ToolOper;

using Bridador.BaseGisOper;
using MapGIS.GISControl;

using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors;
using Bridador.BaseAlter;
using Bridador.BaseSurveyAlter;

 
namespace Bridador.SurveyAlter
{
    public partial class AlterCommonOper
    {
        #region 根据组图层名称、实际图层获取要素类

        /// <summary>
        /// 根据计划任务中的段名转换为组图层名称
        /// </summary>
        /// <param name="strCalInfo"></param>
        /// <returns></returns>
        public static MapGIS.GeoMap.MapLayer GetLayerByCalInfo(string strCalInfo,string strRealLyrName)
        {
            // Each step below returns null as soon as a lookup fails, so the caller only gets a
            // layer when segment text, group layer name, current map, group layer and child layer
            // all resolve.
            DebugTool.yDebugStr("图件名称：" + strCalInfo);
            if (string.IsNullOrEmpty(strCalInfo) ||string.IsNullOrEmpty(strRealLyrName))
            {
                return null;
            }

            string strTuLyr = "";

            // The group layer name is the '|'-joined list of names parsed from the segment text,
            // so it must match a group layer named exactly that way in the current map.
            strTuLyr = GetTjNameByCalInfo(strCalInfo);
            DebugTool.yDebugStr("组图层:" + strTuLyr);

            if (string.IsNullOrEmpty(strTuLyr))
            {
                return null;
            }

            MapGIS.GeoMap.Map curMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                return null;
            }

            MapGIS.GeoMap.GroupLayer groupLayerTu = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetGroupLayer(curMap, strTuLyr);
            if (groupLayerTu == null)
            {
                DebugTool.yDebugStr("地图取组图层为空:" + strTuLyr);
                return null;
            }

            MapGIS.GeoMap.MapLayer mpLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(groupLayerTu, strRealLyrName);
            // A missing child layer is only logged; mpLayer is still null here and is returned as
            // such.
            if (mpLayer == null)
            {
                DebugTool.yDebugStr("组图层取图层为空:" + strRealLyrName);
                
            }

            return mpLayer;
        }

    

        /// <summary>
        /// 以段号获取组图层名称
        /// </summary>
        /// <param name="strCalInfo"></param>
        /// <returns></returns>
        public static string GetTjNameByCalInfo(string strCalInfo)
        {
            if (string.IsNullOrEmpty(strCalInfo))
            {
                return "";
            }

            // Stays empty when parsing yields no names, so the caller gets "" for both bad input
            // and a failed split.
            string strTuLyr = "";
            Dictionary<string, string> dicExpType = new Dictionary<string, string>();
            Dictionary<string, string> dicNumName = new Dictionary<string, string>();
            //先拆解
            BridadorDocOperator.SplitClassifyInfo(strCalInfo, ref dicExpType, ref dicNumName);
            if (dicNumName != null && dicNumName.Count > 0)
            {
                // Joins every name value with a trailing '|', e.g. values "A" and "B" give "A|B|",
                // which the trim below turns into "A|B".
                foreach (KeyValuePair<string, string> item in dicNumName)
                {
                    strTuLyr = strTuLyr + item.Value + "|";
                }
                if (strTuLyr.Length > 0)
                {
                    strTuLyr = strTuLyr.TrimEnd(new char[] { '|' });
                }
            }
            else
            {
                DebugTool.yDebugStr( " BridadorDocOperator.SplitClassifyInfo失败");
            }
            return strTuLyr;
        }

        /// <summary>
        /// 根据段名获取英文代码
        /// </summary>
        /// <param name="strCalInfo"></param>
        /// <param name="strKey">modEsPrdType|modEsPrdNum</param>
        /// <returns></returns>
        public static string GetEnValueByCalInfo(string strCalInfo, string strKey)
        {
            if (string.IsNullOrEmpty(strCalInfo) || string.IsNullOrEmpty(strKey))
            {
                return "";
            }

            // TryGetValue overwrites this with null when the key is absent, so the result is ""
            // only when the code dictionary is empty and null when it just lacks strKey.
            string strRet = "";
            Dictionary<string, string> dicExpType = new Dictionary<string, string>();
            Dictionary<string, string> dicNumName = new Dictionary<string, string>();
            //先拆解
            BridadorDocOperator.SplitClassifyInfo(strCalInfo, ref dicExpType, ref dicNumName);
            if (dicExpType != null && dicExpType.Count > 0)
            {
                // strKey is looked up in the code dictionary, the first one filled by the split,
                // unlike GetChValueByCalInfo which reads the name dictionary.
                dicExpType.TryGetValue(strKey, out strRet);
            }
            return strRet;
        }

        /// <summary>
        /// 根据段名获取中文
        /// </summary>
        /// <param name="strCalInfo"></param>
        /// <param name="strKey">modEsPrdType|modEsPrdNum</param>
        /// <returns></returns>
        public static string GetChValueByCalInfo(string strCalInfo, string strKey)
        {
            if (string.IsNullOrEmpty(strCalInfo) || string.IsNullOrEmpty(strKey))
            {
                return "";
            }
            // Same rule as the code lookup: "" for an empty name dictionary, null when the key is
            // missing from a non-empty one.
            string strRet = "";
            Dictionary<string, string> dicExpType = new Dictionary<string, string>();
            Dictionary<string, string> dicNumName = new Dictionary<string, string>();
            //先拆解
            BridadorDocOperator.SplitClassifyInfo(strCalInfo, ref dicExpType, ref dicNumName);
            if (dicNumName != null && dicNumName.Count > 0)
            {
                dicNumName.TryGetValue(strKey, out strRet);
            }
            return strRet;
        }

        #endregion

        #region 数据处理


        /// <summary>
        /// Adds each OID to the map control's focus set one call at a time, in list order; lstOids
        /// must not be null or the foreach throws.
        /// </summary>
        public static void PushFocusData(MapGIS.GISControl.MapControl mapCtrl ,MapLayer mplayer,List<long> lstOids)
        {
            foreach (long iOid in lstOids)
            {
                mapCtrl.PushFocusData(mplayer, iOid);
            }
        }

        /// <summary>
        /// Converts an open feature class into the named geographic reference system and recomputes
        /// its extent, doing nothing if it already uses that system.
        /// </summary>
        public static void ProjTransToD(SFeatureCls sfcls)
        {
            if (sfcls == null)
                return;
            MapGIS.GeoDataBase.DataBase pDataBase = sfcls.GDataBase;

            int posgeom = sfcls.SrID;

            // The class's own spatial reference comes from the database's reference manager by the
            // class SrID; without it the user is told to set one and nothing is transformed.
            SRefData sfs = pDataBase.SpatialRefMng.Get(posgeom);

            if (sfs == null)
            {
                XtraMessageBox.Show("请为数据库中的数据设置正确的地图参照系");
                return;
            }

            // The target reference is looked up by its registered name in the same database, so
            // that name must exist there for the comparison below to work.
            int DID = pDataBase.SpatialRefMng.GetID("地理坐标系(西安)_度");
            SRefData sfd = pDataBase.SpatialRefMng.Get(DID);
            if (sfcls.HasOpen())
            {
                // Names are compared case-insensitively; an equal name means the data is treated
                // as already in the target system and is left untouched.
                if (string.Compare(sfs.SRSName, sfd.SRSName, true) == 0)
                {
                    return;
                }
                else
                {
                    // The extent is recalculated only after a successful transform, so a failed
                    // ProjTrans leaves both coordinates and range as they were.
                    if (sfcls.ProjTrans(sfd))
                    {
                        sfcls.CalRange();

                    }
                }
            }
        }
        /// <summary>
        /// 去除多边形中重复的线头
        /// </summary>
        /// <param name="geom"></param>
        public static void DelOverlapCoordinate(ref MapGIS.GeoObjects.Geometry.IGeometry geom)
        {
            // Only a plain polygon gets past the checks below; every other geometry type leaves
            // poly null and the method returns without changes.
            if (geom == null)
                return;
            GeoPolygon poly = null;
            if (geom.Type == GeometryType.typePolygon)
            {
                poly = geom as GeoPolygon;

            }
            else if (geom.Type == GeometryType.typeMultiPolygon)
            {

            }
            if (poly == null)
            {
                return;
            }
            //处理外包
            Dots3D[] dtss = poly.Dots;

            // Two consecutive vertices whose X and Y both differ by less than this are treated as
            // the same point.
            double threshold = 0.0001;
            Dots3D geoDts = null;
            int count = 0;
            for (int i = 0; i < dtss.Length; i++)
            {
                geoDts = dtss[i];
                count = geoDts.Count;
                // Rings with three or fewer vertices are kept as they are, so a minimal ring is
                // never thinned below a usable shape.
                if (count <= 3)
                {
                    continue;
                }
                Dots3D geoDts2 = new Dots3D();
                // The first vertex is always kept, so each rebuilt ring starts where the original
                // did.
                Dot3D dt0 = geoDts.GetItem(0); //重复；如果判断are equal 只能判断两条线段上的点是否相等；
                geoDts2.Append(dt0);
                for (int j = 1; j < count; j++)
                {
                    // Each vertex is compared with the previous original vertex, not the last kept
                    // one, e.g. (0,0),(0,0.00005),(1,0) keeps (0,0) and (1,0) and drops the middle
                    // point.
                    Dot3D dt = geoDts.GetItem(j - 1);
                    Dot3D dt2 = geoDts.GetItem(j);
                    if (Math.Abs(dt.X - dt2.X) < threshold && Math.Abs(dt.Y - dt2.Y) < threshold)
                    {
                        continue;
                    }
                    geoDts2.Append(dt2);
                }
                // Replacing the slot only changes the local array; the polygon sees the cleaned
                // rings once the whole array is assigned back below.
                dtss[i] = geoDts2;
            }
            poly.Dots = dtss;

        }
        /// <summary>
        /// 去除多边形中重复的线头
        /// </summary>
        /// <param name="sfclsTmpTopoReg"></param>
        /// <param name="sfcReg"></param>
        /// <param name="strActionName"></param>
        public static void DelOverlapCoordinateForZrzy(SFeatureCls sfclsTmpTopoReg, ref SFeatureCls sfcReg, string strActionName)
        {
            // For each polygon in sfcReg, finds its one counterpart in the rebuilt temporary
            // region class and writes that counterpart's geometry, with near-duplicate vertices
            // removed, back under the original OID and attributes.
            GeoPolygon geoPlgn = null;
            Dot geoDot = null;
            QueryDef qury = new QueryDef();
            // An empty QueryDef selects every record of sfcReg, so the whole class is walked from
            // first to last.
            RecordSet rdSet = sfcReg.Select(new QueryDef());
            long lOid = 0;
            MapGIS.GeoObjects.Att.Record attRcd = null;
            MapGIS.GeoObjects.Geometry.IGeometry geo = null;
            MapGIS.GeoObjects.Info.GeomInfo geomInfo = null;
            if (rdSet != null && rdSet.Count > 0)
            {
                rdSet.MoveFirst();
                while (!rdSet.IsEOF)
                {
                    lOid = rdSet.CurrentID;
                    // Records whose geometry cannot be read are skipped with MoveNext before
                    // continue, keeping the loop moving forward.
                    if (!sfcReg.Get(lOid, out  geo, out attRcd, out geomInfo))
                    {
                        rdSet.MoveNext();
                        continue;
                    }
                    geoPlgn = geo as GeoPolygon;
                    if (geoPlgn == null)
                    {
                        rdSet.MoveNext();
                        continue;
                    }

                    // geoDot is computed for each polygon here but not used further in this
                    // method.
                    geoDot = geoPlgn.CaculateLabel();

                    double threshold = 0.00000001;
                    // For a split action the match is a rebuilt region within the original
                    // polygon; otherwise it is one that overlaps it.
                    if (strActionName.Contains("分割"))
                    {
                        qury.SetSpatial(geo, SpaQueryMode.Within);
                    }
                    else
                    {
                        qury.SetSpatial(geo, SpaQueryMode.Overlaps);
                    }


                    RecordSet tmpRs = sfclsTmpTopoReg.Select(qury);
                    // The original is replaced only when exactly one rebuilt region matches; zero
                    // or several matches leave the record unchanged.
                    if (tmpRs != null && tmpRs.Count == 1)
                    {
                        tmpRs.MoveFirst();
                        geo = tmpRs.Geometry;
                        DelOverlapCoordinate(ref geo);
                        // The original attribute record and geometry info are written back, so
                        // only the shape changes.
                        sfcReg.Update(lOid, geo, attRcd, geomInfo);
                    }

                    rdSet.MoveNext();

                }

            }
           
        }
           

        /// <summary>
        /// 去除多边形中重复的线头
        /// </summary>
        /// <param name="sfclsTmpTopoReg"></param>
        /// <param name="sfcReg"></param>
        public static void DelOverlapCoordinate(SFeatureCls sfclsTmpTopoReg, ref SFeatureCls sfcReg)
        {
            // Same walk as DelOverlapCoordinateForZrzy but always matching by overlap, for callers
            // without an action name.
            GeoPolygon geoPlgn = null;
            Dot geoDot = null;
            QueryDef qury = new QueryDef();
            RecordSet rdSet = sfcReg.Select(new QueryDef());
            long lOid = 0;
            MapGIS.GeoObjects.Att.Record attRcd = null;
            MapGIS.GeoObjects.Geometry.IGeometry geo = null;
            MapGIS.GeoObjects.Info.GeomInfo geomInfo = null;
            if (rdSet != null && rdSet.Count > 0)
            {
                rdSet.MoveFirst();
                while (!rdSet.IsEOF)
                {
                    lOid = rdSet.CurrentID;
                    if (!sfcReg.Get(lOid, out  geo, out attRcd, out geomInfo))
                    {
                        rdSet.MoveNext();
                        continue;
                    }
                    geoPlgn = geo as GeoPolygon;
                    if (geoPlgn == null)
                    {
                        rdSet.MoveNext();
                        continue;
                    }

                    geoDot = geoPlgn.CaculateLabel();

                    double threshold = 0.00000001;

                    // The same QueryDef is reused for each record, with its spatial filter set
                    // again to the current polygon.
                    qury.SetSpatial(geo, SpaQueryMode.Overlaps);

                    RecordSet tmpRs = sfclsTmpTopoReg.Select(qury);
                    // As in the split variant, only a single overlapping rebuilt region replaces
                    // the original geometry.
                    if (tmpRs != null && tmpRs.Count == 1)
                    {
                        tmpRs.MoveFirst();
                        geo = tmpRs.Geometry;
                        DelOverlapCoordinate(ref geo);
                        sfcReg.Update(lOid, geo, attRcd, geomInfo);
                    }

                    rdSet.MoveNext();

                }
             
            }
           
        }

       
        /// <summary>
        /// Rebuilds the regions of sfcReg from the lines of sfcLine and refreshes each region's
        /// geometry from the rebuilt result.
        /// </summary>
        public static void DealPolyByLine(SFeatureCls sfcLine, ref SFeatureCls sfcReg)
        {
            if (sfcLine == null || sfcReg == null)
            {
                return;
            }

            // Both working classes are temporary, so the topology build never writes to the
            // caller's line or region classes.
            SFeatureCls sfclsTmpLine = OpenTmpCls(sfcLine);
            SFeatureCls sfclsTmpTopoReg = OpenTmpCls(sfcReg);

            // Lines must be copied into the temporary line class before the build, which reads
            // only that class.
            CopySfcls(sfcLine, sfclsTmpLine);

            // Builds region topology from the temporary lines into the temporary region class; the
            // last argument is passed as 0.
            AlterCPlusOper.BaseSpaLinTopo2RegCls(sfclsTmpLine.Handle, sfclsTmpTopoReg.Handle, 0);

            // Matching against the rebuilt regions has to happen before the temporary classes are
            // closed below.
            DelOverlapCoordinate(sfclsTmpTopoReg, ref sfcReg);

            CloseTmpCls(sfclsTmpLine);
            CloseTmpCls(sfclsTmpTopoReg);
        }

        /// <summary>
        /// Same pipeline as DealPolyByLine, but the action name is passed on to choose within or
        /// overlap matching.
        /// </summary>
        public static void DealPolyByLineForZrzy(SFeatureCls sfcLine, ref SFeatureCls sfcReg, string strActionName)
        {
            if (sfcLine == null || sfcReg == null)
            {
                return;
            }

            SFeatureCls sfclsTmpLine = OpenTmpCls(sfcLine);
            SFeatureCls sfclsTmpTopoReg = OpenTmpCls(sfcReg);

            CopySfcls(sfcLine, sfclsTmpLine);

            AlterCPlusOper.BaseSpaLinTopo2RegCls(sfclsTmpLine.Handle, sfclsTmpTopoReg.Handle, 0);

            DelOverlapCoordinateForZrzy(sfclsTmpTopoReg, ref sfcReg, strActionName);

            CloseTmpCls(sfclsTmpLine);
            CloseTmpCls(sfclsTmpTopoReg);
        }

        /// <summary>
        /// Returns the text of the first non-null value of strField met while walking the class, or
        /// null when the class, field name or field number is not usable.
        /// </summary>
        public static string GetFirstNotNullVal(SFeatureCls sfcls, string strField)
        {
            if (sfcls == null || string.IsNullOrEmpty(strField))
            {
                return null;
            }

            // A negative field number means the field does not exist, so there is nothing to read.
            int iFldNO = BaseFldOper.bridadorGetFieldNo(sfcls, strField, false);
            if (iFldNO < 0)
            {
                return null;
            }

            RecordSet rstTmp = sfcls.Select(new QueryDef());
            if (rstTmp != null)
            {
                rstTmp.MoveFirst();
                // Records whose field is NULL are stepped over; the first non-NULL value ends the
                // method.
                while (rstTmp.Att != null)
                {
                    if (rstTmp.Att.get_IsFldNULL(iFldNO))
                    {
                        rstTmp.MoveNext();
                        continue;
                    }
                    return rstTmp.Att.get_FldVal(iFldNO).ToString();
                }
            }
          
            return null;
        }
       

        /// <summary>
        /// 创建文件夹（如果路径不存在则创建路径否则不做任何操作）
        /// </summary>
        /// <param name="strFolderPath"></param>
        public static void CreateFoler(string strFolderPath)
        {
            // Directory.CreateDirectory also creates any missing parent folders, so a nested path
            // can be made in one call.
            if (!System.IO.Directory.Exists(strFolderPath))
            {
                System.IO.Directory.CreateDirectory(strFolderPath);
            }
        }

        /// <summary>
        /// 查找重复的区要素类
        /// </summary>
        /// <param name="sfclsCord"></param>
        /// <param name="sfclsGxgc"></param>
        /// <returns></returns>
        public static List<long> GetContainRegLst(SFeatureCls sfclsCord, SFeatureCls sfclsGxgc)
        {
            if (sfclsCord == null || sfclsGxgc == null)
            {
                return null;
            }

            // Collects the OIDs from sfclsGxgc that the native containment check reports against
            // the regions in sfclsCord.
            List<long> lstOID = new List<long>();
            int lCount = 0;
            // The native call fills this buffer: slot 0 holds the number of hits and slots 1 to N
            // hold their OIDs, so it is sized to the target class count plus two.
            long[] numPoints = new long[sfclsGxgc.Count + 2];

            // 0.001 is the tolerance passed to the containment check.
            AlterCPlusOper.BaseSpaRegContainReg(sfclsCord.Handle, null, sfclsGxgc.Handle, numPoints, 0.001);
            // Reads hits from slot 1 up to the count in slot 0, e.g. {2, 14, 31, ...} yields OIDs
            // 14 and 31.
            for (lCount = 1; lCount <= numPoints[0]; lCount++)
            {
                lstOID.Add(numPoints[lCount]);
            }
            return lstOID;
        }


    #endregion

        #region  数据操作
        /// <summary>
        /// 创建mdb文件
        /// </summary>
        /// <param name="strMdbPath"></param>
        /// <returns></returns>
        public static bool CreateMDBDataBase(string strMdbPath, bool bOverWrite = true)
        {
            // A blank path fails at once; an existing file is deleted only when bOverWrite is
            // true, and any delete failure returns false.
            if (string.IsNullOrWhiteSpace(strMdbPath))
                return false;
            if (System.IO.File.Exists(strMdbPath))
            {
                if (bOverWrite)
                {
                    try
                    {
                        System.IO.File.Delete(strMdbPath);
                    }
                    catch
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            try
            {
                ADOX.Catalog newmdb = new ADOX.CatalogClass();
                // A 64-bit process uses the ACE 12.0 provider while a 32-bit one uses Jet 4.0 with
                // Engine Type=5, the Jet 4 file format.
                if (Environment.Is64BitProcess)
                {
                    newmdb.Create(String.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0}", strMdbPath));
                }
                else
                {
                    newmdb.Create(String.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Engine Type=5", strMdbPath));
                }
                // Any failure during creation, such as a missing provider, is caught below and
                // returns false.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes every net, relation, simple feature, annotation, object and CAD class in the
        /// dataset, then the dataset itself; a dsId of 0 clears its classes without removing a
        /// dataset.
        /// </summary>
        public static bool FdsDel(DataBase db, int dsId)
        {
            if (db == null || dsId < 0)
                return false;

            bool rsl = false;

            List<int> lstClsIDs = null;
            //1矢量网
            lstClsIDs = db.GetXclses(XClsType.xctNetCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    // A failed class removal is only logged; it does not change the method's
                    // result, which depends on the dataset removal alone.
                    if (!NetCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                    }
                }
                lstClsIDs.Clear();
            }

            //2属性表
            lstClsIDs = db.GetXclses(XClsType.xctRelationCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!RelationCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                    }
                }
                lstClsIDs.Clear();
            }

            //3矢量要素
            lstClsIDs = db.GetXclses(XClsType.xctSfCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!SFeatureCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                    }
                }
                lstClsIDs.Clear();
            }

            //4注记
            lstClsIDs = db.GetXclses(XClsType.xctAnnoCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!AnnotationCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                    }
                }
                lstClsIDs.Clear();
            }

            //5内码要素
            lstClsIDs = db.GetXclses(XClsType.xctObjectCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!ObjectCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                    }
                }
                lstClsIDs.Clear();
            }
            //6CAD
            lstClsIDs = db.GetXclses(XClsType.xctCADCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!CADCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                    }
                }
                lstClsIDs.Clear();
            }
            // Only a positive dsId names a dataset that can be removed; for 0 the result is true
            // once the class loops finish.
            if (dsId > 0)
            {
                rsl = db.RemoveFds(dsId);
            }
            else
            {
                rsl = true;
            }
            return rsl;
        }

        /// <summary>
        /// Removes the same class kinds in the same order as FdsDel but never removes the dataset
        /// itself.
        /// </summary>
        public static bool ClearDel(DataBase db, int dsId)
        {
            if (db == null || dsId < 0)
                return false;
            bool rsl = true;

            List<int> lstClsIDs = null;
            //1矢量网
            lstClsIDs = db.GetXclses(XClsType.xctNetCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!NetCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                        // Unlike FdsDel, any single failed removal makes the whole call return
                        // false, though the remaining classes are still attempted.
                        rsl = false;
                    }
                }
                lstClsIDs.Clear();
            }

            //2属性表
            lstClsIDs = db.GetXclses(XClsType.xctRelationCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!RelationCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                        rsl = false;
                    }
                }
                lstClsIDs.Clear();
            }

            //3矢量要素
            lstClsIDs = db.GetXclses(XClsType.xctSfCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!SFeatureCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                        rsl = false;
                    }
                }
                lstClsIDs.Clear();
            }

            //4注记
            lstClsIDs = db.GetXclses(XClsType.xctAnnoCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!AnnotationCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                        rsl = false;
                    }
                }
                lstClsIDs.Clear();
            }

            //5内码要素
            lstClsIDs = db.GetXclses(XClsType.xctObjectCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!ObjectCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                        rsl = false;
                    }
                }
                lstClsIDs.Clear();
            }
            //6CAD
            lstClsIDs = db.GetXclses(XClsType.xctCADCls, dsId);
            if (lstClsIDs != null)
            {
                for (int i = 0; i < lstClsIDs.Count; i++)
                {
                    if (!CADCls.Remove(db, lstClsIDs[i]))
                    {
                        DebugTool.yDebugStrTime(String.Format("删除失败类ID为{0}的数据失败", lstClsIDs[i].ToString()));
                        rsl = false;
                    }
                }
                lstClsIDs.Clear();
            }

            return rsl;
        }
        /// <summary>
        /// 从表中删除记录
        /// </summary>
        /// <param name="pCnn"></param>
        /// <param name="strTableName"></param>
        /// <param name="strWhere"></param>
        /// <returns>1 成功，0 失败</returns>
        public static short DelRecordFromTable(OleDbConnection pCnn, string strTableName, string strWhere)
        {
            // Returns 0 without touching the database when there is no connection or no table
            // name.
            if (!(pCnn != null && strTableName != null && strTableName != ""))
                return 0;
            string SQLString = "";
            OleDbCommand cm = new OleDbCommand();
            cm.Connection = pCnn;
            // A blank condition builds a DELETE with no WHERE clause, removing every row of the
            // table.
            if (string.IsNullOrWhiteSpace(strWhere))
            {
                SQLString = string.Format(@"delete From {0}", strTableName);
            }
            else
            {
                // strWhere is inserted into the SQL text as written, so it must be a valid
                // condition for the table.
                SQLString = string.Format(@"delete From {0} where {1}", strTableName, strWhere);
            }
            cm.CommandText = SQLString;
            try
            {
                // The DELETE runs through ExecuteReader and the reader is closed right away; pCnn
                // must already be open.
                OleDbDataReader odr = cm.ExecuteReader();
                odr.Close();
            }
            catch (Exception err)
            {
                DebugTool.yDebugStr("删除记录失败,原因：");
                DebugTool.yDebugStr(err.ToString());
                return 0;
            }
            return 1;
        }


        /// <summary>
        /// 删除重复的区
        /// </summary>
        /// <param name="pSfCls"></param>
        /// <returns></returns>
        public static short DeleteRepeatReg(SFeatureCls pSfCls)
        {
            // Deletes every region that the native check reports as coincident with another region
            // of the same class, keeping the first one met in record order.
            if (pSfCls == null)
            {
                return -1;
            }
            RecordSet pRs = null;
            long allA = 0;
            long lOid = 0;
            long tempId = 0;
            List<long> lstOId = new List<long>();
            // Non-region classes and classes with fewer than two features return -1, as do a null
            // class and a failed select.
            if (pSfCls.GeomType != GeomType.Reg || pSfCls.Count <= 1)
            {
                return -1;
            }
            QueryDef qury = new QueryDef();
            // A static cursor gives a fixed record set for the walk.
            qury.CursorType = SetCursorType.SET_STATIC_CURSOR;
            pRs = pSfCls.Select(qury);
            if (pRs == null)
            {
                return -1;
            }
            MapGIS.GeoObjects.Geometry.GeoPolygon pgeo = null;
            // Result buffer for the native check: slot 0 is the hit count and slots 1 to N are the
            // OIDs, sized to the class count plus two.
            long[] numPoints = new long[pSfCls.Count + 2];
            pRs.MoveFirst();
            while (!pRs.IsEOF)
            {
                lOid = pRs.CurrentID;

                pgeo = pSfCls.GetGeometry(lOid) as MapGIS.GeoObjects.Geometry.GeoPolygon;

                if (pgeo == null)
                {
                    DebugTool.yDebugStr(string.Format("取OID:{0}图形信息失败！", lOid));
                    pRs.MoveNext();
                    continue;
                }
                // A feature already marked as a duplicate is skipped, so it never acts as the
                // reference that marks others.
                if (lstOId.Contains(lOid))
                {
                    pRs.MoveNext();
                    continue;
                }

                SFeatureCls sfcls = pSfCls;
                // The current feature alone is copied into a temporary class so the check compares
                // one polygon against the whole source class.
                SFeatureCls sfClsTmp_Cmp = BaseClsOper.bridadorGetTempClsFromCls(sfcls as MapGIS.GeoDataBase.IVectorCls, new List<long>() { lOid }) as SFeatureCls;
                // The hit count is reset for each feature so a count from the previous pass cannot
                // be read.
                numPoints[0] = 0;
                AlterCPlusOper.BaseSpaRegContainReg(sfClsTmp_Cmp.Handle, null, pSfCls.Handle, numPoints, 0.001);

                allA = numPoints[0];
                // The feature always matches itself, so only a count above one means duplicates;
                // e.g. features 5, 7 and 9 where 7 repeats 5 give hits [5, 7] for 5, marking 7,
                // and [9] for 9, marking nothing.
                if (allA > 1)
                {

                    for (long i = 1; i <= allA; i++)
                    {
                        tempId = numPoints[i];
                        if (tempId == lOid)
                        {
                            continue;
                        }
                        lstOId.Add(tempId);
                    }
                }
                // The temporary class is closed and disposed on each pass so one is not left open
                // per feature.
                if (sfClsTmp_Cmp != null)
                {
                    sfClsTmp_Cmp.Close();
                    sfClsTmp_Cmp.Dispose();
                }
                pRs.MoveNext();
            }
            // Deletions wait until the walk ends, so the record set is not changed while it is
            // traversed.
            foreach (long ret in lstOId)
            {
                pSfCls.Delete(ret);
            }
            return 1;
        }

        #endregion
        #region

        /// <summary>
        /// 外部建库兼容事项表
        /// </summary>
        /// <returns></returns>
        public static string GetAlterActTblName()
        {
            return "ALTERACT";
        }

        //目前为了兼容外部建库的表名加上工程代码前缀
        //这个仅针对任务配置表及工程信息表
        public static string GetPrefixOfTable()
        {
            // Returns the current project identity as a table name prefix, or "" when no project
            // document or identity is set.
            string strFirstIdentity = "";
            //目前为了支持外部建库的表名加上工程代码前缀
            if (BridadorFrame.PrjDocOperator != null)
            {
                strFirstIdentity = ((BridadorDocOperator)BridadorFrame.PrjDocOperator).PrjIdentity;
                if (!string.IsNullOrEmpty(strFirstIdentity))
                {
                    char[] chars = strFirstIdentity.ToCharArray();
                    // An identity starting with a digit gets "D" in front, e.g. "3A" becomes
                    // "D3A", so the prefixed name does not begin with a number.
                    if (Char.IsNumber(chars[0]))
                    {
                        strFirstIdentity = "D" + strFirstIdentity;
                    }
                }
            }
            return strFirstIdentity;
        }

        //编号历史表
        public static string GetEidHistoryTblName()
        {
            // The history and project table names below are the prefix followed by the fixed name
            // constant, so they change with the open project.
            return GetPrefixOfTable() + EID_DEFINE.EID_HISHISTORY_TABLE;
        }
        //工程信息表
        public static string GetEidPrjTblName()
        {
            return GetPrefixOfTable() + EID_DEFINE.PRJ_INFO_TABLE;
        }

        //外业模式，外业系统上报记录表名称
        public static string GetIidUploadHisTblName_BS()
        {
            // This name takes no project prefix.
            return IID_DEFINE_BS.IID_BS_UPLOAD_TABLE;
        }

        //立即编号历史表
        public static string GetIidHistoryTblName(string strPre)
        {
            // Only null falls back to the bare name; an empty prefix gives the same result by
            // plain concatenation.
            if (strPre != null)
            {
                return strPre + IID_DEFINE.IID_HISHISTORY_TABLE;
            }
            else
            {
                return IID_DEFINE.IID_HISHISTORY_TABLE;
            }
        }
        //立即编号工程信息表
        public static string GetIidPrjTblName(string strPre)
        {
            if (strPre != null)
            {
                return strPre + IID_DEFINE.PRJ_INFO_TABLE;
            }
            else
            {
                return IID_DEFINE.PRJ_INFO_TABLE;
            }
        
        }
        #endregion

        #region 公共列表
        /// <summary>
        /// 获取表项目OID列表
        /// 主要用于历史表
        /// </summary>
        /// <param name="strTableName">表名称</param>
        /// <param name="strIdFld">字段名称</param>
        /// <param name="strWhere">过滤条件</param>
        /// <returns></returns>
        public static List<long> GetTablePrjIDLst(string strTableName, string strIdFld,string strWhere = "1=1")
        {
            // Returns the distinct non-empty values of one column as longs, or null when table or
            // column is blank or no connection could be opened.
            if (string.IsNullOrWhiteSpace(strTableName) || string.IsNullOrWhiteSpace(strIdFld))
            {
                return null;
            }

            bool bMyOpen = false;
            OleDbConnection cnn = null;
            // A new connection is opened from the current global connection string; a blank string
            // leaves cnn null and the method returns null.
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                cnn = new OleDbConnection(strConn);
                cnn.Open();
                bMyOpen = true;
            }
            if (cnn == null || cnn.State != ConnectionState.Open)
            {
                return null;
            }

            string strSql = "";
            //删除重复记录
            strSql = string.Format(@"SELECT DISTINCT
                                   {0}
                                    FROM {1} 
                                    WHERE {2}",
                                    strIdFld, strTableName, strWhere);

            OleDbCommand cmd = new OleDbCommand(strSql, cnn);

            OleDbDataReader dr = null;

            List<long> lstOid = null;
            try
            {
                lstOid = new List<long>();
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Database NULLs turn into "" through ToString and are skipped, so they never
                    // reach the number conversion.
                    if (dr[strIdFld].ToString() != "")
                    {
                        // Each value must parse as a 64-bit integer; a non-numeric one throws into
                        // the catch below.
                        long lOid = Convert.ToInt64(dr[strIdFld].ToString());
                        lstOid.Add(lOid);
                    }

                }
            }
            catch (Exception err)
            {
                // On any error the SQL and exception are logged and the list collected so far is
                // still returned, so callers can get a partial list.
                DebugTool.yDebugStr(strSql);
                DebugTool.yDebugStr(err.ToString());
            }

            // bMyOpen is true only when the connection was opened here, so only that connection is
            // closed.
            if (bMyOpen)
            {
                cnn.Close();
                cnn = null;
            }

            return lstOid;
        }

        /// <summary>
        /// Same query and connection handling as GetTablePrjIDLst, but values are kept as strings,
        /// so no number conversion can fail.
        /// </summary>
        public static List<string> GetTableFldValueLst(string strTableName, string strIdFld, string strWhere = "1=1")
        {
            if (string.IsNullOrWhiteSpace(strTableName) || string.IsNullOrWhiteSpace(strIdFld))
            {
                return null;
            }

            bool bMyOpen = false;
            OleDbConnection cnn = null;
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                cnn = new OleDbConnection(strConn);
                cnn.Open();
                bMyOpen = true;
            }
            if (cnn == null || cnn.State != ConnectionState.Open)
            {
                return null;
            }

            string strSql = "";
            //删除重复记录
            strSql = string.Format(@"SELECT DISTINCT
                                   {0}
                                    FROM {1} 
                                    WHERE {2}",
                                    strIdFld, strTableName, strWhere);

            OleDbCommand cmd = new OleDbCommand(strSql, cnn);

            OleDbDataReader dr = null;

            List<string> lstOid = null;
            try
            {
                lstOid = new List<string>();
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Empty strings, including database NULLs, are left out of the result.
                    if (dr[strIdFld].ToString() != "")
                    {
                        string lOid = dr[strIdFld].ToString();
                        lstOid.Add(lOid);
                    }

                }
            }
            catch (Exception err)
            {
                // Errors are logged without the SQL text, and whatever was read before the error
                // is still returned.
                DebugTool.yDebugStr(err.ToString());
            }

            if (bMyOpen)
            {
                cnn.Close();
                cnn = null;
            }

            return lstOid;
        }



        #endregion
    }
}
