/*
 * Loads a data source into a temporary vector class on a worker thread. Process takes an object
 * array holding a URL and a geometry type, picks a loader from the data type the URL resolves to,
 * and stores the result in m_vcls for the caller to read afterwards. For ArcGIS MDB sources,
 * bridadorGetTempSfclsFromMdb splits the URL into a database path and a resource name, then
 * bridadorSfclsImportFromMdb converts that resource into a temporary database and reopens it as a
 * simple feature class.
 */
using System;
using System.Collections.Generic;

using Bridador.BaseClrCls;
using Bridador.BaseRightManage;
using Bridador.BaseOper;
using Bridador.BaseGisOper;

using MapGIS;
using MapGIS.UI.Controls;
using MapGIS.GeoObjects;
using MapGIS.GeoDataBase;

using ArcGisClrCls;


namespace Bridador.Survey
{
    public class ThreadImportT : Bridador.GisOper.ThreadAction
    {
        /// <summary>
        /// Result of Process. It is not cleared at the start of Process, so a URL whose type
        /// matches no branch leaves the previous value in place.
        /// </summary>
        public IVectorCls m_vcls = null;


        public override void Process(object arg)
        {
            if( arg == null )
                return;

            // The argument must be an object array with the URL at index 0 and a GeomType at index
            // 1. Any further elements are ignored.
            Object[] argObjs = (Object[])arg;
            if (argObjs == null || argObjs.Length < 2)
                return;

            string strUrl = (string)argObjs[0];
            GeomType type = (GeomType)argObjs[1];

            if (string.IsNullOrEmpty(strUrl))
                return;

            // Mpj and Shp sources use the geometry type to choose an annotation class or a point,
            // line or region class. Wor and Dbf always give an object class, and Csv, Txt and Dzt
            // ignore the type.
            BridadorDataType eType = BaseUrlOper.GetDataTypeByUrl(strUrl);
            if (eType == BridadorDataType.Mpj)
            {
                if (type == GeomType.Annotation)
                {
                    m_vcls = BaseClsOper.bridadorGetTempAclsFrom6x(strUrl);
                }
                else if (type == GeomType.Point || type == GeomType.Line || type == GeomType.Region)
                {
                    m_vcls = BaseClsOper.bridadorGetTempSfclsFrom6x(strUrl, type);
                }
            }
            else if (eType == BridadorDataType.Wor)
            {
                m_vcls = BaseClsOper.bridadorGetTempOclsFrom6x(strUrl);
            }
            else if (eType == BridadorDataType.Shp)
            {
                if (type == GeomType.Annotation)
                {
                    m_vcls = BaseClsOper.bridadorGetTempAclsFromShp(strUrl);
                }
                else if (type == GeomType.Point || type == GeomType.Line || type == GeomType.Region)
                {
                    m_vcls = BaseClsOper.bridadorGetTempSfclsFromShp(strUrl, type);
                }
            }
            else if (eType == BridadorDataType.Dbf)
            {
                m_vcls = BaseClsOper.bridadorGetTempOclsFromDbf(strUrl);
            }
            else if (eType == BridadorDataType.Csv || eType == BridadorDataType.Txt || eType == BridadorDataType.Dzt)
            {
                m_vcls = BaseClsOper.bridadorGetTempClsFromUrl(strUrl, null);
            }
            else if (eType == BridadorDataType.ArcGisMdb)
            {
                m_vcls = bridadorGetTempSfclsFromMdb(strUrl, type);
            }
        }

        // 从Mdb工程中获取临时要素类
        public SFeatureCls bridadorGetTempSfclsFromMdb(string strUrl, GeomType type)
        {
            // The URL must begin with the ArcGIS project prefix. The comparison ignores case.
            if (string.IsNullOrWhiteSpace(strUrl) || !strUrl.ToLower().StartsWith(BaseUrlOper.m_ArcGISProName.ToLower()))
                return null;

            if (type != GeomType.Point && type != GeomType.Line && type != GeomType.Region)
                return null;

            // Both the given and the lower-case forms of the prefix are stripped. For example, a
            // remainder of "C:/data/a.mdb/roads" splits at its last slash into "C:/data/a.mdb" and
            // "roads".
            strUrl = strUrl.Replace(BaseUrlOper.m_ArcGISProName, "").Replace(BaseUrlOper.m_ArcGISProName.ToLower(), "");

            int nIndex = strUrl.LastIndexOf('/');
            // A URL with no slash or only a leading slash is rejected. A trailing slash leaves an
            // empty resource name, which the import method then rejects.
            if (nIndex <= 0 || strUrl.Length <= nIndex)
            {
                return null;
            }

            string strMdbPath = strUrl.Substring(0, nIndex);
            string strResName = strUrl.Substring(nIndex + 1);

            DataBase dbTemp = DataBase.OpenTempDB();
            try
            {
                // A fresh GUID gives each import its own class name in the temporary database.
                string strTempResName = Guid.NewGuid().ToString();

                SFeatureCls sfcls = bridadorSfclsImportFromMdb(strMdbPath, strResName, dbTemp, strTempResName, 0, true);
                if (sfcls != null)
                {
                    // A converted class whose geometry differs from the requested type is treated
                    // as a failure.
                    if (sfcls.GeomType == type)
                    {
                        DataBase.FreeTempDB(dbTemp);
                        return sfcls;
                    }
                    else
                    {
                        DebugTool.yDebugStrTime("从[" + strResName + "]中获取的简单要素类几何类型与目标类型不一致！");
                        DataBase.FreeTempDB(dbTemp);
                        return null;
                    }                    
                }
                else
                {
                    DebugTool.yDebugStrTime("从[" + strResName + "]中获取简单要素类失败！");
                    DataBase.FreeTempDB(dbTemp);
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                DebugTool.yDebugStr("从mdb数据中获取临时简单要素类失败:" + ex.Message);
                DataBase.FreeTempDB(dbTemp);
                return null;
            }
        }

        // 从ArcMdb工程中导入简单要素类
        public SFeatureCls bridadorSfclsImportFromMdb(string strMdbPath, string strResName, DataBase db,
            string strDesName = null, int nFdsId = 0, bool bOverlay = true)
        {
            if (string.IsNullOrWhiteSpace(strMdbPath) || db == null || string.IsNullOrWhiteSpace(strResName))
                return null;

            // 如果没指定目标资源名，则与源资源名一致
            if (string.IsNullOrWhiteSpace(strDesName))
                strDesName = strResName;

            // 这里判断具体数据库的类型，然后决定调用9.3还是10版本的C++类
            SDEVerSionType sdeType = SDEVerSionType.Unknown;
            // sdeType is filled by reference. If it stays Unknown or takes any other value, the
            // switch below leaves lCvt at -1 and the method returns null.
            ArcGISMdb.JudgeSDE10or93(strMdbPath, ref sdeType);

            // 获取要素类要素空间类型(lin,reg,pnt)
            ArcGISLayerTypeEx type = ArcGISMdb.JedgeSDEGeoType(strMdbPath, strResName, sdeType);
            if (type != ArcGISLayerTypeEx.SDE_LYR_FEATURE_POINT && type != ArcGISLayerTypeEx.SDE_LYR_FEATURE_LINE
                && type != ArcGISLayerTypeEx.SDE_LYR_FEATURE_REGION)
            {
                return null;
            }

            // If a class with the target name already exists, it is removed first when bOverlay is
            // true; otherwise the import stops and returns null.
            if (db.XClsIsExist(XClsType.SFeatureCls, strDesName) > 0)
            {
                if (bOverlay)
                {
                    if (!SFeatureCls.Remove(db, strDesName))
                        return null;
                }
                else
                    return null;
            }

            long lCvt = -1;
            switch (sdeType)
            {
                case SDEVerSionType.SDEVER_93:
                    {
                        // The final argument selects the converter: 0 for version 9.3 data here,
                        // and 1 for version 10 below.
                        lCvt = ArcMdbToMapGIS.CLR_CvtArcMDBToMpSFCls(strMdbPath, strResName, db.Handle, "", strDesName, 0);
                    }
                    break;
                case SDEVerSionType.SDEVER_100:      // 这里调用10版本的导入函数
                    {
                        lCvt = ArcMdbToMapGIS.CLR_CvtArcMDBToMpSFCls(strMdbPath, strResName, db.Handle, "", strDesName, 1);
                    }
                    break;
                default:
                    break;
            }

            // A negative result from the converter means the conversion failed.
            if (lCvt < 0)
                return null;

            SFeatureCls sfcls = new SFeatureCls(db);
            // The converted class is reopened by name in the target database. If it cannot be
            // opened, the object is closed and disposed before null is returned.
            if (sfcls.Open(strDesName, -1))
            {
                return sfcls;
            }
            else
            {
                sfcls.Close();
                sfcls.Dispose();
                return null;
            }
        }
    }
}
