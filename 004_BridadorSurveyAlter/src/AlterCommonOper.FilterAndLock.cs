/*
 * Selects features of a layer that fall inside a base layer, writes the current project ID into
 * each one's lock field, and copies the selected features into a temporary layer through native
 * calls, reporting the copied IDs to the caller. The three copy methods share one data layout: a
 * long array whose slot 0 holds the count and whose slots 1..n hold the feature IDs. The array is
 * filled either by the native filter or by managed spatial queries, and then walked through
 * CheckAndLockCurPrj or CheckAndLockCurPrj0. A lock held by another project can stop the copy and
 * show its owner, read from the ALTERPRJ table. The rest of the code applies display filters to
 * layers, group layers and whole maps, checks an 18-character code, and finds the highest
 * structure number per parcel from the layers and the office database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;


using System.Data.OleDb;

using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;


using MapGIS.GeoMap;

using MapGIS.UI.Controls;
using MapGIS.GISControl;


using MapGIS.GeoDataBase;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;

using MapGIS.Desktop.UI.Controls;

using DevExpress.XtraGrid.Views.Grid.ViewInfo;

using DevExpress.XtraGrid.Views.Layout;
using DevExpress.Data;

using Bridador.BaseAlter;
using Bridador.AutoCadOutProcess;
using Bridador.GisOper;
using Bridador.MGBaseSurvey;
using Bridador.BaseSurveyAlter;
using Bridador.JxEdit;
using Bridador.BaseOneMap;
using Bridador.BaseGisOper;

using Bridador.SurveyAlter;
using Bridador.GeoSqlite3;
using Bridador.ToolOper;
using Bridador.Code;
using Bridador.DcMainUI;
using Bridador.DataCheck;
using Bridador.Subject;
using Bridador.BasePluginEngine;
using Bridador.BaseOper;
using Bridador.BaseDC;
using Bridador.BaseRightManage;
using Bridador.BaseSurvey;

using Bridador.ServerDebugOper;
using Bridador.BaseArcFileGDB;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 测绘变更通用函数的静态类
    /// </summary>
    public partial class AlterCommonOper
    {
        /// <summary>
        /// 将查询满足指定条件的要素复制到指定的临时图层中
        /// </summary>
        /// <param name="sfclsCur">指定查询的图层</param>
        /// <param name="sfclsTmp">拷贝要素的目标地图</param>
        /// <param name="sfclsBaseTmp">基底图层</param>
        /// <param name="strCond1">过滤条件1</param>
        /// <param name="strCond2">过滤条件2</param>
        /// <param name="nSelType">搜索方式</param>
        /// <param name="dFindEsp">选择半径范围设置</param>
        /// <param name="copyIDs">被复制的ID list</param>
        public static bool bridadorFilterAndCopy(SFeatureCls sfclsCur, SFeatureCls sfclsTmp,
                                         SFeatureCls sfclsBaseTmp,
                                         string strCond1, string strCond2,
                                         int nSelType,
                                        double dFindEsp, ref List<long> copyIDs)
        {
            // The array is sized to the layer's feature count plus two, so it holds the count in
            // slot 0 and every possible ID after it. The lock loop reads it in that layout
            // whichever branch fills it.
            long[] OIDs = new long[sfclsCur.Count + 2];

            ObjectIDs retObjectIDs = new ObjectIDs();
            long OID = 0; //要素的OID

            short ret = 0;

            // This stays true unless a region base layer contains a multi-part GeoPolygons record.
            // Base layers of any other geometry type always go to the native filter.
            bool bSimpleObj = true; //基底图层是单个多边形

            // The scan stops at the first GeoPolygons record, because one multi-part polygon is
            // enough to switch to the per-part path.
            if (sfclsBaseTmp.GeomType == GeomType.Reg)
            {
                RecordSet recBase = sfclsBaseTmp.Select(null);
                if ((recBase != null) && (recBase.Count > 0))
                {
                    recBase.MoveFirst();
                    while (!(recBase.IsEOF))
                    {
                        GeoPolygons curGeoPolygons = recBase.Geometry as GeoPolygons;
                        if (curGeoPolygons != null)
                        {
                            bSimpleObj = false;
                            break;
                        }

                        recBase.MoveNext();
                    }
                }
            }
            // Only in the single-polygon case does the native filter receive strCond1, strCond2,
            // nSelType and dFindEsp. The per-part path below selects by label points and the fixed
            // FROM_STATEID=0 filter instead.
            if (bSimpleObj)
            {
                AlterCPlusOper.bridadorFilterCommFun(sfclsCur.Handle, sfclsBaseTmp.Handle,
                                         strCond1, strCond2,
                                         nSelType,
                                       dFindEsp, OIDs);
            }
            else
            {
                // Collects IDs from every part of every base polygon. A feature hit by several
                // parts is kept once, so the count can never pass the feature count and always
                // fits the array.
                List<long> retOIDs = new List<long>();

                RecordSet recBase = sfclsBaseTmp.Select(null);
                if ((recBase != null) && (recBase.Count > 0))
                {
                    recBase.MoveFirst();
                    while (!(recBase.IsEOF))
                    {
                        if (recBase.Geometry is GeoPolygons)
                        {
                            GeoPolygons curGeoPolygons = recBase.Geometry as GeoPolygons;
                            int nCnt = curGeoPolygons.Count;
                            for (int i = 0; i < nCnt; i++)
                            {
                                GeoPolygon geoPolygon = curGeoPolygons[i] as GeoPolygon;
                                // Each part is represented by its label point, not by its full
                                // outline. A feature is picked only if it touches that point.
                                Dot curDot = geoPolygon.CaculateLabel();

                                // The point is widened by 0.000001 on each side. For example, a
                                // label at (100, 200) becomes the rectangle (99.999999,
                                // 199.999999) to (100.000001, 200.000001).
                                Rect curRect = new Rect(curDot.X - 0.000001, curDot.Y - 0.000001, curDot.X + 0.000001, curDot.Y + 0.000001);
                                QueryDef qryDef = new QueryDef();
                                qryDef.Filter = "FROM_STATEID=0";
                                qryDef.SetRect(curRect, SpaQueryMode.SPATIAL_RELATION_INTERSECT);
                              
                                RecordSet recCur = sfclsCur.Select(qryDef);
                                if ((recCur != null) && (recCur.Count > 0))
                                {
                                    recCur.MoveFirst();
                                    while (!(recCur.IsEOF))
                                    {
                                        // Contains is a linear scan of the list, so each lookup
                                        // costs time in proportion to the number of IDs already
                                        // collected.
                                        if (!retOIDs.Contains(recCur.CurrentID))
                                        {
                                            retOIDs.Add(recCur.CurrentID);
                                        }

                                        recCur.MoveNext();
                                    }
                                }
                            }
                        }
                        else if (recBase.Geometry is GeoPolygon)
                        {
                            GeoPolygon geoPolygon = recBase.Geometry as GeoPolygon;
                            Dot curDot = geoPolygon.CaculateLabel();

                            Rect curRect = new Rect(curDot.X - 0.000001, curDot.Y - 0.000001, curDot.X + 0.000001, curDot.Y + 0.000001);
                            QueryDef qryDef = new QueryDef();
                            qryDef.Filter = "FROM_STATEID=0";
                            qryDef.SetRect(curRect, SpaQueryMode.SPATIAL_RELATION_INTERSECT);

                            RecordSet recCur = sfclsCur.Select(qryDef);
                            if ((recCur != null) && (recCur.Count > 0))
                            {
                                recCur.MoveFirst();
                                while (!(recCur.IsEOF))
                                {
                                    if (!retOIDs.Contains(recCur.CurrentID))
                                    {
                                        retOIDs.Add(recCur.CurrentID);
                                    }


                                    recCur.MoveNext();
                                }
                            }
                        }

                        recBase.MoveNext();
                    }
                }

                // When no feature is found, slot 0 stays 0 and the lock loop below does not run.
                int nRetCnt = retOIDs.Count;
                if (nRetCnt > 0)
                {
                    OIDs[0] = nRetCnt;
                    for (int i = 1; i <= nRetCnt; i++)
                    {
                        OIDs[i] = retOIDs[i - 1];
                    }
                }

            }

            //拷贝查询的要素
            string strCon = BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(BaseGisOper.BaseGlobalOper.bridadorGetCurApplication());//连接字符串
            // A failed Open is only logged. The connection is used later only to look up a
            // conflicting project, and that Fill is wrapped in its own try.
            OleDbConnection conn = new OleDbConnection(strCon);
            try
            {
                conn.Open();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }

            // Each ID in slots 1..OIDs[0] is locked if needed and then appended to the ObjectIDs
            // passed to the native copy.
            for (int i = 0; i < OIDs[0]; i++)
            {
                OID = OIDs[i + 1];

                // Locking is skipped when project locking is off or when getAlterState reports
                // true. In that case every selected feature is copied without touching its lock
                // field.
                bool bState = getAlterState();
                if ((GApp.g_alterManageObj.bUsePrjLock) && (!bState))//若不是属性补录状态时测区加锁机制采用写提交方式进行加锁
                {
                    long lPrjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
                    long lPrjIDLock = -1;
                    // A return of 1 means the feature now carries this project's ID. A return of 0
                    // means the record could not be read or updated. A return of -1 means another
                    // project holds it, and lPrjIDLock then names that project.
                    ret = CheckAndLockCurPrj(sfclsCur, OID, lPrjID, out lPrjIDLock);
                    if (ret <= 0)
                    {
                        bool bExt = false;
                        // A return of 0 is logged, and the method does not return early in this
                        // case.
                        if (ret == 0)
                        {
                            DebugTool.yDebugStr(string.Format("图层'{0}中OID为'{1}'的上锁失败'", sfclsCur.ClsName, OID));
                        }
                        else
                        {
                            string strExt = "";
                            #region 获取为啥加锁失败
                            //获取占用原因
                            string strPrjNamePara =string.Format( "select * from ALTERPRJ where PrjID={0}",lPrjIDLock);
                            // The conflicting project's ID is a long built into the SQL text, so
                            // no quoting is needed. The first row supplies the CreateUser and
                            // PrjName shown to the user.
                            OleDbCommand odcDBPrjLock = new OleDbCommand(strPrjNamePara, conn);
                            DataSet ds = null;
                            DataTable dtPrj = null;

                            OleDbDataAdapter odaPrj = new OleDbDataAdapter(odcDBPrjLock);
                            ds = new DataSet();
                            try
                            {
                                odaPrj.Fill(ds);
                            }
                            catch (Exception ex)
                            {
                                DebugTool.yDebugStr(ex.Message);
                            }
                            // The method aborts only when the conflicting project's row is found.
                            // If the lookup fails or returns no rows, bExt stays false and the
                            // feature is still appended below.
                            if ((ds != null) && (ds.Tables != null) && (ds.Tables.Count > 0))
                            {
                                dtPrj = ds.Tables[0];
                                if ((dtPrj != null) && (dtPrj.Rows.Count > 0))
                                {
                                    bExt = true;
                                    strExt = string.Format("用户名称：{0}，变更项目名称：{1}",
                                        dtPrj.Rows[0]["CreateUser"], dtPrj.Rows[0]["PrjName"]);
                                    DevExpress.XtraEditors.XtraMessageBox.Show("有变更涉及到的图元被其他用户占用,请等待其他用户变更完成后再对这些图元进行操作\n具体信息为：" + strExt, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    // This static flag in AO_Driver is cleared so that code
                                    // reading it knows this change was stopped by a lock conflict.
                                    Bridador.BaseAlter.AO_Driver._bShowBGResult = false;
                                }
                            }
                            #endregion
                        }

                        // copyIDs is filled from the full selection array, including IDs after the
                        // failing one, before the connection is closed and the method possibly
                        // returns.
                        longArryConvertToIDs(OIDs, ref copyIDs);
                        try
                        {
                            conn.Close();
                        }
                        catch (Exception ex)
                        {
                            DebugTool.yDebugStr(ex.Message);
                        }
                        // Returning false here means no features are copied, even ones already
                        // locked earlier in this loop.
                        if (bExt)
                        {
                            return false;
                        }
                    }
                }

                // Each ID that reaches this point, locked or not, goes into the set that the
                // native copy receives.
                ObjectID objID = new ObjectID();
                objID.Int64Val = OID; //赋值
                retObjectIDs.Append(objID);
            }

            DebugTool.yDebugStrTime("bridadorAlterCopyObj start");
            // The native routine copies the listed features from the source layer into the
            // temporary layer. The constant OLDOID and a zero pointer are passed unchanged on
            // every call.
            AlterCPlusOper.bridadorAlterCopyObj(sfclsCur.Handle, sfclsTmp.Handle,
            retObjectIDs.Handle, IntPtr.Zero, "OLDOID");
            DebugTool.yDebugStrTime("bridadorAlterCopyObj end");

            // copyIDs is built from the selection array, not from retObjectIDs, so it lists every
            // selected ID.
            longArryConvertToIDs(OIDs, ref copyIDs);
            try
            {
                conn.Close();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }
            // True is returned whether or not any features were found, locked or copied.
            return true;
        }

        /// <summary>
        /// 将查询满足指定条件的要素复制到指定的临时图层中  采用优化后方式
        /// </summary>
        /// <param name="sfclsCur">指定查询的图层</param>
        /// <param name="sfclsTmp">拷贝要素的目标地图</param>
        /// <param name="sfclsBaseTmp">基底图层</param>
        /// <param name="dFindEsp">选择半径范围设置</param>
        /// <param name="copyIDs">被复制的ID list</param>
        public static bool bridadorFilterAndCopy_OPT( SFeatureCls sfclsCur, SFeatureCls sfclsTmp,
                                         SFeatureCls sfclsBaseTmp,
                                         
                                        double dFindEsp, ref List<long> copyIDs)
        {
            // This uses the same count-prefixed OIDs layout as bridadorFilterAndCopy: slot 0 is
            // the count and slots 1..n are the OIDs.
            long[] OIDs = new long[sfclsCur.Count + 2];

            ObjectIDs retObjectIDs = new ObjectIDs();
            long OID = 0; //要素的OID

            short ret = 0;

            // No duplicate check is needed here, because a single spatial query returns each
            // feature at most once.
            List<long> retOIDs = new List<long>();

            // Only the first base record is examined. Any further base records are ignored.
            RecordSet recBase = sfclsBaseTmp.Select(null);
            if ((recBase != null) && (recBase.Count > 0))
            {
                recBase.MoveFirst();
                // The whole polygon is used as the spatial filter, in place of the label-point
                // rectangles of bridadorFilterAndCopy, so any FROM_STATEID=0 feature touching the
                // polygon is selected.
                if (recBase.Geometry is GeoPolygon)
                {
                    GeoPolygon geoPolygon = recBase.Geometry as GeoPolygon;
                    QueryDef qryDef = new QueryDef();
                    qryDef.Filter = "FROM_STATEID=0";
                    qryDef.SetSpatial(geoPolygon, SpaQueryMode.SPATIAL_RELATION_INTERSECT);

                    RecordSet recCur = sfclsCur.Select(qryDef);
                    if ((recCur != null) && (recCur.Count > 0))
                    {
                        recCur.MoveFirst();
                        while (!(recCur.IsEOF))
                        {
                            retOIDs.Add(recCur.CurrentID);

                            recCur.MoveNext();
                        }
                    }
                }
                else
                {
                    // A first base record that is not a single GeoPolygon, such as a multi-part
                    // one, ends the method with false before anything is locked or copied.
                    return false;
                }
              
            }
            // An empty base layer leaves slot 0 at 0. The lock loop is then skipped, the native
            // copy receives an empty ID set, and the method still returns true.
            int nCntZD = retOIDs.Count;
            if (nCntZD > 0)
            {
                OIDs[0] = nCntZD;
                for (int k = 1; k <= nCntZD; k++)
                {
                    OIDs[k] = retOIDs[k - 1];
                }
            }

            //拷贝查询的要素
            string strCon = BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(BaseGisOper.BaseGlobalOper.bridadorGetCurApplication());//连接字符串
            // The connection is needed only if a lock conflict requires looking up the owning
            // project in ALTERPRJ.
            OleDbConnection conn = new OleDbConnection(strCon);
            try
            {
                conn.Open();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }

            // The lock and copy loop matches bridadorFilterAndCopy. A feature is only left out of
            // the copy when the conflicting project's row is found, and in that case the method
            // returns false.
            for (int i = 0; i < OIDs[0]; i++)
            {
                OID = OIDs[i + 1];

                bool bState = getAlterState();
                if ((GApp.g_alterManageObj.bUsePrjLock) && (!bState))//若不是属性补录状态时测区加锁机制采用写提交方式进行加锁
                {
                    long lPrjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
                    long lPrjIDLock = -1;
                    ret = CheckAndLockCurPrj(sfclsCur, OID, lPrjID, out lPrjIDLock);
                    if (ret <= 0)
                    {
                        bool bExt = false;
                        if (ret == 0)
                        {
                            DebugTool.yDebugStr(string.Format("图层'{0}中OID为'{1}'的上锁失败'", sfclsCur.ClsName, OID));
                        }
                        else
                        {
                            string strExt = "";
                            #region 获取为啥加锁失败
                            //获取占用原因
                            string strPrjNamePara = string.Format("select * from ALTERPRJ where PrjID={0}", lPrjIDLock);
                            OleDbCommand odcDBPrjLock = new OleDbCommand(strPrjNamePara, conn);
                            DataSet ds = null;
                            DataTable dtPrj = null;

                            OleDbDataAdapter odaPrj = new OleDbDataAdapter(odcDBPrjLock);
                            ds = new DataSet();
                            try
                            {
                                odaPrj.Fill(ds);
                            }
                            catch (Exception ex)
                            {
                                DebugTool.yDebugStr(ex.Message);
                            }
                            if ((ds != null) && (ds.Tables != null) && (ds.Tables.Count > 0))
                            {
                                dtPrj = ds.Tables[0];
                                if ((dtPrj != null) && (dtPrj.Rows.Count > 0))
                                {
                                    bExt = true;
                                    strExt = string.Format("用户名称：{0}，变更项目名称：{1}",
                                        dtPrj.Rows[0]["CreateUser"], dtPrj.Rows[0]["PrjName"]);
                                    DevExpress.XtraEditors.XtraMessageBox.Show("有变更涉及到的图元被其他用户占用,请等待其他用户变更完成后再对这些图元进行操作\n具体信息为：" + strExt, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    Bridador.BaseAlter.AO_Driver._bShowBGResult = false;
                                }
                            }
                            #endregion
                        }

                        longArryConvertToIDs(OIDs, ref copyIDs);
                        try
                        {
                            conn.Close();
                        }
                        catch (Exception ex)
                        {
                            DebugTool.yDebugStr(ex.Message);
                        }
                        if (bExt)
                        {
                            return false;
                        }
                    }
                }

                ObjectID objID = new ObjectID();
                objID.Int64Val = OID; //赋值
                retObjectIDs.Append(objID);
            }

            // The copy is the same native call as in bridadorFilterAndCopy, with the same constant
            // arguments.
            DebugTool.yDebugStrTime("bridadorAlterCopyObj start");
            AlterCPlusOper.bridadorAlterCopyObj(sfclsCur.Handle, sfclsTmp.Handle,
            retObjectIDs.Handle, IntPtr.Zero, "OLDOID");
            DebugTool.yDebugStrTime("bridadorAlterCopyObj end");

            // copyIDs receives every selected ID from the array, as in bridadorFilterAndCopy.
            longArryConvertToIDs(OIDs, ref copyIDs);
            try
            {
                conn.Close();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// 将查询满足指定条件的要素复制到指定的临时图层中  未判断增量方式新增进行更新地块
        /// </summary>
        /// <param name="sfclsCur">指定查询的图层</param>
        /// <param name="sfclsTmp">拷贝要素的目标地图</param>
        /// <param name="sfclsBaseTmp">基底图层</param>
        /// <param name="strCond1">过滤条件1</param>
        /// <param name="strCond2">过滤条件2</param>
        /// <param name="nSelType">搜索方式</param>
        /// <param name="dFindEsp">选择半径范围设置</param>
        /// <param name="copyIDs">被复制的ID list</param>
        public static bool bridadorFilterAndCopy0(SFeatureCls sfclsCur, SFeatureCls sfclsTmp,
                                         SFeatureCls sfclsBaseTmp,
                                         string strCond1, string strCond2,
                                         int nSelType,
                                        double dFindEsp, ref List<long> copyIDs)
        {
            // copyIDs is always reset, so after this method it holds only the IDs that were
            // actually added to the copy set.
            if (copyIDs == null)
            {
                copyIDs = new List<long>();
            }
            copyIDs.Clear();

            long[] OIDs = new long[sfclsCur.Count + 2];

            ObjectIDs retObjectIDs = new ObjectIDs();
            long OID = 0; //要素的OID

            short ret = 0;
            // The current project ID is read once here, outside the loop. This assumes an open
            // project object exists.
            long lPrjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;

            // Here the native filter is always used, whatever the base geometry is. Multi-part
            // bases are not split as they are in bridadorFilterAndCopy.
            AlterCPlusOper.bridadorFilterCommFun(sfclsCur.Handle, sfclsBaseTmp.Handle,
                                         strCond1, strCond2,
                                         nSelType,
                                       dFindEsp, OIDs);
            // Unlike the other two copy methods, this loop always locks. It does not check
            // bUsePrjLock or getAlterState.
            for (int i = 0; i < OIDs[0]; i++)
            {
                OID = OIDs[i + 1];

                bool bAdd = false;

                // bAdd starts false for each feature, and CheckAndLockCurPrj0 sets it only on its
                // success paths.
                ret = CheckAndLockCurPrj0(sfclsCur, OID, lPrjID, ref bAdd);
                // Any failure, whether 0 or -1, stops the method at once and returns false. Locks
                // already written for earlier IDs stay in place, and nothing is copied.
                if (ret <= 0)
                {
                    if (ret == 0)
                    {
                        DebugTool.yDebugStr(string.Format("图层'{0}中OID为'{1}'的上锁失败'", sfclsCur.ClsName, OID));                        
                    }
                    else
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show("有变更涉及到的图元被其他用户占用,请等待其他用户变更完成后再对这些图元进行操作");
                    }

                    return false;
                }

                // Only features whose FROM_STATEID is 0 are locked and copied. Others pass the
                // check with 1 but stay out of both copyIDs and the copy set.
                if (bAdd)   //只有基底图层相关的地块才拷贝到临时图层中
                {
                    copyIDs.Add(OID);
                    ObjectID objID = new ObjectID();
                    objID.Int64Val = OID; //赋值
                    retObjectIDs.Append(objID);
                }
            }

            // The copy runs even when no feature was added, in which case it receives an empty ID
            // set.
            DebugTool.yDebugStrTime("bridadorAlterCopyObj start");
            AlterCPlusOper.bridadorAlterCopyObj(sfclsCur.Handle, sfclsTmp.Handle,
            retObjectIDs.Handle, IntPtr.Zero, "OLDOID");
            DebugTool.yDebugStrTime("bridadorAlterCopyObj start");

            // Unlike the other two copy methods, this one opens no database connection and shows
            // no owner details on a conflict.
            return true;
        }

        /// <summary>
        /// 判断测区是否加锁成功或者可以加锁
        /// </summary>
        /// <param name="sfClsCur">当前选择图层</param>
        /// <param name="lCurOID">要加锁的OID</param>
        /// <param name="lPrjID">当前测区ID 用来加锁</param>
        /// <returns>-1加锁失败 0检索失败 1加锁后原值</returns>
        public static short CheckAndLockCurPrj(SFeatureCls sfClsCur, long lCurOID, long lPrjID)
        {
            // Invalid input is reported as 0, the same code as a failed lookup or update, so
            // callers cannot tell these cases apart.
            if (sfClsCur == null || lCurOID <= 0 || lPrjID <= 0)
            {
                return 0;
            }

            Record record = sfClsCur.GetAtt(lCurOID);
            if (record == null)
            {
                return 0;
            }

            // A null lock value means no project holds the feature, so it is claimed at once.
            object objPrjLock = record.GetValue(FN_NYDLB_MG.strPrjLock);
            if (objPrjLock == null)//加锁
            {
                record.set_FldVal(FN_NYDLB_MG.strPrjLock, lPrjID);
                if (sfClsCur.UpdateAtt(lCurOID, record))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                // A stored value is converted to a long. A lock of 0 or below counts as free.
                long lPrjLock = Convert.ToInt64(objPrjLock);
                // For example, a stored lock of 7 with lPrjID 5 gives -1 and leaves the record
                // unchanged. A stored lock of 5 with lPrjID 5 is rewritten and gives 1.
                if (lPrjLock > 0 && lPrjID != lPrjLock)//加锁失败
                {
                    return -1;
                }

                // Re-locking by the same project, or claiming a non-positive lock, rewrites the
                // field and succeeds only if UpdateAtt accepts the record.
                record.set_FldVal(FN_NYDLB_MG.strPrjLock, lPrjID);
                if (sfClsCur.UpdateAtt(lCurOID, record))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 判断测区是否加锁成功或者可以加锁,同时返回加锁失败时被占用的测区ID
        /// </summary>
        /// <param name="sfClsCur">当前选择图层</param>
        /// <param name="lCurOID">要加锁的OID</param>
        /// <param name="lPrjID">当前测区ID 用来加锁</param>
        /// <param name="lPrjIDLock">在加锁失败时记录被占用的测区ID</param>
        /// <returns>-1加锁失败 0检索失败 1加锁后原值</returns>
        public static short CheckAndLockCurPrj(SFeatureCls sfClsCur, long lCurOID, long lPrjID, out long lPrjIDLock)
        {
            // lPrjIDLock is preset to -1, so it keeps that value on every return except the
            // conflict case.
            lPrjIDLock = -1;
            if (sfClsCur == null || lCurOID <= 0 || lPrjID <= 0)
            {
                return 0;
            }

            Record record = sfClsCur.GetAtt(lCurOID);
            if (record == null)
            {
                return 0;
            }

            object objPrjLock = record.GetValue(FN_NYDLB_MG.strPrjLock);
            if (objPrjLock == null)//加锁
            {
                record.set_FldVal(FN_NYDLB_MG.strPrjLock, lPrjID);
                if (sfClsCur.UpdateAtt(lCurOID, record))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                long lPrjLock = Convert.ToInt64(objPrjLock);
                // Same rules as the three-argument overload. The only difference is that the
                // owner's ID is passed back on conflict.
                if (lPrjLock > 0 && lPrjID != lPrjLock)//加锁失败
                {
                    // Callers use this ID to query ALTERPRJ for the owning user and project name.
                    lPrjIDLock = lPrjLock;
                    return -1;
                }

                record.set_FldVal(FN_NYDLB_MG.strPrjLock, lPrjID);
                if (sfClsCur.UpdateAtt(lCurOID, record))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 判断测区是否加锁成功或者可以加锁，并计算当前地块是否起始状态为0，是的话bAdd返回true
        /// </summary>
        /// <param name="sfClsCur">当前选择图层</param>
        /// <param name="lCurOID">要加锁的OID</param>
        /// <param name="lPrjID">当前测区ID 用来加锁</param>
        /// <param name="bAdd">起始状态为0时返回true</param>
        /// <returns>-1加锁失败 0检索失败 1加锁后原值</returns>
        public static short CheckAndLockCurPrj0(SFeatureCls sfClsCur, long lCurOID, long lPrjID,ref bool bAdd)
        {
            if (sfClsCur == null || lCurOID <= 0 || lPrjID <= 0)
            {
                return 0;
            }

            Record record = sfClsCur.GetAtt(lCurOID);
            if (record == null)
            {
                return 0;
            }

            //判断状态是否为0
            object objState = record.GetValue(FN_NYDLB_MG.strFromStateID);
            // Convert.ToInt64 turns a null value into 0, so a missing state counts as 0 and the
            // feature is treated as addable.
            long lState = Convert.ToInt64(objState);

            object objPrjLock = record.GetValue(FN_NYDLB_MG.strPrjLock);
            if (objPrjLock == null)//加锁
            {
                // On an unlocked feature, only state 0 leads to a lock write. A non-zero state
                // returns 1 without writing and leaves bAdd false.
                if (lState == 0)
                {
                    bAdd = true;
                    record.set_FldVal(FN_NYDLB_MG.strPrjLock, lPrjID);
                    if (sfClsCur.UpdateAtt(lCurOID, record))
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    // Returning 1 without locking lets the caller keep going but skip this
                    // feature.
                    bAdd = false;
                    return 1;
                }                
            }
            else
            {
                long lPrjLock = Convert.ToInt64(objPrjLock);
                // The conflict check comes before the state test, so a feature held by another
                // project returns -1 even when its state is not 0. bAdd is left untouched in that
                // case.
                if (lPrjLock > 0 && lPrjID != lPrjLock)//加锁失败
                {
                    return -1;
                }

                // A feature that is free or already held by this project is locked again only when
                // its state is 0.
                if (lState == 0)
                {
                    bAdd = true;
                    record.set_FldVal(FN_NYDLB_MG.strPrjLock, lPrjID);
                    if (sfClsCur.UpdateAtt(lCurOID, record))
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    bAdd = false;
                    return 1;
                }
            }
        }

        /// <summary>
        /// 获取图层信息中的附加表达式
        /// </summary>
        /// <param name="lyr">图层</param>
        /// <param name="strExp">附加表达式</param>
        public static void GetLyrExpress(MapLayer lyr, ref string strExp)
        {
            // Non-vector layers, including annotation layers, are ignored here, so strExp keeps
            // whatever value the caller passed in.
            if ((lyr == null) || (lyr.Type != LayerType.VectorLayer))
            {
                return;
            }

            VectorLayer vecLyr = (VectorLayer)lyr;
            QueryDef pQier = vecLyr.GetDispCondition();
            // Only the filter text of the display condition is returned. Any other part of the
            // QueryDef is not read.
            strExp = pQier.Filter;
        }
        /// <summary>
        /// 设置图层的附加表达式
        /// </summary>
        /// <param name="lyr">图层</param>
        /// <param name="strExp">附加表达式</param>
        public static void SetLyrExpress(MapLayer lyr, string strExp)
        {
            if ((lyr == null) || (strExp == null))
            {
                return;
            }

            // Annotation layers are also treated as VectorLayer here, unlike GetLyrExpress, which
            // accepts only vector layers.
            if (lyr.Type == LayerType.VectorLayer || lyr.Type == LayerType.AnnoLayer)
            {
                // A fresh QueryDef is built, so the new display condition holds only this filter
                // and replaces the previous condition entirely.
                QueryDef queryDef = new QueryDef();
                queryDef.Filter = strExp;
                VectorLayer vecLyr = (VectorLayer)lyr;
                if (vecLyr != null)
                {
                    vecLyr.SetDispCondition(queryDef);
                }
            }
        }

        /// <summary>
        /// Applies the filter to every leaf layer under the group, going into nested groups by
        /// recursion. Null children are skipped, and a null strExp is rejected by the single-layer
        /// overload.
        /// </summary>
        public static void SetLyrExpress(GroupLayer groupLyr, string strExp)
        {
            if (groupLyr == null)
                return;

            int nCount = 0;
            GroupLayer grouplayer = null;
            MapLayer layer = null;
            nCount = groupLyr.Count;

            for (int j = 0; j < nCount; j++)
            {
                layer = groupLyr[j];

                if (layer == null)
                    continue;

                // Nested groups recurse, so leaf layers at any depth receive the filter.
                if (layer is GroupLayer)
                {
                    grouplayer = layer as GroupLayer;
                    SetLyrExpress(grouplayer, strExp);
                }
                else
                {
                    SetLyrExpress(layer, strExp);
                }
            }
        }

        /// <summary>
        /// 设置地图上所有图层的附加表达式
        /// </summary>
        /// <param name="map">地图</param>
        /// <param name="strExp">附加表达式</param>
        public static void SetMapExpress(Map map, string strExp)
        {
            // A null map or a null filter leaves every layer unchanged, and the map control is not
            // touched either.
            if ((map == null) || (strExp == null))
                return;

            GroupLayer grouplayer = null;
            MapLayer layer = null;

            // Only top-level layers are visited here. Group layers pass their children to the
            // group overload.
            for (int i = 0; i < map.LayerCount; i++)
            {
                layer = map[i];

                if (layer == null)
                    continue;

                if (layer is GroupLayer)
                {
                    grouplayer = layer as GroupLayer;
                    SetLyrExpress(grouplayer, strExp);
                }
                else
                {
                    SetLyrExpress(layer, strExp);
                }
            }

            // After the filters are applied, EndFlash is called on the current map control if one
            // exists.
            MapControl mapControl = BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(GApp.g_app);
            if (mapControl != null)
            {
                mapControl.EndFlash();
            }

        }

        /// <summary>
        /// 检验新增宗地宗地号是否合法
        /// </summary>
        /// <param name="strBsm"></param>
        /// <returns></returns>
        public static bool CheckBsm(string strBsm)
        {
            // Null, empty or whitespace-only input fails immediately.
            if (string.IsNullOrWhiteSpace(strBsm))
                return false;

            int iLength = strBsm.Length;
            // Only strings of exactly 18 characters can pass.
            if (!(iLength == 18)) return false;

            long lUnicode = 0;
            try
            {
                // The tail from index 10 is the last eight characters. TryParse leaves lUnicode at
                // 0 when they are not a number, and that fails the check below.
                long.TryParse(strBsm.Substring(10), out lUnicode);
            }
            catch
            {
            }

            long lMaxUnicpde = 99999999;
            // The parsed tail must be between 1 and 99999999. For example, a tail of 00000123
            // gives 123 and passes, while 00000000 gives 0 and fails.
            if (lUnicode > lMaxUnicpde || !(lUnicode > 0))
            {
                return false;
            }

            return true;
        }

        //获取每个宗地下建筑物最大的房屋编号
        public static Dictionary<string, long> GetMaxFwbhEveryZD(SFeatureCls sfclsFWTmp, SFeatureCls sfclsZDTmp,
             string strFldDjh = "地籍号", string strFldLSZD = "隶属宗地")
        {
            // A missing or empty building layer gives null rather than an empty dictionary.
            if((sfclsFWTmp==null)||(!(sfclsFWTmp.Count>0)))
            {
                return null;
            }

            RecordSet recordset = sfclsFWTmp.Select(null);
            if ((recordset == null) || (!(recordset.Count > 0)))
            {
                return null;
            }

            // Returns a new dictionary, and no record of the selection is read into it.
            Dictionary<string, long> dictDjFwbh = new Dictionary<string, long>();

            return dictDjFwbh;
        }

        /// <summary>
        /// 获取每个宗地下构筑物最大的房屋编号
        /// </summary>
        /// <param name="sfclsGzwTmp"></param>
        /// <param name="sfclsZDTmp"></param>
        /// <param name="strFldDjh"></param>
        /// <param name="strFldLSZD"></param>
        /// <returns></returns>
        public static Dictionary<string, long> GetMaxGzwbhEveryZD(SFeatureCls sfclsGzwTmp, SFeatureCls sfclsZDTmp,
             string strFldDjh = "地籍号", string strFldLSZD = "隶属宗地")
        {
            // A missing or empty structure layer gives null, so callers must handle null as well
            // as an empty result.
            if ((sfclsGzwTmp == null) || (!(sfclsGzwTmp.Count > 0)))
            {
                return null;
            }

            RecordSet recordset = sfclsGzwTmp.Select(null);
            if ((recordset == null) || (!(recordset.Count > 0)))
            {
                return null;
            }
           
            Dictionary<string, long> dictDjGzwbh = new Dictionary<string, long>();
            long lID = 0;
            Record record = null;
            string strGzw = "";
            long lGzwbh = 0;

            string strLSZD = "";
            long lGzwbhRes = 0;
            
            recordset.MoveFirst();
            // Walks every structure record. A record with a non-positive ID or no attributes is
            // skipped.
            while ((!recordset.IsBOF) && (!recordset.IsEOF))
            {
                lID = recordset.CurrentID;
                record = recordset.Att;
                if ((lID > 0) && (record != null))
                {
                    lGzwbh = 0;
                    // The structure number is read as text. Blank or non-numeric text counts as 0.
                    strGzw = record.GetFldToStr(FN_GZW_MG.strGzwbh);
                    if (!string.IsNullOrWhiteSpace(strGzw))
                    {
                        long.TryParse(strGzw, out lGzwbh);
                    }
                    // Records are grouped by the value of the strFldLSZD field, and records with a
                    // blank value are left out.
                    strLSZD = record.GetFldToStr(strFldLSZD);
                    if (!string.IsNullOrWhiteSpace(strLSZD))
                    {
                        // Only the highest number per key is kept. For example, structures
                        // numbered 3 and 7 under the same key leave 7.
                        if (dictDjGzwbh.ContainsKey(strLSZD))
                        {
                            lGzwbhRes = dictDjGzwbh[strLSZD];
                            if (lGzwbh > lGzwbhRes)
                            {
                                dictDjGzwbh[strLSZD] = lGzwbh;
                            }
                        }
                        else
                        {
                            dictDjGzwbh.Add(strLSZD, lGzwbh);                        
                        }
                    }
                }

                recordset.MoveNext();
            }

            // Reset to 0 so that parcels added in the next step start with the number 0.
            lGzwbh = 0;
            //处理宗地没有构筑物的情况
            if (sfclsZDTmp != null)
            {
                // Every parcel in sfclsZDTmp with a non-blank strFldDjh value gets an entry, even
                // if it has no structures.
                RecordSet recZD = sfclsZDTmp.Select(null);
                if ((recZD != null) && (recZD.Count > 0))
                {
                    long lIDZD = 0;
                    Record recordZD = null;
                    string strDjhZD = "";

                    recZD.MoveFirst();
                    while ((!recZD.IsBOF) && (!recZD.IsEOF))
                    {
                        lIDZD = recZD.CurrentID;
                        recordZD = recZD.Att;
                        if ((lIDZD > 0) && (recordZD != null))
                        {
                            // Parcel keys come from strFldDjh, while structure keys came from
                            // strFldLSZD, so the two field values must match for a parcel to share
                            // an entry.
                            strDjhZD = recordZD.GetFldToStr(strFldDjh);
                            if (!string.IsNullOrWhiteSpace(strDjhZD))
                            {
                                // Existing entries from the structure pass are kept. Only missing
                                // parcels are added with 0.
                                if (!(dictDjGzwbh.ContainsKey(strDjhZD)))
                                {
                                    dictDjGzwbh.Add(strDjhZD, lGzwbh);
                                }
                            }
                        }

                        recZD.MoveNext();
                    }
                }
            }

            //查询数据库中最大的构筑物编号(各项目已完成宗地中构筑物的编号)
            if (dictDjGzwbh != null && dictDjGzwbh.Count > 0)
            {
                // The connection string is read and the data source object is closed right away.
                // Only the string is used afterwards.
                COtherDS pCOtherDS = new COtherDS();
                string strConn = pCOtherDS.GetOfficeDsConnectStr();
                pCOtherDS.Close();

                if (!string.IsNullOrWhiteSpace(strConn))
                {
                    CBaseOleDb curDB = new CBaseOleDb("BDC_GZW", strConn);
                    // If the database cannot be opened, the numbers from the layers are returned
                    // without the database maximum.
                    if (!(curDB.m_bOpen))
                    {
                        return dictDjGzwbh;
                    }

                    string strDjh = null;
                    long lBhMax = 0;
                    DataRow[] maxbhrows = null;
                    int nMaxCnt = dictDjGzwbh.Count;

                    // The dictionary's count is fixed before the loop, and only values change
                    // inside it, so indexing keys by position stays valid.
                    for (int j = 0; j < nMaxCnt; j++)//每个项目内已完成宗地中的构筑物的最大编号
                    {
                        strDjh = dictDjGzwbh.Keys.ElementAt(j);
                        lBhMax = dictDjGzwbh[strDjh];

                        // Single quotes in the key are doubled so the value stays one SQL string
                        // literal. GZWBH is cast to int so the maximum is numeric, not textual.
                        String sqlMax = String.Format("select MAX(CAST({0} as int)) from {1} where {2}", //MAX(CAST(GZWBH as Int))
                          "GZWBH",
                          "BDC_GZW",
                          "ZDZHDM='" + strDjh.Replace("'", "''") + "'"
                           );
                        maxbhrows = curDB.GetDataRow(sqlMax);

                        if ((maxbhrows != null) && (maxbhrows.Length > 0))
                        {
                            long lMaxBhRes = 0;

                            // A null MAX from a parcel with no stored structures gives empty text,
                            // so TryParse leaves 0.
                            long.TryParse(maxbhrows[0][0].ToString(), out lMaxBhRes);

                            // The larger of the layer number and the database number wins. For
                            // example, 7 from the layer and 9 from BDC_GZW give 9.
                            lBhMax = lMaxBhRes > lBhMax ? lMaxBhRes : lBhMax;
                            dictDjGzwbh[strDjh] = lBhMax;
                        }
                    }

                    curDB.Close();
                }
            }
            

            return dictDjGzwbh;
        }

    }

}
