/*
 * Applies a chosen spatial reference system to every layer of a map, or to every map of a
 * document, and records the names of layers that could not take it. The interactive entry points
 * first open a database: the current system HDF through the local server, or else a temporary
 * database. They then show a SpatialReferenceManager dialog, fetch the chosen SRefData and pass it
 * to the non-interactive overloads. Those overloads collect the layers with
 * bridadorMapGetAllLayer, send vector classes to SetVclsRef and raster datasets to SetRdsRef, and
 * then write the SRS name into a document property. ErrorSrefList is cleared at the start of each
 * map pass, so GetErrorList reflects only the most recently processed map.
 */
using System;
using System.Collections.Generic;
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoObjects.SpatialRef;
using System.Windows.Forms;
using MapGIS.GeoDataBase.GeoRaster;
using System.Linq;
using Bridador.BaseOper;
using Bridador.GeoSqlite3;
using MapGIS.GeoObjects;
using MapGIS.GeoMap;
using System.Data;

namespace Bridador
{
    public class SrefSetTool
    {
        /// <summary>
        /// Holds the names of layers that failed in the latest SetMapSref(map, sref) call.
        /// GetErrorList hands out this same instance, so callers see later clears and additions.
        /// </summary>
        private List<string> ErrorSrefList = new List<string>();

        /// <summary>
        /// Returns -1 for a null map, for a null fetched reference or when an exception is caught,
        /// and 0 when the dialog is cancelled. Otherwise it returns the count of layers updated by
        /// the overload below.
        /// </summary>
        public int SetMapSref(MapGIS.GeoMap.Map map)
        {
            if (map == null)
            {
                return -1;
            }

            //获取DataBase
            string srcDbpath = BaseGlobalOper.bridadorGetCurSystemHdfName();

            MapGIS.GeoDataBase.DataBase db = null;

            // A missing path, a failed connect or a null OpenGDB result all fall back to the
            // temporary database, so db is non-null in most paths.
            if (string.IsNullOrWhiteSpace(srcDbpath))
            {
                db = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            }
            else
            {
                Server ser = new Server();
                bool flag=ser.Connect("MapgisLocal","","");
                if (!flag)
                {
                    db = MapGIS.GeoDataBase.DataBase.OpenTempDB();
                }
                else
                {
                    db = ser.OpenGDB(srcDbpath);
                    if (db == null)
                    {
                        db = MapGIS.GeoDataBase.DataBase.OpenTempDB();
                    }
                }
                // The server is disconnected right after opening the database. The finally block
                // below tells the temporary database apart by its null Server and frees it, and
                // disposes any other database.
                ser.DisConnect();
                ser.Dispose();
            }

            if (db != null)
            {
                try
                {
                    int iId = -1;
                //获取地图中的空间参考系
                string mapSrf = GetUniformSrefData(map);
                // srsid stays 1 when GetUniformSrefData returns empty, that is when vector layers
                // disagree or no layer is vector. Otherwise the shared name is looked up so the
                // dialog can start on the map's current reference.
                int srsid = 1;
                    if (!string.IsNullOrWhiteSpace(mapSrf))
                    {
                    //根据空间参考系获取数据库中对应信息
                        if (db.SpatialRefMng != null)
                        {
                            //数据库中查找是否对应空间参考系
                            srsid = db.SpatialRefMng.GetID(mapSrf);
                        }
                    }
                    SpatialReferenceManager sp = new SpatialReferenceManager(db, srsid);
                    if (sp.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        iId = sp.SpatialReference.SRSID;
                    }
                    else
                    {
                        // Cancelling returns 0, and the finally block still releases the database.
                        return 0;
                    }

                    //选择特定的SREF
                    MapGIS.GeoObjects.SpatialRef.SRefData outSref = db.SpatialRefMng.Get(iId);
                    if (outSref != null)
                    {
                        // Passing true makes the overload also update and save the current global
                        // document.
                        return SetMapSref(map, outSref,true);
                    }
                }
                catch (Exception ex)
                {
                    Bridador.BaseOper.DebugTool.yDebugStr(ex.Message);
                }
                finally
                {
                    if (db != null)
                    {
                        if (db.Server == null)
                        {
                            MapGIS.GeoDataBase.DataBase.FreeTempDB(db);
                        }
                        else
                        {
                            db.Dispose();
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns -1 for a null argument, 0 when the map has no layers, and otherwise the number
        /// of layers whose reference was set. For example, with three vector layers of which one
        /// fails, it returns 2 and ErrorSrefList holds that one name.
        /// </summary>
        public int SetMapSref(MapGIS.GeoMap.Map map, MapGIS.GeoObjects.SpatialRef.SRefData sref,bool bCurDoc=true)
        {
            int iRet = 0;
            if (map == null || sref == null)
            {
                return -1;
            }
            List<MapLayer> lstLyrs = new List<MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(map, ref lstLyrs);

            if (lstLyrs == null || lstLyrs.Count == 0)
            {
                return 0;
            }
            ErrorSrefList.Clear();
            foreach (MapLayer lyr in lstLyrs)
            {
                bool bRet = SetLyrRef(lyr, sref);
                IBasCls data = lyr.GetData();
                // Only vector layers and layers without data are recorded, so a raster whose
                // SetProj fails is counted as unchanged but not listed. A repeated layer name is
                // added once.
                if (!bRet && !ErrorSrefList.Contains(lyr.Name)&&(data is IVectorCls || data == null))
                {
                    ErrorSrefList.Add(lyr.Name);
                }
                iRet += bRet == true ? 1 : 0;
            }
            //修改文档属性中的空间参考系
            if (bCurDoc)
            {
                // This is the current global document, which need not be the document that owns
                // map.
                MapGIS.GeoMap.Document doc = BaseGlobalOper.bridadorGetCurDocumet();
                if (doc != null)
                {
                    doc.SetPropertyEx("空间参考系", sref.SRSName);
                    doc.Save();
                }

            }
            return iRet;
        }

        /// <summary>
        /// Passes false per map so the current global document is not saved once per map; only the
        /// given doc receives the property and a single Save. A null sref still saves doc and
        /// returns 0. A null doc or a doc with no maps returns -1.
        /// </summary>
        public int SetDocSref(MapGIS.GeoMap.Document doc, MapGIS.GeoObjects.SpatialRef.SRefData sref)
        {
            if (doc == null)
            {
                return -1;
            }
            MapGIS.GeoMap.Maps maps = doc.GetMaps(); ;
            if (maps == null || maps.Count == 0)
            {
                return -1;
            }

            int iRet = 0;
            if (sref != null)
            {
                for (int i = 0; i < maps.Count; i++)
                {
                    MapGIS.GeoMap.Map map = maps.GetMap(i);
                    iRet += SetMapSref(map, sref,false);
                }
            }

            //修改文档属性中的空间参考系
            if (sref != null)
            {
                doc.SetPropertyEx("空间参考系", sref.SRSName);
            }
            doc.Save();

            return iRet;
        }
        /// <summary>
        /// Always uses the temporary database with SRSID 1 preselected. The default bCurDoc=true
        /// means the current global document is updated and saved once per map, while doc itself is
        /// not written here. Returns 0 on cancel or a null chosen reference, otherwise the summed
        /// layer counts.
        /// </summary>
        public int SetDocSref(MapGIS.GeoMap.Document doc)
        {
            if (doc == null)
            {
                return -1;
            }
            MapGIS.GeoMap.Maps maps = doc.GetMaps(); ;
            if (maps == null || maps.Count == 0)
            {
                return -1;
            }

            int iRet = 0;

            MapGIS.GeoDataBase.DataBase db = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            if (db != null)
            {
                try
                {
                    int iId = -1 ;
                    SpatialReferenceManager sp = new SpatialReferenceManager(db,1);
                    if (sp.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        iId = sp.SpatialReference.SRSID;
                    }
                    else
                    {
                        return 0;
                    }

                    //选择特定的SREF
                    MapGIS.GeoObjects.SpatialRef.SRefData outSref = db.SpatialRefMng.Get(iId);
                    if (outSref != null)
                    {
                        for (int i = 0; i < maps.Count; i++)
                        {
                            MapGIS.GeoMap.Map map = maps.GetMap(i);
                            iRet += SetMapSref(map, outSref);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Bridador.BaseOper.DebugTool.yDebugStr(ex.Message);
                }
                finally
                {

                        // db always comes from OpenTempDB here, so it is always freed rather than
                        // disposed.
                        MapGIS.GeoDataBase.DataBase.FreeTempDB(db);
                }

            }

            return iRet;
        }

        /// <summary>
        /// Returns false for a null layer, a null sref or missing data, and also when the data is
        /// neither a vector class nor a raster dataset.
        /// </summary>
        public bool SetLyrRef(MapGIS.GeoMap.MapLayer lyr, MapGIS.GeoObjects.SpatialRef.SRefData sref)
        {
            bool bRet = false;
            if (lyr == null || sref == null)
            {
                return false;
            }
            MapGIS.GeoDataBase.IBasCls data = lyr.GetData();

            if (data == null)
            {
                return false;
            }
            if (data is IVectorCls)
            {
                bRet = SetVclsRef(data as IVectorCls, sref);
            }
            if (data is RasterDataSet)
            {
                RasterDataSet rs = data as RasterDataSet;
                if (rs != null)
                {
                    bRet = SetRdsRef(rs, sref);
                }
            }
            return bRet;
        }

        public bool SetVclsRef(MapGIS.GeoDataBase.IVectorCls vcls, SRefData sref)
        {
            if (vcls == null || sref == null)
            {
                return false;
            }
            // Looks up the reference by name in the layer's own database and appends a copy there
            // when no id above 0 is found. This keeps the assigned SrID valid in that database
            // rather than in the one the dialog used.
            int iId = vcls.GDataBase.SpatialRefMng.GetID(sref.SRSName);
            if (!(iId > 0))
            {
                iId = vcls.GDataBase.SpatialRefMng.Append(sref);
            }
            if (iId <= 0)
            {
                return false;
            }
            vcls.SrID = iId;
            return true;
        }

        public bool SetRdsRef(MapGIS.GeoDataBase.GeoRaster.RasterDataSet rs, SRefData sref)
        {
            if (rs == null || sref == null)
            {
                return false;
            }
            // The raster success flag is whatever SetProj reports.
            return rs.SetProj(sref);
        }
        /// <summary>
        /// Returns the single SRS name shared by all vector layers, and otherwise an empty string.
        /// Non-vector layers are skipped. A vector layer with no reference contributes "", so
        /// layers with "A" and one without a reference give two entries and an empty result.
        /// </summary>
        public string GetUniformSrefData(MapGIS.GeoMap.Map map)
        {
            if (map == null)
            {
                return "";
            }
            List<MapGIS.GeoMap.MapLayer> lstLyrs = new List<MapLayer>();
            List<string> lstSrefs = new List<string>();

            BaseMapOper.bridadorMapGetAllLayer(map, ref lstLyrs);

            if (lstLyrs == null || lstLyrs.Count == 0)
            {
                return "";
            }
            
            foreach (MapLayer lyr in lstLyrs)
            {
                string strSrfNames = "";
                IBasCls data = lyr.GetData();
                if (data == null || !(data is IVectorCls))
                {
                    continue;
                }
                SRefData sref = lyr.GetSrefInfo();
                if (sref != null)
                {
                    strSrfNames = sref.SRSName;
                }
                if (!lstSrefs.Contains(strSrfNames))
                {
                    lstSrefs.Add(strSrfNames);
                }
            }
            if (lstSrefs.Count == 1)
            {
                return lstSrefs[0];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the field itself, not a copy, so the next SetMapSref call clears what the caller
        /// holds.
        /// </summary>
        public List<string> GetErrorList()
        {
            return ErrorSrefList;
        }
    }
}
