/*
 * Label variant of the batch-update interaction. SetMultiIATool stores text and a range-feature
 * OID, and GetTmpSfclsByToolRes replaces that range polygon with its label point before collecting
 * working-layer features into the temporary layer. The range layer is the 变更范围 layer inside the
 * map group 批量变更范围, not a global layer. The one-point class is cached in _sfcls_temp6x and removed
 * through Clear6xSfcls when SetMultiIATool runs again or the tool is released.
 */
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
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 批量更新标注替换工具（作业员借助此交换更新标注）
    /// </summary>
    public class MG_IA_MULTIPLE_LABEL : MG_AlterIATool
    {
        public MG_IA_MULTIPLE_LABEL(Bridador.BaseAlter.AO_Info_IATool iaInfo, MapGIS.GISControl.MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {
        }

        /// <summary>
        /// 创建交互工具
        /// </summary>
        /// <returns></returns>
        public override bool CreateIATool()
        {          
            return true;
        }

        //取消交互工具
        public override bool SetIATool()
        {
            return false;
        }

        /// <summary>
        /// Only the text and OID are reset; this tool neither clears nor reads the project-name
        /// field. Returns false whether or not JXFILE matched.
        /// </summary>
        public override bool SetMultiIATool(string strText, long oid)
        {
            Environment.SetEnvironmentVariable("SetMultiIATool", "");

            _strText = "";
            _curOid_6x = 0;

            Clear6xSfcls();

            if (_iaInfo.strArrIALayer[0] == "JXFILE")
            {
                _curOid_6x = oid;
                _strText = strText;

                IAFinished();
            }
            else
            {
                DebugTool.yDebugStr("IA_MULTIPLE_LABEL交互时，basecls需设置为JXFILE");
            }

            return false;
        }

        /// <summary>
        /// 获取交互工具内存对象
        /// </summary>
        /// <returns></returns>
        public override object GetIAObj()
        {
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

            DebugTool.yDebugStrTime("IA_MULTIPLE_LABEL获取临时层:" + strLyrName);

            // The map always comes from BaseGlobalOper and the range layer from a named group
            // layer. A missing group, layer or stored OID leaves the result false.
            Map mMap = BaseGlobalOper.bridadorGetCurMap(null);

            if (mMap != null)
            {
                Environment.SetEnvironmentVariable("ThreadStatus", string.Format("{0} 正在筛选图元..", _strText));

                SFeatureCls sfclsBgFw = null;

                GroupLayer grp = BaseGlobalOper.bridadorMapCurGetGroupLayer("批量变更范围");
                if (grp != null)
                    sfclsBgFw = BaseMapOper.bridadorMapGetsfcls(grp, "变更范围");              

                if (sfclsBgFw != null && _curOid_6x > 0)
                {
                    DataBase tmpdb = DataBase.OpenTempDB();

                    if (tmpdb != null)
                    {
                        // The point class is only built while the cache is empty, so repeated
                        // calls without SetMultiIATool return false.
                        if (_sfcls_temp6x == null)
                        {
                            _sfcls_temp6x = new SFeatureCls(tmpdb);

                            // The cached class is a point class. The range feature must be a
                            // GeoPolygon, and its computed label point, with z set to 0, becomes
                            // the single search feature.
                            if (_sfcls_temp6x.Create(Guid.NewGuid().ToString(), GeomType.enumGeomPoint) > 0)
                            {
                                IGeometry geobase = sfclsBgFw.GetGeometry(_curOid_6x);

                                if (geobase != null)
                                {
                                    GeoPolygon geopl = geobase as GeoPolygon;

                                    if(geopl != null)
                                    {
                                        Dot dt = geopl.CaculateLabel();

                                        if(dt != null)
                                        {
                                            GeoPoints gps = new GeoPoints();
                                            gps.Append(new Dot3D(dt.X, dt.Y, 0));

                                            long lRet = _sfcls_temp6x.Append(gps);

                                            if (lRet > 0)
                                            {
                                                bRet = CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius, _sfcls_temp6x, false);

                                                // A call that succeeds but leaves the temporary
                                                // layer empty is reported as failure.
                                                if(sfclsTmp.Count == 0)
                                                {
                                                    bRet = false;
                                                }
                                            }
                                        }
                                    }                                                                        
                                }
                            }
                        }
                    }

                    // The temporary database is freed on every path that opened it.
                    DataBase.FreeTempDB(tmpdb);
                }
            }

            // Unlike the plain batch tool, this method does not copy the result to
            // GApp.g_sfclsTmp.
            DebugTool.yDebugStrTime("获取临时层完成！");

            return bRet;
        }

        public override void Release()
        {
            Clear6xSfcls();

            base.Release();
        }

        private void Clear6xSfcls()
        {
            // The class ID is captured before Close, and the class is then removed by ID through a
            // new DataBase object. A class that is not open is only dereferenced.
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
