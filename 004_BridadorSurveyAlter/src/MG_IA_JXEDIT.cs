/*
 * Serves as the interactive tool for analytic editing. It resolves its target from the first entry
 * of strArrIALayer, either one of the JX keywords or a named or active map layer. SetIATool opens
 * JxEditTool for a geometry mode, or for the features selected in that layer, and registers
 * jec_StartApply as the tool's apply callback. On apply, the edited classes are copied,
 * reprojected to the map's first layer, stored in _sfclsLin, _sfclsReg or _sfclsPnt, and, in the
 * combined mode, rebuilt from each other. GetTmpSfclsByToolRes then queries the stored class for
 * _jxMode, and Release closes all three.
 */
using System.Collections.Generic;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;

using DevExpress.XtraEditors;

using Bridador.BaseAlter;
using Bridador.BaseDC;
using Bridador.JxEdit;
using Bridador.BaseOper;
using Bridador.BaseGisOper;



namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 解析编辑交互类
    /// </summary>
    public class MG_IA_JXEDIT: MG_AlterIATool
    {
        /// <summary>
        /// 唯一的解析编辑类型；
        /// </summary>
        protected JxEditMode _jxMode = JxEditMode.Lin;
        /// <summary>
        /// 晒类型编辑；
        /// </summary>
        protected JxMode_ComBin _MulMode = JxMode_ComBin.NULL;

        /// <summary>
        /// 构造方法；
        /// </summary>
        /// <param name="iaInfo">设置交互编辑状态所需要的信息</param>
        /// <param name="mapCtrl">地图控件：唯一；</param>
        public MG_IA_JXEDIT(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {
            //解析编辑；
            string strIALayer = _iaInfo.strArrIALayer[0];
            // GetJxMode can rewrite the name through its ref parameter, for example an
            // active-layer alias becomes the real layer name. Writing it back lets SetIATool look
            // up that layer by name.
            _jxMode = GetJxMode(ref strIALayer);
            _iaInfo.strArrIALayer[0] = strIALayer;
            // The combined mode is read from the possibly rewritten name. The keywords are never
            // rewritten, so "JXLINREG" still gives LinReg here, while _jxMode is Reg.
            _MulMode = GetJxCombin(_iaInfo.strArrIALayer[0]);
        }

        /// <summary>
        /// 创建交互类:完成；
        /// </summary>
        /// <returns>返回创建交互类成功</returns>
        public override bool CreateIATool()
        {
            // No setup happens here; the tool is opened in SetIATool.
            return true;
        }

        /// <summary>
        /// 获得解析编辑的各个类型的图层图形类---完成
        /// </summary>
        /// <param name="jxMode">解析编辑交互类型</param>
        /// <returns>返回某个矢量类</returns>
        static SFeatureCls GetRealJxEditSfcls(JxEditMode jxMode)
        {
            if (jxMode == JxEditMode.Lin)
            {
                return JxEditTool.LinSFCls;
            }
            else if (jxMode == JxEditMode.Reg)
            {
                return JxEditTool.RegSFCls;
            }
            else if (jxMode == JxEditMode.Pnt)
            {
                return JxEditTool.PntSFCls;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 通过字符串判断交互涉及的几何类型 --完成；
        /// </summary>
        /// <param name="strIALayer">解析编辑涉及的图层名称</param>
        /// <returns>返回解析编辑类型 </returns>
        public static JxEditMode GetJxMode(ref string strIALayer)
        {
            // Lin stays the result when no keyword matches and no layer with a known geometry type
            // is found.
            JxEditMode jxMode = JxEditMode.Lin;
            // "JXLINREG" is tested first and maps to Reg. All keyword checks here ignore case.
            if (0 == string.Compare(strIALayer, "JXLINREG", true))
            {
                jxMode = JxEditMode.Reg;
            }
            else if (0 == string.Compare(strIALayer, "JXLIN", true))
            {
                jxMode = JxEditMode.Lin;
            }
            else if (0 == string.Compare(strIALayer, "JXPNT", true))
            {
                jxMode = JxEditMode.Pnt;
            }
            else if (0 == string.Compare(strIALayer, "JXREG", true))
            {
                jxMode = JxEditMode.Reg;
            }
            else
            {
           // When no keyword matches, the name is treated as an alias for the active region, line
           // or point layer, or else as a layer name in the current map.
           var  curMap = BaseGlobalOper.bridadorGetCurMap(null);

                MapLayer mapLayerTarget = null;
                SFeatureCls sfcls = null;
                
                if (strIALayer == LYR_SPE.strActiveReg)
                {
                    mapLayerTarget = BaseMapOper.bridadorMapGetActiveLayer(curMap, GeomType.Reg);
                }
                else if (strIALayer == LYR_SPE.strActiveLin)
                {
                    mapLayerTarget = BaseMapOper.bridadorMapGetActiveLayer(curMap, GeomType.Lin);
                }
                else if (strIALayer == LYR_SPE.strActivePnt)
                {
                    mapLayerTarget = BaseMapOper.bridadorMapGetActiveLayer(curMap, GeomType.Pnt);
                }
                else
                {
                    mapLayerTarget = BaseMapOper.bridadorMapGetLayer(curMap, strIALayer, true);
                }

                if (null != mapLayerTarget)
                {
                    // The ref parameter now holds the real layer name, so the caller sees it in
                    // place of the alias.
                    strIALayer = mapLayerTarget.Name;

                    // The mode follows the geometry type of the layer's data. If that data is not
                    // an SFeatureCls, or its type is none of the three, the mode stays Lin.
                    sfcls = mapLayerTarget.GetData() as SFeatureCls;
                    if (null != sfcls)
                    {
                        if (sfcls.GeomType == MapGIS.GeoObjects.GeomType.Reg)
                        {
                            jxMode = JxEditMode.Reg;
                        }
                        else if (sfcls.GeomType == MapGIS.GeoObjects.GeomType.Lin)
                        {
                            jxMode = JxEditMode.Lin;
                        }
                        else if (sfcls.GeomType == MapGIS.GeoObjects.GeomType.Pnt)
                        {
                            jxMode = JxEditMode.Pnt;
                        }
                    }
                }
            }
            return jxMode;
        }

        /// <summary>
        /// 通过字符串判断交互涉及的组合类型；
        /// </summary>
        /// <param name="strIALayer">解析编辑涉及的图层名称</param>
        /// <returns>返回解析编辑组合类型 </returns>
        protected JxMode_ComBin GetJxCombin(string strIALayer)
        {
            JxMode_ComBin jxMode = JxMode_ComBin.NULL;
            // This check is exact and case-sensitive, so only "JXLINREG" written in capitals gives
            // LinReg.
            if (strIALayer == "JXLINREG")
            {
                jxMode = JxMode_ComBin.LinReg;
            }
            return jxMode;
        }

        /// <summary>
        ///  转换交换编辑矢量类的坐标参考系为当前图层的坐标参考系统---完成；
        /// </summary>
        /// <param name="sfclsJxTmp">交接编辑矢量矢量</param>
        /// <returns>转换坐标系统成功</returns>
        public static bool CvtSrsJx2Lyr(SFeatureCls sfclsJxTmp)
        {
            // Unlike a missing class, database, spatial reference manager or stored SRS, which
            // return false with a debug message, a first layer without an SRS returns true after a
            // warning.
            if(null == sfclsJxTmp){
                return false;
            }
           var curMap = BaseGlobalOper.bridadorGetCurMap(null);
           if (null == curMap)
           {
               return false;
           }
           // The reference system comes from the first layer returned with true as the second
           // argument.
           var  mapLayerFirst = BaseMapOper.bridadorMapGetFirstLayer(curMap, true);
           if (null == mapLayerFirst)
           {
               return false;
           }

           DataBase dbsJx = sfclsJxTmp.GDataBase;
           if (null == dbsJx)
           {
               DebugTool.yDebugStr("sfclsJxTmp.GDataBase==null");
               return false;
           }

           int nSrID = sfclsJxTmp.SrID;
           SpatialRefMng spatialRefMng = dbsJx.SpatialRefMng;
           if (null == spatialRefMng)
           {
               DebugTool.yDebugStr("spatialRefMng==null");
               return false;
           }

            MapGIS.GeoObjects.SpatialRef.SRefData sRefDataSfcls = spatialRefMng.Get(nSrID);
            if(null == sRefDataSfcls)
            {
                DebugTool.yDebugStr("解析编辑线的参考系在数据库中不存在");
                return false;
            }

            MapGIS.GeoObjects.SpatialRef.SRefData sRefDataCurFirstLayer = mapLayerFirst.GetSrefInfo();

            if(null == sRefDataCurFirstLayer)
            {
               string strInfo = "";
               strInfo = string.Format("请为地图文档中的所有图层（尤其是第一个矢量图层）设置正确的地图参照系");

                XtraMessageBox.Show(strInfo);

                // Returning true lets ConvertSfcls store the copy without any reprojection.
                return true;
            }

            if (sfclsJxTmp.HasOpen())
            {
                //20160313,临时修复
                if (string.Compare(sRefDataSfcls.SRSName, sRefDataCurFirstLayer.SRSName, true) == 0)
                {
                    return true;
                }

                // After ProjTrans, CalRange refreshes the class range, and its result is returned.
                if (sfclsJxTmp.ProjTrans(sRefDataCurFirstLayer))
                {
                    return sfclsJxTmp.CalRange();
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 设置交互对象---完成；
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="jxMode"></param>
        public void SetIAObj(SFeatureCls sfcls,JxEditMode jxMode)
        {
            // Each mode has its own field, and a later call replaces the class stored for that
            // mode.
            if(jxMode == JxEditMode.Reg)
            {
                _sfclsReg = sfcls;
            }
            else if (jxMode == JxEditMode.Lin)
            {
                _sfclsLin = sfcls;
            }
            else if (jxMode == JxEditMode.Pnt)
            {
                _sfclsPnt = sfcls;
            }
            else
            {
            }
        }
        
        /// <summary>
        /// 设置交互工具状态：
        /// </summary>
        /// <returns>返回交互工具设置是否成功</returns>
        public override bool SetIATool()
        {

            // Only these exact strings open the tool by geometry mode. List.Contains is
            // case-sensitive, so "jxlin" takes the selection branch even though GetJxMode accepted
            // it.
            List<string> lstLin = new List<string>();
            lstLin.Add("JXPNT");
            lstLin.Add("JXLIN");
            lstLin.Add("JXREG");
            lstLin.Add("JXLINREG");

              if(lstLin.Contains(_iaInfo.strArrIALayer[0]))
                    {
                        JxEditTool.Show(true, _jxMode, true);
                    }
                    else
                    {
                        //图象采集;
                        string strLayerName = _iaInfo.strArrIALayer[0];
                        // Anything else is treated as a map layer name; after the constructor, it
                        // is already the real name for an active-layer alias.
                        var map = BaseGlobalOper.bridadorGetCurMap(GApp.g_app);

                        MapLayer mapLayer = BaseMapOper.bridadorMapGetLayer(map, strLayerName, true);
                        if(null == mapLayer)
                        {
                            XtraMessageBox.Show("获得选择的图层失败："+ strLayerName);
                            return false;
                        }
                        
                        SFeatureCls sfcls = null;
                  List<long> recordIDs = null;

                  // The features come from the current selection set. The first item whose layer
                  // has the same name supplies both the feature class and the record IDs.
                  SelectSet selSet = BridadorMapGISPlugin.GetCurDwViewSelectSet(GApp.g_app);
                  if(null!=selSet)
                  {
                      List<SelectSetItem>  lstItem = selSet.Get();
                      foreach(SelectSetItem ssi in lstItem)
                      {
                          if(ssi.Layer.Name == strLayerName)
                          {
                              sfcls = ssi.Layer.GetData() as SFeatureCls;
                              recordIDs = ssi.IDList;
                              break;
                          }
                      }
                  }

                  // The tool opens only when the selection gives a feature class and at least one
                  // record ID. An empty selection shows a message and returns false.
                  if(null!=sfcls && null != recordIDs && recordIDs.Count >0 )
                  {
                      JxEditTool.Show(true, sfcls, recordIDs, true);
                  }
                  else
                  {
                      XtraMessageBox.Show("获得平台右侧属性选择集的图元失败");
                      return false;
                  }
                    }

              // This line is reached only on success. jec_StartApply runs when JxEditTool calls
              // its apply callback, not during SetIATool.
              JxEditTool.ApplyFunction = new JxEditTool.CallBackApplyFunction(jec_StartApply);
            return true;
        }

        /// <summary>
        /// Logs each vertex of the first record to the debug output when that record is a variable
        /// line; any other geometry logs nothing.
        /// </summary>
        private void OutPutFirstCordinateInfoInDebugTool(SFeatureCls sfcls)
        {
            if (null == sfcls)
            {
                return;
            }

            RecordSet record = null;
            IGeometry geoTmp = null;

            record = sfcls.Select(new QueryDef());
            if (null == record)
            {
                return;
            }

            record.MoveFirst();
            geoTmp = record.Geometry;
            if (null == geoTmp)
            {
                return;
            }

            if (geoTmp.Type == GeometryType.VarLine)
            {
                GeoVarLine geoVarLine = geoTmp as GeoVarLine;
                Dots dots = geoVarLine.Get2Dots();
                if (null != dots)
                {
                    for (int i = 0, nCnt = dots.Count; i < nCnt; ++i)
                    {
                        Dot dot = dots.GetItem(i);
                        if (null == dot)
                        {
                            continue;
                        }
                        string strTmp = "";
                        strTmp = string.Format("序号{0} X:{1},Y{2}", i, dot.X, dot.Y);
                        DebugTool.yDebugStr(strTmp);
                    }
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// 将解析编辑结果导出。
        /// </summary>
        /// <param name="jxMode"></param>
        public bool ConvertSfcls(JxEditMode jxMode)
        {
            // The tool's own class is only read, and the reprojection is applied to a temporary
            // copy.
            SFeatureCls sfcls =  GetRealJxEditSfcls(jxMode);
            if(null == sfcls)
            {
                return false;
            }

            SFeatureCls sfclsTmp = AlterCommonOper.OpenTmpCls(sfcls, null, null);
            if(null == sfclsTmp)
            {
                return false;
            }

            // The copy direction is from the tool's class into the temporary class.
            AlterCommonOper.CopySfcls(sfcls, sfclsTmp);

            //数据坐标系转换；
            bool bCvtSrs = CvtSrsJx2Lyr(sfclsTmp);
            // On failure the copy is not stored, so the field for this mode keeps whatever it held
            // before.
            if(!bCvtSrs)
            {
                return false;
            }

            // This temporary class is owned by the tool from now on, and Release closes it.
            SetIAObj(sfclsTmp, jxMode);

            return true;
               }

        /// <summary>
        /// 线图层转为区图层
        /// </summary>
        /// <param name="sfclsLin"></param>
        /// <param name="sfclsReg"></param>
        public void ConverLinSfcls2RegSfcls(SFeatureCls sfclsLin, SFeatureCls sfclsReg)
        {
            if (null == sfclsLin || null == sfclsReg)
            {
                return;
            }

            // Opens a temporary class from sfclsReg, runs the line-to-region topology into
            // sfclsReg, then copies the temporary class into sfclsReg and closes it with Close.
            SFeatureCls sfclsRegOri = AlterCommonOper.OpenTmpCls(sfclsReg,null,null);
            BaseGeometryOper.bridadorLinTopo2RegCls(sfclsLin, sfclsReg, 0);
            AlterCommonOper.CopySfcls(sfclsRegOri, sfclsReg);
            sfclsRegOri.Close();
        }

        /// <summary>
        /// 区图层转为线图层
        /// </summary>
        /// <param name="sfclsReg"></param>
        /// <param name="sfclsLin"></param>
        public void ConverRegSfcls2LinSfcls(SFeatureCls sfclsReg, SFeatureCls sfclsLin)
        {
            if (null == sfclsLin || null == sfclsReg)
            {
                return;
            }

            int i = 0;
            long lPutID = 0;

            RecordSet recordReg;
            QueryDef pQF = new QueryDef();
            // A static multi-record cursor lets the loop walk all region records from the first
            // one.
            pQF.CursorType = SetCursorType.StaticCursor | SetCursorType.MultiRecord | SetCursorType.ReCal;

            recordReg = sfclsReg.Select(pQF);
            if (null == recordReg)
            {
                return;
            }

            recordReg.MoveFirst();
            // The walk stops at the first record with null geometry, so any records after it are
            // not turned into lines.
            while (recordReg.Geometry != null)
            {
                if (recordReg.Geometry.Type == MapGIS.GeoObjects.GeometryType.Polygon)
                {
                    GeoPolygon pn = recordReg.Geometry as GeoPolygon;

                    Dots3D[] roughDots = pn.Dots;
                    int nCirNum = pn.CircleNum;

                    // Each ring, outer or inner, becomes a separate line. A polygon with two holes
                    // has CircleNum 3 and appends three lines with null attributes.
                    for (i = 0; i < nCirNum; i++)
                    {
                        Dots3D bdot = roughDots[i];
                        Dots3D roughDots3D = bdot.Clone();
                        GeoVarLine geoLin = new GeoVarLine(roughDots3D);

                        lPutID = sfclsLin.Append(geoLin, null, null);
                    }
                }
                recordReg.MoveNext();
            }
        }

        /// <summary>
        /// jec--完成；
        /// </summary>
        public void jec_StartApply()
        {
            DebugTool.yDebugStrTime("解析编辑结束");

            // For LinReg, both classes are converted and then cross-built. For NULL, only _jxMode
            // is converted, which is Reg for "JXLINREG" but is not reached with that name.
            if (_MulMode == JxMode_ComBin.LinReg)
            {
                    DebugTool.yDebugStr("JxMode_ComBin.LinReg");
                    //转换线；
                    bool b1 = ConvertSfcls(JxEditMode.Lin);
                    //转换区
                bool b2 = ConvertSfcls(JxEditMode.Reg);

                // A failed conversion returns early; the tool stays visible and IAFinished is not
                // called.
                if(!b1 || !b2)
                {
                    return;
                }

                    // The built regions go into this temporary class, so _sfclsReg still holds the
                    // edited regions for the next step.
                    SFeatureCls sfclsRegOri = AlterCommonOper.OpenTmpCls(_sfclsReg, null, null);
                    if(null == sfclsRegOri)
                    {
                        return;
                    }

                    // Runs before ring lines are added to _sfclsLin, so the regions come only from
                    // the edited lines.
                    ConverLinSfcls2RegSfcls(_sfclsLin, sfclsRegOri);

                    // Appends the rings of the edited regions in _sfclsReg to the line class,
                    // because the built regions are not copied in until the next step.
                    ConverRegSfcls2LinSfcls(_sfclsReg, _sfclsLin);

                    // Replaces the content of _sfclsReg with the regions built from lines, then
                    // closes the temporary class.
                    AlterCommonOper.CopySfcls(sfclsRegOri, _sfclsReg);
                    AlterCommonOper.CloseTmpCls(sfclsRegOri,true);
            }
            else if(_MulMode == JxMode_ComBin.NULL)
            {
                bool b = ConvertSfcls(_jxMode);
                if (!b)
                {
                    return;
                }
            }

            // Hides the edit tool and ends the interaction. This is also reached for any _MulMode
            // other than LinReg and NULL.
            JxEditTool.Show(false, JxEditMode.Lin, true);
            
            DebugTool.yDebugStrTime("解析编辑结束2");
            this.IAFinished();
        }

        /// <summary>
        /// 获取交互对象；
        /// </summary>
        /// <returns>返回获取交互对象成功</returns>
        public override object GetIAObj()
        {
            // Always null; the converted classes are exposed through GetVCls.
            return null;
        }

        /// <summary>
        /// 获取查询矢量类； --完成；
        /// </summary>
        /// <param name="mode">解析编辑查询矢量模式</param>
        /// <returns>返回获取查询矢量类成功</returns>
        public IVectorCls GetVCls(JxEditMode mode)
        {
            // Reads the field SetIAObj filled for the mode. Any mode outside the three returns
            // null.
            SFeatureCls sfcls = null;

            if (mode == JxEditMode.Reg)
            {
                sfcls = _sfclsReg;
            }
            else if (mode == JxEditMode.Lin)
            {
                sfcls = _sfclsLin;
            }
            else if (mode == JxEditMode.Pnt)
            {
                sfcls = _sfclsPnt;
            }
            else
                return null;
            return sfcls;
        }
       
        /// <summary>
        /// 获得查询出来的新的矢量层-完成；
        /// </summary>
        /// <param name="strLyrName">图层名称</param>
        /// <param name="sfclsCur">当前图层</param>
        /// <param name="sfclsTmp">返回给的临时图层</param>
        /// <param name="copyIDs"></param>
        /// <param name="spaType">空间查询关系</param>
        /// <param name="strAtt1">属性值</param>
        /// <param name="strAtt2"></param>
        /// <param name="dRadius"></param>
        /// <returns></returns>
        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp,
            ref List<long> copyIDs,
            enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            DebugTool.yDebugStrTime("根据查询条件获取临时层:" + strLyrName);

            // Queries the class for _jxMode. For "JXLINREG" that is Reg, so the query runs on
            // _sfclsReg, which holds the regions built from lines.
            SFeatureCls sfcls = (SFeatureCls)GetVCls(_jxMode);
            return CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius, sfcls, false);
        }

        /// <summary>
        /// 释放交互类：
        /// </summary>
        public override void Release()
        {
           // The base release runs first; then each of the three stored classes is closed if it is
           // set.
           base.Release();

            if (null != _sfclsLin)
            {
                _sfclsLin.Close();
            }
            if (null != _sfclsReg)
            {
                _sfclsReg.Close();
            }
            if (null != _sfclsPnt)
            {
                _sfclsPnt.Close();
            }
        }

    }
}
