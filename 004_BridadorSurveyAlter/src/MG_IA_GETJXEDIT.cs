/*
 * Takes the geometry that JxEditTool holds for points, lines or regions, copies it into temporary
 * feature classes and reprojects those copies to the spatial reference of the current map's first
 * layer. The constructor reads the mode from the first entry of strArrIALayer. SetIATool shows the
 * edit tool and then calls jec_StartApply straight away, which runs ConvertSfcls for one mode, or
 * for both lines and regions in the combined case. ConvertSfcls stores each result through
 * SetIAObj in _sfclsLin, _sfclsReg or _sfclsPnt. GetVCls and GetTmpSfclsByToolRes later read these
 * fields, and Release closes them.
 */
using System.Collections.Generic;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;

using Bridador.BaseAlter;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.JxEdit;
using DevExpress.XtraEditors;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 解析编辑交互类
    /// </summary>
    public class MG_IA_GETJXEDIT : MG_AlterIATool
    {
        /// <summary>
        /// 唯一的解析编辑类型；
        /// </summary>
        protected Bridador.JxEdit.JxEditMode _jxMode = JxEditMode.Lin;

        /// <summary>
        /// 晒类型编辑；
        /// </summary>
        protected JxMode_ComBin _MulMode = JxMode_ComBin.NULL;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="iaInfo">设置交互编辑状态所需要的信息</param>
        /// <param name="mapCtrl">地图控件：唯一；</param>
        public MG_IA_GETJXEDIT(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {
            // Both values come from the same first layer name. For "JXLINREG", GetJxMode finds no
            // match and falls back to Lin, while GetJxCombin returns LinReg, so _jxMode is Lin and
            // _MulMode is LinReg.
            _jxMode = GetJxMode(_iaInfo.strArrIALayer[0]);
            _MulMode = GetJxCombin(_iaInfo.strArrIALayer[0]);
        }

        /// <summary>
        /// 创建交互类
        /// </summary>
        /// <returns>返回创建交互类成功</returns>
        public override bool CreateIATool()
        {
            // Nothing is built here; all work happens in SetIATool.
            return true;
        }

        /// <summary>
        /// Maps a mode to the matching static class held by JxEditTool. Any other value gives null,
        /// which makes ConvertSfcls return false.
        /// </summary>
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
        /// 通过字符串判断交互涉及的几何类型
        /// </summary>
        /// <param name="strIALayer">解析编辑涉及的图层名称</param>
        /// <returns>返回解析编辑类型 </returns>
        public static JxEditMode GetJxMode(string strIALayer)
        {
            // Lin is the default for any name that is not one of the three keywords, including
            // "JXLINREG" and null.
            JxEditMode jxMode = JxEditMode.Lin;

            // The third argument makes the comparison ignore case, so "jxlin" also selects Lin.
            if (string.Compare(strIALayer, "JXLIN", true) == 0)
            {
                jxMode = JxEditMode.Lin;
            }
            else if (string.Compare(strIALayer, "JXPNT", true) == 0)
            {
                jxMode = JxEditMode.Pnt;
            }
            else if (string.Compare(strIALayer, "JXREG", true) == 0)
            {
                jxMode = JxEditMode.Reg;
            }
            else
            {
            }
            return jxMode;
        }

        protected JxMode_ComBin GetJxCombin(string strIALayer)
        {
            JxMode_ComBin jxMode = JxMode_ComBin.NULL;
            // Unlike GetJxMode, this check is exact and case-sensitive, so "jxlinreg" leaves the
            // combined mode at NULL.
            if (strIALayer == "JXLINREG")
            {
                jxMode = JxMode_ComBin.LinReg;
            }
            return jxMode;
        }


        /// <summary>
        ///  转换交换编辑矢量类的坐标参考系为当前图层的坐标参考系统---完成；
        /// </summary>
        /// <param name="sfcls">交接编辑矢量矢量</param>
        /// <returns>转换坐标系统成功</returns>
        public static bool CvtSrsJx2Lyr(SFeatureCls sfcls)
        {
            // Returns true only when the class is open and either already shares the layer's SRS
            // name or is reprojected and its range recalculated. Every failure returns false.
            if (null == sfcls)
            {
                return false;
            }
            var map = BaseGlobalOper.bridadorGetCurMap(null);

            if (null == map)
            {
                return false;
            }

            // The reference system is taken from the first layer of the current map, called here
            // with false as its second argument.
            var mapLayer = BaseMapOper.bridadorMapGetFirstLayer(map, false);

            if (null == mapLayer)
            {                   
               return false;
            }

            DataBase dbsJx = sfcls.GDataBase;
            int nSrID = sfcls.SrID;
            // The class's own SRS is looked up by its SrID in its database's spatial reference
            // manager. If the lookup fails, the user is told to set a reference system and nothing
            // is converted.
            MapGIS.GeoObjects.SpatialRef.SRefData sRefDataSfcls = dbsJx.SpatialRefMng.Get(nSrID);
            if (null == sRefDataSfcls)
            {
                string strInfo = "";
                string strFormat = "{0}";
                strInfo = string.Format(strFormat, "请为数据库中的数据设置正确的地图参照系");
                XtraMessageBox.Show(strInfo);
                return false;
            }

            MapGIS.GeoObjects.SpatialRef.SRefData sRefDataCurFirstLayer = mapLayer.GetSrefInfo();

            // Here, a first layer with no reference system also stops the conversion with false.
            if (null == sRefDataCurFirstLayer)
            {
                XtraMessageBox.Show(string.Format("请为当前图层设置正确的地图参照系"));
                return false;
            }

            if (sfcls.HasOpen())
            {
                //20160313,临时修复
                if (string.Compare(sRefDataSfcls.SRSName, sRefDataCurFirstLayer.SRSName, true) == 0)
                {
                    return true;
                }

                // After reprojection the stored range no longer fits the new coordinates, so
                // CalRange's result becomes the method's result.
                if (sfcls.ProjTrans(sRefDataCurFirstLayer))
                {
                    return sfcls.CalRange();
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
        public void SetIAObj(SFeatureCls sfcls, JxEditMode jxMode)
        {
            // Stores the class in the field for its mode and replaces any class stored there
            // before. Modes other than the three are ignored.
            if (jxMode == JxEditMode.Reg)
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
            // The tool is shown for the single mode and then applied at once in this same call, so
            // the conversion runs before SetIATool returns. The method reports true even if
            // jec_StartApply stopped early.
            JxEditTool.Show(true, _jxMode, true);
            jec_StartApply();
            
            return true;
        }


        /// <summary>
        /// Writes every vertex of the first record to the debug output when that record is a
        /// variable line. Any other geometry type prints nothing.
        /// </summary>
        private void OutPutFirstCordinateInfoInDebugTool(SFeatureCls sfcls)
        {
            if (null == sfcls)
            {
                return;
            }

            RecordSet record = null;
            IGeometry geoTmp = null;

            // An empty QueryDef selects all records, and only the first one is examined after
            // MoveFirst.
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
         // The JxEditTool class is only read by CopySfcls. Reprojection is done on a temporary
         // copy, so the class behind the edit tool keeps its coordinates.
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

            // CopySfcls copies from its first argument into its second, so the temporary class
            // receives the edited features.
            AlterCommonOper.CopySfcls(sfcls, sfclsTmp);

            //数据坐标系转换；
            bool bCvtSrs = CvtSrsJx2Lyr(sfclsTmp);
            // If reprojection fails, the copy is not stored and the mode's field keeps its old
            // value.
            if(!bCvtSrs)
            {
                return false;
            }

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
            // Builds regions from the line class by topology into sfclsReg. Afterwards the
            // temporary class opened from sfclsReg is copied back into sfclsReg and then closed.
            if (null == sfclsLin || null == sfclsReg)
            {
                return;
            }

            SFeatureCls sfclsRegOri = AlterCommonOper.OpenTmpCls(sfclsReg, null, null);
            BaseGeometryOper.bridadorLinTopo2RegCls(sfclsLin, sfclsReg, 0);
            AlterCommonOper.CopySfcls(sfclsRegOri, sfclsReg);
            AlterCommonOper.CloseTmpCls(sfclsRegOri, true);
        }

        /// <summary>
        /// 区图层转为线图层
        /// </summary>
        /// <param name="sfclsReg"></param>
        /// <param name="sfclsLin"></param>
        public void ConverRegSfcls2LinSfcls(SFeatureCls sfclsReg, SFeatureCls sfclsLin)
        {
            // Turns every ring of every polygon in sfclsReg into its own line appended to
            // sfclsLin. For example, a polygon with one outer ring and one hole has CircleNum 2
            // and adds two lines.
            if (null == sfclsLin || null == sfclsReg)
            {
                return;
            }

            int i = 0;
            long lPutID = 0;

            RecordSet recordReg;
            QueryDef pQF = new QueryDef();
            // A static multi-record cursor is requested so that the loop can walk all region
            // records with MoveFirst and MoveNext.
            pQF.CursorType = SetCursorType.StaticCursor | SetCursorType.MultiRecord | SetCursorType.ReCal;

            recordReg = sfclsReg.Select(pQF);
            if (null == recordReg)
            {
                return;
            }

            recordReg.MoveFirst();
            // The loop ends at the first record whose Geometry is null, and records after that one
            // are not visited.
            while (recordReg.Geometry != null)
            {
                if (recordReg.Geometry.Type == MapGIS.GeoObjects.GeometryType.Polygon)
                {
                    GeoPolygon pn = recordReg.Geometry as GeoPolygon;

                    Dots3D[] roughDots = pn.Dots;
                    int nCirNum = pn.CircleNum;

                    for (i = 0; i < nCirNum; i++)
                    {
                        Dots3D bdot = roughDots[i];
                        Dots3D roughDots3D = bdot.Clone();
                        GeoVarLine geoLin = new GeoVarLine(roughDots3D);

                        // Each ring is cloned before it is wrapped, and it is appended with null
                        // attribute and info arguments.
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
            // Single mode converts only _jxMode. In combined mode, lines and regions are both
            // converted and then each class is derived from the other.
            DebugTool.yDebugStr("解析编辑结束");

            if ( _MulMode == JxMode_ComBin.LinReg)
            {
                    DebugTool.yDebugStr("JxMode_ComBin.LinReg");
                    //转换线；
                    bool b1 = ConvertSfcls(JxEditMode.Lin);
                    //转换区
                    bool b2 = ConvertSfcls(JxEditMode.Reg);

                    // If either conversion fails, the method returns before hiding the tool or
                    // calling IAFinished, so the interaction stays open.
                    if(!b1|| !b2)
                    {
                        return;
                    }

                    // A temporary class opened from the converted region class receives the
                    // regions built from the lines.
                    SFeatureCls newSfclsReg = AlterCommonOper.OpenTmpCls(_sfclsReg, null, null);
                    if (null == newSfclsReg)
                    {
                        return;
                    }
                    // This runs before any ring lines are appended to _sfclsLin, so the topology
                    // uses only the edited lines.
                    ConverLinSfcls2RegSfcls(_sfclsLin, newSfclsReg);

                    ConverRegSfcls2LinSfcls(_sfclsReg, _sfclsLin);

                    // The built regions are copied into _sfclsReg, and the temporary class is then
                    // closed.
                    AlterCommonOper.CopySfcls(newSfclsReg,_sfclsReg);
                    AlterCommonOper.CloseTmpCls(newSfclsReg,true);

            }
            else if(_MulMode == JxMode_ComBin.NULL)
            {
                bool b = ConvertSfcls(_jxMode);
                if (!b)
                {
                    return;
                }
            }

            // Hides the edit tool. The mode passed here does not depend on _jxMode.
            JxEditTool.Show(false, JxEditMode.Lin, true);
            DebugTool.yDebugStr("解析编辑结束2");
            // Reached only when every conversion step succeeded, and also for any _MulMode other
            // than LinReg and NULL.
            this.IAFinished();
        }

        /// <summary>
        /// 获取交互对象；
        /// </summary>
        /// <returns>返回获取交互对象成功</returns>
        public override object GetIAObj()
        {
            // Returns null in every case; the results are read through GetVCls.
            return null;
        }

        /// <summary>
        /// 获取查询矢量类； --完成；
        /// </summary>
        /// <param name="mode">解析编辑查询矢量模式</param>
        /// <returns>返回获取查询矢量类成功</returns>
        public IVectorCls GetVCls(JxEditMode mode)
        {
            // Returns the class ConvertSfcls stored through SetIAObj for the mode, or null for any
            // other mode.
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
            // Uses the class for _jxMode. With "JXLINREG" that mode is Lin here, so the query runs
            // against _sfclsLin.
            SFeatureCls sfcls = (SFeatureCls)GetVCls(_jxMode);
            return CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius, sfcls, false);
        }

        /// <summary>
        /// 释放交互类：
        /// </summary>
        public override void Release()
        {
            // Closes whichever of the three stored classes are set, after the base release.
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
