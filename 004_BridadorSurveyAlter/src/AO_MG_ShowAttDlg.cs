/*
 * Shows an entity attribute dialog for one temporary layer as a step in an alteration run. Oper
 * calls IniLyrInfo to read the layer name, key field and jump flag from dicPar and fetch the layer
 * from the shared context. It then calls the virtual GetEntityList, which subclasses override to
 * fill entityNum. For a non-empty feature class it collects every feature ID and removes the IDs
 * that the region lines from GApp.g_iaTool._sfclsReg are reported to contain, and the remaining
 * IDs go to the dialog as its exception list. An annotation class is shown with an empty list.
 * Cancelling the dialog fails the step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using Bridador.BaseOper;
using Bridador.DcMainUI;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{

    /// <summary>
    /// 显示属性窗口基类
    /// </summary>
    public class AO_MG_ShowAttDlg : MG_AlterOper
    {
        /// <summary>
        /// 图层信息
        /// </summary>
        protected MG_LayerInfo lyrInfo = null;

        /// <summary>
        /// 配置文件中,关键字段
        /// </summary>
        protected string strKeyFldName = "";

        /// <summary>
        /// 要显示属性表窗口的数据集要素列表
        /// </summary>
        protected List<long> entityNum = null;

        /// <summary>
        /// 是否定位
        /// </summary>
        protected string bJumpToRcd = "";

        /// <summary>
        /// 主题类型
        /// </summary>
        protected string strSubjectType = "";

        /// <summary>
        /// 显示属性窗口基类
        /// </summary>
        public AO_MG_ShowAttDlg()
        {
            m_bShowProgress = false;
        }

        /// <summary>
        /// 初始化图层信息
        /// </summary>
        public void IniLyrInfo()
        {
            //参数
            if (dicPar == null) return;
            // A strLyrName that is already set takes precedence over dicPar; only an empty one is
            // filled from the parameters. The key field and jump flag are read on every call.
            if (string.IsNullOrEmpty(strLyrName))
            {
                dicPar.TryGetValue(OPER_PARNAME.strLyrName, out strLyrName);
            }
            dicPar.TryGetValue(OPER_PARNAME.strKeyFldName, out strKeyFldName);
            dicPar.TryGetValue(OPER_PARNAME.strJumpToRcd, out bJumpToRcd);

            //从内存中获取图层
            lyrInfo = mg_contextObj.GetTmpLayerInfo(strLyrName);
        }

        /// <summary>
        /// 子类要重写的函数 entityNum = new List(Long)
        /// </summary> 
        public virtual void GetEntityList()
        {

        }

        /// <summary>
        /// 实现测量模式的执行专题步骤
        /// </summary>
        /// <param name="iOperCode"></param>
        /// <returns></returns>
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null) return false;

            //显示属性窗口根据不同的选项
            //取属性窗口参数
            DebugTool.yDebugStr("开始IniLyrInfo...");
            // With no dicPar, IniLyrInfo returns before the lookup and lyrInfo keeps its previous
            // value, which is null on a new instance, so the step ends with NONSHOW.
            IniLyrInfo();
            DebugTool.yDebugStr("结束IniLyrInfo...");

            //获得实体列表
            DebugTool.yDebugStr("开始GetEntityList...");
            // This runs before the layer check, so an override may see a null lyrInfo. The base
            // version leaves entityNum null.
            GetEntityList();
            DebugTool.yDebugStr("结束GetEntityList...");

            if (lyrInfo == null)
            {
                strErrorContent = "NONSHOW";
                return false;
            }

            //显示属性窗口
            if (entityNum == null)
            {
                DebugTool.yDebugStr("entityNum==null");
            }
            else
            {
                DebugTool.yDebugStr(string.Format("要显示的图元个数:{0}", entityNum.Count));
            }
            if (lyrInfo.TmpSFCls == null)
            {
                DebugTool.yDebugStr("lyrInfo.TmpSFCls==null");
            }
            else
            {
                if (lyrInfo.TmpSFCls.Count <= 0)
                {
                    DebugTool.yDebugStr("lyrInfo.TmpSFCls.Count <=0");
                }
            }
            DebugTool.yDebugStr("开始GetLayerParm...");

            List<long> lstExceptId = new List<long>();
            List<LyrParm> lstLyrParm = new List<LyrParm>();
            LyrParm layerParm = null;
            DebugTool.yDebugStr("图层名:" + lyrInfo.strLayerName);
            DebugTool.yDebugStr("lyrInfo.TmpSFCls.Count:" + (lyrInfo.TmpSFCls == null ? 0 : lyrInfo.TmpSFCls.Count));
            // The feature class takes priority; the annotation class is used only when the feature
            // class is null or empty.
            if (lyrInfo.TmpSFCls != null && lyrInfo.TmpSFCls.Count > 0)
            {
                #region 宗地图层所有元素
                // Every feature ID starts in the exception list; the region check below removes
                // IDs from it.
                var rcdSSCls = lyrInfo.TmpSFCls.Select(null);
                if (rcdSSCls != null && rcdSSCls.Count > 0)
                {
                    rcdSSCls.MoveFirst();
                    while (!rcdSSCls.IsEOF)
                    {
                        lstExceptId.Add(rcdSSCls.CurrentID);
                        rcdSSCls.MoveNext();
                    }
                }
                #endregion

                #region 检查区域和宗地不能完全重合

                //检查区域
                SFeatureCls fcDj = GApp.g_iaTool._sfclsReg;
                // Without region features there is nothing to compare, and the dialog receives
                // null instead of an ID list.
                if (fcDj == null || fcDj.Count == 0)
                {
                    lstExceptId = null;//量算所有宗地                                       
                }
                else
                {

                    DataBase dbTmp = null;
                    // A field-less temporary line class receives the region boundaries. It and
                    // dbTmp are freed after the check in both branches.
                    SFeatureCls fcRegLine = Bridador.BaseGisOper.BaseClsOper.bridadorOpenTempSFCls(GeomType.Lin, new Fields(), ref dbTmp);
                    // A failed conversion or an empty result also makes the exception list null.
                    if (BaseClsOper.bridadorGetSFClsLineFromReg(fcDj, fcRegLine) == false || fcRegLine.Count ==0)
                    {
                        lstExceptId = null;//量算所有宗地                    
                    }
                    else
                    {
                        //cad和接口的区域图层属性一样，所以可以先转换为界址线一级的图层进行比较
                        long[] testWorkzone = new long[lyrInfo.TmpSFCls.Count + 2];

                        // The output array holds a count in slot 0 followed by that many IDs. It
                        // is sized Count + 2 so that every feature fits. For example, {2, 5, 9,
                        // ...} removes IDs 5 and 9 from the list. 0.001 is passed as the last
                        // argument.
                        AlterCPlusOper.BaseSpaRegContainReg(fcRegLine.Handle, null, lyrInfo.TmpSFCls.Handle, testWorkzone, 0.001);

                        if (testWorkzone[0] > 0)
                        {
                            for (int i = 1; i <= testWorkzone[0]; i++)
                            {
                                long fid = testWorkzone[i];
                                // Non-positive IDs and IDs not in the list are skipped, so a
                                // repeated ID is removed once and then ignored.
                                if (fid > 0 && lstExceptId != null && lstExceptId.Contains(fid))
                                {
                                    lstExceptId.Remove(fid);
                                }
                            }
                        }
                    }

                    BaseClsOper.bridadorFreeTempCls(fcRegLine, dbTmp);
                }

                #endregion

                // entityNum, which may still be null, and strKeyFldName go to the dialog
                // unchanged.
                layerParm = new LyrParm(lyrInfo.strLayerName, lyrInfo.TmpSFCls, entityNum, strKeyFldName);
            }
            else if (lyrInfo.TmpAnnCls != null && lyrInfo.TmpAnnCls.Count > 0)
            {
                layerParm = new LyrParm(lyrInfo.strLayerName, lyrInfo.TmpAnnCls, entityNum, strKeyFldName);
            }
            else
            {
                strErrorContent = "NONSHOW";
                return false;
            }
            DebugTool.yDebugStr("结束GetLayerParm...");

            // The dialog always receives a list holding this single layer.
            lstLyrParm.Add(layerParm);
            bool isGoto = false;
            //定位
            if (!String.IsNullOrEmpty(bJumpToRcd))
            {
                // Only the exact string "0" turns positioning off. Any other non-empty value, such
                // as "1" or "false", turns it on, and a missing or empty value leaves it off.
                if (bJumpToRcd.CompareTo("0") == 0)
                {
                    isGoto = false;
                }
                else
                {
                    isGoto = true;
                }
            }
            DebugTool.yDebugStr("开始EntityPropertiesForm...");
            EntityPropertiesForm dlg = new EntityPropertiesForm(lstLyrParm, isGoto, lstExceptId);
            DebugTool.yDebugStr("结束EntityPropertiesForm...");
            // ShowDialog blocks until the dialog closes. Only Cancel fails the step, clears the
            // static AO_Driver._bShowBGResult flag and sets the error text; any other result
            // counts as success.
            System.Windows.Forms.DialogResult dR = dlg.ShowDialog();
            if (dR == System.Windows.Forms.DialogResult.Cancel)
            {
                strErrorContent = "操作取消";
                AO_Driver._bShowBGResult = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取指定图层的坐标参考
        /// </summary>
        /// <param name="layerParm"></param>
        /// <returns></returns>
        public MapGIS.GeoObjects.SpatialRef.SRefData GetLyrSref(LyrParm layerParm)
        {
            // Finds the layer by name in the current map and returns its spatial reference. It
            // returns null when the parameter, the current map or a layer with that name is
            // missing. Oper does not call it.
            if (layerParm == null)
                return null;
            Map curMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
                return null;
            MapLayer mapLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(curMap, layerParm.m_LayerName);
            if (mapLayer != null)
            {
                //从地图这里可以很准确的获取到图层的投影系统
                return mapLayer.GetSrefInfo();
            }

            return null;
        }

    }
}
