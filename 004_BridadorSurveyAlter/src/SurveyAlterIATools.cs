/*
 * Provides the map interaction tools that let a user pick features on a MapGIS map control before
 * a change operation runs on them. The abstract base keeps the control, the tool settings, the
 * picked object IDs and the point, line and region feature classes, and defines creating,
 * activating, finishing and releasing a tool. The selection base builds a point-pick tool limited
 * to the configured layers. When a pick ends it gathers the picked IDs of the first configured
 * layer into _OperIDs, hands them to the global tool and raises the finished event, which then
 * resets the control. GetTmpSfclsByToolRes later copies those features into a temporary class,
 * either directly with project-lock checks or through the shared spatial and attribute filter;
 * expected order is construct, CreateIATool, SetIATool, user pick, GetTmpSfclsByToolRes, Release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseAlter;
using MapGIS.GISControl;
using IATool = MapGIS.GISControl.IATool;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System.Data;
using System.Windows.Forms;
using Bridador.JxEdit;
using System.Data.OleDb;
using Bridador.BaseOper;


namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 制图综合和变更通过记录集方式进行变更，各有不同的交互工具，所有基类分开定义！
    /// </summary>
    public abstract class MG_AlterIATool
    {
        /// <summary>
        /// Raised by IAFinished with no arguments, so handlers read the outcome from the tool's
        /// public fields, chiefly _OperIDs.
        /// </summary>
        public delegate void IAFinishedEventHandler();
        public event IAFinishedEventHandler eventIAFinished;

        /// <summary>
        /// The field initializer reads the driver's static database when the tool is constructed; a
        /// later change to MG_AO_Driver._tmpDataBase does not reach a tool that already exists.
        /// </summary>
        protected DataBase _tmpDataBase = MG_AO_Driver._tmpDataBase;
        protected AO_Info_IATool _iaInfo = null;
        protected MapControl _ctrl = null;
        /// <summary>
        /// Holds the tool built by CreateIATool as a plain object; SetIATool casts it to
        /// GISBasTool, so CreateIATool must run first or a null tool is installed.
        /// </summary>
        protected object _tool = null;
        // 结果数据
        public List<long> _OperIDs = new List<long>();
        /// <summary>
        /// Per-geometry feature classes returned by GetVCls and closed by Release when still open.
        /// </summary>
        public SFeatureCls _sfclsLin = null;
        public SFeatureCls _sfclsPnt = null;
        public SFeatureCls _sfclsReg = null;
        public AnnotationCls _aclsAnn = null;
        public object _objParam = null; //工具传来的关键对象或参数        
        protected MapLayer _lyrLin = null;
        protected MapLayer _lyrPnt = null;
        protected MapLayer _lyrReg = null;
        protected MapLayer _lyrAnn = null;       
        public long _curOid_6x = 0;//当前对象的OID
        public string _strAlerPrjName = "";
        public string _strText = null;
        public SFeatureCls _sfcls_temp6x = null;
        //选取
        public Dot _dotStart = null;
        public Dot _dotEnd = null;
        public Rect _rc = null;
        public Dots _dots = null;


        /// <summary>
        /// Only stores the settings and control; with no control, CreateIATool in the selection
        /// base returns false and ClearState does nothing.
        /// </summary>
        public MG_AlterIATool(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
        {
            _iaInfo = iaInfo; _ctrl = mapCtrl;
        }

        /// <summary>
        /// 创建交互工具
        /// </summary>
        /// <returns></returns>
        public abstract bool CreateIATool();
        /// <summary>
        /// 激活交互工具
        /// </summary>
        /// <returns></returns>
        public abstract bool SetIATool();
        /// <summary>
        /// 获取变更所依赖的要素类对象
        /// </summary>
        /// <returns></returns>
        public abstract object GetIAObj();
        /// <summary>
        /// Subclasses copy the features chosen through the tool into sfclsTmp and record the copied
        /// IDs in copyIDs, returning false when the copy or a lock check stops the change.
        /// </summary>
        public abstract bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs,
            enumSelType spaType, string strAtt1, string strAtt2, double dRadius);

        /// <summary>
        /// 获取对应的矢量图层
        /// </summary>
        /// <param name="geomType"></param>
        /// <returns></returns>
        public IVectorCls GetVCls(GeomType geomType)
        {
            // Region, line and point map to their own fields; any other geometry type, annotation
            // included, returns null, and a mapped field can itself be null if never set or
            // already released.
            SFeatureCls vCls = null;
            if (geomType == GeomType.enumGeoReg)
            {
                vCls = _sfclsReg;
            }
            else if (geomType == GeomType.enumGeoLin)
            {
                vCls = _sfclsLin;
            }
            else if (geomType == GeomType.enumGeoPnt)
            {
                vCls = _sfclsPnt;
            } 
            else
                return null;
            return vCls;
        }
        /// <summary>
        /// 公共接口交互工具完成方法处理
        /// </summary>
        public virtual void IAFinished()
        {
            // Handlers run while the map's selection set and active tool are still in place;
            // ClearState runs afterwards whether or not any handler is attached.
            if (eventIAFinished == null)
            { DebugTool.yDebugStr("eventIAFinished == null"); }
            else { eventIAFinished(); }
            ClearState(_ctrl);
        }
        /// <summary>
        /// Returns the control to its idle state: clears the selection, removes the active tool,
        /// empties sketches, blanks two shared data slots, ends highlight mode and restores the
        /// cursor and context menu. Does nothing when no control is given.
        /// </summary>
        private void ClearState(MapControl mapCtrl)
        {
            if (mapCtrl != null)
            {
                Map map = mapCtrl.ActiveMap;
                if (map != null)
                    map.GetSelectSet().Clear();
                mapCtrl.SetBasTool(null);
                mapCtrl.SketchList.Clear();

                // After an interaction ends, any code that reads these two keys from the
                // application domain receives null.
                AppDomain.CurrentDomain.SetData("AtomCopyDataEditOper", null);
                AppDomain.CurrentDomain.SetData("AtomCutDataEditOper", null);

                // 变增强态为正常态
                MapGIS.Desktop.UI.Controls.StressMapItem.EndStress(mapCtrl);
                // The context menu is turned back on here because the single-pick tool turns it
                // off to free the right button.
                mapCtrl.Cursor = Cursors.Default;
                mapCtrl.ShowContextMenu = true;
            }
        }

        /// <summary>
        /// First runs ProcessMultiSfcls on the interaction class, then filters and copies only when
        /// both the current class and the interaction class hold features. With opt set, the
        /// variant that takes only the radius is used; otherwise attribute names and spatial type
        /// are passed. It returns false only when the chosen copy call fails; for example, an empty
        /// sfclsCur skips the copy and returns true with copyIDs untouched.
        /// </summary>
        public bool CommGetTmpSfclsByToolRes(SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius, SFeatureCls sfclsIA, bool opt = false)
        {
            // The non-optimised copy call takes the spatial type as an integer; a negative value
            // can arrive here when an attribute name was given to GetTmpSfclsByToolRes.
            int _spaType = (int)spaType;
            // --- 主要工作是由以下的代码完成---
            DebugTool.yDebugStrTime("ProcessMultiSfcls");
            AlterCommonOper.ProcessMultiSfcls(sfclsIA);

            DebugTool.yDebugStrTime("bridadorFilterAndCopy start");
            if (sfclsCur.Count != 0 && sfclsIA.Count != 0)
            {
                if (opt)
                {
                    if (!AlterCommonOper.bridadorFilterAndCopy_OPT(sfclsCur, sfclsTmp, sfclsIA, dRadius, ref copyIDs))
                    {
                        return false;
                    }
                }
                else
                {
                    // 合并处理
                    if (!AlterCommonOper.bridadorFilterAndCopy(sfclsCur, sfclsTmp, sfclsIA, strAtt1, strAtt2, _spaType, dRadius, ref copyIDs))
                    {
                        return false;
                    }
                }
            }

            DebugTool.yDebugStrTime("bridadorFilterAndCopy end");
            return true;
        }
         
        /// <summary>
        /// The three SetMultiIATool overloads return false in any tool that does not override them.
        /// </summary>
        public virtual bool SetMultiIATool(string strText, long oid)
        {
            return false;
        }
        public virtual bool SetMultiIATool(string strText, string strAlterPrjName)
        {
            return false;
        }

        public virtual bool SetMultiIATool(string strText)
        {
            return false;
        }
        #region 释放资源

        /// <summary>
        /// Each class is closed and dropped only if it is still open; a class that is already
        /// closed keeps its reference, and the annotation class and the map layers are left alone.
        /// </summary>
        public virtual void Release()
        {
            if (_sfclsLin != null && _sfclsLin.HasOpen())
            {
                _sfclsLin.Close();
                _sfclsLin = null;
            }
            if (_sfclsPnt != null && _sfclsPnt.HasOpen())
            {
                _sfclsPnt.Close();
                _sfclsPnt = null;
            }
            if (_sfclsReg != null && _sfclsReg.HasOpen())
            {
                _sfclsReg.Close();
                _sfclsReg = null;
            }
        }
        #endregion 释放资源

        #region 静态——公共方法

        /// <summary>
        /// Passing fields by reference lets a caller supply null and get a new Fields back; regions
        /// get area and perimeter fields, lines get a length field, other types get nothing added.
        /// </summary>
        public static void CreateDefaultFlds(GeomType geoType, ref Fields fields)
        {
            if (fields == null)
                fields = new Fields();
            if (geoType == GeomType.enumGeoReg)
            {
                fields.AppendField(JxEditTool.DefaultFieldArea);
                fields.AppendField(JxEditTool.DefaultFieldPerimeter);
            }
            else if (geoType == GeomType.enumGeoLin)
            {
                fields.AppendField(JxEditTool.DefaultFieldLength);
            }
            else { }
        }
        #endregion 辅助类方法
    }

    /// <summary>
    /// 交互工具 公共基类，工具获取选中方式的交互
    /// </summary>
    public class MG_IA_SELBase : MG_AlterIATool
    {
        #region 接口交互工具的处理
        /// <summary>
        /// Adds nothing to the base constructor; all behaviour comes from the overrides below.
        /// </summary>
        public MG_IA_SELBase(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {
        }
        /// <summary>
        /// 创建交互工具
        /// </summary>
        /// <returns></returns>
        public override bool CreateIATool()
        {
            // Needs a control with an active map and at least one configured layer name, otherwise
            // no tool is built and false is returned.
            if (_ctrl == null || _ctrl.ActiveMap == null)
            {
                return false;
            }
            MapControl mapCtrl = _ctrl;
            Map map = mapCtrl.ActiveMap;
            MouseButtons mouseButton = MouseButtons.Left;
            // The single-pick mode selects with the right button, so the context menu is switched
            // off; ClearState and Release switch it back on.
            if (_iaInfo.IAType == enumIAType.SELONE)
            {
                mapCtrl.ShowContextMenu = false;
                mouseButton = MouseButtons.Right;
            }
            if (_iaInfo.strArrIALayer == null || !(_iaInfo.strArrIALayer.Count > 0))
            {
                return false;
            }

            // Each configured name is normalised, layers not found in the map are skipped, and the
            // URLs of the rest form the pick filter. If none are found the list stays empty but
            // the tool is still built.
            List<string> lstFilterLayers = new List<string>();
            int _iSublyrCnt = _iaInfo.strArrIALayer.Count;
            string sLayerName = null;
            MapLayer mapLyr = null;
            for (int i = 0; i < _iSublyrCnt; i++)
            {
                sLayerName = AlterCommonOper.ModifyLyrName(_iaInfo.strArrIALayer[i]);
                mapLyr = AlterCommonOper.getMapLayerByName(map, sLayerName, false);
                if (mapLyr == null)
                {
                    continue;
                }
                // Editable layers keep their state; a layer in any other state is switched to
                // Selectable so the filtered tool can pick from it.
                if (mapLyr.State != LayerState.Selectable && mapLyr.State != LayerState.Editable)
                {
                    mapLyr.State = LayerState.Selectable;//当前图层设置为可选择
                }
                lstFilterLayers.Add(mapLyr.URL);
            }
            // Picks the first hit only, in the current editable layer, without merging into an
            // earlier selection.
            SelectOption selOption = new SelectOption();
            //选取                        
            selOption.SelMode = SelectMode.SelectModeFirst; // 选第一
            selOption.LayerCtrl = SelectLayerControl.CurrentEditableLayer; // 选择当前图层
            selOption.UnMode = UnionMode.NoUnion;
            SelectDataEx selTool = new SelectDataEx(_ctrl, null, selOption, IATool.SelectType.SELPOINT,
                SpaQueryMode.SpaQueryModeSelect, mouseButton, true);
            // The first configured layer is recorded as the first-pick layer;
            // GetGeoSelLstFromSelSet later asks the tool for its first picked OID by layer name.
            sLayerName = AlterCommonOper.ModifyLyrName(_iaInfo.strArrIALayer[0]);
            selTool.SetRecordFirstLyrs(new List<string> { sLayerName });
            selTool.SetFilterLayersEx(lstFilterLayers);


            selTool._bShowAll = false;
            // This handler is the only route by which a finished pick reaches _OperIDs and the
            // finished event.
            selTool.SelectFinished += new SelectDataEx.SelectFinishedEventHandler(selTool_SelectFinished);
            _tool = selTool;
            return true;
        }
        /// <summary>
        /// 激活交互工具
        /// </summary>
        /// <returns></returns>
        public override bool SetIATool()
        {
            // Installs the tool built by CreateIATool as the control's active tool.
            _ctrl.SetBasTool(_tool as GISBasTool);
            return true;
        }

        /// <summary>
        /// Builds an ordered ID list: the tool's first picked OID, if positive, comes first, then
        /// every ID in selection-set items whose layer name matches, skipping that first OID so it
        /// is not listed twice. For example, a first OID of 7 and a set holding 3, 7 and 9 gives 7,
        /// 3, 9. The list is created when null, and the method returns 1 in every case.
        /// </summary>
        private short GetGeoSelLstFromSelSet(string strLyrName, ref List<long> objIDs)
        {
            long _firstOid = -1;
            // The incoming name is replaced by its getModifyName form, and both the tool query and
            // the selection-set match use that form.
            strLyrName = AlterCommonOper.getModifyName(strLyrName);
            if (_tool != null && _tool is SelectDataEx)
            {
                SelectDataEx sel = _tool as SelectDataEx;
                if (sel != null)
                {
                    _firstOid = sel.GetFirstSelOid(strLyrName);
                }

            }
            // An OID of zero or less, including the -1 kept when _tool is not a SelectDataEx, is
            // not added.
            if (_firstOid > 0)
            {
                if (objIDs == null)
                {
                    objIDs = new List<long>();
                }
                objIDs.Add(_firstOid);
            }


            SelectSet _selAllSet = _ctrl.ActiveMap.GetSelectSet();
            List<SelectSetItem> allItems = _selAllSet.Get();
            foreach (SelectSetItem selItem in allItems)
            {
                MapLayer selAllItemLyr = selItem.Layer;
                // String.Compare here is case-sensitive, so layer names must match exactly after
                // normalisation.
                if (String.Compare(selAllItemLyr.Name, strLyrName) == 0)
                {
                    if (objIDs == null) objIDs = new List<long>();
                    foreach (long lId in selItem.IDList)
                    {
                        // When no first OID was found, _firstOid stays -1 and every ID in the
                        // matching items is added.
                        if (lId == _firstOid)
                            continue;
                        objIDs.Add(lId);
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Resolves the first configured layer in the current map and quits silently if it is
        /// absent. When no IDs are found it also returns without raising the finished event, so the
        /// tool stays active for another pick.
        /// </summary>
        private void selTool_SelectFinished(SelectSet selSet)
        {
            // 主要参数是选取后获得的选取集selSet。 还有当前的变更图层取ia.OperLayers[0]，
            // 得到这个图层下的选择记录，只记得选中对象的ID号，以便后处理用

            //本方法有效调用前提是：
            //1. 使用带过滤的选择工具。_iaInfo.strArrIALayer[0]中只能有一个图层
            //2. 对选中要素都执行变更。变更后删除，恢复等，然后确保_OperIDs中只有一个元素
            string strLyrName = AlterCommonOper.ModifyLyrName(_iaInfo.strArrIALayer[0]);
            MapLayer opMapLayer = AlterCommonOper.getMapLayerByName(BaseGlobalOper.bridadorGetCurMap(), strLyrName, true);
            if (opMapLayer == null)
            {
                return;
            }

            // After Release has set _OperIDs to null, the clear is skipped and
            // GetGeoSelLstFromSelSet creates a new list through the reference parameter.
            if (_OperIDs != null)
            {
                _OperIDs.Clear();
            }
            //OperingGeoType==opMapLayer.GeoClass.GeometryType，此方法本质上是和选择工具搭配使用，多一层冗余
            GetGeoSelLstFromSelSet(strLyrName, ref _OperIDs);

            if (_OperIDs == null || !(_OperIDs.Count > 0))
            {
                return;
            }
            // Hands over the same list object, so the next pick's Clear on this tool also empties
            // the list the global tool holds.
            GApp.g_iaTool._OperIDs = _OperIDs;
            base.IAFinished();
        }
        /// <summary>
        /// 获取变更所依赖的要素类对象
        /// </summary>
        /// <returns></returns>
        public override object GetIAObj()
        {
            return null;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strLyrName">变更源要素类</param>
        /// <param name="sfclsCur"></param>
        /// <param name="sfclsTmp"></param>
        /// <param name="copyIDs"></param>
        /// <param name="spaType"></param>
        /// <param name="strAtt1"></param>
        /// <param name="strAtt2"></param>
        /// <param name="dRadius">具备此参数，是点是面区分开的，实在没有参考价值</param>
        /// <returns></returns>
        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs,
            enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            // Two routes: with a negative spatial type and no attribute names the picked features
            // are copied straight across; otherwise they pass through the spatial and attribute
            // filter.
            bool bRet = false;

            if ((int)spaType < 0 && String.IsNullOrEmpty(strAtt1) && String.IsNullOrEmpty(strAtt2))
            {
                //调用函数直接提取选中要素，优化流程

                bRet = AlterCommonOper.CopyGeoFromSelSet(sfclsTmp, strLyrName, ref copyIDs);

                // Lock checks run only when project locking is switched on and getAlterState
                // reports false.
                bool bState = AlterCommonOper.getAlterState();
                if (GApp.g_alterManageObj.bUsePrjLock == true && !bState)
                {
                    //获取当前变更项目的PrjId
                    if (null != copyIDs)
                    {
                        // Each copied ID is checked and locked against the ID of the project that
                        // is open now.
                        long lCurPrjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;

                        // 所有选中的图元上锁判断；如果某图元已被其他项目锁定，
                        // 判断此图元属于哪个项目，并提示用户。
                        string strConnectInfo = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurApplication());
                        // The connection is used only to look up which project holds a lock; a
                        // failed open is just logged, the later Fill then fails and is logged, and
                        // no message is shown for that ID.
                        OleDbConnection conn = new OleDbConnection(strConnectInfo);
                        try
                        {
                            conn.Open();
                        }
                        catch (Exception ex)
                        {
                            DebugTool.yDebugStr(ex.Message);
                        }

                        foreach (long id in copyIDs)
                        {
                            bool bFind = false;
                            long lPrjID = -1;
                            // A positive result means the lock is held for this project. Zero logs
                            // a lock failure and moves on to the next ID. A negative result looks
                            // up the project that holds the lock, and only when that project is
                            // found in ALTERPRJ does the method stop.
                            short sRet = AlterCommonOper.CheckAndLockCurPrj(sfclsCur, id, lCurPrjID, out lPrjID);
                            if (sRet <= 0)
                            {
                                //提示信息，当前被加工的专业表要素被其他项目上锁。等待锁定完毕后，解锁，下一次刷新后，重新变更此要素。
                                if (sRet == 0)
                                {
                                    DebugTool.yDebugStr(string.Format("图层'{0}中OID为'{1}'的上锁失败'", sfclsCur.ClsName, id));
                                }
                                else
                                {
                                    string strInfo = "";
                                    string sSel = "select * from ALTERPRJ where PrjID=?";
                                    // OleDb matches placeholders by position, so the single ?
                                    // takes the one parameter added; its name is not used for
                                    // matching.
                                    OleDbCommand ocmd = new OleDbCommand(sSel, conn);
                                    ocmd.Parameters.AddWithValue("@PrjID", lPrjID);
                                    DataSet ds = null;
                                    DataTable dt = null;
                                    OleDbDataAdapter ada = new OleDbDataAdapter(ocmd);
                                    ds = new DataSet();
                                    try
                                    {
                                        ada.Fill(ds);
                                    }
                                    catch (Exception ex)
                                    {
                                        DebugTool.yDebugStr(ex.Message);
                                    }
                                    if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
                                    {
                                        dt = ds.Tables[0];
                                        if (dt != null && dt.Rows.Count > 0)
                                        {
                                            bFind = true;
                                            // Shows the user that holds the lock and the name of
                                            // their project, then clears the driver's flag for
                                            // showing the result before returning false.
                                            strInfo = string.Format("用户名称：{0}，变更项目名称：{1}", dt.Rows[0]["CreateUser"], dt.Rows[0]["PrjName"]);
                                            DevExpress.XtraEditors.XtraMessageBox.Show("有变更涉及到的图元被其他用户占用,请等待其他用户变更完成后再对这些图元进行操作\n具体信息为：" + strInfo, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                            AO_Driver._bShowBGResult = false;
                                        }
                                    }
                                }
                                // The connection is closed on every non-positive result, before
                                // the check that decides whether to return.
                                try
                                {
                                    conn.Close();
                                }
                                catch (Exception ex)
                                {
                                    DebugTool.yDebugStr(ex.Message);
                                }
                                if (bFind == true)
                                {

                                    // Features already copied into sfclsTmp and IDs already in
                                    // copyIDs are not removed on this return.
                                    return false;
                                }
                            }
                        }

                        // Reached when no lock belongs to a project found in ALTERPRJ; the result
                        // is then the one from the direct copy.
                        try
                        {
                            conn.Close();
                        }
                        catch (Exception ex)
                        {
                            DebugTool.yDebugStr(ex.Message);
                        }

                    }
                }
            }
            else
            {
                //注意此处空间查询的依据是变更配置的图层
                List<long> copyTmpIDs = new List<long>();
                // The spatial query is based on the first configured layer, not on strLyrName: its
                // picked features are copied into a temporary class opened from that layer, and
                // that class becomes the interaction class for the filter.
                string strSourceLayerName = AlterCommonOper.ModifyLyrName(_iaInfo.strArrIALayer[0]);
                MapLayer opMapLayer = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetLayer(strSourceLayerName);
                SFeatureCls sourceLyr = opMapLayer.GetData() as SFeatureCls;
                SFeatureCls sfclsFilterIAs = AlterCommonOper.OpenTmpCls(sourceLyr);

                AlterCommonOper.CopyGeoFromSelSet(sfclsFilterIAs, strSourceLayerName, ref copyTmpIDs);
                bRet = CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius, sfclsFilterIAs);

                // The temporary class is closed whatever the filter returned, and copyTmpIDs is
                // not used after this point.
                AlterCommonOper.CloseTmpCls(sfclsFilterIAs, true);
            }


            return bRet;
        }
        #endregion 接口交互工具的处理

        #region 资源释放
        /// <summary>
        /// Drops this tool's reference to _OperIDs (the global tool keeps its own), closes the
        /// feature classes, clears the map selection and, in single-pick mode, turns the context
        /// menu back on.
        /// </summary>
        public override void Release()
        {
            _OperIDs = null;
            base.Release();
            if (_ctrl.ActiveMap != null)
            {
                SelectSet selSet = _ctrl.ActiveMap.GetSelectSet();
                if (selSet != null)
                {
                    selSet.Clear();
                }
            }
            if (_iaInfo.IAType == enumIAType.SELONE)
            {
                _ctrl.ShowContextMenu = true;
            }
        }
        #endregion
    }


    /// <summary>
    /// 交互工具 公共基类，负责处理单点选择交互工具情形下，根据选中执行变更的流程，点、线和面不同方式的处理有所区别
    /// </summary>
    public class MG_IA_SEL : MG_IA_SELBase
    {
        #region 接口交互工具的处理
        /// <summary>
        /// Every override in this class calls the base version unchanged, so it behaves the same as
        /// MG_IA_SELBase.
        /// </summary>
        public MG_IA_SEL(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {
        }
        /// <summary>
        /// 创建交互工具
        /// </summary>
        /// <returns></returns>
        public override bool CreateIATool()
        {
            return base.CreateIATool();
        }
        /// <summary>
        /// 激活交互工具
        /// </summary>
        /// <returns></returns>
        public override bool SetIATool()
        {
            return base.SetIATool();
        }
        /// <summary>
        /// 获取变更所依赖的要素类对象
        /// </summary>
        /// <returns></returns>
        public override object GetIAObj()
        {
            return base.GetIAObj();
        }
        #endregion 接口交互工具的处理
        /// <summary>
        /// Passes straight to the base, which picks between direct copy and filtered copy from
        /// spaType and the attribute names.
        /// </summary>
        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs,
                                    enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            return base.GetTmpSfclsByToolRes(strLyrName, sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius);
        }
        #region 资源释放
        public override void Release()
        {
            base.Release();
        }
        #endregion
    }
    /// <summary>
    /// 交互工具 公共基类，负责处理面包含选择交互工具情形下，根据选中执行变更的流程，非常简单，那种非多点选择的交互情形，并没有点线面的精细划分
    /// </summary>
    public class MG_IA_CONT_SEL : MG_IA_SELBase
    {
        #region 接口交互工具的处理
        /// <summary>
        /// Like MG_IA_SEL, every override here calls the base version unchanged, so the pick, copy
        /// and release steps are those of MG_IA_SELBase.
        /// </summary>
        public MG_IA_CONT_SEL(AO_Info_IATool iaInfo, MapControl mapCtrl = null)
            : base(iaInfo, mapCtrl)
        {
        }
        /// <summary>
        /// 创建交互工具
        /// </summary>
        /// <returns></returns>
        public override bool CreateIATool()
        {
            return base.CreateIATool();
        }
        /// <summary>
        /// 激活交互工具
        /// </summary>
        /// <returns></returns>
        public override bool SetIATool()
        {
            return base.SetIATool();
        }
        /// <summary>
        /// 获取变更所依赖的要素类对象
        /// </summary>
        /// <returns></returns>
        public override object GetIAObj()
        {
            return base.GetIAObj();
        }
        #endregion 接口交互工具的处理
        /// <summary>
        /// Passes straight to the base; the filter's spatial type and radius come from the caller,
        /// not from this class.
        /// </summary>
        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, 
                                                    enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            return base.GetTmpSfclsByToolRes(strLyrName, sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius);
        }
        #region 资源释放
        public override void Release()
        {
            base.Release();
        }
        #endregion
    }
}
