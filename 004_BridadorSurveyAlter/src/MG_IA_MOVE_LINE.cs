/*
 * Holds the interactive steps used while altering map data, each one a subclass of MG_AlterIATool
 * that overrides CreateIATool, SetIATool, GetIAObj, GetTmpSfclsByToolRes and Release. SetIATool
 * does one of two things: it installs a map tool whose Finish event later calls IAFinished (moving
 * a line end), or it loads source data at once and calls IAFinished (importing a file, taking
 * classes handed over in static fields, or doing nothing). GetTmpSfclsByToolRes then fills the
 * caller's temporary feature class, mostly through the base CommGetTmpSfclsByToolRes with a chosen
 * source class. The tool and the loaded classes sit in inherited fields (_tool, _sfclsReg,
 * _sfclsLin, _sfclsPnt, _aclsAnn, _tmpDataBase), which the Release overrides close.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text;
using System.Data;

using Bridador.BaseAlter;
using Bridador.GisOper;
using Bridador.Subject;
using Bridador.BaseDC;
using Bridador.BaseSurvey;

using Bridador.BaseGisOper;
using Bridador.BaseOneMap;
using Bridador.BaseOper;
using Bridador.BasePluginEngine;
using Bridador.BaseRightManage;
using Bridador.BaseArcFileGDB;
using Bridador.Code;
using Bridador.GeoSqlite3;
using Bridador.ToolOper;
using Bridador.AutoCadOutProcess;
using Bridador.ServerDebugOper;
using Bridador.JxEdit;

using MapGIS.GeoDataBase;
using MapGIS.GeoDataBase.Convert;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GISControl;
using MapGIS.GeoMap;
using MapGIS.UI.Controls;
using System.IO;
using System.Data.SQLite;

using MapGIS.MapEditor.Plugin;
using MapGIS.PluginEngine;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Lets the user drag a line end on the map, snaps the dropped end to the nearest candidate
    /// dot, updates the dot, and later copies only the feature the tool selected.
    /// </summary>
    public class MG_IA_MOVE_LINE : MG_AlterIATool
    {
        public MG_IA_MOVE_LINE(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {

        }
        public override bool CreateIATool()
        {
            return true;
        }
        /// <summary>
        /// The MoveLinIATool gets the two layer names as ModifyLyrName returns them. _tool keeps
        /// the reference so that FinishedLine and GetTmpSfclsByToolRes can later read its dots and
        /// its selected OID.
        /// </summary>
        public override bool SetIATool()
        {
            string ltrMapName = AlterCommonOper.ModifyLyrName(FN_LNDUSE_MG.strDltb);//待移交图斑
            string ltrDLJX = AlterCommonOper.ModifyLyrName(FN_LNDUSE_MG.strDljx);//待移交道路

            MoveLinIATool mlIATool = new MoveLinIATool(_ctrl, null, ltrDLJX, ltrMapName);

            mlIATool.Finish += FinishedLine;
            // The current base tool is cleared before the new one is set.
            _ctrl.SetBasTool(null);
            _ctrl.SetBasTool(mlIATool);
            _tool = mlIATool;
            return true;
        }

        /// <summary>
        /// Runs when the move tool finishes: the press point is the start and the release point is
        /// the provisional end, which is then snapped to a candidate dot.
        /// </summary>
        private void FinishedLine(object sender, EventArgs e)
        {
            MoveLinIATool mlIatool = _tool as MoveLinIATool;
            _dotStart = mlIatool.DotDown;
            _dotEnd = mlIatool.DotMove;

            #region 找到最近的吸附点
            // The 50 by 50 rectangle around the release point goes to CreateSfcls before DotsLink
            // is read, and the loops below scan DotsLink.
            Rect searchRect = BaseGeometryOper.DotExtent2Rect(_dotEnd, 50, 50);
            mlIatool.CreateSfcls(searchRect);
            //查找所有满足条件的点
            var dotsLink = new List<double>();
            // The first pass only collects each candidate's distance to the release point, so that
            // the second pass can compare against their minimum.
            for (int i = 0, cnt = mlIatool.DotsLink.Count; i < cnt; i++)
            {
                Dot dot = null;
                dot = mlIatool.DotsLink.GetItem(i);


                var len = BaseGeometryOper.DistanceOf2Pnt(dot, _dotEnd);
                dotsLink.Add(len);

            }
            //查找满足条件的最近点
            for (int i = 0, cnt = mlIatool.DotsLink.Count; i < cnt; i++)
            {
                Dot dot = null;
                dot = mlIatool.DotsLink.GetItem(i);

                // A dot whose distance equals the minimum replaces _dotEnd. With distances 12.0,
                // 3.5 and 7.2, the second dot matches 3.5 and becomes the end. If DotsLink is
                // empty, neither loop runs, Min is never called, and the raw release point is
                // kept.
                var shortest = dotsLink.Min();
                var len = BaseGeometryOper.DistanceOf2Pnt(dot, _dotEnd);
                if (shortest == len)
                {
                    _dotEnd = dot;
                }
                else
                {
                    continue;
                }

            }
            #endregion

            if (_dotStart == null || _dotEnd == null)
            {
                return;
            }

            // IAFinished is only signalled when UpdateDot reports success. A failed update leaves
            // the step unfinished.
            if (AlterCommonOper.UpdateDot(ref _dotStart, ref _dotEnd))
            {            
                IAFinished();
            }
        }

        public override object GetIAObj()
        {
            return null;
        }

        /// <summary>
        /// There are two paths. With no spatial type (negative) and both attribute strings empty,
        /// the current selection is copied straight into sfclsTmp. Otherwise only the tool's
        /// selected feature is used as the source for the common spatial or attribute routine.
        /// </summary>
        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            bool bRet = false;
            MoveLinIATool mlIaTool = _tool as MoveLinIATool;
            long selOID = mlIaTool.LSelOid;

            if (spaType < 0 && string.IsNullOrEmpty(strAtt1) && string.IsNullOrEmpty(strAtt2))
            {
                bRet = AlterCommonOper.CopyGeoFromSelSet(sfclsTmp, strLyrName, ref copyIDs);
                // When project locking is on, each copied OID must be locked for the open project.
                // The first OID that fails stops the whole copy with false.
                if (GApp.g_alterManageObj.bUsePrjLock)
                {
                    if (null != copyIDs)
                    {
                        long lPrjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
                        foreach (long lOId in copyIDs)
                        {
                            // A status of 0 is only logged for debugging. A negative status tells
                            // the user that another user holds the features. Both cases return
                            // false.
                            short nSatus = AlterCommonOper.CheckAndLockCurPrj(sfclsCur, lOId, lPrjID);
                            if (nSatus <= 0)
                            {
                                if (nSatus == 0)
                                {
                                    DebugTool.yDebugStr(string.Format("图层'{0}中OID为'{1}'的上锁失败'", sfclsCur.ClsName, lOId));
                                }
                                else
                                {
                                    DevExpress.XtraEditors.XtraMessageBox.Show("有变更涉及到的图元被其他用户占用,请等待其他用户变更完成后再对这些图元进行操作");
                                }
                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                // The layer named first in the step's layer list is opened. Its selected OID is
                // copied into a temporary class, which becomes the source for
                // CommGetTmpSfclsByToolRes and is closed once the result has been produced.
                List<long> tmpCopyIDs = new List<long>();
                string strMapName = AlterCommonOper.ModifyLyrName(_iaInfo.strArrIALayer[0]);
                MapLayer mlyr = null;
                SFeatureCls sfclsReal = null;
                mlyr = BaseGlobalOper.bridadorMapCurGetLayer(strMapName);
                sfclsReal = mlyr.GetData() as SFeatureCls;
                SFeatureCls tmpSfcls = AlterCommonOper.OpenTmpCls(sfclsReal, null, null);
                AlterCommonOper.CopySfclsByOid(sfclsReal, selOID, tmpSfcls);
                bRet = CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius, tmpSfcls, false);
                AlterCommonOper.CloseTmpCls(tmpSfcls, true);
            }            
            return bRet;
        }

        /// <summary>
        /// Only the base cleanup runs; this step opens no classes of its own that need closing.
        /// </summary>
        public override void Release()
        {
            base.Release();
        }
    }

    /// <summary>
    /// Behaves like MG_IA_IMP_FILE while the data is being imported, but when asked for the
    /// temporary class it runs the common routine. The source is the class GetVCls returns for the
    /// target's geometry type, which is cast to SFeatureCls.
    /// </summary>
    public class MG_IA_IMP_FILE_GETTMP:MG_IA_IMP_FILE
    {
        public MG_IA_IMP_FILE_GETTMP(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {
        }

        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            SFeatureCls sfcls = (SFeatureCls)GetVCls(sfclsCur.GeomType);
            return CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius, sfcls, false);
        }
    }
    /// <summary>
    /// Imports a user-chosen file into a new class in a temporary database whose type matches the
    /// target layer, then finishes at once. GetTmpSfclsByToolRes leaves sfclsTmp untouched.
    /// </summary>
    public class MG_IA_IMP_FILE : MG_AlterIATool
    {
        public MG_IA_IMP_FILE(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {

        }

        public override bool CreateIATool()
        {
            return true;
        }

        /// <summary>
        /// Here bRet first marks which filter list was offered: false for the annotation-terrain
        /// action, which has two entries (acls, wt), and true otherwise, with three entries (sfcls,
        /// acls, 6x). The method returns true only when the file was opened and copied into
        /// vectClsTo.
        /// </summary>
        private static bool CopySfclsFromImpFile(IVectorCls vectClsTo)
        {
            bool bRet = true;

            //打开文件
            GDBOpenFileDialog opnFileDlg = new GDBOpenFileDialog();
            opnFileDlg.Multiselect = false;
            opnFileDlg.Title = "请选择要导入的文件：";

            if(GApp.g_driverobj.m_AoInfo.m_strActName=="导入注记地形数据")
            {
                opnFileDlg.Filter = "MapGIS注记类(acls)|acls" + "|" + "MapGIS6x数据(*.wt)|*.wt";
                bRet = false;
            }
            else
            {
                opnFileDlg.Filter = "MapGIS简单要素类(sfcls)|sfcls" + "|" + "MapGIS注记类(acls)|acls" + "|" + "MapGIS6x数据(*.wl;*.wt;*.wp)|*.wl;*.wt;*.wp";
            }
            if (opnFileDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }            

            //和模板图层类型匹配
            GeomType geoType = GeomType.GeomNull;
            IVectorCls vectClsFrom = null;         

            // The source class follows the target's kind. A feature class keeps its geometry type,
            // while annotation maps to GeomCga. Any other target returns false after the dialog
            // has closed.
            if (vectClsTo is SFeatureCls)
            {
                geoType = (vectClsTo as SFeatureCls).GeomType;
                vectClsFrom = new SFeatureCls();
            }
            else if (vectClsTo is AnnotationCls)
            {
                geoType = GeomType.GeomCga;
                vectClsFrom = new AnnotationCls();
            }
            else
            {
                return false;
            }


            string sPath = opnFileDlg.FileNames[0];

            //打开选择的文件
            if (bRet&&(opnFileDlg.FilterIndex == 1 || opnFileDlg.FilterIndex == 2) || !bRet&& opnFileDlg.FilterIndex == 1)
            {
                vectClsFrom.Open(sPath);
            }
            else//导读里的GDBDataConvert不支持840以下的wt wl导入到sfcls, 自己先转成sfcls
            {
                // The geometry type comes from the extension: .wt gives points, .wp regions and
                // .wl lines. Any other extension leaves GeomNull for the new class.
                GeomType geomtype = GeomType.GeomNull;
                string strName = System.IO.Path.GetFileNameWithoutExtension(sPath);
                switch (System.IO.Path.GetExtension(sPath).ToLower())
                {
                    case ".wt":
                        {
                            geomtype = GeomType.GeomPnt;
                            break;
                        }
                    case ".wp":
                        {
                            geomtype = GeomType.GeomReg;
                            break;
                        }
                    case ".wl":
                        {
                            geomtype = GeomType.GeomLin;
                            break;
                        }
                }

                // A class named by a fresh GUID is created in a temporary database and filled by
                // DataConvert from the file. For an annotation target it is always an annotation
                // note class, whatever the extension.
                DataConvert converter = new DataConvert();
                DataBase opDB = DataBase.OpenTempDB();
                //创建一个临时的图层。

                //图层的类型和源图层的类型一样。
                if (geoType == GeomType.GeomCga)
                {
                    vectClsFrom = new AnnotationCls(opDB);
                    (vectClsFrom as AnnotationCls).Create(Guid.NewGuid().ToString(), AnnType.AnnTypeNote, 0, 0, null);
                }
                else
                {
                    vectClsFrom = new SFeatureCls(opDB);
                    (vectClsFrom as SFeatureCls).Create(Guid.NewGuid().ToString(), geomtype, 0, 0, null);
                }
                //拷贝，把源图层的数据拷贝到临时图层
                int nSouceSymbol = converter.OpenSource(sPath);
                int nDestSymbol = converter.OpenDestination(vectClsFrom);

                //拷贝临时文件，生成新的图层，
                converter.Convert();
                converter.Close();                     
            }

            //判断文件打开成功
            if (!vectClsFrom.HasOpen()) return false;

            //获取临时地图数据拷贝到选定的导入目标图层中
            AlterCommonOper.CopyVectCls(vectClsFrom, vectClsTo, null);
            // The source is closed only on the success path, after its content has been copied
            // into the target.
            vectClsFrom.Close();
            return true;
        }

        /// <summary>
        /// Creates an empty class with a GUID name in _tmpDataBase, using the given spatial
        /// reference ID and fields (defaults when flds is null). It fills the class from a chosen
        /// file and stores it in the field for its type. The result is the import's success, and
        /// false for an unsupported type.
        /// </summary>
        public bool InitData(GeomType type, int srID, Fields flds)
        {
            if (_tmpDataBase == null) return false;
            bool bRet = false;
            int iRet = 0;
            IVectorCls fromVectCls = null;
            Fields fds = flds;
            if (type == GeomType.GeomCga)
            {
                fromVectCls = new AnnotationCls(_tmpDataBase);
            }
            else
            {
                fromVectCls = new SFeatureCls(_tmpDataBase);
            }

            if (fds == null) { CreateDefaultFlds(type, ref fds); }

            if (type == GeomType.GeomCga)
            {
                iRet = (fromVectCls as AnnotationCls).Create(Guid.NewGuid().ToString(), AnnType.AnnTypeNote, 0, srID, fds);
            }
            else
            {
                iRet = (fromVectCls as SFeatureCls).Create(Guid.NewGuid().ToString(), type, 0, srID, fds);
            }

            // The file dialog is only shown for geometry types above GeomNull in the enum order.
            if (type > GeomType.GeomNull)
            {
                bRet = CopySfclsFromImpFile(fromVectCls);
            }

            // The class is stored even when the import was cancelled or failed, so Release can
            // still close it.
            if (type == GeomType.GeomReg)
            {
                _sfclsReg = fromVectCls as SFeatureCls;
            }
            else if (type == GeomType.GeomLin)
            {
                _sfclsLin = fromVectCls as SFeatureCls;
            }
            else if (type == GeomType.GeomPnt)
            {
                _sfclsPnt = fromVectCls as SFeatureCls;
            }
            else if (type == GeomType.GeomCga)
            {
                _aclsAnn = fromVectCls as AnnotationCls;
            }
            else return false;
            return bRet;
        }

        /// <summary>
        /// Returns true even when the user cancels the import. In that case IAFinished is simply
        /// not called.
        /// </summary>
        public override bool SetIATool()
        {
            string strMapName = AlterCommonOper.ModifyLyrName(_iaInfo.strArrIALayer[0]);
            if (string.IsNullOrEmpty(strMapName)) return false;

            // nSrID stays 1 when the temporary database was already opened by an earlier call,
            // because the named reference is only looked up when the database is first opened.
            int nSrID = 1;
            if (_tmpDataBase == null)
            {
                _tmpDataBase = DataBase.OpenTempDB();
                if (_tmpDataBase != null) nSrID = _tmpDataBase.SpatialRefMng.GetID("地理坐标系(西安)_度");
            }
            //获得soure的矢量类  
            //让用户选择进入的文件
            MapLayer mlyr = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(null), strMapName, true);
            if (mlyr == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("获取目标图层失败", "提示");
                return false;
            }
            GeomType type = mlyr.GeometryType;
            SFeatureCls sftVect1 = mlyr.GetData() as SFeatureCls;
            Fields flds = null;
            // An annotation layer has no SFeatureCls data, so flds stays null and InitData builds
            // default fields.
            if (sftVect1 != null)
            {
                flds = sftVect1.Fields;
            }


            if (InitData(type, nSrID, flds))
                IAFinished();
            return true;

        }

        public override object GetIAObj()
        {
            return null;
        }

        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            return true;
        }

        /// <summary>
        /// Closes the line, region and point classes that InitData stored.
        /// </summary>
        public override void Release()
        {
            base.Release();
            if (_sfclsLin != null)
            {
                _sfclsLin.Close();
            }
            if (_sfclsReg != null)
            {
                _sfclsReg.Close();
            }
            if (_sfclsPnt != null)
            {
                _sfclsPnt.Close();
            }
        }
    }

    /// <summary>
    /// Gets its data through GetVCls instead of its own SetIATool, which returns false without
    /// installing a tool. For the layer with the literal name shown, it refuses the import when the
    /// imported area already selects existing features.
    /// </summary>
    public class MG_IA_IMP_FILE_GD : MG_AlterIATool
    {
        public MG_IA_IMP_FILE_GD(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {

        }

        public override bool CreateIATool()
        {
            return true;
        }

        public override bool SetIATool()
        {
            return false;
        }

        public override object GetIAObj()
        {
            return null;
        }

        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            SFeatureCls sfcls = (SFeatureCls)GetVCls(sfclsCur.GeomType);
            bool bRet= CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius, sfcls, false);
            // Non-empty copyIDs means the common routine found existing features in the imported
            // range, so the user is warned and nothing is copied. Otherwise sfclsTmp is copied
            // into the imported class.
            if (strLyrName == "供地项目")
            {
                if(copyIDs.Count>0)
                {
                    XtraMessageBox.Show("导入的供地坐标范围内已存在供地");
                    return false;
                }
                else
                {
                    return BaseClsOper.bridadorClsCopy(sfclsTmp, sfcls, null, true, true);
                }
            }
            return bRet;
        }

        public override void Release()
        {
            base.Release();
            if (_sfclsLin != null)
            {
                _sfclsLin.Close();
            }
            if (_sfclsReg != null)
            {
                _sfclsReg.Close();
            }
            if (_sfclsPnt != null)
            {
                _sfclsPnt.Close();
            }

            // _objParam is treated as a feature class and closed along with the per-type classes.
            if (_objParam != null)
            {
                SFeatureCls sfcls = (SFeatureCls)_objParam;
                if (sfcls != null)
                {
                    sfcls.Close();
                }
            }
        }
    }
    ///没有操作
    public class MG_IA_NONE : MG_AlterIATool
    {
        /// <summary>
        /// A step with no interaction: SetIATool finishes at once, and GetTmpSfclsByToolRes reports
        /// success without copying anything.
        /// </summary>
        public MG_IA_NONE(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {
        }

        public override bool CreateIATool()
        {
            return true;
        }
        public override bool SetIATool()
        {
            IAFinished();
            return true;
        }
        public override object GetIAObj()
        {
            return null;
        }

        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            return true;
        }

        public override void Release()
        {
            base.Release();
        }
    }

    /// <summary>
    /// Takes classes that other code placed in the static fields before SetIATool runs. It finishes
    /// at once and uses the region class as the source for the common routine.
    /// </summary>
    public class MG_IA_FROM_OTHER : MG_AlterIATool
    {
        public MG_IA_FROM_OTHER(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {

        }

        public override bool CreateIATool()
        {
            return true;
        }

        /// <summary>
        /// 接受其它地方的参数
        /// </summary>
        public static SFeatureCls sfclsReg = null; //放置图面信息图层
        public static SFeatureCls sfclsLine = null; //放置图面信息图层
        public static SFeatureCls sfclsPnt = null; //放置图面信息图层
        public static AnnotationCls annCls = null;
        /// <summary>
        /// Becomes _curOid_6x in InitData. Because these fields are static, their values carry over
        /// to every later instance until reassigned.
        /// </summary>
        public static long lCurOid = 1;

        /// <summary>
        /// Copies the static hand-over fields into the inherited instance fields read by the base
        /// class. It always returns true.
        /// </summary>
        public bool InitData()
        {
            _sfclsReg = sfclsReg;
            _sfclsLin = sfclsLine;
            _sfclsPnt = sfclsPnt;
            _aclsAnn = annCls;
            _curOid_6x = lCurOid;
            return true;
        }

        public override bool SetIATool()
        {

            if (InitData()) IAFinished();
            return true;
        }

        public override object GetIAObj()
        {
            return null;
        }

        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            if (sfclsCur == null || sfclsTmp == null)
            {
                return false;
            }

            // Only the region class is used as the source; the line, point and annotation classes
            // are not used here.
            SFeatureCls sfcls = _sfclsReg;
            if (sfcls == null) { return false; }

            //坐标转换
            var refData = sfclsCur.GDataBase.SpatialRefMng.Get(sfclsCur.SrID);
            // The region class is projected into the reference found by sfclsCur's SrID in its own
            // database, so both classes share a reference when the common routine compares them.
            sfcls.ProjTrans(refData);
            
            return CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius, sfcls, false);
        }

        /// <summary>
        /// Closes none of the classes received through the static fields.
        /// </summary>
        public override void Release()
        {
            base.Release();
      
        }
    }
}
